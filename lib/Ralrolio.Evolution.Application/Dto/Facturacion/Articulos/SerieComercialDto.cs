/*
 * Carries a commercial series: its code and text, flags for purchase, sales and default use, and
 * the company, activity and tax it is accounted under.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Empresas;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Articulos
{
    public class SerieComercialDto : BaseDto
    {
        public string Serie { get; set; }
        public string Descripcion { get; set; }
        public bool Compras { get; set; }
        public bool Ventas { get; set; }
        public bool Predeterminada { get; set; }
        public EmpresaDto EmpresaParaContabilizar { get; set; }
        public ActividadDto ActividadParaContabilizar { get; set; }
        public ImpuestoDto Impuesto { get; set; }
    }
}
