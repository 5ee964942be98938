/*
 * Describes a two-channel gas metering device. The constructor registers the device settings:
 * serial number, version, consumption scheme, unit codes for eight pressure inputs, contract hour
 * and contract day. It also registers the measured parameters of the common measuring system and
 * of channels 1 and 2, the НС status-word event group and five time-keyed archives. Settings
 * responses are mapped back by parameter id into the named settings that OnCheckEquipSettings
 * validates. OnDefineTable lays out the hourly, daily and monthly archives from the registered
 * parameters, GetTableFieldSettings picks each pressure column's unit from the device settings,
 * and OnGetEquipEvents names the bits of the НС word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// СПГ742 - Информационные СП газорасходомеров. Стандартные сужающие устройства. Газ. Схема потребления 2.
	/// </summary>
	public sealed class EquipTypeInfo_SPG742 : EquipTypeInfoM4Extended
	{
		#region Init

		internal EquipTypeInfo_SPG742(EquipTypeInfoSettings settings)
			: base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			DataBufferSize = 720;

			//Параметры устройства
			DefineSettings(new EquipSettingParam(120200, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			DefineSettings(new EquipSettingParam(120201, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// The list keys "0" and "1" are the raw values the device returns for parameter
			// 120207, and they are shown as СП0 and СП1.
			EquipSettingParam modeParam = DefineSettings(new EquipSettingParam(120207, EquipSettingParamPurposeEnum.All, null, "Mode", "Схема потребления", EquipSettingParamValueTypeEnum.List));
			modeParam.values.Add("0", "СП0");
			modeParam.values.Add("1", "СП1");

			//Настройки прибора для задания единиц измерений
			int[] UnitCodeP1Addr = { 120278, 120279, 120221 };
			// The loop counter starts at 1 so the setting names read UnitCode1…UnitCode3, while i
			// - 1 indexes the address array. For example, i = 2 gives UnitCode2 at address 120279.
			for (int i = 1; i <= UnitCodeP1Addr.Length; i++)
			{
				EquipSettingParam pUnitCodeParam = DefineSettings(new EquipSettingParam(UnitCodeP1Addr[i - 1], EquipSettingParamPurposeEnum.All, null, $"UnitCode{i}", $"Единицы измерений давления Р{i}", EquipSettingParamValueTypeEnum.List));
				pUnitCodeParam.values.Add("0", "кПа");
				pUnitCodeParam.values.Add("1", "МПа");
				pUnitCodeParam.values.Add("2", "кгс/см2");
				pUnitCodeParam.values.Add("3", "кгс/м2");
			}
			int[] UnitCodeDP1Addr = { 120288, 120289, 120226, 120229 };
			for (int i = 1; i <= UnitCodeDP1Addr.Length; i++)
			{
				// The i + 3 offset continues the numbering after the three pressure settings. i =
				// 1 gives UnitCode4 at 120288, and i = 4 gives UnitCode7 at 120229.
				// OnCheckEquipSettings and OnProcessEquipSettingResponses rely on these exact
				// names.
				EquipSettingParam dpUnitCodeParam = DefineSettings(new EquipSettingParam(UnitCodeDP1Addr[i - 1], EquipSettingParamPurposeEnum.All, null, $"UnitCode{i + 3}", $"Единицы измерений перепада давления dР{i}", EquipSettingParamValueTypeEnum.List));
				dpUnitCodeParam.values.Add("0", "кПа");
				dpUnitCodeParam.values.Add("1", "МПа");
				dpUnitCodeParam.values.Add("2", "кгс/см2");
				dpUnitCodeParam.values.Add("3", "кгс/м2");
			}
			// UnitCode8 closes the unit-code range that OnCheckEquipSettings requires to be
			// non-null (UnitCode1 through UnitCode8).
			EquipSettingParam unitBaroCodeParam = DefineSettings(new EquipSettingParam(120233, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Единицы измерения барометрического давления Pб", EquipSettingParamValueTypeEnum.List));
			unitBaroCodeParam.values.Add("0", "кПа");
			unitBaroCodeParam.values.Add("1", "МПа");
			unitBaroCodeParam.values.Add("2", "кгс/см2");
			unitBaroCodeParam.values.Add("3", "кгс/м2");
			// Contract hour and contract day are stored as UnitCode9 and UnitCode10 but are not
			// list settings. They use the same addresses, 120214 and 120213, as the ContractTime
			// and ContractDay measured parameters defined below.
			DefineSettings(new EquipSettingParam(120214, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Контрактный час"));
			DefineSettings(new EquipSettingParam(120213, EquipSettingParamPurposeEnum.All, null, "UnitCode10", "Контрактный день"));

			//Параметры измерений

			SchemeSystemType = SchemeSystemTypeEnum.GS;

			// Each two-element array holds one address per channel: index 0 for channel 1 and
			// index 1 for channel 2. The channel loop reads them with i - 1, so every array must
			// keep exactly two entries while two channels are defined.
			int[] aPWorkAddr = { 120321, 120322 };
			int[] aPStandartAddr = { 120323, 120324 };
			int[] aPAddr = { 120325, 120326 };
			int[] atAddr = { 120327, 120328 };
			int[] adpAddr = { 120329, 120330 };
			int[] akszAddr = { 120337, 120338 };
			int[] akprAddr = { 120339, 120340 };
			int[] aVwAddr = { 120344, 120345 };
			int[] apiMAddr = { 120346, 120347 };

			//Время
			DefineMeasureParam(new MeasureParam("Time", 120310, CommonParamEnum.DateTime));

			//Контрактное время
			DefineMeasureParam(new MeasureParam("ContractTime", 120214, CommonParamEnum.ContractTime));

			//Контрактные сутки
			DefineMeasureParam(new MeasureParam("ContractDay", 120213, CommonParamEnum.ContractDay));

			//Измерительная система (ИС)
			MeasureSystem system = new MeasureSystem(1, "ИС");
			// The system must be registered before the parameters that take it as owner, and
			// before the channels that refer to it.
			DefineMeasureSystem(system);

			DefineMeasureParam(new MeasureParam(system, "Q", 120312, CommonParamEnum.ExpenseVolumeStandartGas));
			DefineMeasureParam(new MeasureParam(system, "P3", 120313, CommonParamEnum.Pressure));
			DefineMeasureParam(new MeasureParam(system, "dP3", 120314, CommonParamEnum.DifferenceOfPressure));
			DefineMeasureParam(new MeasureParam(system, "dP4", 120315, CommonParamEnum.DifferenceOfPressure));
			DefineMeasureParam(new MeasureParam(system, "Pб", 120314, CommonParamEnum.PressureBarometric));
			//DEV-1920 Тег статуса трубопроводов (НС)
			DefineMeasureParam(new MeasureParam(system, "НС", 120320, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(system, "V", 120341, CommonParamEnum.VolumeWorkGas));
			DefineMeasureParam(new MeasureParam(system, "Vп", 120342, CommonParamEnum.VolumeMoreLimitGas));
			DefineMeasureParam(new MeasureParam(system, "Tи", 120343, CommonParamGroupEnum.TimeWork));


			//Группы каналов
			MeasureChannelGroup groupChannels = new MeasureChannelGroup();
			DefineMeasureChannelGroup(groupChannels);

			// Channel numbers 1 and 2 become the keys of the dictionary built in OnGetEquipEvents,
			// which looks up channels[1] and channels[2] directly.
			for (int i = 1; i <= 2; i++)
			{
				//Каналы
				MeasureChannel channel = new MeasureChannel(groupChannels, i, $"Канал {i}", system, SchemeChannelTypeEnum.GS);
				DefineMeasureChannel(channel);
				// Parameter names get the channel number appended, as in "Qw1" or "P2".
				// OnDefineTable and GetTableFieldSettings find them again by these composed names.
				DefineMeasureParam(new MeasureParam(channel, "Qw" + i, aPWorkAddr[i - 1], CommonParamEnum.ExpenseVolumeWork));
				DefineMeasureParam(new MeasureParam(channel, "Q" + i, aPStandartAddr[i - 1], CommonParamEnum.ExpenseVolumeStandart));
				DefineMeasureParam(new MeasureParam(channel, "P" + i, aPAddr[i - 1], CommonParamEnum.Pressure));
				DefineMeasureParam(new MeasureParam(channel, "t" + i, atAddr[i - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(channel, "dP" + i, adpAddr[i - 1], CommonParamEnum.DifferenceOfPressure));
				DefineMeasureParam(new MeasureParam(channel, $"dP{i}д", adpAddr[i - 1], CommonParamEnum.DifferenceOfPressure));
				DefineMeasureParam(new MeasureParam(channel, "Kсж" + i, akszAddr[i - 1]));
				DefineMeasureParam(new MeasureParam(channel, "Kпр" + i, akprAddr[i - 1]));
				DefineMeasureParam(new MeasureParam(channel, "Vp" + i, aVwAddr[i - 1], CommonParamEnum.VolumeWork));
				DefineMeasureParam(new MeasureParam(channel, "V" + i, apiMAddr[i - 1], CommonParamEnum.VolumeStandart));
			}

			// The event group is bound to the НС parameter. OnGetEquipEvents fills it only because
			// its name starts with "НС" and BitNumberStyleEnum.BitNumber is passed.
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			//Архивы
			DefineTable(new TableInfo(120202, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1199, 0), null, null);
			// Tables 120202, 120203 and 120204 are the only ones whose columns are added in
			// OnDefineTable.
			DefineTable(new TableInfo(120203, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 399, 0), null, null);
			DefineTable(new TableInfo(120204, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 99, 0), null, null);
			// Tables 120205 and 120206 match no case in OnDefineTable, so that override adds no
			// fields for them.
			DefineTable(new TableInfo(120205, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 500, 0), null, null);
			DefineTable(new TableInfo(120206, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 500, 0), null, null);
		}

		#endregion Init

		#region EquipSettings

		/// <summary>
		/// Вызывается для проверки настроек прибора
		/// </summary>
		/// <param name="equipSettings">Настройки прибора</param>
		/// <param name="checkReason">Причина вызова</param>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Failures are combined with |=. Every failing check sets the same NoSettings flag, so
			// one failure or several give the same result.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// The loop covers UnitCode1 through UnitCode8, the eight pressure unit settings.
			// UnitCode9 and UnitCode10 are checked by range below instead.
			for (int i = 1; i <= 8; i++)
				if (equipSettings["UnitCode" + i.ToString()] == null)
					result |= EquipSettingsCheckResultEnum.NoSettings;

			// The value at integer index 9 must lie in 0…23. For example, 24 or -1 adds
			// NoSettings, while 0 and 23 pass.
			if (equipSettings[9] < 0 || equipSettings[9] > 23) result |= EquipSettingsCheckResultEnum.NoSettings;
			// The value at integer index 10 must lie in 1…28. For example, 0 or 29 adds
			// NoSettings.
			if (equipSettings[10] < 1 || equipSettings[10] > 28) result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}
		/// <summary>
		/// Each response is parsed once and dispatched by its parameter id. Only the first parsed
		/// value is kept, and ids not listed here are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var response in responses)
			{
				ResponseData r = ResponseData.Parse(response);
				switch (response.ParamId)
				{
					// The serial number goes into TempData rather than into a named setting, so it
					// is not among the values OnCheckEquipSettings checks.
					case 120200: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0]; break;
					case 120201: esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0]; break;
					case 120207: esProcessInfo.EquipSettingsInfo["Mode"] = r.Values[0]; break;
					// These addresses must match those given to DefineSettings in the constructor.
					// Otherwise a unit code is never filled and OnCheckEquipSettings keeps
					// returning NoSettings.
					case 120278: esProcessInfo.EquipSettingsInfo["UnitCode1"] = r.Values[0]; break;
					case 120279: esProcessInfo.EquipSettingsInfo["UnitCode2"] = r.Values[0]; break;
					case 120221: esProcessInfo.EquipSettingsInfo["UnitCode3"] = r.Values[0]; break;
					case 120288: esProcessInfo.EquipSettingsInfo["UnitCode4"] = r.Values[0]; break;
					case 120289: esProcessInfo.EquipSettingsInfo["UnitCode5"] = r.Values[0]; break;
					case 120226: esProcessInfo.EquipSettingsInfo["UnitCode6"] = r.Values[0]; break;
					case 120229: esProcessInfo.EquipSettingsInfo["UnitCode7"] = r.Values[0]; break;
					case 120233: esProcessInfo.EquipSettingsInfo["UnitCode8"] = r.Values[0]; break;
					case 120214: esProcessInfo.EquipSettingsInfo["UnitCode9"] = r.Values[0]; break;
					case 120213: esProcessInfo.EquipSettingsInfo["UnitCode10"] = r.Values[0]; break;
				}
			}
		}

		#endregion EquipSettings

		#region DefineTable

		/// <summary>
		/// All three matching archives share one column layout. Every MeasureParams key used here
		/// must be one of the names registered in the constructor.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			//Часовые, суточные и месячные архивы

			switch (args.Table.ParamId)
			{
				case 120202:
				case 120203:
				case 120204:
					{
						// Time and the consumption-scheme column СП are plain typed fields with no
						// measured parameter behind them.
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
						args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32));
						// Pressure columns carry a unit group rather than a fixed unit.
						// GetTableFieldSettings later resolves the concrete unit by column name.
						args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["dP3"], "dP3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["dP4"], "dP4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						// Volumes and operating time are registered through DefineMakeTotal with
						// fixed units: cubic metres, or hours for Tи.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп"], "Vп", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи"], "Tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						// НС is added as an event pair rather than an ordinary column, which links
						// archive records to the event group defined on the same parameter.
						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int64));
						// Per-channel columns are added channel by channel, so channel 1's eight
						// columns come before channel 2's.
						for (int i = 1; i <= 2; i++)
						{
							args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
							args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
							args.Fields.Add(new TableFieldInfo(MeasureParams["dP" + i.ToString()], "dP" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vp" + i.ToString()], "Vp" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
							args.Fields.Add(new TableFieldInfo(MeasureParams[$"dP{i}д"], $"dP{i}д", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
							args.Fields.Add(new TableFieldInfo(MeasureParams["Kсж" + i.ToString()], "Kсж" + i.ToString(), TableFieldDataType.Double));
							args.Fields.Add(new TableFieldInfo(MeasureParams["Kпр" + i.ToString()], "Kпр" + i.ToString(), TableFieldDataType.Double));
						}
					}
					break;
			}
		}

		/// <summary>
		/// Вызывается при выборке и отображении архивных записей - возвращает настройки выборки и отображения для указанного поля архива
		/// </summary>
		/// <remarks>Метод переопределяет GetTableFieldSettings для вычисления единиц измерений аналоговых архивных полей в зависимости от индексов системы измерений.</remarks>
		/// <param name="tableField">Информация о поле архива</param>
		/// <param name="equipSettings">Настройки прибора</param>
		/// <returns></returns>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			// Only columns whose settings carry the Pressure unit group are resolved here. Every
			// other column, including ones with null Settings, falls through to return null.
			if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
			{
				// Each pressure column name is paired with one Units property, in the same order
				// as the UnitCode settings. P1–P3 use Units1–Units3, dP1/dP1д use Units4, dP2/dP2д
				// use Units5, dP3 uses Units6, dP4 uses Units7 and Pб uses Units8.
				if (tableField.Name == "P1")
				{
					// Codes 0–3 map to kPa, MPa, kgf/cm² and kgf/m², the same order as the unit
					// lists in the constructor. For example, Units1 = 1 gives MegaPascal for P1.
					switch (equipSettings.Units1)
					{
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					};
				}
				if (tableField.Name == "P2")
				{
					switch (equipSettings.Units2)
					{
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					};
				}
				if (tableField.Name == "P3")
				{
					switch (equipSettings.Units3)
					{
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					};
				}
				// The computed column dPiд shares the unit of the measured dPi. For example, a
				// "dP2д" column with Units5 = 2 gets KiloGramForceSquareCentimeter.
				if (tableField.Name == "dP1" || tableField.Name == "dP1д")
				{
					switch (equipSettings.Units4)
					{
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					};
				}
				if (tableField.Name == "dP2" || tableField.Name == "dP2д")
				{
					switch (equipSettings.Units5)
					{
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					};
				}
				if (tableField.Name == "dP3")
				{
					switch (equipSettings.Units6)
					{
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					};
				}
				if (tableField.Name == "dP4")
				{
					switch (equipSettings.Units7)
					{
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					};
				}
				// Column names are distinct, so once a switch finds no code in 0–3, none of the
				// later name checks match either and execution reaches return null.
				if (tableField.Name == "Pб")
				{
					switch (equipSettings.Units8)
					{
						case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
						case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
					};
				}
			}
			// Null is returned for non-pressure columns, for pressure columns with unlisted names,
			// and for unit codes outside 0–3.
			return null;
		}

		#endregion DefineTable

		#region Events

		/// <summary>
		/// Bit numbers passed to DefineEquipEvent are positions in the НС status word. No bit 24 is
		/// defined here.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// The prefix check means any group whose name begins with "НС" gets this same bit
			// layout.
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				// Channels are keyed by number. ToDictionary throws if two channels share a
				// number, and channels[1] and channels[2] need both constructor-defined channels
				// to exist.
				var channels = MeasureChannels.ToDictionary(it => it.Number);

				// DefineMeaning maps a device-specific bit onto a common event type. Bits without
				// it are only named and carry no common meaning.
				args.DefineEquipEvent(0, "Разряд батареи")
					.DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);

				args.DefineEquipEvent(1, "Частота входного сигнала на разъеме Х7 превышает 1,5 кГц");
				args.DefineEquipEvent(2, "Частота входного сигнала на разъеме Х8 превышает 1,5 кГц");
				args.DefineEquipEvent(3, "Изменение сигнала на дискретном входе");

				// Per-pipeline events are tied to the channel they concern: odd-numbered names in
				// each pair go to channel 1 and the next bit to channel 2.
				args.DefineEquipEvent(4, "Рабочий расход Qр1 ниже нижнего предела")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[1]);
				args.DefineEquipEvent(5, "Рабочий расход Qр2 ниже нижнего предела")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[2]);

				args.DefineEquipEvent(6, "Рабочий расход Qр1 выше верхнего предела")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[1]);
				args.DefineEquipEvent(7, "Рабочий расход Qр2 выше верхнего предела")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[2]);

				args.DefineEquipEvent(8, "P1 вышло за пределы диапазона - 0,03…1,03 от верхнего предела измерений датчика")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[1]);
				args.DefineEquipEvent(9, "P2 вышло за пределы диапазона - 0,03…1,03 от верхнего предела измерений датчика")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[2]);

				args.DefineEquipEvent(10, "dP1 вне пределов диапазона измерений датчика более, чем на 3%");
				args.DefineEquipEvent(11, "dP2 вне пределов диапазона измерений датчика более, чем на 3%");

				// The P3 and Pб range bits, 12 and 15, get a common meaning with no channel,
				// because those pressures belong to the common measuring system.
				args.DefineEquipEvent(12, "P3 вне пределов диапазона измерений датчика более, чем на 3%")
					.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi);

				args.DefineEquipEvent(13, "dP3 вне пределов диапазона измерений датчика более, чем на 3%");
				args.DefineEquipEvent(14, "dP4 вне пределов диапазона измерений датчика более, чем на 3%");

				args.DefineEquipEvent(15, "Pб вне пределов диапазона измерений датчика более, чем на 3%")
					.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi);

				args.DefineEquipEvent(16, "t1 вне пределов диапазона (-52)…107 °C")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[1]);
				args.DefineEquipEvent(17, "t2 вне пределов диапазона (-52)…107 °C")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[2]);

				args.DefineEquipEvent(18, "Значение контролируемого параметра, определяемого КУ1 вне диапазона УН1…УВ1");
				args.DefineEquipEvent(19, "Значение контролируемого параметра, определяемого КУ2 вне диапазона УН2…УВ2");
				args.DefineEquipEvent(20, "Значение контролируемого параметра, определяемого КУ3 вне диапазона УН3…УВ3");
				args.DefineEquipEvent(21, "Значение контролируемого параметра, определяемого КУ4 вне диапазона УН4…УВ4");
				args.DefineEquipEvent(22, "Значение контролируемого параметра, определяемого КУ5 вне диапазона УН5…УВ5");

				args.DefineEquipEvent(23, "Пропадание напряжения питания на разъеме X1")
					.DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);

				args.DefineEquipEvent(25, "Объем выше нормы поставки");

				// Bits 26 and 27 mark calculation failures on the first and second pipeline and
				// are mapped to Failure_Channel for channels 1 and 2.
				args.DefineEquipEvent(26, "Некорректные вычисления по первому трубопроводу")
					.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[1]);
				args.DefineEquipEvent(27, "Некорректные вычисления по второму трубопроводу")
					.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[2]);

				args.DefineEquipEvent(28, "dP1 превышает вычисленное предельное значение, при этом Qр1>НП/Qр1");
				args.DefineEquipEvent(29, "dP2 превышает вычисленное предельное значение, при этом Qр2>НП/Qр2");
			}
		}

		#endregion Events
	}
}
