/*
 * Flat list row for a movement: descriptions and names as strings in place of nested dtos, such as
 * TipoDescripcion from Tipo.Descripcion, and no price.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Articulos
{
    public class MovimientoStockListDto : BaseDto
    {
        public string Codigo { get; set; }
        public string TipoDescripcion { get; set; }
        public string ArticuloDescripcion { get; set; }
        public string AlmacenOrigenNombre { get; set; }
        public string AlmacenDestinoNombre { get; set; }
        public double Cantidad { get; set; }
    }
}
