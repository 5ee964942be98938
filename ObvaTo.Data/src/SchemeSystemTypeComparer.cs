/*
 * Ranks scheme system types by a fixed list, built once in the static constructor and exposed
 * read-only through Orders. Any type missing from the list gets rank orders.Count. So SO_GVS (rank
 * 0) comes before MS (rank 13), every unlisted type comes after MS, and two unlisted types compare
 * as equal, whatever their enum values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data
{
    #region SchemeSystemTypeComparer

    public class SchemeSystemTypeComparer : IComparer<SchemeSystemTypeEnum>
    {
        private static List<SchemeSystemTypeEnum> orders;
        /// <summary>
        /// Read-only view of the same list, so callers can read the ranking but not change it.
        /// </summary>
        public static ReadOnlyCollection<SchemeSystemTypeEnum> Orders;

        static SchemeSystemTypeComparer()
        {
            orders = new List<SchemeSystemTypeEnum>();
            orders.Add(SchemeSystemTypeEnum.SO_GVS);
            orders.Add(SchemeSystemTypeEnum.SO);
            orders.Add(SchemeSystemTypeEnum.GVS);
            orders.Add(SchemeSystemTypeEnum.SV);
            orders.Add(SchemeSystemTypeEnum.HVS);
            orders.Add(SchemeSystemTypeEnum.PS);
            orders.Add(SchemeSystemTypeEnum.ES);
            orders.Add(SchemeSystemTypeEnum.GS);
            orders.Add(SchemeSystemTypeEnum.STV);
            orders.Add(SchemeSystemTypeEnum.Temperature);
            orders.Add(SchemeSystemTypeEnum.Pressure);
            orders.Add(SchemeSystemTypeEnum.Level);
            orders.Add(SchemeSystemTypeEnum.Refill);
            orders.Add(SchemeSystemTypeEnum.MS);
            Orders = new ReadOnlyCollection<SchemeSystemTypeEnum>(orders);
        }

        public int Compare(SchemeSystemTypeEnum x, SchemeSystemTypeEnum y)
        {
            // ищем 
            int indexX = orders.IndexOf(x);
            // Unlisted types share this one rank, so they come after all listed types and compare
            // as equal to each other.
            if (indexX == -1) indexX = orders.Count;
            int indexY = orders.IndexOf(y);
            if (indexY == -1) indexY = orders.Count;
            return indexX.CompareTo(indexY);
        }

    }

    #endregion
}
