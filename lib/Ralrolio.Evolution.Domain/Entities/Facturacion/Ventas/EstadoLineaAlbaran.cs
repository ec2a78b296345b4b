/*
 * The state a LineaAlbaran points to through its Estado property, kept as a code and a
 * description.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class EstadoLineaAlbaran : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
