/*
 * Describes a two-pipeline gas computer for the data layer. The constructor registers settings,
 * common and per-pipeline measurement parameters, the status-word event group and four time-keyed
 * archive tables, all keyed by numeric parameter ids. The overrides then supply details on demand:
 * archive column layouts, status-word bit events, copying device replies into the settings object,
 * validating those settings, and choosing pressure units for the P1/P2 columns. The settings
 * object filled by response processing is the state shared by the check and the unit lookup, so
 * both give meaningful results only after the replies have been processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data {
    /// <summary>
	/// Расчетно-измерительный вычислитель СПГ741
	/// </summary>
	public sealed class EquipTypeInfo_SPG741 : EquipTypeInfoM4 {
		#region ctor

		/// <summary>
		/// Builds the description in a fixed order: capabilities and connection, settings, common
		/// parameters, the measure system and its parameters, two pipeline channels, the event
		/// group, then the tables. Later steps look up objects registered by earlier ones, for
		/// example MeasureParams["НС"] for the event group, so moving a step above what it depends
		/// on breaks the lookup.
		/// </summary>
		internal EquipTypeInfo_SPG741(EquipTypeInfoSettings settings)
			: base(settings) {
            // Both capabilities are combined as flags, so the type offers current parameters and
            // archives together.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			DataBufferSize = 69;

			// параметры
			DefineSettings(new EquipSettingParam(0x8855, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// Unlike the version, the serial number is not marked read-only and uses the default
			// value type; its reply is stored in TempData rather than in the settings indexer.
			DefineSettings(new EquipSettingParam(0x8854, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// The list keys "0" to "6" are the raw strings the device returns. Response processing
			// stores the chosen string in Mode unchanged, and the settings check only requires it
			// to be non-null.
			EquipSettingParam esNum6 = DefineSettings(new EquipSettingParam(0x885A, EquipSettingParamPurposeEnum.All, null, "Mode", "Схема потребления", EquipSettingParamValueTypeEnum.List));
			esNum6.values.Add("0", "СП0");
			esNum6.values.Add("1", "СП1");
			esNum6.values.Add("2", "СП2");
			esNum6.values.Add("3", "СП3");
			esNum6.values.Add("4", "СП4");
			esNum6.values.Add("5", "СП5");
			esNum6.values.Add("6", "СП6");
			// The key "-1" ("Нет") matches the -1 that response processing stores for a blank
			// reply. Keys 0 to 3 are the codes GetTableFieldSettings turns into kPa, MPa, kgf/cm²
			// and kgf/m² for the P1 columns.
			EquipSettingParam esNum3 = DefineSettings(new EquipSettingParam(0x8858, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения давления ТР1", EquipSettingParamValueTypeEnum.List));
			esNum3.values.Add("-1", "Нет");
			esNum3.values.Add("0", "кПа");
			esNum3.values.Add("1", "МПа");
			esNum3.values.Add("2", "кгс/см2");
			esNum3.values.Add("3", "кгс/м2");
			// Same code list for pipeline 2; the value lands in Units2 and drives the units of the
			// P2 columns.
			EquipSettingParam esNum4 = DefineSettings(new EquipSettingParam(0x8859, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения давления ТР2", EquipSettingParamValueTypeEnum.List));
			esNum4.values.Add("-1", "Нет");
			esNum4.values.Add("0", "кПа");
			esNum4.values.Add("1", "МПа");
			esNum4.values.Add("2", "кгс/см2");
			esNum4.values.Add("3", "кгс/м2");
			// From here the purpose is Equip instead of All. These unit codes are stored in Units3
			// to Units8, but nothing in this class maps them to column units.
			EquipSettingParam esNum16 = DefineSettings(new EquipSettingParam(0x888D, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Размерность dP1 и dP1к", EquipSettingParamValueTypeEnum.List));
			esNum16.values.Add("-1", "Нет");
			esNum16.values.Add("0", "кПа");
			esNum16.values.Add("1", "МПа");
			esNum16.values.Add("2", "кгс/см2");
			esNum16.values.Add("3", "кгс/м2");
			EquipSettingParam esNum17 = DefineSettings(new EquipSettingParam(0x8890, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Размерность dP2 и dP2к", EquipSettingParamValueTypeEnum.List));
			esNum17.values.Add("-1", "Нет");
			esNum17.values.Add("0", "кПа");
			esNum17.values.Add("1", "МПа");
			esNum17.values.Add("2", "кгс/см2");
			esNum17.values.Add("3", "кгс/м2");
			EquipSettingParam esNum18 = DefineSettings(new EquipSettingParam(0x8893, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Размерность dР3", EquipSettingParamValueTypeEnum.List));
			esNum18.values.Add("-1", "Нет");
			esNum18.values.Add("0", "кПа");
			esNum18.values.Add("1", "МПа");
			esNum18.values.Add("2", "кгс/см2");
			esNum18.values.Add("3", "кгс/м2");
			EquipSettingParam esNum19 = DefineSettings(new EquipSettingParam(0x8894, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Размерность Рб", EquipSettingParamValueTypeEnum.List));
			esNum19.values.Add("-1", "Нет");
			esNum19.values.Add("0", "кПа");
			esNum19.values.Add("1", "МПа");
			esNum19.values.Add("2", "кгс/см2");
			esNum19.values.Add("3", "кгс/м2");
			EquipSettingParam esNum20 = DefineSettings(new EquipSettingParam(0x8895, EquipSettingParamPurposeEnum.Equip, null, "UnitCode7", "Единицы измерения давления ТР3", EquipSettingParamValueTypeEnum.List));
			esNum20.values.Add("-1", "Нет");
			esNum20.values.Add("0", "кПа");
			esNum20.values.Add("1", "МПа");
			esNum20.values.Add("2", "кгс/см2");
			esNum20.values.Add("3", "кгс/м2");
			EquipSettingParam esNum36 = DefineSettings(new EquipSettingParam(0x8896, EquipSettingParamPurposeEnum.Equip, null, "UnitCode8", "Единицы измерения давления ТР4", EquipSettingParamValueTypeEnum.List));
			esNum36.values.Add("-1", "Нет");
			esNum36.values.Add("0", "кПа");
			esNum36.values.Add("1", "МПа");
			esNum36.values.Add("2", "кгс/см2");
			esNum36.values.Add("3", "кгс/м2");
			// Contract hour and day reuse the ids of the ContractTime and ContractDay measure
			// parameters below, so one device value serves both as a setting and as a common
			// parameter. The settings check accepts only hour 0 to 23 and day 1 to 28.
			DefineSettings(new EquipSettingParam(0x887F, EquipSettingParamPurposeEnum.Equip, null, "UnitCode9", "Контрактный час"));
			DefineSettings(new EquipSettingParam(0x887E, EquipSettingParamPurposeEnum.Equip, null, "UnitCode10", "Контрактный день"));

			// общие параметры
			DefineMeasureParam(new MeasureParam("Time", 0x885B, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractTime", 0x887F, CommonParamEnum.ContractTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 0x887E, CommonParamEnum.ContractDay));

			// измерительная станция
			SchemeSystemType = SchemeSystemTypeEnum.GS; // все каналы ИС предназначены для газовых расходов
			int[] paramIdTemperatures = new int[] { 0x8865, 0x886A }; // t
			int[] paramIdPressures = new int[] { 0x8863, 0x8868 }; // P
			int[] paramIdVolumes = new int[] { 0x885E, 0x885F }; // V
			int[] paramIdVolumesWork = new int[] { 0x885C, 0x885D }; // Vр
			int[] paramIdExpenseVolumes = new int[] { 0x8867, 0x886C }; // Q
			int[] paramIdExpenseVolumesWork = new int[] { 0x8866, 0x886B }; // Qр
			int[] paramIdDifferencesOfPressure = new int[] { 0x8864, 0x8869 }; // dP1, dP2

            // A single measure system numbered 1. It owns the parameters that belong to the whole
            // device rather than to one pipeline: operating time, status word, totals, barometric
            // pressure and the third and fourth pressure inputs.
            MeasureSystem messys;
            DefineMeasureSystem(messys = new MeasureSystem(1, "ИС"));
			DefineMeasureParam(new MeasureParam(messys, "TС", 0x8862, CommonParamEnum.TimeWorkGas));
			// The status word is read as a binary status word. The event group and the archive
			// event column both find it by the name "НС".
			DefineMeasureParam(new MeasureParam(messys, "НС", 0x889A, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(messys, "V", 0x8861, CommonParamEnum.VolumeStandartGas));
			DefineMeasureParam(new MeasureParam(messys, "Vп", 0x8860, CommonParamEnum.VolumeMoreDayNormGas));
			DefineMeasureParam(new MeasureParam(messys, "Pб", 0x886E, CommonParamEnum.PressureBarometric));
			DefineMeasureParam(new MeasureParam(messys, "dP3", 0x886D, CommonParamEnum.DifferenceOfPressure));
			DefineMeasureParam(new MeasureParam(messys, "P3", 0x886F, CommonParamEnum.Pressure));
			DefineMeasureParam(new MeasureParam(messys, "P4", 0x8870, CommonParamEnum.Pressure));
			DefineMeasureParam(new MeasureParam(messys, "t3", 0x8871, CommonParamEnum.Temperature));

			// каналы измерительной станции
			MeasureChannelGroup messysGroup;
			// Each array pairs pipeline 1 at index 0 with pipeline 2 at index 1. They are indexed
			// as chnum - 1, so each array needs at least two entries for the loop bound of 2.
			DefineMeasureChannelGroup(messysGroup = new MeasureChannelGroup(1, "Трубопроводы"));
			// The channel number is appended to each parameter name (t1, P1, Vр2, …).
			// OnDefineTable and GetTableFieldSettings find parameters by these exact names, so
			// renaming here breaks those lookups.
			for (int chnum = 1; chnum <= 2; ++chnum) {
				MeasureChannel mechan;
				DefineMeasureChannel(mechan = new MeasureChannel(messysGroup, chnum, String.Format("Трубопровод {0}", chnum), messys, SchemeChannelTypeEnum.GS));
				DefineMeasureParam(new MeasureParam(mechan, "t" + chnum, paramIdTemperatures[chnum - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(mechan, "P" + chnum, paramIdPressures[chnum - 1], CommonParamEnum.Pressure));
				DefineMeasureParam(new MeasureParam(mechan, "Vр" + chnum, paramIdVolumesWork[chnum - 1], CommonParamEnum.VolumeWork));
				DefineMeasureParam(new MeasureParam(mechan, "V" + chnum, paramIdVolumes[chnum - 1], CommonParamEnum.VolumeStandart));
				DefineMeasureParam(new MeasureParam(mechan, "Q" + chnum, paramIdExpenseVolumes[chnum - 1], CommonParamEnum.ExpenseVolumeStandart));
				DefineMeasureParam(new MeasureParam(mechan, "Qр" + chnum, paramIdExpenseVolumesWork[chnum - 1], CommonParamEnum.ExpenseVolumeWork));
				DefineMeasureParam(new MeasureParam(mechan, "dP" + chnum, paramIdDifferencesOfPressure[chnum - 1], CommonParamEnum.DifferenceOfPressure));
			}

			// события
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			// таблицы
			DefineTable(new TableInfo(0x8856, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0));
			// All four archive ids reappear together in OnDefineTable, which gives every one of
			// them the same column layout.
			DefineTable(new TableInfo(0x8857, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 0));
			DefineTable(new TableInfo(0x8898, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0));
			// The decade archive takes an ArchiveTimeSpan built from the decade span type instead
			// of an ArchiveTypeEnum value. It also passes false for the flag the other three
			// tables set to true.
			DefineTable(new TableInfo(0x8899, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 96, 0));

			// алгоритм определения версии
			VersionAlgorithm = EquipTypeCategoryEnum.M4Data;
			// Version and serial number are both located with the M4Data algorithm. Their position
			// arrays differ only in the second element: 0 for the version and 1 for the serial
			// number.
			VersionPositions = new int[] { 0xFF, 0 };
			SerialNumberAlgorithm = EquipTypeCategoryEnum.M4Data;
			SerialNumberPositions = new int[] { 0xFF, 1 };
		}

		#endregion ctor

		#region Члены EquipTypeInfo

		/// <summary>
		/// Returns 1 unconditionally for this device type.
		/// </summary>
		public override int GetFirstStage() {
			return 1;
		}

		#endregion Члены EquipTypeInfo

		#region Члены EquipTypeInfoM4

		/// <summary>
		/// Columns appear in the order of the calls. Time comes first, then operating time, the
		/// status event pair, and for each pipeline P, t, Vр and V, followed by hс, V and Vп.
		/// Volumes and operating time go through DefineMakeTotal, while pressure, temperature and
		/// hс are added as plain fields.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args) {
			int tableId = args.Table.ParamId;
			// Any table id other than these four matches no case and receives no fields.
			switch (tableId) {
				case 0x8856:
				case 0x8857:
				case 0x8898:
				case 0x8899:
					// архивы - часовой, суточный, месячный и декадный
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TС"], "TС", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.Float));
					args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, RealDeviceDataType.Int32));
					for (int chnum = 1; chnum <= 2; ++chnum) {
						// Pressure columns carry only the pressure unit group, not a fixed unit.
						// GetTableFieldSettings resolves the concrete unit from the "P1"/"P2" name
						// prefix and the device's unit code.
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + chnum], "P" + chnum, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Float, TableFieldDataType.Double, RealDeviceDataType.Float));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t" + chnum], "t" + chnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, RealDeviceDataType.Float));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vр" + chnum], "Vр" + chnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + chnum], "V" + chnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
					}
					// hс is bound to no measure parameter and given no unit, unlike every other
					// column here.
					args.Fields.Add(new TableFieldInfo("hс", TableFieldDataType.Double, RealDeviceDataType.Float));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп"], "Vп", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
					break;
			}
		}

		/// <summary>
		/// Only the group named "НС" receives events; any other group gets none. esChni maps a
		/// channel number to its channel, so a bit can be tied to pipeline 1 or 2. It relies on the
		/// constructor having defined channel numbers 1 and 2.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
			if (args.EquipEventGroup.Name == "НС") {
				var esChni = MeasureChannels.ToDictionary(it => it.Number);

                // Numbers are bit positions in the status word, since the group uses BitNumber
                // style. Bits 1 and 8 define no event. Bits without DefineMeaning carry only their
                // text and no common event type.
                args.DefineEquipEvent(0, "Разряд батареи").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent(2, "Перегрузка по цепям питания датчиков");
				args.DefineEquipEvent(3, "Активен входной сигнал ВС");
				args.DefineEquipEvent(4, "Рабочий расход Qр1 ниже нижнего предела").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, esChni[1]);
				args.DefineEquipEvent(5, "Рабочий расход Qр2 ниже нижнего предела").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, esChni[2]);
				args.DefineEquipEvent(6, "Рабочий расход Qр1 выше верхнего предела").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, esChni[1]);
				args.DefineEquipEvent(7, "Рабочий расход Qр2 выше верхнего предела").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, esChni[2]);
				args.DefineEquipEvent(9, "Входной сигнал по цепи Х12 вне диапазона");
				args.DefineEquipEvent(10, "Входной сигнал по цепи Х13 вне диапазона");
				args.DefineEquipEvent(11, "Входной сигнал по цепи Х14 вне диапазона");
				args.DefineEquipEvent(12, "Входной сигнал по цепи Х15 вне диапазона");
				args.DefineEquipEvent(13, "Входной сигнал по цепи Х16 вне диапазона");
				args.DefineEquipEvent(14, "Температура t1 вне диапазона").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, esChni[1]);
				args.DefineEquipEvent(15, "Температура t2 вне диапазона").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, esChni[2]);
				args.DefineEquipEvent(16, "Давление Р1 за пределами уставок").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure, esChni[1]);
				args.DefineEquipEvent(17, "Перепад давления dР1 за пределами уставок");
				args.DefineEquipEvent(18, "Рабочий расход Qр1 за пределами уставок").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume, esChni[1]);
				args.DefineEquipEvent(19, "Давление Р2 за пределами уставок").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure, esChni[2]);
				args.DefineEquipEvent(20, "Перепад давления dР2 за пределами уставок");
				args.DefineEquipEvent(21, "Рабочий расход Qр2 за пределами уставок").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume, esChni[2]);
				args.DefineEquipEvent(22, "Перепад давления dР3 за пределами уставок");
				// P3 and P4 are parameters of the measure system rather than of a pipeline, so
				// their meaning is given without a channel.
				args.DefineEquipEvent(23, "Давление Р3 за пределами уставок").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure);
				args.DefineEquipEvent(24, "Давление Р4 за пределами уставок").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure);
				args.DefineEquipEvent(25, "Объем выше нормы поставки");
				args.DefineEquipEvent(26, "Некорректные вычисления по первому трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_Channel, esChni[1]);
				args.DefineEquipEvent(27, "Некорректные вычисления по второму трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_Channel, esChni[2]);
			}
		}

		/// <summary>
		/// Starts from Ok and ORs in NoSettings for each failed rule, so the result is either Ok or
		/// NoSettings. For example, a blank pressure-unit reply stored as Units1 = -1 gives
		/// NoSettings, as does a missing Mode.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (equipSettings.Units1 < 0 || equipSettings.Units2 < 0 || equipSettings.Mode == null) {
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			// equipSettings[9] must lie in 0..23 and equipSettings[10] in 1..28. A value of 0
			// therefore passes the first check but fails the second.
			if (equipSettings[9] < 0 || equipSettings[9] > 23) {
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			if (equipSettings[10] < 1 || equipSettings[10] > 28) {
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			return result;
		}

		/// <summary>
		/// Only pressure-group columns get settings, and the null-conditional makes a field without
		/// Settings fall through to null. The name prefix selects Units1 or Units2, and codes 0 to
		/// 3 map to a unit. Any other code, including -1, returns null. Example: column "P2" with
		/// Units2 = 1 gives MegaPascal.
		/// </summary>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings) {
			if (tableField.Settings?.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure) {
				if (tableField.Name.StartsWith("P1")) {
					switch (equipSettings.Units1) {
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					}
				} else if (tableField.Name.StartsWith("P2")) {
					switch (equipSettings.Units2) {
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Each reply is parsed and dispatched by its parameter id, and only its first value is
		/// used. Ids with no case are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Data.Transport.RequestDef> responses) {
			foreach (var response in responses) {
				ResponseData rd = ResponseData.Parse(response);
				switch (response.ParamId) {
					case 0x8855:
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;
					case 0x8854:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;
					case 0x8858:
						// A blank reply becomes -1, which the settings check rejects. Any other
						// text goes through int.Parse, which throws if it is not an integer.
						// Example: "2" becomes 2, which gives kgf/cm² for the P1 columns.
						esProcessInfo.EquipSettingsInfo.Units1 = !StringHelper.IsNullOrWhiteSpace(rd.Values[0]) ? int.Parse(rd.Values[0]) : -1;
						break;
					case 0x8859:
						esProcessInfo.EquipSettingsInfo.Units2 = !StringHelper.IsNullOrWhiteSpace(rd.Values[0]) ? int.Parse(rd.Values[0]) : -1;
						break;
					case 0x885A:
						esProcessInfo.EquipSettingsInfo.Mode = rd.Values[0];
						break;
					case 0x888D:
						esProcessInfo.EquipSettingsInfo.Units3 = !StringHelper.IsNullOrWhiteSpace(rd.Values[0]) ? int.Parse(rd.Values[0]) : -1;
						break;
					case 0x8890:
						esProcessInfo.EquipSettingsInfo.Units4 = !StringHelper.IsNullOrWhiteSpace(rd.Values[0]) ? int.Parse(rd.Values[0]) : -1;
						break;
					case 0x8893:
						esProcessInfo.EquipSettingsInfo.Units5 = !StringHelper.IsNullOrWhiteSpace(rd.Values[0]) ? int.Parse(rd.Values[0]) : -1;
						break;
					case 0x8894:
						esProcessInfo.EquipSettingsInfo.Units6 = !StringHelper.IsNullOrWhiteSpace(rd.Values[0]) ? int.Parse(rd.Values[0]) : -1;
						break;
					case 0x8895:
						esProcessInfo.EquipSettingsInfo.Units7 = !StringHelper.IsNullOrWhiteSpace(rd.Values[0]) ? int.Parse(rd.Values[0]) : -1;
						break;
					case 0x8896:
						esProcessInfo.EquipSettingsInfo.Units8 = !StringHelper.IsNullOrWhiteSpace(rd.Values[0]) ? int.Parse(rd.Values[0]) : -1;
						break;
					case 0x887F:
						// Contract hour and day are stored as raw strings under the UnitCode9 and
						// UnitCode10 names, not parsed to numbers here.
						esProcessInfo.EquipSettingsInfo["UnitCode9"] = rd.Values[0];
						break;
					case 0x887E:
						esProcessInfo.EquipSettingsInfo["UnitCode10"] = rd.Values[0];
						break;
				}
			}
		}

		#endregion Члены EquipTypeInfoM4
	}
}
