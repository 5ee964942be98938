/*
 * Holds a report description together with its file and, optionally, a table description used to
 * create the report; every value is set once by a constructor and can't be changed afterwards.
 */
using DevExpress.Xpo;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    class DesignReportInfo
    {
        /// <summary>
        /// Описание отчета
        /// </summary>
        internal ReportInfo Report { get; private set; }

        /// <summary>
        /// Файл отчета
        /// </summary>
        internal FileStore Store { get; private set; }

        /// <summary>
        /// Описание отчета для создания
        /// </summary>
        internal ReportTableInfo CreateInfo { get; private set; }

        /// <summary>
        /// With this constructor CreateInfo stays null.
        /// </summary>
        internal DesignReportInfo(ReportInfo report, FileStore store) {
            Report = report;
            Store = store;
        }
        internal DesignReportInfo(ReportInfo report, FileStore store, ReportTableInfo createInfo)
        {
            Report = report;
            Store = store;
            CreateInfo = createInfo;
        }
    }
}
