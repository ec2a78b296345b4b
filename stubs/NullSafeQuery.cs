// Stands in for the database's LINQ provider: runs queries in memory, null-safe (see NullGuardVisitor).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Ralrolio.Stubs
{
    public class NullSafeQuery<T> : IOrderedQueryable<T>, IQueryProvider
    {
        private readonly IQueryProvider inner;

        public NullSafeQuery(Expression expression, IQueryProvider inner)
        {
            this.inner = inner;
            Expression = expression;
        }

        public Type ElementType => typeof(T);

        public Expression Expression { get; }

        public IQueryProvider Provider => this;

        public IEnumerator<T> GetEnumerator()
        {
            return inner.CreateQuery<T>(new NullGuardVisitor().Visit(Expression)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new NullSafeQuery<TElement>(expression, inner);
        }

        public IQueryable CreateQuery(Expression expression)
        {
            Type element = inner.CreateQuery(expression).ElementType;
            return (IQueryable)Activator.CreateInstance(typeof(NullSafeQuery<>).MakeGenericType(element), expression, inner);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            return inner.Execute<TResult>(new NullGuardVisitor().Visit(expression));
        }

        public object Execute(Expression expression)
        {
            return inner.Execute(new NullGuardVisitor().Visit(expression));
        }
    }
}
