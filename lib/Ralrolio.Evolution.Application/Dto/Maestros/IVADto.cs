/*
 * An IVA tax and its percentage; the footer groups sales lines by it.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Maestros
{
    public class IVADto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public double Porcentaje { get; set; }
    }
}
