using System;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    public class PedidoCompra : CicloCompra
    {
        public DateTime? FechaPedido { get; set; }

        /// <summary>
        /// The goods receipt made from this order, if any.
        /// </summary>
        public RecepcionCompra RecepcionCompra { get; set; }
    }
}
