namespace Ralrolio.Core.Domain.Entities.Base
{
    /// <summary>
    /// Root of every persisted entity: the store identifies it by Id.
    /// </summary>
    public abstract class Entity
    {
        public int Id { get; set; }
    }
}
