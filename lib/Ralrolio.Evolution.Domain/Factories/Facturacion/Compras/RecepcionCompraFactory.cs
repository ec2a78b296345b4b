/*
 * Creates a RecepcionCompra with empty Lineas and Notas lists, so lines can be added directly.
 * CicloCompraValidator requires an Articulo on each of them.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Compras
{
    public static class RecepcionCompraFactory
    {
        public static RecepcionCompra CreateRecepcionCompra()
        {
            return new RecepcionCompra { Lineas = new List<LineaCicloCompra>(), Notas = new List<Nota>() };
        }
    }
}
