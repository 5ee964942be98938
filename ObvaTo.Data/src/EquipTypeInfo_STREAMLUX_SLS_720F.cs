/*
 * Describes the STREAMLUX SLS-720F device type. The constructor registers its protocols,
 * connection groups, settings with their ids and value lists, one measure system with a status
 * word and run time, one channel with flow, volume and energy parameters, and daily and monthly
 * time-keyed archives. Setting responses read from the device pass through
 * OnProcessEquipSettingResponses, which stores them in EquipSettingsInfo under string keys or in
 * Units1–Units3. OnCheckEquipSettings then tests that the version is accepted by OnGetVersionGroup
 * and that the expected keys are filled. OnDefineTable lays out archive rows by byte offset and
 * looks up measure parameters by the names given in the constructor. OnGetEquipEvents names the
 * bits of the "Ошибки" status word.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информационный класс прибора STREAMLUX SLS-720F
	/// </summary>
	public sealed class EquipTypeInfo_STREAMLUX_SLS_720F : EquipTypeInfo
	{
		#region Конструкторы
		#region EquipTypeInfo_STREAMLUX_SLS_720F() Конструктор
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="settings"></param>
		internal EquipTypeInfo_STREAMLUX_SLS_720F(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.STREAMLUX)
			{
			//
			// Инициализируем возможности прибора
			//
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			//
			// Добавляем доступные протоколы 
			//
			DefineProtocol(0, "Modbus RTU");
			// Two protocols are registered, numbered 0 and 1. OnGetVersionGroup does not choose
			// between them: it returns group 0 for any non-blank version.
			DefineProtocol(1, "Modbus ASCII");

			//
			// Поддерживаемые типы соединений
			//
			DefaultBusAddress = 1;
			// Every group is enabled for all connection type cases. These are the same nineteen
			// groups enabled in EquipTypeInfo_RT_05; only the order of Modem and ComPort differs.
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

			#region Прописываем настройки прибора
			//
			// Серийный номер
			//
			DefineSettings(new EquipSettingParam(244000, EquipSettingParamPurposeEnum.All, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
			//
			// Версия ПО
			//
			DefineSettings(new EquipSettingParam(244085, EquipSettingParamPurposeEnum.All, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			//
			// Отчетный день
			//
			DefineSettings(new EquipSettingParam(244088, EquipSettingParamPurposeEnum.All, "ReportingDay", "Отчетный день"));
			//
			// Отчетный час
			//
			DefineSettings(new EquipSettingParam(244089, EquipSettingParamPurposeEnum.All, "ReportingHour", "Отчетный час"));
			//
			// Единицы измерения расхода
			//
			EquipSettingParam param244079 = DefineSettings(new EquipSettingParam(244079, EquipSettingParamPurposeEnum.All, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
			// The keys are the numeric codes as strings, "0" to "31". The response for 244079 is
			// parsed with int.Parse and assigned to Units1 rather than written under a string key,
			// so these keys must stay plain decimal integers.
			param244079.values.Add("0", "м3/с");
			param244079.values.Add("1", "м3/мин");
			param244079.values.Add("2", "м3/час");
			param244079.values.Add("3", "м3/день");
			param244079.values.Add("4", "л/с");
			param244079.values.Add("5", "л/мин");
			param244079.values.Add("6", "л/час");
			param244079.values.Add("7", "л/день");
			param244079.values.Add("8", "галлон/с");
			param244079.values.Add("9", "галлон/мин");
			param244079.values.Add("10", "галлон/час");
			param244079.values.Add("11", "галлон/день");
			param244079.values.Add("12", "имперский галлон/с");
			param244079.values.Add("13", "имперский галлон/мин");
			param244079.values.Add("14", "имперский галлон/час");
			param244079.values.Add("15", "имперский галлон/день");
			param244079.values.Add("16", "Мгаллон/с");
			param244079.values.Add("17", "Мгаллон/мин");
			param244079.values.Add("18", "Мгаллон/час");
			param244079.values.Add("19", "Мгаллон/день");
			param244079.values.Add("20", "фут3/с");
			param244079.values.Add("21", "фут3/мин");
			param244079.values.Add("22", "фут3/час");
			param244079.values.Add("23", "фут3/день");
			param244079.values.Add("24", "баррель для сырой нефти/с");
			param244079.values.Add("25", "баррель для сырой нефти/мин");
			param244079.values.Add("26", "баррель для сырой нефти/час");
			param244079.values.Add("27", "баррель для сырой нефти/день");
			param244079.values.Add("28", "имперский баррель для сырой нефти/с");
			param244079.values.Add("29", "имперский баррель для сырой нефти/мин");
			param244079.values.Add("30", "имперский баррель для сырой нефти/час");
			param244079.values.Add("31", "имперский баррель для сырой нефти/день");
			//
			// Единицы измерения объема
			//
			EquipSettingParam param244080 = DefineSettings(new EquipSettingParam(244080, EquipSettingParamPurposeEnum.All, "UnitCode2", "Единицы измерения объёма", EquipSettingParamValueTypeEnum.List));
			// The volume unit codes run from "0" to "7". Their response (244080) is parsed into
			// Units2 in the same way as the flow units.
			param244080.values.Add("0", "м3");
			param244080.values.Add("1", "л");
			param244080.values.Add("2", "галлон");
			param244080.values.Add("3", "имперский галлон");
			param244080.values.Add("4", "Мгаллон");
			param244080.values.Add("5", "фут3");
			param244080.values.Add("6", "баррель для сырой нефти");
			param244080.values.Add("7", "имперский баррель для сырой нефти");
			//
			// Единицы измерения тепловой энергии
			//
			EquipSettingParam param244083 = DefineSettings(new EquipSettingParam(244083, EquipSettingParamPurposeEnum.All, "UnitCode3", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
			// The energy unit codes run from "0" to "3". Their response (244083) is parsed into
			// Units3.
			param244083.values.Add("0", "ГДж");
			param244083.values.Add("1", "ккал");
			param244083.values.Add("2", "кВт*ч");
			param244083.values.Add("3", "BTU");
			//
			// Множители для объемных и тепловых счетчиков - так как настоящие значения могут 
			// изменяться автоматически, при перемене единиц измерения, то тут не указаны значения выпадающего списка. 
			//
			DefineSettings(new EquipSettingParam(244081, EquipSettingParamPurposeEnum.All, "UnitCode4", "Степень множителя для объема", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// Because these are read-only strings with no value list, the raw device value from
			// 244081 and 244082 is shown as read. OnCheckEquipSettings still requires both to be
			// non-blank.
			DefineSettings(new EquipSettingParam(244082, EquipSettingParamPurposeEnum.All, "UnitCode5", "Степень множителя для тепловой энергии", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			#endregion Прописываем настройки прибора

			#region Параметры
			//
			// Выбираемая СС для схем
			//
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
			//
			// Времямя
			//
			DefineMeasureParam(new MeasureParam("Time", 244001, CommonParamEnum.DateTime));
			//
			// Измерительная система "ИС"
			//
			MeasureSystem measureSystem1 = new MeasureSystem(1, "ИС");
			// The system must be registered before the parameters and the channel that refer to it
			// are defined.
			DefineMeasureSystem(measureSystem1);
			// The name "Ошибки" is the key used on the next line to fetch this parameter back from
			// MeasureParams. The line below has to come after this one.
			DefineMeasureParam(new MeasureParam(measureSystem1, "Ошибки", 244002, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			// The event group takes the same name, "Ошибки". OnGetEquipEvents compares against
			// that string to fill in the bit descriptions, so both names must change together.
			DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));
			// OnDefineTable looks this parameter up as MeasureParams["Tнараб"]. Renaming it here
			// without renaming it there breaks the archive field definitions.
			DefineMeasureParam(new MeasureParam(measureSystem1, "Tнараб", 244044, CommonParamGroupEnum.TimeWork));
			//
			// Группы измерительных каналов
			//
			MeasureChannelGroup groupT = new MeasureChannelGroup();
			// The group is registered before any channel that belongs to it is built.
			DefineMeasureChannelGroup(groupT);
			//
			// Измерительные каналы
			//
			MeasureChannel channelT = null;
			// The single channel is tied to measureSystem1 and accepts seven scheme channel types.
			// They cover the SO, GVS, HVS, Refill and STV flags set in SchemeSystemType above.
			channelT = new MeasureChannel(groupT, 1, "Канал 1", measureSystem1,
				SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.SO_in,
				SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(channelT);
			// The names "V" and "Q" are looked up by OnDefineTable to attach archive totals, so
			// they must match those lookups exactly.
			DefineMeasureParam(new MeasureParam(channelT, "V", 244046, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(channelT, "Q", 244049, CommonParamEnum.ThermalEnergy));
			DefineMeasureParam(new MeasureParam(channelT, "G", 244003, CommonParamEnum.ExpenseVolume));
			DefineMeasureParam(new MeasureParam(channelT, "N", 244004, CommonParamEnum.ThermalPower));
			// V_плюс and V_минус split the volume into its direct and reverse flow parts.
			DefineMeasureParam(new MeasureParam(channelT, "V_плюс", 244007, CommonParamEnum.VolumeDirect));
			DefineMeasureParam(new MeasureParam(channelT, "V_минус", 244008, CommonParamEnum.VolumeReverse));
			#endregion Параметры

			#region Архивы
			//
			// Суточный архив
			//
			DefineTable(new TableInfo(244092, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512, 32));
			//
			// Месячный архив
			//
			DefineTable(new TableInfo(244093, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 128, 32));
			#endregion Архивы
			}
		#endregion EquipTypeInfo_STREAMLUX_SLS_720F
		#endregion Конструкторы

		#region Методы
		#region protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		/// <summary>
		/// При необходимости, в наследуемых классах реализует обработку 
		/// коллекции ответов на запросы прочитанных настроек прибора
		/// </summary>
		/// <param name="esProcessInfo">Интерфейс, предназначенный для перекрытия метода обработки ответов на запросы настроек прибора</param>
		/// <param name="responses">Ответы на запросы прочитанных настроек прибора</param>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<ObvaTo.Data.Transport.RequestDef> responses)
			{
			//
			// Разбор считанных значений
			//
			foreach (RequestDef item in responses)
				{
				// Each response is parsed on its own. Only the first parsed value, Values[0], is
				// used by any of the cases below.
				ResponseData data = ResponseData.Parse(item);
				// The cases match the setting ids registered in the constructor, plus three extra
				// ids. Any id not listed is parsed and then ignored.
				switch (item.ParamId)
					{
					//
					// Серийный номер
					//
					case 244000:
						// The serial number goes into TempData, not into the main settings keys.
						// OnCheckEquipSettings therefore never checks it.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
						break;

					//
					// Версия ПО
					//
					case 244085:
						// The value read from 244085 is stored under "Version".
						// OnCheckEquipSettings requires that key to be non-blank.
						esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
						break;

					//
					// ReportingDay
					//
					case 244088:
						// Stored as the raw string. OnCheckEquipSettings treats a blank value as
						// missing settings.
						esProcessInfo.EquipSettingsInfo["ReportingDay"] = data.Values[0];
						break;

					//
					// ReportingHour
					//
					case 244089:
						esProcessInfo.EquipSettingsInfo["ReportingHour"] = data.Values[0];
						break;

					//
					// Единицы измерения расхода
					//
					case 244079:
						// int.Parse turns the code into its list key as a number; for example "2"
						// becomes 2, which is "м3/час" in the list. A non-numeric or empty value
						// throws FormatException and aborts processing of the remaining responses.
						esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(data.Values[0]);
						break;

					//
					// Единицы измерения объема
					//
					case 244080:
						// Same parsing as the flow units; for example "1" becomes 2? No: "1"
						// becomes 1, which is "л" in the volume list.
						esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(data.Values[0]);
						break;

					//
					// Единицы измерения тепловой энергии
					//
					case 244083:
						// Same parsing; for example "2" becomes 2, which is "кВт*ч" in the energy
						// list.
						esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(data.Values[0]);
						break;

					//
					// Степень множителя для объема
					//
					case 244081:
						// The multiplier exponent is kept as the device's raw string and is not
						// parsed.
						esProcessInfo.EquipSettingsInfo["UnitCode4"] = data.Values[0];
						break;

					//
					// Степень множителя для тепловой энергии
					//
					case 244082:
						esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0];
						break;

					//
					// Давление в трубопроводе
					//
					case 244084:
						// The pipeline pressure response is recognised but its value is dropped.
						break;

					//
					// Множитель для энергии (неиспользуется, но считаем)
					//
					case 244086:
						// The energy multiplier is read but not stored. The exponent from 244082
						// is the only energy multiplier setting kept.
						break;

					//
					// Множитель для объема (неиспользуется, но считаем)
					//
					case 244087:
						// The volume multiplier is read but not stored; only the exponent from
						// 244081 is kept.
						break;
					}
				}
			}
		#endregion protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)

		#region protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		/// <summary>
		/// При необходимости, в наследуемых классах реализует 
		/// выполнение пользовательской проверки настроек прибора
		/// </summary>
		/// <param name="equipSettings">Настройки прибора, ранее прочитанные из памяти устройства</param>
		/// <param name="checkReason">Причина выполнения проверки настроек</param>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
			{
			// Flags are combined with |=, so one check can report NoVersion and NoSettings
			// together.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			//
			// Определяем группу прибора по найденной версии (В разных группах различаются типы протоколов)
			//
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			//
			// Проверка наличия настроек
			//
			if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["ReportingDay"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["ReportingHour"]) ||
				//
				// Единицы измерения
				//
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode2"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode3"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode4"]) ||
				StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode5"]))
				{
				// A single blank key among the eight checked is enough to add NoSettings. For
				// example, if only UnitCode4 is blank, the result is NoSettings, combined with
				// NoVersion when the version is also rejected.
				result |= EquipSettingsCheckResultEnum.NoSettings;
				return result;
				}

			return result;
			}
		#endregion protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)

		#region protected override int OnGetVersionGroup(string version)
		/// <summary>
		/// При необходимости, в наследуемых классах реализует возврат группы прибора по заданной версии
		/// </summary>
		/// <param name="version">Версия прибора</param>
		protected override int OnGetVersionGroup(string version)
			{
			//
			// Выбор группы по версии происходит на основе подерживаемого протокола.
			// Поэтому в случае успешного определения протокола учета всегда возвращается
			// первая группа. 
			//
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			// Any version that is not blank maps to group 0; for example "1.05" gives 0, while ""
			// or "  " gives -1 above.
			return 0;
			}
		#endregion protected override int OnGetVersionGroup(string version)
		
		#region protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		/// <summary>
		/// При необходимости, в наследуемых классах реализует получения
		/// типа времени строки для архива прочитанных значений
		/// </summary>
		/// <param name="tableInfo">Информация таблицы</param>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
			{
			// Every table of this device, daily and monthly alike, has its row time treated as the
			// end of the interval, whatever tableInfo is passed.
			return TableRowTimeTypeEnum.EndOfInterval;
			}
		#endregion protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)

		#region internal override void OnDefineTable(DefineTableEventArgs args)
		/// <summary>
		/// Описывает поля таблицы
		/// </summary>
		/// <param name="args">Аргумент события</param>
		internal override void OnDefineTable(DefineTableEventArgs args)
			{
			// Tables other than 244092 and 244093 get no fields added here.
			switch (args.Table.ParamId)
				{
				//
				// Суточные и месячные архивы
				//
				case 244092:
				// The daily and monthly archives share one row layout.
				case 244093:
					// The row time is read from a 4-byte unsigned integer at offset 0.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), 
						new RealDeviceDataType(typeof(uint), 4, 0)));
					args.Fields.Add(new TableFieldInfo("Статус", TableFieldDataType.Byte, 
						new RealDeviceDataType(typeof(byte), 1, 0)));
					// Run time is read as a 4-byte Int32 at offset 4, stored as a double in
					// seconds, and totalled through DefineMakeTotal.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнараб"], "Tнараб", MeasureUnitTypeEnum.Second, 
						TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 4)));
					// Volume is read as a 4-byte Single at offset 8, in cubic metres. Together
					// with Q at offset 12, the used part of the row spans offsets 0 to 15.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, 
						TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 8)));
					// Energy is read as a 4-byte Single at offset 12, in gigajoules.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaJoule, 
						TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 12)));
					break;
				}
			}
		#endregion internal override void OnDefineTable(DefineTableEventArgs args)

		#region internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		/// <summary>
		/// Внутренний метод, описывает группу событий, ассоцированных с заданным параметром
		/// </summary>
		/// <param name="args">Аргумент события</param>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
			{
			//
			// Группа событий "Ошибки"
			//
			if (args.EquipEventGroup.Name == "Ошибки")
				{
				// Each number is a bit position in the "Ошибки" word, matching
				// BitNumberStyleEnum.BitNumber set on the group. For example, a value of 9 (binary
				// 1001) sets bits 0 and 3.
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
				// Bit 13 is skipped, so a set bit 13 has no description defined here.
				args.DefineEquipEvent(14, "Ошибка переполнения внутреннего таймера");
				args.DefineEquipEvent(15, "Ошибка контура аналогового входа");
				}
			}
		#endregion internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		#endregion Методы
		}
	}
