/*
 * Compares and hashes table names by the safe name ISafeNameMaker composes for each, so two names
 * that map to the same safe name are equal and share a hash code; null equals only null.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class TableSafeNameEqualityComparer : IEqualityComparer<string>
    {
        ISafeNameMaker safeNameMaker;

        public TableSafeNameEqualityComparer(ISafeNameMaker safeNameMaker)
        {
            this.safeNameMaker = safeNameMaker;
        }

        public bool Equals(string x, string y)
        {
            if (x != null && y != null)
            {
                return string.Equals(safeNameMaker.ComposeSafeTableName(x), safeNameMaker.ComposeSafeTableName(y));
            }

            return string.Equals(x, y);
        }

        public int GetHashCode(string obj)
        {
            if (obj != null)
            {
                return safeNameMaker.ComposeSafeTableName(obj).GetHashCode();
            }

            // Null hashes to 0, which matches Equals, where null is equal only to null.
            return 0;
        }
    }
}
