using System.Linq;
using FluentValidation;

namespace Ralrolio.Core.Infraestructure.Validation
{
    /// <summary>
    /// FluentValidation validator whose Validate gives the framework's own result.
    /// </summary>
    public abstract class InternalAbstractValidator<T> : AbstractValidator<T>
    {
        public new InternalValidationResult Validate(T instance)
        {
            return new InternalValidationResult(base.Validate(instance).Errors.Select(e => e.ErrorMessage).ToList());
        }
    }
}
