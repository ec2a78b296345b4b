// Stands in for the sign-in service: the signed-in user's role and the permissions it holds.
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Evolution.Domain.Entities.Authorization;

namespace Ralrolio.Stubs
{
    public class AuthorizationManagerStandIn : IAuthorizationManager
    {
        private readonly HashSet<string> names;

        public AuthorizationManagerStandIn(IEnumerable<RalrolioPermission> permissions)
            : this(permissions.Select(p => p.Name).ToArray())
        {
        }

        public AuthorizationManagerStandIn(params string[] names)
        {
            this.names = new HashSet<string>(names ?? new string[0]);
        }

        public bool HasPermission(string permission)
        {
            return names.Contains(permission);
        }
    }
}
