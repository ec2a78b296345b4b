/*
 * Declares no members beyond the Id and helpers BaseDto supplies.
 */
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Empresas
{
    public class EmpresaConEjercicioFiscalYActividadDto : BaseDto
    {
    }
}
