/*
 * An article's stock in one warehouse: the quantity on hand and the price given by the latest
 * stock entry.
 */
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Facturacion;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos
{
    public class PaqueteArticulo : Entity
    {
        public Articulo Articulo { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }
    }
}
