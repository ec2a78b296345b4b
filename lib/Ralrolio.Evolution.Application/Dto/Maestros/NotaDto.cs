/*
 * A note's text and type; the services load the type by its id.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Clientes;

namespace Ralrolio.Evolution.Application.Dto.Maestros
{
    public class NotaDto : BaseDto
    {
        public string Contenido { get; set; }
        public TipoNotaDto Tipo { get; set; }
    }
}
