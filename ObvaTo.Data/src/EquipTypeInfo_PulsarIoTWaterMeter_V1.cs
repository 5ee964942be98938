/*
 * Describes the Pulsar IoT water meter type using ids in the 249000 range. The constructor
 * registers a read-only version setting and a serial number setting, a device time parameter, one
 * volume channel, a status word with its event group, and day and month archives. The overrides
 * parse setting responses into Version and TempData, accept one version string, give both archives
 * a time and volume layout, and name the status-word bits.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public class EquipTypeInfo_PulsarIoTWaterMeter_V1 : EquipTypeInfo_Pulsar_IoT_Base
	{
		internal EquipTypeInfo_PulsarIoTWaterMeter_V1(EquipTypeInfoSettings settings) : base(settings)
		{
			// The ids 249000 and 249001 are matched again in OnProcessEquipSettingResponses.
			// Changing one here without the other would leave that setting unfilled.
			DefineSettings(new EquipSettingParam(249000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(249001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			#region Подключения
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;
			#endregion

			#region Измерения

			var msys1 = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(msys1);

			//1 (прибор) Время
			DefineMeasureParam(new MeasureParam("Time", 249008, new CommonParamEnum[] { CommonParamEnum.DateTime }));

			var chGroup1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(chGroup1);
			//2 (1 канал) V
			var mch1_ = new MeasureChannel(chGroup1, 1, "Канал {0}".Formato(1), msys1, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
			DefineMeasureChannel(mch1_);

			DefineMeasureParam(new MeasureParam(mch1_, "V", 249003, new CommonParamEnum[] { CommonParamEnum.Volume }));

			//3 (0 прибор) Статусное слово
			DefineMeasureParam(new MeasureParam(msys1, "НС", 249005, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
			// The status word must already be defined for the MeasureParams["НС"] lookup.
			// OnGetEquipEvents relies on the group name starting with "НС".
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			#endregion

			#region Архивы
			//1 Суточный
			DefineTable(new TableInfo(249006, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32));

			//2 Месячный
			DefineTable(new TableInfo(249007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));
			#endregion
		}

		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;
			// Version "408" is the only one recognised, returning 0. For example, "407" returns
			// -1.
			if (version == "408")
				return 0;
			return -1;
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// Only the version is checked, so the result is Ok unless OnGetVersionGroup returns
			// -1, which adds NoVersion.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			return result;
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (RequestDef response in responses)
			{
				ResponseData repData = ResponseData.Parse(response);

				switch (response.ParamId)
				{
					case 249000:
						esProcessInfo.EquipSettingsInfo["Version"] = repData.Values[0];
						break;

					case 249001:
						// Each response is parsed before its id is checked. Only the first parsed
						// value is used, and unmatched ids are ignored.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = repData.Values[0];
						break;
				}
			}
		}

		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 249006:
				case 249007:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
					// The layout is the same for both archives. The ternary picks 2 for day table
					// 249006 and 6 for month table 249007. Volume is read as Int32 litres, passed
					// to DefineMakeDelta with ZeroValue_1_000_000_000.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, args.Table.ParamId == 249006 ? 2 : 6, new PulsarArchiveStructure(1))), ZeroValue_1_000_000_000);
					break;
			}
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
				// Bit 1 is the only bit tied to a common event type, here low battery. The other
				// bits carry only their descriptive text.
				args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
				args.DefineEquipEvent(3, "Ошибка направления течения жидкости (обратный поток)");
				args.DefineEquipEvent(4, "Замкнут геркон");
				args.DefineEquipEvent(5, "Неисправность трансивера (радио)");
				args.DefineEquipEvent(6, "Неисправность часового кварца");
				args.DefineEquipEvent(8, "Косвенно указывает на поднесенный магнит");
				args.DefineEquipEvent(9, "Косвенно указывает на снятие модуля с проливной части");
				args.DefineEquipEvent(10, "Слишком низкое значение добротности");
				args.DefineEquipEvent(11, "Ошибка счета связанная с дросселем");
				args.DefineEquipEvent(12, "Слишком низкое значение добротности");
				args.DefineEquipEvent(13, "Ошибка счета связанная с дросселем");
			}
		}
	}
}
