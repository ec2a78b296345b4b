/*
 * State of a purchase invoice; it adds nothing to EstadoCicloCompra.
 */
namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    public class EstadoFacturaCompra : EstadoCicloCompra
    {
    }
}
