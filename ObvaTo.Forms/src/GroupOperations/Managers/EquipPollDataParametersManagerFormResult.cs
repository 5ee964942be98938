/*
 * Pairs a set of poll data properties with the equipment they apply to; the constructor sets both,
 * and both stay settable afterwards.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class EquipPollDataParametersManagerFormResult
	{
		public EquipPollDataParametersManagerFormResult(PollDataProperties properties, IEnumerable<DbEquip> selectedItems)
		{
			Properties = properties;
			SelectedItems = selectedItems;
		}

		public PollDataProperties Properties { get; set; }

		public IEnumerable<DbEquip> SelectedItems { get; set; }
	}
}
