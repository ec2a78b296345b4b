/*
 * Returns a bare Porte. PorteValidator then needs Codigo and Descripcion filled in.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class PorteFactory
    {
        public static Porte CreatePorte()
        {
            return new Porte();
        }
    }
}
