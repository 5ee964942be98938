/*
 * Maps a row of the EquipSettingValue table, one named string value inside a DbEquipSetting. It
 * has no version check, unlike its parent.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbEquipSettingValue.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[PersistentAttribute(@"EquipSettingValue"), CustomAttribute(@"NotNull", @"EquipSettingId,Name,Value")]
	public class DbEquipSettingValue : XPLiteObject {
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		DbEquipSetting fEquipSettingId;
		/// <summary>
		/// The unique index iEquipSettingValue1 pairs this column with Name, so a name appears once
		/// per setting; Name is limited to 30 characters and Value to 128.
		/// </summary>
		[Indexed(@"Name", Name = @"iEquipSettingValue1", Unique = true), Association(@"EquipSettingValueReferencesEquipSetting")]
		public DbEquipSetting EquipSettingId {
			get { return fEquipSettingId; }
			set { SetPropertyValue<DbEquipSetting>(nameof(EquipSettingId), ref fEquipSettingId, value); }
		}
		string fName;
		[Size(30)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
		}
		string fValue;
		[Size(128)]
		public string Value {
			get { return fValue; }
			set { SetPropertyValue<string>(nameof(Value), ref fValue, value); }
		}
		public DbEquipSettingValue(Session session) : base(session) { }
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
