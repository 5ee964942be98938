/*
 * Turns a selection of objects into sets of ids and loaded records for equipment, equipment lists,
 * measure schemes, measure scheme lists and nodes. The objects are copied into a list once, in the
 * constructor. Each id set is built on first read by passing every selected object through a
 * per-kind mapper that asks StatusInfo.Default for related ids, and the results are merged so
 * duplicates collapse. The sets are then kept for the life of the instance, so later changes in
 * StatusInfo are not picked up. The session-taking methods turn a cached id set into records, and
 * the Has properties give yes/no checks over the equipment and scheme sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.EquipList;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspSelectedData
    {
        /// <summary>
        /// These fields back the matching public properties. Null means not yet computed, and no
        /// shown code clears them, so each set is computed at most once per instance.
        /// </summary>
        private HashSet<Int32> totalEquipIds;
        private HashSet<Int32> equipListIds;
        private HashSet<Int32> totalMeasureSchemeIds;
        private HashSet<Int32> measureSchemeListIds;
        private HashSet<Int32> totalNodeIds;

        public List<object> Objects { get; private set; }

        /// <summary>
        /// A null argument leaves Objects null. Every id set then comes out empty and SingleObject
        /// returns null, rather than throwing.
        /// </summary>
        public VspSelectedData(IEnumerable<object> objects)
        {
            if (objects != null)
            {
                Objects = objects.ToList();
            }
        }

        /// <summary>
        /// Returns the object only when exactly one is selected. Zero objects, several objects or a
        /// null list all give null.
        /// </summary>
        public object SingleObject
        {
            get
            {
                if (Objects != null && Objects.Count == 1)
                {
                    return Objects[0];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Callers receive the cached set itself, not a copy. Adding to it or removing from it
        /// changes what every later reader of this property sees.
        /// </summary>
        public HashSet<int> TotalEquipIds
        {
            get
            {
                if (totalEquipIds == null)
                {
                    totalEquipIds = GetTotalEquipIds();
                }
                return totalEquipIds;
            }
        }

        public HashSet<int> EquipListIds
        {
            get
            {
                if (equipListIds == null)
                {
                    equipListIds = GetEquipListIds();
                }
                return equipListIds;
            }
        }

        public HashSet<int> TotalMeasureSchemeIds
        {
            get
            {
                if (totalMeasureSchemeIds == null)
                {
                    totalMeasureSchemeIds = GetTotalMeasureSchemeIds();
                }
                return totalMeasureSchemeIds;
            }
        }

        public HashSet<int> MeasureSchemeListIds
        {
            get
            {
                if (measureSchemeListIds == null)
                {
                    measureSchemeListIds = GetMeasureSchemeListIds();
                }
                return measureSchemeListIds;
            }
        }

        /// <summary>
        /// Only DbNode objects and the AllAddresses marker add node ids. Any other selection leaves
        /// this set empty.
        /// </summary>
        public HashSet<int> TotalNodeIds
        {
            get
            {
                if (totalNodeIds == null)
                {
                    totalNodeIds = GetNodeIds();
                }
                return totalNodeIds;
            }
        }

        /// <summary>
        /// Loads all records for TotalEquipIds with one GetObjectsByKey call, passing true so XPO
        /// reads them from the database. Ids with no matching record come back null and are
        /// dropped, so the result can be smaller than the id set. An empty id set skips the query
        /// entirely.
        /// </summary>
        public HashSet<DbEquip> TotalEquips(DevExpress.Xpo.Session session)
        {
            HashSet<DbEquip> res = new HashSet<DbEquip>();
            if (TotalEquipIds.Count > 0)
            {
                res.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, TotalEquipIds.ToArray(), true)
                    .Cast<DbEquip>().Where(it=> it != null));
            }
            return res;
        }

        /// <summary>
        /// Same load-and-drop-nulls pattern as TotalEquips, applied to the equipment list ids.
        /// </summary>
        public HashSet<DbEquipList> EquipLists(DevExpress.Xpo.Session session)
        {
            HashSet<DbEquipList> res = new HashSet<DbEquipList>();
            if (EquipListIds.Count > 0)
            {
                res.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipList, EquipListIds.ToArray(), true)
                    .Cast<DbEquipList>().Where(it => it != null));
            }
            return res;
        }

        public HashSet<DbMeasureScheme> TotalMeasureSchemes(DevExpress.Xpo.Session session)
        {
            HashSet<DbMeasureScheme> res = new HashSet<DbMeasureScheme>();
            if (TotalMeasureSchemeIds.Count > 0)
            {
                res.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, TotalMeasureSchemeIds.ToArray(), true)
                    .Cast<DbMeasureScheme>().Where(it => it != null));
            }
            return res;
        }

        public HashSet<DbMeasureSchemeList> MeasureSchemeLists(DevExpress.Xpo.Session session)
        {
            HashSet<DbMeasureSchemeList> res = new HashSet<DbMeasureSchemeList>();
            if (MeasureSchemeListIds.Count > 0)
            {
                res.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureSchemeList, MeasureSchemeListIds.ToArray(), true)
                    .Cast<DbMeasureSchemeList>().Where(it => it != null));
            }
            return res;
        }

        public HashSet<DbNode> TotalNodes(DevExpress.Xpo.Session session)
        {
            HashSet<DbNode> res = new HashSet<DbNode>();
            if (TotalNodeIds.Count > 0)
            {
                res.AddRange(session.GetObjectsByKey(VspDataHelper.XpoClasses.DbNode, TotalNodeIds.ToArray(), true)
                    .Cast<DbNode>().Where(it => it != null));
            }
            return res;
        }

        /// <summary>
        /// Unions the equipment ids of every selected object. An object whose mapper returns null
        /// adds nothing, so unrecognised objects give an empty set rather than null.
        /// </summary>
        private HashSet<Int32> GetTotalEquipIds()
        {
            HashSet<int> ret = new HashSet<int>();
            if (Objects != null && Objects.Count() > 0)
            {
                int[] ids = null;
                foreach (object obj in Objects)
                {
                    ids = GetEquipIds(obj);
                    if (ids != null)
                    {
                        ret.AddRange(ids);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same union pattern as GetTotalEquipIds. Only equipment lists and the AllEquipLists
        /// marker contribute.
        /// </summary>
        private HashSet<Int32> GetEquipListIds()
        {
            HashSet<int> ret = new HashSet<int>();
            if (Objects != null && Objects.Count() > 0)
            {
                int[] ids = null;
                foreach (object obj in Objects)
                {
                    ids = GetEquipListIdsFromObject(obj);
                    if (ids != null)
                    {
                        ret.AddRange(ids);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same union pattern, over measure scheme ids taken from addresses, nodes, schemes, scheme
        /// lists and their markers.
        /// </summary>
        private HashSet<Int32> GetTotalMeasureSchemeIds()
        {
            HashSet<int> ret = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (object obj in Objects)
                {
                    ids = GetMeasureSchemeIdsFromObject(obj);
                    if (ids != null)
                    {
                        ret.AddRange(ids);
                    }
                }
            }
            return ret;
        }

        private HashSet<Int32> GetMeasureSchemeListIds()
        {
            HashSet<int> ret = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (object obj in Objects)
                {
                    ids = GetMeasureSchemeListIdsFromObject(obj);
                    if (ids != null)
                    {
                        ret.AddRange(ids);
                    }
                }
            }
            return ret;
        }

        private HashSet<Int32> GetNodeIds()
        {
            HashSet<int> ret = new HashSet<int>();
            if (Objects != null && Objects.Count > 0)
            {
                int[] ids = null;
                foreach (object obj in Objects)
                {
                    ids = GetNodeIdsFromObject(obj);
                    if (ids != null)
                    {
                        ret.AddRange(ids);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps one selected object to the equipment ids it stands for, or returns null when it
        /// covers none. Markers are matched by reference against the SpecialType values. Single
        /// equipment items are kept only if IsAllowedEquip accepts them.
        /// </summary>
        private Int32[] GetEquipIds(object c)
        {
            Int32[] ret = null;
            if (c == SpecialType.All)
            {
                ret = StatusInfo.Default.GetAllEquips();
            }
            else if (c == SpecialType.AllEquipLists)
            {
            }
            else if (c is DbEquip)
            {
                if (StatusInfo.Default.IsAllowedEquip((c as DbEquip).Id))
                {
                    ret = new[] { (c as DbEquip).Id };
                }
            }
            else if (c is DbGroupConnection)
            {
                // Returns the lookup result as given, including null, without the IsAllowedEquip
                // check that single items get.
                return StatusInfo.Default.GetEquipsByGroupConnection((c as DbGroupConnection).Id);
            }
            else if (c is DbSystemNode)
            {
                // A system node expands in two steps: first to its group connections, then to each
                // connection's equipment, merged so shared items appear once. For example,
                // connections 1 and 2 with equipment {10,11} and {11,12} give {10,11,12}. If
                // nothing is found, ret stays null rather than becoming an empty array.
                var ids = StatusInfo.Default.GetGroupConnectionsBySystemNode((c as DbSystemNode).Id);
                if (ids != null)
                {
                    HashSet<Int32> tmp = new HashSet<int>();
                    foreach (Int32 groupConnId in ids)
                    {
                        var ids2 = StatusInfo.Default.GetEquipsByGroupConnection(groupConnId);
                        if (ids2 != null)
                        {
                            tmp.AddRange(ids2);
                        }
                    }
                    if (tmp.Count > 0)
                    {
                        ret = tmp.ToArray();
                    }
                }
            }
            else if (c is DbEquipList)
            {
                ret = StatusInfo.Default.GetEquipsByEquipList((c as DbEquipList).Id);
            }
            else if (c is WrapEquipListItem)
            {
                if (StatusInfo.Default.IsAllowedEquip((c as WrapEquipListItem).EquipId))
                {
                    ret = new[] { (c as WrapEquipListItem).EquipId };
                }
            }
            else if (c is DbSystemMessage)
            {
                // The equipment id on a system message is optional, and a message without one maps
                // to no equipment.
                var t = c as DbSystemMessage;
                if (t.EquipId != null)
                {
                    if (StatusInfo.Default.IsAllowedEquip(t.EquipId.Value))
                    {
                        ret = new[] { t.EquipId.Value };
                    }
                }
            }
            else if (c is SystemMessageStatusDef)
            {
                var t = c as SystemMessageStatusDef;
                if (t.EquipId != null)
                {
                    if (StatusInfo.Default.IsAllowedEquip(t.EquipId.Value))
                    {
                        ret = new[] { t.EquipId.Value };
                    }
                }
            }
            else if(c == SpecialType.AllAddresses || c == SpecialType.AllListsOfSchemes || c is DbAddress || c is DbNode || c is DbMeasureScheme || c is DbMeasureSchemeList
                || c is WrapMeasureSchemeListItem)
            {
                // Address, node, scheme and scheme-list selections reach equipment through their
                // measure schemes. Each scheme id is mapped to its equipment, schemes without
                // equipment are skipped, and duplicates merge. For example, schemes 5, 6 and 7
                // mapping to 10, none and 10 give {10}.
                var ids = GetMeasureSchemeIdsFromObject(c);
                if (ids != null)
                {
                    var tmp = new HashSet<Int32>();
                    foreach (Int32 id in ids)
                    {
                        var id2 = StatusInfo.Default.GetEquipByMeasureScheme(id);
                        if (id2 != null)
                        {
                            tmp.Add(id2.Value);
                        }
                    }
                    if (tmp.Count > 0)
                    {
                        ret = tmp.ToArray();
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Only the AllEquipLists marker or an allowed DbEquipList yields list ids. Everything
        /// else, including single equipment items, gives null.
        /// </summary>
        private Int32[] GetEquipListIdsFromObject(object c)
        {
            Int32[] ret = null;
            if (c == SpecialType.AllEquipLists)
            {
                ret = StatusInfo.Default.GetAllEquipLists();
            }
            else if (c is DbEquipList)
            {
                if (StatusInfo.Default.IsAllowedEquipList((c as DbEquipList).Id))
                {
                    ret = new[] { (c as DbEquipList).Id };
                }
            }
            return ret;
        }

        /// <summary>
        /// AllAddresses expands to every scheme, and an address expands recursively through
        /// StatusInfo. Node and scheme-list lookups are returned as given. Single schemes and list
        /// items are kept only when IsAllowedMeasureScheme accepts them.
        /// </summary>
        private Int32[] GetMeasureSchemeIdsFromObject(object c)
        {
            Int32[] ret = null;
            if (c == SpecialType.AllAddresses)
            {
                ret = StatusInfo.Default.GetAllMeasureSchemes();
            }
            else if (c == SpecialType.AllListsOfSchemes)
            {
            }
            else if (c is DbAddress)
            {
                ret = StatusInfo.Default.GetMeasureSchemesByAddressRecursive((c as DbAddress).Id);
            }
            else if (c is DbNode)
            {
                ret = StatusInfo.Default.GetMeasureSchemesByNode((c as DbNode).Id);
            }
            else if (c is DbMeasureScheme)
            {
                if (StatusInfo.Default.IsAllowedMeasureScheme((c as DbMeasureScheme).Id))
                {
                    ret = new[] { (c as DbMeasureScheme).Id };
                }
            }
            else if (c is DbMeasureSchemeList)
            {
                ret = StatusInfo.Default.GetMeasureSchemesByMeasureSchemeList((c as DbMeasureSchemeList).Id);
            }
            else if (c is WrapMeasureSchemeListItem)
            {
                if (StatusInfo.Default.IsAllowedMeasureScheme((c as WrapMeasureSchemeListItem).MeasureSchemeId))
                {
                    ret = new[] { (c as WrapMeasureSchemeListItem).MeasureSchemeId };
                }
            }
            return ret;
        }

        /// <summary>
        /// Mirrors GetEquipListIdsFromObject for measure scheme lists: only the AllListsOfSchemes
        /// marker or an allowed DbMeasureSchemeList yields ids.
        /// </summary>
        private Int32[] GetMeasureSchemeListIdsFromObject(object c)
        {
            Int32[] ret = null;
            if (c == SpecialType.AllListsOfSchemes)
            {
                ret = StatusInfo.Default.GetAllMeasureSchemeLists();
            }
            else if (c is DbMeasureSchemeList)
            {
                if (StatusInfo.Default.IsAllowedMeasureSchemeList((c as DbMeasureSchemeList).Id))
                {
                    ret = new[] { (c as DbMeasureSchemeList).Id };
                }
            }
            return ret;
        }

        private Int32[] GetNodeIdsFromObject(object c)
        {
            Int32[] ret = null;
            if (c == SpecialType.AllAddresses)
            {
                ret = StatusInfo.Default.GetAllNodes();
            }
            else if (c is DbNode)
            {
                // A node id is taken as is, with no allowed check, unlike the single-item cases in
                // the scheme and equipment mappers.
                ret = new[] { (c as DbNode).Id };
            }
            return ret;
        }

        /// <summary>
        /// Reading this computes and caches TotalEquipIds if that has not happened yet.
        /// </summary>
        public bool HasAnyEquip
        {
            get
            {
                return TotalEquipIds.Count > 0;
            }
        }

        /// <summary>
        /// Not cached: each read opens a new unit of work and loads the equipment one by one. It
        /// stops at the first item whose type, found by the numeric code of its EquipTypeId, has at
        /// least one archive. Missing records and unknown types are skipped, and an empty set gives
        /// false. The set is unordered, so which record ends the loop can vary, but the answer does
        /// not.
        /// </summary>
        public bool HasAnyEquipWithArchives
        {
            get
            {
                bool ret = false;
                using (var session = VspClient.Default.CreateUnitOfWork(false))
                {
                    foreach (Int32 id in TotalEquipIds)
                    {
                        var obj = session.GetObjectByKey<DbEquip>(id, true);
                        if (obj != null)
                        {
                            EquipTypeInfo etInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)obj.EquipTypeId.Code);
                            if (etInfo != null && etInfo.Archives.Count > 0)
                            {
                                ret = true;
                                break;
                            }
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Reading this computes and caches TotalMeasureSchemeIds on first use.
        /// </summary>
        public bool HasAnyMeasureScheme
        {
            get
            {
                return TotalMeasureSchemeIds.Count > 0;
            }
        }
    }
}
