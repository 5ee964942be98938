/*
 * Defines the full property names of the report header fields. Each name is the header prefix, a
 * dot and the field name, so these constants always match the prefixes in ReportHeaderProperties
 * at compile time.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Имена свойств заголовка отчета (ReportHeaderProperties.Prefix + "." + PrefixReportHeader + "." + поле).
    /// </summary>
    public static class ReportHeaderPropertyEnum
    {
        private const string Header = ReportHeaderProperties.Prefix + "." + ReportHeaderProperties.PrefixReportHeader + ".";

        public const string Consumer = Header + "Consumer";
        public const string Address = Header + "Address";
        public const string Contract = Header + "Contract";
        public const string Add1 = Header + "Add1";
        public const string Add2 = Header + "Add2";
        public const string Temperature = Header + "Temperature";
        public const string Pressure = Header + "Pressure";
    }
}
