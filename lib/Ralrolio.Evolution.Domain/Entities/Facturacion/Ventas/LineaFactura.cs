/*
 * Extends LineaCicloOPF with the invoice line's state and an offered delivery date that may be
 * null.
 */
using System;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class LineaFactura : LineaCicloOPF
    {
        public EstadoLineaFactura Estado { get; set; }
        public DateTime? FechaEntregaOfertada { get; set; }
    }
}
