/*
 * Base manager for group operations that switch the call mode of the selected group connections.
 * UpdateDataDict passes each selected connection through the subclass Filter and records its type
 * info and whether it counts as a group, and FillDataRow shows those connections in the grid.
 * OnOpen either opens a single item's editor or, for several connections, the subclass dialog with
 * a per-server GroupConnectionTypeService. OnProcessResult then reloads the chosen connections in
 * a new unit of work, applies HandleItemUpdate to each one and commits. Services are cached per
 * system node for five minutes, and UpdateDataDict and OnOpen share that cache.
 */
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
  public abstract class GroupConnectionCallModeFormManager : GroupConnectionGroupOperationFormManager<GroupConnectionCallModeFormManagerDataItem>
  {
    /// <summary>
    /// This is the lifetime of a cached GroupConnectionTypeService: 300 seconds, or five minutes,
    /// checked against DateTime.Now in IsExpired.
    /// </summary>
    protected const int ExpirationPeriodInSeconds = 300;

    protected DataColumn cIsGroup;
    protected DataColumn cCallModeColumn;
    protected DataColumn cSystemNode;
    protected DataColumn cConnectionType;

    /// <summary>
    /// Keyed by system node Id, each entry holds the service and the local time it was created.
    /// </summary>
    protected Dictionary<int, Tuple<GroupConnectionTypeService, DateTime>> GroupConnectionTypeServiceCache;
    protected abstract void InitCallModes();

    /// <summary>
    /// Maps a connection group type to the connection type that this call mode writes, and is
    /// filled by InitCallModes; a group type absent here is left unchanged by the handlers that
    /// look it up.
    /// </summary>
    protected Dictionary<ConnectionGroupTypeEnum, ConnectionTypeEnum> CallModes;

    protected abstract void HandleItemUpdate(DbGroupConnection dbGroupConnection, GroupConnectionCallModeFormManagerDataItem dataItem, GroupConnectionCallModeManagerFormResult result);
    protected abstract bool Filter(DbGroupConnection connection, ConnectionTypeInfo connectionTypeInfo);
    protected abstract object OpenForm(GroupConnectionTypeService groupConnectionTypeService);

    /// <summary>
    /// When true and several connections are selected, OnOpen requires them all to share one system
    /// node and passes that node's service to OpenForm; subclasses may clear it in their
    /// constructor.
    /// </summary>
    protected bool SingleSystemNodeRequired = true;

    public GroupConnectionCallModeFormManager(GroupOperationEnum op)
    {
      GroupOperation = op;

      // This virtual call runs from the base constructor before any derived constructor body, so
      // an override must not depend on fields that a derived constructor sets.
      InitCallModes();

      GroupConnectionTypeServiceCache = new Dictionary<int, Tuple<GroupConnectionTypeService, DateTime>>();
    }

    public override void InitTable()
    {
      base.InitTable();

      cSystemNode = Table.AddColumn("SystemNode", "Сервер", typeof(string), true, false);
      cConnectionType = Table.AddColumn("ConnectionType", "Тип", typeof(string), true, false);
      cIsGroup = Table.AddColumn("IsGroup", "Группа?", typeof(string), true, false);
      cCallModeColumn = Table.AddColumn("CallMode", "Режим вызова", typeof(string), true, false);
    }

    protected override void FillDataRow(DataRow row, DbGroupConnection item, GroupConnectionCallModeFormManagerDataItem dataItem)
    {
      base.FillDataRow(row, item, dataItem);

      row.SetValue(cConnectionType, dataItem.ConnTypeInfo.Group.Type.GetDescription());
      row.SetValue(cSystemNode, item.SystemNodeId.Name);
      row.SetValue(cIsGroup, VspBoolHelper.GetString(dataItem.IsGroup));
      // The call mode column comes from the stored connection type, not the group type, so it
      // shows the setting as it is before any change.
      row.SetValue(cCallModeColumn, GetCallModeValue((ConnectionTypeEnum)item.Type));
    }

    /// <summary>
    /// Classifies a connection type into a call-mode label: modem, VoIP, no call or SMS; any type
    /// not listed gets an empty string and so an empty cell.
    /// </summary>
    protected string GetCallModeValue(ConnectionTypeEnum type)
    {
      switch (type)
      {
        case ConnectionTypeEnum.Modem:
        case ConnectionTypeEnum.ModemGSM:
        case ConnectionTypeEnum.ModemTap80:
        case ConnectionTypeEnum.ModemAtUspd:
        case ConnectionTypeEnum.ModemPodolskDevice:
        case ConnectionTypeEnum.ModemSTKDevice:
        case ConnectionTypeEnum.ModemRand:
        case ConnectionTypeEnum.ModemFreya:
        case ConnectionTypeEnum.ModemRandV3:
        case ConnectionTypeEnum.ModemTlpv:
        case ConnectionTypeEnum.ModemTMPod:
          return "Модем";

        case ConnectionTypeEnum.SipMleD4000:
        case ConnectionTypeEnum.SipTap80:
        case ConnectionTypeEnum.SipAtUspd:
        case ConnectionTypeEnum.SipPodolskDevice:
        case ConnectionTypeEnum.SipSTKDevice:
        case ConnectionTypeEnum.SipRand:
        case ConnectionTypeEnum.SipFreya:
        case ConnectionTypeEnum.SipTlpv:
        case ConnectionTypeEnum.SipTMPod:
          return "VoIP";

        case ConnectionTypeEnum.ModbusMleD4000:
        case ConnectionTypeEnum.TapAlone:
        case ConnectionTypeEnum.ModbusTMPod:
        case ConnectionTypeEnum.BoxDown:
        case ConnectionTypeEnum.ModbusPodolskDevice:
        case ConnectionTypeEnum.ModbusDigitalSetifikatorKg:
        case ConnectionTypeEnum.ModbusSTKDevice:
        case ConnectionTypeEnum.RandNoModem:
        case ConnectionTypeEnum.FreyaNoModem:
        case ConnectionTypeEnum.TlpvDevice:
          return "Без вызова";

        case ConnectionTypeEnum.Sms:
        case ConnectionTypeEnum.SMSFreya:
          return "СМС";

        default:
          return string.Empty;
      }
    }

    protected bool IsExpired(DateTime timestamp)
    {
      // A timestamp is stale once at least 300 seconds have passed, so 299.9 seconds is still
      // fresh and exactly 300 is expired.
      return (DateTime.Now - timestamp).TotalSeconds >= ExpirationPeriodInSeconds;
    }

    protected GroupConnectionTypeService GetGroupConnectionTypeService(int systemNodeId)
    {
      GroupConnectionTypeService service = null;
      // A cached service is reused only while it is fresh; a stale or missing entry leaves service
      // null, which leads to creating a new one.
      if (GroupConnectionTypeServiceCache.TryGetValue(systemNodeId, out Tuple<GroupConnectionTypeService, DateTime> threeple) && !IsExpired(threeple.Item2))
      {
        service = threeple.Item1;
      }
      if (service == null)
      {
        service = new GroupConnectionTypeService(VspClient.Default, StatusInfo.Default, new GroupConnectionTypeServiceOptions());
        service.Init(systemNodeId); 

        // This overwrites any stale entry for the node and restarts its five-minute window.
        GroupConnectionTypeServiceCache[systemNodeId] = new Tuple<GroupConnectionTypeService, DateTime>(service, DateTime.Now);
      }
      return service;
    }

    protected override void UpdateDataDict()
    {
      // Distinct removes repeated references in DataSet before the connections are grouped.
      HashSet<DbGroupConnection> selectedConnections = DataSet.Distinct().ToHashSet();

      // The counts feed IsGroup below; a connection missing from the map counts as zero.
      var connectionCountMap = GetConnectionCountMap(selectedConnections);

      // Grouping by node means the service for each server is fetched or created once here rather
      // than once per connection.
      foreach (var sn in selectedConnections.GroupBy(c => c.SystemNodeId).ToArray())
      {
        var service = GetGroupConnectionTypeService(sn.Key.Id);

        foreach (var connection in sn)
        {
          var connTypeInfo = ConnectionTypeHelper.FindConnectionType(connection);

          // Only connections accepted by the subclass Filter get an entry, and connections without
          // one are skipped by both OnOpen and OnProcessResult.
          if (this.Filter(connection, connTypeInfo))
          {
            int count = connectionCountMap.ContainsKey(connection.Id) ? connectionCountMap[connection.Id] : 0;

            // A connection counts as a group unless it is flagged alone and its count is exactly
            // 1; an alone connection with a count of 0 or 2 is still treated as a group.
            DataDict[connection] = new GroupConnectionCallModeFormManagerDataItem
            {
              IsGroup = !connection.IsAlone || 1 != count,
              ConnTypeInfo = connTypeInfo,
            };
          }
        }
      }
    }

    public override GroupOperationManagerFormResult OnOpen()
    {
      // Only selected rows that passed Filter are kept; if none remain, nothing opens and NoResult
      // is returned.
      DbGroupConnection[] selectedConnections = GetSelectedItems().Where(connection => DataDict.ContainsKey(connection)).ToArray();

      if (selectedConnections.Length > 0)
      {
        // A single selection opens the existing editor and returns NoResult, so no batch update
        // follows: a group opens its connection form, a lone connection opens its first equipment,
        // and nothing opens if it has none.
        if (selectedConnections.Length == 1)
        {
          DbGroupConnection connection = selectedConnections.First();
          if (DataDict[connection].IsGroup)
          {
            VspFormManager.OpenForm<VspFormGroupConnection>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, connection);
          }
          else
          {
            DbEquip equip = connection.Equips.FirstOrDefault();
            if (equip != null)
            {
              VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, equip);
            }
          }
        }
        else
        {
          int? systemNodeId = null;
          // When SingleSystemNodeRequired is false, systemNodeId stays null and OpenForm gets a
          // null service. Otherwise node Ids {5,5} pass the check and {5,7} show the message
          // below.
          if (!SingleSystemNodeRequired || IsSingleSystemNode(selectedConnections, out systemNodeId) && systemNodeId.HasValue)
          {
            var service = systemNodeId.HasValue ? GetGroupConnectionTypeService(systemNodeId.Value) : null;

            var result = OpenForm(service);

            if (result != null)
            {
              // SelectedConnections carries the chosen connections to OnProcessResult, which
              // updates exactly those.
              return new GroupOperationManagerFormResult(new GroupConnectionCallModeManagerFormResult
              {
                ResultData = result,
                SelectedConnections = selectedConnections,
              }, true);
            }
          }
          else
          {
            XtraMessageBox.Show(this.Form.ParentForm, "Сервер должен совпадать для всех выбранных групп!", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
          }
        }
      }
      return GroupOperationManagerFormResult.NoResult();
    }

    protected bool IsSingleSystemNode(DbGroupConnection[] selectedConnections, out int? systemNodeId)
    {
      // Exactly one distinct node Id yields that Id; zero or several yield null and false.
      var systemNodeIds = selectedConnections.Select(c => c.SystemNodeId.Id).Distinct().ToArray();
      {
        systemNodeId = systemNodeIds.Length == 1 ? (int?)systemNodeIds[0] : null;
      }
      return systemNodeId.HasValue;
    }

    public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, ObvaTo.VspThread worker)
    {
      if (result != null && result.Data != null)
      {
        if (result.Data is GroupConnectionCallModeManagerFormResult data)
        {
          // All changes made by HandleItemUpdate stay in this unit of work until CommitChanges
          // after the loop.
          using var uow = VspClient.Default.CreateUnitOfWork(true);

          // The dictionary is re-keyed by Id because the connections queried below are new objects
          // in this unit of work and would not match the original keys by reference.
          Dictionary<int, GroupConnectionCallModeFormManagerDataItem> dataDict = DataDict.ToDictionary(i => i.Key.Id, i => i.Value);
          int[] ids = data.SelectedConnections.Select(s => s.Id).ToArray();

          // Ids no longer found in the database are skipped, so conns may be shorter than the
          // selection.
          DbGroupConnection[] conns = uow.Query<DbGroupConnection>().Where(s => ids.Contains(s.Id)).ToArray();

          int processedCount = 0;
          foreach (var connection in conns)
          {
            ++processedCount;
            // Progress counts every loaded row, including rows with no DataDict entry; with 3 rows
            // it reports 33, 66 and 100 after truncation to int.
            double progress = processedCount * 100d / conns.Length;
            if (dataDict.TryGetValue(connection.Id, out GroupConnectionCallModeFormManagerDataItem item))
            {
              HandleItemUpdate(connection, item, data);
            }

            worker.SetProgress((int)progress);
          }

          uow.CommitChanges();
        }
      }


      // Ok is returned even when result carried no usable data.
      return GroupOperationManagerProcessingResult.Ok();
    }

    /// <summary>
    /// Clears the port, modem, modem pool and SIP account links so a connection switched to another
    /// mode keeps none of the previous mode's links; subclasses call this before writing the new
    /// Type.
    /// </summary>
    protected virtual void ResetDbGroupConnection(DbGroupConnection dbGroupConnection)
    {
      dbGroupConnection.ComPortName = null;
      dbGroupConnection.ModemId = null;
      dbGroupConnection.ModemPoolId = null;
      dbGroupConnection.SipAccountId = null;
    }
  }
}
