/*
 * Builds RalrolioPermission objects from their parts. The ambit variant also sets Section, while
 * the plain one never assigns it.
 */
using Ralrolio.Evolution.Domain.Entities.Authorization;

namespace Ralrolio.Evolution.Domain.Factories.Authorization
{
    public static class RalrolioRoleFactory
    {
        public static RalrolioPermission CreatePermission(string name, string module)
        {
            return new RalrolioPermission { Name = name, Module = module };
        }

        public static RalrolioPermission CreateAmbitPermission(string name, string module, string section)
        {
            return new RalrolioPermission { Name = name, Module = module, Section = section };
        }
    }
}
