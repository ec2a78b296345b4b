/*
 * An article family with a code and a description, assigned through Articulo.Familia.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion
{
    public class Familia : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
