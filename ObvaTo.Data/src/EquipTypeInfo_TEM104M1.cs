/*
 * Describes the ТЭМ-104М1 meter type to the surrounding framework: the constructor registers its
 * protocol, accepted connection groups, settings, measuring system, channels, parameters, event
 * groups and archive tables in one pass. Later methods look these objects up by name or id, so the
 * names and ids must stay the same across the file. Settings read from the device pass through
 * OnProcessEquipSettingResponses into the settings cache, which OnCheckEquipSettings and
 * OnGetVersionGroup then judge. OnDefineTable gives the byte layout of each archive record, and
 * OnGetEquipEvents maps bits of the two status-word parameters to events on the channels built
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Прибор ТЭМ-104М1
	/// </summary>
	public sealed class EquipTypeInfo_TEM104M1 : EquipTypeInfo
	{
		#region Constructor

		/// <summary>
		/// Конструктор объекта, описывающего тип измерительного прибора
		/// </summary>
		internal EquipTypeInfo_TEM104M1(EquipTypeInfoSettings settings) :
			base(settings, EquipTypeCategoryEnum.Custom)
		{
			// The device is declared to supply current parameters and archives; the flags are
			// combined with a bitwise OR.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			// The default address of 1 is the lowest value that ValidateBusAddress accepts.
			DefaultBusAddress = 1;

			#region Протоколы

			//proprietary
			DefineProtocol(0, "Проприетарный");

			#endregion

			#region Тип подключения

			// Every connection group below is registered with ConnectionTypeCaseEnum.All. A group
			// left out of this list is not offered for this meter.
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

			#endregion

			#region EquipSettings

			// Settings are defined before the measurement objects. The setting ids used here are
			// the same ids that OnProcessEquipSettingResponses switches on.
			DefineEquipSettings();

			#endregion

			#region ControlSchemes

			// The supported scheme systems are combined as flags, so one meter can serve any of
			// these five system types.
			SchemeSystemType = SchemeSystemTypeEnum.SO |
				SchemeSystemTypeEnum.GVS |
				SchemeSystemTypeEnum.HVS |
				SchemeSystemTypeEnum.Refill |
				SchemeSystemTypeEnum.STV;

			#endregion

			// These arrays are indexed with i - 1 in the channel loop below. Channel 1 takes
			// 136012 and 136016, and channel 2 takes 136013 and 136017.
			int[] tempParamIdAddrs = new int[] { 136012, 136013 };
			int[] presParamIdAddrs = new int[] { 136016, 136017 };

			#region MeasureParams прибора

			// These device-wide parameters are not bound to a system or channel. Their names are
			// the keys OnDefineTable uses with MeasureParams, so renaming one here breaks that
			// lookup.
			DefineMeasureParam(new MeasureParam("Time", 136044, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 136058, CommonParamEnum.ContractDay));
			DefineMeasureParam(new MeasureParam("Tраб", 136065, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
			DefineMeasureParam(new MeasureParam("TотсЭл", 136066, CommonParamEnum.TimeExternalPowerLack));

			// часть параметров является общей для двух подающих и обратных трубопроводов
			MeasureChannelGroup common_mcg = new MeasureChannelGroup();
			// The common group is registered before any channel that refers to it is created.
			DefineMeasureChannelGroup(common_mcg);

			// первая группа измерительных параметров одной системы
			MeasureSystem ms1 = new MeasureSystem(1, "ТС1");
			// Number 1 here is what OnGetEquipEvents searches for with MeasureSystems.First, so it
			// must not change.
			DefineMeasureSystem(ms1);
			
			// The system-level parameters take their ids from the argument list. Each name is
			// looked up again in OnDefineTable.
			DefineMeasureParam(new MeasureParam(ms1, "Q", 136063, CommonParamGroupEnum.ThermalEnergyConsumed));
			DefineMeasureParam(new MeasureParam(ms1, "Q_err", 136064, CommonParamGroupEnum.ThermalEnergyAtGLessGminAndGMoreGmax));
			DefineMeasureParam(new MeasureParam(ms1, "Tнараб", 136067, CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam(ms1, "TGmin", 136068, CommonParamGroupEnum.TimeGLessGmin));
			DefineMeasureParam(new MeasureParam(ms1, "TGmax", 136069, CommonParamGroupEnum.TimeGMoreGmax));
			DefineMeasureParam(new MeasureParam(ms1, "TотсТепл", 136072));
			DefineMeasureParam(new MeasureParam(ms1, "Tdt", 136070, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
			DefineMeasureParam(new MeasureParam(ms1, "Tош", 136071, CommonParamGroupEnum.TimeIdleFailure));
			// The two status words are defined without a parameter id. The event groups and the
			// archive fields Ошибки1 and Ошибки2 are bound to them by name.
			DefineMeasureParam(new MeasureParam(ms1, "Ошибки1", CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(ms1, "Ошибки2", CommonParamEnum.StatusWord));

			// The loop creates channels numbered 1 and 2 in the common group, both attached to
			// ТС1. OnGetEquipEvents expects exactly these numbers.
			for (int i = 1; i <= 2; i++)
			{
				// Both channels accept the same eight scheme channel types.
				MeasureChannel mc = new MeasureChannel(common_mcg, i, string.Format("Канал {0}", i), ms1,
					SchemeChannelTypeEnum.SO_in,
					SchemeChannelTypeEnum.SO_out,
					SchemeChannelTypeEnum.SO_out_rev,
					SchemeChannelTypeEnum.GVS_in,
					SchemeChannelTypeEnum.GVS_out,
					SchemeChannelTypeEnum.HVS,
					SchemeChannelTypeEnum.STV,
					SchemeChannelTypeEnum.Refill);
				DefineMeasureChannel(mc);

				// For i = 2, the names become "t2" and "P2", with ids 136013 and 136017. These
				// names must match the ones OnDefineTable builds with the same format string.
				DefineMeasureParam(new MeasureParam(mc, string.Format("t{0}", i), tempParamIdAddrs[i - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(mc, string.Format("P{0}", i), presParamIdAddrs[i - 1], CommonParamEnum.Pressure));

				// Only channel 1 carries the Gm and Gv parameters.
				if (i == 1)
				{
					DefineMeasureParam(new MeasureParam(mc, "Gm", 136054, CommonParamEnum.ExpenseWeight));
					DefineMeasureParam(new MeasureParam(mc, "Gv", 136053, CommonParamEnum.ExpenseVolume));
				}
			}

			// вторая группа измерительных параметров для вычислителей с двумя расходомерами
			MeasureChannelGroup mcg2 = new MeasureChannelGroup(2);
			// The second group holds one channel with no measuring system. Its V, M and GvMax
			// parameters are read by name in OnDefineTable.
			DefineMeasureChannelGroup(mcg2);

			MeasureChannel chan = new MeasureChannel(mcg2, 1, "Канал 1", null,
				SchemeChannelTypeEnum.SO_in,
				SchemeChannelTypeEnum.SO_out,
				SchemeChannelTypeEnum.SO_out_rev,
				SchemeChannelTypeEnum.GVS_in,
				SchemeChannelTypeEnum.GVS_out,
				SchemeChannelTypeEnum.HVS,
				SchemeChannelTypeEnum.STV,
				SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(chan);

			DefineMeasureParam(new MeasureParam(chan, "V", 136061, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(chan, "M", 136062, CommonParamEnum.Weight));
			DefineMeasureParam(new MeasureParam(chan, "GvMax", 136073, CommonParamEnum.ExpenseVolumeMax));

			#endregion

			#region Группы событий

			// The lookups below only work because "Ошибки1" and "Ошибки2" were defined above. This
			// block must stay after the parameter definitions.
			MeasureParam ml_1;
			ml_1 = MeasureParams["Ошибки1"];
			// The group names given here are the strings that OnGetEquipEvents tests with Contains
			// to decide which bits to describe.
			DefineEquipEventGroup(ml_1, new EquipEventGroup("Ошибки1", BitNumberStyleEnum.BitNumber));
			ml_1 = MeasureParams["Ошибки2"];
			DefineEquipEventGroup(ml_1, new EquipEventGroup("Ошибки2", BitNumberStyleEnum.BitNumber));

			#endregion

			#region Архивы

			// The hourly table passes null as its second argument, while the daily and monthly
			// tables pass Tables[136002]. That is why the hourly table must be defined first.
			DefineTable(new TableInfo(136002, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1600), null, null);
			DefineTable(new TableInfo(136003, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 800), Tables[136002], null);
			DefineTable(new TableInfo(136004, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60), Tables[136002], null);

			// The event and correction archives are index-keyed rather than time-keyed, with no
			// archive type. They take an extra argument of 16 that the time tables do not have.
			DefineTable(new TableInfo(136074, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2500, 16), null, null);	//архив соб
			DefineTable(new TableInfo(136075, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1200, 16), null, null);	//архив коррекции

			#endregion
		}

		/// <summary>
		/// Определить настройки прибора
		/// </summary>
		private void DefineEquipSettings()
		{
			// The only list value offered is "TEM-104M-1". This is the substring OnGetVersionGroup
			// looks for, so it maps to version group 0.
			var p0 = DefineSettings(new EquipSettingParam(136001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			p0.values.Add("TEM-104M-1", "ТЭМ-104М-1");

			// The serial number setting is defined, but OnCheckEquipSettings never checks it.
			DefineSettings(new EquipSettingParam(136005, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			{
				var p1 = DefineSettings(new EquipSettingParam(136000, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String));
				// The software version is read from the device, and marking it read-only keeps it
				// from being edited.
				p1.ReadOnly = true;
			}

			// The loop runs once, with i = 1, so the only key created is "Mode1".
			// OnCheckEquipSettings and OnProcessEquipSettingResponses use that same key.
			for (int i = 1; i <= 1; ++i)
			{
				var p2 = DefineSettings(new EquipSettingParam(136010, EquipSettingParamPurposeEnum.All, null, "Mode" + i.ToString(), "Схема измерения", EquipSettingParamValueTypeEnum.List));

				// The list maps the raw value read from the device to a label. The entry "-1" is
				// the only one outside 0..8.
				p2.values.Add("-1", "Неизвестно");
				p2.values.Add("0", "Расходомер V");
				p2.values.Add("1", "Расходомер M");
				p2.values.Add("2", "Магистраль");
				p2.values.Add("3", "Подача");
				p2.values.Add("4", "Обратка");
				p2.values.Add("5", "Холод");
				p2.values.Add("6", "Тупиковая ГВС");
				p2.values.Add("7", "Подпитка НСО");
				p2.values.Add("8", "Подпитка источника");
			}

			// Setting id 136058 is also the id of the ContractDay measure parameter defined in the
			// constructor.
			DefineSettings(new EquipSettingParam(136058, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));
		}
		#endregion

		#region Version

		/// <summary>
		/// Вернуть номер версии прибора для реализации ветвления в логике
		/// </summary>
		/// <param name="version">версия прибора в виде строки</param>
		protected override int OnGetVersionGroup(string version)
		{
			// Null, empty or whitespace-only input yields -1, which OnCheckEquipSettings reports
			// as NoVersion.
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			// группа версии TEM-104M-1
			if (version.Contains("TEM-104M-1"))
				return 0;

			// Any string without the exact, case-sensitive substring "TEM-104M-1" falls here. For
			// example, "TEM-104M-1 x" gives 0, while "tem-104m-1" gives -1.
			return -1;
		}
		#endregion

		#region Validate bus address

		/// <summary>
		/// Вернуть true, если адрес устройства находится в разрешенном диапазоне значений
		/// </summary>
		/// <param name="busAddress">Проверяемый адрес</param>
		/// <returns>true = адрес устройства находится в разрешенном диапазоне значений</returns>
		public override bool ValidateBusAddress(int busAddress)
		{
			// The range is inclusive: 1 and 240 pass, while 0 and 241 fail.
			return (1 <= busAddress && busAddress <= 240);
		}
		#endregion

		#region CheckEquipSettings

		/// <summary>
		/// Проверяет достаточность настроек прибора
		/// </summary>
		/// <param name="equipSettings">Настройки прибора</param>
		/// <param name="checkReason">Причина</param>
		/// <see cref="Device.CheckEquipSettings"/>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Each failed check ORs a flag into the result, so several problems are reported
			// together instead of stopping at the first.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// The version rule is the same one used when choosing version groups, so only a cached
			// Version containing "TEM-104M-1" avoids NoVersion.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// The missing SoftwareVersion and the missing Mode1 both set the same NoSettings flag.
			// The caller cannot tell which one caused it.
			if (equipSettings["SoftwareVersion"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if (equipSettings["Mode1"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			string reportingDay = equipSettings["ReportingDay"];
			int day;
			// The day is checked in four steps: null or default value, then a parse failure, then
			// below 0, then above 28. Each failing step sets NoSettings. For example, "15" passes
			// and "29" fails. The accepted range includes 0, which is the value stored when the
			// device returns an out-of-range day.
			if (VspCommonHelper.IsNullOrDefaultValue(reportingDay) || !int.TryParse(reportingDay,out day) || day < 0 || day>28)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}
		#endregion

		#region ProcessEquipSettingResponses

		/// <summary>
		/// Обработать данные, прочитанные при чтении настроек прибора
		/// </summary>
		/// <param name="esProcessInfo"></param>
		/// <param name="responses">данные, считанные из прибора</param>
		/// <seealso cref="EquipSettingsManager.Process"/>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Each response is parsed once, and only its first value is used. Parameter ids not
			// listed in the switch are ignored.
			int day;
			foreach (RequestDef rd in responses)
			{
				var rd2 = ResponseData.Parse(rd);

				switch (rd.ParamId)
				{
					case 136001:
						// The version string lands in the cache key that OnCheckEquipSettings
						// checks through OnGetVersionGroup.
						esProcessInfo.EquipSettingsInfo["Version"] = rd2.Values[0];
						break;

					case 136005:
						// The serial number goes into TempData rather than the main settings,
						// unlike the other four values.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd2.Values[0];
						break;

					case 136000:
						esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = rd2.Values[0];
						break;

					case 136058:
						// A day from 1 to 28 is stored as read. Anything else, such as "31", "0"
						// or non-numeric text, is stored as "0".
						if(int.TryParse(rd2.Values[0],out day) && 1<=day && day<=28)
							esProcessInfo.EquipSettingsInfo["ReportingDay"] = rd2.Values[0];
						else
							esProcessInfo.EquipSettingsInfo["ReportingDay"] = "0";
						break;

					case 136010:
						// The key is built as "Mode" followed by "1", which gives "Mode1", the key
						// the constructor defined.
						esProcessInfo.EquipSettingsInfo["Mode" + 1.ToString()] = rd2.Values[0];
						break;
				}
			}
		}

		#endregion

		#region OnGetSoftwareVersion

		/// <summary>
		/// Вернуть версию программного обеспечения прибора
		/// </summary>
		/// <param name="equipSettingsInfo">КЭШ настроек прибора</param>
		/// <returns>версия программного обеспечения прибора</returns>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			// The method returns the cached value stored by OnProcessEquipSettingResponses from
			// response 136000, without contacting the device.
			return equipSettingsInfo["SoftwareVersion"];
		}
		#endregion

		#region OnDefineTable

		/// <summary>
		/// Метод вызывается во время приведения прибора к текущей конфигурации.
		/// Метод предназначен для задания структуры таблицы.
		/// </summary>
		/// <param name="args">Объект, описывающий параметры вызова обработчика события</param>
		/// <seealso cref="EquipTypeInfo.OnDefineTable"/>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// Only the five table ids defined in the constructor get fields. Any other id leaves
			// args.Fields unchanged.
			switch (args.Table.ParamId)
			{
				case 136002:	//час
				case 136003:	//сутки
				case 136004:	//месяц
					// The three time-keyed tables share one record layout. A 4-byte unsigned value
					// at offset 0 is read as the record time.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0, null)));

					// The volume, mass and both heat fields are 8-byte doubles at offsets 24, 28,
					// 32 and 36. Each is registered through DefineMakeDelta with ZeroValue_Int32.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 24, 8)),
						ZeroValue_Int32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M"], "M", MeasureUnitTypeEnum.Ton,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28, 12)),
						ZeroValue_Int32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 32, 16)),
						ZeroValue_Int32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_err"], "Q_err", MeasureUnitTypeEnum.GigaCalorie,
						TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36, 20)),
						ZeroValue_Int32);

					// The seven time counters are 4-byte unsigned values placed back to back. They
					// sit at offsets 40, 44 and so on up to 68, and each uses ZeroValue_UInt32.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 40, null)),
						ZeroValue_UInt32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TотсЭл"], "TотсЭл", MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 44, null)),
						ZeroValue_UInt32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнараб"], "Tнараб", MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 48, null)),
						ZeroValue_UInt32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmin"], "TGmin", MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 52, null)),
						ZeroValue_UInt32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmax"], "TGmax", MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 56, null)),
						ZeroValue_UInt32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt", MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 60, null)),
						ZeroValue_UInt32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tош"], "Tош", MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 64, null)),
						ZeroValue_UInt32);

					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TотсТепл"], "TотсТепл", MeasureUnitTypeEnum.Second,
						TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 68, null)),
						ZeroValue_UInt32);

					// Ошибки1 is one byte at offset 72, and Ошибки2 is two bytes at offsets 73 and
					// 74. Their bits are the ones OnGetEquipEvents describes.
					args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки1"], "Ошибки1", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 72, null)));
					args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки2"], "Ошибки2", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 73, null)));

					for (int i = 1; i <= 2; i++)
					{
						// Temperatures are 2-byte raw values at offset 2 * (i - 1) + 75, which is
						// 75 for t1 and 77 for t2. They are divided by 100, so a raw 6543 becomes
						// 65.43 °C.
						args.Fields.Add(new TableFieldInfo(MeasureParams[string.Format("t{0}", i)], string.Format("t{0}", i), MeasureUnitTypeEnum.Celsius,
							new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 2 * (i - 1) + 75, null)));
					}

					for (int i = 1; i <= 2; i++)
					{
						// Pressures are single bytes at offsets 79 and 80, divided by 100. For
						// example, a raw 120 becomes 1.20 MPa.
						args.Fields.Add(new TableFieldInfo(MeasureParams[string.Format("P{0}", i)], string.Format("P{0}", i), MeasureUnitTypeEnum.MegaPascal,
							new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, (i - 1) + 79, null)));
					}

					// GvMax is a 2-byte value at offset 81, divided by 10. A raw 255 gives 25.5
					// m³/h.
					args.Fields.Add(new TableFieldInfo(MeasureParams["GvMax"], "GvMax", MeasureUnitTypeEnum.MeterCubicHour,
						new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 81, null)));
					break;

				case 136074:	//архив собыий
				case 136075:	//архив коррекции
					// Both index-keyed archives share one 12-byte layout: a time value at offset
					// 0, followed by ПредСост at offset 4 and ТекСост at offset 8, each 4 bytes.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0, null)));
					args.Fields.Add(new TableFieldInfo("ПредСост", new TableFieldDataType(typeof(uint)), new RealDeviceDataType(typeof(uint), 4, 4, null)));
					args.Fields.Add(new TableFieldInfo("ТекСост", new TableFieldDataType(typeof(uint)), new RealDeviceDataType(typeof(uint), 4, 8, null)));
					break;
			}
		}
		#endregion

		#region GetTableRowTimeType

		/// <summary>
		/// Получить информацию о способе привязки записи в архиве ко времени
		/// </summary>
		/// <param name="tableInfo">Информация об архиве</param>
		/// <returns>информация о способе привязки записи в архиве ко времени</returns>        
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			// если данный прибор не поддерживает метку времени записи, эта функция должна вернуть TableRowTimeTypeEnum.None
			return TableRowTimeTypeEnum.StartNextInterval;
		}
		#endregion

		#region OnGetEquipEvents

		/// <summary>
		/// Аргументы события EquipTypeInfo.OnGetEquipEvents
		/// Метод предназначен для описания планов измерений, событий и причин событий
		/// </summary>
		/// <param name="args"></param>
		/// <seealso cref="EquipTypeInfo.OnGetEquipEvents"/>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			//события 1
			if (args.EquipEventGroup.Name.Contains("Ошибки1"))
			{
				// First throws InvalidOperationException if no system 1, or no channel 1 or 2,
				// exists. The constructor creates exactly these objects.
				MeasureSystem ms_1 = MeasureSystems.First(it => it.Number == 1);
				MeasureChannel ch1_1 = ms_1.Channels.First(it => it.Number == 1);
				MeasureChannel ch2_1 = ms_1.Channels.First(it => it.Number == 2);

				// The first argument is the bit number within the status word. Bits 0, 3 and 6 are
				// described here, and bit 6 refers to both channels.
				args.DefineEquipEvent(0, "G1 < min")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, ch1_1);
				args.DefineEquipEvent(3, "G1 > max")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, ch1_1);
				args.DefineEquipEvent(6, "dt1 < min")
					.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, ch1_1, ch2_1);
			}
			//события 2
			else if (args.EquipEventGroup.Name.Contains("Ошибки2"))
			{
				// The same system and channels are looked up again for the second status word.
				MeasureSystem ms_1 = MeasureSystems.First(it => it.Number == 1);

				MeasureChannel ch1_1 = ms_1.Channels.First(it => it.Number == 1);
				MeasureChannel ch2_1 = ms_1.Channels.First(it => it.Number == 2);

				args.DefineEquipEvent(0, "тех. неиспр канала расхода 1")
					.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, ch1_1);
				args.DefineEquipEvent(3, "тех. неиспр канала температуры 1")
					.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, ch1_1);
				args.DefineEquipEvent(4, "тех. неиспр канала температуры 2")
					.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, ch2_1);
				args.DefineEquipEvent(6, "тех. неиспр канала давления 1")
					.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, ch1_1);
				args.DefineEquipEvent(7, "тех. неиспр канала давления 2")
					.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, ch2_1);
				// Bits 9 and 12 are defined without a DefineMeaning call, so they carry only their
				// text.
				args.DefineEquipEvent(9, "Отсутствует теплоноситель в канале расхода 1");
				args.DefineEquipEvent(12, "Ошибка возбуждения канала 1");
				// Bit 15 is the highest bit of the two-byte Ошибки2 field read in OnDefineTable.
				args.DefineEquipEvent(15, "выключение питания ")
					.DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
			}
		}
		#endregion
	}
}
