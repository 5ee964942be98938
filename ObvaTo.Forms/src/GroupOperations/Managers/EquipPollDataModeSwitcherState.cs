
/*
 * Requested mode changes, where each flag is optional and an unset flag leaves that mode
 * unchanged.
 */
namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class EquipPollDataModeSwitcherState
	{
		public VspOptional<bool> IsPollEnabled { get; set; }

		public VspOptional<bool> IsControlEnabled { get; set; }

		public VspOptional<bool> IsAutoCallEnabled { get; set; }
	}
}
