/*
 * Describes one heat meter model to the surrounding framework. The constructor registers its
 * settings, measured parameters, two systems with three channels each, three standalone channels 7
 * to 9, status word event groups and twenty archive tables. The overrides then give model-specific
 * answers. OnProcessEquipSettingResponses stores the setting values read from the device.
 * OnGetVersionGroup turns the stored version into layout group 0 or 1, and that group picks the
 * byte offset from the RealDeviceDataType maps built by OnDefineTable and its helpers.
 * OnGetEquipEvents names the bits of each status word, and OnMakePresentRowBegin rewrites channel
 * 7 to 9 values row by row. Most lookups are by string name, so names must match across all
 * members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
	/// <summary>
	/// Sealed model description built on EquipTypeInfoModbus. The constructor fills every
	/// definition, and the other members read them back through MeasureParams, MeasureChannels and
	/// MeasureSystems, so each name they look up has to be created there first.
	/// </summary>
	public sealed class EquipTypeInfo_VKT_9: EquipTypeInfoModbus {

		#region Константы

		/// <summary>
		/// Row limit shared by every hourly archive table.
		/// </summary>
		public const int MaxRowCountHour = 1504;

		/// <summary>
		/// ParamId of each archive table. Per-system tables come in pairs one apart, ТС1 even and
		/// ТС2 odd; for example, the hourly pair is 84544 and 84545. The same ids are used in
		/// DefineTable, in the sets below and in the checks of OnDefineTable, DefineTsTotalFields
		/// and OnMakePresentRowBegin.
		/// </summary>
		const int HourArchiveCommon				= 84002;
		const int DailyArchiveCommon			= 84003;
		const int MonthlyArchiveCommon			= 84004;
		const int HourlyArchiveTs1				= 84544;
		const int DailyArchiveTs1				= 84546;
		const int MonthlyArchiveTs1				= 84548;
		const int HourlyArchiveTs2				= 84545;
		const int DailyArchiveTs2				= 84547;
		const int MonthlyArchiveTs2				= 84549;
		const int TotalDailyArchiveCommon		= 84005;
		const int TotalMonthlyArchiveCommon		= 84008;
		const int TotalDailyArchiveTs1			= 84550;
		const int TotalMonthlyArchiveTs1		= 84552;
		const int TotalDailyArchiveTs2			= 84551;
		const int TotalMonthlyArchiveTs2		= 84553;
		/// <summary>
		/// The hourly summary is the only summary table without totals fields, and both
		/// OnDefineTable and OnMakePresentRowBegin single it out by this id.
		/// </summary>
		const int SummaryHourlyArchive			= 84554;
		const int SummaryDailyArchive			= 84542;
		const int SummaryMonthlyArchive			= 84543;
		/// <summary>
		/// The log and event ids name the two index-keyed tables, which OnDefineTable handles on a
		/// separate branch before any Time field is added.
		/// </summary>
		const int LogArchive					= 84007;
		const int NSArchive						= 84006;

		/// <summary>
		/// These sets decide, by ParamId, which field groups OnDefineTable and
		/// OnMakePresentRowBegin apply to a table.
		/// </summary>
		readonly int[] _commonArchives		= new int[] { HourArchiveCommon, DailyArchiveCommon, MonthlyArchiveCommon };
		/// <summary>
		/// Standalone common totals tables. They receive DefineCommonTotalsFields, so they hold the
		/// V7_итог to V9_итог and E7_итог to E9_итог fields that OnMakePresentRowBegin rewrites.
		/// </summary>
		readonly int[] _commonTotalArchives	= new int[] { TotalDailyArchiveCommon, TotalMonthlyArchiveCommon };
		/// <summary>
		/// Per-system interval tables without totals. Each gets DefineTsFields for ТС1 only, and
		/// _nonTotalsTs2 does the same for ТС2.
		/// </summary>
		readonly int[] _nonTotalsTs1		= new int[] { HourlyArchiveTs1,  DailyArchiveTs1,  MonthlyArchiveTs1 };
		readonly int[] _nonTotalsTs2		= new int[] { HourlyArchiveTs2,  DailyArchiveTs2,  MonthlyArchiveTs2 };
		/// <summary>
		/// Per-system totals tables get DefineTsTotalFields. Their monthly members are also what
		/// that helper compares against to choose group 1 only offsets.
		/// </summary>
		readonly int[] _totalsTs1			= new int[] { TotalDailyArchiveTs1,  TotalMonthlyArchiveTs1 };
		readonly int[] _totalsTs2			= new int[] { TotalDailyArchiveTs2,  TotalMonthlyArchiveTs2 };
		/// <summary>
		/// Summary tables combine the common fields with both systems' fields. When this set
		/// matches, OnDefineTable skips the per-system sets entirely.
		/// </summary>
		readonly int[] _summaryArchives		= new int[] { SummaryHourlyArchive,  SummaryDailyArchive,  SummaryMonthlyArchive };

		#endregion


		#region Конструкторы

		/// <summary>
		/// Builds every definition in a fixed order: settings, measure params, the channel group,
		/// systems with their channels, the standalone channels, event groups and finally tables.
		/// Event groups look up MeasureParams by name, so each one must come after the
		/// DefineMeasureParam that creates that name.
		/// </summary>
		internal EquipTypeInfo_VKT_9(EquipTypeInfoSettings settings): base(settings) {
			// Declares that the model offers both current parameters and archives. The archive
			// part is backed by the DefineTable calls at the end of the constructor.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "";
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			#region Настройки
			// One variable is reused for every list setting. Each DefineSettings result is kept
			// only long enough to add its values.
			EquipSettingParam equipSettingParam;

			// Версия.
			equipSettingParam = DefineSettings(new EquipSettingParam(84000, EquipSettingParamPurposeEnum.All, null,
				"Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			// The key is the string stored as Version and later parsed by OnGetVersionGroup. The
			// text after the thirteenth character is 1.0 for the first key, which gives group 0,
			// and 1.1 for the second, which gives group 1.
			equipSettingParam.values.Add("VKT9 1.0 Ver 1.0", "ВКТ9 версия 1.0");
			equipSettingParam.values.Add("VKT9 1.1 Ver 1.1", "ВКТ9 версия 1.1 и выше");

			// Идентификационный номер прибора.
			DefineSettings(new EquipSettingParam(84001, EquipSettingParamPurposeEnum.All, null,
				"SerialNumber", "Заводской номер прибора"));

			// День отчета.
			DefineSettings(new EquipSettingParam(84010, EquipSettingParamPurposeEnum.All, null,
				"UnitCode1", "Дата отчета", EquipSettingParamValueTypeEnum.String));

			// Единицы измерения тепловой энергии
			equipSettingParam = DefineSettings(new EquipSettingParam(84011, EquipSettingParamPurposeEnum.All, null,
				"UnitCode2", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
			// Keys are the raw values kept in UnitCode2. GetTableFieldSettings maps 0 to Gcal and
			// 1 to GJ for thermal energy fields.
			equipSettingParam.values.Add("0", "Гкал");
			equipSettingParam.values.Add("1", "ГДж");

			// Тип канала V7
			equipSettingParam = DefineSettings(new EquipSettingParam(84318, EquipSettingParamPurposeEnum.All, null,
				"UnitCode3", "Тип канала V7", EquipSettingParamValueTypeEnum.List));
			// OnMakePresentRowBegin compares channel type keys as strings. Key 0 clears the V7
			// value, key 2 moves it to E7, and key 1 leaves it as a volume.
			equipSettingParam.values.Add("0", "Не используется");
			equipSettingParam.values.Add("1", "вода/газ");
			equipSettingParam.values.Add("2", "электроэнергия");

			// Тип канала V8
			equipSettingParam = DefineSettings(new EquipSettingParam(84319, EquipSettingParamPurposeEnum.All, null,
				"UnitCode4", "Тип канала V8", EquipSettingParamValueTypeEnum.List));
			// Same three keys as V7, applied to V8 through UnitCode4.
			equipSettingParam.values.Add("0", "Не используется");
			equipSettingParam.values.Add("1", "вода/газ");
			equipSettingParam.values.Add("2", "электроэнергия");

			// Тип канала V9
			equipSettingParam = DefineSettings(new EquipSettingParam(84320, EquipSettingParamPurposeEnum.All, null,
				"UnitCode5", "Тип канала V9", EquipSettingParamValueTypeEnum.List));
			// Same keys again, applied to V9 through UnitCode5.
			equipSettingParam.values.Add("0", "Не используется");
			equipSettingParam.values.Add("1", "вода/газ");
			equipSettingParam.values.Add("2", "электроэнергия");

			// Схема измерения
			equipSettingParam = DefineSettings(new EquipSettingParam(84365, EquipSettingParamPurposeEnum.All, null,
				"UnitCode6", "Схема измерения 1", EquipSettingParamValueTypeEnum.List));
			// Keys 0 to 46 are stored as UnitCode6. Key 0 is the unused entry, and the rest number
			// the scheme labels in sequence, so the key is a running number and not the label. For
			// example, key 19 is label 2.1 and key 37 is label 4.1.
			equipSettingParam.values.Add("0", "Не использ.");
			equipSettingParam.values.Add("1", "1.1");
			equipSettingParam.values.Add("2", "1.2");
			equipSettingParam.values.Add("3", "1.3");
			equipSettingParam.values.Add("4", "1.4");
			equipSettingParam.values.Add("5", "1.5");
			equipSettingParam.values.Add("6", "1.6");
			equipSettingParam.values.Add("7", "1.7");
			equipSettingParam.values.Add("8", "1.8");
			equipSettingParam.values.Add("9", "1.9");
			equipSettingParam.values.Add("10", "1.10");
			equipSettingParam.values.Add("11", "1.11");
			equipSettingParam.values.Add("12", "1.12");
			equipSettingParam.values.Add("13", "1.13");
			equipSettingParam.values.Add("14", "1.14");
			equipSettingParam.values.Add("15", "1.15");
			equipSettingParam.values.Add("16", "1.16");
			equipSettingParam.values.Add("17", "1.17");
			equipSettingParam.values.Add("18", "1.18");
			equipSettingParam.values.Add("19", "2.1");
			equipSettingParam.values.Add("20", "2.2");
			equipSettingParam.values.Add("21", "2.3");
			equipSettingParam.values.Add("22", "2.4");
			equipSettingParam.values.Add("23", "2.5");
			equipSettingParam.values.Add("24", "2.6");
			equipSettingParam.values.Add("25", "2.7");
			equipSettingParam.values.Add("26", "2.8");
			equipSettingParam.values.Add("27", "2.9");
			equipSettingParam.values.Add("28", "2.10");
			equipSettingParam.values.Add("29", "2.11");
			equipSettingParam.values.Add("30", "2.12");
			equipSettingParam.values.Add("31", "3.1");
			equipSettingParam.values.Add("32", "3.2");
			equipSettingParam.values.Add("33", "3.3");
			equipSettingParam.values.Add("34", "3.4");
			equipSettingParam.values.Add("35", "3.5");
			equipSettingParam.values.Add("36", "3.6");
			equipSettingParam.values.Add("37", "4.1");
			equipSettingParam.values.Add("38", "4.2");
			equipSettingParam.values.Add("39", "4.3");
			equipSettingParam.values.Add("40", "4.4");
			equipSettingParam.values.Add("41", "5.1");
			equipSettingParam.values.Add("42", "5.2");
			equipSettingParam.values.Add("43", "5.3");
			equipSettingParam.values.Add("44", "5.4");
			equipSettingParam.values.Add("45", "5.5");
			equipSettingParam.values.Add("46", "5.6");

			// Схема измерения
			equipSettingParam = DefineSettings(new EquipSettingParam(84410, EquipSettingParamPurposeEnum.All, null,
				"UnitCode7", "Схема измерения 2", EquipSettingParamValueTypeEnum.List));
			// Identical list for the second scheme, stored as UnitCode7. Among the shown members,
			// only OnCheckEquipSettings reads it, to check that it is not negative.
			equipSettingParam.values.Add("0", "Не использ.");
			equipSettingParam.values.Add("1", "1.1");
			equipSettingParam.values.Add("2", "1.2");
			equipSettingParam.values.Add("3", "1.3");
			equipSettingParam.values.Add("4", "1.4");
			equipSettingParam.values.Add("5", "1.5");
			equipSettingParam.values.Add("6", "1.6");
			equipSettingParam.values.Add("7", "1.7");
			equipSettingParam.values.Add("8", "1.8");
			equipSettingParam.values.Add("9", "1.9");
			equipSettingParam.values.Add("10", "1.10");
			equipSettingParam.values.Add("11", "1.11");
			equipSettingParam.values.Add("12", "1.12");
			equipSettingParam.values.Add("13", "1.13");
			equipSettingParam.values.Add("14", "1.14");
			equipSettingParam.values.Add("15", "1.15");
			equipSettingParam.values.Add("16", "1.16");
			equipSettingParam.values.Add("17", "1.17");
			equipSettingParam.values.Add("18", "1.18");
			equipSettingParam.values.Add("19", "2.1");
			equipSettingParam.values.Add("20", "2.2");
			equipSettingParam.values.Add("21", "2.3");
			equipSettingParam.values.Add("22", "2.4");
			equipSettingParam.values.Add("23", "2.5");
			equipSettingParam.values.Add("24", "2.6");
			equipSettingParam.values.Add("25", "2.7");
			equipSettingParam.values.Add("26", "2.8");
			equipSettingParam.values.Add("27", "2.9");
			equipSettingParam.values.Add("28", "2.10");
			equipSettingParam.values.Add("29", "2.11");
			equipSettingParam.values.Add("30", "2.12");
			equipSettingParam.values.Add("31", "3.1");
			equipSettingParam.values.Add("32", "3.2");
			equipSettingParam.values.Add("33", "3.3");
			equipSettingParam.values.Add("34", "3.4");
			equipSettingParam.values.Add("35", "3.5");
			equipSettingParam.values.Add("36", "3.6");
			equipSettingParam.values.Add("37", "4.1");
			equipSettingParam.values.Add("38", "4.2");
			equipSettingParam.values.Add("39", "4.3");
			equipSettingParam.values.Add("40", "4.4");
			equipSettingParam.values.Add("41", "5.1");
			equipSettingParam.values.Add("42", "5.2");
			equipSettingParam.values.Add("43", "5.3");
			equipSettingParam.values.Add("44", "5.4");
			equipSettingParam.values.Add("45", "5.5");
			equipSettingParam.values.Add("46", "5.6");

			// Целостность данных ПО МЧ
			DefineSettings(new EquipSettingParam(84519, EquipSettingParamPurposeEnum.Equip, null,
				"CrcSoftware", "КС МЧ")).ReadOnly = true;

			// Целостность данных ПО ПО
			DefineSettings(new EquipSettingParam(84518, EquipSettingParamPurposeEnum.Equip, null,
				"CrcSoftware2", "КС ПО")).ReadOnly = true;

			// Целостность Настроечных параметров
			DefineSettings(new EquipSettingParam(84520, EquipSettingParamPurposeEnum.Equip, null,
				"CrcSettings", "КС Настроечных параметров")).ReadOnly = true;

			// Целостность Калибровочных параметров
			DefineSettings(new EquipSettingParam(84521, EquipSettingParamPurposeEnum.Equip, null,
				"CrcCalibration", "КС Калибровочных параметров")).ReadOnly = true;

			#endregion


			#region Параметры общие

			// Время в приборе
			DefineMeasureParam(new MeasureParam("Time", 84009, 
				CommonParamEnum.DateTime));

			// День отчета
			DefineMeasureParam(new MeasureParam("ContractDay", 84010, 
				CommonParamEnum.ContractDay));

			// Целостность данных ПО МЧ
			DefineMeasureParam(new MeasureParam("КСПО", 84519,
				CommonParamEnum.CrcSoftware));

			// Целостность данных ПО ПО
			DefineMeasureParam(new MeasureParam("КСПО2", 84518,
				CommonParamEnum.CrcSoftware));

			// Целостность данных настроечных параметров
			DefineMeasureParam(new MeasureParam("КС", 84520,
				CommonParamEnum.CrcSettings));

			// Целостность данных калибровочных параметров
			DefineMeasureParam(new MeasureParam("КСК", 84521, 
				CommonParamEnum.CrcCalibration));

			// Системы
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS
				| SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			// Общие параметры
			int[] paramsOfTc = new [] { 84555 };
			// Each common parameter has a one-element array holding its register, read back as
			// element 0 below.
			int[] paramsOfPc = new [] { 84556 };
			int[] paramsOfTdef = new [] { 84222 };
			int[] paramsOfTvozd = new [] { 84557 };
			int[] paramsOfNSa = new [] { 84305 };
			int[] paramsOfNSobsh = new [] { 84306 };
			int[] paramsOfAddNS = new [] { 84321 };
			int[] paramsOfAvail = new int[] { 84301 };
			int[] paramsOfToff = new [] { 84303 };
			int[] paramsOfToutstat  = new [] { 84304 };

			// Параметры ТС1 и ТС2
			int[] paramsOfQ1	= new [] { 84322, 84367 };
			// Per-system registers: element 0 belongs to ТС1 and element 1 to ТС2, and the system
			// loop reads them as [ts - 1]. For example, paramsOfQG1[1] gives 84368 for Qгвс_Тс2.
			int[] paramsOfQG1	= new [] { 84323, 84368 };
			int[] paramsOfM1	= new [] { 84330, 84375 };
			int[] paramsOfTrab1	= new [] { 84346, 84391 };
			int[] paramsOfTest1	= new [] { 84347, 84392 };
			int[] paramsOfTws1	= new [] { 84348, 84393 };
			int[] paramsOfGmin1	= new [] { 84349, 84394 };
			int[] paramsOfGmax1	= new [] { 84350, 84395 };
			int[] paramsOfTdt1	= new [] { 84351, 84396 };
			int[] paramsOfTftr1	= new [] { 84352, 84397 };
			int[] paramsOfTemr1	= new [] { 84353, 84398 };
			int[] paramsOfNSX1	= new [] { 84354, 84399 };
			int[] paramsOfNS1	= new [] { 84355, 84400 };

			// Каналы ТС1
			int[] paramsOf1QN = new [] { 84324, 84325, 84326 };
			// Per-channel registers of ТС1: element i - 1 is channel i, so paramsOf1V[2] gives
			// 84333 for V3_Тс1.
			int[] paramsOf1MR = new [] { 84327, 84328, 84329 };
			int[] paramsOf1V = new [] { 84331, 84332, 84333 };
			int[] paramsOf1VR = new [] { 84334, 84335, 84336 };
			int[] paramsOf1Tn = new [] { 84356, 84357, 84358 };
			int[] paramsOf1dt = new [] { 84359, 84360, 84361 };
			int[] paramsOf1P = new [] { 84362, 84363, 84364 };

			// Каналы ТС2
			int[] paramsOf2QN = new [] { 84369, 84370, 84371 };
			// Same layout for ТС2. The channel loop chooses between the two tables with ts == 1.
			int[] paramsOf2MR = new [] { 84372, 84373, 84374 };
			int[] paramsOf2V = new [] { 84376, 84377, 84378 };
			int[] paramsOf2VR = new [] { 84379, 84380, 84381 };
			int[] paramsOf2Tn = new [] { 84401, 84402, 84403 };
			int[] paramsOf2dt = new [] { 84404, 84405, 84406 };
			int[] paramsOf2P = new [] { 84407, 84408, 84409 };

			// Общие данные
			DefineMeasureParam(new MeasureParam("tхв", paramsOfTc[0], 
				CommonParamEnum.TemperatureColdWater));
			DefineMeasureParam(new MeasureParam("Pхв", paramsOfPc[0], 
				CommonParamEnum.PressureColdWater));			
			// This register has no archive field in any of the field helpers. It exists only as a
			// measure parameter.
			DefineMeasureParam(new MeasureParam("tхв.удал", paramsOfTdef[0],
				CommonParamEnum.SetDataTemperatureColdWater));
			DefineMeasureParam(new MeasureParam("tвозд", paramsOfTvozd[0], 
				CommonParamEnum.TemperatureOutside));
			// Status words pass true and Binary before their common parameter. The three common
			// ones become event groups of the same name after the channel loops.
			DefineMeasureParam(new MeasureParam("НС_апп", paramsOfNSa[0], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("НС_общ", paramsOfNSobsh[0], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("Доп_НС", paramsOfAddNS[0], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

			// Qобщ uses a parameter group rather than a single parameter. It is the name that
			// DefineCommonFields and DefineCommonTotalsFields look up.
			DefineMeasureParam(new MeasureParam("Qобщ", paramsOfAvail[0],
				CommonParamGroupEnum.ThermalEnergyConsumed));
			// SetIsNoDefault is applied here and to each system's Tраб, and to no other parameter.
			DefineMeasureParam(new MeasureParam("Твкл", paramsOfToff[0],
				CommonParamGroupEnum.TimeWork).SetIsNoDefault());
			DefineMeasureParam(new MeasureParam("Твыкл", paramsOfToutstat[0],
				CommonParamEnum.TimeIdlePowerLack));

			// Группа каналов
			MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
			// A single group holds all nine channels: channels 1 to 3 of both systems plus
			// channels 7 to 9.
			DefineMeasureChannelGroup(measureChannelGroup);

			/* Системы */
			for (int ts = 1; ts <= 2; ts++) {
				// Systems are numbered 1 and 2. OnGetEquipEvents finds them again by this Number
				// after parsing it out of an event group name.
				MeasureSystem measureSystem = new MeasureSystem(ts, string.Format("ТС{0}", ts));
				DefineMeasureSystem(measureSystem);

				// Names end in _Тс plus the system number, the same suffix OnDefineTable builds
				// from "_Тс{0}". So Qо_Тс1 here is found as "Qо" + "_Тс1" there.
				DefineMeasureParam(new MeasureParam(measureSystem, "Qо_Тс" + ts.ToString(), paramsOfQ1[ts - 1],
					CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam(measureSystem, "Qгвс_Тс" + ts.ToString(), paramsOfQG1[ts - 1],
					CommonParamEnum.ThermalEnergyConsumedGVS));
				DefineMeasureParam(new MeasureParam(measureSystem, "dM_Тс" + ts.ToString(), paramsOfM1[ts - 1],
					CommonParamGroupEnum.WeightConsumed));

				// Tраб and Tраб_шт both belong to the TimeWork group, but only Tраб is marked
				// SetIsNoDefault.
				DefineMeasureParam(new MeasureParam(measureSystem, "Tраб_Тс" + ts.ToString(), paramsOfTrab1[ts - 1],
					CommonParamGroupEnum.TimeWork).SetIsNoDefault());
				DefineMeasureParam(new MeasureParam(measureSystem, "Tост_Тс" + ts.ToString(), paramsOfTest1[ts - 1],
					CommonParamGroupEnum.TimeIdle));
				DefineMeasureParam(new MeasureParam(measureSystem, "Tраб_шт_Тс" + ts.ToString(), paramsOfTws1[ts - 1],
					CommonParamGroupEnum.TimeWork));
				DefineMeasureParam(new MeasureParam(measureSystem, "Tmin_Тс" + ts.ToString(), paramsOfGmin1[ts - 1],
					CommonParamGroupEnum.TimeGLessGmin));
				DefineMeasureParam(new MeasureParam(measureSystem, "Tmax_Тс" + ts.ToString(), paramsOfGmax1[ts - 1],
					CommonParamGroupEnum.TimeGMoreGmax));
				DefineMeasureParam(new MeasureParam(measureSystem, "Tdt_Тс" + ts.ToString(), paramsOfTdt1[ts - 1],
					CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
				DefineMeasureParam(new MeasureParam(measureSystem, "Tф_Тс" + ts.ToString(), paramsOfTftr1[ts - 1],
					CommonParamGroupEnum.TimeIdleFailure));
				// Empty pipe time gets a register but no common parameter or group.
				DefineMeasureParam(new MeasureParam(measureSystem, "Tпуст_тр_Тс" + ts.ToString(), paramsOfTemr1[ts - 1]));

				// Channel and system status words. Their names become event group names at the end
				// of this loop, and OnGetEquipEvents matches the prefixes Кан_НС_Тс and НС_Тс.
				DefineMeasureParam(new MeasureParam(measureSystem, "Кан_НС_Тс" + ts.ToString(), paramsOfNSX1[ts - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
				DefineMeasureParam(new MeasureParam(measureSystem, "НС_Тс" + ts.ToString(), paramsOfNS1[ts - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

				// Channels 1 to 3 are created separately for each system, so channel numbers
				// repeat across systems and are unique only within one system.
				for (int i = 1; i <= 3; i++) {

					MeasureChannel measureChannel;
					// Channel i is bound to the system and to the scheme channel types it may
					// take. Channels 7 to 9 below get a different list and no system.
					DefineMeasureChannel(measureChannel = new MeasureChannel(measureChannelGroup, i, string.Format("Канал {0}", i), measureSystem, new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV }));
					// Register choice example: ts 2 and i 3 give paramsOf2QN[2], which is 84371,
					// for M3_Тс2.
					DefineMeasureParam(new MeasureParam(measureChannel, string.Format("M{0}_Тс{1}", i, ts), (ts == 1 ? paramsOf1QN : paramsOf2QN)[i - 1], CommonParamEnum.Weight));

					DefineMeasureParam(new MeasureParam(measureChannel, string.Format("M{0}R_Тс{1}", i, ts),
						(ts == 1 ? paramsOf1MR : paramsOf2MR)[i - 1], CommonParamEnum.WeightReverse));
					// V takes both VolumeDirect and Volume, while the reverse volume below takes
					// VolumeReverse only.
					DefineMeasureParam(new MeasureParam(measureChannel, string.Format("V{0}_Тс{1}", i, ts),
						(ts == 1 ? paramsOf1V : paramsOf2V)[i - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(measureChannel, string.Format("V{0}R_Тс{1}", i, ts),
						(ts == 1 ? paramsOf1VR : paramsOf2VR)[i - 1], CommonParamEnum.VolumeReverse));
					DefineMeasureParam(new MeasureParam(measureChannel, string.Format("t{0}_Тс{1}", i, ts),
						(ts == 1 ? paramsOf1Tn : paramsOf2Tn)[i - 1], CommonParamEnum.Temperature));
					// tсв has no register of its own, so it is filled only from archive records.
					DefineMeasureParam(new MeasureParam(measureChannel, string.Format("tсв{0}_Тс{1}", i, ts),
						CommonParamEnum.TemperatureAverage));
					// dt is attached to the system, not the channel, while its register still
					// comes from the channel-indexed table.
					DefineMeasureParam(new MeasureParam(measureSystem, string.Format("dt{0}_Тс{1}", i, ts),
						(ts == 1 ? paramsOf1dt : paramsOf2dt)[i - 1], CommonParamGroupEnum.DifferenceOfTemperatures));
					// Pressure is the last of the seven channel-attached parameters. Six of them
					// have registers; tсв has none.
					DefineMeasureParam(new MeasureParam(measureChannel, string.Format("P{0}_Тс{1}", i, ts),
						(ts == 1 ? paramsOf1P : paramsOf2P)[i - 1], CommonParamEnum.Pressure));

				}

				// Перекрестные события
				DefineEquipEventGroup(MeasureParams["Кан_НС_Тс" + ts.ToString()], new EquipEventGroup("Кан_НС_Тс" + ts.ToString(), BitNumberStyleEnum.BitNumber));
				DefineEquipEventGroup(MeasureParams["НС_Тс" + ts.ToString()], new EquipEventGroup("НС_Тс" + ts.ToString(), BitNumberStyleEnum.BitNumber));

			}

			/* Данные каналов расхода */
			int[] paramsOfV = new [] { 84309, 84310, 84311 };
			// Registers for channels 7, 8 and 9 in that order, read as [i - 7]. For example,
			// channel 8 gets 84310 and 84316.
			int[] paramsOfTworkV = new [] { 84315, 84316, 84317 };

			// Channels 7 to 9 belong to no system. Their number minus 7 indexes the register
			// arrays.
			for (int i = 7; i <= 9; i++) {

				MeasureChannel measureChannel;
				// No system argument is passed here. OnGetEquipEvents relies on this to find these
				// channels with System == null.
				DefineMeasureChannel(measureChannel = new MeasureChannel(measureChannelGroup, i, string.Format("Канал {0}", i), new[] { SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif }));

				// V and E for the same channel read the same register. Which one is shown depends
				// on the channel type setting, and the switch happens row by row in
				// OnMakePresentRowBegin.
				DefineMeasureParam(new MeasureParam(measureChannel, string.Format("V{0}", i), paramsOfV[i - 7], CommonParamEnum.Volume, CommonParamEnum.VolumeWork));
				// V7 and E7 both point at 84309, and likewise for 8 and 9. In archives, E gets a
				// value only when OnMakePresentRowBegin copies V into it.
				DefineMeasureParam(new MeasureParam(measureChannel, string.Format("E{0}", i), paramsOfV[i - 7], CommonParamEnum.ElectricEnergyActiveDirect));
				// Working time of each standalone channel. Archives read it as Траб7 to Траб9.
				DefineMeasureParam(new MeasureParam(measureChannel, string.Format("Траб{0}", i), paramsOfTworkV[i - 7], CommonParamEnum.TimeWorkChannel));

			}

			// Перекрестные события
			DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
			// The three common status words become groups after all channels exist. The Доп_НС
			// events look up channels 7 to 9 among MeasureChannels.
			DefineEquipEventGroup(MeasureParams["НС_общ"], new EquipEventGroup("НС_общ", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["Доп_НС"], new EquipEventGroup("Доп_НС", BitNumberStyleEnum.BitNumber));

			#endregion


			#region Архивы

			// Table sizes are the row limits per archive: 1504 hourly, 730 daily and 48 monthly.
			// The event log holds 5000 rows and the change log 3000.
			DefineTable(new TableInfo(HourArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, MaxRowCountHour));
			// Common interval tables for hour, day and month, all keyed by time.
			DefineTable(new TableInfo(DailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(MonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

			// Per-system tables are defined in ТС1, ТС2 pairs. OnDefineTable gives each one its
			// fields through the per-system sets.
			DefineTable(new TableInfo(HourlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, MaxRowCountHour));
			DefineTable(new TableInfo(HourlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, MaxRowCountHour));

			DefineTable(new TableInfo(DailyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(DailyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));

			DefineTable(new TableInfo(MonthlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
			DefineTable(new TableInfo(MonthlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

			// Common totals come only as day and month tables, so there is no hourly common totals
			// table.
			DefineTable(new TableInfo(TotalDailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(TotalMonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

			DefineTable(new TableInfo(TotalDailyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(TotalDailyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));

			DefineTable(new TableInfo(TotalMonthlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
			DefineTable(new TableInfo(TotalMonthlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

			// Only the summary tables pass true for this flag.
			DefineTable(new TableInfo(SummaryHourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, MaxRowCountHour));
			// The daily and monthly summaries also get totals fields in OnDefineTable; the hourly
			// summary does not.
			DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));

			// Index-keyed tables with no archive period. OnDefineTable gives them the Index and
			// Время layout instead of a Time field.
			DefineTable(new TableInfo(NSArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 5000));
			DefineTable(new TableInfo(LogArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));

			#endregion
		}

		#endregion


		#region Методы

		/// <summary>
		/// Marks settings incomplete when the version is not recognised, when any of settings 1 to
		/// 7 is negative, or when setting 1, the report day, is outside 1 to 31. Flags are OR-ed,
		/// so several problems can be reported at once.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
			EquipSettingsCheckReasonEnum checkReason) {
			// Starts as Ok, and each failed check ORs in its flag.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// Uses the same version rules as the archive layouts, so a version that is valid here
			// always has offsets.
			if(OnGetVersionGroup(equipSettings.Version) == -1) {
				result |= EquipSettingsCheckResultEnum.NoVersion;
			}

			// Indexes 1 to 7 are taken to line up with UnitCode1 to UnitCode7 defined in the
			// constructor; one negative value is enough, so the loop stops early.
			for (int i = 1; i <= 7; i++) {
				// A negative value counts as a missing setting; for example, UnitCode4 of -1 gives
				// NoSettings.
				if (equipSettings[i] < 0) {
					result |= EquipSettingsCheckResultEnum.NoSettings;
					break;
				}
			}

			// Index 1 is checked again for range. A value of 0 or 32 sets NoSettings even when the
			// loop passed.
			if (equipSettings[1] < 1 || equipSettings[1] > 31) {
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// The result is Ok only if no flag was added; NoVersion and NoSettings can come back
			// together.
			return result;
		}

		/// <summary>
		/// Maps the version string to the layout group used as the key in every RealDeviceDataType
		/// offset table: 0 for 1.0 and 1 for 1.1 and later. Null or any other number gives -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version) {
			// The length check keeps Substring(13) from throwing on strings shorter than 13
			// characters.
			if (version == null || version.Length <= 13) {
				return -1;
			}


			List<int> numbers;
			// The first 13 characters are skipped, so in "VKT9 1.1 Ver 1.1" only "1.1" is parsed
			// into its two parts. A string with nothing after the first 13 characters gives -1.
			if ((numbers = GetVersionParts(version.Substring(13), 2, 2)) != null) {
				// Major 1 with minor 0 is layout group 0.
				if (numbers[0] == 1 && numbers[1] == 0)
					return 0;
				// Major 1 with any higher minor is group 1, so 1.5 also maps to 1. Major 2 or
				// higher falls through to -1.
				if (numbers[0] == 1 && numbers[1] >= 1)
					return 1;
			}
			// Also reached when GetVersionParts returns null.
			return -1;
		}

		/// <summary>
		/// Copies each setting read from the device into the settings record under the name defined
		/// in the constructor. The serial number goes to TempData instead of the settings
		/// themselves.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses) {
			// Each response is parsed on its own, and only its first value is used. Responses with
			// a ParamId that no case lists are skipped.
			foreach (RequestDef requestDef in responses) {
				ResponseData responseData = ResponseData.Parse(requestDef);
				// Each case writes under the exact name given in DefineSettings, so a renamed
				// setting must be renamed here too.
				switch (requestDef.ParamId) {
					case 84000:	// ID
						// The raw version string is stored unparsed. OnGetVersionGroup and
						// OnGetSoftwareVersion read it later.
						esProcessInfo.EquipSettingsInfo[("Version")] = responseData.Values[0];
						break;
					case 84001:	// Идентификационный номер прибора
						esProcessInfo.EquipSettingsInfo.TempData[("SerialNumber")] = responseData.Values[0];
						break;
					case 84010:	// Число месяца, в которое запрашиваются данные для отчетов
						// Register 84010 feeds UnitCode1, the report day that OnCheckEquipSettings
						// range-checks. The ContractDay measure param reads the same register.
						esProcessInfo.EquipSettingsInfo[("UnitCode1")] = responseData.Values[0];
						break;
					case 84011:	// Единицы измерения тепловой энергии
						esProcessInfo.EquipSettingsInfo[("UnitCode2")] = responseData.Values[0];
						break;
					case 84318:
					case 84319:
					case 84320:
						// The three channel type registers are consecutive, so subtracting 84315
						// gives 3, 4 and 5, the names UnitCode3 to UnitCode5.
						esProcessInfo.EquipSettingsInfo[("UnitCode" + (requestDef.ParamId - 84315).ToString())] = responseData.Values[0];
						break;
					case 84365:	// Тепловая сеть
						esProcessInfo.EquipSettingsInfo[("UnitCode6")] = responseData.Values[0];
						break;
					case 84410:	// Тепловая сеть 2
						esProcessInfo.EquipSettingsInfo[("UnitCode7")] = responseData.Values[0];
						break;
					case 84519:	// Целостность данных ПО МЧ
						// The four checksum registers fill the read-only settings defined with
						// purpose Equip.
						esProcessInfo.EquipSettingsInfo[("CrcSoftware")] = responseData.Values[0];
						break;
					case 84518:	// Целостность данных ПО ПО
						esProcessInfo.EquipSettingsInfo[("CrcSoftware2")] = responseData.Values[0];
						break;
					case 84520:	// Целостность Настроечных параметров
						esProcessInfo.EquipSettingsInfo[("CrcSettings")] = responseData.Values[0];
						break;
					case 84521:	// Целостность Калибровочных параметров
						esProcessInfo.EquipSettingsInfo[("CrcCalibration")] = responseData.Values[0];
						break;
				}
			}
		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo) {
			// Keeps only the "x.y Ver x.y" part of the version string, for example "1.1 Ver 1.1"
			// from "VKT9 1.1 Ver 1.1".
			return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+");
		}

		/// <summary>
		/// Switches on args.EquipEventGroup.Name, which is the status word name passed to
		/// DefineEquipEventGroup. Each branch defines bit numbers with a text, and some bits also
		/// get a meaning tied to a channel or a system.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
			#region Неисправность аппаратных ресурсов.
			// Hardware status word: bits 0 and 14 get text only, bits 1 to 8 are equipment
			// failures, and bits 9 to 11 mark the device out of work mode. Bit 12 is shutdown and
			// bit 13 is low battery.
			if (args.EquipEventGroup.Name == "НС_апп") {
				args.DefineEquipEvent(0, "Включение питания вычислителя");
				args.DefineEquipEvent(1, "Перезагрузка по Watchdog таймеру").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(2, "Аппаратная ошибка при измерении по всем каналам (некорректные ответы при обмене с АЦП)").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(3, "Отказ асинхронного таймера или генератора (кварца)").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(4, "Сбой CRC данных в FRAM, данные восстановлены из резервной копии").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(5, "Сбой CRC данных в FRAM в основной и резервной копиях").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(6, "Сбой CRC данных в DATAFLASH памяти, данные восстановлены из резервной копии").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(7, "Сбой CRC данных в DATAFLASH памяти в основной и резервной копиях").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(8, "Сбой CRC данных во FLASH памяти, сбой ПО").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(9, "Наличие перемычек J1 и J2 (ПРОВЕРКА)").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent(10, "Наличие перемычки J1 (НАСТРОЙКА)").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent(11, "Наличие перемычки J2 (КАЛИБРОВКА)").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent(12, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
				args.DefineEquipEvent(13, "Напряжение менее 3,1 В, разряд элемента питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent(14, "Внешнее питание");
			}
			#endregion

			#region Неисправность общая
			else if (args.EquipEventGroup.Name == "НС_общ") {
				// General status word: no bit here gets a meaning, so all fifteen bits are text
				// only.
				args.DefineEquipEvent(0, "Сигнал на входе DIN1");
				args.DefineEquipEvent(1, "Сигнал на входе DIN2");
				args.DefineEquipEvent(2, "Сигнал на входе DINA");
				args.DefineEquipEvent(3, "Сигнал на входе DINB");
				args.DefineEquipEvent(4, "Сигнал на входе DINC");
				args.DefineEquipEvent(5, "Сигнал на входе DIND");
				args.DefineEquipEvent(6, "Летний период");
				args.DefineEquipEvent(7, "Зимний период");
				args.DefineEquipEvent(8, "Отказ tхв");
				args.DefineEquipEvent(9, "Отказ Pхв");
				args.DefineEquipEvent(10, "Отказ tвозд");
				args.DefineEquipEvent(11, "tхв>tвп или tхв<tнп");
				args.DefineEquipEvent(12, "Pхв>Pвп или Pхв<Pнп");
				args.DefineEquipEvent(13, "tвозд>tвп или tвозд<tнп");
				args.DefineEquipEvent(14, "Qобщ<0");
			}
			#endregion

			#region Техническое состояние расходомеров и преобразователей QN
			else if (args.EquipEventGroup.Name == "Доп_НС") {
				// Channels 7 to 9 are the only ones built without a system, so this dictionary
				// holds exactly those three, keyed by channel number.
				Dictionary<int, MeasureChannel> dd1 = MeasureChannels.Where(it => it.System == null).ToDictionary(it => it.Number);
				// Bits 0 to 14 run in threes over V7, V8 and V9, in this order: failure, above
				// upper limit, below lower limit, below cutoff, stopped.
				args.DefineEquipEvent(0, "Отказ V7").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dd1[7]);
				args.DefineEquipEvent(1, "Отказ V8").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dd1[8]);
				args.DefineEquipEvent(2, "Отказ V9").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dd1[9]);
				args.DefineEquipEvent(3, "G7>Gвп7").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dd1[7]);
				args.DefineEquipEvent(4, "G8>Gвп8").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dd1[8]);
				args.DefineEquipEvent(5, "G9>Gвп9").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dd1[9]);
				args.DefineEquipEvent(6, "Gотс7<G7<Gнп7").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dd1[7]);
				args.DefineEquipEvent(7, "Gотс8<G8<Gнп8").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dd1[8]);
				args.DefineEquipEvent(8, "Gотс9<G9<Gнп9").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dd1[9]);
				// The cutoff bits 9 to 11 get text only.
				args.DefineEquipEvent(9, "G7<Gотс7");
				args.DefineEquipEvent(10, "G8<Gотс8");
				args.DefineEquipEvent(11, "G9<Gотс9");
				// Bits 12 to 14 stop an individual channel, not a system.
				args.DefineEquipEvent(12, "Останов V7").DefineMeaning(CommonEventTypeEnum.Stop_Channel, dd1[7]);
				args.DefineEquipEvent(13, "Останов V8").DefineMeaning(CommonEventTypeEnum.Stop_Channel, dd1[8]);
				args.DefineEquipEvent(14, "Останов V9").DefineMeaning(CommonEventTypeEnum.Stop_Channel, dd1[9]);
			}
			#endregion

			#region Техническое состояние расходомеров и преобразователей 1–3
			else if (args.EquipEventGroup.Name.StartsWith("Кан_НС_Тс")) {
				// Removing the first 9 characters, the length of "Кан_НС_Тс", leaves the system
				// number, for example "1". A name with no matching system makes First throw.
				Dictionary<int, MeasureChannel> dd2 = MeasureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 9))).Channels.ToDictionary(it => it.Number);
				// Same three-per-kind pattern for channels 1 to 3 of the parsed system, over bits
				// 0 to 29. For example, bit 16 is the temperature range of channel 2.
				args.DefineEquipEvent(0, "Отказ V1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dd2[1]);
				args.DefineEquipEvent(1, "Отказ V2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dd2[2]);
				args.DefineEquipEvent(2, "Отказ V3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dd2[3]);
				args.DefineEquipEvent(3, "G1>Gвп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dd2[1]);
				args.DefineEquipEvent(4, "G2>Gвп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dd2[2]);
				args.DefineEquipEvent(5, "G3>Gвп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dd2[3]);
				args.DefineEquipEvent(6, "Gотс1<G1<Gнп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dd2[1]);
				args.DefineEquipEvent(7, "Gотс2<G2<Gнп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dd2[2]);
				args.DefineEquipEvent(8, "Gотс3<G3<Gнп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dd2[3]);
				// The cutoff bits again carry text only.
				args.DefineEquipEvent(9, "G1<Gотс1");
				args.DefineEquipEvent(10, "G2<Gотс2");
				args.DefineEquipEvent(11, "G3<Gотс3");
				// Temperature sensor failures are on bits 12 to 14, and their range bits are 15 to
				// 17.
				args.DefineEquipEvent(12, "Отказ t1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, dd2[1]);
				args.DefineEquipEvent(13, "Отказ t2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, dd2[2]);
				args.DefineEquipEvent(14, "Отказ t3").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, dd2[3]);
				args.DefineEquipEvent(15, "t1>tвп1 или t1<tнп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dd2[1]);
				args.DefineEquipEvent(16, "t2>tвп2 или t2<tнп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dd2[2]);
				args.DefineEquipEvent(17, "t3>tвп3 или t3<tнп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dd2[3]);
				// Pressure failures are on bits 18 to 20, and their range bits are 21 to 23.
				args.DefineEquipEvent(18, "Отказ P1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dd2[1]);
				args.DefineEquipEvent(19, "Отказ P2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dd2[2]);
				args.DefineEquipEvent(20, "Отказ P3").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dd2[3]);
				args.DefineEquipEvent(21, "P1>Pвп1 или P1<Pнп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, dd2[1]);
				args.DefineEquipEvent(22, "P2>Pвп2 или P2<Pнп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, dd2[2]);
				args.DefineEquipEvent(23, "P3>Pвп3 или P3<Pнп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, dd2[3]);
				// Empty pipe bits 24 to 26 and reverse bits 27 to 29 carry text only.
				args.DefineEquipEvent(24, "Пустая труба V1");
				args.DefineEquipEvent(25, "Пустая труба V2");
				args.DefineEquipEvent(26, "Пустая труба V3");
				args.DefineEquipEvent(27, "Реверс V1");
				args.DefineEquipEvent(28, "Реверс V2");
				args.DefineEquipEvent(29, "Реверс V3");
			}
			#endregion

			#region Неисправность ТС
			else if (args.EquipEventGroup.Name.StartsWith("НС_Тс")) {
				// Removing the first 5 characters, the length of "НС_Тс", leaves the system
				// number.
				MeasureSystem ms = MeasureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));
				// The system itself is kept in ms for bit 15, and its channels are kept by number
				// for bit 7.
				Dictionary<int, MeasureChannel> dd = ms.Channels.ToDictionary(it => it.Number);
				args.DefineEquipEvent(0, "Внешнее событие");
				// Bits 1 to 3 are low temperature difference set points. They are tied to no
				// channel or system.
				args.DefineEquipEvent(1, "dt1<dtнп").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
				args.DefineEquipEvent(2, "dt2<dtнп").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
				args.DefineEquipEvent(3, "dt3<dtнп").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
				// Negative differences on bits 4 to 6 have text only.
				args.DefineEquipEvent(4, "dt1<0");
				args.DefineEquipEvent(5, "dt2<0");
				args.DefineEquipEvent(6, "dt3<0");
				// Bit 7 is tied to channels 1 and 2 of the system, because they are the pair whose
				// mass flows are compared.
				args.DefineEquipEvent(7, "Gm2>Gm1·K").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, dd[1], dd[2]);
				// The mirrored comparison on bit 8 has no meaning attached.
				args.DefineEquipEvent(8, "Gm1>Gm2·K");
				// Negative Qо and Qгвс on bits 9 and 10 are text only too.
				args.DefineEquipEvent(9, "Qо<0");
				args.DefineEquipEvent(10, "Qгвс<0");
				// Bits 11 to 14 are not given any event here, and bit 15 marks the whole system as
				// stopped.
				args.DefineEquipEvent(15, "Останов ТС").DefineMeaning(CommonEventTypeEnum.Stop_System, ms);
			}
			#endregion
		}

		/// <summary>
		/// Thermal energy fields take their unit from the device setting UnitCode2: 0 is Gcal and 1
		/// is GJ. Any other value falls through to the base class.
		/// </summary>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings) {
			// With the null-conditional, a field without Settings compares as not equal and goes
			// straight to the base class.
			if (tableField.Settings?.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy) {
				// Example: Units2 of 1 turns every thermal energy field, such as Qобщ or Qо_Тс1,
				// into GJ.
				switch (equipSettings.Units2) {
					case 0:
						return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
					case 1:
						return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
				}
			}
			return base.GetTableFieldSettings(tableField, equipSettings);
		}

		/// <summary>
		/// Every table, including the index-keyed logs, reports its row time as the end of the
		/// interval.
		/// </summary>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo) {
			return TableRowTimeTypeEnum.EndOfInterval;
		}

		/// <summary>
		/// The contract period starts on the day after the report day, at midnight. For example,
		/// report day 25 gives day 26, and 31 wraps to day 1. A missing, unparsable or out-of-range
		/// value leaves the default day 1.
		/// </summary>
		protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo) {
			// Default day, kept when the value is missing or invalid.
			int day = 1;
			int contractDay;
			// Reads the ContractDay measure param, which sits on register 84010 like the UnitCode1
			// setting.
			string contractDayString = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
			// Example: "15" passes and gives day 16, while "0", "32" or "abc" keep day 1.
			if (contractDayString != null && int.TryParse(contractDayString, out contractDay) && contractDay >= 1 && contractDay <= 31) {
				day = contractDay == 31 ? 1 : contractDay + 1;
			}
			return new ContractTimeInfo(1, day, TimeSpan.Zero);
		}

		/// <summary>
		/// Event and log archives are indexed by record number and have their own layout. All other
		/// archives start with a Time field and then add common fields, system fields and total
		/// fields according to the ParamId sets.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args) {
			// Both log tables take this branch and return before any Time field, so none of the
			// ParamId sets below ever sees them.
			if (args.Table.ParamId == LogArchive || args.Table.ParamId == NSArchive) {
				// Index and Время carry no device type here.
				args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
				args.Fields.Add(new TableFieldInfo("Время", new TableFieldDataType(typeof(DateTime))));

				// Only the event table adds the three status columns.
				if (args.Table.ParamId == NSArchive) {
					args.Fields.Add(new TableFieldInfo("Тип_НС", TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("Установленные_НС", TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("Снятые_НС", TableFieldDataType.Int32));
				}

                // The parameter name has no device mapping. The old and new values are 4-byte
                // strings at offsets 8 and 12 in both layout groups.
                if (args.Table.ParamId == LogArchive) {

                    args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string))));
                    args.Fields.Add(new TableFieldInfo("Старое_значение", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(string), 4, new Dictionary<int, int> { { 0, 8 }, { 1, 8 } })));
                    args.Fields.Add(new TableFieldInfo("Новое_значение", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(string), 4, new Dictionary<int, int> { { 0, 12 }, { 1, 12 } })));
                }

                return;
			}

			// The "{0}" placeholder is filled with the system number, so system 1 gives "_Тс1".
			// This must match the measure parameter names built in the constructor.
			string tsPostfix = "_Тс{0}";

			// Every other table starts with Time, then takes fields from each set its ParamId
			// belongs to, in the order below.
			args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

			// Example: DailyArchiveCommon matches only here and ends up with Time plus the common
			// interval fields.
			if (_commonArchives.Contains(args.Table.ParamId)) {
				DefineCommonFields(args);
			}

			// Example: TotalMonthlyArchiveCommon matches only here and gets Time plus the twelve
			// common totals.
			if (_commonTotalArchives.Contains(args.Table.ParamId)) {
				DefineCommonTotalsFields(args);
			}

			// Summary tables collect everything in one row, in this order: common, ТС1, ТС2, then
			// common totals, ТС1 totals and ТС2 totals.
			if (_summaryArchives.Contains(args.Table.ParamId)) {
				const int tsCount = 2;
				DefineCommonFields(args);
				for (int index = 1; index <= tsCount; index++) {
					DefineTsFields(args, tsPostfix, index);
				}
				// Summary daily and monthly archives also carry totals after the interval values.
				// The hourly summary has none.
				if (args.Table.ParamId != SummaryHourlyArchive) {
					DefineCommonTotalsFields(args);
					for (int index = 1; index <= tsCount; index++) {
						DefineTsTotalFields(args, tsPostfix, index);
					}
				}
			} else {
				// The four per-system sets do not overlap, so a non-summary table gets at most one
				// system's interval fields or totals.
				if (_nonTotalsTs1.Contains(args.Table.ParamId)) {
					DefineTsFields(args, tsPostfix, 1);
				}
				if (_nonTotalsTs2.Contains(args.Table.ParamId)) {
					DefineTsFields(args, tsPostfix, 2);
				}
				// Example: TotalDailyArchiveTs2 skips the first three checks and gets Time plus
				// DefineTsTotalFields for system 2.
				if (_totalsTs1.Contains(args.Table.ParamId)) {
					DefineTsTotalFields(args, tsPostfix, 1);
				}
				if (_totalsTs2.Contains(args.Table.ParamId)) {
					DefineTsTotalFields(args, tsPostfix, 2);
				}
			}
		}

		/// <summary>
		/// Each dictionary maps a layout group from OnGetVersionGroup to a byte offset in the
		/// record. Both groups share the same common layout here. E7 to E9 have no device type
		/// because they are filled from V7 to V9.
		/// </summary>
		private void DefineCommonFields(DefineTableEventArgs args) {
			// Qобщ, volumes and minute counters go through DefineMakeTotal, temperatures and
			// pressure through Fields.Add, and status words through DefineEventPair. Every map
			// here also has a -1 key, the value OnGetVersionGroup returns for an unknown version.
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qобщ"],
				"Qобщ", MeasureUnitGroupTypeEnum.ThermalEnergy,
				TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 4 },
					{ 1, 4 },
					{ -1, 0 }
				})));
			// Temperature is stored in hundredths of a degree as Int16. For example, a raw value
			// of 2150 gives 21.50 °C, and a negative raw value gives a negative temperature.
			args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 8 },
					{ 1, 8 },
					{ -1, 0 }
				})));
			// Pressure is stored as an Int16 and divided by ZeroValue_10_000 to get MPa.
			args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal,
				new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 10 },
					{ 1, 10 },
					{ -1, 0 }
				})));
			// Outside air uses the same hundredths scale as cold water, at offset 12.
			args.Fields.Add(new TableFieldInfo(MeasureParams["tвозд"], "tвозд",
				MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 12 },
					{ 1, 12 },
					{ -1, 0 }
				})));
			// Твкл and Твыкл sit at 14 and 16, between the temperatures and the status words at 18
			// and 20.
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твкл"], "Твкл",
				 MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 14 },
					{ 1, 14 },
					{ -1, 0 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твыкл"], "Твыкл",
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 16 },
					{ 1, 16 },
					{ -1, 0 }
				})));
			// V7 to V9 are floats at 22, 26 and 30, and Траб7 to Траб9 follow at 34, 36 and 38.
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V7"], "V7", MeasureUnitGroupTypeEnum.Volume,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 22 },
					{ 1, 22 },
					{ -1, 0 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V8"], "V8", MeasureUnitGroupTypeEnum.Volume,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 26 },
					{ 1, 26 },
					{ -1, 0 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V9"], "V9", MeasureUnitGroupTypeEnum.Volume,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 30 },
					{ 1, 30 },
					{ -1, 0 }
				})));
			// These fields must exist in common and summary tables, because OnMakePresentRowBegin
			// writes E7 to E9 by name for type 2 channels.
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E7"], "E7",
				MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E8"], "E8",
				MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E9"], "E9",
				MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Траб7"], "Траб7",
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 34 },
					{ 1, 34 },
					{ -1, 0 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Траб8"], "Траб8",
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 36 },
					{ 1, 36 },
					{ -1, 0 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Траб9"], "Траб9",
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 38 },
					{ 1, 38 },
					{ -1, 0 }
				})));
			// Доп_НС is defined before the status words at 18 and 20 even though it lies after
			// them at 40, so field order does not follow offset order.
			args.DefineEventPair(new TableFieldInfo(MeasureParams["Доп_НС"], "Доп_НС",
				TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 40 },
					{ 1, 40 },
					{ -1, 0 }
				})));
			args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп",
				TableFieldDataType.UInt16,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 18 },
					{ 1, 18 },
					{ -1, 0 }
				})));
			args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_общ"], "НС_общ",
				TableFieldDataType.UInt16,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 20 },
					{ 1, 20 },
					{ -1, 0 }
				})));
		}

		/// <summary>
		/// Totals are cumulative counters from which deltas are derived. The second argument is
		/// passed as the counter's zero value: ZeroValue_1_000_000_000 for floats and
		/// ZeroValue_UInt32 for minute counters.
		/// </summary>
		private void DefineCommonTotalsFields(DefineTableEventArgs args) {
			// Totals layout: Qобщ_итог at 4, the two minute counters at 8 and 12, volumes at 16,
			// 20 and 24, and channel times at 28, 32 and 36, each 4 bytes wide.
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qобщ"],
				"Qобщ_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 4 },
					{ 1, 4 },
					{ -1, 0 }
				})), ZeroValue_1_000_000_000);
			// Minute counters are read as Int32 here, while DefineCommonFields reads the interval
			// counters as UInt16.
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твкл"], "Твкл_итог",
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, new Dictionary<int, int> {
					{ 0, 8 },
					{ 1, 8 },
					{ -1, 0 }
				})), ZeroValue_UInt32);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твыкл"], "Твыкл_итог",
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, new Dictionary<int, int> {
					{ 0, 12 },
					{ 1, 12 },
					{ -1, 0 }
				})), ZeroValue_UInt32);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V7"], "V7_итог", MeasureUnitGroupTypeEnum.Volume,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 16 },
					{ 1, 16 },
					{ -1, 0 }
				})), ZeroValue_1_000_000_000);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V8"], "V8_итог", MeasureUnitGroupTypeEnum.Volume,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 20 },
					{ 1, 20 },
					{ -1, 0 }
				})), ZeroValue_1_000_000_000);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V9"], "V9_итог", MeasureUnitGroupTypeEnum.Volume,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 24 },
					{ 1, 24 },
					{ -1, 0 }
				})), ZeroValue_1_000_000_000);
			// E totals, like the interval E fields, get no device type. OnMakePresentRowBegin
			// fills them from V7_итог to V9_итог.
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E7"], "E7_итог",
				MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E8"], "E8_итог",
				MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E9"], "E9_итог",
				MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Траб7"], "Траб7_итог",
				 MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, new Dictionary<int, int> {
					{ 0, 28 },
					{ 1, 28 },
					{ -1, 0 }
				})), ZeroValue_UInt32);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Траб8"], "Траб8_итог",
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, new Dictionary<int, int> {
					{ 0, 32 },
					{ 1, 32 },
					{ -1, 0 }
				})), ZeroValue_UInt32);
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Траб9"], "Траб9_итог",
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, new Dictionary<int, int> {
					{ 0, 36 },
					{ 1, 36 },
					{ -1, 0 }
				})), ZeroValue_UInt32);
		}

		/// <summary>
		/// Monthly total records exist only in layout group 1. Daily ones use the same offset in
		/// both groups. The offsets step by 4, from 0 to 88, followed by one scheme byte at 92 and
		/// one unit byte at 93.
		/// </summary>
		private void DefineTsTotalFields(DefineTableEventArgs args, string postfix, int sysNumber) {
			// A fresh map is built for each field. In a monthly per-system totals table only key 1
			// is added, so group 0 has no offset for any field.
			Dictionary<int, int> logicalIndexes = new Dictionary<int, int>();
			// Only the two per-system monthly totals tables count as monthly here; the summary
			// monthly table takes the daily path.
			bool isMonthly = args.Table.ParamId == TotalMonthlyArchiveTs1 || args.Table.ParamId == TotalMonthlyArchiveTs2;
			// Example: TotalDailyArchiveTs1 takes the else branch and gets offset 0 under both
			// keys 0 and 1.
			if (isMonthly) {
				logicalIndexes.Add(1, 0);
			} else {
				logicalIndexes.Add(0, 0);
				logicalIndexes.Add(1, 0);
			}
			// Names combine prefix and suffix: postfix "_Тс{0}" with sysNumber 2 gives Qо_Тс2 for
			// the lookup and Qо_Тс2_итог for the field.
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Qо{0}", string.Format(postfix, sysNumber))],
				string.Format("Qо{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 4);
			} else {
				logicalIndexes.Add(0, 4);
				logicalIndexes.Add(1, 4);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Qгвс{0}", string.Format(postfix, sysNumber))],
				string.Format("Qгвс{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 8);
			} else {
				logicalIndexes.Add(0, 8);
				logicalIndexes.Add(1, 8);
			}
			// Masses M1 to M3 are at 8, 12 and 16, reverse masses at 20, 24 and 28, then dM at 32,
			// all floats in tons.
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("M1{0}", string.Format(postfix, sysNumber))],
				string.Format("M1{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 12);
			} else {
				logicalIndexes.Add(0, 12);
				logicalIndexes.Add(1, 12);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("M2{0}", string.Format(postfix, sysNumber))],
				string.Format("M2{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 16);
			} else {
				logicalIndexes.Add(0, 16);
				logicalIndexes.Add(1, 16);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("M3{0}", string.Format(postfix, sysNumber))],
				string.Format("M3{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 20);
			} else {
				logicalIndexes.Add(0, 20);
				logicalIndexes.Add(1, 20);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("M1R{0}", string.Format(postfix, sysNumber))],
				string.Format("M1R{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 24);
			} else {
				logicalIndexes.Add(0, 24);
				logicalIndexes.Add(1, 24);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("M2R{0}", string.Format(postfix, sysNumber))],
				string.Format("M2R{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 28);
			} else {
				logicalIndexes.Add(0, 28);
				logicalIndexes.Add(1, 28);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("M3R{0}", string.Format(postfix, sysNumber))],
				string.Format("M3R{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 32);
			} else {
				logicalIndexes.Add(0, 32);
				logicalIndexes.Add(1, 32);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("dM{0}", string.Format(postfix, sysNumber))],
				string.Format("dM{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 36);
			} else {
				logicalIndexes.Add(0, 36);
				logicalIndexes.Add(1, 36);
			}
			// Volumes V1 to V3 are at 36, 40 and 44, and reverse volumes at 48, 52 and 56, in
			// cubic meters.
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("V1{0}", string.Format(postfix, sysNumber))],
				string.Format("V1{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 40);
			} else {
				logicalIndexes.Add(0, 40);
				logicalIndexes.Add(1, 40);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("V2{0}", string.Format(postfix, sysNumber))],
				string.Format("V2{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 44);
			} else {
				logicalIndexes.Add(0, 44);
				logicalIndexes.Add(1, 44);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("V3{0}", string.Format(postfix, sysNumber))],
				string.Format("V3{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 48);
			} else {
				logicalIndexes.Add(0, 48);
				logicalIndexes.Add(1, 48);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("V1R{0}", string.Format(postfix, sysNumber))],
				string.Format("V1R{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 52);
			} else {
				logicalIndexes.Add(0, 52);
				logicalIndexes.Add(1, 52);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("V2R{0}", string.Format(postfix, sysNumber))],
				string.Format("V2R{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 56);
			} else {
				logicalIndexes.Add(0, 56);
				logicalIndexes.Add(1, 56);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("V3R{0}", string.Format(postfix, sysNumber))],
				string.Format("V3R{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, logicalIndexes)), ZeroValue_1_000_000_000);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 60);
			} else {
				logicalIndexes.Add(0, 60);
				logicalIndexes.Add(1, 60);
			}
			// The eight minute counters from 60 to 88 are Int32 totals, unlike the UInt16 interval
			// fields in DefineTsFields.
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Tраб{0}", string.Format(postfix, sysNumber))],
				string.Format("Траб{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, logicalIndexes)), ZeroValue_UInt32);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 64);
			} else {
				logicalIndexes.Add(0, 64);
				logicalIndexes.Add(1, 64);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Tост{0}", string.Format(postfix, sysNumber))],
				string.Format("Tост{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, logicalIndexes)), ZeroValue_UInt32);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 68);
			} else {
				logicalIndexes.Add(0, 68);
				logicalIndexes.Add(1, 68);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Tраб_шт{0}", string.Format(postfix, sysNumber))],
				string.Format("Tраб_шт{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, logicalIndexes)), ZeroValue_UInt32);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 72);
			} else {
				logicalIndexes.Add(0, 72);
				logicalIndexes.Add(1, 72);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Tmin{0}", string.Format(postfix, sysNumber))],
				string.Format("Tmin{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, logicalIndexes)), ZeroValue_UInt32);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 76);
			} else {
				logicalIndexes.Add(0, 76);
				logicalIndexes.Add(1, 76);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Tmax{0}", string.Format(postfix, sysNumber))],
				string.Format("TMax{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, logicalIndexes)), ZeroValue_UInt32);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 80);
			} else {
				logicalIndexes.Add(0, 80);
				logicalIndexes.Add(1, 80);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Tdt{0}", string.Format(postfix, sysNumber))],
				string.Format("Tdt{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, logicalIndexes)), ZeroValue_UInt32);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 84);
			} else {
				logicalIndexes.Add(0, 84);
				logicalIndexes.Add(1, 84);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Tф{0}", string.Format(postfix, sysNumber))],
				string.Format("Tф{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, logicalIndexes)), ZeroValue_UInt32);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 88);
			} else {
				logicalIndexes.Add(0, 88);
				logicalIndexes.Add(1, 88);
			}
			args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("Tпуст_тр{0}", string.Format(postfix, sysNumber))],
				string.Format("Tпуст_тр{0}_итог", string.Format(postfix, sysNumber)),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int32), 4, logicalIndexes)), ZeroValue_UInt32);
			logicalIndexes = new Dictionary<int, int>();
			if (isMonthly) {
				logicalIndexes.Add(1, 92);
			} else {
				logicalIndexes.Add(0, 92);
				logicalIndexes.Add(1, 92);
			}
			// Each total field builds a new dictionary for logicalIndexes, so no field shares its
			// offset map with the next one.
			args.Fields.Add(new TableFieldInfo(string.Format("Схема{0}_итог", string.Format(postfix, sysNumber)), TableFieldDataType.Byte,
				new RealDeviceDataType(typeof(byte), 1, logicalIndexes)));
			// The unit byte has an offset only for group 1, whatever isMonthly says.
			args.Fields.Add(new TableFieldInfo(string.Format("Ед_изм_тепловой_энергии{0}_итог", string.Format(postfix, sysNumber)), TableFieldDataType.Byte,
				new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int> { { 1, 93 } })));
		}

		/// <summary>
		/// Offsets match in both layout groups up to offset 64. From tсв onward they diverge: tсв1
		/// to tсв3 exist only in group 0, and the time counters from Tраб_шт to Tпуст_тр, plus the
		/// energy unit byte, exist only in group 1. As a result, group 1 records are 6 bytes longer
		/// up to the status words.
		/// </summary>
		private void DefineTsFields(DefineTableEventArgs args, string postfix, int sysNumber) {
			// Per-system interval fields are keyed by groups 0 and 1 only; unlike
			// DefineCommonFields, no map here has a -1 key.
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qо" + string.Format(postfix, sysNumber)],
				"Qо" + string.Format(postfix, sysNumber), MeasureUnitGroupTypeEnum.ThermalEnergy,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 0 },
					{ 1, 0 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс" + string.Format(postfix, sysNumber)],
				"Qгвс" + string.Format(postfix, sysNumber),
				MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 4 },
					{ 1, 4 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1" + string.Format(postfix, sysNumber)],
				"M1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 8 },
					{ 1, 8 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2" + string.Format(postfix, sysNumber)],
				"M2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 12 },
					{ 1, 12 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3" + string.Format(postfix, sysNumber)],
				"M3" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 16 },
					{ 1, 16 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1R" + string.Format(postfix, sysNumber)],
				"М1R" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 20 },
					{ 1, 20 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2R" + string.Format(postfix, sysNumber)],
				"М2R" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 24 },
					{ 1, 24 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3R" + string.Format(postfix, sysNumber)],
				"М3R" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 28 },
					{ 1, 28 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dM" + string.Format(postfix, sysNumber)],
				"dM" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 32 },
					{ 1, 32 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1" + string.Format(postfix, sysNumber)],
				"V1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 36 },
					{ 1, 36 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2" + string.Format(postfix, sysNumber)],
				"V2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 40 },
					{ 1, 40 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3" + string.Format(postfix, sysNumber)],
				"V3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 44 },
					{ 1, 44 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1R" + string.Format(postfix, sysNumber)],
				"V1R" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 48 },
					{ 1, 48 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2R" + string.Format(postfix, sysNumber)],
				"V2R" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 52 },
					{ 1, 52 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3R" + string.Format(postfix, sysNumber)],
				"V3R" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int> {
					{ 0, 56 },
					{ 1, 56 }
				})));
			// Temperatures and differences are in hundredths of a degree; for example, 7525 gives
			// 75.25 °C.
			args.Fields.Add(new TableFieldInfo(MeasureParams["t1" + string.Format(postfix, sysNumber)],
				"t1" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
				TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 60 },
					{ 1, 60 }
				})));
			args.Fields.Add(new TableFieldInfo(MeasureParams["t2" + string.Format(postfix, sysNumber)],
				"t2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
				TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 62 },
					{ 1, 62 }
				})));
			args.Fields.Add(new TableFieldInfo(MeasureParams["t3" + string.Format(postfix, sysNumber)],
				"t3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
				TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 64 },
					{ 1, 64 }
				})));
			// tсв has a group 0 offset only, from 66 to 70. In group 1 those bytes hold dt1 to dt3
			// instead.
			args.Fields.Add(new TableFieldInfo(MeasureParams["tсв1" + string.Format(postfix, sysNumber)],
				"tсв1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 66 }
				})));
			args.Fields.Add(new TableFieldInfo(MeasureParams["tсв2" + string.Format(postfix, sysNumber)],
				"tсв2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 68 }
				})));
			args.Fields.Add(new TableFieldInfo(MeasureParams["tсв3" + string.Format(postfix, sysNumber)],
				 "tсв3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
				TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 70 }
				})));
			// Example: dt1 reads offset 72 in group 0 and 66 in group 1, six bytes earlier because
			// group 1 has no tсв.
			args.Fields.Add(new TableFieldInfo(MeasureParams["dt1" + string.Format(postfix, sysNumber)],
				"dt1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 72 },
					{ 1, 66 }
				})));
			args.Fields.Add(new TableFieldInfo(MeasureParams["dt2" + string.Format(postfix, sysNumber)],
				"dt2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 74 },
					{ 1, 68 }
				})));
			args.Fields.Add(new TableFieldInfo(MeasureParams["dt3" + string.Format(postfix, sysNumber)],
				 "dt3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius,
				new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> {
					{ 0, 76 },
					{ 1, 70 }
				})));
			// Channel pressure is unsigned here, unlike the common cold water pressure, which is
			// Int16.
			args.Fields.Add(new TableFieldInfo(MeasureParams["P1" + string.Format(postfix, sysNumber)],
				"P1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MegaPascal,
				new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 78 },
					{ 1, 72 }
				})));
			args.Fields.Add(new TableFieldInfo(MeasureParams["P2" + string.Format(postfix, sysNumber)],
				"P2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MegaPascal,
				new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 80 },
					{ 1, 74 }
				})));
			args.Fields.Add(new TableFieldInfo(MeasureParams["P3" + string.Format(postfix, sysNumber)],
				"P3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MegaPascal,
				new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 82 },
					{ 1, 76 }
				})));
			// Tраб and Tост exist in both groups; group 1 shifts them from 84 and 86 to 78 and 80.
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб" + string.Format(postfix, sysNumber)],
				"Tраб" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 84 },
					{ 1, 78 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tост" + string.Format(postfix, sysNumber)],
				"Tост" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 86 },
					{ 1, 80 }
				})));
			// The six counters from Tраб_шт to Tпуст_тр, at 82 to 92, have offsets only for group
			// 1.
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_шт" + string.Format(postfix, sysNumber)],
				"Tраб_шт" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 1, 82 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin" + string.Format(postfix, sysNumber)],
				"Tmin" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 1, 84 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax" + string.Format(postfix, sysNumber)],
				"Tmax" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 1, 86 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt" + string.Format(postfix, sysNumber)],
				"Tdt" + string.Format(postfix, sysNumber),
				MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 1, 88 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф" + string.Format(postfix, sysNumber)],
				"Tф" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 1, 90 }
				})));
			args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпуст_тр" + string.Format(postfix, sysNumber)],
				"Tпуст_тр" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute,
				TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 1, 92 }
				})));
			// The channel status word is 4 bytes because its events use bits up to 29.
			args.DefineEventPair(new TableFieldInfo(MeasureParams["Кан_НС" + string.Format(postfix, sysNumber)],
				"Кан_НС" + string.Format(postfix, sysNumber),
				TableFieldDataType.UInt32, new RealDeviceDataType(typeof(Int32), 4, new Dictionary<int, int> {
					{ 0, 88 },
					{ 1, 94 }
				})));
			// The system status word follows the 4-byte channel word: at 92 in group 0 and 98 in
			// group 1.
			args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + string.Format(postfix, sysNumber)],
				"НС" + string.Format(postfix, sysNumber), TableFieldDataType.UInt16,
				new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> {
					{ 0, 92 },
					{ 1, 98 }
				})));
			// The scheme byte is at 94 or 100. The energy unit byte right after it exists in group
			// 1 only.
			args.Fields.Add(new TableFieldInfo("Схема" + string.Format(postfix, sysNumber), TableFieldDataType.Byte,
				new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int> {
					{ 0, 94 },
					{ 1, 100 }
				 })));
			args.Fields.Add(new TableFieldInfo("Ед_изм_тепловой_энергии" + string.Format(postfix, sysNumber),
				TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int> {
					{ 1, 101 }
				 })));
		}

		/// <summary>
		/// Handles channels 7 to 9 according to their type settings UnitCode3 to UnitCode5. For
		/// type 0, not used, the volume value is cleared. For type 2, electricity, the value is
		/// moved from V to E. Type 1 keeps it as a volume.
		/// </summary>
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args) {
			// The condition covers the common, summary and common totals archives. Per-system and
			// log tables leave channel 7 to 9 values unchanged.
			if (_commonArchives.Contains(args.Table.ParamId) || _summaryArchives.Contains(args.Table.ParamId) || _commonTotalArchives.Contains(args.Table.ParamId) || args.Table.ParamId == SummaryDailyArchive || args.Table.ParamId == SummaryMonthlyArchive) {
				// Each pair is made of the settings suffix and the channel number: UnitCode3 goes
				// with V7/E7, UnitCode4 with V8/E8, and UnitCode5 with V9/E9.
				foreach (string[] item in new[] { new[] { "3", "7" }, new[] { "4", "8" }, new[] { "5", "9" } }) {
					// The setting value is compared as a string, so only the exact texts "0" and
					// "2" act; "1" or any other value keeps the volume.
					switch (args.EquipSettings["UnitCode" + item[0]]) {
						case "0":
							// Only common and summary tables hold the V7 to V9 interval fields
							// from DefineCommonFields.
							if (_commonArchives.Contains(args.Table.ParamId) || _summaryArchives.Contains(args.Table.ParamId)) {
								// Type 0 example: UnitCode3 of "0" in the hourly common table sets
								// V7 to null.
								args.Fields[string.Format("V{0}", item[1])].Value = null;
							}
							// Only archives that were given DefineCommonTotalsFields have the
							// _итог fields. The hourly summary archive is not one of them, so it
							// must stay out of this check, or the field lookup would fail.
							if (_commonTotalArchives.Contains(args.Table.ParamId) || args.Table.ParamId == SummaryDailyArchive || args.Table.ParamId == SummaryMonthlyArchive) {
								args.Fields[string.Format("V{0}_итог", item[1])].Value = null;
							}
							break;
						// Type 2 example: UnitCode4 of "2" in the daily summary moves V8 to E8 and
						// V8_итог to E8_итог, leaving both V fields null.
						case "2":
							if (_commonArchives.Contains(args.Table.ParamId) || _summaryArchives.Contains(args.Table.ParamId)) {
								// E must be copied before V is cleared, otherwise E would receive
								// null.
								args.Fields[string.Format("E{0}", item[1])].Value = args.Fields[string.Format("V{0}", item[1])].Value;
								args.Fields[string.Format("V{0}", item[1])].Value = null;
							}
							if (_commonTotalArchives.Contains(args.Table.ParamId) || args.Table.ParamId == SummaryDailyArchive || args.Table.ParamId == SummaryMonthlyArchive) {
								// Totals follow the same order: copy first, then clear.
								args.Fields[string.Format("E{0}_итог", item[1])].Value = args.Fields[string.Format("V{0}_итог", item[1])].Value;
								args.Fields[string.Format("V{0}_итог", item[1])].Value = null;
							}
							break;
					}
				}
			}
		}

		#endregion
	}
}
