/*
 * Internal holder with three settable properties: a data PresentField, a text PresentField, and
 * the TableEventPair they belong to. It has no logic of its own.
 */
using AbstractReport = DevExpress.XtraReports.UI.XtraReport;

namespace ObvaTo.Data
{
    internal class PresentEventPair
    {
        internal PresentField DataField { get; set; }

        internal PresentField TextField { get; set; }

        internal TableEventPair EventPair { get; set; }
    }
}
