/*
 * Reports a selection change: the selected objects, the focused object and whether getting mode is
 * on. BarSettings starts empty, and handlers fill it with the visibility and enabled state they
 * want for each bar item.
 */
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;

namespace ObvaTo.Forms
{
	public class VspDataControlSelectionChangedEventArgs : EventArgs
	{
		public Dictionary<BarItem, BarSetting> BarSettings { get; private set; }
		public object[] SelectedObjects { get; private set; }
		public object FocusedObject { get; private set; }
		public bool IsGettingMode { get; private set; }

		public VspDataControlSelectionChangedEventArgs(object[] selectedObjects, object focusedObject, bool isGettingMode)
		{
			BarSettings = new Dictionary<BarItem, BarSetting>();

			SelectedObjects = selectedObjects;
			FocusedObject = focusedObject;
			IsGettingMode = isGettingMode;
		}
	}
}
