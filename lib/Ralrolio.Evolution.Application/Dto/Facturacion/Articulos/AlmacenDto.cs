/*
 * Code and name only; the company set on an Almacen is not carried.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Articulos
{
    public class AlmacenDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
