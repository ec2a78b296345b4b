/*
 * Creates a FacturaCompra with empty Lineas and Notas lists, so lines can be added at once.
 * CicloCompraValidator then requires each line to carry an Articulo.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Compras
{
    public static class FacturaCompraFactory
    {
        public static FacturaCompra CreateFacturaCompra()
        {
            return new FacturaCompra { Lineas = new List<LineaCicloCompra>(), Notas = new List<Nota>() };
        }
    }
}
