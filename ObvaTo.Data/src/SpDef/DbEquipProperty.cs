/*
 * Maps a row of the EquipProperty table, a name and text value pair owned by one DbEquip, and
 * exposes it through IBaseProperty. Changes are version-checked on RowVersion.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbEquipProperty.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[PersistentAttribute(@"EquipProperty"), CustomAttribute(@"NotNull", @"RowVersion,Name,Value,EquipId"), OptimisticLocking(@"RowVersion")]
	public class DbEquipProperty : XPLiteObject, IBaseProperty {
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		DbEquip fEquipId;
		/// <summary>
		/// The unique index iEquipProperty1 covers EquipId together with Name, so each equipment
		/// holds at most one property per name.
		/// </summary>
		[Indexed(@"Name", Name = @"iEquipProperty1", Unique = true), Association(@"DbEquipProperty1ReferencesDbEquip")]
		public DbEquip EquipId {
			get { return fEquipId; }
			set { SetPropertyValue<DbEquip>(nameof(EquipId), ref fEquipId, value); }
		}
		string fName;
		/// <summary>
		/// Without a Size attribute, Name gets XPO's default string column size.
		/// </summary>
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
		}
		string fValue;
		/// <summary>
		/// Unlimited size maps Value to the provider's large text type.
		/// </summary>
		[Size(SizeAttribute.Unlimited)]
		public string Value {
			get { return fValue; }
			set { SetPropertyValue<string>(nameof(Value), ref fValue, value); }
		}
		public DbEquipProperty(Session session) : base(session) { }
		public override void AfterConstruction() { base.AfterConstruction(); }

		/// <summary>
		/// Explicit interface member that forwards to XPO's Delete. For an XPLiteObject this
		/// removes the row on commit instead of marking it deleted.
		/// </summary>
		void IBaseProperty.Delete() {
			Delete();
		}
	}
}
