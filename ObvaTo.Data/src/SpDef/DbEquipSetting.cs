/*
 * Maps a row of the EquipSetting table: one equipment's settings from a start time on, with an int
 * Properties column and a collection of named DbEquipSettingValue entries. Saves are
 * version-checked on RowVersion.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbEquipSetting.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[PersistentAttribute(@"EquipSetting"), CustomAttribute(@"NotNull", @"RowVersion,EquipId"), OptimisticLocking(@"RowVersion")]
	public class DbEquipSetting : XPLiteObject {
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		DbEquip fEquipId;
		/// <summary>
		/// Indexed as iEquipSetting1, so a DbEquip can have several settings rows, told apart by
		/// TimeStart.
		/// </summary>
		[Indexed(Name = @"iEquipSetting1"), Association(@"EquipSettingReferencesEquip")]
		public DbEquip EquipId {
			get { return fEquipId; }
			set { SetPropertyValue<DbEquip>(nameof(EquipId), ref fEquipId, value); }
		}
		/// <summary>
		/// Non-nullable, so it saves DateTime.MinValue if left unset.
		/// </summary>
		DateTime fTimeStart;
		public DateTime TimeStart {
			get { return fTimeStart; }
			set { SetPropertyValue<DateTime>(nameof(TimeStart), ref fTimeStart, value); }
		}
		int fProperties;
		public int Properties {
			get { return fProperties; }
			set { SetPropertyValue<int>(nameof(Properties), ref fProperties, value); }
		}
		[Association("EquipSettingValueReferencesEquipSetting")]
		public XPCollection<DbEquipSettingValue> EquipSettingValues { get { return GetCollection<DbEquipSettingValue>(nameof(EquipSettingValues)); } }
		public DbEquipSetting(Session session) : base(session) { }
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
