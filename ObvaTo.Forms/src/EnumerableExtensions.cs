using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Forms
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// The value all items share, or <paramref name="defaultValue"/> when the items differ or
        /// there are none (group editing: a field shows a value only when every object agrees).
        /// </summary>
        public static T GetCommonValueOrDefault<T>(this IEnumerable<T> values, T defaultValue)
        {
            var distinct = values.Distinct().Take(2).ToArray();
            return distinct.Length == 1 ? distinct[0] : defaultValue;
        }
    }
}
