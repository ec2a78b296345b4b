/*
 * Empty generic interface over an id type; declares no members.
 */
namespace Ralrolio.Core.Domain
{
    public interface IRepositoryFactoryWithTypeId<TId>
    {
    }
}
