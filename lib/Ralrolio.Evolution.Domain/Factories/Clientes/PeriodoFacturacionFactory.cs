/*
 * Returns a new PeriodoFacturacion without setting anything. Codigo, Descripcion and Empresa must
 * be filled before its validator passes.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class PeriodoFacturacionFactory
    {
        public static PeriodoFacturacion CreatePeriodoFacturacion()
        {
            return new PeriodoFacturacion();
        }
    }
}
