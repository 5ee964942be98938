/*
 * Holds one tree node's display settings: a value per tree column, two image indices starting at
 * -1, and an expanded flag, with Name mapped onto the name column's slot.
 */
using DevExpress.XtraTreeList;
using ObvaTo.Data.Models;

namespace ObvaTo.Forms
{
    public class ObjectNodeSettings
    {
        private VspDataControlTree treeList;
        public object[] ColumnValues { get; private set; }
        public int ImageIndex { get; set; }
        public int SecondImageIndex { get; set; }
        public bool Expanded { get; set; }

        public string Name
        {
            // A null slot reads as null; a non-string value makes the cast throw.
            get => (string)ColumnValues[treeList.ColumnName.AbsoluteIndex];
            set => ColumnValues[treeList.ColumnName.AbsoluteIndex] = value;
        }

        public ObjectNodeSettings(VspDataControlTree parent)
        {
            treeList = parent;
            // One slot per column existing at construction, indexed by each column's
            // AbsoluteIndex.
            ColumnValues = new object[treeList.TreeListControl.Columns.Count];
            ImageIndex = -1;
            SecondImageIndex = -1;
        }
    }
}
