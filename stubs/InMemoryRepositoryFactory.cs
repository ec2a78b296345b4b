// Stands in for the NHibernate data layer and its database: entities live in memory, ids are numbered per concrete type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Core.Domain.Specification;

namespace Ralrolio.Stubs
{
    public class InMemoryRepositoryFactory : IRepositoryFactory, IRepositoryFactoryWithTypeId<string>
    {
        private readonly Dictionary<Type, SortedDictionary<int, Entity>> tables = new Dictionary<Type, SortedDictionary<int, Entity>>();
        private readonly Dictionary<Type, int> lastIds = new Dictionary<Type, int>();
        // Members of each owned collection as of the entity's last save, keyed by (type, id) then property name.
        private readonly Dictionary<(Type, int), Dictionary<string, List<Entity>>> owned = new Dictionary<(Type, int), Dictionary<string, List<Entity>>>();

        public T GetById<T>(int id) where T : Entity
        {
            foreach (KeyValuePair<Type, SortedDictionary<int, Entity>> table in tables.ToList())
            {
                if (typeof(T).IsAssignableFrom(table.Key) && table.Value.TryGetValue(id, out Entity entity))
                {
                    return (T)entity;
                }
            }
            return null;
        }

        public IQueryable<T> GetAll<T>() where T : Entity
        {
            return new NullSafeQuery<T>(Stored<T>());
        }

        public IQueryable<T> GetAllMatching<T>(ISpecification<T> specification) where T : Entity
        {
            return GetAll<T>().Where(specification.SatisfiedBy());
        }

        public void SaveOrUpdate<T>(T entity) where T : Entity
        {
            if (entity == null)
            {
                return;
            }
            var visited = new HashSet<Entity>(ReferenceEqualityComparer.Instance);
            var orphans = new List<Entity>();
            Save(entity, true, visited, orphans);
            var removed = new HashSet<Entity>(ReferenceEqualityComparer.Instance);
            foreach (Entity orphan in orphans.Where(o => !visited.Contains(o)))
            {
                Remove(orphan, removed);
            }
        }

        public void Delete<T>(int id) where T : Entity
        {
            T entity = GetById<T>(id);
            if (entity != null)
            {
                Remove(entity, new HashSet<Entity>(ReferenceEqualityComparer.Instance));
            }
        }

        // Snapshot taken when enumeration starts, so queries see the store as it is when they run.
        private IEnumerable<T> Stored<T>()
        {
            List<Entity> all = tables.Where(t => typeof(T).IsAssignableFrom(t.Key)).SelectMany(t => t.Value.Values).ToList();
            foreach (Entity entity in all)
            {
                yield return (T)(object)entity;
            }
        }

        private SortedDictionary<int, Entity> Table(Type type)
        {
            if (!tables.TryGetValue(type, out SortedDictionary<int, Entity> table))
            {
                tables[type] = table = new SortedDictionary<int, Entity>();
                lastIds[type] = 0;
            }
            return table;
        }

        private void Save(Entity entity, bool root, HashSet<Entity> visited, List<Entity> orphans)
        {
            if (entity == null || !visited.Add(entity))
            {
                return;
            }
            Type type = entity.GetType();
            SortedDictionary<int, Entity> table = Table(type);
            if (entity.Id == 0)
            {
                entity.Id = ++lastIds[type];
            }
            else if (table.TryGetValue(entity.Id, out Entity held) && !ReferenceEquals(held, entity) && !root)
            {
                // A detached copy standing for an already stored entity: only a reference, leave the store alone.
                return;
            }
            table[entity.Id] = entity;
            lastIds[type] = Math.Max(lastIds[type], entity.Id);

            owned.TryGetValue((type, entity.Id), out Dictionary<string, List<Entity>> before);
            var now = new Dictionary<string, List<Entity>>();
            foreach (PropertyInfo property in Navigations(type))
            {
                object value = Read(property, entity);
                if (value is Entity reference)
                {
                    Save(reference, false, visited, orphans);
                }
                else if (value is IEnumerable collection)
                {
                    List<Entity> members = collection.OfType<Entity>().ToList();
                    members.ForEach(m => Save(m, false, visited, orphans));
                    if (IsOwned(property))
                    {
                        now[property.Name] = members;
                        if (before != null && before.TryGetValue(property.Name, out List<Entity> old))
                        {
                            orphans.AddRange(old.Where(o => !members.Contains(o, ReferenceEqualityComparer.Instance)));
                        }
                    }
                }
            }
            owned[(type, entity.Id)] = now;
        }

        private void Remove(Entity entity, HashSet<Entity> visited)
        {
            if (!visited.Add(entity))
            {
                return;
            }
            Type type = entity.GetType();
            if (!tables.TryGetValue(type, out SortedDictionary<int, Entity> table)
                || !table.TryGetValue(entity.Id, out Entity held) || !ReferenceEquals(held, entity))
            {
                return;
            }
            table.Remove(entity.Id);
            var members = new List<Entity>();
            if (owned.Remove((type, entity.Id), out Dictionary<string, List<Entity>> before))
            {
                members.AddRange(before.Values.SelectMany(m => m));
            }
            foreach (PropertyInfo property in Navigations(type).Where(IsOwned))
            {
                if (Read(property, entity) is IEnumerable collection)
                {
                    members.AddRange(collection.OfType<Entity>());
                }
            }
            members.ForEach(m => Remove(m, visited));
        }

        private static IEnumerable<PropertyInfo> Navigations(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(string)
                    && (typeof(Entity).IsAssignableFrom(p.PropertyType) || typeof(IEnumerable).IsAssignableFrom(p.PropertyType)));
        }

        // Owned collections are IList<X>, ICollection<X>, List<X> and the like; a plain IEnumerable<X> is taken as computed.
        private static bool IsOwned(PropertyInfo property)
        {
            Type type = property.PropertyType;
            return type.GetInterfaces().Append(type)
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
