/*
 * Creates a LineaOferta with an empty Notas list. The Articulo, quantity and price are left for
 * the caller.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class LineaOfertaFactory
    {
        public static LineaOferta CreateLineaOferta()
        {
            return new LineaOferta { Notas = new List<Nota>() };
        }
    }
}
