namespace ObvaTo.Data
{
    /// <summary>
    /// Шаблон отчета вместе с объектом, по которому строится отчет.
    /// </summary>
    public class ReportObjectBag
    {
        public ReportBag ReportBag { get; private set; }

        public ReportObject ReportObject { get; private set; }

        public ReportObjectBag(ReportBag reportBag, ReportObject reportObject)
        {
            ReportBag = reportBag;
            ReportObject = reportObject;
        }
    }
}
