/*
 * Description plus two separate bool flags, TieneIVA and TieneIGIC, which may both be set.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Empresas.EjerciciosFiscales
{
    public class EjercicioFiscalDto : BaseDto
    {
        public string Descripcion { get; set; }
        public bool TieneIVA { get; set; }
        public bool TieneIGIC { get; set; }
    }
}
