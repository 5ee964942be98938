/*
 * Sorts scheme parameters by their common parameter using CommonParamComparer. Ties are broken by
 * the channel key of the parameter's parent. A parent that is not a SchemeChannelInfo gives a null
 * key, so such parameters sort after channel parameters.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class SchemeParamComparer : IComparer<SchemeParamInfo>
    {
        private static SchemeParamComparer value;
        public static SchemeParamComparer Value
        {
            get
            {
                if (value == null) value = new SchemeParamComparer();
                return value;
            }
        }

        public int Compare(SchemeParamInfo x, SchemeParamInfo y)
        {
            int res = CommonParamComparer.Value.Compare(x.CommonParam, y.CommonParam);
            if (res == 0)
            {
                SchemeChannelKey xck = x.Parent.IsAssignableTo(typeof(SchemeChannelInfo)) ? ((SchemeChannelInfo)x.Parent).Key : null;
                SchemeChannelKey yck = y.Parent.IsAssignableTo(typeof(SchemeChannelInfo)) ? ((SchemeChannelInfo)y.Parent).Key : null;
                res = SchemeChannelComparer.Value.Compare(xck, yck);
            }
            return res;
        }
    }
}
