using System;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class PedidoComercial : CicloOPF
    {
        public EstadoPedido Estado { get; set; }
        public IList<LineaPedido> Lineas { get; set; }
        public AlbaranComercial Albaran { get; set; }
        public DateTime? FechaExpedicion { get; set; }

        /// <summary>
        /// An order is dated by its FechaOferta, which the order's own screens and conversions set.
        /// </summary>
        public DateTime? FechaPedido => FechaOferta;
    }
}
