/*
 * One footer row per tax rate: the rate, its rounded taxable base and rounded tax.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class PieLineaImporteDto : BaseDto
    {
        public double Porcentaje { get; set; }
        public double BaseImponible { get; set; }
        public double Cuota { get; set; }
    }
}
