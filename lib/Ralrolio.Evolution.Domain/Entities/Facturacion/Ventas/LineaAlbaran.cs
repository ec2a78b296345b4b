/*
 * Extends LineaCicloOPF with its state, the LineaPedido it is tied to, a delivered quantity,
 * Garantia and RecargoEquivalencia figures, and a nullable offered delivery date.
 */
using System;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class LineaAlbaran : LineaCicloOPF
    {
        public EstadoLineaAlbaran Estado { get; set; }
        public LineaPedido LineaPedidoAsociada { get; set; }
        public double CantidadEntregada { get; set; }
        public double Garantia { get; set; }
        public double RecargoEquivalencia { get; set; }
        public DateTime? FechaEntregaOfertada { get; set; }
    }
}
