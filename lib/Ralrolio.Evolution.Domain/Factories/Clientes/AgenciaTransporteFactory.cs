/*
 * Creates an AgenciaTransporte bound to the given Empresa. AgenciaTransporteValidator requires
 * that company to be non-null, and the specification filters agencies by it.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class AgenciaTransporteFactory
    {
        public static AgenciaTransporte CreateAgenciaTransporte(Empresa empresa)
        {
            return new AgenciaTransporte { Empresa = empresa };
        }
    }
}
