/*
 * Switches the selected connections to their no-call connection type. Filter keeps group types
 * that support no-call mode and whose current type is not plain Modem. Because this dialog needs
 * no server, the single-server check is turned off. HandleItemUpdate clears the old links and
 * writes the mapped type.
 */
using System.Collections.Generic;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
  public class GroupConnectionCallModeNoCallFormManager : GroupConnectionCallModeFormManager
  {
    public GroupConnectionCallModeNoCallFormManager(GroupOperationEnum op) : base(op)
    {
      // This runs after the base constructor and InitCallModes, and lets OnOpen accept selections
      // that span several servers, passing a null service to OpenForm.
      SingleSystemNodeRequired = false;
    }

    protected override void InitCallModes()
    {
      this.CallModes = new Dictionary<ConnectionGroupTypeEnum, ConnectionTypeEnum>
      {
        { ConnectionGroupTypeEnum.ModbusRs8e, ConnectionTypeEnum.ModbusMleD4000 },
        { ConnectionGroupTypeEnum.USPD, ConnectionTypeEnum.BoxDown },
        { ConnectionGroupTypeEnum.ModbusNewRS485, ConnectionTypeEnum.ModbusDigitalSetifikatorKg },
        { ConnectionGroupTypeEnum.ModbusTMPod, ConnectionTypeEnum.ModbusTMPod },
        { ConnectionGroupTypeEnum.ModbusPodolsk, ConnectionTypeEnum.ModbusPodolskDevice },
        { ConnectionGroupTypeEnum.ModbusSTK, ConnectionTypeEnum.ModbusSTKDevice },
        { ConnectionGroupTypeEnum.Tap80, ConnectionTypeEnum.TapAlone },
        { ConnectionGroupTypeEnum.Rand, ConnectionTypeEnum.RandNoModem },
        { ConnectionGroupTypeEnum.Freya, ConnectionTypeEnum.FreyaNoModem },
        { ConnectionGroupTypeEnum.Tlpv, ConnectionTypeEnum.TlpvDevice },
      };
    }

    protected override void HandleItemUpdate(DbGroupConnection dbGroupConnection, GroupConnectionCallModeFormManagerDataItem dataItem, GroupConnectionCallModeManagerFormResult data)
    {
      // A group type that Filter accepts but that is missing from this map leaves the connection
      // untouched.
      if (CallModes.TryGetValue(dataItem.ConnTypeInfo.Group.Type, out ConnectionTypeEnum connType))
      {
        ResetDbGroupConnection(dbGroupConnection);

        dbGroupConnection.Type = (int)connType;
      }
    }

    protected override bool Filter(DbGroupConnection connection, ConnectionTypeInfo connTypeInfo)
    {
      return GroupConnectionCallModes.HasNoCall(connTypeInfo.Group.Type) && connection.Type != (int)ConnectionTypeEnum.Modem;
    }

    protected override object OpenForm(GroupConnectionTypeService groupConnectionTypeService)
    {
      // The dialog receives no service; only a non-null return matters here, because
      // HandleItemUpdate ignores the result data.
      return VspFormManager.OpenForm<GroupConnectionGroupOpNoCallForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New);
    }
  }
}
