/*
 * Describes one Pulsar IoT electronic water meter type. The constructor registers two settings,
 * one measure system with a single volume channel, a device time parameter, a status word linked
 * to an event group, and day and month archive tables. The overrides then finish the description.
 * Setting responses fill in the version and serial number, and the version decides whether the
 * settings check passes. OnDefineTable adds the archive fields, and OnGetEquipEvents names the
 * status-word bits.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public class EquipTypeInfo_PulsarIoTWaterMeterElectronic_V2 : EquipTypeInfo_Pulsar_IoT_Base
	{
		internal EquipTypeInfo_PulsarIoTWaterMeterElectronic_V2(EquipTypeInfoSettings settings) : base(settings)
		{
			// Ids 250000 and 250001 are the ones OnProcessEquipSettingResponses switches on.
			// Version is read-only here, and its value comes from the 250000 response.
			DefineSettings(new EquipSettingParam(250000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(250001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			#region Подключения
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;
			#endregion

			#region Измерения

			var msys1 = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(msys1);

			//1 (прибор) Время
			DefineMeasureParam(new MeasureParam("Time", 250008, new CommonParamEnum[] { CommonParamEnum.DateTime }));

			var chGroup1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(chGroup1);
			//2 (1 канал) V
			var mch1_ = new MeasureChannel(chGroup1, 1, "Канал {0}".Formato(1), msys1, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
			DefineMeasureChannel(mch1_);

			DefineMeasureParam(new MeasureParam(mch1_, "V", 250003, new CommonParamEnum[] { CommonParamEnum.Volume }));

			//3 (0 прибор) Статусное слово
			DefineMeasureParam(new MeasureParam(msys1, "НС", 250005, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
			// The status word must be defined before this line, because MeasureParams["НС"] looks
			// it up by name. The group name "НС" is also what OnGetEquipEvents matches on.
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			#endregion

			#region Архивы
			//1 Суточный
			DefineTable(new TableInfo(250006, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32));

			//2 Месячный
			DefineTable(new TableInfo(250007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));
			#endregion
		}

		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;
			// Only the string "407" is accepted, as group 0. Null, blank or any other value gives
			// -1.
			if (version == "407")
				return 0;
			return -1;
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// The result is either plain Ok or Ok with NoVersion added, and checkReason has no
			// effect on it.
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
					case 250000:
						esProcessInfo.EquipSettingsInfo["Version"] = repData.Values[0];
						break;

					case 250001:
						// Unlike Version, the serial number is written to TempData, not to the
						// settings indexer. Ids other than these two are skipped.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = repData.Values[0];
						break;
				}
			}
		}

		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 250006:
				case 250007:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
					// Both archives share this layout and differ only in the third
					// RealDeviceDataType argument: table 250006 gets 2 and 250007 gets 6. Volume
					// is read as a Single in cubic metres, not as the Int32 litres the other
					// Pulsar meters use.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, args.Table.ParamId == 250006 ? 2 : 6, new PulsarArchiveStructure(1))), ZeroValue_100_000);
					break;
			}
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				args.DefineEquipEvent(0, "Сброс даты, времени, всех значений счетчиков");
				args.DefineEquipEvent(1, "Ошибка чтения/записи FLASH");
				args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
				// Only bit 3 is mapped to a common event type, so low battery can be recognised
				// beyond its text.
				args.DefineEquipEvent(3, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent(4, "Замкнут геркон");
				args.DefineEquipEvent(5, "Неисправность модуля RF");
				args.DefineEquipEvent(6, "Неисправность часового кварца");
				args.DefineEquipEvent(7, "Обрыв/Замыкание дроселя 1");
				args.DefineEquipEvent(8, "Обрыв/Замыкание дроселя 2");
				args.DefineEquipEvent(9, "Ошибка направления потока");
				args.DefineEquipEvent(10, "Зафиксирован расход ниже настраиваемого порога");
				args.DefineEquipEvent(11, "Зафиксирован расход выше настраиваемого порога");
			}
		}
	}
}
