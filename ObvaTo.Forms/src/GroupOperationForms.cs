/*
 * Dialogs for group operations on selected equipment, measuring points or objects, all built on
 * VspFormDialog. Each constructor builds its editors, with AddField for single fields or
 * SetContent for one hosted control. OnLoadData fills them from the first object of the matching
 * type in Params.Objects, falling back to a fresh default where the code allows. OnOk checks the
 * input, stores the chosen values in Params.Result and returns true to accept or false to keep the
 * dialog open. The forms only collect settings; the caller reads Params.Result and applies them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.EquipReport;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.GroupOperations.Controls;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Вкл./выкл. сбора и рассылки данных, контроля и автовызова выбранных приборов; для каждого
	/// пункта "не изменять" дает пустое значение. Результат - EquipPollDataModeSwitcherState.
	/// </summary>
	public class EquipGroupDataPollModeSwitcherForm : VspFormDialog
	{
		/// <summary>
		/// Each combo has the same three items: a null value meaning leave unchanged, then true and
		/// then false.
		/// </summary>
		private readonly ImageComboBoxEdit comboPoll, comboControl, comboAutoCall;

		public EquipGroupDataPollModeSwitcherForm()
		{
			Text = "Вкл./выкл. сбора данных, контроля и автовызова";
			comboPoll = AddField("Сбор и рассылка данных:", CreateCombo());
			comboControl = AddField("Контроль:", CreateCombo());
			comboAutoCall = AddField("Автовызов:", CreateCombo());
			ButOk.Text = "Установить";
		}

		private static ImageComboBoxEdit CreateCombo()
		{
			var combo = new ImageComboBoxEdit();
			// The null item goes first so that SelectedIndex = 0 makes "no change" the default for
			// every combo.
			combo.Properties.Items.Add(new ImageComboBoxItem("Не изменять", null));
			combo.Properties.Items.Add(new ImageComboBoxItem("Включить", true));
			combo.Properties.Items.Add(new ImageComboBoxItem("Выключить", false));
			combo.SelectedIndex = 0;
			return combo;
		}

		/// <summary>
		/// EditValue is the selected item's value, so the null item fails the bool pattern and
		/// gives None. For example, "Выключить" gives EditValue false, which becomes Some(false).
		/// </summary>
		private static VspOptional<bool> GetValue(ImageComboBoxEdit combo) =>
			combo.EditValue is bool value ? VspOptional.Some(value) : VspOptional.None<bool>();

		protected override bool OnOk()
		{
			var state = new EquipPollDataModeSwitcherState
			{
				IsPollEnabled = GetValue(comboPoll),
				IsControlEnabled = GetValue(comboControl),
				IsAutoCallEnabled = GetValue(comboAutoCall)
			};
			// When all three combos are left at "Не изменять", OnOk returns Warn's result instead
			// of storing a state, so Result never gets a state with nothing to change.
			if (!state.IsPollEnabled.HasValue && !state.IsControlEnabled.HasValue && !state.IsAutoCallEnabled.HasValue)
				return Warn(comboPoll, "Не выбрано ни одно изменение.");
			Params.Result = state;
			return true;
		}
	}

	/// <summary>
	/// Параметры сбора данных выбранных приборов. Объект - пара (системные настройки, изменяемые настройки);
	/// результат - измененные PollDataProperties.
	/// </summary>
	public class EquipGroupPollDataParametersForm : VspFormDialog
	{
		private readonly VspPollDataControl pollDataControl;
		/// <summary>
		/// The object given to the control in LoadData is kept so that OnOk returns that same
		/// instance after SaveData.
		/// </summary>
		private PollDataProperties properties;

		public EquipGroupPollDataParametersForm()
		{
			Text = "Параметры сбора данных";
			pollDataControl = SetContent(new VspPollDataControl { Name = "pollDataControl" }, new Size(460, 340), false);
		}

		protected override void OnLoadData()
		{
			// Item1 of the pair is passed as the control's third argument and Item2 is what gets
			// edited. Without a pair, Item2 falls back to FromDb with no equipment and the third
			// argument is null.
			var pair = Params.Objects.OfType<Tuple<PollDataProperties, PollDataProperties>>().FirstOrDefault();
			properties = pair?.Item2 ?? PollDataProperties.FromDb(Session, (DbEquip)null);
			pollDataControl.LoadData(properties, null, pair?.Item1);
		}

		protected override bool OnOk()
		{
			// Validation runs before SaveData. On failure the messages are shown and the dialog
			// stays open without saving anything into properties.
			var validate = pollDataControl.ValidateData();
			if (!validate.IsValid)
			{
				ShowMessages(validate);
				return false;
			}
			pollDataControl.SaveData();
			Params.Result = properties;
			return true;
		}
	}

	/// <summary>
	/// Параметры отчетов выбранных приборов (общие значения заполнены).
	/// Результат - EquipReportParametersData.
	/// </summary>
	public class EquipGroupReportParametersForm : VspFormDialog
	{
		private readonly VspEquipReportParametersControlForGroupOperation parametersControl;

		public EquipGroupReportParametersForm()
		{
			Text = "Параметры отчетов";
			parametersControl = SetContent(new VspEquipReportParametersControlForGroupOperation { Name = "parametersControl" }, new Size(520, 360), true);
		}

		protected override void OnLoadData()
		{
			// When the caller passes no EquipReportParametersData, the control starts from an
			// empty instance.
			parametersControl.LoadData(Params.Objects.OfType<EquipReportParametersData>().FirstOrDefault() ?? new EquipReportParametersData());
		}

		protected override bool OnOk()
		{
			// Nothing is saved or returned unless at least one parameter is marked for
			// modification.
			if (!parametersControl.HasSelectedForModification())
				return Warn(parametersControl, "Не выбрано ни одно изменение.");
			parametersControl.SaveData();
			Params.Result = parametersControl.Parameters;
			return true;
		}
	}

	/// <summary>
	/// Параметры договора выбранных точек учета (общие значения заполнены).
	/// Результат - ContractParametersData.
	/// </summary>
	public class MeasureSchemeContractParametersForm : VspFormDialog
	{
		private readonly VspMeasureSchemeContractControlForGroupOperation contractControl;

		public MeasureSchemeContractParametersForm()
		{
			Text = "Параметры договора";
			contractControl = SetContent(new VspMeasureSchemeContractControlForGroupOperation { Name = "contractControl" }, new Size(520, 360), true);
		}

		protected override void OnLoadData()
		{
			var options = Params.Objects.OfType<MeasureSchemeContractParametersFormOptions>().FirstOrDefault() ?? new MeasureSchemeContractParametersFormOptions();
			// IsHeat is assigned before LoadData, so the control already has it while loading the
			// options.
			contractControl.IsHeat = options.IsHeat;
			contractControl.LoadData(options);
		}

		protected override bool OnOk()
		{
			// The order is selection check, then validation, then SaveData; each earlier failure
			// stops the later steps.
			if (!contractControl.HasSelectedForModification())
				return Warn(contractControl, "Не выбрано ни одно изменение.");
			var validate = contractControl.ValidateData();
			if (!validate.IsValid)
			{
				ShowMessages(validate);
				return false;
			}
			contractControl.SaveData();
			Params.Result = contractControl.Contract;
			return true;
		}
	}

	/// <summary>
	/// Назначение режима работы (сезона) выбранным точкам учета с указанной даты.
	/// Результат - MeasureSchemeSeasonSettingsForGroupOperation.
	/// </summary>
	public class MeasureSchemeGroupSetScheduleModal : VspFormDialog
	{
		private readonly DateEdit dateStart;
		private readonly ImageComboBoxEdit comboSeason, comboConfirm;
		private readonly CheckEdit checkOverwrite;

		public MeasureSchemeGroupSetScheduleModal()
		{
			Text = "Режим работы";
			dateStart = AddField("Дата начала:", new DateEdit { DateTime = DateTime.Today });
			comboSeason = AddField("Режим:", new ImageComboBoxEdit());
			// Both combos list every enum value in declaration order, with its description as the
			// caption and the enum value as EditValue.
			foreach (SeasonTypeEnum value in Enum.GetValues(typeof(SeasonTypeEnum)))
				comboSeason.Properties.Items.Add(new ImageComboBoxItem(value.GetDescription(), value));
			comboConfirm = AddField("Подтверждение:", new ImageComboBoxEdit());
			foreach (SeasonConfirmEnum value in Enum.GetValues(typeof(SeasonConfirmEnum)))
				comboConfirm.Properties.Items.Add(new ImageComboBoxItem(value.GetDescription(), value));
			// Index 0 is selected after the items are added, so OnOk's casts of EditValue start
			// from the first declared value.
			comboSeason.SelectedIndex = 0;
			comboConfirm.SelectedIndex = 0;
			checkOverwrite = AddField(null, new CheckEdit { Text = "Заменять существующие записи с этой даты" });
			ButOk.Text = "Установить";
		}

		protected override bool OnOk()
		{
			// TimeStart uses only the date part of the editor, so a value of 14:30 on some day
			// becomes midnight of that day.
			Params.Result = new MeasureSchemeSeasonSettingsForGroupOperation
			{
				TimeStart = dateStart.DateTime.Date,
				SeasonType = (SeasonTypeEnum)comboSeason.EditValue,
				ConfirmType = (SeasonConfirmEnum)comboConfirm.EditValue,
				OverwriteExisting = checkOverwrite.Checked
			};
			return true;
		}
	}

	/// <summary>Результат рассылки параметров холодной воды для выбранных приборов.</summary>
	public class VspEquipSetDataColdWaterFormResult
	{
		public bool TemperatureEnable { get; set; }
		public bool PressureEnable { get; set; }
		public int? SetDataSourceId { get; set; }
	}

	/// <summary>
	/// Настройки рассылки параметров холодной воды для выбранных приборов: температура, давление и
	/// источник. Результат - VspEquipSetDataColdWaterFormResult.
	/// </summary>
	public class VspEquipSetDataColdWaterForm : VspFormDialog
	{
		private readonly VspEquipSetDataColdWaterControl coldWaterControl;

		public VspEquipSetDataColdWaterForm()
		{
			Text = "Настройки рассылки параметров холодной воды";
			coldWaterControl = SetContent(new VspEquipSetDataColdWaterControl { Name = "coldWaterControl" }, new Size(440, 200), false);
		}

		protected override void OnLoadData()
		{
			// Each load replaces the form's Session with a new unit of work. It is handed to the
			// control together with SessionDontDispose = true, so the control and the form share
			// one session.
			Session = VspClient.Default.CreateUnitOfWork(true);
			coldWaterControl.Session = Session;
			coldWaterControl.SessionDontDispose = true;
			// FromDb is called with no equipment, so the settings start without values from any
			// single device.
			coldWaterControl.Properties = EquipPropertiesSetDataColdWater.FromDb(Session, (DbEquip)null);
			coldWaterControl.LoadData();
		}

		protected override bool OnOk()
		{
			// SaveData returning false is reported as a missing source and keeps the dialog open.
			if (!coldWaterControl.SaveData())
				return Warn(coldWaterControl, "Необходимо выбрать источник.");
			// Only the three settings are copied into a plain result object; the properties object
			// itself is not returned.
			var properties = coldWaterControl.Properties;
			Params.Result = new VspEquipSetDataColdWaterFormResult
			{
				TemperatureEnable = properties.TemperatureEnable,
				PressureEnable = properties.PressureEnable,
				SetDataSourceId = properties.SetDataSourceId
			};
			return true;
		}
	}

	/// <summary>
	/// Пользовательские параметры выбранных объектов: отмеченные параметры получают указанное значение.
	/// Получает CustomPropertiesGridHelper и общие значения; результат - список значений.
	/// </summary>
	public class CustomPropertiesGroupOperationForm : VspFormDialog
	{
		private readonly CustomPropertyGroupOperationControl propertiesControl;

		public CustomPropertiesGroupOperationForm()
		{
			Text = "Пользовательские параметры";
			propertiesControl = SetContent(new CustomPropertyGroupOperationControl { Name = "propertiesControl" }, new Size(560, 400), true);
		}

		protected override void OnLoadData()
		{
			// First() throws when no CustomPropertiesGridHelper is passed, so the caller must
			// always supply one; only its ObjectType is used.
			var gridHelper = Params.Objects.OfType<CustomPropertiesGridHelper>().First();
			propertiesControl.CustomPropertyObjectType = gridHelper.ObjectType;
			// Without a list of common values, the control loads an empty list.
			propertiesControl.CommonCustomProperties = Params.Objects.OfType<List<WrapObjectCustomProperty>>().FirstOrDefault() ?? new List<WrapObjectCustomProperty>();
			propertiesControl.LoadData();
		}

		protected override bool OnOk()
		{
			// Validation comes first; Save returning false then means no parameter was checked,
			// which is a separate warning.
			var validate = propertiesControl.ValidateData();
			if (!validate.IsValid)
			{
				ShowMessages(validate);
				return false;
			}
			if (!propertiesControl.Save())
				return Warn(propertiesControl, "Не отмечен ни один параметр.");
			Params.Result = propertiesControl.ObjectCustomProperties;
			return true;
		}
	}

	/// <summary>
	/// Список отчетных форм для выбранных приборов одного типа (общие формы заполнены).
	/// Результат - список отчетных форм.
	/// </summary>
	public class EquipGroupReportCollectionForm : VspFormDialog
	{
		private readonly VspEquipReportsControl reportsControl;

		public EquipGroupReportCollectionForm()
		{
			Text = "Список отчетных форм";
			reportsControl = SetContent(new VspEquipReportsControl { Name = "reportsControl" }, new Size(640, 400), true);
		}

		protected override void OnLoadData()
		{
			// FirstOrDefault leaves EquipTypeInfo null when none is passed, while the report list
			// falls back to an empty one.
			reportsControl.EquipTypeInfo = Params.Objects.OfType<EquipTypeInfo>().FirstOrDefault();
			reportsControl.EquipReports = Params.Objects.OfType<List<WrapEquipReport>>().FirstOrDefault() ?? new List<WrapEquipReport>();
			reportsControl.LoadData();
		}

		protected override bool OnOk()
		{
			// No check runs here, so OK always accepts and returns the control's current
			// EquipReports list.
			Params.Result = reportsControl.EquipReports;
			return true;
		}
	}
}
