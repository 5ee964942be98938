/*
 * Describes one device type to the framework: its settings, measure parameters, six measure
 * channels, four archive tables and the events read from its status word, and it rescales some raw
 * archive values. The constructor registers everything by numeric param id. The overrides then
 * work from those ids: settings responses are stored by id, settings and version are validated,
 * archive records are laid out field by field, and pressure and time values are converted before
 * presentation. The same ids appear in the constructor and again in the switch statements, so a
 * changed id must be changed in both places. OnGetEquipEvents looks up channels by the numbers
 * 1..6 created here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;
namespace ObvaTo.Data {
	// Тепловычислитель УРГ2-КМ.03
	public class EquipTypeInfo_URG2KM_3 : EquipTypeInfo_Tess_Base {
		/// <summary>
		/// Order matters here: settings, measure system, measure params, channels and tables are
		/// all defined before any override can look them up by name or id. For example,
		/// OnDefineTable indexes MeasureParams["V1"], which exists only after the channel loop
		/// below has run.
		/// </summary>
		internal EquipTypeInfo_URG2KM_3(EquipTypeInfoSettings settings) : base(settings) {
			// Настройки
			DefineSettings(new EquipSettingParam(175000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// Unlike the other settings, the value read for this id is put into TempData rather
			// than the main settings dictionary; see OnProcessEquipSettingResponses.
			DefineSettings(new EquipSettingParam(175001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// Ids 175004 and 175003 are also used for the ContractTime and ContractDay measure
			// params below, so one device value serves as both a setting and a current value.
			DefineSettings(new EquipSettingParam(175004, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
			DefineSettings(new EquipSettingParam(175003, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день"));
			// UnitCode3 is read again in OnMakePresentRowBegin as the scale for pressure fields;
			// if it can't be parsed as a number, 1.6 is used there instead.
			DefineSettings(new EquipSettingParam(175028, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Максимальное давление"));
			DefineSettings(new EquipSettingParam(175029, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Схема"));
			// A flags combination: this device type accepts all four system kinds at once.
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
			var msStandart = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(msStandart);
			// Текущие значения
			DefineMeasureParam(new MeasureParam("Time", 175005, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractTime", 175004, CommonParamEnum.ContractTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 175003, CommonParamEnum.ContractDay));
			// The status word is marked binary, and the event group defined next is bound to it,
			// so its bits map to the events defined in OnGetEquipEvents.
			DefineMeasureParam(new MeasureParam("НС", 175027, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
			// BitNumber style means each event is identified by its bit position. The group name
			// "НС" is what OnGetEquipEvents matches with StartsWith.
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
			// These arrays are indexed by i - 1 inside the loop, so entry k holds the id for
			// channel k + 1; for example, G3 gets gvsGParamIds[2] = 175008.
			var gvsGParamIds = new[] { 175006, 175007, 175008, 175009, 175010, 175011 };
			// Holds only four ids, which is why pressure params are created only under the i <= 4
			// guard; channel 5 or 6 would read past the end.
			var gvsPParamIds = new[] { 175013, 175014, 175015, 175016 };
			var vParamIds = new[] { 175017, 175018, 175019, 175020, 175021, 175022 };
			var measureChannelGroup = new MeasureChannelGroup();
			DefineMeasureChannelGroup(measureChannelGroup);
			// Creates channels numbered 1..6. OnGetEquipEvents builds a dictionary keyed by these
			// numbers, so the numbers must stay unique and keep this range.
			for (var i = 1; i <= 6; i++) {
				var channel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", null, new[] { SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill });
				DefineMeasureChannel(channel);
				DefineMeasureParam(new MeasureParam(channel, "V" + i, vParamIds[i - 1], CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(channel, "G" + i, gvsGParamIds[i - 1], CommonParamEnum.ExpenseVolume));
				// Channels 1..4 get a Tнс param and a pressure param, while channels 5 and 6 have
				// only V and G. The Tнс param is given no param id, unlike the others.
				if (i <= 4) {
					DefineMeasureParam(new MeasureParam(channel, "Tнс" + i, CommonParamEnum.TimeIdleChannel));
					DefineMeasureParam(new MeasureParam(channel, "P" + i, gvsPParamIds[i - 1], CommonParamEnum.Pressure));
				}
			}
			// Архивы
			DefineTable(new TableInfo(175030, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1744, 50), null, null);
			// Hour, day and month archives share the field layout built in OnDefineTable. The
			// first numeric argument for each is its param id, and the switch there matches it.
			DefineTable(new TableInfo(175031, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 280, 50), null, null);
			DefineTable(new TableInfo(175032, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36, 50), null, null);
			// This table is given no archive type; its span is supplied by OnGetTableSpan, which
			// returns a non-empty span only for id 175033.
			DefineTable(new TableInfo(175033, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 720, 50), null, null);
		}
		/// <summary>
		/// Maps a version string to a version group: 0 when GetVersionParts returns parts, the text
		/// contains "URG2KM" and the first part is 4. Anything else gives -1, which
		/// OnCheckEquipSettings reports as NoVersion.
		/// </summary>
		protected override Int32 OnGetVersionGroup(String version) {
			var versionInfo = GetVersionParts(version, 2, 2);
			if (versionInfo != null && version.Contains("URG2KM") && versionInfo[0] == 4) {
				return 0;
			}
			return -1;
		}
		/// <summary>
		/// Each response is parsed on its own, and the first parsed value is stored under the
		/// setting name registered for that id in the constructor. Ids not listed, and 175002,
		/// leave the settings untouched. If two responses carry the same id, the later one
		/// overwrites the earlier.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
			foreach (var response in responses) {
				var responseData = ResponseData.Parse(response);
				switch (response.ParamId) {
					case 175000:
						esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[(0)];
						break;
					case 175001:
						// The serial number goes into TempData, not the settings indexer, so the
						// loop over UnitCode1..4 in OnCheckEquipSettings does not see it.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[(0)];
						break;
					case 175004:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[(0)];
						break;
					case 175003:
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[(0)];
						break;
					case 175028:
						esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[(0)];
						break;
					case 175029:
						esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[(0)];
						break;
					case 175002:
						break;
				}
			}
		}
		/// <summary>
		/// Starts from Ok and ORs in flags, so several problems can be reported together. For
		/// example, an unknown version plus a missing UnitCode4 gives NoVersion | NoSettings.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
			if (OnGetVersionGroup(equipSettings.Version) == -1) {
				result |= EquipSettingsCheckResultEnum.NoVersion;
			}
			// A missing value for any of UnitCode1..UnitCode4 sets NoSettings; the flag is set
			// once no matter how many are missing.
			for (Int32 i = 1; i <= 4; i++)
				if (equipSettings[$"UnitCode{i}"] == null)
					result |= EquipSettingsCheckResultEnum.NoSettings;
			// The values at indexes 1 and 2 of the settings indexer are range-checked: index 1
			// must lie in 0..23 and index 2 in 1..28, otherwise NoSettings is added.
			if (equipSettings[(1)] < 0 || equipSettings[(1)] > 23) result |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings[(2)] < 1 || equipSettings[(2)] > 28) result |= EquipSettingsCheckResultEnum.NoSettings;
			return result;
		}
		/// <summary>
		/// Builds the record layout for each archive table. In every RealDeviceDataType, the third
		/// argument steps by the second, so fields sit back to back. The 4-byte Single values sit
		/// at 3, 7, …, 23 and the 2-byte UInt16 values at 27, 29, …, 41.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args) {
			switch (args.Table.ParamId) {
				case 175030:
				case 175031:
				case 175032:
					// Hour, day and month records have the same layout: Time, then six volumes,
					// four pressures and four Tнс values. Volumes and Tнс values go through
					// DefineMakeTotal, but pressures are added as plain fields.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 3)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 7)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 11)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 15)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 19)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V6"], "V6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 23)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 27)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 29)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 31)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 33)));
					// The unit depends on the table. The month archive gets hours, while hour and
					// day archives get minutes, which matches the ×30 rescale in
					// OnMakePresentRowBegin that is applied only to non-month tables.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс1"], "Tнс1",
						((args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month]) ? MeasureUnitTypeEnum.Hour : MeasureUnitTypeEnum.Minute),
						TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 35)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2"], "Tнс2",
						((args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month]) ? MeasureUnitTypeEnum.Hour : MeasureUnitTypeEnum.Minute),
						TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 37)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс3"], "Tнс3",
						((args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month]) ? MeasureUnitTypeEnum.Hour : MeasureUnitTypeEnum.Minute),
						TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 39)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс4"], "Tнс4",
						((args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month]) ? MeasureUnitTypeEnum.Hour : MeasureUnitTypeEnum.Minute),
						TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 41)));
					break;
				// The table with id 175033 uses the same byte positions as the other archives, but
				// G1..G6 in m³/h replace the volumes, and the Tнс values are in seconds.
				case 175033:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
					args.Fields.Add(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 3)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 7)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 11)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 15)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["G5"], "G5", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 19)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["G6"], "G6", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(Single), 4, 23)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 27)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 29)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 31)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 33)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс1"], "Tнс1", MeasureUnitTypeEnum.Second,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 35)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2"], "Tнс2", MeasureUnitTypeEnum.Second,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 37)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс3"], "Tнс3", MeasureUnitTypeEnum.Second,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 39)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс4"], "Tнс4", MeasureUnitTypeEnum.Second,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 41)));
					break;
			}
		}
		/// <summary>
		/// Runs before a row is presented. It only touches fields that have a device data type, a
		/// StoreNatural value, a non-null value and a unit group other than None, and it converts
		/// them in place from raw counts.
		/// </summary>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args) {
			if (args.Table != null) {
				// P = P*1.6/65535 # 1.6 - верхний предел измерений (из настроек)
				foreach (var field in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null).Select(f => f.Value)) {
					// Pressure values are scaled from the UInt16 range. With UnitCode3 = "1.6", a
					// raw 32768 becomes 32768 × 1.6 / 65535 ≈ 0.8.
					if (field.Value != null && field.Settings != null && field.Settings.MeasureUnitGroup != null && field.Settings.MeasureUnitGroup.Type != MeasureUnitGroupTypeEnum.None)
						if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure) {
							// The UnitCode3 setting is parsed here and parsed again on the next
							// line; when parsing yields null, the fixed 1.6 in the else branch is
							// used instead.
							if (StringHelper.StringToDouble(args.EquipSettings["UnitCode3"]) != null) {
								var max = StringHelper.StringToDouble(args.EquipSettings["UnitCode3"]).Value;
								// The value is used as a Double after the earlier checks; the
								// result replaces the raw count in the same field.
								field.Value = (Double)field.Value * max / 65535d;
							} else field.Value = (Double)field.Value * 1.6 / 65535d;
						} else if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.TimeSpan)
							if (args.Table.Span != ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
								field.Value = (Double)field.Value * 30;
				}
			}
		}
		/// <summary>
		/// Only table 175033, the one defined with ArchiveTimeSpan.Empty in the constructor, gets a
		/// fixed span from FromTimes(0, 2, 0), and only when the settings are present. Every other
		/// table, or a call with null settings or null table info, gets Empty.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo) {
			if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 175033)
				return ArchiveTimeSpan.FromTimes(0, 2, 0);
			return ArchiveTimeSpan.Empty;
		}
		/// <summary>
		/// Maps status-word bit numbers to event texts and common event meanings, linking each
		/// event to the channels it concerns. Bits not listed here are given no event.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
			// Группа событий НС
			if (args.EquipEventGroup.Name.StartsWith("НС")) {
				// Channel numbers come from the constructor loop (1..6); ToDictionary requires
				// them to be unique, and each lookup below requires the number to exist.
				var channelDict = MeasureChannels.ToDictionary(it => it.Number);
				args.DefineEquipEvent(0, "P1B – измеренный расход 1 канала превышает договорный расход 1 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelDict[1]);
				args.DefineEquipEvent(1, "P1H – измеренный расход 1 канала ниже минимального расхода 1 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelDict[1]);
				args.DefineEquipEvent(2, "P2B – измеренный расход 2 канала превышает договорный расход 2 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelDict[2]);
				args.DefineEquipEvent(3, "P2H – измеренный расход 2 канала ниже минимального расхода 2 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelDict[2]);
				// A balance event is bound to two channels, 1 and 2; bit 12 does the same for
				// channels 3 and 4.
				args.DefineEquipEvent(4, "M12 – дисбаланс измеренных масс 1 и 2 каналов (только в закрытых системах)")
					.DefineMeaning(CommonEventTypeEnum.NotBalance_Weight, channelDict[1], channelDict[2]);
				args.DefineEquipEvent(5, "P1 – отказ по расходу 1 канала")
					.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channelDict[1]);
				args.DefineEquipEvent(6, "P2 – отказ по расходу 2 канала")
					.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channelDict[2]);

				args.DefineEquipEvent(8, "P3B – измеренный расход 3 канала превышает договорный расход 3 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelDict[3]);
				args.DefineEquipEvent(9, "P3H – измеренный расход 3 канала ниже минимального расхода 3 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelDict[3]);
				args.DefineEquipEvent(10, "P4B – измеренный расход 4 канала превышает договорный расход 4 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelDict[4]);
				args.DefineEquipEvent(11, "P4H – измеренный расход 4 канала ниже минимального расхода 4 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelDict[4]);
				args.DefineEquipEvent(12, "M34 – дисбаланс измеренных масс 3 и 4 каналов (только в закрытых системах)")
					.DefineMeaning(CommonEventTypeEnum.NotBalance_Weight, channelDict[3], channelDict[4]);
				args.DefineEquipEvent(13, "P3 – отказ по расходу 3 канала")
					.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channelDict[3]);
				args.DefineEquipEvent(14, "P4 – отказ по расходу 4 канала")
					.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channelDict[4]);

				args.DefineEquipEvent(16, "P5B – измеренный расход 5 канала превышает договорный расход 5 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelDict[5]);
				args.DefineEquipEvent(17, "P5H – измеренный расход 5 канала ниже минимального расхода 5 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelDict[5]);
				args.DefineEquipEvent(18, "P6B – измеренный расход 6 канала превышает договорный расход 6 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelDict[6]);
				args.DefineEquipEvent(19, "P6H – измеренный расход 6 канала ниже минимального расхода 6 канала")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelDict[6]);

				// t1 – отказ температуры
				args.DefineEquipEvent(20, "T1 – отказ температуры 1 канала")
					.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channelDict[1]);

				// Bits 24..27 get only a text and no DefineMeaning, so they carry no common event
				// type or channel link.
				args.DefineEquipEvent(24, "P1C – реверсивное направление потока 1 канала");

				args.DefineEquipEvent(25, "P2C – реверсивное направление потока 2 канала");

				args.DefineEquipEvent(26, "P3C – реверсивное направление потока 3 канала");

				args.DefineEquipEvent(27, "P4C – реверсивное направление потока 4 канала");

				// БП – отсутствие питания
				args.DefineEquipEvent(31, "БП – теплосчетчик находился без питания")
					.DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
			}
		}
	}
}
