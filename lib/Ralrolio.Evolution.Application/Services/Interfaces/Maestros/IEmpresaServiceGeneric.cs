/*
 * Empty generic interface over a dto type and a list dto type.
 */
namespace Ralrolio.Evolution.Application.Services.Interfaces.Maestros
{
    public interface IEmpresaService<TDto, TListDto>
    {
    }
}
