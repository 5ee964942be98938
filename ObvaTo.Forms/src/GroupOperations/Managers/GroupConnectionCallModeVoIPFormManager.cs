/*
 * Switches the selected connections to their VoIP (SIP) connection type. Filter keeps VoIP-capable
 * group types whose current type is not plain Modem. The dialog, given the shared server's
 * service, returns an optional SIP account Id. HandleItemUpdate resets the connection, writes the
 * mapped Sip type and links that account.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
  public class GroupConnectionCallModeVoIPFormManager : GroupConnectionCallModeFormManager
  {
    public GroupConnectionCallModeVoIPFormManager(GroupOperationEnum op) : base(op)
    {
    }

    protected override void InitCallModes()
    {
      this.CallModes = new Dictionary<ConnectionGroupTypeEnum, ConnectionTypeEnum>
      {
        { ConnectionGroupTypeEnum.ModbusRs8e, ConnectionTypeEnum.SipMleD4000 },
        { ConnectionGroupTypeEnum.USPD, ConnectionTypeEnum.SipAtUspd },
        { ConnectionGroupTypeEnum.ModbusTMPod, ConnectionTypeEnum.SipTMPod },
        { ConnectionGroupTypeEnum.ModbusPodolsk, ConnectionTypeEnum.SipPodolskDevice },
        { ConnectionGroupTypeEnum.ModbusSTK, ConnectionTypeEnum.SipSTKDevice },
        { ConnectionGroupTypeEnum.Tap80, ConnectionTypeEnum.SipTap80 },
        { ConnectionGroupTypeEnum.Rand, ConnectionTypeEnum.SipRand },
        { ConnectionGroupTypeEnum.Freya, ConnectionTypeEnum.SipFreya },
        { ConnectionGroupTypeEnum.Tlpv, ConnectionTypeEnum.SipTlpv },
      };
    }

    protected override void HandleItemUpdate(DbGroupConnection dbGroupConnection, GroupConnectionCallModeFormManagerDataItem dataItem, GroupConnectionCallModeManagerFormResult result)
    {
      if (result.ResultData != null)
      {
        // Any other type of result data makes no change.
        if (result.ResultData is VspOptional<int?> data)
        {
          // Changes apply only when the optional carries a value and the group type has a Sip
          // mapping.
          if (data.TryGetValue(out int? accId) && CallModes.TryGetValue(dataItem.ConnTypeInfo.Group.Type, out ConnectionTypeEnum connType))
          {
            ResetDbGroupConnection(dbGroupConnection);

            dbGroupConnection.Type = (int)connType;

            // The account is looked up in the connection's own session so the reference belongs to
            // the same unit of work; if no account has that Id, SipAccountId stays null, as it is
            // after the reset.
            dbGroupConnection.SipAccountId = dbGroupConnection.Session.Query<DbSipAccount>().FirstOrDefault(r => r.Id == accId);
          }
        }
      }
    }

    protected override bool Filter(DbGroupConnection connection, ConnectionTypeInfo connTypeInfo)
    {
      return GroupConnectionCallModes.HasVoIP(connTypeInfo.Group.Type) && connection.Type != (int)ConnectionTypeEnum.Modem;
    }

    protected override object OpenForm(GroupConnectionTypeService groupConnectionTypeService)
    {
      return VspFormManager.OpenForm<GroupConnectionGroupOpVoIPForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, groupConnectionTypeService);
    }
  }
}
