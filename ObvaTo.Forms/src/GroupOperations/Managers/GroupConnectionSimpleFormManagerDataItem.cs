/*
 * Per-connection values computed in UpdateDataDict and read when filling grid rows and choosing
 * the editor in OnOpen.
 */
using System;
using ObvaTo.Data.SpDef;
using ObvaTo.Data;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class GroupConnectionSimpleFormManagerDataItem {
		public bool IsGroup { get; set; }
		public bool ForcedDisconnect { get; set; }
		public TimeSpan Timeout { get; set; }
		public ConnectionTypeInfo ConnTypeInfo { get; set; }
	}
}
