/*
 * A plain entity with a Codigo and a Descripcion and no methods of its own.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Facturacion.Domain.Entities.Ofertas
{
    public class EfectoCicloOPF : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
