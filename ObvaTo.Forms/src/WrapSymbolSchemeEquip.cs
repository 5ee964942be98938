/*
 * Wraps a record linking a symbol scheme to equipment, keeping the two ids in plain fields while
 * it is edited. SaveData later writes them into a persistent object in the given XPO session.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Forms
{
	public class WrapSymbolSchemeEquip : WrapObjectEx
	{
		private WrapSymbolScheme wrapSymbolScheme;
		private int equipId;
		private int symbolSchemeId;

		public new DbSymbolSchemeEquip Object
		{
			get { return (DbSymbolSchemeEquip)base.Object; }
			protected set { base.Object = value; }
		}

		public WrapSymbolScheme WrapSymbolScheme
		{
			get { return wrapSymbolScheme; }
			private set { wrapSymbolScheme = value; }
		}

		public int EquipId
		{
			get { return equipId; }
			set { equipId = value; }
		}
		public int SymbolSchemeId
		{
			get { return symbolSchemeId; }
			set { symbolSchemeId = value; }
		}

		public WrapSymbolSchemeEquip(WrapSymbolScheme wrapSymbolScheme, DbSymbolSchemeEquip obj)
			: base(obj)
		{
			WrapSymbolScheme = wrapSymbolScheme;
			// With a null record, both ids stay 0 until they are set.
			if (obj != null)
			{
				EquipId = obj.EquipId.Id;
				SymbolSchemeId = obj.SymbolSchemeId.Id;
			}
		}

		public override void SaveData(Session session, bool saveAs, params object[] args)
		{
			if (IsRemoved)
			{
				// A removed row deletes its record only on a normal save. On saveAs nothing is
				// written, so the copy leaves it out.
				if (!saveAs) Delete();
			}
			else
			{
				// saveAs always creates a fresh record, so the original link is left as it was.
				if (saveAs || Object == null) Object = new DbSymbolSchemeEquip(session);
				Object.SymbolSchemeId = session.GetObjectByKey<DbSymbolScheme>(SymbolSchemeId, true);
				Object.EquipId = session.GetObjectByKey<DbEquip>(EquipId, true);
			}
		}
	}
}
