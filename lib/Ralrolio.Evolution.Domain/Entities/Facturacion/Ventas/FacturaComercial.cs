/*
 * Extends CicloOPF with the invoice's state, its LineaFactura lines and a delivery date that may
 * stay null. FacturaComercialFactory starts Lineas as an empty list.
 */
using System;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class FacturaComercial : CicloOPF
    {
        public EstadoFactura Estado { get; set; }
        public IList<LineaFactura> Lineas { get; set; }
        public DateTime? FechaEntregaFactura { get; set; }
    }
}
