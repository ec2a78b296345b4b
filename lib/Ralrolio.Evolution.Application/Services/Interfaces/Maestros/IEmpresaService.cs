using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Application.Services.Interfaces.Maestros
{
    public interface IEmpresaService
    {
        /// <summary>
        /// The company the dto describes: a new one, or the stored one updated from the dto.
        /// </summary>
        Empresa EntityFromDto(EmpresaDto dto);
    }
}
