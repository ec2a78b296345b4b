/*
 * Creates a LineaPedido with an empty Notas list. The Articulo, CantidadServida and dates are left
 * for the caller.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class LineaPedidoFactory
    {
        public static LineaPedido CreateLineaPedido()
        {
            return new LineaPedido { Notas = new List<Nota>() };
        }
    }
}
