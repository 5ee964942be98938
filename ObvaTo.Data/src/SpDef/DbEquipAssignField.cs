/*
 * Maps a row of the EquipAssignField table: a named, optional numeric total that belongs to one
 * DbEquipAssign. No OptimisticLocking attribute is declared, so saves here make no row-version
 * check.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbEquipAssignField.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[PersistentAttribute(@"EquipAssignField"), CustomAttribute(@"NotNull", @"EquipAssignId,Name")]
	public class DbEquipAssignField : XPLiteObject {
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		DbEquipAssign fEquipAssignId;
		/// <summary>
		/// The unique index iEquipAssignField1 spans this column and Name. Within one assignment
		/// each Name can occur only once, and a second row with the same name fails when it is
		/// saved.
		/// </summary>
		[Indexed(@"Name", Name = @"iEquipAssignField1", Unique = true), Association(@"DbEquipAssignFieldReferencesDbEquipAssign")]
		public DbEquipAssign EquipAssignId {
			get { return fEquipAssignId; }
			set { SetPropertyValue<DbEquipAssign>(nameof(EquipAssignId), ref fEquipAssignId, value); }
		}
		string fName;
		[Size(50)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
		}
		double? fTotalCounter;
		public double? TotalCounter {
			get { return fTotalCounter; }
			set { SetPropertyValue<double?>(nameof(TotalCounter), ref fTotalCounter, value); }
		}
		public DbEquipAssignField(Session session) : base(session) { }
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
