#region << Using >>

using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

#endregion

namespace ObvaTo.Data
{
	/// <summary>
	/// Прибор ВЗЛЕТ ЭР LITE-PR
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_ER_Lite : EquipTypeInfoGallezaModbus
	{
		#region << Constructors >>

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		/// <param name="settings">Настройки типа прибора, загруженные из файла settings.xml</param>
		internal EquipTypeInfo_Galleza_ER_Lite(EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.GallezaModbus)
		{
			#region Возможности

			Capability = EquipTypeCapabilityEnum.Params;

			#endregion

			#region Доступные настройки

			// Исполнение
			var version = DefineSettings(new EquipSettingParam(108313, EquipSettingParamPurposeEnum.Equip, null,
				"Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			// These two entries correspond to the groups returned by OnGetVersionGroup: 41.77 is
			// group 0 and 42.02 is group 1. Adding a version here also needs a matching branch
			// there.
			version.values.Add("GALLEZA 41.77.00.00", "41.77.xx.xx");
			version.values.Add("GALLEZA 42.02.03.02", "42.02.xx.xx");

			// Заводской номер прибора
			DefineSettings(new EquipSettingParam(108251, EquipSettingParamPurposeEnum.Equip,
				null,
				"SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

			#endregion

			#region Схемы

			// These system types should stay consistent with the scheme channel types allowed for
			// the channel below.
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			#endregion

			#region Состояния

			#region Слово диагностики

			//****** общее слово состояния
			var sw = new MeasureParam("НС", 108279, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord);

			DefineMeasureParam(sw);

			//группа для событий
			DefineEquipEventGroup(MeasureParams["НС"],
				new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			#endregion Слово диагностики

			#endregion Состояния

			#region Измерения

			#region Системы измерения

			//---------- Измерительные системы для ВЗЛЕТ ЭР 
			var ms1 = new MeasureSystem(1, "ИС");

			DefineMeasureSystem(ms1);

			#endregion Системы измерения

			#region Каналы измерения

			//---------- Группы измерительных каналов для ВЗЛЕТ ЭР 
			var mcg = new MeasureChannelGroup();

			DefineMeasureChannelGroup(mcg);

			// This loop runs exactly once, so the device has a single channel, number 1, in
			// measuring system "ИС".
			for (var i = 1; i <= 1; i++)
			{
				//---------- Измерительные каналы для ВЗЛЕТ ЭР
				var mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), ms1,
					SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
					SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);

				DefineMeasureChannel(mc);
				// The forward and reverse volumes are both also tagged as Volume, so either can
				// serve where a generic volume is requested.
				DefineMeasureParam(new MeasureParam(mc, "Vплюс", 108297, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(mc, "Vминус", 108299, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(mc, "Gv", 108305, CommonParamEnum.ExpenseVolume));
			}

			#endregion Каналы измерения

			#endregion Измерения
		}

		#endregion

		#region << Virtual methods >>

		/// <summary>
		/// Получить "группу" настроек по версии прибора
		/// </summary>
		/// <param name="version">Версия прибора</param>
		/// <returns>"Группа", если найдена, иначе -1</returns>
		protected override int OnGetVersionGroup(string version)
		{
			List<int> parts;

			if ((parts = GetVersionParts(version, 2, 4)) != null)
			{
				if (parts[0] == 41
					&& parts[1] == 77)
				{
					return 0;
				}
				if (parts[0] == 42
					&& parts[1] == 2)
				{
					return 1;
				}
			}

			return -1;
		}

		/// <summary>
		/// Проверка настроек прибора
		/// </summary>
		/// <param name="equipSettings">Информация о настройках прибора</param>
		/// <param name="checkReason">Причина проверки настроек</param>
		///	<returns>Результат проверки настроек прибора</returns>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
			EquipSettingsCheckReasonEnum checkReason)
		{
			var result = EquipSettingsCheckResultEnum.Ok;

			// An unrecognised or empty version sets only the NoVersion flag. No other setting is
			// checked.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
			{
				result |= EquipSettingsCheckResultEnum.NoVersion;
			}


			return result;
		}

		/// <summary>
		/// Обрабатывает ответы с данными о настройках прибра
		/// </summary>
		/// <param name="esProcessInfo">Обрабатываемая информация о настройках прибора</param>
		/// <param name="responses">Ответы</param>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
																List<RequestDef> responses)
		{
			foreach (var response in responses)
			{
				var responseData = ResponseData.Parse(response);

				// Responses with any other ParamId are parsed and then ignored.
				switch (response.ParamId)
				{
					case 108251:
						// The serial number is placed in TempData, not in the stored settings
						// under its own key.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
						break;
					case 108313:
						// Only the text before the first '\x02' character is stored as the
						// version. If there is no such character, the whole value is kept.
						esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0]
							.Split('\x02')[0];
						break;
				}
			}
		}

		/// <summary>
		/// Вызывается для получения перечня событий прибора для указанной группы событий
		/// </summary>
		/// <param name="args">Аргументы</param>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// This matches the "НС" event group defined in the constructor. Any group name
			// starting with "НС" receives the same bit map.
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				// First() throws if no channel is defined. The constructor always defines channel
				// 1, so bit 5 can be bound to it.
				var mc1 = MeasureChannels.First();

				args.DefineEquipEvent(0, "Ошибки работы токового выхода");
				args.DefineEquipEvent(1, "Некорректный входной сигнал, однократная ошибка");
				args.DefineEquipEvent(2, "Значение КР универсального выхода №1  некорректно");
				args.DefineEquipEvent(3, "Значение КР универсального выхода №2  некорректно");
				args.DefineEquipEvent(4, "Некорректный входной сигнал, многократная ошибка");
				// Bit 5 is the only event that carries a common meaning: flow above the maximum on
				// channel 1.
				args.DefineEquipEvent(5, "Q > Qмакс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, mc1);
				args.DefineEquipEvent(6, "Аппаратная неисправность прибора - нет промера опоры");
				args.DefineEquipEvent(7, "Рабочий режим без инициализации");
			}
		}

		#endregion
	}
}
