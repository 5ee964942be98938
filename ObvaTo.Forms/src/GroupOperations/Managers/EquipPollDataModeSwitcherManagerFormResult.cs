/*
 * Carries the dialog's chosen state and the filtered selected equipment from OnOpen to
 * OnProcessResult.
 */
using System.Collections.Generic;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class EquipPollDataModeSwitcherManagerFormResult
	{ 
		public IEnumerable<DbEquip> SelectedItems { get; set; }
		
		public EquipPollDataModeSwitcherState NewState { get; set; }
	}
}
