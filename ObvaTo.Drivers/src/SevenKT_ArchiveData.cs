/*
 * Holds a search address and the youngest archive record's time.
 */
using System;

namespace ObvaTo.Drivers
{
    public class SevenKT_ArchiveData
    {
        public ushort SearchAddress;
        public DateTime YoungestRecordDateTime;
    }
}
