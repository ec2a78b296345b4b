using System.Linq;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Core.Domain.Specification;

namespace Ralrolio.Core.Domain
{
    public interface IRepositoryFactory
    {
        /// <summary>
        /// The entity with that id, or null when there is none.
        /// </summary>
        T GetById<T>(int id) where T : Entity;

        /// <summary>
        /// Every stored entity of that type, subclasses included.
        /// </summary>
        IQueryable<T> GetAll<T>() where T : Entity;

        IQueryable<T> GetAllMatching<T>(ISpecification<T> specification) where T : Entity;

        void SaveOrUpdate<T>(T entity) where T : Entity;

        void Delete<T>(int id) where T : Entity;
    }
}
