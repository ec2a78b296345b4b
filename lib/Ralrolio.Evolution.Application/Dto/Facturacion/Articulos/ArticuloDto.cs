/*
 * Code, description and the Inventariable flag; the example projects its article into this for
 * purchase and offer lines.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Articulos
{
    public class ArticuloDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public bool Inventariable { get; set; }
    }
}
