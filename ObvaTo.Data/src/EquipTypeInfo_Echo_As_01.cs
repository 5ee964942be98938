/*
 * Describes one level gauge model to the shared base: its settings, one measurement channel,
 * status events and archive tables. It also turns device replies into settings and archive rows
 * into shown values. The constructor registers every item through the base Define* calls, and the
 * later hooks look items up again by the same names, so "Объем", "Уровень", "Value" and "Ошибки"
 * must match everywhere. The "UnitCode3" choice steers OnMakePresentRowBegin, and raw status codes
 * are remapped to single bits that line up with the events OnGetEquipEvents defines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_Echo_As_01 : EquipTypeInfo_Signur_Base
	{
		internal EquipTypeInfo_Echo_As_01(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// "2" is the only list entry and the only version OnGetVersionGroup accepts.
			DefineSettings(new EquipSettingParam(192000, EquipSettingParamPurposeEnum.All, null, "Version", "Тип устройства", EquipSettingParamValueTypeEnum.List)).values.Add("2", "ЭХО-АС-01");
			DefineSettings(new EquipSettingParam(192001, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Программная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(192005, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Множитель объема", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// Parameter id 0 has no case in OnProcessEquipSettingResponses, so this setting is
			// never filled from a device reply there; it defaults to "0" and decides whether
			// archived values show as volume ("0") or level ("1").
			var udcUnitCode3 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Архивируемый параметр", EquipSettingParamValueTypeEnum.List));
			udcUnitCode3.values.Add("0", "Объём");
			udcUnitCode3.values.Add("1", "Уровень");
			udcUnitCode3.DefaultValue = "0";
			// The reply for this setting lands in TempData rather than in the settings, and
			// OnCheckEquipSettings does not test it.
			DefineSettings(new EquipSettingParam(192002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

			SchemeSystemType = SchemeSystemTypeEnum.Level;

			// Измерения
			var mes = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(mes);

			// параметры измерений
			DefineMeasureParam(new MeasureParam("Time", 192014, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam(mes, "Ошибки", 192006, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			// The group is keyed by the status parameter, looked up by the same name passed to
			// MeasureParam just above.
			DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

			var mc = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mc);
			var mc1 = new MeasureChannel(mc, 1, "Канал 1", mes, SchemeChannelTypeEnum.Level);
			DefineMeasureChannel(mc1);
			DefineMeasureParam(new MeasureParam(mc1, "Уровень", 192003, CommonParamEnum.Level));
			DefineMeasureParam(new MeasureParam(mc1, "Объем", 192004, CommonParamEnum.VolumeInTank));


			// таблицы

			DefineTable(new TableInfo(192016, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 8784, 0), null, null);
			// Both time archives are keyed by time and differ in row capacity; the third table is
			// keyed by index, and OnDefineTable gives each table its fields by parameter id.
			DefineTable(new TableInfo(192017, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2200, 0), null, null);
			DefineTable(new TableInfo(192018, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99, 0), null, null);
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var rd in responses)
			{
				// Every reply is parsed, even when its id matches no case; unmatched ids are
				// dropped, and each stored setting keeps only the first parsed value.
				var responseData = ResponseData.Parse(rd);
				switch (rd.ParamId)
				{
					case 192000:
						esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
						break;
					case 192001:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
						break;
					case 192005:
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
						break;
					case 192002:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
						break;
				}
			}

		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo["UnitCode1"];
		}

		/// <summary>
		/// Null, blank and any string other than "2" give -1, which OnCheckEquipSettings reports as
		/// NoVersion.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			if (version == "2")
				return 0;

			return -1;
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Flags accumulate with |=, so a missing version and missing unit codes can both be
			// reported at once.
			var r = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				r |= EquipSettingsCheckResultEnum.NoVersion;

			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
				r |= EquipSettingsCheckResultEnum.NoSettings;

			return r;
		}

		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				// Each time archive holds one raw float "Value" plus "Объем" and "Уровень" fields
				// without a device type, which OnMakePresentRowBegin fills from "Value"; hourly
				// and daily layouts differ only in the Time field's device type arguments.
				case 192016:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 4)));
					args.Fields.Add(new TableFieldInfo("Value", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Уровень"], "Уровень", MeasureUnitTypeEnum.Meter, TableFieldDataType.None, TableFieldDataType.Double));
					break;
				case 192017:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 3, 4)));
					args.Fields.Add(new TableFieldInfo("Value", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4)));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Уровень"], "Уровень", MeasureUnitTypeEnum.Meter, TableFieldDataType.None, TableFieldDataType.Double));
					break;
				case 192018:
					args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
					args.Fields.Add(new TableFieldInfo("Начало", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 5)));
					args.Fields.Add(new TableFieldInfo("Окончание", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 5)));
					break;
			}
		}

		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			// Volume, Level
			if (args.Fields["Value"].Value != null)
			{
				// With "0" the raw value goes to "Объем" and with "1" to "Уровень"; any other
				// code, or a null "Value", leaves both empty.
				switch (args.EquipSettings["UnitCode3"])
				{
					case "0": //Объём объем
						args.Fields["Объем"].Value = (double)args.Fields["Value"].Value;
						break;
					case "1": // уровень
						args.Fields["Уровень"].Value = (double)args.Fields["Value"].Value;
						break;
				}
			}
		}
		/// <summary>
		/// Maps a current status code to a one-bit mask: 1–2, 3–4 and 5–6 become bits 0, 1 and 2,
		/// codes 7–10 become bits 3–6, and 33, 34, 36, 40, 48 become bits 7–11. Any other nonzero
		/// code keeps its own bit pattern; for example, 12 sets bits 2 and 3. Archive values,
		/// non-ushort values, zero, and groups whose names do not start with "Ошибки" give null.
		/// </summary>
		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
		{
			if (isCurrentValue && val is ushort tempval)
			{
				//костыль для отображения событий в 
				if (tempval > 0 && equipEventGroup.Name.StartsWith("Ошибки"))
				{
					if (tempval >= 1 && tempval <= 2)
					{
						tempval = 1;
					}
					else if (tempval >= 3 && tempval <= 4)
					{
						tempval = 2;
					}
					else if (tempval >= 5 && tempval <= 6)
					{
						tempval = 4;
					}
					else if (tempval == 7)
					{
						tempval = 8;
					}
					else if (tempval == 8)
					{
						tempval = 16;
					}
					else if (tempval == 9)
					{
						tempval = 32;
					}
					else if (tempval == 10)
					{
						tempval = 64;
					}
					else if (tempval == 33)
					{
						tempval = 128;
					}
					else if (tempval == 34)
					{
						tempval = 256;
					}
					else if (tempval == 36)
					{
						tempval = 512;
					}
					else if (tempval == 40)
					{
						tempval = 1024;
					}
					else if (tempval == 48)
					{
						tempval = 2048;
					}
					// A ushort gives two bytes, so the BitArray holds 16 bits; code 34 becomes 256
					// and sets only bit 8.
					return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(tempval)))); ;
				}
			}
			return null;
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// The name is matched exactly, so only the constructor's group gets these twelve
			// events, numbered by the bit positions OnGetEquipGroupValues produces.
			if (args.EquipEventGroup.Name == "Ошибки")
			{
				args.DefineEquipEvent(0, "Ошибка памяти S");
				args.DefineEquipEvent(1, "Ошибка памяти F");
				args.DefineEquipEvent(2, "Ошибка таймера");
				args.DefineEquipEvent(3, "Не установлены часы");
				args.DefineEquipEvent(4, "Дефект питания");
				args.DefineEquipEvent(5, "К.з. питания АП");
				args.DefineEquipEvent(6, "Системная ошибка");
				args.DefineEquipEvent(7, "Температура меньше 100 С");
				args.DefineEquipEvent(8, "Температура больше 100 С");
				args.DefineEquipEvent(9, "Нет эхо-сигнала");
				args.DefineEquipEvent(10, "Переполнение");
				args.DefineEquipEvent(11, "Засор звуковода");
			}
		}
	}
}
