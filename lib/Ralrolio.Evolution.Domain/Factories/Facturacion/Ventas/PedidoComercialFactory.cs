/*
 * Creates a PedidoComercial with empty Notas and Lineas lists. Estado, Albaran and FechaExpedicion
 * are not assigned here.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class PedidoComercialFactory
    {
        public static PedidoComercial CreatePedidoComercial()
        {
            return new PedidoComercial { Notas = new List<Nota>(), Lineas = new List<LineaPedido>() };
        }
    }
}
