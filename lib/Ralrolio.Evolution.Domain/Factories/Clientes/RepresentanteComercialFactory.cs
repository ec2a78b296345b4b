/*
 * Creates a RepresentanteComercial tied to the given Empresa. Codigo and Nombre, which its
 * validator also requires, are left for the caller to set.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class RepresentanteComercialFactory
    {
        public static RepresentanteComercial CreateRepresentante(Empresa empresa)
        {
            return new RepresentanteComercial { Empresa = empresa };
        }
    }
}
