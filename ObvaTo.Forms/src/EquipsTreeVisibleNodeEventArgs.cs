using System;
using DevExpress.XtraTreeList.Nodes;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Запрос видимости узла дерева: подходит ли узел под фильтр и решение обработчика.
	/// </summary>
	public class EquipsTreeVisibleNodeEventArgs : EventArgs
	{
		public TreeListNode Node { get; private set; }

		public bool IsFitFilter { get; private set; }

		/// <summary>Unknown - обработчик не решал.</summary>
		public VspTreeListNodeVisibleEnum Visible { get; set; } = VspTreeListNodeVisibleEnum.Unknown;

		public EquipsTreeVisibleNodeEventArgs(TreeListNode node, bool isFitFilter)
		{
			Node = node;
			IsFitFilter = isFitFilter;
		}
	}
}
