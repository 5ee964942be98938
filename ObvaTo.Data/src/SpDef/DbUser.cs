/*
 * Maps one row of the User table to an XPO object. The row holds login details, contact data, a
 * group number and an enabled flag. XPCollection properties list related rows of other tables
 * through named associations. FullName has no setter and is worked out on each read from Domain
 * and Name by UserNameInfo. Domain and Name together form a unique index, and RowVersion serves
 * for optimistic locking, as in DbSystemNode.
 */
using System;
using System.Reflection;
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
	[Obfuscation]
	[Persistent("User")]
	[OptimisticLocking("RowVersion")]
	[CustomAttribute("NotNull", "RowVersion,Name")]
	public class DbUser : XPLiteObject {
		public DbUser(Session session) : base(session) { }
		public override void AfterConstruction() {
			base.AfterConstruction();
		}

        /// <summary>
        /// There is no backing field or setter. The value is recomputed on each read from the
        /// current Domain and Name, so it changes as soon as either one changes.
        /// </summary>
        public string FullName { get { return UserNameInfo.GetUserFullName(this.Domain, this.Name); } }

        System.Int32 fId;
		/// <summary>
		/// The database generates Id on insert, so a new object holds 0 until it is saved.
		/// </summary>
		[Key(true)]
		public System.Int32 Id {
			get { return fId; }
			set { base.SetPropertyValue<System.Int32>("Id", ref fId, value); }
		}
		/// <summary>
		/// Enabled starts as false on a new object until it is set.
		/// </summary>
		System.Boolean fEnabled;
		public System.Boolean Enabled {
			get { return fEnabled; }
			set { base.SetPropertyValue<System.Boolean>("Enabled", ref fEnabled, value); }
		}
		System.String fDomain;
		/// <summary>
		/// The unique index spans Domain and then Name. The same Name may appear under different
		/// Domains, but only once within a Domain. For example, Name "admin" in two domains is
		/// accepted, but twice in one domain fails at save. How a null Domain behaves depends on
		/// the database's unique-index rules.
		/// </summary>
		[Size(70), Indexed("Name", Name="iUser", Unique=true)]
		public System.String Domain {
			get { return fDomain; }
			set { base.SetPropertyValue<System.String>("Domain", ref fDomain, value); }
		}
		System.String fName;
		[Size(50)]
		public System.String Name {
			get { return fName; }
			set { base.SetPropertyValue<System.String>("Name", ref fName, value); }
		}
		System.String fPassword;
		[Size(32)]
		public System.String Password {
			get { return fPassword; }
			set { base.SetPropertyValue<System.String>("Password", ref fPassword, value); }
		}
		System.String fNote;
		/// <summary>
		/// Note, Email and PhoneNumber set column lengths of 200, 255 and 30 characters.
		/// </summary>
		[Size(200)]
		public System.String Note {
			get { return fNote; }
			set { base.SetPropertyValue<System.String>("Note", ref fNote, value); }
		}
		System.String fEmail;
		[Size(255)]
		public System.String Email {
			get { return fEmail; }
			set { base.SetPropertyValue<System.String>("Email", ref fEmail, value); }
		}
		System.String fPhoneNumber;
		[Size(30)]
		public System.String PhoneNumber {
			get { return fPhoneNumber; }
			set { base.SetPropertyValue<System.String>("PhoneNumber", ref fPhoneNumber, value); }
		}
		/// <summary>
		/// A plain integer. Nothing in this class links it to a group table, unlike the
		/// UserGroupItems association below.
		/// </summary>
		System.Int32 fUserGroup;
		public System.Int32 UserGroup {
			get { return fUserGroup; }
			set { base.SetPropertyValue<System.Int32>("UserGroup", ref fUserGroup, value); }
		}
		/// <summary>
		/// XPO loads each collection on first access. Each association name must match the name on
		/// the referencing class's property, or XPO cannot pair the two ends. The same rule holds
		/// for every collection that follows.
		/// </summary>
		[Association("DbUserEquipReferencesDbUser", typeof(DbUserEquip))]
		public XPCollection<DbUserEquip> UserEquips { get { return GetCollection<DbUserEquip>("UserEquips"); } }
		[Association("DbUserPropertyReferencesDbUser", typeof(DbUserProperty))]
		public XPCollection<DbUserProperty> UserProperties { get { return GetCollection<DbUserProperty>("UserProperties"); } }
		[Association("DbUserEquipListReferencesDbUser", typeof(DbUserEquipList))]
		public XPCollection<DbUserEquipList> UserEquipLists { get { return GetCollection<DbUserEquipList>("UserEquipLists"); } }
		[Association("DbUserMeasureSchemeReferencesDbUser", typeof(DbUserMeasureScheme))]
		public XPCollection<DbUserMeasureScheme> UserMeasureSchemes { get { return GetCollection<DbUserMeasureScheme>("UserMeasureSchemes"); } }
		[Association("DbUserMeasureSchemeListReferencesDbUser", typeof(DbUserMeasureSchemeList))]
		public XPCollection<DbUserMeasureSchemeList> UserMeasureSchemeLists { get { return GetCollection<DbUserMeasureSchemeList>("UserMeasureSchemeLists"); } }
		/// <summary>
		/// Equips and MeasureSchemes list rows that reference this user directly. The User-prefixed
		/// collections list rows of their own link tables.
		/// </summary>
		[Association("DbEquipReferencesDbUser", typeof(DbEquip))]
		public XPCollection<DbEquip> Equips { get { return GetCollection<DbEquip>("Equips"); } }
		[Association("DbMeasureSchemeReferencesDbUser", typeof(DbMeasureScheme))]
		public XPCollection<DbMeasureScheme> MeasureSchemes { get { return GetCollection<DbMeasureScheme>("MeasureSchemes"); } }
		[Association("DbUserReportReferencesDbUser", typeof(DbUserReport))]
		public XPCollection<DbUserReport> UserReports { get { return GetCollection<DbUserReport>("UserReports"); } }
		[Association("DbUserNotificationReferencesDbUser", typeof(DbUserNotification))]
		public XPCollection<DbUserNotification> UserNotifications { get { return GetCollection<DbUserNotification>("UserNotifications"); } }
		[Association("DbUserBalanceGroupReferencesDbUser", typeof(DbUserBalanceGroup))]
		public XPCollection<DbUserBalanceGroup> UserBalanceGroups { get { return GetCollection<DbUserBalanceGroup>("UserBalanceGroups"); } }
		[Association("DbUserNodeReferencesDbUser", typeof(DbUserNode))]
		public XPCollection<DbUserNode> UserNodes { get { return GetCollection<DbUserNode>("UserNodes"); } }
		[Association("DbUserMeasureSchemeGroupReferencesDbUser", typeof(DbUserMeasureSchemeGroup))]
		public XPCollection<DbUserMeasureSchemeGroup> UserMeasureSchemeGroups { get { return GetCollection<DbUserMeasureSchemeGroup>("UserMeasureSchemeGroups"); } }
		[Association("DbReportTaskMailingItemReferencesDbUser", typeof(DbReportTaskMailingItem))]
		public XPCollection<DbReportTaskMailingItem> ReportTaskMailingItems { get { return GetCollection<DbReportTaskMailingItem>("ReportTaskMailingItems"); } }
		[Association("DbUserGroupItemReferencesDbUser", typeof(DbUserGroupItem))]
		public XPCollection<DbUserGroupItem> UserGroupItems { get { return GetCollection<DbUserGroupItem>("UserGroupItems"); } }
		[Association("DbUserAccessObjectReferencesDbUser", typeof(DbUserAccessObject))]
		public XPCollection<DbUserAccessObject> UserAccessObjects { get { return GetCollection<DbUserAccessObject>("UserAccessObjects"); } }
		[Association("DbMeasureSchemeOnOffRecordReferencesDbUser", typeof(DbMeasureSchemeOnOffRecord))]
		public XPCollection<DbMeasureSchemeOnOffRecord> MeasureSchemeOnOffRecords { get { return GetCollection<DbMeasureSchemeOnOffRecord>("MeasureSchemeOnOffRecords"); } }
		[Association("DbUserSystemNodeReferencesDbUser", typeof(DbUserSystemNode))]
		public XPCollection<DbUserSystemNode> UserSystemNodes { get { return GetCollection<DbUserSystemNode>("UserSystemNodes"); } }
		[Association("DbMeasureSchemeCommercialApprovalAbsenceRecordReferencesDbUser", typeof(DbMeasureSchemeCommercialApprovalAbsenceRecord))]
		public XPCollection<DbMeasureSchemeCommercialApprovalAbsenceRecord> MeasureSchemeCommercialApprovalAbsenceRecords { get { return GetCollection<DbMeasureSchemeCommercialApprovalAbsenceRecord>("MeasureSchemeCommercialApprovalAbsenceRecords"); } }
		[Association("DbUserAddressReferencesDbUser", typeof(DbUserAddress))]
		public XPCollection<DbUserAddress> UserAddresses { get { return GetCollection<DbUserAddress>("UserAddresses"); } }
		[Association("DbUserAccountEventReferencesDbUser", typeof(DbUserAccountEvent))]
		public XPCollection<DbUserAccountEvent> UserAccountEvents { get { return GetCollection<DbUserAccountEvent>("UserAccountEvents"); } }
	}
}
