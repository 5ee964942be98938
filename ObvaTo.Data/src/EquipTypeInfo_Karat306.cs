using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
	public sealed class EquipTypeInfo_Karat306: EquipTypeInfo_Karat_Base {

		#region constructors

		internal EquipTypeInfo_Karat306(EquipTypeInfoSettings settings) : base(settings) {
			
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;


			#region EquipSettingsInfo

			var esNameVersion = DefineSettings(new EquipSettingParam(98026, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
			esNameVersion.ReadOnly = true;

			// 0х181A 98026 REF_VER В ж.Идентификац.версии Сетевой идентификатор (1–99) и 
			DefineSettings(new EquipSettingParam(98016, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// версия Nver (10–106) прибора, целое без знака .
			// 0х1780 99226 MDMPROP В ж.Конфигурац. Свойства экрана*
			// 0х1781 99227 MDMINF В ж.Конфигурац. Информационное поле программы*
			var esNameUnitCode1 = DefineSettings(new EquipSettingParam(99234, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
			esNameUnitCode1.values.Add("0", "кгс/см2");
			esNameUnitCode1.values.Add("1", "МПа");
			var esNameUnitCode2 = DefineSettings(new EquipSettingParam(99235, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
			esNameUnitCode2.values.Add("0", "Гкал");
			esNameUnitCode2.values.Add("1", "ГДж");
			esNameUnitCode2.values.Add("2", "МДж");
			esNameUnitCode2.values.Add("3", "МВт*ч");
			esNameUnitCode2.values.Add("4", "кВт*ч");
			DefineSettings(new EquipSettingParam(98031, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный день"));
			var esNameCrcSettings = DefineSettings(new EquipSettingParam(98025, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрольная сумма (ИК конфигурации)"));
			esNameCrcSettings.ReadOnly = true;
			// Hidden from the user; OnCheckEquipSettings requires the archive structure string to
			// be non-empty.
			var esNameArrayStructure = DefineSettings(new EquipSettingParam(99546, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Конфигурация архивной записи", EquipSettingParamValueTypeEnum.String));
			esNameArrayStructure.Visible = false;
			// Parameter id 0 means this setting is not read from the device; the default "1"
			// selects byte order 1 0 3 2 for float values.
			var esNameOrderByte = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Порядок следования байт в числах типа float", EquipSettingParamValueTypeEnum.List));
			esNameOrderByte.values.Add("0", "0 1 2 3");
			esNameOrderByte.values.Add("1", "1 0 3 2");
			esNameOrderByte.values.Add("2", "3 2 1 0");
			esNameOrderByte.values.Add("3", "2 3 0 1");
			esNameOrderByte.DefaultValue = "1";
			var esNameCrcSoftware = DefineSettings(new EquipSettingParam(99465, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма программы вычислителя"));
			esNameCrcSoftware.ReadOnly = true;

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			#endregion

			// The device status word is a binary bit field; its event group is decoded in
			// OnGetEquipEvents.
			DefineMeasureParam(new MeasureParam("НС_прибора", 99464, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord)); // 0х1884 99460–99463 ErrGr В ж.ЗУ Биты 0...3 – группы ошибок 1...4 Единичный бит “1” соответствует наличию ошибки
			DefineEquipEventGroup(MeasureParams["НС_прибора"], new EquipEventGroup("НС_прибора", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam("Time", 99456, CommonParamEnum.DateTime)); // 0х1880 99456 TIME F В ОП Время. В файле — дата-время *
			DefineMeasureParam(new MeasureParam("ContractDay", 98031, CommonParamEnum.ContractDay)); // 0х2046 98031 REGDAY I ОП Контрактный день 
			DefineMeasureParam(new MeasureParam("КС", 98025, CommonParamEnum.CrcSettings)); // 0х1819 98025 CRC_PROP В ж.Конфигурац. Контрольная сумма параметров ИК *
			DefineMeasureParam(new MeasureParam("КСПО", 99465, CommonParamEnum.CrcSoftware)); // 0х1885 99465 CRC_APP В ж.ЗУ Контрольная сумма программы вычислителя*

			// 0х188A 99466 НС1 I ОП Код аварии В коде аварии номер бита соответствует коду аварии Исчерпывающее значение – см. п.4.2.10
			// 0х199A 99482 TOUT1 F ОП Температура ИС1 Если работа арифметического блока не проводилась, то в файле записывается “Пусто” Исчерпывающее значение – см. п.4.2.10
			// 0х18AA 99498 РOUT1 F ОП Давление ИС1
			// 0х1976 99446 FOUT1 F ОП Расход ИС1
			// 0х1990 99472 Q1 F ОП Энергия ИС1
			// 0х1946 99398 V1 F ОП Объем ИС1
			// 0х194C 99404 M1 F ОП Масса ИС1

			//0х1811 98001 CNFLAGS1 I ж.Конфигурац. Конфигурация калибровочных коэффициентов для ИС1
			//0х1814 98004 BIAS1 F ж.Конфигурац. Вспомогательный сигнал 1 для ИС1
			//0х1818 98008 BIASF1 F ж.Конфигурац. Вспомогательный сигнал 2 для ИС1
			for (int i = 1; i <= 6; i++) {
				MeasureSystem ms = new MeasureSystem(i, string.Format("ИС {0}", i));
				DefineMeasureSystem(ms);
				DefineMeasureParam(new MeasureParam(ms, "Tmin" + i.ToString(), CommonParamGroupEnum.TimeGLessGmin)); // 0х1896 99478 Tg-1 F ОП Время расхода < минимального
				DefineMeasureParam(new MeasureParam(ms, "Tmax" + i.ToString(), CommonParamGroupEnum.TimeGMoreGmax)); // 0х1895 99477 Tg+1 F ОП Время расхода > максимального
				DefineMeasureParam(new MeasureParam(ms, "Tdt" + i.ToString(), CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures)); // 0х1898 99480 dT<3 F ОП Время Δt_экр < Δt_пик
				DefineMeasureParam(new MeasureParam(ms, "Tф" + i.ToString(), CommonParamGroupEnum.TimeIdleFailure)); // 0х18B6 99510 Tф F ОП Время простоев – отказов вычислителя
				DefineMeasureParam(new MeasureParam(ms, "Tэп" + i.ToString(), CommonParamEnum.TimeExternalPowerLack)); // 0х1884 99460 Тэп F ОП Время отказов/простоев – отсутствия внешнего питания
				DefineMeasureParam(new MeasureParam(ms, "Tраб" + i.ToString(), CommonParamGroupEnum.TimeWork)); // 0х1882 99458 Тр F ОП Время работы
				DefineMeasureParam(new MeasureParam(ms, "НС" + i.ToString(), CommonParamEnum.StatusWord)); // 0х188A 99470 НС1 I ОП Код аварии
				DefineEquipEventGroup(MeasureParams["НС" + i.ToString()], new EquipEventGroup("НС" + i.ToString(), BitNumberStyleEnum.BitNumber));
			}

			var mcg = new MeasureChannelGroup(1, "Каналы", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
			DefineMeasureChannelGroup(mcg);

			// Each array has 16 parameter ids, one per channel, and is indexed by channel number
			// minus one, so channel 1 uses the first entry and channel 16 the last. Keep the
			// lengths in step with the channel loop.
			int[] v = { 99466, 99467, 99468, 99469, 99470, 99471, 99472, 99473, 99474, 99475, 99476, 99477, 99478, 99479, 99480, 99481 }; // 0х188A 99466 НС1 F ОП Объёмный расход жидкости Q (для Т-ТС – тепловая мощность теплоносителя W)
			int[] t = { 99482, 99483, 99484, 99485, 99486, 99487, 99488, 99489, 99490, 99491, 99492, 99493, 99494, 99495, 99496, 99497 }; // 0х199A	99482	TOUT1		F	ОП	Температура (для ВИС.Т и ВИС.Т-М – TВ, для ВИС.Т-ТС и ВИС.Т-М-ТС – TподЗУ)
			int[] g = { 99514, 99515, 99516, 99517, 99518, 99519, 99520, 99521, 99522, 99523, 99524, 99525, 99526, 99527, 99528, 99529 }; // 0х1AAA	99514	Г1		F	ОП	Массовый расход жидкости G
			int[] p = { 99498, 99499, 99500, 99501, 99502, 99503, 99504, 99505, 99506, 99507, 99508, 99509, 99510, 99511, 99512, 99513 }; // 0х18AA	99498	РOUT1		F	ОП	Давление
			int[] q = { 99530, 99531, 99532, 99533, 99534, 99535, 99536, 99537, 99538, 99539, 99540, 99541, 99542, 99543, 99544, 99545 }; // 0х1ABA	99530	Q1		F	ОП	Энергия

			// Channel parameters are registered under names such as "V1" or "C3_16";
			// DefineArchFields looks them up by these exact names, so renaming them here breaks
			// the archive field definitions.
			for (int i = 1; i <= 16; i++) {
				var mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), null,
					SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
					SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
					SchemeChannelTypeEnum.Air_outside,
					SchemeChannelTypeEnum.Refill,
					SchemeChannelTypeEnum.HVS,
					SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS,
					SchemeChannelTypeEnum.ES_Tarif
					);
				DefineMeasureChannel(mc);
				DefineMeasureParam(new MeasureParam(mc,
					"F" + i.ToString(), v[i - 1],
					new[] { CommonParamGroupEnum.ExpenseVolumeSystem },
					CommonParamEnum.ExpenseVolume,
					CommonParamEnum.ExpenseVolumeColdWater,
					CommonParamEnum.ExpenseVolumeWork)); // Параметр Q
				// V and the C1_..C4_ parameters have no device parameter id and only appear as
				// archive columns.
				DefineMeasureParam(new MeasureParam(mc, "V" + i.ToString(), new[] { CommonParamGroupEnum.VolumeConsumed }, CommonParamEnum.Volume, CommonParamEnum.VolumeColdWater, CommonParamEnum.VolumeWork, CommonParamEnum.VolumeWorkGas)); // 0х1946 99398 V1 F ОП Объем ИС1
				DefineMeasureParam(new MeasureParam(mc, "G" + i.ToString(), g[i - 1], new[] { CommonParamGroupEnum.WeightConsumed }, CommonParamEnum.Weight, CommonParamEnum.WeightColdWater)); // 0х1AAA 99514 Г1 F ОП Массовый расход жидкости G
				DefineMeasureParam(new MeasureParam(mc, "T" + i.ToString(), t[i - 1], new[] { CommonParamGroupEnum.DifferenceOfTemperatures }, CommonParamEnum.Temperature, CommonParamEnum.TemperatureColdWater, CommonParamEnum.TemperatureOutside)); // 0х199A 99482 TOUT1 F ОП Температура
				DefineMeasureParam(new MeasureParam(mc, "P" + i.ToString(), p[i - 1], CommonParamEnum.Pressure, CommonParamEnum.PressureColdWater)); // 0х18AA 99498 РOUT1 F ОП Давление
				DefineMeasureParam(new MeasureParam(mc, "Q" + i.ToString(), q[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyConsumed }, CommonParamEnum.ThermalEnergy)); // 0х1ABA 99530 Q1 F ОП Энергия
				DefineMeasureParam(new MeasureParam(mc, "C1_" + i.ToString(), CommonParamEnum.ElectricEnergyActiveDirect)); // 0х19B0 99504 С1_1 F ОП Потреблённая энергия по каналу 1 ОП 99504 С1_1 F
				DefineMeasureParam(new MeasureParam(mc, "C2_" + i.ToString(), CommonParamEnum.ElectricEnergyActiveDirect)); // 0х19B2 99506 С2_1 F ОП Потреблённая энергия по каналу 1 ОП 99504 С1_1 F
				DefineMeasureParam(new MeasureParam(mc, "C3_" + i.ToString(), CommonParamEnum.ElectricEnergyActiveDirect)); // 0х19B4 99508 С3_1 F ОП Потреблённая энергия по каналу 1 ОП 99504 С1_1 F
				DefineMeasureParam(new MeasureParam(mc, "C4_" + i.ToString(), CommonParamEnum.ElectricEnergyActiveDirect)); // 0х19B6 99510 С4_1 F ОП Потреблённая энергия по каналу 1 ОП 99504 С1_1 F
			}

			#region Tables

			// The last argument is the table depth in records; for example, 1536 hourly records
			// cover 64 days.
			DefineTable(new TableInfo(98003, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1536)); // Основной часовой архив (ОЧА;) 98003 “Часовой (Временной)”
			DefineTable(new TableInfo(98004, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1456, 0)); // Суточный архив базового времени (ОСА;) 98004 “Суточный (Временной)”
			DefineTable(new TableInfo(98005, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 0)); // МесячныйC базового времени архив (ОМА;) 98005 “Месячный C базового времени”
			DefineTable(new TableInfo(98006, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 0)); // Месячный J базового времени архив (ОНМА;) 98006 “Месячный J базового времени”
			DefineTable(new TableInfo(98010, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0)); // Месячный К контрактного времени архив 98010 “Месячный К контрактного времени”
			DefineTable(new TableInfo(98007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 496, 0)); // Суточный К контрактного времени архив 98007 “Суточный К контрактного времени”
			DefineTable(new TableInfo(98008, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1008, 0)); // Журнал событий группы 1 (ОЧНА;) 98008 “Журнал событий группы 1”
			DefineTable(new TableInfo(98009, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4096, 0)); // Журнал событий группы 2 (ОЧНА;) 98009 “Журнал событий группы 2”
			#endregion
		}

		#endregion
		
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
			EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
				var result = EquipSettingsCheckResultEnum.Ok;

				if(OnGetVersionGroup(equipSettings.Version) == -1)
					result |= EquipSettingsCheckResultEnum.NoVersion;
				// UnitCode1..UnitCode5 must all be present. UnitCode5 (float byte order) is
				// defined with parameter id 0 and is never filled from a device response, so it
				// relies on its default "1" or a user value.
				for(int i = 1; i <= 5; i++)
					if(equipSettings["UnitCode" + i.ToString()] == null)
						result |= EquipSettingsCheckResultEnum.NoSettings;
				if(StringHelper.IsNullOrWhiteSpace(equipSettings.ArrayStructure))
					result |= EquipSettingsCheckResultEnum.NoSettings;
				// Index 3 is checked as the contract day and must be between 1 and 28 inclusive; 0
				// or 29 and above mark the settings as incomplete.
				if(equipSettings[3] < 1 || equipSettings[3] > 28)
					result |= EquipSettingsCheckResultEnum.NoSettings;

				return result;
			}

		/// <summary>
		/// Only the version string "306" is accepted, as group 0. Empty, whitespace-only and any
		/// other value give -1, which OnCheckEquipSettings reports as NoVersion.
		/// </summary>
		protected override int OnGetVersionGroup(string version) {
			if(StringHelper.IsNullOrWhiteSpace(version))
				return -1;
			else if(version == "306")
				return 0;
			return -1;
		}

		/// <summary>
		/// Responses are matched by parameter id and only the first value is taken. Ids not listed
		/// here are ignored, and the serial number goes to TempData rather than into the stored
		/// settings.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
			foreach(var reqDef in responses) {
				var responseData = ResponseData.Parse(reqDef);
				switch(reqDef.ParamId) {
					case 98026: esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0]; break;
					case 98016: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0]; break;
					case 99234: esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0]; break;
					case 99235: esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0]; break;
					case 98031: esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0]; break;
					case 98025: esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0]; break;
					case 99546: esProcessInfo.EquipSettingsInfo["ArrayStructure"] = responseData.Values[0]; break;
					case 99465: esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0]; break;
				}
			}
		}

		/// <summary>
		/// Time-keyed archives start with a Time field followed by per-channel fields. Table 98006
		/// stores increments rather than running totals, and 98010 carries a second set of fields
		/// with the "_к" suffix, also as increments. The event logs have only an index, a time and
		/// an event code.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args) {
			switch(args.Table.ParamId) {
				case 98003:
				case 98004:
				case 98005:
				case 98007:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					DefineArchFields(args, string.Empty, false);
					break;
				case 98006:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					DefineArchFields(args, string.Empty, true);
					break;
				case 98010:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					DefineArchFields(args, string.Empty, false);
					args.Fields.Add(new TableFieldInfo("Time_к", TableFieldDataType.DateTime));
					DefineArchFields(args, "_к", true);
					break;
				case 98008:
				case 98009:
					args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Событие", TableFieldDataType.Int32));
					break;
			}
		}

		/// <summary>
		/// For each of the 16 channels this adds V, G, T, P, Q and C1_..C4_. Only channels 1..6
		/// also get the time counters and status word, because only six measuring systems define
		/// those parameters. The suffix keeps the two field sets of table 98010 distinct.
		/// </summary>
		void DefineArchFields(DefineTableEventArgs args, string suffix, bool delta) {
			for(int i = 1; i <= 16; i++) {
				string n = i.ToString();
				DefineIntegral(args, new TableFieldInfo(MeasureParams["V" + n], "V" + n + suffix, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), delta);
				DefineIntegral(args, new TableFieldInfo(MeasureParams["G" + n], "G" + n + suffix, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), delta);
				args.Fields.Add(new TableFieldInfo(MeasureParams["T" + n], "T" + n + suffix, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				// Pressure and energy are tied to a unit group instead of a fixed unit;
				// GetTableFieldSettings picks the actual unit from UnitCode1 or UnitCode2.
				args.Fields.Add(new TableFieldInfo(MeasureParams["P" + n], "P" + n + suffix, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
				DefineIntegral(args, new TableFieldInfo(MeasureParams["Q" + n], "Q" + n + suffix, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), delta);
				foreach(var name in new[] { "C1_", "C2_", "C3_", "C4_" })
					DefineIntegral(args, new TableFieldInfo(MeasureParams[name + n], name + n + suffix, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), delta);
				if(i <= 6) {
					foreach(var name in new[] { "Tmin", "Tmax", "Tdt", "Tф", "Tэп", "Tраб" })
						DefineIntegral(args, new TableFieldInfo(MeasureParams[name + n], name + n + suffix, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), delta);
					args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + n], "НС" + n + suffix, TableFieldDataType.Int32));
				}
			}
		}

		/// <summary>
		/// In delta mode the value is turned into an increment, with ZeroValue_100_000_000 passed
		/// to DefineMakeDelta; otherwise the value is kept as a running total.
		/// </summary>
		void DefineIntegral(DefineTableEventArgs args, TableFieldInfo field, bool delta) {
			if(delta)
				args.DefineMakeDelta(field, ZeroValue_100_000_000);
			else
				args.DefineMakeTotal(field);
		}

		/// <summary>
		/// This maps the device unit codes onto table units, matching the list entries defined for
		/// UnitCode1 and UnitCode2 in the constructor. An unknown or missing code, or a field
		/// without a unit group, returns null.
		/// </summary>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings) {
			if(tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null) {
				if(tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure) {
					switch(equipSettings["UnitCode1"]) {
						case "0": return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case "1": return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
					}
				} else if(tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy) {
					switch(equipSettings["UnitCode2"]) {
						case "0": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
						case "1": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
						case "2": return new TableFieldSettings(MeasureUnitTypeEnum.MegaJoule);
						case "3": return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
						case "4": return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour);
					}
				}
			}

			return null;
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
			// This check must stay before the StartsWith("НС") branch, since "НС_прибора" also
			// starts with "НС" and would otherwise reach int.Parse with "_прибора".
			if(args.EquipEventGroup.Name == "НС_прибора") {
				args.DefineEquipEvent(0, "ПРЕДУПРЕЖДЕНИЕ");
				args.DefineEquipEvent(1, "АВАРИЯ");
			} else if(args.EquipEventGroup.Name.StartsWith("НС")) {
				// Event group names are "НС" followed by the measuring system number (1..6), so
				// stripping the first two characters leaves the number; "НС_прибора" is handled
				// above because its tail would not parse as an integer. ms is null when no system
				// has that number.
				var ms = measureSystems.FirstOrDefault(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2)));
				args.DefineEquipEvent(0, "ОШИБКА — расход ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(1, "ОШИБКА — расход выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(2, "ОШИБКА — отсутствие напряжения питания у расходомера, получающего питание от сети ~220В").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor);
				args.DefineEquipEvent(3, "ОШИБКА — по полученным данным невозможно рассчитать массу теплоносителя").DefineMeaning(CommonEventTypeEnum.Failure_System, ms);
				args.DefineEquipEvent(4, "ПРЕДУПРЕЖДЕНИЕ — расход ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(5, "ПРЕДУПРЕЖДЕНИЕ — расход выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(6, "ПРЕДУПРЕЖДЕНИЕ — отсутствие напряжения питания у расходомера, получающего питание от сети ~220В").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor);
				args.DefineEquipEvent(7, "ПРЕДУПРЕЖДЕНИЕ — небаланс часовой разности масс");
				args.DefineEquipEvent(8, "ОШИБКА — температура ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
				args.DefineEquipEvent(9, "ОШИБКА — температура выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi);
				args.DefineEquipEvent(10, "ОШИБКА по температуре — обрыв в датчике температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
				// Bits 11, 19 and 23..25, 27..29 and 31 are given no meaning here.
				args.DefineEquipEvent(12, "ПРЕДУПРЕЖДЕНИЕ — температура ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
				args.DefineEquipEvent(13, "ПРЕДУПРЕЖДЕНИЕ — температура выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi);
				args.DefineEquipEvent(14, "ПРЕДУПРЕЖДЕНИЕ по температуре — обрыв в датчике температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
				args.DefineEquipEvent(15, "НС Тdt - разность температур меньше допустимой 3гр Цельсия");
				args.DefineEquipEvent(16, "ОШИБКА — давление ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo);
				args.DefineEquipEvent(17, "ОШИБКА — давление выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi);
				args.DefineEquipEvent(18, "ОШИБКА по давлению — обрыв в датчике давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);
				args.DefineEquipEvent(20, "ПРЕДУПРЕЖДЕНИЕ — давление ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo);
				args.DefineEquipEvent(21, "ПРЕДУПРЕЖДЕНИЕ — давление выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi);
				args.DefineEquipEvent(22, "ПРЕДУПРЕЖДЕНИЕ по давлению — обрыв в датчике давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);
				args.DefineEquipEvent(26, "ОШИБКА — по полученным данным невозможно рассчитать энергию теплоносителя").DefineMeaning(CommonEventTypeEnum.Failure_System, ms);
				args.DefineEquipEvent(30, "ПРЕДУПРЕЖДЕНИЕ — рассчитанная энергия отрицательна").DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed);
			}
		}
	}
}
