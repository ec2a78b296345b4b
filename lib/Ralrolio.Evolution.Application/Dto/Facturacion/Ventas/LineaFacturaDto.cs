/*
 * A sales invoice line adding a line state and an offered delivery date.
 */
using System;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class LineaFacturaDto : LineaCicloOPFDto
    {
        public EstadoLineaFacturaDto Estado { get; set; }
        public DateTime? FechaEntregaOfertada { get; set; }
    }
}
