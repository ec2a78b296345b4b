/*
 * Carries a company's billing settings between layers: the company, its fiscal-year-and-activity
 * variant, commercial series and currency. It is declared as mapped from the domain
 * EmpresaFacturacion entity. Only Empresa and Moneda raise property-change notifications, so bound
 * views refresh when those two are replaced but not when the other two are.
 */
using Ralrolio.Core.Application.Dto.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Ralrolio.Core.Domain.Entities;

using Ralrolio.Evolution.Application.Dto.Empresas;

using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Facturacion
{
    [MapFrom(typeof(Domain.Entities.Facturacion.EmpresaFacturacion))]
    public class EmpresaFacturacionDto : BaseDto, IDtoWithEmpresa
    {
        private EmpresaDto empresa;
        private EmpresaConEjercicioFiscalYActividadDto empresaConEjercicioFiscalYActividad;
        private ObservableCollection<SerieComercialDto> seriesComerciales;
        private MonedaDto moneda;

        public EmpresaConEjercicioFiscalYActividadDto EmpresaConEjercicioFiscalYActividad { get => empresaConEjercicioFiscalYActividad; set => empresaConEjercicioFiscalYActividad = value; }

        public EmpresaDto Empresa
        {
            get { return empresa; }
            set
            {
                empresa = value;
                NotifyOfPropertyChange("Empresa");
            }
        }
        [ExplicitExpansion]
        public ObservableCollection<SerieComercialDto> SeriesComerciales { get => seriesComerciales; set => seriesComerciales = value; }

        public MonedaDto Moneda 
        { 
            get
            {
                return moneda;
            }

            set
            {
                moneda = value;
                NotifyOfPropertyChange("Moneda");
            }
        }

        /// <summary>
        /// Formats the DTO as code and name. For example, Codigo "01" and NombreEmpresa "Norte"
        /// give "01 - Norte". Empresa must be set, or the call throws.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", Empresa.Codigo, Empresa.NombreEmpresa);
        }

        /// <summary>
        /// Extends the base list with Empresa so the nested company is validated along with this
        /// DTO. Empresa is added even when it is null.
        /// </summary>
        public override IList<BaseDtoWithTypeId<int>> ToValidate
        {
            get
            {
                var ret = base.ToValidate;
                ret.Add(Empresa);
                return ret;
            }
        }
    }
}
