/*
 * Holds one table row as a sorted map from column name to value, with an optional link to the XPO
 * object the row belongs to.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;

namespace ObvaTo.Update
{

    public class DataBaseTableRow
    {
        public XPBaseObject PersistentObject { get; set; }

        public SortedList<string, object> Values { get; private set; }

        public DataBaseTableRow()
        {
            Values = new SortedList<string, object>();
        }
    }


}
