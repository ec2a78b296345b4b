/*
 * Code and description only, with no company link, unlike similar dtos.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Clientes
{
    public class PorteDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
