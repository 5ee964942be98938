/*
 * Describes the Pulsar IoT Mini water meter type with the same structure as the other Pulsar IoT
 * meters, using ids in the 263000 range. The constructor sets up settings, one volume channel, a
 * status word with its event group, and day and month archives. The overrides parse setting
 * replies, check the version, add the archive fields and name the status bits.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public class EquipTypeInfo_PulsarIoTWaterMeterMini_V1 : EquipTypeInfo_Pulsar_IoT_Base
	{
		internal EquipTypeInfo_PulsarIoTWaterMeterMini_V1(EquipTypeInfoSettings settings) : base(settings)
		{
			// These ids must match the cases in OnProcessEquipSettingResponses, where 263000 fills
			// Version and 263001 fills SerialNumber.
			DefineSettings(new EquipSettingParam(263000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(263001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			#region Подключения
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;
			#endregion

			#region Измерения

			var msys1 = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(msys1);

			//1 (прибор) Время
			DefineMeasureParam(new MeasureParam("Time", 263008, new CommonParamEnum[] { CommonParamEnum.DateTime }));

			var chGroup1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(chGroup1);
			//2 (1 канал) V
			var mch1_ = new MeasureChannel(chGroup1, 1, "Канал {0}".Formato(1), msys1, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
			DefineMeasureChannel(mch1_);

			DefineMeasureParam(new MeasureParam(mch1_, "V", 263003, new CommonParamEnum[] { CommonParamEnum.Volume }));

			//3 (0 прибор) Статусное слово
			DefineMeasureParam(new MeasureParam(msys1, "НС", 263005, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
			// This relies on the "НС" parameter defined just above. The group name it creates is
			// the prefix OnGetEquipEvents checks.
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			#endregion

			#region Архивы
			//1 Суточный
			DefineTable(new TableInfo(263006, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32));

			//2 Месячный
			DefineTable(new TableInfo(263007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));
			#endregion
		}

		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;
			// Only version "385" maps to group 0. A null, blank or other string returns -1, and
			// OnCheckEquipSettings reports that as NoVersion.
			if (version == "385")
				return 0;
			return -1;
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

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
					case 263000:
						esProcessInfo.EquipSettingsInfo["Version"] = repData.Values[0];
						break;

					case 263001:
						// The serial number is kept in TempData instead of the settings. Any other
						// response id falls through without effect.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = repData.Values[0];
						break;
				}
			}
		}

		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 263006:
				case 263007:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
					// MeasureParams["V"] only works because the constructor defined "V". Day table
					// 263006 passes 2 as the third RealDeviceDataType argument, and month table
					// 263007 passes 6. Volume is read as Int32 in litres with
					// ZeroValue_1_000_000_000.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, args.Table.ParamId == 263006 ? 2 : 6, new PulsarArchiveStructure(1))), ZeroValue_1_000_000_000);
					break;
			}
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
				// In this meter low battery is bit 1, not bit 3 as in the electronic meter, so bit
				// numbers can't be copied between types.
				args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
				args.DefineEquipEvent(3, "Ошибка направления течения жидкости (обратный поток)");
				args.DefineEquipEvent(4, "Замкнут геркон");
				args.DefineEquipEvent(5, "Неисправность трансивера (радио)");
				args.DefineEquipEvent(6, "Неисправность часового кварца");
			}
		}
	}
}
