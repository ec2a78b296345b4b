/*
 * A purchase invoice: the shared purchase document plus its invoice date.
 */
using System;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    public class FacturaCompra : CicloCompra
    {
        public DateTime? FechaFactura { get; set; }
    }
}
