/*
 * Extends LineaCicloOPF with CantidadServida and two nullable dates, FechaLlegadaClienteReq and
 * FechaLlegadaClienteConf.
 */
using System;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class LineaPedido : LineaCicloOPF
    {
        public double CantidadServida { get; set; }
        public DateTime? FechaLlegadaClienteReq { get; set; }
        public DateTime? FechaLlegadaClienteConf { get; set; }
    }
}
