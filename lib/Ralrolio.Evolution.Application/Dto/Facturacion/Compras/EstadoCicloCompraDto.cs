/*
 * A purchase document state as code and description, subclassed per document kind.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Compras
{
    public class EstadoCicloCompraDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
