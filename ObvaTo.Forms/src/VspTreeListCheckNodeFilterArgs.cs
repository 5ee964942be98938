/*
 * Describes a node's check change from PrevState to State, with an optional state for its children
 * and a list of nodes. The values are set once in the constructor, but the list stays mutable, so
 * handlers can change what it holds.
 */
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
	public class VspTreeListCheckNodeFilterArgs : EventArgs
	{
		public TreeListNode Node { get; private set; }
		public CheckState PrevState { get; private set; }
		public CheckState State { get; private set; }
		public CheckState? StateForChilds { get; private set; }
		public List<TreeListNode> Nodes { get; private set; }

		public VspTreeListCheckNodeFilterArgs(TreeListNode node, CheckState prevState, CheckState state, CheckState? stateForChilds, List<TreeListNode> nodes)
		{
			this.Node = node;
			this.PrevState = prevState;
			this.State = state;
			this.StateForChilds = stateForChilds;
			this.Nodes = nodes;
		}
	}
}
