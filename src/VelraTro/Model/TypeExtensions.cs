using System;

namespace VelraTro.Model
{
    public static class TypeExtensions
    {
        /// <summary>
        /// True when the type implements or derives from T.
        /// </summary>
        public static bool Implemented<T>(this Type type) => typeof(T).IsAssignableFrom(type);
    }
}
