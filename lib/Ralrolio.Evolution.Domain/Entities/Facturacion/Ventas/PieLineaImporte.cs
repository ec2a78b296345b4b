using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    /// <summary>
    /// The footer's amounts at one tax rate: the rate, the taxable base and the tax on it.
    /// </summary>
    public class PieLineaImporte : Entity
    {
        public double Porcentaje { get; set; }
        public double BaseImponible { get; set; }
        public double Cuota { get; set; }
    }
}
