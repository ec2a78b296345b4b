/*
 * Code and description only; it carries no company reference.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Empresas
{
    public class ActividadDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
