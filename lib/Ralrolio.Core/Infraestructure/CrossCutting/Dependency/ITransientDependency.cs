/*
 * Empty marker interface with no members to implement.
 */
namespace Ralrolio.Core.Infraestructure.CrossCutting.Dependency
{
    public interface ITransientDependency
    {
    }
}
