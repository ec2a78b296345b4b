/*
 * A company with code, name, tax number, fiscal address and its fiscal years. EmpresaService's
 * validation requires the code and the name to be non-empty.
 */
using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Empresas
{
    public class Empresa : Entity
    {
        public string Codigo { get; set; }
        public string NombreEmpresa { get; set; }
        public string NifCif { get; set; }
        public DomicilioFiscal DomicilioFiscal { get; set; }
        public IList<EjercicioFiscal> EjerciciosFiscales { get; set; }
    }
}
