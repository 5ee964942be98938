/*
 * Describes one heat meter model for the Pulsar base class. The constructor registers its
 * settings, the measure system and its parameters, two measuring channels, four pulse-input
 * channels and three time-keyed archive tables. The overrides then supply per-model behaviour.
 * They accept firmware identifiers, copy setting replies into the settings info, and flag missing
 * settings. They also lay out the archive fields, pick the energy unit from a unit-code setting,
 * fill pulse volumes from the raw pulse fields, and name the status-word bits. Later hooks look
 * parameters up by the names given here, so a renamed parameter must be renamed everywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>Пульсар ВТ</summary>
	///
	public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V2 : EquipTypeInfo_Pulsar_Base
	{
		#region ctor

		/// <summary>
		/// Order matters: a parameter must be defined before it is looked up in MeasureParams, as
		/// the status-word event group and the archive fields do.
		/// </summary>
		internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V2(EquipTypeInfoSettings settings) : base(settings)
		{
			//Настройки оборудования
			var sp = DefineSettings(new EquipSettingParam(0x003a980, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
			// The device identifier is only ever read; OnGetVersionGroup and the settings check
			// judge it.
			sp.ReadOnly = true;
			// Unlike the other settings, the serial number is stored in TempData when the reply is
			// processed.
			DefineSettings(new EquipSettingParam(0x003a981, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			DefineSettings(new EquipSettingParam(0x003a985, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(0x003a993, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));
			// List setting: the stored value is the key "0".."5", and GetTableFieldSettings maps
			// the same keys to energy units.
			var sp1 = DefineSettings(new EquipSettingParam(0x003a996, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));//ED
			sp1.values.Add("0", "ккал");//0
			sp1.values.Add("1", "Мкал");//1
			sp1.values.Add("2", "Гкал");//2
			sp1.values.Add("3", "кВт*ч");//3
			sp1.values.Add("4", "МВт*ч");//4
			sp1.values.Add("5", "ГДж");//5
			// Same key scheme as the energy list but for power units; no method here converts
			// these keys.
			var sp2 = DefineSettings(new EquipSettingParam(0x003a997, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));//ED
			sp2.values.Add("0", "ккал/ч");//0
			sp2.values.Add("1", "Мкал/ч");//1
			sp2.values.Add("2", "Гкал/ч");//2
			sp2.values.Add("3", "кВт");//3
			sp2.values.Add("4", "МВт");//4
			sp2.values.Add("5", "ГДж/ч");//5

			//Схемы
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

			//Тепловая система
			var mSys = new MeasureSystem(1, "ТС");
			DefineMeasureSystem(mSys);

			//Измеряемые параметры
			DefineMeasureParam(new MeasureParam("Time", 0x003a982, CommonParamEnum.DateTime));

			// These belong to the whole system, not to one channel, and share the system number 1
			// given above.
			DefineMeasureParam(new MeasureParam(mSys, "G", 0x003a9b1, CommonParamGroupEnum.ExpenseVolumeSystem));
			DefineMeasureParam(new MeasureParam(mSys, "N", 0x003a9ae, CommonParamGroupEnum.ThermalPowerSystem));
			DefineMeasureParam(new MeasureParam(mSys, "Qтепл", 0x003a9af, CommonParamGroupEnum.ThermalEnergyConsumed));
			DefineMeasureParam(new MeasureParam(mSys, "Qхол", 0x003a9b8, CommonParamGroupEnum.ThermalEnergyConsumed));
			DefineMeasureParam(new MeasureParam(mSys, "Qпотер", 0x003a9bf, CommonParamGroupEnum.ThermalEnergyConsumed));
			DefineMeasureParam(new MeasureParam(mSys, "Mпотер", 0x003a9bd, CommonParamGroupEnum.WeightConsumed));
			DefineMeasureParam(new MeasureParam(mSys, "Tнорм", 0x003a9b7, CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam(mSys, "Tош", 0x003a98c, CommonParamGroupEnum.TimeIdle));
			// The status word is kept in binary form so that each bit can be reported as a
			// separate event.
			DefineMeasureParam(new MeasureParam(mSys, "НС", 0x003a987, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			// The group name "НС" is what OnGetEquipEvents matches with StartsWith to attach the
			// bit descriptions.
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			//Группа каналов
			var grp = new MeasureChannelGroup();
			DefineMeasureChannelGroup(grp);
			// Each array holds one parameter id per channel, indexed by channel number minus one,
			// so channel 2 uses the second entry.
			int[] paramTs =new [] { 0x003a9ab, 0x003a9ac };
			int[] paramVs=new [] { 0x003a9b0, 0x003a9be };
			int[] paramPs=new [] { 0x003a9b9, 0x003a9ba };
			int[] paramMs=new [] { 0x003a9bb, 0x003a9bc };
			int[] paramVi = new[] { 0x003a9c0, 0x003a9c1, 0x003a9c2, 0x003a9c3 };
			// Two measuring channels, each with temperature, volume, pressure and mass parameters
			// named with the channel number, such as t1 and V1.
			for (int chNumber = 1; chNumber <= 2; chNumber++)
			{
				var ch = new MeasureChannel(grp, chNumber, $"Канал_{chNumber}", mSys, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);//Канал
				DefineMeasureChannel(ch);
				DefineMeasureParam(new MeasureParam(ch, $"t{chNumber}", paramTs[chNumber - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(ch, $"V{chNumber}", paramVs[chNumber - 1], CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(ch, $"P{chNumber}", paramPs[chNumber - 1], CommonParamEnum.Pressure));
				DefineMeasureParam(new MeasureParam(ch, $"M{chNumber}", paramMs[chNumber - 1], CommonParamEnum.Weight));
			}
			//Импульсные входы
			for (int i = 3; i <= 6; i++)
			{
				// Channel numbers 3..6 continue after the measuring channels so they stay distinct
				// in the group, while the names count from 1: i = 3 gives "Имп_вход_1", "Vимп1"
				// and paramVi[0].
				var ch = new MeasureChannel(grp, i, $"Имп_вход_{i - 2}", mSys, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);//Канал
				DefineMeasureChannel(ch);
				DefineMeasureParam(new MeasureParam(ch, $"Vимп{i - 2}", paramVi[i - 3], CommonParamEnum.Volume));
			}

			//Дополнительные таблицы
			DefineTable(new TableInfo(0x003a9c4, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 62, 0));
			DefineTable(new TableInfo(0x003a9c5, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0));
			DefineTable(new TableInfo(0x003a9c6, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 5 * 12, 0));
		}

		#endregion ctor

		/// <summary>
		/// A null, empty or whitespace version gives -1; only the exact strings "280" and "308" map
		/// to group 0, so padded or other values also give -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;
			if (version == "280" || version=="308")
				return 0;
			return -1;
		}

		/// <summary>
		/// Each reply is parsed on its own and routed by its parameter id; only the first parsed
		/// value is kept, and ids not listed are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var response in responses)
			{
				var rData = ResponseData.Parse(response);
				switch (response.ParamId)
				{
					case 0x003a980/*cDevID*/:
						esProcessInfo.EquipSettingsInfo["Version"] = rData.Values[0];
						break;
					case 0x003a981/*SerNum*/:
						// Goes to TempData rather than the settings indexer used by the other
						// cases.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rData.Values[0];
						break;
					case 0x003a985/*cDevVersion*/:
						esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = rData.Values[0];
						break;
					case 0x003a993/*cNIV*/:
						esProcessInfo.EquipSettingsInfo["UnitCode5"] = rData.Values[0];
						break;
					case 0x003a996/*cEdIzmETiDelta*/://Настройка "Единицы измерения тепловой энергии"
						esProcessInfo.EquipSettingsInfo["UnitCode6"] = rData.Values[0];
						break;
					case 0x003a997/*cEdIzmWTiDelta*/://Настройка "Единицы измерения тепловой мощности"
						esProcessInfo.EquipSettingsInfo["UnitCode7"] = rData.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// Flags are OR-ed together, so an unknown version and a missing unit code are both
		/// reported in one result.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var result = EquipSettingsCheckResultEnum.Ok;
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;
			// Checks UnitCode5, UnitCode6 and UnitCode7; any one missing adds NoSettings.
			for (int i = 5; i <= 7; i++)
				if (equipSettings["UnitCode" + i] == null)
					result |= EquipSettingsCheckResultEnum.NoSettings;
			return result;
		}

		/// <summary>
		/// All three archives share one field layout; a table with any other id gets no fields
		/// here.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 0x003a9c4:           //Архив часовой
				case 0x003a9c5:           //Архив суточный
				case 0x003a9c6:           //Архив месячный
										  //Поля
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
					// Counters are added through DefineMakeDelta with a zero value from the base
					// class, while temperatures and pressures below are added as plain fields.
					// Each PulsarArchiveStructure gets its own number.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтепл"], "Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_10_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qхол"], "Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))), ZeroValue_10_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qпотер"], "Qпотер", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(28))), ZeroValue_10_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(27))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(24))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(25))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпотер"], "Mпотер", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(26))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);
					// Temperatures and pressures are taken as they are, with no delta.
					args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(22))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
						new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(23))));
					// Each raw pulse-input field is read from the device and named "Имп_вход_N".
					// The Vимп field after it has no device data type and is filled in
					// OnMakePresentRowBegin from the raw field with the same trailing number.
					args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))), ZeroValue_100_000);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
					break;
			}
		}

		/// <summary>
		/// Only thermal-energy fields get a unit, chosen from UnitCode6; for example "2" gives
		/// gigacalories. Any other group, a field without settings, or an unknown or missing code
		/// returns null.
		/// </summary>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
			{
				switch (tableField.Settings.MeasureUnitGroup.Type)
				{
					case MeasureUnitGroupTypeEnum.ThermalEnergy:
						switch (equipSettings["UnitCode6"])
						{
							case "0": return new TableFieldSettings(MeasureUnitTypeEnum.KiloCalorie);
							case "1": return new TableFieldSettings(MeasureUnitTypeEnum.MegaCalorie);
							case "2": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
							case "3": return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour);
							case "4": return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
							case "5": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
							default: return null;
						}
				}
			}
			return null;
		}

		/// <summary>
		/// Fills computed fields before a row is presented. The fields chosen have no device data
		/// type, no StoreNatural setting and no total postfix, such as the Vимп fields.
		/// </summary>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			if (args.Table != null)
			{
				var presentFields = from f in args.Fields where f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix) select f.Value;
				foreach (var f in presentFields)
				{
					// Takes the trailing digits of the field name: "Vимп3" gives "3". A name
					// without trailing digits gives an empty postfix, which every name ends with.
					string chPostfix = System.Text.RegularExpressions.Regex.Match(f.Field.Name, "\\d+$").Value;

					// Only fields in the volume unit group are filled; other present fields are
					// left unchanged.
					if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
					{
						//Значение = [имп_вход_X]
						var presentImp = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
						if (presentImp != null && presentImp.Value != null)
							f.Value = (double)presentImp.Value;
					}
				}
			}
		}

		/// <summary>
		/// Maps status-word bit numbers to event descriptions. Bits not listed, such as 4, 11 to
		/// 15, 19 and 25, get no event.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				// Bit 0 also gets a common meaning, so it can be handled as a battery event beyond
				// its text.
				args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent(1, "Ошибка чтения/записи EEPROM");
				args.DefineEquipEvent(2, "Сброс ОЗУ");
				args.DefineEquipEvent(3, "Неисправность часового кварца");
				args.DefineEquipEvent(5, "Неисправен подающий термометр");
				args.DefineEquipEvent(6, "Неисправен обратный термометр");
				args.DefineEquipEvent(7, "Ошибка перепада температур");
				args.DefineEquipEvent(8, "Обратный поток воды");
				args.DefineEquipEvent(9, "High noise");
				args.DefineEquipEvent(10, "Low level");
				args.DefineEquipEvent(16, "Низкий расход");
				args.DefineEquipEvent(17, "Высокий расход");
				args.DefineEquipEvent(18, "Ошибка вычисления перепада температур");
				args.DefineEquipEvent(20, "Ошибка баланса масс");
				args.DefineEquipEvent(21, "Ошибка баланса энергий");
				args.DefineEquipEvent(22, "Низкий расход расходомера 2");
				args.DefineEquipEvent(23, "Высокий расход расходомера 2");
				// Bit 24 reports that there is no water in the pipe.
				args.DefineEquipEvent(24, "Нет воды"); // Воды нет, Ur<=Dt, (Qm<=Sm) or (Qm>=Qgax)
				args.DefineEquipEvent(26, "Низкий расход расходомера 3");
				args.DefineEquipEvent(27, "Высокий расход расходомера 3");
			}
		}

	}

}
