/*
 * A Persona with a code; base of clients and suppliers.
 */
namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class Tercero : Persona
    {
        public string Codigo { get; set; }
    }
}
