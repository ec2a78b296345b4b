/*
 * A client reference, held as a code and a name.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Maestros
{
    public class ClienteDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
