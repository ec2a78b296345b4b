/*
 * Extends LineaCicloOPF with only an offered delivery date, which may be null.
 */
using System;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class LineaOferta : LineaCicloOPF
    {
        public DateTime? FechaEntregaOfertada { get; set; }
    }
}
