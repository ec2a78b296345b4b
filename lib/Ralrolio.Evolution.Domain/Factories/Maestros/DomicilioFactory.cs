/*
 * Returns a bare Domicilio. Its private-set fields are filled afterwards through its With and
 * Assign methods.
 */
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Maestros
{
    public static class DomicilioFactory
    {
        public static Domicilio CreateDomicilio()
        {
            return new Domicilio();
        }
    }
}
