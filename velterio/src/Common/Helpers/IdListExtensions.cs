using System;
using System.Collections.Generic;
using System.Linq;

namespace velterio.Common.Helpers
{
    /// <summary>
    /// Lists of ids kept as text in one database column, such as "4;9;12".
    /// </summary>
    public static class IdListExtensions
    {
        /// <summary>
        /// Null or blank text gives no ids; entries that are not whole numbers are skipped.
        /// </summary>
        public static int[] ToIntArray(this string text, string separator) =>
            (text ?? "").Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => int.TryParse(x, out var id) ? (int?)id : null)
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToArray();

        public static string ConvertToString(this IEnumerable<int> ids, string separator) => string.Join(separator, ids);
    }
}
