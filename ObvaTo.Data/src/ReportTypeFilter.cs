/*
 * Accepts report types, or report file-name templates converted to report types, when they belong
 * to a fixed set; any other object is rejected.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class ReportTypeFilter : ObjectFilter
    {
        public HashSet<ReportTypeInfo> ReportTypeInfos { get; private set; }

        public ReportTypeFilter(ReportTypeInfo reportTypeInfo)
        {
            ReportTypeInfos = new HashSet<ReportTypeInfo>() { reportTypeInfo };
        }

        public ReportTypeFilter(IEnumerable<ReportTypeInfo> reportTypeInfo)
        {
            // Duplicates in the input collapse into one entry.
            ReportTypeInfos = new HashSet<ReportTypeInfo>(reportTypeInfo);
        }

        public override bool AllowObject(object obj)
        {
            ReportTypeInfo reportType = obj as ReportTypeInfo;
            if (reportType == null)
            {
                if (obj is SpDef.DbReportFileNameTemplate)
                {
                    var template = obj as SpDef.DbReportFileNameTemplate;
                    // A fresh ReportTypeInfo is built from the template, so it matches the set
                    // only through ReportTypeInfo's hashing and equality, not by reference.
                    reportType = new ReportTypeInfo((ReportObjectTypeEnum)template.ReportObjectType, (ReportTypeEnum)template.ReportType);
                }
                else
                    return false;
            }

            if (ReportTypeInfos != null && !ReportTypeInfos.Contains(reportType))
                return false;

            return true;
        }
    }
}
