/*
 * Describes a metering device with two measure systems and five channels for the equipment layer
 * built on EquipTypeInfoModbus. It covers the device's measured parameters, its device settings,
 * the meaning of its status-word bits and the byte layout of its archive records. The constructor
 * builds the whole model once: settings through DefineEquipSettings, then named parameters, four
 * event groups, systems ТС1 and ТС2 with two channels each, a standalone channel 5 and nine
 * archive tables. The later overrides look these parts up by the exact names and numbers the
 * constructor assigned. Settings responses are copied into EquipSettingsInfo by parameter ID, then
 * checked, and they drive the contract day and the heat energy unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {

	//-----------------------------------------------------------------------
	public class EquipTypeInfo_TMK_N130 : EquipTypeInfoModbus
	{
		/// <summary>
		/// Parameter IDs of the nine archive tables. Each one is passed to DefineTable and is also
		/// compared with args.Table.ParamId in OnDefineTable to choose a record layout, so changing
		/// a value here changes which layout that archive gets.
		/// </summary>
		private const int HourlyArchive = 100425;
		private const int DailyArchive = 100426;
		private const int MonthlyArchive = 100427;
		private const int SummaryDailyArchive = 100428;
		private const int SummaryMonthlyArchive = 100429;
		private const int TotalDailyArchive = 100432;
		private const int TotalMonthlyArchive = 100433;
		private const int LogArchive = 100430;	//Архив внутренних событий
		private const int NsArchive = 106406;	//Архив аварийных ситуаций

		//-------------------------------------------------------------------
		public EquipTypeInfo_TMK_N130(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			DriverFileName = String.Empty;
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			// Settings are defined before any measure parameter. The ContractDay parameter below
			// reuses ID 100408, which DefineEquipSettings also registers as the UnitCode2 setting.
			DefineEquipSettings();

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			// Parameters defined without a system or channel are device-wide. Their names are the
			// keys OnDefineTable later passes to MeasureParams[...], so renaming one here needs
			// the same change there.
			DefineMeasureParam(new MeasureParam("Time", 100327, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 100408, CommonParamEnum.ContractDay));

			DefineMeasureParam(new MeasureParam("tхв", 100206, CommonParamEnum.TemperatureColdWater));
			DefineMeasureParam(new MeasureParam("Pхв", 100207, CommonParamEnum.PressureColdWater));

			// Tвкл is tied to a parameter group instead of a single common parameter and is marked
			// SetIsNoDefault. The per-system Tраб_ТС parameters below use the same TimeWork group.
			DefineMeasureParam(new MeasureParam("Tвкл", 100204, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
			DefineMeasureParam(new MeasureParam("Tвыкл", 100205, CommonParamEnum.TimeIdlePowerLack));
			// The four status words are defined with the flag true and a binary status format.
			// Each one feeds an event group defined next and an event-pair field in the archive
			// layouts.
			DefineMeasureParam(new MeasureParam("НС_апп", 100208, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("Кан_НС", 100231, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("НС_ТС", 100232, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("Флаги_вн_событий", 100431, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

			// Event groups are attached to parameters fetched by name, so the status-word
			// parameters must already exist above. The group name given here is the string
			// OnGetEquipEvents compares to fill in the bit meanings.
			DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["Кан_НС"], new EquipEventGroup("Кан_НС", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НС_ТС"], new EquipEventGroup("НС_ТС", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["Флаги_вн_событий"], new EquipEventGroup("Флаги_вн_событий", BitNumberStyleEnum.BitNumber));

			// ID tables are indexed by position. The two-element arrays use systemNumber - 1 and
			// the four-element arrays use the global channel number n - 1; for example, channel 3
			// reads paramIdsG[2] = 100213.
			int[] paramIdsQ = new int[] { 100209, 100210 };
			int[] paramIdsW = new int[] { 100220, 100221 };
			int[] paramIdsTravSystem = new int[] { 100243, 100244 };
			int[] paramIdsSchemeConsumption = new int[] { 100250, 100251 };
			int[] paramIdsG = new int[] { 100211, 100212, 100213, 100214 };
			int[] paramIdsV = new int[] { 100215, 100216, 100217, 100218 };
			int[] paramIdst = new int[] { 100233, 100234, 100235, 100236 };
			int[] paramIdsP = new int[] { 100237, 100238, 100239, 100240 };
			// paramIdsTsob is not indexed per channel. It feeds the four device-wide Tсоб_
			// parameters in the loop after channel 5.
			int[] paramIdsTsob = new int[] { 100246, 100247, 100248, 100249 };
			int[] paramIdsgm = new int[] { 100222, 100223, 100224, 100225 };
			int[] paramIdsgv = new int[] { 100226, 100227, 100228, 100229 };

			// A single channel group holds all five channels.
			MeasureChannelGroup channelGroup = new MeasureChannelGroup();
			DefineMeasureChannelGroup(channelGroup);

			// channel is reused. After the loops it holds the last per-system channel, and it is
			// then reassigned to channel 5.
			MeasureChannel channel = null;

			// Two measure systems are created, numbered 1 and 2 and named ТС1 and ТС2.
			// OnGetEquipEvents later finds them by these numbers.
			for (int systemNumber = 1; systemNumber <= 2; systemNumber++)
			{
				MeasureSystem system = new MeasureSystem(systemNumber, $"ТС{systemNumber}");
				DefineMeasureSystem(system);

				// Each system gets its own Q, W, scheme and run-time parameters, suffixed with the
				// system number: Q1, W1, Схема_1 and Tраб_ТС1 for system 1.
				DefineMeasureParam(new MeasureParam(system, "Q" + systemNumber, paramIdsQ[systemNumber - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam(system, "W" + systemNumber, paramIdsW[systemNumber - 1]));
				DefineMeasureParam(new MeasureParam(system, "Схема_" + systemNumber, paramIdsSchemeConsumption[systemNumber - 1], CommonParamEnum.SchemeConsumption));
				DefineMeasureParam(new MeasureParam(system, "Tраб_ТС" + systemNumber, paramIdsTravSystem[systemNumber - 1], CommonParamGroupEnum.TimeWork));

				for (int channelNumber = 1; channelNumber <= 2; channelNumber++)
				{
					// Channels are numbered consecutively across systems, so system 1 owns
					// channels 1 and 2 and system 2 owns 3 and 4 (system 2, channel 1 gives 1 + 1
					// * 2 = 3). These numbers are the keys used by channels[...] in
					// OnGetEquipEvents and the suffixes of G1..P4 in the archive layouts.
					int n = channelNumber + (systemNumber - 1) * 2;

					// Each of the four system channels accepts every listed scheme role, including
					// both SO_out variants. Channel 5 below accepts a narrower set.
					channel = new MeasureChannel(channelGroup, n, $"Канал {n}", system, 
						SchemeChannelTypeEnum.SO_in,
						SchemeChannelTypeEnum.SO_out,
						SchemeChannelTypeEnum.SO_out_rev,
						SchemeChannelTypeEnum.GVS_in,
						SchemeChannelTypeEnum.GVS_out,
						SchemeChannelTypeEnum.HVS,
						SchemeChannelTypeEnum.STV,
						SchemeChannelTypeEnum.Refill);
					DefineMeasureChannel(channel);

					DefineMeasureParam(new MeasureParam(channel, $"G{n}", paramIdsG[n - 1], CommonParamEnum.Weight));
					DefineMeasureParam(new MeasureParam(channel, $"V{n}", paramIdsV[n - 1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(channel, $"t{n}", paramIdst[n - 1], CommonParamEnum.Temperature));
					// The weighted-average temperature parameter is defined without a device
					// parameter ID, unlike the others in this loop. It does appear in the archive
					// layouts as t1ср_взв..t4ср_взв.
					DefineMeasureParam(new MeasureParam(channel, $"t{n}ср_взв", CommonParamEnum.TemperatureAverage));
					DefineMeasureParam(new MeasureParam(channel, $"P{n}", paramIdsP[n - 1], CommonParamEnum.Pressure));
					DefineMeasureParam(new MeasureParam(channel, $"gm{n}", paramIdsgm[n - 1], CommonParamEnum.ExpenseWeight));
					DefineMeasureParam(new MeasureParam(channel, $"gv{n}", paramIdsgv[n - 1], CommonParamEnum.ExpenseVolume));
				}
			}

			// Channel 5 belongs to no measure system (null) and is defined after the loops so it
			// gets number 5. Its V5, gv5 and Tраб_V5 parameters are used by the archive layouts,
			// and the channel itself is the target of НС_ТС event bits 18–21 and 27.
			channel = new MeasureChannel(channelGroup, 5, $"Канал {5}", null, 
				SchemeChannelTypeEnum.GVS_in,
				SchemeChannelTypeEnum.HVS,
				SchemeChannelTypeEnum.STV,
				SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(channel);

			DefineMeasureParam(new MeasureParam(channel, $"V5", 100219, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(channel, $"gv5", 100230, CommonParamEnum.ExpenseVolume));
			// Tраб_V5 uses TimeWorkChannel, while the per-system run-time parameters use the
			// TimeWork group.
			DefineMeasureParam(new MeasureParam(channel, "Tраб_V5", 100245, CommonParamEnum.TimeWorkChannel));

			// Four device-wide parameters, Tсоб_1..Tсоб_4, are attached to no system or channel,
			// using IDs 100246..100249 in order.
			for (int i = 1; i <= 4; i++)
			{
				DefineMeasureParam(new MeasureParam($"Tсоб_{i}", paramIdsTsob[i - 1]));
			}

			// Nine tables are registered. The seven time-keyed archives get an hour, day or month
			// interval, and the alarm and log archives are keyed by index with
			// ArchiveTypeEnum.None. Each table's ParamId selects its field layout in
			// OnDefineTable.
			DefineTable(new TableInfo(HourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1536));
			DefineTable(new TableInfo(DailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(MonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
			DefineTable(new TableInfo(TotalDailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(TotalMonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
			DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));
			DefineTable(new TableInfo(NsArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
			DefineTable(new TableInfo(LogArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
		}

		//-------------------------------------------------------------------
		private void DefineEquipSettings()
		{
			// Version is read-only and stored as a string. OnGetSoftwareVersion extracts the
			// software version from it.
			DefineSettings(new EquipSettingParam(100199, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// The setting keys here (Version, SerialNumber, UnitCode1..UnitCode5) and their IDs
			// must match the switch in OnProcessEquipSettingResponses, which writes responses
			// under these keys.
			DefineSettings(new EquipSettingParam(100200, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			// UnitCode1 offers codes 0 and 1. These are the same two values GetTableFieldSettings
			// maps through Units1 to GigaCalorie and GigaJoule.
			EquipSettingParam settingUnits = DefineSettings(new EquipSettingParam(100202, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
			settingUnits.values.Add("0", "Гкал");
			settingUnits.values.Add("1", "ГДж");

			// UnitCode2 is kept as a string and shares ID 100408 with the ContractDay measure
			// parameter that OnGetContractTimeInfo reads and parses.
			DefineSettings(new EquipSettingParam(100408, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день", EquipSettingParamValueTypeEnum.String));

			// In the scheme 1 list, device codes 0..26 map to scheme labels 1.1 through 6.4, so
			// code 11 is shown as 5.1.
			EquipSettingParam scheme1 = DefineSettings(new EquipSettingParam(100416, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Схема измерения 1", EquipSettingParamValueTypeEnum.List));
			scheme1.values.Add("0", "1.1");
			scheme1.values.Add("1", "1.2");
			scheme1.values.Add("2", "1.3");
			scheme1.values.Add("3", "1.4");
			scheme1.values.Add("4", "2.1");
			scheme1.values.Add("5", "2.2");
			scheme1.values.Add("6", "2.3");
			scheme1.values.Add("7", "3.1");
			scheme1.values.Add("8", "3.2");
			scheme1.values.Add("9", "4.1");
			scheme1.values.Add("10", "4.2");
			scheme1.values.Add("11", "5.1");
			scheme1.values.Add("12", "5.2");
			scheme1.values.Add("13", "5.3");
			scheme1.values.Add("14", "5.4");
			scheme1.values.Add("15", "5.5");
			scheme1.values.Add("16", "5.6");
			scheme1.values.Add("17", "5.7");
			scheme1.values.Add("18", "5.8");
			scheme1.values.Add("19", "5.9");
			scheme1.values.Add("20", "5.10");
			scheme1.values.Add("21", "5.11");
			scheme1.values.Add("22", "5.12");
			scheme1.values.Add("23", "6.1");
			scheme1.values.Add("24", "6.2");
			scheme1.values.Add("25", "6.3");
			scheme1.values.Add("26", "6.4");

			// Scheme 2 reserves code 0 for the not-used entry, which shifts every label up by one
			// compared with scheme 1 (code 12 here is 5.1, code 11 in scheme 1). The list ends at
			// 5.12 and has no 6.x schemes.
			EquipSettingParam scheme2 = DefineSettings(new EquipSettingParam(100417, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Схема измерения 2", EquipSettingParamValueTypeEnum.List));
			scheme2.values.Add("0", "Не используется");
			scheme2.values.Add("1", "1.1");
			scheme2.values.Add("2", "1.2");
			scheme2.values.Add("3", "1.3");
			scheme2.values.Add("4", "1.4");
			scheme2.values.Add("5", "2.1");
			scheme2.values.Add("6", "2.2");
			scheme2.values.Add("7", "2.3");
			scheme2.values.Add("8", "3.1");
			scheme2.values.Add("9", "3.2");
			scheme2.values.Add("10", "4.1");
			scheme2.values.Add("11", "4.2");
			scheme2.values.Add("12", "5.1");
			scheme2.values.Add("13", "5.2");
			scheme2.values.Add("14", "5.3");
			scheme2.values.Add("15", "5.4");
			scheme2.values.Add("16", "5.5");
			scheme2.values.Add("17", "5.6");
			scheme2.values.Add("18", "5.7");
			scheme2.values.Add("19", "5.8");
			scheme2.values.Add("20", "5.9");
			scheme2.values.Add("21", "5.10");
			scheme2.values.Add("22", "5.11");
			scheme2.values.Add("23", "5.12");

			// UnitCode5 is a two-choice list with codes 0 and 1 for the extra V5 channel.
			EquipSettingParam settingV5 = DefineSettings(new EquipSettingParam(100418, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Доп. канал V5", EquipSettingParamValueTypeEnum.List));
			settingV5.values.Add("0", "Нет");
			settingV5.values.Add("1", "Да");
		}

		//-------------------------------------------------------------------
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Each response is parsed and its first value is stored under the setting key that
			// matches the request's ParamId. IDs missing from the switch are skipped, and a later
			// response with the same ID overwrites the earlier value.
			foreach (RequestDef request in responses)
			{
				ResponseData response = ResponseData.Parse(request);

				int mainParamId = request.ParamId;

				switch (mainParamId)
				{
					case 100199:
						esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
						break;

					case 100200:
						// The serial number goes into TempData instead of a main settings key,
						// unlike every other case in this switch.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
						break;

					case 100202:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = response.Values[0];
						break;

					case 100408:
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = response.Values[0];
						break;

					case 100416:
						esProcessInfo.EquipSettingsInfo["UnitCode3"] = response.Values[0];
						break;

					case 100417:
						esProcessInfo.EquipSettingsInfo["UnitCode4"] = response.Values[0];
						break;

					case 100418:
						esProcessInfo.EquipSettingsInfo["UnitCode5"] = response.Values[0];
						break;
				}
			}
		}

		//-------------------------------------------------------------------
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			// Matches the stored Version text against the pattern digits.digits Ver digits.digits;
			// for example, a version text containing 2.1 Ver 1.05 fits this pattern.
			return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+");
		}

		//-------------------------------------------------------------------
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Starts as Ok and ORs in NoSettings. The flag is set once, however many of the checks
			// below fail.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// Numbered values 1 through 5 are checked. The first negative value is enough, and the
			// loop stops there.
			for (int n = 1; n <= 5; n++)
			{
				if (equipSettings[n] < 0)
				{
					result |= EquipSettingsCheckResultEnum.NoSettings;
					break;
				}
			}

			// Value 2 must also lie within 1..31, the range of a day of month. A value of 0 or 32
			// fails here even though it passed the loop above.
			if (equipSettings[2] < 1 || equipSettings[2] > 31)
			{
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}

			return result;
		}

		//-------------------------------------------------------------------
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			// Every table reports row times as the end of the interval, including the index-keyed
			// alarm and log archives.
			return TableRowTimeTypeEnum.EndOfInterval;
		}

		//-------------------------------------------------------------------
		protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
		{
			// Falls back to day 1 when the contract day is missing, is not an integer, or lies
			// outside 1..31.
			int contractDayOfMonth = 1;
			int parsedDayOfMonth;
			string contractDay = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
			if (contractDay != null && Int32.TryParse(contractDay, out parsedDayOfMonth) && parsedDayOfMonth >= 1 && parsedDayOfMonth <= 31)
			{
				// Uses the day after the stored contract day and wraps 31 to 1. A stored 15 gives
				// 16 and a stored 31 gives 1; a stored 28 gives 29 whatever the month length.
				contractDayOfMonth = parsedDayOfMonth == 31 ? 1 : parsedDayOfMonth + 1;
			}

			// Only the day varies here. The first argument is fixed at 1 and the time of day is
			// zero.
			return new ContractTimeInfo(1, contractDayOfMonth, TimeSpan.Zero);
		}

		//-------------------------------------------------------------------
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			// Fields with no Settings, or outside the ThermalEnergy unit group, go straight to the
			// base implementation.
			if (tableField.Settings != null)
			{
				if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
				{
					// Units1 selects the heat energy unit: 0 gives GigaCalorie and 1 gives
					// GigaJoule. Any other value falls through to the base result.
					switch (equipSettings.Units1)
					{
						case 0:
							return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);

						case 1:
							return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
					}
				}
			}

			return base.GetTableFieldSettings(tableField, equipSettings);
		}

		//-------------------------------------------------------------------
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// Systems and channels are keyed by Number so events can be tied to them. ToDictionary
			// throws if two share a number; the keys used below (systems 1–2, channels 1–5) are
			// the numbers the constructor assigned.
			Dictionary<int, MeasureSystem> systems = MeasureSystems.ToDictionary(it => it.Number);
			Dictionary<int, MeasureChannel> channels = MeasureChannels.ToDictionary(it => it.Number);

			// The group name decides which bit table applies. The names match the strings given to
			// EquipEventGroup in the constructor, and an unrecognised name defines no events.
			if (args.EquipEventGroup.Name == "НС_апп")
			{
				// Bits are numbered from 0 and bit 12 is left undefined. Bit 0 carries no meaning,
				// bits 1–8 are equipment failures, 9–11 are out-of-work modes and 13 is a
				// shutdown.
				args.DefineEquipEvent(0, "Сброс питания");
				args.DefineEquipEvent(1, "Системный сброс").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(2, "Отказ АЦП").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(3, "Отказ RTC").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(4, "Восстановление данных в EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(5, "Сбой данных в EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(6, "Восстановление данных в DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(7, "Сбой данных в DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(8, "Сбой данных во FLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(9, "Режим \"ПОВЕРКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent(10, "Режим \"НАСТРОЙКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent(11, "Режим \"КАЛИБРОВКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent(13, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
				return;
			}

			if (args.EquipEventGroup.Name == "Кан_НС")
			{
				// The 32 bits form eight blocks of four, one bit per channel 1–4, so bit = 4 ×
				// block + (channel − 1); for example, bit 18 is block 4, channel 3, a temperature
				// sensor failure on channels[3]. Blocks 0–2 cover flow (sensor failure, above
				// range, below range), block 3 (bits 12–15) has no meaning, blocks 4–5 cover
				// temperature and blocks 6–7 cover pressure.
				args.DefineEquipEvent(0, "Отказ ПР1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[1]);
				args.DefineEquipEvent(1, "Отказ ПР2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[2]);
				args.DefineEquipEvent(2, "Отказ ПР3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[3]);
				args.DefineEquipEvent(3, "Отказ ПР4").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[4]);
				args.DefineEquipEvent(4, "g1 > g_вп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[1]);
				args.DefineEquipEvent(5, "g2 > g_вп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[2]);
				args.DefineEquipEvent(6, "g3 > g_вп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[3]);
				args.DefineEquipEvent(7, "g4 > g_вп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[4]);
				args.DefineEquipEvent(8, "g_мин1< g1< g_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[1]);
				args.DefineEquipEvent(9, "g_мин2< g2< g_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[2]);
				args.DefineEquipEvent(10, "g_мин3< g3< g_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[3]);
				args.DefineEquipEvent(11, "g_мин4< g4< g_нп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[4]);
				args.DefineEquipEvent(12, "g1< g_мин1");
				args.DefineEquipEvent(13, "g2< g_мин2");
				args.DefineEquipEvent(14, "g3< g_мин3");
				args.DefineEquipEvent(15, "g4< g_мин4");
				args.DefineEquipEvent(16, "Отказ ПT1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[1]);
				args.DefineEquipEvent(17, "Отказ ПT2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[2]);
				args.DefineEquipEvent(18, "Отказ ПT3").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[3]);
				args.DefineEquipEvent(19, "Отказ ПT4").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[4]);
				args.DefineEquipEvent(20, "t1 > t_вп1, t1 < t_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[1]);
				args.DefineEquipEvent(21, "t2 > t_вп2, t2 < t_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[2]);
				args.DefineEquipEvent(22, "t3 > t_вп3, t3 < t_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[3]);
				args.DefineEquipEvent(23, "t4 > t_вп4, t4 < t_нп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[4]);
				args.DefineEquipEvent(24, "Отказ ПД1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[1]);	//В паспорте указано только "датчик Р1", но подразумевается, что это "Отказ ПД1"
				args.DefineEquipEvent(25, "Отказ ПД2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[2]);
				args.DefineEquipEvent(26, "Отказ ПД3").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[3]);
				args.DefineEquipEvent(27, "Отказ ПД4").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[4]);
				args.DefineEquipEvent(28, "P1 > P_вп1, Р1 < Р_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[1]);
				args.DefineEquipEvent(29, "P2 > P_вп2, Р2 < Р_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[2]);
				args.DefineEquipEvent(30, "P3 > P_вп3, Р3 < Р_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[3]);
				args.DefineEquipEvent(31, "P4 > P_вп4, Р4 < Р_нп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[4]);
				return;
			}

			if (args.EquipEventGroup.Name == "НС_ТС")
			{
				// These bits are mixed. Among bits 0–17, only 7 and 9 carry a meaning with no
				// channel, and 11 and 15 carry a meaning that links two channels (1 with 2, 3 with
				// 4). Bits 18–21 are channel 5 flow bits, 22–25 are generic events, 26 is
				// undefined, 27 stops channel 5, and 30–31 stop systems 1 and 2.
				args.DefineEquipEvent(0, "Внешнее событие 1");
				args.DefineEquipEvent(1, "Внешнее событие 2");
				args.DefineEquipEvent(2, "t1 < tхв");
				args.DefineEquipEvent(3, "t2 < tхв");
				args.DefineEquipEvent(4, "t3 < tхв");
				args.DefineEquipEvent(5, "t4 < tхв");
				args.DefineEquipEvent(6, "dt1 < 0");
				args.DefineEquipEvent(7, "dt1 < dt_нп1").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
				args.DefineEquipEvent(8, "dt2 < 0");
				args.DefineEquipEvent(9, "dt2 < dt_нп2").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
				args.DefineEquipEvent(10, "g1*Kпр > g2 > g1");
				args.DefineEquipEvent(11, "g2 > g1*Kпр").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[1], channels[2]);
				args.DefineEquipEvent(12, "g2*Kпр > g1 > g2");
				args.DefineEquipEvent(13, "g1 > g2*Kпр");
				args.DefineEquipEvent(14, "g3*Kпр > g4 > g3");
				args.DefineEquipEvent(15, "g4 > g3*Kпр").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[3], channels[4]);
				args.DefineEquipEvent(16, "g4*Kпр > g3 > g4");
				args.DefineEquipEvent(17, "g3 > g4*Kпр");
				args.DefineEquipEvent(18, "Отказ ПР5").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[5]);
				args.DefineEquipEvent(19, "g5 > g_вп5").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[5]);
				args.DefineEquipEvent(20, "g_мин5 < g5 < g_нп5").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[5]);
				args.DefineEquipEvent(21, "g5 < g_мин5");
				args.DefineEquipEvent(22, "Событие 1");
				args.DefineEquipEvent(23, "Событие 2");
				args.DefineEquipEvent(24, "Событие 3");
				args.DefineEquipEvent(25, "Событие 4");
				args.DefineEquipEvent(27, "Останов V5").DefineMeaning(CommonEventTypeEnum.Stop_Channel, channels[5]);
				args.DefineEquipEvent(28, "W1 = W1_дог");
				args.DefineEquipEvent(29, "W2 = W2_дог");
				args.DefineEquipEvent(30, "Останов ТС1").DefineMeaning(CommonEventTypeEnum.Stop_System, systems[1]);
				args.DefineEquipEvent(31, "Останов ТС2").DefineMeaning(CommonEventTypeEnum.Stop_System, systems[2]);
				return;
			}

			if (args.EquipEventGroup.Name == "Флаги_вн_событий")
			{
				// Eight plain flags with no meaning attached: six digital input signals and two
				// season flags.
				args.DefineEquipEvent(0, "Сигнал на входе DIN1");
				args.DefineEquipEvent(1, "Сигнал на входе DIN2");
				args.DefineEquipEvent(2, "Сигнал на входе DIN3");
				args.DefineEquipEvent(3, "Сигнал на входе DIN4");
				args.DefineEquipEvent(4, "Сигнал на входе DIN5");
				args.DefineEquipEvent(5, "Сигнал на входе DIN6");
				args.DefineEquipEvent(6, "Летний период");
				args.DefineEquipEvent(7, "Зимний период");
				return;
			}
		}

		//-------------------------------------------------------------------
		internal override void OnDefineTable(DefineTableEventArgs args)
		{

			// The alarm (NsArchive) and log (LogArchive) archives share the Index and Время
			// fields. After those they differ only in the names and signedness of three fields at
			// the same offsets.
			if (args.Table.ParamId == LogArchive || args.Table.ParamId == NsArchive)
			{
				//0	Index	2/-1
				//2	Время	4/-1
				//Архив аварийных ситуаций:
				//6	Тип_НС	2/ -1
				//8	Установленные_НС	4/ -1
				//12	Снятые_НС	4/ -1
				//16	16

				//Архив внутренних событий:
				//6	Индекс_и_тип_параметра	2 / -1
				//8	Старое_значение	4 / -1
				//12	Новое_значение	4 / -1
				//16	16

				args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
				// Время is declared without a RealDeviceDataType, unlike the fields that follow.
				args.Fields.Add(new TableFieldInfo("Время", new TableFieldDataType(typeof(DateTime))));

				if (args.Table.ParamId == NsArchive)
				{
					// NsArchive fields are unsigned: a 2-byte UInt16 followed by two 4-byte UInt32
					// words.
					args.Fields.Add(new TableFieldInfo("Тип_НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 6)));
					args.Fields.Add(new TableFieldInfo("Установленные_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 8)));
					args.Fields.Add(new TableFieldInfo("Снятые_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 12)));
				}
				else
				{
					// Log fields use signed Int32 for the old and new values, so a raw 0xFFFFFFFF
					// reads as −1 here rather than 4294967295.
					args.Fields.Add(new TableFieldInfo("Индекс_и_тип_параметра", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 6)));
					args.Fields.Add(new TableFieldInfo("Старое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 8)));
					args.Fields.Add(new TableFieldInfo("Новое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 12)));
				}

				// Returning here keeps the alarm and log archives from getting the Time field and
				// the measurement layouts below.
				return;
			}

			//Время	Tвкл	Tвыкл	Q1	Q2	G1	G2	G3	G4	V1	V2	V3	V4	t1	t2	t3	t4	t1ср_взв	t2ср_взв	t3ср_взв	t4ср_взв	P1	P2	P3	P4	tхв	Pхв	Схема_1 / Схема_2

			args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

			// The hourly, daily, monthly and both summary archives share one measurement layout.
			// Hourly records store Tвкл and Tвыкл as one byte each at 4 and 5, while the others
			// use two bytes at 4 and 6. As a result, every later hourly offset is 2 less: Q1 is at
			// 13 in hourly records and at 15 otherwise.
			if (args.Table.ParamId == HourlyArchive || args.Table.ParamId == DailyArchive || args.Table.ParamId == MonthlyArchive || args.Table.ParamId == SummaryDailyArchive || args.Table.ParamId == SummaryMonthlyArchive)
			{
				if (args.Table.ParamId == HourlyArchive)
				{
					// Operating and idle times are read as raw minutes and registered through
					// DefineMakeTotal instead of Fields.Add.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 4)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 5)));
				}
				else
				{
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 4)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 6)));
				}

				if (args.Table.ParamId == HourlyArchive)
				{
					// Temperatures are raw Int16 hundredths of a degree, so a raw 2345 becomes
					// 23.45 °C and a raw −150 becomes −1.5 °C. The cold-water pressure is divided
					// by the base constant ZeroValue_1_000.
					args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 6)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 8)));
				}
				else
				{
					args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 8)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 10)));
				}

				// НС_апп is read as a 2-byte word into a UInt32 field, and Флаги_вн_событий as a
				// single byte. Both are registered with DefineEventPair, the same call used for
				// Кан_НС and НС_ТС further down.
				args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 10 : 12)));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Флаги_вн_событий"], "Флаги_вн_событий", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, args.Table.ParamId == HourlyArchive ? 12 : 14)));
				// Q1..V5 are 4-byte floats at offsets 4 apart. In hourly records they run Q1 at
				// 13, Q2 at 17 and so on to V5 at 53; in the other archives each is 2 higher.
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 13 : 15)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 17 : 19))); ;
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 21 : 23)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 25 : 27)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 29 : 31)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 33 : 35)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 37 : 39)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 41 : 43)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 45 : 47)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 49 : 51)));
				args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == HourlyArchive ? 53 : 55)));

				// t1–t4 and their weighted averages are Int16 values divided by 100, as with tхв.
				// P1–P4 are UInt16, unlike the signed Int16 Pхв, so a raw 0xFFFF reads as 65535
				// before division.
				args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 57 : 59)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 59 : 61)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 61 : 63)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 63 : 65)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t1ср_взв"], "t1ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 65 : 67)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t2ср_взв"], "t2ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 67 : 69)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t3ср_взв"], "t3ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 69 : 71)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["t4ср_взв"], "t4ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 71 : 73)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 73 : 75)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 75 : 77)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 77 : 79)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 79 : 81)));

				// Схема_1 and Схема_2 take one byte each, at 81 and 82 in hourly records and at 83
				// and 84 otherwise.
				args.Fields.Add(new TableFieldInfo(MeasureParams["Схема_1"], "Схема_1", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, args.Table.ParamId == HourlyArchive ? 81 : 83)));
				args.Fields.Add(new TableFieldInfo(MeasureParams["Схема_2"], "Схема_2", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, args.Table.ParamId == HourlyArchive ? 82 : 84)));

				// The two 4-byte status words end at 91 in hourly records and at 93 otherwise,
				// which is where the time counters start.
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Кан_НС"], "Кан_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, args.Table.ParamId == HourlyArchive ? 83 : 85)));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_ТС"], "НС_ТС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, args.Table.ParamId == HourlyArchive ? 87 : 89)));

				// Event and run-time counters take 1 byte each at 91–97 in hourly records, and 2
				// bytes each at 93, 95 … 105 otherwise, all in minutes.
				if (args.Table.ParamId == HourlyArchive)
				{
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 91)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 92)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 93)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 94)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС1"], "Tраб_ТС1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 95)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС2"], "Tраб_ТС2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 96)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_V5"], "Tраб_V5", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 97)));
				}
				else
				{
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 93)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 95)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 97)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 99)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС1"], "Tраб_ТС1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 101)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС2"], "Tраб_ТС2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 103)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_V5"], "Tраб_V5", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 105)));
				}
			}

			// Cumulative _итог fields sit at fixed offsets 109 to 185, 4 bytes each. Total
			// archives reach this block without the measurement layout above, so their records
			// yield Time plus these twenty fields; summary archives get both blocks, and hourly
			// records never get this block.
			if (args.Table.ParamId == TotalDailyArchive || args.Table.ParamId == TotalMonthlyArchive || args.Table.ParamId == SummaryDailyArchive || args.Table.ParamId == SummaryMonthlyArchive)
			{
				// Time counters are UInt32 values registered through DefineMakeDelta with
				// ZeroValue_UInt32 as the second argument, while the float quantities pass
				// 200000000 instead. Each _итог field maps to the same measure parameter as its
				// interval field.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 109)), ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 113)), ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 117)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q2"], "Q2_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 121)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 125)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 129)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G3"], "G3_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 133)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G4"], "G4_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 137)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 141)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 145)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 149)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 153)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 157)), 200000000);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 161)), ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 165)), ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 169)), ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 173)), ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_ТС1"], "Tраб_ТС1_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 177)), ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_ТС2"], "Tраб_ТС2_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 181)), ZeroValue_UInt32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_V5"], "Tраб_V5_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 185)), ZeroValue_UInt32);
			}
		}
	}
}
