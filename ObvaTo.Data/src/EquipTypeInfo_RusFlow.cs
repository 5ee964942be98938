/*
 * Describes a flow meter-counter device type to the rest of the library: which protocols,
 * connection groups, device settings, measured values, archives and error bits it supports. The
 * constructor registers everything through base-class Define calls. The overrides then use those
 * registrations by number or name. Parameter ids such as 236079 tie each setting defined in the
 * constructor to a case in the settings-response switch, and 236092/236093 tie the archive tables
 * to the layout built in OnDefineTable. The measure parameter names and the "Ошибки" group name
 * must match between the constructor and OnDefineTable/OnGetEquipEvents, because they are looked
 * up by string.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
	/// <summary>
	/// Расходомер-счётчик
	/// </summary>
	public sealed class EquipTypeInfo_RusFlow : EquipTypeInfo
	{
		internal EquipTypeInfo_RusFlow(EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.RusFlow)
		{
			// Both flags are combined, so the type supports reading current parameters as well as
			// archives.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			// Protocol indices 0 and 1 select the framing variant.
			DefineProtocol(0, "Modbus RTU");
			DefineProtocol(1, "Modbus ASCII");

			// Bus address 1 is used unless the user configures another.
			DefaultBusAddress = 1;

			// Each call enables one connection group for every connection type case. A transport
			// is available for this device only if it gets its own line in this list.
			SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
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

			// The ids here must match the cases in OnProcessEquipSettingResponses. Serial number,
			// version and the reporting day and hour are stored as plain strings.
			DefineSettings(new EquipSettingParam(236000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
			// DefineSettings returns the registered parameter, so ReadOnly can be set on it in the
			// same statement.
			DefineSettings(new EquipSettingParam(236085, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(236088, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день"));
			DefineSettings(new EquipSettingParam(236089, EquipSettingParamPurposeEnum.All, null, "ReportingHour", "Отчетный час"));

			// A List setting keeps its choices in values, keyed by the device code as a string.
			// When the device replies "2", int.Parse turns it into Units1 = 2, which this table
			// shows as м3/час.
			var unit1 = DefineSettings(new EquipSettingParam(236079, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
			unit1.values.Add("0", "м3/с");
			unit1.values.Add("1", "м3/мин");
			unit1.values.Add("2", "м3/час");
			unit1.values.Add("3", "м3/день");
			unit1.values.Add("4", "л/с");
			unit1.values.Add("5", "л/мин");
			unit1.values.Add("6", "л/час");
			unit1.values.Add("7", "л/день");
			unit1.values.Add("8", "галлон/с");
			unit1.values.Add("9", "галлон/мин");
			unit1.values.Add("10", "галлон/час");
			unit1.values.Add("11", "галлон/день");
			unit1.values.Add("12", "имперский галлон/с");
			unit1.values.Add("13", "имперский галлон/мин");
			unit1.values.Add("14", "имперский галлон/час");
			unit1.values.Add("15", "имперский галлон/день");
			unit1.values.Add("16", "Мгаллон/с");
			unit1.values.Add("17", "Мгаллон/мин");
			unit1.values.Add("18", "Мгаллон/час");
			unit1.values.Add("19", "Мгаллон/день");
			unit1.values.Add("20", "фут3/с");
			unit1.values.Add("21", "фут3/мин");
			unit1.values.Add("22", "фут3/час");
			unit1.values.Add("23", "фут3/день");
			unit1.values.Add("24", "баррель для сырой нефти/с");
			unit1.values.Add("25", "баррель для сырой нефти/мин");
			unit1.values.Add("26", "баррель для сырой нефти/час");
			unit1.values.Add("27", "баррель для сырой нефти/день");
			unit1.values.Add("28", "имперский баррель для сырой нефти/с");
			unit1.values.Add("29", "имперский баррель для сырой нефти/мин");
			unit1.values.Add("30", "имперский баррель для сырой нефти/час");
			unit1.values.Add("31", "имперский баррель для сырой нефти/день");

			// Volume unit codes run 0 to 7, and the reply is parsed into Units2.
			var unit2 = DefineSettings(new EquipSettingParam(236080, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объёма", EquipSettingParamValueTypeEnum.List));
			unit2.values.Add("0", "м3");
			unit2.values.Add("1", "л");
			unit2.values.Add("2", "галлон");
			unit2.values.Add("3", "имперский галлон");
			unit2.values.Add("4", "Мгаллон");
			unit2.values.Add("5", "фут3");
			unit2.values.Add("6", "баррель для сырой нефти");
			unit2.values.Add("7", "имперский баррель для сырой нефти");

			// Thermal energy unit codes run 0 to 3, and the reply is parsed into Units3.
			var unit3 = DefineSettings(new EquipSettingParam(236083, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
			unit3.values.Add("0", "ГДж");
			unit3.values.Add("1", "ккал");
			unit3.values.Add("2", "кВт*ч");
			unit3.values.Add("3", "BTU");

			// Both multiplier exponents are read-only strings, stored as read under UnitCode4 and
			// UnitCode5.
			DefineSettings(new EquipSettingParam(236081, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Степень множителя для объема", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(236082, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Степень множителя для тепловой энергии", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

			// Flags list every heating, hot water, cold water, refill and STV scheme this device
			// can be placed in.
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Device time is registered without a measure system, unlike the parameters that
			// follow.
			DefineMeasureParam(new MeasureParam("Time", 236001, CommonParamEnum.DateTime));

			var msys1 = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(msys1);

			// The status word is read as binary. The event group below is bound to it through the
			// same "Ошибки" name that OnGetEquipEvents checks.
			DefineMeasureParam(new MeasureParam(msys1, "Ошибки", 236002, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

			// The name "Tнараб" is looked up again in OnDefineTable to attach the operating-time
			// archive field.
			DefineMeasureParam(new MeasureParam(msys1, "Tнараб", 236044, CommonParamGroupEnum.TimeWork));

			var mgrp1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mgrp1);

			MeasureChannel mch1 = null;

			// The single channel can be assigned to any of these scheme channel types, so one
			// meter can serve any listed system.
			mch1 = new MeasureChannel(mgrp1, 1, "Канал 1", msys1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(mch1);
			// The names V, Q, V_плюс and V_минус are read back from MeasureParams in
			// OnDefineTable, so renaming one here requires the same change there.
			DefineMeasureParam(new MeasureParam(mch1, "V", 236046, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(mch1, "Q", 236049, CommonParamEnum.ThermalEnergy));
			DefineMeasureParam(new MeasureParam(mch1, "G", 236003, CommonParamEnum.ExpenseVolume));
			DefineMeasureParam(new MeasureParam(mch1, "N", 236004, CommonParamEnum.ThermalPower));
			DefineMeasureParam(new MeasureParam(mch1, "V_плюс", 236007, CommonParamEnum.VolumeDirect));
			DefineMeasureParam(new MeasureParam(mch1, "V_минус", 236008, CommonParamEnum.VolumeReverse));

			// Daily and monthly archives are both keyed by time, and their ids select the shared
			// layout in OnDefineTable.
			DefineTable(new TableInfo(236092, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512, 64), null, null);
			DefineTable(new TableInfo(236093, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 128, 64), null, null);
		}

		/// <summary>
		/// Each response is matched to a setting by ParamId, and its first parsed value is stored
		/// into the settings info.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (var item in responses)
			{
				// Only Values[0] is used from the parsed response in every case below.
				var data = ResponseData.Parse(item);

				switch (item.ParamId)
				{
					case 236000:
						// The serial number goes into TempData rather than the keyed settings, so
						// OnCheckEquipSettings does not look at it.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
						break;
					case 236085:
						esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
						break;
					case 236088:
						esProcessInfo.EquipSettingsInfo["ReportingDay"] = data.Values[0];
						break;
					case 236089:
						esProcessInfo.EquipSettingsInfo["ReportingHour"] = data.Values[0];
						break;
					case 236079:
						// int.Parse throws FormatException if the device returns non-numeric text
						// for a unit code.
						esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(data.Values[0]);
						break;
					case 236080:
						esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(data.Values[0]);
						break;
					case 236083:
						esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(data.Values[0]);
						break;
					case 236081:
						esProcessInfo.EquipSettingsInfo["UnitCode4"] = data.Values[0];
						break;
					case 236082:
						esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0];
						break;
					// These three ids are accepted and dropped. Any id with no case also falls
					// through without effect.
					case 236084:
						break;
					case 236086:
						break;
					case 236087:
						break;
				}
			}
		}

		/// <summary>
		/// Result flags accumulate rather than replace each other. A blank version yields NoVersion
		/// from the group check and also NoSettings, because "Version" is among the required keys.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
			{
				result |= EquipSettingsCheckResultEnum.NoVersion;
			}

			// Any null or whitespace value among these eight keys marks the settings as
			// incomplete.
			if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["ReportingDay"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["ReportingHour"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode2"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode3"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode4"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode5"]))
			{
				result |= EquipSettingsCheckResultEnum.NoSettings;
				return result;
			}

			return result;
		}

		/// <summary>
		/// Any non-blank version string maps to group 0, so every version is treated alike. Null or
		/// blank gives -1, which callers treat as no version.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// The timestamp of each archive row refers to the end of its hour, day or month interval,
		/// not the start.
		/// </summary>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			return TableRowTimeTypeEnum.EndOfInterval;
		}

		/// <summary>
		/// Daily and monthly archives share one record layout. The last RealDeviceDataType argument
		/// rises by 4 from Tнараб (4) to Q_минус (28), matching each 4-byte field size.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 236092:
				case 236093:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
						new RealDeviceDataType(typeof(uint), 4, 0)));

					args.Fields.Add(new TableFieldInfo("Статус", TableFieldDataType.Byte,
						new RealDeviceDataType(typeof(byte), 1, 0)));

					// Operating time, V and Q are declared as totals, while the signed direct and
					// reverse counters below are declared as deltas.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнараб"], "Tнараб", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(int), 4, 4)));

					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 8)));

					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 12)));

					// Each delta field passes ZeroValue_Int32, cast to TableIntegratorMaxValue, as
					// its integrator limit.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_плюс"], "V_плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(int), 4, 16)), (TableIntegratorMaxValue)ZeroValue_Int32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_минус"], "V_минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(int), 4, 20)), (TableIntegratorMaxValue)ZeroValue_Int32);

					// Q_плюс and Q_минус have no MeasureParam defined in the constructor, so they
					// are built from a name and unit only.
					args.DefineMakeDelta(new TableFieldInfo("Q_плюс", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(int), 4, 24)), (TableIntegratorMaxValue)ZeroValue_Int32);

					args.DefineMakeDelta(new TableFieldInfo("Q_минус", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(int), 4, 28)), (TableIntegratorMaxValue)ZeroValue_Int32);

					break;
			}
		}

		/// <summary>
		/// Event numbers are bit positions in the "Ошибки" status word, so bit 3 set means "Пустая
		/// труба". Bit 13 has no event and is not named.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name == "Ошибки")
			{
				args.DefineEquipEvent(0, "Отсутствие ответного сигнала");
				args.DefineEquipEvent(1, "Низкий уровень сигнала");
				args.DefineEquipEvent(2, "Плохой сигнал");
				args.DefineEquipEvent(3, "Пустая труба");
				args.DefineEquipEvent(4, "Аппаратная ошибка");
				args.DefineEquipEvent(5, "Регулировка коэффициента усиления");
				args.DefineEquipEvent(6, "Выход за диапазон частотного выхода");
				args.DefineEquipEvent(7, "Выход за диапазон токового выхода");
				args.DefineEquipEvent(8, "Ошибка проверки внутренних данных");
				args.DefineEquipEvent(9, "Ошибка основной или тактовой частоты");
				args.DefineEquipEvent(10, "Ошибка контрольной суммы базы параметров");
				args.DefineEquipEvent(11, "Ошибка контрольной суммы ПО");
				args.DefineEquipEvent(12, "Ошибка контура измерения температуры");
				args.DefineEquipEvent(14, "Ошибка переполнения внутреннего таймера");
				args.DefineEquipEvent(15, "Ошибка контура аналогового входа");
			}
		}
	}
}
