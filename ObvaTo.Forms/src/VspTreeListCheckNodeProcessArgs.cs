/*
 * Describes how a node's check change is processed: the previous state, the new state, an optional
 * state for its children and a level direction. The values are set once in the constructor;
 * handlers set Handled to show they have dealt with the change.
 */
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
	public class VspTreeListCheckNodeProcessArgs : EventArgs
	{
		public TreeListNode Node { get; private set; }
		public CheckState PrevState { get; private set; }
		public CheckState State { get; private set; }
		public CheckState? StateForChilds { get; private set; }
		public LevelDirectionEnum LevelDirection { get; private set; }
		public bool Handled { get; set; }

		public VspTreeListCheckNodeProcessArgs(TreeListNode node, CheckState prevState, CheckState state, CheckState? stateForChilds, LevelDirectionEnum levelDirection)
		{
			this.Node = node;
			this.PrevState = prevState;
			this.State = state;
			this.StateForChilds = stateForChilds;
			this.LevelDirection = levelDirection;
		}
	}
}
