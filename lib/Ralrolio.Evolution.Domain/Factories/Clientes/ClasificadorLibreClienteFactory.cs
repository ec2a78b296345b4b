/*
 * Returns a new ClasificadorLibreCliente without setting anything. The caller must fill Codigo,
 * Descripcion and Empresa before validation passes.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class ClasificadorLibreClienteFactory
    {
        public static ClasificadorLibreCliente CreateClasificadorLibreCliente()
        {
            return new ClasificadorLibreCliente();
        }
    }
}
