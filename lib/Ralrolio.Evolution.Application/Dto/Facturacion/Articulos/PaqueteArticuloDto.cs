using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Articulos
{
    /// <summary>
    /// A warehouse's stock of one article.
    /// </summary>
    public class PaqueteArticuloDto : BaseDto
    {
        public ArticuloDto Articulo { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }
    }
}
