/*
 * Holds state for an archive read: two received dates, raw configuration and value byte arrays,
 * and string lists for the configuration and for each half of the values.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Drivers
{
    internal class KaratData
    {
        internal DateTime FirstReceivedArchiveDate { get; set; }
        
        internal DateTime SecondReceivedArchiveDate { get; set; }
        
        internal byte[] ArchiveConfigArray;

        internal byte[] ArchiveValues;

        /// <summary>
        /// The three string collections start as empty lists, so they are not null unless a caller
        /// assigns null.
        /// </summary>
        internal IEnumerable<string> ArchiveConfiguration { get; set; } = new List<string>();

        internal IEnumerable<string> FirstHalfArchiveValues { get; set; } = new List<string>();
        
        internal IEnumerable<string> SecondHalfArchiveValues { get; set; } = new List<string>();
    }
}
