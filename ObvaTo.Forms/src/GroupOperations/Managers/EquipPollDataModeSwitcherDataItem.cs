/*
 * Per-equipment snapshot of three mode flags shown as grid rows.
 */
namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class EquipPollDataModeSwitcherDataItem
	{
		public bool IsPollEnabled { get; set; }

		public bool IsControlEnabled { get; set; }

		public bool IsAutoCallEnabled { get; set; }
	}
}
