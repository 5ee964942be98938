/*
 * Specializes the simple manager for the connection timeout, for one of two operations chosen at
 * construction. The operation selects both the dialog and the feature check that filters
 * connections: either the general timeout or the LoRa timeout. Any other operation opens no dialog
 * and accepts no connection, so nothing can be edited.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class GroupConnectionTimeoutFormManager : GroupConnectionSimpleFormManager {
		public GroupConnectionTimeoutFormManager(GroupOperationEnum operation) {
			GroupOperation = operation;
		}

		protected override string GetValueColumnName() {
			return "Timeout";
		}

		protected override string GetValueColumnCaption() {
			return "Тайм-аут";
		}

		protected override string GetValueColumnValue(DbGroupConnection item, GroupConnectionSimpleFormManagerDataItem dataItem) {
			// Uses TimeSpan's default format; e.g. 90 seconds shows as 00:01:30.
			return dataItem.Timeout.ToString();
		}

		protected override object OpenForm(GroupConnectionSimpleFormManagerOptionalValues settings) {
			if (GroupOperation == GroupOperationEnum.ConnectionGroupTimeout) {
				return VspFormManager.OpenForm<GroupConnectionGroupOpTimeoutForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, settings);
			} else if (GroupOperation == GroupOperationEnum.ConnectionGroupTimeoutForLoRa) {
				return VspFormManager.OpenForm<GroupConnectionGroupOpLoRaTimeoutForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, settings);
			}
			// A null result makes OnOpen return NoResult.
			return null;
		}

		protected override bool Filter(DbGroupConnection connection) {
			var groupType = ConnectionTypeHelper.FindConnectionType((ConnectionTypeEnum)connection.Type).Group.Type;
			if (GroupOperation == GroupOperationEnum.ConnectionGroupTimeout) {
				return GroupConnectionFeatures.HasTimeout(groupType);
			} else if (GroupOperation == GroupOperationEnum.ConnectionGroupTimeoutForLoRa) {
				return GroupConnectionFeatures.HasLoRaTimeout(groupType);
			}

			return false;
		}
	}
}
