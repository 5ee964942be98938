/*
 * Pairs a report object type with a report type as a value key. Two instances are equal when both
 * enums match, and the hash XORs the two enum hashes, so equal keys hash alike in dictionaries.
 */
namespace ObvaTo.Data
{
    public class ReportTypeInfo
    {
        public ReportObjectTypeEnum ReportObjectType;
        public ReportTypeEnum ReportType;
        
        public ReportTypeInfo(ReportObjectTypeEnum reportObjectType, ReportTypeEnum reportType)
        {
            ReportObjectType = reportObjectType;
            ReportType = reportType;
        }
        public override bool Equals(object obj)
        {
            var other = obj as ReportTypeInfo;
            return other != null && this.ReportObjectType == other.ReportObjectType && this.ReportType == other.ReportType;
        }
        public override int GetHashCode()
        {
            return this.ReportObjectType.GetHashCode() ^ this.ReportType.GetHashCode();
        }

        public override string ToString()
        {
            // The two enum names are concatenated with no separator.
            return $"{ReportObjectType}{ReportType}";
        }
    }
}
