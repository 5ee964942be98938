/*
 * Describes one report column: a binding expression and a caption. The longer constructor also
 * sets a display format and a summary function name.
 */
using ObvaTo.Data.SpData;

namespace ObvaTo.Data
{
    public class ReportField
    {
        public ReportField(string binding, string caption)
        {
            this.Binding = binding;
            this.Caption = caption;
        }

        /// <summary>
        /// The summayFunc argument is stored in SummaryFunc.
        /// </summary>
        public ReportField(string binding, string caption, string format, string summayFunc)
        {
            this.Binding = binding;
            this.Caption = caption;
            this.Format = format;
            this.SummaryFunc = summayFunc;
        }

        public string Binding { get; set; }

        public string Caption { get; set; }

        public string Format { get; set; }

        public string SummaryFunc { get; set; }
    }
}
