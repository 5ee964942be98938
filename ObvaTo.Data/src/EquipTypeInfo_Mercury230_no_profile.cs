/*
 * Describes a three-phase electricity meter type to the surrounding framework. The constructor
 * registers the setting parameters and their list choices, a measurement scheme (system totals,
 * four tariff channels, three phase channels) and two time-keyed archive tables. The base class
 * then calls the overrides. Settings responses are parsed into EquipSettingsInfo,
 * OnCheckEquipSettings validates the resulting unit codes and version, and OnDefineTable lays out
 * the archive fields. The two MakePresent hooks share the array of energy fields through
 * args.Objects under the key "fieldsEnergy". OnMakePresentRowBegin relies on that array having
 * been stored by OnMakePresentEquipSettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
	/// <summary>
	/// Счетчик Меркурий 230 без профиля
	/// </summary>
	public sealed class EquipTypeInfo_Mercury230_no_profile : EquipTypeInfoModbus
	{
		#region Константы

		/// <summary>
		/// Архив "Сутки"
		/// </summary>
		const int Archive_Day = 230196;
		/// <summary>
		/// Архив "Месяц"
		/// </summary>
		const int Archive_Month = 230197;

		#endregion

		#region Поля

		/// <summary>
		/// Электрические постоянные
		/// </summary>
		internal ReadOnlyDictionary<int, ElectricalConst> Consts { get; private set; }

		#endregion

		#region Конструктор

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="settings">Настройки</param>
		internal EquipTypeInfo_Mercury230_no_profile(EquipTypeInfoSettings settings) : base(settings)
		{
			// The type supports both current parameters and archives, which is why the table hooks
			// further down are overridden.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			DefaultPassword = "111111";

			// Each constant's Id is the value kept in the UnitCode5 setting (Units5). This is why
			// OnCheckEquipSettings accepts Units5 only in the range 0..5, matching the six entries
			// here.
			ElectricalConst[] consts = new ElectricalConst[]
			{
				new ElectricalConst(0, 5000, "5000 имп/квт*ч"),
				new ElectricalConst(1, 25000, "25000 имп/квт*ч"),
				new ElectricalConst(2, 1250, "1250 имп/квт*ч"),
				new ElectricalConst(3, 500, "500 имп/квт*ч"),
				new ElectricalConst(4, 1000, "1000 имп/квт*ч"),
				new ElectricalConst(5, 250, "250 имп/квт*ч")
			};
			// ToDictionary throws on a repeated Id, so any constant added to the array needs a new
			// unique Id.
			Consts = new ReadOnlyDictionary<int, ElectricalConst>(consts.ToDictionary(c => c.Id));

			//Перечисления
			EquipSettingParam item;

			//Параметры настройки
			item = DefineSettings(new EquipSettingParam(230003, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			// Keys are what gets stored in the setting and captions are what the user sees. The
			// three keys are the lower bounds of the version groups 0, 1 and 2 returned by
			// OnGetVersionGroup.
			item.values.Add("1.5.0", "меньше 1.5.20");
			item.values.Add("1.5.20", "с 1.5.20 по 2.2.10");
			item.values.Add("2.2.20", "2.2.20 и больше");
			// The serial number response is written to TempData rather than to a checked settings
			// field, so it never affects OnCheckEquipSettings.
			item = DefineSettings(new EquipSettingParam(230000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// OnCheckEquipSettings flags NoVersion when this setting has no value, so it must be
			// read from the device before the settings pass.
			item = DefineSettings(new EquipSettingParam(230359, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Учет профиля средних мощностей", EquipSettingParamValueTypeEnum.List));
			item.values.Add("0", "нет");
			item.values.Add("1", "да");
			// UnitCode3 to UnitCode8 are filled from device responses into Units3 to Units8 in
			// OnProcessEquipSettingResponses. For the 0/1 lists, any other value fails the check.
			item = DefineSettings(new EquipSettingParam(230013, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Режим тарификатора", EquipSettingParamValueTypeEnum.List));
			item.values.Add("0", "многотарифный");
			item.values.Add("1", "однотарифный");
			// A value of 1 here turns on the reset of saturated energy readings in
			// OnMakePresentRowBegin.
			item = DefineSettings(new EquipSettingParam(230195, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Число направлений", EquipSettingParamValueTypeEnum.List));
			item.values.Add("0", "двунаправленный");
			item.values.Add("1", "однонаправленный");
			item = DefineSettings(new EquipSettingParam(230012, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Постоянная счетчика", EquipSettingParamValueTypeEnum.List));
			// Choices are generated from Consts, so the list keys "0".."5" always equal the
			// constant Ids and the check range.
			foreach (KeyValuePair<int, ElectricalConst> constItem in Consts)
				item.values.Add(constItem.Key.ToString(), constItem.Value.Caption);
			// Accepted range is 1..65535 in OnCheckEquipSettings. The value is one factor of the
			// energy multiplier k.
			item = DefineSettings(new EquipSettingParam(230194, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));
			item = DefineSettings(new EquipSettingParam(230193, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));
			// When nothing is read, the default "0" still passes the 0..1 range check on Units8.
			item = DefineSettings(new EquipSettingParam(230198, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Наличие расширенного архива", EquipSettingParamValueTypeEnum.List));
			item.DefaultValue = "0";
			item.values.Add("0", "нет");
			item.values.Add("1", "да");
			// This setting and the two below have id 0 and purpose None, and they have no case in
			// the response switch, so their values are not taken from device replies. Only the
			// exact string "1" enables the transformation ratios in the energy multiplier.
			item = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UsingTransformationRatio", "Использование коэффициентов трансформации", EquipSettingParamValueTypeEnum.List));
			item.DefaultValue = "1";
			item.values.Add("0", "нет");
			item.values.Add("1", "да");
			item = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Пользовательский коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));
			item.DefaultValue = "1";
			item = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Пользовательский коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));
			item.DefaultValue = "1";

			//Схема
			SchemeSystemType = SchemeSystemTypeEnum.ES;

			//Параметры измерений
			DefineMeasureParam(new MeasureParam("Time", 230015, CommonParamEnum.DateTime));
			// All totals, tariff channels and phase channels hang off this single ES system.
			MeasureSystem system = new MeasureSystem((int)SchemeSystemTypeEnum.ES, string.Format("ЭС"));
			DefineMeasureSystem(system);
			MeasureChannelGroup groupTarif = new MeasureChannelGroup((int)SchemeChannelTypeEnum.ES_Tarif, "Тариф", MeasureChannelGroupFlagsEnum.None);
			DefineMeasureChannelGroup(groupTarif);
			MeasureChannelGroup groupPhase = new MeasureChannelGroup((int)SchemeChannelTypeEnum.ES_Phase, "Фаза", MeasureChannelGroupFlagsEnum.None);
			DefineMeasureChannelGroup(groupPhase);
			// These four sums carry no device parameter id. Their "Tсум" suffix is the name
			// OnDefineTable builds for tariff index 0.
			DefineMeasureParam(new MeasureParam(system, "AплюсTсум", CommonParamEnum.ElectricEnergyActiveDirectSum));
			DefineMeasureParam(new MeasureParam(system, "AминусTсум", CommonParamEnum.ElectricEnergyActiveReverseSum));
			DefineMeasureParam(new MeasureParam(system, "RплюсTсум", CommonParamEnum.ElectricEnergyReactiveDirectSum));
			DefineMeasureParam(new MeasureParam(system, "RминусTсум", CommonParamEnum.ElectricEnergyReactiveReverseSum));
			// The status word is read by parameter id and shown as a hex string. The event group
			// registered next is looked up by the name "ССтек" in OnGetEquipEvents, so the two
			// spellings must stay identical.
			DefineMeasureParam(new MeasureParam(system, "ССтек", 230007, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));
			// The MeasureParams lookup depends on the parameter defined on the line above.
			DefineEquipEventGroup(MeasureParams["ССтек"], new EquipEventGroup("ССтек", BitNumberStyleEnum.BitNumberPlusOne));
			DefineMeasureParam(new MeasureParam(system, "P", 230067, CommonParamEnum.ElectricPowerActiveSum));
			DefineMeasureParam(new MeasureParam(system, "Q", 230071, CommonParamEnum.ElectricPowerReactiveSum));
			DefineMeasureParam(new MeasureParam(system, "S", 230075, CommonParamEnum.ElectricPowerFullSum));
			DefineMeasureParam(new MeasureParam(system, "F", 230089, CommonParamEnum.ElectricFrequency));
			// Tariffs 1..4 yield names such as "AплюсT1" through "RминусT4". OnDefineTable looks
			// these up by name, so its loop bounds must match this one.
			for (int t = 1; t <= 4; t++)
			{
				MeasureChannel groupChannel = new MeasureChannel(groupTarif, t, string.Format("Тариф {0}", t), system, SchemeChannelTypeEnum.ES_Tarif);
				DefineMeasureChannel(groupChannel);
				DefineMeasureParam(new MeasureParam(groupChannel, "AплюсT" + t.ToString(), CommonParamEnum.ElectricEnergyActiveDirect));
				DefineMeasureParam(new MeasureParam(groupChannel, "AминусT" + t.ToString(), CommonParamEnum.ElectricEnergyActiveReverse));
				DefineMeasureParam(new MeasureParam(groupChannel, "RплюсT" + t.ToString(), CommonParamEnum.ElectricEnergyReactiveDirect));
				DefineMeasureParam(new MeasureParam(groupChannel, "RминусT" + t.ToString(), CommonParamEnum.ElectricEnergyReactiveReverse));
			}
			// Each array is indexed by phase - 1. For example, phase 1 takes index 0, so P1 gets
			// 230068 and U1 gets 230083.
			int[] ParamsP = new int[] { 230068, 230069, 230070 };
			int[] ParamsQ = new int[] { 230072, 230073, 230074 };
			int[] ParamsS = new int[] { 230076, 230077, 230078 };
			int[] ParamsI = new int[] { 230086, 230087, 230088 };
			int[] ParamsU = new int[] { 230083, 230084, 230085 };
			for (int phase = 1; phase <= 3; phase++)
			{
				MeasureChannel groupChannelPhase = new MeasureChannel(groupPhase, phase, string.Format("Фаза {0}", phase), system, SchemeChannelTypeEnum.ES_Phase);
				DefineMeasureChannel(groupChannelPhase);
				DefineMeasureParam(new MeasureParam(groupChannelPhase, "P" + phase.ToString(), ParamsP[phase - 1], CommonParamEnum.ElectricPowerActive));
				DefineMeasureParam(new MeasureParam(groupChannelPhase, "Q" + phase.ToString(), ParamsQ[phase - 1], CommonParamEnum.ElectricPowerReactive));
				DefineMeasureParam(new MeasureParam(groupChannelPhase, "S" + phase.ToString(), ParamsS[phase - 1], CommonParamEnum.ElectricPowerFull));
				DefineMeasureParam(new MeasureParam(groupChannelPhase, "I" + phase.ToString(), ParamsI[phase - 1], CommonParamEnum.ElectricAmperage));
				DefineMeasureParam(new MeasureParam(groupChannelPhase, "U" + phase.ToString(), ParamsU[phase - 1], CommonParamEnum.ElectricVoltage));
			}

			//Таблицы
			DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1, 0));
			DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 11, 0));
		}

		#endregion

		#region Расчет

		/// <summary>
		/// Возвращает тип времени строки таблицы
		/// </summary>
		/// <param name="tableInfo">Таблица</param>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			// Every table of this type uses the same row time type, whatever tableInfo is passed.
			return TableRowTimeTypeEnum.StartNextInterval;
		}

		/// <summary>
		/// Возвращает группу версий поддержки настроек прибора [и схем]. Реализация по умолчанию.
		/// Индекс группы необходимо выбирать как можно меньшим, начиная с нуля. Например, если три разные группы поддержки, то индексы должны быть 0, 1 и 2.
		/// </summary>
		/// <param name="version">Версия прибора</param>
		protected override int OnGetVersionGroup(string version)
		{
			List<int> version_parts;
			// A null result from GetVersionParts means the version string could not be split into
			// the expected parts, so the method returns -1. For example, "2.2.10" gives 2.2.10,
			// which is at least 1.5.20 and below 2.2.20, so it returns group 1.
			if ((version_parts = GetVersionParts(version, 1, 3)) != null)
			{
				//Версия определена
				Version ver = new Version(version_parts[0], version_parts[1], version_parts[2]);
				// System.Version compares components numerically, so 1.5.3 counts as below 1.5.20
				// and lands in group 0, unlike a string comparison.
				if (ver < Version.Parse("1.5.20")) return 0;
				else if (ver >= Version.Parse("1.5.20") && ver < Version.Parse("2.2.20")) return 1;
				else return 2;
			}
			// Callers treat -1 as "version unknown". OnCheckEquipSettings turns it into NoVersion.
			return -1;
		}

		/// <summary>
		/// Проверяет настройки прибора
		/// </summary>
		/// <param name="equipSettings">Настройки прибора</param>
		/// <param name="checkReason">Причина проверки</param>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Failures are OR-ed into the flags, so every failing check is reported rather than
			// only the first.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;
			if (equipSettings["ExtendedVersion"] == null)
				result |= EquipSettingsCheckResultEnum.NoVersion;
			if (equipSettings.Units3 != 0 && equipSettings.Units3 != 1)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings.Units4 != 0 && equipSettings.Units4 != 1)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			// The bounds match the Ids 0..5 of Consts.
			if (equipSettings.Units5 < 0 || equipSettings.Units5 > 5)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			// Both transformation ratios must fit in 1..65535. Zero is rejected, which keeps the
			// multiplier k from being zero when ratios are in use.
			if (equipSettings.Units6 < 1 || equipSettings.Units6 > 65535)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings.Units7 < 1 || equipSettings.Units7 > 65535)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings.Units8 < 0 || equipSettings.Units8 > 1)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// Обрабатывает ответы на запросы настроек
		/// </summary>
		/// <param name="esProcessInfo">Информация об обработке настроек и прогрессе</param>
		/// <param name="responses">Ответы</param>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (ObvaTo.Data.Transport.RequestDef resp in responses)
			{
				// Only the first parsed value of each response is used.
				ResponseData rd = ResponseData.Parse(resp);
				// Responses with any other ParamId fall through the switch and are ignored.
				switch (resp.ParamId)
				{
					case 230003:
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;
					case 230000:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;
					case 230359:
						esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = rd.Values[0];
						break;
					case 230013:
						// int.Parse throws if the device returns a non-integer value, and the
						// exception aborts the rest of this loop.
						esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(rd.Values[0]);
						break;
					case 230195:
						esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(rd.Values[0]);
						break;
					case 230012:
						esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(rd.Values[0]);
						break;
					case 230194:
						esProcessInfo.EquipSettingsInfo.Units6 = int.Parse(rd.Values[0]);
						break;
					case 230193:
						esProcessInfo.EquipSettingsInfo.Units7 = int.Parse(rd.Values[0]);
						break;
					case 230198:
						esProcessInfo.EquipSettingsInfo.Units8 = int.Parse(rd.Values[0]);
						break;
				}
			}
		}

		/// <summary>
		/// Получает версию ПО
		/// </summary>
		/// <param name="equipSettingsInfo">Настройки прибора</param>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo.Version;
		}

		/// <summary>
		/// Определяет таблицу архива
		/// </summary>
		/// <param name="args">Аргументы</param>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// The day and month archives share one field layout.
			int paramId = args.Table.ParamId;
			switch (paramId)
			{
				case Archive_Day:
				case Archive_Month:
					//Общие
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					//Параметры, агрегируемые и сохраняемые при агрегации
					for (int tarif = 0; tarif <= 4; tarif++)
					{
						// Index 0 maps to "сум" and 1..4 to the tariff number. For example, tarif
						// 0 gives "AплюсTсум" and tarif 3 gives "AплюсT3", so the loop adds 20
						// energy fields, stored as UInt32 and presented as Double.
						string sTarif = tarif == 0 ? "сум" : tarif.ToString();
						//Монотонные
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AплюсT" + sTarif], "AплюсT" + sTarif, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AминусT" + sTarif], "AминусT" + sTarif, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RплюсT" + sTarif], "RплюсT" + sTarif, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RминусT" + sTarif], "RминусT" + sTarif, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					}
					break;
			}
		}

		/// <summary>
		/// Выполняется при изменении настроек
		/// </summary>
		/// <param name="args">Аргументы</param>
		internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case Archive_Day:
				case Archive_Month:
					// k is 1 unless UsingTransformationRatio is exactly "1". In that case it is
					// Units6 × Units7 × Units9 × Units10, with each user ratio of 0 or below
					// replaced by 1. For example, 40, 100, 0 and 2 give k = 8000, and the stored
					// values are multiplied by 0.001 × 8000 = 8.
					int k = (args.EquipSettings["UsingTransformationRatio"] != "1" ? 1 : args.EquipSettings.Units6 * args.EquipSettings.Units7 * ((args.EquipSettings.Units9 > 0 ? args.EquipSettings.Units9 : 1) * (args.EquipSettings.Units10 > 0 ? args.EquipSettings.Units10 : 1)));
					// Selecting by first letter picks exactly the energy fields named in
					// OnDefineTable and leaves out "Time".
					PresentField[] fieldsEnergy = args.Fields.Values.Where(c => c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R")).ToArray();
					foreach (PresentField field in fieldsEnergy)
						field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, 0.001 * k));
					// Saved so that OnMakePresentRowBegin can reuse the same field array for each
					// row without filtering again.
					args.Objects["fieldsEnergy"] = fieldsEnergy;
					break;
			}
		}

		/// <summary>
		/// Выполняется перед началом формирования строки для отображения
		/// </summary>
		/// <param name="args">Аргументы</param>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			// Only one-directional meters (Units4 == 1) get the saturated-value reset.
			if (args.EquipSettings.Units4 == 1)
			{
				PresentField[] fieldsEnergy = (PresentField[])args.Objects["fieldsEnergy"];
				UInt32 maxUInt32;
				// Day and month archives saturate at UInt32.MaxValue. Any other span is compared
				// with UInt16.MaxValue.
				if (args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day] || args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
					maxUInt32 = UInt32.MaxValue;
				else
					maxUInt32 = UInt16.MaxValue;
				foreach (PresentField field in fieldsEnergy)
				{
					// Null values are left alone. A raw value equal to the saturation limit is
					// replaced with 0 before display.
					if (field.Value != null && Convert.ToUInt32(field.Value) == maxUInt32)
						field.Value = Convert.ToUInt32(0);
				}
			}
		}

		/// <summary>
		/// Выполняется при запросе групп событий прибора
		/// </summary>
		/// <param name="args">Аргументы</param>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// The name must match the event group registered for "ССтек" in the constructor.
			if (args.EquipEventGroup.Name == "ССтек")
			{
				// Bit indices 7 and 42 to 45 get no event here, so those bits have no description.
				args.DefineEquipEvent(0, "Низкое напряжение батареи");
				args.DefineEquipEvent(1, "Нарушено функ-е памяти №2");
				args.DefineEquipEvent(2, "Нарушено функ-е UART1");
				args.DefineEquipEvent(3, "Нарушено функ-е ADS");
				args.DefineEquipEvent(4, "Ошибка обмена с памятью №1");
				args.DefineEquipEvent(5, "Нарушено функ-е RTC");
				args.DefineEquipEvent(6, "Нарушено функ-е памяти №3");
				args.DefineEquipEvent(8, "Ошибка КС программы");
				args.DefineEquipEvent(9, "Ошибка КС массива калибровочных коэфф. в Flash MSP430");
				args.DefineEquipEvent(10, "Ошибка КС массива регистров накопленной энергии");
				args.DefineEquipEvent(11, "Ошибка КС адреса прибора");
				args.DefineEquipEvent(12, "Ошибка КС серийного номера");
				args.DefineEquipEvent(13, "Ошибка КС пароля");
				args.DefineEquipEvent(14, "Ошибка КС массива варианта исполнения счетчика");
				args.DefineEquipEvent(15, "Ошибка КС байта тарификатора");
				args.DefineEquipEvent(16, "Ошибка КС байта управления нагрузкой");
				args.DefineEquipEvent(17, "Ошибка КС лимита мощности");
				args.DefineEquipEvent(18, "Ошибка КС лимита энергии");
				args.DefineEquipEvent(19, "Ошибка КС байта параметров UARTа");
				args.DefineEquipEvent(20, "Ошибка КС параметров индикации(по тарифам)");
				args.DefineEquipEvent(21, "Ошибка КС параметров индикации(по периодам)");
				args.DefineEquipEvent(22, "Ошибка КС множителя тайм-аута");
				args.DefineEquipEvent(23, "Ошибка КС байта программируемых флагов");
				args.DefineEquipEvent(24, "Ошибка КС массива праздничных дней");
				args.DefineEquipEvent(25, "Ошибка КС массива тарифного расписания");
				args.DefineEquipEvent(26, "Ошибка КС массива таймера");
				args.DefineEquipEvent(27, "Ошибка КС массива сезонных переходов");
				args.DefineEquipEvent(28, "Ошибка КС массива местоположения прибора");
				args.DefineEquipEvent(29, "Ошибка КС массива коэффициентов трансформации");
				args.DefineEquipEvent(30, "Ошибка КС массива регистров накопления по периодам времени");
				args.DefineEquipEvent(31, "Ошибка КС параметров среза");
				args.DefineEquipEvent(32, "Ошибка КС регистров среза");
				args.DefineEquipEvent(33, "Ошибка КС указателей журнала событий");
				args.DefineEquipEvent(34, "Ошибка КС записи журнала событий");
				args.DefineEquipEvent(35, "Ошибка КС регистра учета технических потерь");
				args.DefineEquipEvent(36, "Ошибка КС мощностей технических потерь");
				args.DefineEquipEvent(37, "Ошибка КС массива регистров накопленной энергии потерь");
				args.DefineEquipEvent(38, "Ошибка КС регистров энергии пофазного учета");
				args.DefineEquipEvent(39, "Флаг поступления широковещательного сообщения");
				args.DefineEquipEvent(40, "Ошибка КС указателей журнала ПКЭ");
				args.DefineEquipEvent(41, "Ошибка КС записи журнала ПКЭ");
				args.DefineEquipEvent(46, "Флаг выполнения процедуры коррекции времени");
				args.DefineEquipEvent(47, "Напряжение батареи менее 2,65 В");
			}
		}

		/// <summary>
		/// Проверяет сетевой адрес
		/// </summary>
		/// <param name="busAddress">Сетевой адрес</param>
		public override bool ValidateBusAddress(string busAddress)
		{
			// Text that is not an integer returns false without reaching the int overload. Parsed
			// values are range-checked by that overload.
			return (int.TryParse(busAddress, out int value) && ValidateBusAddress(value));
		}

		#endregion
	}
}
