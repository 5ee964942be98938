/*
 * Hands objects and an edit value to a handler, which sets Handled once it has dealt with the
 * request.
 */
using System;

namespace ObvaTo.Forms
{
	public class VspDataControlItemGetEventArgs : EventArgs
	{
		public bool Handled { get; set; }
		public object[] Objects { get; private set; }
		public object EditValue { get; private set; }

		public VspDataControlItemGetEventArgs(object[] objects, object editValue)
		{
			Objects = objects;
			EditValue = editValue;
		}
	}
}
