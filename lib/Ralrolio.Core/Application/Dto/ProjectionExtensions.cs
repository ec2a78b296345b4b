/*
 * Entity-to-dto helpers that fall back to one shared MapsterTypeAdapter when no adapter is given.
 * The collection forms project item by item into a new List, or return null when the source
 * sequence is null.
 */
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Core.Application.Dto
{
    /// <summary>
    /// Projects entities to dtos through the adapter passed, or a default one without it.
    /// </summary>
    public static class ProjectionExtensions
    {
        /// <summary>
        /// Created once and shared by every call made without an adapter.
        /// </summary>
        private static readonly ITypeAdapter DefaultAdapter = new MapsterTypeAdapter();

        public static TProjection ProjectedAs<TProjection>(this Entity item, ITypeAdapter adapter = null)
        {
            return (adapter ?? DefaultAdapter).Adapt<TProjection>(item);
        }

        public static List<TProjection> ProjectedAsCollection<TProjection>(this IEnumerable<Entity> items, ITypeAdapter adapter = null)
        {
            return items?.Select(i => i.ProjectedAs<TProjection>(adapter)).ToList();
        }

        /// <summary>
        /// Accepts any element type, not only Entity, which lets BaseService.GetAll project an
        /// IQueryable&lt;TEntity&gt; directly.
        /// </summary>
        public static List<TProjection> ProjectedAsCollection<TSource, TProjection>(this IEnumerable<TSource> items, ITypeAdapter adapter = null)
        {
            return items?.Select(i => (adapter ?? DefaultAdapter).Adapt<TProjection>(i)).ToList();
        }
    }
}
