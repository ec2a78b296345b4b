/*
 * A sales invoice row for lists, carrying only code and description.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class FacturaComercialListDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
