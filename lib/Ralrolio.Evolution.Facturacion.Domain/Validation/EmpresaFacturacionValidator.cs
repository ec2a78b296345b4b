/*
 * Requires only that Empresa is set; Moneda, the series and the fiscal-year company pass whatever
 * their value.
 */
using FluentValidation;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;

namespace Ralrolio.Evolution.Facturacion.Domain.Validation
{
    public class EmpresaFacturacionValidator : InternalAbstractValidator<EmpresaFacturacion>
    {
        public EmpresaFacturacionValidator()
        {
            RuleFor(x => x.Empresa).NotNull();
        }
    }
}
