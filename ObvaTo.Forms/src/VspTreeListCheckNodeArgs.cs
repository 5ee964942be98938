/*
 * Wraps a tree list check-node event together with an optional check state meant for child nodes,
 * which is null when none is given.
 */
using DevExpress.XtraTreeList;
using System;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
	public class VspTreeListCheckNodeArgs : EventArgs
	{
		public CheckNodeEventArgs CheckNodeArgs { get; private set; }
		public CheckState? StateForChilds { get; private set; }

		public VspTreeListCheckNodeArgs(CheckNodeEventArgs checkNodeArgs, CheckState? stateForChilds)
		{
			CheckNodeArgs = checkNodeArgs;
			StateForChilds = stateForChilds;
		}
	}
}
