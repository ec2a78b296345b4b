using System;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Compras
{
    public class RecepcionCompraDto : CicloCompraDto
    {
        public DateTime? FechaRecepcion { get; set; }

        /// <summary>
        /// Set to have the save make (or remake) the receipt's purchase invoice.
        /// </summary>
        public bool CrearFacturaCompra { get; set; }
    }
}
