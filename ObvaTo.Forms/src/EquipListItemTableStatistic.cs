/*
 * Pairs an equipment type with statistics entries keyed by VspObjectKey.
 */
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    class EquipListItemTableStatistic
    {
        internal EquipTypeInfo EquipType { get; set; }
        /// <summary>
        /// Starts empty and cannot be replaced from outside; callers add entries.
        /// </summary>
        internal Dictionary<VspObjectKey, IVspObjectKeySupport> TableStatistics { get; private set; } = new Dictionary<VspObjectKey, IVspObjectKeySupport>();
    }
}
