/*
 * Holds a company's billing data under an Entity id. Empresa and the fiscal-year company can only
 * be set through their Assign methods, while the series list and Moneda have open setters.
 * AddSerieComercial needs SeriesComerciales to be a list already, and EmpresaFacturacionFactory
 * creates it empty. Validate checks only that Empresa is set.
 */
using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Facturacion.Domain.Validation;

namespace Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion
{
    /// <summary>
    /// A company's billing profile: its currency and its commercial series.
    /// </summary>
    public class EmpresaFacturacion : Entity
    {
        public Empresa Empresa { get; private set; }
        public EmpresaConEjercicioFiscalYActividad EmpresaConEjercicioFiscalYActividad { get; private set; }
        public IList<SerieComercial> SeriesComerciales { get; set; }
        public Moneda Moneda { get; set; }

        public void AssignEmpresa(Empresa empresa)
        {
            Empresa = empresa;
        }

        public void AssignEmpresaConEjercicioFiscalYActividad(EmpresaConEjercicioFiscalYActividad empresaConEjercicioFiscalYActividad)
        {
            EmpresaConEjercicioFiscalYActividad = empresaConEjercicioFiscalYActividad;
        }

        /// <summary>
        /// Throws NullReferenceException if SeriesComerciales is null, as it is on an object built
        /// with new instead of by the factory. The same series can be added twice.
        /// </summary>
        public void AddSerieComercial(SerieComercial serieComercial)
        {
            SeriesComerciales.Add(serieComercial);
        }

        /// <summary>
        /// A new validator is built on each call, so there is no shared state between validations.
        /// </summary>
        public InternalValidationResult Validate()
        {
            return new EmpresaFacturacionValidator().Validate(this);
        }
    }
}
