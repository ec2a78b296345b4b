/*
 * Creates an AlbaranComercial with empty Notas and Lineas lists. Each LineaAlbaran added must
 * carry an Articulo to pass AlbaranComercialValidator.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class AlbaranComercialFactory
    {
        public static AlbaranComercial CreateAlbaranComercial()
        {
            return new AlbaranComercial { Notas = new List<Nota>(), Lineas = new List<LineaAlbaran>() };
        }
    }
}
