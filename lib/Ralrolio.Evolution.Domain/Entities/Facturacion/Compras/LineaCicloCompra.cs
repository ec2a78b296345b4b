using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    /// <summary>
    /// A line of a purchase document: so many units of an article at a price, into a warehouse.
    /// </summary>
    public class LineaCicloCompra : Entity
    {
        public Articulo Articulo { get; set; }
        public Almacen Almacen { get; set; }
        public string DescripcionArticulo { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }

        public double Importe => Cantidad * Precio;
    }
}
