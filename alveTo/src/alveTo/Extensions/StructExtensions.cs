using System.Collections.Generic;

namespace alveTo.Extensions
{
    public static class StructExtensions
    {
        /// <summary>
        /// True for the type's default value, such as the empty KeyValuePair that
        /// ElementAtOrDefault gives past the end.
        /// </summary>
        public static bool IsDefault<T>(this T value) where T : struct
            => EqualityComparer<T>.Default.Equals(value, default(T));
    }
}
