/*
 * Per-equipment snapshot of poll data settings: the allowed and active poll data type flags, plus
 * enabled and system-settings flags for poll, control and auto call.
 */
using ObvaTo.Data;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class EquipPollDataParametersDataItem
	{
		public PollDataTypeEnum AllowedPollDataTypes { get; set; }

		public PollDataTypeEnum PollDataFlags { get; set; }

		public bool IsPollEnabled { get; set; }

		public bool IsPollSystemSettingsEnabled { get; set; }

		public bool IsControlEnabled { get; set; }

		public bool IsControlSystemSettingsEnabled { get; set; }

		public bool IsAutoCallEnabled { get; set; }
	}
}
