/*
 * Describes one Modbus device type, a heat meter in a single firmware family, to the surrounding
 * framework. The constructor declares which registers group reads may touch, the settings to read,
 * and the measurement parameters for the whole system and six channels. It also declares two
 * status-word event groups and four tables. Settings responses are stored by register number and
 * then checked for version and completeness. Archive rows are decoded from the byte offsets set in
 * OnDefineTable; OnMakePresentRowBegin then adds bits to the СостИзм status word, which
 * OnGetEquipEvents names as events. Parameter names and channel numbers set in the constructor are
 * looked up by string and number in the other methods, so they must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Вычислитель количества теплоты "ТСРВ-026М"
	/// Версия 65.00.03.50
	/// </summary>
	public sealed class EquipTypeInfo_TSRV_026M_03_50 : EquipTypeInfoGallezaModbus
	{
		/// <summary>
		/// Register numbers of the hourly, daily and monthly archives; they serve both as table ids
		/// in DefineTable and as the keys OnDefineTable and OnMakePresentRowBegin branch on.
		/// </summary>
		private const int Archive_Hour = 122669;
		private const int Archive_Day = 122670;
		private const int Archive_Month = 122671;

		/// <summary>
		/// Конструктор внутренний
		/// </summary>
		/// <param name="settings">Набор настроечных параметров для инициализации</param>
		internal EquipTypeInfo_TSRV_026M_03_50(EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.GallezaModbus)
		{
			// The device offers current parameters and archives only; table 122672 below is
			// defined without an archive type.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			AllowProtocolMerge = true;
			DataBufferSize = 216;
			// For function 4 group requests, only these registers are listed as supported; most
			// step by 4 from 32772 to 32824, with 32848 and 32966 added at the end.
			Group4Registers = new(new Dictionary<int, int[]>
			{
				{
					4, // Регистры, которые поддерживаются в этой версии прибора, при групповом обращении по протоколу Modbus (4)
					new int[]{ 32772, 32776, 32780, 32784, 32788, 32792, 32796, 32800, 32804, 32808, 32812, 32816, 32820, 32824, 32848, 32966 }
				}
			});
			// Register ranges to skip in group reads, keyed by Modbus function 3 or 4. Pairs with
			// equal ends, such as (29, 29), mark a single register, and wide spans such as (245,
			// 16383) cut out whole blocks.
			NotExistRegisters = new(new Dictionary<int, Range<int>[]>
			{
				{
					3, // Регистры, которые НЕ поддерживаются в этой версии прибора, при групповом обращении по протоколу Modbus (3)
					new Range<int>[]
					{
						new (29, 29),
						new (57, 58),
						new (64, 65),
						new (84, 89),
						new (94, 103),
						new (110, 114),
						new (117, 117),
						new (120, 120),
						new (124, 125),
						new (130, 130),
						new (132, 137),
						new (148, 149),
						new (156, 156),
						new (159, 159),
						new (180, 180),
						new (200, 201),
						new (209, 209),
						new (216, 216),
						new (221, 221),
						new (228, 228),
						new (235, 238),
						new (240, 243),
						new (245, 16383),
						new (16387, 16388),
						new (16390, 16390),
						new (16393, 16403),
						new (16406, 16406),
						new (16419, 16435),
						new (16446, 16446),
						new (16463, 32767),
						new (32770, 32771),
						new (32806, 49151),
						new (49182, 49191),
						new (49230, 49231),
						new (49288, 49289),
						new (49298, 49299),
						new (49348, 49371),
						new (49392, 49393),
						new (49398, 49399),
						new (49402, 49407),
						new (49424, 49425),
						new (49456, 49457),
						new (49468, 49469),
						new (49478, 49479),
						new (49504, 49505),
						new (49510, 49513),
						new (49518, 49527),
						new (49530, 49535)
					}
				},
				{
					4, // Регистры, которые НЕ поддерживаются в этой версии прибора, при групповом обращении по протоколу Modbus (4)
					new Range<int>[]
					{
						new (13, 13),
						new (44, 44),
						new (48, 48),
						new (50, 50),
						new (58, 58),
						new (72, 88),
						new (90, 92),
						new (94, 96),
						new (98, 16383),
						new (16387, 16387),
						new (16390, 16392),
						new (16398, 16398),
						new (16400, 16405),
						new (16419, 16419),
						new (16421, 16421),
						new (16430, 16430),
						new (16437, 16446),
						new (16464, 32767),
						new (32828, 32847),
						new (32852, 32853),
						new (32860, 32861),
						new (32864, 32865),
						new (32934, 32945),
						new (32950, 32961),
						new (32970, 49151),
						new (49184, 49185),
						new (49202, 49209),
						new (49298, 49307),
						new (49310, 49311)
					}
				}
			});

			// Registers the settings read before any measurement parameter is defined; several of
			// the same register numbers (122111, 122112, 122476–122478) are reused below as
			// measure parameters.
			DefineEquipSettings();

			// Определим возможные виды тепловых схем для этого устройства
			SchemeSystemType = SchemeSystemTypeEnum.SO |
				SchemeSystemTypeEnum.GVS |
				SchemeSystemTypeEnum.HVS |
				SchemeSystemTypeEnum.Refill |
				SchemeSystemTypeEnum.STV;

			// Parameters with a register number are read straight from the device; the same six
			// registers also appear as settings in DefineEquipSettings.
			DefineMeasureParam(new MeasureParam("Time", 122236, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractTime", 122111, CommonParamEnum.ContractTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 122112, CommonParamEnum.ContractDay));
			DefineMeasureParam(new MeasureParam("КС", 122478, CommonParamEnum.CrcSettings));
			DefineMeasureParam(new MeasureParam("КСПО", 122476, CommonParamEnum.CrcSoftware));
			DefineMeasureParam(new MeasureParam("КСК", 122477, CommonParamEnum.CrcCalibration));

			// Тнар and Tпит have no register number; they are reached only through the archive
			// fields that OnDefineTable binds to them by name.
			DefineMeasureParam(new MeasureParam("Тнар", CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam("Tпит", CommonParamEnum.TimeExternalPowerLack));

			DefineMeasureParam(new MeasureParam("tхв", 122607, CommonParamEnum.TemperatureColdWater));
			DefineMeasureParam(new MeasureParam("Pхв", 122620, CommonParamEnum.PressureColdWater));
			DefineMeasureParam(new MeasureParam("tхв.удал", 122286, CommonParamEnum.SetDataTemperatureColdWater));
			DefineMeasureParam(new MeasureParam("Pхв.удал", 122316, CommonParamEnum.SetDataPressureColdWater));

			DefineMeasureParam(new MeasureParam("СостСис", CommonParamEnum.StatusWord));
			// The measurement status word is read from register 122673 as a hex string; its
			// archive copy is widened and extended in OnMakePresentRowBegin.
			DefineMeasureParam(new MeasureParam("СостИзм", 122673, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));

			// Register tables indexed by channel number minus one: six mass and six volume
			// registers, but only five temperature and four pressure registers, so the guards in
			// the channel loop keep the index in range.
			var mregisters = new int[] { 122540, 122541, 122542, 122543, 122544, 122545 };
			var vregisters = new int[] { 122534, 122535, 122536, 122537, 122538, 122539 };
			var tregisters = new int[] { 122597, 122598, 122599, 122600, 122601 };
			var pregisters = new int[] { 122612, 122613, 122614, 122615 };

			// All six channels and the system-level totals below belong to this one measure
			// system, ТС1.
			var ms1 = new MeasureSystem(1, "ТС1");
			DefineMeasureSystem(ms1);

			DefineMeasureParam(new MeasureParam(ms1, "Mсо", 122546, CommonParamGroupEnum.WeightConsumed));
			DefineMeasureParam(new MeasureParam(ms1, "Mгв", 122547, CommonParamGroupEnum.WeightConsumed));
			DefineMeasureParam(new MeasureParam(ms1, "Vгв", 122591, CommonParamGroupEnum.VolumeConsumed));
			DefineMeasureParam(new MeasureParam(ms1, "Qтс", 122548, CommonParamGroupEnum.ThermalEnergyConsumed));

			// These counters have no register; OnDefineTable fills them from archive bytes, and
			// OnMakePresentRowBegin turns any positive value into a status bit.
			DefineMeasureParam(new MeasureParam(ms1, "TодТС", CommonParamGroupEnum.TimeIdleSensorFailure));
			DefineMeasureParam(new MeasureParam(ms1, "TНС_СО_dGm_max"));
			DefineMeasureParam(new MeasureParam(ms1, "TНС_ГВ_dGm_max"));
			DefineMeasureParam(new MeasureParam(ms1, "TНС_СО_dt_min", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
			DefineMeasureParam(new MeasureParam(ms1, "TНС_СО_Gm_max", CommonParamGroupEnum.TimeGMoreGmax));
			DefineMeasureParam(new MeasureParam(ms1, "TНС_СО_Gm_min", CommonParamGroupEnum.TimeGLessGmin));
			// T_C1 to T_C10 are looked up by these exact names in OnDefineTable and
			// OnMakePresentRowBegin.
			for (int i = 1; i <= 10; i++)
				DefineMeasureParam(new MeasureParam(ms1, $"T_C{i}"));

			var msg1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(msg1);

			MeasureChannel mc = null;
			// Builds channels 1 to 6. Each channel accepts every scheme channel type listed, so
			// any channel can be placed anywhere in any of the supported schemes.
			for (int i = 1; i <= 6; i++)
			{
				mc = new MeasureChannel(msg1, i, $"Канал {i}", ms1, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				DefineMeasureChannel(mc);

				// Each channel carries M and V. For example, with i = 5 the channel gets M5
				// (122544), V5 (122538) and t5 (122601) but no pressure, because 5 > 4.
				DefineMeasureParam(new MeasureParam(mc, "M" + i, mregisters[i - 1], CommonParamEnum.Weight));
				DefineMeasureParam(new MeasureParam(mc, "V" + i, vregisters[i - 1], CommonParamEnum.Volume));

				if (i <= 5)
					DefineMeasureParam(new MeasureParam(mc, "t" + i, tregisters[i - 1], CommonParamEnum.Temperature));

				if (i <= 4)
					DefineMeasureParam(new MeasureParam(mc, "P" + i, pregisters[i - 1], CommonParamEnum.Pressure));
			}

			// The event groups are bound to the status-word parameters by name; the bit meanings
			// come from OnGetEquipEvents, which is matched on the same group names.
			DefineEquipEventGroup(MeasureParams["СостСис"], new EquipEventGroup("СостСис", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["СостИзм"], new EquipEventGroup("СостИзм", BitNumberStyleEnum.BitNumber));

			// The hourly archive is keyed by time. The last argument, 123, equals the end offset
			// of the hourly record laid out in OnDefineTable: 7 status bytes starting at 116.
			DefineTable(new TableInfo(Archive_Hour, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 123));
			DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 186, 142));
			// The month table is given the already-defined day table, so the day table must be
			// defined first or the Tables lookup has nothing to return. Its record size, 142, is
			// the same as the day table's, because OnDefineTable gives both the same layout.
			DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 142), Tables[Archive_Day]);
			// Event log table keyed by index, with no archive type; its 16-byte record ends after
			// the previous-value field at offset 12.
			DefineTable(new TableInfo(122672, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1700, 16)); // журнал событий прибора
		}

		/// <summary>
		/// Определить настроечные параметры устройства
		/// </summary>
		private void DefineEquipSettings()
		{
			// The version setting is a list with a single entry for this firmware family;
			// OnGetVersionGroup decides whether a version that was read matches it.
			DefineSettings(
				new EquipSettingParam(122668, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)
				).values.Add("GALLEZA TSRV-026M 65.00.03.50", "TSRV-026M 65.00.03.5x и выше");
			// The serial number is read but stored in TempData, not among the settings, by
			// OnProcessEquipSettingResponses.
			DefineSettings(
				new EquipSettingParam(122235, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")
				);

			// The module version and the three checksum-type codes are marked read-only; the
			// contract hour and day below are not.
			DefineSettings(
				new EquipSettingParam(122555, EquipSettingParamPurposeEnum.All, null, "Version1", "Версия модуля", EquipSettingParamValueTypeEnum.String)
				).ReadOnly = true;

			DefineSettings(
				new EquipSettingParam(122476, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Цифровой идентификатор")
				).ReadOnly = true;

			DefineSettings(
				new EquipSettingParam(122477, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "КС базы калибровочных параметров")
				).ReadOnly = true;

			DefineSettings(
				new EquipSettingParam(122478, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "КС базы настроечных параметров")
				).ReadOnly = true;

			DefineSettings(
				new EquipSettingParam(122111, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрактный час")
				);

			DefineSettings(
				new EquipSettingParam(122112, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Контрактный день")
				);
		}

		/// <summary>
		/// Returns 0 when the version parts are 65, 0, 3 and a last part of at least 50, and -1
		/// otherwise. For example, parts 65, 0, 3, 52 give 0, a last part of 49 gives -1, and a
		/// null result from GetVersionParts also gives -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			var versionParts = GetVersionParts(version, 2, 4);
			if (versionParts != null && versionParts[0] == 65 && versionParts[1] == 0 && versionParts[2] == 3 && versionParts[3] >= 50)
				return 0;

			return -1;
		}

		/// <summary>
		/// Builds the result as a set of flags starting from Ok, so several problems add up. For
		/// example, an unknown version and a missing UnitCode3 give NoVersion | NoSettings, and
		/// several settings faults still give a single NoSettings.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// Reuses the version rule above, so a device outside group 0 is flagged even when all
			// its settings are present.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// All five unit codes must have been stored by OnProcessEquipSettingResponses; if any
			// response did not arrive, its key stays null here.
			if (equipSettings["UnitCode1"] == null
					|| equipSettings["UnitCode2"] == null
					|| equipSettings["UnitCode3"] == null
					|| equipSettings["UnitCode4"] == null
					|| equipSettings["UnitCode5"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			// The value at index 4 must lie in 0..23 and the value at index 5 in 1..28; a value of
			// 24 or 29 fails.
			if (equipSettings[4] < 0 || equipSettings[4] > 23)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if (equipSettings[5] < 1 || equipSettings[5] > 28)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// Copies the first value of each response into the settings under the key that
		/// DefineEquipSettings gave that register. Responses for any other register are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var response in responses)
			{
				// Each response is parsed before the switch, including responses whose register is
				// then ignored.
				var responseData = ResponseData.Parse(response);
				switch (response.ParamId)
				{
					case 122668: esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0]; break;
					// Only the serial number goes to TempData; every other case writes into the
					// settings that OnCheckEquipSettings later inspects.
					case 122235: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0]; break;
					case 122555: esProcessInfo.EquipSettingsInfo["Version1"] = responseData.Values[0]; break;
					case 122476: esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0]; break;
					case 122477: esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0]; break;
					case 122478: esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0]; break;
					case 122111: esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0]; break;
					case 122112: esProcessInfo.EquipSettingsInfo["UnitCode5"] = responseData.Values[0]; break;
				}
			}
		}

		/// <summary>
		/// Lays out the fields of each table as byte offsets into the raw record. The hourly and
		/// the day/month layouts agree up to offset 96 and differ after it, because hourly time
		/// counters are one byte and day/month counters are two.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			var paramId = args.Table.ParamId;
			if (paramId == Archive_Hour)
			{
				// Time is a 4-byte unsigned value at offset 0; bytes 4–5 are not bound to any
				// field, and Тнар starts at offset 6.
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
				// Cumulative counters are added with DefineMakeDelta, each with a ZeroValue
				// argument; the time and duration counters further down use DefineMakeTotal
				// instead.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Тнар"], "Тнар", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 6)), ZeroValue_UInt32);

				// V1..V6 are 4-byte fields at 10 + (i − 1) × 4, so V6 sits at 30, and M1 starts
				// right after V6 ends, at 34.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.Liter,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 10 + (i - 1) * 4)), ZeroValue_1_000_000_000);

				// M1..M6 occupy offsets 34 to 57; M6 is at 54, leaving 58 free for Mсо.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.KiloGram,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 34 + (i - 1) * 4)), ZeroValue_1_000_000_000);

				// Mсо, Mгв, Vгв and Qтс are read as signed 4-byte values at 58, 62, 66 and 70,
				// unlike the unsigned per-channel counters above.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mсо"], "Mсо", MeasureUnitTypeEnum.KiloGram,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 58)), ZeroValue_1_000_000_000);

				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mгв"], "Mгв", MeasureUnitTypeEnum.KiloGram,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 62)), ZeroValue_1_000_000_000);

				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vгв"], "Vгв", MeasureUnitTypeEnum.Liter,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 66)), ZeroValue_1_000_000_000);

				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс"], "Qтс", MeasureUnitTypeEnum.MegaJoule,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 70)), ZeroValue_1_000_000_000);

				// Temperatures are signed 2-byte values divided by 100: raw 2150 gives 21.50 °C,
				// and raw −550 gives −5.50 °C. t1..t5 lie at 74..82 and tхв at 84.
				for (int i = 1; i <= 5; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, // ##.##
						new RealDeviceDataType(typeof(short), 2, 74 + (i - 1) * 2)));

				args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, // ##.##
					new RealDeviceDataType(typeof(short), 2, 84)));

				// Pressures are unsigned 2-byte values at 86, 88, 90 and 92, with Pхв at 94; each
				// is divided by ZeroValue_10_000, to match the four-decimal #.#### format.
				for (int i = 1; i <= 4; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, // #.####
						new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 86 + (i - 1) * 2)));

				args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, // #.####
					new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 94)));

				// In the hourly record each minute counter is one byte, enough for the 60 minutes
				// of an hour; they run from offset 96 to 104.
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 96)));

				// Tакт5 and Tакт6 are not tied to any measure parameter, but OnMakePresentRowBegin
				// still reads them by name.
				args.DefineMakeTotal(new TableFieldInfo("Tакт5", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 97)));

				args.DefineMakeTotal(new TableFieldInfo("Tакт6", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 98)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TодТС"], "TодТС", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 99)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_СО_dGm_max"], "TНС_СО_dGm_max", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 100)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_ГВ_dGm_max"], "TНС_ГВ_dGm_max", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 101)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_СО_dt_min"], "TНС_СО_dt_min", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 102)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_СО_Gm_max"], "TНС_СО_Gm_max", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 103)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_СО_Gm_min"], "TНС_СО_Gm_min", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 104)));

				// T_C1..T_C10 take one byte each at 105..114, so СостСис follows at 115.
				for (int i = 1; i <= 10; i++)
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_C" + i], "T_C" + i, MeasureUnitTypeEnum.Minute,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 105 + i - 1)));

				args.DefineEventPair(new TableFieldInfo(MeasureParams["СостСис"], "СостСис", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 115)));

				// СостИзм is 7 bytes on the device but 9 bytes in the table, leaving room for the
				// extra bits 51–69 set in OnMakePresentRowBegin; 72 bits cover bit 69.
				args.DefineEventPair(new TableFieldInfo(MeasureParams["СостИзм"], "СостИзм", new TableFieldDataType(typeof(byte[]), 7), new TableFieldDataType(typeof(byte[]), 9), new RealDeviceDataType(typeof(byte[]), 7, 116)));
			}
			else if (paramId == Archive_Day || paramId == Archive_Month)
			{
				// Day and month records share this layout, which matches both tables having a
				// record size of 142.
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Тнар"], "Тнар", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 6)), ZeroValue_UInt32);

				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.Liter,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 10 + (i - 1) * 4)), ZeroValue_1_000_000_000);

				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.KiloGram,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 34 + (i - 1) * 4)), ZeroValue_1_000_000_000);

				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mсо"], "Mсо", MeasureUnitTypeEnum.KiloGram,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 58)), ZeroValue_1_000_000_000);

				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mгв"], "Mгв", MeasureUnitTypeEnum.KiloGram,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 62)), ZeroValue_1_000_000_000);

				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vгв"], "Vгв", MeasureUnitTypeEnum.Liter,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 66)), ZeroValue_1_000_000_000);

				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс"], "Qтс", MeasureUnitTypeEnum.MegaJoule,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 70)), ZeroValue_1_000_000_000);

				for (int i = 1; i <= 5; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, // ##.##
						new RealDeviceDataType(typeof(short), 2, 74 + (i - 1) * 2)));

				args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, // ##.##
					new RealDeviceDataType(typeof(short), 2, 84)));

				for (int i = 1; i <= 4; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, // #.####
						new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 86 + (i - 1) * 2)));

				args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, // #.####
					new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 94)));

				// Here the minute counters are two bytes each (up to 65535), since a month can
				// hold up to 44640 minutes; they occupy 96..113.
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 96)));

				args.DefineMakeTotal(new TableFieldInfo("Tакт5", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 98)));

				args.DefineMakeTotal(new TableFieldInfo("Tакт6", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 100)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TодТС"], "TодТС", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 102)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_СО_dGm_max"], "TНС_СО_dGm_max", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 104)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_ГВ_dGm_max"], "TНС_ГВ_dGm_max", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 106)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_СО_dt_min"], "TНС_СО_dt_min", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 108)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_СО_Gm_max"], "TНС_СО_Gm_max", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 110)));

				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_СО_Gm_min"], "TНС_СО_Gm_min", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 112)));

				// T_C fields sit at 114 + (i − 1) × 2, so T_C10 is at 132 and СостСис follows at
				// 134.
				for (int i = 1; i <= 10; i++)
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_C" + i], "T_C" + i, MeasureUnitTypeEnum.Minute,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 114 + (i - 1) * 2)));

				args.DefineEventPair(new TableFieldInfo(MeasureParams["СостСис"], "СостСис", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 134)));

				// The 7 status bytes start at 135 and end at 142, the record size given to the day
				// and month tables.
				args.DefineEventPair(new TableFieldInfo(MeasureParams["СостИзм"], "СостИзм", new TableFieldDataType(typeof(byte[]), 7), new TableFieldDataType(typeof(byte[]), 9), new RealDeviceDataType(typeof(byte[]), 7, 135)));
			}
			else if (paramId == 122672) // журнал событий прибора
			{
				// Index has no device data type, so it is not read from record bytes.
				args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
				// Each log record holds the time at 0, a 2-byte parameter index at 6, and two raw
				// 4-byte values, new at 8 and previous at 12, both presented as strings.
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
				args.Fields.Add(new TableFieldInfo("ИндПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(ushort)), TableFieldDataType.None, new RealDeviceDataType(typeof(ushort), 2, 6)));
				args.Fields.Add(new TableFieldInfo("НовЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(byte[]), 4, 8)));
				args.Fields.Add(new TableFieldInfo("ПрежЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(byte[]), 4, 12)));
			}
		}

		/// <summary>
		/// Runs only for rows of the three archive tables. It rebuilds СостИзм as a 9-byte array:
		/// the device's 7 bytes, plus one bit for each of 19 time counters that is above zero.
		/// </summary>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			if (args.Table != null)
			{
				if (args.Table.ParamId == Archive_Hour || args.Table.ParamId == Archive_Day || args.Table.ParamId == Archive_Month)
				{
					var statusWord = new byte[9];
					// The stored value must be a byte array of at least 7 bytes, or Array.Copy
					// throws; a missing or non-array value ends with СостИзм being set to null.
					if (args.Fields["СостИзм"].Value != null && args.Fields["СостИзм"].Value is byte[] == true)
						Array.Copy((byte[])args.Fields["СостИзм"].Value, statusWord, 7);
					else
						statusWord = null;

					if (statusWord != null)
					{
						// List order sets the bit number: index i sets bit 51 + i. Tпит at index 0
						// sets bit 51, which OnGetEquipEvents names as loss of external power, and
						// T_C4 at index 12 sets bit 63, "Возникновение С4". The 19 names cover
						// bits 51 to 69.
						var paramNames = new List<string> { "Tпит", "Tакт5", "Tакт6", "TодТС", "TНС_СО_dGm_max", "TНС_ГВ_dGm_max", "TНС_СО_dt_min", "TНС_СО_Gm_max", "TНС_СО_Gm_min" };
						for (int i = 1; i <= 10; i++)
							paramNames.Add("T_C" + i);

						for (int i = 0; i < paramNames.Count; i++)
						{
							if (args.Fields[paramNames[i]].Value != null)
							{
								// Only positive counters set a bit; zero leaves the copied device
								// bits untouched, and no bit is ever cleared here.
								if (Convert.ToDouble(args.Fields[paramNames[i]].Value) > 0)
									statusWord = SystemMessageHelper.SetBit(statusWord, 51 + i, true);
							}
							else
							{
								// A single null counter discards the whole status word, including
								// the device bits already copied, and stops the loop.
								statusWord = null;
								break;
							}
						}
					}

					// Writes back even when the value is null, so an incomplete row shows no
					// measurement status at all.
					args.Fields["СостИзм"].Value = statusWord;
				}
			}
		}

		/// <summary>
		/// Names the status bits of the group created in the constructor, matched on the group's
		/// name. СостСис has bits 0–7, which fit its one-byte field, and СостИзм has bits 0–69.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name == "СостСис")
			{
				args.DefineEquipEvent(0, "Сброс накопленных значений");
				args.DefineEquipEvent(1, "Ошибка накопленных значений при рестарте");
				args.DefineEquipEvent(2, "Ошибка параметров при рестарте");
				args.DefineEquipEvent(3, "Режим Сервис");
				args.DefineEquipEvent(4, "Режим Настройка");
				args.DefineEquipEvent(5, "Перевод времени");
				args.DefineEquipEvent(6, "Пустая запись");
				args.DefineEquipEvent(7, "Ошибка контрольной суммы архивной записи");
			}
			else if (args.EquipEventGroup.Name == "СостИзм")
			{
				// Channels are looked up by number; ToDictionary throws if two channels share a
				// number, and mcdic[i] needs channels 1–6 to exist, as the constructor defines
				// them.
				var mcdic = MeasureChannels.ToDictionary(it => it.Number);

				// Four blocks of six bits per input: errors at 0–5, over-frequency at 6–11, above
				// maximum at 12–17 and below minimum at 18–23. For example, input 3 maps to bits
				// 2, 8, 14 and 20, all tied to channel 3.
				for (int i = 1; i <= 6; i++)
				{
					var equipEvent = args.DefineEquipEvent(i - 1, $"Ошибка входа {i}");
					equipEvent.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcdic[i]);

					equipEvent = args.DefineEquipEvent(6 + (i - 1), $"Превышение частоты входа {i}");
					equipEvent.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcdic[i]);

					equipEvent = args.DefineEquipEvent(12 + (i - 1), $"Расход {i} выше метрологического максимума");
					equipEvent.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mcdic[i]);

					equipEvent = args.DefineEquipEvent(18 + (i - 1), $"Расход {i} ниже метрологического минимума");
					equipEvent.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcdic[i]);
				}

				// Temperature i belongs to channel i, as in the constructor: failures at 24–28,
				// high at 29–33 and low at 34–38.
				for (int i = 1; i <= 5; i++)
				{
					var equipEvent = args.DefineEquipEvent(24 + (i - 1), $"Ошибка измерений температуры {i}");
					equipEvent.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mcdic[i]);

					equipEvent = args.DefineEquipEvent(29 + (i - 1), $"Температура {i} выше верхней уставки");
					equipEvent.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, mcdic[i]);

					equipEvent = args.DefineEquipEvent(34 + (i - 1), $"Температура {i} ниже нижней уставки");
					equipEvent.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, mcdic[i]);
				}

				// Pressure i belongs to channel i: failures at 39–42, high at 43–46 and low at
				// 47–50. This is the last bit the device itself supplies before the derived bits.
				for (int i = 1; i <= 4; i++)
				{
					var equipEvent = args.DefineEquipEvent(39 + (i - 1), $"Ошибка измерений давления {i}");
					equipEvent.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mcdic[i]);

					equipEvent = args.DefineEquipEvent(43 + (i - 1), $"Давление {i} выше верхней уставки");
					equipEvent.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, mcdic[i]);

					equipEvent = args.DefineEquipEvent(47 + (i - 1), $"Давление {i} ниже нижней уставки");
					equipEvent.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, mcdic[i]);
				}

				// Bits 51–69 follow the order of paramNames in OnMakePresentRowBegin; only bit 51
				// is given a common event meaning.
				args.DefineEquipEvent(51, "Отсутствие внешнего питания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
				args.DefineEquipEvent(52, "Активный уровень входа 5");
				args.DefineEquipEvent(53, "Активный уровень входа 6");
				args.DefineEquipEvent(54, "Ошибка преобразователей по ТС");
				args.DefineEquipEvent(55, "Возникновение НС СО dGmax");
				args.DefineEquipEvent(56, "Возникновение НС ГВ dGmax");
				args.DefineEquipEvent(57, "Возникновение НС СО dtmin");
				args.DefineEquipEvent(58, "Возникновение НС СО Gmax");
				args.DefineEquipEvent(59, "Возникновение НС СО Gmin");
				for (int i = 1; i <= 10; i++)
					args.DefineEquipEvent(60 + (i - 1), $"Возникновение С{i}");
			}
		}
	}
}
