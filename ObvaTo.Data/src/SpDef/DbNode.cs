/*
 * Persists a node in the Node table with its address, optional consumer, name, type, note,
 * nullable coordinates and a Hidden flag. It also exposes the collections of measure schemes,
 * equipment, files, map entries, users, balance items, properties and notification links that
 * reference it. Its computed members build text and lists from the address: FullName and
 * GetFullNameAsAddress put the address's full name in front of the node name, and AddressIds
 * returns the address chain ending with the node's own address.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
    [System.Reflection.Obfuscation]
    [Persistent("Node"), OptimisticLocking("RowVersion"), Indices("AddressId"), CustomAttribute("NotNull", "Name,Address")]
    public class DbNode : XPLiteObject, IIdProvider, ICoordObject {
        /// <summary>
        /// Joins the address's full name and the node name with a comma. For address "X" and name
        /// "Pump" it gives "X, Pump". With no address it gives the name alone, because the
        /// separator is added only after non-empty text.
        /// </summary>
        public string FullName {
            get {
                string s = AddressId != null ? AddressId.FullName : string.Empty;
                if(s != string.Empty)
                    s += ", ";
                s += Name;
                return s;
            }
        }
        /// <summary>
        /// Unlike FullName, this appends the name only when the caller does not ask to hide it, the
        /// node is not Hidden and StringHelper.IsNullOrEmpty rejects the name. A hidden node with
        /// address "X" therefore yields just "X", and a node without an address yields the empty
        /// string in that case.
        /// </summary>
        public string GetFullNameAsAddress(bool hideNodeNameInAddress) {
            string s = AddressId != null ? AddressId.FullName : string.Empty;
            if(!hideNodeNameInAddress && !Hidden && !StringHelper.IsNullOrEmpty(Name)) {
                if(s != string.Empty)
                    s += ", ";
                s += Name;
            }
            return s;
        }
        /// <summary>
        /// Takes the list from AddressId.AddressIds and adds AddressId itself as the last entry. A
        /// node without an address gets a new empty list.
        /// </summary>
        public List<DbAddress> AddressIds {
            get {
                if(AddressId == null)
                    return new List<DbAddress>();
                List<DbAddress> lst = AddressId.AddressIds;
                lst.Add(AddressId);
                return lst;
            }
        }
        int fId;
        [Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbAddress? fAddressId;
        /// <summary>
        /// Unique composite index on AddressId and Name, so two nodes under the same address cannot
        /// share a name.
        /// </summary>
        [Indexed("Name", Name = "iNode2", Unique = true)]
        [Association("DbNodeReferencesDbAddress")]
        public DbAddress? AddressId {
            get { return fAddressId; }
            set { SetPropertyValue<DbAddress>("AddressId", ref fAddressId, value); }
        }
        DbConsumer? fConsumerId;
        [Association("DbNodeReferencesDbConsumer")]
        public DbConsumer? ConsumerId {
            get { return fConsumerId; }
            set { SetPropertyValue<DbConsumer>("ConsumerId", ref fConsumerId, value); }
        }
        string? fName;
        [Size(80)]
        public string? Name {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }
        int fType;
        public int Type {
            get { return fType; }
            set { SetPropertyValue<int>("Type", ref fType, value); }
        }
        string? fNote;
        [Size(200)]
        public string? Note {
            get { return fNote; }
            set { SetPropertyValue<string>("Note", ref fNote, value); }
        }
        double? fLatitude;
        public double? Latitude {
            get { return fLatitude; }
            set { SetPropertyValue<double?>("Latitude", ref fLatitude, value); }
        }
        double? fLongitude;
        public double? Longitude {
            get { return fLongitude; }
            set { SetPropertyValue<double?>("Longitude", ref fLongitude, value); }
        }
        /// <summary>
        /// GetFullNameAsAddress reads this flag to leave the node name out of the address text.
        /// </summary>
        bool fHidden;
        public bool Hidden {
            get { return fHidden; }
            set { SetPropertyValue<bool>("Hidden", ref fHidden, value); }
        }
        [Association("DbMeasureSchemeReferencesDbNode")]
        public XPCollection<DbMeasureScheme>? MeasureSchemes { get { return GetCollection<DbMeasureScheme>("MeasureSchemes"); } }
        [Association("DbNodeEquipReferencesDbNode")]
        public XPCollection<DbNodeEquip>? NodeEquips { get { return GetCollection<DbNodeEquip>("NodeEquips"); } }
        [Association("DbNodeFileReferencesDbNode")]
        public XPCollection<DbNodeFile>? NodeFiles { get { return GetCollection<DbNodeFile>("NodeFiles"); } }
        [Association("DbMapNodeReferencesDbNode")]
        public XPCollection<DbMapNode>? MapNodes { get { return GetCollection<DbMapNode>("MapNodes"); } }
        [Association("DbUserNodeReferencesDbNode")]
        public XPCollection<DbUserNode>? UserNodes { get { return GetCollection<DbUserNode>("UserNodes"); } }
        [Association("DbBalanceGroupItemReferencesDbNode")]
        public XPCollection<DbBalanceGroupItem>? BalanceGroupItems { get { return GetCollection<DbBalanceGroupItem>("BalanceGroupItems"); } }
        [Association("DbNodePropertyReferencesDbNode")]
        public XPCollection<DbNodeProperty>? NodeProperties { get { return GetCollection<DbNodeProperty>("NodeProperties"); } }
        [Association("DbUserNotificationNodeReferencesDbNode")]
        public XPCollection<DbUserNotificationNode>? UserNotificationNodes { get { return GetCollection<DbUserNotificationNode>("UserNotificationNodes"); } }
        public DbNode(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
