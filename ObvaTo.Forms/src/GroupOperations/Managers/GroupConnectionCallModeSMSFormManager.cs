/*
 * Sets the selected Rand and Freya connections to SMS call mode, building on the modem manager.
 * The dialog gets the shared server's service and returns a GroupConnectionGroupOpSMSFormResult.
 * Its port options are applied through ProcessPortOptions, and its CallText is saved in each
 * connection's SMS text properties.
 */
using System.Collections.Generic;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
  /// <summary>
  /// Extends the modem dialog result with the text that is stored as CallText on every updated
  /// connection.
  /// </summary>
  public class GroupConnectionGroupOpSMSFormResult : GroupConnectionGroupOpModemFormResult
  {
    public string CallText { get; set; }
  }

  public class GroupConnectionCallModeSMSFormManager : GroupConnectionCallModeModemFormManager
  {
    public GroupConnectionCallModeSMSFormManager(GroupOperationEnum op) : base(op)
    {
    }

    protected override void InitCallModes()
    {
      this.CallModes = new Dictionary<ConnectionGroupTypeEnum, ConnectionTypeEnum>
      {
        { ConnectionGroupTypeEnum.Rand, ConnectionTypeEnum.Sms },
        { ConnectionGroupTypeEnum.Freya, ConnectionTypeEnum.SMSFreya },
      };
    }

    protected override void HandleItemUpdate(DbGroupConnection dbGroupConnection, GroupConnectionCallModeFormManagerDataItem dataItem, GroupConnectionCallModeManagerFormResult result)
    {
      var cgType = dataItem.ConnTypeInfo.Group.Type;

      if (result.ResultData != null)
      {
        // Any other result type, or a group type other than Rand or Freya, leaves the connection
        // unchanged.
        if (result.ResultData is GroupConnectionGroupOpSMSFormResult data && CallModes.TryGetValue(cgType, out ConnectionTypeEnum connType))
        {
          ResetDbGroupConnection(dbGroupConnection);

          dbGroupConnection.Type = (int)connType;

          // Port options are applied after the reset so that ResetDbGroupConnection does not wipe
          // them.
          ProcessPortOptions(dbGroupConnection, data);

          // The properties are loaded and saved through the connection's own session, which is the
          // unit of work from OnProcessResult, so they are committed together with the connection.
          GroupConnectionPropertiesSmsText properties = GroupConnectionPropertiesSmsText.FromDb(dbGroupConnection.Session, dbGroupConnection);
          properties.CallText = data.CallText;
          properties.Save(dbGroupConnection.Session);
        }
      }
    }

    protected override bool Filter(DbGroupConnection connection, ConnectionTypeInfo connTypeInfo)
    {
      return GroupConnectionCallModes.HasSMS(connTypeInfo.Group.Type);
    }

    protected override object OpenForm(GroupConnectionTypeService groupConnectionTypeService)
    {
      return VspFormManager.OpenForm<GroupConnectionGroupOpSMSForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, groupConnectionTypeService);
    }
  }
}
