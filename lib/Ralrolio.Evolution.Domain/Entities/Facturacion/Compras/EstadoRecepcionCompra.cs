/*
 * State of a goods receipt; it adds nothing to EstadoCicloCompra.
 */
namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    public class EstadoRecepcionCompra : EstadoCicloCompra
    {
    }
}
