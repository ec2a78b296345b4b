/*
 * Specification wrapping a predicate fixed at construction; SatisfiedBy hands back that same
 * expression tree, suitable for IRepositoryFactory.GetAllMatching.
 */
using System;
using System.Linq.Expressions;

namespace Ralrolio.Core.Domain.Specification
{
    public class DirectSpecification<T> : ISpecification<T>
    {
        private readonly Expression<Func<T, bool>> _predicate;

        public DirectSpecification(Expression<Func<T, bool>> predicate)
        {
            _predicate = predicate;
        }

        public Expression<Func<T, bool>> SatisfiedBy()
        {
            return _predicate;
        }
    }
}
