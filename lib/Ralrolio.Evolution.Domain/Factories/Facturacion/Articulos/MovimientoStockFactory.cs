/*
 * Creates a MovimientoStock for an optional Empresa. If the default null is kept,
 * MovimientoStockValidator rejects the movement until Empresa is set.
 */
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Articulos
{
    public static class MovimientoStockFactory
    {
        public static MovimientoStock CreateMovimientoStock(Empresa empresa = null)
        {
            return new MovimientoStock { Empresa = empresa };
        }
    }
}
