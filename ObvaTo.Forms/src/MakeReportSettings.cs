/*
 * Holds a report type and whether the report should be viewed; both are set only through the
 * constructor.
 */
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class MakeReportSettings
    {
        public ReportTypeEnum ReportType { get; private set; }
        public bool NeedReportView { get; private set; }

        public MakeReportSettings(ReportTypeEnum reportType, bool needReportView)
        {
            ReportType = reportType;
            NeedReportView = needReportView;
        }
    }
}
