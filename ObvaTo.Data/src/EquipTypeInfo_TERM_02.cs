/*
 * Describes a Modbus instrument type whose version string contains "TERM-02": the readable
 * settings, the measured parameters, two measuring systems, four channels, status-word event bits
 * and three time-keyed archive tables. The constructor registers everything by name and register
 * id. The overrides below look those objects up again by name, for example MeasureParams["V1"] or
 * MeasureSystems by Number, so a name or number changed in the constructor must be changed in
 * OnDefineTable and OnGetEquipEvents as well. OnDefineTable maps each archive record as byte
 * offsets into one raw row. The hour and day tables share one layout, and the month table uses a
 * subset of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Описывает Измеренные значения, параметры, конфигурацию архивов.
	/// </summary>
	public class EquipTypeInfo_TERM_02 : EquipTypeInfoModbus
	{
		#region .ctor

		/// <summary>
		/// Order inside this constructor matters. Each event group is defined right after its
		/// status word because it reads MeasureParams by that name. The two measure systems are
		/// created before Er3/Er4 and the time counters, because those call MeasureSystems.First,
		/// which throws InvalidOperationException when no system has the requested number.
		/// </summary>
		internal EquipTypeInfo_TERM_02(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// Declares only parameter reading and archive reading as supported for this type.
			Capability
				= EquipTypeCapabilityEnum.Params
				| EquipTypeCapabilityEnum.Archives
				;

			// Setting ids double as response keys: OnProcessEquipSettingResponses switches on
			// these same numbers. A setting added here needs a matching case there, or its value
			// is never stored.
			DefineSettings(new EquipSettingParam(188000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
				.ReadOnly = true;
			// Unlike the other settings, the value read for this id is put into TempData rather
			// than the settings indexer, so OnCheckEquipSettings never checks it.
			DefineSettings(new EquipSettingParam(188001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// Id 188006 is also the register of the ContractDay measure parameter defined below,
			// so the same device value is exposed both as a setting and as a measurement.
			DefineSettings(new EquipSettingParam(188006, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный день"));
			// Id 188018 is likewise shared with the "КСК" measure parameter below.
			DefineSettings(new EquipSettingParam(188018, EquipSettingParamPurposeEnum.All, null, "CrcCalibration", "Контрольная сумма калибровки"))
				.ReadOnly = true;

			// OnCheckEquipSettings flags NoSettings when this value was never stored.
			DefineSettings(new EquipSettingParam(188151, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String))
				.ReadOnly = true;


			// These three parameters are tied to neither a system nor a channel, so they describe
			// the whole device.
			DefineMeasureParam(new MeasureParam("Time", 188147, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 188006, CommonParamEnum.ContractDay));
			DefineMeasureParam(new MeasureParam("КСК", 188018, CommonParamEnum.CrcCalibration));

			// Each status word gets an event group of the same name. OnGetEquipEvents assigns bit
			// meanings by name prefix, so the "h" and "d" variants share the bit table of their
			// base word, for example Er1h and Er1d with Er1.
			DefineMeasureParam(new MeasureParam("Er1", 188054, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er1"], new EquipEventGroup("Er1", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam("Er2", 188055, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er2"], new EquipEventGroup("Er2", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam("Er1h", 188087, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er1h"], new EquipEventGroup("Er1h", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam("Er2h", 188088, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er2h"], new EquipEventGroup("Er2h", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam("Er1d", 188091, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er1d"], new EquipEventGroup("Er1d", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam("Er2d", 188092, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er2d"], new EquipEventGroup("Er2d", BitNumberStyleEnum.BitNumber));

			// t5 gets no register id here. In this file its value appears only in the hour/day
			// archive layout, at offset 144.
			DefineMeasureParam(new MeasureParam(null, "t5", CommonParamEnum.TemperatureOutside));

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Creates systems numbered 1 and 2. The code below selects them by Number, not by
			// position.
			for (var number = 1; number <= 2; ++number)
			{
				var system = new MeasureSystem(number, $"ТC {number}");
				DefineMeasureSystem(system);
			}

			// Status words Er3* belong to system 1 and Er4* to system 2. This matches the
			// per-system bit tables in OnGetEquipEvents.
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "Er3", 188056, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er3"], new EquipEventGroup("Er3", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "Er4", 188057, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er4"], new EquipEventGroup("Er4", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "Er3h", 188089, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er3h"], new EquipEventGroup("Er3h", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "Er4h", 188090, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er4h"], new EquipEventGroup("Er4h", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "Er3d", 188093, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er3d"], new EquipEventGroup("Er3d", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "Er4d", 188094, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Er4d"], new EquipEventGroup("Er4d", BitNumberStyleEnum.BitNumber));

			// Only T1rab, T1err, T2rab and T2err have register ids. The other time counters have
			// none, and here they are filled only by the archive fields bound to them in
			// OnDefineTable.
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "T1rab", 188083, CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "T1err", 188084, CommonParamGroupEnum.TimeIdleStatusWord));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "T1tmin"));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "T1gmin", CommonParamGroupEnum.TimeGLessGmin));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "T1gmax", CommonParamGroupEnum.TimeGMoreGmax));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "T1dt", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "T2rab", 188085, CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "T2err", 188086, CommonParamGroupEnum.TimeIdle));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "T2tmin", CommonParamGroupEnum.TimeIdleFailure));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "T2gmin", CommonParamGroupEnum.TimeGLessGmin));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "T2gmax", CommonParamGroupEnum.TimeGMoreGmax));
			DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "T2dt", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
			
			// Register tables indexed by channel number minus one. For channel 3: V at 188062, M
			// at 188063, t at 188048, P at 188052. The arrays have different lengths, so the loop
			// guards V/M (three entries) and Q (two entries). Indexing past an array would throw
			// IndexOutOfRangeException.
			var Vaddr = new int[] { 188058, 188060, 188062 };
			var Maddr = new int[] { 188059, 188061, 188063 };
			var Qaddr = new int[] { 188064, 188065 };
			var Paddr = new int[] { 188050, 188051, 188052, 188053 };
			var taddr = new int[] { 188046, 188047, 188048, 188049 };

			// One channel group holds all four channels.
			var channelGroup = new MeasureChannelGroup();
			DefineMeasureChannelGroup(channelGroup);
			for (int cnum = 1; cnum <= 4; ++cnum)
			{
				// Each channel accepts the same list of scheme channel types, so any channel can
				// be wired as supply, return, hot, cold, refill or the other listed roles.
				var ch = new MeasureChannel(channelGroup, cnum, $"Канал {cnum}", null,
					SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
				DefineMeasureChannel(ch);

				DefineMeasureParam(new MeasureParam(ch, "t" + cnum, taddr[cnum - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(ch, "P" + cnum, Paddr[cnum - 1], CommonParamEnum.Pressure));

				// Channels 1–3 carry volume and mass. Channel 4 gets only t4 and P4.
				if (cnum <= 3)
				{
					DefineMeasureParam(new MeasureParam(ch, "V" + cnum, Vaddr[cnum - 1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(ch, "M" + cnum, Maddr[cnum - 1], CommonParamEnum.Weight));
				}

				// Heat energy exists only for channels 1 and 2, matching the two-entry Qaddr
				// array.
				if (cnum <= 2)
				{
					DefineMeasureParam(new MeasureParam(ch, "Q" + cnum, Qaddr[cnum - 1], CommonParamEnum.ThermalEnergy));
				}
			}

			// OnDefineTable switches on these table ids: 188148 (hour) and 188149 (day) share a
			// record layout, and 188150 (month) has its own.
			DefineTable(new TableInfo(188148, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1536, 0));
			DefineTable(new TableInfo(188149, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512, 0));
			DefineTable(new TableInfo(188150, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 240, 0));
		}

		/// <summary>
		/// Returns 0 when the version contains "TERM-02", otherwise -1. Contains is ordinal and
		/// case-sensitive, so "xx TERM-02 yy" gives 0 and "term-02" gives -1. The blank check comes
		/// first because Contains on a null string would throw.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;
			if (version.Contains("TERM-02"))
				return 0;
			return -1;
		}

		/// <summary>
		/// Builds the result by OR-ing flags. Several missing settings all set the same NoSettings
		/// bit, so the result does not say which one was missing.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var result = EquipSettingsCheckResultEnum.Ok;

			// Reuses the version rule above: any version without "TERM-02", or a blank one, adds
			// NoVersion.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			if (equipSettings["SoftwareVersion"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if (equipSettings["UnitCode1"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if (equipSettings["CrcCalibration"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			// The setting read through the integer indexer must lie in 1..28. For example, 0 or 29
			// adds NoSettings, while 1 and 28 pass.
			if (equipSettings[1] < 1 || equipSettings[1] > 28)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// Every response is parsed before its ParamId is examined. Only the first parsed value is
		/// kept, stored under the name registered in the constructor, and responses with other ids
		/// are ignored without error.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var response in responses)
			{
				var r = ResponseData.Parse(response);

				switch (response.ParamId)
				{
					case 188000:
						esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0];
						break;
					case 188001:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0];
						break;
					case 188006:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = r.Values[0];
						break;
					case 188018:
						esProcessInfo.EquipSettingsInfo["CrcCalibration"] = r.Values[0];
						break;
					case 188151:
						esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = r.Values[0];
						break;
				}
			}
		}

		#endregion

		#region Archives

		/// <summary>
		/// Builds a table's field list from its param id. Each RealDeviceDataType gives the raw
		/// type, its size in bytes and its offset in the row. Ids other than 188148, 188149 and
		/// 188150 get no fields. In the hour/day row the blocks are: 0–63 counter deltas, 64–127
		/// totals, 128–145 averages, 152–159 codes and masks, 160–223 time counters, 224–227 event
		/// bytes and 228–235 time. Bytes 146–151 are not mapped.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			var paramId = args.Table.ParamId;

			// Hour and day archives share a single record layout.
			if (paramId == 188148 || paramId == 188149)
			{
				// The timestamp is read as an 8-byte unsigned value at offset 228, the last field
				// of the row, and exposed as DateTime.
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
					new RealDeviceDataType(typeof(ulong), 8, 228)));

				// Deltas.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MicroLiter,
						TableFieldDataType.UInt64, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(ulong), 8, 0)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				// Counter deltas are laid out as V/M pairs per channel, then Q1 and Q2, with
				// offset = 8 × position. So V1 is at 0, M1 at 8, V2 at 16, M2 at 24, V3 at 32, M3
				// at 40, Q1 at 48 and Q2 at 56, in microliters, grams and joules.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Gram,
						TableFieldDataType.UInt64, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(ulong), 8, 8)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MicroLiter,
						TableFieldDataType.UInt64, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(ulong), 8, 16)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Gram,
						TableFieldDataType.UInt64, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(ulong), 8, 24)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MicroLiter,
						TableFieldDataType.UInt64, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(ulong), 8, 32)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Gram,
						TableFieldDataType.UInt64, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(ulong), 8, 40)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.Joule,
						TableFieldDataType.UInt64, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(ulong), 8, 48)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.Joule,
						TableFieldDataType.UInt64, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(ulong), 8, 56)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				// Totals.
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "dV1", MeasureUnitTypeEnum.MicroLiter,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 64)));
				// The totals block repeats the delta block's order 64 bytes further on: dM1 is at
				// 8 + 64 = 72 and dQ2 at 56 + 64 = 120. Each total is bound to the same measure
				// parameter as its delta, and only the field name gets a "d" prefix.
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "dM1", MeasureUnitTypeEnum.Gram,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 72)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "dV2", MeasureUnitTypeEnum.MicroLiter,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 80)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "dM2", MeasureUnitTypeEnum.Gram,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 88)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "dV3", MeasureUnitTypeEnum.MicroLiter,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 96)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "dM3", MeasureUnitTypeEnum.Gram,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 104)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "dQ1", MeasureUnitTypeEnum.Joule,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 112)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q2"], "dQ2", MeasureUnitTypeEnum.Joule,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 120)));
				
				// Средние
				args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal,
					new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 128)));
				// Pressures are signed 2-byte values at 128–134, one per channel, converted by
				// dividing by ZeroValue_1_000 and reported in megapascals.
				args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal,
					new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 130)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal,
					new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 132)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal,
					new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 134)));
				// Temperatures are signed 2-byte values divided by 100. For example, raw 2150
				// gives 21.50 °C and raw -500 gives -5.00 °C. The short range limits readings to
				// -327.68..327.67 °C. The five fields sit at 136, 138, 140, 142 and 144 for
				// t1..t5.
				args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius,
					new ConvertInfo(ConvertTypeEnum.Divide, 100),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 136)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius,
					new ConvertInfo(ConvertTypeEnum.Divide, 100),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 138)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius,
					new ConvertInfo(ConvertTypeEnum.Divide, 100),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 140)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius,
					new ConvertInfo(ConvertTypeEnum.Divide, 100),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 142)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t5"], "t5", MeasureUnitTypeEnum.Celsius,
					new ConvertInfo(ConvertTypeEnum.Divide, 100),
					TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 144)));

				// Eight single-byte fields not bound to any measure parameter. They are read as
				// bytes but exposed as UInt32.
				args.Fields.Add(new TableFieldInfo("execCode1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 152)));
				args.Fields.Add(new TableFieldInfo("execCode2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 153)));
				args.Fields.Add(new TableFieldInfo("execCode3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 154)));
				args.Fields.Add(new TableFieldInfo("execCode4", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 155)));
				args.Fields.Add(new TableFieldInfo("Er1mask", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 156)));
				args.Fields.Add(new TableFieldInfo("Er2mask", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 157)));
				args.Fields.Add(new TableFieldInfo("Er3mask", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 158)));
				args.Fields.Add(new TableFieldInfo("Er4mask", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 159)));

				// Времена
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T1rab"], "T1nrb", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 160)));
				// Each system has a 32-byte time block of 4-byte counters in seconds. The totals
				// come first at base + 4 × position, where the base is 160 for system 1 and 192
				// for system 2. The T1nrb and T1out totals are bound to the T1rab and T1err
				// parameters.
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T1err"], "T1out", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 164)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T1tmin"], "T1tmin", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 168)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T1gmin"], "T1gmin", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 172)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T1gmax"], "T1gmax", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 176)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T1dt"], "T1dt", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 180)));
				// The delta fields for T1rab and T1err come after the six totals, at 184 and 188.
				// They pass ZeroValue_UInt32 where the 8-byte counters pass TypeCode.UInt64.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["T1rab"], "T1rab", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 184)),
					ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["T1err"], "T1err", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 188)),
					ZeroValue_UInt32);
				// System 2 mirrors system 1 at +32 bytes: T2nrb at 192 = 160 + 32 and T2rab delta
				// at 216 = 184 + 32.
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T2rab"], "T2nrb", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 192)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T2err"], "T2out", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 196)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T2tmin"], "T2tmin", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 200)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T2gmin"], "T2gmin", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 204)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T2gmax"], "T2gmax", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 208)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T2dt"], "T2dt", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 212)));
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["T2rab"], "T2rab", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 216)),
					ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["T2err"], "T2err", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 220)),
					ZeroValue_UInt32);

				// One byte per status word at 224–227, bound to the Er1..Er4 parameters rather
				// than their "h"/"d" variants. Its bits are read through those parameters' event
				// groups.
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Er1"], "Er1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 224)));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Er2"], "Er2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 225)));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Er3"], "Er3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 226)));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Er4"], "Er4", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 227)));
			}
			// The month layout keeps the same offsets but maps fewer fields. It has no totals at
			// 64–127, no averages at 128–145 and no time totals. It keeps Time, the counter
			// deltas, the codes and masks, the four time-counter deltas and the event bytes.
			if (paramId == 188150)
			{
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
					new RealDeviceDataType(typeof(ulong), 8, 228)));

				// Deltas.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MicroLiter,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 0)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Gram,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 8)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MicroLiter,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 16)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Gram,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 24)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MicroLiter,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 32)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Gram,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 40)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.Joule,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 48)),
					(TableIntegratorMaxValue)TypeCode.UInt64);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.Joule,
					TableFieldDataType.UInt64, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(ulong), 8, 56)),
					(TableIntegratorMaxValue)TypeCode.UInt64);

				// Same bytes 152–159 as in the hour/day layout.
				args.Fields.Add(new TableFieldInfo("execCode1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 152)));
				args.Fields.Add(new TableFieldInfo("execCode2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 153)));
				args.Fields.Add(new TableFieldInfo("execCode3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 154)));
				args.Fields.Add(new TableFieldInfo("execCode4", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 155)));
				args.Fields.Add(new TableFieldInfo("Er1mask", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 156)));
				args.Fields.Add(new TableFieldInfo("Er2mask", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 157)));
				args.Fields.Add(new TableFieldInfo("Er3mask", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 158)));
				args.Fields.Add(new TableFieldInfo("Er4mask", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 159)));

				// Времена
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["T1rab"], "T1rab", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 184)),
					ZeroValue_UInt32);
				// Only the delta time counters are mapped for the month table, at the same offsets
				// 184, 188, 216 and 220 as in the hour/day row.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["T1err"], "T1err", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 188)),
					ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["T2rab"], "T2rab", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 216)),
					ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["T2err"], "T2err", MeasureUnitTypeEnum.Second,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(uint), 4, 220)),
					ZeroValue_UInt32);

				// Same event bytes as the hour/day layout, so monthly rows decode status bits
				// through the same groups.
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Er1"], "Er1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 224)));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Er2"], "Er2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 225)));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Er3"], "Er3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 226)));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Er4"], "Er4", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 227)));
			}
		}

		/// <summary>
		/// Fills an event group's bit meanings by prefix match on its name, so "Er1", "Er1h" and
		/// "Er1d" all get the Er1 table. chDic is built from the channels defined in the
		/// constructor. ToDictionary throws on duplicate channel numbers, and chDic[n] throws
		/// KeyNotFoundException for a number with no channel.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			var chDic = MeasureChannels.ToDictionary(c => c.Number);

			if (args.EquipEventGroup.Name.StartsWith("Er1"))
			{
				// Bits 0–2 mark flow-sensor failure on channels 1–3, and bits 4–7 mark
				// temperature-sensor failure on channels 1–4. Bit 3 gets no definition.
				args.DefineEquipEvent(0, "Техническая неисправность ППР 1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chDic[1]);
				args.DefineEquipEvent(1, "Техническая неисправность ППР 2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chDic[2]);
				args.DefineEquipEvent(2, "Техническая неисправность ППР 3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chDic[3]);

				args.DefineEquipEvent(4, "Техническая неисправность ТСП 1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chDic[1]);
				args.DefineEquipEvent(5, "Техническая неисправность ТСП 2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chDic[2]);
				args.DefineEquipEvent(6, "Техническая неисправность ТСП 3").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chDic[3]);
				args.DefineEquipEvent(7, "Техническая неисправность ТСП 4").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chDic[4]);
			}
			else if (args.EquipEventGroup.Name.StartsWith("Er2"))
			{
				// Bits 0–2 bind low-flow and bits 3–5 bind high-flow events to channels 1–3. Bits
				// 6 and 7 get only a text and no common meaning.
				args.DefineEquipEvent(0, "G1 < G1min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chDic[1]);
				args.DefineEquipEvent(1, "G2 < G2min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chDic[2]);
				args.DefineEquipEvent(2, "G3 < G3min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chDic[3]);
				args.DefineEquipEvent(3, "G1 > G1min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chDic[1]);
				args.DefineEquipEvent(4, "G2 > G2min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chDic[2]);
				args.DefineEquipEvent(5, "G3 > G3min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chDic[3]);
				args.DefineEquipEvent(6, "Коррекция часов");
				args.DefineEquipEvent(7, "Перезапуск");
			}
			else if (args.EquipEventGroup.Name.StartsWith("Er3"))
			{
				// FirstOrDefault yields null when no system has number 1. The constructor always
				// creates it, so s1 is set here.
				var s1 = MeasureSystems.FirstOrDefault(it => it.Number == 1);

				// System 1 defines bits 2–5 and 7. Bits 0, 1 and 6 stay undefined.
				args.DefineEquipEvent(2, "t1 - t2 < dtmin").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, s1);
				args.DefineEquipEvent(3, "G > Gmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, s1);
				args.DefineEquipEvent(4, "G < Gmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, s1);
				args.DefineEquipEvent(5, "t1 < t1min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, s1);

				args.DefineEquipEvent(7, "Техническая неисправность по Q1").DefineMeaning(CommonEventTypeEnum.Failure_System, s1);
			}
			else if (args.EquipEventGroup.Name.StartsWith("Er4"))
			{
				// System 2 uses the same bit positions as system 1, with t3/t4 in place of t1/t2.
				var s2 = MeasureSystems.FirstOrDefault(it => it.Number == 2);

				args.DefineEquipEvent(2, "t3 - t4 < dtmin").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, s2);
				args.DefineEquipEvent(3, "G > Gmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, s2);
				args.DefineEquipEvent(4, "G < Gmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, s2);
				args.DefineEquipEvent(5, "t3 < t3min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, s2);

				args.DefineEquipEvent(7, "Техническая неисправность по Q2").DefineMeaning(CommonEventTypeEnum.Failure_System, s2);
			}
		}

		public override bool ValidateBusAddress(int busAddress)
		{
			// Accepts Modbus unit addresses 1..247 inclusive. Both 0 and 248 return false.
			return busAddress >= 1 && busAddress <= 247;
		}

		public override bool ValidateBusAddress(string busAddress)
		{
			// Succeeds only when the string parses as an integer that passes the range check. "5"
			// and " 5 " pass, while "5.0", "abc", null and "300" fail.
			return int.TryParse(busAddress, out int x) && ValidateBusAddress(x);
		}
        #endregion

        #region Additional Params

        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table, whatever its archive type, reports its row timestamp as the end of the
            // interval the row covers.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        #endregion
    }
}
