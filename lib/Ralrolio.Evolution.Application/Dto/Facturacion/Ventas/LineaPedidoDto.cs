/*
 * An order line adding the quantity served and two optional client arrival dates.
 */
using System;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class LineaPedidoDto : LineaCicloOPFDto
    {
        public double CantidadServida { get; set; }
        public DateTime? FechaLlegadaClienteReq { get; set; }
        public DateTime? FechaLlegadaClienteConf { get; set; }
    }
}
