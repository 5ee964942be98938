using System;
using System.Linq;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Настройки окна набора: период опроса и преобразование единиц и отображения значений.
	/// Результат - новые SetSettings.
	/// </summary>
	public class VspFormSetSettings : VspFormDialog
	{
		private readonly SpinEdit spinPeriod;
		private readonly CheckEdit checkConvertMeasureUnits, checkConvertValueDisplayText;

		public VspFormSetSettings()
		{
			Text = "Настройки";
			spinPeriod = AddField("Период обновления (сек.):", new SpinEdit());
			spinPeriod.Properties.MinValue = 0.1M;
			spinPeriod.Properties.MaxValue = 3600;
			checkConvertMeasureUnits = AddField(null, new CheckEdit { Text = "Преобразовывать единицы измерения" });
			checkConvertValueDisplayText = AddField(null, new CheckEdit { Text = "Преобразовывать отображение значений" });
		}

		protected override void OnLoadData()
		{
			var settings = Params.Objects.OfType<SetSettings>().FirstOrDefault() ?? new SetSettings();
			spinPeriod.Value = (decimal)settings.Period.TotalSeconds;
			checkConvertMeasureUnits.Checked = settings.ConvertMeasureUnits;
			checkConvertValueDisplayText.Checked = settings.ConvertValueDisplayText;
		}

		protected override bool OnOk()
		{
			Params.Result = new SetSettings
			{
				Period = TimeSpan.FromSeconds((double)spinPeriod.Value),
				ConvertMeasureUnits = checkConvertMeasureUnits.Checked,
				ConvertValueDisplayText = checkConvertValueDisplayText.Checked
			};
			return true;
		}
	}
}
