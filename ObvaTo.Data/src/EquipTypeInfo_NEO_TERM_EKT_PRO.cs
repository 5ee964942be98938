/*
 * Describes a heating controller type that offers current parameters only, with no archives. The
 * constructor enables a list of connection groups and defines two settings. It also builds one
 * measurement system with an outdoor temperature and two bit-coded status words, plus two channels
 * that carry the supply and return temperatures. The base class calls the overrides. The settings
 * responses fill in the version and serial number. The version check only requires a non-blank
 * version. The two status words are expanded into named events by matching their group names.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
	/// <summary>
	/// ЭКТСВ (НЕО-ТЕРМ-ЭКТ-ПРО)
	/// </summary>
	public sealed class EquipTypeInfo_NEO_TERM_EKT_PRO : EquipTypeInfo
	{
		#region Конструктор

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="settings">Настройки</param>
		internal EquipTypeInfo_NEO_TERM_EKT_PRO(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Modbus)
		{
			// With only Params capability there are no tables, so no table hooks are overridden
			// here.
			Capability = EquipTypeCapabilityEnum.Params;

			// The default address 1 is the lowest value accepted by ValidateBusAddress.
			DefaultBusAddress = 1;
			// Each call enables one connection group for all connection cases. A group missing
			// from this list is not enabled for this type.
			SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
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

			//Параметры настройки
			DefineSettings(new EquipSettingParam(225500, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// The serial number is read but only stored in TempData by the response handler.
			DefineSettings(new EquipSettingParam(225527, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			//Схема
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.SV;

			//Параметры измерений
			MeasureChannelGroup groupAlarm = new MeasureChannelGroup();
			DefineMeasureChannelGroup(groupAlarm);
			MeasureSystem systemCommon = new MeasureSystem((int)SchemeSystemTypeEnum.SO, "ИС");
			DefineMeasureSystem(systemCommon);
			DefineMeasureParam(new MeasureParam(systemCommon, "tв", 225504, CommonParamEnum.TemperatureOutside));
			// Status bits are shown in binary. The group names "Аварии" and "Сигнализации" must
			// match the strings compared in OnGetEquipEvents, or no events get defined.
			DefineMeasureParam(new MeasureParam(systemCommon, "Аварии", 225525, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Аварии"], new EquipEventGroup("Аварии", BitNumberStyleEnum.BitNumber));
			DefineMeasureParam(new MeasureParam(systemCommon, "Сигнализации", 225526, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["Сигнализации"], new EquipEventGroup("Сигнализации", BitNumberStyleEnum.BitNumber));
			// Each channel can be bound to any of the four listed scheme channel types.
			MeasureChannel channelCommon = new MeasureChannel(
				groupAlarm, 1, "Канал 1",
				systemCommon,
				SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out
			);
			DefineMeasureChannel(channelCommon);
			DefineMeasureParam(new MeasureParam(channelCommon, "tпод", 225502, CommonParamEnum.Temperature));
			// The variable is reused for the second channel after the first has been registered,
			// so the first stays defined.
			channelCommon = new MeasureChannel(
				groupAlarm, 2, "Канал 2",
				systemCommon,
				SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out
			);
			DefineMeasureChannel(channelCommon);
			DefineMeasureParam(new MeasureParam(channelCommon, "tобр", 225503, CommonParamEnum.Temperature));
		}

		#endregion

		#region Расчет

		/// <summary>
		/// Возвращает группу версий поддержки настроек прибора [и схем]. Реализация по умолчанию.
		/// Индекс группы необходимо выбирать как можно меньшим, начиная с нуля. Например, если три разные группы поддержки, то индексы должны быть 0, 1 и 2.
		/// </summary>
		/// <param name="version">Версия прибора</param>
		protected override int OnGetVersionGroup(string version)
		{
			// No parsing is done. Any non-blank string, for example "abc", yields group 0, and
			// only a null or blank version gives -1.
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// Обрабатывает ответы на запросы настроек
		/// </summary>
		/// <param name="esProcessInfo">Информация об обработке настроек и прогрессе</param>
		/// <param name="responses">Ответы</param>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (ObvaTo.Data.Transport.RequestDef resp in responses)
			{
				ResponseData rd = ResponseData.Parse(resp);
				// Other ParamIds are ignored. Only the first parsed value of a response is stored.
				switch (resp.ParamId)
				{
					case 225500:
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;
					case 225527:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// Получает версию ПО
		/// </summary>
		/// <param name="equipSettingsInfo">Настройки прибора</param>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo.Version;
		}

		/// <summary>
		/// Проверяет настройки прибора
		/// </summary>
		/// <param name="equipSettings">Настройки прибора</param>
		/// <param name="checkReason">Причина проверки</param>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// The version is the only setting validated for this type.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			return result;
		}

		/// <summary>
		/// Выполняется при запросе групп событий прибора
		/// </summary>
		/// <param name="args">Аргументы</param>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// string.Equals is an ordinal, case-sensitive comparison, so the spelling must match
			// the constructor exactly.
			if (args.EquipEventGroup.Name.Equals("Аварии"))
			{
				args.DefineEquipEvent(0, "Высокая температура");
				args.DefineEquipEvent(1, "Высокое давление");
				args.DefineEquipEvent(2, "Низкий уровень");
				args.DefineEquipEvent(3, "Нет потока");
				args.DefineEquipEvent(4, "Открыта крышка котла");
				args.DefineEquipEvent(5, "Минимальная температура подачи не достигнута");
				args.DefineEquipEvent(6, "Отказ датчика температуры подачи");
				args.DefineEquipEvent(7, "Отказ цепей управления");
				args.DefineEquipEvent(8, "Неусправн. цепей управления гр. ТЭН1");
				args.DefineEquipEvent(9, "Неусправн. цепей управления гр. ТЭН2");
				args.DefineEquipEvent(10, "Неусправн. цепей управления гр. ТЭН3");
				args.DefineEquipEvent(11, "Неусправн. цепей управления гр. ТЭН4");
				args.DefineEquipEvent(12, "Неусправн. цепей управления гр. ТЭН5");
				args.DefineEquipEvent(13, "Неусправн. цепей управления гр. ТЭН6");
			}
			else if (args.EquipEventGroup.Name.Equals("Сигнализации"))
			{
				args.DefineEquipEvent(0, "Ошибка датчика температуры подачи");
				args.DefineEquipEvent(1, "Ошибка датчика температуры обратки");
				args.DefineEquipEvent(2, "Ошибка датчика температуры воздуха");
				args.DefineEquipEvent(3, "Температура подачи выше уставки H");
				args.DefineEquipEvent(4, "Температура подачи ниже уставки L");
			}
		}

		/// <summary>
		/// Проверяет сетевой адрес
		/// </summary>
		/// <param name="busAddress">Сетевой адрес</param>
		public override bool ValidateBusAddress(int busAddress)
		{
			// Accepts 1..255. For example, 0 and 256 are rejected.
			return ((busAddress >= 0x01) && (busAddress <= 0xFF));
		}

		/// <summary>
		/// Проверяет сетевой адрес
		/// </summary>
		/// <param name="busAddress">Сетевой адрес</param>
		public override bool ValidateBusAddress(string busAddress)
		{
			// "abc" fails to parse and returns false. "300" parses but is rejected by the range
			// check.
			return (int.TryParse(busAddress, out int value) && ValidateBusAddress(value));
		}

		#endregion
	}
}
