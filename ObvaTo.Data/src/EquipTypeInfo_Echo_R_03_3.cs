/*
 * Describes one water meter model for the shared equipment framework. The constructor registers
 * its settings, measurement structure and three archive tables by numeric parameter id. The
 * overrides then use those same ids: they store settings responses under their keys, check the
 * version and unit codes, define the archive fields, and scale volume values by the UnitCode2
 * setting. The overrides also turn the status word into separate error bits that match the events
 * defined at the end of the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using ObvaTo.Data.Transport;
using DevExpress.Xpo.DB;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_Echo_R_03_3 : EquipTypeInfo_Signur_Base
	{
		#region === Ctor ===
		
		internal EquipTypeInfo_Echo_R_03_3(EquipTypeInfoSettings settings) :
			base(settings)
		{
			#region EquipSettings
			
			// Device type is a list with one entry, so only the value "9" is offered;
			// OnGetVersionGroup accepts the same single value.
			DefineSettings(new EquipSettingParam(192500
				, EquipSettingParamPurposeEnum.All, null, "Version", "Тип устройства", EquipSettingParamValueTypeEnum.List)).values.
				Add("9", "ЭХО-Р-03-3");
			
            // UnitCode1 is what OnGetSoftwareVersion reports, and UnitCode2 is the volume scaling
            // exponent used in OnMakePresentRowBegin; both are read from the device, not edited.
            DefineSettings(new EquipSettingParam(192501, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Программная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(192506, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Множитель объема", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

			
			// Unlike the other settings, the serial number response goes to TempData rather than
			// the settings themselves.
			DefineSettings(new EquipSettingParam(192502
				, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
			
			#endregion
			
			#region Device structure
			
			SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
			
			var msEcho = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(msEcho);
			DefineMeasureParam(new MeasureParam("Time", 192518, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam(msEcho, "Ошибки", 192508, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(msEcho, "Наработка", 192507, CommonParamGroupEnum.TimeWork));

			
			// Links the status word parameter to an event group named exactly "Ошибки";
			// OnGetEquipEvents matches that name to define the twelve error bits.
			DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

			var mcg1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcg1);
			var mc1 = new MeasureChannel(mcg1, 1, "Канал 1", msEcho
									, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(mc1);
			// Volume is looked up by this display name in OnDefineTable and OnMakePresentRowBegin,
			// so renaming it here breaks both.
			DefineMeasureParam(new MeasureParam(mc1, "Объем", 192505, CommonParamEnum.Volume));
			
			#endregion

			#region Tables
			
			// Hourly and daily archives are keyed by time; the event log is keyed by index and has
			// no archive type.
			DefineTable(new TableInfo(192520, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 8748, 0), null, null);

			DefineTable(new TableInfo(192521, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2200, 0), null, null);

			DefineTable(new TableInfo(192522, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99, 0), null, null);

			#endregion
		}
		
		#endregion
		
		#region === Overrides ===
		
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Each response is matched by its request's ParamId to the setting id defined in the
			// constructor; ids not listed are parsed and then ignored, and only the first parsed
			// value is kept.
			foreach (var reqDef in responses)
			{
				var resp = ResponseData.Parse(reqDef);
				
				switch (reqDef.ParamId)
				{
					case 192500:
						esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
						break;
					case 192501:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0];
						break;
					case 192506:
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0];
						break;
					case 192502:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
						break;
                }
			}
		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo["UnitCode1"];
		}
		
		protected override int OnGetVersionGroup(string version)
		{
			// Null, blank and any value other than "9" all give -1, which OnCheckEquipSettings
			// treats as an unknown version.
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;
			
			if (version == "9")
				return 0;
			
			return -1;
		}
		
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Problems are OR-ed into one flags value, so a missing version and missing unit codes
			// can be reported together.
			var q = EquipSettingsCheckResultEnum.Ok;
			
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				q |= EquipSettingsCheckResultEnum.NoVersion;

			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null)
				q |= EquipSettingsCheckResultEnum.NoSettings;
			
			return q;
		}

		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				#region Почасовой архив

				case 192520:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 4, null)));
					// Volume is registered through DefineMakeDelta with ZeroValue_UInt32 rather
					// than added as a plain field; the daily table below uses the same volume
					// definition.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0, null)), ZeroValue_UInt32);
					
					break;

				#endregion
				#region Посуточный архив
				case 192521:
					// Same layout as the hourly table except for the device time field's second
					// argument.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 3, 4, null)));
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0, null)), ZeroValue_UInt32);
					
					break;

				#endregion
				#region Архив "журнал событий"
				
				case 192522:
					// Event log rows hold an index plus a start and end time for each event.
					args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
					args.Fields.Add(new TableFieldInfo("Начало", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 5, 0, null)));
					args.Fields.Add(new TableFieldInfo("Окончание", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 5, 0, null)));
					break;

				#endregion
			}
		}
		
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			if (args.Fields["Объем"].Value != null)
			{
				int unitCode2_factor = 0;
				// TryParse leaves 0 when UnitCode2 is missing or not numeric, which gives a factor
				// of 10^-3.
				int.TryParse(args.EquipSettings["UnitCode2"], out unitCode2_factor);

				// Example: UnitCode2 "5" gives 10^2, so a raw 1234 becomes 123400; "3" leaves
				// values unchanged.
				var factor = Math.Pow(10, unitCode2_factor - 3);
				args.Fields["Объем"].Value = Convert.ToString(Convert.ToDouble(args.Fields["Объем"].Value) * factor);
			}
		}

		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
		{
			// Only current values held as ushort are split; archived values, other types and zero
			// return null.
			if (isCurrentValue && val is ushort)
			{
				//Прибор может показывать в регистре Status Word сразу несколько событий + события накладываются друг на друга визуально. 
				//Для таких приборов, нужно выделить каждую ошибку.

				ushort val2 = (ushort)val;
				if (val2 > 0)
				{
					// Uses StartsWith, while OnGetEquipEvents compares the group name exactly.
					if (equipEventGroup.Name.StartsWith("Ошибки"))
					{
						//Определим биты, т.к. стандартная логика парсит байты
						if (val2 >= 1 && val2 <= 2) val2 = 1;
						else if (val2 >= 3 && val2 <= 4) val2 = 2;
						else if (val2 >= 5 && val2 <= 6) val2 = 4;
						else if (val2 == 7) val2 = 8;
						else if (val2 == 8) val2 = 16;
						else if (val2 == 9) val2 = 32;
						else if (val2 == 10) val2 = 64;
						else if (val2 == 33) val2 = 128;
						else if (val2 == 34) val2 = 256;
						else if (val2 == 36) val2 = 512;
						else if (val2 == 40) val2 = 1024;
						else if (val2 == 48) val2 = 2048;

						// The mapped code becomes a single bit whose position matches the event
						// numbers below. For example, code 7 becomes 8, which is bit 3 ("Не
						// установлены часы"), and code 48 becomes bit 11. Codes outside the table
						// are passed unchanged and split into all their set bits.
						return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(val2))));
					}
				}
			}
			
			return null;
		}
		
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name == "Ошибки")
			{
				// Event numbers 0 to 11 are bit positions in the mapped status word built in
				// OnGetEquipGroupValues.
				args.DefineEquipEvent(0, "Ошибка памяти S"); //(ошибка памяти параметров          - константы регистрации).
				args.DefineEquipEvent(1, "Ошибка памяти F"); //(ошибка памяти архивной информации      - ошибка архива).
				args.DefineEquipEvent(2, "Ошибка таймера"); //(счет ведется не по достоверному времени - сборосчик устройтсва).
				args.DefineEquipEvent(3, "Не установлены часы"); //(ошибка системы отсчета времени (нет калибровки) - часы ЭВ).
				args.DefineEquipEvent(4, "Дефект питания"); //(дефект в цепях питания, незначительный     - Umin<3,08).
				args.DefineEquipEvent(5, "К.з. питания АП"); //(короткие замыкания или обрывы в цепях питания 8 В к ДУЭ).
				args.DefineEquipEvent(6, "Системная ошибка");
				
				args.DefineEquipEvent(7, "Температура меньше 100 С"); //(температура датчиков меньше 100 С)
				args.DefineEquipEvent(8, "Температура больше 100 С"); //(температура датчиков больше 100 С, путешествующее значение)
				args.DefineEquipEvent(9, "Нет эхо-сигнала");
				args.DefineEquipEvent(10, "Переполнение"); //(эхо-сигнал больше 40м/с,путешествующее значение)
				args.DefineEquipEvent(11, "Засор звуковода");
			}
		}

		#endregion
	}
}
