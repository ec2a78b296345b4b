/*
 * Requires only Codigo and Descripcion. Unlike the other client validators here, it needs no
 * Empresa for a Porte.
 */
using FluentValidation;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Validation
{
    public class PorteValidator : InternalAbstractValidator<Porte>
    {
        public PorteValidator()
        {
            RuleFor(x => x.Codigo).NotEmpty();
            RuleFor(x => x.Descripcion).NotEmpty();
        }
    }
}
