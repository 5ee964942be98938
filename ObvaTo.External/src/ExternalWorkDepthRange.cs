/*
 * Holds the start and optional end of a range, given either as archive time stamps or as dates.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.External
{
    public class ExternalWorkDepthRange
    {
        public ArchiveTimeStamp TimeStampStart { get; private set; }
        public ArchiveTimeStamp? TimeStampEnd { get; private set; }

        public DateTime TimeStart { get; private set; }
        public DateTime? TimeEnd { get; private set; }

        /// <summary>
        /// Only the pair passed in is set; the other pair keeps its default value, with a null end.
        /// </summary>
        public ExternalWorkDepthRange(ArchiveTimeStamp timeStampStart, ArchiveTimeStamp? timeStampEnd)
        {
            TimeStampStart = timeStampStart;
            TimeStampEnd = timeStampEnd;
        }

        public ExternalWorkDepthRange(DateTime timeStart, DateTime? timeEnd)
        {
            TimeStart = timeStart;
            TimeEnd = timeEnd;
        }
    }
}
