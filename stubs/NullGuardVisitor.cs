// Stands in for SQL null semantics: member access or call through null gives default; a null collection reads as empty.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Ralrolio.Stubs
{
    public class NullGuardVisitor : ExpressionVisitor
    {
        protected override Expression VisitMember(MemberExpression node)
        {
            return Guard(Visit(node.Expression), i => node.Update(i), node.Type);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            ParameterInfo[] parameters = node.Method.GetParameters();
            bool linq = node.Method.DeclaringType == typeof(Enumerable) || node.Method.DeclaringType == typeof(Queryable);
            Expression[] args = Visit(node.Arguments).Select((a, n) => linq ? EmptyIfNull(a, parameters[n].ParameterType) : a).ToArray();
            return Guard(Visit(node.Object), i => node.Update(i, args), node.Type);
        }

        protected override Expression VisitLambda<TDelegate>(Expression<TDelegate> node)
        {
            return node.Update(EmptyIfNull(Visit(node.Body), node.ReturnType), node.Parameters);
        }

        private static Expression EmptyIfNull(Expression e, Type sequence)
        {
            if (e.Type.IsValueType || !sequence.IsGenericType || sequence.GetGenericTypeDefinition() != typeof(IEnumerable<>))
            {
                return e;
            }
            Expression empty = Expression.Constant(Array.CreateInstance(sequence.GetGenericArguments()[0], 0), sequence);
            return Expression.Coalesce(Expression.Convert(e, sequence), empty);
        }

        // As in SQL, a value read through a null reference (x.Cadena.Id with no Cadena) equals nothing, not even 0.
        protected override Expression VisitBinary(BinaryExpression node)
        {
            Type type = node.Left.Type;
            if (node.NodeType != ExpressionType.Equal || node.Method != null || type != node.Right.Type || !type.IsValueType
                || Nullable.GetUnderlyingType(type) != null || !(ThroughReference(node.Left) || ThroughReference(node.Right)))
            {
                return base.VisitBinary(node);
            }
            Type lifted = typeof(Nullable<>).MakeGenericType(type);
            Expression equal = Expression.Equal(Lift(node.Left, lifted), Lift(node.Right, lifted), true, null);
            return Expression.Equal(equal, Expression.Constant(true, typeof(bool?)));
        }

        private static bool ThroughReference(Expression e)
        {
            return e is MemberExpression m && m.Expression != null && !m.Expression.Type.IsValueType;
        }

        // The operand as a nullable value: null when the reference it is read through is null.
        private Expression Lift(Expression e, Type lifted)
        {
            if (!ThroughReference(e))
            {
                return Expression.Convert(Visit(e), lifted);
            }
            var member = (MemberExpression)e;
            Expression inst = Visit(member.Expression);
            ParameterExpression v = Expression.Variable(inst.Type);
            return Expression.Block(lifted, new[] { v }, Expression.Assign(v, inst),
                Expression.Condition(Expression.ReferenceEqual(v, Expression.Constant(null, inst.Type)),
                    Expression.Constant(null, lifted), Expression.Convert(member.Update(v), lifted), lifted));
        }

        private static Expression Guard(Expression inst, Func<Expression, Expression> access, Type type)
        {
            bool canBeNull = inst != null && (!inst.Type.IsValueType || Nullable.GetUnderlyingType(inst.Type) != null);
            if (!canBeNull || type == typeof(void) || (inst is ConstantExpression c && c.Value != null))
            {
                return access(inst);
            }
            ParameterExpression v = Expression.Variable(inst.Type);
            Expression none = Expression.Constant(null, inst.Type);
            Expression isNull = inst.Type.IsValueType ? Expression.Equal(v, none) : Expression.ReferenceEqual(v, none);
            return Expression.Block(type, new[] { v }, Expression.Assign(v, inst),
                Expression.Condition(isNull, Expression.Default(type), access(v), type));
        }
    }
}
