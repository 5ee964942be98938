/*
 * Maps one SymbolSchemeEquip row that places a DbEquip on a DbSymbolScheme; unlike the
 * neighbouring link classes, it declares no optimistic locking column.
 */
#region using

using DevExpress.Xpo;
using System.Reflection;

#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// УЗО в схеме объекта подстанции
	/// </summary>
	[Obfuscation]
	[Persistent("SymbolSchemeEquip")]
	[Custom("NotNull", "SymbolSchemeId,EquipId")]
	[Indices("EquipId")]
	public class DbSymbolSchemeEquip : XPLiteObject, IObjectEquip
	{
		private int fId;
		private DbSymbolScheme fSymbolSchemeId;
		private DbEquip fEquipId;

		public DbSymbolSchemeEquip(Session session) : base(session) { }

		public override void AfterConstruction() { base.AfterConstruction(); }

		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// A composite unique index on SymbolSchemeId and EquipId stops the same equipment from
		/// being placed on one scheme twice; the class-level Indices entry adds a separate index on
		/// EquipId alone.
		/// </summary>
		[Indexed("EquipId", Name = "iSymbolSchemeEquip1", Unique = true)]
		[Association("DbSymbolSchemeEquipReferencesDbSymbolScheme")]
		public DbSymbolScheme SymbolSchemeId
        {
			get { return fSymbolSchemeId; }
			set { SetPropertyValue<DbSymbolScheme>("SymbolSchemeId", ref fSymbolSchemeId, value); }
		}

		[Association("DbSymbolSchemeEquipReferencesDbEquip")]
		public DbEquip EquipId
        {
			get { return fEquipId; }
			set { SetPropertyValue<DbEquip>("EquipId", ref fEquipId, value); }
		}
	}
}
