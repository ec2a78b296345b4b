/*
 * Creates a FacturaComercial with empty Notas and Lineas lists. Each LineaFactura added needs an
 * Articulo to pass FacturaComercialValidator.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class FacturaComercialFactory
    {
        public static FacturaComercial CreateFacturaComercial()
        {
            return new FacturaComercial { Notas = new List<Nota>(), Lineas = new List<LineaFactura>() };
        }
    }
}
