using DevExpress.XtraReports.UI;

namespace ObvaTo.Data
{
    /// <summary>
    /// Специальный конвертер параметров, публикуемых в отчете, и параметров протоколов
    /// </summary>
    public abstract class VspReportConverter
    {
        /// <summary>
        /// Отчет, используемый конвертером
        /// </summary>
        protected XtraReport report;

        /// <summary>
        /// Конвертация с применением данных из параметров, сопоставленных для данного отчета
        /// </summary>
        /// <returns></returns>
        public abstract bool Convert();

        /// <summary>
        /// The report is stored as passed and used by Convert in derived classes.
        /// </summary>
        protected VspReportConverter(XtraReport report)
        {
            this.report = report;
        }
    }
}
