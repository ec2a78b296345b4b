using System;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Compras
{
    public class PedidoCompraDto : CicloCompraDto
    {
        public DateTime? FechaPedido { get; set; }

        /// <summary>
        /// Set to have the save make (or remake) the order's goods receipt.
        /// </summary>
        public bool CrearRecepcionCompra { get; set; }
    }
}
