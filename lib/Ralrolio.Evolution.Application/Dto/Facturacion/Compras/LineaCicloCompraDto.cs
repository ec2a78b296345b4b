/*
 * A purchase document line: article, warehouse, description, quantity and price.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Compras
{
    public class LineaCicloCompraDto : BaseDto
    {
        public ArticuloDto Articulo { get; set; }
        public AlmacenDto Almacen { get; set; }
        public string DescripcionArticulo { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }

        /// <summary>
        /// Computed, never stored: quantity 3 at price 2.5 gives 7.5, with no rounding.
        /// </summary>
        public double Importe => Cantidad * Precio;
    }
}
