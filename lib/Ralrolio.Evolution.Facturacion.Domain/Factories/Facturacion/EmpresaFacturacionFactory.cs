/*
 * Builds an EmpresaFacturacion ready for AddSerieComercial, with an empty series list and the
 * company assigned; Moneda and the fiscal-year company stay unset.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Factories.Empresas;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;

namespace Ralrolio.Evolution.Facturacion.Domain.Factories.Facturacion
{
    public static class EmpresaFacturacionFactory
    {
        /// <summary>
        /// A profile for a new company.
        /// </summary>
        public static EmpresaFacturacion CreateEmpresa()
        {
            // Takes a new company from EmpresaFactory, so both overloads give the same shape.
            return CreateEmpresa(EmpresaFactory.CreateEmpresa());
        }

        /// <summary>
        /// A null empresa is accepted here and only fails later, in Validate.
        /// </summary>
        public static EmpresaFacturacion CreateEmpresa(Empresa empresa)
        {
            var empresaFacturacion = new EmpresaFacturacion { SeriesComerciales = new List<SerieComercial>() };
            empresaFacturacion.AssignEmpresa(empresa);
            return empresaFacturacion;
        }
    }
}
