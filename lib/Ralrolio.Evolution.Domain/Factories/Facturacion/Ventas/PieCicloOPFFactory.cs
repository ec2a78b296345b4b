/*
 * Creates a footer with empty PieImporte and PieRetencion lists. TotalPie is not set here, so it
 * keeps the double default of zero.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class PieCicloOPFFactory
    {
        public static PieCicloOPF CreatePieCicloOPF()
        {
            return new PieCicloOPF { PieImporte = new List<PieLineaImporte>(), PieRetencion = new List<PieLineaRetencion>() };
        }
    }
}
