/*
 * Base of Tercero, and so of clients and suppliers; it holds just a name.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class Persona : Entity
    {
        public string Nombre { get; set; }
    }
}
