/*
 * Holds an archive time interval with a required start stamp and an optional end. Both values are
 * set only by the internal constructor and cannot be changed afterwards, because the setters are
 * private.
 */
using System; 
 
namespace TimeRanges 
{ 
    class TimeRange 
    { 
        #region Properties 
 
        ObvaTo.Data.ArchiveTimeStamp timeStart;
        internal ObvaTo.Data.ArchiveTimeStamp TimeStart
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return timeStart; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set{ timeStart = value; }
        }

        /// <summary>
        /// Nullable, so a range may be built without an end stamp; TimeEnd then has no value, and
        /// readers must check HasValue before using it.
        /// </summary>
        System.Nullable<ObvaTo.Data.ArchiveTimeStamp> timeEnd;
        internal ObvaTo.Data.ArchiveTimeStamp? TimeEnd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return timeEnd; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set{ timeEnd = value; }
        }
 
        #endregion 
 
        #region Constructor 
 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal TimeRange(ObvaTo.Data.ArchiveTimeStamp start,
            System.Nullable<ObvaTo.Data.ArchiveTimeStamp> end)
        { 
            // Both values are stored as given. Nothing here compares them, so a start later than
            // the end is accepted.
            TimeStart = start; 
            TimeEnd = end; 
        } 
 
        #endregion 
    } 
} 
