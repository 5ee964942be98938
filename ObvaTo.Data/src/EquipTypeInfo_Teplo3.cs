/*
 * Describes the Тепло-3 heat meter type to the base EquipTypeInfo. The constructor registers the
 * meter's capabilities, connection kinds, settings, current parameters, two heat systems, four
 * channels and two archive tables. The overrides then act on that model. Setting replies are
 * parsed into settings, and the settings are checked for completeness. Archive field lists are
 * built from the parameters registered earlier, and the E1 status word is turned into bit events.
 * Several overrides look parameters up by name ("E1", "T1", "Q2" and so on), so those names must
 * stay in step with the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Linq;
using ObvaTo.Data.Transport;

using Trans = ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о типе прибора Тепло-3
	/// </summary>
	public class EquipTypeInfo_Teplo3 : EquipTypeInfo
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="settings">Параметры типа прибора</param>
		internal EquipTypeInfo_Teplo3 (EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.TeploModbus)
        {
			// The meter is declared to offer both current parameters and archives, combined as
			// flags.
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			// Address 1 lies inside the 1 to 16 range that ValidateBusAddress accepts.
			this.DefaultBusAddress = 1;

			// Every listed connection group is enabled for all connection cases; supporting
			// another transport means adding one more call of this form.
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

			// The version is a read-only string setting; OnProcessEquipSettingResponses fills it
			// from reply 308055, and OnCheckEquipSettings reports NoVersion while it is blank.
			this.DefineSettings(
				new EquipSettingParam(308055, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

			// Reply 308001 is written to TempData rather than to the setting itself, so this
			// setting is not filled by the reply handler.
			this.DefineSettings(
				new EquipSettingParam(308001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			// A list setting whose stored codes are "0" and "1"; the same texts are given to
			// parameter 308031 in OnDefineEquipTypeParamInfos, so both places should change
			// together.
			var typOfTech = this.DefineSettings(
				new EquipSettingParam(308031, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Модификация прибора 2/3 (Наличие давления)", EquipSettingParamValueTypeEnum.List));
			typOfTech.values.Add("0", "модификация 2");
			typOfTech.values.Add("1", "модификация 3 (наличие каналов давлений)");

			// OnCheckEquipSettings treats a blank scheme as missing settings.
			this.DefineSettings(
				new EquipSettingParam(308024, EquipSettingParamPurposeEnum.All, null, "MeasuringScheme", "Схема теплоснабжения", EquipSettingParamValueTypeEnum.String));

			this.SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;

			// Группа параметров: Instantaneous
			this.DefineMeasureParam(new MeasureParam("Time", 308002, CommonParamEnum.DateTime));

			// E1 is a status word whose event group numbers its bits; the name "E1" is matched in
			// OnGetEquipGroupValues, OnGetEquipEvents and the hourly archive.
			this.DefineMeasureParam(new MeasureParam("E1", 308017, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
			this.DefineEquipEventGroup(MeasureParams["E1"], new EquipEventGroup("E1", BitNumberStyleEnum.BitNumber));

			this.DefineMeasureParam(new MeasureParam("Pх", 308023, CommonParamEnum.PressureColdWater));

			this.DefineMeasureParam(new MeasureParam("Tх", 308018, CommonParamEnum.TemperatureColdWater));

			// The idle time is later totalled, in minutes, in the hourly archive only.
			this.DefineMeasureParam(new MeasureParam("Tотс_пит", 308052, CommonParamGroupEnum.TimeIdle));

			//вычисляемые
			int[] vZSLoadID = { 308007, 308012 };
			int[] tKinEnergyID = { 308046, 308047 };
			// Two systems, "ТВ 1" and "ТВ 2", each get a power and an energy parameter, with IDs
			// picked by i - 1; for i = 2 that gives F2 = 308012 and Q2 = 308047.
			for (int i = 1; i <= 2; i++)
			{
				var zsLoad = new MeasureSystem(i, $"ТВ {i}");
				this.DefineMeasureSystem(zsLoad);
				this.DefineMeasureParam(new MeasureParam(zsLoad, "F" + i, vZSLoadID[i - 1], CommonParamGroupEnum.ThermalPowerSystem));
				this.DefineMeasureParam(new MeasureParam(zsLoad, "Q" + i, tKinEnergyID[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
			}

			// Группа параметров: Каналы
			int[] temperatureParamIDs = { 308003, 308004, 308008, 308009 };
			int[] pressureParamIDs = { 308019, 308020, 308021, 308022 };
			int[] expenseVolumeParamIDs = { 308005, 308006, 308010, 308011 };
			int[] expenseWeightParamIDs = { 308013, 308014, 308015, 308016 };
			int[] massParamIDs = { 308042, 308043, 308044, 308045 };
			int[] volumeParamIDs = { 308048, 308049, 308050, 308051 };

			var chGroup = new MeasureChannelGroup();
			this.DefineMeasureChannelGroup(chGroup);
			// Four channels are numbered 1 to 4, and each gets six parameters from the arrays at
			// index i - 1. For i = 3 that gives G3 = 308010, Gm3 = 308015, T3 = 308008, P3 =
			// 308021, M3 = 308044 and V3 = 308051. OnGetEquipEvents uses these channel numbers as
			// its dictionary keys.
			for (int i = 1; i <= 4; i++)
			{
				// Each channel may be assigned any of the heating, hot water, cold water or refill
				// roles in the supply scheme.
				var ch = new MeasureChannel(chGroup, i, $"Канал {i}", new SchemeChannelTypeEnum[]{
					SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in,
					SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill
				});
				this.DefineMeasureChannel(ch);
				this.DefineMeasureParam(new MeasureParam(ch, $"G{i}", expenseVolumeParamIDs[i - 1], CommonParamEnum.ExpenseVolume));//расход объемный
				this.DefineMeasureParam(new MeasureParam(ch, $"Gm{i}", expenseWeightParamIDs[i - 1], CommonParamEnum.ExpenseWeight));//расход массовый
				this.DefineMeasureParam(new MeasureParam(ch, $"T{i}", temperatureParamIDs[i - 1], CommonParamEnum.Temperature));
				this.DefineMeasureParam(new MeasureParam(ch, $"P{i}", pressureParamIDs[i - 1], CommonParamEnum.Pressure));
				this.DefineMeasureParam(new MeasureParam(ch, $"M{i}", massParamIDs[i - 1], CommonParamEnum.Weight));//масса
				this.DefineMeasureParam(new MeasureParam(ch, $"V{i}", volumeParamIDs[i - 1], CommonParamEnum.Volume));//объём
			}

			//Архивные таблицы
			this.DefineTable(new TableInfo(308053, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 45 * 24, 0), null, null);
            // The hourly table above holds 45 * 24 = 1080 rows and this daily one 365 rows. Their
            // field lists are supplied later in OnDefineTable, and OnGetTableRowTimeType gives
            // them different row time conventions.
            this.DefineTable(new TableInfo(308054, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 0), null, null);
        }

		/// <summary>
		/// Each reply packet is parsed and routed by its parameter ID, and its first value is
		/// stored. IDs not listed in the switch are parsed and then ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Trans.RequestDef> responses)
		{
			foreach (Trans.RequestDef respPkt in responses)
			{
				// Parsing happens before the switch, so every packet is parsed, including ones no
				// case handles.
				ResponseData respData = ResponseData.Parse(respPkt);

				switch (respPkt.ParamId)
				{
					case 308055://версия прибора
						esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
						break;

					case 308001://заводской номер
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
						break;

					case 308031://Модификация прибора 2/3 (Наличие давления)
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
						break;

					case 308024://Схема теплоснабжения	
						esProcessInfo.EquipSettingsInfo["MeasuringScheme"] = respData.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// The version string is returned exactly as stored, with no reformatting.
		/// </summary>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo.Version;
		}

		/// <summary>
		/// Problems are ORed into the result, starting from Ok. A blank version together with a
		/// blank scheme therefore yields NoVersion | NoSettings.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum checkResult = EquipSettingsCheckResultEnum.Ok;

			if (this.OnGetVersionGroup(equipSettings.Version) == -1)
			{
				checkResult |= EquipSettingsCheckResultEnum.NoVersion;
			}

			// "UnitCode" + 1 builds the key "UnitCode1", which is the modification setting defined
			// in the constructor.
			var modulePresent = !StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode" + 1]);
			var measSchemePresent = !StringHelper.IsNullOrWhiteSpace(equipSettings["MeasuringScheme"]);

			if (modulePresent == false || measSchemePresent == false)
			{
				checkResult |= EquipSettingsCheckResultEnum.NoSettings;
			}

			return checkResult;
		}

		/// <summary>
		/// Only two groups exist: any non-blank version string maps to group 0, and a null or blank
		/// one to -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Both archive tables share one field list. The hourly table additionally carries the E1
		/// event pair and the idle time total.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 308053://ар. час
				case 308054://ар. сут
					{
						// The row key is a DateTime in the table and on the device.
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime))));
						// Temperatures and pressures are read as 4-byte floats on the device and
						// stored as doubles, in degrees Celsius and megapascals.
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						// Masses in tons and energies in gigacalories are defined through
						// DefineMakeTotal rather than added as plain fields.
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, null)));

						// Only the hourly archive carries the status byte and the idle time.
						if(args.Table.ParamId == 308053)//ар. час
						{
							args.DefineEventPair(new TableFieldInfo(this.MeasureParams["E1"], "E1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, null)));

							// Idle time is a single device byte in minutes, stored as a double.
							args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, null)));
						}
						
					}
					break;
			}
		}

		/// <summary>
		/// Only current values of an E1 group that arrive as UInt16 are decoded; archive values and
		/// other types return null.
		/// </summary>
		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
		{
			if (isCurrentValue)//мгновенное значение
			{
				if (equipEventGroup.Name.StartsWith("E1") && val is UInt16)
				{
					UInt16 uVal = (UInt16)val;
					// Dividing by 256 keeps the high byte. For example, 0x0A05 gives 0x0A = 10, so
					// bits 1 and 3 are set in the 16-bit array built from its bytes.
					uVal = (UInt16)((UInt16)val / 256);
					return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(uVal))));
				}
			}

			return null;
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// Channels are indexed by their number (1 to 4) so that each event can be linked to a
			// channel.
			var measChByNumberDic = this.MeasureChannels.ToDictionary(it => it.Number);

			if (args.EquipEventGroup.Name == "E1")
			{
				// Bits 1 to 3 flag pressure outside 0.1 to 1.6 MPa and link to channels 1 to 3.
				// The pressure named in the text counts down as the bit counts up.
				args.DefineEquipEvent(1, "Давление P3 вне диапазона 0.1 МПа - 1.6 МПа").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, measChByNumberDic[1]);
				args.DefineEquipEvent(2, "Давление P2 вне диапазона 0.1 МПа - 1.6 МПа").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, measChByNumberDic[2]);
				args.DefineEquipEvent(3, "Давление P1 вне диапазона 0.1 МПа - 1.6 МПа").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, measChByNumberDic[3]);

				// Bits 4 to 7 flag temperature outside 0 to 160 °C and link to channels 1 to 4.
				// Here too the named temperature counts down from T4 to T1.
				args.DefineEquipEvent(4, "Температура T4 вне диапазона 0°С - 160°С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measChByNumberDic[1]);
				args.DefineEquipEvent(5, "Температура T3 вне диапазона 0°С - 160°С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measChByNumberDic[2]);
				args.DefineEquipEvent(6, "Температура T2 вне диапазона 0°С - 160°С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measChByNumberDic[3]);
				args.DefineEquipEvent(7, "Температура T1 вне диапазона 0°С - 160°С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measChByNumberDic[4]);
			}
		}

		/// <summary>
		/// Each listed parameter gets two value texts in a fixed order. The texts for 308031 repeat
		/// those of the UnitCode1 list setting.
		/// </summary>
		protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
		{
			args.Define(308027).DefineValues("зима", "лето");
			args.Define(308028).DefineValues("договорное", "измеряется");
			args.Define(308029).DefineValues("1.391", "1.385");
			args.Define(308030).DefineValues("диагностировать НС", "не диагностировать НС");
			args.Define(308031).DefineValues("модификация 2", "модификация 3 (наличие каналов давлений)");
		}

		/// <summary>
		/// Both ends are inclusive, so 1 and 16 pass while 0 and 17 fail.
		/// </summary>
		public override bool ValidateBusAddress(int busAddress)
		{
			return (1 <= busAddress && busAddress <= 16);
		}

		public override bool ValidateBusAddress(string busAddress)
		{
			int busAddressVal;
			// A null or non-numeric string fails TryParse and returns false before the range check
			// runs.
			return (Int32.TryParse(busAddress, out busAddressVal) && this.ValidateBusAddress(busAddressVal));
		}

		protected override TableRowTimeTypeEnum OnGetTableRowTimeType (TableInfo tableInfo)
		{
			// Daily rows are stamped at the end of their interval. Every other table, here the
			// hourly one, is stamped as the start of the next interval.
			if (tableInfo.ParamId == 308054)//сут. арх.
				return TableRowTimeTypeEnum.EndOfInterval;

			return TableRowTimeTypeEnum.StartNextInterval;
		}
	}
}
