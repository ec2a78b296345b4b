/*
 * Listing row for one goods-receipt line, with the same fields as the purchase-order line row. It
 * is a separate type, though, so one cannot be assigned to the other without mapping.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class LineaRecepcionCompraListadoDto : BaseDto
    {
        private string _articulo;
        private string _almacen;
        private double _cantidad;
        private double _precio;
        private double _importe;

        public string Articulo { get => _articulo; set => _articulo = value; }
        public string Almacen { get => _almacen; set => _almacen = value; }
        public double Cantidad { get => _cantidad; set => _cantidad = value; }
        public double Precio { get => _precio; set => _precio = value; }
        public double Importe { get => _importe; set => _importe = value; }
    }
}
