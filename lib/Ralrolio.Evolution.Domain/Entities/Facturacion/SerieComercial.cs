/*
 * A numbering series flagged for purchases, sales or both, with a default flag and the company,
 * activity and tax used for accounting. ToString returns Serie, so wherever a series is shown as
 * text, the series code appears.
 */
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion
{
    /// <summary>
    /// A numbering series for purchase or sales documents.
    /// </summary>
    public class SerieComercial : Entity
    {
        public string Serie { get; set; }
        public string Descripcion { get; set; }
        public bool Compras { get; set; }
        public bool Ventas { get; set; }
        public bool Predeterminada { get; set; }
        public Empresa EmpresaParaContabilizar { get; set; }
        public Actividad ActividadParaContabilizar { get; set; }
        public Impuesto Impuesto { get; set; }

        public override string ToString()
        {
            return Serie;
        }
    }
}
