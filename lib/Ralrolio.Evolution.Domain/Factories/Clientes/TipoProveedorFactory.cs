/*
 * Returns a new TipoProveedor without setting any property on it, company included.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class TipoProveedorFactory
    {
        public static TipoProveedor CreateTipoProveedor()
        {
            return new TipoProveedor();
        }
    }
}
