/*
 * Wraps one device entry of an equipment list for display and saving. Both constructors flatten
 * the device into read-only properties through FillData, which also gathers the device's
 * measurement schemes, their nodes, the address chains above those nodes and the users who last
 * edited the device or schemes. SaveData later writes the entry back through a given XPO session,
 * and the parent WrapEquipList supplies both the list object and the collection the entry leaves
 * when removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms.EquipList
{
    public class WrapEquipListItem : WrapObjectEx
    {
        #region Свойства

        /// <summary>
        /// Hides the base property with a typed view; it is null for an entry built from a bare
        /// device until SaveData creates the item.
        /// </summary>
        public new DbEquipListItem Object
        {
            get { return (DbEquipListItem)base.Object; }
            protected set { base.Object = value; }
        }
        public WrapEquipList WrapEquipList { get; private set; }
        public int EquipId { get; private set; }
        public int GroupConnectionId { get; private set; }
        public int SystemNodeId { get; private set; }
        public int[] UserIdLastEdit { get; private set; }
        public int[] MeasureSchemeIds { get; private set; }
        public int[] AddressIds { get; private set; }
        public int[] NodeIds { get; private set; }
        public string Name { get; private set; }
        public string Node { get; private set; }
        public string EndPoint { get; private set; }
        public string Note { get; private set; }
        public string SystemNodeName { get; private set; }
        public DateTime? TimeCreate { get; private set; }
        public DateTime? TimeLastEdit { get; private set; }
        public DateTime? MeasureSchemeTimeCreate { get; private set; }
        public DateTime? MeasureSchemeTimeLastEdit { get; private set; }
        public string UserNameLastEdit { get; private set; }
        public string SchemeSystemTypes { get; private set; }

        #endregion
        #region Конструкторы

        /// <summary>
        /// Passes null to the base, so the first SaveData that is not removing the entry creates a
        /// new DbEquipListItem.
        /// </summary>
        public WrapEquipListItem(WrapEquipList wrapEquipList, DbEquip equip) : base(null)
        {
            WrapEquipList = wrapEquipList;
            FillData(equip);
        }

        public WrapEquipListItem(WrapEquipList wrapEquipList, DbEquipListItem obj) : base(obj)
        {
            WrapEquipList = wrapEquipList;
            FillData(obj);
        }

        #endregion
        #region Сохранение

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // A removed entry leaves the parent's collection in either case, but with saveAs
            // Delete is skipped, so the stored item stays with its original list.
            if (IsRemoved)
            {
                WrapEquipList.WrapEquipListItems.Remove(this);
                if (!saveAs) Delete();
            }
            else
            {
                // A save-as always builds a fresh item so the existing record is not moved to the
                // new list.
                if (saveAs || Object == null) Object = new DbEquipListItem(session);
                Object.EquipListId = WrapEquipList.Object;
                // Loads the device by its Id from the target session, going to the data store,
                // instead of reusing the object read earlier.
                Object.EquipId = session.GetObjectByKey<DbEquip>(EquipId, true);
            }
        }

        #endregion

        #region Методы

        public void Assign(DbEquipListItem dbEquipListItem)
        {
            Object = dbEquipListItem;
        }

        public void FillData(DbEquipListItem equipList)
        {
            // Expects the item's device reference to be set.
            FillData(equipList.EquipId);
        }

        public void FillData(DbEquip equip)
        {
            EquipId = equip.Id;
            GroupConnectionId = equip.GroupConnectionId.Id;
            SystemNodeId = equip.GroupConnectionId.SystemNodeId.Id;
            Name = equip.FullName;
            EndPoint = ConnectionTypeHelper.GetGroupConnectionDescription(equip.GroupConnectionId);
            Note = equip.Note;
            SystemNodeName = equip.GroupConnectionId.SystemNodeId.Name;
            // The stored value is marked as UTC before ToLocalTime, so 10:00 stored shows as 13:00
            // on a UTC+3 machine.
            TimeCreate = equip.TimeCreateUtc.HasValue
                ? DateTime.SpecifyKind(equip.TimeCreateUtc.Value, DateTimeKind.Utc).ToLocalTime()
                : (DateTime?)null;
            TimeLastEdit = equip.TimeLastEditUtc.HasValue
                ? DateTime.SpecifyKind(equip.TimeLastEditUtc.Value, DateTimeKind.Utc).ToLocalTime()
                : (DateTime?)null;
            // Cleared first so a repeated FillData keeps nothing from the previous device.
            UserIdLastEdit = null;
            UserNameLastEdit = null;
            NodeIds = null;
            AddressIds = null;
            // The set keeps each user once: a device and two schemes all last edited by one user
            // give one name.
            var userSet = new HashSet<DbUser>();
            if (equip.UserIdLastEdit != null) userSet.Add(equip.UserIdLastEdit);

            MeasureSchemeIds = StatusInfo.Default.GetMeasureSchemesByEquip(equip.Id);
            SchemeSystemTypes = null;
            MeasureSchemeTimeCreate = null;
            MeasureSchemeTimeLastEdit = null;
            Node = null;
            // Null means the device has no schemes, and every scheme-derived property stays null.
            if (MeasureSchemeIds != null)
            {
                // Sorted by system number so the joined type names follow that order.
                var measureSchemes =
                    equip.Session.GetObjectsByKeys<DbMeasureScheme>(MeasureSchemeIds, true, false).OrderBy(it => it.EquipSystemNumber)
                        .ToArray();
                if (measureSchemes.Length > 0)
                {
                    SchemeSystemTypes = measureSchemes
                        .Select(it => SchemeHelper.GetSystemTypeName((SchemeSystemTypeEnum)it.SchemeId.SystemType)).ToList().Concat(", ", false);
                    // Only non-null values take part. If no scheme has a creation time, Min gives
                    // null. Like the device times, they are shown in local time.
                    MeasureSchemeTimeCreate = SessionExtensions.DateTimeToLocal(
                        measureSchemes.Select(it => it.TimeCreateUtc).Where(it => it.HasValue).Min());
                    MeasureSchemeTimeLastEdit = SessionExtensions.DateTimeToLocal(
                        measureSchemes.Select(it => it.TimeLastEditUtc).Where(it => it.HasValue).Max());
                    userSet.AddRange(measureSchemes.Select(it => it.UserIdLastEdit).Where(it => it != null));

                    var promNameSet = new HashSet<string>();
                    var addressSet = new HashSet<int>();
                    // A node shared by several schemes is handled once.
                    var nodeArray = measureSchemes.Select(it => it.NodeId).Distinct().ToArray();
                    NodeIds = nodeArray.Select(it => it.Id).ToArray();
                    foreach (var node in nodeArray)
                    {
                        promNameSet.Add(node.FullName);

                        // Climbs from the node's address through each parent address to the top;
                        // shared ancestors of different nodes are kept once by the set.
                        for (var addr = node.AddressId; addr != null; addr = addr.AddressId)
                        {
                            addressSet.Add(addr.Id);
                        }
                    }
                    AddressIds = addressSet.ToArray();

                    if (promNameSet.Count > 0)
                    {
                        Node = promNameSet.ToList().Concat(", ", false);
                    }
                }
            }
            if (userSet.Count > 0)
            {
                // Ids and names come from the same set, so both lists follow its enumeration
                // order.
                UserIdLastEdit = userSet.Select(it => it.Id).ToArray();
                UserNameLastEdit = userSet.Select(it => it.Name).ToList().Concat(", ", false);
            }
        }

        #endregion
    }
}
