/*
 * Edits a small settings object in a dialog. OnLoadData fills the fields from the first
 * ItbSettings in Params.Objects, or from a default instance. OnOk requires a non-blank address and
 * puts a new ItbSettings built from the fields into Params.Result, so the passed object is never
 * changed.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Настройки проверки сервиса ИТБ: адрес сервиса, протокол и код точки учета. Результат - новые ItbSettings.
	/// </summary>
	public class VspFormItbSettings : VspFormDialog
	{
		private readonly TextEdit textUrl;
		private readonly ComboBoxEdit comboProtocol;
		private readonly SpinEdit spinMeasureSchemeCode;

		public VspFormItbSettings()
		{
			Text = "Настройки";
			textUrl = AddField("Адрес сервиса:", new TextEdit());
			comboProtocol = AddField("Протокол:", new ComboBoxEdit());
			// With text entry disabled, only listed enum values can be chosen, so the cast of
			// EditValue in OnOk gets a protocol value.
			comboProtocol.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// The items are the enum values themselves, not their names, so EditValue can be cast
			// straight back to SpServerProtocolEnum.
			comboProtocol.Properties.Items.AddRange(Enum.GetValues(typeof(SpServerProtocolEnum)));
			spinMeasureSchemeCode = AddField("Код точки учета:", new SpinEdit());
			spinMeasureSchemeCode.Properties.IsFloatValue = false;
			// Integer-only input capped at int.MaxValue keeps the (int) cast of Value in OnOk from
			// overflowing.
			spinMeasureSchemeCode.Properties.MaxValue = int.MaxValue;
		}

		protected override void OnLoadData()
		{
			var settings = Params.Objects.OfType<ItbSettings>().FirstOrDefault() ?? new ItbSettings();
			textUrl.Text = settings.urlService;
			comboProtocol.EditValue = settings.Protocol;
			spinMeasureSchemeCode.Value = settings.MeasureSchemeCode;
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textUrl.Text))
				return Warn(textUrl, "Адрес сервиса не может быть пустым.");
			Params.Result = new ItbSettings
			{
				urlService = textUrl.Text,
				Protocol = (SpServerProtocolEnum)comboProtocol.EditValue,
				MeasureSchemeCode = (int)spinMeasureSchemeCode.Value
			};
			return true;
		}
	}
}
