/*
 * LINQ helpers that project a sequence and drop repeated results, either as a lazy sequence or
 * copied into an array. The array forms call the matching lazy form and materialize its output.
 */
using System.Collections.Generic;
using System.Linq;
#pragma warning disable CS1591

namespace ObvaTo.Data.Common {
    public static class VspGenericExtensions {
        public static R[] SelectDistinctArray<T, R>(this IEnumerable<T> items, System.Func<T, R> predicate) {
            return items.SelectDistinct(predicate).ToArray();
        }

        public static R[] SelectDistinctArray<T, R>(this IEnumerable<T> items, System.Func<T, bool> wherePredicate, System.Func<T, R> selectPredicate) {
            return items.SelectDistinct(wherePredicate, selectPredicate).ToArray();
        }

        public static IEnumerable<R> SelectDistinct<T, R>(this IEnumerable<T> items, System.Func<T, R> predicate) {
            return items.Select(predicate).Distinct();
        }

        public static IEnumerable<R> SelectDistinct<T, R>(this IEnumerable<T> items, System.Func<T, bool> wherePredicate, System.Func<T, R> selectPredicate) {
            // Filtering runs before projection, so the selector only sees items the
            // where-predicate accepts. Distinct then compares the projected values with default
            // equality.
            return items.Where(wherePredicate).Select(selectPredicate).Distinct();
        }
    }
}
#pragma warning restore CS1591
