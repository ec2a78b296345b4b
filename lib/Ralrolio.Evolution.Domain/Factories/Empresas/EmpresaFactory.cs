/*
 * Creates an Empresa whose DomicilioFiscal and EjerciciosFiscales start non-null, with the list
 * empty, so callers can fill both without null checks.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Domain.Factories.Empresas
{
    public static class EmpresaFactory
    {
        public static Empresa CreateEmpresa()
        {
            return new Empresa { DomicilioFiscal = new DomicilioFiscal(), EjerciciosFiscales = new List<EjercicioFiscal>() };
        }
    }
}
