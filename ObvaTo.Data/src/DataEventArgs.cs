/*
 * Event arguments that carry a DataEventInfo, either passed in directly, where null is rejected,
 * or built from an age and an optional last time.
 */
using System;

namespace ObvaTo.Data;

public class DataEventArgs : EventArgs {
	public DataEventInfo Value { get; private set; }
	public DataEventArgs(DataEventInfo value) {
		if(value == null) {
			throw new ArgumentNullException("value");
		}
		this.Value = value;
	}
	public DataEventArgs(ulong age, DateTime? lastTime) {
		this.Value = new DataEventInfo(age, lastTime);
	}
}
