/*
 * Maps between archive table rows and contract intervals whose boundary may not fall on the
 * natural start of a year, month or day. GetTableContractTime works out once how many rows lie
 * between an archive row and the contract start and end rows. The conversion methods shift
 * ArchiveTimeStamp values by those two offsets, and GetRowContractTime turns a stamp into the
 * actual boundary date and time.
 */
using System;

namespace ObvaTo.Data
{
    public class TableContractTimeInfo
    {
        public DateTime TimeStart { get; private set; }
        public TableRowTimeTypeEnum TableRowTimeType { get; private set; }
        public ArchiveTimeSpan TableSpan { get; private set; }
        public ContractTimeInfo ContractTime { get; private set; }
        public int DifferenceFromContractStart { get; private set; }
        public int DifferenceFromContractEnd { get; private set; }

        private TableContractTimeInfo(DateTime timeStart, TableRowTimeTypeEnum tableRowTimeType, ArchiveTimeSpan tableSpan, ContractTimeInfo contractTime, int differenceFromContractStart, int differenceFromContractEnd) 
        {
            this.TimeStart = timeStart;
            this.TableRowTimeType = tableRowTimeType;
            this.TableSpan = tableSpan;
            this.ContractTime = contractTime;
            this.DifferenceFromContractStart = differenceFromContractStart;
            this.DifferenceFromContractEnd = differenceFromContractEnd;
        }
        public static TableContractTimeInfo GetTableContractTime(DateTime timeStart, ContractTimeInfo contractTimeInfo, TableRowTimeTypeEnum tableRowTimeType, ArchiveTimeSpan archiveTimeSpan)
        {
            if (contractTimeInfo == null) throw new ArgumentNullException(nameof(contractTimeInfo));
            var isNotCoincide = false;
            // isNotCoincide becomes true when the contract boundary differs from the natural start
            // of the span: January 1 00:00 for yearly tables, day 1 00:00 for monthly, midnight
            // for daily; spans shorter than a day never set it.
            if (archiveTimeSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Year])
            {
                if (contractTimeInfo.TimeSpan > TimeSpan.Zero || contractTimeInfo.Day > 1 || contractTimeInfo.Month > 1)
                    isNotCoincide = true;
            }
            else if (archiveTimeSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
            {
                if (contractTimeInfo.TimeSpan > TimeSpan.Zero || contractTimeInfo.Day > 1)
                    isNotCoincide = true;
            }
            else if (archiveTimeSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day])
            {
                if (contractTimeInfo.TimeSpan > TimeSpan.Zero)
                    isNotCoincide = true;
            }
            int tableDiffStart;
            int tableDiffEnd;
            // For a monthly table with contract day 15, StartNextInterval gives start 1 and end 0,
            // and the other row type also gives 1 and 0; with contract day 1 at 00:00 these become
            // 1, 1 and 0, 0.
            if (tableRowTimeType == TableRowTimeTypeEnum.StartNextInterval)
            {
                tableDiffStart = 1;
                tableDiffEnd = !isNotCoincide ? 1 : 0;
            }
            else
            {
                tableDiffStart = isNotCoincide ? 1 : 0;
                tableDiffEnd = 0;
            }
            return new TableContractTimeInfo(timeStart, tableRowTimeType, archiveTimeSpan, contractTimeInfo, tableDiffStart, tableDiffEnd);
        }

        /// <summary>
        /// If the boundary computed for the time's own row is later than the time, the time belongs
        /// to the previous row, e.g. contract day 15 and March 10 step back one row.
        /// </summary>
        public ArchiveTimeStamp TimeToContractStart(DateTime time)
        {
            var archiveTimeStamp = new ArchiveTimeStamp(TableSpan, time);
            var rowContractTime = GetRowContractTime(archiveTimeStamp);
            if (time < rowContractTime) archiveTimeStamp--;
            return archiveTimeStamp;
        }
        public ArchiveTimeStamp ArchiveToContractStart(ArchiveTimeStamp archiveTimeStamp)
        {
            return archiveTimeStamp - DifferenceFromContractStart;
        }
        public ArchiveTimeStamp ArchiveToContractEnd(ArchiveTimeStamp archiveTimeStamp)
        {
            return archiveTimeStamp - DifferenceFromContractEnd;
        }
        public ArchiveTimeStamp ContractStartToArchive(ArchiveTimeStamp contractTimeStamp)
        {
            return contractTimeStamp + DifferenceFromContractStart;
        }
        public ArchiveTimeStamp ContractEndToArchive(ArchiveTimeStamp contractTimeStamp)
        {
            return contractTimeStamp + DifferenceFromContractEnd;
        }
        /// <summary>
        /// Same as ContractStartToArchive followed by ArchiveToContractEnd;
        /// ContractEndToContractStart below is its inverse.
        /// </summary>
        public ArchiveTimeStamp ContractStartToContractEnd(ArchiveTimeStamp contractTimeStamp)
        {
            return contractTimeStamp + DifferenceFromContractStart - DifferenceFromContractEnd;
        }
        public ArchiveTimeStamp ContractEndToContractStart(ArchiveTimeStamp contractTimeStamp)
        {
            return contractTimeStamp + DifferenceFromContractEnd - DifferenceFromContractStart;
        }
        public DateTime ContractStartToArchiveTime(ArchiveTimeStamp contractTimeStamp)
        {
            // The start of the following contract interval; for the other row type, one second
            // earlier, which is the last second of this interval.
            if (TableRowTimeType == TableRowTimeTypeEnum.StartNextInterval)
                return GetRowContractTime(contractTimeStamp + 1);
            else
                return GetRowContractTime(contractTimeStamp + 1).AddSeconds(-1);
        }
        public DateTime ContractStartToContractStartTime(ArchiveTimeStamp contractTimeStamp)
        {
            return GetRowContractTime(contractTimeStamp);
        }
        public DateTime ArchiveToContractStartTime(ArchiveTimeStamp archiveTimeStamp)
        {
            return GetRowContractTime(ArchiveToContractStart(archiveTimeStamp));
        }
        public DateTime ArchiveToContractEndTime(ArchiveTimeStamp archiveTimeStamp)
        {
            // Takes the next interval's boundary and subtracts one second to get the last second
            // of the contract interval that holds the row.
            return GetRowContractTime(ArchiveToContractStart(archiveTimeStamp) + 1).AddSeconds(-1);
        }
        public DateTime ContractStartToContractEndTime(ArchiveTimeStamp contractTimeStamp)
        {
            return GetRowContractTime(contractTimeStamp + 1).AddSeconds(-1);
        }
        /// <summary>
        /// Converts the end-based stamp back to a start-based one before computing the end time.
        /// </summary>
        public DateTime ContractEndToContractEndTime(ArchiveTimeStamp contractTimeStamp)
        {
            return ContractStartToContractEndTime(ContractEndToContractStart(contractTimeStamp));
        }

        /// <summary>
        /// Keeps the stamp's date and time and replaces parts by span: the month when the span
        /// reaches Year, the day when it reaches Month, the time of day when it reaches Day; the
        /// checks are separate ifs, so each threshold that is met applies its replacement.
        /// </summary>
        internal DateTime GetRowContractTime(ArchiveTimeStamp timeStamp)
        {
            var year = timeStamp.Time.Year;
            var month = timeStamp.Time.Month;
            var day = timeStamp.Time.Day;
            var timeSpan = timeStamp.Time.TimeOfDay;
            if (timeStamp.Span >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Year])
            {
                month = ContractTime.Month;
            }
            if (timeStamp.Span >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
            {
                // A contract day past the month's end moves the boundary to the 1st of the next
                // month, so contract day 31 in April 2024 gives May 1; month 12 wraps to January
                // of the next year.
                if (ContractTime.Day > DateTime.DaysInMonth(year, month))
                {
                    day = 1;
                    month++;
                    if (month > 12)
                    {
                        month = 1;
                        year++;
                    }
                }
                else
                {
                    day = ContractTime.Day;
                }
            }
            if (timeStamp.Span >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day])
            {
                timeSpan = ContractTime.TimeSpan;
            }
            // Only the Hours, Minutes and Seconds components are used, so any days or milliseconds
            // in the time span are dropped.
            return new DateTime(year, month, day, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
    }
}
