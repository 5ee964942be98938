/*
 * Orders stored map levels: null first, area levels by descending address type, and all other
 * pairs by ascending numeric level type; a shared instance is exposed through Value.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Map
{
    public class MapLavelComparer : IComparer<DbMapLevel>
    {
       
        public static MapLavelComparer Value = new MapLavelComparer();

        public int Compare(DbMapLevel x, DbMapLevel y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return -1;
            }
            else if (x != null && y == null)
            {
                return 1;
            }

            // Example: area levels with address types 2 and 5 give the negated result of comparing
            // 2 with 5, a positive value, so 5 sorts first.
            if(x.TypeLevel == (int)TypeLevelEnum.MapArea && y.TypeLevel == (int)TypeLevelEnum.MapArea)
            {
                AddressTypeEnum AT_x = (AddressTypeEnum)x.AddressType;
                AddressTypeEnum AT_y = (AddressTypeEnum)y.AddressType;
                return AT_x.CompareTo(AT_y) * -1;
            }
            return x.TypeLevel.CompareTo(y.TypeLevel);
        }
    }
}
