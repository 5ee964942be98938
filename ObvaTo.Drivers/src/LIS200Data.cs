/*
 * Holds per-device working state: a retry count, the archive configuration, the measure-unit list,
 * the archive fields and values, and two flags for the consumed first halves.
 */
using System.IO.Ports;
using System.Collections.Generic;
using ObvaTo.Drivers.Ports;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    internal class LIS200Data
    {
        internal int RetryCount { get; set; }
        /// <summary>
        /// The collections start as empty lists rather than null.
        /// </summary>
        internal IEnumerable<string> ArchiveConfiguration { get; set; } = new List<string>();
        internal List<MeasureUnitTypeEnum> MeasureUnitConfiguration { get; set; } = new List<MeasureUnitTypeEnum>();
        internal IEnumerable<TableFieldInfo> ArchiveFields { get; set; } = new List<TableFieldInfo>();
        internal IEnumerable<string> ArchiveValues { get; set; } = new List<string>();

        public bool FirstHalfOfArchiveStructureСonsumed = false;
        public bool FirstHalfOfArchiveValuesСonsumed = false;
    }
}
