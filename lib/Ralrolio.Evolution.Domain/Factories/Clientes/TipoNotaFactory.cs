/*
 * Returns a new TipoNota without setting any property on it.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class TipoNotaFactory
    {
        public static TipoNota CreateTipoNota()
        {
            return new TipoNota();
        }
    }
}
