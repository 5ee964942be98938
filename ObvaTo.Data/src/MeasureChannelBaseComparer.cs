/*
 * Orders MeasureChannelBase items by Number and then by Name, putting nulls last, and shares one
 * instance that is created lazily through Value.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class MeasureChannelBaseComparer : IComparer<MeasureChannelBase>
    {
        private static MeasureChannelBaseComparer value;

        public static MeasureChannelBaseComparer Value
        {
            get
            {
                if (value == null)
                    value = new MeasureChannelBaseComparer();
                return value;
            }
        }

        public int Compare(MeasureChannelBase x, MeasureChannelBase y)
        {
            if (x == null && y == null)
                return 0;

            // A non-null item sorts before a null one, so nulls gather at the end of a sorted
            // list.
            if (x != null && y == null)
                return -1;
            if (x == null && y != null)
                return 1;

            int result = x.Number.CompareTo(y.Number);
            // When the numbers tie, Name decides the order. For example, (2, "A") against (2, "B")
            // gives a negative result.
            if (result == 0)
                result = x.Name.CompareTo(y.Name);

            return result;
        }
    }
}
