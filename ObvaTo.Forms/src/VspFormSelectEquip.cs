using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Выбор одного прибора заданного типа оборудования (код типа - int или EquipTypeCodeEnum).
	/// Результат - выбранный DbEquip.
	/// </summary>
	public class VspFormSelectEquip : VspFormDataControl
	{
		public VspFormSelectEquip() : base(new VspGridControlEquipsV2(), "Выбор прибора")
		{
		}

		protected override void OnLoadData()
		{
			var code = Params.Objects.OfType<EquipTypeCodeEnum>().Cast<EquipTypeCodeEnum?>().FirstOrDefault()
				?? (EquipTypeCodeEnum?)Params.Objects.OfType<int>().Cast<int?>().FirstOrDefault();
			var filter = new EquipFilter();
			if (code != null)
				filter.EquipType.AllowEquipTypeCodes = new HashSet<EquipTypeCodeEnum> { code.Value };
			DataControl.Filter = filter;
			DataControl.GettingMode = VspDataControlGettingModeEnum.Single;
			DataControl.LoadData();
		}

		protected override void OnItemGet(VspDataControlItemGetEventArgs e)
		{
			var equip = (e.Objects ?? new object[0]).OfType<DbEquip>().FirstOrDefault();
			if (equip != null)
			{
				Params.Result = equip;
				Close();
			}
		}
	}
}
