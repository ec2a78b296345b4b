/*
 * Contract for raising and lowering an article's stock in a warehouse, each call taking a quantity
 * and a price.
 */
using Ralrolio.Evolution.Domain.Entities.Facturacion;

namespace Ralrolio.Evolution.Domain.Business.Interfaces
{
    public interface ICalculoStockService
    {
        void EntradaDeStock(Articulo articulo, Almacen almacen, double cantidad, double precio);

        void SalidaDeStock(Articulo articulo, Almacen almacen, double cantidad, double precio);
    }
}
