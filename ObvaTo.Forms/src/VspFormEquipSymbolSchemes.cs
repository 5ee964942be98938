/*
 * Shows a grid of symbol schemes restricted to the equipment type of the device passed in the form
 * parameters, with that device named in the title. Two such forms count as the same only when both
 * carry a device with the same Id.
 */
using System.Linq;
using DevExpress.Data.Filtering;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Controls.SymbolSchemes;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Мнемосхемы прибора: список мнемосхем его типа оборудования.
	/// </summary>
	public class VspFormEquipSymbolSchemes : VspFormDataControl
	{
		public VspFormEquipSymbolSchemes() : base(new VspDataControlSymbolSchemesGrid(), "Мнемосхемы прибора")
		{
		}

		protected override bool OnIsSuch(VspFormParams otherFormParams)
		{
			var equip = Params.Objects.OfType<DbEquip>().FirstOrDefault();
			var otherEquip = otherFormParams.Objects.OfType<DbEquip>().FirstOrDefault();
			// Returns false when either form has no device, so those forms never match each other.
			return equip != null && otherEquip != null && equip.Id == otherEquip.Id;
		}

		protected override void OnLoadData()
		{
			// Needs a DbEquip among the parameters, since First throws when there is none.
			var equip = Params.Objects.OfType<DbEquip>().First();
			Text = "Мнемосхемы прибора " + equip.Name;
			((VspDataControlSymbolSchemesGrid)DataControl).Filter = new XpBaseObjectFilter(CriteriaOperator.Parse("EquipTypeId.Id = ?", equip.EquipTypeId.Id));
			base.OnLoadData();
		}
	}
}
