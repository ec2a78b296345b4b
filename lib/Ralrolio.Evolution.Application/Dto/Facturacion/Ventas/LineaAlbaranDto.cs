/*
 * A delivery note line adding state, the linked order line, delivered quantity, guarantee,
 * equivalence surcharge and offered delivery date.
 */
using System;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class LineaAlbaranDto : LineaCicloOPFDto
    {
        public EstadoLineaAlbaranDto Estado { get; set; }
        public LineaPedidoDto LineaPedidoAsociada { get; set; }
        public double CantidadEntregada { get; set; }
        public double Garantia { get; set; }
        public double RecargoEquivalencia { get; set; }
        public DateTime? FechaEntregaOfertada { get; set; }
    }
}
