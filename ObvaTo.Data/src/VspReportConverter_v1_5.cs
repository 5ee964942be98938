/*
 * Upgrades a template by passing it to the library's BindingsConverter. It returns true only after
 * that converter reports that it can convert and has run. Otherwise it returns false, and this
 * code makes no change.
 */
using DevExpress.XtraReports.Import;

namespace ObvaTo.Data
{
    /// <summary>
    /// Конвертер шаблонов отчетов из версии 1.5 в версию 1.6
    /// </summary>
    public class VspReportConverter_v1_5 : VspReportConverter
    {
        public VspReportConverter_v1_5(DevExpress.XtraReports.UI.XtraReport report) : base(report)
        {
        }
        public override bool Convert()
        {
            var converter = new BindingsConverter(report);
            if(converter.CanConvert())
            {
                converter.Convert();
                return true;
            }
            return false;
        }
    }
}
