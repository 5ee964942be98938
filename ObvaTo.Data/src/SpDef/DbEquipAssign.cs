/*
 * Maps a row of the EquipAssign table, linking one DbEquip to a start time and to its per-name
 * DbEquipAssignField values. The Association name on EquipId also fills the EquipAssigns
 * collection of that equipment. RowVersion is used for optimistic locking, as in DbEquip.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbEquipAssign.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[PersistentAttribute(@"EquipAssign"), CustomAttribute(@"NotNull", @"RowVersion,EquipId,TimeStart"), OptimisticLocking(@"RowVersion")]
	public class DbEquipAssign : XPLiteObject {
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		DbEquip fEquipId;
		[Association(@"EquipAssignReferencesEquip")]
		public DbEquip EquipId {
			get { return fEquipId; }
			set { SetPropertyValue<DbEquip>(nameof(EquipId), ref fEquipId, value); }
		}
		/// <summary>
		/// Non-nullable, so an object whose TimeStart is never set is saved with DateTime.MinValue.
		/// </summary>
		DateTime fTimeStart;
		public DateTime TimeStart {
			get { return fTimeStart; }
			set { SetPropertyValue<DateTime>(nameof(TimeStart), ref fTimeStart, value); }
		}
		[Association("DbEquipAssignFieldReferencesDbEquipAssign")]
		public XPCollection<DbEquipAssignField> EquipAssignFields { get { return GetCollection<DbEquipAssignField>(nameof(EquipAssignFields)); } }
		public DbEquipAssign(Session session) : base(session) { }
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
