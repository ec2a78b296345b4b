/*
 * Invoice state; adds nothing to the shared purchase state.
 */
namespace Ralrolio.Evolution.Application.Dto.Facturacion.Compras
{
    public class EstadoFacturaCompraDto : EstadoCicloCompraDto
    {
    }
}
