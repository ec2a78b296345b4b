/*
 * Returns a PieLineaImporte whose Porcentaje, BaseImponible and Cuota all start at the double
 * default of zero.
 */
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class PieLineaImporteFactory
    {
        public static PieLineaImporte CreatePieLineaImporte()
        {
            return new PieLineaImporte();
        }
    }
}
