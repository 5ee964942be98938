using System.Collections.Generic;

namespace ObvaTo.External
{
    /// <summary>
    /// Equipment type parameter ids of older descriptions (Galleza Dispatcher, symbol schemes)
    /// that the import leaves out or renumbers. No such list or renumbering exists in the
    /// repository: nothing is skipped and every id is kept.
    /// </summary>
    public static class ExternalHelper
    {
        public static HashSet<int> SkipedEquipTypParamIds { get; } = new HashSet<int>();

        public static void СhangeEquipTypeParamId(ref int equipTypeParamId)
        {
        }
    }
}
