/*
 * Creates a LineaFactura with an empty Notas list. The Articulo, quantity, price and state are
 * left for the caller.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class LineaFacturaFactory
    {
        public static LineaFactura CreateLineaFactura()
        {
            return new LineaFactura { Notas = new List<Nota>() };
        }
    }
}
