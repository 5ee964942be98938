/*
 * Describes one report data field: its .NET type, the member name it binds to, and the text shown
 * for it.
 */
using System;

namespace ObvaTo.Data
{
    public class ReportDataFieldInfo
    {
        public string DataMember { get; set; }
        public string DisplayText { get; set; }

        public Type DataType { get; set; }

        public ReportDataFieldInfo(Type dataType, string dataMember, string displayText)
        {
            DataType = dataType;
            DataMember = dataMember;
            DisplayText = displayText;
        }
    }
}
