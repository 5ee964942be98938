/*
 * Sorts ListView rows by the DbMapLevel held in each item's Tag, deferring to MapLavelComparer so
 * rows follow the level order.
 */
using DevExpress.XtraEditors;
using System.Collections;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map
{
    public class ListViewMapLevelComparer:IComparer
    {
        public int Compare(object x, object y)
        {
            return MapLavelComparer.Value.Compare((DbMapLevel)((System.Windows.Forms.ListViewItem)x).Tag, (DbMapLevel)((System.Windows.Forms.ListViewItem)y).Tag);
        }
        public static ListViewMapLevelComparer Value = new ListViewMapLevelComparer();
    }
}
