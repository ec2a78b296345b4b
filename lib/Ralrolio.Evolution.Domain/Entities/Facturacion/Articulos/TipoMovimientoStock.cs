/*
 * A stock movement type with a code and a description, held by MovimientoStock.Tipo.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos
{
    public class TipoMovimientoStock : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
