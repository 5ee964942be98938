/*
 * Serves the node tree: it reads single nodes and flat lists of nodes and equipment, saves node
 * edits and deletes nodes, each through its own XPO unit of work from VspClient. Every equipment
 * item, measure scheme and node passes through StatusInfo permission checks. Each one gets a state
 * from the highest common status that SystemMessageHelper finds. Results are shaped as JObject or
 * JArray entries tagged with a DxTreeListNodeType. Save keeps the node-to-equipment link rows in
 * step with the list the client sends.
 */
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Node;

namespace ObvaTo.Services.WebService.Infrastructure.Node
{
    class NodeService : BaseService
    {
        public NodeService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        public async Task<JObject> Node(int id)
        {
            // The JSON is built entirely inside the using block, so referenced objects such as
            // EquipId and SchemeId are loaded while the session is still open.
            var o = await Task.Run(() =>
            {
                var r = new JObject();

                using (var session = VspClient.CreateUnitOfWork())
                {
                    var node = session.Query<DbNode>().FirstOrDefault(r => r.Id == id);
                    if (node == null)
                    {
                        // An unknown id yields an empty JObject, not an error.
                        return r;
                    }
                    // addressId and consumer become null when the node has no such reference.
                    // Equipment is reached through DbNodeEquip link rows. ToHashSet runs each
                    // database query before the StatusInfo filters, which then run in memory.
                    r = new JObject()
                    {
                        {"id", id},
                        {"addressId", node.AddressId?.Id},
                        {"name", node.Name},
                        {"note", node.Note},
                        {"type", node.Type },
                        {"hidden", node.Hidden},
                        
                        {"consumer", node.ConsumerId?.Id },
                        
                        {
                            "equips", JArray.FromObject(
                                session.Query<DbNodeEquip>().Where(r => r.NodeId.Id!.Equals(id)).ToHashSet()
                                .Where(r => StatusInfo.IsAllowedEquip(r.EquipId.Id))
                                    .Select(r => new JObject
                                    {
                                        {"id", r.EquipId.Id},
                                        {"type", (int) DxTreeListNodeType.Equip},
                                        {"name", r.EquipId.FullName},
                                        {"connectionGroupType", r.EquipId.GroupConnectionId != null ? (int) ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.EquipId.GroupConnectionId.Type].Group.Type : 0},
                                        {"state", (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetEquipCommonStatus(r.EquipId.Id))}
                                    }
                                    ))
                        },
                        {"points", JArray.FromObject(session.Query<DbMeasureScheme>().Where(r => r.NodeId.Id!.Equals(id)).ToHashSet().Where(r => StatusInfo.IsAllowedMeasureScheme(r.Id))
                                    .Select(r => new JObject
                                    {
                                        {  "id", r.Id },
                                        {  "type", (int) DxTreeListNodeType.Point },
                                        {  "name", r.FullName},
                                        {  "state", (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeCommonStatus(r.Id)) },
                                        {  "systemType", (int) ((SchemeTypeExtendEnum)r.SchemeId.SystemType)}
                                    }
                                    ))
                        }
                    };
                }

                return r;
            });

            return o;
        }
        
        public async Task Save(Models.Node.Node node)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    DbNode dbNode = null;

                    // With an id, the node is looked up and may be missing, in which case nothing
                    // is saved and no error is raised. Without an id, a new node is created, and
                    // AddressId is set only in that case.
                    if (node.Id != null)
                    {
                        dbNode = session.Query<DbNode>().FirstOrDefault(r => r.Id == node.Id);
                    }
                    else
                    {
                        dbNode = new DbNode(session)
                        {
                            AddressId = node.AddressId == null ? null : session.Query<DbAddress>().FirstOrDefault(r => r.Id == node.AddressId),
                        };
                    }
                    
                    if (dbNode != null)
                    {
                        dbNode.Name = node.Name;
                        dbNode.Note = node.Note;
                        dbNode.Type = (int) node.Type;
                        dbNode.Hidden = node.Hidden;
                        // FirstOrDefault leaves ConsumerId null when Consumer is null or matches
                        // no row.
                        dbNode.ConsumerId = session.Query<DbConsumer>().FirstOrDefault(r => r.Id == node.Consumer);

                        var equips = session.Query<DbNodeEquip>().Where(r => r.NodeId == dbNode).ToHashSet();

                        // A null Equips list counts as no equipment, so every existing link is
                        // removed.
                        var dbEquips = node.Equips != null
                            ? session.GetObjectsByKeys<DbEquip>(node.Equips)
                            : new List<DbEquip>();

                        // Links are reconciled by difference: with linked equipment {1, 2} and
                        // requested {2, 3}, the link to 1 is deleted, a link to 3 is created and 2
                        // is left alone.
                        foreach (var equip in equips.Where(r => !dbEquips.Contains(r.EquipId)))
                        {
                            equip.Delete();
                        }
                        
                        foreach (var dbEquip in dbEquips.Except(equips.Select(r => r.EquipId)))
                        {
                            // Creating the object in the session is enough; XPO saves it on
                            // CommitChanges.
                            var equip = new DbNodeEquip(session)
                            {
                                EquipId = dbEquip,
                                NodeId = dbNode,
                            };
                        }
                        
                        // Deletions, additions and field changes are all written in this single
                        // commit.
                        session.CommitChanges();
                    }
                }
            });
        }
        
        public JArray Equips()
        {
            var r = new JArray();
            
            // A missing or closed client yields an empty array.
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    // connectionGroupType maps the group connection's type through
                    // ConnectionTypeHelper to its group type, or is 0 when the equipment has no
                    // group connection. All equipment is loaded before the permission filter runs.
                    r = JArray.FromObject(session.Query<DbEquip>().ToArray().Where(r => StatusInfo.IsAllowedEquip(r.Id))
                        .Select(r => new JObject
                        {
                            { "id", r.Id },
                            { "type", (int)DxTreeListNodeType.Equip},
                            { "name", r.FullName},
                            { "connectionGroupType", r.GroupConnectionId != null ? (int) ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.GroupConnectionId.Type].Group.Type : 0 },
                            { "state", (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetEquipCommonStatus(r.Id))}
                        }
                        )
                    );
                }
            }

            return r;
        }
        
        public JArray Nodes()
        {
            var r = new JArray();
            
            using (var session = VspClient.CreateUnitOfWork())
            {
                // hasArchives is true when any measure scheme of the node passes HasArchives,
                // which costs one scheme query per node.
                r = JArray.FromObject(session.Query<DbNode>().ToArray().Where(r => StatusInfo.IsAllowedNode(r.Id))
                    .Select(r => new JObject
                    {
                        { "id", r.Id },
                        { "type", (int) DxTreeListNodeType.Node },
                        { "nodeType", r.Type},
                        { "name", r.Name },
                        { "state", (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetNodeCommonStatus(r.Id))},
                        
                        {"hasArchives" , session.Query<DbMeasureScheme>().Where(s => s.NodeId.Id == r.Id).ToHashSet().Any(s => HasArchives(s))},
                    }
                ));
            }

            return r;
        }

        /// <summary>
        /// Wraps VspClient.HasArchive for the per-scheme test in Nodes.
        /// </summary>
        Func<DbMeasureScheme, bool> HasArchives = r => VspClient.HasArchive(r);

        public void Delete(int id)
        {
            try
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    // A missing id does nothing. Otherwise VspClient collects the node's objects
                    // to delete and removes them; this session is used only to find the node.
                    var node = session.Query<DbNode>().FirstOrDefault(r => r.Id == id);

                    if (node != null)
                    {
                        VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(new DbNode[] { node }));
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions pass to the caller unchanged.
                throw;
            }
        }
    }
}
