/*
 * Passes objects to a handler that may supply their display text and sets Handled when it does.
 */
using System;

namespace ObvaTo.Forms
{
	public class VspDataControlDisplayTextEventArgs : EventArgs
	{
		public object[] Objects { get; private set; }
		public string DisplayText { get; set; }
		public bool Handled { get; set; }

		public VspDataControlDisplayTextEventArgs(object[] objects)
		{
			Objects = objects;
		}
	}
}
