/*
 * Returns a new Nota without setting its Contenido or its Tipo.
 */
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Maestros
{
    public static class NotaFactory
    {
        public static Nota CreateNota()
        {
            return new Nota();
        }
    }
}
