// Stands in for the database's SQL null semantics: member access or method call through null gives default instead of throwing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Ralrolio.Stubs
{
    public class NullGuardVisitor : ExpressionVisitor
    {
        public static Expression Rewrite(Expression expression)
        {
            return new NullGuardVisitor().Visit(expression);
        }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            Type type = node.Value?.GetType();
            if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(NullSafeQuery<>))
            {
                Expression inner = ((IQueryable)node.Value).Expression;
                if (node.Type.IsAssignableFrom(inner.Type))
                {
                    return Visit(inner);
                }
            }
            return node;
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            return Guard(Visit(node.Expression), i => node.Update(i), node.Type);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            ParameterInfo[] parameters = node.Method.GetParameters();
            Type owner = node.Method.DeclaringType;
            bool linq = owner == typeof(Enumerable) || owner == typeof(Queryable);
            Expression[] args = Visit(node.Arguments).Select((a, n) => linq ? EmptyIfNull(a, parameters[n].ParameterType) : a).ToArray();
            return Guard(Visit(node.Object), i => node.Update(i, args), node.Type);
        }

        // A SelectMany selector over a null collection gives no rows.
        protected override Expression VisitLambda<TDelegate>(Expression<TDelegate> node)
        {
            return node.Update(EmptyIfNull(Visit(node.Body), node.ReturnType), node.Parameters);
        }

        // Enumerable operators over a null collection see an empty one, as a SQL join would.
        private static Expression EmptyIfNull(Expression e, Type sequence)
        {
            if (e.Type.IsValueType || !sequence.IsGenericType || sequence.GetGenericTypeDefinition() != typeof(IEnumerable<>))
            {
                return e;
            }
            Expression empty = Expression.Constant(Array.CreateInstance(sequence.GetGenericArguments()[0], 0), sequence);
            return Expression.Coalesce(Expression.Convert(e, sequence), empty);
        }

        protected override Expression VisitUnary(UnaryExpression node)
        {
            Expression operand = Visit(node.Operand);
            bool toValue = node.Type.IsValueType && Nullable.GetUnderlyingType(node.Type) == null;
            if (node.NodeType == ExpressionType.Convert && toValue)
            {
                return Guard(operand, o => node.Update(o), node.Type);
            }
            return node.Update(operand);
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
