/*
 * Returns a new CadenaCliente without setting anything, so its validator still needs Codigo,
 * Descripcion and Empresa.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class CadenaClienteFactory
    {
        public static CadenaCliente CreateCadenaCliente()
        {
            return new CadenaCliente();
        }
    }
}
