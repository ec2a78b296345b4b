/*
 * Requires Codigo, Nombre and Empresa. The factory sets Empresa, so given a non-null company a
 * fresh representative still needs both strings filled.
 */
using FluentValidation;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Validation
{
    public class RepresentanteComercialValidator : InternalAbstractValidator<RepresentanteComercial>
    {
        public RepresentanteComercialValidator()
        {
            RuleFor(x => x.Codigo).NotEmpty();
            RuleFor(x => x.Nombre).NotEmpty();
            RuleFor(x => x.Empresa).NotNull();
        }
    }
}
