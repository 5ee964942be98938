/*
 * Holds index and timestamp pairs for the first, last and current record, with no logic of its
 * own.
 */
using System;

namespace ObvaTo.Drivers
{
    public class ReadDataRusFlow
    {
        public int lastRecordIndex;
        public DateTime lastRecordDateTime;

        public int firstRecordIndex;
        public DateTime firstRecordDateTime;

        public int currentRecordIndex;
        public DateTime currentRecordDateTime;
    }
}
