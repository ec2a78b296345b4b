/*
 * Empty generic interface over entity, dto and list dto types.
 */
namespace Ralrolio.Evolution.Application.Services.Interfaces.Empresas
{
    public interface IEmpresaConEjercicioFiscalYActividadService<TEntity, TDto, TListDto>
    {
    }
}
