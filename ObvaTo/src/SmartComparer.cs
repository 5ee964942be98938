/*
 * Sorts values in natural order: each string is split into runs of digits and runs of other
 * characters, digit runs are compared by size and other runs as ordinary strings, so "item9" comes
 * before "item10". The object overload puts nulls first, compares two DateTime values by time, and
 * sends anything else through ToString into the string comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObvaTo
{
    public class SmartComparer : IComparer<object>, IComparer
    {
        public static SmartComparer Value = new SmartComparer();

        public int Compare(string a, string b)
        {
            var ra = Regex.Matches(a ?? "", "\\d+|[^\\d]+");
            var rb = Regex.Matches(b ?? "", "\\d+|[^\\d]+");
            var i = 0;
            var result = 0;

            for (i = 0; i < Math.Max(ra.Count, rb.Count); i++)
            {
                // A string with fewer runs gets "" for the missing ones, and "" sorts before any
                // non-empty run, so "a" comes before "a1".
                var l = i < ra.Count ? ra[i].Value : "";
                var r = i < rb.Count ? rb[i].Value : "";

                if (l.Length > 0 && r.Length > 0 && char.IsDigit(l[0]) && char.IsDigit(r[0]))
                {
                    var max = Math.Max(l.Length, r.Length);
                    // Zero-padding to a shared length makes string order match numeric order: "10"
                    // and "9" become "10" and "09", which gives a positive result. "007" and "7"
                    // both become "007", so leading zeros alone never tell two values apart.
                    result = l.PadLeft(max, '0').CompareTo(r.PadLeft(max, '0'));
                }
                else
                {
                    result = l.CompareTo(r);
                }

                if (result != 0)
                    return result;
            }
            return 0;
        }

        public int Compare(object x, object y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null && y != null)
                return -1;
            if (x != null && y == null)
                return 1;

            if (x is DateTime && y is DateTime)
                return DateTime.Compare((DateTime)x, (DateTime)y);

            return Compare(x.ToString(), y.ToString());
        }


        public static int StaticCompare(object x, object y)
        {
            return SmartComparer.Value.Compare(x, y);
        }
    }
}
