/*
 * Maps one row of the Equip table to an XPO object. The object holds references to a group
 * connection, an equipment type, a type modification, a parent equipment and the user who last
 * edited it, along with its scalar columns and lazily loaded collections of the rows in other
 * tables that point back at it. Every setter goes through SetPropertyValue, so the owning Session
 * tracks the change and writes it on commit. OptimisticLocking makes XPO keep the RowVersion
 * column itself and reject a save when another session has changed the row since it was loaded.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbEquip.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[PersistentAttribute(@"Equip"), CustomAttribute(@"NotNull", @"RowVersion,Name,SerialNumber,EquipTypeId"), OptimisticLocking(@"RowVersion")]
	public class DbEquip : XPLiteObject, IIdProvider {
		/// <summary>
		/// Backing field for the key. Key(true) has the database generate the value, so a new
		/// object reads 0 here until its first commit.
		/// </summary>
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		/// <summary>
		/// Indexed adds the iEquip2 index on this reference column. The Association name pairs it
		/// with the member of the same name on DbGroupConnection.
		/// </summary>
		DbGroupConnection fGroupConnectionId;
		[Indexed(Name = @"iEquip2"), Association(@"EquipReferencesGroupConnection")]
		public DbGroupConnection GroupConnectionId {
			get { return fGroupConnectionId; }
			set { SetPropertyValue<DbGroupConnection>(nameof(GroupConnectionId), ref fGroupConnectionId, value); }
		}
		/// <summary>
		/// Equipment type, indexed as iEquip1 and named in the class's NotNull column list;
		/// FullName reads its Name.
		/// </summary>
		DbEquipType fEquipTypeId;
		[Indexed(Name = @"iEquip1"), Association(@"EquipReferencesEquipType")]
		public DbEquipType EquipTypeId {
			get { return fEquipTypeId; }
			set { SetPropertyValue<DbEquipType>(nameof(EquipTypeId), ref fEquipTypeId, value); }
		}
		/// <summary>
		/// Unlike the two references above, this one gets no index of its own.
		/// </summary>
		DbEquipTypeModification fEquipTypeModificationId;
		[Association(@"DbEquipReferencesDbEquipTypeModification")]
		public DbEquipTypeModification EquipTypeModificationId {
			get { return fEquipTypeModificationId; }
			set { SetPropertyValue<DbEquipTypeModification>(nameof(EquipTypeModificationId), ref fEquipTypeModificationId, value); }
		}
		string fName;
		[Size(80)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
		}
		/// <summary>
		/// Built on every read and never stored, since a get-only property has no column. Name
		/// comes first (empty when null), then SerialNumber unless it is null or blank, then the
		/// type's Name unless no type is set or it equals Name. Example: Name "Pump 1",
		/// SerialNumber "A7" and type "Pump" give "Pump 1, A7, Pump". With SerialNumber "  " and
		/// type Name "Pump 1", the result is just "Pump 1".
		/// </summary>
		public string FullName {
			get {
				string result = Name ?? string.Empty;
				if (!string.IsNullOrWhiteSpace(SerialNumber)) {
					result += $", {SerialNumber}";
				}
				// When Name is null and a type is set, the type's Name differs from it and is
				// appended, so the result can begin with a comma, e.g. ", A7, Pump".
				if (EquipTypeId != null && Name != EquipTypeId.Name) {
					result += $", {EquipTypeId.Name}";
				}
				return result;
			}
		}
		/// <summary>
		/// Size(30) sets the column width to 30 characters.
		/// </summary>
		string fSerialNumber;
		[Size(30)]
		public string SerialNumber {
			get { return fSerialNumber; }
			set { SetPropertyValue<string>(nameof(SerialNumber), ref fSerialNumber, value); }
		}
		int? fBusAddress;
		public int? BusAddress {
			get { return fBusAddress; }
			set { SetPropertyValue<int?>(nameof(BusAddress), ref fBusAddress, value); }
		}
		int fProperties;
		public int Properties {
			get { return fProperties; }
			set { SetPropertyValue<int>(nameof(Properties), ref fProperties, value); }
		}
		bool fAutoGetUnits;
		public bool AutoGetUnits {
			get { return fAutoGetUnits; }
			set { SetPropertyValue<bool>(nameof(AutoGetUnits), ref fAutoGetUnits, value); }
		}
		string fPassword;
		[Size(20)]
		public string Password {
			get { return fPassword; }
			set { SetPropertyValue<string>(nameof(Password), ref fPassword, value); }
		}
		/// <summary>
		/// Optional link to another DbEquip. DbEquipCollection below carries the same Association
		/// name and lists the rows whose EquipId points at this one.
		/// </summary>
		DbEquip fEquipId;
		[Association(@"DbEquipReferencesDbEquip")]
		public DbEquip EquipId {
			get { return fEquipId; }
			set { SetPropertyValue<DbEquip>(nameof(EquipId), ref fEquipId, value); }
		}
		string fNote;
		[Size(200)]
		public string Note {
			get { return fNote; }
			set { SetPropertyValue<string>(nameof(Note), ref fNote, value); }
		}
		int fProtocol;
		public int Protocol {
			get { return fProtocol; }
			set { SetPropertyValue(nameof(Protocol), ref fProtocol, value); }
		}
		/// <summary>
		/// Nothing in this class fills the creation and edit stamps or UserIdLastEdit, so the code
		/// that creates or edits a row has to set them.
		/// </summary>
		DateTime? fTimeCreateUtc;
		public DateTime? TimeCreateUtc {
			get { return fTimeCreateUtc; }
			set { SetPropertyValue<DateTime?>(nameof(TimeCreateUtc), ref fTimeCreateUtc, value); }
		}
		DateTime? fTimeLastEditUtc;
		public DateTime? TimeLastEditUtc {
			get { return fTimeLastEditUtc; }
			set { SetPropertyValue<DateTime?>(nameof(TimeLastEditUtc), ref fTimeLastEditUtc, value); }
		}
		DbUser fUserIdLastEdit;
		[Association(@"DbEquipReferencesDbUser")]
		public DbUser UserIdLastEdit {
			get { return fUserIdLastEdit; }
			set { SetPropertyValue<DbUser>(nameof(UserIdLastEdit), ref fUserIdLastEdit, value); }
		}
		DateTime? fTimeLastChecking;
		public DateTime? TimeLastChecking {
			get { return fTimeLastChecking; }
			set { SetPropertyValue<DateTime?>(nameof(TimeLastChecking), ref fTimeLastChecking, value); }
		}
		DateTime? fTimeNextChecking;
		public DateTime? TimeNextChecking {
			get { return fTimeNextChecking; }
			set { SetPropertyValue<DateTime?>(nameof(TimeNextChecking), ref fTimeNextChecking, value); }
		}
		string fNetworkId;
		[Size(80)]
		public string NetworkId {
			get { return fNetworkId; }
			set { SetPropertyValue<string>(nameof(NetworkId), ref fNetworkId, value); }
		}
		int? fStopBits;
		public int? StopBits {
			get { return fStopBits; }
			set { SetPropertyValue<int?>(nameof(StopBits), ref fStopBits, value); }
		}
		int? fParity;
		public int? Parity {
			get { return fParity; }
			set { SetPropertyValue<int?>(nameof(Parity), ref fParity, value); }
		}
		int? fRetry;
		public int? Retry {
			get { return fRetry; }
			set { SetPropertyValue<int?>(nameof(Retry), ref fRetry, value); }
		}
		/// <summary>
		/// Each collection below is loaded by GetCollection on first access and holds the objects
		/// whose reference with the same Association name points at this row. Adding an object to
		/// one of them sets that reference on the object.
		/// </summary>
		[Association("SetParamReferencesEquip")]
		public XPCollection<DbSetParam> SetParams { get { return GetCollection<DbSetParam>(nameof(SetParams)); } }
		[Association("EquipAssignReferencesEquip")]
		public XPCollection<DbEquipAssign> EquipAssigns { get { return GetCollection<DbEquipAssign>(nameof(EquipAssigns)); } }
		[Association("EquipSettingReferencesEquip")]
		public XPCollection<DbEquipSetting> EquipSettings { get { return GetCollection<DbEquipSetting>(nameof(EquipSettings)); } }
		[Association("DbSetEquipReferencesDbEquip")]
		public XPCollection<DbSetEquip> SetEquips { get { return GetCollection<DbSetEquip>(nameof(SetEquips)); } }
		[Association("DbEquipReferencesDbEquip")]
		public XPCollection<DbEquip> DbEquipCollection { get { return GetCollection<DbEquip>(nameof(DbEquipCollection)); } }
		[Association("DbEquipProperty1ReferencesDbEquip")]
		public XPCollection<DbEquipProperty> EquipProperties { get { return GetCollection<DbEquipProperty>(nameof(EquipProperties)); } }
		[Association("DbEquipListItemReferencesDbEquip")]
		public XPCollection<DbEquipListItem> EquipListItems { get { return GetCollection<DbEquipListItem>(nameof(EquipListItems)); } }
		[Association("DbEquipReportReferencesDbEquip")]
		public XPCollection<DbEquipReport> EquipReports { get { return GetCollection<DbEquipReport>(nameof(EquipReports)); } }
		[Association("DbEquipSeasonReferencesDbEquip")]
		public XPCollection<DbEquipSeason> EquipSeasons { get { return GetCollection<DbEquipSeason>(nameof(EquipSeasons)); } }
		[Association("DbUserEquipReferencesDbEquip")]
		public XPCollection<DbUserEquip> UserEquips { get { return GetCollection<DbUserEquip>(nameof(UserEquips)); } }
		[Association("DbEquipCustomPropertyReferencesDbEquip")]
		public XPCollection<DbEquipCustomProperty> EquipCustomProperties { get { return GetCollection<DbEquipCustomProperty>(nameof(EquipCustomProperties)); } }
		[Association("DbNodeEquipReferencesDbEquip")]
		public XPCollection<DbNodeEquip> NodeEquips { get { return GetCollection<DbNodeEquip>(nameof(NodeEquips)); } }
		[Association("DbSymbolSchemeEquipReferencesDbEquip")]
		public XPCollection<DbSymbolSchemeEquip> SymbolSchemeEquips { get { return GetCollection<DbSymbolSchemeEquip>(nameof(SymbolSchemeEquips)); } }
		[Association("DbReportTaskEquipReferencesDbEquip")]
		public XPCollection<DbReportTaskEquip> ReportTaskEquips { get { return GetCollection<DbReportTaskEquip>(nameof(ReportTaskEquips)); } }
		[Association("DbReportFileReferencesDbEquip")]
		public XPCollection<DbReportFile> ReportFiles { get { return GetCollection<DbReportFile>(nameof(ReportFiles)); } }
		[Association("DbUserNotificationEquipReferencesDbEquip")]
		public XPCollection<DbUserNotificationEquip> UserNotificationEquips { get { return GetCollection<DbUserNotificationEquip>(nameof(UserNotificationEquips)); } }
		[Association("DbEquipFileReferencesDbEquip")]
		public XPCollection<DbEquipFile> EquipFiles { get { return GetCollection<DbEquipFile>(nameof(EquipFiles)); } }
		[Association("DbSetDataSourceItemReferencesDbEquip")]
		public XPCollection<DbSetDataSourceItem> SetDataSourceItems { get { return GetCollection<DbSetDataSourceItem>(nameof(SetDataSourceItems)); } }
		/// <summary>
		/// XPO passes the owning Session both when it loads a row and when code creates a new
		/// object; the object stays bound to that Session.
		/// </summary>
		public DbEquip(Session session) : base(session) { }
		/// <summary>
		/// XPO calls AfterConstruction only for newly created objects, not for loaded ones, so
		/// defaults for new rows belong here; it now only calls the base.
		/// </summary>
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
