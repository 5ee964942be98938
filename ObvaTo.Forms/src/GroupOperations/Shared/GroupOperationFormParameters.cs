/*
 * Bundles what a group operation form is opened with: the manager driving it, the selected data,
 * and which group operation it is. All three are set in the constructor, and their setters are
 * private, so they are fixed once built.
 */
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Services;

namespace ObvaTo.Forms.GroupOperations.Shared
{
	public class GroupOperationFormParameters
	{
		public IGroupOperationFormManager FormManager { get; private set; }

		public VspSelectedData SelectedData { get; private set; }

		public GroupOperationEnum GroupOperation { get; private set; }

		public GroupOperationFormParameters(IGroupOperationFormManager formManager, VspSelectedData selectedData, GroupOperationEnum groupOperation)
		{
			FormManager = formManager;
			SelectedData = selectedData;
			GroupOperation = groupOperation;
		}
	}
}
