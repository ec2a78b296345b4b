/*
 * Marker interface only; it declares no members.
 */
namespace Ralrolio.Core.Infraestructure.CrossCutting.Scope
{
    public interface IDbContextScoped
    {
    }
}
