using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Authorization
{
    /// <summary>
    /// A permission a role may hold; Name is its key.
    /// </summary>
    public class RalrolioPermission : Entity
    {
        public string Name { get; set; }
        public string Module { get; set; }
        public string Section { get; set; }
    }
}
