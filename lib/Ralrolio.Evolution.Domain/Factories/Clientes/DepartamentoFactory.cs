/*
 * Returns a new Departamento without setting anything, so its validator still needs Codigo,
 * Descripcion and Empresa.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Factories.Clientes
{
    public static class DepartamentoFactory
    {
        public static Departamento CreateDepartamento()
        {
            return new Departamento();
        }
    }
}
