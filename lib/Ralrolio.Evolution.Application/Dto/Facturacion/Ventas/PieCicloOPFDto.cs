using System.Collections.ObjectModel;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    /// <summary>
    /// A sales footer: an amount row per tax rate, withholding rows and a total; the service's
    /// helper leaves withholdings empty and totals bases plus taxes.
    /// </summary>
    public class PieCicloOPFDto : BaseDto
    {
        public ObservableCollection<PieLineaImporteDto> PieImporte { get; set; } = new ObservableCollection<PieLineaImporteDto>();
        public ObservableCollection<PieLineaRetencionDto> PieRetencion { get; set; } = new ObservableCollection<PieLineaRetencionDto>();
        public double TotalPie { get; set; }
    }
}
