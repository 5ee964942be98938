/*
 * Mutable holder that pairs an EquipTypeDef with a set of integer equipment ids and three boolean
 * flags, with no logic of its own.
 */
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
    internal class DsSet
    {
        internal EquipTypeDef EquipType { get; set; }

        internal bool AvailableForAll { get; set; }

        internal HashSet<int> EquipIds { get; set; }

        internal bool IsPollAllowed { get; set; }

        internal bool IsCustomizing { get; set; }
    }
}
