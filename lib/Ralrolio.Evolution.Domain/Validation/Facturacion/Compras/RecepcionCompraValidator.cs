/*
 * Applies CicloCompraValidator's rules to RecepcionCompra unchanged and adds none of its own.
 */
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;

namespace Ralrolio.Evolution.Domain.Validation.Facturacion.Compras
{
    public class RecepcionCompraValidator : CicloCompraValidator<RecepcionCompra>
    {
    }
}
