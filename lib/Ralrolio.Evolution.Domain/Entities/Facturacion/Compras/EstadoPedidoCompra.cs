/*
 * State of a purchase order; it adds nothing to EstadoCicloCompra.
 */
namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    public class EstadoPedidoCompra : EstadoCicloCompra
    {
    }
}
