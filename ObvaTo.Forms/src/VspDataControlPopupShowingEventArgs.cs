/*
 * Lets handlers stop a popup from showing by setting Cancel.
 */
using System;

namespace ObvaTo.Forms
{
	public class VspDataControlPopupShowingEventArgs : EventArgs
	{
		public bool Cancel { get; set; }

		public VspDataControlPopupShowingEventArgs() : base()
		{
		}
	}
}
