/*
 * Returns a new TipoCliente without setting any property on it, company included.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class TipoClienteFactory
    {
        public static TipoCliente CreateTipoCliente()
        {
            return new TipoCliente();
        }
    }
}
