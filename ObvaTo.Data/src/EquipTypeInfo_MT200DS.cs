/*
 * Describes the MT200DS equipment type to the shared BitBus framework. The constructor registers
 * device settings, measure parameters, two measure systems, four measure channels and three
 * time-keyed archives, and the overrides then shape how settings are read, checked and presented
 * for that layout. On a full refresh, settings are read in two rounds. The first round requests
 * only version and serial number; after it, newer firmware gets requests for the remaining
 * settings, while older firmware gets default values instead. The unit settings and the Mode code
 * gathered here later decide, for each row, whether an m value is shown as volume and how W3 is
 * derived.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_MT200DS : EquipTypeInfoGallezaBitbus
	{
		/// <summary>
		/// Builds the whole type description once. Order matters wherever a later call looks up
		/// something defined earlier: the event groups read MeasureParams by name, and the monthly
		/// table reads Tables[23000].
		/// </summary>
		internal EquipTypeInfo_MT200DS(EquipTypeInfoSettings settings)
			: base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Tsrv010.dll";
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			// List keys are full version strings. OnGetVersionGroup and IsOldMT200 parse the
			// stored version, so any new key must still parse into the parts those methods test.
			EquipSettingParam ep_Version = DefineSettings(new EquipSettingParam(22975, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			ep_Version.values.Add("MT200DS 24.12.00.00", "24.12.__.__");
			ep_Version.values.Add("MT-200DS V1.16", "Любая, кроме 24.12.__.__");
			DefineSettings(new EquipSettingParam(22976, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")).ReadOrder = 10;

			// Eight unit settings follow. OnProcessEquipSettingResponses stores them at indices
			// 1..5 (ids 22977..22981) and 6..8 (ids 22987..22989). OnMakePresentRowBegin reads
			// indices 1, 2, 4 and 5, where key 3 is the tonne option.
			EquipSettingParam ep_UnitCode1 = DefineSettings(new EquipSettingParam(22977, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения объема и расхода канал 1", EquipSettingParamValueTypeEnum.List));
			ep_UnitCode1.values.Add("1", "л, л/мин");
			ep_UnitCode1.values.Add("2", "м3, м3/час");
			ep_UnitCode1.values.Add("3", "т, т/час");
			EquipSettingParam ep_UnitCode2 = DefineSettings(new EquipSettingParam(22978, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема и расхода канал 2", EquipSettingParamValueTypeEnum.List));
			ep_UnitCode2.values.Add("1", "л, л/мин");
			ep_UnitCode2.values.Add("2", "м3, м3/час");
			ep_UnitCode2.values.Add("3", "т, т/час");
			EquipSettingParam ep_UnitCode3 = DefineSettings(new EquipSettingParam(22979, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения объема и расхода канал 3", EquipSettingParamValueTypeEnum.List));
			ep_UnitCode3.values.Add("1", "л, л/мин");
			ep_UnitCode3.values.Add("2", "м3, м3/час");
			ep_UnitCode3.values.Add("3", "т, т/час");
			EquipSettingParam ep_UnitCode4 = DefineSettings(new EquipSettingParam(22980, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения объема и расхода канал 4", EquipSettingParamValueTypeEnum.List));
			ep_UnitCode4.values.Add("1", "л, л/мин");
			ep_UnitCode4.values.Add("2", "м3, м3/час");
			ep_UnitCode4.values.Add("3", "т, т/час");
			EquipSettingParam ep_UnitCode5 = DefineSettings(new EquipSettingParam(22981, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Единицы измерения объема и расхода канал 5", EquipSettingParamValueTypeEnum.List));
			ep_UnitCode5.values.Add("1", "л, л/мин");
			ep_UnitCode5.values.Add("2", "м3, м3/час");
			ep_UnitCode5.values.Add("3", "т, т/час");
			EquipSettingParam ep_UnitCode6 = DefineSettings(new EquipSettingParam(22987, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепла и мощности канал 1", EquipSettingParamValueTypeEnum.List));
			ep_UnitCode6.values.Add("1", "ГДж, ГДж/час");
			ep_UnitCode6.values.Add("2", "МВт*ч, МВт");
			ep_UnitCode6.values.Add("3", "Гкал, Гкал/час");
			EquipSettingParam ep_UnitCode7 = DefineSettings(new EquipSettingParam(22988, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепла и мощности канал 2", EquipSettingParamValueTypeEnum.List));
			ep_UnitCode7.values.Add("1", "ГДж, ГДж/час");
			ep_UnitCode7.values.Add("2", "МВт*ч, МВт");
			ep_UnitCode7.values.Add("3", "Гкал, Гкал/час");
			EquipSettingParam ep_UnitCode8 = DefineSettings(new EquipSettingParam(22989, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Единицы измерения тепла и мощности канал 3", EquipSettingParamValueTypeEnum.List));
			ep_UnitCode8.values.Add("1", "ГДж, ГДж/час");
			ep_UnitCode8.values.Add("2", "МВт*ч, МВт");
			ep_UnitCode8.values.Add("3", "Гкал, Гкал/час");

			// Keys are numeric codes and are ordered by value. OnMakePresentRowEnd switches on
			// some of these codes to derive W3. A device reply whose text matches a label is
			// turned back into its key.
			EquipSettingParam ep_Mode = DefineSettings(new EquipSettingParam(22995, EquipSettingParamPurposeEnum.All, null, "Mode", "Режим работы", EquipSettingParamValueTypeEnum.List));
			ep_Mode.ValuesOrder = EquipSettingValueOrder.ByValue;
			ep_Mode.values.Add("3", "Реж.A-0");
			ep_Mode.values.Add("19", "Реж.A-1");
			ep_Mode.values.Add("35", "Реж.A-2");
			ep_Mode.values.Add("51", "Реж.A-3");
			ep_Mode.values.Add("67", "Реж.A-4");
			ep_Mode.values.Add("83", "Реж.A-5");
			ep_Mode.values.Add("99", "Реж.A-6");
			ep_Mode.values.Add("1", "Реж.Б-0");
			ep_Mode.values.Add("17", "Реж.Б-1");
			ep_Mode.values.Add("33", "Реж.Б-2");
			ep_Mode.values.Add("49", "Реж.Б-3");
			ep_Mode.values.Add("65", "Реж.Б-4");
			ep_Mode.values.Add("81", "Реж.Б-5");
			ep_Mode.values.Add("2", "Реж.В-0");
			ep_Mode.values.Add("18", "Реж.В-1");
			ep_Mode.values.Add("34", "Реж.В-2");
			ep_Mode.values.Add("113", "Реж.В-6");
			ep_Mode.values.Add("114", "Реж.В-7");
			ep_Mode.values.Add("4", "Расх.1");
			ep_Mode.values.Add("5", "Расх.2");
			ep_Mode.values.Add("6", "Расход");

			// Adapter-purpose string setting with id 0. It is read-only and hidden, so it is
			// neither shown nor edited.
			EquipSettingParam ep_NotUsed = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.Adapter, null, "NotUsed", "Дополнительные единицы измерения (не используется)", EquipSettingParamValueTypeEnum.String));
			ep_NotUsed.ReadOrder = EquipSettings.GetNextReadOrder();
			ep_NotUsed.ReadOnly = true;
			ep_NotUsed.Visible = false;

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			// Parameter ids per channel number 1..5, read at index i-1. The zero entries at index
			// 2 of the t and p arrays are never read, because channel 3 gets no t or P parameter.
			int[] paramIds_m = { 22950, 22951, 22952, 22953, 22954 };
			int[] paramIds_t = { 22960, 22961, 0, 22962, 22963 };
			int[] paramIds_p = { 22990, 22991, 0, 22993, 22994 };
			int[] paramIds_QF = { 22955, 22956, 22957, 22958, 22959 };

			DefineMeasureParam(new MeasureParam("Time", 22974, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("Pхв", 22992, CommonParamEnum.PressureColdWater, CommonParamEnum.SetDataPressureColdWater));
			DefineMeasureParam(new MeasureParam("tхв", 22964, CommonParamEnum.TemperatureColdWater, CommonParamEnum.SetDataTemperatureColdWater));

			// НС and Ошибки are bit-string status words. They must be defined before the
			// DefineEquipEventGroup calls below, which look them up by name.
			DefineMeasureParam(new MeasureParam("НС", 22970, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("Ошибки", 22969, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("TНС", 22972));
			DefineMeasureParam(new MeasureParam("Tвр1", 22971));
			DefineMeasureParam(new MeasureParam("Tвр2", 22972));
			// W3 belongs to no measure system. Its per-row value is filled in OnMakePresentRowEnd
			// from W1 and W2, according to Mode.
			DefineMeasureParam(new MeasureParam("W3", CommonParamGroupEnum.ThermalEnergyConsumed));
			// Defines two systems, ТС1 and ТС2. Each has its own W, a pair of Tвр counters (3 and
			// 4 for system 1, 5 and 6 for system 2) and working and alarm time parameters.
			for (int i = 1; i <= 2; ++i) {
				MeasureSystem msys = new MeasureSystem(i, "ТС" + i);
				DefineMeasureSystem(msys);
				DefineMeasureParam(new MeasureParam(msys, "W" + i, CommonParamGroupEnum.ThermalEnergyConsumed));

				if (i == 1) {
					DefineMeasureParam(new MeasureParam(msys, "Tвр3"));
					DefineMeasureParam(new MeasureParam(msys, "Tвр4"));
				} else {
					DefineMeasureParam(new MeasureParam(msys, "Tвр5"));
					DefineMeasureParam(new MeasureParam(msys, "Tвр6"));
				}
				DefineMeasureParam(new MeasureParam(msys, "ВремяРаботы" + i, CommonParamGroupEnum.TimeWork));
				DefineMeasureParam(new MeasureParam(msys, "ВремяАварий" + i, CommonParamGroupEnum.TimeIdle));
			}

			// One channel group; channel 3 is skipped, so the group holds channels 1, 2, 4 and 5.
			MeasureChannelGroup mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
			DefineMeasureChannelGroup(mcg);
			for (int i = 1; i <= 5; ++i) {
				if (i != 3) {
					MeasureChannel mch = new MeasureChannel(mcg, i, string.Format("Канал {0}", i),
						SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
						SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
					DefineMeasureChannel(mch);
					// m and V are defined with the same id. OnMakePresentRowBegin moves the value
					// from m to V when the channel's unit setting is not tonnes.
					DefineMeasureParam(new MeasureParam(mch, "m" + i, paramIds_m[i - 1], CommonParamEnum.Weight));
					DefineMeasureParam(new MeasureParam(mch, "V" + i, paramIds_m[i - 1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(mch, "t" + i, paramIds_t[i - 1], CommonParamEnum.Temperature));
					DefineMeasureParam(new MeasureParam(mch, "P" + i, paramIds_p[i - 1], CommonParamEnum.Pressure));
					DefineMeasureParam(new MeasureParam(mch, "QF" + i, paramIds_QF[i - 1], CommonParamEnum.ExpenseWeight, CommonParamEnum.ExpenseVolume));
				} else {
					// Channel 3 has no MeasureChannel, so m3, V3 and QF3 are plain parameters.
					// They are left out of the archive layout and of the m-to-V move.
					DefineMeasureParam(new MeasureParam("m" + i,paramIds_m[i-1], CommonParamEnum.Weight));
					DefineMeasureParam(new MeasureParam("V" + i, paramIds_m[i-1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam("QF" + i, paramIds_QF[i - 1], CommonParamEnum.ExpenseWeight, CommonParamEnum.ExpenseVolume));
				}
			}

			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

			// Hourly, daily and monthly archives. The daily table is defined before the monthly
			// one because the monthly call passes Tables[23000].
			DefineTable(new TableInfo(22999, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour,
				1428, 42), null);
			DefineTable(new TableInfo(23000, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day,
				60, 40), null);
			DefineTable(new TableInfo(23001, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month,
				24, 40), Tables[23000]);

			VersionAlgorithm = EquipTypeCategoryEnum.BitBus;
			VersionPositions = new int[] { 255, 0 };
			SerialNumberAlgorithm = EquipTypeCategoryEnum.BitBus;
			SerialNumberPositions = new int[] { 255, 10 };
		}

		#region Dynamic

		protected override int OnGetVersionGroup(string version)
		{
			List<int> parts = GetVersionParts(version, 2, 4);

			if (parts != null) {
				if (parts[0] == 24 && parts[1] == 12)
					return 0;
				else
					return 1;
			}

			return -1;
		}

		public override int GetFirstStage()
		{
			return 2;
		}

		/// <summary>
		/// Adds fields only for the three archive ids; other tables get nothing here. Each
		/// MeasureParams lookup relies on a name defined in the constructor, so a parameter renamed
		/// there must be renamed here too.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			int paramId = args.Table.ParamId;
			if (paramId == 22999 || paramId == 23000 || paramId == 23001) {
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

				// Energy and time counters pass ZeroValue_1_000_000_000, while mass and volume
				// counters pass ZeroValue_1_000_000.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double), ZeroValue_1_000_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double), ZeroValue_1_000_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m1"], "m1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m2"], "m2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m4"], "m4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m5"], "m5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000);
				// Stored temperatures are divided by 100, so a raw 6512 becomes 65.12 °C.
				args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t5"], "t5", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double));
				if (args.Table.ParamId == 22999) { // для часового сохраняется информация о нештатых ситуациях
					args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
				}
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_1_000_000_000);
				args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
				// Tвр1 and Tвр2 are type-level parameters, and Tвр3..Tвр6 belong to the two
				// systems; all six must exist for these lookups.
				for (int i = 1; i <= 6; ++i) 
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвр" + i], "Tвр" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_1_000_000_000);
				// W3 is registered as a total rather than a delta; its row value comes from
				// OnMakePresentRowEnd.
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W3"], "W3", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.None, TableFieldDataType.Double));
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяРаботы1"], "ВремяРаботы1", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяРаботы2"], "ВремяРаботы2", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяАварий1"], "ВремяАварий1", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяАварий2"], "ВремяАварий2", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
			}
		}

		/// <summary>
		/// Setting ids kept in the first round of a full refresh: the version (22975) and the
		/// serial number (22976).
		/// </summary>
		readonly static int[] onlyOldMT200ParamIds = new int[] { 22975, 22976 };

		/// <summary>
		/// True only when the version contains "200DS V" and parses to a first part of 1 and a
		/// second of at most 16. For example, a version parsed as 1.16 gives true and 1.17 gives
		/// false. An empty or blank version gives false.
		/// </summary>
		bool IsOldMT200(EquipSettingsInfo equipSettings)
		{
			var res = false;

			if (!StringHelper.IsNullOrWhiteSpace(equipSettings.Version) && equipSettings.Version.Contains("200DS V")) {
				List<int> parts = GetVersionParts(equipSettings.Version, 2, 4);
				if (parts != null && parts.Count >= 2 && parts[0] == 1 && parts[1] <= 16)
					res = true;
			}

			return res;
		}

		/// <summary>
		/// Flags accumulate, so a record with no parsed version and an empty Mode returns NoVersion
		/// and NoSettings together. Unit indices 1..8 must each be at least 1; the loop stops at
		/// the first failure, since later failures would add the same flag.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum esCheckResult = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				esCheckResult |= EquipSettingsCheckResultEnum.NoVersion;

			if (StringHelper.IsNullOrWhiteSpace(equipSettings.Mode))
				esCheckResult |= EquipSettingsCheckResultEnum.NoSettings;
			for (int i = 1; i <= 8; ++i) {
				if (equipSettings[i] < 1) { esCheckResult |= EquipSettingsCheckResultEnum.NoSettings; break; }
			}

			return esCheckResult;
		}

		/// <summary>
		/// On a full refresh, cuts the request list down to the version and serial number ids, so
		/// the first round only tells which firmware is present. Other reasons keep their requests
		/// unchanged.
		/// </summary>
		protected override void OnGetEquipSettingProcessInfo(EquipSettingProcessInfo esProcessInfo)
		{
			if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.RefreshAll) {
				esProcessInfo.Requests.RemoveAll(c => !onlyOldMT200ParamIds.Contains(c.ParamId));
			}
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
		{
			// Only the first parsed value of each response is used.
			foreach (var resp in responses) {
				ResponseData rd = ResponseData.Parse(resp);
				switch (resp.ParamId) {
					case 22975:
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;
					case 22976:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;
					case 22977:
					case 22978:
					case 22979:
					case 22980:
					case 22981:
						// Values are stored one higher than received. For example, id 22977 with
						// reply 0 lands at index 1 as 1, matching list key "1". int.Parse throws
						// on non-numeric text.
						esProcessInfo.EquipSettingsInfo[resp.ParamId - 22976] = int.Parse(rd.Values[0]) + 1;
						break;
					case 22987:
					case 22988:
					case 22989:
						// Id 22987 maps to index 22987 - 22986 + 5 = 6, and 22989 maps to 8.
						esProcessInfo.EquipSettingsInfo[resp.ParamId - 22986 + 5] = int.Parse(rd.Values[0]) + 1;
						break;
					case 22995:
						string valueToWrite = rd.Values[0];
						if (!StringHelper.IsNullOrWhiteSpace(valueToWrite)) {
							// Compares the reply with the Mode labels case-insensitively under
							// Russian culture, so a reply of "реж.б-1" is stored as "17". If no
							// label matches, FirstOrDefault yields a default pair whose Key is
							// null, and the raw text is kept.
							var mode = EquipSettings.FindByName("Mode").Values.FirstOrDefault(c => c.Value.ToLower(VspGlobal.CultureRu) == valueToWrite.ToLower(VspGlobal.CultureRu));
							if (mode.Key != null) // if found
								valueToWrite = mode.Key;
						}
						esProcessInfo.EquipSettingsInfo.Mode = valueToWrite;
						break;
				}
			}

			// Runs after the first round of a full refresh. Newer firmware gets requests for every
			// other setting, and Stage is advanced before returning so this branch is not entered
			// again. Older firmware keeps only the two ids and gets defaults instead.
			if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.RefreshAll && esProcessInfo.Stage == 0) {
				if (!IsOldMT200(esProcessInfo.EquipSettingsInfo)) {
					foreach (var ep in GetEquipSettingParams(esProcessInfo.Reason))
						if (!onlyOldMT200ParamIds.Contains(ep.ParamId)) {
							esProcessInfo.Requests.Add(GetEquipSettingRequest(ep, esProcessInfo.EquipId));
						}
					esProcessInfo.Stage++;
					return;
				} else {
					// Each unit index below 1 becomes 1, and an empty Mode becomes "1", so
					// OnCheckEquipSettings raises no NoSettings flag for them.
					for (int i = 1; i <= 8; ++i)
						if (esProcessInfo.EquipSettingsInfo[i] < 1)
							esProcessInfo.EquipSettingsInfo[i] = 1;
					if (StringHelper.IsNullOrWhiteSpace(esProcessInfo.EquipSettingsInfo.Mode))
						esProcessInfo.EquipSettingsInfo["Mode"] = "1";
				}
			}
		}

		/// <summary>
		/// For channels 1, 2, 4 and 5 whose unit setting is not 3 (tonnes), moves the shared
		/// reading from m to V and clears m. For example, with EquipSettings[1] = 2, V1 takes the
		/// value and m1 becomes null. Channel 3 is excluded because it has no V/m field in the
		/// archive.
		/// </summary>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args) 
		{
			for (int i = 1; i <= 5; ++i)
				if (i != 3 && args.EquipSettings[i] != 3) {
					args.Fields["V" + i.ToString()].Value = args.Fields["m" + i.ToString()].Value;
					args.Fields["m" + i.ToString()].Value = null;
				}
			// Version group 0 copies Tвр1 into both working times and Tвр2 into both alarm times.
			// Group 1 copies only TНС into both alarm times. Group -1 changes nothing.
			switch (OnGetVersionGroup(args.EquipSettings.Version)) {
				case 0:
					args.Fields["ВремяРаботы1"].Value = args.Fields["ВремяРаботы2"].Value = args.Fields["Tвр1"].Value;
					args.Fields["ВремяАварий1"].Value = args.Fields["ВремяАварий2"].Value = args.Fields["Tвр2"].Value;
					break;
				case 1:
					args.Fields["ВремяАварий1"].Value = args.Fields["ВремяАварий2"].Value = args.Fields["TНС"].Value;
					break;
			}
		}

		/// <summary>
		/// Derives W3 from the Mode code. Codes 2, 19, 35 and 51 copy W2. Codes 1 and 17 subtract
		/// only when both values are non-null, so W1 = 10 and W2 = 4 give 6. Code 3 copies W1.
		/// Other codes, or a Mode that is not an integer, leave W3 unchanged.
		/// </summary>
		internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
		{
			int isR;
			if (Int32.TryParse(args.EquipSettings.Mode, out isR)) {
				switch (isR) {
					case 2:
					case 19:
					case 35:
					case 51:
						args.Fields["W3"].Value = args.Fields["W2"].Value;
						break;
					case 1:
					case 17:
						if (args.Fields["W1"].Value != null && args.Fields["W2"].Value != null)
							args.Fields["W3"].Value = Convert.ToDouble(args.Fields["W1"].Value) - Convert.ToDouble(args.Fields["W2"].Value);
						break;
					case 3:
						args.Fields["W3"].Value = Convert.ToDouble(args.Fields["W1"].Value);
						break;
				}
			}
		}
		#endregion

		#region Equip events

		/// <summary>
		/// Group names are matched by prefix. For НС, mch is keyed by channel number and holds only
		/// 1, 2, 4 and 5, so a reference to channel 3 would throw. НС bits 13 to 15 and all Ошибки
		/// bits carry text without a common meaning.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("НС")) {
				var mch = MeasureChannels.ToDictionary(it => it.Number);
				args.DefineEquipEvent(0, "Расход ПР1 выше максимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mch[1]);
				args.DefineEquipEvent(1, "Расход ПР1 ниже минимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mch[1]);
				args.DefineEquipEvent(2, "Расход ПР4 выше максимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mch[4]);
				args.DefineEquipEvent(3, "Расход ПР4 ниже минимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mch[4]);
				args.DefineEquipEvent(4, "Расход ПР2 выше максимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mch[2]);
				args.DefineEquipEvent(5, "Расход ПР2 ниже минимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mch[2]);
				args.DefineEquipEvent(6, "Расход ПР5 выше максимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mch[5]);
				args.DefineEquipEvent(7, "Расход ПР5 ниже минимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mch[5]);
				args.DefineEquipEvent(8, "Расход ПР1 ниже расхода ПР2").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, mch[1], mch[2]);
				args.DefineEquipEvent(9, "Расход ПР4 ниже расхода ПР5").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, mch[4], mch[5]);
				args.DefineEquipEvent(10, "Температура ПТ4 ниже температуры ПТ5").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, mch[4], mch[5]);
				args.DefineEquipEvent(11, "Температура ПТ1 ниже температуры ПТ2").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, mch[1], mch[2]);
				args.DefineEquipEvent(12, "Напряжение сети отсутствовало").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
				args.DefineEquipEvent(13, "Отказ EEPROM");
				args.DefineEquipEvent(14, "Отказ канала температуры (любого)");
				args.DefineEquipEvent(15, "Отказ канала давления (любого)");
			} else if (args.EquipEventGroup.Name.StartsWith("Ошибки")) {
				args.DefineEquipEvent(0, "Отказ EEPROM");
				args.DefineEquipEvent(1, "Ложное значение расхода");
				args.DefineEquipEvent(2, "Отказ датчика температуры ");
				args.DefineEquipEvent(3, "Сбой интерфейса RS-485");
				args.DefineEquipEvent(4, "Ложное значение входной частоты");
				args.DefineEquipEvent(5, "Неправильно подключены ПТ");
				args.DefineEquipEvent(6, "Направление потока обратное ");
				args.DefineEquipEvent(7, "Слишком много ложных измерений");
				args.DefineEquipEvent(8, "Сбой интерфейса RS-232");
				args.DefineEquipEvent(9, "Внутренний сбой программы");
				args.DefineEquipEvent(10, "Прерывание Watch Dog");
				args.DefineEquipEvent(11, "Доступ к часам невозможен");
				args.DefineEquipEvent(12, "Элемент питания разряжен");
				args.DefineEquipEvent(13, "Неправильно подключены ПР");
				args.DefineEquipEvent(14, "Искажены данные ПР в EEPROM ");
				args.DefineEquipEvent(15, "Аппаратура не инициализирована");
			}
		}

		#endregion
		#region Software version

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return
				StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+\.[\dxX]+\.[\dxX]+") ??
				StringHelper.RegexMatch(equipSettingsInfo.Version, @"V\d+\.\d+");
		}

		#endregion
	}
}
