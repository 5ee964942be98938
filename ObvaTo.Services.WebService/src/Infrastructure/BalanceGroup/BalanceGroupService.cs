/*
 * Reads and edits balance groups and their member items through read-only-flagged XPO units of
 * work from VspClient, and returns the results as JSON. Each stored item points at a measure
 * scheme, a measure scheme list, a node or another balance group; GetType and GetText classify it
 * by the first non-null reference in that fixed order. StatusInfo gates every item by permission
 * and supplies a status for it. Save compares the incoming items with the stored ones for each of
 * the four kinds, deletes or adds rows, and commits once at the end.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.BalanceGroup;

namespace ObvaTo.Services.WebService.Infrastructure.BalanceGroup
{
    /// <summary>
    /// Gets VspClient and StatusInfo from BaseService; holds no state of its own, and each public
    /// method opens and disposes its own session.
    /// </summary>
    internal class BalanceGroupService : BaseService
    {
        public BalanceGroupService(VspClient client, StatusInfo statusInfo)
            : base(client, statusInfo)
        {
        }

        /// <summary>
        /// This overload takes an argument, so the parameterless object.GetType() called inside it
        /// is unaffected. The checks run in order, so an item with both a measure scheme and a node
        /// set counts as a measure scheme. It returns null when all four references are empty;
        /// callers compare the result with typeof(...) by exact equality.
        /// </summary>
        private Type GetType(DbBalanceGroupItem item)
        {
            if (item.MeasureSchemeId != null)
            {
                return item.MeasureSchemeId.GetType();
            }

            if (item.MeasureSchemeListId != null)
            {
                return item.MeasureSchemeListId.GetType();
            }

            if (item.NodeId != null)
            {
                return item.NodeId.GetType();
            }

            if (item.BalanceGroupId != null)
            {
                return item.BalanceGroupId.GetType();
            }

            return null;
        }

        /// <summary>
        /// Uses the same priority order as GetType, so the text always describes the same reference
        /// that GetType classifies. Returns an empty string when the item references nothing.
        /// </summary>
        private string GetText(DbBalanceGroupItem item)
        {
            var text = "";

            if (item.MeasureSchemeId != null)
            {
                text = item.MeasureSchemeId.FullNameWithNode;
            }
            else if (item.MeasureSchemeListId != null)
            {
                text = item.MeasureSchemeListId.Name;
            }
            else if (item.NodeId != null)
            {
                text = item.NodeId.Name;
            }
            else if (item.BalanceGroupId != null)
            {
                text = item.BalanceGroupId.Name;
            }

            return text;
        }

        /// <summary>
        /// Builds the JSON for one item: name and isSource always, then an id, state and
        /// hasArchives chosen by kind. Nodes and balance groups also carry subGroup. The session is
        /// needed only for the node branch, which has to query schemes.
        /// </summary>
        private JObject Item(UnitOfWork session, DbBalanceGroupItem groupItem)
        {
            var itemType = GetType(groupItem);

            var item = new JObject
            {
                ["name"] = GetText(groupItem),
                ["isSource"] = groupItem.IsSource,
            };

            if (itemType == typeof(DbMeasureScheme))
            {
                item["id"] = groupItem.MeasureSchemeId.Id;
                item["systemType"] = groupItem.MeasureSchemeId.SchemeId.SystemType;
                // state is the highest of the scheme's common statuses, sent as its enum's integer
                // value.
                item["state"] = (int)StatusInfo.GetMeasureSchemeCommonStatus(groupItem.MeasureSchemeId.Id).GetMaxCommonStatus();
                item["hasArchives"] = HasArchives(groupItem.MeasureSchemeId);

                return item;
            }

            if (itemType == typeof(DbNode))
            {
                item["id"] = groupItem.NodeId.Id;
                item["subGroup"] = groupItem.SubGroup;
                item["type"] = groupItem.NodeId.Type;
                item["state"] = (int)StatusInfo.GetNodeCommonStatus(groupItem.NodeId.Id).GetMaxCommonStatus();
                // The node's measure schemes are loaded into memory first, so HasArchives runs as
                // ordinary code rather than as part of the query. The result is true if any scheme
                // of the node has archives.
                item["hasArchives"] = session
                    .Query<DbMeasureScheme>()
                    .Where(r => r.NodeId.Id == groupItem.NodeId.Id)
                    .ToHashSet()
                    .Any(r => HasArchives(r));

                return item;
            }

            if (itemType == typeof(DbMeasureSchemeList))
            {
                item["id"] = groupItem.MeasureSchemeListId.Id;
                item["state"] = (int)StatusInfo.GetMeasureSchemeListCommonStatus(groupItem.MeasureSchemeListId.Id).GetMaxCommonStatus();
                // True if any scheme in the list has archives; a list with no items gives false.
                item["hasArchives"] = groupItem.MeasureSchemeListId.MeasureSchemeListItems.Any(r => HasArchives(r.MeasureSchemeId));

                return item;
            }

            if (itemType == typeof(DbBalanceGroup))
            {
                item["id"] = groupItem.BalanceGroupId.Id;
                item["subGroup"] = groupItem.SubGroup;
                item["state"] = (int)StatusInfo.GetBalanceGroupCommonStatus(groupItem.BalanceGroupId.Id).GetMaxCommonStatus();
                // The child group's schemes come from CollectMeasureSchemesOfBalanceGroup, the
                // same source BalanceGroups uses for its own hasArchives.
                item["hasArchives"] = groupItem.BalanceGroupId.CollectMeasureSchemesOfBalanceGroup().Any(r => HasArchives(r));

                return item;
            }

            // Reached when GetType returns null, so the object carries only name and isSource.
            return item;
        }

        /// <summary>
        /// Returns an empty JObject when no group has this id. Otherwise the group's direct items,
        /// filtered by permission, are split into four arrays by kind. The work runs on a
        /// thread-pool thread.
        /// </summary>
        public async Task<JObject> BalanceGroup(int id)
        {
            var result = await Task.Run(
                () =>
                    {
                        var item = new JObject();

                        using (var session = VspClient.CreateUnitOfWork(true))
                        {
                            var group = session
                                .Query<DbBalanceGroup>()
                                .FirstOrDefault(r => r.Id == id);

                            if (group != null)
                            {
                                // The items are loaded with ToArray so the StatusInfo checks run
                                // in memory. The filter that follows is lazy, so it runs again for
                                // each of the four arrays built below.
                                var items = session
                                    .Query<DbBalanceGroupItem>()
                                    .Where(r => r.ParentBalanceGroupId.Id == id)
                                    .ToArray()
                                    .Where(r =>
                                    {
                                        if (r.MeasureSchemeId != null)
                                        {
                                            return StatusInfo.IsAllowedMeasureScheme(r.MeasureSchemeId.Id);
                                        }

                                        if (r.MeasureSchemeListId != null)
                                        {
                                            return StatusInfo.IsAllowedMeasureSchemeList(r.MeasureSchemeListId.Id);
                                        }

                                        if (r.NodeId != null)
                                        {
                                            return StatusInfo.IsAllowedNode(r.NodeId.Id);
                                        }

                                        if (r.BalanceGroupId != null)
                                        {
                                            return StatusInfo.IsAllowedBalanceGroup(r.BalanceGroupId.Id);
                                        }

                                        // Items that reference nothing are dropped, so Item never
                                        // meets a null type here.
                                        return false;
                                    });

                                // JArray.FromObject walks each lazy Select at once, while the
                                // session is still open; the lazy queries would need the session
                                // if they were enumerated after the using block.
                                item = new JObject
                                {
                                    ["id"] = group.Id,
                                    ["name"] = group.Name,
                                    ["balanceGroups"] = JArray.FromObject(items
                                        .Where(r => GetType(r) == typeof(DbBalanceGroup))
                                        .Select(r => Item(session, r))),
                                    ["nodes"] = JArray.FromObject(items
                                        .Where(r => GetType(r) == typeof(DbNode))
                                        .Select(r => Item(session, r))),
                                    ["points"] = JArray.FromObject(items
                                        .Where(r => GetType(r) == typeof(DbMeasureScheme))
                                        .Select(r => Item(session, r))),
                                    ["pointLists"] = JArray.FromObject(items
                                        .Where(r => GetType(r) == typeof(DbMeasureSchemeList))
                                        .Select(r => Item(session, r))),
                                };
                            }
                        }

                        return item;
                    });

            return result;
        }

        /// <summary>
        /// Runs GetBalanceGroupItem on a thread-pool thread.
        /// </summary>
        public async Task<JObject> BalanceGroupItem()
        {
            var result = await Task.Run(() => GetBalanceGroupItem());

            return result;
        }

        /// <summary>
        /// Lists every balance group the caller may see, each with a constant type code, its status
        /// and hasArchives. Unlike the other public methods it runs synchronously on the calling
        /// thread.
        /// </summary>
        public JArray BalanceGroups()
        {
            var result = new JArray();

            using (var session = VspClient.CreateUnitOfWork(true))
            {
                // The whole table is loaded before filtering, because the permission check cannot
                // run inside the query. FromObject enumerates inside the using block, while the
                // session is open.
                result = JArray.FromObject(session
                    .Query<DbBalanceGroup>()
                    .ToArray()
                    .Where(r => StatusInfo.IsAllowedBalanceGroup(r.Id))
                    .Select(r => new JObject
                    {
                        ["id"] = r.Id,
                        ["type"] = (int)ItemType.BalanceGroup,
                        ["name"] = r.Name,
                        ["state"] = (int)StatusInfo.GetBalanceGroupCommonStatus(r.Id).GetMaxCommonStatus(),
                        ["hasArchives"] = r.CollectMeasureSchemesOfBalanceGroup().Any(a => HasArchives(a)),
                    }));
            }

            return result;
        }

        /// <summary>
        /// Creates a group when Id is null, or updates the named one. When an Id is given but not
        /// found, nothing is changed and nothing is committed.
        /// </summary>
        public async Task Save(Models.BalanceGroup.BalanceGroup balanceGroup)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    // A new DbBalanceGroup is created inside the session, so the commit below
                    // inserts it.
                    var balanceGroupObject = balanceGroup.Id.HasValue ? session.Query<DbBalanceGroup>().FirstOrDefault(r => r.Id == balanceGroup.Id) : new DbBalanceGroup(session);

                    if (balanceGroupObject != null)
                    {
                        balanceGroupObject.Name = balanceGroup.Name;

                        // A new group that arrives with no item list only gets its name stored.
                        if (balanceGroup.Id.HasValue || balanceGroup.Items != null)
                        {
                            // A new group has no stored items, so every incoming item is added.
                            var items = balanceGroup.Id.HasValue
                                ? session.Query<DbBalanceGroupItem>().Where(r => r.ParentBalanceGroupId.Id == balanceGroup.Id.Value).ToArray()
                                : Array.Empty<DbBalanceGroupItem>();

                            #region Points

                            // Incoming ids are resolved to objects, and unknown ids are dropped.
                            // This sequence is lazy, so it is resolved again each time it is
                            // enumerated below.
                            var points = balanceGroup.Items
                                .Where(r => r.Type == ItemType.Point)
                                .Select(r => (MeasureScheme: session.GetObjectByKey<DbMeasureScheme>(r.Id), r.IsSource))
                                .Where(r => r.MeasureScheme != null);

                            // Удаление
                            foreach (var item in items.Where(r => r.MeasureSchemeId != null && StatusInfo.IsAllowedMeasureScheme(r.MeasureSchemeId.Id)
                                                                  && !points.Any(c => c.MeasureScheme == r.MeasureSchemeId && c.IsSource == r.IsSource)))
                            {
                                // Only items the caller may see are removed, so hidden items,
                                // which the client never received, stay. Matching uses both the
                                // scheme and IsSource, and == compares references. Example: stored
                                // (A, source) with incoming (A, not source) deletes the stored row
                                // and adds a new one.
                                item.Delete();
                            }

                            // Добавление
                            foreach (var point in points.Where(r => !items.Any(c => c.MeasureSchemeId != null && c.MeasureSchemeId == r.MeasureScheme && c.IsSource == r.IsSource)))
                            {
                                // A new row in the session; it is saved by the single commit at
                                // the end.
                                var item = new DbBalanceGroupItem(session);
                                item.ParentBalanceGroupId = balanceGroupObject;
                                item.MeasureSchemeId = point.MeasureScheme;
                                item.IsSource = point.IsSource;
                            }

                            #endregion

                            #region PointLists

                            // Same resolve, delete and add cycle as for points, keyed on the list
                            // and IsSource.
                            var pointLists = balanceGroup.Items
                                .Where(r => r.Type == ItemType.PointList)
                                .Select(r => (MeasureSchemeList: session.GetObjectByKey<DbMeasureSchemeList>(r.Id), r.IsSource))
                                .Where(r => r.MeasureSchemeList != null);

                            // Удаление
                            foreach (var item in items.Where(r => r.MeasureSchemeListId != null && StatusInfo.IsAllowedMeasureSchemeList(r.MeasureSchemeListId.Id)
                                                                  && !pointLists.Any(c => c.MeasureSchemeList == r.MeasureSchemeListId && c.IsSource == r.IsSource)))
                            {
                                item.Delete();
                            }

                            // Добавление
                            foreach (var pointList in pointLists.Where(r => !items.Any(c => c.MeasureSchemeListId != null && c.MeasureSchemeListId == r.MeasureSchemeList && c.IsSource == r.IsSource)))
                            {
                                var item = new DbBalanceGroupItem(session);
                                item.ParentBalanceGroupId = balanceGroupObject;
                                item.MeasureSchemeListId = pointList.MeasureSchemeList;
                                item.IsSource = pointList.IsSource;
                            }

                            #endregion

                            #region Nodes

                            // Nodes also carry SubGroup, and it is part of the match key along
                            // with the node and IsSource.
                            var nodes = balanceGroup.Items
                                .Where(r => r.Type == ItemType.Node)
                                .Select(r => (Node: session.GetObjectByKey<DbNode>(r.Id), r.IsSource, r.SubGroup))
                                .Where(r => r.Node != null);

                            // Удаление
                            foreach (var item in items.Where(r => r.NodeId != null && StatusInfo.IsAllowedNode(r.NodeId.Id)
                                                                  && !nodes.Any(c => c.Node == r.NodeId && c.IsSource == r.IsSource && c.SubGroup == r.SubGroup)))
                            {
                                // Deletes a visible node row when no incoming entry has the same
                                // node, IsSource and SubGroup.
                                item.Delete();
                            }

                            // Добавление
                            foreach (var node in nodes.Where(r => !items.Any(c => c.NodeId != null && c.NodeId == r.Node && c.IsSource == r.IsSource && c.SubGroup == r.SubGroup)))
                            {
                                var item = new DbBalanceGroupItem(session);
                                item.ParentBalanceGroupId = balanceGroupObject;
                                item.NodeId = node.Node;
                                item.IsSource = node.IsSource;
                                // A missing SubGroup is stored as its type's default value.
                                item.SubGroup = node.SubGroup.GetValueOrDefault();
                            }

                            #endregion

                            #region BalanceGroups

                            // Child balance groups are matched the same way as nodes, on group,
                            // IsSource and SubGroup.
                            var balanceGroups = balanceGroup.Items
                                .Where(r => r.Type == ItemType.BalanceGroup)
                                .Select(r => (BalanceGroup: session.GetObjectByKey<DbBalanceGroup>(r.Id), r.IsSource, r.SubGroup))
                                .Where(r => r.BalanceGroup != null);

                            // Удаление
                            foreach (var item in items.Where(r => r.BalanceGroupId != null && StatusInfo.IsAllowedBalanceGroup(r.BalanceGroupId.Id)
                                                                  && !balanceGroups.Any(c => c.BalanceGroup == r.BalanceGroupId && c.IsSource == r.IsSource && c.SubGroup == r.SubGroup)))
                            {
                                item.Delete();
                            }

                            // Добавление
                            foreach (var bg in balanceGroups.Where(r => !items.Any(c => c.BalanceGroupId != null && c.BalanceGroupId == r.BalanceGroup && c.IsSource == r.IsSource && c.SubGroup == r.SubGroup)))
                            {
                                var item = new DbBalanceGroupItem(session);
                                item.ParentBalanceGroupId = balanceGroupObject;
                                item.BalanceGroupId = bg.BalanceGroup;
                                item.IsSource = bg.IsSource;
                                // As for nodes, a null SubGroup becomes the default value.
                                item.SubGroup = bg.SubGroup.GetValueOrDefault();
                            }

                            #endregion
                        }

                        // A single commit applies the name change and all deletions and additions
                        // together.
                        session.CommitChanges();
                    }
                }
            });
        }

        /// <summary>
        /// Does nothing when the id is unknown. Otherwise VspClient decides which dependent objects
        /// go with the group and deletes them; the session here is used only for the lookup.
        /// </summary>
        public async Task Delete(int id)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    var balanceGroup = session.Query<DbBalanceGroup>().FirstOrDefault(r => r.Id == id);
                    if (balanceGroup != null)
                    {
                        VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(new[] { balanceGroup }));
                    }
                }
            });
        }

        /// <summary>
        /// Lists every balance group item with no permission filter, as an id, its parent group id
        /// and a child group id. When the table is empty, the result has no items key at all.
        /// </summary>
        private JObject GetBalanceGroupItem()
        {
            var result = new JObject();
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                var records = session.Query<DbBalanceGroupItem>().ToList();

                if (records != null && records.Any())
                {
                    var items = new JArray();
                    foreach (var item in records)
                    {
                        // Items that do not point at a child group report -1. Example: an item
                        // that references only a node gives balanceGroupId -1.
                        var bgItemId = item.BalanceGroupId?.Id ?? -1;

                        var dbObject = new JObject
                        {
                            ["id"] = JToken.FromObject(item.Id),
                            ["parentBalanceGroupId"] = JToken.FromObject(item.ParentBalanceGroupId.Id),
                            ["balanceGroupId"] = bgItemId,
                        };

                        items.Add(dbObject);
                    }

                    result["items"] = items;
                }
            }

            return result;
        }
    }
}
