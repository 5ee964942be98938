/*
 * Models a named list of equipment and its entries. WrapEquipList loads its entries once from
 * DbEquipListItem rows and, on save, writes its own name before asking each entry to save itself,
 * so every entry can point at the list's row. WrapEquipListItem is mostly a read-only, flattened
 * view of one DbEquip: FillData builds display strings, Id arrays and edit times from the
 * equipment, its connection, its measure schemes and their nodes. An entry marked removed takes
 * itself out of its parent's set while saving.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using Google.Protobuf.WellKnownTypes;
using System.Linq;
using DevExpress.Xpo;
using System.Text.Json.Serialization;

namespace ObvaTo.Services
{
    public class WrapEquipList : WrapObjectEx, INameProvider
    {
        public new DbEquipList Object { get => (DbEquipList)base.Object; protected set => base.Object = value; }

        public string Name { get; set; }
        public HashSet<WrapEquipListItem> WrapEquipListItems { get; private set; }

        /// <summary>
        /// A null row gives an empty, unnamed list whose row is created on first save.
        /// </summary>
        public WrapEquipList(DbEquipList obj = null):base(obj)
        {
            WrapEquipListItems = new HashSet<WrapEquipListItem>();
            if(obj != null)
            {
                this.Name = obj.Name;
            }
        }

        /// <summary>
        /// Items are added to the existing set without clearing it. If Object is null the flag
        /// stays false, so a later call after a row exists will still load.
        /// </summary>
        public override void LoadData(Session session)
        {
            if (!IsDataLoaded)
                if (Object != null)
                {
                    foreach (var equipListItem in session.Query<DbEquipListItem>().Where(it => it.EquipListId == Object))
                        WrapEquipListItems.Add(new WrapEquipListItem(this, equipListItem));
                    IsDataLoaded = true;
                }
        }

        /// <summary>
        /// A removed list returns before its entries are visited, so their own SaveData does not
        /// run.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (this.IsRemoved)
            {
                if (!saveAs)
                    Delete();
                return;
            }
            else
            {
                if (saveAs || this.Object == null)
                {
                    Object = new DbEquipList(session);
                }

                Object.Name = Name;
                session.Save(Object);
            }

            //WrapEquipListItems
            foreach (var group in WrapEquipListItems.ToArray())
            {
                // No args are passed; entries take their parent row from WrapEquipList instead.
                group.SaveData(session, saveAs);
            }
        }
    }

    public class WrapEquipListItem : WrapObjectEx
    {
        public new DbEquipListItem Object { get => (DbEquipListItem)base.Object; protected set => base.Object = value; }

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
        public string MeasureSchemes { get; private set; }
        public string EndPoint { get; private set; }
        public string Note { get; private set; }
        public string SystemNodeName { get; private set; }

        public DateTime? TimeCreate { get; private set; }
        public DateTime? TimeLastEdit { get; private set; }
        public DateTime? MeasureSchemeTimeCreate { get; private set; }
        public DateTime? MeasureSchemeTimeLastEdit { get; private set; }

        public string UserNameLastEdit { get; private set; }

        public string SchemeSystemTypes { get; private set; }

        /// <summary>
        /// Starts with no row, so the first SaveData creates a DbEquipListItem for this equipment.
        /// </summary>
        public WrapEquipListItem(WrapEquipList wrapEquipList, DbEquip equip) : base(null)
        {
            this.WrapEquipList = wrapEquipList;
            FillData(equip);
        }

        public WrapEquipListItem(WrapEquipList wrapEquipList, DbEquipListItem obj) : base(obj)
        {
            this.WrapEquipList = wrapEquipList;
            FillData(obj);
        }

        /// <summary>
        /// Needs WrapEquipList.Object already set, which the list's SaveData does before looping.
        /// Only the list and equipment links are written, and Save is not called here.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                WrapEquipList.WrapEquipListItems.Remove(this);
                if (!saveAs)
                    Delete();
                return;
            }

            if (saveAs || Object == null)
                Object = new DbEquipListItem(session);

            Object.EquipListId = WrapEquipList.Object;
            Object.EquipId = session.GetObjectByKey<DbEquip>(EquipId, true);
        }

        /// <summary>
        /// Swaps the underlying row without refilling the displayed fields.
        /// </summary>
        public void Assign(DbEquipListItem dbEquipListItem)
        {
            Object = dbEquipListItem;
        }

        /// <summary>
        /// Reads everything from the equipment the entry points to.
        /// </summary>
        public void FillData(DbEquipListItem equipList)
        {
            FillData(equipList.EquipId);
        }

        /// <summary>
        /// Every derived field is reset first, so refilling from other equipment leaves no stale
        /// values. GroupConnectionId and its SystemNodeId must be set, as both are dereferenced.
        /// </summary>
        public void FillData(DbEquip equip)
        {
            EquipId = equip.Id;
            GroupConnectionId = equip.GroupConnectionId.Id;
            SystemNodeId = equip.GroupConnectionId.SystemNodeId.Id;

            Name = equip.FullName;
            EndPoint = ConnectionTypeHelper.GetGroupConnectionDescription(equip.GroupConnectionId);
            Note = equip.Note;
            SystemNodeName = equip.GroupConnectionId.SystemNodeId.Name;

            TimeCreate = SessionExtensions.DateTimeToLocal(equip.TimeCreateUtc);
            TimeLastEdit = SessionExtensions.DateTimeToLocal(equip.TimeLastEditUtc);

            UserIdLastEdit = null;
            UserNameLastEdit = null;

            NodeIds = null;
            AddressIds = null;

            // Collects distinct last editors from the equipment and all its measure schemes for
            // the combined user fields below.
            HashSet<DbUser> users = new HashSet<DbUser>();

            if (equip.UserIdLastEdit != null) users.Add(equip.UserIdLastEdit);

            // When no scheme Ids come back, every scheme-related field stays null.
            MeasureSchemeIds = StatusInfo.Default.GetMeasureSchemesByEquip(equip.Id);

            SchemeSystemTypes = null;
            MeasureSchemeTimeCreate = null;
            MeasureSchemeTimeLastEdit = null;
            Node = null;
            MeasureSchemes = null;

            if (MeasureSchemeIds != null)
            {
                // Sorting by EquipSystemNumber fixes the order of names in MeasureSchemes.
                DbMeasureScheme[] measureSchemes = equip.Session.GetObjectsByKeys<DbMeasureScheme>(MeasureSchemeIds).OrderBy(it => it.EquipSystemNumber).ToArray();
                if (measureSchemes.Length > 0)
                {
                    MeasureSchemes = String.Join("; ", measureSchemes.Select(it => it.Name));
                    // Each system type name appears once even when several schemes share it.
                    SchemeSystemTypes = StringHelper.Concat(measureSchemes.Select(it => SchemeHelper.GetSystemTypeName((SchemeSystemTypeEnum)it.SchemeId.SystemType)).Distinct().ToList(), "; ");

                    // The earliest creation and latest edit across schemes; with no dated scheme,
                    // Min and Max of nullable values give null.
                    MeasureSchemeTimeCreate = SessionExtensions.DateTimeToLocal(measureSchemes.Select(it => it.TimeCreateUtc).Where(it => it.HasValue).Min());
                    MeasureSchemeTimeLastEdit = SessionExtensions.DateTimeToLocal(measureSchemes.Select(it => it.TimeLastEditUtc).Where(it => it.HasValue).Max());

                    users.AddRange(measureSchemes.Select(it => it.UserIdLastEdit).Where(it => it != null));

                    HashSet<string> nodes = new HashSet<string>();
                    HashSet<int> addresses = new HashSet<int>();
                    // Distinct node rows give NodeIds, the node name list and the starting points
                    // for address walks.
                    var measureSchemesNodes = measureSchemes.Select(it => it.NodeId).Distinct().ToArray();
                    NodeIds = measureSchemesNodes.Select(it => it.Id).ToArray();
                    foreach (var n in measureSchemesNodes)
                    {
                        nodes.Add(n.FullName);

                        // Walks up the AddressId chain collecting every ancestor. Example: a node
                        // at address 7 whose parent is 3 with no parent adds 7 and 3.
                        var address = n.AddressId;
                        while (address != null)
                        {
                            addresses.Add(address.Id);
                            address = address.AddressId;
                        }
                    }
                    AddressIds = addresses.ToArray();

                    if (nodes.Count > 0)
                    {
                        Node = StringHelper.Concat(nodes.ToList(), "; ");
                    }
                }
            }

            // With no known editor both user fields stay null instead of holding empty values.
            if(users.Count > 0)
            {
                UserIdLastEdit = users.Select(it => it.Id).ToArray();
                UserNameLastEdit = StringHelper.Concat(users.Select(it => it.FullName).ToList(), "; ");
            }
        }
    }
}
