/*
 * Describes one computer type polled over Modbus: the constructor registers the device settings,
 * measurement parameters, channels and archive tables, each keyed by a numeric parameter id. The
 * overrides then work from that catalog. Setting responses are written into EquipSettingsInfo by
 * id, and the stored version string is mapped to a version group. OnDefineTable builds field lists
 * for the table ids created in the constructor, looking up parameters by the names registered
 * there, so a renamed parameter must be renamed in both places. OnMakePresentRowBegin and
 * OnGetEquipEvents adjust row building and status-bit decoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;
using DevExpress.Xpo;


namespace ObvaTo.Data
{
    /// <summary>
    /// Структура данных типа вычислителя "КМ-5"
    /// </summary>
    public sealed class EquipTypeInfo_KM_5 : EquipTypeInfoModbus
	{
		/// <summary>
		/// Builds the whole catalog in a fixed order: settings, the status word, the measure
		/// system, channels, channel parameters, then tables. Later steps index collections filled
		/// by earlier ones, such as MeasureParams["НС"] and Tables[40204].
		/// </summary>
		internal EquipTypeInfo_KM_5(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// The type supports both current parameters and archives, combined as flags.
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			// The first argument of each setting is the parameter id that
			// OnProcessEquipSettingResponses switches on when the device answers.
			DefineSettings(new EquipSettingParam(40205, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// The list keys are the stored version strings. Only the third key contains "new",
			// which OnGetVersionGroup checks before the numeric parts, so it maps to group 2.
			EquipSettingParam	esp = DefineSettings(new EquipSettingParam(40201, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			esp.values.Add("KM-5 01.48", "KM-5 01.00 по 02.00");
			esp.values.Add("KM-5 02.30", "KM-5 02.00 и выше");
			esp.values.Add("KM-5 02.30 new", "KM-5 new 02.00 и выше");
			// Keys run from "1" to "6" because the response handler adds 1 to the device's code,
			// so a raw 0 becomes "1".
			esp = DefineSettings(new EquipSettingParam(40206, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Модификация прибора", EquipSettingParamValueTypeEnum.List));
			esp.values.Add("1", "КМ-5-1");
			esp.values.Add("2", "КМ-5-2");
			esp.values.Add("3", "КМ-5-3");
			esp.values.Add("4", "КМ-5-4 (КМ-5-7)");
			esp.values.Add("5", "КМ-5-5");
			esp.values.Add("6", "КМ-5-6");
			// This setting uses purpose Equip instead of All. Its value is kept only for
			// modifications 1 and 6 and is forced to "0" for the others.
			esp = DefineSettings(new EquipSettingParam(83501, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Флаг единиц архивации M/V", EquipSettingParamValueTypeEnum.List));
			esp.values.Add("0", "Объем");
			esp.values.Add("1", "Масса");

			this.SchemeSystemType =
				SchemeSystemTypeEnum.SO |
				SchemeSystemTypeEnum.GVS |
				SchemeSystemTypeEnum.HVS |
				SchemeSystemTypeEnum.Refill |
				SchemeSystemTypeEnum.SV |
				SchemeSystemTypeEnum.STV;

	
			// Мгновенные значения
			DefineMeasureParam(new MeasureParam("Time", 40200, CommonParamEnum.DateTime));
			// The status word must be defined before the event group on the next line, which looks
			// it up by the name "НС".
			DefineMeasureParam(new MeasureParam("НС", 40202, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));

			//СОБЫТИЯ
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			// A single system numbered 1 holds the system-wide parameters below and owns all four
			// channels.
			MeasureSystem	system = new MeasureSystem(1, "ТС"); 
			DefineMeasureSystem(system);

			DefineMeasureParam(new MeasureParam(system, "tа", 40232, CommonParamEnum.TemperatureOutside));
			DefineMeasureParam(new MeasureParam(system, "Vи", 40240, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(system, "Q", 40243, CommonParamGroupEnum.ThermalEnergyConsumed));
			DefineMeasureParam(new MeasureParam(system, "Qгвс", 40245, CommonParamEnum.ThermalEnergyConsumedGVS));
			DefineMeasureParam(new MeasureParam(system, "Tр", 40244, CommonParamGroupEnum.TimeWork));

			MeasureChannelGroup	group_ch = new MeasureChannelGroup();
			DefineMeasureChannelGroup(group_ch);

			// The SchemeChannelTypeEnum values list the scheme roles this channel may take.
			// Channels 3 and 4 accept the widest set, including Refill.
			MeasureChannel		ch1 = new MeasureChannel(group_ch, 1, string.Format("Канал {0}", 1),
				system, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS,
				SchemeChannelTypeEnum.STV);
			DefineMeasureChannel(ch1);

			MeasureChannel		ch2 = new MeasureChannel(group_ch, 2, string.Format("Канал {0}", 2),
				system, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_out,
				SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
			DefineMeasureChannel(ch2);

			MeasureChannel		ch3 = new MeasureChannel(group_ch, 3, string.Format("Канал {0}", 3),
				system, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
				SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
				SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);

			DefineMeasureChannel(ch3);

			MeasureChannel		ch4 = new MeasureChannel(group_ch, 4, string.Format("Канал {0}", 4),
				system, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
				SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
				SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
			DefineMeasureChannel(ch4);

			// Each channel gets a temperature, a pressure, a mass and a volume. Flow rates (Gv,
			// Gm) exist only for channels 1 to 3.
			DefineMeasureParam(new MeasureParam(ch1, "t1", 40218, CommonParamEnum.Temperature));
			DefineMeasureParam(new MeasureParam(ch2, "t2", 40219, CommonParamEnum.Temperature));
			DefineMeasureParam(new MeasureParam(ch3, "t3", 40231, CommonParamEnum.Temperature));
			DefineMeasureParam(new MeasureParam(ch4, "t4", 40236, CommonParamEnum.Temperature));

			DefineMeasureParam(new MeasureParam(ch1, "P1", 40216, CommonParamEnum.Pressure));
			DefineMeasureParam(new MeasureParam(ch2, "P2", 40217, CommonParamEnum.Pressure));
			DefineMeasureParam(new MeasureParam(ch3, "P3", 40230, CommonParamEnum.Pressure));
			DefineMeasureParam(new MeasureParam(ch4, "P4", 40237, CommonParamEnum.Pressure));

			DefineMeasureParam(new MeasureParam(ch1, "M1", 40238, CommonParamEnum.Weight));
			DefineMeasureParam(new MeasureParam(ch2, "M2", 40239, CommonParamEnum.Weight));
			DefineMeasureParam(new MeasureParam(ch3, "M3", 40246, CommonParamEnum.Weight));
			DefineMeasureParam(new MeasureParam(ch4, "M4", 40247, CommonParamEnum.Weight));

			DefineMeasureParam(new MeasureParam(ch1, "V1", 40241, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(ch2, "V2", 40242, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(ch3, "V3", 40248, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(ch4, "V4", 40249, CommonParamEnum.Volume));

			DefineMeasureParam(new MeasureParam(ch1, "Gv1", 40214, CommonParamEnum.ExpenseVolume));
			DefineMeasureParam(new MeasureParam(ch2, "Gv2", 40221, CommonParamEnum.ExpenseVolume));
			DefineMeasureParam(new MeasureParam(ch3, "Gv3", 40223, CommonParamEnum.ExpenseVolume));

			DefineMeasureParam(new MeasureParam(ch1, "Gm1", 40215, CommonParamEnum.ExpenseWeight));
			DefineMeasureParam(new MeasureParam(ch2, "Gm2", 40222, CommonParamEnum.ExpenseWeight));
			DefineMeasureParam(new MeasureParam(ch3, "Gm3", 40224, CommonParamEnum.ExpenseWeight));

			// Група Часовые
			this.DefineTable(new TableInfo(40204, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2240, 0),
				null, null);
			// The day and month tables pass Tables[40204] as the second argument, so the hour
			// table must already be defined when these lines run.
			this.DefineTable(new TableInfo(40203, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 768, 0),
				Tables[40204], null);
			this.DefineTable(new TableInfo(40207, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 64, 0),
				Tables[40204], null);
			// The year table and the index-keyed table below pass null in place of a related
			// table.
			this.DefineTable(new TableInfo(40208, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Year, 32, 0),
				null, null);
			// Table 40209 is keyed by index rather than time and is not tied to an archive period,
			// unlike the four time tables above.
			this.DefineTable(new TableInfo(40209, TableKeyTypeEnum.Index, false,
				ArchiveTypeEnum.None, 4096, 8), null, null);
		}

		#region EquipTypeInfoBase members

		/// <summary>
		/// Maps the version string to 0, 1 or 2, or to -1 when it is not recognized. If
		/// GetVersionParts returns null, the result is -1. A "new" string returns 2 before the
		/// major number is checked. Otherwise a major part of 1 gives 0, 2 gives 1, and any other
		/// value falls through to -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			List<int>	parts = EquipTypeInfo.GetVersionParts(version, 2, 2);
			if (parts != null)
			{
				if (version.Contains("new"))
				{
					return 2;
				}
				if (parts[0] == 1 && parts[1] >= 0)
				{
					return 0;
				}
				else if (parts[0] == 2 && parts[1] >= 0)
				{
					return 1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Every table, whatever its id, uses the same row time type.
		/// </summary>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			return TableRowTimeTypeEnum.StartNextInterval;
		}


		/// <summary>
		/// Problems are OR-ed into the result, so one call can report both NoVersion and
		/// NoSettings. Ok is returned only when the version maps to a group and both unit codes are
		/// present.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
			EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
			{
				res |= EquipSettingsCheckResultEnum.NoVersion;
			}
			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null)
			{
				res |= EquipSettingsCheckResultEnum.NoSettings;
			}
			return res;
		}

		/// <summary>
		/// Each response is parsed and routed by its parameter id, and ids not listed here are
		/// ignored. The 83501 case reads index 1, which the 40206 case sets, so it sees the current
		/// modification only if the 40206 response comes earlier in the list.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
			List<RequestDef> responses)
		{
			foreach (RequestDef req in responses)
			{
				ResponseData		resp = ResponseData.Parse(req);
				switch (req.ParamId)
				{
					case 40201:	//версія
						// Only the first parsed value is used, here and in each case below.
						esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
						break;
					case 40205:	//заводской номер
						// The serial number goes to TempData rather than to a setting slot.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
						break;
					case 40206:	//Код типа расходомера
						// Shifts the device's code by one so it matches the list keys "1" to "6"
						// defined in the constructor. int.Parse throws on a non-numeric value.
						esProcessInfo.EquipSettingsInfo[1] = int.Parse(resp.Values[0]) + 1;
						break;
					case 83501:	//Флаг единиц архивации M/V
						// Modifications 1 and 6 keep the device's mass/volume flag. Every other
						// modification stores 0, the "Объем" entry.
						if (esProcessInfo.EquipSettingsInfo[1] == 1 || esProcessInfo.EquipSettingsInfo[1] == 6)
						{
							esProcessInfo.EquipSettingsInfo[2] = int.Parse(resp.Values[0]);
						}
						else
						{
							esProcessInfo.EquipSettingsInfo[2] = 0;
						}
						break;
				}
			}
		}


		/// <summary>
		/// Builds field lists by table id. Hour, day and month tables share one layout built with
		/// DefineMakeDelta. The year table has the same fields but uses DefineMakeTotal. Table
		/// 40209 gets event fields, while ids 40205, 40206 and any unknown id get no fields.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// The same scale is passed to every float device field in this method.
			const int scale = 4;
			switch (args.Table.ParamId)
			{
				default:
					return;
				case 40203:	//сутки
				case 40204:	//часы
				case 40207:	//месяц
					{
						// Time comes first. Temperatures and pressures are added as plain fields,
						// while the cumulative counters M, V, Q and Tр below go through
						// DefineMakeDelta.
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
						args.Fields.Add(new TableFieldInfo(MeasureParams["tа"], "tа", MeasureUnitTypeEnum.Celsius,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						// All delta fields pass the same second argument, 2000000000. t4 is
						// archived, but P4 and the flow rates are not part of the table layout.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vи"], "Vи", MeasureUnitTypeEnum.MeterCubic,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qгвс"], "Qгвс", MeasureUnitTypeEnum.GigaCalorie,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)), 2000000000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tр"], "Tр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)), 2000000000);
					}
					break;
				case 40208:	//год
					{
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
						args.Fields.Add(new TableFieldInfo(MeasureParams["tа"], "tа", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						// For the year table the same counters are registered with DefineMakeTotal
						// instead of DefineMakeDelta, and no second argument is passed.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vи"], "Vи", MeasureUnitTypeEnum.MeterCubic,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс"], "Qгвс", MeasureUnitTypeEnum.GigaCalorie,
							TableFieldDataType.Double, new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tр"], "Tр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double,
							new RealDeviceDataType(typeof(float), scale)));
						break;
					}
				// These ids are setting parameters, not tables, so they get no fields.
				case 40205:
				case 40206:
					break;
				case 40209:	//Таблица нештатных ситуаций
					{
						// The event table fields use a default RealDeviceDataType, with no float
						// type or scale.
						args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32, new RealDeviceDataType()));
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
						args.Fields.Add(new TableFieldInfo("НС", TableFieldDataType.Byte, new RealDeviceDataType()));
						args.Fields.Add(new TableFieldInfo("Флаг_устр_НС", TableFieldDataType.Byte, new RealDeviceDataType()));
						args.Fields.Add(new TableFieldInfo("Спец_признак", TableFieldDataType.Byte, new RealDeviceDataType()));
					}
					break;
			}
		}

		/// <summary>
		/// Accepts 0 through 99999999 inclusive, so negative addresses and addresses of nine or
		/// more digits are rejected.
		/// </summary>
		public override bool ValidateBusAddress(int busAddress)
		{
			return 0 <= busAddress && busAddress <= 99999999;
		}

		/// <summary>
		/// Does nothing when no contract time info is present. Otherwise it builds a year-span
		/// timestamp from the row key. When the present start and that timestamp give the same
		/// contract start, only integrators of type MakeDelta have their TotalValue set to 0.0, and
		/// MakeTotal integrators are left unchanged.
		/// </summary>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			//Необходимо обнулять тепловой поток для тех полей в которых происходит сброс счетчика тепла
			if (args.TableContractTimeInfo != null)
			{
				ArchiveTimeStamp dt = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Year],
					args.RowPresent.Key.TimeStamp);

				if ((args.TableContractTimeInfo.ContractStartToContractStartTime(args.TimeStampPresentStart)
					== args.TableContractTimeInfo.ContractStartToContractStartTime(dt)))
				{
					foreach (PresentIntegrator pi in args.Integrators.Where(c =>
						c.Integrator.Type == TableIntegratorTypeEnum.MakeDelta))
					{
						pi.TotalValue = 0.0;
					}
				}
			}
		}

		/// <summary>
		/// Events are defined only for groups whose name starts with "НС", such as the group made
		/// in the constructor. Bits not listed here, for example byte 5 bit 4, define no event.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
            if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				// GetNumBit(2, 2) yields (2 - 1) * 8 + 2 = 10, so this event is bit 10 of the
				// status word.
				args.DefineEquipEvent(GetNumBit(2, 2), "Результирующий признак датчика пустой трубы КМ-5 (с антидребезгом)");
				args.DefineEquipEvent(GetNumBit(2, 3), "Результирующий признак датчика пустой трубы ППС (с антидребезгом)");
				args.DefineEquipEvent(GetNumBit(2, 4), "Признак обнуления G1(-G1min < G1 < G1min)");
				args.DefineEquipEvent(GetNumBit(2, 5), "Признак обнуления G2(-G2min < G2 < G2min)");
				args.DefineEquipEvent(GetNumBit(2, 6), "Признак реверса G1(G1 < -G1min)");
				args.DefineEquipEvent(GetNumBit(2, 7), "Признак реверса G2(G2 < -G2min)");

				args.DefineEquipEvent(GetNumBit(3, 0), "Признак - ток в катушке G1 < допустимого значения");
				args.DefineEquipEvent(GetNumBit(3, 1), "Признак - ток в катушке G1 > допустимого значения");
				args.DefineEquipEvent(GetNumBit(3, 2), "Признак - входное напряжение канала G1 > допустимого значения");
				args.DefineEquipEvent(GetNumBit(3, 3), "Признак неисправности в цепи термопреобразователей КМ - 5");

				args.DefineEquipEvent(GetNumBit(3, 4), "Признак - ток в катушке G2 < допустимого значения");
				args.DefineEquipEvent(GetNumBit(3, 5), "Признак - ток в катушке G2 > допустимого значения");
				args.DefineEquipEvent(GetNumBit(3, 6), "Признак - входное напряжение канала G2 > допустимого значения");
				args.DefineEquipEvent(GetNumBit(3, 7), "Признак неисправности в цепи термопреобразователей ППС");

				args.DefineEquipEvent(GetNumBit(5, 0), "Состояние переключателя наладки(внутр.), 0 - включен, 1 - выключен");
				args.DefineEquipEvent(GetNumBit(5, 1), "Состояние переключателя наладки(платф.), 0 - включен, 1 - выключен");
				args.DefineEquipEvent(GetNumBit(5, 2), "Флаг режима останова счета");
				args.DefineEquipEvent(GetNumBit(5, 3), "Флаг останова счета Q и времени работы при ошибках");
				args.DefineEquipEvent(GetNumBit(5, 5), "Флаг ошибки обращения к ППС(нет связи КМ - 5 с ППС)");

				args.DefineEquipEvent(GetNumBit(6, 0), "Флаг обрыва в цепи датчика P1 КМ - 5");
				args.DefineEquipEvent(GetNumBit(6, 1), "Флаг обрыва в цепи датчика P2 КМ - 5");
				args.DefineEquipEvent(GetNumBit(6, 2), "Флаг обрыва в цепи датчика P2 ППС");
				args.DefineEquipEvent(GetNumBit(6, 3), "Флаг обрыва в цепи датчика P3 ППС");

				args.DefineEquipEvent(GetNumBit(6, 4), "Флаг ошибки чтения EEPROM");
				args.DefineEquipEvent(GetNumBit(6, 5), "Флаг ошибки записи EEPROM");
				args.DefineEquipEvent(GetNumBit(6, 6), "Флаг ошибки чтения RTC");
				args.DefineEquipEvent(GetNumBit(6, 7), "Флаг ошибки записи RTC");

				args.DefineEquipEvent(GetNumBit(8, 7), "Флаг отрицательного теплового потока (1 – W < 0, 0 – W >= 0)");
			}

		}

		/// <summary>
		/// Converts a 1-based byte number and a 0-based bit within that byte into a flat bit index.
		/// For example, (3, 0) gives 16 and (8, 7) gives 63.
		/// </summary>
		private int GetNumBit(int numByte, int numBit)
		{
            return (numByte -1)* 8 + numBit;
		}
		#endregion

		/// <summary>
		/// Returns false for text that does not parse as an int, such as "12a" or a value beyond
		/// the int range. Otherwise it applies the numeric range check, so "5" passes and "-1"
		/// fails.
		/// </summary>
		public override bool ValidateBusAddress(string busAddress)
		{
			return int.TryParse(busAddress, out int temp) && ValidateBusAddress(temp);
		}

		/// <summary>
		/// Returns the first "digits.digits" match in the version string. For "KM-5 02.30 new", the
		/// "5" has no dot after it, so the match is "02.30".
		/// </summary>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return StringHelper.RegexMatch(equipSettingsInfo.Version, $"\\d+\\.\\d+", 0);
		}
	}
}
