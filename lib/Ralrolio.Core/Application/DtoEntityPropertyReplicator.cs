using System;
using System.Linq;

namespace Ralrolio.Core.Application
{
    /// <summary>
    /// Copies the simple values (primitives, enums, strings, decimals, dates and their nullables)
    /// of the source onto the target's properties of the same name; references and collections
    /// are left alone. In clone mode the Id stays the target's own.
    /// </summary>
    public static class DtoEntityPropertyReplicator
    {
        public static TTarget CopyPropertyValuesFromDto<TTarget, TSource>(this TTarget target, TSource source, bool cloneMode = false)
        {
            if (target == null || source == null)
            {
                return target;
            }
            var targetProperties = target.GetType().GetProperties().Where(p => p.CanWrite && p.GetSetMethod() != null && IsSimple(p.PropertyType)).ToDictionary(p => p.Name);
            foreach (var property in source.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                if ((cloneMode && property.Name == "Id") || !targetProperties.TryGetValue(property.Name, out var targetProperty)
                    || !targetProperty.PropertyType.IsAssignableFrom(property.PropertyType))
                {
                    continue;
                }
                targetProperty.SetValue(target, property.GetValue(source));
            }
            return target;
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
    }
}
