// Stands in for the NHibernate data layer and its database: entities live in memory, ids are numbered per concrete type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Core.Domain.Specification;
using Table = System.Collections.Generic.SortedDictionary<int, Ralrolio.Core.Domain.Entities.Base.Entity>;

namespace Ralrolio.Stubs
{
    public class InMemoryRepositoryFactory : IRepositoryFactory, IRepositoryFactoryWithTypeId<string>
    {
        private readonly Dictionary<Type, Table> tables = new Dictionary<Type, Table>();
        private readonly Dictionary<Type, int> lastIds = new Dictionary<Type, int>();
        // (type, id) -> owned collection -> its members at the last save
        private readonly Dictionary<(Type, int), Dictionary<string, List<Entity>>> owned = new Dictionary<(Type, int), Dictionary<string, List<Entity>>>();

        public T GetById<T>(int id) where T : Entity
        {
            return tables.Where(t => typeof(T).IsAssignableFrom(t.Key) && t.Value.ContainsKey(id))
                .Select(t => (T)t.Value[id]).FirstOrDefault();
        }

        public IQueryable<T> GetAll<T>() where T : Entity
        {
            IQueryable<T> source = Stored<T>().AsQueryable();
            return new NullSafeQuery<T>(source.Expression, source.Provider);
        }

        public IQueryable<T> GetAllMatching<T>(ISpecification<T> specification) where T : Entity
        {
            return GetAll<T>().Where(specification.SatisfiedBy());
        }

        public void SaveOrUpdate<T>(T entity) where T : Entity
        {
            var visited = new HashSet<Entity>(ReferenceEqualityComparer.Instance);
            var orphans = new List<Entity>();
            Save(entity, true, visited, orphans);
            var removed = new HashSet<Entity>(visited, ReferenceEqualityComparer.Instance);
            orphans.ForEach(o => Remove(o, removed));
        }

        public void Delete<T>(int id) where T : Entity
        {
            T entity = GetById<T>(id);
            if (entity != null)
            {
                Remove(entity, new HashSet<Entity>(ReferenceEqualityComparer.Instance));
            }
        }

        // Copied when enumeration starts: a query sees the store as it is when it runs.
        private IEnumerable<T> Stored<T>() where T : Entity
        {
            foreach (Entity entity in tables.Where(t => typeof(T).IsAssignableFrom(t.Key)).SelectMany(t => t.Value.Values).ToList())
            {
                yield return (T)entity;
            }
        }

        private void Save(Entity entity, bool root, HashSet<Entity> visited, List<Entity> orphans)
        {
            if (entity == null || !visited.Add(entity))
            {
                return;
            }
            Type type = entity.GetType();
            if (!tables.TryGetValue(type, out Table table))
            {
                tables[type] = table = new Table();
                lastIds[type] = 0;
            }
            if (entity.Id == 0)
            {
                entity.Id = ++lastIds[type];
            }
            else if (!root && table.TryGetValue(entity.Id, out Entity held) && held != entity)
            {
                return; // a detached copy of a stored entity, used only as a reference
            }
            table[entity.Id] = entity;
            lastIds[type] = Math.Max(lastIds[type], entity.Id);
            owned.TryGetValue((type, entity.Id), out Dictionary<string, List<Entity>> before);
            var now = new Dictionary<string, List<Entity>>();
            foreach (PropertyInfo property in Navigations(type))
            {
                object value = Read(property, entity);
                List<Entity> members = value is Entity one ? new List<Entity> { one } : (value as IEnumerable)?.OfType<Entity>().ToList();
                members?.ForEach(m => Save(m, false, visited, orphans));
                if (value is IEnumerable && IsOwned(property))
                {
                    now[property.Name] = members;
                    if (before != null && before.TryGetValue(property.Name, out List<Entity> old))
                    {
                        orphans.AddRange(old.Where(o => !members.Contains(o, ReferenceEqualityComparer.Instance)));
                    }
                }
            }
            owned[(type, entity.Id)] = now;
        }

        private void Remove(Entity entity, HashSet<Entity> visited)
        {
            Type type = entity.GetType();
            if (!visited.Add(entity) || !tables[type].TryGetValue(entity.Id, out Entity held) || held != entity)
            {
                return;
            }
            tables[type].Remove(entity.Id);
            if (owned.Remove((type, entity.Id), out Dictionary<string, List<Entity>> before))
            {
                before.Values.SelectMany(m => m).ToList().ForEach(m => Remove(m, visited));
            }
        }

        private static IEnumerable<PropertyInfo> Navigations(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(string)
                    && (typeof(Entity).IsAssignableFrom(p.PropertyType) || typeof(IEnumerable).IsAssignableFrom(p.PropertyType)));
        }

        // IList<X>, ICollection<X>, List<X>...; a plain IEnumerable<X> is taken as computed, not owned.
        private static bool IsOwned(PropertyInfo property)
        {
            return property.PropertyType.GetInterfaces().Append(property.PropertyType)
                .Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
        }

        private static object Read(PropertyInfo property, Entity entity)
        {
            try
            {
                return property.GetValue(entity);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }
    }
}
