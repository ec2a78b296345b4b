/*
 * Creates a LineaAlbaran with an empty Notas list. The Articulo, the quantities and the link to a
 * LineaPedido are left for the caller.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class LineaAlbaranFactory
    {
        public static LineaAlbaran CreateLineaAlbaran()
        {
            return new LineaAlbaran { Notas = new List<Nota>() };
        }
    }
}
