/*
 * A purchase document with an optional invoice date added.
 */
using System;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Compras
{
    public class FacturaCompraDto : CicloCompraDto
    {
        public DateTime? FechaFactura { get; set; }
    }
}
