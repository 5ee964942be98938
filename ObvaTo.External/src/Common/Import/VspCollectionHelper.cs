using System.Collections;
using System.Linq;

namespace ObvaTo.External.Common.Import
{
    /// <summary>Checks of the lists in an import specification.</summary>
    internal static class VspCollectionHelper
    {
        /// <summary>True for a non-empty list whose items are all non-blank strings.</summary>
        internal static bool IsNotEmptyStringArray(IEnumerable values)
        {
            var items = values?.Cast<object>().ToArray();
            return items != null && items.Length > 0 && items.All(it => it is string s && !string.IsNullOrWhiteSpace(s));
        }
    }
}
