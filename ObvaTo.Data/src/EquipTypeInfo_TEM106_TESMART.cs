/*
 * Describes a six-system heat meter with seven measurement inputs to the ObvaTo data layer: how it
 * connects, which bus addresses it accepts, which settings and parameters it has, and how its
 * hourly, daily and monthly archive records are laid out. The constructor builds the model. It
 * adds the systems and their computed values, then the input channels and their measured values,
 * then the status-bit event groups, then the archive tables. Later, device replies to settings
 * requests are copied into the settings store by parameter id. OnCheckEquipSettings then flags a
 * version it does not recognise or settings that are absent. The status and event methods share
 * group names of the form "error" plus a number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// ТЭМ-106 (ТЭСМАРТ)
	/// </summary>
	public sealed class EquipTypeInfo_TEM106_TESMART : EquipTypeInfo
	{
		#region Constructors...
		/// <summary>
		/// The order matters here: the event-group loop and the day and month tables look up
		/// objects by name or id, so parameters and the hour table must exist before those lookups
		/// run.
		/// </summary>
		internal EquipTypeInfo_TEM106_TESMART(EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.Custom)
		{
			//--- Возможности прибора...
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			//--- Сетевой адрес прибора...
			DefaultBusAddress = 1;

			//--- Связь...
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

			//--- Настройки прибора...
			DefineEquipSettings();

			//--- Схемы...
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			//--- Ид параметров...
			int[] Id_V = new int[] { 112526, 112527, 112528, 112529, 112530, 112531 };
			int[] Id_M = new int[] { 112532, 112533, 112534, 112535, 112536, 112537 };
			int[] Id_Q = new int[] { 112538, 112539, 112540, 112541, 112542, 112543 };
			int[] Id_Tнараб = new int[] { 112546, 112547, 112548, 112549, 112550, 112551 };
			int[] Id_TGmin = new int[] { 112552, 112553, 112554, 112555, 112556, 112557 };
			int[] Id_TGmax = new int[] { 112558, 112559, 112560, 112561, 112562, 112563 };
			int[] Id_Tdt = new int[] { 112564, 112565, 112566, 112567, 112568, 112569 };
			int[] Id_Tош = new int[] { 112570, 112571, 112572, 112573, 112574, 112575 };

			// Id_mt and Id_mp each hold seven ids. Only temperature uses the seventh entry,
			// because pressure is defined for channels 1 to 6 only.
			int[] Id_mt = new int[] { 112482, 112483, 112484, 112485, 112486, 112487, 112488 };
			int[] Id_mp = new int[] { 112489, 112490, 112491, 112492, 112493, 112494, 112495 };
			int[] Id_Gm = new int[] { 112496, 112497, 112498, 112499, 112500, 112501 };
			int[] Id_Gv = new int[] { 112502, 112503, 112504, 112505, 112506, 112507 };

			//--- Отдельные параметры...
			//--- Текущие значения...
			DefineMeasureParam(new MeasureParam("Time", 112576, CommonParamEnum.DateTime));
			// Id 112592 is also the id of the ReportingDay setting, so the contract-day value and
			// that setting refer to the same device register.
			DefineMeasureParam(new MeasureParam("ContractDay", 112592, CommonParamEnum.ContractDay));
			DefineMeasureParam(new MeasureParam("Qall", 112544));
			// SetIsNoDefault marks the total operating time differently from the per-system Tнараб
			// values defined in the loop.
			DefineMeasureParam(new MeasureParam("Tраб", 112545, CommonParamGroupEnum.TimeWork).SetIsNoDefault());

			//--- Каналы...
			for (int i = 1; i <= 6; i++)
			{
				// Systems are numbered 1 to 6, and each array index is i - 1. For example, system
				// 3 takes Id_Q[2] = 112540 for Q3.
				var msys = new MeasureSystem(i, "ТС" + i.ToString());
				DefineMeasureSystem(msys);

				//--- Рассчетные параметры СО...
				DefineMeasureParam(new MeasureParam(msys, "Q" + i.ToString(), Id_Q[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam(msys, "Tнараб" + i.ToString(), Id_Tнараб[i - 1], CommonParamGroupEnum.TimeWork));
				DefineMeasureParam(new MeasureParam(msys, "TGmin" + i.ToString(), Id_TGmin[i - 1], CommonParamGroupEnum.TimeGLessGmin));
				DefineMeasureParam(new MeasureParam(msys, "TGmax" + i.ToString(), Id_TGmax[i - 1], CommonParamGroupEnum.TimeGMoreGmax));
				DefineMeasureParam(new MeasureParam(msys, "Tdt" + i.ToString(), Id_Tdt[i - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
				DefineMeasureParam(new MeasureParam(msys, "Tош" + i.ToString(), Id_Tош[i - 1], CommonParamGroupEnum.TimeIdleFailure));
				// The status word has no numeric id, unlike its siblings. It is looked up later by
				// the name "error" + i to attach an event group, so its name must stay in step
				// with that loop and with OnGetEquipEvents.
				DefineMeasureParam(new MeasureParam(msys, "error" + i.ToString(), CommonParamEnum.StatusWord));
			}
			//--- Группы каналов измерений...
			MeasureChannelGroup mcgroup;
			// This single group holds all seven inputs. The AllowDifferentChannels flag goes with
			// each input accepting every scheme role listed below.
			mcgroup = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
			DefineMeasureChannelGroup(mcgroup);

			//--- Входы измерений...
			for (int i = 1; i <= 7; i++)
			{
				// Every input may take any of the eight scheme channel types, from supply and
				// return through hot and cold water to make-up.
				var mchannel = new MeasureChannel(mcgroup, i, string.Format("Канал {0}", i),
					SchemeChannelTypeEnum.SO_in,
					SchemeChannelTypeEnum.SO_out,
					SchemeChannelTypeEnum.SO_out_rev,
					SchemeChannelTypeEnum.GVS_in,
					SchemeChannelTypeEnum.GVS_out,
					SchemeChannelTypeEnum.HVS,
					SchemeChannelTypeEnum.STV,
					SchemeChannelTypeEnum.Refill);
				DefineMeasureChannel(mchannel);
				// Input 7 is temperature-only. It gets mt7, but no volume, mass, flow or pressure.
				if (i <= 6)
				{
					DefineMeasureParam(new MeasureParam(mchannel, "V" + i.ToString(), Id_V[i - 1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(mchannel, "M" + i.ToString(), Id_M[i - 1], CommonParamEnum.Weight));
					DefineMeasureParam(new MeasureParam(mchannel, "Gv" + i.ToString(), Id_Gv[i - 1], CommonParamEnum.ExpenseVolume));
					DefineMeasureParam(new MeasureParam(mchannel, "Gm" + i.ToString(), Id_Gm[i - 1], CommonParamEnum.ExpenseWeight));
					DefineMeasureParam(new MeasureParam(mchannel, "mp" + i.ToString(), Id_mp[i - 1], CommonParamEnum.Pressure));
				}

				// This runs for all seven inputs, so Id_mt must keep seven entries.
				DefineMeasureParam(new MeasureParam(mchannel, "mt" + i.ToString(), Id_mt[i - 1], CommonParamEnum.Temperature));
			}
			//--- Бит состояния ТС...
			for (int i = 1; i <= 6; i++)
				DefineEquipEventGroup(MeasureParams["error" + i.ToString()],
					new EquipEventGroup("error" + i.ToString(), BitNumberStyleEnum.BitNumber));

			//--- Таблицы данных прибора...
			DefineTable(new TableInfo(112402, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1728), null, null);
			// Passing Tables[112402] requires the hour table to be defined first, otherwise the
			// indexer lookup has nothing to find. The day and month tables share the same record
			// layout in OnDefineTable.
			DefineTable(new TableInfo(112403, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 736), Tables[112402], null);
			DefineTable(new TableInfo(112404, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 256), Tables[112402], null);
		}
		#endregion

		//--- НАСТРОЙКИ ПРИБОРА ---
		#region Equip
		private void DefineEquipSettings()
		{
			//--- ПРОТОКОЛ ---
			//--- Версия прибора ---
			var settingParam = DefineSettings(new EquipSettingParam(112401, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			// The list has only one entry. OnGetVersionGroup accepts any reported version string
			// that contains this key.
			settingParam.values.Add("TSM-106", "ТЭМ-106 (ТЭСМАРТ)");
			//обработку см. в OnCheckEquipSettings
			//--- Заводской номер ---
			DefineSettings(new EquipSettingParam(112479, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			//--- Установленная память ---
			settingParam = DefineSettings(new EquipSettingParam(112480, EquipSettingParamPurposeEnum.All, null, "InstalledMemory", "Установленная память", EquipSettingParamValueTypeEnum.List));
			// These keys are stored as the setting value, and OnCheckEquipSettings only checks
			// that a value is present, not which one it is.
			settingParam.values.Add("512Kb", "512 Kb");
			settingParam.values.Add("1Mb", "1 Mb");
			//обработку см. в OnCheckEquipSettings
			//--- Версия ПО ---
			DefineSettings(new EquipSettingParam(112400, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения",
				EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			//обработку см. в OnCheckEquipSettings
			//--- Отчетный день ---
			DefineSettings(new EquipSettingParam(112592, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день",
				EquipSettingParamValueTypeEnum.String));
			// Register 112406 belongs to Mode1 and 112411 to Mode6. OnProcessEquipSettingResponses
			// maps the same ids back to the same names, so the two places must change together.
			int[] Registers = new int[] { 112406, 112407, 112408, 112409, 112410, 112411 };
			for (int i = 1; i <= Registers.Length; i++)
			{
				//--- Схема измерения ---
				settingParam = DefineSettings(new EquipSettingParam(Registers[i - 1], EquipSettingParamPurposeEnum.Equip, null, "Mode" + i.ToString(), "Схема измерения " + i.ToString(), EquipSettingParamValueTypeEnum.List));
				// Codes run from -1 to 11, and both -1 and 3 are shown as unknown.
				settingParam.values.Add("-1", "Неизвестно");
				settingParam.values.Add("0", "Подача");
				settingParam.values.Add("1", "Обратка");
				settingParam.values.Add("2", "Подача + Расходомер");
				settingParam.values.Add("3", "Неизвестно");
				settingParam.values.Add("4", "Двухпоточник (Открытая система)");
				settingParam.values.Add("5", "Расходомер");
				settingParam.values.Add("6", "Магистраль");
				settingParam.values.Add("7", "ГВС с циркуляцией");
				settingParam.values.Add("8", "Тупиковая ГВС");
				settingParam.values.Add("9", "Температура");
				settingParam.values.Add("10", "Источник");
				settingParam.values.Add("11", "НСО");
			}
			// The read-only reduction coefficients follow the same pattern: 112520 goes to
			// CoefficientOfReduction1, and so on up to 6.
			Registers = new int[] { 112520, 112521, 112522, 112523, 112524, 112525 };
			for (int i = 1; i <= 6; i++)
				//--- Коэффициент приведения ---
				DefineSettings(new EquipSettingParam(Registers[i - 1], EquipSettingParamPurposeEnum.Equip, null, "CoefficientOfReduction" + i.ToString(), "Коэффициент приведения " + i.ToString(),
					EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
		}
		//--- OnGetVersionGroup() ---
		//.net 5.0
		protected override int OnGetVersionGroup(string version)
		{
			// An empty or blank version is treated the same as an unrecognised one.
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			// Matching is a substring test. "TSM-106" and a longer string that contains it both
			// give group 0, while anything else gives -1.
			if (version.Contains("TSM-106"))
				return 0;
			else
				return -1;
		}
		//--- ValidateBusAddress() ---
		//.net 5.0
		public override bool ValidateBusAddress(int busAddress)
		{
			// Bounds are inclusive: 1 and 99 are valid, while 0 and 100 are rejected.
			return (1 <= busAddress && busAddress <= 99);
		}
		//--- OnCheckEquipSettings() ---
		//.net 5.0
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			//--- Признаки подходящего прибора и засланных к нему настроек ---
			EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;
			// The result is a set of flags, so a missing version and missing settings can be
			// reported together.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				res |= EquipSettingsCheckResultEnum.NoVersion;

			// The serial number is not checked here, because OnProcessEquipSettingResponses writes
			// it into TempData and not into the settings.
			if (equipSettings["InstalledMemory"] == null) res |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings["SoftwareVersion"] == null) res |= EquipSettingsCheckResultEnum.NoSettings;

			//--- ReportingDay
			var s = equipSettings["ReportingDay"];
			int i;
			// The short-circuit order means TryParse only runs on a non-default value. The range
			// test accepts 0 to 28, so "0", which the response handler stores for a bad reading,
			// is within range, while "29" or "abc" adds NoSettings.
			if (VspCommonHelper.IsNullOrDefaultValue(s) || !int.TryParse(s, out i) ||
				(i < 0 || 28 < i))
				res |= EquipSettingsCheckResultEnum.NoSettings;

			// All six Mode settings and all six CoefficientOfReduction settings must be present. A
			// single missing one is enough to set NoSettings.
			for (int i1 = 1; i1 <= 6; i1++)
				if (equipSettings["Mode" + i1.ToString()] == null) res |= EquipSettingsCheckResultEnum.NoSettings;

			for (int i2 = 1; i2 <= 6; i2++)
				if (equipSettings["CoefficientOfReduction" + i2.ToString()] == null) res |= EquipSettingsCheckResultEnum.NoSettings;
			// A result of Ok comes back only when no check above added a flag.
			return res;
		}
		//--- OnProcessEquipSettingResponses() ---
		//.net 5.0
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Each reply is routed by its ParamId. Ids not listed in the switch are ignored, and
			// only the first parsed value of each reply is used.
			foreach (RequestDef request in responses)
			{
				// This parse runs before the switch, so it is applied to every reply, including
				// those whose ids are later ignored.
				ResponseData respData = ResponseData.Parse(request);

				//--- Подготовка к базовой обработке... ---
				switch (request.ParamId)
				{
					case 112401:
						esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
						break;

					case 112479:
						// The serial number goes into TempData, not into the settings indexer,
						// which is why the checks do not see it.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
						break;

					case 112480:
						esProcessInfo.EquipSettingsInfo["InstalledMemory"] = respData.Values[0];
						break;

					case 112400:
						esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = respData.Values[0];
						break;

					// Reporting-day replies are normalised. "15" is kept as is, while "31", "0" or
					// text that is not a number is stored as "0".
					case 112592:
						//--- Если некорректное значение ---
						if (int.TryParse(respData.Values[0], out int day) && (1 <= day) && (day <= 28))
							esProcessInfo.EquipSettingsInfo["ReportingDay"] = respData.Values[0];
						else
							esProcessInfo.EquipSettingsInfo["ReportingDay"] = "0";
						break;

					// Cases 112406 to 112411 mirror the Registers array in DefineEquipSettings and
					// fill Mode1 to Mode6.
					case 112406:
						esProcessInfo.EquipSettingsInfo["Mode" + 1.ToString()] = respData.Values[0];
						break;

					case 112407:
						esProcessInfo.EquipSettingsInfo["Mode" + 2.ToString()] = respData.Values[0];
						break;

					case 112408:
						esProcessInfo.EquipSettingsInfo["Mode" + 3.ToString()] = respData.Values[0];
						break;

					case 112409:
						esProcessInfo.EquipSettingsInfo["Mode" + 4.ToString()] = respData.Values[0];
						break;

					case 112410:
						esProcessInfo.EquipSettingsInfo["Mode" + 5.ToString()] = respData.Values[0];
						break;

					case 112411:
						esProcessInfo.EquipSettingsInfo["Mode" + 6.ToString()] = respData.Values[0];
						break;

					// Cases 112520 to 112525 fill CoefficientOfReduction1 to 6 in the same order
					// as their setting definitions.
					case 112520:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 1.ToString()] = respData.Values[0];
						break;

					case 112521:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 2.ToString()] = respData.Values[0];
						break;

					case 112522:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 3.ToString()] = respData.Values[0];
						break;

					case 112523:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 4.ToString()] = respData.Values[0];
						break;

					case 112524:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 5.ToString()] = respData.Values[0];
						break;

					case 112525:
						esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 6.ToString()] = respData.Values[0];
						break;
				}
			}
		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			// This returns whatever the last settings read stored. If no reply for 112400 has been
			// processed, no value has been written here.
			return equipSettingsInfo["SoftwareVersion"];
		}
		#endregion

		//--- ARCHIVE ---
		#region Archives
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// All three archive tables, hourly, daily and monthly, use the identical record layout
			// built below. Any other table gets no fields from this method.
			int tableParamId = args.Table.ParamId;
			if (tableParamId == 112402 || tableParamId == 112403 || tableParamId == 112404)
			{
				// The record starts with a 4-byte unsigned time value at offset 0.
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));

				// Each volume takes two offsets 24 bytes apart. V1 uses 4 and 28, and V6 uses 24
				// and 48, so the volume block spans offsets 4 to 51 and mass starts at 52.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic,
						TableFieldDataType.Double,
						new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 4, (i - 1) * 4 + 4 + 24)),
						ZeroValue_Int32);

				// Mass follows the same two-offset scheme. M1 uses 52 and 76, and M6 uses 72 and
				// 96.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i.ToString()], "M" + i.ToString(), MeasureUnitTypeEnum.Ton,
						TableFieldDataType.Double,
						new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 52, (i - 1) * 4 + 52 + 24)),
						ZeroValue_Int32);

				// Heat uses the same scheme again. Q1 uses 100 and 124, and Q6 uses 120 and 144.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + i.ToString()], "Q" + i.ToString(), MeasureUnitTypeEnum.MegaWattHour,
						TableFieldDataType.Double,
						new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 100, (i - 1) * 4 + 100 + 24)),
						ZeroValue_Int32);

				// The total heat uses offsets 148 and 152, which gives the same 4-byte gap as the
				// other 8-byte values.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qall"], "Qall", MeasureUnitTypeEnum.MegaWattHour,
					TableFieldDataType.Double,
					new RealDeviceDataType(typeof(double), 8, 148, 152)),
					ZeroValue_Int32);

				// Operating time and the timer blocks below are 4-byte unsigned counters read as
				// seconds. They are stored as UInt32 and shown as Double, each with a delta.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Second,
					TableFieldDataType.UInt32, TableFieldDataType.Double,
					new RealDeviceDataType(typeof(UInt32), 4, 156)),
					ZeroValue_UInt32);

				// The five timer blocks are each 24 bytes, one 4-byte value per system. They start
				// at offsets 160, 184, 208, 232 and 256, so Tош6 ends at 279.
				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнараб" + i.ToString()], "Tнараб" + i.ToString(), MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 160)),
						ZeroValue_UInt32);

				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmin" + i.ToString()], "TGmin" + i.ToString(), MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 184)),
						ZeroValue_UInt32);

				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmax" + i.ToString()], "TGmax" + i.ToString(), MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 208)),
						ZeroValue_UInt32);

				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt" + i.ToString()], "Tdt" + i.ToString(), MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 232)),
						ZeroValue_UInt32);

				for (int i = 1; i <= 6; i++)
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tош" + i.ToString()], "Tош" + i.ToString(), MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 256)),
						ZeroValue_UInt32);

				// Six single-byte Comma fields sit at offsets 280 to 285. They are tied to no
				// measure parameter.
				for (int i = 1; i <= 6; i++)
					args.Fields.Add(new TableFieldInfo("Comma" + i.ToString(), TableFieldDataType.Byte,
						new RealDeviceDataType(typeof(byte), 1, i - 1 + 280)));

				// From here on, values are instantaneous 4-byte floats added without a delta. mt1
				// to mt7 occupy offsets 286 to 313.
				for (int i = 1; i <= 7; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["mt" + i.ToString()], "mt" + i.ToString(), MeasureUnitTypeEnum.Celsius,
						TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 286)));

				// Pressure for six inputs occupies offsets 314 to 337.
				for (int i = 1; i <= 6; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["mp" + i.ToString()], "mp" + i.ToString(), MeasureUnitTypeEnum.MegaPascal,
						TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 314)));

				// Mass flow occupies offsets 338 to 361. Volume flow Gv has no archive field.
				for (int i = 1; i <= 6; i++)
					args.Fields.Add(new TableFieldInfo(MeasureParams["Gm" + i.ToString()], "Gm" + i.ToString(), MeasureUnitTypeEnum.TonPerHour,
						TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 338)));

				// The six status bytes at offsets 362 to 367 are registered as event pairs. Their
				// bits are decoded through the error event groups.
				for (int i = 1; i <= 6; i++)
					args.DefineEventPair(new TableFieldInfo(MeasureParams["error" + i.ToString()], "error" + i.ToString(), TableFieldDataType.Byte,
						new RealDeviceDataType(typeof(byte), 1, i - 1 + 362)));
			}
		}

		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			// Every table of this device uses the same row-time rule, whatever archive type the
			// table has.
			return TableRowTimeTypeEnum.StartNextInterval;
		}
		//--- EquipEvents ---
		//.net 5.0
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// The name test matches all six groups, error1 to error6, so each system gets the same
			// bit meanings.
			if (args.EquipEventGroup.Name.Contains("error"))
			{
				// Bits 0 to 3 cover flow below minimum and flow above maximum for the two flows of
				// a system.
				args.DefineEquipEvent(0, "G1 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(1, "G2 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(2, "G1 > max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(3, "G2 > max ").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(4, "dt < min").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);

				// Bits 5 to 7 report sensor faults and power-off. Bit 4 is the
				// temperature-difference alarm, so only eight bits, 0 to 7, are defined.
				args.DefineEquipEvent(5, "тех. неиспр. канала температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
				args.DefineEquipEvent(6, "тех. неиспр. канала давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);
				args.DefineEquipEvent(7, "выключение питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
			}
		}
		#endregion
	}
}
