using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информационный класс прибора РТ-05
	/// </summary>
	public sealed class EquipTypeInfo_RT_05 : EquipTypeInfo
	{
		#region Конструкторы
		#region EquipTypeInfo_RT_05() Конструктор
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="settings"></param>
		internal EquipTypeInfo_RT_05(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Custom)
			{
			//
			// Инициализируем возможности прибора
			//
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			//
			// Поддерживаемые типы соединений
			//
			DefaultBusAddress = 1;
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

			// Settings are defined before any measure parameters or tables, as in the other device
			// class.
			DefineEquipSettings();
			SchemeSystemType = SchemeSystemTypeEnum.SO_GVS;
			// Indexed by channel number minus one in the loop below; one entry per channel.
			int[] tempParams = new int[] { 205024, 205025 };
			//
			// Системные измеряемые параметры
			//
			DefineMeasureParam(new MeasureParam("Time", 231001, CommonParamEnum.DateTime));
			//
			// Измерительная система "ТС"
			//
			MeasureSystem measureSystem1 = new MeasureSystem(1, "ТС");
			DefineMeasureSystem(measureSystem1);
			DefineMeasureParam(new MeasureParam(measureSystem1, "Q", 205020, CommonParamGroupEnum.ThermalEnergyConsumed));
			DefineMeasureParam(new MeasureParam(measureSystem1, "M", 205019, CommonParamGroupEnum.WeightConsumed));
			DefineMeasureParam(new MeasureParam(measureSystem1, "V", 205018, CommonParamGroupEnum.VolumeConsumed));
			DefineMeasureParam(new MeasureParam(measureSystem1, "Twrk", 205021, CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam(measureSystem1, "Terr", 205022, CommonParamGroupEnum.TimeIdleFailure));
			// This parameter is defined without a device parameter id.
			DefineMeasureParam(new MeasureParam(measureSystem1, "Toffline", CommonParamGroupEnum.TimeIdle));
			//
			// Группы измерительных каналов
			//
			MeasureChannelGroup groupT = new MeasureChannelGroup();
			DefineMeasureChannelGroup(groupT);
			//
			// Измерительные каналы
			//
			for (int i = 1; i <= 2; i++) 
				{
				MeasureChannel channelT = new MeasureChannel(groupT, i, string.Format("Канал {0}", i),
					SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out);
				DefineMeasureChannel(channelT);

				// Only channel 1 gets a flow parameter "Gv". Channel 2 reports temperature alone,
				// so the i == 1 guard must stay if the loop bound grows.
				if (i == 1) DefineMeasureParam(new MeasureParam(channelT, "Gv", 205023, CommonParamEnum.ExpenseVolume));
				// The temperature id is taken from tempParams by i - 1. Channel 1 gets 205024 and
				// channel 2 gets 205025, so the loop's upper bound must not exceed
				// tempParams.Length.
				DefineMeasureParam(new MeasureParam(channelT, "t" + i.ToString(), tempParams[i - 1], CommonParamEnum.Temperature));
				}
			//
			// Архив итогов
			//
			DefineTable(new TableInfo(231131, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 3584, 32));

			//
			// Архив событий
			//
			DefineTable(new TableInfo(231132, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1024, 16));
			}
		#endregion EquipTypeInfo_RT_05() Конструктор
		#endregion Конструкторы

		#region private void DefineEquipSettings()
		/// <summary>
		/// Фиксирует настройки прибора в устройстве
		/// </summary>
		private void DefineEquipSettings()
			{
			//
			// ТИП ПРИБОРА
			//
			DefineSettings(new EquipSettingParam(231000, EquipSettingParamPurposeEnum.All, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("ART-05", "РТ-05");
			//
			// Серийный номер
			//
			DefineSettings(new EquipSettingParam(231006, EquipSettingParamPurposeEnum.All, "SerialNumber", "Заводской номер прибора"));
			//
			// Версия ПО
			//
			DefineSettings(new EquipSettingParam(231005, EquipSettingParamPurposeEnum.All, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			//
			// Периодичность записи архивных данных часовых и суточных итоговых данных
			//
			EquipSettingParam param231125 = DefineSettings(new EquipSettingParam(231125, EquipSettingParamPurposeEnum.All, "UnitCode1", "Периодичность записи архива", EquipSettingParamValueTypeEnum.List));
			param231125.values.Add("0", "без архива");
			param231125.values.Add("1", "10 сек");
			param231125.values.Add("2", "30 сек");
			param231125.values.Add("3", "1 мин");
			param231125.values.Add("4", "5 мин");
			param231125.values.Add("5", "30 мин");
			param231125.values.Add("6", "1 час");
			param231125.values.Add("7", "2 часа");
			param231125.values.Add("8", "4 часа");
			}
		#endregion private void DefineEquipSettings()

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

			//
			// Обрабатываем версии
			//
			if (version.Contains("ART-05"))
				return 0;

			//
			// Неопознанная версия
			//
			return -1;
			}
		#endregion protected override int OnGetVersionGroup(string version)

		#region public override bool ValidateBusAddress(int busAddress)
		/// <summary>
		/// Выполняет проверку корректности данных устанавливаемого сетевого адреса
		/// </summary>
		/// <param name="busAddress">Сетевой адрес, подлежащий проверке</param>
		/// <returns>Признак корректного заполнения сетевого адреса</returns>
		public override bool ValidateBusAddress(int busAddress)
			{
			// Valid bus addresses are 1 to 99 inclusive. DefaultBusAddress = 1 sits at the lower
			// end of this range, so a freshly added device passes the check without editing.
			return 1 <= busAddress && busAddress <= 99;
			}
		#endregion public override bool ValidateBusAddress(int busAddress)

		#region protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		/// <summary>
		/// При необходимости, в наследуемых классах реализует 
		/// выполнение пользовательской проверки настроек прибора
		/// </summary>
		/// <param name="equipSettings">Настройки прибора, ранее прочитанные из памяти устройства</param>
		/// <param name="checkReason">Причина выполнения проверки настроек</param>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
			{
			// Check results are flags. Each failed check ORs in its bit, and nothing returns
			// early, so NoVersion and NoSettings can be reported together.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			//
			// Определяем группу прибора по найденной версии (В разных группах различаются типы протоколов)
			//
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			//
			// Проверка наличия настроек
			//
			if (equipSettings["SoftwareVersion"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			// UnitCode1 is required because OnGetTableSpan derives the summary archive row
			// interval from it.
			if (equipSettings["UnitCode1"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
			}
		#endregion protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)

		#region protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		/// <summary>
		/// При необходимости, в наследуемых классах реализует обработку 
		/// коллекции ответов на запросы прочитанных настроек прибора
		/// </summary>
		/// <param name="esProcessInfo">Интерфейс, предназначенный для перекрытия метода обработки ответов на запросы настроек прибора</param>
		/// <param name="responses">Ответы на запросы прочитанных настроек прибора</param>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
			{
			foreach (RequestDef item in responses)
				{
				// Only the first parsed value of each response is used for every setting below.
				ResponseData data = ResponseData.Parse(item);
				switch (item.ParamId)
					{
					//
					// Тип прибора
					//
					case 231000:
						// Stored under "Version", which OnGetVersionGroup accepts only if the text
						// contains "ART-05", the same key as in the list for 231000.
						esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
						break;

					//
					// Серийный номер
					//
					case 231006:
						// The serial number goes to TempData, not to the settings indexer, so
						// OnCheckEquipSettings never sees or requires it.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
						break;

					//
					// Версия ПО
					//
					case 231005:
						esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = data.Values[0];
						break;

					//
					// Периодичность записи архива
					//
					case 231125:
						// This value drives the archive interval in OnGetTableSpan.
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
						break;
					}
				}
			}
		#endregion protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)

		#region public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		/// <summary>
		/// Считывает версию встроенного ПО из настроек прибора
		/// </summary>
		/// <param name="equipSettingsInfo">Считанные настройки прибора</param>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
			{
			return equipSettingsInfo["SoftwareVersion"];
			}
		#endregion public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)

		#region internal override void OnDefineTable(DefineTableEventArgs args)
		/// <summary>
		/// Описывает поля таблицы
		/// </summary>
		/// <param name="args">Аргумент события</param>
		internal override void OnDefineTable(DefineTableEventArgs args)
			{
			switch (args.Table.ParamId)
				{
				//
				// Итоги
				//
				case 231131:
					// The summary table declares only its time field here: 4 bytes as uint at
					// offset 0.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
						new RealDeviceDataType(typeof(uint), 4, 0)));
					break;

				//
				// События
				//
				case 231132:
					// Index has no device byte mapping, unlike the other fields.
					args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(Int32))));
					// Time is 4 bytes at offset 0 of the event record. Parameter is one byte at
					// offset 6, the new value is 4 bytes at offsets 7 to 10, and the old value is
					// 4 bytes at offsets 11 to 14. Offsets 4 and 5 are not read.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
						new RealDeviceDataType(typeof(uint), 4, 0)));
					args.Fields.Add(new TableFieldInfo("Параметр", TableFieldDataType.Byte,
						new RealDeviceDataType(typeof(byte), 1, 6)));
					args.Fields.Add(new TableFieldInfo("Новое_значение", TableFieldDataType.UInt32,
						new RealDeviceDataType(typeof(byte), 4, 7)));
					args.Fields.Add(new TableFieldInfo("Старое_значение", TableFieldDataType.UInt32,
						new RealDeviceDataType(typeof(byte), 4, 11)));
					break;
				}
			}
		#endregion internal override void OnDefineTable(DefineTableEventArgs args)
		
		#region protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		/// <summary>
		/// При необходимости, в наследуемых классах реализует получение интервала между строками архива прибора
		/// </summary>
		/// <param name="equipSettingsInfo">Предварительно считанные настройки прибора</param>
		/// <param name="tableInfo">Метаинформация таблицы "tableInfo"</param>
		/// <param name="tableParamInfo">Структура "tableParamInfo"</param>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
			{
			switch (tableInfo?.ParamId)
				{
				//
				// Таблица итогов
				//
				case 231131:
					// Without read settings the summary archive interval cannot be derived, and
					// Empty is returned.
					if(equipSettingsInfo != null)
						{
						// The codes here must match the list defined for param231125 in
						// DefineEquipSettings. For example, code "4" is listed as "5 мин" and maps
						// to FromTimes(0, 5, 0). A code missing from this switch falls through to
						// Empty.
						switch(equipSettingsInfo["UnitCode1"])
							{
							// Code "0" means no archive, so the interval is Empty, the same result
							// as for an unknown code.
							case "0": return ArchiveTimeSpan.Empty;
							case "1": return ArchiveTimeSpan.FromTimes(0, 0, 10);
							case "2": return ArchiveTimeSpan.FromTimes(0, 0, 30);
							case "3": return ArchiveTimeSpan.FromTimes(0, 1, 0);
							case "4": return ArchiveTimeSpan.FromTimes(0, 5, 0);
							case "5": return ArchiveTimeSpan.FromTimes(0, 30, 0);
							case "6": return ArchiveTimeSpan.FromTimes(1, 0, 0);
							case "7": return ArchiveTimeSpan.FromTimes(2, 0, 0);
							case "8": return ArchiveTimeSpan.FromTimes(4, 0, 0);
							}
						}
					break;
				}

			// Reached for the event table, for a null tableInfo, and for any unrecognised
			// UnitCode1 value.
			return ArchiveTimeSpan.Empty;
			}
		#endregion protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		}
}
