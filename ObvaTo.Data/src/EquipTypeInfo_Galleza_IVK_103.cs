/*
 * Describes one metering device type to the framework: which registers to read and skip, the
 * configuration settings, the measured parameters of one measuring system and its 15 channels, the
 * status-word event groups and the archive tables. The constructor registers everything through
 * the base class's Define* methods. The overrides are then called back by name. Parameters and
 * event groups are looked up by the string keys the constructor created ("Vплюс3", "НС7" and so
 * on). Renaming a key in one place without the others breaks the lookups in OnDefineTable and
 * OnGetEquipEvents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Определена информации о приборе
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_IVK_103 : EquipTypeInfoGallezaModbus
	{
		/// <summary>
		/// Everything is declared here in dependency order: settings, then the system, then the
		/// channels, then the event groups and tables that look those objects up. A later step that
		/// indexes MeasureParams or Tables needs the earlier definition to exist.
		/// </summary>
		internal EquipTypeInfo_Galleza_IVK_103(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Ivk103.dll";
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
			AllowProtocolMerge = true;

			// Set before the register maps, alongside the other transport limits the base class
			// reads.
			DataBufferSize = 248;

			// ranges of registers, for group reading
			Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
				{
					{
						4, new[]
						{
							0x811E, // 33054
							0x8122, // 33058
							0x8126, // 33062
							0x812A, // 33066
							0x812E, // 33070
							0x8132, // 33074
							0x8136, // 33078
							0x813A, // 33082
							0x813E, // 33086
							0x8142, // 33090
							0x8146, // 33094
							0x814A, // 33098
							0x814E, // 33102
							0x8152, // 33106
							0x8156, // 33110
							0x815A, // 33114
							0x815E, // 33118
							0x8162, // 33122
							0x8166, // 33126
							0x816A, // 33130
							0x816E, // 33134
							0x8172, // 33138
							0x8176, // 33142
							0x817A, // 33146
							0x817E, // 33150
							0x8182, // 33154
							0x8186, // 33158
							0x818A, // 33162
							0x818E, // 33166
							0x8192, // 33170
							0x8196, // 33174
							0x819A, // 33178
						}
					},
				});

			// ranges of registers, for which we do not have to reed
			NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
				{
					{
						3, new[]
						{
							new Range<int>(0x5A, 0x1FF),
							new Range<int>(0x023E, 0x3FFF),
							new Range<int>(0x4003, 0x4003),
							new Range<int>(0x400D, 0x41FF),
							new Range<int>(0x420D, 0x7FFF),
							new Range<int>(0x8006, 0xBFFF),
							new Range<int>(0xC072, 0xC1FF),
						}
					},
					{
						4, new[]
						{
							new Range<int>(0x0016, 0x0025),
							new Range<int>(0x0027, 0x00FF),
							new Range<int>(0x012D, 0x3FFF),
							new Range<int>(0x4006, 0x40FF),
							new Range<int>(0x4112, 0x8001),
							new Range<int>(0x8004, 0x80FF),
							new Range<int>(0x81AE, 0xBFFF),
							new Range<int>(0xC024, 0xC0FF),
						}
					},
				});

			// Описание параметров конфигурации прибора
			DefineSettings(new EquipSettingParam(62930, EquipSettingParamPurposeEnum.All, null, "Version",
				"Версия прибора", EquipSettingParamValueTypeEnum.List))
				.values.Add("GALLEZA 76.62.01.00", "76.62.01.xx");

			// The serial number is defined like the other settings, but its response is stored in
			// TempData rather than in the settings themselves (see
			// OnProcessEquipSettingResponses).
			DefineSettings(new EquipSettingParam(62978, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// The keys "1".."4" are the stored values, and the second strings are the labels shown
			// for them.
			var ps100 = DefineSettings(new EquipSettingParam(63118, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
			ps100.values.Add("1", "л/мин");
			ps100.values.Add("2", "л/с");
			ps100.values.Add("3", "м3/с");
			ps100.values.Add("4", "м3/ч");
			var ps110 = DefineSettings(new EquipSettingParam(63119, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
			ps110.values.Add("1", "л");
			ps110.values.Add("2", "м3");
			// Only "12" and "13" are listed, and OnGetTableSpan turns exactly these two values
			// into a span for the variable-interval tables.
			var ps111 = DefineSettings(new EquipSettingParam(63155, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Интервал архивирования", EquipSettingParamValueTypeEnum.List));
			ps111.values.Add("12", "30 мин");
			ps111.values.Add("13", "1 час");

			// схема измерений
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Per-channel register tables indexed by channel number minus one; each holds exactly
			// 15 entries for the 15 channels. They are not contiguous: channel 8 reads Qср at
			// 0xF63C but channel 9 at 0xF7BC, so addresses must come from the array, not from
			// arithmetic.
			var cnQsrX = new int[] { 0xF635, 0xF636, 0xF637, 0xF638, 0xF639, 0xF63A, 0xF63B, 0xF63C, 0xF7BC, 0xF7BD, 0xF7BE, 0xF7BF, 0xF7C0, 0xF7C1, 0xF7C2 };
			// The Vплюс and Vминус tables interleave: channel 1 uses 0xF785 and 0xF786, channel 2
			// uses 0xF787 and 0xF788, and so on up to 0xF7A1 and 0xF7A2 for channel 15.
			var cnVplusX = new int[] { 0xF785, 0xF787, 0xF789, 0xF78B, 0xF78D, 0xF78F, 0xF791, 0xF793, 0xF795, 0xF797, 0xF799, 0xF79B, 0xF79D, 0xF79F, 0xF7A1 };
			var cnVminusX = new int[] { 0xF786, 0xF788, 0xF78A, 0xF78C, 0xF78E, 0xF790, 0xF792, 0xF794, 0xF796, 0xF798, 0xF79A, 0xF79C, 0xF79E, 0xF7A0, 0xF7A2 };
			var cnNsX = new int[] { 0xF567, 0xF568, 0xF569, 0xF56A, 0xF56B, 0xF56C, 0xF56D, 0xF56E, 0xF5E1, 0xF768, 0xF769, 0xF76A, 0xF76B, 0xF76C, 0xF76D };

			// параметры ИС
			DefineMeasureParam(new MeasureParam("Time", 63251, CommonParamEnum.DateTime));
			// The single measuring system; every channel below is attached to it, and the
			// system-level parameters reuse the unsuffixed names.
			var system1 = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(system1);
			DefineMeasureParam(new MeasureParam(system1, "Vплюс", 63395, CommonParamGroupEnum.VolumeConsumedDirect, CommonParamGroupEnum.VolumeConsumed));
			DefineMeasureParam(new MeasureParam(system1, "Vминус", 63396, CommonParamGroupEnum.VolumeConsumedReverse, CommonParamGroupEnum.VolumeConsumed));
			DefineMeasureParam(new MeasureParam(system1, "Qср", 63037, CommonParamGroupEnum.ExpenseVolumeSystem));

			DefineMeasureParam(new MeasureParam(system1, "НС", 62831, true, StatusWordFormatEnum.Binary,
				CommonParamEnum.StatusWord));
			// Tнер is defined without a register ID, unlike the other system parameters; it is
			// referenced as a totalled field in every time table layout.
			DefineMeasureParam(new MeasureParam(system1, "Tнер", CommonParamGroupEnum.TimeIdle));
			// параметры каналов
			var group1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(group1);

			// The loop bound 15 must match the length of the four register arrays and the
			// 15-iteration loops in the event and table code.
			for (var n = 1; n <= 15; n++)
			{
				var ch = new MeasureChannel(group1, n, $"Канал {n}", system1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
					SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
				DefineMeasureChannel(ch);

				DefineMeasureParam(new MeasureParam(ch, "Vплюс" + n, cnVplusX[n - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(ch, "Vминус" + n, cnVminusX[n - 1], CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(ch, "Qср" + n, cnQsrX[n - 1], CommonParamEnum.ExpenseVolume));

				// The status word is declared with the binary format; its key "НС"+n is what the
				// event-group loop and OnGetEquipEvents later depend on.
				DefineMeasureParam(new MeasureParam(ch, "НС" + n, cnNsX[n - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
				DefineMeasureParam(new MeasureParam(ch, "Tсс" + n, CommonParamEnum.TimeIdleSensorNotLinkChannel));
			}

			// параметры событий для измерительных систем
			for (var n = 1; n <= 15; n++)
			{
				// Must run after the channel loop, since it indexes MeasureParams by the "НС"+n
				// keys that loop created. The group name is the same string, which
				// OnGetEquipEvents parses back into a channel number.
				DefineEquipEventGroup(MeasureParams["НС" + n], new EquipEventGroup("НС" + n, BitNumberStyleEnum.BitNumber));
			}

			// The system-wide group is named plain "НС"; OnGetEquipEvents recognises it by the
			// absence of a number and attaches no channel.
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			// описание архивов
			DefineTable(new TableInfo(62931, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.FromTimes(2, 0, 0), 1440), null, "TwoHour");
			// The day and month tables pass Tables[62931] as their related table, so the two-hour
			// table must be defined first. The same pattern holds for the 62934 and 62935 families
			// below.
			DefineTable(new TableInfo(62932, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366), Tables[62931]);
			DefineTable(new TableInfo(62933, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48), Tables[62931]);

			// The 62934 family uses the per-channel field layout and the 62935 family the
			// system-only layout, as set in OnDefineTable.
			DefineTable(new TableInfo(62934, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(2, 0, 0), 1440, 135));
			DefineTable(new TableInfo(62936, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 135), Tables[62934]);
			DefineTable(new TableInfo(62938, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 135), Tables[62934]);

			DefineTable(new TableInfo(62935, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(2, 0, 0), 1440, 22));
			DefineTable(new TableInfo(62937, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 22), Tables[62935]);
			DefineTable(new TableInfo(62939, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 22), Tables[62935]);

			// These two tables are created with an empty span; their real interval is chosen per
			// device from the UnitCode3 setting in OnGetTableSpan.
			DefineTable(new TableInfo(62865, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty), Tables[62935]);
			DefineTable(new TableInfo(62940, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty), Tables[62934]);

			DefineTable(new TableInfo(62941, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1000, 6));
			DefineTable(new TableInfo(62942, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 5));
			DefineTable(new TableInfo(62943, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1000));

			StageLengthArray = new[] { 21 + 232, 29 };
		}

		/// <summary>Версия конфигурации прибора по версии</summary>
		protected override int OnGetVersionGroup(string version)
		{
			// Returns version group 0 only when the first three numeric parts are 76, 62 and 1,
			// the family named by the "76.62.01.xx" list entry. A null from GetVersionParts or any
			// other leading parts gives -1.
			var ver = GetVersionParts(version, 2, 4);
			if (ver != null && ver[0] == 76 && ver[1] == 62 && ver[2] == 1)
				return 0;
			return -1;
		}

		/// <summary>Проверка параметров конфигурации прибора</summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// The flags are OR-combined, so a result can carry both NoVersion and NoSettings; Ok
			// is returned only when neither check fails.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// All three unit codes are required; any one missing marks the settings incomplete,
			// whatever the other two hold.
			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>Обработка ответов после чтения параметров конфигурации прибора</summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Each response is dispatched on the parameter ID it was requested for, matching the
			// IDs given to DefineSettings; responses with other IDs are ignored.
			foreach (var request in responses)
			{
				var response = ResponseData.Parse(request);
				switch (request.ParamId)
				{
					case 62930:
						esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
						break;
					case 62978:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
						break;
					case 63118:
						// The device value is stored incremented by one and by index rather than
						// name; for example a reply of "3" is stored as 4. int.Parse throws
						// FormatException if the reply is not an integer.
						esProcessInfo.EquipSettingsInfo[1] = int.Parse(response.Values[0]) + 1;
						break;
					case 63119:
						esProcessInfo.EquipSettingsInfo[2] = int.Parse(response.Values[0]) + 1;
						break;
					case 63155:
						// Stored verbatim as a string, because OnGetTableSpan compares it against
						// the literal "12" and "13".
						esProcessInfo.EquipSettingsInfo["UnitCode3"] = response.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// Определение описания полей таблицы
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// The three time-table families share one layout per family. Volumes and idle times go
			// through DefineMakeTotal, status words through DefineEventPair, and other columns are
			// plain fields; the call order fixes the column order.
			var tableParamId = args.Table.ParamId;
			switch (tableParamId)
			{
				// System layout (Time, system fields, "Вкл", "Сумм", Tнер, "Time_1"), then five
				// fields for each of 15 channels, then "Вкл1" and a second Tнер column named
				// "Tнер1".
				case 62931:
				case 62932:
				case 62933:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Qср"], "Qср", MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
					args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
					args.Fields.Add(new TableFieldInfo("Вкл", TableFieldDataType.UInt32));
					args.Fields.Add(new TableFieldInfo("Сумм", TableFieldDataType.UInt32));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнер"], "Tнер", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("Time_1", TableFieldDataType.DateTime));
					// Per channel, in this fixed order: Vплюс, Vминус, Qср, НС, Tсс. The same
					// sequence is repeated in the 62934 layout.
					for (var n = 1; n <= 15; n++)
					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс" + n], "Vплюс" + n, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус" + n], "Vминус" + n, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["Qср" + n], "Qср" + n, MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + n], "НС" + n, TableFieldDataType.UInt32));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсс" + n], "Tсс" + n, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
					}
					args.Fields.Add(new TableFieldInfo("Вкл1", TableFieldDataType.UInt32));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнер"], "Tнер1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
					break;

				// Per-channel layout: Time, the 15 channel blocks, then a single "Вкл" and Tнер;
				// no system volume or flow columns.
				case 62934:
				case 62936:
				case 62938:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					for (var n = 1; n <= 15; n++)
					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс" + n], "Vплюс" + n, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус" + n], "Vминус" + n, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["Qср" + n], "Qср" + n, MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + n], "НС" + n, TableFieldDataType.UInt32));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсс" + n], "Tсс" + n, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
					}
					args.Fields.Add(new TableFieldInfo("Вкл", TableFieldDataType.UInt32));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнер"], "Tнер", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
					break;

				// System-only layout: the same leading columns as the 62931 family, with no
				// channel blocks and no trailing "Time_1", "Вкл1" or "Tнер1".
				case 62935:
				case 62937:
				case 62939:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Qср"], "Qср", MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
					args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
					args.Fields.Add(new TableFieldInfo("Вкл", TableFieldDataType.UInt32));
					args.Fields.Add(new TableFieldInfo("Сумм", TableFieldDataType.UInt32));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнер"], "Tнер", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
					break;
			}
		}

		/// <summary>
		/// Only the standard hourly span is matched, and it maps to table 62931; every other span
		/// yields null.
		/// </summary>
		protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
		{
			if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
				return Tables[62931];
			return null;
		}

		/// <summary>
		/// Only tables 62865 and 62940 get a span here, taken from UnitCode3: "12" gives 30 minutes
		/// and "13" gives one hour. Null arguments, other tables or other setting values all fall
		/// through to ArchiveTimeSpan.Empty.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo,
			TableParamInfo? tableParamInfo)
		{
			if (equipSettingsInfo != null && tableInfo != null)
			{
				switch (tableInfo.ParamId)
				{
					case 62865:
					case 62940:
						switch (equipSettingsInfo["UnitCode3"])
						{
							case "12": // 30  min
								return ArchiveTimeSpan.FromTimes(0, 30, 0);
							case "13": // 1   hour
								return ArchiveTimeSpan.FromTimes(1, 0, 0);
						}
						break;
				}
			}
			return ArchiveTimeSpan.Empty;
		}

		/// <summary>Определение информации OnGetEquipEvents</summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// Handles only the groups created in the constructor, all named with the "НС" prefix;
			// others get no events.
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				EquipEvent equipEvent;
				// For "НС7", Remove(0, 2) leaves "7" and the channel with Number 7 is found. First
				// throws InvalidOperationException if no channel has that number, and int.Parse
				// throws on a non-numeric suffix.
				var channel = args.EquipEventGroup.Name != "НС" ? MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2))) : null;

				// Bits 0 to 9 are defined for every group. Only bits 4, 5 and 8 get a
				// channel-bound meaning, and only when a channel was resolved. Bit 9 gets a
				// device-level meaning for every group.
				equipEvent = args.DefineEquipEvent(0, "Ошибки работы токового выхода. Нарушение границ максимальной или минимальной уставки");

				equipEvent = args.DefineEquipEvent(1, "Некорректный входной сигнал, однократная ошибка");

				equipEvent = args.DefineEquipEvent(2, "Значение КР (Ки) универсального выхода №1 некорректно");

				equipEvent = args.DefineEquipEvent(3, "Значение КР (Ки) универсального выхода №2 некорректно");

				equipEvent = args.DefineEquipEvent(4, "Некорректный входной сигнал, многократная ошибка");
				// The system group ("НС") has no channel, so the sensor-failure meaning is skipped
				// and the event keeps only its text.
				if (channel != null)
					equipEvent.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);

				equipEvent = args.DefineEquipEvent(5, "Q > Qмакс – превышение наибольшего значения расхода");
				if (channel != null)
					equipEvent.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, channel);

				equipEvent = args.DefineEquipEvent(6, "Аппаратная неисправность прибора – нет промера опоры");

				equipEvent = args.DefineEquipEvent(7, "Рабочий режим без инициализации");

				equipEvent = args.DefineEquipEvent(8, "Сбой связи");
				if (channel != null)
					equipEvent.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);

				equipEvent = args.DefineEquipEvent(9, "Сбой питания");
				// Not tied to a channel, so it is attached in the system group and in each of the
				// 15 channel groups.
				equipEvent.DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
			}
		}
	}
}
