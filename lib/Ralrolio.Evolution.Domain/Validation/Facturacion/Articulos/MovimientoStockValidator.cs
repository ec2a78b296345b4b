using FluentValidation;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;

namespace Ralrolio.Evolution.Domain.Validation.Facturacion.Articulos
{
    /// <summary>
    /// A movement needs its code, its company and its type, which an edit reads back without a
    /// null check to reverse the stored movement.
    /// </summary>
    public class MovimientoStockValidator : InternalAbstractValidator<MovimientoStock>
    {
        public MovimientoStockValidator()
        {
            RuleFor(x => x.Codigo).NotEmpty();
            RuleFor(x => x.Empresa).NotNull();
            RuleFor(x => x.Tipo).NotNull();
        }
    }
}
