/*
 * Returns a new RutaCliente without setting anything, so its validator still needs Codigo,
 * Descripcion and Empresa.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class RutaClienteFactory
    {
        public static RutaCliente CreateRutaCliente()
        {
            return new RutaCliente();
        }
    }
}
