/*
 * A purchase document state with a code and a description; base of the order, receipt and invoice
 * states.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    public class EstadoCicloCompra : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
