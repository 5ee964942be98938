/*
 * Holds counts, a time range and intervals for an external table's existing rows; with opt-in
 * camel-case JSON, only the row count is serialized.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using Newtonsoft.Json;

namespace ObvaTo.External
{
    [JsonObject(MemberSerialization.OptIn, NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class ExternalTableStatistic

    {
        [JsonProperty]
        public int ExistRowCount { get; set; } = 0;
        /// <summary>
        /// Without JsonProperty, this and ExistIntervals are skipped by JSON serialization.
        /// </summary>
        public TimeRange ExistTimeRange { get; set; }
        /// <summary>
        /// Starts empty and has a private setter, so outside code changes the list's contents
        /// rather than replacing it.
        /// </summary>
        public List<ArchiveTimeStampIntervalEx> ExistIntervals { get; private set; } = new List<ArchiveTimeStampIntervalEx>();

    }
}
