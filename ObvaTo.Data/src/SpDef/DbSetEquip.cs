/*
 * Maps a row of the SetEquip table, a link that puts one DbEquip into one DbSet, and exposes it
 * through IObjectEquip. Each reference's Association name also adds the row to the SetEquips
 * collection on the matching side.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbSetEquip.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[PersistentAttribute(@"SetEquip"), CustomAttribute(@"NotNull", @"SetId,EquipId")]
	public class DbSetEquip : XPLiteObject, IObjectEquip {
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		/// <summary>
		/// No index is declared on SetId or on the SetId and EquipId pair, so nothing in this class
		/// limits how often the same pair is stored.
		/// </summary>
		DbSet fSetId;
		[Association(@"DbSetEquipReferencesDbSet")]
		public DbSet SetId {
			get { return fSetId; }
			set { SetPropertyValue<DbSet>(nameof(SetId), ref fSetId, value); }
		}
		DbEquip fEquipId;
		[Association(@"DbSetEquipReferencesDbEquip")]
		public DbEquip EquipId {
			get { return fEquipId; }
			set { SetPropertyValue<DbEquip>(nameof(EquipId), ref fEquipId, value); }
		}
		public DbSetEquip(Session session) : base(session) { }
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
