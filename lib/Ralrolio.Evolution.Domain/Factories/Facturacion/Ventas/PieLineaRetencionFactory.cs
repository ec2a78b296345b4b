/*
 * Returns a new PieLineaRetencion. The type declares no members of its own to fill.
 */
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class PieLineaRetencionFactory
    {
        public static PieLineaRetencion CreatePieLineaRetencion()
        {
            return new PieLineaRetencion();
        }
    }
}
