/*
 * Rules for a TipoNota: Codigo and Descripcion fail on null, empty or whitespace-only text, and
 * Empresa fails only when null.
 */
using FluentValidation;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Validation
{
    public class TipoNotaValidator : InternalAbstractValidator<TipoNota>
    {
        public TipoNotaValidator()
        {
            RuleFor(x => x.Codigo).NotEmpty();
            RuleFor(x => x.Descripcion).NotEmpty();
            RuleFor(x => x.Empresa).NotNull();
        }
    }
}
