/*
 * An offer line adding only an optional offered delivery date.
 */
using System;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class LineaOfertaDto : LineaCicloOPFDto
    {
        public DateTime? FechaEntregaOfertada { get; set; }
    }
}
