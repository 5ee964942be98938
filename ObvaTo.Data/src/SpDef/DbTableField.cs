/*
 * Maps TableField rows keyed by the pair of TableId and Name, and stores an optional integer
 * MeasureUnit for each field.
 */
#region using

using DevExpress.Xpo;
using System.Reflection;

#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// Обсчитываеммое поле в таблице ИМ
	/// </summary>
	[Obfuscation]
	[Persistent("TableField")]
	public class DbTableField : XPLiteObject
	{
		private int? fMeasureUnit;
		/// <summary>
		/// Composite key: XPO maps the struct's two members to the TableId and Name columns, so
		/// only both values together identify a row.
		/// </summary>
		[Key, Persistent]
		public KeyStruct Key;

		public DbTableField(Session session) : base(session) { }
		
		public override void AfterConstruction() { base.AfterConstruction(); }

		public struct KeyStruct
		{
			[Persistent("TableId")]
			public string TableId;
			[Persistent("Name")]
			public string Name;
		}

		public int? MeasureUnit
        {
			get { return fMeasureUnit; }
			set { SetPropertyValue<int?>("MeasureUnit", ref fMeasureUnit, value); }
		}
	}
}
