/*
 * Pairs a name with a delta and a total report field, plus an item index, and orders these pairs
 * by name alone, so the fields and index play no part in sorting.
 */
using System;

namespace ObvaTo.Data
{
    public class ReportTupleField : IComparable<ReportTupleField>, IComparable
    {
        public int ReportItemIndex { get; set; }
        public string Name { get; set; }
        public ReportField DeltaField { get; set; }
        public ReportField TotalField { get; set; }

        public ReportTupleField(string name)
        {
            Name = name;
        }

        public ReportTupleField(string name, ReportField deltaField, ReportField totalField)
            : this(name)
        {
            DeltaField = deltaField;
            TotalField = totalField;
        }

        public ReportTupleField(int reportItemIndex, string name, ReportField deltaField, ReportField totalField)
            : this(name, deltaField, totalField)
        {
            ReportItemIndex = reportItemIndex;
        }

        public override string ToString()
        {
            return Name;
        }

        public int CompareTo(object obj)
        {
            // Anything that is not a ReportTupleField, null included, compares as equal instead of
            // throwing.
            if (!(obj is ReportTupleField))
                return 0;

            return CompareTo((ReportTupleField)obj);
        }

        public int CompareTo(ReportTupleField other)
        {
            // Uses culture-sensitive comparison, and a null Name sorts before any non-null one.
            return string.Compare(Name, other.Name);
        }
    }
}
