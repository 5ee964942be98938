/*
 * Specializes the simple group connection manager for the forced-disconnect setting. Its value
 * column shows each connection's flag as text. Only connections whose group type supports forced
 * disconnect enter the data dictionary. For several selected connections, a modal dialog opens
 * with their common values.
 */
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class GroupConnectionForcedDisconnectFormManager : GroupConnectionSimpleFormManager {
		protected override string GetValueColumnName() {
			return "ForcedDisconnect";
		}

		protected override string GetValueColumnCaption() {
			return "Разрывать соединение?";
		}

		protected override string GetValueColumnValue(DbGroupConnection item, GroupConnectionSimpleFormManagerDataItem dataItem) {
			return VspBoolHelper.GetString(dataItem.ForcedDisconnect);
		}

		protected override object OpenForm(GroupConnectionSimpleFormManagerOptionalValues settings) {
			return VspFormManager.OpenForm<GroupConnectionGroupOpForcedDisconnectForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, settings);
		}

		/// <summary>
		/// Resolves the connection type from the raw Type number, then checks its group type;
		/// connections that fail are left out of DataDict by UpdateDataDict.
		/// </summary>
		protected override bool Filter(DbGroupConnection connection) {
			return GroupConnectionFeatures.HasForcedDisconnect(ConnectionTypeHelper.FindConnectionType((ConnectionTypeEnum)connection.Type).Group.Type);
		}
	}
}
