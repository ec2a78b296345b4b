/*
 * A shipping charge option with a code and a description and no company link.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class Porte : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
