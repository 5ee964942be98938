/*
 * Carries an action request to handlers, which set Handled to claim it. When it is built from a
 * bar item click, it records the clicked bar item and link; otherwise, or when the click arguments
 * are null, both stay null.
 */
using DevExpress.XtraBars;
using System;

namespace ObvaTo.Forms
{
	public class VspDataControlActionEventArgs : EventArgs
	{
		public bool Handled { get; set; }
		public VspDataControlAction Action { get; private set; }
		public BarItem BarItem { get; private set; }
		public BarItemLink BarItemLink { get; private set; }

		public VspDataControlActionEventArgs(VspDataControlActionEnum actionType)
		{
			Action = new VspDataControlAction(actionType);
		}

		public VspDataControlActionEventArgs(VspDataControlAction action, ItemClickEventArgs itemClickArgs)
		{
			Action = action;
			if (itemClickArgs != null)
			{
				BarItem = itemClickArgs.Item;
				BarItemLink = itemClickArgs.Link;
			}
		}
	}
}
