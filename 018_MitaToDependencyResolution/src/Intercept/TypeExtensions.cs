/*
 * Reports through reflection whether a type has any public generic method, including inherited
 * ones.
 */
using System;
using System.Linq;
using System.Reflection;

namespace MitaTo.DependencyResolution.Intercept
{
    public static class TypeExtensions
    {
        public static bool HasGenericMethods(this Type type)
        {
            return type.GetMethods().Any(method => method.IsGenericMethod);
        }
    }
}
