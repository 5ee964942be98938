/*
 * Plain data holders that carry symbol scheme, equipment and task state between callers and the
 * symbol scheme viewer form; they contain no logic beyond field defaults and constructor
 * assignments.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
	public class SymbolSchemeTaskInfo
	{
		public TsHelperTask Task { get; set; }

		/// <summary>
		/// requestSetStep
		/// </summary>
		public int RequestSetStepCount { get; set; }

		public DbEquip equip { get; set; }
		public SchemaItem[] schemaItems { get; set; }

		public int Number { get; set; }
		public uint? LastTick { get; set; }

		/// <summary>
		/// Starts the step counter at zero and Number at one; LastTick stays null until a caller
		/// assigns it.
		/// </summary>
		public SymbolSchemeTaskInfo()
		{
			RequestSetStepCount = 0;
			Number = 1;
			LastTick = null;
		}

	}

	public class UzelSchemaItemStruct
	{
		public PAMelvizaParamItem MelvizaParamItem;
		/// <summary>
		/// The private setter means only this class can change Equip, and here only the constructor
		/// sets it.
		/// </summary>
		public DbEquip Equip { get; private set; }
		public SchemaItem Item;
		public SchemaItemType ItemType = SchemaItemType.Equip; //тип блока

		/// <summary>
		/// The item and equipment are optional, so a block can be built from just its type and
		/// parameter item; the ItemType initializer is always overwritten here.
		/// </summary>
		public UzelSchemaItemStruct(SchemaItemType pItemType, PAMelvizaParamItem pMelvizaParamItem, SchemaItem pItem = null, DbEquip equip = null)
		{
			ItemType = pItemType;						//тип блока
			MelvizaParamItem = pMelvizaParamItem;
			Item = pItem;
			Equip = equip;
		}
	}

	public class SymbolSchemeData
	{

		public SetTypeEnum PurposeGroup = 0;
		/// <summary>
		/// The identifier fields default to null, so unset ones remain distinguishable from zero.
		/// </summary>
		public int? IDEquip = null;
		public int? IDEquipType = null;
		public int? IDNode = null;
		public int? IDAddress = null;
		public int? IDAddressDistrict = null;
		public string Name = "";
		public int? IDScheme = null;
		public int? IDEquipTypeChannel;
		public int? IDEquipAssighScheme = null;
		public int SymbolSchemeType = 0;
		public DbSymbolScheme itemSymbolScheme;
		public DbSymbolSchemeEquip itemSymbolSchemeEquip;
		public DbEquip[] itemEquips;



		#region Описание конфигурации мнемосхемы прилинкованной к диспетчерскому щиту

		private void FillitemFile()
		{

		}
		public string XmlString = "";

		#endregion
	}

	public class DataForOpenVspSymbolSchemeViewer
	{
		public DbSymbolScheme item;

		public DbEquip[] itemsEquip;

		public VspFormSymbolSchemeViewer oldForm;

		public string SQLConnectionString;

		/// <summary>
		/// Defaults to true, so the viewer data stays read-only unless a caller clears it.
		/// </summary>
		public bool UserReadOnly = true;
	}
}
