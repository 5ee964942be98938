/*
 * Persists a scheme record in the SymbolScheme table. It holds a name, optional links to an
 * equipment type, a measurement scheme and a scheme, integer settings, two flags, and a binary
 * Template together with its Crc and Guid. The equipment placed on the scheme is reached through
 * SymbolSchemeEquips, whose rows point back here. Changes go through the owning Session, and the
 * RowVersion column is used for optimistic locking.
 */
#region using

using DevExpress.Xpo;
using System;
using System.Reflection;

#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// UI схемы объекта подстанции
	/// </summary>	
	[Obfuscation]
	[Persistent("SymbolScheme"), OptimisticLocking("RowVersion")]
	[Custom("NotNull", "Name,Template,Guid")]
	public class DbSymbolScheme : XPLiteObject, IIdProvider
	{
		private int fId;
		private string fName;
		private DbEquipType fEquipTypeId;
		private DbMeasureScheme fMeasureSchemeId;
		private DbScheme fSchemeId;
		private int fDataSource;
		private int fPurposeGroup;
		private int fCrc;
		private string fGuid;
		private Boolean fIsSystem;
		private Boolean fAvailableForAll;

		public DbSymbolScheme(Session session) : base(session) { }
		
		public override void AfterConstruction() { base.AfterConstruction(); }

		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// Column length is 200 characters; Name, Template and Guid are marked NotNull through the
		/// class-level Custom attribute.
		/// </summary>
		[Size(200)]
		public string Name
        {
			get { return fName; }
			set { SetPropertyValue<string>("Name", ref fName, value); }
		}

		/// <summary>
		/// Each of the three references has its own non-unique index, so looking up schemes by
		/// equipment type, measurement scheme or scheme can use an index.
		/// </summary>
		[Association("DbSymbolSchemeReferencesDbEquipType")]
		[Indexed(Name = "iSymbolScheme2")]
		public DbEquipType EquipTypeId
        {
			get { return fEquipTypeId; }
			set { SetPropertyValue<DbEquipType>("EquipTypeId", ref fEquipTypeId, value); }
		}

		[Association("DbSymbolSchemeReferencesDbMeasureScheme")]
		[Indexed(Name = "iSymbolScheme3")]
		public DbMeasureScheme MeasureSchemeId
        {
			get { return fMeasureSchemeId; }
			set { SetPropertyValue<DbMeasureScheme>("MeasureSchemeId", ref fMeasureSchemeId, value); }
		}

		[Association("DbSymbolSchemeReferencesDbScheme")]
		[Indexed(Name = "iSymbolScheme4")]
		public DbScheme SchemeId
        {
			get { return fSchemeId; }
			set { SetPropertyValue<DbScheme>("SchemeId", ref fSchemeId, value); }
		}

		public int DataSource
		{
			get { return fDataSource; }
			set { SetPropertyValue<int>("DataSource", ref fDataSource, value); }
		}
		
		public int PurposeGroup
		{
			get { return fPurposeGroup; }
			set { SetPropertyValue<int>("PurposeGroup", ref fPurposeGroup, value); }
		}
		
		/// <summary>
		/// Delayed loading keeps the unlimited binary Template out of the normal object load and
		/// fetches it on first read; there is no backing field because the session holds delayed
		/// values itself.
		/// </summary>
		[Delayed(true), Size(SizeAttribute.Unlimited), MemberDesignTimeVisibility(true)]
		public byte[] Template
        {
			get { return GetDelayedPropertyValue<byte[]>("Template"); }
			set { SetDelayedPropertyValue<byte[]>("Template", value); }
		}
		
		public int Crc
		{
			get { return fCrc; }
			set { SetPropertyValue<int>("Crc", ref fCrc, value); }
		}

		/// <summary>
		/// Thirty-six characters fits a GUID in its hyphenated text form; the value is kept as a
		/// string, not as System.Guid.
		/// </summary>
		[Size(36)]
		public string Guid
        {
			get { return fGuid; }
			set { SetPropertyValue<string>("Guid", ref fGuid, value); }
		}

		public Boolean IsSystem
		{
			get { return fIsSystem; }
			set { SetPropertyValue<Boolean>("IsSystem", ref fIsSystem, value); }
		}
		
		public Boolean AvailableForAll
		{
			get { return fAvailableForAll; }
			set { SetPropertyValue<Boolean>("AvailableForAll", ref fAvailableForAll, value); }
		}

		/// <summary>
		/// Pairs with DbSymbolSchemeEquip.SymbolSchemeId under the same association name and is
		/// loaded on first access.
		/// </summary>
		[Association("DbSymbolSchemeEquipReferencesDbSymbolScheme")]
		public XPCollection<DbSymbolSchemeEquip> SymbolSchemeEquips { get { return GetCollection<DbSymbolSchemeEquip>("SymbolSchemeEquips"); } }
	}
}
