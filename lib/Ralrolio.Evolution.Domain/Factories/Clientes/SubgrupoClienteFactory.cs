/*
 * Returns a new SubgrupoCliente without setting any property on it, company included.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class SubgrupoClienteFactory
    {
        public static SubgrupoCliente CreateSubgrupoCliente()
        {
            return new SubgrupoCliente();
        }
    }
}
