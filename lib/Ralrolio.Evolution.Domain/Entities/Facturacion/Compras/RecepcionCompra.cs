using System;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    public class RecepcionCompra : CicloCompra
    {
        public DateTime? FechaRecepcion { get; set; }

        /// <summary>
        /// The purchase invoice made from this receipt, if any.
        /// </summary>
        public FacturaCompra FacturaCompra { get; set; }
    }
}
