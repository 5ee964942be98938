/*
 * Builds JSON editor models for group connections and saves or deletes them through XPO units of
 * work opened on the client. Create and Edit both call GetConnectionTypes, which reloads common
 * properties, initializes the shared type service for a system node and emits one entry per
 * connection group type with default props. Edit then replaces the matching entry's data with
 * values read from the stored record. Save picks the group type from the posted connection type,
 * creates or loads the record, and commits only when that type's Save returns non-null. Delete
 * removes the record and reports the outcome as a result with a localized message.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Exceptions;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Services.GroupConnection
{
    public class GroupConnectionService : BaseService
    {
        public GroupConnectionService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
            // One type service is built here and shared by every call; Create and Edit run its
            // Init for a system node before reading ConnectionGroupTypes.
            GroupConnectionTypeService = new(client, statusInfo, new()
            {
                MustBeInGroup = true
            });
        }
        private GroupConnectionTypeService GroupConnectionTypeService { get; set; }
        public JObject Create(int systemNodeId)
        {
            JArray connectionTypes = new();
            // When the client is null or not opened the array stays empty, so the model still
            // comes back with groupType 10.
            if (VspClient is not null && VspClient.IsOpened)
            {
                using UnitOfWork unitOfWork = VspClient.CreateUnitOfWork();
                connectionTypes = GetConnectionTypes(unitOfWork, systemNodeId);
            }
            // groupType is 1 when any listed type equals 1, otherwise 10; for types [1, 5] it is
            // 1, for an empty list it is 10.
            return new JObject
            {
                { "name", null },
                { "connectionTypes", connectionTypes },
                { "groupType", connectionTypes.Select(r => (int)r.SelectToken("type")).Any(r => r == 1) ? 1 : 10 }
            };
        }
        public JObject Edit(int id)
        {
            // An unknown id or a closed client yields an empty object rather than null.
            JObject result = new();
            if (VspClient is not null && VspClient.IsOpened)
            {
                using UnitOfWork unitOfWork = VspClient.CreateUnitOfWork();
                DbGroupConnection group = unitOfWork.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == id);
                if (group is not null)
                {
                    ConnectionTypeInfo connectionType = ConnectionTypeHelper.FindConnectionType((ConnectionTypeEnum)group.Type);
                    // This must run before the lookup below, because it calls Init with the
                    // record's own system node.
                    JArray connectionTypes = GetConnectionTypes(unitOfWork, group.SystemNodeId.Id);
                    result = new()
                    {
                        { "name", group.Name },
                        { "connectionTypes", connectionTypes },
                        { "groupType", (int)connectionType.Group.Type }
                    };
                    GroupConnectionType connectionGroupType = GroupConnectionTypeService.ConnectionGroupTypes.First(r => r.Type == connectionType.Group.Type);
                    // First throws if no entry carries this type; the found entry's default props
                    // are replaced with those read from the stored group.
                    connectionTypes.First(r => r["type"].Value<int>() == (int)connectionType.Group.Type)["data"] = JObject.FromObject(new { props = connectionGroupType.Get(group) });
                }
            }
            return result;
        }
        public async Task Save(GroupConnectionProps props)
        {
            await Task.Run(() =>
            {
                using UnitOfWork unitOfWork = VspClient.CreateUnitOfWork();
                // The posted Type indexes ConnectionTypeHelper.ConnectionTypes; if no group type
                // matches its group, nothing is written and the task ends without error.
                GroupConnectionType groupConnectionType = GroupConnectionTypeService.ConnectionGroupTypes.FirstOrDefault(r => r.Type == ConnectionTypeHelper.ConnectionTypes[props.Type].Group.Type);
                if (groupConnectionType is not null)
                {
                    DbGroupConnection connection = null;

                    // Without an Id a new record is created under the given node; if the node is
                    // not found, connection stays null and is still passed to the type's Save.
                    if (!props.Id.HasValue)
                    {
                        DbSystemNode systemNode = unitOfWork.Query<DbSystemNode>().FirstOrDefault(r => r.Id == props.SystemNodeId);
                        if (systemNode is not null)
                        {
                            connection = new(unitOfWork)
                            {
                                Name = props.Name,
                                SystemNodeId = systemNode,
                                IsAlone = false,
                                RxDelay = DbGroupConnection.Default_RxDelay,
                                Properties = 0
                            };
                        }
                    }
                    else
                    {
                        connection = unitOfWork.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == props.Id.Value);
                        if (connection is not null)
                        {
                            // The name changes only when a non-default value is posted, so an
                            // update that omits it keeps the stored name.
                            if (!VspCommonHelper.IsNullOrDefaultValue(props.Name))
                            {
                                connection.Name = props.Name;
                            }
                        }
                    }

                    // Changes are committed only when the type's Save returns a non-null object.
                    if (groupConnectionType.Save(connection, props) is not null)
                    {
                        unitOfWork.CommitChanges();
                    }
                }
            });
        }
        public Models.Result Delete(int id)
        {
            // Text stays unset when the client is closed or the id is not found.
            Models.Result result = new()
            {
                Title = "Удаление группы:"
            };
            try
            {
                if (VspClient is not null && VspClient.IsOpened)
                {
                    using UnitOfWork unitOfWork = VspClient.CreateUnitOfWork();
                    DbGroupConnection channel = unitOfWork.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == id);
                    if (channel is not null)
                    {
                        // GetObjectsToDelete builds the set of objects to remove from the group,
                        // and DeleteObjectsFromDb deletes that set; the name is read afterwards
                        // from the object still held in memory.
                        VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(new DbGroupConnection[] { channel }));
                        result.Text = $"Группа '{channel.Name}' успешно удалена.";
                    }
                }
            }
            catch (LockingException ex)
            {
                // A locking failure means the rows were changed or removed by another application,
                // so the message asks the user to retry later.
                result.Type = ResultType.Error;
                result.Text = "Не удалось удалить выбранные элементы, они были изменены или удалены другим приложением.\r\nПопробуйте повторить операцию позже.";
                result.Error = ex.Message;
            }
            catch (Exception ex)
            {
                // Any other failure is reported with a generic message and the exception text in
                // Error.
                result.Type = ResultType.Error;
                result.Text = $"Не удалось удалить выбранные элементы.";
                result.Error = ex.Message;
            }
            return result;
        }
        private JArray GetConnectionTypes(UnitOfWork session, int systemNodeId)
        {
            JArray connectionTypes = new();
            // Common properties are reloaded from this session before the type service is
            // initialized.
            CommonProperties.FromDb(session);
            GroupConnectionTypeService.Init(systemNodeId);
            foreach (var group in GroupConnectionTypeService.ConnectionGroupTypes)
            {
                // Each entry holds the numeric type, its description, the enum name as the
                // component key, and the default props that group.Create returns for the node.
                var item = new JObject
                {
                    { "type", (int)group.Type },
                    { "name", VspCommonHelper.GetDescription(group.Type) },
                    { "component", group.Type.ToString() },
                    { "data", JObject.FromObject(new { props = group.Create(systemNodeId) }) }
                };
                connectionTypes.Add(item);
            }
            return connectionTypes;
        }
    }
}
