/*
 * Describes one metering device type to the framework. The constructor declares its connection
 * options, settings, measured parameters, six measure systems, seven channels, per-system event
 * groups and three time-keyed archive tables, all keyed by fixed numeric parameter ids. Setting
 * values read from the device arrive in OnProcessEquipSettingResponses and are stored under string
 * keys; OnCheckEquipSettings then flags keys that are missing or out of range. OnDefineTable gives
 * the byte offsets of one archive record, and OnGetEquipEvents names the eight bits of each status
 * parameter. Names built here, such as "V3" or "error5", are looked up again by exact string in
 * later methods, so they must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_TEM104_TESMART : EquipTypeInfo
	{
		#region Constructors

		/// <summary>
		/// Everything is declared in a fixed order: settings, then parameters, then event groups
		/// that look up the "error" parameters by name, then the tables.
		/// </summary>
		internal EquipTypeInfo_TEM104_TESMART(EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.Custom)
		{
			// Only parameter reading and archive reading are declared as capabilities for this
			// type.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			// This default lies inside the 1 to 99 range that ValidateBusAddress accepts.
			DefaultBusAddress = 1;
			
			// Every connection group listed from here on is enabled with
			// ConnectionTypeCaseEnum.All, in the same way for each.
			SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

			DefineEquipSettings();

			// The five scheme system kinds combined here are the same ones each channel below
			// offers as channel types.
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Each id array is indexed with i - 1 inside the 1-based loops below. For example,
			// system 3 takes Q[2] = 111551.
			var V = new int[] { 111525, 111526, 111527, 111528, 111529, 111530 };
			var M = new int[] { 111537, 111538, 111539, 111540, 111541, 111542 };
			var Q = new int[] { 111549, 111550, 111551, 111552, 111553, 111554 };
			var Tнараб = new int[] { 111564, 111565, 111566, 111567, 111568, 111569 };
			var TGmin = new int[] { 111570, 111571, 111572, 111573, 111574, 111575 };
			var TGmax = new int[] { 111576, 111577, 111578, 111579, 111580, 111581 };
			var Tdt = new int[] { 111582, 111583, 111584, 111585, 111586, 111587 };
			var Tош = new int[] { 111588, 111589, 111590, 111591, 111592, 111593 };

			// mt has seven ids and the other per-channel arrays have six, because channel 7
			// carries only a temperature.
			var mt = new int[] { 111481, 111482, 111483, 111484, 111485, 111486, 111487 };
			var mp = new int[] { 111488, 111489, 111490, 111491, 111492, 111493, 111494 };
			var Gv = new int[] { 111495, 111496, 111497, 111498, 111499, 111500 };
			var Gm = new int[] { 111501, 111502, 111503, 111504, 111505, 111506 };

			// The ContractDay parameter uses id 111610, the same id as the ReportingDay setting in
			// DefineEquipSettings.
			DefineMeasureParam(new MeasureParam("Time", 111594, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 111610, CommonParamEnum.ContractDay));

			DefineMeasureParam(new MeasureParam("Qall", 111561));
			// Total operating time is device-wide and is marked with SetIsNoDefault, unlike the
			// per-system Tнараб values.
			DefineMeasureParam(new MeasureParam("Tраб", 111563, CommonParamGroupEnum.TimeWork).SetIsNoDefault());

			// Systems are numbered 1 to 6 and named "ТС1" to "ТС6". Each system gets heat,
			// operating-time and fault-time parameters.
			for (int i = 1; i <= 6; i++)
			{
				var ms = new MeasureSystem(i, "ТС" + i.ToString());
				DefineMeasureSystem(ms);

				DefineMeasureParam(new MeasureParam(ms, "Q" + i.ToString(), Q[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam(ms, "Tнараб" + i.ToString(), Tнараб[i - 1], CommonParamGroupEnum.TimeWork));
				DefineMeasureParam(new MeasureParam(ms, "TGmin" + i.ToString(), TGmin[i - 1], CommonParamGroupEnum.TimeGLessGmin));
				DefineMeasureParam(new MeasureParam(ms, "TGmax" + i.ToString(), TGmax[i - 1], CommonParamGroupEnum.TimeGMoreGmax));
				DefineMeasureParam(new MeasureParam(ms, "Tdt" + i.ToString(), Tdt[i - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
				DefineMeasureParam(new MeasureParam(ms, "Tош" + i.ToString(), Tош[i - 1], CommonParamGroupEnum.TimeIdleFailure));

				// The per-system status parameter has no numeric id. It is the key that the event
				// groups and the "error" table fields look up.
				DefineMeasureParam(new MeasureParam(ms, "error" + i.ToString(), CommonParamEnum.StatusWord));
			}

			// A single channel group holds all seven channels and is created with
			// AllowDifferentChannels.
			var channelGroup = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
			DefineMeasureChannelGroup(channelGroup);

			// Channels 1 to 7 each accept every supply, return, hot water, cold water, drainage
			// and make-up channel type.
			for (int i = 1; i <= 7; i++)
			{
				var channel = new MeasureChannel(channelGroup, i, String.Format("Канал {0}", i),
					SchemeChannelTypeEnum.SO_in,
					SchemeChannelTypeEnum.SO_out,
					SchemeChannelTypeEnum.SO_out_rev,
					SchemeChannelTypeEnum.GVS_in,
					SchemeChannelTypeEnum.GVS_out,
					SchemeChannelTypeEnum.HVS,
					SchemeChannelTypeEnum.STV,
					SchemeChannelTypeEnum.Refill);
				DefineMeasureChannel(channel);

				// Volume, mass, both flows and pressure exist only for channels 1 to 6. The index
				// i - 1 would run past these six-element arrays on channel 7.
				if (i <= 6)
				{
					DefineMeasureParam(new MeasureParam(channel, "V" + i.ToString(), V[i - 1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(channel, "M" + i.ToString(), M[i - 1], CommonParamEnum.Weight));
					DefineMeasureParam(new MeasureParam(channel, "Gv" + i.ToString(), Gv[i - 1], CommonParamEnum.ExpenseVolume));
					DefineMeasureParam(new MeasureParam(channel, "Gm" + i.ToString(), Gm[i - 1], CommonParamEnum.ExpenseWeight));
					DefineMeasureParam(new MeasureParam(channel, "mp" + i.ToString(), mp[i - 1], CommonParamEnum.Pressure));
				}

				// Temperature is defined for all seven channels, so mt[6] belongs to channel 7
				// only.
				DefineMeasureParam(new MeasureParam(channel, "mt" + i.ToString(), mt[i - 1], CommonParamEnum.Temperature));
			}

			// События


			for (int i = 1; i <= 6; i++)
			{
				// Each group is named the same as its status parameter, "error1" to "error6".
				// OnGetEquipEvents matches on that name to fill in the bits.
				DefineEquipEventGroup(MeasureParams["error" + i.ToString()],
					new EquipEventGroup("error" + i.ToString(), BitNumberStyleEnum.BitNumber));
			}


			// Архивы

			DefineTable(new TableInfo(111401, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1728));
			// The hourly table, defined just above with depth 1728, is passed when the daily (736)
			// and monthly (256) tables are defined, so it must be defined first.
			DefineTable(new TableInfo(111402, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 736), Tables[111401]);
			DefineTable(new TableInfo(111403, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 256), Tables[111401]);
		}

		/// <summary>
		/// Declares the device settings, whose ids match the response cases in
		/// OnProcessEquipSettingResponses and whose names are the keys checked in
		/// OnCheckEquipSettings.
		/// </summary>
		private void DefineEquipSettings()
		{
			// Уставки
			var setting = DefineSettings(new EquipSettingParam(111400, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			// The single list value "TSM-104" is the substring that OnGetVersionGroup tests for.
			setting.values.Add("TSM-104", "ТЭМ-104 (ТЭСМАРТ)");

			DefineSettings(new EquipSettingParam(111478, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			setting = DefineSettings(new EquipSettingParam(111479, EquipSettingParamPurposeEnum.All, null, "InstalledMemory", "Установленная память", EquipSettingParamValueTypeEnum.List));
			setting.values.Add("512Kb", "512 Kb");
			setting.values.Add("1Mb", "1 Mb");

			// Software version is read-only and is what OnGetSoftwareVersion returns.
			DefineSettings(new EquipSettingParam(111399, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// ReportingDay is kept as a string. It is parsed as an integer both when it is read
			// and when it is checked.
			DefineSettings(new EquipSettingParam(111610, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));

			// mode.Length is 6, so Mode1 to Mode6 map to ids 111405 to 111410 in order.
			var mode = new int[] { 111405, 111406, 111407, 111408, 111409, 111410 };
			for (int i = 1; i <= mode.Length; i++)
			{
				setting = DefineSettings(new EquipSettingParam(mode[i - 1], EquipSettingParamPurposeEnum.Equip, null, "Mode" + i.ToString(), "Схема измерения " + i.ToString(), EquipSettingParamValueTypeEnum.List));
				// Codes "-1" and "3" both carry the unknown label. Every other code from "0" to
				// "11" has its own scheme name.
				setting.values.Add("-1", "Неизвестно");
				setting.values.Add("0", "Подача");
				setting.values.Add("1", "Обратка");
				setting.values.Add("2", "Подача + Расходомер");
				setting.values.Add("3", "Неизвестно");
				setting.values.Add("4", "Двухпоточник (Открытая система)");
				setting.values.Add("5", "Расходомер");
				setting.values.Add("6", "Магистраль");
				setting.values.Add("7", "ГВС с циркуляцией");
				setting.values.Add("8", "Тупиковая ГВС");
				setting.values.Add("9", "Температура");
				setting.values.Add("10", "Источник");
				setting.values.Add("11", "НСО");
			}

			// The six coefficient settings are read-only strings. OnCheckEquipSettings requires
			// each of them to be present.
			var CoefficientOfReduction = new int[] { 111519, 111520, 111521, 111522, 111523, 111524 };
			for (int i = 1; i <= 6; i++)
			{
				DefineSettings(new EquipSettingParam(CoefficientOfReduction[i - 1], EquipSettingParamPurposeEnum.Equip, null, "CoefficientOfReduction" + i.ToString(), "Коэффициент приведения " + i.ToString(), EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// A version string maps to group 0 if it contains "TSM-104". Null, blank or any other text
		/// gives -1, which OnCheckEquipSettings reports as NoVersion.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			if (version.Contains("TSM-104"))
				return 0;
			return -1;
		}

		/// <summary>
		/// Bus addresses from 1 to 99, both ends included, are valid. For example, 0 and 100 are
		/// rejected.
		/// </summary>
		public override bool ValidateBusAddress(int busAddress)
		{
			return (1 <= busAddress && busAddress <= 99);
		}

		/// <summary>
		/// Each check ORs its flag into the result, so several problems can be reported at once. Ok
		/// is returned only when every check passes.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var checkResult = EquipSettingsCheckResultEnum.Ok;

			// The stored Version string is tested with the same rule used for grouping, so any
			// value without "TSM-104" counts as no version.
			if (this.OnGetVersionGroup(equipSettings.Version) == -1)
				checkResult |= EquipSettingsCheckResultEnum.NoVersion;

			if (equipSettings["InstalledMemory"] == null)
				checkResult |= EquipSettingsCheckResultEnum.NoSettings;

			if (equipSettings["SoftwareVersion"] == null)
				checkResult |= EquipSettingsCheckResultEnum.NoSettings;

			var reportingDayStr = equipSettings["ReportingDay"];
			// ReportingDay fails if it is missing or default, is not an integer, or lies outside 0
			// to 28. For example, "29" and "abc" both set NoSettings.
			if (VspCommonHelper.IsNullOrDefaultValue(reportingDayStr) || !int.TryParse(reportingDayStr, out var reportingDay) || reportingDay < 0 || reportingDay > 28)
				checkResult |= EquipSettingsCheckResultEnum.NoSettings;

			// Mode1 to Mode6 and then CoefficientOfReduction1 to 6 must all be present. One
			// missing key is enough to add NoSettings.
			for (int i = 1; i <= 6; i++)
			{
				if (equipSettings["Mode" + i.ToString()] == null)
					checkResult |= EquipSettingsCheckResultEnum.NoSettings;
			}

			for (int i = 1; i <= 6; i++)
			{
				if (equipSettings["CoefficientOfReduction" + i.ToString()] == null)
					checkResult |= EquipSettingsCheckResultEnum.NoSettings;
			}

			return checkResult;
		}

		/// <summary>
		/// Each response is routed by its ParamId to a settings key, and only the first parsed
		/// value is kept. Responses with ids not listed here are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (var response in responses)
			{
				var rd = ResponseData.Parse(response);

				switch (response.ParamId)
				{
					case 111400:
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;
					case 111478:
						// The serial number goes to TempData rather than to the settings, so
						// OnCheckEquipSettings never looks at it.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; // строковый тип
						break;
					case 111479:
						esProcessInfo.EquipSettingsInfo["InstalledMemory"] = rd.Values[0];
						break;
					case 111399:
						esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = rd.Values[0];
						break;
					case 111610:
						// A reporting day from 1 to 28 is stored as received. Anything else, such
						// as "0", "31" or text, is stored as "0".
						if (int.TryParse(rd.Values[0], out int reportingDay) && 1 <= reportingDay && reportingDay <= 28)
							esProcessInfo.EquipSettingsInfo["ReportingDay"] = rd.Values[0];
						else
							esProcessInfo.EquipSettingsInfo["ReportingDay"] = 0.ToString();
						break;
					// The twelve cases below follow the id arrays in DefineEquipSettings. For
					// example, 111407 becomes "Mode3" and 111521 becomes
					// "CoefficientOfReduction3".
					case 111405:
						esProcessInfo.EquipSettingsInfo["Mode" + 1.ToString()] = rd.Values[0];
						break;
					case 111406:
						esProcessInfo.EquipSettingsInfo["Mode" + 2.ToString()] = rd.Values[0];
						break;
					case 111407:
						esProcessInfo.EquipSettingsInfo["Mode" + 3.ToString()] = rd.Values[0];
						break;
					case 111408:
						esProcessInfo.EquipSettingsInfo["Mode" + 4.ToString()] = rd.Values[0];
						break;
					case 111409:
						esProcessInfo.EquipSettingsInfo["Mode" + 5.ToString()] = rd.Values[0];
						break;
					case 111410:
						esProcessInfo.EquipSettingsInfo["Mode" + 6.ToString()] = rd.Values[0];
						break;
					case 111519:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 1.ToString()] = rd.Values[0];
						break;
					case 111520:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 2.ToString()] = rd.Values[0];
						break;
					case 111521:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 3.ToString()] = rd.Values[0];
						break;
					case 111522:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 4.ToString()] = rd.Values[0];
						break;
					case 111523:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 5.ToString()] = rd.Values[0];
						break;
					case 111524:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 6.ToString()] = rd.Values[0];
						break;
				}
			}
		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo["SoftwareVersion"];
		}

		/// <summary>
		/// Only ids 111401 to 111403, the hourly, daily and monthly tables, get fields. All three
		/// share one record layout.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			var id = args.Table.ParamId;

			if (111401 <= id && id <= 111403)
			{
				// Таблица накопленных

				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0, null)));
				// Time is a UInt32 at offset 0. V1 to V6 are doubles built from two offsets 0x18
				// apart. For example, V1 uses 4 and 28, and V6 uses 24 and 48.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 4, (i - 1) * 4 + 4 + 0x18)), ZeroValue_Int32);
				// M1 to M6 use the same two-part form, starting at 0x34: offsets 52 and 76 for M1,
				// up to 72 and 96 for M6.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i.ToString()], "M" + i.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 0x34, (i - 1) * 4 + 0x34 + 0x18)), ZeroValue_Int32);
				// Q1 to Q6 start at 0x64: offsets 100 and 124 for Q1, up to 120 and 144 for Q6.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + i.ToString()], "Q" + i.ToString(), MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 0x64, (i - 1) * 4 + 0x64 + 0x18)), ZeroValue_Int32);
				// Qall's two parts are only 4 bytes apart, at 148 and 152, because no per-system
				// block follows it.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qall"], "Qall", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 0x94, 0x98)), ZeroValue_Int32);

				// Total operating time is a 4-byte UInt32 at 0x9C (156). The per-system time
				// counters then follow in blocks of six UInt32 values.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0x9C, null)), ZeroValue_UInt32);
				// Offsets run 160 to 180 for Tнараб, 184 to 204 for TGmin, 208 to 228 for TGmax,
				// 232 to 252 for Tdt and 256 to 276 for Tош.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнараб" + i.ToString()], "Tнараб" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 0xA0, null)), ZeroValue_UInt32);
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmin" + i.ToString()], "TGmin" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 0xB8, null)), ZeroValue_UInt32);
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmax" + i.ToString()], "TGmax" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 0xD0, null)), ZeroValue_UInt32);
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt" + i.ToString()], "Tdt" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 232, null)), ZeroValue_UInt32);
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tош" + i.ToString()], "Tош" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 256, null)), ZeroValue_UInt32);

				// Six single bytes at 280 to 285 are added as plain fields with no measure
				// parameter.
				for (int i = 1; i <= 6; i++)
					args.Fields.Add(new TableFieldInfo("Comma" + i.ToString(), TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, (i - 1) + 280, null)));

				// Seven float temperatures occupy 286 to 313. Pressures follow at 314 to 337 and
				// mass flows at 338 to 361, leaving the status bytes to start at 362.
				for (int i = 1; i <= 7; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["mt" + i.ToString()], "mt" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 286, null)));
				for (int i = 1; i <= 6; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["mp" + i.ToString()], "mp" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 314, null)));
				for (int i = 1; i <= 6; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["Gm" + i.ToString()], "Gm" + i.ToString(), MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 338, null)));

				for (int i = 1; i <= 6; i++)
				{
					// Each status byte at 362 to 367 is registered as an event pair, tying it to
					// the "errorN" parameter whose bits OnGetEquipEvents names.
					args.DefineEventPair(new TableFieldInfo(MeasureParams["error" + i.ToString()], "error" + i.ToString(), TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, (i - 1) + 362, null)));
				}
			}
		}

		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			// The row time type is the same for every table and does not depend on tableInfo.
			return TableRowTimeTypeEnum.StartNextInterval;
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// All six groups are named "error1" to "error6", so each one passes this test and gets
			// the same eight bit meanings.
			if (args.EquipEventGroup.Name.Contains("error"))
			{
				// Bits 0 to 3 are the flow limits for the first and second flows, mapped to low or
				// high out-of-range expense-volume events.
				args.DefineEquipEvent(0, "G1 < min")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(1, "G2 < min")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(2, "G1 > max")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(3, "G2 > max ")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(4, "dt < min")
					.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
				args.DefineEquipEvent(5, "тех. неиспр. канала температуры")
					.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
				args.DefineEquipEvent(6, "тех. неиспр. канала давления")
					.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);
				// Bit 7, the highest bit of the status byte, is mapped to an equipment shutdown
				// event.
				args.DefineEquipEvent(7, "выключение питания")
					.DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
			}
		}
		#endregion
	}
}
