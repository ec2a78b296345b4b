/*
 * Code and description only; no nested dtos or collections at all.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Articulos
{
    public class FamiliaDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
