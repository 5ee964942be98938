/*
 * Sorts scheme channels into a fixed display order: channel types by their position in a preset
 * list, keys by control flag, then type, then number, and channel infos by their keys. The three
 * Compare overloads chain, so the info comparison calls the key comparison, which calls the type
 * comparison. One shared instance is reached through Value.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class SchemeChannelComparer :
        IComparer<SchemeChannelTypeEnum>, IComparer<SchemeChannelKey>, IComparer<SchemeChannelInfo>
    {
        /// <summary>
        /// Created on first read of Value and reused afterwards.
        /// </summary>
        private static SchemeChannelComparer value;
        public static SchemeChannelComparer Value
        {
            get
            {
                if (value == null) value = new SchemeChannelComparer();
                return value;
            }
        }

        #region Properties
        /// <summary>
        /// Preset order of channel types; a type's index here is its sort rank, so reordering or
        /// adding entries changes every sort that uses this comparer.
        /// </summary>
        public List<SchemeChannelTypeEnum> Orders { get; set; }
        #endregion

        public SchemeChannelComparer()
        {
            Orders = new List<SchemeChannelTypeEnum>();
            // входы
            Orders.Add(SchemeChannelTypeEnum.SO_in);
            // выходы
            Orders.Add(SchemeChannelTypeEnum.SO_out);
            Orders.Add(SchemeChannelTypeEnum.SO_out_rev);
            Orders.Add(SchemeChannelTypeEnum.GVS_in);
            Orders.Add(SchemeChannelTypeEnum.GVS_out);
            Orders.Add(SchemeChannelTypeEnum.Refill);
            // компоненты
            Orders.Add(SchemeChannelTypeEnum.PS);
            Orders.Add(SchemeChannelTypeEnum.HVS);
            Orders.Add(SchemeChannelTypeEnum.GS);
            Orders.Add(SchemeChannelTypeEnum.ES_Tarif);
            Orders.Add(SchemeChannelTypeEnum.ES_Phase);
        }

        #region IComparer<SchemeChannelTypeEnum>

        /// <summary>
        /// Listed types rank by their index; an unlisted type ranks at Orders.Count plus its enum
        /// value, so it comes after every listed type and unlisted types keep their enum order.
        /// With 11 entries, an unlisted value of 20 gets rank 31.
        /// </summary>
        public int Compare(SchemeChannelTypeEnum x, SchemeChannelTypeEnum y)
        {
            // ищем 
            int indexX = Orders.IndexOf(x);
            if (indexX == -1) indexX = Orders.Count + (int)x;
            int indexY = Orders.IndexOf(y);
            if (indexY == -1) indexY = Orders.Count + (int)y;
            return indexX.CompareTo(indexY);
        }

        #endregion

        #region IComparer<SchemeChannelKey>

        public int Compare(SchemeChannelKey x, SchemeChannelKey y)
        {
            // A null key sorts after any non-null key, and two nulls are equal.
            if (x == null && y == null) return 0;
            if (x != null && y == null) return -1;
            if (x == null && y != null) return 1;
            // Normal keys (IsExclude false) come before control keys, because false sorts before
            // true.
            int res = x.IsExclude.CompareTo(y.IsExclude);
            if (res == 0)
            {
                res = Compare(x.ChannelType, y.ChannelType);
                if (res == 0)
                {
                    res = x.Number.CompareTo(y.Number);
                }
            }
            return res;
        }

        #endregion

        #region IComparer<SchemeChannelInfo>

        public int Compare(SchemeChannelInfo x, SchemeChannelInfo y)
        {
            // Null infos sort last, as with keys.
            if (x == null && y == null) return 0;
            if (x != null && y == null) return -1;
            if (x == null && y != null) return 1;
            return Compare(x.Key, y.Key);
        }

        #endregion
    }
}
