/*
 * Reads a property value from any object by matching the property name case-insensitively with the
 * current culture, using reflection on its public properties.
 */
using System;
using System.Linq;
using System.Reflection;

namespace garsaTra.EntityFramework.Common
{
    public static class PropertyValues
    {
        public static Object GetValue(Object Entity, string Property)
        {
            Object val = null;

            // No matching property gives null. For example, "name" finds a property called "Name".
            // A null Entity throws here, because GetType is called on it.
            if (Entity.GetType().GetProperties().Where(p => p.Name.Equals(Property, StringComparison.CurrentCultureIgnoreCase)).Any())
            {
                val = Entity.GetType().GetProperties().First(p => p.Name.Equals(Property, StringComparison.CurrentCultureIgnoreCase)).GetValue(Entity, null);
            }
            return val;
        }
    }
}
