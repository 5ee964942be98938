/*
 * Turns a fixed selection of objects (devices, lists, measuring schemes, nodes, balance groups,
 * modems, wrapper items and root markers) into id sets per kind of entity, checked against the
 * access rights held by a StatusInfo. Each public id-set property fills its cache on first read by
 * calling a private aggregator. The aggregator loops over Objects and calls a per-object overload
 * that maps one item to ids, either directly or, when includeChilds is true, by expanding
 * containers and roots through StatusInfo lookups. Total properties pass true and plain ones pass
 * false. Loader methods turn an id set into XPO objects for a given Session, and the Has
 * properties answer capability questions by loading objects in their own unit of work. The report
 * methods and the drag-data builder combine these results, so reading them fills the caches as a
 * side effect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services
{
    public class VspSelectedData
    {
        #region запомнитьВыделенноеСостояние

        /// <summary>
        /// Supplies every access check and id lookup used below. The field shares its type's name,
        /// so in the constructor StatusInfo.Default binds to the type's static member, while the
        /// other uses in this class bind to this field.
        /// </summary>
        private StatusInfo StatusInfo;

        /// <summary>
        /// Each id set stays null until its property is first read. A computed empty set is not
        /// null, so an empty result is kept and not computed again. The sets come in pairs: the
        /// total form expands containers and roots to their children, and the plain form keeps only
        /// directly selected items.
        /// </summary>
        private HashSet<int> totalEquipIdsIncludeWithoutGroupConnection;
        private HashSet<int> totalEquipIds;
        private HashSet<int> equipIds;
        private HashSet<int> totalEquipListIds;
        private HashSet<int> equipListIds;
        private HashSet<int> totalMeasureSchemeIds;
        private HashSet<int> measureSchemeIds;
        private HashSet<int> totalMeasureSchemeGroupIds;
        private HashSet<int> measureSchemeGroupIds;
        private HashSet<int> totalMeasureSchemeListIds;
        private HashSet<int> measureSchemeListIds;
        private HashSet<int> totalNodeIds;
        private HashSet<int> nodeIds;
        private HashSet<int> totalBalanceGroupIds;
        private HashSet<int> balanceGroupIds;
        private HashSet<int> totalModemPoolIds;
        private HashSet<int> modemPoolIds;
        private HashSet<int> totalModemIds;
        private HashSet<int> modemIds;
        /// <summary>
        /// Group connections have only a total form, with no plain counterpart.
        /// </summary>
        private HashSet<int> totalGroupConnectionIds;

        /// <summary>
        /// Three-state caches for the two archive checks: null means not yet evaluated, and once
        /// set to true or false the value is returned as it is.
        /// </summary>
        private bool? hasAnyEquipWithArchives;
        private bool? hasAnyMeasureSchemeWithArchives;
        /// <summary>
        /// Filled on the first read of EquipDragData. A cancelled drag still stores a non-null
        /// empty EquipDragData, so it is not rebuilt.
        /// </summary>
        private EquipDragData equipDragData;

        #endregion

        /// <summary>
        /// Holds the raw selection in the caller's order. Every id set and map is derived from it,
        /// and its Count is what the single-object checks in the report methods compare with 1.
        /// </summary>
        public ReadOnlyCollection<object> Objects { get; private set; }

        /// <summary>
        /// A null obj still gives a one-element selection that holds null. Objects.Count is then 1,
        /// SingleObject returns null, and the null item matches none of the type tests made with
        /// is.
        /// </summary>
        public VspSelectedData(object obj)
            : this(new[] { obj })
        {
        }

        /// <summary>
        /// Chains with a null status info, so the instance uses StatusInfo.Default.
        /// </summary>
        public VspSelectedData(IEnumerable<object> objects)
            : this(null, objects)
        {
        }

        /// <summary>
        /// Wraps the single item the same way as the one-argument constructor, but keeps the given
        /// status info.
        /// </summary>
        public VspSelectedData(StatusInfo statusInfo, object obj)
            : this(statusInfo, new[] { obj })
        {
        }

        /// <summary>
        /// A null status info falls back to StatusInfo.Default, and a null object sequence becomes
        /// an empty list. The selection is copied once, so later changes to the caller's sequence
        /// do not affect this instance.
        /// </summary>
        public VspSelectedData(StatusInfo statusInfo, IEnumerable<object> objects)
        {
            StatusInfo = statusInfo ?? StatusInfo.Default;
            // Keeping an empty list rather than null lets the Objects.Count checks below run
            // without a separate null case.
            Objects = objects == null ? new ReadOnlyCollection<object>(new List<object>()) : objects.ToList().AsReadOnly();
        }

        /// <summary>
        /// Null both for an empty selection and for several selected objects.
        /// </summary>
        public object SingleObject
        {
            get
            {
                return Objects != null && Objects.Count == 1 ? Objects[0] : null;
            }
        }

        /// <summary>
        /// All id sets are computed lazily on first access and then kept. The instance is a
        /// snapshot of the selection and access rights at that moment; the returned sets are the
        /// cached instances, so changing them changes later results.
        /// </summary>
        public HashSet<int> TotalEquipIdsIncludeWithoutGroupConnection
        {
            get
            {
                if (totalEquipIdsIncludeWithoutGroupConnection == null)
                {
                    // Both flags are true, so containers and roots are expanded and devices
                    // lacking a group connection are kept. Example: a selected DbEquip 7 whose
                    // device has no group connection appears here as {7} but is missing from
                    // TotalEquipIds and EquipIds.
                    totalEquipIdsIncludeWithoutGroupConnection = GetEquipIds(true, true);
                }
                return totalEquipIdsIncludeWithoutGroupConnection;
            }
        }

        public HashSet<int> TotalEquipIds
        {
            get
            {
                if (totalEquipIds == null)
                {
                    // Children are expanded and then filtered through IsEquipWithGroupConnection.
                    // HasAnyEquip and every device-based report check read this set.
                    totalEquipIds = GetEquipIds(true, false);
                }
                return totalEquipIds;
            }
        }

        public HashSet<int> EquipIds
        {
            get
            {
                if (equipIds == null)
                {
                    // No expansion: only DbEquip, WrapEquipListItem and device-type system message
                    // objects contribute, and only when they have a group connection.
                    equipIds = GetEquipIds(false, false);
                }
                return equipIds;
            }
        }

        /// <summary>
        /// Directly selected lists that pass IsAllowedEquipList, plus every list from
        /// GetAllEquipLists when the device-lists root is selected.
        /// </summary>
        public HashSet<int> TotalEquipListIds
        {
            get
            {
                if (totalEquipListIds == null)
                {
                    totalEquipListIds = GetEquipListIds(true);
                }
                return totalEquipListIds;
            }
        }

        public HashSet<int> EquipListIds
        {
            get
            {
                if (equipListIds == null)
                {
                    equipListIds = GetEquipListIds(false);
                }
                return equipListIds;
            }
        }

        /// <summary>
        /// Direct schemes and scheme wrappers that pass IsAllowedMeasureScheme, together with the
        /// schemes reached from the schemes root, addresses, nodes, node subgroups, scheme lists,
        /// scheme groups, and balance groups or their subgroups.
        /// </summary>
        public HashSet<int> TotalMeasureSchemeIds
        {
            get
            {
                if (totalMeasureSchemeIds == null)
                {
                    totalMeasureSchemeIds = GetMeasureSchemeIds(true);
                }
                return totalMeasureSchemeIds;
            }
        }

        /// <summary>
        /// Only items that name a scheme directly count here. GetReportTypesForViewReport requires
        /// exactly one of these for its single-scheme reports.
        /// </summary>
        public HashSet<int> MeasureSchemeIds
        {
            get
            {
                if (measureSchemeIds == null)
                {
                    measureSchemeIds = GetMeasureSchemeIds(false);
                }
                return measureSchemeIds;
            }
        }

        /// <summary>
        /// Direct groups and group wrappers, plus all groups when the scheme-groups root is
        /// selected.
        /// </summary>
        public HashSet<int> TotalMeasureSchemeGroupIds
        {
            get
            {
                if (totalMeasureSchemeGroupIds == null)
                {
                    totalMeasureSchemeGroupIds = GetMeasureSchemeGroupIds(true);
                }
                return totalMeasureSchemeGroupIds;
            }
        }

        public HashSet<int> MeasureSchemeGroupIds
        {
            get
            {
                if (measureSchemeGroupIds == null)
                {
                    measureSchemeGroupIds = GetMeasureSchemeGroupIds(false);
                }
                return measureSchemeGroupIds;
            }
        }

        /// <summary>
        /// Direct lists and list wrappers count here, and so does a WrapBalanceGroupItem that
        /// carries a list id. The scheme-lists root adds all lists.
        /// </summary>
        public HashSet<int> TotalMeasureSchemeListIds
        {
            get
            {
                if (totalMeasureSchemeListIds == null)
                {
                    totalMeasureSchemeListIds = GetMeasureSchemeListIds(true);
                }
                return totalMeasureSchemeListIds;
            }
        }

        public HashSet<int> MeasureSchemeListIds
        {
            get
            {
                if (measureSchemeListIds == null)
                {
                    measureSchemeListIds = GetMeasureSchemeListIds(false);
                }
                return measureSchemeListIds;
            }
        }

        /// <summary>
        /// Besides direct nodes, the measuring-schemes root adds every node from GetAllNodes.
        /// HasAnyNode and the summary report read this set.
        /// </summary>
        public HashSet<int> TotalNodeIds
        {
            get
            {
                if (totalNodeIds == null)
                {
                    totalNodeIds = GetNodeIds(true);
                }
                return totalNodeIds;
            }
        }

        public HashSet<int> NodeIds
        {
            get
            {
                if (nodeIds == null)
                {
                    nodeIds = GetNodeIds(false);
                }
                return nodeIds;
            }
        }

        public HashSet<int> TotalBalanceGroupIds
        {
            get
            {
                if (totalBalanceGroupIds == null)
                {
                    totalBalanceGroupIds = GetBalanceGroupIds(true);
                }
                return totalBalanceGroupIds;
            }
        }

        /// <summary>
        /// GetReportTypesForViewReport uses this to offer BalanceScheme when exactly one group is
        /// selected directly.
        /// </summary>
        public HashSet<int> BalanceGroupIds
        {
            get
            {
                if (balanceGroupIds == null)
                {
                    balanceGroupIds = GetBalanceGroupIds(false);
                }
                return balanceGroupIds;
            }
        }

        /// <summary>
        /// Holds the same ids as ModemPoolIds, because the per-object lookup ignores includeChilds.
        /// The two are still cached separately.
        /// </summary>
        public HashSet<int> TotalModemPoolIds
        {
            get
            {
                if (totalModemPoolIds == null)
                {
                    totalModemPoolIds = GetModemPoolIds(true);
                }
                return totalModemPoolIds;
            }
        }

        public HashSet<int> ModemPoolIds
        {
            get
            {
                if (modemPoolIds == null)
                {
                    modemPoolIds = GetModemPoolIds(false);
                }
                return modemPoolIds;
            }
        }

        /// <summary>
        /// Directly selected modems, plus the modems of each selected pool from
        /// GetModemsByModemPool.
        /// </summary>
        public HashSet<int> TotalModemIds
        {
            get
            {
                if (totalModemIds == null)
                {
                    totalModemIds = GetModemIds(true);
                }
                return totalModemIds;
            }
        }

        public HashSet<int> ModemIds
        {
            get
            {
                if (modemIds == null)
                {
                    modemIds = GetModemIds(false);
                }
                return modemIds;
            }
        }

        /// <summary>
        /// Direct connections, every connection when the devices root is selected, and the
        /// connections of each selected system node.
        /// </summary>
        public HashSet<int> TotalGroupConnectionIds
        {
            get
            {
                if (totalGroupConnectionIds == null)
                {
                    totalGroupConnectionIds = GetGroupConnectionIds(true);
                }
                return totalGroupConnectionIds;
            }
        }

        /// <summary>
        /// Loads the covered devices in a single batch call. Ids whose objects no longer exist come
        /// back as null and are dropped, so the count may be smaller than TotalEquipIds. No query
        /// runs when the set is empty.
        /// </summary>
        public HashSet<DbEquip> TotalEquips(Session session)
        {
            // The result set is new on each call, and its objects belong to the session passed in,
            // not to any session kept by this instance.
            var list = new HashSet<DbEquip>();

            if (TotalEquipIds.Count > 0)
            {
                // Reading TotalEquipIds here computes and caches it if no earlier call has. The
                // true argument asks XPO to read the rows from the database rather than only reuse
                // what the session already holds.
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, TotalEquipIds.ToArray(), true).Cast<DbEquip>().Where(it => it != null));
            }

            return list;
        }

        public HashSet<DbEquipList> TotalEquipLists(Session session)
        {
            var list = new HashSet<DbEquipList>();

            if (TotalEquipListIds.Count > 0)
            {
                // Follows the same pattern as TotalEquips. The ids come from the total list set,
                // so the device-lists root loads every list returned by GetAllEquipLists.
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipList, TotalEquipListIds.ToArray(), true).Cast<DbEquipList>().Where(it => it != null));
            }

            return list;
        }

        public HashSet<DbMeasureScheme> TotalMeasureSchemes(Session session)
        {
            var list = new HashSet<DbMeasureScheme>();

            if (TotalMeasureSchemeIds.Count > 0)
            {
                // Several report cases in GetReportObjects use this. Each call loads the objects
                // again, so calling it twice queries twice.
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, TotalMeasureSchemeIds.ToArray(), true).Cast<DbMeasureScheme>().Where(it => it != null));
            }

            return list;
        }

        public HashSet<DbMeasureScheme> MeasureSchemes(Session session)
        {
            var list = new HashSet<DbMeasureScheme>();

            if (MeasureSchemeIds.Count > 0)
            {
                // Uses the plain id set, so only schemes named directly by the selection are
                // loaded. GetReportTypesForViewReport takes its first element to test the Brarerel
                // report.
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, MeasureSchemeIds.ToArray(), true).Cast<DbMeasureScheme>().Where(it => it != null));
            }

            return list;
        }

        public HashSet<DbMeasureSchemeGroup> TotalMeasureSchemeGroups(Session session)
        {
            var list = new HashSet<DbMeasureSchemeGroup>();

            if (TotalMeasureSchemeGroupIds.Count > 0)
            {
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureSchemeGroup, TotalMeasureSchemeGroupIds.ToArray(), true).Cast<DbMeasureSchemeGroup>().Where(it => it != null));
            }

            return list;
        }

        public HashSet<DbMeasureSchemeList> TotalMeasureSchemeLists(Session session)
        {
            var list = new HashSet<DbMeasureSchemeList>();

            if (TotalMeasureSchemeListIds.Count > 0)
            {
                // GetSummaryReportObject calls First on this result when exactly one list id is
                // covered.
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureSchemeList, TotalMeasureSchemeListIds.ToArray(), true).Cast<DbMeasureSchemeList>().Where(it => it != null));
            }

            return list;
        }

        public HashSet<DbNode> TotalNodes(Session session)
        {
            var list = new HashSet<DbNode>();

            if (TotalNodeIds.Count > 0)
            {
                // GetSummaryReportObject relies on this when exactly one node id is covered.
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbNode, TotalNodeIds.ToArray(), true).Cast<DbNode>().Where(it => it != null));
            }

            return list;
        }

        public HashSet<DbBalanceGroup> TotalBalanceGroups(Session session)
        {
            var list = new HashSet<DbBalanceGroup>();

            if (TotalBalanceGroupIds.Count > 0)
            {
                // Feeds the BalanceScheme case in GetReportObjects.
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbBalanceGroup, TotalBalanceGroupIds.ToArray(), true).Cast<DbBalanceGroup>().Where(it => it != null));
            }

            return list;
        }

        public HashSet<DbGroupConnection> TotalGroupConnections(Session session)
        {
            var list = new HashSet<DbGroupConnection>();

            if (TotalGroupConnectionIds.Count > 0)
            {
                list.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbGroupConnection, TotalGroupConnectionIds.ToArray(), true).Cast<DbGroupConnection>().Where(it => it != null));
            }

            return list;
        }

        /// <summary>
        /// Joins the device ids of every selected object, leaving out duplicates. With an empty
        /// selection the set is empty, never null.
        /// </summary>
        private HashSet<int> GetEquipIds(bool includeChilds, bool includeWithoutGroupConnection)
        {
            // Each item is mapped on its own, and the HashSet merges overlaps. Example with
            // children included: a selected DbEquip 3 plus a group connection whose helper returns
            // {3, 4} gives {3, 4}. Each id must then pass the group connection filter unless that
            // filter is waived.
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count() > 0)
            {
                // ids is reused across items. A null from the per-object overload means the item
                // covers no devices.
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetEquipIds(item, includeChilds);
                    if (ids != null)
                    {
                        // Devices without a group connection are kept only when
                        // includeWithoutGroupConnection is true. So TotalEquipIds is a subset of
                        // TotalEquipIdsIncludeWithoutGroupConnection for the same selection.
                        result.AddRange(ids.Where(it => includeWithoutGroupConnection || StatusInfo.IsEquipWithGroupConnection(it)));
                    }
                }
            }
            return result;
        }

        private HashSet<int> GetEquipListIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count() > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    // A selected device list yields its own id even with includeChilds false. Only
                    // the root marker needs includeChilds.
                    ids = GetEquipListIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects scheme ids the same way, but unlike device ids no second filter runs after the
        /// per-object lookup. The overload's own checks are the only ones applied.
        /// </summary>
        private HashSet<int> GetMeasureSchemeIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetMeasureSchemeIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        private HashSet<int> GetMeasureSchemeGroupIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetMeasureSchemeGroupIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Example: two selected DbMeasureSchemeList items, 8 and 9, that both pass the access
        /// check give {8, 9}. The summary report then falls through to schemes, because it needs a
        /// single object and a single list.
        /// </summary>
        private HashSet<int> GetMeasureSchemeListIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetMeasureSchemeListIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Node ids from several items merge here, so a WrapBalanceGroupItem and a DbNode that name
        /// the same node count once.
        /// </summary>
        private HashSet<int> GetNodeIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetNodeIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A system node and one of its own connections selected together still give each
        /// connection id only once.
        /// </summary>
        private HashSet<int> GetGroupConnectionIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetGroupConnectionIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        private HashSet<int> GetBalanceGroupIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetBalanceGroupIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gathers pool ids from directly selected pools. The flag is passed on but not used by the
        /// overload.
        /// </summary>
        private HashSet<int> GetModemPoolIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetModemPoolIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With includeChilds true, the modems of a selected pool and a modem selected directly
        /// beside it merge into one set.
        /// </summary>
        private HashSet<int> GetModemIds(bool includeChilds)
        {
            var result = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (var item in Objects)
                {
                    ids = GetModemIds(item, includeChilds);
                    if (ids != null)
                    {
                        result.AddRange(ids);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a map from balance group id to the OR of the selected subgroup flags. Example:
        /// selecting SubGr1Sub1 and SubGr1Sub2 of group 5 gives {5: SubGr1Sub1|SubGr1Sub2}.
        /// includeChilds does not affect the result. Groups the user may not access are left out.
        /// </summary>
        public Dictionary<int, BalanceSubGroupEnum> GetBalanceSubGroups(bool includeChilds)
        {
            // Holds one entry per balance group id. The value collects flags from every selected
            // item for that group.
            var groups = new Dictionary<int, BalanceSubGroupEnum>();
            if (Objects != null && Objects.Count > 0)
            {
                BalanceSubGroupEnum mask;
                foreach (var item in Objects)
                {
                    // Three wrapper kinds are tried in turn, and the first match is used. Items of
                    // any other type, including a plain DbBalanceGroup, add nothing to the map.
                    var wrap = item as WrapObjectBalanceGroup;
                    if (wrap != null)
                    {
                        if (StatusInfo.IsAllowedBalanceGroup(wrap.BalanceGroupId))
                        {
                            // TryGetValue lets repeated selections of the same group merge their
                            // flags, so a later item does not overwrite an earlier one.
                            groups[wrap.BalanceGroupId] = groups.TryGetValue(wrap.BalanceGroupId, out mask) ? mask | wrap.SubGroup : wrap.SubGroup;
                        }
                    }
                    else
                    {
                        var wrap2 = item as WrapObjectBalanceSubGroup;
                        if (wrap2 != null)
                        {
                            // The subgroup wrapper is keyed by the wrapped object's Id rather than
                            // by a separate group id property.
                            if (StatusInfo.IsAllowedBalanceGroup(wrap2.Object.Id))
                            {
                                groups[wrap2.Object.Id] = groups.TryGetValue(wrap2.Object.Id, out mask) ? mask | wrap2.SubGroup : wrap2.SubGroup;
                            }
                        }
                        else
                        {
                            var wrap3 = item as WrapBalanceGroupItem;
                            if (wrap3 != null)
                            {
                                // A balance group item without a group id is skipped, so one that
                                // carries only a node or scheme id adds nothing here.
                                if (wrap3.BalanceGroupId.HasValue)
                                {
                                    if (StatusInfo.IsAllowedBalanceGroup(wrap3.BalanceGroupId.Value))
                                    {
                                        groups[wrap3.BalanceGroupId.Value] = groups.TryGetValue(wrap3.BalanceGroupId.Value, out mask) ? mask | wrap3.SubGroup : wrap3.SubGroup;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// Same merge as GetBalanceSubGroups, keyed by node id. Access is checked with
        /// IsAllowedBalanceGroup applied to node ids.
        /// </summary>
        public Dictionary<int, BalanceSubGroupEnum> GetNodeSubGroups(bool includeChilds)
        {
            // Example: a WrapObjectNode for node 4 with SubGr1Sub1 and a WrapObjectNodeSubGroup
            // for node 4 with SubGr1Sub2 give {4: SubGr1Sub1|SubGr1Sub2}, provided node 4 passes
            // the check.
            var groups = new Dictionary<int, BalanceSubGroupEnum>();
            if (Objects != null && Objects.Count > 0)
            {
                BalanceSubGroupEnum mask;
                foreach (var item in Objects)
                {
                    var wrap = item as WrapObjectNode;
                    if (wrap != null)
                    {
                        if (StatusInfo.IsAllowedBalanceGroup(wrap.NodeId))
                        {
                            groups[wrap.NodeId] = groups.TryGetValue(wrap.NodeId, out mask) ? mask | wrap.SubGroup : wrap.SubGroup;
                        }
                    }
                    else
                    {
                        var wrap2 = item as WrapObjectNodeSubGroup;
                        if (wrap2 != null)
                        {
                            if (StatusInfo.IsAllowedBalanceGroup(wrap2.Object.Id))
                            {
                                groups[wrap2.Object.Id] = groups.TryGetValue(wrap2.Object.Id, out mask) ? mask | wrap2.SubGroup : wrap2.SubGroup;
                            }
                        }
                        else
                        {
                            var wrap3 = item as WrapBalanceGroupItem;
                            if (wrap3 != null)
                            {
                                // Only balance group items that carry a node id count here. Their
                                // SubGroup flags merge with any other entry for that node.
                                if (wrap3.NodeId.HasValue)
                                {
                                    if (StatusInfo.IsAllowedBalanceGroup(wrap3.NodeId.Value))
                                    {
                                        groups[wrap3.NodeId.Value] = groups.TryGetValue(wrap3.NodeId.Value, out mask) ? mask | wrap3.SubGroup : wrap3.SubGroup;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// Maps one selected object to device ids, or null when it covers none. Direct devices and
        /// list items are checked against access rights. With includeChilds, roots, connections,
        /// system nodes, device lists and measuring-scheme containers expand to their devices.
        /// Device ids reached through measuring schemes inherit the scheme-level access check and
        /// get none of their own.
        /// </summary>
        private int[] GetEquipIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            // The direct forms are tested before includeChilds, so a selected device yields its id
            // whether or not children are expanded. Containers are reached only in the
            // includeChilds branch.
            if (obj is DbEquip)
            {
                if (StatusInfo.IsAllowedEquip(((DbEquip)obj).Id))
                {
                    ids = new[] { ((DbEquip)obj).Id };
                }
            }
            else if (obj is WrapEquipListItem)
            {
                if (StatusInfo.IsAllowedEquip(((WrapEquipListItem)obj).EquipId))
                {
                    ids = new[] { ((WrapEquipListItem)obj).EquipId };
                }
            }
            else if (obj is ISystemMessageObject && ((ISystemMessageObject)obj).ObjectType == SystemMessageObjectTypeEnum.Equip)
            {
                // Only system message objects of device type reach this branch. Those of scheme
                // type fall to the includeChilds branch, where they map to a device through their
                // scheme.
                if (StatusInfo.IsAllowedEquip(((ISystemMessageObject)obj).ObjectId))
                {
                    ids = new[] { ((ISystemMessageObject)obj).ObjectId };
                }
            }
            else if (includeChilds)
            {
                // ObjectRoot values are compared by reference, so only those exact root instances
                // match, never copies.
                if (obj == ObjectRoot.Equips)
                {
                    // The devices root expands to the helper's whole device list. This method
                    // makes no IsAllowedEquip call for those ids.
                    ids = StatusInfo.GetAllEquips(false);
                }
                else if (obj == ObjectRoot.EquipLists)
                {
                }
                else if (obj is DbGroupConnection)
                {
                    // Returns straight away, giving the helper's array (possibly null) without any
                    // check of IsAllowedEquip in this method.
                    return StatusInfo.GetEquipsByGroupConnection(((DbGroupConnection)obj).Id);
                }
                else if (obj is DbSystemNode)
                {
                    // A system node covers devices through its group connections. Ids from several
                    // connections are merged, and an empty result stays null so the caller skips
                    // it.
                    var gcIds = StatusInfo.GetGroupConnectionsBySystemNode(((DbSystemNode)obj).Id);
                    // A system node for which the helper returns no connections gives null, so it
                    // adds nothing.
                    if (gcIds != null)
                    {
                        var equipIds = new HashSet<int>();
                        foreach (var gcId in gcIds)
                        {
                            var equipIdsByGc = StatusInfo.GetEquipsByGroupConnection(gcId);
                            if (equipIdsByGc != null)
                            {
                                // Example: connections 1 and 2 returning {10, 11} and {11, 12}
                                // merge to {10, 11, 12}.
                                equipIds.AddRange(equipIdsByGc);
                            }
                        }
                        if (equipIds.Count > 0)
                        {
                            ids = equipIds.ToArray();
                        }
                    }
                }
                else if (obj is DbEquipList)
                {
                    // A device list returns its member ids directly. The device-lists root, by
                    // contrast, matches the empty branch above and leaves ids null.
                    return StatusInfo.GetEquipsByEquipList(((DbEquipList)obj).Id);
                }
                else if (obj == ObjectRoot.MeasureSchemes || obj == ObjectRoot.MeasureSchemeLists || obj is DbAddress || obj is DbNode || obj is DbMeasureScheme || obj is DbMeasureSchemeList || obj is WrapMeasureSchemeListItem || obj is DbMeasureSchemeGroup || obj is DbBalanceGroup || (obj is ISystemMessageObject && ((ISystemMessageObject)obj).ObjectType == SystemMessageObjectTypeEnum.MeasureScheme))
                {
                    // The long condition above names the kinds whose devices are found through
                    // their measuring schemes. GetMeasureSchemeIds is called with includeChilds
                    // true, so a single scheme yields its own id and containers first expand to
                    // their schemes.
                    var msIds = GetMeasureSchemeIds(obj, true);
                    if (msIds != null)
                    {
                        var equipIds = new HashSet<int>();
                        foreach (var msId in msIds)
                        {
                            // Each scheme gives at most one device. Example: schemes 11, 12 and 13
                            // mapping to devices 5, 5 and none yield {5}. If none of them map, ids
                            // stays null.
                            var equipId = StatusInfo.GetEquipByMeasureScheme(msId);
                            if (equipId.HasValue)
                            {
                                equipIds.Add(equipId.Value);
                            }
                        }
                        if (equipIds.Count > 0)
                        {
                            ids = equipIds.ToArray();
                        }
                    }
                }
            }
            return ids;
        }

        private int[] GetEquipListIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            // A directly selected list must pass IsAllowedEquipList. The root case needs
            // includeChilds.
            if (obj is DbEquipList)
            {
                if (StatusInfo.IsAllowedEquipList(((DbEquipList)obj).Id))
                {
                    ids = new[] { ((DbEquipList)obj).Id };
                }
            }
            else if (includeChilds)
            {
                if (obj == ObjectRoot.EquipLists)
                {
                    // The root gives every list from GetAllEquipLists, with no IsAllowedEquipList
                    // call here.
                    ids = StatusInfo.GetAllEquipLists();
                }
            }
            return ids;
        }

        /// <summary>
        /// Maps one object to measuring scheme ids. Direct items and wrappers are filtered by
        /// IsAllowedMeasureScheme; the container lookups below (address, node, list, group, balance
        /// group) return the helper's ids as they stand.
        /// </summary>
        private int[] GetMeasureSchemeIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            // The six direct forms are tried before includeChilds, and each must pass
            // IsAllowedMeasureScheme. The first type that matches decides the result.
            if (obj is DbMeasureScheme)
            {
                if (StatusInfo.IsAllowedMeasureScheme(((DbMeasureScheme)obj).Id))
                {
                    ids = new[] { ((DbMeasureScheme)obj).Id };
                }
            }
            else if (obj is WrapMeasureSchemeListItem)
            {
                if (StatusInfo.IsAllowedMeasureScheme(((WrapMeasureSchemeListItem)obj).MeasureSchemeId))
                {
                    ids = new[] { ((WrapMeasureSchemeListItem)obj).MeasureSchemeId };
                }
            }
            else if (obj is WrapObjectMeasureScheme)
            {
                if (StatusInfo.IsAllowedMeasureScheme(((WrapObjectMeasureScheme)obj).MeasureSchemeId))
                {
                    ids = new[] { ((WrapObjectMeasureScheme)obj).MeasureSchemeId };
                }
            }
            else if (obj is WrapBalanceGroupItem)
            {
                // A balance group item may name no scheme. It then yields null here, even though
                // it may add a node, list or balance group id in the other lookups.
                if (((WrapBalanceGroupItem)obj).MeasureSchemeId.HasValue)
                {
                    if (StatusInfo.IsAllowedMeasureScheme(((WrapBalanceGroupItem)obj).MeasureSchemeId.Value))
                    {
                        ids = new[] { ((WrapBalanceGroupItem)obj).MeasureSchemeId.Value };
                    }
                }
            }
            else if (obj is WrapMeasureSchemeGroupItem)
            {
                if (StatusInfo.IsAllowedMeasureScheme(((WrapMeasureSchemeGroupItem)obj).MeasureSchemeId))
                {
                    ids = new[] { ((WrapMeasureSchemeGroupItem)obj).MeasureSchemeId };
                }
            }
            else if (obj is ISystemMessageObject && ((ISystemMessageObject)obj).ObjectType == SystemMessageObjectTypeEnum.MeasureScheme)
            {
                if (StatusInfo.IsAllowedMeasureScheme(((ISystemMessageObject)obj).ObjectId))
                {
                    ids = new[] { ((ISystemMessageObject)obj).ObjectId };
                }
            }
            else if (includeChilds)
            {
                // The schemes root gives all schemes. The scheme-lists root matches the empty
                // branch below and adds nothing here, although GetMeasureSchemeListIds expands it.
                if (obj == ObjectRoot.MeasureSchemes)
                {
                    ids = StatusInfo.GetAllMeasureSchemes();
                }
                else if (obj == ObjectRoot.MeasureSchemeLists)
                {
                }
                else if (obj is DbAddress)
                {
                    ids = StatusInfo.GetMeasureSchemesByAddressRecursive(((DbAddress)obj).Id);
                }
                else if (obj is DbNode)
                {
                    // A plain node covers both subgroups (SubGr1Sub1 | SubGr1Sub2). A node
                    // subgroup wrapper limits it to its own SubGroup.
                    ids = StatusInfo.GetMeasureSchemesByNode(((DbNode)obj).Id, BalanceSubGroupEnum.SubGr1Sub1 | BalanceSubGroupEnum.SubGr1Sub2);
                }
                else if (obj is WrapObjectNodeSubGroup)
                {
                    var wrap = (WrapObjectNodeSubGroup)obj;
                    ids = StatusInfo.GetMeasureSchemesByNode(wrap.Object.Id, wrap.SubGroup);
                }
                else if (obj is DbMeasureSchemeList)
                {
                    ids = StatusInfo.GetMeasureSchemesByMeasureSchemeList(((DbMeasureSchemeList)obj).Id);
                }
                else if (obj is DbMeasureSchemeGroup)
                {
                    ids = StatusInfo.GetMeasureSchemesByMeasureSchemeGroup(((DbMeasureSchemeGroup)obj).Id);
                }
                else if (obj is DbBalanceGroup)
                {
                    // A whole balance group covers both subgroups. The true argument is passed the
                    // same way for the subgroup wrapper below, so the two stay consistent.
                    ids = StatusInfo.GetMeasureSchemesByBalanceGroup(((DbBalanceGroup)obj).Id, true, BalanceSubGroupEnum.SubGr1Sub1 | BalanceSubGroupEnum.SubGr1Sub2);
                }
                else if (obj is WrapObjectBalanceSubGroup)
                {
                    var wrap = (WrapObjectBalanceSubGroup)obj;
                    ids = StatusInfo.GetMeasureSchemesByBalanceGroup(wrap.Object.Id, true, wrap.SubGroup);
                }
            }
            return ids;
        }

        private int[] GetMeasureSchemeGroupIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            // Directly selected groups and group wrappers must pass IsAllowedMeasureSchemeGroup.
            // Only the groups root reaches the includeChilds branch.
            if (obj is DbMeasureSchemeGroup)
            {
                if (StatusInfo.IsAllowedMeasureSchemeGroup(((DbMeasureSchemeGroup)obj).Id))
                {
                    ids = new[] { ((DbMeasureSchemeGroup)obj).Id };
                }
            }
            else if (obj is WrapObjectMeasureSchemeGroup)
            {
                if (StatusInfo.IsAllowedMeasureSchemeGroup(((WrapObjectMeasureSchemeGroup)obj).MeasureSchemeGroupId))
                {
                    ids = new[] { ((WrapObjectMeasureSchemeGroup)obj).MeasureSchemeGroupId };
                }
            }
            else if (includeChilds)
            {
                if (obj == ObjectRoot.MeasureSchemeGroups)
                {
                    ids = StatusInfo.GetAllMeasureSchemeGroups();
                }
            }
            return ids;
        }

        private int[] GetMeasureSchemeListIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            // Lists come from three direct sources: a list, a list wrapper, or a balance group
            // item that carries a list id.
            if (obj is DbMeasureSchemeList)
            {
                if (StatusInfo.IsAllowedMeasureSchemeList(((DbMeasureSchemeList)obj).Id))
                {
                    ids = new[] { ((DbMeasureSchemeList)obj).Id };
                }
            }
            else if (obj is WrapObjectMeasureSchemeList)
            {
                if (StatusInfo.IsAllowedMeasureSchemeList(((WrapObjectMeasureSchemeList)obj).MeasureSchemeListId))
                {
                    ids = new[] { ((WrapObjectMeasureSchemeList)obj).MeasureSchemeListId };
                }
            }
            else if (obj is WrapBalanceGroupItem)
            {
                // The same WrapBalanceGroupItem can add ids to the scheme, list, node and balance
                // group sets at once, since each per-object method reads its own property.
                if (((WrapBalanceGroupItem)obj).MeasureSchemeListId.HasValue)
                {
                    if (StatusInfo.IsAllowedMeasureSchemeList(((WrapBalanceGroupItem)obj).MeasureSchemeListId.Value))
                    {
                        ids = new[] { ((WrapBalanceGroupItem)obj).MeasureSchemeListId.Value };
                    }
                }
            }
            else if (includeChilds)
            {
                if (obj == ObjectRoot.MeasureSchemeLists)
                {
                    ids = StatusInfo.GetAllMeasureSchemeLists();
                }
            }
            return ids;
        }

        /// <summary>
        /// DbNode and WrapObjectNode ids are not checked for access here. Only the
        /// WrapBalanceGroupItem path checks, and it uses IsAllowedBalanceGroup on the node id.
        /// </summary>
        private int[] GetNodeIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            if (obj is DbNode)
            {
                // No includeChilds is needed: a selected node always yields its own id.
                ids = new[] { ((DbNode)obj).Id };
            }
            else if (obj is WrapObjectNode)
            {
                ids = new[] { ((WrapObjectNode)obj).NodeId };
            }
            else if (obj is WrapBalanceGroupItem)
            {
                if (((WrapBalanceGroupItem)obj).NodeId.HasValue)
                {
                    if (StatusInfo.IsAllowedBalanceGroup(((WrapBalanceGroupItem)obj).NodeId.Value))
                    {
                        ids = new[] { ((WrapBalanceGroupItem)obj).NodeId.Value };
                    }
                }
            }
            else if (includeChilds)
            {
                // With children included, the measuring-schemes root, not a nodes root, expands to
                // every node.
                if (obj == ObjectRoot.MeasureSchemes)
                {
                    ids = StatusInfo.GetAllNodes();
                }
            }
            return ids;
        }

        private int[] GetBalanceGroupIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            // All three direct forms must pass IsAllowedBalanceGroup before their id is used.
            if (obj is DbBalanceGroup)
            {
                if (StatusInfo.IsAllowedBalanceGroup(((DbBalanceGroup)obj).Id))
                {
                    ids = new[] { ((DbBalanceGroup)obj).Id };
                }
            }
            else if (obj is WrapObjectBalanceGroup)
            {
                if (StatusInfo.IsAllowedBalanceGroup(((WrapObjectBalanceGroup)obj).BalanceGroupId))
                {
                    ids = new[] { ((WrapObjectBalanceGroup)obj).BalanceGroupId };
                }
            }
            else if (obj is WrapBalanceGroupItem)
            {
                if (((WrapBalanceGroupItem)obj).BalanceGroupId.HasValue)
                {
                    if (StatusInfo.IsAllowedBalanceGroup(((WrapBalanceGroupItem)obj).BalanceGroupId.Value))
                    {
                        ids = new[] { ((WrapBalanceGroupItem)obj).BalanceGroupId.Value };
                    }
                }
            }
            else if (includeChilds)
            {
                if (obj == ObjectRoot.BalanceGroups)
                {
                    // The balance-groups root adds every group from GetAllBalanceGroups.
                    ids = StatusInfo.GetAllBalanceGroups();
                }
            }
            return ids;
        }

        /// <summary>
        /// Modem pools come only from directly selected pools. includeChilds has no effect and no
        /// access check is made.
        /// </summary>
        private int[] GetModemPoolIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            if (obj is DbModemPool)
            {
                ids = new[] { ((DbModemPool)obj).Id };
            }
            return ids;
        }

        private int[] GetModemIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            // A directly selected modem gives its own id, with no access check in this method.
            if (obj is DbModem)
            {
                ids = new[] { ((DbModem)obj).Id };
            }
            else if (includeChilds)
            {
                // Returns the helper's result directly, which may be null; the caller skips nulls.
                if (obj is DbModemPool)
                {
                    return StatusInfo.GetModemsByModemPool(((DbModemPool)obj).Id, true);
                }
            }
            return ids;
        }

        /// <summary>
        /// The devices root expands to all group connections, and a system node to its own
        /// connections. No access check is made on directly selected connections.
        /// </summary>
        private int[] GetGroupConnectionIds(object obj, bool includeChilds)
        {
            int[] ids = null;
            if (obj is DbGroupConnection)
            {
                ids = new[] { ((DbGroupConnection)obj).Id };
            }
            else if (includeChilds)
            {
                if (obj == ObjectRoot.Equips)
                {
                    ids = StatusInfo.GetAllGroupConnections();
                }
                else if (obj is DbSystemNode)
                {
                    // The helper's array is used as returned, so a system node without connections
                    // gives null and the caller skips it.
                    ids = StatusInfo.GetGroupConnectionsBySystemNode(((DbSystemNode)obj).Id);
                }
            }
            return ids;
        }

        public bool HasAnyGroupConnection
        {
            get
            {
                // Reads the total set, which is computed and cached on first use.
                return TotalGroupConnectionIds.Count > 0;
            }
        }

        public bool HasAnyEquip
        {
            get
            {
                // Counts only devices that passed the group connection filter. A selection whose
                // devices all lack a connection gives false here.
                return TotalEquipIds.Count > 0;
            }
        }

        /// <summary>
        /// The result is cached after the first evaluation, true or false, so later changes to the
        /// data are not picked up by this instance. Each candidate device is loaded from a new unit
        /// of work, and the loop stops at the first device whose type has archives.
        /// </summary>
        public bool HasAnyEquipWithArchives
        {
            get
            {
                if (hasAnyEquipWithArchives.HasValue)
                {
                   return  hasAnyEquipWithArchives.Value; 
                }
                if (TotalEquipIds.Count > 0)
                {
                    // Each device is loaded from this short-lived unit of work. It is disposed on
                    // leaving the using block, including on the early return.
                    using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                    {
                        foreach (var equipId in TotalEquipIds)
                        {
                            // A device id that no longer loads gives null and is skipped, so the
                            // answer can be false even when TotalEquipIds is not empty.
                            var equip = db.GetObjectByKey<DbEquip>(equipId, true);
                            if (equip != null)
                            {
                                // The type code is cast to EquipTypeCodeEnum for the lookup. An
                                // unknown type gives null and does not count.
                                var eqInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                                if (eqInfo != null && eqInfo.IsHaveArchives)
                                {
                                    // The assignment both stores the cache and yields the value,
                                    // so the first device with archives ends the loop.
                                    return (hasAnyEquipWithArchives = true).Value;
                                }
                            }
                        }
                    }
                }
                // Reached for an empty set or when no device qualifies. False is cached as well.
                return (hasAnyEquipWithArchives = false).Value;
            }
        }

        /// <summary>
        /// Not cached: each read opens a unit of work and loads devices again until one is found
        /// whose connection type allows ReadData.
        /// </summary>
        public bool HasAnyEquipWithUseInRead
        {
            get
            {
                // Unlike the archive check, this runs the whole scan again on every read, so each
                // repeated read loads the devices again until one matches.
                if (TotalEquipIds.Count > 0)
                {
                    using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                    {
                        foreach (var equipId in TotalEquipIds)
                        {
                            var equip = db.GetObjectByKey<DbEquip>(equipId, true);
                            // Devices with no loaded connection object are skipped before the
                            // capability lookup.
                            if (equip != null && equip.GroupConnectionId != null)
                            {
                                var gcInfo = ConnectionTypeHelper.FindConnectionType(equip.GroupConnectionId);
                                // HasFlag tests the ReadData bit, so a connection type that has
                                // other capabilities as well still passes.
                                if (gcInfo != null && gcInfo.Capability.HasFlag(ConnectionTypeCapabilityEnum.ReadData))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True only when one device passes both checks: its connection allows ReadData and its
        /// type allows Ki poll data.
        /// </summary>
        public bool HasAnyEquipForAnalysisEquipCustomizing
        {
            get
            {
                if (TotalEquipIds.Count > 0)
                {
                    using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                    {
                        foreach (var equipId in TotalEquipIds)
                        {
                            var equip = db.GetObjectByKey<DbEquip>(equipId, true);
                            if (equip != null && equip.GroupConnectionId != null)
                            {
                                var gcInfo = ConnectionTypeHelper.FindConnectionType(equip.GroupConnectionId);
                                // The connection test comes first. The type lookup runs only for
                                // devices whose connection allows ReadData.
                                if (gcInfo != null && gcInfo.Capability.HasFlag(ConnectionTypeCapabilityEnum.ReadData))
                                {
                                    var eqInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                                    // GetAllowPollData returns flags, and the device counts only
                                    // when the Ki bit is among them.
                                    if (eqInfo != null && eqInfo.GetAllowPollData().HasFlag(PollDataTypeEnum.Ki))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        public bool HasAnyMeasureScheme
        {
            get
            {
                // Reads the total scheme set, so a selected node, address or group that has
                // schemes counts even when no scheme is selected directly.
                return TotalMeasureSchemeIds.Count > 0;
            }
        }

        /// <summary>
        /// Cached like HasAnyEquipWithArchives. Schemes with no node device are skipped because the
        /// device type comes through NodeEquipId.
        /// </summary>
        public bool HasAnyMeasureSchemeWithArchives
        {
            get
            {
                if (hasAnyMeasureSchemeWithArchives.HasValue)
                {
                    return hasAnyMeasureSchemeWithArchives.Value;
                }
                if (TotalMeasureSchemeIds.Count > 0)
                {
                    using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                    {
                        foreach (var msId in TotalMeasureSchemeIds)
                        {
                            var ms = db.GetObjectByKey<DbMeasureScheme>(msId, true);
                            // A scheme that no longer loads is skipped, and so is one with no node
                            // device.
                            if (ms != null && ms.NodeEquipId != null)
                            {
                                // The type is reached through the node device, then its device,
                                // then that device's type code.
                                var eqInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)ms.NodeEquipId.EquipId.EquipTypeId.Code);
                                if (eqInfo != null && eqInfo.IsHaveArchives)
                                {
                                    return (hasAnyMeasureSchemeWithArchives = true).Value;
                                }
                            }
                        }

                    }
                }
                // False is cached when no scheme qualifies, so a later read skips the scan.
                return (hasAnyMeasureSchemeWithArchives = false).Value;
            }
        }

        public bool HasAnyMeasureSchemeForAnalysisQualityHws
        {
            get
            {
                if (TotalMeasureSchemeIds.Count > 0)
                {
                    using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                    {
                        foreach (var msId in TotalMeasureSchemeIds)
                        {
                            var ms = db.GetObjectByKey<DbMeasureScheme>(msId, true);
                            // SchemeHelper.AllowQualityHws decides for each scheme, and the first
                            // scheme that passes ends the scan. Like the three checks below, the
                            // result is not cached.
                            if (ms != null && SchemeHelper.AllowQualityHws(ms))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public bool HasAnyMeasureSchemeForAnalysisRegimeComsumption
        {
            get
            {
                if (TotalMeasureSchemeIds.Count > 0)
                {
                    using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                    {
                        foreach (var msId in TotalMeasureSchemeIds)
                        {
                            var ms = db.GetObjectByKey<DbMeasureScheme>(msId, true);
                            // Runs the same scan with SchemeHelper.AllowRegimeConsumption as the
                            // test.
                            if (ms != null && SchemeHelper.AllowRegimeConsumption(ms))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public bool HasAnyMeasureSchemeWithAllowTemperatureGraph
        {
            get
            {
                if (TotalMeasureSchemeIds.Count > 0)
                {
                    using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                    {
                        foreach (var msId in TotalMeasureSchemeIds)
                        {
                            var ms = db.GetObjectByKey<DbMeasureScheme>(msId, true);
                            // Runs the same scan with the temperature graph test.
                            if (ms != null && SchemeHelper.AllowTemperatureGraph(ms))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public bool HasAnyMeasureSchemeWithBrarerelReport
        {
            get
            {
                if (TotalMeasureSchemeIds.Count > 0)
                {
                    using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                    {
                        foreach (var msId in TotalMeasureSchemeIds)
                        {
                            var ms = db.GetObjectByKey<DbMeasureScheme>(msId, true);
                            // GetReportTypesForMakeReports reads this only after
                            // HasAnyMeasureSchemeWithArchives is true.
                            if (ms != null && SchemeHelper.AllowBrarerelReport(ms))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public bool HasAnyNode
        {
            get
            {
                // Also true when the measuring-schemes root is selected, since that root expands
                // to all nodes.
                return TotalNodeIds.Count > 0;
            }
        }

        /// <summary>
        /// Chooses the summary target from a single selected object: a scheme list first, then a
        /// node, then a node subgroup wrapper (its node). Otherwise all covered measuring schemes
        /// are used. The order matters when one object yields both a list and a node.
        /// </summary>
        public ReportObject GetSummaryReportObject(Session session)
        {
            // Each branch also needs exactly one selected object, so a selection of two objects
            // gets the scheme-based fallback at the end.
            if (Objects.Count == 1 && TotalMeasureSchemeListIds.Count == 1)
            {
                // First() is safe here because the id count is 1. It still throws if that id no
                // longer loads, since nulls are filtered out.
                return ReportObject.FromDb(TotalMeasureSchemeLists(session).First());
            }
            else if (Objects.Count == 1 && TotalNodeIds.Count == 1)
            {
                // This branch runs only when no single list matched. As in the list branch, First
                // throws if the node id does not load.
                return ReportObject.FromDb(TotalNodes(session).First(), ReportObjectTypeEnum.SummaryNode);
            }
            else if (Objects.Count == 1)
            {
                var obj = Objects[0] as WrapObjectNodeSubGroup;
                if (obj != null)
                {
                    // Loaded by key from the given session without the true flag used elsewhere,
                    // so a copy already cached in that session may be returned.
                    return ReportObject.FromDb(session.GetObjectByKey<DbNode>(obj.Object.Id), ReportObjectTypeEnum.SummaryNode);
                }
            }
            // The fallback for several objects, or for a single object of another kind. The set
            // may be empty when no schemes are covered.
            return ReportObject.FromDb(TotalMeasureSchemes(session));
        }

        /// <summary>
        /// Returns no report types unless reports exist and the user has the combined report right.
        /// Single-item reports need exactly one selected object that yields one direct id.
        /// </summary>
        public HashSet<ReportTypeEnum> GetReportTypesForViewReport()
        {
            var result = new HashSet<ReportTypeEnum>();
            // Both the report-existence check and the Report right must hold. Otherwise the empty
            // set is returned and no archive scans run.
            if (StatusInfo.IsExistAllowedReports() && (StatusInfo.MainClient.UserRights.Allow(UserRightEnum.Report)))
            {
                // HasAnyEquipWithArchives scans all covered devices, and the count checks then
                // require a single selected object that yields one direct device. Example: one
                // DbEquip whose type has archives gives ConsistencyData.
                if (HasAnyEquipWithArchives && Objects.Count == 1 && EquipIds.Count == 1)
                {
                    result.Add(ReportTypeEnum.ConsistencyData);
                }
                // RegimeConsumption needs one directly selected scheme but does not test for
                // archives.
                if (HasAnyMeasureScheme && Objects.Count == 1 && MeasureSchemeIds.Count == 1)
                {
                    result.Add(ReportTypeEnum.RegimeConsumption);
                }
                // SummaryNode is offered whenever any covered scheme has archives, whatever the
                // number of objects. The single-object checks come in order: scheme, then balance
                // group, then scheme group.
                if (HasAnyMeasureSchemeWithArchives)
                {
                    if (Objects.Count == 1)
                    {
                        // The branches exclude each other: a single object that matches a scheme
                        // is not also tested for a balance group or a scheme group.
                        if (MeasureSchemeIds.Count == 1)
                        {
                            result.Add(ReportTypeEnum.ConsistencyData);
                            // A separate unit of work loads the one selected scheme only to test
                            // whether it allows the Brarerel report.
                            using (var db = StatusInfo.MainClient.CreateUnitOfWork(false))
                            {
                                // MeasureSchemes loads from this unit of work. FirstOrDefault
                                // returns null when the one id no longer loads.
                                var item = MeasureSchemes(db).FirstOrDefault();
                                if (item != null && SchemeHelper.AllowBrarerelReport(item))
                                {
                                    result.Add(ReportTypeEnum.Brarerel);
                                }
                            }
                        }
                        else if (BalanceGroupIds.Count == 1)
                        {
                            result.Add(ReportTypeEnum.BalanceScheme);
                        }
                        else if (MeasureSchemeGroupIds.Count == 1)
                        {
                            result.Add(ReportTypeEnum.MeasureSchemeGroup);
                        }
                    }
                    result.Add(ReportTypeEnum.SummaryNode);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the view variant, this ignores selection size and only asks whether any covered
        /// device or scheme qualifies. The HashSet merges the two ConsistencyData additions into
        /// one.
        /// </summary>
        public HashSet<ReportTypeEnum> GetReportTypesForMakeReports()
        {
            var result = new HashSet<ReportTypeEnum>();
            if (StatusInfo.IsExistAllowedReports() && (StatusInfo.MainClient.UserRights.Allow(UserRightEnum.Report)))
            {
                if (HasAnyEquipWithArchives)
                {
                    result.Add(ReportTypeEnum.ConsistencyData);
                }
                if (HasAnyMeasureSchemeWithArchives)
                {
                    result.Add(ReportTypeEnum.ConsistencyData);
                    // Brarerel is checked only inside the archives branch, so it needs both
                    // archives and a scheme that allows the report.
                    if (HasAnyMeasureSchemeWithBrarerelReport)
                    {
                        result.Add(ReportTypeEnum.Brarerel);
                    }
                }
            }
            return result;
        }

        public bool GetAllowReportFiles()
        {
            // Requires the ReportFile right rather than Report. The archive scans are evaluated
            // last, so they are skipped when no report exists or the right is missing. If device
            // archives are found, the scheme scan is skipped too.
            return StatusInfo.IsExistAllowedReports() && StatusInfo.MainClient.UserRights.Allow(UserRightEnum.ReportFile) && (HasAnyEquipWithArchives || HasAnyMeasureSchemeWithArchives);
        }

        /// <summary>
        /// Gives the objects a report type runs on. Types not listed throw
        /// InvalidOperationException, so each new type allowed in the lists above needs a case
        /// here.
        /// </summary>
        public List<ReportObject> GetReportObjects(Session session, ReportTypeEnum reportType)
        {
            switch (reportType)
            {
                case ReportTypeEnum.ConsistencyData:
                    // When schemes are covered, consistency runs on schemes that have a node
                    // device, and selected devices are ignored. Only a selection with no schemes
                    // falls back to devices.
                    if (TotalMeasureSchemeIds.Count > 0)
                    {
                        // Schemes without a node device are filtered out, so a selection of only
                        // such schemes gives an empty list rather than falling back to devices.
                        return TotalMeasureSchemes(session).Where(c => c.NodeEquipId != null).Select(ro => ReportObject.FromDb(ro)).ToList();
                    }
                    return TotalEquips(session).Select(ro => ReportObject.FromDb(ro)).ToList();
                case ReportTypeEnum.Brarerel:
                    // Each scheme is tested again here, so only schemes that allow the report are
                    // returned even when others were selected.
                    return TotalMeasureSchemes(session).Where(c => SchemeHelper.AllowBrarerelReport(c)).Select(ro => ReportObject.FromDb(ro)).ToList();
                case ReportTypeEnum.MeasureSchemeGroup:
                    // Uses the total groups, so the scheme-groups root gives every group.
                    return TotalMeasureSchemeGroups(session).Select(ro => ReportObject.FromDb(ro)).ToList();
                case ReportTypeEnum.BalanceScheme:
                    // The balance groups here include those from the balance-groups root.
                    return TotalBalanceGroups(session).Select(ro => ReportObject.FromDb(ro)).ToList();
                case ReportTypeEnum.SummaryNode:
                    // Always a one-element list holding whatever GetSummaryReportObject chose.
                    return new List<ReportObject> { GetSummaryReportObject(session) };
                case ReportTypeEnum.RegimeConsumption:
                    // Uses the total set, whereas the view list offers this type only for a single
                    // directly selected scheme.
                    return TotalMeasureSchemes(session).Select(ro => ReportObject.FromDb(ro)).ToList();
            }

            // Reached for any enum value that has no case above.
            throw new InvalidOperationException();
        }

        public EquipDragData EquipDragData
        {
            get
            {
                if (equipDragData == null)
                {
                    equipDragData = GetEquipDragData();
                }
                return equipDragData;
            }
        }

        /// <summary>
        /// Builds drag data from the raw selection only (not child objects). Any selected item that
        /// is neither a live DbEquip nor a live DbGroupConnection makes the whole result an empty
        /// EquipDragData, so one foreign or deleted item cancels the drag.
        /// </summary>
        private EquipDragData GetEquipDragData()
        {
            var selectedEquips = new HashSet<DbEquip>();
            var groups = new HashSet<DbGroupConnection>();

            // Walks the raw selection in order. A foreign item ends the loop at once and discards
            // everything gathered before it.
            foreach (var it in Objects)
            {
                var equip = it as DbEquip;
                // Deleted devices are not kept. They fall to the else branch, fail the group
                // connection cast and cancel the drag.
                if (equip != null && !equip.IsDeleted)
                {
                    // A device that is the only one on an "alone" group connection is dragged as
                    // that connection rather than as a device. The query counts devices on the
                    // connection; with one device, the group goes into Groups and the device is
                    // left out of Equips.
                    if (equip.GroupConnectionId != null && equip.GroupConnectionId.IsAlone)
                    {
                        // Loads every device on that connection from the device's own session.
                        // Only the count of the result is used.
                        var equipsByGroupConnection = equip.Session.Query<DbEquip>()
                                    .Where(eq => eq.GroupConnectionId == equip.GroupConnectionId)
                                    .ToArray();
                        // Example: a device alone on its connection gives Length 1, so the
                        // connection is dragged. With a second device on it, Length is 2 and the
                        // device is dragged itself.
                        if (equipsByGroupConnection.Length == 1)
                        {
                            groups.Add(equip.GroupConnectionId);
                            continue;
                        }
                    }
                    selectedEquips.Add(equip);
                }
                else
                {
                    var group = it as DbGroupConnection;
                    if (group != null && !group.IsDeleted)
                    {
                        // A selected connection and a lone device on that same connection add the
                        // connection only once, since groups is a HashSet.
                        groups.Add(group);
                    }
                    else
                    {
                        return new EquipDragData();
                    }
                }
            }
            // Adds every device whose EquipId refers to one of the selected devices, so those
            // devices move with it. Being a HashSet, the list cannot hold duplicates, including
            // the selected devices themselves.
            if (selectedEquips.Count > 0)
            {
                // Any selected device's session serves here, because the query runs against a
                // single session. Selected devices held in different sessions are not handled
                // apart.
                var equips = selectedEquips.First().Session.Query<DbEquip>()
                        .Where(eq => selectedEquips.Contains(eq.EquipId))
                        .ToArray();
                // The newly found devices are not queried for devices of their own, so only one
                // level is added.
                selectedEquips.AddRange(equips);
            }
            // An empty selection also reaches this point and yields empty arrays for both Equips
            // and Groups.
            return new EquipDragData
            {
                Equips = selectedEquips.ToArray(),
                Groups = groups.ToArray(),
            };
        }
    }
}
