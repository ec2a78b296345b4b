/*
 * Empty generic interface over an entity type and a dto type.
 */
namespace Ralrolio.Evolution.Application.Services.Interfaces.Empresas
{
    public interface IConcreteEmpresaService<TEntity, TDto>
    {
    }
}
