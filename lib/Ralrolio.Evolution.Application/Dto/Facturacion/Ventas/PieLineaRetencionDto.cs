/*
 * A footer withholding row; it carries no fields of its own.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class PieLineaRetencionDto : BaseDto
    {
    }
}
