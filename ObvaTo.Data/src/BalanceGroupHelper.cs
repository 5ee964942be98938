/*
 * Walks a balance-group tree to find which measure schemes, nodes, measure-scheme lists and nested
 * groups a group may include. It does this in two parallel forms: the Slim methods work on
 * preloaded id-keyed dictionaries of lightweight records, and the others work on XPO objects
 * loaded from the group's Session. A group's items are split into a source side and a consumer
 * side by IsSource. List and node items expand to their schemes, and nested group items recurse,
 * with their cached per-side results merged back according to the item's SubGroup flags. Results
 * accumulate in caller-owned sets and in two per-group cache dictionaries, which must be passed to
 * every call of one walk so recursion can reuse them. MakeAllowBalanceGroupByChilds works the
 * other way: it marks a group allowed only when all of its items are already allowed.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Holds no state of its own: everything lives in the collections the caller passes in, so
    /// separate walks that run at the same time need separate collections.
    /// </summary>
    public static class BalanceGroupHelper
    {
        /// <summary>
        /// Fills the allow sets for one slim group and caches its source and consumer scheme arrays
        /// under dbBalanceGroup in measureSchemesInBalanceGroup1 and measureSchemesInBalanceGroup2.
        /// allowTopObject decides only whether the group itself is recorded. allowSubGroups decides
        /// which sides reach allowMeasureSchemes and whether lists and nodes on each side are
        /// recorded. The in modifier only stops the references being reassigned; the sets and
        /// dictionaries are still mutated. Every id in an item must exist in the matching all*
        /// dictionary, or the indexer throws KeyNotFoundException.
        /// </summary>
        public static void MakeAllowBalanceGroupSlim(in bool allowTopObject, in BalanceSubGroupEnum allowSubGroups, in DbSlimBalanceGroup dbBalanceGroup,
            in Dictionary<int, DbSlimMeasureSchemeList> allMeasureSchemeLists, in Dictionary<int, DbSlimMeasureScheme> allMeasureSchemes, in Dictionary<int, DbSlimBalanceGroup> allBalanceGroups, in Dictionary<int, DbSlimNode> allNodes,
            in Dictionary<DbSlimBalanceGroup, DbSlimBalanceGroupItem[]> dictBalanceGroupItems, in Dictionary<DbSlimMeasureSchemeList, DbSlimMeasureSchemeListItem[]> dictMeasureSchemeListItems,
            in Dictionary<DbSlimNode, DbSlimMeasureScheme[]> dictNodeMeasureSchemes, in Dictionary<DbSlimBalanceGroup, DbSlimMeasureScheme[]> measureSchemesInBalanceGroup1, in Dictionary<DbSlimBalanceGroup, DbSlimMeasureScheme[]> measureSchemesInBalanceGroup2,
            in HashSet<DbSlimBalanceGroup> allowBalanceGroups, in HashSet<DbSlimNode> allowNodes, in HashSet<DbSlimMeasureSchemeList> allowMeasureSchemeLists, in HashSet<DbSlimMeasureScheme> allowMeasureSchemes,
            in HashSet<DbSlimBalanceGroup> invocationStack)
        {
            if (allowTopObject)
            {
                allowBalanceGroups.Add(dbBalanceGroup);
            }
            // The group is marked before its items are read, so an item leading back to it is not
            // recursed into. Entries are never removed, so this set acts as a visited set for the
            // whole walk.
            invocationStack.Add(dbBalanceGroup);
            // A group with no items has no entry here, so nothing is cached for it, and a parent
            // that nests it finds no arrays and merges nothing.
            if (dictBalanceGroupItems.TryGetValue(dbBalanceGroup, out var dbBalanceGroupItems))
            { // группа не пуста
                // Source-side set (IsSource true); the next one is the consumer side. Being
                // HashSets, they keep a scheme only once even when several items lead to it.
                var measureSchemesWithBG_1 = new HashSet<DbSlimMeasureScheme>();
                var measureSchemesWithBG_2 = new HashSet<DbSlimMeasureScheme>();
                foreach (var item in dbBalanceGroupItems)
                {
                    if (item.MeasureSchemeId.HasValue)
                    {
                        if (item.IsSource)
                        {
                            measureSchemesWithBG_1.Add(allMeasureSchemes[item.MeasureSchemeId!.Value]);
                        }
                        else
                        {
                            measureSchemesWithBG_2.Add(allMeasureSchemes[item.MeasureSchemeId!.Value]);
                        }
                    }
                    else
                    {
                        if (item.MeasureSchemeListId.HasValue)
                        {
                            if (item.IsSource)
                            {
                                // The list's schemes go into the local source set rather than
                                // straight into allowMeasureSchemes. The list itself is recorded
                                // in allowMeasureSchemeLists only when this group's allowSubGroups
                                // has Sources.
                                MakeAllowMeasureSchemeListSlim(allowSubGroups.HasFlag(BalanceSubGroupEnum.Sources), allMeasureSchemeLists[item.MeasureSchemeListId!.Value], in allMeasureSchemes,
                                    in dictMeasureSchemeListItems, in allowMeasureSchemeLists, in measureSchemesWithBG_1);
                            }
                            else
                            {
                                MakeAllowMeasureSchemeListSlim(allowSubGroups.HasFlag(BalanceSubGroupEnum.Consumers), allMeasureSchemeLists[item.MeasureSchemeListId!.Value], in allMeasureSchemes,
                                    in dictMeasureSchemeListItems, in allowMeasureSchemeLists, in measureSchemesWithBG_2);
                            }
                        }
                        else if (item.NodeId.HasValue)
                        {
                            if (item.IsSource)
                            {
                                // A node is handled the same way: its schemes from
                                // dictNodeMeasureSchemes join the source set, and the node is
                                // recorded only when Sources is allowed.
                                MakeAllowNodeSlim(allowSubGroups.HasFlag(BalanceSubGroupEnum.Sources), allNodes[item.NodeId!.Value], in dictNodeMeasureSchemes,
                                    in allowNodes, in measureSchemesWithBG_1);
                            }
                            else
                            {
                                MakeAllowNodeSlim(allowSubGroups.HasFlag(BalanceSubGroupEnum.Consumers), allNodes[item.NodeId!.Value], in dictNodeMeasureSchemes,
                                    in allowNodes, in measureSchemesWithBG_2);
                            }
                        }
                        else if (item.BalanceGroupId.HasValue)
                        {
                            // A group already on invocationStack is not walked again. If it is an
                            // ancestor still in progress, its arrays are not cached yet, so the
                            // merge below finds nothing and that branch of a cycle adds no
                            // schemes.
                            if (!invocationStack.Contains(allBalanceGroups[item.BalanceGroupId!.Value]))
                            {
                                // A group already in allowBalanceGroups is skipped too, and its
                                // cached arrays, if any, are reused. Children are walked with
                                // allowTopObject false, so this path never adds them to
                                // allowBalanceGroups, and with the item's SubGroup as their
                                // allowSubGroups.
                                if (!allowBalanceGroups.Contains(allBalanceGroups[item.BalanceGroupId!.Value]))
                                {
                                    MakeAllowBalanceGroupSlim(false, (BalanceSubGroupEnum)item.SubGroup, allBalanceGroups[item.BalanceGroupId!.Value], in allMeasureSchemeLists,
                                        in allMeasureSchemes, in allBalanceGroups, in allNodes, in dictBalanceGroupItems, in dictMeasureSchemeListItems,
                                        in dictNodeMeasureSchemes, in measureSchemesInBalanceGroup1, in measureSchemesInBalanceGroup2,
                                        in allowBalanceGroups, in allowNodes, in allowMeasureSchemeLists, in allowMeasureSchemes,
                                        invocationStack);
                                }
                            }
                            // SubGroup picks which of the child's cached sides are taken, and
                            // IsSource picks which side of this group receives them. Example: an
                            // item with IsSource false and SubGroup Sources puts the child's
                            // source schemes into this group's consumer set.
                            if (((BalanceSubGroupEnum)item.SubGroup).HasFlag(BalanceSubGroupEnum.Sources))
                            {
                                if (measureSchemesInBalanceGroup1.TryGetValue(allBalanceGroups[item.BalanceGroupId!.Value], out var listSources))
                                {
                                    if (listSources.Length != 0)
                                    {
                                        if (item.IsSource)
                                        {
                                            measureSchemesWithBG_1.AddRange(listSources);
                                        }
                                        else
                                        {
                                            measureSchemesWithBG_2.AddRange(listSources);
                                        }
                                    }
                                }
                            }
                            if (((BalanceSubGroupEnum)item.SubGroup).HasFlag(BalanceSubGroupEnum.Consumers))
                            {
                                if (measureSchemesInBalanceGroup2.TryGetValue(allBalanceGroups[item.BalanceGroupId!.Value], out var listConsumers))
                                {
                                    if (listConsumers.Length != 0)
                                    {
                                        if (item.IsSource)
                                        {
                                            measureSchemesWithBG_1.AddRange(listConsumers);
                                        }
                                        else
                                        {
                                            measureSchemesWithBG_2.AddRange(listConsumers);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Both arrays are cached even when a side is not allowed, so a parent can still
                // merge them through its own SubGroup flags. Only the allowed sides reach
                // allowMeasureSchemes.
                measureSchemesInBalanceGroup1[dbBalanceGroup] = measureSchemesWithBG_1.ToArray();
                if (allowSubGroups.HasFlag(BalanceSubGroupEnum.Sources))
                { // добавить в разрешённые
                    allowMeasureSchemes.AddRange(measureSchemesWithBG_1);
                }
                measureSchemesInBalanceGroup2[dbBalanceGroup] = measureSchemesWithBG_2.ToArray();
                if (allowSubGroups.HasFlag(BalanceSubGroupEnum.Consumers))
                { // добавить в разрешённые
                    allowMeasureSchemes.AddRange(measureSchemesWithBG_2);
                }
            }
        }

        /// <summary>
        /// Records the node when allowTopObject is set and adds every scheme mapped to it in
        /// dictNodeMeasureSchemes. Callers above pass a per-side set as allowMeasureSchemes. A node
        /// with no entry adds no schemes.
        /// </summary>
        public static void MakeAllowNodeSlim(bool allowTopObject, in DbSlimNode dbNode, in Dictionary<DbSlimNode, DbSlimMeasureScheme[]> dictNodeMeasureSchemes,
            in HashSet<DbSlimNode> allowNodes, in HashSet<DbSlimMeasureScheme> allowMeasureSchemes)
        {
            if (allowTopObject)
            {
                allowNodes.Add(dbNode);
            }
            if (dictNodeMeasureSchemes.TryGetValue(dbNode, out var dbMeasureSchemes))
            {
                allowMeasureSchemes.AddRange(dbMeasureSchemes);
            }
        }

        /// <summary>
        /// Records the scheme group when allowTopObject is set, then adds the scheme for each item
        /// by looking up its id in allMeasureSchemes; an unknown id throws KeyNotFoundException.
        /// </summary>
        public static void MakeAllowMeasureSchemeGroupSlim(in bool allowTopObject, in DbSlimMeasureSchemeGroup dbMeasureSchemeGroup, in Dictionary<int, DbSlimMeasureScheme> allMeasureSchemes,
            in Dictionary<DbSlimMeasureSchemeGroup, DbSlimMeasureSchemeGroupItem[]> dictMeasureSchemeGroupItems, in HashSet<DbSlimMeasureSchemeGroup> allowMeasureSchemeGroups, in HashSet<DbSlimMeasureScheme> allowMeasureSchemes)
        {
            if (allowTopObject)
            {
                allowMeasureSchemeGroups.Add(dbMeasureSchemeGroup);
            }
            if (dictMeasureSchemeGroupItems.TryGetValue(dbMeasureSchemeGroup, out var dbMeasureSchemeGroupItems))
            {
                foreach (var item in dbMeasureSchemeGroupItems)
                {
                    allowMeasureSchemes.Add(allMeasureSchemes[item.MeasureSchemeId]);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for a scheme list: the list is recorded when allowTopObject is
        /// set, and each item's scheme id is resolved through allMeasureSchemes into
        /// allowMeasureSchemes, which MakeAllowBalanceGroupSlim passes as one of its per-side sets.
        /// </summary>
        public static void MakeAllowMeasureSchemeListSlim(in bool allowTopObject, in DbSlimMeasureSchemeList dbMeasureSchemeList, in Dictionary<int, DbSlimMeasureScheme> allMeasureSchemes,
            in Dictionary<DbSlimMeasureSchemeList, DbSlimMeasureSchemeListItem[]> dictMeasureSchemeListItems, in HashSet<DbSlimMeasureSchemeList> allowMeasureSchemeLists, in HashSet<DbSlimMeasureScheme> allowMeasureSchemes)
        {
            if (allowTopObject)
            {
                allowMeasureSchemeLists.Add(dbMeasureSchemeList);
            }
            if (dictMeasureSchemeListItems.TryGetValue(dbMeasureSchemeList, out var dbMeasureSchemeListItems))
            {
                foreach (var item in dbMeasureSchemeListItems)
                {
                    allowMeasureSchemes.Add(allMeasureSchemes[item.MeasureSchemeId]);
                }
            }
        }

        /// <summary>
        /// Собрать СИ используемые в этой группе балансов
        /// </summary>
        /// <param name="dbBalanceGroup">Группа балансов</param>
        public static DbMeasureScheme[] CollectMeasureSchemesOfBalanceGroup(this DbBalanceGroup dbBalanceGroup)
        {
            // The caches and the result set are created fresh on every call, so nothing carries
            // over between calls. The result holds every scheme added during the walk, including
            // those of nested groups whose SubGroup flags allow a side.
            var measureSchemesInBalanceGroup1 = new Dictionary<DbBalanceGroup, DbMeasureScheme[]>();
            var measureSchemesInBalanceGroup2 = new Dictionary<DbBalanceGroup, DbMeasureScheme[]>();
            var hashMeasureSchemes = new HashSet<DbMeasureScheme>();
            CollectMeasureSchemesOfBalanceGroupInternal(dbBalanceGroup, ref measureSchemesInBalanceGroup1,
                ref measureSchemesInBalanceGroup2, ref hashMeasureSchemes);
            return hashMeasureSchemes.ToArray();
        }

        /// <summary>
        /// Собрать СИ используемые в этой группе балансов
        /// </summary>
        /// <param name="dbBalanceGroup">Группа балансов</param>
        public static Dictionary<DbMeasureScheme, BalanceSubGroupEnum> CollectMeasureSchemesDictOfBalanceGroup(DbBalanceGroup dbBalanceGroup)
        {
            // Runs the same walk as CollectMeasureSchemesOfBalanceGroup, then labels each scheme
            // by the side of the top group it was cached under.
            var measureSchemesInBalanceGroup1 = new Dictionary<DbBalanceGroup, DbMeasureScheme[]>();
            var measureSchemesInBalanceGroup2 = new Dictionary<DbBalanceGroup, DbMeasureScheme[]>();
            var hashMeasureSchemes = new HashSet<DbMeasureScheme>();
            CollectMeasureSchemesOfBalanceGroupInternal(dbBalanceGroup, ref measureSchemesInBalanceGroup1,
                ref measureSchemesInBalanceGroup2, ref hashMeasureSchemes);
            var dict = new Dictionary<DbMeasureScheme, BalanceSubGroupEnum>();
            // The source side is read first, so each scheme found there starts as Sources.
            if (measureSchemesInBalanceGroup1.TryGetValue(dbBalanceGroup, out var ms1))
            {
                if (ms1.Length != 0)
                {
                    foreach (var measureScheme in ms1)
                    {
                        dict[measureScheme] = BalanceSubGroupEnum.Sources;
                    }
                }
            }
            if (measureSchemesInBalanceGroup2.TryGetValue(dbBalanceGroup, out var ms2))
            {
                if (ms2.Length != 0)
                {
                    foreach (var measureScheme in ms2)
                    {
                        // A scheme already tagged Sources gets Consumers OR-ed in, so a scheme on
                        // both sides ends as Sources | Consumers. A scheme only on the consumer
                        // side gets Consumers alone.
                        dict[measureScheme] = dict.TryGetValue(measureScheme, out var old) ? old | BalanceSubGroupEnum.Consumers : BalanceSubGroupEnum.Consumers;
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Loads every balance group item, measure scheme and measure-scheme list item from the
        /// group's Session and groups them by parent, so the recursive walk reads dictionaries
        /// instead of querying per group. The cost therefore grows with table size, not group size.
        /// The walk then starts with allowTopObject true and BalanceSubGroupEnum.All, filling the
        /// caller's caches and allowMeasureSchemes by reference.
        /// </summary>
        private static void CollectMeasureSchemesOfBalanceGroupInternal(DbBalanceGroup dbBalanceGroup, ref Dictionary<DbBalanceGroup, DbMeasureScheme[]> measureSchemesInBalanceGroup1,
            ref Dictionary<DbBalanceGroup, DbMeasureScheme[]> measureSchemesInBalanceGroup2, ref HashSet<DbMeasureScheme> allowMeasureSchemes)
        {

            // ToArray runs each query before GroupBy and ToDictionary, so the grouping happens in
            // memory, and each key is the parent object the rows reference.
            var dictBalanceGroupItems = dbBalanceGroup.Session.Query<DbBalanceGroupItem>().ToArray().GroupBy(it => it.ParentBalanceGroupId).ToDictionary(c => c.Key, c => c.ToArray());
            var dictNodeMeasureSchemes = dbBalanceGroup.Session.Query<DbMeasureScheme>().ToArray().GroupBy(c => c.NodeId).ToDictionary(c => c.Key, c => c.ToArray());
            var dictMeasureSchemeListItems = dbBalanceGroup.Session.Query<DbMeasureSchemeListItem>().ToArray().GroupBy(it => it.MeasureSchemeListId).ToDictionary(c => c.Key, c => c.ToArray());

            var allowBalanceGroups = new HashSet<DbBalanceGroup>();
            var allowNodes = new HashSet<DbNode>();
            var allowMeasureSchemeLists = new HashSet<DbMeasureSchemeList>();
            // Holds group Ids rather than objects, since MakeAllowBalanceGroup marks and checks
            // groups by Id.
            var invocationStack = new HashSet<int>();
            MakeAllowBalanceGroup(true, BalanceSubGroupEnum.All, dbBalanceGroup, ref dictBalanceGroupItems, ref dictMeasureSchemeListItems, ref dictNodeMeasureSchemes,
                ref measureSchemesInBalanceGroup1, ref measureSchemesInBalanceGroup2,
                ref allowBalanceGroups, ref allowNodes, ref allowMeasureSchemeLists, ref allowMeasureSchemes, in invocationStack);
        }

        /// <summary>
        /// Decides bottom-up whether a group counts as allowed. It returns true at once if the
        /// group is already in allowBalanceGroups. Otherwise every item's scheme, list or node must
        /// already be in the matching allow set, and every nested group must be allowed or provable
        /// recursively. On success the group is added, so later checks stop early; on failure it is
        /// not added, though nested groups proven on the way stay added. Items with none of the
        /// four references set are ignored.
        /// </summary>
        public static bool MakeAllowBalanceGroupByChilds(HashSet<DbBalanceGroup> stackBalanceGroups, KeyValuePair<DbBalanceGroup, DbBalanceGroupItem[]> entry,
            ref Dictionary<DbBalanceGroup, DbBalanceGroupItem[]> dictBalanceGroupItems, ref HashSet<DbBalanceGroup> allowBalanceGroups,
            ref HashSet<DbNode> allowNodes, ref HashSet<DbMeasureSchemeList> allowMeasureSchemeLists, ref HashSet<DbMeasureScheme> allowMeasureSchemes)
        {
            if (allowBalanceGroups.Contains(entry.Key))
            {
                return true;
            }
            // An empty item array never qualifies, so a group without items cannot be allowed
            // through its children.
            if (entry.Value.Length == 0)
            {
                return false;
            }
            // The top call may pass null; one set is then created and shared by all recursive
            // calls. Entries are not removed on return, so a caller reusing the set keeps earlier
            // groups marked.
            stackBalanceGroups ??= new HashSet<DbBalanceGroup>();
            stackBalanceGroups.Add(entry.Key);
            foreach (var item in entry.Value)
            {
                if (item.MeasureSchemeId != null)
                {
                    // The item's MeasureSchemeId object is compared against allowMeasureSchemes,
                    // and the first item that is not allowed ends the whole check with false.
                    if (!allowMeasureSchemes.Contains(item.MeasureSchemeId))
                    {
                        return false;
                    }
                    continue;
                }
                else if (item.MeasureSchemeListId != null)
                {
                    if (!allowMeasureSchemeLists.Contains(item.MeasureSchemeListId))
                    {
                        return false;
                    }
                    continue;
                }
                else if (item.NodeId != null)
                {
                    if (!allowNodes.Contains(item.NodeId))
                    {
                        return false;
                    }
                    continue;
                }
                else if (item.BalanceGroupId != null)
                {
                    if (allowBalanceGroups.Contains(item.BalanceGroupId))
                    {
                        continue;
                    }
                    // A nested group already on the stack closes a cycle, so the check fails
                    // instead of recursing forever.
                    if (stackBalanceGroups.Contains(item.BalanceGroupId))
                    {
                        return false;
                    }
                    // FirstOrDefault scans the dictionary linearly. When no key matches, it
                    // returns a default pair whose Key is null, meaning the nested group has no
                    // items and so fails, in line with the empty-array rule above.
                    var itemParent = dictBalanceGroupItems.FirstOrDefault(c => c.Key == item.BalanceGroupId);
                    if (itemParent.Key != null)
                    {
                        if (!MakeAllowBalanceGroupByChilds(stackBalanceGroups, itemParent, ref dictBalanceGroupItems,
                            ref allowBalanceGroups, ref allowNodes, ref allowMeasureSchemeLists, ref allowMeasureSchemes))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            allowBalanceGroups.Add(entry.Key);
            return true;
        }

        /// <summary>
        /// Заполнить список СИ, которые могут попадать в эту группу
        /// </summary>
        /// <param name="allowTopObject">Разрешено текущему объекту</param>
        /// <param name="allowSubGroups">Какие под-группы разрешены (в том числе и "рекурсивно")</param>
        /// <param name="dbBalanceGroup">Группа балансов</param>
        /// <param name="allowMeasureSchemes">Разрешить эти СИ</param>
        public static void MakeAllowBalanceGroup(bool allowTopObject, BalanceSubGroupEnum allowSubGroups, DbBalanceGroup dbBalanceGroup,
            ref Dictionary<DbBalanceGroup, DbBalanceGroupItem[]> dictBalanceGroupItems, ref Dictionary<DbMeasureSchemeList, DbMeasureSchemeListItem[]> dictMeasureSchemeListItems,
            ref Dictionary<DbNode, DbMeasureScheme[]> dictNodeMeasureSchemes, ref Dictionary<DbBalanceGroup, DbMeasureScheme[]> measureSchemesInBalanceGroup1, ref Dictionary<DbBalanceGroup, DbMeasureScheme[]> measureSchemesInBalanceGroup2,
            ref HashSet<DbBalanceGroup> allowBalanceGroups, ref HashSet<DbNode> allowNodes, ref HashSet<DbMeasureSchemeList> allowMeasureSchemeLists, ref HashSet<DbMeasureScheme> allowMeasureSchemes,
            in HashSet<int> invocationStack)
        {
            // Works like MakeAllowBalanceGroupSlim, but items carry object references instead of
            // ids, so no lookup dictionaries are needed, and the cycle guard stores group Ids.
            if (allowTopObject)
            {
                allowBalanceGroups.Add(dbBalanceGroup);
            }
            if (dictBalanceGroupItems.TryGetValue(dbBalanceGroup, out var dbBalanceGroupItems))
            { // группа не пуста
                var measureSchemesWithBG_1 = new HashSet<DbMeasureScheme>();
                var measureSchemesWithBG_2 = new HashSet<DbMeasureScheme>();
                // Unlike the slim walk, a group goes on invocationStack only when it has items; a
                // group without items has nothing to recurse into anyway.
                invocationStack.Add(dbBalanceGroup.Id);
                foreach (var item in dbBalanceGroupItems)
                {
                    // MeasureSchemeId holds the scheme object itself and is added directly to the
                    // side chosen by IsSource.
                    if (item.MeasureSchemeId != null)
                    {
                        if (item.IsSource)
                        {
                            measureSchemesWithBG_1.Add(item.MeasureSchemeId);
                        }
                        else
                        {
                            measureSchemesWithBG_2.Add(item.MeasureSchemeId);
                        }
                    }
                    else if (item.MeasureSchemeListId != null)
                    {
                        if (item.IsSource)
                        {
                            // The list's schemes go into the local side set, and the list is
                            // recorded only when that side's flag is in allowSubGroups.
                            MakeAllowMeasureSchemeList(allowSubGroups.HasFlag(BalanceSubGroupEnum.Sources), item.MeasureSchemeListId, ref dictMeasureSchemeListItems, ref allowMeasureSchemeLists, ref measureSchemesWithBG_1);
                        }
                        else
                        {
                            MakeAllowMeasureSchemeList(allowSubGroups.HasFlag(BalanceSubGroupEnum.Consumers), item.MeasureSchemeListId, ref dictMeasureSchemeListItems, ref allowMeasureSchemeLists, ref measureSchemesWithBG_2);
                        }
                    }
                    else if (item.NodeId != null)
                    {
                        if (item.IsSource)
                        {
                            MakeAllowNode(allowSubGroups.HasFlag(BalanceSubGroupEnum.Sources), item.NodeId, ref dictNodeMeasureSchemes, ref allowNodes, ref measureSchemesWithBG_1);
                        }
                        else
                        {
                            MakeAllowNode(allowSubGroups.HasFlag(BalanceSubGroupEnum.Consumers), item.NodeId, ref dictNodeMeasureSchemes, ref allowNodes, ref measureSchemesWithBG_2);
                        }
                    }
                    else if (item.BalanceGroupId != null)
                    {
                        // Applies the cycle guard by Id, then the allowBalanceGroups check. Either
                        // way, the merge below runs on whatever arrays are already cached for the
                        // nested group.
                        if (!invocationStack.Contains(item.BalanceGroupId.Id))
                        {
                            if (!allowBalanceGroups.Contains(item.BalanceGroupId))
                            {
                                MakeAllowBalanceGroup(false, (BalanceSubGroupEnum)item.SubGroup, item.BalanceGroupId, ref dictBalanceGroupItems, ref dictMeasureSchemeListItems, ref dictNodeMeasureSchemes,
                                    ref measureSchemesInBalanceGroup1, ref measureSchemesInBalanceGroup2,
                                    ref allowBalanceGroups, ref allowNodes, ref allowMeasureSchemeLists, ref allowMeasureSchemes,
                                    in invocationStack);
                            }
                        }
                        // Uses the same side mapping as the slim walk: SubGroup selects the
                        // child's sides, and IsSource selects the side of this group that receives
                        // them.
                        if (((BalanceSubGroupEnum)item.SubGroup).HasFlag(BalanceSubGroupEnum.Sources))
                        {
                            if (measureSchemesInBalanceGroup1.TryGetValue(item.BalanceGroupId, out var listSources))
                            {
                                if (listSources.Length != 0)
                                {
                                    if (item.IsSource)
                                    {
                                        measureSchemesWithBG_1.AddRange(listSources);
                                    }
                                    else
                                    {
                                        measureSchemesWithBG_2.AddRange(listSources);
                                    }
                                }
                            }
                        }
                        if (((BalanceSubGroupEnum)item.SubGroup).HasFlag(BalanceSubGroupEnum.Consumers))
                        {
                            if (measureSchemesInBalanceGroup2.TryGetValue(item.BalanceGroupId, out var listConsumers))
                            {
                                if (listConsumers.Length != 0)
                                {
                                    if (item.IsSource)
                                    {
                                        measureSchemesWithBG_1.AddRange(listConsumers);
                                    }
                                    else
                                    {
                                        measureSchemesWithBG_2.AddRange(listConsumers);
                                    }
                                }
                            }
                        }
                    }
                }
                // Cached under this group even when the side is not allowed;
                // CollectMeasureSchemesDictOfBalanceGroup reads these top-group arrays back.
                measureSchemesInBalanceGroup1[dbBalanceGroup] = measureSchemesWithBG_1.ToArray();
                if (allowSubGroups.HasFlag(BalanceSubGroupEnum.Sources))
                {   // добавить в разрешённые
                    allowMeasureSchemes.AddRange(measureSchemesWithBG_1);
                }
                measureSchemesInBalanceGroup2[dbBalanceGroup] = measureSchemesWithBG_2.ToArray();
                if (allowSubGroups.HasFlag(BalanceSubGroupEnum.Consumers))
                {   // добавить в разрешённые
                    allowMeasureSchemes.AddRange(measureSchemesWithBG_2);
                }
            }
        }

        /// <summary>
        /// Works like MakeAllowNodeSlim. The node's schemes come from dictNodeMeasureSchemes, which
        /// CollectMeasureSchemesOfBalanceGroupInternal builds by grouping schemes on NodeId.
        /// </summary>
        public static void MakeAllowNode(bool allowTopObject, DbNode dbNode, ref Dictionary<DbNode, DbMeasureScheme[]> dictNodeMeasureSchemes,
            ref HashSet<DbNode> allowNodes, ref HashSet<DbMeasureScheme> allowMeasureSchemes)
        {
            if (allowTopObject)
            {
                allowNodes.Add(dbNode);
            }
            if (dictNodeMeasureSchemes.TryGetValue(dbNode, out var dbMeasureSchemes))
            {
                allowMeasureSchemes.AddRange(dbMeasureSchemes);
            }
        }

        /// <summary>
        /// Заполнить список СИ, которые могут попадать в эту группу
        /// </summary>
        /// <param name="allowTopObject">Разрешено текущему объекту</param>
        /// <param name="dbMeasureSchemeGroup">Группа СИ</param>
        /// <param name="dictMeasureSchemeGroupItems">Элементы групп СИ</param>
        /// <param name="allowMeasureSchemeGroups">Найденные группы СИ</param>
        /// <param name="allowMeasureSchemes">Найденные СИ</param>
        public static void MakeAllowMeasureSchemeGroup(bool allowTopObject, DbMeasureSchemeGroup dbMeasureSchemeGroup, ref Dictionary<DbMeasureSchemeGroup, DbMeasureSchemeGroupItem[]> dictMeasureSchemeGroupItems,
            ref HashSet<DbMeasureSchemeGroup> allowMeasureSchemeGroups, ref HashSet<DbMeasureScheme> allowMeasureSchemes)
        {
            // Records the group when allowTopObject is set, then adds each item's MeasureSchemeId
            // object straight to allowMeasureSchemes. A group with no entry in the dictionary adds
            // nothing.
            if (allowTopObject)
            {
                allowMeasureSchemeGroups.Add(dbMeasureSchemeGroup);
            }
            if (dictMeasureSchemeGroupItems.TryGetValue(dbMeasureSchemeGroup, out var dbMeasureSchemeGroupItems))
            {
                foreach (var item in dbMeasureSchemeGroupItems)
                {
                    allowMeasureSchemes.Add(item.MeasureSchemeId);
                }
            }
        }

        /// <summary>
        /// Works like MakeAllowMeasureSchemeListSlim. When MakeAllowBalanceGroup calls it,
        /// allowMeasureSchemes is the per-side set of the calling group, not the walk's result set.
        /// </summary>
        public static void MakeAllowMeasureSchemeList(bool allowTopObject, DbMeasureSchemeList dbMeasureSchemeList, ref Dictionary<DbMeasureSchemeList, DbMeasureSchemeListItem[]> dictMeasureSchemeListItems,
            ref HashSet<DbMeasureSchemeList> allowMeasureSchemeLists, ref HashSet<DbMeasureScheme> allowMeasureSchemes)
        {
            if (allowTopObject)
            {
                allowMeasureSchemeLists.Add(dbMeasureSchemeList);
            }
            if (dictMeasureSchemeListItems.TryGetValue(dbMeasureSchemeList, out var dbMeasureSchemeListItems))
            {
                foreach (var item in dbMeasureSchemeListItems)
                {
                    allowMeasureSchemes.Add(item.MeasureSchemeId);
                }
            }
        }
    }
}
