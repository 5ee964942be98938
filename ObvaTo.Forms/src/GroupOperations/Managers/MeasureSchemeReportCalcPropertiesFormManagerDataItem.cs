/*
 * Two plain data holders for report calculation settings. One pairs the selected schemes with a
 * ReportCalcInfo through members visible only inside the assembly; the other holds a scheme's
 * ReportCalcInfo, node type and system flag.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    class ReportCalcPropertiesManagerFormResult
    {
        internal IEnumerable<DbMeasureScheme> Selected { get; set; }
        internal ReportCalcInfo ReportCalcProperties { get; set; }
    }
    public class MeasureSchemeReportCalcPropertiesFormManagerDataItem
    {
        public ReportCalcInfo ReportCalc { get; set; }
        public NodeTypeEnum NodeType { get; set; }
        public bool IsSystem { get; set; }
    }
}
