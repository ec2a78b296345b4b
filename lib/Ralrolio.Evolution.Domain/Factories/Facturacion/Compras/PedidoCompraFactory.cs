/*
 * Creates a PedidoCompra with empty Lineas and Notas lists, ready for lines to be added.
 * CicloCompraValidator later requires an Articulo on each line.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Compras
{
    public static class PedidoCompraFactory
    {
        public static PedidoCompra CreatePedidoCompra()
        {
            return new PedidoCompra { Lineas = new List<LineaCicloCompra>(), Notas = new List<Nota>() };
        }
    }
}
