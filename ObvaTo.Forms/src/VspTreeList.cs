using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using System;
using System.Drawing;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Event data for deciding on a parent node; a handler sets Handled to tell the tree list it
    /// has dealt with the node.
    /// </summary>
    public class VspTreeListCheckParentNodeArgs : EventArgs
    {
        public TreeListNode Node { get; private set; }

        public bool Handled { get; set; }

        public VspTreeListCheckParentNodeArgs(TreeListNode node)
        {
            Node = node;
        }
    }

    /// <summary>
    /// Аргументы пользовательского события, происходящего при расчете узла.
    /// </summary>
    public class VspTreeListCalcNodeEventArgs : EventArgs
    {
        public TreeListNode Node { get; private set; }

        /// <summary>
        /// Starts with the tree list's value; a handler can overwrite it per node to show or hide
        /// that node's empty image slots.
        /// </summary>
        public bool HideEmptyImages { get; set; }

        public VspTreeListCalcNodeEventArgs(TreeListNode node, bool hideEmptyImages)
        {
            Node = node;
            HideEmptyImages = hideEmptyImages;
        }
    }

    /// <summary>
    /// Информация о привязке представлений узлов к соответствующим данным.
    /// </summary>
    public class VspTreeListViewInfo : TreeListViewInfo
    {
        public VspTreeListViewInfo(VspTreeList treeList) : base(treeList)
        {
        }
        /// <summary>
        /// Указывает прямоугольник для области отображения индикаторов состояния
        /// (State Image) для данных в строке treelist-а.
        /// </summary>
        /// <param name="rInfo">Информация о строке</param>
        /// <param name="indentBounds">Границы узла</param>
        protected override void CalcStateImageBounds(RowInfo rInfo, Rectangle indentBounds)
        {
            base.CalcStateImageBounds(rInfo, indentBounds);
            // Only nodes with no state image are collapsed, and only when the tree list's handlers
            // agree through RaiseHideEmptyImages; the base bounds are computed first so the indent
            // stays as the base layout leaves it.
            if (rInfo.Node.StateImageIndex == -1 && RC.StateImageSize != Size.Empty && TreeList != null && ((VspTreeList)TreeList).RaiseHideEmptyImages(rInfo.Node))
            {
                rInfo.StateImageBounds = Rectangle.Empty;
            }
        }
        /// <summary>
        /// Указывает прямоугольник для области отображения выделительных индикаторов
        /// (Select Image) для данных в строке treelist-а.
        /// </summary>
        /// <param name="rInfo">Информация о строке</param>
        /// <param name="indentBounds">Границы узла</param>
        protected override void CalcSelectImageBounds(RowInfo rInfo, Rectangle indentBounds)
        {
            base.CalcSelectImageBounds(rInfo, indentBounds);
            // Same rule as for state images: an empty bounds rectangle removes the select image
            // slot only when the node has no image and the handlers ask to hide it.
            if (rInfo.Node.SelectImageIndex == -1 && RC.SelectImageSize != Size.Empty && TreeList != null && ((VspTreeList)TreeList).RaiseHideEmptyImages(rInfo.Node))
            {
                rInfo.SelectImageBounds = Rectangle.Empty;
            }
        }
    }
}
