/*
 * A business activity with a code and a description and no company link.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Empresas
{
    public class Actividad : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
