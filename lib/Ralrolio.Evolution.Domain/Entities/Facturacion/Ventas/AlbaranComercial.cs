/*
 * A delivery note: the sales header plus its state, its own lines, a linked sales invoice and the
 * delivery date.
 */
using System;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class AlbaranComercial : CicloOPF
    {
        public EstadoAlbaran Estado { get; set; }
        public IList<LineaAlbaran> Lineas { get; set; }
        public FacturaComercial Factura { get; set; }
        public DateTime? FechaEntregaAlbaran { get; set; }
    }
}
