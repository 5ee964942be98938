/*
 * Describes one meter model to the data layer: its settings read from the device, its measured
 * values, its 8 tariff and 3 phase channels, its six archive tables, and how raw archive counts
 * become engineering values. The constructor must run first, because it registers the measure
 * parameters by name that OnDefineTable and the event methods later look up.
 * OnProcessEquipSettingResponses stores the device answers in Units2–Units10, Version and
 * TempData. OnGetTableSpan and OnMakePresentEquipSettingsChanged then read those values back to
 * size profile intervals and to build the multipliers applied to energy and power fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObvaTo;

namespace ObvaTo.Data
{
	/// <summary>
	/// Прибор "СЭТ-4TM.03.02".
	/// </summary>
	public sealed class EquipTypeInfo_SET4TM03 : EquipTypeInfoModbus
	{
		#region Архивы

		/// <summary>
		/// Суточные срезы с учетом максимумов и пар профиля мощности (на начало интегрировании).
		/// </summary>
		const int Archive_DayStart = 45488;
		/// <summary>
		/// Суточные срезы с учетом максимумов и пар профиля мощности (на окончание интегрировании).
		/// </summary>
		const int Archive_Day = 45487;
		/// <summary>
		/// Срезы с учетом пар профиля мощности (на окончание интегрировании).
		/// </summary>
		const int Archive_Profile1 = 45489;
		/// <summary>
		/// Срезы с учетом пар профиля мощности (на окончание интегрировании).
		/// </summary>
		const int Archive_Profile2 = 45490;
		/// <summary>
		/// Месячные срезы (на начало интегрировании).
		/// </summary>
		const int Archive_MonthStart = 45492;
		/// <summary>
		/// Месячные срезы (на окончание интегрировании).
		/// </summary>
		const int Archive_MonthEnd = 45493;

		#endregion

		/// <summary>
		/// Meter constants keyed by ElectricalConst.Id. The code read into Units6 is used as the
		/// key, so a device code outside 0–6 makes the indexer in OnMakePresentEquipSettingsChanged
		/// throw KeyNotFoundException.
		/// </summary>
		internal ReadOnlyDictionary<int, ElectricalConst> Consts { get; private set; }

		internal EquipTypeInfo_SET4TM03(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// Flags are OR-ed, so both parameter reading and archive reading are advertised for
			// this type.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "SET4TM3.dll";
			DefaultPassword = "000000";
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			// Each Id is the code the device reports for setting 45299 and the key shown in that
			// setting's list. The number is impulses per kWh, used as a divisor in the conversion
			// multipliers.
			ElectricalConst
				c0 = new ElectricalConst(0, 5000, "5000 имп/квт*ч"),
				c1 = new ElectricalConst(1, 25000, "25000 имп/квт*ч"),
				c2 = new ElectricalConst(2, 1250, "1250 имп/квт*ч"),
				c3 = new ElectricalConst(3, 6250, "6250 имп/квт*ч"),
				c4 = new ElectricalConst(4, 500, "500 имп/квт*ч"),
				c5 = new ElectricalConst(5, 250, "250 имп/квт*ч"),
				c6 = new ElectricalConst(6, 6400, "6400 имп/квт*ч");
			// ToDictionary throws on a repeated Id, so any new constant needs its own Id.
			Consts = new ReadOnlyDictionary<int, ElectricalConst>(new[] { c0, c1, c2, c3, c4, c5, c6 }.ToDictionary(c => c.Id));

			#region Параметры прибора

			// DefineSettings returns the registered definition, so paramDef is reused to set
			// ReadOnly or fill list values on whichever setting was defined last.
			var paramDef = DefineSettings(new EquipSettingParam(45278, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора")); // Версия ПО ЭС
			paramDef.ReadOnly = true;
			paramDef = DefineSettings(new EquipSettingParam(45273, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")); // Серийный номер ЭС
			paramDef = DefineSettings(new EquipSettingParam(45279, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период интегрирования 1 массива профиля мощности", EquipSettingParamValueTypeEnum.String));

			// For list settings, the keys are the raw values the device returns as strings, and
			// the texts are what a user sees.
			paramDef = DefineSettings(new EquipSettingParam(45295, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Номинальное напряжение", EquipSettingParamValueTypeEnum.List));
			paramDef.values.Add("0", "57.7 В");
			paramDef.values.Add("1", "120-230 В");
			paramDef = DefineSettings(new EquipSettingParam(45296, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Номинальный ток", EquipSettingParamValueTypeEnum.List));
			paramDef.values.Add("5", "5 А");
			paramDef.values.Add("1", "1 А");
			paramDef.values.Add("10", "10 А");
			paramDef = DefineSettings(new EquipSettingParam(45297, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Число направлений", EquipSettingParamValueTypeEnum.List));
			paramDef.values.Add("0", "два");
			paramDef.values.Add("1", "одно");
			paramDef = DefineSettings(new EquipSettingParam(45299, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Постоянная счетчика", EquipSettingParamValueTypeEnum.List));

			// The list for the meter constant is built from Consts, so its keys and captions
			// always match the table that the conversion code indexes.
			foreach (var consts in Consts)
				paramDef.values.Add(consts.Key.ToString(), consts.Value.Caption);

			paramDef = DefineSettings(new EquipSettingParam(45276, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));
			paramDef = DefineSettings(new EquipSettingParam(45277, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));
			paramDef = DefineSettings(new EquipSettingParam(45280, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Период интегрирования 2 массива профиля мощности", EquipSettingParamValueTypeEnum.String));
			paramDef = DefineSettings(new EquipSettingParam(45284, EquipSettingParamPurposeEnum.All, null, "UnitCode10", "Флаг отметки не достоверных срезов в массиве профиля мощности", EquipSettingParamValueTypeEnum.String));

			// This setting has id 0 and purpose None, and OnProcessEquipSettingResponses has no
			// case for it. It is a local switch with default "1", and
			// OnMakePresentEquipSettingsChanged compares it with "1" to decide whether
			// transformation ratios apply.
			paramDef = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UsingTransformationRatio", "Использование коэффициентов трансформации", EquipSettingParamValueTypeEnum.List));
			paramDef.DefaultValue = "1";
			paramDef.values.Add("0", "нет");
			paramDef.values.Add("1", "да");

			#endregion

			// Marks the scheme system type as ES before the measure system and channels below are
			// defined.
			SchemeSystemType = SchemeSystemTypeEnum.ES;

			// Time is defined without a measure system, unlike every parameter after it.
			DefineMeasureParam(
				new MeasureParam("Time", 45218, CommonParamEnum.DateTime));

			// With a single argument, string.Format returns the text unchanged.
			MeasureSystem eSys = new MeasureSystem(1, string.Format("ЭС"));
			DefineMeasureSystem(eSys);
			// Tariff channels belong to group 1 and phase channels to group 3. The loops below
			// pass these groups to every MeasureChannel they create.
			MeasureChannelGroup cgT = new MeasureChannelGroup(1, "Тариф", MeasureChannelGroupFlagsEnum.None);
			DefineMeasureChannelGroup(cgT);
			MeasureChannelGroup cgF = new MeasureChannelGroup(3, "Фаза", MeasureChannelGroupFlagsEnum.None);
			DefineMeasureChannelGroup(cgF);

			// Сумма
			DefineMeasureParam(new MeasureParam(eSys, "AплюсTсум", 45415, CommonParamEnum.ElectricEnergyActiveDirectSum));
			// The "Tсум" names are what OnDefineTable builds when its loop index is 0, so these
			// four and the four around them must keep exactly these spellings.
			DefineMeasureParam(new MeasureParam(eSys, "AминусTсум", 45416, CommonParamEnum.ElectricEnergyActiveReverseSum));
			DefineMeasureParam(new MeasureParam(eSys, "RплюсTсум", 45417, CommonParamEnum.ElectricEnergyReactiveDirectSum));
			DefineMeasureParam(new MeasureParam(eSys, "RминусTсум", 45418, CommonParamEnum.ElectricEnergyReactiveReverseSum));
			DefineMeasureParam(new MeasureParam(eSys, "R1Tсум", 45419, CommonParamEnum.ElectricEnergyReactive1Sum));
			DefineMeasureParam(new MeasureParam(eSys, "R2Tсум", 45420, CommonParamEnum.ElectricEnergyReactive2Sum));
			DefineMeasureParam(new MeasureParam(eSys, "R3Tсум", 45421, CommonParamEnum.ElectricEnergyReactive3Sum));
			DefineMeasureParam(new MeasureParam(eSys, "R4Tсум", 45422, CommonParamEnum.ElectricEnergyReactive4Sum));

			// СС has no device id. Its values come from the profile table field registered with
			// DefineEventPair, and its bit captions come from OnGetEquipEvents.
			DefineMeasureParam(new MeasureParam(eSys, "СС", CommonParamEnum.StatusWord));
			// BitNumber style is used here, while ССтек below uses BitNumberPlusOne, so the two
			// groups count bit positions differently.
			DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber)); // Группа событий прибора — без сдвига номера бита.
			// ССтек has device id 45290. OnGetEquipGroupValues decodes its current value from a
			// hex string.
			DefineMeasureParam(new MeasureParam(eSys, "ССтек", 45290, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["ССтек"], new EquipEventGroup("ССтек", BitNumberStyleEnum.BitNumberPlusOne));
			// These four power parameters have no device id. They exist so that the profile table
			// fields Aплюс, Aминус, Rплюс and Rминус in OnDefineTable have a parameter to point
			// to.
			DefineMeasureParam(new MeasureParam(eSys, "Pплюс", CommonParamEnum.ElectricPowerActiveDirectSum));
			DefineMeasureParam(new MeasureParam(eSys, "Pминус", CommonParamEnum.ElectricPowerActiveReverseSum));
			DefineMeasureParam(new MeasureParam(eSys, "Qплюс", CommonParamEnum.ElectricPowerReactiveDirectSum));
			DefineMeasureParam(new MeasureParam(eSys, "Qминус", CommonParamEnum.ElectricPowerReactiveReverseSum));
			DefineMeasureParam(new MeasureParam(eSys, "P", 45302, CommonParamEnum.ElectricPowerActiveSum));
			DefineMeasureParam(new MeasureParam(eSys, "Q", 45306, CommonParamEnum.ElectricPowerReactiveSum));
			DefineMeasureParam(new MeasureParam(eSys, "S", 45310, CommonParamEnum.ElectricPowerFullSum));
			DefineMeasureParam(new MeasureParam(eSys, "F", 45333, CommonParamEnum.ElectricFrequency));

			// Index t-1 holds the id for tariff t, and each array steps by 8. For example, A+ is
			// 45423 for tariff 1 and 45431 for tariff 2. Within one tariff the eight quantities
			// use consecutive ids, from 45423 to 45430 for tariff 1.
			int[]
				aPlusIds = { 45423, 45431, 45439, 45447, 45455, 45463, 45471, 45479 },
				aMinusIds = { 45424, 45432, 45440, 45448, 45456, 45464, 45472, 45480 },
				rPlusIds = { 45425, 45433, 45441, 45449, 45457, 45465, 45473, 45481 },
				rMinusIds = { 45426, 45434, 45442, 45450, 45458, 45466, 45474, 45482 },
				r1Ids = { 45427, 45435, 45443, 45451, 45459, 45467, 45475, 45483 },
				r2Ids = { 45428, 45436, 45444, 45452, 45460, 45468, 45476, 45484 },
				r3Ids = { 45429, 45437, 45445, 45453, 45461, 45469, 45477, 45485 },
				r4Ids = { 45430, 45438, 45446, 45454, 45462, 45470, 45478, 45486 };
			// The loop creates one channel per tariff. It registers names such as "RплюсT3" that
			// the day and month tables resolve through MeasureParams.
			for (int t = 1; t <= 8; t++)
			{
				MeasureChannel ch = new MeasureChannel(cgT, t, string.Format("Тариф {0}", t), eSys, new[] { SchemeChannelTypeEnum.ES_Tarif });
				DefineMeasureChannel(ch);
				DefineMeasureParam(new MeasureParam(ch, "AплюсT" + t.ToString(), aPlusIds[t - 1], CommonParamEnum.ElectricEnergyActiveDirect));
				DefineMeasureParam(new MeasureParam(ch, "AминусT" + t.ToString(), aMinusIds[t - 1], CommonParamEnum.ElectricEnergyActiveReverse));
				DefineMeasureParam(new MeasureParam(ch, "RплюсT" + t.ToString(), rPlusIds[t - 1], CommonParamEnum.ElectricEnergyReactiveDirect));
				DefineMeasureParam(new MeasureParam(ch, "RминусT" + t.ToString(), rMinusIds[t - 1], CommonParamEnum.ElectricEnergyReactiveReverse));
				DefineMeasureParam(new MeasureParam(ch, "R1T" + t.ToString(), r1Ids[t - 1], CommonParamEnum.ElectricEnergyReactive1));
				DefineMeasureParam(new MeasureParam(ch, "R2T" + t.ToString(), r2Ids[t - 1], CommonParamEnum.ElectricEnergyReactive2));
				DefineMeasureParam(new MeasureParam(ch, "R3T" + t.ToString(), r3Ids[t - 1], CommonParamEnum.ElectricEnergyReactive3));
				DefineMeasureParam(new MeasureParam(ch, "R4T" + t.ToString(), r4Ids[t - 1], CommonParamEnum.ElectricEnergyReactive4));
			}

			// Index t-1 is phase t. For example, phase 2 current is 45322 and phase 2 voltage is
			// 45315.
			int[]
				pIds = { 45303, 45304, 45305 },
				qIds = { 45307, 45308, 45309 },
				sIds = { 45311, 45312, 45313 },
				iIds = { 45321, 45322, 45323 },
				uIds = { 45314, 45315, 45316 };
			// Each phase gets its own channel with five per-phase quantities, named by suffixing
			// the phase number, for example "U2".
			for (int t = 1; t <= 3; t++)
			{
				MeasureChannel ch = new MeasureChannel(cgF, t, string.Format("Фаза {0}", t), eSys, new[] { SchemeChannelTypeEnum.ES_Phase });
				DefineMeasureChannel(ch);
				DefineMeasureParam(new MeasureParam(ch, "P" + t.ToString(), pIds[t - 1], CommonParamEnum.ElectricPowerActive));
				DefineMeasureParam(new MeasureParam(ch, "Q" + t.ToString(), qIds[t - 1], CommonParamEnum.ElectricPowerReactive));
				DefineMeasureParam(new MeasureParam(ch, "S" + t.ToString(), sIds[t - 1], CommonParamEnum.ElectricPowerFull));
				DefineMeasureParam(new MeasureParam(ch, "I" + t.ToString(), iIds[t - 1], CommonParamEnum.ElectricAmperage));
				DefineMeasureParam(new MeasureParam(ch, "U" + t.ToString(), uIds[t - 1], CommonParamEnum.ElectricVoltage));
			}

			#region Архивы

			// The 30-minute span given here is only the registration value. When Units2 holds a
			// positive period, OnGetTableSpan returns a span built from Units2 instead.
			DefineTable(new TableInfo(
				Archive_Profile1, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.FromTimes(0, 30, 0), 5460, 0), null, "Profile1");
			// The day and month end-of-interval tables keep 31 and 12 entries respectively,
			// matching the start-of-interval tables below.
			DefineTable(new TableInfo(
				Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 31, 0), null, null);
			DefineTable(new TableInfo(
				Archive_MonthEnd, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12, 0), null, null);

			// The day and month start tables are the only ones that OnGetTableRowTimeType stamps
			// as StartNextInterval.
			DefineTable(new TableInfo(
				Archive_DayStart, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 31, 0), null, null);
			DefineTable(new TableInfo(
				Archive_MonthStart, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 12, 0), null, null);
			// Profile2 is registered with no archive type and no span. Its period comes only from
			// Units9 through OnGetTableSpan.
			DefineTable(new TableInfo(
				Archive_Profile2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.None), null, null);

			#endregion
		}

		/// <summary>
		/// Rows of Archive_DayStart and Archive_MonthStart are stamped as the start of the next
		/// interval. Every other table, including both profiles, is stamped at the end of its
		/// interval.
		/// </summary>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			switch (tableInfo.ParamId)
			{
				case Archive_DayStart:
				case Archive_MonthStart: return TableRowTimeTypeEnum.StartNextInterval;
				default: return TableRowTimeTypeEnum.EndOfInterval;
			}
		}

		/// <summary>
		/// Checks setting positions 2 through 10. Positions 7 and 8 must be at least 1, and the
		/// others must be at least 0. Each failing position ORs NoSettings into the result, so the
		/// result is either Ok or carries that single flag no matter how many positions fail. For
		/// example, a value of 0 at position 7 fails, while 0 at position 5 passes.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;
			for (int i = 2; i <= 10; i++)
			{
				switch (i)
				{
					case 7:
					case 8:
						if (equipSettings[i] < 1)
							res |= EquipSettingsCheckResultEnum.NoSettings;
						break;
					default:
						if (equipSettings[i] < 0)
							res |= EquipSettingsCheckResultEnum.NoSettings;
						break;
				}
			}
			return res;
		}

		/// <summary>
		/// Stores each answer by the request's ParamId. Numeric settings go through int.Parse,
		/// which throws FormatException on text that is not an integer, so one bad answer stops the
		/// remaining responses from being stored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (var response in responses)
			{
				// Parsing happens before the switch, so even ids that are later ignored, or ids
				// with no case at all, are parsed.
				var responseData = ResponseData.Parse(response);
				switch (response.ParamId)
				{
					// Версия ПО
					case 45278: esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0]; break;
					// Серийный номер
					case 45273: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0]; break;

					// Период интегрирования 1 массива профиля мощности в минутах
					case 45279: esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(responseData.Values[0]); break;

					// Номинальное напряжение
					case 45295: esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(responseData.Values[0]); break;
					// Номинальный ток
					case 45296: esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(responseData.Values[0]); break;
					// Число направлений
					case 45297: esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(responseData.Values[0]); break;
					// Постоянная счетчика
					case 45299: esProcessInfo.EquipSettingsInfo.Units6 = int.Parse(responseData.Values[0]); break;
					// Коэффициент трансформации по напряжению
					case 45276: esProcessInfo.EquipSettingsInfo.Units7 = int.Parse(responseData.Values[0]); break;
					// Коэффициент трансформации по току
					case 45277: esProcessInfo.EquipSettingsInfo.Units8 = int.Parse(responseData.Values[0]); break;
					// Период интегрирования 2 массива профиля мощности
					case 45280: esProcessInfo.EquipSettingsInfo.Units9 = int.Parse(responseData.Values[0]); break;
					// Флаг отметки не достоверных срезов в массиве профиля мощности
					case 45284:
						// Units10 is stored here, but OnCheckEquipSettings is the only place in
						// this class that reads that position back.
						esProcessInfo.EquipSettingsInfo.Units10 = int.Parse(responseData.Values[0]);
						break;

					// Дата выпуска
					case 45274: break;
					// Внутренний номер
					case 45275: break;
					// Дата записи калибровки
					case 45281: break;
					// Калиброван
					case 45282: break;
					// Время записи калибровки
					case 45283: break;
					// Резерв
					case 45298: break;
				}
			}
		}

		/// <summary>
		/// Returns the Version string that was stored from response 45278.
		/// </summary>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			return equipSettingsInfo.Version;
		}

		/// <summary>
		/// Builds the field list for each table from its ParamId. Profile tables get four power
		/// fields linked to the non-device power parameters. Day and month tables get 72 energy
		/// fields: 9 groups (the sum plus 8 tariffs) times 8 quantities. Field names beginning with
		/// "A" or "R" are the ones OnMakePresentEquipSettingsChanged later scales.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			int paramId = args.Table.ParamId;
			switch (paramId)
			{
				case Archive_Profile1:
				case Archive_Profile2:
					// Time, Tинт and СС come first. Their names do not start with A or R, so the
					// conversion step leaves them unscaled.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Tинт", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
					// СС is added through DefineEventPair rather than Fields.Add, which ties this
					// column to the СС event group defined in the constructor.
					args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pплюс"], "Aплюс", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pминус"], "Aминус", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Qплюс"], "Rплюс", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Qминус"], "Rминус", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					break;
				case Archive_DayStart:
				case Archive_MonthStart:
				case Archive_MonthEnd:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					// When i is 0 the suffix is "сум", selecting the totals such as "AплюсTсум".
					// When i runs from 1 to 8 the suffix selects tariffs such as "AплюсT1". A
					// missing name would make the MeasureParams indexer fail.
					for (int i = 0; i <= 8; i++)
					{
						string num = i == 0 ? "сум" : i.ToString();
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["AплюсT" + num], "AплюсT" + num, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["AминусT" + num], "AминусT" + num, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["RплюсT" + num], "RплюсT" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["RминусT" + num], "RминусT" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["R1T" + num], "R1T" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["R2T" + num], "R2T" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["R3T" + num], "R3T" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["R4T" + num], "R4T" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);
					}
					break;
				// Archive_Day uses DefineMakeTotal for the same 72 fields, where the other day and
				// month tables use DefineMakeDelta with ZeroValue_UInt32.
				case Archive_Day:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					for (int i = 0; i <= 8; i++)
					{
						string num = i == 0 ? "сум" : i.ToString();
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AплюсT" + num], "AплюсT" + num, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AминусT" + num], "AминусT" + num, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RплюсT" + num], "RплюсT" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RминусT" + num], "RминусT" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["R1T" + num], "R1T" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["R2T" + num], "R2T" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["R3T" + num], "R3T" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["R4T" + num], "R4T" + num, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					}
					break;
			}
		}

		/// <summary>
		/// Only the hourly archive span maps to a table, Profile1. Every other span returns null.
		/// </summary>
		protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
		{
			if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
				return Tables[Archive_Profile1];
			return null;
		}

		/// <summary>
		/// Turns an integration period in minutes into a span. For example, Units2 = 30 gives
		/// FromTimes(0, 30, 0) for Profile1, and Units9 does the same for Profile2. A null
		/// argument, a period of zero or less, or any other table gives ArchiveTimeSpan.Empty.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		{
			if (equipSettingsInfo != null && tableInfo != null)
				switch (tableInfo.ParamId)
				{
					case Archive_Profile1:
						if (equipSettingsInfo.Units2 > 0)
							return ArchiveTimeSpan.FromTimes(0, equipSettingsInfo.Units2, 0);
						break;
					case Archive_Profile2:
						if (equipSettingsInfo.Units9 > 0)
							return ArchiveTimeSpan.FromTimes(0, equipSettingsInfo.Units9, 0);
						break;
				}
			return ArchiveTimeSpan.Empty;
		}

		/// <summary>
		/// Sets a Multiply conversion on every A or R field. The factor k is Units8 × Units7 when
		/// UsingTransformationRatio is "1", otherwise 1. For example, with ratios 10 and 2 the
		/// factor k is 20. The constant is chosen by Units6 through Consts.
		/// </summary>
		internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
		{
			int k = args.EquipSettings["UsingTransformationRatio"] == "1" ? args.EquipSettings.Units8 * args.EquipSettings.Units7 : 1;
			switch (args.Table.ParamId)
			{
				case Archive_Profile1:
				case Archive_Profile2:
					// For profiles the divisor is the constant × 2 × the interval minutes, and k ×
					// 60 is divided by it. For example, Units6 = 0 (5000) with m = 30 and k = 1
					// gives the expression 1 × 60 / (5000 × 2 × 30).
					var t1 = Consts[args.EquipSettings.Units6];
					int m = args.Table.ParamId == Archive_Profile1 ? args.EquipSettings.Units2 : args.EquipSettings.Units9;
					// ToArray takes a snapshot of the matching fields before their Settings are
					// replaced. The existing measure unit is kept, and only the conversion is
					// swapped.
					foreach (var field in args.Fields.Values.Where(c => c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R")).ToArray())
						field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, k * 60 / (t1.Value * 2 * m)));
					break;
				case Archive_Day:
				case Archive_DayStart:
				case Archive_MonthStart:
				case Archive_MonthEnd:
					// Day and month counters have no time factor, so the multiplier is k /
					// (constant × 2). For example, Units6 = 2 (1250) with k = 1 gives 1 / (1250 ×
					// 2).
					var t = Consts[args.EquipSettings.Units6];
					foreach (var field in args.Fields.Values.Where(c => c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R")).ToArray())
						field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, k / (t.Value * 2)));
					break;
			}
		}

		/// <summary>
		/// Decodes only current values of ССтек given as a non-empty string. Hyphens are removed,
		/// for example "01-00" becomes "0100", then the hex is turned into bytes and the bytes into
		/// a bit array. Archived values, other groups and empty or non-string values return null.
		/// </summary>
		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
		{
			if (isCurrentValue && val is string str && str.Length > 0 && equipEventGroup.Name == "ССтек")
				return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(VspCommonHelper.GetBitArray(HexString.ToBytes(str.Replace("-", "")))));
			return null;
		}

		/// <summary>
		/// Names bits for the two event groups created in the constructor. СС has bits 0–3, one per
		/// power direction. ССтек has bits 0–4, 7–35, 37 and 39, so other bit numbers get no
		/// caption here.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name == "СС")
			{
				args.DefineEquipEvent(0, "P+ помечен флагом «неполный срез»");
				args.DefineEquipEvent(1, "P- помечен флагом «неполный срез»");
				args.DefineEquipEvent(2, "Q+ помечен флагом «неполный срез»");
				args.DefineEquipEvent(3, "Q- помечен флагом «неполный срез»");
			}
			else if (args.EquipEventGroup.Name == "ССтек")
			{
				args.DefineEquipEvent(0, "Низкое напряжение батареи");
				args.DefineEquipEvent(1, "Нет ответа таймера");
				args.DefineEquipEvent(2, "Не ходят часы таймера");
				args.DefineEquipEvent(3, "Нет системного времени в FRAM");
				args.DefineEquipEvent(4, "Неисправна Data Flash контроллера");
				args.DefineEquipEvent(7, "Неисправна FRAM");
				args.DefineEquipEvent(8, "Ошибка КС программы");
				args.DefineEquipEvent(9, "Ошибка КС массива калибровочных коэффициентов");
				args.DefineEquipEvent(10, "Ошибка КС серийного номера");
				args.DefineEquipEvent(11, "Ошибка КС расписания праздничных дней");
				args.DefineEquipEvent(12, "Ошибка КС тарифного расписания");
				args.DefineEquipEvent(13, "Ошибка КС списка перенесенных дней");
				args.DefineEquipEvent(14, "Ошибка указателя текущего среза");
				args.DefineEquipEvent(15, "Ошибка КС текущего массива энергии в FRAM");
				args.DefineEquipEvent(16, "Ошибка КС массива параметров измерителя качества электричества и порога мощности");
				args.DefineEquipEvent(17, "Таймер остановлен при включении питания");
				args.DefineEquipEvent(18, "Ошибка КС массива времени и номера текущего тарифа");
				args.DefineEquipEvent(19, "Ошибка записи журналов ПКЭ");
				args.DefineEquipEvent(20, "Ошибка КС расписания максимумов");
				args.DefineEquipEvent(21, "Ошибка массива регистров энергий на период в EEPROM");
				args.DefineEquipEvent(22, "Ошибка КС записи  в журналах");
				args.DefineEquipEvent(23, "Ошибка КС массива регистров накопленной энергии в FRAM");
				args.DefineEquipEvent(24, "Ошибка КС длительности срезов");
				args.DefineEquipEvent(25, "Ошибка КС адреса прибора");
				args.DefineEquipEvent(26, "Ошибка КС пароля");
				args.DefineEquipEvent(27, "Нет температуры калибровки");
				args.DefineEquipEvent(28, "Нет константы коррекции точности хода");
				args.DefineEquipEvent(29, "Нет ответа термометра");
				args.DefineEquipEvent(30, "Ошибка массива программируемых флагов");
				args.DefineEquipEvent(31, "Ошибка записи времени перехода зима/лето и лето/зима");
				args.DefineEquipEvent(32, "Ошибка записи наименования точки учета");
				args.DefineEquipEvent(33, "Ошибка КС массива коэффициентов трансформации");
				args.DefineEquipEvent(34, "Ошибка КС массива варианта исполнения счетчика");
				args.DefineEquipEvent(35, "Ошибка КС страницы пользовательских параметров");
				args.DefineEquipEvent(37, "Флаг поступления широковещательного сообщения");
				args.DefineEquipEvent(39, "Аппаратная защита записи памяти калибровочных коэффициентов");
			}
		}
	}
}
