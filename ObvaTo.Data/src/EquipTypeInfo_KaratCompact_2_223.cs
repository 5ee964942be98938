/*
 * Describes a Karat Compact 2 heat meter with firmware "223" to the shared equipment framework.
 * The constructor registers settings, one heat system with its channels and parameters, and eight
 * archive tables, each keyed by a numeric id. The overrides below look these up again by the same
 * ids and parameter names, so a name used in OnDefineTable must match one defined in the
 * constructor. Setting responses fill in the version and serial number, and the settings check
 * then accepts only version "223". When rows are presented, time-span values are scaled, and the
 * bits of the "НС" status word are given event texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Connection groups, the bus address range 1 to 247 and end-of-interval row times come from
	/// EquipTypeInfo_Karat_Base; this class adds the device's parameters, tables and events.
	/// </summary>
	public class EquipTypeInfo_KaratCompact_2_223 : EquipTypeInfo_Karat_Base
	{
		#region .ctor

		internal EquipTypeInfo_KaratCompact_2_223(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			#region Настройки

			// The version is read-only for the user; OnProcessEquipSettingResponses fills it from
			// the device response to id 243009.
			DefineSettings(new EquipSettingParam(243009, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// The response to id 243008 is written to TempData["SerialNumber"], not to this
			// setting's own value.
			DefineSettings(new EquipSettingParam(243008, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			#endregion

			#region Проекты систем

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

			// The only measure system, numbered 1; the system-level parameters below and every
			// channel attach to it.
			var msTS = new MeasureSystem(1, "ТС");
			DefineMeasureSystem(msTS);

			#endregion

			#region Каналы измерений

			//Системные параметры
			DefineMeasureParam(new MeasureParam("Time", 243037, CommonParamEnum.DateTime));

			// Q1, G1 and dT are given device ids. V1 and Tраб use the overload without an id, yet
			// they still appear as archive fields.
			DefineMeasureParam(new MeasureParam(msTS, "Q1", 243056, CommonParamEnum.ThermalEnergyConsumedSO));
			DefineMeasureParam(new MeasureParam(msTS, "G1", 243055, CommonParamEnum.WeightConsumedSO));
			DefineMeasureParam(new MeasureParam(msTS, "V1", CommonParamEnum.VolumeConsumedSO));
			DefineMeasureParam(new MeasureParam(msTS, "dT", 243054, CommonParamGroupEnum.DifferenceOfTemperatures));
			DefineMeasureParam(new MeasureParam(msTS, "Tраб", CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam(msTS, "НС", CommonParamEnum.StatusWord));
			// The event group gets the same name as the status parameter, "НС", because
			// OnGetEquipEvents picks its bit list by that name prefix. The parameter must already
			// be defined for the MeasureParams lookup to succeed.
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			//Группа каналов
			var mcgMain = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcgMain);

			// Channels 1 and 2 are the supply and return of the heating scheme, and each carries
			// its own temperature, T1 or T2.
			var mc1 = new MeasureChannel(mcgMain, 1, "Подача", msTS, SchemeChannelTypeEnum.SO_in);
			DefineMeasureChannel(mc1);
			DefineMeasureParam(new MeasureParam(mc1, "T1", 243052, CommonParamEnum.Temperature));

			var mc2 = new MeasureChannel(mcgMain, 2, "Обратка", msTS, SchemeChannelTypeEnum.SO_out);
			DefineMeasureChannel(mc2);
			DefineMeasureParam(new MeasureParam(mc2, "T2", 243053, CommonParamEnum.Temperature));

			// Channels 3 to 6 are pulse inputs 1 to 4 and define V2 to V5, after the system-level V1.
			for (var i = 3; i <= 6; i++)
			{
				// Each pulse channel may be placed as hot water in or out, cold water or STV. For
				// example, i = 5 gives "Импульсный вход 3" with volume V4.
				var mc = new MeasureChannel(mcgMain, i, $"Импульсный вход {i - 2}", msTS, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				DefineMeasureChannel(mc);
				DefineMeasureParam(new MeasureParam(mc, $"V{i - 1}", CommonParamEnum.Volume));
			}

			#endregion

			#region Таблицы

			// 1440 hourly rows cover 1440 / 24 = 60 days.
			DefineTable(new TableInfo(243000, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 0));
			// 460 daily rows, roughly fifteen months of days.
			DefineTable(new TableInfo(243001, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 460, 0));
			DefineTable(new TableInfo(243004, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 400, 0)); //400 дней, с учетом корректировок
			DefineTable(new TableInfo(243006, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 400, 0)); //400 дней, с учетом корректировок
			// 144 monthly rows cover 144 / 12 = 12 years; the same depth holds for 243003 and
			// 243007.
			DefineTable(new TableInfo(243002, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 0));
			DefineTable(new TableInfo(243003, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 0));
			DefineTable(new TableInfo(243007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 144, 0));
			// The only index-keyed table, with 256 entries and no archive type. OnDefineTable
			// gives it Index, Time and Событие columns.
			DefineTable(new TableInfo(243005, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 256, 0));

			#endregion
		}

		#endregion

		#region Settings Method

		/// <summary>
		/// Only the version is checked, and checkReason is not used. A version that maps to group
		/// -1 adds the NoVersion flag to Ok.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var result = EquipSettingsCheckResultEnum.Ok;

			var version = OnGetVersionGroup(equipSettings.Version);
			if (version == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			return result;
		}

		#endregion

		#region Version

		/// <summary>
		/// The match is exact and ordinal. "223" gives group 0, while " 223", "2.23", null or blank
		/// give -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			if (version == "223")
				return 0;

			return -1;
		}

		#endregion

		#region Read Settings

		/// <summary>
		/// Each response is parsed and dispatched by ParamId, and only its first value is used. Ids
		/// other than 243008 and 243009 are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var responseDef in responses)
			{
				var response = ResponseData.Parse(responseDef);
				switch (responseDef.ParamId)
				{
					case 243008:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
						break;

					case 243009:
						esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
						break;
				}
			}
		}

		#endregion

		#region Archive

		/// <summary>
		/// Three layouts share the same column order: Time, Q1, G1, V1 to V5, T1, T2, dT, Tраб, НС.
		/// Accumulating quantities go through DefineMakeTotal in plain tables and through
		/// DefineMakeDelta with ZeroValue_100_000 in correction tables. Temperatures are always
		/// added as plain fields.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			var fields = args.Fields;

			switch (args.Table.ParamId)
			{
				case 243000: //Часовые
				case 243001: //Суточные
				case 243002: //Месячные
					{
						fields.Add(new TableFieldInfo("Time", typeof(DateTime)));

						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton));

						// V1 of the system and V2 to V5 of the pulse inputs.
						for (var i = 1; i <= 5; i++)
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V{i}"], $"V{i}", MeasureUnitTypeEnum.MeterCubic));

						// Temperatures are instantaneous values, so they are added directly
						// instead of through the total or delta helpers.
						fields.Add(new TableFieldInfo(MeasureParams["T1"], MeasureUnitTypeEnum.Celsius));
						fields.Add(new TableFieldInfo(MeasureParams["T2"], MeasureUnitTypeEnum.Celsius));

						fields.Add(new TableFieldInfo(MeasureParams["dT"], MeasureUnitTypeEnum.Celsius));

						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], MeasureUnitTypeEnum.Minute));

						// The status word is registered as an event pair, so its bits map to the
						// events defined in OnGetEquipEvents.
						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"]));

						break;
					}

				// Same columns as the hourly, daily and monthly tables, but each accumulating
				// quantity is defined as a delta.
				case 243003: //Месячные коррекция
				case 243004: //Суточные коррекция
					{
						fields.Add(new TableFieldInfo("Time", typeof(DateTime)));

						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie), ZeroValue_100_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton), ZeroValue_100_000);

						for (var i = 1; i <= 5; i++)
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V{i}"], $"V{i}", MeasureUnitTypeEnum.MeterCubic), ZeroValue_100_000);

						fields.Add(new TableFieldInfo(MeasureParams["T1"], MeasureUnitTypeEnum.Celsius));
						fields.Add(new TableFieldInfo(MeasureParams["T2"], MeasureUnitTypeEnum.Celsius));

						fields.Add(new TableFieldInfo(MeasureParams["dT"], MeasureUnitTypeEnum.Celsius));

						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], MeasureUnitTypeEnum.Minute), ZeroValue_100_000);

						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"]));

						break;
					}

				//Подтвержденные и с учетом коррекций суточные и месячные
				case 243007:
				case 243006:
					{
						// A first block repeats the plain-table layout. A second block with the
						// suffix "_к" holds the corrections as deltas. The suffix keeps the column
						// names unique, because both blocks refer to the same MeasureParams.
						fields.Add(new TableFieldInfo("Time", typeof(DateTime)));

						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton));

						for (var i = 1; i <= 5; i++)
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V{i}"], $"V{i}", MeasureUnitTypeEnum.MeterCubic));

						fields.Add(new TableFieldInfo(MeasureParams["T1"], MeasureUnitTypeEnum.Celsius));
						fields.Add(new TableFieldInfo(MeasureParams["T2"], MeasureUnitTypeEnum.Celsius));

						fields.Add(new TableFieldInfo(MeasureParams["dT"], MeasureUnitTypeEnum.Celsius));

						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], MeasureUnitTypeEnum.Minute));

						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"]));

						//Изменения
						fields.Add(new TableFieldInfo("Time_к", TableFieldDataType.DateTime));

						// The "_к" overload of TableFieldInfo takes an explicit field name, unlike
						// the temperature fields of the first block.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1_к", MeasureUnitTypeEnum.GigaCalorie), ZeroValue_100_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_к", MeasureUnitTypeEnum.Ton), ZeroValue_100_000);

						for (var i = 1; i <= 5; i++)
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V{i}"], $"V{i}_к", MeasureUnitTypeEnum.MeterCubic), ZeroValue_100_000);

						fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1_к", MeasureUnitTypeEnum.Celsius));
						fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2_к", MeasureUnitTypeEnum.Celsius));

						fields.Add(new TableFieldInfo(MeasureParams["dT"], "dT_к", MeasureUnitTypeEnum.Celsius));

						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_к", MeasureUnitTypeEnum.Minute), ZeroValue_100_000);

						// The correction status is a separate event pair field named "НС_к".
						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС_к"));

						break;
					}

				// The event log table has no measure parameters, only a row index, a timestamp and
				// a raw 32-bit event code.
				case 243005:
					fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
					fields.Add(new TableFieldInfo("Time", typeof(DateTime)));
					fields.Add(new TableFieldInfo("Событие", TableFieldDataType.UInt32));
					break;
			}
		}

		#endregion

		#region Make Present

		/// <summary>
		/// Only fields with a value and a unit group are touched. Group None is skipped, TimeSpan
		/// values are divided by 10 (a raw 36000 becomes 3600), and every other group is left
		/// unchanged. The cast needs the boxed value to be a double, otherwise it throws
		/// InvalidCastException. Nothing happens when args.Table is null.
		/// </summary>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			if (args.Table != null)
			{
				foreach (var field in args.Fields.Select(f => f.Value))
				{
					if (field.Value != null && field.Settings != null && field.Settings.MeasureUnitGroup != null)
					{
						if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.None)
							continue;

						if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.TimeSpan)
						{
							field.Value = (double) field.Value / 10; //Привдим к секундам
							continue;
						}
					}
				}
			}
		}

		#endregion

		#region Equip Events

		/// <summary>
		/// The prefix test matches the "НС" group defined in the constructor. Undefined bits such
		/// as 0, 1, 7 and 14 get no text. Bits 8 and 12 share the Temperature_Lo meaning, and bits
		/// 9 and 13 share Temperature_Hi.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				args.DefineEquipEvent(2, "Авария Gvtp – невозможно посчитать массу воды");
				args.DefineEquipEvent(3, "Авария V - Отсутствие воды");
				args.DefineEquipEvent(4, "НС Vmin — расход ниже минимального порога")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(5, "НС Vmax — расход выше максимального порога")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(6, "НС Vreverse – расход реверсивный");
				args.DefineEquipEvent(8, "Авария Тmin - температура теплоносителя вышла за min")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
				args.DefineEquipEvent(9, "Авария Тmax - температура теплоносителя вышла за max")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi);
				args.DefineEquipEvent(10, "Авария Т - обрыв или КЗ в датчике температуры")
					.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
				args.DefineEquipEvent(11, "Авария Тdt - разность температур меньше допустимой")
						.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);

				args.DefineEquipEvent(12, "НС Тmin - температура теплоносителя вышла за min")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
				args.DefineEquipEvent(13, "НС Тmax - температура теплоносителя вышла за max")
					.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi);
				args.DefineEquipEvent(15, "НС Тdt - разность температур меньше допустимой 3гр Цельсия");

				args.DefineEquipEvent(16, "Авария Qgtp – невозможно рассчитать тепловую энергию")
					.DefineMeaning(CommonEventTypeEnum.Failure_System);
				args.DefineEquipEvent(17, "НС Uбат - Пониженное напряжение батареи питания")
					.DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent(18, "Авария теплосчетчика")
					.DefineMeaning(CommonEventTypeEnum.Failure_Equip);

				// Bits 28 to 31 describe service actions and have no common meaning attached.
				args.DefineEquipEvent(28, "Установка времени");
				args.DefineEquipEvent(29, "Коррекция параметров интерфейса связи");
				args.DefineEquipEvent(30, "Очистка архивов");
				args.DefineEquipEvent(31, "Включение прибора");
			}
		}

		#endregion
	}
}
