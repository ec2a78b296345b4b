/*
 * Detail form of a stock movement: nested dtos for company, type, article and both warehouses,
 * with quantity and price as double, so a decimal fraction such as 0.04 is held inexactly.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Empresas;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Articulos
{
    public class MovimientoStockDto : BaseDto
    {
        public string Codigo { get; set; }
        public EmpresaDto Empresa { get; set; }
        public TipoMovimientoStockDto Tipo { get; set; }
        public ArticuloDto Articulo { get; set; }
        public AlmacenDto AlmacenOrigen { get; set; }
        public AlmacenDto AlmacenDestino { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }
    }
}
