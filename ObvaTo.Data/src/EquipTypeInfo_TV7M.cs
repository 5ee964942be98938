/*
 * Defines a Modbus heat meter type for the base EquipTypeInfoModbus framework, with three ТВ
 * systems and seven pipe channels. The constructor registers protocols, settings, measure params,
 * channels, event groups and archive tables, and the overrides supply the per-type behaviour the
 * base class relies on. Param names built in the constructor, such as t1 or НС_ТВ2, are looked up
 * again by string in OnDefineTable, OnMakePresentRowBegin and the event definitions, so every name
 * must match across methods. Settings read from the device are parsed in
 * OnProcessEquipSettingResponses, checked in OnCheckEquipSettings and turned into a contract time
 * in OnGetContractTimeInfo. When archive rows are presented, OnMakePresentRowBegin moves the raw
 * ДП value into ДП_V or ДП_E according to the UnitCode3 setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
	public sealed class EquipTypeInfo_TV7M : EquipTypeInfoModbus {
		/// <summary>
		/// The constructor is internal, so instances are only created inside this assembly. It
		/// fills the inherited definition collections in a fixed order: event groups and tables
		/// further down look up params by name, so those params have to be defined first.
		/// </summary>
		internal EquipTypeInfo_TV7M (EquipTypeInfoSettings settings) : base (settings) {
			// The flags are ORed together, so the type reports support for both params and
			// archives.
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			//Протоколы
			this.DefineProtocol (0, "Modbus RTU");
			// Protocol indices run 0, 1, 2 without gaps, and each one is paired with the display
			// name shown for it.
			this.DefineProtocol (1, "Modbus ASCII");
			this.DefineProtocol (2, "Modbus PPP");

			//Настройки
			var epVersion = this.DefineSettings (new EquipSettingParam (163145, EquipSettingParamPurposeEnum.All, null,
				"Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
			// Version and the four checksum settings are marked ReadOnly. SerialNumber, the three
			// unit-code lists and UnitCode4 and UnitCode5 stay writable.
			epVersion.ReadOnly = true;
			this.DefineSettings (new EquipSettingParam (163000, EquipSettingParamPurposeEnum.All, null,
				"SerialNumber", "Заводской номер прибора"));
			// List settings keep their allowed values in values, keyed by the strings "1", "2" and
			// so on. For this id, OnProcessEquipSettingResponses adds one to the device's raw
			// code, so a raw 0 becomes 1, the first key here.
			var epUnitCode1 = this.DefineSettings (new EquipSettingParam (163001, EquipSettingParamPurposeEnum.All, null,
				"UnitCode1", "Единицы измерения тепловой энергии и давления", EquipSettingParamValueTypeEnum.List));
			epUnitCode1.values.Add ("1", "СИ: ГДж, МПа");
			epUnitCode1.values.Add ("2", "МКС: Гкал, кгс/см2");
			// Four sensor-type keys, "1" to "4". The raw device code for this id is shifted by one
			// in the same way as UnitCode1.
			var epUnitCode2 = this.DefineSettings (new EquipSettingParam (163149, EquipSettingParamPurposeEnum.All, null,
				"UnitCode2", "Тип термодатчиков", EquipSettingParamValueTypeEnum.List));
			epUnitCode2.values.Add ("1", "100П α=0.00391 (ω=1.391)");
			epUnitCode2.values.Add ("2", "500П α=0.00391 (ω=1.391)");
			epUnitCode2.values.Add ("3", "Pt100 α=0.00385 (ω=1.385)");
			epUnitCode2.values.Add ("4", "Pt500 α=0.00385 (ω=1.385)");
			// Its key, "1" or "2", is the string that OnMakePresentRowBegin switches on. "1"
			// routes the ДП archive value into ДП_V and "2" routes it into ДП_E; any other value
			// leaves both empty.
			var epUnitCode3 = this.DefineSettings (new EquipSettingParam (163152, EquipSettingParamPurposeEnum.All, null,
				"UnitCode3", "Единицы измерения ДП", EquipSettingParamValueTypeEnum.List));
			epUnitCode3.values.Add ("1", "м3");
			epUnitCode3.values.Add ("2", "кВт*ч");
			// UnitCode4 and UnitCode5 use ids 163146 and 163147. The ContractTime and ContractDay
			// measure params below reuse those same ids, and their raw values are stored without
			// the +1 shift that the list settings get.
			this.DefineSettings (new EquipSettingParam (163146, EquipSettingParamPurposeEnum.All, null,
				"UnitCode4", "Контрактный час"));
			this.DefineSettings (new EquipSettingParam (163147, EquipSettingParamPurposeEnum.All, null,
				"UnitCode5", "Контрактный день"));
			// The four checksum settings use purpose Equip rather than All. Each id is reused by a
			// CRC measure param defined below.
			var epCrcSoftware = this.DefineSettings (new EquipSettingParam (163162, EquipSettingParamPurposeEnum.Equip, null,
				"CrcSoftware", "Контрольная сумма ПО"));
			epCrcSoftware.ReadOnly = true;
			var epCrcSettings = this.DefineSettings (new EquipSettingParam (163478, EquipSettingParamPurposeEnum.Equip, null,
				"CrcSettings", "Контрольная сумма защищенных настроек"));
			epCrcSettings.ReadOnly = true;
			var epCrcSettings2 = this.DefineSettings (new EquipSettingParam (163480, EquipSettingParamPurposeEnum.Equip, null,
				"CrcSettings2", "Контрольная сумма незащищенных настроек"));
			epCrcSettings2.ReadOnly = true;
			var epCrcCalibration = this.DefineSettings (new EquipSettingParam (163557, EquipSettingParamPurposeEnum.Equip, null,
				"CrcCalibration", "Контрольная сумма калибровок"));
			epCrcCalibration.ReadOnly = true;

			//SchemeTemplage
			this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS
				| SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			//Параметры архивов
			int[] T = new int[] { 163003, 163004, 163005, 163006, 163007, 163008, 163009 };
			// Each per-pipe id table has seven entries, one per pipe channel, and the channel loop
			// indexes it with num - 1, so pipe 1 takes the first entry. V and M interleave: V
			// takes 163081, 163083 and so on, and M takes the ids in between.
			int[] P = new int[] { 163010, 163011, 163012, 163013, 163014, 163015, 163016 };
			int[] Go = new int[] { 163017, 163018, 163019, 163020, 163021, 163022, 163023 };
			int[] Gm = new int[] { 163024, 163025, 163026, 163027, 163028, 163029, 163030 };
			int[] NS_T = new int[] { 163052, 163053, 163054, 163055, 163056, 163057, 163058 };
			int[] V = new int[] { 163081, 163083, 163085, 163087, 163089, 163091, 163093 };
			int[] M = new int[] { 163082, 163084, 163086, 163088, 163090, 163092, 163094 };

			// Each per-system id table has three entries, indexed with tvIndex - 1 in the ТВ loop.
			// From dM onward, each table's entries step by 11 per system; for example, dM is
			// 163095, 163106, 163117.
			int[] NS_TV = new int[] { 163060, 163061, 163062 };
			int[] tx = new int[] { 163065, 163066, 163067 };
			int[] Px = new int[] { 163068, 163069, 163070 };
			int[] dt = new int[] { 163071, 163072, 163073 };
			int[] tnv = new int[] { 163074, 163075, 163076 };
			int[] dM = new int[] { 163095, 163106, 163117 };
			int[] Qtv = new int[] { 163096, 163107, 163118 };
			int[] Q12 = new int[] { 163097, 163108, 163119 };
			// Its entries become the ids of the Qг_ТВ params in the loop below.
			int[] Gg = new int[] { 163098, 163109, 163120 };
			int[] TVwork = new int[] { 163099, 163110, 163121 };
			int[] TVidle = new int[] { 163100, 163111, 163122 };
			int[] TVminG = new int[] { 163101, 163112, 163123 };
			int[] TVmaxG = new int[] { 163102, 163113, 163124 };
			int[] TVmindt = new int[] { 163103, 163114, 163125 };

			//Измеряемые параметры
			this.DefineMeasureParam (new MeasureParam ("Time", 163002, CommonParamEnum.DateTime));
			// ContractTime and ContractDay are read back by these exact names in
			// OnGetContractTimeInfo, so the strings here and there must stay identical.
			this.DefineMeasureParam (new MeasureParam ("ContractTime", 163146, CommonParamEnum.ContractTime));
			this.DefineMeasureParam (new MeasureParam ("ContractDay", 163147, CommonParamEnum.ContractDay));
			this.DefineMeasureParam (new MeasureParam ("КСПО", 163162, CommonParamEnum.CrcSoftware));
			this.DefineMeasureParam (new MeasureParam ("КС", 163478, CommonParamEnum.CrcSettings));
			// КС and КС2 both carry the CrcSettings meaning, one for each of the two settings
			// checksums defined above.
			this.DefineMeasureParam (new MeasureParam ("КС2", 163480, CommonParamEnum.CrcSettings));
			this.DefineMeasureParam (new MeasureParam ("КСК", 163557, CommonParamEnum.CrcCalibration));
			// Status words are read as binary bit fields. Each one gets an event group of the same
			// name further down, and its bit numbers are defined in OnGetEquipEvents.
			this.DefineMeasureParam (new MeasureParam ("НС_ДП", 163063, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			this.DefineMeasureParam (new MeasureParam ("События", 163064, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			// These three params have no device id. ДП_V and ДП_E are filled from the ДП archive
			// field by OnMakePresentRowBegin, and АппНеиспр appears only as an archive event field
			// and as an event group.
			this.DefineMeasureParam (new MeasureParam ("АппНеиспр", CommonParamEnum.StatusWord));
			this.DefineMeasureParam (new MeasureParam ("ДП_E", CommonParamEnum.ElectricEnergyActiveDirect));
			this.DefineMeasureParam (new MeasureParam ("ДП_V", CommonParamEnum.Volume));

			// All seven pipe channels share this single group.
			var channelGroupSO = new MeasureChannelGroup ();
			this.DefineMeasureChannelGroup (channelGroupSO);

			// Three ТВ systems, numbered 1 to 3. OnGetEquipEvents later finds a system by the
			// digit after НС_ТВ in an event group name, so system numbers and the _ТВn name suffix
			// must agree.
			for (int tvIndex = 1; tvIndex <= 3; tvIndex++) {
				var tv = new MeasureSystem (tvIndex, $"ТВ{tvIndex}");
				this.DefineMeasureSystem (tv);
				// Every param here is bound to the system tv. Its name, with the _ТВn suffix, is
				// the key OnDefineTable uses to attach archive fields to it.
				this.DefineMeasureParam (new MeasureParam (tv, $"НС_ТВ{tvIndex}", NS_TV[tvIndex - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
				this.DefineMeasureParam (new MeasureParam (tv, $"tх_ТВ{tvIndex}", tx[tvIndex - 1], CommonParamEnum.TemperatureColdWater));
				this.DefineMeasureParam (new MeasureParam (tv, $"Pх_ТВ{tvIndex}", Px[tvIndex - 1], CommonParamEnum.PressureColdWater));
				this.DefineMeasureParam (new MeasureParam (tv, $"dt_ТВ{tvIndex}", dt[tvIndex - 1], CommonParamGroupEnum.DifferenceOfTemperatures));
				this.DefineMeasureParam (new MeasureParam (tv, $"tнв_ТВ{tvIndex}", tnv[tvIndex - 1], CommonParamEnum.TemperatureOutside));
				this.DefineMeasureParam (new MeasureParam (tv, $"dM_ТВ{tvIndex}", dM[tvIndex - 1], CommonParamGroupEnum.WeightConsumed));
				this.DefineMeasureParam (new MeasureParam (tv, $"Qтв_ТВ{tvIndex}", Qtv[tvIndex - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				this.DefineMeasureParam (new MeasureParam (tv, $"Q12_ТВ{tvIndex}", Q12[tvIndex - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				this.DefineMeasureParam (new MeasureParam (tv, $"Qг_ТВ{tvIndex}", Gg[tvIndex - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				this.DefineMeasureParam (new MeasureParam (tv, $"ВНР_ТВ{tvIndex}", TVwork[tvIndex - 1], CommonParamGroupEnum.TimeWork));
				this.DefineMeasureParam (new MeasureParam (tv, $"ВОС_ТВ{tvIndex}", TVidle[tvIndex - 1], CommonParamGroupEnum.TimeIdle));
				this.DefineMeasureParam (new MeasureParam (tv, $"TVmin_ТВ{tvIndex}", TVminG[tvIndex - 1], CommonParamGroupEnum.TimeGLessGmin));
				this.DefineMeasureParam (new MeasureParam (tv, $"TVmax_ТВ{tvIndex}", TVmaxG[tvIndex - 1], CommonParamGroupEnum.TimeGMoreGmax));
				this.DefineMeasureParam (new MeasureParam (tv, $"Tdt_ТВ{tvIndex}", TVmindt[tvIndex - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
			}

			// Seven pipe channels numbered 1 to 7. A channel's Number is what OnGetEquipEvents
			// matches against the digits after НС in an event group name.
			for (int num = 1; num <= 7; num++) {
				// Each channel lists the scheme channel types it accepts, covering the SO, GVS,
				// Refill, HVS and STV system types set in SchemeSystemType above.
				var channel = new MeasureChannel (channelGroupSO, num, $"Труба {num}", null, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
					SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
					SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				this.DefineMeasureChannel (channel);
				this.DefineMeasureParam (new MeasureParam (channel, $"t{num}", T[num - 1], CommonParamEnum.Temperature));
				this.DefineMeasureParam (new MeasureParam (channel, $"P{num}", P[num - 1], CommonParamEnum.Pressure));
				this.DefineMeasureParam (new MeasureParam (channel, $"V{num}", V[num - 1], CommonParamEnum.Volume));
				this.DefineMeasureParam (new MeasureParam (channel, $"M{num}", M[num - 1], CommonParamEnum.Weight));
				this.DefineMeasureParam (new MeasureParam (channel, $"Gо{num}", Go[num - 1], CommonParamEnum.ExpenseVolume));
				this.DefineMeasureParam (new MeasureParam (channel, $"Gм{num}", Gm[num - 1], CommonParamEnum.ExpenseWeight));
				// The per-pipe status word uses StatusWordChannel rather than StatusWord, and each
				// pipe gets its own event group of the same name.
				this.DefineMeasureParam (new MeasureParam (channel, $"НС{num}", NS_T[num - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
			}

			//События
			for (int tvIndex = 1; tvIndex <= 3; tvIndex++) {
				// Event groups are defined after every param because each group is attached to a
				// param fetched by name from MeasureParams, and that param must already exist.
				// Group names repeat the param names, and OnGetEquipEvents dispatches on them.
				this.DefineEquipEventGroup (this.MeasureParams[$"НС_ТВ{tvIndex}"], new EquipEventGroup ($"НС_ТВ{tvIndex}", BitNumberStyleEnum.BitNumber));
			}
			for (int num = 1; num <= 7; num++) {
				this.DefineEquipEventGroup (this.MeasureParams[$"НС{num}"], new EquipEventGroup ($"НС{num}", BitNumberStyleEnum.BitNumber));
			}
			// The three device-wide status words get one group each. Their names are matched
			// exactly, or by prefix, in OnGetEquipEvents.
			this.DefineEquipEventGroup (this.MeasureParams["НС_ДП"], new EquipEventGroup ("НС_ДП", BitNumberStyleEnum.BitNumber));
			this.DefineEquipEventGroup (this.MeasureParams["События"], new EquipEventGroup ("События", BitNumberStyleEnum.BitNumber));
			this.DefineEquipEventGroup (this.MeasureParams["АппНеиспр"], new EquipEventGroup ("АппНеиспр", BitNumberStyleEnum.BitNumber));

			//Архивы
			var h = new TableInfo (163140, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 0);
			// h, d and mon are hourly, daily and monthly tables with the third argument true. h3
			// and d3 repeat the hourly and daily archive types with it false. OnDefineTable
			// switches on these ids: it gives h, h3, d and mon one shared layout and gives d3 its
			// own.
			var d = new TableInfo (163143, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 200, 0);
			var mon = new TableInfo (163144, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0);
			var h3 = new TableInfo (163141, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 200, 0);
			var d3 = new TableInfo (163142, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 200, 0);

			// h
			this.DefineTable (h);
			// d
			this.DefineTable (d);
			// M
			this.DefineTable (mon);

			// h3 and d3 are registered after the three main tables, in the same way.
			this.DefineTable (h3);
			this.DefineTable (d3);
		}

		/// <summary>
		/// Every table, whatever its id, reports row times as the end of the interval.
		/// </summary>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType (TableInfo tableInfo) {
			return TableRowTimeTypeEnum.EndOfInterval;
		}

		/// <summary>
		/// Checks the stored settings and returns a flag set; Ok means every check passed.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings (EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			// Each failing check ORs in the same NoSettings flag instead of returning early. The
			// result therefore says only that something is missing or out of range, not which
			// setting failed.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// Контрактные час и день
			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null
				|| equipSettings["UnitCode4"] == null || equipSettings["UnitCode5"] == null) {
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			// The value at index 4 must lie in 0..23 and the one at index 5 in 1..31, the same
			// ranges OnGetContractTimeInfo accepts for the contract hour and day. For example, 24
			// at index 4 adds NoSettings.
			if (equipSettings[4] < 0 || equipSettings[4] > 23)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings[5] < 1 || equipSettings[5] > 31)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// Обработка настроек
		/// </summary>
		protected override void OnProcessEquipSettingResponses (EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
			// Each response is matched by ParamId to one setting, and only the first parsed value
			// is used. Responses with ids not listed here are ignored.
			foreach (var response in responses) {
				// Parsing happens before the switch, so every response is parsed even if its id is
				// ignored.
				var responseData = ResponseData.Parse (response);

				switch (response.ParamId) {

				case 163145: // Версия
					// Version, like the checksums, is stored as the raw string through the
					// settings indexer.
					esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
					break;
				case 163000: // Заводской номер
					// The serial number goes into TempData, not the settings indexer used for
					// Version and the checksums.
					esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
					break;
				case 163001: // ЕдИзмерНовое № 48
					// The device code is shifted by one, so 0 becomes 1, matching the list keys
					// for this id, which start at "1". Int32.Parse throws on text that is not an
					// integer, and that ends processing of the remaining responses.
					esProcessInfo.EquipSettingsInfo.Units1 = Int32.Parse (responseData.Values[0]) + 1;
					break;
				case 163149: // ТипТермопреобразующегоКомплекта
					// The same +1 shift as UnitCode1: a raw 3 becomes 4, the last key of the
					// sensor-type list.
					esProcessInfo.EquipSettingsInfo.Units2 = Int32.Parse (responseData.Values[0]) + 1;
					break;
				case 163152: // ЕдИзмерДП
					// The same +1 shift: a raw 0 becomes 1 and a raw 1 becomes 2, the two keys of
					// the UnitCode3 list.
					esProcessInfo.EquipSettingsInfo.Units3 = Int32.Parse (responseData.Values[0]) + 1;
					break;
				case 163146: // Контрактный час
					// Unlike the list codes, the contract hour and day are stored exactly as read,
					// with no shift.
					esProcessInfo.EquipSettingsInfo.Units4 = Int32.Parse (responseData.Values[0]);
					break;
				case 163147: // Контрактный день
					esProcessInfo.EquipSettingsInfo.Units5 = Int32.Parse (responseData.Values[0]);
					break;
				case 163162: // КСПО
					// The four checksums are kept as strings, and the constructor marks their
					// settings ReadOnly.
					esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
					break;
				case 163478: // КСЗС
					esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
					break;
				case 163480: // КСНС
					esProcessInfo.EquipSettingsInfo["CrcSettings2"] = responseData.Values[0];
					break;
				case 163557: // КСК
					esProcessInfo.EquipSettingsInfo["CrcCalibration"] = responseData.Values[0];
					break;

				}
			}
		}

		/// <summary>
		/// Возвращает версию встроенного ПО
		/// </summary>
		public override string OnGetSoftwareVersion (EquipSettingsInfo equipSettingsInfo) {
			// Returns the Version property of the given settings; nothing here parses or reformats
			// it.
			return equipSettingsInfo.Version;
		}

		/// <summary>
		/// Контрактное время для архивов соток и месяцев
		/// </summary>
		protected override ContractTimeInfo OnGetContractTimeInfo (EquipSettingsInfo equipSettingsInfo) {
			// Day 1 and midnight are the defaults, kept whenever a value is missing or out of
			// range.
			int day = 1;
			TimeSpan hour = TimeSpan.Zero;

			int result;
			string value = GetMeasureParamValueFromEquipSettings ("ContractDay", equipSettingsInfo);
			if (value != null && Int32.TryParse (value, out result)) {
				// A valid contract day is moved one day on, wrapping after 31: 25 gives 26 and 31
				// gives 1. A value of 0 or 32 keeps the default of 1.
				if (result >= 1 && result <= 31)
					day = result == 31 ? 1 : result + 1;
			}

			// ContractTime is accepted either as a whole hour or as a time-span string.
			value = GetMeasureParamValueFromEquipSettings ("ContractTime", equipSettingsInfo);
			if (value != null) {
				// A plain integer from 0 to 23 is taken as whole hours. An integer out of that
				// range keeps midnight.
				if (Int32.TryParse (value, out result)) {
					if (result >= 0 && result <= 23)
						hour = new TimeSpan (result, 0, 0);
				} else {
					TimeSpan result2;
					// Text that is not an integer, such as "06:30", is parsed as a TimeSpan with
					// the invariant culture, so the result does not depend on the machine's
					// locale.
					if (TimeSpan.TryParse (value, System.Globalization.CultureInfo.InvariantCulture, out result2))
						hour = result2;
				}
				// Once any value exists, the hour is moved one hour on, and exactly 23:00 wraps to
				// midnight. For example, "7" gives 08:00, "23" gives 00:00 and "06:30" gives
				// 07:30. An unparseable value keeps zero and so becomes 01:00, while a null value
				// skips this shift and stays at midnight.
				hour = hour == new TimeSpan (23, 0, 0) ? TimeSpan.Zero : hour + new TimeSpan (1, 0, 0);
			}

			// The first argument is always 1; the day and hour come from the steps above.
			return new ContractTimeInfo (1, day, hour);
		}

		/// <summary>
		/// The names rewritten by OnMakePresentRowBegin: the raw ДП field, its two unit-specific
		/// copies, and their _итог counterparts, which only the d table defines.
		/// </summary>
		private static string[] FieldsDI = { "ДП", "ДП_V", "ДП_E", "ДП_итог", "ДП_V_итог", "ДП_E_итог" };

		/// <summary>
		/// Builds the field list of one archive table, chosen by its ParamId. Every MeasureParams
		/// lookup by name relies on the constructor having defined that param, so a renamed param
		/// has to be renamed here too.
		/// </summary>
		internal override void OnDefineTable (DefineTableEventArgs args) {
			int paramId = args.Table.ParamId;

			switch (paramId) {
			// h, h3, d and mon share this layout; d then appends its _итог fields.
			case 163140: // h
			case 163141: // h3
			case 163143: // d
			case 163144: // M
				// Time is the first field, typed as DateTime.
				args.Fields.Add (new TableFieldInfo ("Time", new TableFieldDataType (typeof (DateTime))));
				for (int num = 1; num <= 7; num++) {
					// For each of the seven pipes, t and P are plain fields, while V and M go
					// through DefineMakeTotal. Each field is bound to the constructor param of the
					// same name.
					args.Fields.Add (new TableFieldInfo (this.MeasureParams[$"t{num}"], $"t{num}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add (new TableFieldInfo (this.MeasureParams[$"P{num}"], $"P{num}", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
					args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams[$"V{num}"], $"V{num}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams[$"M{num}"], $"M{num}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
				}
				for (int tv = 1; tv <= 3; tv++) {
					// The per-system values tнв, tх, Pх and dt are plain fields. The mass, energy
					// and hour counters that follow go through DefineMakeTotal.
					args.Fields.Add (new TableFieldInfo (this.MeasureParams[$"tнв_ТВ{tv}"], $"tнв_ТВ{tv}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add (new TableFieldInfo (this.MeasureParams[$"tх_ТВ{tv}"], $"tх_ТВ{tv}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add (new TableFieldInfo (this.MeasureParams[$"Pх_ТВ{tv}"], $"Pх_ТВ{tv}", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
					args.Fields.Add (new TableFieldInfo (this.MeasureParams[$"dt_ТВ{tv}"], $"dt_ТВ{tv}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams[$"dM_ТВ{tv}"], $"dM_ТВ{tv}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams[$"Qтв_ТВ{tv}"], $"Qтв_ТВ{tv}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double));
					args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams[$"Q12_ТВ{tv}"], $"Q12_ТВ{tv}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double));
					args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams[$"Qг_ТВ{tv}"], $"Qг_ТВ{tv}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double));
					// The hour counters are given two data types, Int32 and then Double, unlike
					// the energies, which are Double only.
					args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams[$"ВНР_ТВ{tv}"], $"ВНР_ТВ{tv}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double));
					args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams[$"ВОС_ТВ{tv}"], $"ВОС_ТВ{tv}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double));
				}
				// ДП has its type only in the first data-type slot, while ДП_V and ДП_E have
				// theirs only in the second. This mirrors OnMakePresentRowBegin moving the value
				// out of ДП into one of them.
				args.Fields.Add (new TableFieldInfo ("ДП", TableFieldDataType.Double, TableFieldDataType.None));
				args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams["ДП_V"], "ДП_V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
				args.DefineMakeTotal (new TableFieldInfo (this.MeasureParams["ДП_E"], "ДП_E", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
				for (int num = 1; num <= 7; num++) {
					// Each pipe status word is registered as an event pair bound to its НС param,
					// whose bits OnGetEquipEvents names.
					args.DefineEventPair (new TableFieldInfo (this.MeasureParams[$"НС{num}"], $"НС{num}", TableFieldDataType.Int32));
				}
				args.DefineEventPair (new TableFieldInfo (this.MeasureParams["НС_ТВ1"], "НС_ТВ1", TableFieldDataType.Int32));
				args.DefineEventPair (new TableFieldInfo (this.MeasureParams["НС_ТВ2"], "НС_ТВ2", TableFieldDataType.Int32));
				args.DefineEventPair (new TableFieldInfo (this.MeasureParams["НС_ТВ3"], "НС_ТВ3", TableFieldDataType.Int32));
				args.DefineEventPair (new TableFieldInfo (this.MeasureParams["НС_ДП"], "НС_ДП", TableFieldDataType.Int32));
				args.DefineEventPair (new TableFieldInfo (this.MeasureParams["События"], "События", TableFieldDataType.Int32));
				// These three minute counters have no measure param and are registered by name
				// only.
				args.DefineMakeTotal (new TableFieldInfo ("TрабСеть", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
				args.DefineMakeTotal (new TableFieldInfo ("TрабДисп", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
				args.DefineMakeTotal (new TableFieldInfo ("TбезПит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
				// These per-system Int32 fields are plain fields bound to no param.
				args.Fields.Add (new TableFieldInfo ("АктБД_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("СИ_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("АктБД_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("СИ_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("АктБД_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("СИ_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ3", TableFieldDataType.Int32));
				// АппНеиспр is registered as an event pair between plain fields; its bits are
				// named in OnGetEquipEvents.
				args.DefineEventPair (new TableFieldInfo (this.MeasureParams["АппНеиспр"], "АппНеиспр", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("КСН", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtх_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtх_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtх_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ПризнакПустойТрубы", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ПризнакиРеверса", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("СобытияРеверса", TableFieldDataType.Int32));
				// Qсум is a GigaJoule total with no param behind it, followed by its plain Int32
				// companion ИспQсум.
				args.DefineMakeTotal (new TableFieldInfo ("Qсум", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double));
				args.Fields.Add (new TableFieldInfo ("ИспQсум", TableFieldDataType.Int32));

				// Only the d table, id 163143, gets this second block. The same id test appears
				// twice in OnMakePresentRowBegin, so both places must change together.
				if (args.Table.ParamId == 163143) { // d
					args.Fields.Add (new TableFieldInfo ("Time_2", TableFieldDataType.DateTime));
					for (int num = 1; num <= 7; num++) {
						// The _итог counters use DefineMakeDelta with a zero constant chosen per
						// kind. Volumes and masses use ZeroValue_100_000_000, energies use
						// ZeroValue_10_000_000, hour counters use 50000 and minute counters use
						// ZeroValue_UInt32.
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"V{num}"], $"V{num}_итог", MeasureUnitTypeEnum.MeterCubic,
							TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"M{num}"], $"M{num}_итог", MeasureUnitTypeEnum.Ton,
							TableFieldDataType.Double), ZeroValue_100_000_000);
					}
					for (int tv = 1; tv <= 3; tv++) {
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"dM_ТВ{tv}"], $"dM_ТВ{tv}_итог", MeasureUnitTypeEnum.Ton,
							TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"Qтв_ТВ{tv}"], $"Qтв_ТВ{tv}_итог", MeasureUnitTypeEnum.GigaJoule,
							TableFieldDataType.Double), ZeroValue_10_000_000);
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"Q12_ТВ{tv}"], $"Q12_ТВ{tv}_итог", MeasureUnitTypeEnum.GigaJoule,
							TableFieldDataType.Double), ZeroValue_10_000_000);
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"Qг_ТВ{tv}"], $"Qг_ТВ{tv}_итог", MeasureUnitTypeEnum.GigaJoule,
							TableFieldDataType.Double), ZeroValue_10_000_000);
						// Hour counters, including the two with no param, all pass 50000 and the
						// Int32 plus Double type pair.
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"ВНР_ТВ{tv}"], $"ВНР_ТВ{tv}_итог", MeasureUnitTypeEnum.Hour,
							TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"ВОС_ТВ{tv}"], $"ВОС_ТВ{tv}_итог", MeasureUnitTypeEnum.Hour,
							TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"TVmin_ТВ{tv}"], $"TVmin_ТВ{tv}_итог", MeasureUnitTypeEnum.Hour,
							TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"TVmax_ТВ{tv}"], $"TVmax_ТВ{tv}_итог", MeasureUnitTypeEnum.Hour,
							TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
						args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"Tdt_ТВ{tv}"], $"Tdt_ТВ{tv}_итог", MeasureUnitTypeEnum.Hour,
							TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
						args.DefineMakeDelta (new TableFieldInfo ($"TбезПит_ТВ{tv}_итог", MeasureUnitTypeEnum.Hour,
							TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
						args.DefineMakeDelta (new TableFieldInfo ($"Ttнеиспр_ТВ{tv}_итог", MeasureUnitTypeEnum.Hour,
							TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					}
					// ДП_итог mirrors ДП, and ДП_V_итог and ДП_E_итог are filled from it by
					// OnMakePresentRowBegin. Here ДП_V uses ZeroValue_100_000_000 and ДП_E uses
					// ZeroValue_10_000_000.
					args.Fields.Add (new TableFieldInfo ("ДП_итог", TableFieldDataType.Double, TableFieldDataType.None));
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams["ДП_V"], "ДП_V_итог", MeasureUnitTypeEnum.MeterCubic,
						TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000_000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams["ДП_E"], "ДП_E_итог", MeasureUnitTypeEnum.KiloWattHour_E,
						TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
					args.DefineMakeDelta (new TableFieldInfo ("TрабСеть_итог", MeasureUnitTypeEnum.Minute,
						TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
					args.DefineMakeDelta (new TableFieldInfo ("TрабДисп_итог", MeasureUnitTypeEnum.Minute,
						TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
					args.DefineMakeDelta (new TableFieldInfo ("TбезПит_итог", MeasureUnitTypeEnum.Minute,
						TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
					args.Fields.Add (new TableFieldInfo ("АктБД_ТВ1_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("СИ_ТВ1_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ1_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ1_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("АктБД_ТВ2_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("СИ_ТВ2_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ2_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ2_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("АктБД_ТВ3_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("СИ_ТВ3_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ3_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ3_итог", TableFieldDataType.Int32));
					// События_итог reuses the События param, so both the per-interval and the
					// _итог event words decode with the same bit names.
					args.DefineEventPair (new TableFieldInfo (this.MeasureParams["События"], "События_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("КСН_итог", TableFieldDataType.Int32));
					// The _итог flags list all tх entries first and then all tнв entries, a
					// different order from the interleaved set above.
					args.Fields.Add (new TableFieldInfo ("Испtх_ТВ1_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("Испtх_ТВ2_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("Испtх_ТВ3_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ1_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ2_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ3_итог", TableFieldDataType.Int32));
					args.Fields.Add (new TableFieldInfo ("ИспQсум_итог", TableFieldDataType.Int32));
					// The empty-pipe and reverse hour counters exist only as _итог deltas in this
					// table; the per-interval part has only the Int32 flags ПризнакПустойТрубы,
					// ПризнакиРеверса and СобытияРеверса.
					args.DefineMakeDelta (new TableFieldInfo ("TпустойТр_ТВ1_итог", MeasureUnitTypeEnum.Hour,
						TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo ("TпустойТр_ТВ2_итог", MeasureUnitTypeEnum.Hour,
						TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo ("TпустойТр_ТВ3_итог", MeasureUnitTypeEnum.Hour,
						TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo ("Tреверса_ТВ1_итог", MeasureUnitTypeEnum.Hour,
						TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo ("Tреверса_ТВ2_итог", MeasureUnitTypeEnum.Hour,
						TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo ("Tреверса_ТВ3_итог", MeasureUnitTypeEnum.Hour,
						TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo ("Qсум_итог", MeasureUnitTypeEnum.GigaJoule,
						TableFieldDataType.Double), ZeroValue_10_000_000);
				}
				break;
			// d3 stores every counter through DefineMakeDelta, with the same zero constants as the
			// d table's _итог fields but without the suffix. It has no t, P, tх, tнв, Pх or dt
			// fields, and its only event pair is События.
			case 163142: // d3
				args.Fields.Add (new TableFieldInfo ("Time", TableFieldDataType.DateTime));
				for (int num = 1; num <= 7; num++) {
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"V{num}"], $"V{num}",
						MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_100_000_000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"M{num}"], $"M{num}",
						MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
				}
				for (int tv = 1; tv <= 3; tv++) {
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"dM_ТВ{tv}"], $"dM_ТВ{tv}",
						MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"Qтв_ТВ{tv}"], $"Qтв_ТВ{tv}",
						MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"Q12_ТВ{tv}"], $"Q12_ТВ{tv}",
						MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"Qг_ТВ{tv}"], $"Qг_ТВ{tv}",
						MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"ВНР_ТВ{tv}"], $"ВНР_ТВ{tv}",
						MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"ВОС_ТВ{tv}"], $"ВОС_ТВ{tv}",
						MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"TVmin_ТВ{tv}"], $"TVmin_ТВ{tv}",
						MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"TVmax_ТВ{tv}"], $"TVmax_ТВ{tv}",
						MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams[$"Tdt_ТВ{tv}"], $"Tdt_ТВ{tv}",
						MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo ($"TбезПит_ТВ{tv}",
						MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
					args.DefineMakeDelta (new TableFieldInfo ($"Ttнеиспр_ТВ{tv}",
						MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
				}
				// d3 defines ДП, ДП_V and ДП_E without _итог. Its id is not 163143, so
				// OnMakePresentRowBegin handles only these three names for it.
				args.Fields.Add (new TableFieldInfo ("ДП", TableFieldDataType.Double, TableFieldDataType.None));
				args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams["ДП_V"], "ДП_V",
					MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000_000);
				args.DefineMakeDelta (new TableFieldInfo (this.MeasureParams["ДП_E"], "ДП_E",
					MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
				args.DefineMakeDelta (new TableFieldInfo ("TрабСеть", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
				args.DefineMakeDelta (new TableFieldInfo ("TрабДисп", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
				args.DefineMakeDelta (new TableFieldInfo ("TбезПит", MeasureUnitTypeEnum.Minute,
					TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
				args.Fields.Add (new TableFieldInfo ("АктБД_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("СИ_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("АктБД_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("СИ_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("АктБД_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("СИ_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("КТЗ_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ФРТ_ТВ3", TableFieldDataType.Int32));
				// События is the only status word d3 registers as an event pair.
				args.DefineEventPair (new TableFieldInfo (this.MeasureParams["События"], "События", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("КСН", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtх_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtх_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtх_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ1", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ2", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("Испtнв_ТВ3", TableFieldDataType.Int32));
				args.Fields.Add (new TableFieldInfo ("ИспQсум", TableFieldDataType.Int32));
				args.DefineMakeDelta (new TableFieldInfo ("TпустойТр_ТВ1", MeasureUnitTypeEnum.Hour,
					TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
				args.DefineMakeDelta (new TableFieldInfo ("TпустойТр_ТВ2", MeasureUnitTypeEnum.Hour,
					TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
				args.DefineMakeDelta (new TableFieldInfo ("TпустойТр_ТВ3", MeasureUnitTypeEnum.Hour,
					TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
				args.DefineMakeDelta (new TableFieldInfo ("Tреверса_ТВ1", MeasureUnitTypeEnum.Hour,
					TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
				args.DefineMakeDelta (new TableFieldInfo ("Tреверса_ТВ2", MeasureUnitTypeEnum.Hour,
					TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
				args.DefineMakeDelta (new TableFieldInfo ("Tреверса_ТВ3", MeasureUnitTypeEnum.Hour,
					TableFieldDataType.Int32, TableFieldDataType.Double), 50000);
				args.DefineMakeDelta (new TableFieldInfo ("Qсум", MeasureUnitTypeEnum.GigaJoule,
					TableFieldDataType.Double), ZeroValue_10_000_000);
				break;
			}
		}

		/// <summary>
		/// Runs at the start of presenting a row and rewrites the ДП group, using args.Objects as
		/// scratch space.
		/// </summary>
		internal override void OnMakePresentRowBegin (MakePresentRowEventArgs args) {
			// The scratch slots are cleared first. The _итог names are skipped for every table
			// except d, because d is the only table that defines them.
			foreach (string fieldName in FieldsDI) {
				if (args.Table.ParamId != 163143 && fieldName.Contains ("_итог"))
					continue;
				args.Objects[fieldName] = null;
			}

			// UnitCode3 decides where the raw value goes: "1" copies ДП into ДП_V and "2" into
			// ДП_E. Any other value, including a missing setting, leaves both null.
			switch (args.EquipSettings["UnitCode3"]) {

			case "1":
				// The raw ДП value is read here, before the write-back loop below overwrites that
				// field.
				args.Objects["ДП_V"] = args.Fields["ДП"].Value;
				if (args.Table.ParamId == 163143) // d
					args.Objects["ДП_V_итог"] = args.Fields["ДП_итог"].Value;
				break;

			case "2":
				args.Objects["ДП_E"] = args.Fields["ДП"].Value;
				if (args.Table.ParamId == 163143) // d
					args.Objects["ДП_E_итог"] = args.Fields["ДП_итог"].Value;
				break;

			}

			// Every scratch slot is written back to its field. The slot for ДП was cleared and
			// never refilled, so ДП itself ends up null. For example, with UnitCode3 "2" in the h
			// table, ДП_E holds the raw reading and ДП_V and ДП are null.
			foreach (string fieldName in FieldsDI) {
				if (args.Table.ParamId != 163143 && fieldName.Contains ("_итог"))
					continue;
				args.Fields[fieldName].Value = args.Objects[fieldName];
			}
		}

		/// <summary>
		/// Names the bits of one event group, dispatching on the group name set in the constructor.
		/// </summary>
		internal override void OnGetEquipEvents (DefineEquipEventGroupEventArgs args) {
			// Exact names are tested before prefixes, and НС_ТВ before the shorter НС, because
			// НС_ДП, НС_ТВn and НСn all start with НС. If НС_ТВ1 reached the channel branch,
			// Int32.Parse would receive "_ТВ1" and throw.
			if (args.EquipEventGroup.Name == "НС_ДП") {
				// Bits 0 and 1 of НС_ДП, given names only.
				args.DefineEquipEvent (0, "НС по ДП<min");
				args.DefineEquipEvent (1, "НС по ДП>max");
				return;
			}

			if (args.EquipEventGroup.Name == "События") {
				// Bits 0 to 15 of the События word. Bits 0, 1, 2, 4 and 6 carry a common meaning
				// through DefineMeaning; the rest are shown by name only.
				args.DefineEquipEvent (0, "Нажатие кнопки «Доступ»")
					.DefineMeaning (CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent (1, "Отсутствие сетевого питания")
					.DefineMeaning (CommonEventTypeEnum.ExternalPowerLack_Equip);
				args.DefineEquipEvent (2, "Низкое напряжение батареи")
					.DefineMeaning (CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent (3, "Перезапуск процессора");
				args.DefineEquipEvent (4, "Ускоренный режим")
					.DefineMeaning (CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent (5, "Ресурс батареи близок к окончанию");
				args.DefineEquipEvent (6, "Перевод часов")
					.DefineMeaning (CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent (7, "Включение подсветки дисплея");
				args.DefineEquipEvent (8, "Нажатие клавиатуры");
				args.DefineEquipEvent (9, "Обращение по сети");
				args.DefineEquipEvent (10, "Сигнализация");
				args.DefineEquipEvent (11, "Изменение настроек");
				args.DefineEquipEvent (12, "Калибровки разрешены");
				args.DefineEquipEvent (13, "Использование SD карты");
				args.DefineEquipEvent (14, "Использование USB");
				args.DefineEquipEvent (15, "Депассивация батареи");
				return;
			}

			if (args.EquipEventGroup.Name.StartsWith ("НС_ТВ")) {
				// Remove(0, 5) strips the five characters of НС_ТВ and leaves the system number,
				// so НС_ТВ2 gives 2. First throws if no system has that number.
				MeasureSystem tv = this.MeasureSystems.First (c => c.Number == Int32.Parse (args.EquipEventGroup.Name.Remove (0, 5)));

				// Bits 0 to 12 of a system status word are named without common meanings.
				args.DefineEquipEvent (0, "НС по dt");
				args.DefineEquipEvent (1, "НС по dM");
				args.DefineEquipEvent (2, "НС по Qтв");
				args.DefineEquipEvent (3, "НС tх<min");
				args.DefineEquipEvent (4, "НС tх>max");
				args.DefineEquipEvent (5, "НС неиспр. датчика tх");
				args.DefineEquipEvent (6, "НС tнв<min");
				args.DefineEquipEvent (7, "НС tнв>max");
				args.DefineEquipEvent (8, "НС неиспр. датчика tнв");
				args.DefineEquipEvent (9, "НС по Q12");
				args.DefineEquipEvent (10, "НС по Qг");
				args.DefineEquipEvent (11, "НС по Px<min");
				args.DefineEquipEvent (12, "НС по Px>max");
				return;
			}

			if (args.EquipEventGroup.Name.StartsWith ("НС")) {
				// Remove(0, 2) drops НС, so НС7 resolves to channel 7. First throws if no channel
				// has that number.
				MeasureChannel channel = this.MeasureChannels.First (c => c.Number == Int32.Parse (args.EquipEventGroup.Name.Remove (0, 2)));

				// Each pipe event passes the channel to DefineMeaning, which ties bits 0 to 7 to
				// that pipe.
				args.DefineEquipEvent (0, "НС t<min")
					.DefineMeaning (CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo, channel);
				args.DefineEquipEvent (1, "НС t>max")
					.DefineMeaning (CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi, channel);
				args.DefineEquipEvent (2, "НС неиспр. датчика t")
					.DefineMeaning (CommonEventTypeEnum.Failure_TemperatureSensor, channel);
				args.DefineEquipEvent (3, "НС P<min")
					.DefineMeaning (CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, channel);
				args.DefineEquipEvent (4, "НС P>max")
					.DefineMeaning (CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, channel);
				args.DefineEquipEvent (5, "НС V<min")
					.DefineMeaning (CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo, channel);
				args.DefineEquipEvent (6, "НС V>max")
					.DefineMeaning (CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi, channel);
				args.DefineEquipEvent (7, "НС неиспр. или отсут. питания ВС")
					.DefineMeaning (CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
				return;
			}

			// StartsWith is used here, but the constructor defines only the single group named
			// exactly АппНеиспр.
			if (args.EquipEventGroup.Name.StartsWith ("АппНеиспр")) {
				// Bits 0 to 6 of the АппНеиспр word, names only.
				args.DefineEquipEvent (0, "АЦП1");
				args.DefineEquipEvent (1, "АЦП2");
				args.DefineEquipEvent (2, "EEPROM");
				args.DefineEquipEvent (3, "EEPROMw");
				args.DefineEquipEvent (4, "Пит.дат.");
				args.DefineEquipEvent (5, "RTC");
				args.DefineEquipEvent (6, "CLK");
				return;
			}
		}
	}
}
