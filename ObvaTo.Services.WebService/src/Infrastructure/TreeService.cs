/*
 * Builds the navigation trees and search results for a UI from the database, turning address,
 * node, measure-scheme, group, list and equipment records into TreeItem objects whose State comes
 * from StatusInfo common statuses. GetExtraTree, GetPointTree and GetEquipTree assemble the root
 * trees. GetChildren loads one level on demand, GetAllChildren loads a whole subtree, FindObjects
 * searches by name, and FindParent walks upward to build an item's ancestor chain. Methods that
 * read the database open a unit of work from VspClient (the parameterless Build* helpers open
 * their own) and yield an empty result when the client is null or not opened. Records are loaded
 * by a query, materialized with ToArray, then filtered in memory through StatusInfo.IsAllowed*
 * checks and sorted, so what a user sees depends on StatusInfo as well as on the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Xpo;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Infrastructure
{
    /// <summary>
    /// Declares no fields; every method reads the VspClient and StatusInfo members inherited from
    /// BaseService.
    /// </summary>
    class TreeService : BaseService
    {
        public TreeService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        { }

        /// <summary>
        /// Returns root-level folders only, each with id 0, in the order of the Add calls below.
        /// Every folder except the equipment folder depends on a user right, and the two user
        /// folders need moderator status rather than a single right. Example: a user holding only
        /// SysParams gets the equipment folder followed by the system parameters folder.
        /// </summary>
        public IEnumerable<TreeItem> GetExtraTree()
        {
            var tree = new List<TreeItem>();

            if (VspClient.UserRights.Allow(UserRightEnum.RptEnabled))
                tree.Add(new TreeItem(0, ItemType.ReportFolder, "Автоматическое формирование отчетов"));

            if (VspClient.UserRights.Allow(UserRightEnum.AddressFolders))
                tree.Add(new TreeItem(0, ItemType.AddressGroupFolder, "Территории"));

            if (VspClient.UserRights.Allow(UserRightEnum.UserGraphEnabled))
                tree.Add(new TreeItem(0, ItemType.UserGraphFolder, "Температурные графики"));

            // One right enables both the bundle folder and the mnemonic diagram folder.
            if (VspClient.UserRights.Allow(UserRightEnum.UserGraphsMnems))
            {
                tree.Add(new TreeItem(0, ItemType.XyzBundleFolder, "Наборы"));
                tree.Add(new TreeItem(0, ItemType.UserXyzFolder, "Мнемосхемы"));
            }
            

            if (VspClient.UserRights.Allow(UserRightEnum.DeviceTypeFolder))
                tree.Add(new TreeItem(0, ItemType.DeviceTypeFolder, "Модели оборудования"));

            tree.Add(new TreeItem(0, ItemType.EquipmentFolder, "Оборудование"));

            if (VspClient.UserRights.Allow(UserRightEnum.SysParams))
                tree.Add(new TreeItem(0, ItemType.SysParamFolder, "Системные параметры"));

            if (VspClient.UserRights.Allow(UserRightEnum.UserParams))
                tree.Add(new TreeItem(0, ItemType.UserParamFolder, "Пользовательские параметры"));

            if (VspClient.UserRights.Allow(UserRightEnum.ManualImport))
                tree.Add(new TreeItem(0, ItemType.ImportFolder, "Импорт"));
            if (VspClient.UserRights.IsModerator())
            {
                tree.Add(new TreeItem(0, ItemType.UserFolder, "Пользователи"));
                tree.Add(new TreeItem(0, ItemType.UserGroupFolder, "Группы пользователей"));
            }
            
            // Folders whose Children is null keep whatever isFolder the TreeItem constructor gave
            // them; a non-null list sets isFolder to whether it has entries.
            foreach (var item in tree.Where(r => r.Children != null))
                item.isFolder = item.Children.Any();

            return tree;
        }

        /// <summary>
        /// Builds the four point folders eagerly, each with its full first level of children. Each
        /// Build* call opens and disposes its own unit of work, so the four lists come from four
        /// separate sessions. A folder counts as a folder only when its list is non-empty; for
        /// example, a user allowed no balance groups sees that folder as a leaf.
        /// </summary>
        public IEnumerable<TreeItem> GetPointTree()
        {
            var tree = new List<TreeItem>();
            tree.Add(new TreeItem(0, ItemType.BalanceGroupFolder, "Балансовые группы") { Children = BuildBalanceGroups() });
            tree.Add(new TreeItem(0, ItemType.PointGroupFolder, "Группы точек учета") { Children = BuildPointGroups() });
            tree.Add(new TreeItem(0, ItemType.PointListFolder, "Списки точек учета") { Children = BuildPointLists() });
            tree.Add(new TreeItem(0, ItemType.PointFolder, "Точки учета") { Children = BuildPoints() });

            foreach (var item in tree.Where(r => r.Children != null))
                item.isFolder = item.Children.Any();
            return tree;
        }

        /// <summary>
        /// Uses the same pattern as GetPointTree for equipment lists and for the system nodes
        /// returned by BuildEquips. The equipment-list folder comes first.
        /// </summary>
        public IEnumerable<TreeItem> GetEquipTree()
        {
            var tree = new List<TreeItem>
                {new TreeItem(0, ItemType.EquipListFolder, "Списки приборов") { Children = BuildEquipLists() }};
            tree.Add(new TreeItem(0, ItemType.EquipFolder, "Приборы") { Children = BuildEquips() });

            foreach (var item in tree.Where(r => r.Children != null))
                item.isFolder = item.Children.Any();
            return tree;
        }

        /// <summary>
        /// Loads one level of children for lazy expansion. The private overload does the type
        /// dispatch, and AddRange copies its result while the unit of work is still open. A missing
        /// or closed client gives an empty list, and so does a type that the overload does not
        /// handle.
        /// </summary>
        public IEnumerable<TreeItem> GetChildren(int id, ItemType type)
        {
            List<TreeItem> array = new List<TreeItem>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    array.AddRange(GetChildren(id, type, session));
                }
            }
            return array;
        }

        /// <summary>
        /// Loads a whole subtree in one call. Address, node and point folders go to GetBranch,
        /// which links items in memory from StatusInfo lookups. All other types are expanded level
        /// by level through GetTreeItemsRecursive, which issues one GetChildren call per item.
        /// </summary>
        public IEnumerable<TreeItem> GetAllChildren(int id, ItemType type)
        {
            List<TreeItem> array = new List<TreeItem>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    switch (type)
                    {
                        case ItemType.AddressFolder:
                        case ItemType.NodeFolder:
                        case ItemType.PointFolder:
                            // GetBranch returns a new list, so the empty one created above is
                            // replaced rather than filled.
                            array = GetBranch(id, type, session);
                            break;
                        default:
                            array.AddRange(GetTreeItemsRecursive(id, type, session));
                            break;
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// Builds a complete, already nested subtree for the three point-side folder types. For an
        /// address, sub-addresses, their nodes and the nodes' points are linked in memory. For a
        /// node, only its points are returned. For the point folder, the root level comes from
        /// BuildPoints.
        /// </summary>
        private List<TreeItem> GetBranch(int id, ItemType type, UnitOfWork session)
        {
            var result = new List<TreeItem>();
            switch (type)
            {
                case ItemType.AddressFolder:
                    {
                        var address = session.GetObjectByKey<DbAddress>(id);
                        // The flat address sequence from StatusInfo is turned into a tree below,
                        // using each record's AddressId as its parent link.
                        var branch = StatusInfo.GetDbAddresses(address, true);
                        // This is a GroupJoin of the branch with itself. The outer key is the
                        // address record and the inner key is each record's parent reference, so
                        // every address is paired with its direct children inside the branch.
                        // Example: with B.AddressId = A and C.AddressId = B, B pairs with [C] and
                        // C with an empty set.
                        var dual = branch
                            .GroupJoin(branch, r => r, r => r.AddressId, (parent, children) =>
                            {
                                return new
                                {
                                    Parent = parent.AddressId,
                                    Address = new AddressTreeItem(parent.Id, parent.Type, parent.Name)
                                    {
                                        State = SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetAddressCommonStatus(parent.Id))
                                    },
                                    Children = children
                                };
                            });
                        var dictAddress = new Dictionary<int, AddressTreeItem>();
                        // Enumerating dual inside AddRange creates one AddressTreeItem per address
                        // and indexes it by id. Addresses that have children get an empty Children
                        // list and isFolder set now. Those whose parent is the requested address
                        // are also added to result as the top level. In the example above, B goes
                        // to result and C is only stored in the dictionary.
                        dictAddress.AddRange(dual.Select(r =>
                        {
                            if (r.Children.Any())
                            {
                                r.Address.Children = new List<TreeItem>();
                                r.Address.isFolder = true;
                            }

                            if (r.Parent == address)
                                result.Add(r.Address);
                            return new KeyValuePair<int, AddressTreeItem>(r.Address.Id, r.Address);
                        }));

                        // dual is a deferred query, so this loop runs the GroupJoin again and
                        // builds fresh items. Only ids are taken from it, so the links are made
                        // between the items stored in dictAddress. Continuing the example, C's
                        // stored item is added to B's Children.
                        foreach (var ext in dual.Where(r => r.Children.Any()))
                        {
                            foreach (var item in ext.Children)
                                dictAddress[ext.Address.Id].Children.Add(dictAddress[item.Id]);
                        }

                        // Nodes and measure schemes are fetched for the same address so that each
                        // node can carry its own points.
                        var nodes = StatusInfo.GetDbNodes(address, true);
                        var schemes = StatusInfo.GetDbMeasureSchemes(address, true);

                        // The GroupJoin on the scheme's NodeId pairs each node with its own
                        // points; a node without schemes gets an empty set.
                        var join1 = nodes
                            .GroupJoin(schemes, r => r, r => r.NodeId, (node, children) =>
                            {
                                return new
                                {
                                    Node = new NodeTreeItem(node.Id, node.Name, node.Type)
                                    {
                                        State = SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetNodeCommonStatus(node.Id))
                                    },
                                    Points = children.Select(r => new PointTreeItem(r, StatusInfo))
                                };
                            });
                        var dictNode = new Dictionary<int, NodeTreeItem>();
                        // Every node gets a Children list, even an empty one, filled with its
                        // point items. When the branch holds no addresses at all, the nodes go
                        // straight to result because there is no address item to hang them on.
                        dictNode.AddRange(join1.Select(r =>
                        {
                            if (!dictAddress.Any())
                                result.Add(r.Node);
                            r.Node.Children = new List<TreeItem>();
                            r.Node.Children.AddRange(r.Points);
                            return new KeyValuePair<int, NodeTreeItem>(r.Node.Id, r.Node);
                        }));

                        // Nodes of the requested address itself become top-level items; every
                        // other node's AddressId must be in dictAddress, or the indexer throws
                        // KeyNotFoundException. An address without sub-addresses has no list yet,
                        // so one is created before the node is added.
                        if (dictAddress.Any())
                        {
                            foreach (var node in nodes)
                            {
                                if (node.AddressId.Id == id)
                                {
                                    result.Add(dictNode[node.Id]);
                                    continue;
                                }
                                var adr = dictAddress[node.AddressId.Id];
                                if (adr.Children == null)
                                    adr.Children = new List<TreeItem>();
                                var addrItem = dictNode[node.Id];
                                adr.Children.Add(addrItem);
                            }
                        }
                        break;
                    }

                case ItemType.NodeFolder:
                    {
                        // The node filter runs in the database query. The StatusInfo permission
                        // check runs in memory after ToArray, followed by sorting by Name.
                        result.AddRange(session.Query<DbMeasureScheme>().Where(r => r.NodeId.Id == id).ToArray()
                            .Where(r => StatusInfo.IsAllowedMeasureScheme(r.Id))
                            .OrderBy(r => r.Name)
                            .Select(item => new PointTreeItem(item, StatusInfo)));
                        break;
                    }

                case ItemType.PointFolder:
                    {
                        // Ignores id and session; BuildPoints opens its own unit of work and
                        // returns the root-level addresses and nodes.
                        result.AddRange(BuildPoints());
                        break;
                    }
            }
            return result;
        }


        /// <summary>
        /// Runs one search per requested type and merges the results, so a filter listing several
        /// types gets them all in one list sorted by Text across types. A null Types gives an empty
        /// list without touching the database. The Find helpers return deferred sequences, and
        /// AddRange enumerates each one while the unit of work is still open.
        /// </summary>
        public List<TreeItem> FindObjects(SearchFilter filter)
        {
            List<TreeItem> list = new List<TreeItem>();
            if (filter.Types != null)
            {
                if (VspClient != null && VspClient.IsOpened)
                {
                    using (var session = VspClient.CreateUnitOfWork(true))
                    {
                        if (filter.Types.Contains(ItemType.AddressFolder))
                        {
                            list.AddRange(FindAddresses(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.NodeFolder))
                        {
                            list.AddRange(FindNodes(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.Point))
                        {
                            list.AddRange(FindPoints(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.BalanceGroup))
                        {
                            list.AddRange(FindBalanceGroups(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.PointGroup))
                        {
                            list.AddRange(FindPointGroups(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.PointList))
                        {
                            list.AddRange(FindPointLists(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.SystemNodeFolder))
                        {
                            list.AddRange(FindSystemNode(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.GroupConnectionFolder))
                        {
                            list.AddRange(FindGroup(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.Equip))
                        {
                            list.AddRange(FindEquipment(filter, session));
                        }
                        if (filter.Types.Contains(ItemType.EquipList))
                        {
                            list.AddRange(FindEquipLists(filter, session));
                        }
                    }
                }
            }
            return list.OrderBy(item => item.Text).ToList();
        }

        /// <summary>
        /// Loads every balance group, keeps the ones StatusInfo allows and sorts them by Name.
        /// BuildPointGroups, BuildPointLists, BuildEquipLists and BuildEquips follow the same load,
        /// filter and sort shape. Each opens and disposes its own unit of work, so it needs no
        /// session from the caller. It returns an empty list when the client is missing or closed.
        /// </summary>
        private List<TreeItem> BuildBalanceGroups()
        {
            List<TreeItem> list = new List<TreeItem>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    list = session.Query<DbBalanceGroup>().ToArray().Where(r => StatusInfo.IsAllowedBalanceGroup(r.Id))
                            .OrderBy(r => r.Name)
                            .Select(r => new BalanceGroupTreeItem(r, StatusInfo))
                            .Cast<TreeItem>()
                            .ToList();
                }
            }
            return list;
        }

        private List<TreeItem> BuildPointGroups()
        {
            List<TreeItem> list = new List<TreeItem>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    list = session.Query<DbMeasureSchemeGroup>().ToArray().Where(r => StatusInfo.IsAllowedMeasureSchemeGroup(r.Id))
                            .OrderBy(r => r.Name)
                            .Select(r => new PointGroupTreeItem(r, StatusInfo))
                            .Cast<TreeItem>()
                            .ToList();
                }
            }
            return list;
        }

        /// <summary>
        /// Items come from GetPointList, so each State is the maximum of that list's common
        /// statuses.
        /// </summary>
        private List<TreeItem> BuildPointLists()
        {
            List<TreeItem> list = new List<TreeItem>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    list = session.Query<DbMeasureSchemeList>().ToArray().Where(r => StatusInfo.IsAllowedMeasureSchemeList(r.Id))
                            .OrderBy(r => r.Name)
                            .Select(item => GetPointList(item, StatusInfo)).ToList();
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the root level of the point folder: addresses without a parent address, then
        /// nodes without an address. The two groups are sorted separately, so every address
        /// precedes every node; for example, addresses B and Z come before node A.
        /// </summary>
        private List<TreeItem> BuildPoints()
        {
            List<TreeItem> list = new List<TreeItem>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    list = session.Query<DbAddress>().Where(r => r.AddressId == null)
                            .ToArray().Where(r => StatusInfo.IsAllowedAddress(r.Id))
                            .OrderBy(r => r.Name)
                            .Select(item => new AddressTreeItem(item, StatusInfo))
                            .Cast<TreeItem>()
                            .ToList();

                    list.AddRange(session.Query<DbNode>().Where(r => r.AddressId == null)
                            .ToArray().Where(r => StatusInfo.IsAllowedNode(r.Id))
                            .OrderBy(r => r.Name)
                            .Select(item => new NodeTreeItem(item, StatusInfo)));
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the direct nodes of address id. ToArray loads the records at once, while the
        /// permission filter, the sort and TreeItem creation run only when the caller enumerates
        /// the result; GetChildren does that immediately through AddRange.
        /// </summary>
        private IEnumerable<TreeItem> BuildNodes(int id, UnitOfWork session)
        {
            return session.Query<DbNode>()
                .Where(r => r.AddressId.Id == id)
                .ToArray().Where(r => StatusInfo.IsAllowedNode(r.Id))
                .OrderBy(r => r.Name)
                .Select(item => new NodeTreeItem(item, StatusInfo));
        }

        /// <summary>
        /// Returns the direct sub-addresses of address id, with the same deferred tail as
        /// BuildNodes.
        /// </summary>
        private IEnumerable<TreeItem> BuildAddresses(int id, UnitOfWork session)
        {
            return session.Query<DbAddress>()
                .Where(r => r.AddressId.Id == id)
                .ToArray().Where(r => StatusInfo.IsAllowedAddress(r.Id))
                .OrderBy(r => r.Name)
                .Select(item => new AddressTreeItem(item, StatusInfo));
        }

        /// <summary>
        /// Returns the measure schemes of node id. Unlike the parameterless overload, this one
        /// reads from the caller's session.
        /// </summary>
        private IEnumerable<TreeItem> BuildPoints(int id, UnitOfWork session)
        {
            return session.Query<DbMeasureScheme>()
                .Where(r => r.NodeId.Id == id)
                .ToArray().Where(r => StatusInfo.IsAllowedMeasureScheme(r.Id))
                .OrderBy(r => r.Name)
                .Select(item => new PointTreeItem(item, StatusInfo));
        }

        private List<TreeItem> BuildEquipLists()
        {
            List<TreeItem> list = new List<TreeItem>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    list = session.Query<DbEquipList>().ToArray().Where(r => StatusInfo.IsAllowedEquipList(r.Id))
                            .OrderBy(r => r.Name)
                            .Select(item => GetEquipList(item, StatusInfo)).ToList();
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the top level of the equipment tree: all allowed system nodes, each built by
        /// GetSystemNode so that its isFolder already reflects its group connections.
        /// </summary>
        private List<TreeItem> BuildEquips()
        {
            List<TreeItem> list = new List<TreeItem>();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    list = session.Query<DbSystemNode>().ToArray()
                        .Where(r => StatusInfo.IsAllowedSystemNode(r.Id))
                        .OrderBy(r => r.Name)
                        .Select(item => GetSystemNode(item, StatusInfo))
                        .ToList();
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the children of system node id. A group connection marked IsAlone with exactly
        /// one top-level equipment (EquipId null) is not shown as a folder; its equipment is listed
        /// directly instead. Group folders come first, in Name order, followed by the lifted
        /// equipment sorted by FullName within each group. Example: G1 alone with one top-level
        /// equipment E, G2 not alone, G3 alone with two: the result is G2, G3, then E.
        /// </summary>
        private IEnumerable<TreeItem> BuildSystemNode(int id, UnitOfWork session)
        {
            var alist = new List<TreeItem>();
            // items is a deferred sequence over the loaded array and is enumerated twice below,
            // once per split. The two predicates are exact complements, so each allowed group
            // lands in exactly one of them.
            var items = session.Query<DbGroupConnection>()
                .Where(r => r.SystemNodeId.Id == id).ToArray()
                .Where(r => StatusInfo.IsAllowedGroupConnection(r.Id))
                .OrderBy(r => r.Name);
            alist.AddRange(items
                .Where(r => !r.IsAlone || !(r.Equips.Count(it => it.EquipId == null) == 1))
                .OrderBy(r => r.Name)
                .Select(group => GetGroupConnection(group, StatusInfo)));
            foreach (var gr in items.Where(r => r.IsAlone && r.Equips.Count(it => it.EquipId == null) == 1))
            {
                // Permission is checked per equipment here, so a lone group whose single equipment
                // is not allowed contributes nothing.
                var temp = gr.Equips.Where(r => r.EquipId == null && StatusInfo.IsAllowedEquip(r.Id))
                    .OrderBy(r => r.FullName)
                    .Select(item => new EquipTreeItem(item, StatusInfo));
                alist.AddRange(temp);
            }
            return alist;
        }

        /// <summary>
        /// Returns the allowed top-level equipment of the group connection whose Id equals id,
        /// sorted by FullName. Nothing is returned when that group is not allowed.
        /// </summary>
        private IEnumerable<TreeItem> BuildGroup(int id, UnitOfWork session)
        {
            var alist = new List<TreeItem>();
            var items = session.Query<DbGroupConnection>()
                .Where(r => r.Id == id).ToArray()
                .Where(r => StatusInfo.IsAllowedGroupConnection(r.Id));
            foreach (var it in items)
            {
                var alone = it.Equips
                    .Where(r => StatusInfo.IsAllowedEquip(r.Id) && r.EquipId == null)
                    .OrderBy(r => r.FullName)
                    .Select(item => new EquipTreeItem(item, StatusInfo));
                alist.AddRange(alone);
            }
            return alist;
        }

        /// <summary>
        /// Returns child equipment whose parent equipment is id, sorted by FullName. GetChildren
        /// uses it for Equip items, so equipment can nest under equipment to any depth.
        /// </summary>
        private IEnumerable<TreeItem> BuildEquipment(int id, UnitOfWork session)
        {
            return session.Query<DbEquip>()
                .Where(r => r.EquipId.Id == id).ToArray()
                .Where(r => StatusInfo.IsAllowedEquip(r.Id))
                .OrderBy(r => r.FullName)
                .Select(item => new EquipTreeItem(item, StatusInfo));
        }

        /// <summary>
        /// These static helpers build items from records the caller has already loaded. State is
        /// the maximum of the common statuses StatusInfo reports for the record, as computed by
        /// SystemMessageHelper.GetMaxCommonStatus.
        /// </summary>
        public static TreeItem GetPointList(DbMeasureSchemeList item, StatusInfo statusInfo)
        {
            return new TreeItem(item.Id, ItemType.PointList, item.Name)
            {
                State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetMeasureSchemeListCommonStatus(item.Id))
            };
        }

        public static TreeItem GetEquipList(DbEquipList item, StatusInfo statusInfo)
        {
            return new TreeItem(item.Id, ItemType.EquipList, item.Name)
            {
                State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetEquipListCommonStatus(item.Id))
            };
        }

        /// <summary>
        /// isFolder is true when some group connection is either allowed and not a lone group with
        /// exactly one equipment, or has any equipment. Example: a system node whose only group is
        /// alone with one equipment is still a folder, because Equips.Any() holds, and
        /// BuildSystemNode lists that equipment under it.
        /// </summary>
        public static TreeItem GetSystemNode(DbSystemNode item, StatusInfo statusInfo)
        {
            return new TreeItem(item.Id, ItemType.SystemNodeFolder, item.Name)
            {
                State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetSystemNodeCommonStatus(item.Id)),
                isFolder = item.GroupConnections.Any(r => (statusInfo.IsAllowedGroupConnection(r.Id)
                && (!r.IsAlone || !(r.Equips.Count() == 1))) || r.Equips.Any()),
            };
        }

        /// <summary>
        /// State is set in the object initializer, which runs after the PointTreeItem constructor,
        /// so it replaces any State the constructor assigned. GetNode works the same way.
        /// </summary>
        public static TreeItem GetPoint(DbMeasureScheme item, StatusInfo statusInfo)
        {
            return new PointTreeItem(item, statusInfo)
            {
                State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetMeasureSchemeCommonStatus(item.Id))
            };
        }

        public static TreeItem GetNode(DbNode item, StatusInfo statusInfo)
        {
            return new NodeTreeItem(item, statusInfo)
            {
                State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetNodeCommonStatus(item.Id))
            };
        }

        /// <summary>
        /// isFolder is true when the group holds at least one equipment that is top-level, or whose
        /// parent equipment StatusInfo does not allow.
        /// </summary>
        public static TreeItem GetGroupConnection(DbGroupConnection item, StatusInfo statusInfo)
        {
            return new TreeItem(item.Id, ItemType.GroupConnectionFolder, item.Name)
            {
                State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetGroupConnectionCommonStatus(item.Id)),
                isFolder = item.Equips.Any(r => r.EquipId == null || !statusInfo.IsAllowedEquip(r.EquipId.Id))
            };
        }

        /// <summary>
        /// Maps an item type to the query for its children; the types are distinct, so at most one
        /// branch runs. Address, node, equipment, group and system-node children use id and the
        /// caller's session. The folder types ignore both and call the parameterless builders,
        /// which open their own sessions. Any other type, such as Point or PointList, yields no
        /// children, which is where GetTreeItemsRecursive stops.
        /// </summary>
        IEnumerable<TreeItem> GetChildren(int id, ItemType type, UnitOfWork session)
        {
            var children = new List<TreeItem>();
            if (type == ItemType.AddressFolder)
            {
                // Sub-addresses come before nodes, the same order BuildPoints uses at the root.
                children.AddRange(BuildAddresses(id, session));
                children.AddRange(BuildNodes(id, session));
            }
            if (type == ItemType.NodeFolder)
            {
                children.AddRange(BuildPoints(id, session));
            }
            if (type == ItemType.PointListFolder)
            {
                children.AddRange(BuildPointLists());
            }
            if (type == ItemType.PointFolder)
            {
                children.AddRange(BuildPoints());
            }
            // Balance and point group folders also need the matching user right; without it they
            // come back empty.
            if (type == ItemType.BalanceGroupFolder && VspClient.UserRights.Allow(UserRightEnum.GetBalanceGroup))
            {
                children.AddRange(BuildBalanceGroups());
            }
            if (type == ItemType.PointGroupFolder && VspClient.UserRights.Allow(UserRightEnum.GetPointGroup))
            {
                children.AddRange(BuildPointGroups());
            }
            if (type == ItemType.Equip)
            {
                children.AddRange(BuildEquipment(id, session));
            }
            if (type == ItemType.GroupConnectionFolder)
            {
                children.AddRange(BuildGroup(id, session));
            }
            if (type == ItemType.SystemNodeFolder)
            {
                children.AddRange(BuildSystemNode(id, session));
            }
            if (type == ItemType.EquipListFolder)
            {
                children.AddRange(BuildEquipLists());
            }
            return children;
        }

        /// <summary>
        /// Expands depth-first: each child gets its own subtree, and isFolder is set to whether
        /// that subtree is non-empty. Example: a point-list folder yields its lists, each PointList
        /// yields nothing, so every list ends as a leaf. Each item costs at least one GetChildren
        /// call, so deep trees issue many queries.
        /// </summary>
        private IEnumerable<TreeItem> GetTreeItemsRecursive(int id, ItemType type, UnitOfWork session)
        {
            var children = new List<TreeItem>(GetChildren(id, type, session));
            foreach (var item in children)
            {
                item.Children = new List<TreeItem>(GetTreeItemsRecursive(item.Id, item.Type, session));
                item.isFolder = item.Children.Any();
            }
            return children;
        }

        /// <summary>
        /// Loads all addresses and matches them in memory. In WholeWord mode the escaped text is
        /// wrapped in \b word boundaries; otherwise an ordinal substring test is used,
        /// case-insensitive unless CaseSensitive is set. Example: text 12 matches Street 12 in both
        /// modes but Street 123 only in substring mode. An empty text matches every named row in
        /// substring mode, since IndexOf returns 0. A null Text throws ArgumentNullException once a
        /// named row is tested.
        /// </summary>
        IEnumerable<TreeItem> FindAddresses(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbAddress> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbAddress>()
                    .ToArray().Where(r =>
                    {
                        if (r.Name != null)
                            if (Regex.IsMatch(r.Name, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase))
                                return StatusInfo.IsAllowedAddress(r.Id);
                        return false;
                    });
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbAddress>()
                    .ToArray().Where(r =>
                    {
                        return r.Name != null && r.Name.IndexOf(filter.Text, comparison) > -1 && StatusInfo.IsAllowedAddress(r.Id);
                    });
            }
            return items.OrderBy(r => r.Name)
                .Select(r => new AddressTreeItem(r, StatusInfo));
        }

        /// <summary>
        /// A node also matches when its address's FullName matches, so searching for an address
        /// name lists every allowed node at that address. Here the permission check runs before
        /// matching, which gives the same result as FindAddresses' order.
        /// </summary>
        IEnumerable<TreeItem> FindNodes(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbNode> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbNode>()
                    .ToArray().Where(r =>
                    {
                        return StatusInfo.IsAllowedNode(r.Id)
                                && ((r.Name != null && Regex.IsMatch(r.Name, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase))
                                || (r.AddressId != null && Regex.IsMatch(r.AddressId.FullName, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                   (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase)));
                    });
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbNode>()
                    .ToArray().Where(r =>
                    {
                        return StatusInfo.IsAllowedNode(r.Id)
                            && ((r.Name != null && r.Name.IndexOf(filter.Text, comparison) > -1)
                            || (r.AddressId != null && r.AddressId.FullName.IndexOf(filter.Text, comparison) > -1));
                    });
            }
            return items.OrderBy(r => r.Name)
                .Select(r => new NodeTreeItem(r, StatusInfo));
        }

        /// <summary>
        /// Matches the point's FullName or the FullName of its node's address, skipping points with
        /// a null node or address. Results are sorted by Name even though matching uses FullName.
        /// </summary>
        IEnumerable<TreeItem> FindPoints(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbMeasureScheme> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbMeasureScheme>()
                    .ToArray().Where(r =>
                    {
                        return StatusInfo.IsAllowedMeasureScheme(r.Id)
                                && ((r.FullName != null && Regex.IsMatch(r.FullName, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase))
                                || (r.NodeId != null && r.NodeId.AddressId != null && Regex.IsMatch(r.NodeId.AddressId.FullName, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                   (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase)));
                    });
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbMeasureScheme>()
                    .ToArray().Where(r =>
                    {
                        return StatusInfo.IsAllowedMeasureScheme(r.Id)
                            && ((r.FullName != null && r.FullName.IndexOf(filter.Text, comparison) > -1)
                            || (r.NodeId != null && r.NodeId.AddressId != null && r.NodeId.AddressId.FullName.IndexOf(filter.Text, comparison) > -1));
                    });
            }
            return items.OrderBy(r => r.Name)
                .Select(item => new PointTreeItem(item, StatusInfo));
        }

        /// <summary>
        /// Balance groups, point lists, point groups and equipment lists are searched by Name
        /// alone, with the same two matching modes as FindAddresses.
        /// </summary>
        IEnumerable<TreeItem> FindBalanceGroups(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbBalanceGroup> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbBalanceGroup>()
                    .ToArray().Where(r => StatusInfo.IsAllowedBalanceGroup(r.Id) && r.Name != null &&
                            Regex.IsMatch(r.Name, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase));
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbBalanceGroup>()
                    .ToArray().Where(r => StatusInfo.IsAllowedBalanceGroup(r.Id) && r.Name != null &&
                            r.Name.IndexOf(filter.Text, comparison) > -1);
            }
            return items.OrderBy(r => r.Name)
                .Select(item => new BalanceGroupTreeItem(item, StatusInfo));
        }

        IEnumerable<TreeItem> FindPointLists(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbMeasureSchemeList> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbMeasureSchemeList>()
                    .ToArray().Where(r => StatusInfo.IsAllowedMeasureSchemeList(r.Id) && r.Name != null &&
                            Regex.IsMatch(r.Name, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase));
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbMeasureSchemeList>()
                    .ToArray().Where(r => StatusInfo.IsAllowedMeasureSchemeList(r.Id) && r.Name != null &&
                            r.Name.IndexOf(filter.Text, comparison) > -1);
            }
            return items.OrderBy(r => r.Name)
                .Select(item => new PointListTreeItem(item, StatusInfo));
        }

        IEnumerable<TreeItem> FindPointGroups(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbMeasureSchemeGroup> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbMeasureSchemeGroup>()
                    .ToArray().Where(r => StatusInfo.IsAllowedMeasureSchemeGroup(r.Id) && r.Name != null &&
                            Regex.IsMatch(r.Name, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase));
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbMeasureSchemeGroup>()
                    .ToArray().Where(r => StatusInfo.IsAllowedMeasureSchemeGroup(r.Id) && r.Name != null &&
                            r.Name.IndexOf(filter.Text, comparison) > -1);
            }
            return items.OrderBy(r => r.Name)
                .Select(item => new PointGroupTreeItem(item, StatusInfo));
        }

        /// <summary>
        /// In WholeWord mode the pattern is anchored with ^ and $, so the whole name must equal the
        /// text rather than contain it as a word. For example, Pump matches pump when case is
        /// ignored, but not Pump 2. An empty text then matches only empty names.
        /// </summary>
        IEnumerable<TreeItem> FindSystemNode(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbSystemNode> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbSystemNode>()
                   .ToArray().Where(r =>
                   {
                       if (r.Name != null)
                           if (Regex.IsMatch(r.Name, "^" + Regex.Escape(filter.Text) + "$",
                               (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase))
                               return StatusInfo.IsAllowedSystemNode(r.Id);
                       return false;
                   });
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbSystemNode>()
                    .ToArray().Where(r =>
                    {
                        return r.Name != null && r.Name.IndexOf(filter.Text, comparison) > -1 && StatusInfo.IsAllowedSystemNode(r.Id);
                    });
            }
            // Items are built inline rather than through GetSystemNode, so isFolder keeps whatever
            // the TreeItem constructor set.
            return items.OrderBy(r => r.Name)
                .Select(r => new TreeItem(r.Id, ItemType.SystemNodeFolder, r.Name)
                {
                    State = SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetSystemNodeCommonStatus(r.Id))
                });
        }

        /// <summary>
        /// Uses the same anchored whole-name match as FindSystemNode. Lone groups with exactly one
        /// equipment are left out, in line with BuildSystemNode showing their equipment directly
        /// instead of a group folder.
        /// </summary>
        IEnumerable<TreeItem> FindGroup(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbGroupConnection> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbGroupConnection>()
                   .ToArray().Where(r =>
                   {
                       if (StatusInfo.IsAllowedGroupConnection(r.Id) && r.Name != null)
                           if (Regex.IsMatch(r.Name, "^" + Regex.Escape(filter.Text) + "$",
                               (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase))
                               return !r.IsAlone || !(r.Equips.Count() == 1);
                       return false;
                   });
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbGroupConnection>()
                    .ToArray().Where(r =>
                    {
                        return StatusInfo.IsAllowedGroupConnection(r.Id) && r.Name != null && r.Name.IndexOf(filter.Text, comparison) > -1
                            && (!r.IsAlone || !(r.Equips.Count()==1));
                    });
            }
            return items.OrderBy(r => r.Name)
                .Select(r => new TreeItem(r.Id, ItemType.GroupConnectionFolder, r.Name)
                {
                    State = SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetGroupConnectionCommonStatus(r.Id))
                });
        }

        /// <summary>
        /// Only equipment with a non-null GroupConnectionId is searched. Matching uses FullName
        /// (anchored in WholeWord mode), while the results are sorted by Name.
        /// </summary>
        IEnumerable<TreeItem> FindEquipment(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbEquip> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbEquip>()
                   .ToArray().Where(r =>
                   {
                       if (r.GroupConnectionId != null && r.FullName != null)
                           if (Regex.IsMatch(r.FullName, "^" + Regex.Escape(filter.Text) + "$",
                               (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase))
                               return StatusInfo.IsAllowedEquip(r.Id);
                       return false;
                   });
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbEquip>()
                    .ToArray().Where(r =>
                    {
                        return r.GroupConnectionId != null && r.FullName != null && r.FullName.IndexOf(filter.Text, comparison) > -1
                            && StatusInfo.IsAllowedEquip(r.Id);
                    });
            }
            return items.OrderBy(r => r.Name)
                .Select(r => new EquipTreeItem(r, StatusInfo));
        }

        IEnumerable<TreeItem> FindEquipLists(SearchFilter filter, UnitOfWork session)
        {
            IEnumerable<DbEquipList> items;
            if (filter.WholeWord)
            {
                items = session.Query<DbEquipList>()
                    .ToArray().Where(r => StatusInfo.IsAllowedEquipList(r.Id) && r.Name != null &&
                            Regex.IsMatch(r.Name, "\\b" + Regex.Escape(filter.Text) + "\\b",
                                (filter.CaseSensitive) ? RegexOptions.None : RegexOptions.IgnoreCase));
            }
            else
            {
                var comparison = (filter.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                items = session.Query<DbEquipList>()
                    .ToArray().Where(r => StatusInfo.IsAllowedEquipList(r.Id) && r.Name != null &&
                            r.Name.IndexOf(filter.Text, comparison) > -1);
            }
            return items.OrderBy(r => r.Name)
                .Select(item => new EquipListTreeItem(item, StatusInfo));
        }

        /// <summary>
        /// Returns the item with its whole ancestor chain in Parent, Parent.Parent and so on,
        /// ending at a root folder; a null or closed client leaves Parent unset. Example: point 42
        /// in node 7 at address 3 under root address 1 gives Point 42, Node 7, Address 3, Address
        /// 1, then PointFolder.
        /// </summary>
        public Item<ItemType> FindParent(int id, ItemType type)
        {
            var item = new Item<ItemType>
            {
                Id = id,
                Type = type
            };
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    FindParent(item, session);
                }
            }
            return item;
        }

        /// <summary>
        /// Sets item.Parent for one level and then recurses on that parent. The chain ends when the
        /// type has no case below, as with the root folders, or when no matching record passes the
        /// checks and Parent stays null.
        /// </summary>
        private void FindParent(Item<ItemType> item, UnitOfWork session)
        {
            switch (item.Type)
            {
                case ItemType.AddressFolder:
                    foreach (var address in session.Query<DbAddress>().Where(r => r.Id == item.Id).ToHashSet())
                    {
                        if (address.AddressId != null)
                        {
                            item.Parent = new Item<ItemType>
                            {
                                Id = address.AddressId.Id,
                                Type = ItemType.AddressFolder
                            };
                        }
                        else
                        {
                            // Root addresses report the point folder as their parent, with no Id
                            // set; PointFolder has no case, so the walk stops there.
                            item.Parent = new Item<ItemType>
                            {
                                Type = ItemType.PointFolder
                            };
                        }
                    }
                    break;

                case ItemType.NodeFolder:
                    // Nodes without an address sit under the point folder, and nodes with one sit
                    // under that address. A node that StatusInfo does not allow gets no parent,
                    // which ends the chain at the node.
                    if (session.Query<DbNode>().Where(r => r.Id == item.Id && r.AddressId == null)
                        .ToHashSet().Any(r => StatusInfo.IsAllowedNode(r.Id)))
                    {
                        item.Parent = new Item<ItemType>
                        {
                            Type = ItemType.PointFolder
                        };
                    }
                    foreach (var node in session.Query<DbNode>().Where(r => r.Id == item.Id && r.AddressId != null)
                        .ToHashSet().Where(r => StatusInfo.IsAllowedNode(r.Id)))
                    {
                        item.Parent = new Item<ItemType>
                        {
                            Id = node.AddressId.Id,
                            Type = ItemType.AddressFolder
                        };
                    }
                    break;
                case ItemType.Point:
                    // Only allowed points attached to a node get a parent.
                    foreach (var point in session.Query<DbMeasureScheme>().Where(r => r.NodeId != null && r.Id == item.Id)
                        .ToHashSet().Where(r => StatusInfo.IsAllowedMeasureScheme(r.Id)))
                    {
                        item.Parent = new Item<ItemType>
                        {
                            Id = point.NodeId.Id,
                            Type = ItemType.NodeFolder
                        };
                    }
                    break;

                case ItemType.BalanceGroup:
                    foreach (var balanceGroup in session.Query<DbBalanceGroup>().Where(r => r.Id == item.Id)
                        .ToHashSet())
                    {
                        item.Parent = new Item<ItemType>
                        {
                            Type = ItemType.BalanceGroupFolder
                        };
                    }
                    break;

                case ItemType.SystemNodeFolder:
                    // System nodes always sit under the equipment folder, with no lookup, even for
                    // an id that has no record.
                    item.Parent = new Item<ItemType>
                    {
                        Type = ItemType.EquipFolder
                    };
                    break;
                case ItemType.GroupConnectionFolder:
                    foreach (var groupConnection in session.Query<DbGroupConnection>().Where(r => r.Id == item.Id)
                        .ToHashSet().Where(r => StatusInfo.IsAllowedGroupConnection(r.Id)))
                    {
                        item.Parent = new Item<ItemType>
                        {
                            Id = groupConnection.SystemNodeId.Id,
                            Type = ItemType.SystemNodeFolder
                        };
                    }
                    break;
                case ItemType.Equip:
                    foreach (var equip in session.Query<DbEquip>().Where(r => r.Id == item.Id)
                        .ToHashSet().Where(r => StatusInfo.IsAllowedEquip(r.Id)))
                    {
                        // Equipment with a parent equipment nests under it. Otherwise, when its
                        // group is alone and holds exactly one equipment, the system node becomes
                        // the parent instead of the group, in line with BuildSystemNode lifting
                        // such equipment out of the group folder.
                        if (equip.EquipId != null)
                        {
                            item.Parent = new Item<ItemType>
                            {
                                Id = equip.EquipId.Id,
                                Type = ItemType.Equip
                            };
                        }
                        else if (equip.GroupConnectionId != null)
                        {
                            if (equip.GroupConnectionId.IsAlone && equip.GroupConnectionId.Equips.Count() == 1)
                            {
                                item.Parent = new Item<ItemType>
                                {
                                    Id = equip.GroupConnectionId.SystemNodeId.Id,
                                    Type = ItemType.SystemNodeFolder
                                };
                            }
                            else
                            {
                                item.Parent = new Item<ItemType>
                                {
                                    Id = equip.GroupConnectionId.Id,
                                    Type = ItemType.GroupConnectionFolder
                                };
                            }
                        }
                    }
                    break;
            }
            // Recursing on the new parent fills the chain in place, so the item returned by the
            // public overload links all the way to the top.
            if (item.Parent != null)
                FindParent(item.Parent, session);
        }
    }
}
