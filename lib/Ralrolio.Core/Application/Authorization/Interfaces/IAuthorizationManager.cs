/*
 * Answers whether the current user holds a named permission.
 */
namespace Ralrolio.Core.Application.Authorization.Interfaces
{
    public interface IAuthorizationManager
    {
        bool HasPermission(string permission);
    }
}
