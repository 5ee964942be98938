/*
 * Describes a two-channel device model to the shared base: volume, running time and status for
 * each channel, event groups, archive tables and device settings. The constructor builds the
 * channels in a loop that suffixes every name with "_1" or "_2". OnDefineTable and
 * OnMakePresentRowBegin find parameters and fields again by those exact names. Settings stored by
 * OnProcessEquipSettingResponses are checked by OnCheckEquipSettings, and the per-channel
 * multipliers "UnitCode2" and "UnitCode3" scale archived volumes. Status codes are remapped to
 * single bits that match the twelve events each channel's group gets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_Echo_R_03_2 : EquipTypeInfo_Signur_Base
	{
		internal EquipTypeInfo_Echo_R_03_2(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// "8" is the sole list entry and the only version OnGetVersionGroup accepts.
			var ParamVersion = DefineSettings(new EquipSettingParam(187000, EquipSettingParamPurposeEnum.All, null, "Version", "Тип устройства", EquipSettingParamValueTypeEnum.List));
			ParamVersion.values.Add("8", "ЭХО-Р-03-2");
			DefineSettings(new EquipSettingParam(187001, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Программная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// The channel 1 and channel 2 multipliers are read from the device and used in
			// OnMakePresentRowBegin as decimal exponents offset by 3.
			DefineSettings(new EquipSettingParam(187006, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Множитель объема канал 1", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(187015, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Множитель объема канал 2", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(187002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

			// The flags combine, so the model declares all three system kinds, matching the three
			// channel types each channel takes below.
			SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Each array holds channel 1's parameter id and then channel 2's, read with index i -
			// 1 in the loop.
			int[] ParamsVolume = new int[] { 187005, 187014 };
			int[] ParamsStatus = new int[] { 187008, 187017 };
			int[] ParamsWork = new int[] { 187007, 187016 };

			// Измерения
			var mes = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(mes);

			// параметры измерений
			DefineMeasureParam(new MeasureParam("Time", 187027, CommonParamEnum.DateTime));
			var mc = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mc);
			// Runs for channels 1 and 2 and suffixes each name with the channel number; for
			// example, channel 2's volume is "Объем_2" with id 187014.
			for (int i = 1; i <= 2; i++)
			{
				var mc1 = new MeasureChannel(mc, i, $"Канал {i}", mes,
					SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
				DefineMeasureChannel(mc1);
				DefineMeasureParam(new MeasureParam(mc1, "Объем_" + i.ToString(), ParamsVolume[i - 1], CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(mc1, "Наработка_" + i.ToString(), ParamsWork[i - 1], CommonParamEnum.TimeWorkChannel));
				DefineMeasureParam(new MeasureParam(mc1, "Ошибки_" + i.ToString(), ParamsStatus[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
				// Each channel gets its own event group; OnGetEquipEvents and
				// OnGetEquipGroupValues match these groups by the "Ошибки" prefix.
				DefineEquipEventGroup(MeasureParams["Ошибки_" + i.ToString()], new EquipEventGroup("Ошибки_" + i.ToString(), BitNumberStyleEnum.BitNumber));
			}

			// таблицы
			DefineTable(new TableInfo(187041, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 8748, 0), null, null);
			DefineTable(new TableInfo(187042, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2200, 0), null, null);

			DefineTable(new TableInfo(187035, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 8748, 0), null, null);
			DefineTable(new TableInfo(187036, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 2200, 0), null, null);

			DefineTable(new TableInfo(187037, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 8748, 0), null, null);
			DefineTable(new TableInfo(187038, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 2200, 0), null, null);

			DefineTable(new TableInfo(187039, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99, 0), null, null);
			DefineTable(new TableInfo(187040, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99, 0), null, null);
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var rd in responses)
			{
				// Every reply is parsed. Ids 187003–187005 are matched but not stored, the same as
				// any id without a case, and each stored setting keeps only the first parsed
				// value.
				var responseData = ResponseData.Parse(rd);
				switch (rd.ParamId)
				{
					case 187000:
						esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
						break;
					case 187001:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
						break;
					case 187006:
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
						break;
					case 187015:
						esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
						break;
					case 187002:
						// The reply for this setting goes to TempData, outside the settings
						// OnCheckEquipSettings inspects.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
						break;
					case 187003:
						break;
					case 187004:
						break;
					case 187005:
						break;
				}
			}
		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo["UnitCode1"];
		}

		/// <summary>
		/// Null, blank and any string other than "8" give -1, which OnCheckEquipSettings turns into
		/// NoVersion.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			if (version == "8")
				return 0;
			return -1;
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Both failure flags can be set together through |=, and NoSettings stays clear only
			// when all three unit codes are non-null.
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
				// Each per-channel table gets a Time field and one volume field, registered
				// through DefineMakeDelta instead of Fields.Add with a uint device type; hourly
				// and daily tables differ only in the Time field's device type arguments.
				case 187035:   // часовые канал 1
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 4, 4)));
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_1"], "Объем_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)), (TableIntegratorMaxValue)ZeroValue_UInt32);
					break;
				case 187037:   // часовые канал 2
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 4, 4)));
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_2"], "Объем_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)), (TableIntegratorMaxValue)ZeroValue_UInt32);
					break;
				case 187036:   // суточные канал 1
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 3, 4)));
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_1"], "Объем_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)), (TableIntegratorMaxValue)ZeroValue_UInt32);
					break;
				case 187038:   // суточные канал 2
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 3, 4)));
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_2"], "Объем_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)), (TableIntegratorMaxValue)ZeroValue_UInt32);
					break;


				// The combined tables register both channel volumes in the same way, so each row
				// carries "Объем_1" and "Объем_2" side by side.
				case 187041:   // часовые для энергобаланса
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 4, 4)));
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_1"], "Объем_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)), (TableIntegratorMaxValue)ZeroValue_UInt32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_2"], "Объем_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)), (TableIntegratorMaxValue)ZeroValue_UInt32);
					break;

				case 187042:   // суточные для энергобаланса
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 3, 4)));
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_1"], "Объем_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)), (TableIntegratorMaxValue)ZeroValue_UInt32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_2"], "Объем_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)), (TableIntegratorMaxValue)ZeroValue_UInt32);
					break;

				// Both index tables get an integer index plus start and end times.
				case 187039:
				case 187040:
					args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
					args.Fields.Add(new TableFieldInfo("Начало", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 5)));
					args.Fields.Add(new TableFieldInfo("Окончание", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 5)));
					break;
			}
		}

		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			if (args.Table != null)
			{
				// Only fields that have both a device type and a StoreNatural value are
				// considered, and of those only "Объем_1" and "Объем_2" are changed below.
				var fields = (from f in args.Fields where f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null select f.Value);
				int mult = 0;
				foreach (var f in fields)
				{
					// Объем канал 1
					if (f.Field.Name == "Объем_1")
					{
						if (f.Value != null)
						{
							// int.TryParse sets mult to 0 on failure, so a missing or non-numeric
							// multiplier scales by 10^-3.
							int.TryParse(args.EquipSettings["UnitCode2"], out mult);
							// The factor is 10 to the power (multiplier - 3): with "UnitCode2" =
							// "2" it is 0.1, so a raw 12345 becomes 1234.5, and with "3" the value
							// is unchanged.
							double coef = System.Math.Pow(10d, mult - 3);
							// The scaled value is written back as a string from Convert.ToString,
							// which formats with the current culture.
							f.Value = System.Convert.ToString(System.Convert.ToDouble(f.Value) * coef);
						}
					}
					else
						if (f.Field.Name == "Объем_2")
					{
						// Объем канал 2
						if (f.Value != null)
						{
							// Channel 2 uses "UnitCode3" the same way; "5" gives a factor of 100.
							int.TryParse(args.EquipSettings["UnitCode3"], out mult);
							double coef = System.Math.Pow(10d, mult - 3);
							f.Value = System.Convert.ToString(System.Convert.ToDouble(f.Value) * coef);
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a current status code to a one-bit mask: 1–2, 3–4 and 5–6 become bits 0–2, codes
		/// 7–10 become bits 3–6, and 33, 34, 36, 40, 48 become bits 7–11. Any other nonzero code
		/// keeps its own bit pattern. Only ushort values in groups whose names start with "Ошибки"
		/// are mapped, which covers both channels; everything else gives null.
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
					// A ushort gives two bytes, so 16 bits; code 40 becomes 1024 and sets only bit
					// 10.
					return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(System.BitConverter.GetBytes(tempval)))); ;
				}
			}
			return null;
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// The prefix match gives both channel groups the same twelve events, numbered by the
			// bit positions OnGetEquipGroupValues produces.
			if (args.EquipEventGroup.Name.StartsWith("Ошибки"))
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
