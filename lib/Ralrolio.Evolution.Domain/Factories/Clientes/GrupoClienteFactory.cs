/*
 * Returns a new GrupoCliente without setting anything, so its validator still needs Codigo,
 * Descripcion and Empresa.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class GrupoClienteFactory
    {
        public static GrupoCliente CreateGrupoCliente()
        {
            return new GrupoCliente();
        }
    }
}
