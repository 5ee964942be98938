/*
 * Describes one Modbus metering device type to the surrounding framework. The constructor declares
 * capabilities, connection types, unreadable register ranges, the settings read from the device,
 * the instantaneous parameters of its single channel and eight archive tables. The override hooks
 * then act on what those declarations produce. Settings responses are matched by register id and
 * written into EquipSettingsInfo; the check hook validates those entries, and the table-span hook
 * reads them to size the interval archive. The table and event hooks look up parameters and
 * channels by the names and numbers the constructor registered, so those names must stay in step
 * across the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ObvaTo.Data.Common;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_Galleza_EM_Expert_M : EquipTypeInfoGallezaModbus
	{
		// Номера настроек UnitCode{n} (EquipSettingsInfo[n]): 5 - контрактный час, 6 - контрактный день.
		private static class WellKnownEquipSettingsAttribute
		{
			/// <summary>
			/// These integer keys index EquipSettingsInfo directly. The response handler writes
			/// slots 1 to 3, and the check hook bounds slots 5 and 6.
			/// </summary>
			public const int UnitCode1 = 1, UnitCode2 = 2, UnitCode3 = 3, PollStartHour = 5, PollPeriodDay = 6;
		}

		/// <summary>
		/// Order matters here. Each MeasureParams entry must exist before the event group and the
		/// table hook fetch it by name, and the hour table must be defined before the tables that
		/// receive it from Tables.
		/// </summary>
		internal EquipTypeInfo_Galleza_EM_Expert_M(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Ivkter.dll";
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
			AllowProtocolMerge = true;
			DataBufferSize = 84;
			#region Регистры
			Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
			{
				{ 4, new [] { 32790, 32794 } }
			});
			// Lists, under keys 3 and 4, address ranges that the device does not have. A single
			// address is given with equal bounds, as in 70 to 70. Each list is in ascending order
			// with no overlapping ranges.
			NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
			{
				{
					3, new[]
					                              	{
						                              	new Range<int>(70, 70),
						                              	new Range<int>(91, 510),
						                              	new Range<int>(522, 538),
						                              	new Range<int>(541, 541),
						                              	new Range<int>(543, 568),
						                              	new Range<int>(571, 576),
						                              	new Range<int>(602, 611),
						                              	new Range<int>(651, 16383),
						                              	new Range<int>(16387, 16387),
						                              	new Range<int>(16397, 16660),
						                              	new Range<int>(16663, 16895),
						                              	new Range<int>(16905, 16907),
						                              	new Range<int>(16909, 16966),
						                              	new Range<int>(16969, 16984),
						                              	new Range<int>(16993, 32767),
						                              	new Range<int>(32774, 33279),
						                              	new Range<int>(33282, 33501),
						                              	new Range<int>(33506, 33507),
						                              	new Range<int>(33520, 49151),
						                              	new Range<int>(49300, 49307),
						                              	new Range<int>(49365, 49365),
						                              	new Range<int>(49367, 49367),
						                              	new Range<int>(49369, 49369),
						                              	new Range<int>(49371, 49371),
						                              	new Range<int>(49376, 49377)
					                              	}
				},
				{
					4, new[]
					                              	{
						                              	new Range<int>(22, 37),
						                              	new Range<int>(39, 255),
						                              	new Range<int>(257, 263),
						                              	new Range<int>(265, 271),
						                              	new Range<int>(273, 279),
						                              	new Range<int>(281, 281),
						                              	new Range<int>(285, 16383),
						                              	new Range<int>(16390, 16639),
						                              	new Range<int>(16641, 16648),
						                              	new Range<int>(16653, 16656),
						                              	new Range<int>(16662, 32789),
						                              	new Range<int>(32798, 32861),
						                              	new Range<int>(32870, 32877),
						                              	new Range<int>(32886, 49151),
						                              	new Range<int>(49188, 49203),
						                              	new Range<int>(49206, 49221),
						                              	new Range<int>(49226, 49253),
						                              	new Range<int>(49256, 49271)
					                              	}
				}
			});
			#endregion
			#region Настройки

			// This is the only version entry; it maps the full version text to a pattern label.
			// OnGetVersionGroup does the actual acceptance check on the parsed parts.
			DefineSettings(new EquipSettingParam(69016, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
				.values.Add("GALLEZA 76.64.00.00", "76.64.xx.xx");

			DefineSettings(new EquipSettingParam(68972, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			// The keys of these lists are the values stored after the response handler adds one to
			// the raw register. A raw 3 is therefore stored as 4 and shows as the last flow unit.
			var unitCode1 = DefineSettings(new EquipSettingParam(68771, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List)); unitCode1.values.Add("1", "л/мин"); unitCode1.values.Add("2", "л/с"); unitCode1.values.Add("3", "м3/с"); unitCode1.values.Add("4", "м3/ч");
			var unitCode2 = DefineSettings(new EquipSettingParam(68772, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List)); unitCode2.values.Add("1", "л"); unitCode2.values.Add("2", "м3");
			// Declared with no list values and kept hidden and read-only, so it is not offered for
			// display or editing.
			var unitCode3 = DefineSettings(new EquipSettingParam(82603, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения сопротивления", EquipSettingParamValueTypeEnum.List)); unitCode3.Visible = false; unitCode3.ReadOnly = true;
			// These string keys are the same ones OnGetTableSpan switches on to size the interval
			// archive, so a new entry here needs a matching case there.
			var unitCode4 = DefineSettings(new EquipSettingParam(68826, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Интервал архивирования", EquipSettingParamValueTypeEnum.List)); unitCode4.values.Add("7", "5 мин"); unitCode4.values.Add("8", "6 мин"); unitCode4.values.Add("9", "10 мин"); unitCode4.values.Add("10", "15 мин"); unitCode4.values.Add("11", "20 мин"); unitCode4.values.Add("12", "30 мин"); unitCode4.values.Add("13", "1 час"); unitCode4.values.Add("14", "2 часа"); unitCode4.values.Add("15", "3 часа"); unitCode4.values.Add("16", "4 часа"); unitCode4.values.Add("17", "6 часов"); unitCode4.values.Add("18", "8 часов"); unitCode4.values.Add("19", "12 часов");
			// Contract hour and contract day share their registers with the ContractTime and
			// ContractDay measure parameters below. Unlike the settings above, they are declared
			// with purpose Equip only.
			DefineSettings(new EquipSettingParam(68785, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Контрактный час"));
			DefineSettings(new EquipSettingParam(68786, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Контрактный день"));

			#endregion

			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
			#region Мгновенные параметры

			DefineMeasureParam(new MeasureParam("Time", 69015, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
			DefineMeasureParam(new MeasureParam("ContractTime", 68785, CommonParamEnum.ContractTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 68786, CommonParamEnum.ContractDay));

			// The single measuring system and its channel 1 are where the status word, idle time
			// and event meaning attach. OnGetEquipEvents looks channel 1 up by number.
			var ms1 = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(ms1);

			var mcg = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcg);
			// Channel 1 accepts the HVS, STV, GVS_in and Refill channel types, in line with the
			// four system types allowed on SchemeSystemType.
			var ch1 = new MeasureChannel(mcg, 1, string.Format("Канал {0}", 1), ms1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(ch1);
			DefineMeasureParam(new MeasureParam(ch1, "Vплюс", 68973, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(ch1, "Vминус", 68974, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(ch1, "Qср", 68999, CommonParamEnum.ExpenseVolume));
			// Tсс is defined without a register id. Tнер below also has none and is bound to a
			// parameter group instead.
			DefineMeasureParam(new MeasureParam(ch1, "Tсс", CommonParamEnum.TimeIdleSensorNotLinkChannel));
			// Rизм - регистр не обнаружен
			DefineMeasureParam(new MeasureParam(ms1, "НС", 68964, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(ms1, "Tнер", CommonParamGroupEnum.TimeIdle));
			
			// Must come after the definition of НС, since it is fetched from MeasureParams by
			// name. OnGetEquipEvents recognises this group by the НС prefix.
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			#endregion
			#region Архивные таблицы

			const int ARCHKEY_1 = 69008;
			const int ARCHKEY_2 = 69009;
			const int ARCHKEY_3 = 69010;
			const int ARCHKEY_4 = 69011;
			const int ARCHKEY_5 = 69012;
			const int ARCHKEY_6 = 69013;
			const int ARCHKEY_7 = 69014;
			const int ARCHKEY_8 = 69094;

			// The hour table is defined first because the day, month and interval tables each
			// receive it from Tables.
			DefineTable(new TableInfo(ARCHKEY_1, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1560, 30));
			DefineTable(new TableInfo(ARCHKEY_2, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 30), Tables[ARCHKEY_1]);
			DefineTable(new TableInfo(ARCHKEY_3, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 30), Tables[ARCHKEY_1]);
			// The interval table gets no fixed span here. OnGetTableSpan derives it from UnitCode4
			// at run time.
			DefineTable(new TableInfo(ARCHKEY_4, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 1000, 30), Tables[ARCHKEY_1]);

			// The four index-keyed tables get no fields from OnDefineTable.
			DefineTable(new TableInfo(ARCHKEY_5, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0));
			DefineTable(new TableInfo(ARCHKEY_6, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0));
			DefineTable(new TableInfo(ARCHKEY_7, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0));
			DefineTable(new TableInfo(ARCHKEY_8, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0));

			#endregion
		}
		 
		/// <summary>
		/// Returns 0 for the one supported family and -1 for anything else, including a version
		/// that GetVersionParts returns null for. For example, parts beginning 76, 64 give 0, while
		/// 76, 65 give -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			List<int> verParts = GetVersionParts(version, 2, 3);
			if (verParts != null)
			{
				// GALLEZA ЭР-Expert-М 76.64.хх.хх
				if (verParts[0] == 76 && verParts[1] == 64) return 0;
			}
			return -1;
		}

		/// <summary>
		/// Flags accumulate with bitwise OR, so one call can report both NoVersion and NoSettings;
		/// Ok means no test added a flag. UnitCode3 is not required. Slot 5 must lie in 0 to 23 and
		/// slot 6 in 1 to 28, so an hour of 24 or a day of 0 adds NoSettings.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode4"] == null
				|| equipSettings["UnitCode5"] == null || equipSettings["UnitCode6"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if (equipSettings[WellKnownEquipSettingsAttribute.PollStartHour] < 0 || equipSettings[WellKnownEquipSettingsAttribute.PollStartHour] > 23)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if (equipSettings[WellKnownEquipSettingsAttribute.PollPeriodDay] < 1 || equipSettings[WellKnownEquipSettingsAttribute.PollPeriodDay] > 28)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}
		
		/// <summary>
		/// Each response is parsed once and routed by its register id, and only the first parsed
		/// value is used. Ids not listed are ignored. The serial number goes to TempData rather
		/// than to a setting.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (RequestDef response in responses)
			{
				ResponseData resData = ResponseData.Parse(response);
				switch (response.ParamId)
				{
					case 69016: esProcessInfo.EquipSettingsInfo["Version"] = resData.Values[0]; break;
					case 68972: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resData.Values[0]; break;
					// The stored code is the raw value plus one, so a raw 0 becomes 1, the first
					// entry of the list defined for UnitCode1. int.Parse throws on text that is
					// not a number.
					case 68771: esProcessInfo.EquipSettingsInfo[WellKnownEquipSettingsAttribute.UnitCode1] = int.Parse(resData.Values[0]) + 1; break;
					case 68772: esProcessInfo.EquipSettingsInfo[WellKnownEquipSettingsAttribute.UnitCode2] = int.Parse(resData.Values[0]) + 1; break;
					case 68773: esProcessInfo.EquipSettingsInfo[WellKnownEquipSettingsAttribute.UnitCode3] = int.Parse(resData.Values[0]) + 1; break;
					// Archive interval, contract hour and contract day are stored as raw text.
					// OnGetTableSpan compares UnitCode4 as a string, so the text must match its
					// case labels exactly.
					case 68826: esProcessInfo.EquipSettingsInfo["UnitCode4"] = resData.Values[0]; break;
					case 68785: esProcessInfo.EquipSettingsInfo["UnitCode5"] = resData.Values[0]; break;
					case 68786: esProcessInfo.EquipSettingsInfo["UnitCode6"] = resData.Values[0]; break;
				}
			}
		}
		
		/// <summary>
		/// All four time-keyed archives share one field layout. Any other table id falls through
		/// the switch and gets no fields.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 69008:
				case 69009:
				case 69010:
				case 69011:
					// Дата/время
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// Объем прямой
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					// Объем обратный
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					// Расход среднечасовой
					args.Fields.Add(new TableFieldInfo(MeasureParams["Qср"], "Qср", MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
					// Измеренное сопротивление
					args.Fields.Add(new TableFieldInfo("Rизм", TableFieldDataType.Double));
					// Статусное слово
					args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
					// Время работы трубы заполнена, но отсутствует сигнал о потоке
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсс"], "Tсс", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
					// Время работы в пустой трубе
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнер"], "Tнер", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
					// ПП is added with neither a measure parameter nor a unit, so it is kept only
					// as a raw unsigned value.
					args.Fields.Add(new TableFieldInfo("ПП", TableFieldDataType.UInt32));
					break;
			}
		}

		/// <summary>
		/// Only the interval archive 69011 gets a span here, read from UnitCode4. For example, the
		/// setting "12" yields 30 minutes and "13" yields one hour. Null arguments, any other
		/// table, or a code missing from the switch all yield Empty.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		{
			if (equipSettingsInfo != null && tableInfo != null)
			{
				// Интервальный архив
				if (tableInfo.ParamId == 69011)
				{
					switch (equipSettingsInfo["UnitCode4"])
					{
						case "7": return ArchiveTimeSpan.FromTimes(0, 5, 0);
						case "8": return ArchiveTimeSpan.FromTimes(0, 6, 0);
						case "9": return ArchiveTimeSpan.FromTimes(0, 10, 0);
						case "10": return ArchiveTimeSpan.FromTimes(0, 15, 0);
						case "11": return ArchiveTimeSpan.FromTimes(0, 20, 0);
						case "12": return ArchiveTimeSpan.FromTimes(0, 30, 0);
						case "13": return ArchiveTimeSpan.FromTimes(1, 0, 0);
						case "14": return ArchiveTimeSpan.FromTimes(2, 0, 0);
						case "15": return ArchiveTimeSpan.FromTimes(3, 0, 0);
						case "16": return ArchiveTimeSpan.FromTimes(4, 0, 0);
						case "17": return ArchiveTimeSpan.FromTimes(6, 0, 0);
						case "18": return ArchiveTimeSpan.FromTimes(8, 0, 0);
						case "19": return ArchiveTimeSpan.FromTimes(12, 0, 0);
					}
				}
			}
			return ArchiveTimeSpan.Empty;
		}

		/// <summary>
		/// Bit numbers refer to the НС status word; bits 8, 13 and 14 get no event. Only bit 0 is
		/// given a common meaning, tied to channel 1. ToDictionary throws if two channels share a
		/// number, and the lookup throws if channel 1 is absent. The constructor defines exactly
		/// one channel, numbered 1.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				Dictionary<int, MeasureChannel> numberToChannel = MeasureChannels.ToDictionary(it => it.Number);
				args.DefineEquipEvent(0, "Q > Qмакс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, numberToChannel[1]);
				args.DefineEquipEvent(1, "Значение КР универсального выхода №1 некорректно");
				args.DefineEquipEvent(2, "Значение КР универсального выхода №2 некорректно");
				args.DefineEquipEvent(3, "Ошибка токового выхода");
				args.DefineEquipEvent(4, "Расход ниже пользовательской границы");
				args.DefineEquipEvent(5, "Расход выше пользовательской границы");
				args.DefineEquipEvent(6, "Пустая труба");
				args.DefineEquipEvent(7, "Заполнен журнал действий пользователя");
				args.DefineEquipEvent(9, "Аппаратная неисправность (некорректный ток опоры)");
				args.DefineEquipEvent(10, "Сброс настроек");
				args.DefineEquipEvent(11, "Некорректный входной сигнал");
				args.DefineEquipEvent(12, "Отказ памяти EEPROM");
				args.DefineEquipEvent(15, "Сбой связи с измерителем");
			}
		}
	}
}
