/*
 * Describes a TSRV-024 controller for the rest of the program, working through its Modbus-based
 * base class. The constructor builds a catalog keyed by numeric register and parameter ids. That
 * catalog covers connection types, register maps, setting parameters, the measure systems ТС1–ТС3
 * with four channels each, station archives and event journals. The overrides then work from that
 * catalog. Version and setting checks read what OnProcessEquipSettingResponses stored,
 * OnDefineTable builds archive columns from the measure params named in the constructor, and
 * OnMakePresentRowEnd, OnGetEquipGroupValues and OnGetEquipEvents decode the packed СП/Стат and НС
 * words. Params are looked up by string name, so the names built in the constructor, OnDefineTable
 * and OnGetEquipEvents must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObvaTo.Data
{
	/// <summary>
	/// Контроллер TSRV-024.
	/// </summary>
	public sealed class EquipTypeInfo_TSRV_024 : EquipTypeInfoGallezaModbus
	{
		#region Constructors

		/// <summary>
		/// The order of calls in this constructor matters. Event groups look up MeasureParams by
		/// name, so the Стат and НС params must be defined first. Day and month tables fetch their
		/// hour table through Tables, so each hour table must be defined before them.
		/// </summary>
		internal EquipTypeInfo_TSRV_024(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// Capability flags are combined with |, so only params and archives are declared for
			// this device type.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			DriverFileName = "Tsrv024.dll";

			// ASDV is registered for ConnectionTypeCaseEnum.All, while Ethernet_TFTP on the next
			// line gets only AsAlone.
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);

			AllowProtocolMerge = true;

			// The buffer size is set just before the two register maps. Group4Registers lists
			// addresses under keys 4 and 3, and most key-4 addresses rise in steps of 4.
			// NotExistRegisters lists address ranges under the same two keys. A single address is
			// written as a range with equal ends, such as (65, 65).
			DataBufferSize = 172;

			// группы регистров
			Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
			{
				{
					4,
					new[]
					{
						49260, 49264, 49268, 49272, 49276, 49280, 49284, 49288, 49292, 49326, 49330, 49342, 49346,
						49350, 49366, 49370, 49374, 49390, 49394, 49398, 49716, 49720, 49724, 49776, 49780, 49784,
						49836, 49840, 49844, 49896, 49900, 49904, 49956, 49960, 49964, 50016, 50020, 50024, 50076,
						50080, 50084, 50136, 50140, 50144, 50196, 50200, 50204, 50256, 50260, 50264, 50316, 50320, 50324,
						50376, 50380, 50384
					}
				},
				{3, new[] {49728, 49732, 49736, 49740, 49744, 49748, 49752, 49756}}
			});

			// Регистры, которые на приборе не существуют
			NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
			{
				{
					3,
					new[]
					{
						new Range<int>(3, 5), new Range<int>(65, 65), new Range<int>(195, 241), new Range<int>(281, 281),
						new Range<int>(283, 283), new Range<int>(285, 285), new Range<int>(290, 290), new Range<int>(292, 292),
						new Range<int>(294, 294), new Range<int>(299, 299), new Range<int>(301, 301), new Range<int>(303, 303),
						new Range<int>(308, 308), new Range<int>(310, 310), new Range<int>(312, 312), new Range<int>(317, 317),
						new Range<int>(319, 319), new Range<int>(321, 321), new Range<int>(326, 326), new Range<int>(328, 328),
						new Range<int>(330, 330), new Range<int>(335, 335), new Range<int>(337, 337), new Range<int>(339, 339),
						new Range<int>(344, 344), new Range<int>(346, 346), new Range<int>(348, 348), new Range<int>(353, 353),
						new Range<int>(355, 355), new Range<int>(357, 357), new Range<int>(362, 362), new Range<int>(364, 364),
						new Range<int>(366, 366), new Range<int>(371, 371), new Range<int>(373, 373), new Range<int>(375, 375),
						new Range<int>(381, 381), new Range<int>(383, 383), new Range<int>(385, 396), new Range<int>(499, 622),
						new Range<int>(628, 628), new Range<int>(632, 634), new Range<int>(647, 16383),
						new Range<int>(16385, 32767),
						new Range<int>(32770, 32801), new Range<int>(32804, 49759), new Range<int>(49766, 49829),
						new Range<int>(49932, 50189),
						new Range<int>(50192, 50209), new Range<int>(50222, 50223), new Range<int>(50258, 50281)
					}
				},
				{
					4,
					new[]
					{
						new Range<int>(1, 67), new Range<int>(72, 16422), new Range<int>(16424, 32789),
						new Range<int>(32800, 32803),
						new Range<int>(32814, 32817), new Range<int>(32828, 32873), new Range<int>(32880, 49211),
						new Range<int>(49296, 49325),
						new Range<int>(49334, 49341), new Range<int>(49354, 49365), new Range<int>(49378, 49389),
						new Range<int>(49402, 49419),
						new Range<int>(49438, 49443), new Range<int>(49462, 49467), new Range<int>(49486, 49491),
						new Range<int>(49510, 49515),
						new Range<int>(49534, 49539), new Range<int>(49558, 49563), new Range<int>(49582, 49587),
						new Range<int>(49606, 49611),
						new Range<int>(49630, 49635), new Range<int>(49654, 49659), new Range<int>(49678, 49683),
						new Range<int>(49702, 49715),
						new Range<int>(49728, 49775), new Range<int>(49788, 49835), new Range<int>(49848, 49895),
						new Range<int>(49908, 49955),
						new Range<int>(49968, 50015), new Range<int>(50028, 50075), new Range<int>(50088, 50135),
						new Range<int>(50148, 50195),
						new Range<int>(50208, 50255), new Range<int>(50268, 50315), new Range<int>(50328, 50375),
						new Range<int>(50388, 50859)
					}
				}
			});

			#region Настроечные параметры

			// Версия прибора
			DefineSettings(new EquipSettingParam(39500, EquipSettingParamPurposeEnum.All, null, "Version",
				"Версия прибора", EquipSettingParamValueTypeEnum.List))
				.values.Add("Galleza 76.30.00.00", "76.30.00.xx");
			// The serial number setting has no value list. OnProcessEquipSettingResponses stores
			// it in TempData instead of a named settings entry like Version or CrcSettings.
			DefineSettings(new EquipSettingParam(39512, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
				"Заводской номер прибора"));

			// Единицы измерения
			var equipSettingParam = DefineSettings(new EquipSettingParam(39507, EquipSettingParamPurposeEnum.All, null,
				"UnitCode1", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
			// Unit lists use string keys starting at "1". OnProcessEquipSettingResponses stores
			// the raw 39507–39511 value plus one, so a raw 0 ends up as 1, which lines up with the
			// first key.
			equipSettingParam.values.Add("1", "Гкал");
			equipSettingParam.values.Add("2", "ГДж");
			equipSettingParam.values.Add("3", "МВт*ч");
			// equipSettingParam is reassigned to each new DefineSettings result before its labels
			// are added. Each label list therefore attaches to the parameter just defined and
			// never to the previous one.
			equipSettingParam = DefineSettings(new EquipSettingParam(39508, EquipSettingParamPurposeEnum.All, null,
				"UnitCode2", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
			equipSettingParam.values.Add("1", "Гкал/ч");
			equipSettingParam.values.Add("2", "ГДж/ч");
			equipSettingParam.values.Add("3", "МВт");
			equipSettingParam = DefineSettings(new EquipSettingParam(39509, EquipSettingParamPurposeEnum.All, null,
				"UnitCode3", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
			// The volume list has only two entries. OnCheckEquipSettings checks only the lower
			// bound of 1, not that the stored value is one of these keys.
			equipSettingParam.values.Add("1", "м3");
			equipSettingParam.values.Add("2", "л");
			equipSettingParam = DefineSettings(new EquipSettingParam(39510, EquipSettingParamPurposeEnum.All, null,
				"UnitCode4", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
			equipSettingParam.values.Add("1", "МПа");
			equipSettingParam.values.Add("2", "кгс/см2");
			equipSettingParam.values.Add("3", "бар");
			// The pressure list has three keys, like heat and power, while volume and flow have
			// two.
			equipSettingParam = DefineSettings(new EquipSettingParam(39511, EquipSettingParamPurposeEnum.All, null,
				"UnitCode5", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
			equipSettingParam.values.Add("1", "м3/ч");
			equipSettingParam.values.Add("2", "л/мин");

			// Contract hour (39539) and contract day (39540, below) have purpose Equip and no
			// value list. Their values land in settings indexes 6 and 7, which
			// OnCheckEquipSettings requires to be 0–23 and 1–28.
			DefineSettings(new EquipSettingParam(39539, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6",
				"Контрактный час"));
			DefineSettings(new EquipSettingParam(39540, EquipSettingParamPurposeEnum.Equip, null, "UnitCode7",
				"Контрактный день"));

			// контрольная сумма базы
			DefineSettings(new EquipSettingParam(59300, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings",
				"Контрольная сумма базы")).ReadOnly = true;

			// Six SchemeSystemTypeEnum flags are OR-ed into one value, in the same way as
			// Capability.
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS
				| SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			#endregion

			#region Прибор

			// These device-level params belong to no measure system. ContractTime, ContractDay and
			// КС below reuse ids 39539, 39540 and 59300, which are also defined as settings above,
			// so one id serves both roles.
			DefineMeasureParam(new MeasureParam("Time", 39513, CommonParamEnum.DateTime));

			// контрактный час
			DefineMeasureParam(new MeasureParam("ContractTime", 39539, CommonParamEnum.ContractTime));
			// контрактный дата
			DefineMeasureParam(new MeasureParam("ContractDay", 39540, CommonParamEnum.ContractDay));
			// контрольная сумма базы
			DefineMeasureParam(new MeasureParam("КС", 59300, CommonParamEnum.CrcSettings));
			// Температура наружного воздуха
			DefineMeasureParam(new MeasureParam("tнв", 39704, CommonParamEnum.TemperatureOutside));

			// Each per-system register array holds one entry per system and is indexed with iTS -
			// 1. For example, Tnar[1] = 39710 is read for system 2. Tnar, TPit, TOt and TNs step
			// by 5 between systems, while NS, tXV and pXV step by 1.
			int[]
				Tnar = {39705, 39710, 39715},
				NS = {39720, 39721, 39722},
				tXV = {40130, 40131, 40132},
				pXV = {40121, 40122, 40123},
				XVUd_t = {39545, 39546, 39547},
				XVUd_p = {39548, 39549, 39550},
				W_TS = {39650, 39653, 39656},
				W_GV = {39651, 39654, 39657},
				M_TS = {39652, 39655, 39658},
				TPit = {39707, 39712, 39717},
				TOt = {39708, 39713, 39718},
				TNs = {39709, 39714, 39719};

			// These per-channel register tables are indexed [iTS - 1][i - 1]. For example, W[1][2]
			// = 39677 belongs to system 2, channel 3. W, M and V interleave, so 39659, 39660 and
			// 39661 are W, M and V of system 1, channel 1. Q steps by 6 from 46000. t, P and F
			// step by 1.
			int[][]
				W =
				{
					new[] {39659, 39662, 39665, 39668},
					new[] {39671, 39674, 39677, 39680},
					new[] {39683, 39686, 39689, 39692}
				},
				M =
				{
					new[] {39660, 39663, 39666, 39669},
					new[] {39672, 39675, 39678, 39681},
					new[] {39684, 39687, 39690, 39693}
				},
				V =
				{
					new[] {39661, 39664, 39667, 39670},
					new[] {39673, 39676, 39679, 39682},
					new[] {39685, 39688, 39691, 39694}
				},
				Q =
				{
					new[] {46000, 46006, 46012, 46018},
					new[] {46024, 46030, 46036, 46042},
					new[] {46048, 46054, 46060, 46066}
				},
				t =
				{
					new[] {59314, 59315, 59316, 59317},
					new[] {59318, 59319, 59320, 59321},
					new[] {59322, 59323, 59324, 59325}
				},
				P =
				{
					new[] {59302, 59303, 59304, 59305},
					new[] {59306, 59307, 59308, 59309},
					new[] {59310, 59311, 59312, 59313}
				},
				F =
				{
					new[] {59326, 59327, 59328, 59329},
					new[] {59330, 59331, 59332, 59333},
					new[] {59334, 59335, 59336, 59337}
				};

			// регистры Каналов1..9 учета и ПТ,ПР,ПД несистемные
			int[]
				tA_PT_PR_PD =
				{
					39621, 39622, 39623, 39624, 39625, 39626, 39627, 39628, 39629
				},
				P_PT_PR_PD =
				{
					39615, 39616, 39617, 39618, 39619, 39620
				},
				F_PT_PR_PD =
				{
					39630, 39631, 39632, 39633, 39634, 39635, 39636, 39637, 39638
				};

			// A single channel group, number 1 with no flags, holds all twelve channels (three
			// systems × four channels). Channel numbers 1–4 therefore repeat and are told apart
			// only by their measure system.
			var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
			DefineMeasureChannelGroup(mcg);

			// Three systems are built, and each gets its own params and four channels. The upper
			// bound of 3 must match the first dimension of the register arrays above.
			for (int iTS = 1; iTS <= 3; iTS++)
			{
				// Systems are numbered 1–3 and named ТС1–ТС3. OnGetEquipEvents later finds a
				// system by this Number, using the digits parsed from an event group name.
				var mi = new MeasureSystem(iTS, string.Format("ТС{0}", iTS));
				DefineMeasureSystem(mi);

				// Per-system param names end in the system number, so "Tнар2" reads Tnar[1] =
				// 39710. OnDefineTable looks these params up under exactly these names.
				DefineMeasureParam(new MeasureParam(mi, "Tнар" + iTS, Tnar[iTS - 1], CommonParamGroupEnum.TimeWork));
				// Tпит, Tот and Tнс read the TPit, TOt and TNs registers. In archives they become
				// the four Tпр columns together with Tреж.
				DefineMeasureParam(new MeasureParam(mi, "Tпит" + iTS, TPit[iTS - 1],
					CommonParamEnum.TimeIdlePowerLack));
				DefineMeasureParam(new MeasureParam(mi, "Tот" + iTS, TOt[iTS - 1],
					CommonParamGroupEnum.TimeIdleSensorFailure));
				DefineMeasureParam(new MeasureParam(mi, "Tнс" + iTS, TNs[iTS - 1],
					CommonParamGroupEnum.TimeIdleStatusWord));
				// Tреж and all the Tкнс entries below are defined with a param enum or group but
				// no register number.
				DefineMeasureParam(new MeasureParam(mi, "Tреж" + iTS, CommonParamEnum.TimeIdleWorkOutRegim));
				// Tкнс suffixes 1, 2, 13, 14, 26 and 29 are the same numbers as НС bits whose
				// events in OnGetEquipEvents carry related meanings. For example, bit 1 is channel
				// 1 flow above the upper limit, and bit 26 is "t1 - t2 < dtтс". OnDefineTable asks
				// for suffixes 0–31 and gets nothing for the others.
				DefineMeasureParam(new MeasureParam(mi, "Tкнс" + iTS + "_" + 1, CommonParamGroupEnum.TimeGMoreGmax));
				DefineMeasureParam(new MeasureParam(mi, "Tкнс" + iTS + "_" + 2, CommonParamGroupEnum.TimeGLessGmin));
				DefineMeasureParam(new MeasureParam(mi, "Tкнс" + iTS + "_" + 13, CommonParamEnum.TimeGMoreGmaxGVS));
				DefineMeasureParam(new MeasureParam(mi, "Tкнс" + iTS + "_" + 14, CommonParamEnum.TimeGLessGminGVS));
				DefineMeasureParam(new MeasureParam(mi, "Tкнс" + iTS + "_" + 26,
					CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
				DefineMeasureParam(new MeasureParam(mi, "Tкнс" + iTS + "_" + 29,
					CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS));
				// СП and Стат have no register of their own. In archive rows their values are
				// filled by splitting the СП_Стат field in OnMakePresentRowEnd.
				DefineMeasureParam(new MeasureParam(mi, "СП" + iTS, CommonParamEnum.SchemeConsumption));
				// The Стат param is later the key for the Стат event group of this system, so its
				// name must match the "Стат" + iTS lookup further down.
				DefineMeasureParam(new MeasureParam(mi, "Стат" + iTS, CommonParamEnum.StatusWord));
				// НС reads register NS[iTS - 1], with the flag true and binary status-word format.
				// Its bits are named in OnGetEquipEvents.
				DefineMeasureParam(new MeasureParam(mi, "НС" + iTS, NS[iTS - 1], true, StatusWordFormatEnum.Binary,
					CommonParamEnum.StatusWord));
				DefineMeasureParam(new MeasureParam(mi, "tхв" + iTS, tXV[iTS - 1],
					CommonParamEnum.TemperatureColdWater));
				DefineMeasureParam(new MeasureParam(mi, "Pхв" + iTS, pXV[iTS - 1],
					CommonParamEnum.PressureColdWater));
				// tхв.удал and Pхв.удал read the XVUd_t and XVUd_p registers and are tagged with
				// the SetData cold-water enums.
				DefineMeasureParam(new MeasureParam(mi, "tхв.удал" + iTS, XVUd_t[iTS - 1],
					CommonParamEnum.SetDataTemperatureColdWater));
				DefineMeasureParam(new MeasureParam(mi, "Pхв.удал" + iTS, XVUd_p[iTS - 1],
					CommonParamEnum.SetDataPressureColdWater));
				// Wтс and Mтс use CommonParamGroupEnum values, while Wгв uses a CommonParamEnum
				// value.
				DefineMeasureParam(new MeasureParam(mi, "Wтс" + iTS, W_TS[iTS - 1],
					CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam(mi, "Wгв" + iTS, W_GV[iTS - 1],
					CommonParamEnum.ThermalEnergyConsumedGVS));
				DefineMeasureParam(new MeasureParam(mi, "Mтс" + iTS, M_TS[iTS - 1],
					CommonParamGroupEnum.WeightConsumed));

				// каналы
				for (int i = 1; i <= 4; i++)
				{
					// Each channel is tied to system mi and offered eight scheme channel types.
					// Channel numbers restart at 1 for every system.
					var mc = new MeasureChannel(mcg,
						i, string.Format("Канал {0}", i), mi,
						SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
						SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
						SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);

					// The channel is defined before its params, because the params below are
					// constructed with mc.
					DefineMeasureChannel(mc);

					// Channel param names are letter + system + channel, so "W23" reads W[1][2] =
					// 39677. Every part is a single digit, so these three-character names never
					// clash with the two-character t1–t9, P1–P6 and F1–F9 defined after the loop.
					DefineMeasureParam(new MeasureParam(mc, "W" + iTS + i, W[iTS - 1][i - 1],
						CommonParamEnum.ThermalEnergy));
					DefineMeasureParam(new MeasureParam(mc, "M" + iTS + i, M[iTS - 1][i - 1],
						CommonParamEnum.Weight));
					DefineMeasureParam(new MeasureParam(mc, "V" + iTS + i, V[iTS - 1][i - 1],
						CommonParamEnum.Volume));
					// tвз has no register. OnDefineTable turns it into a Celsius field marked for
					// division by 100.
					DefineMeasureParam(new MeasureParam(mc, "tвз" + iTS + i, CommonParamEnum.TemperatureAverage));
					DefineMeasureParam(new MeasureParam(mc, "t" + iTS + i, t[iTS - 1][i - 1],
						CommonParamEnum.Temperature));
					DefineMeasureParam(new MeasureParam(mc, "P" + iTS + i, P[iTS - 1][i - 1],
						CommonParamEnum.Pressure));
					// For example, system 3, channel 4 reads Q[2][3] = 46066.
					DefineMeasureParam(new MeasureParam(mc, "Q" + iTS + i, Q[iTS - 1][i - 1],
						CommonParamEnum.ExpenseWeight));
					DefineMeasureParam(new MeasureParam(mc, "F" + iTS + i, F[iTS - 1][i - 1],
						CommonParamEnum.ExpenseVolume));
				}
			}

			// Каналы1..9
			for (var i = 1; i <= 9; i++)
			{
				// Nine sensor params belong to no system and are named by index alone: t1–t9 and
				// F1–F9 read tA_PT_PR_PD and F_PT_PR_PD at i - 1.
				DefineMeasureParam(new MeasureParam("t" + i, tA_PT_PR_PD[i - 1], CommonParamEnum.Temperature));
				// P_PT_PR_PD has only six registers. The i <= 6 guard keeps i - 1 inside that
				// array, so P7–P9 are never defined.
				if (i <= 6)
					DefineMeasureParam(new MeasureParam("P" + i, P_PT_PR_PD[i - 1], CommonParamEnum.Pressure));
				DefineMeasureParam(new MeasureParam("F" + i, F_PT_PR_PD[i - 1], CommonParamEnum.ExpenseVolume));
			}

			// события теплосистем
			for (int iTS = 1; iTS <= 3; iTS++)
			{
				// The event groups are attached to the Стат and НС params defined in the loop
				// above, looked up by the same names. The group names repeat the param names,
				// which is what OnGetEquipEvents parses to find the system number.
				DefineEquipEventGroup(MeasureParams["Стат" + iTS],
					new EquipEventGroup("Стат" + iTS, BitNumberStyleEnum.BitNumber));
				DefineEquipEventGroup(MeasureParams["НС" + iTS],
					new EquipEventGroup("НС" + iTS, BitNumberStyleEnum.BitNumber));
			}

			#endregion

			#region Станционные архивы

			// Every station archive below is keyed by time. The event journals after them use
			// TableKeyTypeEnum.Index instead.
			const TableKeyTypeEnum tKeyTime = TableKeyTypeEnum.Time;

			// RS232
			DefineTable(new TableInfo(39501, tKeyTime, true, ArchiveTypeEnum.Hour, 1488, 554));
			// Day and month tables get their hour table from Tables[39501] as a second argument,
			// so 39501 must already be defined. Only this RS232 set passes true and 554. The INET
			// and LAN sets pass false and 0.
			DefineTable(new TableInfo(39502, tKeyTime, true, ArchiveTypeEnum.Day, 366, 554),
				Tables[39501]);
			DefineTable(new TableInfo(39503, tKeyTime, true, ArchiveTypeEnum.Month, 48, 554),
				Tables[39501]);

			// INET
			DefineTable(new TableInfo(39504, tKeyTime, false, ArchiveTypeEnum.Hour, 1488, 0));
			// The day and month tables of the first INET set link to hour table 39504.
			// OnDefineTable gives this whole set the per-system columns of system 1 only.
			DefineTable(new TableInfo(39514, tKeyTime, false, ArchiveTypeEnum.Day, 366, 0),
				Tables[39504]);
			DefineTable(new TableInfo(39517, tKeyTime, false, ArchiveTypeEnum.Month, 48, 0),
				Tables[39504]);

			// The second INET set, headed by hour table 39505, is mapped to system 2 in
			// OnDefineTable.
			DefineTable(new TableInfo(39505, tKeyTime, false, ArchiveTypeEnum.Hour, 1488, 0));
			DefineTable(new TableInfo(39515, tKeyTime, false, ArchiveTypeEnum.Day, 366, 0),
				Tables[39505]);
			DefineTable(new TableInfo(39518, tKeyTime, false, ArchiveTypeEnum.Month, 48, 0),
				Tables[39505]);

			// The third INET set, headed by hour table 39506, is mapped to system 3 in
			// OnDefineTable.
			DefineTable(new TableInfo(39506, tKeyTime, false, ArchiveTypeEnum.Hour, 1488, 0));
			DefineTable(new TableInfo(39516, tKeyTime, false, ArchiveTypeEnum.Day, 366, 0),
				Tables[39506]);
			DefineTable(new TableInfo(39519, tKeyTime, false, ArchiveTypeEnum.Month, 48, 0),
				Tables[39506]);

			// LAN
			DefineTable(new TableInfo(39520, tKeyTime, false, ArchiveTypeEnum.Hour, 1488, 0));
			// The LAN set links to hour table 39520. OnDefineTable gives these tables only the
			// common Wсум, Mсум, Статус and tнв columns.
			DefineTable(new TableInfo(39521, tKeyTime, false, ArchiveTypeEnum.Day, 366, 0),
				Tables[39520]);
			DefineTable(new TableInfo(39522, tKeyTime, false, ArchiveTypeEnum.Month, 48, 0),
				Tables[39520]);

			#endregion

			#region Архивы событий

			// Журнал Неисправности
			DefineTable(new TableInfo(39523, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 500, 0));

			// Журнал НС
			DefineTable(new TableInfo(39524, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 500, 0));

			// Журнал Режимов
			DefineTable(new TableInfo(39525, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 500, 0));

			// Журнал Несанкционированного доступа
			DefineTable(new TableInfo(39526, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 100, 0));

			// Журнал Редактирования
			DefineTable(new TableInfo(39527, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 100, 0));

			// Журнал Изменения констант
			DefineTable(new TableInfo(39528, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 0));

			// Журнал Изменения веса
			DefineTable(new TableInfo(39529, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1000, 0));

			#endregion

			#region Данные алгоритма

			// AlgorithmCalcLengthArchiveRow is set to zero for this device.
			AlgorithmCalcLengthArchiveRow = 0;
			// The sums give stage lengths of 177, 177, 177 and 23.
			StageLengthArray = new[] {8 + 164 + 4 + 1, 8 + 164 + 4 + 1, 8 + 164 + 4 + 1, 19 + 4};
			VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
			// The version and serial number positions differ only in their second element: 0 for
			// the version and 1 for the serial number.
			VersionPositions = new[] {255, 0};
			SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
			SerialNumberPositions = new[] {255, 1};

			#endregion
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Maps a version string to group 0 when it is accepted and to -1 otherwise.
		/// OnCheckEquipSettings treats -1 as NoVersion.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			// GetVersionParts is called with 2 and 4 here. A null result skips both tests and
			// returns -1.
			var vParts = EquipTypeInfo.GetVersionParts(version, 2, 4);
			// Only versions whose first two parts are 76 and 30 can pass. Traced: 76, 30, 2 gives
			// 0 by the first test; 76, 30, 9, 68 gives 0 by the second; 76, 30, 5 gives -1; 76,
			// 31, 0 gives -1 without further checks.
			if (vParts != null && vParts[0] == 76 && vParts[1] == 30)
			{
				if (vParts[2] < 3) return 0;
				// Count > 3 is tested before vParts[3] is read, so a three-part version ending in
				// 9 returns -1.
				if (vParts[2] == 9 && vParts.Count > 3 && vParts[3] == 68) return 0;
			}

			return -1;
		}

		/// <summary>
		/// Checks the settings that OnProcessEquipSettingResponses filled in and returns all
		/// failures OR-ed into one flags value.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
			EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// The result starts at Ok and flags are OR-ed in, so several problems show together.
			// For example, an unknown version plus contract hour 24 gives NoVersion | NoSettings.
			// Repeated NoSettings failures leave a single flag set.
			var result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;
			// Any unit value below 1 counts as missing. A stored 1 comes from a raw 0, because the
			// response handler adds one.
			if (equipSettings.Units1 < 1 || equipSettings.Units2 < 1 || equipSettings.Units3 < 1 ||
				equipSettings.Units4 < 1 || equipSettings.Units5 < 1)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			// Index 6 is the contract hour from 39539. Values 0 through 23 pass, so 0 is valid and
			// 24 fails.
			if (equipSettings[6] < 0 || equipSettings[6] > 23)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			// Index 7 is the contract day from 39540. Values 1 through 28 pass, so 0 and 29–31
			// fail.
			if (equipSettings[7] < 1 || equipSettings[7] > 28)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// Copies device answers into EquipSettingsInfo by ParamId. Ids not listed here are skipped
		/// silently. Each of the nine ids handled matches a setting defined in the constructor.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
			List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (var resp in responses)
			{
				// Each response is parsed with ResponseData.Parse, and only its first value is
				// used.
				var data = ResponseData.Parse(resp);
				switch (resp.ParamId)
				{
					case 39500:
						// Version is stored as the raw string. OnGetVersionGroup and
						// OnGetTableCreatingRowTime split it into numeric parts.
						esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
						break;
					case 39512:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
						break;
					case 39507:
					case 39508:
					case 39509:
					case 39510:
					case 39511:
						// Subtracting 39506 maps 39507–39511 to indexes 1–5, and the value is
						// stored one higher than the raw number. For example, a raw "0" at 39508
						// becomes index 2 = 1. int.Parse throws on a non-numeric value, and that
						// stops the loop over the remaining responses.
						esProcessInfo.EquipSettingsInfo[resp.ParamId - 39506] = int.Parse(data.Values[0]) + 1;
						break;
					case 39539: // контрактный час
						// The contract hour is stored as read, with no offset, unlike the unit
						// codes.
						esProcessInfo.EquipSettingsInfo[6] = int.Parse(data.Values[0]);
						break;
					case 39540: // контрактный день
						// The contract day is also stored as read. The range check 1–28 happens in
						// OnCheckEquipSettings.
						esProcessInfo.EquipSettingsInfo[7] = int.Parse(data.Values[0]);
						break;
					case 59300: // КС
						// The database checksum is kept as its raw string.
						esProcessInfo.EquipSettingsInfo["CrcSettings"] = data.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// Gives hourly tables an extra hour beyond DefaultCreatingRowTime for one version variant.
		/// It returns null in every other case.
		/// </summary>
		protected override TimeSpan? OnGetTableCreatingRowTime(TableInfo tableInfo, ObvaTo.Data.Transport.EquipDef equipDef)
		{
			// A null equipDef yields a null version, and the whitespace check below then skips the
			// version test.
			var eVersion = equipDef == null ? null : equipDef.Settings["Version"];

			// Only tables whose Span equals the hour archive span are considered, so day and month
			// tables, and a null tableInfo, always get null.
			if (tableInfo != null && tableInfo.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour] &&
				!StringHelper.IsNullOrWhiteSpace(eVersion))
			{
				// Here GetVersionParts is called with 4 and 4, unlike the 2 and 4 used in
				// OnGetVersionGroup.
				var vParts = EquipTypeInfo.GetVersionParts(eVersion, 4, 4);
				// The third and fourth version parts must be 2 and 64. For example, with
				// DefaultCreatingRowTime D, such a version yields 1 h + D for an hourly table.
				if (vParts != null && vParts[2] == 2 && vParts[3] == 64)
					return TimeSpan.FromHours(1) + DefaultCreatingRowTime;
			}

			return null;
		}

		/// <summary>
		/// Builds the column list for each time-keyed archive table. Index-keyed event journals
		/// fall through without changes. Three flags chosen by table id decide which column blocks
		/// are added, and from/to select which systems get per-system columns.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			if (args.Table.KeyType == TableKeyTypeEnum.Time)
			{
				// haveArchID numbers the per-system names and adds Time_n columns. haveTempParams
				// adds the per-system block. haveECount adds the common totals, Статус and tнв.
				bool haveArchID = false, haveTempParams = false, haveECount = false;
				// The defaults from = 1 and to = 3 cover all three systems. The INET cases narrow
				// both to a single system.
				var from = 1;
				var to = 3;

				// RS232 tables (39501–39503) get every block for systems 1–3 with numbered names.
				// Each INET set gets the per-system block for one system without numbers. LAN
				// tables get only the common block. Any other time-keyed id keeps every flag false
				// and gets just the Time column.
				switch (args.Table.ParamId)
				{
					case 39501:
					case 39502:
					case 39503:
						haveArchID = haveECount = haveTempParams = true;
						break;
					case 39504:
					case 39514:
					case 39517:
						haveTempParams = true;
						from = to = 1;
						break;
					case 39505:
					case 39515:
					case 39518:
						haveTempParams = true;
						from = to = 2;
						break;
					case 39506:
					case 39516:
					case 39519:
						haveTempParams = true;
						// The third INET set maps to system 3. The id pairing follows how the
						// constructor linked 39516 and 39519 to hour table 39506.
						from = to = 3;
						break;
					case 39520:
					case 39521:
					case 39522:
						haveECount = true;
						break;
				}

				// время
				args.Fields.Add(new TableFieldInfo("Time", typeof(DateTime)));

				// Wсум and Mсум are created without a measure param, unlike most columns, and use
				// gigacalorie and ton units.
				if (haveECount)
				{
					args.DefineMakeTotal(new TableFieldInfo("Wсум", MeasureUnitTypeEnum.GigaCalorie));
					args.DefineMakeTotal(new TableFieldInfo("Mсум", MeasureUnitTypeEnum.Ton));

					// статус
					args.Fields.Add(new TableFieldInfo("Статус"));

					// Outside temperature comes from MeasureParams["tнв"] and is marked for
					// division by 100, the same conversion used for the channel temperatures.
					args.Fields.Add(new TableFieldInfo(MeasureParams["tнв"], "tнв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100)));
				}

				// теплосистемы
				if (haveTempParams)
					for (int iTS = from; iTS <= to; iTS++)
					{
						// With haveArchID the system number goes into field names, so table 39501
						// has "Tнар2". Without it (the INET tables) names carry no number, so
						// table 39505 names system 2's column "Tнар" while still reading
						// MeasureParams["Tнар2"].
						string tsNum = haveArchID ? iTS.ToString() : string.Empty;

						// Only RS232 rows get a per-system Time_n column, and it carries
						// IsNoEquipDataSkip.
						if (haveArchID)
							args.Fields.Add(new TableFieldInfo("Time_" + tsNum, TableFieldDataType.DateTime) {IsNoEquipDataSkip = true});

						// Run time and the four idle times below go through DefineMakeTotal in
						// minutes. The idle times are named Tпр + system + 1..4, for example
						// "Tпр23" for Tнс of system 2.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар" + iTS], "Tнар" + tsNum,
							MeasureUnitTypeEnum.Minute));

						// Время простоя ТС
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпит" + iTS],
							"Tпр" + tsNum + "1", MeasureUnitTypeEnum.Minute));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tот" + iTS],
							"Tпр" + tsNum + "2", MeasureUnitTypeEnum.Minute));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс" + iTS],
							"Tпр" + tsNum + "3", MeasureUnitTypeEnum.Minute));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tреж" + iTS],
							"Tпр" + tsNum + "4", MeasureUnitTypeEnum.Minute));

						// Время контроля НС ТС
						string _1 = haveArchID ? "_" : string.Empty;
						// All 32 Tкнс columns are added even though the constructor defines only
						// suffixes 1, 2, 13, 14, 26 and 29. For the others TryGetValue leaves
						// mpTkns null, and the field is still created with a null param.
						for (int i = 0; i <= 31; i++)
						{
							MeasureParam mpTkns;
							MeasureParams.TryGetValue("Tкнс" + iTS + "_" + i, out mpTkns);
							// _1 inserts an underscore only in numbered names, so RS232 gives
							// "Tкнс2_13" and INET gives "Tкнс13".
							args.DefineMakeTotal(new TableFieldInfo(mpTkns, "Tкнс" + tsNum + _1 + i,
								MeasureUnitTypeEnum.Minute));
						}

						// СП_Стат is a raw UInt32 column. OnMakePresentRowEnd splits it into the
						// СП and Стат columns added right after it, and it finds them by name in
						// the same row.
						args.Fields.Add(new TableFieldInfo("СП_Стат" + tsNum, TableFieldDataType.UInt32));

						// СП is added with Fields.Add, while Стат and НС below go through
						// DefineEventPair, each with the param the constructor used for its event
						// group.
						args.Fields.Add(new TableFieldInfo(MeasureParams["СП" + iTS], "СП" + tsNum,
							TableFieldDataType.None, TableFieldDataType.UInt32));
						args.DefineEventPair(new TableFieldInfo(MeasureParams["Стат" + iTS], "Стат" + tsNum,
							TableFieldDataType.None, TableFieldDataType.UInt32));
						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + iTS], "НС" + tsNum,
							TableFieldDataType.UInt32));

						// приходы ТС, ГВ
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wтс" + iTS], "Wтс" + tsNum,
							MeasureUnitTypeEnum.GigaCalorie));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wгв" + iTS], "Wгв" + tsNum,
							MeasureUnitTypeEnum.GigaCalorie));

						// приход ТС по массе
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mтс" + iTS], "Mтс" + tsNum,
							MeasureUnitTypeEnum.Ton));

						// For every channel 1–4 this adds the W, M and V totals and the tвз, t and
						// P readings. Names follow the param scheme with the system digit dropped
						// for INET tables.
						for (var i = 1; i <= 4; i++)
						{
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W" + iTS + i], "W" + tsNum + i,
								MeasureUnitTypeEnum.GigaCalorie));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + iTS + i], "M" + tsNum + i,
								MeasureUnitTypeEnum.Ton));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + iTS + i], "V" + tsNum + i,
								MeasureUnitTypeEnum.MeterCubic));
							// tвз and t are marked for division by 100, so a raw 2150 would show
							// as 21.5 °C.
							args.Fields.Add(new TableFieldInfo(MeasureParams["tвз" + iTS + i],
								"tвз" + tsNum + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100)));
							args.Fields.Add(new TableFieldInfo(MeasureParams["t" + iTS + i],
								"t" + tsNum + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100)));
							// The pressure divisor comes from ZeroValue_1_000 rather than a
							// literal.
							args.Fields.Add(new TableFieldInfo(MeasureParams["P" + iTS + i],
								"P" + tsNum + i, MeasureUnitTypeEnum.MegaPascal,
								new ConvertInfo(ConvertTypeEnum.Divide, EquipTypeInfo_TSRV_024.ZeroValue_1_000)));
						}

						// The cold-water temperature closes each system's block and uses the same
						// division by 100.
						args.Fields.Add(new TableFieldInfo(MeasureParams["tхв" + iTS], "tхв" + tsNum,
							MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100)));
					}
			}
		}

		/// <summary>
		/// Splits each packed СП_Стат value in a finished row. The low four bits go to СП and the
		/// rest to Стат. For example, 0x0123 gives СП = 0x0003 and Стат = 0x0120.
		/// </summary>
		internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
		{
			// разбиваем регистры СПСтат
			foreach (var presentField in
				args.Fields.Values.Where(it => it.Field.Name.StartsWith("СП_Стат")))
			{
				// Remove(0, 7) drops the seven characters of "СП_Стат" and leaves the system
				// suffix. That suffix is "2" in RS232 rows and empty in INET rows, so the targets
				// are "СП2"/"Стат2" or "СП"/"Стат".
				var num = presentField.Field.Name.Remove(0, 7);
				// A missing packed value clears both targets, so no stale value survives from an
				// earlier stage.
				if (presentField.Value == null)
				{
					args.Fields[string.Format("СП{0}", num)].Value = null;
					args.Fields[string.Format("Стат{0}", num)].Value = null;
				}
				else
				{
					// Convert.ToUInt32 accepts any convertible numeric value. The & 0x000F mask
					// keeps bits 0–3.
					args.Fields[string.Format("СП{0}", num)].Value =
						Convert.ToUInt32(presentField.Value) & 0x000F;
					// & 0xFFF0 clears the СП nibble and keeps bits 4–15. Bits above 15 are dropped
					// too.
					args.Fields[string.Format("Стат{0}", num)].Value =
						Convert.ToUInt32(presentField.Value) & 0xFFF0;
				}
			}
		}

		/// <summary>
		/// For archived (not current) Стат values of type uint, builds the event bit set from the
		/// value with the СП bits cleared. Every other case returns null.
		/// </summary>
		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup,
			object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
		{
			if (!isCurrentValue && equipEventGroup.Name.StartsWith("Стат") && val is uint)
			{
				// Masking with 0xFFF0 keeps bits 4–15. For example, 0x0013 becomes 0x0010, so only
				// bit 4, "Запрет работы теплосистемы", is set.
				var _val = (uint)val & 0xFFF0;

				// BitConverter.GetBytes returns four bytes in machine byte order, and BitArray
				// numbers bits from the lowest bit of the first byte. On little-endian machines
				// array bit n is value bit n, which matches the bit numbers used in
				// OnGetEquipEvents.
				return new EquipEventBitNumberGroup(equipEventGroup,
					new BitNumberArray(new System.Collections.BitArray(BitConverter.GetBytes(_val))));
			}

			return null;
		}

		/// <summary>
		/// Names the bits of each Стат and НС event group and attaches common meanings to some of
		/// them. Groups with other names are left untouched.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name.StartsWith("Стат") || args.EquipEventGroup.Name.StartsWith("НС"))
			{
				// Remove(0, 4) strips "Стат" and Remove(0, 2) strips "НС", so "Стат3" and "НС3"
				// both give 3. int.Parse throws if the suffix is not a number.
				var sysNumber = args.EquipEventGroup.Name.StartsWith("Стат") ? int.Parse(args.EquipEventGroup.Name.Remove(0, 4)) : int.Parse(args.EquipEventGroup.Name.Remove(0, 2));
				// First throws when no measure system has that number. The constructor creates
				// only systems 1–3.
				var ms = this.MeasureSystems.First(c => c.Number == sysNumber);
				// Channels are keyed by Number, which is 1–4 within a system. ToDictionary would
				// throw on a repeated number.
				var channels = ms.Channels.ToDictionary(c => c.Number);

				if (args.EquipEventGroup.Name.StartsWith("Стат"))
				{
					// Стат bits start at 4, because bits 0–3 are the СП nibble that
					// OnGetEquipGroupValues and OnMakePresentRowEnd mask off. Bit 7 gets no event.
					args.DefineEquipEvent(4, "Запрет работы теплосистемы");
					args.DefineEquipEvent(5, "Запрет счета по теплосистеме, останов либо программный, либо по реверсу");
					// Only bit 6 of Стат carries a common meaning, a system failure tied to ms.
					args.DefineEquipEvent(6, "Неверная конфигурация по теплосистеме")
						.DefineMeaning(CommonEventTypeEnum.Failure_System, ms);
					args.DefineEquipEvent(8, "Состояние сигнала СИГНАЛИЗАЦИЯ 1");
					args.DefineEquipEvent(9, "Состояние сигнала СИГНАЛИЗАЦИЯ 2");
					args.DefineEquipEvent(10, "Состояние сигнала СИГНАЛИЗАЦИЯ 3");
					args.DefineEquipEvent(11, "Состояние сигнала переключения по реверсу зафиксировано");
					args.DefineEquipEvent(12, "Останов счета по теплосистеме при срабатывании НС с реакцией - \"Останов ТС\"");
					args.DefineEquipEvent(13, "Переход на договор по теплосистеме при срабатывании НС с реакцией - \"переход на договор\"");
					args.DefineEquipEvent(14, "Останов тепла при срабатывании НС с реакцией - \"Останов  тепла\" в пользовательской схеме");
					args.DefineEquipEvent(15, "Останов ГВС при срабатывании НС с реакцией - \"Останов  ГВС\" в пользовательской схеме");
				}
				else if (args.EquipEventGroup.Name.StartsWith("НС"))
				{
					// Bit 0 is the power failure and has no channel attached.
					args.DefineEquipEvent(0, "Сбой по питанию (отказ ЭП)")
						.DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
					// Channel i owns bits (i - 1) * 6 + 1 through (i - 1) * 6 + 6. That gives
					// channel 1 bits 1–6, channel 2 bits 7–12, channel 3 bits 13–18 and channel 4
					// bits 19–24.
					for (var i = 1; i <= 4; i++)
					{
						// channels[i].Number equals i here, so the labels read ТР1 to ТР4.
						args.DefineEquipEvent(((i - 1) * 6) + 1, $"ТР{channels[i].Number}. Расход больше верхнего предела")
							.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[i]);
						args.DefineEquipEvent(((i - 1) * 6) + 2, $"ТР{channels[i].Number}. Расход меньше нижнего предела")
							.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[i]);
						// The cut-off bit of each channel is defined without a common meaning.
						args.DefineEquipEvent(((i - 1) * 6) + 3, $"ТР{channels[i].Number}. Расход меньше или равен отсечке");
						args.DefineEquipEvent(((i - 1) * 6) + 4, $"ТР{channels[i].Number}. Ошибка на линии импульсов объема (отказ ПР)")
							.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[i]);
						args.DefineEquipEvent(((i - 1) * 6) + 5, $"ТР{channels[i].Number}. Отказ датчика температуры")
							.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[i]);
						args.DefineEquipEvent(((i - 1) * 6) + 6, $"ТР{channels[i].Number}. Отказ датчика давления")
							.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[i]);
					}

					// Bits 25–30 compare channel pairs: 25–27 use channels 1 and 2, and 28–30 use
					// channels 3 and 4. Both channels of the pair are passed to DefineMeaning.
					args.DefineEquipEvent(25, "G2 > Кпр*G1")
						.DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[1], channels[2]);
					args.DefineEquipEvent(26, "t1 - t2 < dtтс")
						.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, channels[1], channels[2]);
					// Bits 27 and 30 are only named and get no meaning. Bit 31 is not defined at
					// all.
					args.DefineEquipEvent(27, "G1 < G2 < Кпр*G1");
					args.DefineEquipEvent(28, "G4 > Кпр*G3")
						.DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[3], channels[4]);
					args.DefineEquipEvent(29, "t3 - t4 < dtтс")
						.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, channels[3], channels[4]);
					args.DefineEquipEvent(30, "G3 < G4 < Кпр*G3");
				}
			}
		}

		/// <summary>
		/// Attaches display labels or format functions to parameter ids. One call covers several
		/// ids that share a list, such as the copies of a setting for the three systems or for each
		/// sensor.
		/// </summary>
		protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
		{
			// 39532 is the id that OnDefineEquipDatabaseParams names "1: Скорость".
			args.Define(39532)
				.DefineValues("1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200");
			args.Define(39723)
				.DefineValues("Нет", "Да");
			args.Define(39724, 39725)
				.DefineValues("Пустой", "Универс.вых.", "Токовый", "Дискретный");
			// Repeated labels such as the two "Отключен" entries are kept, so each later label
			// stays at its position in the list.
			args.Define(39726, 39727, 39728, 39729, 39730, 39731, 39732, 39733, 39734)
				.DefineValues("Отключен", "Логический", "Отключен", "Частотный", "Отсутствует");
			args.Define(39735, 39736, 39737, 39738, 39739, 39740, 39741, 39742, 39743).DefineValues("Низкий", "Высокий");
			// The labels follow the pattern system digit plus quantity and channel, covering all
			// three systems. "Нет" comes first.
			args.Define(39744, 39745, 39746, 39747, 39748, 39749, 39750, 39751, 39752)
				.DefineValues("Нет", "1G1", "1G2", "1G3", "1G4", "1G1-1G2", "1G3-1G4", "1t1", "1t2", "1t3", "1t4", "1t1-1t2", "1t3-1t4", "1P1", "1P2", "1P3", "1P4", "2G1", "2G2", "2G3", "2G4", "2G1-2G2", "2G3-2G4", "2t1", "2t2", "2t3", "2t4", "2t1-2t2", "2t3-2t4", "2P1", "2P2", "2P3", "2P4", "3G1", "3G2", "3G3", "3G4", "3G1-3G2", "3G3-3G4", "3t1", "3t2", "3t3", "3t4", "3t1-3t2", "3t3-3t4", "3P1", "3P2", "3P3", "3P4");
			args.Define(39753, 39754, 39755, 39756, 39757, 39758, 39759, 39760, 39761)
				.DefineValues("Нет");
			args.Define(39762, 39763, 39764, 39765, 39766, 39767, 39768, 39769, 39770)
				.DefineValues("Нет", "1G1>1G2", "1G1<1G2", "1G3>1G4", "1G3<1G3", "1G1>Конст1", "1G1<Конст1",
					"1G2>Конст1", "1G2<Конст1", "1G3>Конст1", "1G3<Конст1", "1G4>Конст1", "1G4<Конст1", "1G1-1G2>Конс1",
					"1G1-1G2<Конс1", "1G3-1G4>Конс1", "1G3-1G4<Конс1", "1t1>1t2", "1t1<1t2", "1t3>1t4", "1t3<1t4",
					"1t1>Конст1", "1t1<Конст1", "1t2>Конст1", "1t2<Конст1", "1t3>Конст1", "1t3<Конст1", "1t4>Конст1",
					"1t4<Конст1", "1t1-1t2>Конс1", "1t1-1t2<Конс1", "1t3-1t4>Конс1", "1t3-1t4<Конс1", "1P1>1P2",
					"1P1<1P2", "1P3>1P4", "1P3<1P4", "2G1>2G2", "2G1<2G2", "2G3>2G4", "2G3<2G3", "2G1>Конст2",
					"2G1<Конст2", "2G2>Конст2", "2G2<Конст2", "2G3>Конст2", "2G3<Конст2", "2G4>Конст2", "2G4<Конст2",
					"2G1-2G2>Конс2", "2G1-2G2<Конс2", "2G3-2G4>Конс2", "2G3-2G4<Конс2", "2t1>2t2", "2t1<2t2", "2t3>2t4",
					"2t3<2t4", "2t1>Конст2", "2t1<Конст2", "2t2>Конст2", "2t2<Конст2", "2t3>Конст2", "2t3<Конст2",
					"2t4>Конст2", "2t4<Конст2", "2t1-2t2>Конс2", "2t1-2t2<Конс2", "2t3-2t4>Конс2", "2t3-2t4<Конс2",
					"2P1>2P2", "2P1<2P2", "2P3>2P4", "2P3<2P4", "3G1>3G2", "3G1<3G2", "3G3>3G4", "3G3<3G3",
					"3G1>Конст3", "3G1<Конст3", "3G2>Конст3", "3G2<Конст3", "3G3>Конст3", "3G3<Конст3", "3G4>Конст3",
					"3G4<Конст3", "3G1-3G2>Конс3", "3G1-3G2<Конс3", "3G3-3G4>Конс3", "3G3-3G4<Конс3", "3t1>3t2",
					"3t1<3t2", "3t3>3t4", "3t3<3t4", "3t1>Конст3", "3t1<Конст3", "3t2>Конст3", "3t2<Конст3",
					"3t3>Конст3", "3t3<Конст3", "3t4>Конст3", "3t4<Конст3", "3t1-3t2>Конс3", "3t1-3t2<Конс3",
					"3t3-3t4>Конс3", "3t3-3t4<Конс3", "3P1>3P2", "3P1<3P2", "3P3>3P4", "3P3<3P4", "tнв<Конст1",
					"tнв<Конст2", "tнв<Конст3", "1G1+1G2<Конс1", "1G3+1G4<Конс1", "2G1+2G2<Конс2", "2G3+2G4<Конс2",
					"3G1+3G2<Конс3", "3G3+3G4<Конс3");
			args.Define(39781)
				.DefineValues("нет перевода", "стандартный", "пользоват.");
			args.Define(39782)
				.DefineValues("Вкл.", "Откл.");
			args.Define(39785, 39786, 39787, 39788, 39789, 39790, 39791, 39792, 39793, 39794, 39795, 39796)
				.DefineValues("Откл.", "Вкл.");
			// The ids for all nine sensors are listed in one call, in two interleaved groups
			// stepping by 4.
			args.Define(39797, 39801, 39805, 39809, 39813, 39817, 39821, 39825, 39829, 39798, 39802, 39806, 39810,
					39814, 39818, 39822, 39826, 39830)
				.DefineValues("Откл", "Вкл");
			args.Define(39799, 39803, 39807, 39811, 39815, 39819, 39823, 39827, 39831)
				.DefineValues("Адаптивно", "По времени");
			args.Define(39800, 39804, 39808, 39812, 39816, 39820, 39824, 39828, 39832)
				.DefineValues("Низкий", "Высокий");
			args.Define(39834, 39838, 39842, 39846, 39850, 39854)
				.DefineValues("Вкл.", "Откл.");
			// These current-range ids step by 4 from 39835, the same ids named "Диап.I
			// ПД1"–"Диап.I ПД6" in OnDefineEquipDatabaseParams.
			args.Define(39835, 39839, 39843, 39847, 39851, 39855).DefineValues("Пользоват.", "4-20 мА", "0-5 мА",
				"0-20 мА");
			args.Define(39836, 39840, 39844, 39848, 39852, 39856).DefineValues("Пользоват.", "0-0.1 МПа", "0-0.16 МПа",
				"0-0.25 МПа", "0-0.4 МПа", "0-0.6 МПа", "0-0.63 МПа", "0-1.0 МПа", "0-1.6 МПа", "0-2.5 МПа",
				"0-4.0 МПа", "0-6.0 МПа", "0-6.3 МПа", "0-10.0 МПа");
			args.Define(39858, 39862, 39866, 39870, 39874, 39878, 39882, 39886, 39890)
				.DefineValues("Вкл.", "Откл.");
			args.Define(39859, 39863, 39867, 39871, 39875, 39879, 39883, 39887, 39891)
				.DefineValues("ТС-ГВ", "ТС-ХВ", "ТС-НВ");
			args.Define(39860, 39864, 39868, 39872, 39876, 39880, 39884, 39888, 39892).DefineValues("Pt100/1.3850",
				"100П/1.3910", "Pt500/1.3850", "500П/1.3910", "Pt1000/1.3850", "1000П/1.3910", "Pt100/a=0.00385",
				"100П/а=0.00391", "Pt500/а=0.00385", "500П/а=0.00391", "Pt1000/а=0.00385", "1000П/а=0.00391");
			args.Define(39894, 39896, 39898, 39900, 39902, 39904, 39906, 39908, 39910)
				.DefineValues("Вкл.", "Откл.");
			// These unit lists give labels only, while the constructor's settings lists for the
			// same ids use keys "1" upward.
			args.Define(39507)
				.DefineValues("Гкал", "ГДж", "МВт*ч");
			args.Define(39508)
				.DefineValues("Гкал/ч", "ГДж/ч", "МВт");
			args.Define(39509)
				.DefineValues("м3", "л");
			args.Define(39510)
				.DefineValues("МПа", "кгс/см2", "бар");
			args.Define(39511)
				.DefineValues("м3/ч", "л/мин");
			args.Define(39911)
				.DefineValues("не задан", "W1c", "W1c+W2c", "W1c+W2c+W3c", "W1c+W3c", "W2c+W3c");
			args.Define(39912)
				.DefineValues("не задан", "M1c", "M1c+M2c", "M1c+M2c+M3c", "M1c+M3c", "M2c+M3c");
			args.Define(39913)
				.DefineValues("Откл", "Вкл");
			args.Define(39914)
				.DefineValues("...", "Сброс");
			// The same scheme label list is repeated for 46082–46084 further down, which are the
			// ids named "Схема" for each system.
			args.Define(39533, 39534, 39535).DefineValues("ТС откл.", "А22-22", "А23-10", "А32-00", "А11-12", "А23-11",
				"А24-22", "А23-12", "А23-00", "А42-00", "А52-00", "Пользов.");
			args.Define(39536, 39537, 39538)
				.DefineValues("Нет", "1", "2", "3", "4");
			args.Define(39915, 39920, 39925)
				.DefineValues("Стоп", "Пуск");
			args.Define(39916, 39921, 39926)
				.DefineValues("...", "сброс");
			args.Define(39917, 39922, 39927)
				.DefineValues("...", "сброс");
			args.Define(39918, 39923, 39928)
				.DefineValues("Откл", "Вкл");
			args.Define(39919, 39924, 39929)
				.DefineValues("Запрет", "Разреш");
			// The first ten labels are "нет", so "не задан" is the eleventh label in the list.
			args.Define(39930, 39931, 39932).DefineValues("нет", "нет", "нет", "нет", "нет", "нет", "нет", "нет",
				"нет", "нет", "не задан", "W1", "W1+W2", "W1-W2", "W1+W2+W3", "W1-W2+W3", "W1+W2-W3", "W1-W2-W3",
				"W1+W2+W3+W4", "W1-W2+W3+W4", "W1+W2-W3+W4", "W1-W2-W3+W4", "W1+W2+W3-W4", "W1-W2+W3-W4",
				"W1+W2-W3-W4", "W1-W2-W3-W4", "M1(h1-h2)", "M2(h1-h2)", "M1(h1-h2)+M3h4", "M2(h1-h2)+M3h4",
				"M1h2+M3h4", "M1h2-M3h4");
			args.Define(39933, 39934, 39935).DefineValues("нет", "нет", "нет", "нет", "нет", "не задан", "W3",
				"W3-W4", "W3+W4", "W1-W2", "W1+W2", "W1+W2+W3", "W1-W2+W3", "W1+W-W3", "W1-W2-W3", "W2+W3+W4", "W2-W3+W4",
				"W2+W3-W4", "W2-W3-W4", "W1+W2+W3+W4", "W1+W2-W3+W4", "W1+W2+W3-W4", "W1+W2-W3-W4", "W1-W2+W3+W4",
				"W1-W2-W3+W4", "W1-W2+W3-W4", "W1-W2-W3-W4");
			args.Define(39936, 39942, 39950, 39956).DefineValues("Нет", "Да");
			args.Define(39937, 39943, 39951, 39957)
				.DefineValues("Откл", "Вкл");
			args.Define(39938, 39944, 39952, 39958).DefineValues("tдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "ПТ5", "ПТ6",
				"tхв");
			args.Define(39939, 39945, 39953, 39959).DefineValues("Pдог", "ПД1", "ПД2", "ПД3", "ПД4", "ПД5", "ПД6",
				"Pхв");
			args.Define(39940, 39946, 39954, 39960).DefineValues("Qдог", "ПР1", "ПР2", "ПР3", "ПР4", "ПР5", "ПР6",
				"ПР7", "ПР8", "ПР9");
			args.Define(39941, 39947, 39955, 39961)
				.DefineValues("Откл", "Вкл");
			args.Define(39962, 39968, 39974, 39980).DefineValues("Нет", "Да");
			args.Define(39963, 39969, 39975, 39981)
				.DefineValues("Откл", "Вкл");
			args.Define(39964, 39970, 39976, 39982).DefineValues("tдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "ПТ5", "ПТ6",
				"tхв");
			args.Define(39965, 39971, 39977, 39983).DefineValues("Pдог", "ПД1", "ПД2", "ПД3", "ПД4", "ПД5", "ПД6",
				"Pхв");
			args.Define(39966, 39972, 39978, 39984).DefineValues("Qдог", "ПР1", "ПР2", "ПР3", "ПР4", "ПР5", "ПР6",
				"ПР7", "ПР8", "ПР9");
			args.Define(39967, 39973, 39979, 39985)
				.DefineValues("Откл", "Вкл");
			args.Define(39986, 39992, 39998, 40004).DefineValues("Нет", "Да");
			args.Define(39987, 39993, 39999, 40005)
				.DefineValues("Откл", "Вкл");
			args.Define(39988, 39994, 40000, 40006).DefineValues("tдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "ПТ5", "ПТ6",
				"tхв");
			args.Define(39989, 39995, 40001, 40007).DefineValues("Pдог", "ПД1", "ПД2", "ПД3", "ПД4", "ПД5", "ПД6",
				"Pхв");
			args.Define(39990, 39996, 40002, 40008).DefineValues("Qдог", "ПР1", "ПР2", "ПР3", "ПР4", "ПР5", "ПР6",
				"ПР7", "ПР8", "ПР9");
			args.Define(39991, 39997, 40003, 40009)
				.DefineValues("Откл", "Вкл");
			// These 96 ids (40010–40105) are three runs of 32. OnDefineEquipDatabaseParams names
			// them as the reaction types for НС0–НС31 in ТС1, ТС2 and ТС3.
			args.Define(40010, 40011, 40012, 40013, 40014, 40015, 40016, 40017, 40018, 40019, 40020, 40021, 40022,
					40023, 40024, 40025, 40026, 40027, 40028, 40029, 40030, 40031, 40032, 40033, 40034, 40035, 40036,
					40037, 40038, 40039, 40040, 40041, 40042, 40043, 40044, 40045, 40046, 40047, 40048, 40049, 40050,
					40051, 40052, 40053, 40054, 40055, 40056, 40057, 40058, 40059, 40060, 40061, 40062, 40063, 40064,
					40065, 40066, 40067, 40068, 40069, 40070, 40071, 40072, 40073, 40074, 40075, 40076, 40077, 40078,
					40079, 40080, 40081, 40082, 40083, 40084, 40085, 40086, 40087, 40088, 40089, 40090, 40091, 40092,
					40093, 40094, 40095, 40096, 40097, 40098, 40099, 40100, 40101, 40102, 40103, 40104, 40105).DefineValues(
					"Останов ТС", "Реакция 1", "Реакция 2", "Реакция 3", "Реакция 4", "Реакция 5", "Реакция 6",
					"Реакция 7", "Реакция 8", "Реакция 9");
			args.Define(46072, 46074, 46076).DefineValues("откл.", "вкл.");
			args.Define(46073, 46075, 46077).DefineValues("нет", "Напр.пот.", "Охрана", "Пож.сигн.", "Контр.пит.ПР1",
				"Контр.пит.ПР2", "Контр.пит.ПР3", "Контр.пит.ПР4", "Контр.пит.ПР5", "Контр.пит.ПР6");
			args.Define(284015, 284017, 284019).DefineValues("без Откл", "по реле");
			args.Define(284016, 284018, 284020).DefineValues("Нет сигн.", "Сигнал", "Нет сигн+G2>0", "Сигнал+G2>0");
			args.Define(40106, 40107, 40108)
				.DefineValues("Откл", "Вкл");
			args.Define(284293)
				.DefineValues("Выкл.", "Вкл.");
			args.Define(39542)
				.DefineValues("нет", "двунапр.", "однонап.");
			args.Define(39543)
				.DefineValues("прямое", "модем");
			args.Define(284296)
				.DefineValues("RTU", "ASCII");
			args.Define(284299)
				.DefineValues("Выкл", "Вкл");
			args.Define(40109, 40110, 40111, 40112, 40113, 40114, 40115, 40116, 40117).DefineValues("выбрать...",
				"ЭР420/10", "ЭР420/15", "ЭР420/20", "ЭР420/25", "ЭР420/32", "ЭР420/40", "ЭР420/50", "ЭР420/65",
				"ЭР420/80", "ЭР420/100", "ЭР420/150", "ЭР420/200", "ЭР420/300", "ЭР430/10", "ЭР430/15", "ЭР430/20",
				"ЭР430/25", "ЭР430/32", "ЭР430/40", "ЭР430/50", "ЭР430/65", "ЭР430/80", "ЭР430/100", "ЭР430/150",
				"ЭР430/200", "ЭР430/300");
			args.Define(46078, 46079, 46080)
				.DefineValues("Нет", "Есть");
			args.Define(284021, 284022, 284023)
				.DefineValues("Договорное", "Удаленное", "ПТ5", "ПТ6");
			args.Define(284024, 284025, 284026)
				.DefineValues("Договорное", "Удаленное", "ПД5", "ПД6");
			// These 96 ids (284500–284595) are the per-system permission switches for НС0–НС31, 32
			// per system.
			args.Define(284500, 284501, 284502, 284503, 284504, 284505, 284506, 284507, 284508, 284509, 284510, 284511, 284512, 284513, 284514, 284515, 284516, 284517, 284518, 284519, 284520, 284521, 284522, 284523, 284524, 284525, 284526, 284527, 284528, 284529, 284530, 284531, 284532, 284533, 284534, 284535, 284536, 284537, 284538, 284539, 284540, 284541, 284542, 284543, 284544, 284545, 284546, 284547, 284548, 284549, 284550, 284551, 284552, 284553, 284554, 284555, 284556, 284557, 284558, 284559, 284560, 284561, 284562, 284563, 284564, 284565, 284566, 284567, 284568, 284569, 284570, 284571, 284572, 284573, 284574, 284575, 284576, 284577, 284578, 284579, 284580, 284581, 284582, 284583, 284584, 284585, 284586, 284587, 284588, 284589, 284590, 284591, 284592, 284593, 284594, 284595).DefineValues("откл", "вкл");
			// DefineFunc entries parse the raw string as ushort and map known codes to text.
			// Unknown codes come back unchanged, and a non-numeric or out-of-range string makes
			// ushort.Parse throw.
			args.Define(286000, 286001, 286002, 286003, 286004, 286005, 286006, 286007, 286008).DefineFunc(strValue =>
			{
				switch (ushort.Parse(strValue))
				{
					// Codes 3, 5, 6 and 7 all map to "Есть ошибки", so they cannot be told apart
					// in the displayed text.
					case 0:
						return "Без ошибок";
					case 1:
						return "F > Fмакс.";
					case 2:
						return "Имп. > Норма";
					case 3:
						return "Есть ошибки";
					case 4:
						return "Нар. границ";
					case 5:
						return "Есть ошибки";
					case 6:
						return "Есть ошибки";
					case 7:
						return "Есть ошибки";
					default:
						return strValue;
				}
			});
			// This is a two-state mapping: 0 and 1 get labels, and any other number is shown as
			// the raw string.
			args.Define(286009, 286010, 286011, 286012, 286013, 286014, 286015, 286016, 286017).DefineFunc(strValue =>
			{
				switch (ushort.Parse(strValue))
				{
					case 0:
						return "Исправен";
					case 1:
						return "Не исправен";
					default:
						return strValue;
				}
			});
			args.Define(286018, 286019, 286020, 286021, 286022, 286023).DefineFunc(strValue =>
			{
				switch (ushort.Parse(strValue))
				{
					case 0:
						return "Норма";
					case 1:
						return "R < Rмин";
					case 2:
						return "R > Rмакс";
					case 3:
						return "Откл";
					case 4:
						return "Отказ";
					default:
						return strValue;
				}
			});
			args.Define(286024, 286025, 286026, 286027, 286028, 286029).DefineFunc(strValue =>
			{
				switch (ushort.Parse(strValue))
				{
					case 0:
						return "Норма";
					case 1:
						return "I < Iмин";
					case 2:
						return "I > Iмакс";
					case 3:
						return "Откл";
					case 4:
						return "Отказ";
					default:
						return strValue;
				}
			});
			// Codes 0 and 1 both map to "НОРМА".
			args.Define(286030, 286031, 286032, 286033, 286034, 286035, 286036, 286037, 286038).DefineFunc(strValue =>
			{
				switch (ushort.Parse(strValue))
				{
					case 0:
						return "НОРМА";
					case 1:
						return "НОРМА";
					case 2:
						return "F > Fвн";
					case 3:
						return "ОТКЛ";
					case 4:
						return "ОТКАЗ";
					default:
						return strValue;
				}
			});
			// These 24 ids share a twelve-code table, 0 through 11. Higher codes pass through as
			// the raw string.
			args.Define(286039, 286040, 286041, 286042, 286043, 286044, 286045, 286046, 286047, 286048, 286049, 286050, 286051, 286052, 286053, 286054, 286055, 286056, 286057, 286058, 286059, 286060, 286061, 286062).DefineFunc(strValue =>
			{
				switch (ushort.Parse(strValue))
				{
					case 0:
						return "НОРМА";
					case 1:
						return "ОТКЛ ДТ";
					case 2:
						return "ОТКАЗ ИМ";
					case 3:
						return "ОТКЛ ИК";
					case 4:
						return "ОТКАЗ ИК";
					case 5:
						return "X < Xнм";
					case 6:
						return "X > Xвм";
					case 7:
						return "X < Xнн";
					case 8:
						return "X > Xвн";
					case 9:
						return "Y <= Yотс";
					case 10:
						return "Y < Yнн";
					case 11:
						return "Y > Yвн";
					default:
						return strValue;
				}
			});
			args.Define(46081)
				.DefineValues("РАБОТА", "НАЛАДКА", "ПОВЕРКА", "КАЛИБРОВКА");
			args.Define(46082, 46083, 46084).DefineValues("ТС откл.", "А22-22", "А23-10", "А32-00", "А11-12", "А23-11",
				"А24-22", "А23-12", "А23-00", "А42-00", "А52-00", "Пользов.");
			// 60 ids, 286063–286122, share a four-code table. Other values are shown as read.
			args.Define(286063, 286064, 286065, 286066, 286067, 286068, 286069, 286070, 286071, 286072, 286073, 286074, 286075, 286076, 286077, 286078, 286079, 286080, 286081, 286082, 286083, 286084, 286085, 286086, 286087, 286088, 286089, 286090, 286091, 286092, 286093, 286094, 286095, 286096, 286097, 286098, 286099, 286100, 286101, 286102, 286103, 286104, 286105, 286106, 286107, 286108, 286109, 286110, 286111, 286112, 286113, 286114, 286115, 286116, 286117, 286118, 286119, 286120, 286121, 286122).DefineFunc(strValue =>
			{
				switch (ushort.Parse(strValue))
				{
					case 0:
						return "Норма";
					case 1:
						return "Нет данных";
					case 2:
						return "< Н.У.";
					case 3:
						return "> В.У.";
					default:
						return strValue;
				}
			});
			args.Define(286369, 286370, 286371, 286372, 286373, 286374, 286375, 286376, 286377).DefineValues("...",
				"да");
			args.Define(286378, 286380, 286382, 286384, 286386, 286388, 286390, 286392, 286394).DefineValues("ИМП",
				"РЕЛЕ");
			args.Define(286379, 286381, 286383, 286385, 286387, 286389, 286391, 286393, 286395).DefineValues("ПО ИМП",
				"ИКИ1", "ИКИ2", "ИКИ3", "ИКИ4", "ИКИ5", "ИКИ6", "ИКИ7", "ИКИ8", "ИКИ9");
			// The 36 ids are grouped by step of 4 and all get the same two labels, so their order
			// inside the call does not change the result.
			args.Define(286396, 286400, 286404, 286408, 286412, 286416, 286420, 286424, 286428, 286397, 286401, 286405, 286409, 286413, 286417, 286421, 286425, 286429, 286398, 286402, 286406, 286410, 286414, 286418, 286422, 286426, 286430, 286399, 286403, 286407, 286411, 286415, 286419, 286423, 286427, 286431)
				.DefineValues("Вкл.", "Откл.");
			args.Define(286432, 286436, 286440, 286444, 286448, 286452, 286433, 286437, 286441, 286445, 286449, 286453, 286434, 286438, 286442, 286446, 286450, 286454, 286435, 286439, 286443, 286447, 286451, 286455)
				.DefineValues("Вкл.", "Откл.");
			args.Define(286456, 286460, 286464, 286468, 286472, 286476, 286457, 286461, 286465, 286469, 286473, 286477, 286458, 286462, 286466, 286470, 286474, 286478, 286459, 286463, 286467, 286471, 286475, 286479)
				.DefineValues("Вкл.", "Откл.");
			args.Define(286480)
				.DefineValues("нет", "да");
			args.Define(286481, 286482, 286483)
				.DefineValues("Ручн", "Авто");
			args.Define(286485, 286486, 286487)
				.DefineValues("Стоп", "Пуск");
			// Each of these nine ids gets three labels for a frequency setting.
			args.Define(286488, 286489, 286490, 286491, 286492, 286493, 286494, 286495, 286496).DefineValues(
				"100Гц Qнаиб", "100Гц 0.5Qнаиб", "1500Гц Qнаиб");
			args.Define(286497, 286498, 286499)
				.DefineValues("Нет", "1", "2", "3", "4");
			args.Define(286500, 286501, 286502)
				.DefineValues("да", "нет");
			args.Define(286503)
				.DefineValues("Выкл.", "Вкл.");
			args.Define(286504)
				.DefineValues("нет", "да");
		}

		/// <summary>
		/// Gives database parameter names to ids. Each name begins with a running number. Entries
		/// 5–134 repeat for each system with _ТС1, _ТС2 or _ТС3 after the number, so the number
		/// alone is not unique.
		/// </summary>
		protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
		{
			// общие
			args.Define("0: Режим", 46081);
			// Entries 0–4 are shared by the whole device. Several of their ids (46081, 39532) have
			// label lists in OnDefineEquipTypeParamInfos.
			args.Define("1: Скорость", 39532);
			args.Define("2: Откл.пит", 284028);
			args.Define("3: Анализ НС", 284290);
			args.Define("4: Опрос ДТ", 284027);

			// The ТС1 block starts here. Its scheme, cold-water and service ids match the three-id
			// label lists defined earlier (46082, 39918, 284015, 284016).
			args.Define("5_ТС1: Схема", 46082);
			args.Define("6_ТС1: Eдог", 39609);
			args.Define("7_ТС1: Gдог", 39606);
			args.Define("8_ТС1: Eгв.д", 39612);
			args.Define("9_ТС1: Учет ХВ", 39918);
			args.Define("10_ТС1: Знач.tхв", 284021);
			args.Define("11_ТС1: Пер.зима/лето", 40106);
			args.Define("12_ТС1: tхв лето", 40127);
			args.Define("13_ТС1: tхв зима", 40124);
			args.Define("14_ТС1: Конст", 40118);
			args.Define("15_ТС1: Обсл. ТС", 284015);
			args.Define("16_ТС1: Счет при", 284016);
			// Кпр and dtтс of the three systems use consecutive pairs: 70020/70021 for ТС1,
			// 70022/70023 for ТС2 and 70024/70025 for ТС3.
			args.Define("17_ТС1: Кпр", 70020);
			args.Define("18_ТС1: dtтс", 70021);

			// The entries come in pairs for НС0–НС31. For ТС1 the permission ids are 284500–284531
			// and the reaction type ids are 40010–40041. ТС2 continues at 284532 and 40042, and
			// ТС3 at 284564 and 40074, an offset of 32 per system. For example, НС5 in ТС2 uses
			// 284537 and 40047.
			args.Define("19_ТС1: Разрешение обработки НС0 в ТС1", 284500);
			args.Define("20_ТС1: Тип реакции на НС0 в ТС1", 40010);
			args.Define("21_ТС1: Разрешение обработки НС1 в ТС1", 284501);
			args.Define("22_ТС1: Тип реакции на НС1 в ТС1", 40011);
			args.Define("23_ТС1: Разрешение обработки НС2 в ТС1", 284502);
			args.Define("24_ТС1: Тип реакции на НС2 в ТС1", 40012);
			args.Define("25_ТС1: Разрешение обработки НС3 в ТС1", 284503);
			args.Define("26_ТС1: Тип реакции на НС3 в ТС1", 40013);
			args.Define("27_ТС1: Разрешение обработки НС4 в ТС1", 284504);
			args.Define("28_ТС1: Тип реакции на НС4 в ТС1", 40014);
			args.Define("29_ТС1: Разрешение обработки НС5 в ТС1", 284505);
			args.Define("30_ТС1: Тип реакции на НС5 в ТС1", 40015);
			args.Define("31_ТС1: Разрешение обработки НС6 в ТС1", 284506);
			args.Define("32_ТС1: Тип реакции на НС6 в ТС1", 40016);
			args.Define("33_ТС1: Разрешение обработки НС7 в ТС1", 284507);
			args.Define("34_ТС1: Тип реакции на НС7 в ТС1", 40017);
			args.Define("35_ТС1: Разрешение обработки НС8 в ТС1", 284508);
			args.Define("36_ТС1: Тип реакции на НС8 в ТС1", 40018);
			args.Define("37_ТС1: Разрешение обработки НС9 в ТС1", 284509);
			args.Define("38_ТС1: Тип реакции на НС9 в ТС1", 40019);
			args.Define("39_ТС1: Разрешение обработки НС10 в ТС1", 284510);
			args.Define("40_ТС1: Тип реакции на НС10 в ТС1", 40020);
			args.Define("41_ТС1: Разрешение обработки НС11 в ТС1", 284511);
			args.Define("42_ТС1: Тип реакции на НС11 в ТС1", 40021);
			args.Define("43_ТС1: Разрешение обработки НС12 в ТС1", 284512);
			args.Define("44_ТС1: Тип реакции на НС12 в ТС1", 40022);
			args.Define("45_ТС1: Разрешение обработки НС13 в ТС1", 284513);
			args.Define("46_ТС1: Тип реакции на НС13 в ТС1", 40023);
			args.Define("47_ТС1: Разрешение обработки НС14 в ТС1", 284514);
			args.Define("48_ТС1: Тип реакции на НС14 в ТС1", 40024);
			args.Define("49_ТС1: Разрешение обработки НС15 в ТС1", 284515);
			args.Define("50_ТС1: Тип реакции на НС15 в ТС1", 40025);
			args.Define("51_ТС1: Разрешение обработки НС16 в ТС1", 284516);
			args.Define("52_ТС1: Тип реакции на НС16 в ТС1", 40026);
			args.Define("53_ТС1: Разрешение обработки НС17 в ТС1", 284517);
			args.Define("54_ТС1: Тип реакции на НС17 в ТС1", 40027);
			args.Define("55_ТС1: Разрешение обработки НС18 в ТС1", 284518);
			args.Define("56_ТС1: Тип реакции на НС18 в ТС1", 40028);
			args.Define("57_ТС1: Разрешение обработки НС19 в ТС1", 284519);
			args.Define("58_ТС1: Тип реакции на НС19 в ТС1", 40029);
			args.Define("59_ТС1: Разрешение обработки НС20 в ТС1", 284520);
			args.Define("60_ТС1: Тип реакции на НС20 в ТС1", 40030);
			args.Define("61_ТС1: Разрешение обработки НС21 в ТС1", 284521);
			args.Define("62_ТС1: Тип реакции на НС21 в ТС1", 40031);
			args.Define("63_ТС1: Разрешение обработки НС22 в ТС1", 284522);
			args.Define("64_ТС1: Тип реакции на НС22 в ТС1", 40032);
			args.Define("65_ТС1: Разрешение обработки НС23 в ТС1", 284523);
			args.Define("66_ТС1: Тип реакции на НС23 в ТС1", 40033);
			args.Define("67_ТС1: Разрешение обработки НС24 в ТС1", 284524);
			args.Define("68_ТС1: Тип реакции на НС24 в ТС1", 40034);
			args.Define("69_ТС1: Разрешение обработки НС25 в ТС1", 284525);
			args.Define("70_ТС1: Тип реакции на НС25 в ТС1", 40035);
			args.Define("71_ТС1: Разрешение обработки НС26 в ТС1", 284526);
			args.Define("72_ТС1: Тип реакции на НС26 в ТС1", 40036);
			args.Define("73_ТС1: Разрешение обработки НС27 в ТС1", 284527);
			args.Define("74_ТС1: Тип реакции на НС27 в ТС1", 40037);
			args.Define("75_ТС1: Разрешение обработки НС28 в ТС1", 284528);
			args.Define("76_ТС1: Тип реакции на НС28 в ТС1", 40038);
			args.Define("77_ТС1: Разрешение обработки НС29 в ТС1", 284529);
			args.Define("78_ТС1: Тип реакции на НС29 в ТС1", 40039);
			args.Define("79_ТС1: Разрешение обработки НС30 в ТС1", 284530);
			args.Define("80_ТС1: Тип реакции на НС30 в ТС1", 40040);
			args.Define("81_ТС1: Разрешение обработки НС31 в ТС1", 284531);
			args.Define("82_ТС1: Тип реакции на НС31 в ТС1", 40041);

			// Each ТР block has the same 13 entries. The ids are listed explicitly, and the gap
			// between channels is not the same everywhere: ТС2's tдог ТР1 is 39570 while tдог ТР2
			// is 39578.
			args.Define("83_ТС1: Учет ХВ ТР1", 39941);
			// The Д-к ПТ, Д-к ПP and Д-к ПД ids take the sensor-choice lists starting with tдог,
			// Qдог and Pдог in OnDefineEquipTypeParamInfos.
			args.Define("84_ТС1: Д-к ПТ ТР1", 39938);
			args.Define("85_ТС1: tдог ТР1", 39554);
			args.Define("86_ТС1: tну ТР1", 284052);
			args.Define("87_ТС1: tву ТР1", 284053);
			args.Define("88_ТС1: Д-к ПP ТР1", 39940);
			args.Define("89_ТС1: Qдог ТР1", 39556);
			args.Define("90_ТС1: Qну ТР1", 284056);
			args.Define("91_ТС1: Qву ТР1", 284057);
			args.Define("92_ТС1: Д-к ПД ТР1", 39939);
			args.Define("93_ТС1: Pдог ТР1", 39555);
			args.Define("94_ТС1: Pну ТР1", 284054);
			args.Define("95_ТС1: Pву ТР1", 284055);

			args.Define("96_ТС1: Учет ХВ ТР2", 39947);
			args.Define("97_ТС1: Д-к ПТ ТР2", 39944);
			args.Define("98_ТС1: tдог ТР2", 39558);
			args.Define("99_ТС1: tну ТР2", 284058);
			args.Define("100_ТС1: tву ТР2", 284059);
			args.Define("101_ТС1: Д-к ПP ТР2", 39946);
			args.Define("102_ТС1: Qдог ТР2", 39560);
			args.Define("103_ТС1: Qну ТР2", 284062);
			args.Define("104_ТС1: Qву ТР2", 284063);
			args.Define("105_ТС1: Д-к ПД ТР2", 39945);
			args.Define("106_ТС1: Pдог ТР2", 39559);
			args.Define("107_ТС1: Pну ТР2", 284060);
			args.Define("108_ТС1: Pву ТР2", 284061);

			args.Define("109_ТС1: Учет ХВ ТР3", 39955);
			args.Define("110_ТС1: Д-к ПТ ТР3", 39952);
			args.Define("111_ТС1: tдог ТР3", 39562);
			args.Define("112_ТС1: tну ТР3", 284064);
			args.Define("113_ТС1: tву ТР3", 284065);
			args.Define("114_ТС1: Д-к ПP ТР3", 39954);
			args.Define("115_ТС1: Qдог ТР3", 39564);
			args.Define("116_ТС1: Qну ТР3", 284068);
			args.Define("117_ТС1: Qву ТР3", 284069);
			args.Define("118_ТС1: Д-к ПД ТР3", 39953);
			args.Define("119_ТС1: Pдог ТР3", 39563);
			args.Define("120_ТС1: Pну ТР3", 284066);
			args.Define("121_ТС1: Pву ТР3", 284067);

			args.Define("122_ТС1: Учет ХВ ТР4", 39961);
			args.Define("123_ТС1: Д-к ПТ ТР4", 39958);
			args.Define("124_ТС1: tдог ТР4", 39566);
			args.Define("125_ТС1: tну ТР4", 284070);
			args.Define("126_ТС1: tву ТР4", 284071);
			args.Define("127_ТС1: Д-к ПP ТР4", 39960);
			args.Define("128_ТС1: Qдог ТР4", 39568);
			args.Define("129_ТС1: Qну ТР4", 284074);
			args.Define("130_ТС1: Qву ТР4", 284075);
			args.Define("131_ТС1: Д-к ПД ТР4", 39959);
			args.Define("132_ТС1: Pдог ТР4", 39567);
			args.Define("133_ТС1: Pну ТР4", 284072);
			args.Define("134_ТС1: Pву ТР4", 284073);

			// The ТС2 block restarts numbering at 5 and uses the second id of each per-system
			// triple, such as 46083 and 284017.
			args.Define("5_ТС2: Схема", 46083);
			args.Define("6_ТС2: Eдог", 39610);
			args.Define("7_ТС2: Gдог", 39607);
			args.Define("8_ТС2: Eгв.д", 39613);
			args.Define("9_ТС2: Учет ХВ", 39923);
			args.Define("10_ТС2: Знач.tхв", 284022);
			args.Define("11_ТС2: Пер.зима/лето", 40107);
			args.Define("12_ТС2: tхв лето", 40128);
			args.Define("13_ТС2: tхв зима", 40125);
			args.Define("14_ТС2: Конст", 40119);
			args.Define("15_ТС2: Обсл. ТС", 284017);
			args.Define("16_ТС2: Счет при", 284018);
			args.Define("17_ТС2: Кпр", 70022);
			args.Define("18_ТС2: dtтс", 70023);

			// The ТС2 НС pairs run 284532–284563 and 40042–40073.
			args.Define("19_ТС2: Разрешение обработки НС0 в ТС2", 284532);
			args.Define("20_ТС2: Тип реакции на НС0 в ТС2", 40042);
			args.Define("21_ТС2: Разрешение обработки НС1 в ТС2", 284533);
			args.Define("22_ТС2: Тип реакции на НС1 в ТС2", 40043);
			args.Define("23_ТС2: Разрешение обработки НС2 в ТС2", 284534);
			args.Define("24_ТС2: Тип реакции на НС2 в ТС2", 40044);
			args.Define("25_ТС2: Разрешение обработки НС3 в ТС2", 284535);
			args.Define("26_ТС2: Тип реакции на НС3 в ТС2", 40045);
			args.Define("27_ТС2: Разрешение обработки НС4 в ТС2", 284536);
			args.Define("28_ТС2: Тип реакции на НС4 в ТС2", 40046);
			args.Define("29_ТС2: Разрешение обработки НС5 в ТС2", 284537);
			args.Define("30_ТС2: Тип реакции на НС5 в ТС2", 40047);
			args.Define("31_ТС2: Разрешение обработки НС6 в ТС2", 284538);
			args.Define("32_ТС2: Тип реакции на НС6 в ТС2", 40048);
			args.Define("33_ТС2: Разрешение обработки НС7 в ТС2", 284539);
			args.Define("34_ТС2: Тип реакции на НС7 в ТС2", 40049);
			args.Define("35_ТС2: Разрешение обработки НС8 в ТС2", 284540);
			args.Define("36_ТС2: Тип реакции на НС8 в ТС2", 40050);
			args.Define("37_ТС2: Разрешение обработки НС9 в ТС2", 284541);
			args.Define("38_ТС2: Тип реакции на НС9 в ТС2", 40051);
			args.Define("39_ТС2: Разрешение обработки НС10 в ТС2", 284542);
			args.Define("40_ТС2: Тип реакции на НС10 в ТС2", 40052);
			args.Define("41_ТС2: Разрешение обработки НС11 в ТС2", 284543);
			args.Define("42_ТС2: Тип реакции на НС11 в ТС2", 40053);
			args.Define("43_ТС2: Разрешение обработки НС12 в ТС2", 284544);
			args.Define("44_ТС2: Тип реакции на НС12 в ТС2", 40054);
			args.Define("45_ТС2: Разрешение обработки НС13 в ТС2", 284545);
			args.Define("46_ТС2: Тип реакции на НС13 в ТС2", 40055);
			args.Define("47_ТС2: Разрешение обработки НС14 в ТС2", 284546);
			args.Define("48_ТС2: Тип реакции на НС14 в ТС2", 40056);
			args.Define("49_ТС2: Разрешение обработки НС15 в ТС2", 284547);
			args.Define("50_ТС2: Тип реакции на НС15 в ТС2", 40057);
			args.Define("51_ТС2: Разрешение обработки НС16 в ТС2", 284548);
			args.Define("52_ТС2: Тип реакции на НС16 в ТС2", 40058);
			args.Define("53_ТС2: Разрешение обработки НС17 в ТС2", 284549);
			args.Define("54_ТС2: Тип реакции на НС17 в ТС2", 40059);
			args.Define("55_ТС2: Разрешение обработки НС18 в ТС2", 284550);
			args.Define("56_ТС2: Тип реакции на НС18 в ТС2", 40060);
			args.Define("57_ТС2: Разрешение обработки НС19 в ТС2", 284551);
			args.Define("58_ТС2: Тип реакции на НС19 в ТС2", 40061);
			args.Define("59_ТС2: Разрешение обработки НС20 в ТС2", 284552);
			args.Define("60_ТС2: Тип реакции на НС20 в ТС2", 40062);
			args.Define("61_ТС2: Разрешение обработки НС21 в ТС2", 284553);
			args.Define("62_ТС2: Тип реакции на НС21 в ТС2", 40063);
			args.Define("63_ТС2: Разрешение обработки НС22 в ТС2", 284554);
			args.Define("64_ТС2: Тип реакции на НС22 в ТС2", 40064);
			args.Define("65_ТС2: Разрешение обработки НС23 в ТС2", 284555);
			args.Define("66_ТС2: Тип реакции на НС23 в ТС2", 40065);
			args.Define("67_ТС2: Разрешение обработки НС24 в ТС2", 284556);
			args.Define("68_ТС2: Тип реакции на НС24 в ТС2", 40066);
			args.Define("69_ТС2: Разрешение обработки НС25 в ТС2", 284557);
			args.Define("70_ТС2: Тип реакции на НС25 в ТС2", 40067);
			args.Define("71_ТС2: Разрешение обработки НС26 в ТС2", 284558);
			args.Define("72_ТС2: Тип реакции на НС26 в ТС2", 40068);
			args.Define("73_ТС2: Разрешение обработки НС27 в ТС2", 284559);
			args.Define("74_ТС2: Тип реакции на НС27 в ТС2", 40069);
			args.Define("75_ТС2: Разрешение обработки НС28 в ТС2", 284560);
			args.Define("76_ТС2: Тип реакции на НС28 в ТС2", 40070);
			args.Define("77_ТС2: Разрешение обработки НС29 в ТС2", 284561);
			args.Define("78_ТС2: Тип реакции на НС29 в ТС2", 40071);
			args.Define("79_ТС2: Разрешение обработки НС30 в ТС2", 284562);
			args.Define("80_ТС2: Тип реакции на НС30 в ТС2", 40072);
			args.Define("81_ТС2: Разрешение обработки НС31 в ТС2", 284563);
			args.Define("82_ТС2: Тип реакции на НС31 в ТС2", 40073);

			args.Define("83_ТС2: Учет ХВ ТР1", 39967);
			args.Define("84_ТС2: Д-к ПТ ТР1", 39964);
			args.Define("85_ТС2: tдог ТР1", 39570);
			args.Define("86_ТС2: tну ТР1", 284076);
			args.Define("87_ТС2: tву ТР1", 284077);
			args.Define("88_ТС2: Д-к ПP ТР1", 39966);
			args.Define("89_ТС2: Qдог ТР1", 39572);
			args.Define("90_ТС2: Qну ТР1", 284080);
			args.Define("91_ТС2: Qву ТР1", 284081);
			args.Define("92_ТС2: Д-к ПД ТР1", 39965);
			args.Define("93_ТС2: Pдог ТР1", 39571);
			args.Define("94_ТС2: Pну ТР1", 284078);
			args.Define("95_ТС2: Pву ТР1", 284079);

			args.Define("96_ТС2: Учет ХВ ТР2", 39973);
			args.Define("97_ТС2: Д-к ПТ ТР2", 39970);
			args.Define("98_ТС2: tдог ТР2", 39578);
			args.Define("99_ТС2: tну ТР2", 284082);
			args.Define("100_ТС2: tву ТР2", 284083);
			args.Define("101_ТС2: Д-к ПP ТР2", 39972);
			args.Define("102_ТС2: Qдог ТР2", 39580);
			args.Define("103_ТС2: Qну ТР2", 284086);
			args.Define("104_ТС2: Qву ТР2", 284087);
			args.Define("105_ТС2: Д-к ПД ТР2", 39971);
			args.Define("106_ТС2: Pдог ТР2", 39579);
			args.Define("107_ТС2: Pну ТР2", 284084);
			args.Define("108_ТС2: Pву ТР2", 284085);

			args.Define("109_ТС2: Учет ХВ ТР3", 39979);
			args.Define("110_ТС2: Д-к ПТ ТР3", 39976);
			args.Define("111_ТС2: tдог ТР3", 39582);
			args.Define("112_ТС2: tну ТР3", 284088);
			args.Define("113_ТС2: tву ТР3", 284089);
			args.Define("114_ТС2: Д-к ПP ТР3", 39978);
			args.Define("115_ТС2: Qдог ТР3", 39584);
			args.Define("116_ТС2: Qну ТР3", 284092);
			args.Define("117_ТС2: Qву ТР3", 284093);
			args.Define("118_ТС2: Д-к ПД ТР3", 39977);
			args.Define("119_ТС2: Pдог ТР3", 39583);
			args.Define("120_ТС2: Pну ТР3", 284090);
			args.Define("121_ТС2: Pву ТР3", 284091);

			args.Define("122_ТС2: Учет ХВ ТР4", 39985);
			args.Define("123_ТС2: Д-к ПТ ТР4", 39982);
			args.Define("124_ТС2: tдог ТР4", 39586);
			args.Define("125_ТС2: tну ТР4", 284094);
			args.Define("126_ТС2: tву ТР4", 284095);
			args.Define("127_ТС2: Д-к ПP ТР4", 39984);
			args.Define("128_ТС2: Qдог ТР4", 39588);
			args.Define("129_ТС2: Qну ТР4", 284098);
			args.Define("130_ТС2: Qву ТР4", 284099);
			args.Define("131_ТС2: Д-к ПД ТР4", 39983);
			args.Define("132_ТС2: Pдог ТР4", 39587);
			args.Define("133_ТС2: Pну ТР4", 284096);
			args.Define("134_ТС2: Pву ТР4", 284097);

			// The ТС3 block uses the third id of each per-system triple, such as 46084, 39928 and
			// 284019.
			args.Define("5_ТС3: Схема", 46084);
			args.Define("6_ТС3: Eдог", 39611);
			args.Define("7_ТС3: Gдог", 39608);
			args.Define("8_ТС3: Eгв.д", 39614);
			args.Define("9_ТС3: Учет ХВ", 39928);
			args.Define("10_ТС3: Знач.tхв", 284023);
			args.Define("11_ТС3: Пер.зима/лето", 40108);
			args.Define("12_ТС3: tхв лето", 40129);
			args.Define("13_ТС3: tхв зима", 40126);
			args.Define("14_ТС3: Конст", 40120);
			args.Define("15_ТС3: Обсл. ТС", 284019);
			args.Define("16_ТС3: Счет при", 284020);
			args.Define("17_ТС3: Кпр", 70024);
			args.Define("18_ТС3: dtтс", 70025);

			// The ТС3 НС pairs run 284564–284595 and 40074–40105, ending at the last ids of both
			// 96-id runs.
			args.Define("19_ТС3: Разрешение обработки НС0 в ТС3", 284564);
			args.Define("20_ТС3: Тип реакции на НС0 в ТС3", 40074);
			args.Define("21_ТС3: Разрешение обработки НС1 в ТС3", 284565);
			args.Define("22_ТС3: Тип реакции на НС1 в ТС3", 40075);
			args.Define("23_ТС3: Разрешение обработки НС2 в ТС3", 284566);
			args.Define("24_ТС3: Тип реакции на НС2 в ТС3", 40076);
			args.Define("25_ТС3: Разрешение обработки НС3 в ТС3", 284567);
			args.Define("26_ТС3: Тип реакции на НС3 в ТС3", 40077);
			args.Define("27_ТС3: Разрешение обработки НС4 в ТС3", 284568);
			args.Define("28_ТС3: Тип реакции на НС4 в ТС3", 40078);
			args.Define("29_ТС3: Разрешение обработки НС5 в ТС3", 284569);
			args.Define("30_ТС3: Тип реакции на НС5 в ТС3", 40079);
			args.Define("31_ТС3: Разрешение обработки НС6 в ТС3", 284570);
			args.Define("32_ТС3: Тип реакции на НС6 в ТС3", 40080);
			args.Define("33_ТС3: Разрешение обработки НС7 в ТС3", 284571);
			args.Define("34_ТС3: Тип реакции на НС7 в ТС3", 40081);
			args.Define("35_ТС3: Разрешение обработки НС8 в ТС3", 284572);
			args.Define("36_ТС3: Тип реакции на НС8 в ТС3", 40082);
			args.Define("37_ТС3: Разрешение обработки НС9 в ТС3", 284573);
			args.Define("38_ТС3: Тип реакции на НС9 в ТС3", 40083);
			args.Define("39_ТС3: Разрешение обработки НС10 в ТС3", 284574);
			args.Define("40_ТС3: Тип реакции на НС10 в ТС3", 40084);
			args.Define("41_ТС3: Разрешение обработки НС11 в ТС3", 284575);
			args.Define("42_ТС3: Тип реакции на НС11 в ТС3", 40085);
			args.Define("43_ТС3: Разрешение обработки НС12 в ТС3", 284576);
			args.Define("44_ТС3: Тип реакции на НС12 в ТС3", 40086);
			args.Define("45_ТС3: Разрешение обработки НС13 в ТС3", 284577);
			args.Define("46_ТС3: Тип реакции на НС13 в ТС3", 40087);
			args.Define("47_ТС3: Разрешение обработки НС14 в ТС3", 284578);
			args.Define("48_ТС3: Тип реакции на НС14 в ТС3", 40088);
			args.Define("49_ТС3: Разрешение обработки НС15 в ТС3", 284579);
			args.Define("50_ТС3: Тип реакции на НС15 в ТС3", 40089);
			args.Define("51_ТС3: Разрешение обработки НС16 в ТС3", 284580);
			args.Define("52_ТС3: Тип реакции на НС16 в ТС3", 40090);
			args.Define("53_ТС3: Разрешение обработки НС17 в ТС3", 284581);
			args.Define("54_ТС3: Тип реакции на НС17 в ТС3", 40091);
			args.Define("55_ТС3: Разрешение обработки НС18 в ТС3", 284582);
			args.Define("56_ТС3: Тип реакции на НС18 в ТС3", 40092);
			args.Define("57_ТС3: Разрешение обработки НС19 в ТС3", 284583);
			args.Define("58_ТС3: Тип реакции на НС19 в ТС3", 40093);
			args.Define("59_ТС3: Разрешение обработки НС20 в ТС3", 284584);
			args.Define("60_ТС3: Тип реакции на НС20 в ТС3", 40094);
			args.Define("61_ТС3: Разрешение обработки НС21 в ТС3", 284585);
			args.Define("62_ТС3: Тип реакции на НС21 в ТС3", 40095);
			args.Define("63_ТС3: Разрешение обработки НС22 в ТС3", 284586);
			args.Define("64_ТС3: Тип реакции на НС22 в ТС3", 40096);
			args.Define("65_ТС3: Разрешение обработки НС23 в ТС3", 284587);
			args.Define("66_ТС3: Тип реакции на НС23 в ТС3", 40097);
			args.Define("67_ТС3: Разрешение обработки НС24 в ТС3", 284588);
			args.Define("68_ТС3: Тип реакции на НС24 в ТС3", 40098);
			args.Define("69_ТС3: Разрешение обработки НС25 в ТС3", 284589);
			args.Define("70_ТС3: Тип реакции на НС25 в ТС3", 40099);
			args.Define("71_ТС3: Разрешение обработки НС26 в ТС3", 284590);
			args.Define("72_ТС3: Тип реакции на НС26 в ТС3", 40100);
			args.Define("73_ТС3: Разрешение обработки НС27 в ТС3", 284591);
			args.Define("74_ТС3: Тип реакции на НС27 в ТС3", 40101);
			args.Define("75_ТС3: Разрешение обработки НС28 в ТС3", 284592);
			args.Define("76_ТС3: Тип реакции на НС28 в ТС3", 40102);
			args.Define("77_ТС3: Разрешение обработки НС29 в ТС3", 284593);
			args.Define("78_ТС3: Тип реакции на НС29 в ТС3", 40103);
			args.Define("79_ТС3: Разрешение обработки НС30 в ТС3", 284594);
			args.Define("80_ТС3: Тип реакции на НС30 в ТС3", 40104);
			args.Define("81_ТС3: Разрешение обработки НС31 в ТС3", 284595);
			args.Define("82_ТС3: Тип реакции на НС31 в ТС3", 40105);

			args.Define("83_ТС3: Учет ХВ ТР1", 39991);
			args.Define("84_ТС3: Д-к ПТ ТР1", 39988);
			args.Define("85_ТС3: tдог ТР1", 39590);
			args.Define("86_ТС3: tну ТР1", 284100);
			args.Define("87_ТС3: tву ТР1", 284101);
			args.Define("88_ТС3: Д-к ПP ТР1", 39990);
			args.Define("89_ТС3: Qдог ТР1", 39592);
			args.Define("90_ТС3: Qну ТР1", 284104);
			args.Define("91_ТС3: Qву ТР1", 284105);
			args.Define("92_ТС3: Д-к ПД ТР1", 39989);
			args.Define("93_ТС3: Pдог ТР1", 39591);
			args.Define("94_ТС3: Pну ТР1", 284102);
			args.Define("95_ТС3: Pву ТР1", 284103);

			args.Define("96_ТС3: Учет ХВ ТР2", 39997);
			args.Define("97_ТС3: Д-к ПТ ТР2", 39994);
			args.Define("98_ТС3: tдог ТР2", 39594);
			args.Define("99_ТС3: tну ТР2", 284106);
			args.Define("100_ТС3: tву ТР2", 284107);
			args.Define("101_ТС3: Д-к ПP ТР2", 39996);
			args.Define("102_ТС3: Qдог ТР2", 39596);
			args.Define("103_ТС3: Qну ТР2", 284110);
			args.Define("104_ТС3: Qву ТР2", 284111);
			args.Define("105_ТС3: Д-к ПД ТР2", 39995);
			args.Define("106_ТС3: Pдог ТР2", 39595);
			args.Define("107_ТС3: Pну ТР2", 284108);
			args.Define("108_ТС3: Pву ТР2", 284109);

			args.Define("109_ТС3: Учет ХВ ТР3", 40003);
			args.Define("110_ТС3: Д-к ПТ ТР3", 40000);
			args.Define("111_ТС3: tдог ТР3", 39598);
			args.Define("112_ТС3: tну ТР3", 284112);
			args.Define("113_ТС3: tву ТР3", 284113);
			args.Define("114_ТС3: Д-к ПP ТР3", 40002);
			args.Define("115_ТС3: Qдог ТР3", 39600);
			args.Define("116_ТС3: Qну ТР3", 284116);
			args.Define("117_ТС3: Qву ТР3", 284117);
			args.Define("118_ТС3: Д-к ПД ТР3", 40001);
			args.Define("119_ТС3: Pдог ТР3", 39599);
			args.Define("120_ТС3: Pну ТР3", 284114);
			args.Define("121_ТС3: Pву ТР3", 284115);

			args.Define("122_ТС3: Учет ХВ ТР4", 40009);
			args.Define("123_ТС3: Д-к ПТ ТР4", 40006);
			args.Define("124_ТС3: tдог ТР4", 39602);
			args.Define("125_ТС3: tну ТР4", 284118);
			args.Define("126_ТС3: tву ТР4", 284119);
			args.Define("127_ТС3: Д-к ПP ТР4", 40008);
			args.Define("128_ТС3: Qдог ТР4", 39604);
			args.Define("129_ТС3: Qну ТР4", 284122);
			args.Define("130_ТС3: Qву ТР4", 284123);
			args.Define("131_ТС3: Д-к ПД ТР4", 40007);
			args.Define("132_ТС3: Pдог ТР4", 39603);
			args.Define("133_ТС3: Pну ТР4", 284120);
			args.Define("134_ТС3: Pву ТР4", 284121);

			// ПТ,ПР,ПД
			args.Define("135: Тип НСХ ПТ1", 39860);
			// The sensor type ids for ПТ1–ПТ9 step by 4 from 39860. They are the ids that receive
			// the Pt100/100П label list.
			args.Define("136: Тип НСХ ПТ2", 39864);
			args.Define("137: Тип НСХ ПТ3", 39868);
			args.Define("138: Тип НСХ ПТ4", 39872);
			args.Define("139: Тип НСХ ПТ5", 39876);
			args.Define("140: Тип НСХ ПТ6", 39880);
			args.Define("141: Тип НСХ ПТ7", 39884);
			args.Define("142: Тип НСХ ПТ8", 39888);
			args.Define("143: Тип НСХ ПТ9", 39892);

			// For sensor ПРn, KP is 70026 + (n - 1), Qвн is 284035 + 2(n - 1), Qнн is one below
			// Qвн, and Qотс is 284124 + (n - 1). For example, ПР3 uses 70028, 284039, 284038 and
			// 284126.
			args.Define("144: KP ПР1", 70026);
			args.Define("145: Qвн ПР1", 284035);
			args.Define("146: Qнн ПР1", 284034);
			args.Define("147: Qотс ПР1", 284124);
			args.Define("148: KP ПР2", 70027);
			args.Define("149: Qвн ПР2", 284037);
			args.Define("150: Qнн ПР2", 284036);
			args.Define("151: Qотс ПР2", 284125);
			args.Define("152: KP ПР3", 70028);
			args.Define("153: Qвн ПР3", 284039);
			args.Define("154: Qнн ПР3", 284038);
			args.Define("155: Qотс ПР3", 284126);
			args.Define("156: KP ПР4", 70029);
			args.Define("157: Qвн ПР4", 284041);
			args.Define("158: Qнн ПР4", 284040);
			args.Define("159: Qотс ПР4", 284127);
			args.Define("160: KP ПР5", 70030);
			args.Define("161: Qвн ПР5", 284043);
			args.Define("162: Qнн ПР5", 284042);
			args.Define("163: Qотс ПР5", 284128);
			args.Define("164: KP ПР6", 70031);
			args.Define("165: Qвн ПР6", 284045);
			args.Define("166: Qнн ПР6", 284044);
			args.Define("167: Qотс ПР6", 284129);
			args.Define("168: KP ПР7", 70032);
			args.Define("169: Qвн ПР7", 284047);
			args.Define("170: Qнн ПР7", 284046);
			args.Define("171: Qотс ПР7", 284130);
			args.Define("172: KP ПР8", 70033);
			args.Define("173: Qвн ПР8", 284049);
			args.Define("174: Qнн ПР8", 284048);
			args.Define("175: Qотс ПР8", 284131);
			args.Define("176: KP ПР9", 70034);
			args.Define("177: Qвн ПР9", 284051);
			args.Define("178: Qнн ПР9", 284050);
			args.Define("179: Qотс ПР9", 284132);

			// For ПДn, Диап.I is 39835 + 4(n - 1) and Диап.P is one higher. Both ids have label
			// lists in OnDefineEquipTypeParamInfos.
			args.Define("180: Диап.I ПД1", 39835);
			args.Define("181: Диап.P ПД1", 39836);
			args.Define("182: Диап.I ПД2", 39839);
			args.Define("183: Диап.P ПД2", 39840);
			args.Define("184: Диап.I ПД3", 39843);
			args.Define("185: Диап.P ПД3", 39844);
			args.Define("186: Диап.I ПД4", 39847);
			args.Define("187: Диап.P ПД4", 39848);
			args.Define("188: Диап.I ПД5", 39851);
			args.Define("189: Диап.P ПД5", 39852);
			args.Define("190: Диап.I ПД6", 39855);
			args.Define("191: Диап.P ПД6", 39856);

			// For ПДn, Pнн is 284133 + 2(n - 1) and Pвн is one higher. For example, ПД4 uses
			// 284139 and 284140.
			args.Define("192: Pнн ПД1", 284133);
			args.Define("193: Pвн ПД1", 284134);
			args.Define("194: Pнн ПД2", 284135);
			args.Define("195: Pвн ПД2", 284136);
			args.Define("196: Pнн ПД3", 284137);
			args.Define("197: Pвн ПД3", 284138);
			args.Define("198: Pнн ПД4", 284139);
			args.Define("199: Pвн ПД4", 284140);
			args.Define("200: Pнн ПД5", 284141);
			args.Define("201: Pвн ПД5", 284142);
			args.Define("202: Pнн ПД6", 284143);
			args.Define("203: Pвн ПД6", 284144);
		}

		#endregion
	}
}
