/*
 * Builds lookup tables that link access objects (equipment, sets, symbol schemes, measure schemes,
 * balance groups, system nodes, addresses and nodes) and holds them as properties of one
 * AccessObjectsData. The session overload loads all needed XPO classes in a single GetObjects
 * batch and passes the typed collections to the enumerable overload, which does all the grouping.
 * Each table is built separately from its own inputs, and a null input leaves its table null,
 * except AddressNodes, which becomes an empty dictionary. The private helpers work out equipment
 * per system node, nodes per address including linked addresses, and group connections that carry
 * no equipment.
 */
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using ObvaTo.Data.SpDef;
using DevExpress.Data.Filtering;

namespace ObvaTo.Data {
    public class AccessObjectsData {
        
        //поиск всех объектов доступа
        public static AccessObjectsData FromDb(Session session, AccessObjectsSettings accessObjectsSettings) {
            // Every collection starts as null, so when loading is skipped the second overload
            // receives nulls and returns null tables.
            ICollection dbEquips = null, dbSets = null, dbEquipListItems = null, dbSetEquips = null, dbGroupConnections = null, dbSymbolSchemes = null
                , dbSymbolSchemeEquip = null, dbMeasureSchemes = null, dbBalanceGroupItems = null, dbSystemNodes = null, dbMeasureSchemeListItems = null
                , dbMeasureSchemeParams = null, dbMeasureSchemeGroupItems = null, dbAddresses=null, dbNodes=null;
            // Loading is skipped only when settings are given and both limit flags are false.
            if (accessObjectsSettings == null || accessObjectsSettings.UseLimitEquips || accessObjectsSettings.UseLimitMeasureSchemes) {
                // One batched call returns one collection per query, in the same order as the
                // queries are listed; measure scheme params are limited to those whose NodeEquipId
                // is set, because MeasureSchemeEquips reads NodeEquipId.EquipId from each of them.
                var dbObjects = 
                    session.GetObjects(new ObjectsQuery(VspDataHelper.XpoClasses.DbEquip),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbGroupConnection), new ObjectsQuery(VspDataHelper.XpoClasses.DbEquipListItem),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbSet), new ObjectsQuery(VspDataHelper.XpoClasses.DbSetEquip),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbSymbolScheme), new ObjectsQuery(VspDataHelper.XpoClasses.DbSymbolSchemeEquip),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbMeasureScheme), //новый вариант, схема может принадлежать только одному асу или объекту
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbBalanceGroupItem),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbMeasureSchemeListItem),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbMeasureSchemeGroupItem),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbMeasureSchemeParam, criteria: new UnaryOperator(UnaryOperatorType.Not,
                            new UnaryOperator(UnaryOperatorType.IsNull, new OperandProperty(nameof(DbMeasureSchemeParam.NodeEquipId))))), //NodeEquipId != null
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbSystemNode),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbAddress),
                        new ObjectsQuery(VspDataHelper.XpoClasses.DbNode)
                    );
                // The index walk must follow the query order exactly: DbSet is the fourth query,
                // so dbSets takes dbObjects[3]. Reordering one list without the other mixes up the
                // collections, and the lazy Cast below would then fail when it is enumerated.
                int index = 0;
                dbEquips = dbObjects[index++];
                dbGroupConnections = dbObjects[index++];
                dbEquipListItems = dbObjects[index++];
                dbSets = dbObjects[index++];
                dbSetEquips = dbObjects[index++];
                dbSymbolSchemes = dbObjects[index++];
                dbSymbolSchemeEquip = dbObjects[index++];
                dbMeasureSchemes = dbObjects[index++];
                dbBalanceGroupItems = dbObjects[index++];
                dbMeasureSchemeListItems = dbObjects[index++];
                dbMeasureSchemeGroupItems = dbObjects[index++];
                dbMeasureSchemeParams = dbObjects[index++];
                dbSystemNodes = dbObjects[index++];
                dbAddresses = dbObjects[index++];
                dbNodes = dbObjects[index++];
            }

            // The ?. operator passes a skipped collection on as null, and Cast is lazy, so each
            // item is converted only when the second overload enumerates it.
            return FromDb(dbEquips?.Cast<DbEquip>(), dbGroupConnections?.Cast<DbGroupConnection>(), dbEquipListItems?.Cast<DbEquipListItem>(), dbSetEquips?.Cast<DbSetEquip>(),
                dbSymbolSchemeEquip?.Cast<DbSymbolSchemeEquip>(), dbBalanceGroupItems?.Cast<DbBalanceGroupItem>(), dbMeasureSchemes?.Cast<DbMeasureScheme>(),
                dbMeasureSchemeParams?.Cast<DbMeasureSchemeParam>(), dbMeasureSchemeListItems?.Cast<DbMeasureSchemeListItem>(), dbMeasureSchemeGroupItems?.Cast<DbMeasureSchemeGroupItem>(),
                dbSets?.Cast<DbSet>(), dbSymbolSchemes?.Cast<DbSymbolScheme>(), dbSystemNodes?.Cast<DbSystemNode>(), dbAddresses?.Cast<DbAddress>(), dbNodes?.Cast<DbNode>());
        }

        /// <summary>
        /// Nodes without an address are dropped before grouping because ToDictionary rejects a null
        /// key; each address maps to the set of its nodes, and a null input gives null.
        /// </summary>
        private static Dictionary<DbAddress, HashSet<DbNode>> GetAddressNodeDict(IEnumerable<DbNode> allNodes) {
            return allNodes?.Where(n => n.AddressId != null).GroupBy(n => n.AddressId).ToDictionary(g => g.Key, g => g.ToHashSet());
        }

        /// <summary>
        /// Equipment is grouped by group connection, and those groups are grouped again by the
        /// connection's system node and flattened. For example, e1 and e2 on g1 and e3 on g2, with
        /// g1 and g2 both under system node s, give s: [e1, e2, e3]; equipment without a group
        /// connection is left out.
        /// </summary>
        private static Dictionary<DbSystemNode, DbEquip[]> GetSystemNodeEquips(IEnumerable<DbEquip> allEquips) {
            return allEquips?.Where(e => e.GroupConnectionId != null).GroupBy(e => e.GroupConnectionId)
                .GroupBy(g => g.Key.SystemNodeId).ToDictionary(g => g.Key, g => g.SelectMany(v => v).ToArray());
        }

        /// <summary>
        /// Every node reachable from an address is also registered under each entry of that
        /// address's AddressIds. An id that is not yet a key gets its own copy of the source
        /// address's set, so later AddRange calls on that id do not grow the source address's set.
        /// </summary>
        private static Dictionary<DbAddress, HashSet<DbNode>> GetAddressNodes(IEnumerable<DbNode> allNodes) {
            var addressNodes = GetAddressNodeDict(allNodes);
            // ToArray takes a snapshot because the loop adds keys to addressNodes, and adding keys
            // to a dictionary while enumerating it directly would throw.
            var nodes = addressNodes?.ToArray();
            if(nodes==null)
                return new Dictionary<DbAddress, HashSet<DbNode>>();
            // A snapshot entry still refers to the live set, so nodes already added to an address
            // earlier in this loop are passed on again when that address's own AddressIds are
            // handled later. There is only this one pass.
            foreach(var node in nodes) {
                foreach(var id in node.Key.AddressIds) {
                    if(!addressNodes.ContainsKey(id)) {
                        addressNodes.Add(id, new HashSet<DbNode>(node.Value));
                        continue;
                    }
                    addressNodes[id].AddRange(node.Value);
                }
            }
            return addressNodes;
        }

        /// <summary>
        /// Returns null when no group connections were loaded. When equipment is null, every
        /// connection counts as having no equipment.
        /// </summary>
        private static Dictionary<DbSystemNode, DbGroupConnection[]> GetGroupConnectionsWithoutEquips(IEnumerable<DbGroupConnection> allGroupConnections, IEnumerable<DbEquip> allEquips) {
            if(allGroupConnections == null)
                return null;
            // Despite its name, this maps each system node to the set of its group connections,
            // and those sets are trimmed below.
            var groupIdNodeId = allGroupConnections.GroupBy(g => g.SystemNodeId).ToDictionary(g => g.Key, g => g.ToHashSet());
            if(allEquips != null) {
                // For each system node, collects the connections that have at least one piece of
                // equipment.
                var nodeIdGroupIds = allEquips.Where(e => e.GroupConnectionId != null).GroupBy(e => e.GroupConnectionId)
                    .GroupBy(g => g.Key.SystemNodeId).ToDictionary(g => g.Key, g => g.Select(gg => gg.Key).ToHashSet());
                // Changing the HashSet values while iterating is allowed because no dictionary
                // keys are added or removed. For example, s with g1, g2 and g3 and equipment only
                // on g1 ends as s: [g2, g3].
                foreach(var gi in groupIdNodeId) {
                    if(!nodeIdGroupIds.TryGetValue(gi.Key, out var groupIds))
                        continue;
                    foreach(var groupConnection in groupIds)
                        if(gi.Value.Contains(groupConnection))
                            gi.Value.Remove(groupConnection);
                }
            }
            // A system node whose connections all have equipment stays in the result with an empty
            // array.
            return groupIdNodeId.ToDictionary(c => c.Key, c => c.Value.ToArray());
        }

        /// <summary>
        /// Each table is computed only from its own arguments, so callers may pass null for any
        /// table they do not need. allMeasureSchemes is enumerated three times (for
        /// NodeMeasureSchemes, EquipMeasureSchemes and MeasureSchemes), so it should be a
        /// collection that can be re-read.
        /// </summary>
        public static AccessObjectsData FromDb(IEnumerable<DbEquip> allEquips, IEnumerable<DbGroupConnection> allGroupConnections, IEnumerable<DbEquipListItem> allEquipListItems,
            IEnumerable<DbSetEquip> allSetEquips, IEnumerable<DbSymbolSchemeEquip> allSymbolSchemeEquip, IEnumerable<DbBalanceGroupItem> allBalanceGroupItems,
            IEnumerable<DbMeasureScheme> allMeasureSchemes, IEnumerable<DbMeasureSchemeParam> allMeasureSchemeParams, IEnumerable<DbMeasureSchemeListItem> allMeasureSchemeListItems,
            IEnumerable<DbMeasureSchemeGroupItem> allMeasureSchemeGroupItems,
            IEnumerable<DbSet> allSets, IEnumerable<DbSymbolScheme> allSymbolSchemes, IEnumerable<DbSystemNode> allSystemNodes, IEnumerable<DbAddress> allAddresses, 
            IEnumerable<DbNode> allNodes) =>
             new AccessObjectsData {
                 EquipListItems = allEquipListItems?.GroupBy(it => it.EquipListId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.EquipId).ToArray()),
                 SetEquips = allSetEquips?.GroupBy(it => it.SetId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.EquipId).ToArray()),
                 SymbolSchemesEquips = allSymbolSchemeEquip?.GroupBy(it => it.SymbolSchemeId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.EquipId).ToArray()),
                 BalanceGroupItems = allBalanceGroupItems?.GroupBy(it => it.ParentBalanceGroupId).ToDictionary(it => it.Key, it => it.Select(it2 => it2).ToArray()),
                 NodeMeasureSchemes = allMeasureSchemes?.GroupBy(it => it.NodeId).ToDictionary(it => it.Key, it => it.ToArray()),
                 MeasureSchemeListItems = allMeasureSchemeListItems?.GroupBy(it => it.MeasureSchemeListId).ToDictionary(it => it.Key, it => it.ToArray()),
                 MeasureSchemeGroupItems = allMeasureSchemeGroupItems?.GroupBy(it => it.MeasureSchemeGroupId).ToDictionary(it => it.Key, it => it.ToArray()),
                 EquipMeasureSchemes = allMeasureSchemes?.Where(it => it.NodeEquipId != null).GroupBy(it => it.NodeEquipId.EquipId).ToDictionary(it => it.Key, it => it.ToArray()),
                 MeasureSchemeEquips = allMeasureSchemeParams?.GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.NodeEquipId.EquipId).Distinct().ToArray()),
                 MeasureSchemes = allMeasureSchemes?.ToArray(),
                 Sets = allSets?.ToArray(),
                 SymbolSchemes = allSymbolSchemes?.ToArray(),
                 SystemNodes = allSystemNodes?.ToArray(),
                 SystemNodeEquips = GetSystemNodeEquips(allEquips),
                 AddressNodes = GetAddressNodes(allNodes),
                 GroupConnectionsWithoutEquips = GetGroupConnectionsWithoutEquips(allGroupConnections, allEquips)
             };

        /// <summary>
        /// Key is the list, and the values are the equipment ids taken from its items, in item
        /// order.
        /// </summary>
        public Dictionary<DbEquipList, DbEquip[]> EquipListItems { get; set; }
        public Dictionary<DbSet, DbEquip[]> SetEquips { get; set; }
        public Dictionary<DbSymbolScheme, DbEquip[]> SymbolSchemesEquips { get; set; }
        public Dictionary<DbBalanceGroup, DbBalanceGroupItem[]> BalanceGroupItems { get; set; }
        /// <summary>
        /// Measure schemes grouped by the node they belong to.
        /// </summary>
        public Dictionary<DbNode, DbMeasureScheme[]> NodeMeasureSchemes { get; set; }
        public Dictionary<DbMeasureSchemeList, DbMeasureSchemeListItem[]> MeasureSchemeListItems { get; set; }
        public Dictionary<DbMeasureSchemeGroup, DbMeasureSchemeGroupItem[]> MeasureSchemeGroupItems { get; set; }
        /// <summary>
        /// Only schemes with a NodeEquipId are included, grouped by that entry's equipment.
        /// </summary>
        public Dictionary<DbEquip, DbMeasureScheme[]> EquipMeasureSchemes { get; set; }
        /// <summary>
        /// Built from the measure scheme params; Distinct keeps each piece of equipment once even
        /// when several params of a scheme point to it.
        /// </summary>
        public Dictionary<DbMeasureScheme, DbEquip[]> MeasureSchemeEquips { get; set; }
        public DbMeasureScheme[] MeasureSchemes { get; set; }
        public DbSet[] Sets { get; set; }
        public DbSymbolScheme[] SymbolSchemes { get; set; }
        public DbSystemNode[] SystemNodes { get; set; }
        /// <summary>
        /// Filled by GetSystemNodeEquips, and null when no equipment was given.
        /// </summary>
        public Dictionary<DbSystemNode, DbEquip[]> SystemNodeEquips { get; set; }
        /// <summary>
        /// Never null: GetAddressNodes returns an empty dictionary when nodes were not loaded.
        /// </summary>
        public Dictionary<DbAddress, HashSet<DbNode>> AddressNodes { get; set; }
        /// <summary>
        /// Filled by GetGroupConnectionsWithoutEquips, and null when no group connections were
        /// given.
        /// </summary>
        public Dictionary<DbSystemNode, DbGroupConnection[]> GroupConnectionsWithoutEquips { get; set; }
    }
}
