using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    /// <summary>
    /// A sales document's footer: its amounts per tax rate, its withholdings and the total.
    /// </summary>
    public class PieCicloOPF : Entity
    {
        public IList<PieLineaImporte> PieImporte { get; set; }
        public IList<PieLineaRetencion> PieRetencion { get; set; }
        public double TotalPie { get; set; }
    }
}
