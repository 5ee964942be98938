using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Data used by TSV from days 1 and 15
    /// </summary>
    internal class TSVData
    {
        /// <summary>
        /// Returned time for us by device - for first archive
        /// </summary>
        internal DateTime FirstReceivedArchiveDate { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Returned time for us by device - for second archive
        /// </summary>
        internal DateTime SecondReceivedArchiveDate { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Array of not parsed values of first archive
        /// </summary>
        internal byte[] FirstArchiveArray;

        /// <summary>
        /// Array of not parsed values of second archive
        /// </summary>
        internal byte[] SecondArchiveArray;

        /// <summary>
        /// List of archive TableFieldInfo-trick to do not parse column names from json everytime
        /// </summary>
        internal IEnumerable<TableFieldInfo> ArchiveFields { get; set; } = new List<TableFieldInfo>();

        /// <summary>
        /// Values of the first half
        /// </summary>
        internal IEnumerable<string> FirstArchiveValues { get; set; } = new List<string>();

        /// <summary>
        /// Values of second archive
        /// </summary>
        internal IEnumerable<string> SecondArchiveValues { get; set; } = new List<string>();

        /// <summary>
        /// Retry count
        /// Количество повторов передачи TSV од запроса
        /// </summary>
        internal int RetryCount { get; set; }

        /// <summary>
        /// Count of TSV transmissions of every part
        /// </summary>
        internal int TransmissionCount { get; set; }

        /// <summary>
        /// Not parsed values of first archive consumed
        /// </summary>
        public bool FirstHalfOfArchiveСonsumed = false;
    }
}
