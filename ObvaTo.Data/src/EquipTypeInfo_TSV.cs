/*
 * Describes one metering device type to the surrounding framework. The constructor registers
 * supported connections, readable settings, two measurement systems, six channels with their
 * parameters, and an hourly and a daily archive. Responses to settings requests are written by
 * parameter ID into named settings, and the check method requires those settings before the device
 * counts as configured. Both archive tables share one field layout, and raw counters in it are
 * combined per row with their scale codes into scaled totals. Archived status words are split per
 * system by bit masks, and the event definitions give meaning to the resulting bit numbers, so
 * masks and bit indices must change together.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Sealed device description whose category is fixed to TSV by the base constructor call. Every
	/// name that the overrides below look up through MeasureParams must be defined in the
	/// constructor with exactly the same spelling, since those lookups go by string name.
	/// </summary>
	public sealed class EquipTypeInfo_TSV : EquipTypeInfo
	{
		#region внутренний конструктор
		/// <summary>
		/// Order matters inside the constructor. The channel group is registered before channels
		/// reference it, each system is registered before its parameters, and each status parameter
		/// is defined before the event group that looks it up by name.
		/// </summary>
		internal EquipTypeInfo_TSV(EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.TSV)
		{
			// Flags combine: the type offers both current parameters and archives, which matches
			// the parameters and tables defined further down.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DefaultBusAddress = 1;

			#region связи
			{
				// Each connection group listed here is enabled with ConnectionTypeCaseEnum.All:
				// serial port, modem, and the various GPRS and gateway groups.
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
			}
			#endregion связи

			#region настройки
			{
				// Settings IDs here are the same IDs that OnProcessEquipSettingResponses matches.
				// Version is a read-only string setting, and the serial number uses the default
				// value type.
				DefineSettings(new EquipSettingParam(148000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
				DefineSettings(new EquipSettingParam(148001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

				{
					// Each unit-code setting is a list whose keys are raw codes and whose values
					// are display names; codes 0 and 1 map to cubic metres and tonnes. All of
					// UnitCode1 to UnitCode6 must be present, or OnCheckEquipSettings adds
					// NoSettings.
					var paramObj = DefineSettings(new EquipSettingParam(148017, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения 1-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
					paramObj.values.Add("0", "м3");
					paramObj.values.Add("1", "т");
				}
				{
					var paramObj = DefineSettings(new EquipSettingParam(148018, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения 2-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
					paramObj.values.Add("0", "м3");
					paramObj.values.Add("1", "т");
				}
				{
					var paramObj = DefineSettings(new EquipSettingParam(148019, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения 3-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
					paramObj.values.Add("0", "м3");
					paramObj.values.Add("1", "т");
				}
				{
					var paramObj = DefineSettings(new EquipSettingParam(148020, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения 4-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
					paramObj.values.Add("0", "м3");
					paramObj.values.Add("1", "т");
				}
				{
					var paramObj = DefineSettings(new EquipSettingParam(148021, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Единицы измерения 5-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
					paramObj.values.Add("0", "м3");
					paramObj.values.Add("1", "т");
				}
				{
					// UnitCode6 uses its own ID, outside the run of 148017 to 148021, and lists
					// three energy units keyed 0 to 2.
					var paramObj = DefineSettings(new EquipSettingParam(148061, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
					paramObj.values.Add("0", "ГДж");
					paramObj.values.Add("1", "МВт*ч");
					paramObj.values.Add("2", "Гкал");
				}
			}
			#endregion настройки

			// Scheme system flags are OR-combined, so the type accepts any of the listed system
			// kinds.
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			#region текущие параметры
			{
				// ID tables are indexed by position minus one in the loops below. thermalEnergy[0]
				// and [1] serve systems 1 and 2, and its last two IDs are used directly for Q3 and
				// Q4. value serves channels 1 to 5, temperature serves 1 to 6, and pressure serves
				// 1 to 5.
				var thermalEnergy = new[] { 148064, 148065, 148066, 148067 };
				var value = new[] { 148068, 148069, 148071, 148072, 148073 };
				var temperature = new[] { 148081, 148082, 148083, 148084, 148085, 148086 };
				var pressure = new[] { 148087, 148088, 148089, 148090, 148091 };

				DefineMeasureParam(new MeasureParam("Time", 148063, CommonParamEnum.DateTime));

				#region каналы
				// The group must be registered here because every MeasureChannel created in the
				// channel loop is built against it.
				var thisChannelGroup = new MeasureChannelGroup();
				DefineMeasureChannelGroup(thisChannelGroup);
				#endregion каналы

				// These are device-wide totals attached to no system. Tнс_общ is given no
				// parameter ID, and the archive layout supplies it through a delta field.
				DefineMeasureParam(new MeasureParam(null, "Tнар_общ", 148097, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
				DefineMeasureParam(new MeasureParam(null, "Tраб_общ", 148098, CommonParamGroupEnum.TimeWork));
				DefineMeasureParam(new MeasureParam(null, "Tнс_общ", CommonParamGroupEnum.TimeIdleStatusWord));

				// Q3 and Q4 belong to no system, unlike Q1 and Q2 from the loop, yet OnDefineTable
				// looks up all four by name.
				DefineMeasureParam(new MeasureParam(null, "Q3", 148066, CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam(null, "Q4", 148067, CommonParamGroupEnum.ThermalEnergyConsumed));

				// Two-element arrays indexed by system number minus one: system 1 takes the first
				// ID and system 2 the second.
				var tWorks = new[] { 148099, 148100 };
				var status_sys = new[] { 148103, 148106 };
				var status_flow = new[] { 148104, 148107 };
				var status_temperature = new[] { 148105, 148108 };

				#region системы
				{
					// Systems are numbered 1 and 2, and OnGetEquipEvents relies on those numbers
					// when it parses the last character of a status group name.
					for (int i = 1; i <= 2; i++)
					{
						var thisSystem = new MeasureSystem(i, string.Format("ТС {0}", i));
						DefineMeasureSystem(thisSystem);

						// The status word is defined first and then fetched back by name for its
						// event group. Swapping the two calls would look up a name that is not yet
						// registered.
						DefineMeasureParam(new MeasureParam(thisSystem, "НСобщ_" + i.ToString(), status_sys[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
						DefineEquipEventGroup(MeasureParams["НСобщ_" + i.ToString()], new EquipEventGroup("НСобщ_" + i.ToString(), BitNumberStyleEnum.BitNumber));

						DefineMeasureParam(new MeasureParam(thisSystem, "НСрасхода_" + i.ToString(), status_flow[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
						DefineEquipEventGroup(MeasureParams["НСрасхода_" + i.ToString()], new EquipEventGroup("НСрасхода_" + i.ToString(), BitNumberStyleEnum.BitNumber));

						DefineMeasureParam(new MeasureParam(thisSystem, "НСтемпературы_" + i.ToString(), status_temperature[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
						DefineEquipEventGroup(MeasureParams["НСтемпературы_" + i.ToString()], new EquipEventGroup("НСтемпературы_" + i.ToString(), BitNumberStyleEnum.BitNumber));

						// Tраб gets a device ID from tWorks, while Tнс gets none and is filled
						// only through the archive.
						DefineMeasureParam(new MeasureParam(thisSystem, "Tраб" + i.ToString(), tWorks[i - 1], CommonParamGroupEnum.TimeWork));
						DefineMeasureParam(new MeasureParam(thisSystem, "Tнс" + i.ToString(), CommonParamGroupEnum.TimeIdleStatusWord));

						// System 1 gets TdT1T2min and system 2 gets TdT3T4min. The archive layout
						// needs both names.
						if (i == 1)
						{
							DefineMeasureParam(new MeasureParam(thisSystem, "TdT1T2min", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
						}
						else
						{
							DefineMeasureParam(new MeasureParam(thisSystem, "TdT3T4min", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
						}

						// Q1 and Q2 take thermalEnergy[0] and [1]; the names Q1 and Q2 end in the
						// digit used to pair them with vibQ and Qприб fields.
						DefineMeasureParam(new MeasureParam(thisSystem, "Q" + i.ToString(), thermalEnergy[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
					}
				}
				#endregion системы

				#region каналы №№ 1-6
				{
					#region № 1-6
					{
						// Channel i always gets T i. Channels 1 to 4 also get the Tq max and min
						// timers, channels 1 to 5 get V, M and P with IDs, channel 6 gets P6
						// without an ID, and only channel 2 gets the reverse pair. Skipping the i
						// <= 5 branch for i = 6 keeps value[5] and pressure[5] from being read
						// past the five-element arrays.
						for (int i = 1; i <= 6; i++)
						{
							var thisChannel = new MeasureChannel(thisChannelGroup, i, string.Format("Канал {0}", i), null,
								SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);

							DefineMeasureChannel(thisChannel);

							DefineMeasureParam(new MeasureParam(thisChannel, "T" + i.ToString(), temperature[i - 1], CommonParamEnum.Temperature));

							if (i <= 4)
							{
								DefineMeasureParam(new MeasureParam(thisChannel, $"Tq{i}max", CommonParamEnum.TimeGMoreGmaxChannel));
								DefineMeasureParam(new MeasureParam(thisChannel, $"Tq{i}min", CommonParamEnum.TimeGLessGminChannel));
							}

							if (i <= 5)
							{
								DefineMeasureParam(new MeasureParam(thisChannel, "V" + i.ToString(), value[i - 1], CommonParamEnum.Volume));
								// V and M of a channel share one ID, value[i - 1]. In the archive
								// both are likewise derived from the same VMприб field, each
								// scaled by its own range of codes.
								DefineMeasureParam(new MeasureParam(thisChannel, "M" + i.ToString(), value[i - 1], CommonParamEnum.Weight));
								DefineMeasureParam(new MeasureParam(thisChannel, "P" + i.ToString(), pressure[i - 1], CommonParamEnum.Pressure));
							}

							if (i == 6)
							{
								DefineMeasureParam(new MeasureParam(thisChannel, "P" + i.ToString(), CommonParamEnum.Pressure));
							}

							if (i == 2)
							{
								// The reverse V and M share ID 148070. Their seven-character
								// suffix "реверс2" is what OnMakePresentRowBegin uses to pair them
								// with VMприб_реверс2 and vibVMреверс2.
								DefineMeasureParam(new MeasureParam(thisChannel, "Vреверс" + i.ToString(), 148070, CommonParamEnum.VolumeReverse));
								DefineMeasureParam(new MeasureParam(thisChannel, "Mреверс" + i.ToString(), 148070, CommonParamEnum.WeightReverse));
							}
						}
					}
					#endregion № 1-6
				}
				#endregion каналы

			}
			#endregion

			#region архивы
			{
				// Hourly and daily tables, both keyed by time. Their IDs are the cases
				// OnDefineTable switches on, so a new table needs a matching case there to get any
				// fields.
				DefineTable(new TableInfo(148101, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2400, 0));
				DefineTable(new TableInfo(148102, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1054, 0));				
			}
			#endregion архивы
		}
		#endregion внутренний конструктор

		#region настройки прибора
		/// <summary>
		/// Result flags accumulate with |=, so a device missing both its version and a unit code
		/// reports NoVersion and NoSettings together.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var result = EquipSettingsCheckResultEnum.Ok;
			// OnGetVersionGroup returns -1 only for a null or whitespace version, so any non-blank
			// string passes this step.
			if (OnGetVersionGroup(equipSettings.Version) == -1) // проверка версии
				result |= EquipSettingsCheckResultEnum.NoVersion;

			#region проверки - для определения типа МИ
			// Loops over UnitCode1 to UnitCode6. One missing key is enough to set NoSettings, and
			// further misses only set the same flag again.
			for (int i = 1; i <= 6; i++)
			{
				if (equipSettings["UnitCode" + i.ToString()] == null)
					result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			#endregion проверки - для определения типа МИ

			return result;
		}

		/// <summary>
		/// Each response is parsed and routed by its ParamId to the setting defined under the same
		/// ID in the constructor. Unmatched IDs are ignored, and only Values[0] is kept.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var it in responses)
			{
				var response = ResponseData.Parse(it);
				switch (it.ParamId)
				{
					case 148000: esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0]; break; // версия
					case 148001:
						// The serial number goes into TempData rather than into the keyed
						// settings, so OnCheckEquipSettings does not test for it.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
						break;

					#region сигнатура МИ
					case 148017: esProcessInfo.EquipSettingsInfo["UnitCode1"] = response.Values[0]; break;
					case 148018: esProcessInfo.EquipSettingsInfo["UnitCode2"] = response.Values[0]; break;
					case 148019: esProcessInfo.EquipSettingsInfo["UnitCode3"] = response.Values[0]; break;
					case 148020: esProcessInfo.EquipSettingsInfo["UnitCode4"] = response.Values[0]; break;
					case 148021: esProcessInfo.EquipSettingsInfo["UnitCode5"] = response.Values[0]; break;

					case 148061: esProcessInfo.EquipSettingsInfo["UnitCode6"] = response.Values[0]; break;
					#endregion сигнатура МИ
				}
			}
		}

		/// <summary>
		/// Returns the stored version string unchanged; a blank one is what OnGetVersionGroup maps
		/// to -1.
		/// </summary>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo.Version;
		}
		#endregion настройки прибора

		#region группы версий прибора
		/// <summary>
		/// Only one version group exists: blank yields -1, which the settings check turns into
		/// NoVersion, and any other string yields group 0.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			return 0;
		}
		#endregion группы версий прибора

		#region перечень полей архива прибора
		/// <summary>
		/// Both archive tables get the identical layout. Qприб and VMприб fields hold raw counters,
		/// and each vib field beside them is read from the same structure position with an extra
		/// trailing true. Q, V and M delta fields have no device data type of their own;
		/// OnMakePresentRowBegin scales them per row from the raw counters.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			int tableId = args.Table.ParamId;
			// Any table ID other than the two archive tables adds no fields.
			switch (tableId)
			{
				case 148101:
				case 148102:
					{
						#region тип 176
						{
							// The row timestamp is a DateTime read from 4 device bytes.
							args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, new TSVArchiveStructure(4, null, 109, null, false))));

							args.Fields.Add(new TableFieldInfo("Qприб1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(4, null, 7, null, false))));
							args.Fields.Add(new TableFieldInfo("vibQ1", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(4, null, 7, null, false, true))));
							// Q1 carries no RealDeviceDataType. When a row is built its value is
							// set from Qприб1 and vibQ1, and the field pairs with them because all
							// three names end in "1".
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.None, TableFieldDataType.Double), 2.777778e+6);

							args.Fields.Add(new TableFieldInfo("Qприб2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 64 }, 7, null, false))));
							args.Fields.Add(new TableFieldInfo("vibQ2", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(132, new byte[] { 64 }, 7, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.None, TableFieldDataType.Double), 2.777778e+6);

							args.Fields.Add(new TableFieldInfo("Qприб3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 64 }, 7, null, false))));
							args.Fields.Add(new TableFieldInfo("vibQ3", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(132, new byte[] { 128, 64 }, 7, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.None, TableFieldDataType.Double), 2.777778e+6);

							args.Fields.Add(new TableFieldInfo("Qприб4", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 192, 64 }, 7, null, false))));
							args.Fields.Add(new TableFieldInfo("vibQ4", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(132, new byte[] { 192, 64 }, 7, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q4"], "Q4", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.None, TableFieldDataType.Double), 2.777778e+6);

							// VMприб1 is one raw counter shared by V1 and M1; which scaling
							// applies to it is chosen by each field's unit group.
							args.Fields.Add(new TableFieldInfo("VMприб1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(4, null, 22, null, false))));
							args.Fields.Add(new TableFieldInfo("vibVM1", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, 4, new TSVArchiveStructure(4, null, 22, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

							args.Fields.Add(new TableFieldInfo("VMприб2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 64 }, 22, null, false))));
							args.Fields.Add(new TableFieldInfo("vibVM2", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(132, new byte[] { 64 }, 22, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

							// The name ends in "реверс2" so that the seven-character suffix match
							// in OnMakePresentRowBegin finds this field for Vреверс2 and Mреверс2.
							args.Fields.Add(new TableFieldInfo("VMприб_реверс2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 64 }, 22, null, false))));
							args.Fields.Add(new TableFieldInfo("vibVMреверс2", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(132, new byte[] { 128, 64 }, 22, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vреверс2"], "Vреверс2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mреверс2"], "Mреверс2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

							args.Fields.Add(new TableFieldInfo("VMприб3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 192, 64 }, 22, null, false))));
							args.Fields.Add(new TableFieldInfo("vibVM3", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(132, new byte[] { 192, 64 }, 22, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

							args.Fields.Add(new TableFieldInfo("VMприб4", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 128, 64 }, 22, null, false))));
							args.Fields.Add(new TableFieldInfo("vibVM4", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(132, new byte[] { 128, 128, 64 }, 22, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

							args.Fields.Add(new TableFieldInfo("VMприб5", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 192, 128, 64 }, 22, null, false))));
							args.Fields.Add(new TableFieldInfo("vibVM5", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1 * 1, new TSVArchiveStructure(132, new byte[] { 192, 128, 64 }, 22, null, false, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M5"], "M5", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

							// Temperatures are signed 16-bit values divided by 100: a stored 6543
							// becomes 65.43 °C.
							args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(2, null, 89, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(2, null, 93, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(130, new byte[] { 64 }, 89, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(130, new byte[] { 64 }, 93, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["T5"], "T5", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(2, null, 101, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["T6"], "T6", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(130, new byte[] { 64 }, 101, null, false))));

							// Pressures are read from 3 bytes into an int and divided by 10: a
							// stored 5234 becomes 523.4 kPa.
							args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 3, new TSVArchiveStructure(3, null, 104, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 3, new TSVArchiveStructure(131, new byte[] { 64 }, 104, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 3, new TSVArchiveStructure(131, new byte[] { 128, 64 }, 104, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 3, new TSVArchiveStructure(131, new byte[] { 192, 64 }, 104, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 3, new TSVArchiveStructure(131, new byte[] { 128, 128, 64 }, 104, null, false))));
							args.Fields.Add(new TableFieldInfo(MeasureParams["P6"], "P6", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 3, new TSVArchiveStructure(131, new byte[] { 192, 128, 64 }, 104, null, false))));

							// Both systems read the same status word structure.
							// OnGetEquipGroupValues separates system 1 from system 2 by masking,
							// based on the last character of the group name. The Int32 type makes
							// the archived value arrive there as int, which the НСобщ branch tests
							// for.
							for (int i = 1; i <= 2; i++)
							{
								args.DefineEventPair(new TableFieldInfo(MeasureParams["НСобщ_" + i.ToString()], "НСобщ_" + i.ToString(), TableFieldDataType.Int32,
									new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(2, null, 253, new byte[] { 23 }, false))));
							}

							for (int i = 1; i <= 2; i++)
							{
								// Both flow status groups share one word. OnGetEquipGroupValues
								// gives system 1 its low six bits and gives system 2 the bits from
								// 6 upward, shifted down.
								args.DefineEventPair(new TableFieldInfo(MeasureParams["НСрасхода_" + i.ToString()], "НСрасхода_" + i.ToString(), TableFieldDataType.Int32,
									new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(130, new byte[] { 64 }, 253, new byte[] { 23 }, false))));
							}

							for (int i = 1; i <= 2; i++)
							{
								// Both temperature status groups share one word as well, split by
								// the same masks with an extra kept range for system 1.
								args.DefineEventPair(new TableFieldInfo(MeasureParams["НСтемпературы_" + i.ToString()], "НСтемпературы_" + i.ToString(), TableFieldDataType.Int32,
									new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(130, new byte[] { 128, 64 }, 253, new byte[] { 23 }, false))));
							}

							// Operating-time counters are stored as seconds and declared through
							// DefineMakeDelta, unlike the Q, V and M deltas. These fields also
							// keep their own device layout, so OnMakePresentRowBegin does not
							// select them.
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнар_общ"], "Tнар_общ", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(4, null, 32, null, false))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_общ"], "Tраб_общ", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(4, null, 36, null, false))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 64 }, 36, null, false))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб2"], "Tраб2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 64 }, 36, null, false))), 3600000000);

							// A second timestamp read with the trailing true flag, the same flag
							// that every timer after it uses.
							args.Fields.Add(new TableFieldInfo("Time_2", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(DateTime), 4, new TSVArchiveStructure(4, null, 109, null, true))));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс_общ"], "Tнс_общ", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(4, null, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1"], "Tнс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 64 }, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2"], "Tнс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 64 }, 116, null, true))), 3600000000);

							// Tq1max to Tq4max exist only because channels 1 to 4 defined them;
							// channels 5 and 6 have none.
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tq1max"], "Tq1max", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 192, 64 }, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tq2max"], "Tq2max", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 128, 64 }, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tq3max"], "Tq3max", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 192, 128, 64 }, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tq4max"], "Tq4max", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 192, 64 }, 116, null, true))), 3600000000);

							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tq1min"], "Tq1min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 192, 192, 64 }, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tq2min"], "Tq2min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 128, 128, 64 }, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tq3min"], "Tq3min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 192, 128, 128, 64 }, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tq4min"], "Tq4min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 192, 128, 64 }, 116, null, true))), 3600000000);

							// TdT1T2min and TdT3T4min come from the system loop, one per system.
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TdT1T2min"], "TdT1T2min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 192, 192, 128, 64 }, 116, null, true))), 3600000000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TdT3T4min"], "TdT3T4min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new TSVArchiveStructure(132, new byte[] { 128, 128, 192, 64 }, 116, null, true))), 3600000000);
						}
						#endregion тип 176
					}
					break;
			}
		}
		#endregion перечень полей архива прибора

		#region переопределения
		/// <summary>
		/// Before a row is presented, scales each derived Q, V and M field from its raw counter and
		/// scale code. The scale code decides the factor, and an unknown code leaves the field's
		/// value as it was.
		/// </summary>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			// A null table means there is no row layout to work on, so nothing is scaled.
			if (args.Table != null)
			{
				// Selects fields with no device data type, no StoreNatural and no total suffix. In
				// this layout those are Q1 to Q4, V and M for channels 1 to 5, and the reverse
				// pair.
				foreach (var it in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value))
				{
					// The suffix pairs a field with its raw fields: "V3" yields "3", and
					// "Vреверс2" yields the seven characters "реверс2".
					var chPostfixLength = it.Field.Name.Contains("реверс") ? 7 : 1;
					var chPostfix = it.Field.Name.Substring(it.Field.Name.Length - chPostfixLength);

					// Thermal energy fields use the vibQ and Qприб pair, and all other selected
					// fields use the vibVM and VMприб pair.
					if (it.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
					{
						// With the suffix "3", these pick vibQ3 and Qприб3.
						var vibQ = args.Fields.Values.Where(c => c.Field.Name.StartsWith("vibQ")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
						var Q = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Qприб")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));

						// If either raw field or either value is missing, the derived field is
						// left unchanged.
						if (vibQ != null && vibQ.Value != null && Q != null && Q.Value != null)
						{
							// The cast to short matches the Int16 type declared for the vib fields
							// in OnDefineTable.
							var vib = (short)vibQ.Value;

							// Only codes 6 and 7 scale the value. For a raw 123456, code 6 gives
							// 123.456 and code 7 gives 1234.56.
							if (vib == 6)
								it.Value = (double)Q.Value * 0.001;
							else if (vib == 7)
								it.Value = (double)Q.Value * 0.01;
						}
					}
					else
					{
						var vibValue = args.Fields.Values.Where(c => c.Field.Name.StartsWith("vibVM")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
						var value = args.Fields.Values.Where(c => c.Field.Name.StartsWith("VMприб")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));

						if (vibValue != null && vibValue.Value != null && value != null && value.Value != null)
						{
							// Volume uses codes 19 to 22. For a raw 4567, code 22 keeps 4567, 21
							// gives 456.7, 20 gives 45.67 and 19 gives 4.567.
							if (it.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
							{
								var vib = (short)vibValue.Value;

								if (vib == 22) it.Value = value.Value;
								if (vib == 21) it.Value = (double)value.Value * 0.1;
								if (vib == 20) it.Value = (double)value.Value * 0.01;
								if (vib == 19) it.Value = (double)value.Value * 0.001;
							}
							// Weight uses codes 27 to 30 with the same factors. A code from the
							// volume range leaves a weight field unchanged, and the reverse holds
							// as well.
							if (it.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
							{
								var vib = (short)vibValue.Value;

								if (vib == 30) it.Value = value.Value;
								if (vib == 29) it.Value = (double)value.Value * 0.1;
								if (vib == 28) it.Value = (double)value.Value * 0.01;
								if (vib == 27) it.Value = (double)value.Value * 0.001;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Fixes the display unit by unit group: weight is shown in tonnes and volume in cubic
		/// metres. Other fields, or fields without settings, return null.
		/// </summary>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
			{
				if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
				{
					return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
				}
				else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
				{
					return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
				}
			}
			return null;
		}

		/// <summary>
		/// Turns an archived status word into the bit set of one event group. Masking depends on
		/// the group kind and on the system digit at the end of its name.
		/// </summary>
		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
		{
			// Current values are not mapped here, and null is returned for them.
			if (!isCurrentValue)
			{
				var sysPostfix = equipEventGroup.Name.Substring(equipEventGroup.Name.Length - 1);
				if (equipEventGroup.Name.StartsWith("НСобщ") && val is int)
				{
					int bit = 0;
					if (sysPostfix == "1")
					{
						// System 1 keeps bits 2 and 3, moved down to event bits 0 and 1. For
						// example, val 6 becomes 6 & 0xF = 6, then 6 >> 2 = 1, so only event 0 is
						// set.
						bit = ((int)val & 0x000F) >> 2;
					}
					else
					{
						// System 2 keeps bits 4 to 7 and shifts them down by six in total. For
						// example, val 192 becomes 192 & 0xF0 = 192, then 192 >> 6 = 3, so events
						// 0 and 1 are set.
						bit = (((int)val & 0x00F0) >> 2) >> 4;
					}

					// The masked int becomes 4 bytes and then a 32-bit BitArray, whose bit
					// positions are the event numbers defined in OnGetEquipEvents.
					return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(bit))));
				}
				else
				{
					int bit = 0;
					if (sysPostfix == "1")
					{
						if (equipEventGroup.Name.StartsWith("НСтемпературы_"))
						{
							// Keeps bits 0 to 5 and 12 to 14. These cover events 0, 1, 3 and 4 for
							// transducers 1 and 2 and events 12 and 13 for transducer 5, as
							// defined in OnGetEquipEvents.
							bit = (int)val & 0b0111000000111111;
						}
						else
						{
							// The low six bits cover event bits 0 to 5, which belong to
							// transducers 1 and 2.
							bit = (int)val & 0b000111111;
						}
					}
					else
					if (sysPostfix == "2")
					{
						// System 2 takes everything from bit 6 upward. For example, val 576
						// shifted right by 6 gives 9, which sets bits 0 and 3: Q < Qmin for
						// transducers 3 and 4.
						bit = (int)val >> 6;
					}

					return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(bit))));
				}
			}

			return null;
		}
		#endregion переопределения

		#region переопределения (СС)
		/// <summary>
		/// Names the events and links them to systems or channels for each status group. The bit
		/// indices used here must agree with the masks and shifts in OnGetEquipGroupValues.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			var thisMeasureSystems = MeasureSystems.ToDictionary(it => it.Number);
			// The dictionary is keyed by channel number 1 to 6 from the constructor loop. The
			// indices used below reach only up to 5.
			var thisMeasureChannels = MeasureChannels.ToDictionary(it => it.Number);

			// The last character of the group name ("1" or "2") is the system number.
			var sysPostfix = args.EquipEventGroup.Name.Substring(args.EquipEventGroup.Name.Length - 1);

			switch (args.EquipEventGroup.Name)
			{
				case "НСобщ_1":
				case "НСобщ_2":
					{
						// The system whose Number equals the parsed digit; only the event at bit 1
						// is linked to it.
						var system = MeasureSystems.FirstOrDefault(it => it.Number == int.Parse(sysPostfix));
						args.DefineEquipEvent(0, string.Format("Q < Qmin или Q > Qmax или dT < Tmin системы {0}", sysPostfix));
						args.DefineEquipEvent(1, string.Format("Неисправность канала расхода или температуры системы {0}", sysPostfix)).DefineMeaning(CommonEventTypeEnum.Failure_System, system);
						break;
					}
				case "НСрасхода_1":
					{
						for (int i = 1; i <= 2; i++)
						{
							// Bits follow (i - 1) * 3 + offset, so transducer 1 uses bits 0 to 2
							// and transducer 2 uses bits 3 to 5.
							args.DefineEquipEvent((i - 1) * 3 + 0, string.Format("Q < Qmin  преобразователя {0}", i.ToString())).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, thisMeasureChannels[i]);
							args.DefineEquipEvent((i - 1) * 3 + 1, string.Format("Q > Qmax  преобразователя {0}", i.ToString())).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, thisMeasureChannels[i]);
							args.DefineEquipEvent((i - 1) * 3 + 2, string.Format("Неисправность канала расхода преобразователя {0}", i.ToString())).DefineMeaning(CommonEventTypeEnum.Failure_Channel, thisMeasureChannels[i]);
						}
						break;
					}
				case "НСрасхода_2":
					{
						for (int i = 1; i <= 3; i++)
						{
							// The same formula with channel i + 2 gives bits 0 to 8 for
							// transducers 3 to 5. For example, i = 3 puts transducer 5 at bits 6,
							// 7 and 8.
							args.DefineEquipEvent((i - 1) * 3 + 0, string.Format("Q < Qmin  преобразователя {0}", (i + 2).ToString())).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, thisMeasureChannels[i + 2]);
							args.DefineEquipEvent((i - 1) * 3 + 1, string.Format("Q > Qmax  преобразователя {0}", (i + 2).ToString())).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, thisMeasureChannels[i + 2]);
							args.DefineEquipEvent((i - 1) * 3 + 2, string.Format("Неисправность канала расхода преобразователя {0}", (i + 2).ToString())).DefineMeaning(CommonEventTypeEnum.Failure_Channel, thisMeasureChannels[i + 2]);
						}
						break;
					}
				case "НСтемпературы_1":
					{
						for (int i = 1; i <= 2; i++)
						{
							// Only offsets 0 and 1 are used, so bits 2 and 5 carry no event for
							// temperature.
							args.DefineEquipEvent((i - 1) * 3 + 0, string.Format("dT < Tmin преобразователя {0}", i.ToString())).DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, thisMeasureChannels[i]);
							args.DefineEquipEvent((i - 1) * 3 + 1, string.Format("Неисправность канала температуры преобразователя {0}", i.ToString())).DefineMeaning(CommonEventTypeEnum.Failure_Channel, thisMeasureChannels[i]);
						}
						// 4 * 3 puts transducer 5 at bits 12 and 13, inside the range kept by the
						// НСтемпературы_1 mask.
						args.DefineEquipEvent(4 * 3 + 0, "dT < Tmin преобразователя 5").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, thisMeasureChannels[5]);
						args.DefineEquipEvent(4 * 3 + 1, "Неисправность канала температуры преобразователя 5").DefineMeaning(CommonEventTypeEnum.Failure_Channel, thisMeasureChannels[5]);
						break;
					}
				case "НСтемпературы_2":
					{
						for (int i = 1; i <= 2; i++)
						{
							// Transducers 3 and 4 use bits 0, 1, 3 and 4, which are the system-2
							// bits after the shift right by 6.
							args.DefineEquipEvent((i - 1) * 3 + 0, string.Format("dT < Tmin преобразователя {0}", (i + 2).ToString())).DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, thisMeasureChannels[i + 2]);
							args.DefineEquipEvent((i - 1) * 3 + 1, string.Format("Неисправность канала температуры преобразователя {0}", (i + 2).ToString())).DefineMeaning(CommonEventTypeEnum.Failure_Channel, thisMeasureChannels[i + 2]);
						}
						break;
					}
			}
		}
		#endregion переопределения (СС)

		#region переопределения
		/// <summary>
		/// Every table gets StartNextInterval as its row time type, whatever its archive type.
		/// </summary>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			return TableRowTimeTypeEnum.StartNextInterval;
		}
		#endregion переопределения		
	}
}
