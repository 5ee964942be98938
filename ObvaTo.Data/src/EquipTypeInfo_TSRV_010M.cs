using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Describes one heat and water meter model: its settings, two heating systems, five channels,
	/// three archives, the heat figure derived per operating mode, and the device's event bit
	/// meanings.
	/// </summary>
	public sealed class EquipTypeInfo_TSRV_010M : EquipTypeInfoGallezaBitbus
	{
		#region Construction

		internal EquipTypeInfo_TSRV_010M(EquipTypeInfoSettings settings)
			: base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			DriverFileName = "Tsrv010m.dll";

			SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			#region EquipSettingParams - Настройки прибора

			// Версия контроллера
			{
				// The single list entry is the only version text offered. OnGetVersionGroup
				// accepts any version whose first two parts are 20 and 19.
				var s = DefineSettings(new EquipSettingParam(0x8740, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
				s.values.Add("ВЗЛЁТ ТСРВ-010М 20.19.00.00", "с 20.19.01.18 и выше");
			}

			//Единицы измерения объема и расхода  канала 1 - 5
			{
				var c1 = DefineSettings(new EquipSettingParam(0x8748, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения объема и расхода канал 1", EquipSettingParamValueTypeEnum.List));
				c1.values.Add("1", "л, л/мин");
				c1.values.Add("2", "м3, м3/час");
				c1.values.Add("3", "т, т/час");
				var c2 = DefineSettings(new EquipSettingParam(0x8749, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема и расхода канал 2", EquipSettingParamValueTypeEnum.List));
				c2.values.Add("1", "л, л/мин");
				c2.values.Add("2", "м3, м3/час");
				c2.values.Add("3", "т, т/час");
				var c3 = DefineSettings(new EquipSettingParam(0x874A, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения объема и расхода канал 3", EquipSettingParamValueTypeEnum.List));
				c3.values.Add("1", "л, л/мин");
				c3.values.Add("2", "м3, м3/час");
				c3.values.Add("3", "т, т/час");
				var c4 = DefineSettings(new EquipSettingParam(0x874B, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения объема и расхода канал 4", EquipSettingParamValueTypeEnum.List));
				c4.values.Add("1", "л, л/мин");
				c4.values.Add("2", "м3, м3/час");
				c4.values.Add("3", "т, т/час");
				var c5 = DefineSettings(new EquipSettingParam(0x874C, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Единицы измерения объема и расхода канал 5", EquipSettingParamValueTypeEnum.List));
				c5.values.Add("1", "л, л/мин");
				c5.values.Add("2", "м3, м3/час");
				c5.values.Add("3", "т, т/час");
			}

			// Единицы измерения тепла и мощности
			{
				var c6 = DefineSettings(new EquipSettingParam(0x8750, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепла и мощности канал 1", EquipSettingParamValueTypeEnum.List));
				c6.values.Add("1", "ГДж, ГДж/час");
				c6.values.Add("2", "МВт*ч, МВт");
				c6.values.Add("3", "Гкал, Гкал/час");
				var c7 = DefineSettings(new EquipSettingParam(0x8751, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепла и мощности канал 2", EquipSettingParamValueTypeEnum.List));
				c7.values.Add("1", "ГДж, ГДж/час");
				c7.values.Add("2", "МВт*ч, МВт");
				c7.values.Add("3", "Гкал, Гкал/час");
				var c8 = DefineSettings(new EquipSettingParam(0x8752, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Единицы измерения тепла и мощности канал 3", EquipSettingParamValueTypeEnum.List));
				c8.values.Add("1", "ГДж, ГДж/час");
				c8.values.Add("2", "МВт*ч, МВт");
				c8.values.Add("3", "Гкал, Гкал/час");
			}

			//Режим рaботы
			{
				var mode = DefineSettings(new EquipSettingParam(0x8763, EquipSettingParamPurposeEnum.All, null, "Mode", "Режим работы", EquipSettingParamValueTypeEnum.List));
				// The Mode list is ordered by value, so the letter grouping of the insertion order
				// is not what is shown.
				mode.ValuesOrder = EquipSettingValueOrder.ByValue;
				mode.values.Add("3", "Реж.A-0");
				mode.values.Add("19", "Реж.A-1");
				mode.values.Add("35", "Реж.A-2");
				mode.values.Add("51", "Реж.A-3");
				mode.values.Add("67", "Реж.A-4");
				mode.values.Add("83", "Реж.A-5");
				mode.values.Add("99", "Реж.A-6");
				mode.values.Add("1", "Реж.Б-0");
				mode.values.Add("17", "Реж.Б-1");
				mode.values.Add("33", "Реж.Б-2");
				mode.values.Add("49", "Реж.Б-3");
				mode.values.Add("65", "Реж.Б-4");
				mode.values.Add("81", "Реж.Б-5");
				mode.values.Add("2", "Реж.В-0");
				mode.values.Add("18", "Реж.В-1");
				mode.values.Add("34", "Реж.В-2");
				mode.values.Add("113", "Реж.В-6");
				mode.values.Add("114", "Реж.В-7");
			}

			DefineSettings(new EquipSettingParam(0x8741, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			//Единицы измерения тепла и мощности канала 4
			{
				var c9 = DefineSettings(new EquipSettingParam(0x8753, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Единицы измерения тепла и мощности канал 4", EquipSettingParamValueTypeEnum.List));
				c9.values.Add("1", "ГДж, ГДж/час");
				c9.values.Add("2", "МВт*ч, МВт");
				c9.values.Add("3", "Гкал, Гкал/час");
			}
			#endregion

			#region Схемы системы учета и узлы

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			#endregion

			#region Сопоставления для групп MeasureParamInfo

			int[] mapWaterWeightPvs = new[] { 0x8728, 0x8729, 0x872A, 0x872B, 0x872C };
			int[] mapTemperaturePvs = new[] { 0x876C, 0x876D, 0x876E, 0x876F, 0x8770 };
			int[] mapPressurePvs = new[] { 0x8759, 0x875A, 0x875B, 0x875C, 0x875D };
			int[] mapExpenseWeightF = new[] { 0x872D, 0x872E, 0x872F, 0x8730, 0x8731 };
			// Channel 3 has a 0 here because the F parameter is never defined for it (see isPw
			// below). The array still needs five entries so the index n - 1 lines up.
			int[] mapExpenseVolumeF = new[] { 0x86CF, 0x86D0, 0, 0x86D1, 0x86D2 };
			int[] mapStatusWordChannel = new[] { 0x86CA, 0x86CB, 0x86CC, 0x86CD, 0x86CE };

			#endregion

			#region Общие параметры измерений

			DefineMeasureParam(new MeasureParam("Time", 0x873F, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("Pхв", 0x8776, CommonParamEnum.PressureColdWater, CommonParamEnum.SetDataPressureColdWater));
			DefineMeasureParam(new MeasureParam("tхв", 0x8777, CommonParamEnum.TemperatureColdWater, CommonParamEnum.SetDataTemperatureColdWater));
			// The low bit is shown at the left of the bit string. Event numbers in
			// OnGetEquipEvents count from that bit.
			DefineMeasureParam(new MeasureParam("Ошибки", 0x873B, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam("НС", 0x873C, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
			// СС has no register address of its own, unlike the per-channel СС1 to СС5.
			DefineMeasureParam(new MeasureParam("СС", CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));

			#endregion

			#region Группы систем измерения

			#region Объекты параметров измерений систем -

			// W3 is defined once at device level, outside the per-system loop, because it combines
			// W1 and W2.
			DefineMeasureParam(new MeasureParam("W3", CommonParamGroupEnum.ThermalEnergyConsumed));
			for (int n = 1; n <= 2; n++)
			{
				var s = new MeasureSystem(n, string.Format("ТС{0}", n));
				DefineMeasureSystem(s);

				#region Параметры архивов

				DefineMeasureParam(new MeasureParam(s, "W" + n, CommonParamGroupEnum.ThermalEnergyConsumed));
				if (n == 1)
				{
					DefineMeasureParam(new MeasureParam(s, "Tвр3", 0x8744));
					DefineMeasureParam(new MeasureParam(s, "Tвр4", 0x8745));
					// These share addresses 0x8744 and 0x8745 with Tвр3 and Tвр4. They are the
					// system-level views that OnMakePresentRowBegin fills from those columns.
					DefineMeasureParam(new MeasureParam("ВремяРаботы" + n, 0x8744, CommonParamGroupEnum.TimeWork));
					DefineMeasureParam(new MeasureParam("ВремяАварий" + n, 0x8745, CommonParamGroupEnum.TimeIdle));
				}
				else
				{
					DefineMeasureParam(new MeasureParam(s, "Tвр5", 0x8746));
					DefineMeasureParam(new MeasureParam(s, "Tвр6", 0x8747));
					// System 2 uses the next register pair, 0x8746 and 0x8747, as Tвр5 and Tвр6.
					DefineMeasureParam(new MeasureParam("ВремяРаботы" + n, 0x8746, CommonParamGroupEnum.TimeWork));
					DefineMeasureParam(new MeasureParam("ВремяАварий" + n, 0x8747, CommonParamGroupEnum.TimeIdle));
				}
				#endregion
			}

			#endregion

			#endregion

			#region Группы каналов измерения

			var cg1 = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
			DefineMeasureChannelGroup(cg1);

			#region MeasureChannels (Каналы измерений), MeasureParams (Параметры измерений) каналов -

			for (int n = 1; n <= 5; n++)
			{
				//	Канал типа "Пищевая вода" имеет другой набор параметров
				bool isPw = n == 3;
				var c = new MeasureChannel(cg1, n, string.Format("Канал {0}", n), isPw, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				DefineMeasureChannel(c);

				#region Параметры архивов

				DefineMeasureParam(new MeasureParam(c, "m" + n, mapWaterWeightPvs[n - 1], CommonParamEnum.Weight));
				DefineMeasureParam(new MeasureParam(c, "V" + n, mapWaterWeightPvs[n - 1], CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(c, "t" + n, mapTemperaturePvs[n - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(c, "P" + n, mapPressurePvs[n - 1], CommonParamEnum.Pressure));
				DefineMeasureParam(new MeasureParam(c, "QF" + n, mapExpenseWeightF[n - 1], CommonParamEnum.ExpenseWeight, CommonParamEnum.ExpenseVolume));
				// Channel 3 gets no F parameter, so no code may look up "F3".
				if (!isPw)
					DefineMeasureParam(new MeasureParam(c, "F" + n, mapExpenseVolumeF[n - 1], CommonParamEnum.ExpenseVolume));
				// Each channel status word gets its own event group, "СС" plus the number.
				// OnGetEquipEvents parses that number back out of the name.
				DefineMeasureParam(new MeasureParam(c, "СС" + n, mapStatusWordChannel[n - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
				DefineEquipEventGroup(MeasureParams["СС" + n], new EquipEventGroup("СС" + n, BitNumberStyleEnum.BitNumber));

				#endregion
			}

			#endregion

			#endregion

			#region Архивы

			DefineTable(new TableInfo(0x8769, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1428, 42));
			DefineTable(new TableInfo(0x876A, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 40));
			// The monthly archive is tied to the daily one, so the daily table has to be defined
			// first for Tables[0x876A] to exist.
			DefineTable(new TableInfo(0x876B, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 40), Tables[0x876A]);

			#endregion

			#region VersionAlgorithm & SerialNumberAlgorithm

			VersionAlgorithm = EquipTypeCategoryEnum.BitBus;
			// The version and serial number are located by BitBus positions rather than by the
			// setting registers above.
			VersionPositions = new[] { 0xFF, 0x00 };

			SerialNumberAlgorithm = EquipTypeCategoryEnum.BitBus;
			SerialNumberPositions = new[] { 0xFF, 0x0A };

			#endregion
		}

		#endregion

		#region EquipTypeInfo

		protected override int OnGetVersionGroup(string version)
		{
			var parts = GetVersionParts(version, 2, 4);
			if (parts != null)
			{
				if (parts[0] == 20 && parts[1] == 19)
					return 0;
			}
			return -1;
		}

		public override int GetFirstStage()
		{
			return 2;
		}

		#region OnCheckEquipSettings

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var result = EquipSettingsCheckResultEnum.Ok;

			// An unrecognised version is flagged but does not stop the unit checks below.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// A negative unit slot means that unit setting has not been filled from the device.
			// All nine slots must be present, or the settings count as missing.
			if (equipSettings.Units1 < 0 || equipSettings.Units2 < 0 || equipSettings.Units3 < 0 || equipSettings.Units4 < 0 || equipSettings.Units5 < 0 || equipSettings.Units6 < 0 || equipSettings.Units7 < 0 || equipSettings.Units8 < 0 || equipSettings.Units9 < 0)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		#endregion

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var r in responses)
			{
				var responseData = ResponseData.Parse(r);
				switch (r.ParamId)
				{

					case 0x8740:
						esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
						break;
					case 0x8741:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
						break;
					case 0x8748:
					case 0x8749:
					case 0x874A:
					case 0x874B:
					case 0x874C:
						// The five volume unit registers are consecutive, so ParamId - 0x8747
						// gives slots 1 to 5. For example, 0x874A gives slot 3. The device code is
						// stored plus one so that it matches the list keys "1" to "3": a raw 0 is
						// stored as 1, meaning litres.
						esProcessInfo.EquipSettingsInfo[r.ParamId - 0x8747] = int.Parse(responseData.Values[0]) + 1;
						break;

					case 0x8750:
					case 0x8751:
					case 0x8752:
					case 0x8753:
						// The heat unit registers 0x8750 to 0x8753 go to slots 6 to 9, after the
						// five volume slots. For example, 0x8752 gives 3 + 5 = 8. Keep this offset
						// in step with Units6 to Units9 in OnCheckEquipSettings.
						esProcessInfo.EquipSettingsInfo[r.ParamId - 0x874F + 5] = int.Parse(responseData.Values[0]) + 1;
						break;

					case 0x8763:
						var valueToWrite = responseData.Values[0];
						if (!string.IsNullOrWhiteSpace(valueToWrite))
						{
							// The mode reply may arrive as its display label rather than its
							// numeric key. In that case it is matched case-insensitively against
							// the Mode list labels (Russian culture) and replaced by the key that
							// OnMakePresentRowEnd parses. An unmatched value is stored as
							// received.
							var mode = EquipSettings.FindByName("Mode").Values.FirstOrDefault(c => c.Value.ToLower(VspGlobal.CultureRu) == valueToWrite.ToLower(VspGlobal.CultureRu));
							// FirstOrDefault on a dictionary returns a pair with a null Key when
							// nothing matches, so a null Key here means "no label matched".
							if (mode.Key != null)
								valueToWrite = mode.Key;
						}
						esProcessInfo.EquipSettingsInfo.Mode = valueToWrite;
						break;

					// These replies are accepted and deliberately produce no setting.
					case 0x8742:
						break;
					case 0x8743:
						break;
					case 0x8744:
						break;
					case 0x8745:
						break;
					case 0x8746:
						break;
					case 0x8747:
						break;
					case 0x874D:
						break;
					case 0x874E:
						break;
					case 0x874F:
						break;
				}
			}
		}

		#endregion

		#region Необходимые переоопределения

		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 0x8769: // Архив часовой
				case 0x876A: // Архив суточный

				case 0x876B: // Архив месячный

					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					
					// The counter values are stored as deltas between rows. The max value gives
					// the point at which the device counter wraps, so that a wrap is not read as a
					// negative delta.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m1"], "m1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m2"], "m2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m4"], "m4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m5"], "m5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000);
					
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000);

					// Temperatures are archived in hundredths of a degree. For example, a raw 6543
					// becomes 65.43 °C.
					args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["t5"], "t5", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));

					args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));

					// Pressures are scaled down by ZeroValue_1_000 to get megapascals.
					args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));

					args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));

					// Tвр1 and Tвр2 are archive columns with no measure parameter bound to them.
					// Only Tвр3 to Tвр6 map to the system parameters defined in the constructor.
					for (int n = 1; n <= 6; n++)
						args.DefineMakeDelta(new TableFieldInfo(n <= 2 ? null : MeasureParams["Tвр" + n], "Tвр" + n, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);

					// The СС event pair is read only from the hourly archive. The daily and
					// monthly archives carry only НС.
					if (args.Table.ParamId == 0x8769)
						args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "CC", TableFieldDataType.UInt32));

					// W3 has no column of its own in the device archives. It is a total that
					// OnMakePresentRowEnd fills from W1 and W2 according to the mode.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W3"], "W3", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.None, TableFieldDataType.Double));

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяРаботы1"], "ВремяРаботы1", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяРаботы2"], "ВремяРаботы2", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяАварий1"], "ВремяАварий1", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяАварий2"], "ВремяАварий2", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
					break;
			}
		}

		internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
		{
			
			int mode;
			
			if (int.TryParse(args.EquipSettings.Mode, out mode))
			{
				// The case labels are the decimal mode keys from the Mode list written in hex. For
				// example, 0x13 is 19, which is A-1. A mode not listed here leaves W3 unset.
				switch (mode)
				{
					case 0x0002: //В-0
					case 0x0013:
					case 0x0022: //В-2
					case 0x0023:
					case 0x0033:
					case 0x0051: //Б-5
					case 0x0053:
					case 0x0063:
						// In these modes the consumed heat is taken as W2 alone.
						args.Fields["W3"].Value = args.Fields["W2"].Value;
						break;
					case 0x0043:
						// In mode A-4 the consumed heat is W2 - W1. For example, W2 = 150 and W1 =
						// 40 give W3 = 110. W3 is set only when both values are present.
						if (args.Fields["W1"].Value != null && args.Fields["W2"].Value != null)
							args.Fields["W3"].Value = Convert.ToDouble(args.Fields["W2"].Value) - Convert.ToDouble(args.Fields["W1"].Value);
						break;
					case 0x0001: //Б-0
					case 0x0011: //Б-1
					case 0x0041: //Б-4
						// In modes Б-0, Б-1 and Б-4 the sign is reversed: W3 = W1 - W2. For
						// example, W1 = 150 and W2 = 40 give 110.
						if (args.Fields["W1"].Value != null && args.Fields["W2"].Value != null)
							args.Fields["W3"].Value = Convert.ToDouble(args.Fields["W1"].Value) - Convert.ToDouble(args.Fields["W2"].Value);
						break;
					case 0x0003:
						args.Fields["W3"].Value = Convert.ToDouble(args.Fields["W1"].Value);
						break;
				}
			}
		}

		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			for (var n = 1; n <= 5; n++)
				if (n != 3 && args.EquipSettings[n] != 3)
				{
					// m and V are declared with the same register address (mapWaterWeightPvs), so
					// only the unit setting tells which of the two the value is.
					args.Fields["V" + n].Value = args.Fields["m" + n].Value;
					args.Fields["m" + n].Value = null;
				}
			// The working and alarm times are copied from the Tвр3 to Tвр6 columns only for a
			// recognised version group.
			var v = OnGetVersionGroup(args.EquipSettings.Version);
			if (v == 0)
			{
				args.Fields["ВремяРаботы1"].Value = args.Fields["Tвр3"].Value;
				args.Fields["ВремяАварий1"].Value = args.Fields["Tвр4"].Value;
				args.Fields["ВремяРаботы2"].Value = args.Fields["Tвр5"].Value;
				args.Fields["ВремяАварий2"].Value = args.Fields["Tвр6"].Value;
			}
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				// Events are bound to channels by number. Channel 3 is never referenced in this
				// group.
				var map = MeasureChannels.ToDictionary(it => it.Number);

				args.DefineEquipEvent(0, "Расход теплоносителя в ТР 1 выше уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, map[1]);
				args.DefineEquipEvent(1, "Расход  теплоносителя в ТР 1 ниже уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, map[1]);
				args.DefineEquipEvent(2, "Расход теплоносителя в ТР 4 выше уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, map[4]);
				args.DefineEquipEvent(3, "Расход  теплоносителя в ТР 4 ниже уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, map[4]);
				args.DefineEquipEvent(4, "Расход теплоносителя в ТР 2 выше уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, map[2]);
				args.DefineEquipEvent(5, "Расход  теплоносителя в ТР 2 ниже уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, map[2]);
				args.DefineEquipEvent(6, "Расход теплоносителя в ТР 5 выше уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, map[5]);
				args.DefineEquipEvent(7, "Расход  теплоносителя в ТР 5 ниже уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, map[5]);
				args.DefineEquipEvent(8, "Расход  теплоносителя в ТР 1 ниже расхода  теплоносителя в ТР 2").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, map[1], map[2]);
				args.DefineEquipEvent(9, "Расход  теплоносителя в ТР 4 ниже расхода  теплоносителя в ТР 5").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, map[4], map[5]);
				args.DefineEquipEvent(10, "Температура ПТ4 ниже температуры  ПТ5").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, map[4], map[5]);
				args.DefineEquipEvent(11, "Температура ПТ1 ниже температуры  ПТ2").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, map[1], map[2]);
				args.DefineEquipEvent(12, "Напряжение сети отсутствовало").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
				args.DefineEquipEvent(13, "Расход теплоносителя в ТР2 в зоне метрологического захода");
				args.DefineEquipEvent(14, "Отказ канала температуры");
				args.DefineEquipEvent(15, "Расход теплоносителя в ТР5 в зоне метрологического захода");
				// Bits 16 and 17 carry the same texts and meanings as bits 8 and 9.
				args.DefineEquipEvent(16, "Расход  теплоносителя в ТР 1 ниже расхода  теплоносителя в ТР 2").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, map[1], map[2]);
				args.DefineEquipEvent(17, "Расход  теплоносителя в ТР 4 ниже расхода  теплоносителя в ТР 5").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, map[4], map[5]);
			}
			else
				if (args.EquipEventGroup.Name == "СС")
			{
				var map = MeasureChannels.ToDictionary(it => it.Number);

				args.DefineEquipEvent(0, "Отказ датчика расхода 1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, map[1]);
				args.DefineEquipEvent(1, "Отказ датчика расхода 2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, map[2]);
				args.DefineEquipEvent(2, "Отказ датчика расхода 4").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, map[4]);
				args.DefineEquipEvent(3, "Отказ датчика расхода 5").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, map[5]);
				args.DefineEquipEvent(4, "Отказ датчика температуры 1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, map[1]);
				args.DefineEquipEvent(5, "Отказ датчика температуры 2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, map[2]);
				args.DefineEquipEvent(6, "Отказ датчика температуры 4").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, map[4]);
				args.DefineEquipEvent(7, "Отказ датчика температуры 5").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, map[5]);
				args.DefineEquipEvent(8, "Отказ датчика давления 1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, map[1]);
				args.DefineEquipEvent(9, "Отказ датчика давления 2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, map[2]);
				args.DefineEquipEvent(10, "Отказ датчика давления 4").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, map[4]);
				args.DefineEquipEvent(11, "Отказ датчика давления 5").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, map[5]);
			}
			else
				if (args.EquipEventGroup.Name.StartsWith("СС"))
			{
				var channelNumber = int.Parse(args.EquipEventGroup.Name.Remove(0, 2));
				// Per-channel group names are "СС" followed by the channel number, so removing the
				// first two characters leaves the number. For example, "СС4" gives channel 4.
				var channel = channelNumber == 0 ? null : measureChannels.First(it => it.Number == channelNumber);

				args.DefineEquipEvent(0, "Отказ датчика расхода").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
				args.DefineEquipEvent(1, "Отказ датчика температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channel);
				args.DefineEquipEvent(2, "Отказ датчика давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channel);
			}
			else
				if (args.EquipEventGroup.Name.StartsWith("Ошибки"))
			{
				args.DefineEquipEvent(0, "Отказ EEPROM");
				args.DefineEquipEvent(1, "Ложное значение расхода");
				args.DefineEquipEvent(2, "Отказ датчика температуры");
				args.DefineEquipEvent(3, "Сбой интерфейса RS-485");
				args.DefineEquipEvent(4, "Ложное значение входной частоты");
				args.DefineEquipEvent(5, "Неправильно подключены ПТ");
				args.DefineEquipEvent(6, "Направление потока обратное");
				args.DefineEquipEvent(7, "Слишком много ложных измерений");
				args.DefineEquipEvent(8, "Сбой интерфейса RS-232");
				args.DefineEquipEvent(9, "Внутренний сбой программы");
				args.DefineEquipEvent(10, "Прерывание Watch Dog");
				args.DefineEquipEvent(11, "Доступ к часам невозможен");
				args.DefineEquipEvent(12, "Элемент питания разряжен");
				args.DefineEquipEvent(13, "Неправильно подключены ПР");
				args.DefineEquipEvent(14, "Искажены данные ПР в EEPROM");
				args.DefineEquipEvent(15, "Аппаратура не инициализирована");
			}
		}

		#endregion
	}
}
