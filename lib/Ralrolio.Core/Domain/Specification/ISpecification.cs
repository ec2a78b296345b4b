/*
 * Supplies a filter as an expression tree, not a compiled delegate.
 */
using System;
using System.Linq.Expressions;

namespace Ralrolio.Core.Domain.Specification
{
    public interface ISpecification<T>
    {
        Expression<Func<T, bool>> SatisfiedBy();
    }
}
