/*
 * Persists a tree of addresses in the Address table through XPO. Each row may point to a parent
 * row through AddressId, and that parent's DbAddressCollection lists its children under the same
 * association name. FullName and AddressIds walk the parent chain recursively, one level per call,
 * so their cost grows with the depth of the tree. Other entity types link to an address through
 * the remaining associated collections.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("Address")]
    [Custom("NotNull", "Name")]
    public class DbAddress : XPLiteObject, IIdProvider
    {
        /// <summary>
        /// XPO creates and loads instances through this constructor, and the given session tracks
        /// the object's changes.
        /// </summary>
        public DbAddress(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Joins the names from the root down to this address with ", ". It skips the Name of any
        /// Hidden level but still includes that level's ancestors. Example: root Region, hidden
        /// child City and grandchild Street give Region, Street for the grandchild. A null Name
        /// adds nothing, and the comma is only added when an ancestor contributed text.
        /// </summary>
        public string FullName
        {
            get
            {
                string sResult = (AddressId != null) ? AddressId.FullName : string.Empty;

                if (!Hidden)
                {
                    if (sResult != string.Empty)
                    {
                        sResult += ", ";
                    }
                    sResult += Name;
                }

                return sResult;
            }
        }

        /// <summary>
        /// Returns the ancestors ordered from the root to the direct parent, without this address.
        /// The root builds a new empty list and each level below appends its own parent. For C
        /// under B under A, the result is [A, B]. An address with no parent gets an empty list.
        /// </summary>
        public List<DbAddress> AddressIds
        {
            get
            {
                if (AddressId == null) return new List<DbAddress>();
                var resultList = AddressId.AddressIds;
                resultList.Add(AddressId);
                return resultList;
            }
        }

        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue(nameof(Id), ref fId, value); }
        }

        DbAddress fAddressId;
        /// <summary>
        /// Parent reference, indexed by iAddress1. The association pairs it with
        /// DbAddressCollection on the parent.
        /// </summary>
        [Indexed(Name = "iAddress1")]
        [Association("DbAddressReferencesDbAddress")]
        public DbAddress AddressId
        {
            get { return fAddressId; }
            set { SetPropertyValue(nameof(AddressId), ref fAddressId, value); }
        }

        string fName;
        [Size(200)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue(nameof(Name), ref fName, value); }
        }

        int fType;
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue(nameof(Type), ref fType, value); }
        }

        bool fHidden;
        public bool Hidden
        {
            get { return fHidden; }
            set { SetPropertyValue(nameof(Hidden), ref fHidden, value); }
        }

        /// <summary>
        /// Each back-reference collection holds the rows of another table whose reference carries
        /// the same association name.
        /// </summary>
        [Association("DbNodeReferencesDbAddress")]
        public XPCollection<DbNode> Nodes { get => GetCollection<DbNode>(nameof(Nodes)); }

        [Association("DbAddressReferencesDbAddress")]
        public XPCollection<DbAddress> DbAddressCollection { get => GetCollection<DbAddress>(nameof(DbAddressCollection)); }

        [Association("DbMapAreaReferencesDbAddress")]
        public XPCollection<DbMapArea> MapAreas { get => GetCollection<DbMapArea>(nameof(MapAreas)); }

        [Association("DbUserAddressReferencesDbAddress")]
        public XPCollection<DbUserAddress> UserAddresses { get => GetCollection<DbUserAddress>(nameof(UserAddresses)); }

        [Association("DbUserNotificationAddressReferencesDbAddress")]
        public XPCollection<DbUserNotificationAddress> UserNotificationAddresses { get => GetCollection<DbUserNotificationAddress>(nameof(UserNotificationAddresses)); }
    }
}
