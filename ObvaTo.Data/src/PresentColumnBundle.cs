/*
 * Groups a report time type, contract start and end time info, and references to the DataColumns a
 * table uses for time, archive period, events and emptiness. Code in this assembly fills it, and
 * other code can only read it.
 */
using System.Data;

namespace ObvaTo.Data
{
    public class PresentColumnBundle
    {
        public ReportTimeTypeEnum ReportTimeType { get; internal set; }
        public TableContractTimeInfo ContractTimeInfoStart { get; internal set; }
        public TableContractTimeInfo ContractTimeInfoEnd { get; internal set; }

        public DataColumn ColumnTime { get; internal set; }
        public DataColumn ColumnSourceForTime { get; internal set; }
        public DataColumn ColumnTimeArchive { get; internal set; }
        public DataColumn ColumnTimeReportStart { get; internal set; }
        public DataColumn ColumnTimeContractStart { get; internal set; }
        public DataColumn ColumnTimeContractEnd { get; internal set; }

        public DataColumn ColumnArchivePeriod { get; internal set; }
        public DataColumn ColumnEvents { get; internal set; }
        public DataColumn ColumnIsEmpty { get; internal set; }
    }
}
