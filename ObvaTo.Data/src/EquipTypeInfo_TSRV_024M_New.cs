/*
 * Describes one Modbus heat-energy calculator model to the surrounding framework: connections,
 * register maps, identity settings, measured parameters, status-bit events, archive layouts and
 * texts for raw setting values. The constructor fills MeasureParams first. Its event groups and
 * every field in OnDefineTable then look parameters up there by exact name, so a renamed parameter
 * must be renamed in each place. OnProcessEquipSettingResponses stores identity values by name,
 * and OnCheckEquipSettings tests those names and the version through OnGetVersionGroup.
 * OnGetEquipEvents names status bits by group name, and the last two overrides map setting ids to
 * texts and labels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data {
	/// <summary>
	/// Describes one heat-energy calculator model, reached over Modbus RTU or TCP. It covers
	/// measured parameters per heating system and channel, three families of hour, day and month
	/// archives, a configuration archive, and the meaning of status bits.
	/// </summary>
	public sealed class EquipTypeInfo_TSRV_024M_New : EquipTypeInfoGallezaModbus {
		#region ' Ctor '
		/// <summary>
		/// The constructor's order matters. Parameters must be defined before the event groups and
		/// archive fields that look them up by name in MeasureParams, or those lookups find
		/// nothing.
		/// </summary>
		internal EquipTypeInfo_TSRV_024M_New(EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.GallezaModbus) {
			// Only current parameters and archives are advertised, so callers see no other
			// capability for this model.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			// ASDV is registered with the All case, while the USB group on the next call is
			// registered only with AsAlone. The two connection settings therefore apply under
			// different cases. Only one connection type and one group type are set for this model.
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Usb, ConnectionTypeCaseEnum.AsAlone);
			// Protocols are keyed by number. This model defines numbers 0 and 2 and leaves number
			// 1 undefined, so code that picks a protocol by number finds only RTU or TCP here.
			DefineProtocol(0, "Modbus RTU");
			DefineProtocol(2, "Modbus TCP");
			// Both protocols are defined for this model, and the flag lets them be merged.
			AllowProtocolMerge = true;
			DataBufferSize = 250;
			#region ' Register Data '
			// Every register listed under key 4 starts a block of four; consecutive entries differ
			// by 4, for example 33320, 33324 and 33328.
			this.Group4Registers = new ReadOnlyDictionary<int, int[]>(
					new Dictionary<int, int[]>() {
									{
											4,
											new int[]{33320, 33324, 33328,
												33332, 33336, 33340,
												33344, 33348, 33352,
												33356, 33380, 33384,
												33388, 33392, 33396,
												33400, 33404, 33408,
												33412, 33416, 33538,
												33542, 33546, 33550,
												33554, 33582, 33586,
												33590, 33594, 33598}
									},
					});
			// These are register address ranges per key that this model does not have. Range(3,3)
			// and Range(16435,16435) each name a single address, so both bounds are included.
			this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(
					new Dictionary<int, Range<int>[]>() {
						{
							3,
							new Range<int>[]{
								new Range<int>(3,3), new Range<int>(6,8), new Range<int>(10,11),
								new Range<int>(15,15), new Range<int>(18,20), new Range<int>(22,37),
								new Range<int>(39,39), new Range<int>(41,41), new Range<int>(43,49),
								new Range<int>(56,61), new Range<int>(68,73), new Range<int>(80,85),
								new Range<int>(92,133), new Range<int>(135,141), new Range<int>(148,153),
								new Range<int>(160,165), new Range<int>(172,177), new Range<int>(184,189),
								new Range<int>(196, 213), new Range<int>(220,225), new Range<int>(227,227),
								new Range<int>(229,243), new Range<int>(250,259), new Range<int>(269,278),
								new Range<int>(280,295), new Range<int>(305,313), new Range<int>(323,331),
								new Range<int>(341,349), new Range<int>(356,367), new Range<int>(374,385),
								new Range<int>(395,403), new Range<int>(413,421), new Range<int>(431,475),
								new Range<int>(485,508), new Range<int>(510,515), new Range<int>(521,527),
								new Range<int>(531,533), new Range<int>(539,545), new Range<int>(551,557),
								new Range<int>(561,566), new Range<int>(570,575), new Range<int>(588,599),
								new Range<int>(602,607), new Range<int>(610,614), new Range<int>(616,616),
								new Range<int>(618,621), new Range<int>(625,625), new Range<int>(627,628),
								new Range<int>(630,630), new Range<int>(633,634), new Range<int>(637,640),
								new Range<int>(644,644), new Range<int>(675,16383), new Range<int>(16386,16406),
								new Range<int>(16408,16409), new Range<int>(16426,16431), new Range<int>(16435,16435),
								new Range<int>(16437,16439), new Range<int>(16442,16443), new Range<int>(16446,16447),
								new Range<int>(16454,16459), new Range<int>(16466,16471), new Range<int>(16490,16501),
								new Range<int>(16517,16525), new Range<int>(16529,16534), new Range<int>(16538,16543),
								new Range<int>(16546,32767), new Range<int>(32770,32771), new Range<int>(32776,32779),
								new Range<int>(32784,32789), new Range<int>(32792,32797), new Range<int>(32810,32821),
								new Range<int>(32834,32845), new Range<int>(32858,32869), new Range<int>(32882,32893),
								new Range<int>(32906,32917), new Range<int>(32930,32941), new Range<int>(32960,32977),
								new Range<int>(32996,33013), new Range<int>(33032,33049), new Range<int>(33068,33085),
								new Range<int>(33088,49151), new Range<int>(49164,49175), new Range<int>(49200,49211),
								new Range<int>(49236,49247), new Range<int>(49308,49319), new Range<int>(49332,49343),
								new Range<int>(49352,49355), new Range<int>(49358,49359), new Range<int>(49372,49383),
								new Range<int>(49396,49407), new Range<int>(49420,49431), new Range<int>(49444,49455),
								new Range<int>(49468,49479), new Range<int>(49492,49503), new Range<int>(49516,49527),
								new Range<int>(49540,49551), new Range<int>(49564,49575), new Range<int>(49588,49599),
								new Range<int>(49602,49605), new Range<int>(49608,49609), new Range<int>(49612,49615),
								new Range<int>(49618,49621), new Range<int>(49634,49645), new Range<int>(49658,49669),
								new Range<int>(49688,49705), new Range<int>(49724,49741), new Range<int>(49760,49777),
								new Range<int>(49796,49813), new Range<int>(49832,49849), new Range<int>(49868,49885),
								new Range<int>(49896,49909), new Range<int>(49920,49933), new Range<int>(49944,49957),
								new Range<int>(49968,49981), new Range<int>(49988,49993),
							}
						},
						{
							4,
							new Range<int>[]{
								new Range<int>(3,3), new Range<int>(5,12), new Range<int>(14,26),
								new Range<int>(44,50), new Range<int>(58,60), new Range<int>(67,72),
								new Range<int>(79,84), new Range<int>(86,86), new Range<int>(88,88),
								new Range<int>(96,101), new Range<int>(103,106), new Range<int>(113,118),
								new Range<int>(125,130), new Range<int>(132,132), new Range<int>(134,134),
								new Range<int>(136,144), new Range<int>(151,156), new Range<int>(159,164),
								new Range<int>(171,176), new Range<int>(178,178), new Range<int>(180,182),
								new Range<int>(189,194), new Range<int>(196,197), new Range<int>(208,217),
								new Range<int>(228,236), new Range<int>(248,257), new Range<int>(259,259),
								new Range<int>(270,278), new Range<int>(282,289), new Range<int>(293,295),
								new Range<int>(306,312), new Range<int>(314,314), new Range<int>(320,326),
								new Range<int>(332,16383), new Range<int>(16390,16390), new Range<int>(16392,16394),
								new Range<int>(16397,16398), new Range<int>(16400,16404), new Range<int>(16407,16413),
								new Range<int>(16415,16423), new Range<int>(16428,16428), new Range<int>(16432,16432),
								new Range<int>(16436,16436), new Range<int>(16440,16444), new Range<int>(16447,16475),
								new Range<int>(16485,16548), new Range<int>(16553,16555), new Range<int>(16560,16562),
								new Range<int>(16567,32767), new Range<int>(32770,32771), new Range<int>(32784,32785),
								new Range<int>(32790,32793), new Range<int>(32848,32921), new Range<int>(32926,32971),
								new Range<int>(32984,32987), new Range<int>(33020,33115), new Range<int>(33128,33283),
								new Range<int>(33360,33379), new Range<int>(33420,33439), new Range<int>(33450,33455),
								new Range<int>(33466,33471), new Range<int>(33496,33521), new Range<int>(33532,33537),
								new Range<int>(33558,33581), new Range<int>(33602,33631), new Range<int>(33634,33639),
								new Range<int>(33648,33665), new Range<int>(33674,33679), new Range<int>(33686,33691),
								new Range<int>(33698,33703), new Range<int>(33710,49163), new Range<int>(49176,49187),
								new Range<int>(49200,49211), new Range<int>(49224,49235), new Range<int>(49238,49241),
								new Range<int>(49254,49265), new Range<int>(49278,49289), new Range<int>(49302,49313),
								new Range<int>(49316,49319), new Range<int>(49322,49325), new Range<int>(49338,49349),
								new Range<int>(49352,49355), new Range<int>(49368,49379), new Range<int>(49382,49493),
								new Range<int>(49512,49529), new Range<int>(49550,49569), new Range<int>(49590,49607),
								new Range<int>(49630,49649), new Range<int>(49660,49673)
							}
						}
					});
			#endregion
			// Settings are defined before the channels so that the setting ids below stay tied to
			// the same register numbers.
			DefineEquipSettings();
			#region ' Схемы систем отопления и измерительных каналов '
			// Six system kinds are OR-ed into one flag value. The channel constructors below each
			// list the scheme roles a channel may take within these systems.
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS
				| SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
			#region -1- Значения параметров -1-
			// The channel index n reads entry n-1 of each array. iKv skips 253141 and iM skips
			// 253151; those two ids belong to the separate channel "2-" defined further down.
			int[] iKv = new int[] {  253139,  253140,  253142,  253143,  253144,  253145,  253146,  253147,  253148 };
			// For example, channel 3 reads iM[2] = 253152 and channel 2 reads iM[1] = 253150.
			// Because 253151 is skipped, every channel from 3 on is offset by one from a plain
			// 253148 + n rule.
			int[] iM = new int[] {  253149,  253150,  253152,  253153,  253154,  253155,  253156,  253157,  253158 };
			// iVx feeds two different parameters. Entries 1 to 6 become the empty-pipe timers
			// Tпуст1..6 and entries 7 to 9 become the signal timers Tсигн7..9, so one array serves
			// both channel loops.
			int[] iVx = new int[] {  252820,  252821,  252822,  252823,  252824,  252825,  252826,  252827,  252828 };
			// Only channels 1 to 6 have temperature and pressure, so these arrays have six entries
			// and are never read for channels 7 to 9.
			int[] iT = new int[] {  252947,  252948,  252949,  252950,  252951,  252952 };
			// Pressure ids run 252960..252965 for channels 1 to 6. The cold-water and barometric
			// pressures use 252972 and 252973 and are defined above as device-wide parameters, not
			// per channel.
			int[] iP = new int[] {  252960,  252961,  252962,  252963,  252964,  252965 };
			// There are five heating systems, so the per-system arrays have five entries.
			int[] iQ = new int[] {  253164,  253165,  253166,  253167,  253168 };
			// iQ and iMc are indexed by system number minus one. For n = 3 the loop reads iQ[2] =
			// 253166 and iMc[2] = 253161.
			int[] iMc = new int[] {  253159,  253160,  253161,  253162,  253163 };
			// iTs holds working-time ids and iTo holds sensor-failure time ids, one per system in
			// the same order as the systems, so entry n-1 belongs to ТС n.
			int[] iTs = new int[] {  252870,  252871,  252872,  252873,  252874 };
			int[] iTo = new int[] {  252875,  252876,  252877,  252878,  252879 };
			// There are rows for systems 1 to 3 only. Each row holds the four abnormal-situation
			// time counters for one system.
			int[,] iTn = new int[,]{
				{  252880,  252881,  252882,  252883 },
				{  252884,  252885,  252886,  252887 },
				{  252888,  252889,  252890,  252891 }};
			// iStv1 has nine entries because every channel has a flow status word. iStv2 and iStv3
			// have six because only channels 1 to 6 carry temperature and pressure status words.
			int[] iStv1 = new int[] {  252574,  252575,  252576,  252577,  252578,  252579,  252580,  252581,  252582 };
			int[] iStv2 = new int[] {  252583,  252584,  252585,  252586,  252587,  252588 };
			// iStv3 runs on directly from iStv2, 252589 after 252588, so the three status arrays
			// together cover the consecutive ids 252574..252594.
			int[] iStv3 = new int[] {  252589,  252590,  252591,  252592,  252593,  252594 };
			#endregion
			// The clock parameter is used both to read the device time and to set it.
			DefineMeasureParam(new MeasureParam("Time"						, 252302, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
			// The contract hour and day use ids 252206 and 252207, the same ids as the UnitCode1
			// and UnitCode2 settings in DefineEquipSettings. These registers are therefore both
			// current parameters and checked settings.
			DefineMeasureParam(new MeasureParam("ContractTime"		, 252206, CommonParamEnum.ContractTime));
			DefineMeasureParam(new MeasureParam("ContractDay"			, 252207, CommonParamEnum.ContractDay));
			// The id 252737 also belongs to the read-only CrcSoftware setting, so the software
			// checksum exists both as a measured parameter and as an identity setting.
			DefineMeasureParam(new MeasureParam("КСПО"						, 252737, CommonParamEnum.CrcSoftware));
			// The database checksum and the settings checksum both map to CrcSettings; they are
			// told apart by name and id.
			DefineMeasureParam(new MeasureParam("КС"							, 253189, CommonParamEnum.CrcSettings));
			// КС uses 253189 and КС2 uses 252738. These are the ids the CrcSettings and
			// CrcSettings2 settings use, and КС is also the first entry in
			// OnDefineEquipDatabaseParams.
			DefineMeasureParam(new MeasureParam("КС2"							, 252738, CommonParamEnum.CrcSettings));
			// These four device-wide timers are the first four fields of the system archive
			// layout, at byte offsets 4, 8, 12 and 16, ahead of the per-system totals.
			DefineMeasureParam(new MeasureParam("Tэп"							, 253230, CommonParamEnum.TimeIdlePowerLack));
			DefineMeasureParam(new MeasureParam("Tотс_пит"				, 253231, CommonParamEnum.TimeExternalPowerLack));
			DefineMeasureParam(new MeasureParam("Tреж"						, 253232, CommonParamEnum.TimeIdleWorkOutRegim));
			// Tперев is defined with no CommonParamEnum value, so it carries no common meaning. It
			// is still archived by name with the other three timers.
			DefineMeasureParam(new MeasureParam("Tперев"					, 253233));
			// tхв's id 252953 follows t1..t6 (252947..252952). In the archives it follows them
			// too, as the seventh 2-byte temperature at offset 152 with the same divide-by-100
			// scaling.
			DefineMeasureParam(new MeasureParam("tхв"							, 252953, CommonParamEnum.TemperatureColdWater));
			// Pхв is archived at offset 166, right after P6 at 164, and Pатм follows at 168. Both
			// are read as unsigned 2-byte values divided by ZeroValue_10_000.
			DefineMeasureParam(new MeasureParam("Pхв"							, 252972, CommonParamEnum.PressureColdWater));
			DefineMeasureParam(new MeasureParam("Pатм"						, 252973, CommonParamEnum.PressureBarometric));
			// These entries hold the remote cold-water values written to the device, separate from
			// the measured tхв and Pхв above.
			DefineMeasureParam(new MeasureParam("tхв.удал"				, 252416, CommonParamEnum.SetDataTemperatureColdWater));
			DefineMeasureParam(new MeasureParam("Pхв.удал"				, 252479, CommonParamEnum.SetDataPressureColdWater));
			#region ' Measure Channel Groups '
			MeasureSystem system = null;
			// Systems ТС1 to ТС5 are created in order. The archive table 253171 refers to their
			// parameters by name, for example "Qтс3".
			for (int n = 1; n <= 5; n++) {
				// Each system object is passed to DefineMeasureSystem before any parameter names
				// it as owner. The index n drives both the display name, ТС1 to ТС5, and the array
				// positions read below.
				system = new MeasureSystem(n, string.Format("ТС{0}", n));
				DefineMeasureSystem(system);
				// Names are built by concatenation, so n = 2 gives Qтс2, Mтс2, Tрабтс2 and
				// Tошдтс2. OnDefineTable looks up these exact strings, so their spelling must stay
				// in step.
				DefineMeasureParam(new MeasureParam(system, "Qтс" + n, iQ[n - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam(system, "Mтс" + n, iMc[n - 1], CommonParamGroupEnum.WeightConsumed));
				DefineMeasureParam(new MeasureParam(system, "Tрабтс" + n, iTs[n - 1], CommonParamGroupEnum.TimeWork));
				DefineMeasureParam(new MeasureParam(system, "Tошдтс" + n, iTo[n - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
				// Systems 4 and 5 only accumulate totals, so they get no abnormal-situation timers
				// and no _штат totals. The archive defines Tнс and _штат fields for systems 1 to 3
				// only.
				if(n <= 3) {//ТС4, ТС5 только учет
					// iTn is indexed [n-1, k], with k = 0..3 for the four counters. For n = 2 this
					// gives 252884..252887 for Tнс1тс2..Tнс4тс2. iTn has only three rows, so
					// reading it for n = 4 would throw; the n <= 3 test keeps that from happening.
					DefineMeasureParam(new MeasureParam(system, "Tнс1тс" + n, iTn[n-1,0], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
					DefineMeasureParam(new MeasureParam(system, "Tнс2тс" + n, iTn[n - 1, 1], CommonParamGroupEnum.TimeReverseMoreDirect));
					DefineMeasureParam(new MeasureParam(system, "Tнс3тс" + n, iTn[n - 1, 2], CommonParamGroupEnum.TimeGMoreGmax));
					DefineMeasureParam(new MeasureParam(system, "Tнс4тс" + n, iTn[n - 1, 3], CommonParamGroupEnum.TimeGLessGmin));
					// The _штат totals carry no register id. They are filled only from archive
					// fields.
					DefineMeasureParam(new MeasureParam(system, "Qтс" + n + "_штат", CommonParamGroupEnum.ThermalEnergyConsumed));
					DefineMeasureParam(new MeasureParam(system, "Mтс" + n + "_штат", CommonParamGroupEnum.WeightConsumed));
				}
			}
			#endregion
			#region ' Measure Channel 1-6 '
			// One group is created and registered here, and all ten channels, numbered 1 to 10,
			// are built on it below.
			MeasureChannelGroup group = new MeasureChannelGroup();
			DefineMeasureChannelGroup(group);
			MeasureChannel channel = null;
			// Channels 1 to 6 are full measuring channels with volume, mass, empty-pipe time,
			// temperature, pressure and three status words.
			for (int n = 1; n <= 6; n++) {
				// Channels 1 to 6 accept the same eight scheme roles. Channels 7 to 9 and channel
				// 10 repeat exactly this list, so a role added here would have to be added to all
				// three constructors.
				channel = new MeasureChannel(group, n, string.Format("Канал {0}", n),
					SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
					SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				DefineMeasureChannel(channel);
				// Channel 2's volume and mass are named with the suffix _2п, and the archive
				// tables look them up by exactly these names. Channel 10 carries the other part
				// under the names V2о and M2о.
				if (n == 2) {
					DefineMeasureParam(new MeasureParam(channel, "V2_2п", iKv[n - 1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(channel, "M2_2п", iM[n - 1], CommonParamEnum.Weight));
				} else {
					// For other channels the names are V1, M1 and so on. For n = 3 this gives V3
					// with iKv[2] = 253142, since the array skips 253141.
					DefineMeasureParam(new MeasureParam(channel, "V" + n, iKv[n - 1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(channel, "M" + n, iM[n - 1], CommonParamEnum.Weight));
				}
				// Tпуст1..6 carry no common meaning. In the common archive they are the six 4-byte
				// unsigned timers at offsets 116 to 136.
				DefineMeasureParam(new MeasureParam(channel, "Tпуст" + n, iVx[n - 1]));
				// t and P read iT and iP, which have six entries, so this loop must stop at 6.
				// Channels 7 to 9 are built in a separate loop that never touches these arrays.
				DefineMeasureParam(new MeasureParam(channel, "t" + n, iT[n - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(channel, "P" + n, iP[n - 1], CommonParamEnum.Pressure));
				// Each status word with a register id is passed with true and Binary format. Every
				// name built here, such as СостПР3, also becomes an event group of the same name
				// further down.
				DefineMeasureParam(new MeasureParam(channel, "СостПР" + n, iStv1[n - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
				DefineMeasureParam(new MeasureParam(channel, "СостПТ" + n, iStv2[n - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
				DefineMeasureParam(new MeasureParam(channel, "СостПД" + n, iStv3[n - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			}
			#endregion
			#region ' Measure Channel 7-9 '
			// Channels 7 to 9 have volume, mass, a signal time and a single status word, with no
			// temperature or pressure. This is why events for them are defined only for СостПР.
			for (int n = 7; n <= 9; n++) {
				// These channels use the same group as channels 1 to 6. Their numbers continue the
				// sequence, so n also indexes iKv, iM, iVx and iStv1 at positions 6 to 8.
				channel = new MeasureChannel(group, n, string.Format("Канал {0}", n),
					SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
					SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				DefineMeasureChannel(channel);
				DefineMeasureParam(new MeasureParam(channel, "V" + n, iKv[n - 1], CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(channel, "M" + n, iM[n - 1], CommonParamEnum.Weight));
				// Tсигн7..9 take iVx[6..8], which are 252826..252828, the last three entries of
				// the array whose first six feed Tпуст.
				DefineMeasureParam(new MeasureParam(channel, "Tсигн" + n, iVx[n - 1]));
				// Only СостПР is defined for these channels, with iStv1[6..8] = 252580..252582.
				// This leaves the last three flow status words without temperature or pressure
				// partners.
				DefineMeasureParam(new MeasureParam(channel, "СостПР" + n, iStv1[n - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			}
			#endregion
			#region ' Measure Channel 10-'
			// This channel is numbered 10 but displayed as "2-". It uses the two ids that were
			// left out of iKv and iM.
			channel = new MeasureChannel(group, 10, string.Format("Канал {0}", "2-"),
				SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
				SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
			DefineMeasureChannel(channel);
			// In every layout V2о sits directly after V2_2п, at offsets 12 and 20. M2о likewise
			// follows M2_2п at 68 and 76, so channel 2's two parts are archived side by side.
			DefineMeasureParam(new MeasureParam(channel, "V2о", 253141, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(channel, "M2о", 253151, CommonParamEnum.Weight));
			#endregion
			#endregion
			#region ' Equip Params '
			// СостЭнтальп is the only status kept as a single byte, at offset 212 of the common
			// layout. It is typed TableFieldDataType.Byte there, while the other statuses are byte
			// arrays.
			DefineMeasureParam(new MeasureParam("СостЭнтальп", 252595, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			// СостТС is the only 4-byte status field. It sits at offset 236 of the system layout,
			// and OnGetEquipEvents names its bits 0 to 26.
			DefineMeasureParam(new MeasureParam("СостТС", 252596, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			// СостТСинт has no register id. Its values come only from archive fields, yet an event
			// group is still defined for it below.
			DefineMeasureParam(new MeasureParam("СостТСинт", CommonParamEnum.StatusWord));
			// None of the НС words has a field in OnDefineTable, so among the archive layouts they
			// appear nowhere and exist only as current parameters with event groups.
			DefineMeasureParam(new MeasureParam("НС", 252598, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("НСчасов", 252601, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("НСпамяти", 252741, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("НСпамятиflash", 252742, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("НСпамятиFRAM", 252743, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam("НСвнеш", 253194, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			#endregion
			#region ' Equip Events '
			// Each group takes the parameter looked up by name, so the name must already be
			// defined above. The group is given the same name string that OnGetEquipEvents
			// compares against.
			DefineEquipEventGroup(MeasureParams["СостЭнтальп"], new EquipEventGroup("СостЭнтальп", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["СостТС"], new EquipEventGroup("СостТС", BitNumberStyleEnum.BitNumber));
			// СостТСинт gets a group although it has no register id. Its values come from archive
			// fields at offset 213, 73 or 240, depending on which layout is read.
			DefineEquipEventGroup(MeasureParams["СостТСинт"], new EquipEventGroup("СостТСинт", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НСчасов"], new EquipEventGroup("НСчасов", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НСпамяти"], new EquipEventGroup("НСпамяти", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НСпамятиflash"], new EquipEventGroup("НСпамятиflash", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НСпамятиFRAM"], new EquipEventGroup("НСпамятиFRAM", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НСвнеш"], new EquipEventGroup("НСвнеш", BitNumberStyleEnum.BitNumber));
			// For n from 7 to 9 only СостПР is looked up, because channels 7 to 9 define no СостПТ
			// or СостПД parameters.
			for (int n = 1; n <= 9; n++) {
				// For n = 1..9 the name is built as "СостПР" + n. OnGetEquipEvents splits these
				// into channels 1 to 6 and channels 7 to 9, which have different bit lists.
				DefineEquipEventGroup(MeasureParams["СостПР" + n], new EquipEventGroup("СостПР" + n, BitNumberStyleEnum.BitNumber));
				if (n <= 6) {
					// The СостПТ and СостПД groups are matched in OnGetEquipEvents by name prefix,
					// so all six channels of each kind get one shared bit list.
					DefineEquipEventGroup(MeasureParams["СостПТ" + n], new EquipEventGroup("СостПТ" + n, BitNumberStyleEnum.BitNumber));
					DefineEquipEventGroup(MeasureParams["СостПД" + n], new EquipEventGroup("СостПД" + n, BitNumberStyleEnum.BitNumber));
				}
			}
			#endregion
			#region ' Tables '
			#region - 253169, 253172, 253175 (Общая часовая/суточная/месячная) -
			// The depths are 2400 hourly records (100 days), 1461 daily records (four years, one
			// leap day included) and 144 monthly records (12 years). The last argument is the
			// record size in bytes.
			DefineTable(
				new TableInfo(253169, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 215));
			// The day and month tables are tied to their hour table through the second argument
			// and share its field layout in OnDefineTable.
			DefineTable(
				new TableInfo(253172, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 215), Tables[253169]);
			// Only the depth differs among the three tables of this family. Every record is 215
			// bytes, and OnDefineTable handles 253169, 253172 and 253175 in one case.
			DefineTable(
				new TableInfo(253175, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 215), Tables[253169]);
			#endregion
			#region - 253170, 253173, 253176 (Дополнительная часовая/суточная/месячная) -
			// The additional archive has 75-byte records holding channels 7 to 9 and СостТСинт.
			DefineTable(
				new TableInfo(253170, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 75));
			// The day and month tables of this family name 253170 as their hour table, and
			// OnDefineTable lays out 253170, 253173 and 253176 in the same 75-byte case.
			DefineTable(
				new TableInfo(253173, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 75), Tables[253170]);
			DefineTable(
				new TableInfo(253176, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 75), Tables[253170]);
			#endregion
			#region - 253171, 253174, 253177 (Часовая/суточная/месячная по ТС1-3, ПР7-9) -
			// Each 242-byte record covers the system totals and timers.
			DefineTable(
				new TableInfo(253171, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 242));
			// The system family uses 242-byte records, and OnDefineTable handles 253171, 253174
			// and 253177 in one case, laid out from offset 0 to 241.
			DefineTable(
				new TableInfo(253174, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 242), Tables[253171]);
			DefineTable(
				new TableInfo(253177, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 242), Tables[253171]);
			#endregion
			#region - 253178 (Архив конфигурации) -
			// The configuration archive is keyed by an index rather than a time. It holds up to
			// 3000 change records of 16 bytes each.
			DefineTable(
				new TableInfo(253178, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000, 16));
			#endregion
			#region - 253179, 253180, 253181 (Общая часовая/суточная/месячная с прибора) -
			// These tables are read from the device, as the true flag marks. Each 532-byte record
			// equals 215 + 75 + 242, the three table layouts placed one after another as archive
			// numbers 0, 1 and 2.
			DefineTable(
				new TableInfo(253179, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2400, 532));
			// The device day and month tables link back to 253179. OnDefineTable lays out 253179,
			// 253180 and 253181 together, using archive numbers 0, 1 and 2 for the three parts.
			DefineTable(
				new TableInfo(253180, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1461, 532), Tables[253179]);
			DefineTable(
				new TableInfo(253181, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 144, 532), Tables[253179]);
			#endregion
			#endregion
		}
		#endregion

		#region ' DefineEquipSettings '
		/// <summary>
		/// These settings identify the device and are checked in OnCheckEquipSettings. The checksum
		/// settings and the module id are read-only.
		/// </summary>
		private void DefineEquipSettings() {
			// Only one firmware version is listed, matching the single version group accepted in
			// OnGetVersionGroup.
			DefineSettings(new EquipSettingParam(253138, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
				.values.Add("Galleza 76.30.03.90", "76.30.03.90");
			DefineSettings(new EquipSettingParam(252298, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// UnitCode1 and UnitCode2 take the contract hour and day ids. OnCheckEquipSettings
			// requires both names to be present before it looks at the range tests.
			DefineSettings(new EquipSettingParam(252206, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
			DefineSettings(new EquipSettingParam(252207, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день"));
			// This and the next three read-only settings are among the six names
			// OnCheckEquipSettings requires. A device that returns none of them, or misses any
			// one, is flagged NoSettings.
			DefineSettings(new EquipSettingParam(252737, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО"))
				.ReadOnly = true;
			DefineSettings(new EquipSettingParam(253189, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "Контрольная сумма отображаемых параметров базы"))
				.ReadOnly = true;
			DefineSettings(new EquipSettingParam(252738, EquipSettingParamPurposeEnum.All, null, "CrcSettings2", "Контрольная сумма установочных параметров"))
				.ReadOnly = true;
			DefineSettings(new EquipSettingParam(252780, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Идентификатор модуля"))
				.ReadOnly = true;
		}
		#endregion
		#region ' OnGetVersionGroup '
		protected override int	OnGetVersionGroup(string version) {
			// The string must have exactly four numeric parts; otherwise the result is null and
			// the method returns -1.
			var numbers = GetVersionParts(version, 4, 4);//ХХ.ХХ.ХХ.ХХ
			if (numbers != null
				&& numbers[0] == 76
				&& numbers[1] == 30
				&& numbers[2] == 3
				&& numbers[3] == 90) {//76.30.03.90
				return 0;
			}
			return -1;
		}
		#endregion
		#region ' OnCheckEquipSettings '
		/// <summary>
		/// Problems are combined with OR, so a single call can report NoVersion and NoSettings
		/// together. Ok is returned only when every check passes.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
			// The version check calls OnGetVersionGroup directly, so a version group added there
			// is accepted here with no other change.
			if (this.OnGetVersionGroup(equipSettings.Version) == -1) {//Не совпадает версия
				result |= EquipSettingsCheckResultEnum.NoVersion;
			}
			//Не загружены параметры, необходимые для проверки
			if (equipSettings["UnitCode1"] == null
				|| equipSettings["UnitCode2"] == null
				|| equipSettings["CrcSoftware"] == null
				|| equipSettings["CrcSettings"] == null
				|| equipSettings["CrcSettings2"] == null
				|| equipSettings["ExtendedVersion"] == null) {
				// One missing name is enough to set the flag. The result does not say which of the
				// six names was missing.
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			// The contract hour must lie in 0..23, and a value outside that range counts as
			// missing settings.
			if (equipSettings[1] < 0 || equipSettings[1] > 23) {//контрактный час вне границ
				// A contract hour of 24 sets NoSettings, while 0 and 23 pass. This test runs even
				// when the names were missing above, and OR-ing NoSettings again leaves the result
				// unchanged.
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			// The contract day must lie in 1..28, so it exists in every month.
			if (equipSettings[2] < 1 || equipSettings[2] > 28) {//контрактный день вне границ
				// Days 0, 29, 30 and 31 are rejected and day 28 passes, so a contract day that
				// some month lacks never counts as valid.
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			return result;
		}
		#endregion
		#region ' OnProcessEquipSettingResponses '
		/// <summary>
		/// Each response is matched by its parameter id and only its first value is kept. Ids not
		/// listed here are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Data.Transport.RequestDef> responses) {
			// Responses are handled in list order. If two responses carry the same id, the later
			// one overwrites the value stored by the earlier.
			foreach (var response in responses) {
				// Each response is parsed before the switch, even when its id matches no case and
				// its data is then dropped.
				ResponseData data = ResponseData.Parse(response);
				switch (response.ParamId) {
					case 253138://версия устройства
						esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
						break;
					case 252298://заводской номер
						// The serial number goes into TempData and not into the settings, so it
						// takes no part in the settings check.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
						break;
					case 252206://контрактный час
						// Contract hour and day are stored from the same device ids that
						// ContractTime and ContractDay use as current parameters.
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
						break;
					case 252207://контрактный день
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
						break;
					case 252737://ПО
						esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
						break;
					case 253189://база
						// The two CrcSettings keys receive ids 253189 and 252738, which match КС
						// and КС2 among the current parameters.
						esProcessInfo.EquipSettingsInfo["CrcSettings"] = data.Values[0];
						break;
					case 252738://установки
						esProcessInfo.EquipSettingsInfo["CrcSettings2"] = data.Values[0];
						break;
					case 252780://идентификатор модуля
						// The raw module id is passed through EquipTypeHelper.GetExtendedVersion
						// before it is stored.
						esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = EquipTypeHelper.GetExtendedVersion(data.Values[0], false);
						break;
				}
			}
		}
		#endregion
		#region ' OnDefineTable '
		/// <summary>
		/// Builds the field layout of each archive table. Every offset is a byte position in a raw
		/// record, and the fields must fit the record size given in DefineTable.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args) {
			TableInfo tableInfo = args.Table;
			// The table's parameter id selects the layout. An id with no matching case below adds
			// no fields at all.
			int paramId = tableInfo.ParamId;
			switch (paramId) {
				#region ' Часовой/Суточный/Месячный архив общий '
				// Common layout of 215 bytes: a 4-byte time, then 14 doubles (V and M) from byte 4
				// to 115, six 4-byte empty-pipe timers up to 139, seven 2-byte temperatures from
				// 140 to 153, seven 2-byte pressures and Pатм up to 169, six 3-byte flow statuses
				// from 170 to 187, twelve 2-byte sensor statuses from 188 to 211, a 1-byte
				// enthalpy status at 212, and a 2-byte СостТСинт at 213 and 214.
				case 253169:
				case 253172:
				case 253175: {
						// Time sits at byte 0 as a 4-byte unsigned value and is exposed as a
						// DateTime. The additional and system layouts start the same way.
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
						// Counters are stored as running totals, so DefineMakeDelta turns them
						// into per-interval values. The second argument is chosen to match each
						// field's raw type.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), ZeroValue_1_000_000_000);
						// Each double takes 8 bytes, so volume offsets step by 8 from 4: V1 at 4,
						// V2_2п at 12, V2о at 20, V3 at 28, through V6 at 52. M1 then continues at
						// 60.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 20)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 44)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V6"], "V6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 52)), ZeroValue_1_000_000_000);
						// The mass fields are declared in MeterCubic in this table, unlike the
						// system masses, which use Ton.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 60)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 68)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 76)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 84)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 92)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 100)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M6"], "M6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 108)), ZeroValue_1_000_000_000);
						// Tпуст1 starts at 116, right where M6 ends (108 + 8). The six timers step
						// by 4 to 136 and end at 140, where the temperatures begin.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст1"], "Tпуст1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 116)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст2"], "Tпуст2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 120)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст3"], "Tпуст3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 124)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст4"], "Tпуст4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 128)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст5"], "Tпуст5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 132)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст6"], "Tпуст6", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 136)), ZeroValue_UInt32);
						// Temperatures are signed hundredths of a degree: raw 2345 becomes 23.45
						// °C, and raw -150 becomes -1.50 °C. Offsets run 140, 142, … 150.
						for (int i = 1; i <= 6; i++) {
							args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i], "t" + i,
								MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
								TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 140 + (i - 1) * 2)));
						}
						// tхв at 152 follows t6 (150 + 2) as the seventh temperature, so raw 1000
						// there reads as 10.00 °C.
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв",
							MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
							TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 152)));
						// Pressures are unsigned, at offsets 154, 156, … 164, and are divided by
						// ZeroValue_10_000.
						for (int i = 1; i <= 6; i++) {
							args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i,
								MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
								TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 154 + (i - 1) * 2)));
						}
						// Pхв and Pатм are built with ConstructWithArchiveNumber and archive
						// number 0 here, in the same way as in the device layout.
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв",
							MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
							TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 166, 0)));
						// Pатм at 168..169 is the last 2-byte value before the status block
						// starting at 170.
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pатм"], "Pатм",
							MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
							TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 168, 0)));
						// Each flow status takes 3 bytes, at offsets 170, 173, … 185. The sensor
						// statuses that follow take 2 bytes each.
						for (int i = 1; i <= 6; i++) {
							// For i = 6 the flow status is at 185 and ends at 187, so СостПТ1 can
							// start at 188.
							args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i,
								new TableFieldDataType(typeof(byte[]), 3), new RealDeviceDataType(typeof(byte[]), 3, 170 + (i - 1) * 3)));
						}
						for (int i = 1; i <= 6; i++) {
							// СостПТ1..6 take 188 to 198 in 2-byte steps, ending at 199.
							// СостПД1..6 then follow at 200 to 210, ending at 211.
							args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i], "СостПТ" + i,
								new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 188 + (i - 1) * 2)));
						}
						for (int i = 1; i <= 6; i++) {
							args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i], "СостПД" + i,
								new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 200 + (i - 1) * 2)));
						}
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостЭнтальп"], "СостЭнтальп",
							TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 212)));
						// СостТСинт at 213..214 is the last field, so the layout ends at byte 215,
						// the record size given to DefineTable.
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт",
							new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 213)));
					}
					break;
				#endregion
				#region ' Часовой/Суточный/Месячный архив дополнительный '
				// The additional layout: time, six doubles from 4 to 51, three timers from 52 to
				// 63, three 3-byte statuses at 64, 67 and 70, and СостТСинт at 73. The total is 75
				// bytes.
				case 253170:
				case 253173:
				case 253176: {
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
						// V7..V9 start at offset 4 here, as V1 does in the common layout, because
						// each layout counts offsets from its own record start.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V7"], "V7", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V8"], "V8", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V9"], "V9", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 20)), ZeroValue_1_000_000_000);
						// M7 follows V9 at 28 (20 + 8), and M9 at 44 ends at 52, where the signal
						// timers begin.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M7"], "M7", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M8"], "M8", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M9"], "M9", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 44)), ZeroValue_1_000_000_000);
						// Tсигн7..9 at 52, 56 and 60 are 4-byte unsigned timers. They end at 64,
						// where the first 3-byte flow status starts.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн7"], "Tсигн7", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 52)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн8"], "Tсигн8", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 56)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн9"], "Tсигн9", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 60)), ZeroValue_UInt32);
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР7"], "СостПР7",
							new TableFieldDataType(typeof(byte[]), 3), new RealDeviceDataType(typeof(byte[]), 3, 64)));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР8"], "СостПР8",
							new TableFieldDataType(typeof(byte[]), 3), new RealDeviceDataType(typeof(byte[]), 3, 67)));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР9"], "СостПР9",
							new TableFieldDataType(typeof(byte[]), 3), new RealDeviceDataType(typeof(byte[]), 3, 70)));
						// The same СостТСинт parameter also has a field in the common and system
						// layouts, so each of these tables fills it from its own record.
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт",
							new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 73)));
					}
					break;
				#endregion
				#region ' Часовой/Суточный/Месячный архив по ТС и ПР7-9 '
				// System layout: time, four device timers from 4 to 19, five Q and five M doubles
				// up to 99, ten timers up to 139, then one 32-byte block per system 1 to 3 from
				// 140 (Q_штат, M_штат and four Tнс timers), СостТС at 236 and СостТСинт at 240.
				// The total is 242 bytes.
				case 253171:
				case 253174:
				case 253177: {
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
						// The four device timers sit at 4, 8, 12 and 16. Tперев at 16 ends at 20,
						// where Qтс1 starts.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 4)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 8)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 12)), ZeroValue_UInt32);
						// Tперев is read as a signed int, unlike the other timers, so it is paired
						// with ZeroValue_Int32.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tперев"], "Tперев", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 16)), ZeroValue_Int32);
						// Qтс1..5 are doubles in GigaJoule, and system n sits at 20 + (n - 1) * 8.
						// For example Qтс3 is at 36 and Qтс5 at 52.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс1"], "Qтс1", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 20)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс2"], "Qтс2", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс3"], "Qтс3", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс4"], "Qтс4", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 44)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс5"], "Qтс5", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 52)), ZeroValue_1_000_000_000);
						// Mтс1..5 follow at 60 to 92 in Ton, and Mтс5 at 92 ends at 100.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс1"], "Mтс1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 60)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс2"], "Mтс2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 68)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс3"], "Mтс3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 76)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс4"], "Mтс4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 84)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс5"], "Mтс5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 92)), ZeroValue_1_000_000_000);
						// Tрабтс1..5 take 100 to 116 and Tошдтс1..5 take 120 to 136, all 4-byte
						// unsigned, so this run ends at 140.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс1"], "Tрабтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 100)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс2"], "Tрабтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 104)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс3"], "Tрабтс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 108)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс4"], "Tрабтс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 112)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс5"], "Tрабтс5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 116)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс1"], "Tошдтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 120)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс2"], "Tошдтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 124)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс3"], "Tошдтс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 128)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс4"], "Tошдтс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 132)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс5"], "Tошдтс5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 136)), ZeroValue_UInt32);
						// The system 1 block starts at 140: Q_штат at 140, M_штат at 148, then
						// Tнс1..4 at 156, 160, 164 and 168, ending at 172.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс1_штат"], "Qтс1_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 140)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс1_штат"], "Mтс1_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 148)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс1"], "Tнс1тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 156)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс1"], "Tнс2тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 160)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс1"], "Tнс3тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 164)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс1"], "Tнс4тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 168)), ZeroValue_UInt32);
						// The system 2 block starts 32 bytes later, at 172, and system 3 at 204,
						// so block n starts at 140 + (n - 1) * 32.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс2_штат"], "Qтс2_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 172)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс2_штат"], "Mтс2_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 180)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс2"], "Tнс1тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 188)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс2"], "Tнс2тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 192)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс2"], "Tнс3тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 196)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс2"], "Tнс4тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 200)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс3_штат"], "Qтс3_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 204)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс3_штат"], "Mтс3_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 212)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс3"], "Tнс1тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 220)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс3"], "Tнс2тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 224)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс3"], "Tнс3тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 228)), ZeroValue_UInt32);
						// Tнс4тс3 at 232 closes the system 3 block at 236, where СостТС begins.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс3"], "Tнс4тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 232)), ZeroValue_UInt32);
						// СостТС takes 236..239 and СостТСинт follows at 240..241, which fills the
						// 242-byte record.
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТС"], "СостТС",
							new TableFieldDataType(typeof(byte[]), 4), new RealDeviceDataType(typeof(byte[]), 4, 236)));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт",
							new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 240)));
					}
					break;
				#endregion
				#region ' Архив конфигурации '
				// The configuration record has a time at byte 0, the changed parameter index at
				// byte 6, and the new and previous values as 4 raw bytes each at bytes 8 and 12.
				// That gives 16 bytes, and bytes 4 and 5 are not read.
				case 253178: {
						// The index column has no device position; it holds the record's key in
						// the table.
						args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(Int32))));
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
						// ИндПарам is a 2-byte unsigned index at bytes 6..7, stored as ushort with
						// no unit and no conversion.
						args.Fields.Add(new TableFieldInfo("ИндПарам", MeasureUnitTypeEnum.None,
							new TableFieldDataType(typeof(ushort)), TableFieldDataType.None,
							new RealDeviceDataType(typeof(ushort), 2, 6)));
						// The new value is taken as 4 raw bytes at 8..11 and stored under a String
						// type, with no unit or conversion given in this layout.
						args.Fields.Add(new TableFieldInfo("НовЗначПар", MeasureUnitTypeEnum.None,
							new TableFieldDataType(typeof(String)), TableFieldDataType.None,
							new RealDeviceDataType(typeof(byte[]), 4, 8)));
						// The previous value at 12..15 has the same form as the new value, and it
						// ends the 16-byte record.
						args.Fields.Add(new TableFieldInfo("ПрежЗначПар", MeasureUnitTypeEnum.None,
							new TableFieldDataType(typeof(String)), TableFieldDataType.None,
							new RealDeviceDataType(typeof(byte[]), 4, 12)));
					}
					break;
				#endregion
				#region ' Часовой/Суточный/Месячный архив с прибора '
				// Device layout: the three layouts above, with offsets counted inside each part
				// and the part picked by the last argument. Part 0 is the common block, part 1 the
				// additional block and part 2 the system block.
				case 253179:
				case 253180:
				case 253181: {
						// Offsets in part 0 repeat the common layout exactly, from Time at 0 to
						// СостТСинт at 213, each tagged with archive number 0.
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 0, 0)));
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 4, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 12, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 20, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 28, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 36, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 44, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V6"], "V6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 52, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 60, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 68, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 76, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 84, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 92, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 100, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M6"], "M6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 108, 0)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст1"], "Tпуст1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 116, 0)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст2"], "Tпуст2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 120, 0)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст3"], "Tпуст3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 124, 0)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст4"], "Tпуст4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 128, 0)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст5"], "Tпуст5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 132, 0)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст6"], "Tпуст6", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 136, 0)), ZeroValue_UInt32);
						for (int i = 1; i <= 6; i++) {
							args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i], "t" + i,
								MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
								TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(short), 2, 140 + (i - 1) * 2, 0)));
						}
						// tхв is placed at offset 152, between t6 at 150 and P1 at 154, as in the
						// common layout.
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв",
							MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
							TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 152)));
						for (int i = 1; i <= 6; i++) {
							args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i,
								MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
								TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 154 + (i - 1) * 2, 0)));
						}
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв",
							MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
							TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 166, 0)));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pатм"], "Pатм",
							MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
							TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 168, 0)));
						for (int i = 1; i <= 6; i++) {
							args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i,
								new TableFieldDataType(typeof(byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 3, 170 + (i - 1) * 3, 0)));
						}
						for (int i = 1; i <= 6; i++) {
							args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i], "СостПТ" + i,
								new TableFieldDataType(typeof(byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 2, 188 + (i - 1) * 2, 0)));
						}
						for (int i = 1; i <= 6; i++) {
							args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i], "СостПД" + i,
								new TableFieldDataType(typeof(byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 2, 200 + (i - 1) * 2, 0)));
						}
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостЭнтальп"], "СостЭнтальп",
							TableFieldDataType.Byte, RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte), 1, 212, 0)));
						// СостТСинт is taken from part 0 only. Part 1 maps no field at its offset
						// 73 either, so one value per record is used.
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт",
							new TableFieldDataType(typeof(byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 2, 213, 0)));

						// The times of parts 1 and 2 are kept as Time_1 and Time_2, so that they
						// stay separate from the common Time field.
						args.Fields.Add(new TableFieldInfo("Time_1", TableFieldDataType.DateTime, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 0, 1)));
						// Part 1 offsets match the additional layout, V7 at 4 through СостПР9 at
						// 70, each tagged with archive number 1.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V7"], "V7", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 4, 1)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V8"], "V8", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 12, 1)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V9"], "V9", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 20, 1)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M7"], "M7", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 28, 1)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M8"], "M8", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 36, 1)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M9"], "M9", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 44, 1)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн7"], "Tсигн7", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 52, 1)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн8"], "Tсигн8", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 56, 1)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн9"], "Tсигн9", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 60, 1)), ZeroValue_UInt32);
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР7"], "СостПР7",
							new TableFieldDataType(typeof(byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 3, 64, 1)));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР8"], "СостПР8",
							new TableFieldDataType(typeof(byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 3, 67, 1)));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР9"], "СостПР9",
							new TableFieldDataType(typeof(byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 3, 70, 1)));

						// Part 2 omits СостТСинт. That status is read once, from part 0.
						args.Fields.Add(new TableFieldInfo("Time_2", TableFieldDataType.DateTime, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 0, 2)));
						// Part 2 offsets match the system layout from Tэп at 4 through СостТС at
						// 236, each tagged with archive number 2.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 4, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 8, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 12, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tперев"], "Tперев", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(int), 4, 16, 2)), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс1"], "Qтс1", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 20, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс2"], "Qтс2", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 28, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс3"], "Qтс3", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 36, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс4"], "Qтс4", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 44, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс5"], "Qтс5", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 52, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс1"], "Mтс1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 60, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс2"], "Mтс2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 68, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс3"], "Mтс3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 76, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс4"], "Mтс4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 84, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс5"], "Mтс5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 92, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс1"], "Tрабтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 100, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс2"], "Tрабтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 104, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс3"], "Tрабтс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 108, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс4"], "Tрабтс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 112, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс5"], "Tрабтс5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 116, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс1"], "Tошдтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 120, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс2"], "Tошдтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 124, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс3"], "Tошдтс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 128, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс4"], "Tошдтс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 132, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс5"], "Tошдтс5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 136, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс1_штат"], "Qтс1_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 140, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс1_штат"], "Mтс1_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 148, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс1"], "Tнс1тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 156, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс1"], "Tнс2тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 160, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс1"], "Tнс3тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 164, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс1"], "Tнс4тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 168, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс2_штат"], "Qтс2_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 172, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс2_штат"], "Mтс2_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 180, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс2"], "Tнс1тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 188, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс2"], "Tнс2тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 192, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс2"], "Tнс3тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 196, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс2"], "Tнс4тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 200, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс3_штат"], "Qтс3_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 204, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс3_штат"], "Mтс3_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 212, 2)), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс3"], "Tнс1тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 220, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс3"], "Tнс2тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 224, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс3"], "Tнс3тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 228, 2)), ZeroValue_UInt32);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс3"], "Tнс4тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 232, 2)), ZeroValue_UInt32);
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТС"], "СостТС",
							new TableFieldDataType(typeof(byte[]), 4), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 4, 236, 2)));
					}
					break;
				#endregion
			}
		}
		#endregion
		#region ' OnGetEquipEvents '
		/// <summary>
		/// Gives each status word's bits their text by the group name. Bits not listed here get no
		/// event, and a group name that matches no branch gets none at all.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
			// The group name alone decides the bit list, so two groups with the same name receive
			// the same events.
			var eventGroup = args.EquipEventGroup;
			// Ten bits, 0 to 9, are named. The word is 2 bytes in every archive layout, so bits 10
			// to 15 stay unnamed.
			if (eventGroup.Name == "СостТСинт") {
				args.DefineEquipEvent(0, "Сброс накопленных значений по команде");
				args.DefineEquipEvent(1, "Ошибка итоговых накопленных значений при рестарте");
				args.DefineEquipEvent(2, "Ошибка накопленных значений для архивных интервалов при рестарте");
				args.DefineEquipEvent(3, "Ошибка параметров при рестарте");
				// Only the service, setup and power-loss bits carry a common meaning that the rest
				// of the application can act on.
				args.DefineEquipEvent(4, "Режим Сервис").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent(5, "Режим Настройка").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
				args.DefineEquipEvent(6, "Перевод времени");
				args.DefineEquipEvent(7, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
				args.DefineEquipEvent(8, "Пустая запись");
				args.DefineEquipEvent(9, "Ошибка контрольной суммы архивной записи");
			} else if (eventGroup.Name.Equals("СостПР1")
				|| eventGroup.Name.Equals("СостПР2")
				|| eventGroup.Name.Equals("СостПР3")
				|| eventGroup.Name.Equals("СостПР4")
				|| eventGroup.Name.Equals("СостПР5")
				|| eventGroup.Name.Equals("СостПР6")) {
				// Channels 1 to 6 name bits 0, 5 and 13 to 20. The flow status is 3 bytes, or 24
				// bits, so bit 20 fits inside it.
				args.DefineEquipEvent(0, "Пустая труба");
				args.DefineEquipEvent(5, "G > Gвм");
				args.DefineEquipEvent(13, "G < Gнм");
				args.DefineEquipEvent(15, "Gm ошибка вычисления");
				args.DefineEquipEvent(16, "Gv ошибка измерения");
				args.DefineEquipEvent(17, "Gv ошибка вычисления");
				args.DefineEquipEvent(18, "ПР отсутствует");
				args.DefineEquipEvent(19, "Превышение частоты");
				args.DefineEquipEvent(20, "Предупреждение о сроке поверки");
			} else if (eventGroup.Name.Equals("СостПР7")
				|| eventGroup.Name.Equals("СостПР8")
				|| eventGroup.Name.Equals("СостПР9")) {
				// Channels 7 to 9 replace bit 0 with bit 12 and otherwise share bits 5, 13 and 15
				// to 20 with channels 1 to 6.
				args.DefineEquipEvent(5, "G > Gвм");
				args.DefineEquipEvent(12, "Есть сигнал");
				args.DefineEquipEvent(13, "G < Gнм");
				args.DefineEquipEvent(15, "Gm ошибка вычисления");
				args.DefineEquipEvent(16, "Gv ошибка измерения");
				args.DefineEquipEvent(17, "Gv ошибка вычисления");
				args.DefineEquipEvent(18, "ПР отсутствует");
				args.DefineEquipEvent(19, "Превышение частоты");
				args.DefineEquipEvent(20, "Предупреждение о сроке поверки");
			} else if (eventGroup.Name.StartsWith("СостПТ")) {
				// Bits 0 to 4 and 8 to 12 are named, and all fit the 2-byte СостПТ word. Bits 5 to
				// 7 and 13 to 15 get no event.
				args.DefineEquipEvent(0, "Сбой АЦП");
				args.DefineEquipEvent(1, "Разрыв контура тока");
				args.DefineEquipEvent(2, "Короткое замыкание");
				args.DefineEquipEvent(3, "t < tнм");
				args.DefineEquipEvent(4, "t > tвм");
				args.DefineEquipEvent(8, "Ошибка измерения");
				args.DefineEquipEvent(9, "Ошибка вычисления");
				args.DefineEquipEvent(10, "t < tну");
				args.DefineEquipEvent(11, "t > tву");
				args.DefineEquipEvent(12, "Предупреждение о сроке поверки");
			} else if (eventGroup.Name.StartsWith("СостПД")) {
				// СостПД names bits 1, 2, 4, 5 and 8 to 12. Bits 0, 3, 6 and 7 of its 2-byte word
				// are left without text.
				args.DefineEquipEvent(1, "P < Pнм");
				args.DefineEquipEvent(2, "P > Pвм");
				args.DefineEquipEvent(4, "Ошибка АЦП");
				args.DefineEquipEvent(5, "Нет внешнего электропитания");
				args.DefineEquipEvent(8, "Ошибка измерения");
				args.DefineEquipEvent(9, "Ошибка вычисления");
				args.DefineEquipEvent(10, "P < Pну");
				args.DefineEquipEvent(11, "P > Pву");
				args.DefineEquipEvent(12, "Предупреждение о сроке поверки");
			} else if (eventGroup.Name == "СостЭнтальп") {
				args.DefineEquipEvent(0, "h1,ρ1: останов/ошибка вычисления");
				args.DefineEquipEvent(1, "h2,ρ2: останов/ошибка вычисления");
				args.DefineEquipEvent(2, "h3,ρ3: останов/ошибка вычисления");
				args.DefineEquipEvent(3, "h4,ρ4: останов/ошибка вычисления");
				args.DefineEquipEvent(4, "h5,ρ5: останов/ошибка вычисления");
				args.DefineEquipEvent(5, "h6,ρ6: останов/ошибка вычисления");
				args.DefineEquipEvent(6, "hхв,ρхв: ошибка вычисления");
			} else if (eventGroup.Name == "СостТС") {
				args.DefineEquipEvent(0, "ТС1 ошибка датчиков");
				args.DefineEquipEvent(1, "ТС2 ошибка датчиков");
				args.DefineEquipEvent(2, "ТС3 ошибка датчиков");
				args.DefineEquipEvent(3, "ТС4 ошибка");
				args.DefineEquipEvent(4, "ТС5 ошибка");
				args.DefineEquipEvent(5, "ТС1 НС1");
				args.DefineEquipEvent(6, "ТС1 НС2");
				args.DefineEquipEvent(7, "ТС1 НС3");
				args.DefineEquipEvent(8, "ТС1 НС4");
				args.DefineEquipEvent(9, "ТС2 НС1");
				args.DefineEquipEvent(10, "ТС2 НС2");
				args.DefineEquipEvent(11, "ТС2 НС3");
				args.DefineEquipEvent(12, "ТС2 НС4");
				args.DefineEquipEvent(13, "ТС3 НС1");
				args.DefineEquipEvent(14, "ТС3 НС2");
				args.DefineEquipEvent(15, "ТС3 НС3");
				args.DefineEquipEvent(16, "ТС3 НС4");
				args.DefineEquipEvent(17, "ТС1 используется зимний сезон");
				args.DefineEquipEvent(18, "ТС1 используется летний сезон");
				args.DefineEquipEvent(19, "ТС2 используется зимний сезон");
				args.DefineEquipEvent(20, "ТС2 используется летний сезон");
				args.DefineEquipEvent(21, "ТС3 используется зимний сезон");
				args.DefineEquipEvent(22, "ТС3 используется летний сезон");
				args.DefineEquipEvent(23, "ТС4 используется зимний сезон");
				args.DefineEquipEvent(24, "ТС4 используется летний сезон");
				args.DefineEquipEvent(25, "ТС5 используется зимний сезон");
				args.DefineEquipEvent(26, "ТС5 используется летний сезон");
			} else if (eventGroup.Name == "НС") {
				args.DefineEquipEvent(0, "Сбой и сброс итоговых накопленных значений (при установке режима Работа)");
				args.DefineEquipEvent(1, "Сбой и сброс накопленных значений для архивов (при установке режима Работа)");
				args.DefineEquipEvent(2, "Сбой параметров (при рестарте, при восстановлении параметров после инициализации для поверки)");
				args.DefineEquipEvent(3, "Сбой АЦП");
				args.DefineEquipEvent(4, "Сбой таймера");
				args.DefineEquipEvent(5, "Сбой микросхемы часов");
				args.DefineEquipEvent(6, "Сбой времени при рестарте");
			} else if (eventGroup.Name == "НСчасов") {
				args.DefineEquipEvent(4, "Ошибка значений компонентов времени");
				args.DefineEquipEvent(5, "Время меньше архивного");
				args.DefineEquipEvent(6, "Ошибка значения года");
				// Bits 7 to 10 all report a register error under the same text.
				args.DefineEquipEvent(7, "Ошибка регистров");
				args.DefineEquipEvent(8, "Ошибка регистров");
				args.DefineEquipEvent(9, "Ошибка регистров");
				args.DefineEquipEvent(10, "Ошибка регистров");
			} else if (eventGroup.Name == "НСпамяти") {
				args.DefineEquipEvent(0, "Ошибка чтения A1.DD1 (flash)");
				args.DefineEquipEvent(1, "Ошибка записи A1.DD1 (flash)");
				args.DefineEquipEvent(2, "Ошибка чтения A1.DD2 (FRAM)");
				args.DefineEquipEvent(3, "Ошибка записи A1.DD2 (FRAM)");
			} else if (eventGroup.Name == "НСпамятиflash" || eventGroup.Name == "НСпамятиFRAM") {
				args.DefineEquipEvent(0, "Ошибка обмена");
				args.DefineEquipEvent(1, "Ошибка идентификации");
				args.DefineEquipEvent(2, "Ошибка очистки");
				args.DefineEquipEvent(3, "Ошибка записи");
			} else if (eventGroup.Name == "НСвнеш") {
				args.DefineEquipEvent(0, "Ошибка чтения информации о модуле");
				args.DefineEquipEvent(1, "Ошибка чтения параметров");
				args.DefineEquipEvent(2, "Ошибка записи параметров");
			}
		}
		#endregion
		#region ' OnDefineEquipTypeParamInfos '
		/// <summary>
		/// Gives readable texts for raw setting values. A plain list maps its position to the
		/// value: index 0 is raw 0. Tuple lists give explicit raw values, negatives included.
		/// </summary>
		protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args) {
			#region ' Val: Uo, UoF '
			// One text list is shared by both ids in the array. For 252001 and 252007, raw 3 maps
			// to "9600 бит/с".
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252001, 252007 }),
				"1200 бит/с", "2400 бит/с", "4800 бит/с", "9600 бит/с", "19200 бит/с", "38400 бит/с", "57600 бит/с", "115200 бит/с");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252003, 252009 }),
				"прямое", "модемное");
			// Only raw 0 has a text for these ids, so any other raw value gets none from this
			// list.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252004, 252010 }),
				"нет автоответа");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252005, 252011 }),
				"запись разрешена", "запись запрещена");
			// A single id gets its values directly from the returned object, while an id array
			// goes through EquipTypeParamInfoEx.DefineValues. Both forms map list position to raw
			// value.
			args.Define(252013).DefineValues("отключён", "включён");
			args.Define(252014).DefineValues("не используются", "используются", "используются, удалённая установка дат");
			// Raw 0 means the sensor is not used, and raw 1..6 pick one of six sensor types. For
			// example raw 4 is "500П/0,00391".
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252015, 252016, 252017, 252018, 252019, 252020 }),
				"ПТ не используется, t=t.дог", "Pt100/0,00385", "100П/0,00391", "Pt500/0,00385", "500П/0,00391", "Pt1000/0,00385", "1000П/0,00391");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252021, 252022, 252023, 252024, 252025, 252026 }),
				"t=0, стоп расч.", "t=t.дог");
			// Twenty-one ids share one season list: 252027..252032 for temperature, 252058..252063
			// for pressure and 252151..252159 for flow, as OnDefineEquipDatabaseParams labels
			// them. Raw 2..4 tie a channel to ТС1..ТС3.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252027, 252028, 252029, 252030, 252031, 252032,
				252058, 252059, 252060, 252061, 252062, 252063, 252151, 252152, 252153, 252154, 252155, 252156,
				252157, 252158, 252159 }),
				"не используются", "по датам", "по ТС1", "по ТС2", "по ТС3");
			// Fifteen texts cover raw 0 to 14: raw 0 is "T", raw 1..9 are M1..M9, and raw 10..14
			// are Mтс1..Mтс5.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252033, 252034, 252035, 252036, 252037, 252038,
				252064, 252065, 252066, 252067, 252068, 252069 }),
				"T", "M1", "M2", "M3", "M4", "M5", "M6", "M7", "M8", "M9", "Mтс1", "Mтс2", "Mтс3", "Mтс4", "Mтс5");
			// 252039 is the cold-water temperature source. Raw 0..2 are contract, remote and
			// seasonal contract values, and raw 3..8 pick one of t1..t6.
			args.Define(252039).DefineValues("договорное", "удалённое", "договорное сезонное", "t1", "t2", "t3", "t4", "t5", "t6");
			// Raw 0 means no pressure sensor, and raw 1..3 are three current-signal ranges. Raw 3
			// is 4..20 mA.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252040, 252041, 252042, 252043, 252044, 252045 }),
				"ПД не используется, P=P.дог", "токовый сигнал 0 .. 5 мА", "токовый сигнал 0 .. 20 мА", "токовый сигнал 4 .. 20 мА");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252046, 252047, 252048, 252049, 252050, 252051 }),
				"абсолютное", "избыточное (к атмосферному)");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252052, 252053, 252054, 252055, 252056, 252057 }),
				"P=0, стоп расч.", "P=P.дог");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252070, 252071, 252072, 252073, 252074, 252075 }),
				"работа", "ошибка");
			// Raw 2..7 pick P1..P6, after the contract and remote options at raw 0 and 1.
			args.Define(252076).DefineValues("договорное", "удалённое", "P1", "P2", "P3", "P4", "P5", "P6");
			args.Define(252077).DefineValues("договорное", "удалённое");
			// Each of 252078..252083 is tied to one temperature. Raw 1..6 pair it with P1..P6, raw
			// 7 with Pхв, and raw 0 stops the calculation.
			args.Define(252078).DefineValues("0, стоп расч.", "по t1, P1", "по t1, P2", "по t1, P3", "по t1, P4", "по t1, P5", "по t1, P6", "по t1, Pхв");
			args.Define(252079).DefineValues("0, стоп расч.", "по t2, P1", "по t2, P2", "по t2, P3", "по t2, P4", "по t2, P5", "по t2, P6", "по t2, Pхв");
			args.Define(252080).DefineValues("0, стоп расч.", "по t3, P1", "по t3, P2", "по t3, P3", "по t3, P4", "по t3, P5", "по t3, P6", "по t3, Pхв");
			args.Define(252081).DefineValues("0, стоп расч.", "по t4, P1", "по t4, P2", "по t4, P3", "по t4, P4", "по t4, P5", "по t4, P6", "по t4, Pхв");
			args.Define(252082).DefineValues("0, стоп расч.", "по t5, P1", "по t5, P2", "по t5, P3", "по t5, P4", "по t5, P5", "по t5, P6", "по t5, Pхв");
			args.Define(252083).DefineValues("0, стоп расч.", "по t6, P1", "по t6, P2", "по t6, P3", "по t6, P4", "по t6, P5", "по t6, P6", "по t6, Pхв");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252084, 252085, 252086, 252087, 252088, 252089 }),
				"не используется, Gv=Gv.дог", "импульсный сигнал ПР");
			// 252090 has six options, one more than 252091 and 252092 below. Raw 5 is the G2
			// direction signal.
			args.Define(252090).DefineValues("не используется, Gv=Gv.дог", "импульсный сигнал ПР", "логический сигнал ПР",
				"сигнал отсутствия ПР", "сигнал пустой трубы ПР", "сигнал направления G2");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252091, 252092 }),
				"не используется, Gv=Gv.дог", "импульсный сигнал ПР", "логический сигнал ПР", "сигнал отсутствия ПР", "сигнал пустой трубы ПР");
			// 252093 is listed as "Gv2- реверс" in OnDefineEquipDatabaseParams, and only channel 2
			// has such a setting there.
			args.Define(252093).DefineValues("не используется", "используется");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252094, 252095, 252096, 252097, 252098, 252099, 252100, 252101, 252102 }),
				"низкий", "высокий");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252103, 252104, 252105, 252106, 252107, 252108, 252109, 252110, 252111 }),
				"отключена", "включена");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252112, 252113, 252114, 252115, 252116, 252117, 252118, 252119, 252120 }),
				"Gv=0, стоп расч.", "Gv=Gv.дог");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252121, 252122, 252123, 252124, 252125, 252126 }),
				"Gv=0, стоп расч.", "Gv=0");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252127, 252128, 252129, 252130, 252131, 252132 }),
				"не учитывается в НС4", "учитывается в НС4");
			// 252133..252141 are the G<нм reactions of flow channels 1..9 in
			// OnDefineEquipDatabaseParams. Here raw 2 is Gv=Gvнм.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252133, 252134, 252135, 252136, 252137, 252138, 252139, 252140, 252141 }),
				"Gv=0, стоп расч.", "Gv=Gvи", "Gv=Gvнм", "Gv=Gv.дог");
			// 252142..252150 are the G>вм reactions. This list has no Gvнм option, so raw 2 here
			// is Gv=Gv.дог.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252142, 252143, 252144, 252145, 252146, 252147, 252148, 252149, 252150 }),
				"Gv=0, стоп расч.", "Gv=Gvи", "Gv=Gv.дог");
			// Raw -1 means zero density, and raw 0..6 select density 1..6 or cold water.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252160, 252161, 252162, 252163, 252164, 252165, 252166, 252167, 252168 }), new (int, string)[] {
				(-1, "0"), (0, "плотность 1"), (1, "плотность 2"), (2, "плотность 3"), (3, "плотность 4"), (4, "плотность 5"), (5, "плотность 6"), (6, "плотность хв") });
			// Raw 0 means not used, and raw 1..9 pick Gv1..Gv9 by position.
			args.Define(253262).DefineValues("не используется", "Gv1", "Gv2", "Gv3", "Gv4", "Gv5", "Gv6", "Gv7", "Gv8", "Gv9");
			// Four ids share seven roles, raw 0..6. 252172, which sits between them, is given only
			// raw 5 on the next call.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252169, 252170, 252171, 252173 }),
				"не задан", "СО", "ГВ", "ТС", "подпитка", "хв", "утечки");
			// Only raw 5 has a text for this setting.
			args.Define(252172).DefineValues(new(int, string)[] { (5, "утечки") });
			// The sign gives the pipe and the magnitude the channel: -3 means channel 3 on the
			// return pipe, and 3 the same channel on the supply pipe.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252174, 252175, 252176 }), new (int, string)[]{
				(-6, "ПР6 на обратном трубопроводе"), (-5, "ПР5 на обратном трубопроводе"), (-4, "ПР4 на обратном трубопроводе"),
				(-3, "ПР3 на обратном трубопроводе"), (-2, "ПР2 на обратном трубопроводе"), (-1, "ПР1 на обратном трубопроводе"),
				(0, "нет"),
				(1, "ПР1 на подающем трубопроводе"), (2, "ПР2 на подающем трубопроводе"), (3, "ПР3 на подающем трубопроводе"),
				(4, "ПР4 на подающем трубопроводе"), (5, "ПР5 на подающем трубопроводе"), (6, "ПР6 на подающем трубопроводе") });
			// 252177..252181 are the error reactions of ТС1..ТС5 in OnDefineEquipDatabaseParams.
			// Raw 0 stops with E and G at zero, and raw 1 uses contract values.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252177, 252178, 252179, 252180, 252181 }),
				"стоп (E,G=0)", "E,G=дог");
			// 252182 is ТС1's season setting. Raw 4..9 combine dates with G1..G6, and raw 10..15
			// use G1..G6 alone.
			args.Define(252182).DefineValues(new (int, string)[]{ (0, "не используются"), (1, "по датам"), (2, "по датам, Gобр"), (3, "по Gобр"),
				(4, "по датам, G1"), (5, "по датам, G2"), (6, "по датам, G3"), (7, "по датам, G4"), (8, "по датам, G5"), (9, "по датам, G6"),
				(10, "по G1"), (11, "по G2"), (12, "по G3"), (13, "по G4"), (14, "по G5"), (15, "по G6") });
			// Each following system may also follow an earlier one, by a negative value: -1
			// follows ТС1 and -2 follows ТС2.
			args.Define(252183).DefineValues(new (int, string)[]{ (-1, "по ТС1"), (0, "не используются"), (1, "по датам"), (2, "по датам, Gобр"), (3, "по Gобр"),
				(4, "по датам, G1"), (5, "по датам, G2"), (6, "по датам, G3"), (7, "по датам, G4"), (8, "по датам, G5"), (9, "по датам, G6"),
				(10, "по G1"), (11, "по G2"), (12, "по G3"), (13, "по G4"), (14, "по G5"), (15, "по G6") });
			args.Define(252184).DefineValues(new (int, string)[]{ (-2, "по ТС2"), (-1, "по ТС1"), (0, "не используются"), (1, "по датам"), (2, "по датам, Gобр"), (3, "по Gобр"),
				(4, "по датам, G1"), (5, "по датам, G2"), (6, "по датам, G3"), (7, "по датам, G4"), (8, "по датам, G5"), (9, "по датам, G6"),
				(10, "по G1"), (11, "по G2"), (12, "по G3"), (13, "по G4"), (14, "по G5"), (15, "по G6") });
			// ТС4 and ТС5 have only five options: follow ТС1..ТС3 by -1..-3, not used, or by
			// dates.
			args.Define(252185).DefineValues(new (int, string)[]{ (-3, "по ТС3"), (-2, "по ТС2"), (-1, "по ТС1"), (0, "не используются"), (1, "по датам"), });
			args.Define(252186).DefineValues(new (int, string)[]{ (-3, "по ТС3"), (-2, "по ТС2"), (-1, "по ТС1"), (0, "не используются"), (1, "по датам"), });
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252187, 252188, 252189 }), new (int, string)[]{
				(0, "баланс масс отключён"),
				(1, "стандартное условие: Gm.под < Gm.обр < Gm.под * Кпр"),
				(2, "полное условие: Gm.под / Кпр < Gm.обр < Gm.под * Кпр")});
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252190, 252191, 252192 }), new (int, string)[]{
				(0, "Gm.обр = Gm.под"), (1, "Gm.под = Gm.обр"), (2, "Gm.под,Gm.обр = (Gm.под + Gm.обр)/2")});
			// These twelve ids are the four НС accounting switches for each of ТС1..ТС3 in
			// OnDefineEquipDatabaseParams, with raw 0..3 meaning off, on, winter only and summer
			// only.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252193, 252194, 252195, 252196, 252197, 252198, 252199, 252200, 252201, 252202, 252203, 252204 }),
				"отключён", "включён", "включён зимой", "включён летом");
			// Bits 0..2 give an enthalpy index 1..8 and bit 3 picks the formula. For example raw 8
			// (binary 1000) gives bit 3 = 1, so the text is "Мтс4ут*hхв".
			args.Define(252205).DefineFunc(value => {
				// The value must parse as a byte, or Parse throws.
				byte u = byte.Parse(value);
				// gallezaNo is the low three bits plus one, so it runs 1 to 8. Raw 8 gives 1 and
				// raw 15 gives 8.
				var gallezaNo = (u & 0b111) + 1;
				// The masked value is only ever 0 or 1, so only the first two branches are
				// reached.
				switch ((u >> 3) & 1) {
					case 0:
						// Raw 0..7 have bit 3 clear and return "0", as does raw 16.
						return "0";
					case 1:
						return "Мтс4ут*hхв";
					case 2:
						return $"Мтс4ут*(h{gallezaNo}-hхв)";
					case 3:
						return $"Мтс4ут*h{gallezaNo}";
					default:
						return value;
				}
			});
			args.Define(253182).DefineValues("не используется", "используется");
			// Unit options follow their list position, so raw 1 is "кгс/см2" for all three
			// pressure-unit ids.
			args.Define(252209).DefineValues("МПа", "кгс/см2", "бар");
			args.Define(252210).DefineValues("МПа", "кгс/см2", "бар", "м вод.ст.");
			args.Define(252211).DefineValues("МПа", "кгс/см2", "бар", "мм рт.ст.");
			args.Define(252212).DefineValues("МДж/т", "Мкал/т");
			args.Define(252213).DefineValues("имп/л", "имп/м3");
			args.Define(252214).DefineValues("м3/ч", "л/мин");
			args.Define(252215).DefineValues("т/ч", "кг/мин");
			// Raw 2 selects МВт for this power setting and МВт*ч for the energy setting 252217
			// that follows.
			args.Define(252216).DefineValues("Гкал/ч", "ГДж/ч", "МВт");
			args.Define(252217).DefineValues("Гкал", "ГДж", "МВт*ч");
			args.Define(253263).DefineValues("отображается", "не отображается");
			// 252218 and 252597 share the same three mode texts, Работа, Сервис and Настройка.
			args.Define(252218).DefineValues("Работа", "Сервис", "Настройка");
			// These ten ids each map raw 0 to no operation and raw 1 to start.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252219, 252220, 252221, 252222, 252223, 252224, 252225, 252226, 252227, 252228 }),
				"нет операции", "запуск");
			// Key codes not listed, such as 0 or 4..8, have no text. 253191 below uses the same
			// codes and adds raw 0.
			args.Define(252229).DefineValues(new (int, string)[] { (1, "Выход"), (2, "Вверх"), (3, "Вход"), (9, "Влево"), (10, "Вниз"), (11, "Вправо") });
			// Scheme codes jump from 11 to 22 and from 25 to 31, so codes in the gaps have no
			// text.
			args.Define(253184).DefineValues(new (int, string)[] { (0, "Пользовательская"), (1, "A1"), (2, "A2"), (3, "A3"), (4, "A4"), (5, "A5"),
				(6, "A6"), (7, "A7"), (8, "A8"), (9, "A9"), (10, "A10"), (11, "A11"), (22, "B1"), (23, "B2"), (24, "B3"), (25, "B4"),
				(31, "A9.з + B2.л"), (32, "A10.з + B4.л"), (33, "A11.з + B1.л") });
			args.Define(253267).DefineValues(new (int, string)[] { (0, "нет"), (1, "Пользовательская"), (2, "Стандартная") });
			EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 252255, 252256, 252257, 252258, 252259, 252260, 252261, 252262, 252263,
				252264, 252265, 252266, 252267, 252268, 252269, 252270, 252271, 252272, 252273, 252274, 252275 }), (string strValue) => {
					// ushort.Parse throws on text that is not a ushort, such as a negative number.
					var u = ushort.Parse(strValue);
					// The low byte is the pipe role and the high byte the system. For example raw
					// 0x0201 gives "СО.под в ТС2". Codes not listed leave that part empty.
					int i = u & 0xFF;
					// Only high-byte values 0..4 are named. Any other high byte leaves t empty.
					int j = (u >> 8) & 0xFF;
					string s = "";
					switch (i) {
						case 0: s = "нет (не используется)"; break;
						case 1: s = "СО.под"; break;
						case 2: s = "СО.обр"; break;
						case 3: s = "ГВ.под"; break;
						case 4: s = "ГВ.цирк"; break;
						case 5: s = "ТС.под"; break;
						case 6: s = "ТС.обр"; break;
						case 7: s = "подпитка"; break;
						case 8: s = "хв"; break;
					}
					string t = "";
					switch (j) {
						case 0: t = "ТС не задана"; break;
						case 1: t = "в ТС1"; break;
						case 2: t = "в ТС2"; break;
						case 3: t = "в ТС3"; break;
						case 4: t = "в ТС4"; break;
					}
					// When both codes are unknown, the result is a single space, since s and t are
					// joined by " ".
					strValue = s + " " + t;
					return strValue;
				});
			EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 253253, 253254, 253255, 253256, 253257, 253258, 253259, 253260, 253261 }),
				(string strValue) => {
					var u = ushort.Parse(strValue);
					// The low byte selects the flowmeter type and the high byte the pulse
					// frequency mode. A code not listed leaves its part empty.
					int type = u & 0xFF;
					// For example raw 0x0103 gives type 3 and freq 1, so the text is "ЭР440/20 100
					// Гц при Gv.max".
					int freq = (u >> 8) & 0xFF;
					string t = "";
					switch (type) {
						case 0: t = "Пользов."; break;
						case 1: t = "ЭР440/10"; break;
						case 2: t = "ЭР440/15"; break;
						case 3: t = "ЭР440/20"; break;
						case 4: t = "ЭР440/25"; break;
						case 5: t = "ЭР440/32"; break;
						case 6: t = "ЭР440/40"; break;
						case 7: t = "ЭР440/50"; break;
						case 8: t = "ЭР440/65"; break;
						case 9: t = "ЭР440/80"; break;
						case 10: t = "ЭР440/100"; break;
						case 11: t = "ЭР440/150"; break;
						case 12: t = "ЭР440/200"; break;
						case 13: t = "ЭР440/300"; break;
						case 14: t = "ЭР470/10"; break;
						case 15: t = "ЭР470/15"; break;
						case 16: t = "ЭР470/20"; break;
						case 17: t = "ЭР470/25"; break;
						case 18: t = "ЭР470/32"; break;
						case 19: t = "ЭР470/40"; break;
						case 20: t = "ЭР470/50"; break;
						case 21: t = "ЭР470/65"; break;
						case 22: t = "ЭР470/80"; break;
						case 23: t = "ЭР470/100"; break;
						case 24: t = "ЭР470/150"; break;
						case 25: t = "ЭР470/200"; break;
						case 26: t = "ЭР470/300"; break;
					}
					string f = "";
					switch (freq) {
						case 0: f = "100 Гц при 0,5 Gv.max"; break;
						case 1: f = "100 Гц при Gv.max"; break;
						case 2: f = "500 Гц при 0,5 Gv.max"; break;
						case 3: f = "500 Гц при Gv.max"; break;
					}
					// Here too, two unknown codes give just a single space.
					strValue = t + " " + f;
					return strValue;
				});
			EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 252276, 252277, 252278, 252279, 252280, 252281 }),
				(string value) => {
					// Bits 0..5 mark channels 1..6. For example raw 5 gives "для ПР1, ПР3", and
					// raw 0 gives "не используется".
					byte groups = byte.Parse(value);
					// Channels are listed in bit order, so raw 0x30 gives "для ПР5, ПР6". Bits 6
					// and 7 are not tested, so raw 64 alone gives "не используется".
					var listGroup = new List<string>();
					if (SystemMessageHelper.HasBit(groups, 0)) { listGroup.Add("ПР1"); }
					if (SystemMessageHelper.HasBit(groups, 1)) { listGroup.Add("ПР2"); }
					if (SystemMessageHelper.HasBit(groups, 2)) { listGroup.Add("ПР3"); }
					if (SystemMessageHelper.HasBit(groups, 3)) { listGroup.Add("ПР4"); }
					if (SystemMessageHelper.HasBit(groups, 4)) { listGroup.Add("ПР5"); }
					if (SystemMessageHelper.HasBit(groups, 5)) { listGroup.Add("ПР6"); }
					if (listGroup.Count <= 0) {
						return "не используется";
					}
					return "для " + string.Join(", ", listGroup);
				});
			EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 252291, 252292, 252293 }),
				(string value) => {
					// The bit layout is: bits 0-2 formula, 3-5 first mass index - 1, 6-8 second
					// mass index - 1, 9-11 first enthalpy index - 1, 12-14 second enthalpy index -
					// 1, and bit 15 the sign (+ when set). For example raw 46148 (4 | 1<<6 | 2<<9
					// | 3<<12 | 1<<15) gives "M1*h3+M2*h4".
					ushort u = ushort.Parse(value);
					// The mask keeps eq in 0..7, and each of those has a case, so the default
					// branch cannot be reached by a parsed ushort.
					int eq = u & 0b111;
					int imp1 = ((u >> 3) & 0b111) + 1;
					int imp2 = ((u >> 6) & 0b111) + 1;
					int pt = ((u >> 9) & 0b111) + 1;
					int pd = ((u >> 12) & 0b111) + 1;
					// The sign is used only by forms 4 to 7, which combine two terms. Forms 1 to 3
					// ignore it.
					char op = ((u >> 15) & 0b1) == 0 ? '-' : '+';
					switch (eq) {
						case 0:
							return "0";
						case 1:
							// For raw 0x0209, eq is 1, imp1 is 2 and pt is 2, so the result is
							// "M2*h2".
							return $"M{imp1}*h{pt}";
						case 2:
							return $"M{imp1}*(h{pt}-hхв)";
						case 3:
							return $"M{imp1}*(h{pt}-h{pd})";
						case 4:
							return $"M{imp1}*h{pt}{op}M{imp2}*h{pd}";
						case 5:
							return $"M{imp1}*(h{pt}-hхв){op}M{imp2}*(h{pd}-hхв)";
						case 6:
							return $"(M{imp1}{op}M{imp2})*h{pt}";
						case 7:
							return $"(M{imp1}{op}M{imp2})*(h{pt}-hхв)";
						default:
							return value;
					}
				});
			// 252294..252296 are the summer Q formulas of ТС1..ТС3, paired in
			// OnDefineEquipDatabaseParams with 252291..252293.
			EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 252294, 252295, 252296 }),
				(string value) => {
					// 0xFFFF means the summer formula equals the winter one. Any other value is
					// formatted by 252291's function, so 252291 must be defined before this one is
					// shown.
					return ushort.Parse(value) != 0xFFFF ? args[252291].Func(value, null) : "cовпадает с зимней";
				});
			// 252297 is the ТС5 Q formula in OnDefineEquipDatabaseParams. Only bits 0..3 and 8..11
			// are read, naming ТС1..ТС4.
			args.Define(252297).DefineFunc((string strValue) => {
				ushort u = ushort.Parse(strValue);
				string s = "";
				// The low byte adds a system and the high byte subtracts it. When both bits are
				// set, the plus wins. For example raw 0x0201 gives "+Qтс1-Qтс2", and raw 0 gives
				// "0".
				if (SystemMessageHelper.HasBit(u, 0)) { s += "+Qтс1"; } else if (SystemMessageHelper.HasBit(u, 8)) { s += "-Qтс1"; }
				if (SystemMessageHelper.HasBit(u, 1)) { s += "+Qтс2"; } else if (SystemMessageHelper.HasBit(u, 9)) { s += "-Qтс2"; }
				if (SystemMessageHelper.HasBit(u, 2)) { s += "+Qтс3"; } else if (SystemMessageHelper.HasBit(u, 10)) { s += "-Qтс3"; }
				if (SystemMessageHelper.HasBit(u, 3)) { s += "+Qтс4"; } else if (SystemMessageHelper.HasBit(u, 11)) { s += "-Qтс4"; }
				// When no tested bit is set, s is still empty and "0" is returned.
				if (s == "") { s = "0"; }
				return s;
			});
			// 253186, the ТС5 mass formula, reads the same bit layout as 252297 but with Mтс
			// names.
			args.Define(253186).DefineFunc((string strValue) => {
				ushort u = ushort.Parse(strValue);
				string s = "";
				if (SystemMessageHelper.HasBit(u, 0)) { s += "+Mтс1"; } else if (SystemMessageHelper.HasBit(u, 8)) { s += "-Mтс1"; }
				if (SystemMessageHelper.HasBit(u, 1)) { s += "+Mтс2"; } else if (SystemMessageHelper.HasBit(u, 9)) { s += "-Mтс2"; }
				if (SystemMessageHelper.HasBit(u, 2)) { s += "+Mтс3"; } else if (SystemMessageHelper.HasBit(u, 10)) { s += "-Mтс3"; }
				if (SystemMessageHelper.HasBit(u, 3)) { s += "+Mтс4"; } else if (SystemMessageHelper.HasBit(u, 11)) { s += "-Mтс4"; }
				if (s == "") { s = "0"; }
				return s;
			});
			// 252376 is the ТС4 mass formula in OnDefineEquipDatabaseParams. Ten terms are
			// possible, covering the channel masses and Mтс1..Mтс3.
			args.Define(252376).DefineFunc((string strValue) => {
				uint u = uint.Parse(strValue);
				String s = "";
				// This setting is 32-bit: bits 0..9 add a term and bits 16..25 subtract the same
				// term. For example raw 0x00010002 gives "+M2_2п-M1".
				if (SystemMessageHelper.HasBit(u, 0)) { s += "+M1"; } else if (SystemMessageHelper.HasBit(u, 16)) { s += "-M1"; }
				// Bits 1 and 2 name the two parts of channel 2, M2_2п and M2о, the same names the
				// archive fields use.
				if (SystemMessageHelper.HasBit(u, 1)) { s += "+M2_2п"; } else if (SystemMessageHelper.HasBit(u, 17)) { s += "-M2_2п"; }
				if (SystemMessageHelper.HasBit(u, 2)) { s += "+M2о"; } else if (SystemMessageHelper.HasBit(u, 18)) { s += "-M2о"; }
				if (SystemMessageHelper.HasBit(u, 3)) { s += "+M3"; } else if (SystemMessageHelper.HasBit(u, 19)) { s += "-M3"; }
				if (SystemMessageHelper.HasBit(u, 4)) { s += "+M4"; } else if (SystemMessageHelper.HasBit(u, 20)) { s += "-M4"; }
				if (SystemMessageHelper.HasBit(u, 5)) { s += "+M5"; } else if (SystemMessageHelper.HasBit(u, 21)) { s += "-M5"; }
				if (SystemMessageHelper.HasBit(u, 6)) { s += "+M6"; } else if (SystemMessageHelper.HasBit(u, 22)) { s += "-M6"; }
				if (SystemMessageHelper.HasBit(u, 7)) { s += "+Mтс1"; } else if (SystemMessageHelper.HasBit(u, 23)) { s += "-Mтс1"; }
				if (SystemMessageHelper.HasBit(u, 8)) { s += "+Mтс2"; } else if (SystemMessageHelper.HasBit(u, 24)) { s += "-Mтс2"; }
				if (SystemMessageHelper.HasBit(u, 9)) { s += "+Mтс3"; } else if (SystemMessageHelper.HasBit(u, 25)) { s += "-Mтс3"; }
				if (s == "") { s = "0"; }
				return s;
			});
			args.Define(252597).DefineValues("Работа", "Сервис", "Настройка");
			// Raw 0 reads "не сохранены" and raw 1 "сохранены", by list position.
			args.Define(252600).DefineValues("не сохранены", "сохранены");
			args.Define(253191).DefineValues(new (int, string)[] { (0, "отсутствует"), (1, "Выход"), (2, "Вверх"), (3, "Вход"), (9, "Влево"), (10, "Вниз"), (11, "Вправо") });
			// Raw -1 means the interface could not be determined.
			args.Define(253192).DefineValues(new (int, string)[] { (-1, "не определен"), (0, "отсутствует"), (1, "Ethernet") });
			args.Define(253188).DefineValues("не используется", "зимний", "летний");
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252603, 252604, 252605, 252606, 252607, 252608 }),
				"не используется либо зимний", "летний");
			// Status codes run from 0 to 15. Codes not listed get no text.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252609, 252610, 252611, 252612, 252613, 252614,
				252631, 252632, 252633, 252634, 252635, 252636 }), new (int, string)[] {
					(0,"измерения отключены, измеренное значение недействительно, установлено на нулевое значение: \"-\""),
					(7,"измерение в норме"),
					(14,"предупреждение для измерения: \"!\""),
					(15,"ошибка измерения, измеренное значение недействительно: \"!!\")" )});
			// This list adds codes 1 and 6 to the four codes above, for the ten ids
			// 252669..252678.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252669, 252670, 252671, 252672, 252673, 252674, 252675, 252676, 252677, 252678 }), new (int, string)[] {
				(0,"измерения отключены, измеренное значение недействительно, установлено на нулевое значение: \"-\""),
				(1,"логический сигнал (для каналов расхода/логических 7..9 как логических)"),
				(6,"измеренное значение нулевое или не выше отсечки (для канала расхода)"),
				(7,"измерение в норме"),
				(14,"предупреждение для измерения: \"!\""),
				(15,"ошибка измерения, измеренное значение недействительно: \"!!\")" )});
			// Codes 2..15 are named for these 25 ids, and codes 0 and 1 have no text.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 252615, 252616, 252617, 252618, 252619, 252620, 252621, 252622,
				252637, 252638, 252639, 252640, 252641, 252642, 252643, 252644, 252713, 252714, 252715, 252721, 252722, 252723, 252724, 252725, 252726 }), new (int, string)[] {
				(2,"измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
				(3,"измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
				(4,"измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
				(5,"измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
				(6,"измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
				(7,"измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
				(8,"измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
				(9,"измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
				(10,"измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
				(11,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
				(12,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
				(13,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
				(14,"для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
				(15,"для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно" )});
			// These eight ids get codes 0 and 2..15, so code 1 is the only one without text.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] {
				252654, 252655, 252656, 252657, 252658, 252659, 252660, 252661 }), new (int, string)[] {
				    (0,"измерения отключены, вычисления отключены"),
				    (2,"измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
					(3,"измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
					(4,"измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
					(5,"измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
					(6,"измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
					(7,"измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
					(8,"измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
					(9,"измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
					(10,"измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
					(11,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
					(12,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
					(13,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
					(14,"для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
					(15,"для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно" )});
			// These 27 ids get codes 1..15, so code 0 has no text here.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] {
				252679, 252680, 252681, 252682, 252683, 252684, 252685, 252686, 252687, 252688, 253264, 252689, 252690, 252691, 252692, 252693, 252694, 252695, 252696,
				252697, 252698,  252699, 252716, 252717, 252718, 252719, 252720 }), new (int, string)[] {
					(1,"логический сигнал "),
					(2,"измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
					(3,"измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
					(4,"измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
					(5,"измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
					(6,"измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
					(7,"измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
					(8,"измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
					(9,"измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
					(10,"измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
					(11,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
					(12,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
					(13,"предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
					(14,"для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
					(15,"для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно" )});
			// A plain string list, so raw 0 reads as invalid and raw 1 as valid.
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[] {
				252624,252625,252626,252627,252628,252629,252630, 252646,252647,252648,252649,252650,252651,252652,252653,
				252662,252663,252664,252665,252666,252667,252668, 252732,252733,252734,252735,252736 }), new string[] {
					"значение недействительно",
					"значение действительно"});
			// Bit 0 marks the volume flow as valid and bit 1 the mass flow. For example raw 2
			// reads volume "не" valid and mass valid.
			EquipTypeParamInfoEx.DefineFunc(args.Define(new int[]{
				252700,252701,252702,252703,252704,252705,252706,252707,252708,252709 }), strValue => {
				// Raw 3 reports both flows valid, and raw 0 reports both invalid. Bits above 1 are
				// ignored.
				var u = byte.Parse(strValue);
				return String.Format("значение объемного преобразованного расхода {0}действительно; значение массового расхода {1}действительно",
					SystemMessageHelper.HasBit(u, 0) ? "" : "не", SystemMessageHelper.HasBit(u, 1) ? "" : "не");
			});
			// Only bit 1, mass flow validity, is read here.
			EquipTypeParamInfoEx.DefineFunc(args.Define(new int[]{ 252727,252728,252729,252730,252731	}), strValue => {
				// Bit 0 is not tested here, so raw 0 and raw 1 give the same text.
				var u = byte.Parse(strValue);
				return String.Format("значение массового расхода {0}действительно",
					SystemMessageHelper.HasBit(u, 1) ? "" : "не");
			});
			EquipTypeParamInfoEx.DefineValues(args.Define(new int[]{252710,252711,252712}), new string[] {
				"не используется либо зимний",
				"летний"});
			#endregion
		}
		#endregion
		#region ' OnDefineEquipDatabaseParams '
		/// <summary>
		/// Maps settings kept in the database to device ids. The number before each label gives its
		/// order, and gaps in that numbering are left as they are.
		/// </summary>
		protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args) {
			// КС is defined first, with 253189, the same id as the CrcSettings setting and the КС
			// parameter.
			args.Define("КС", 253189);
			#region ' CS0 Теплосчетчик '
			// Everything from here on is grouped by settings section: heat meter first, then flow,
			// temperature and pressure channels.
			args.Define("1: Схема", 253184);
			args.Define("5: Использование сезонов", 252014);
			args.Define("8: ТС1 сезон", 252182);
			args.Define("9: Qтс1/Qтс1.з", 252291);
			args.Define("10: Qтс1.л", 252294);
			args.Define("12: ТС1 ош.", 252177);
			// The winter contract energy of ТС n is 252547 + n and the summer one is 252552 + n.
			// For ТС2 these are 252549 and 252554.
			args.Define("13: Eтс1д/Eтс1д.з", 252548);
			args.Define("14: Eтс1д.л", 252553);
			args.Define("15: Gm.тс1д/Gm.тс1д.з", 252558);
			args.Define("16: Gm.тс1д.л", 252563);
			// Δt and Kпр exist only for ТС1..ТС3, as 252571..252573 and 252568..252570.
			args.Define("17: Δtтс1", 252571);
			args.Define("18: Kпр.тс1", 252568);
			args.Define("19: ТС1 НС1 учёт", 252193);
			args.Define("20: ТС1 НС2 учёт", 252194);
			args.Define("21: ТС1 НС3 учёт", 252195);
			args.Define("22: ТС1 НС4 учёт", 252196);
			args.Define("26: ТС2 сезон", 252183);
			args.Define("27: Qтс2/Qтс2.з", 252292);
			args.Define("28: Qтс2.л", 252295);
			args.Define("30: ТС2 ош.", 252178);
			args.Define("31: Eтс2д/Eтс2д.з", 252549);
			args.Define("32: Eтс2д.л", 252554);
			args.Define("33: Gm.тс2д/Gm.тс2д.з", 252559);
			args.Define("34: Gm.тс2д.л", 252564);
			args.Define("35: Δtтс2", 252572);
			args.Define("36: Kпр.тс2", 252569);
			args.Define("37: ТС2 НС1 учёт", 252197);
			args.Define("38: ТС2 НС2 учёт", 252198);
			args.Define("39: ТС2 НС3 учёт", 252199);
			args.Define("40: ТС2 НС4 учёт", 252200);
			args.Define("44: ТС3 сезон", 252184);
			args.Define("45: Qтс3/Qтс3.з", 252293);
			args.Define("46: Qтс3.л", 252296);
			args.Define("48: ТС3 ош.", 252179);
			args.Define("49: Eтс3д/Eтс3д.з", 252550);
			args.Define("50: Eтс3д.л", 252555);
			args.Define("51: Gm.тс3д/Gm.тс3д.з", 252560);
			args.Define("52: Gm.тс3д.л", 252565);
			args.Define("53: Δtтс3", 252573);
			args.Define("54: Kпр.тс3", 252570);
			args.Define("55: ТС3 НС1 учёт", 252201);
			args.Define("56: ТС3 НС2 учёт", 252202);
			args.Define("57: ТС3 НС3 учёт", 252203);
			args.Define("58: ТС3 НС4 учёт", 252204);
			args.Define("62: ТС4 сезон", 252185);
			// ТС4 and ТС5 use the formula settings that OnDefineEquipTypeParamInfos decodes bit by
			// bit: 252205, 252376, 252297 and 253186.
			args.Define("63: Qтс4", 252205);
			args.Define("64: Mтс4", 252376);
			args.Define("66: ТС4 ош.", 252180);
			args.Define("67: Eтс4д/Eтс4д.з", 252551);
			args.Define("68: Eтс4д.л", 252556);
			args.Define("69: Gm.тс4д/Gm.тс4д.з", 252561);
			args.Define("70: Gm.тс4д.л", 252566);
			args.Define("73: ТС5 сезон", 252186);
			args.Define("74: Qтс5", 252297);
			args.Define("75: Mтс5", 253186);
			args.Define("76: ТС5 ош.", 252181);
			args.Define("77: Eтс5д/Eтс5д.з", 252552);
			args.Define("78: Eтс5д.л", 252557);
			args.Define("79: Gm.тс5д/Gm.тс5д.з", 252562);
			args.Define("80: Gm.тс5д.л", 252567);
			// The cold-water temperature settings are the source list 252039 and three contract
			// values, 252413..252415.
			args.Define("82: tхв знач.", 252039);
			args.Define("83: tхв.д", 252413);
			args.Define("84: tхв.д.з", 252414);
			args.Define("85: tхв.д.л", 252415);
			#endregion
			#region ' CS1 Входные каналы ПР '
			// Flow channel n uses 252266 + n for its sensor setting, so ПР1 is 252267 and ПР9 is
			// 252275. These ids are decoded into a pipe role and a system in
			// OnDefineEquipTypeParamInfos.
			args.Define("88: ПР1", 252267);
			args.Define("91: Gv1 ош.изм", 252112);
			// Kp ids run 252494..252502 for flow channels 1..9, one per channel in order.
			args.Define("92: ПР1 Kp", 252494);
			args.Define("93: Gv1 сезон", 252151);
			// вм limits run 252539..252547 and нм limits 252530..252538, so channel n uses 252538
			// + n and 252529 + n.
			args.Define("95: Gv1вм", 252539);
			args.Define("96: G1>вм", 252142);
			args.Define("97: Gv1нм", 252530);
			args.Define("98: G1<нм", 252133);
			// Winter contract flows run 252503..252511 and summer ones 252512..252520, one per
			// flow channel.
			args.Define("99: Gv1д/Gv1д.з", 252503);
			args.Define("100: Gv1д.л", 252512);
			args.Define("102: ПР2", 252268);
			args.Define("105: Gv2 ош.изм", 252113);
			args.Define("106: ПР2 Kp", 252495);
			args.Define("107: Gv2 сезон", 252152);
			// Only channel 2 has a reverse setting, 252093, placed between its season and its вм
			// limit.
			args.Define("108: Gv2- реверс", 252093);
			args.Define("110: Gv2вм", 252540);
			args.Define("111: G2>вм", 252143);
			args.Define("112: Gv2нм", 252531);
			args.Define("113: G2<нм", 252134);
			args.Define("114: Gv2д/Gv2д.з", 252504);
			args.Define("115: Gv2д.л", 252513);
			args.Define("117: ПР3", 252269);
			args.Define("120: Gv3 ош.изм", 252114);
			args.Define("121: ПР3 Kp", 252496);
			args.Define("122: Gv3 сезон", 252153);
			args.Define("124: Gv3вм", 252541);
			args.Define("125: G3>вм", 252144);
			args.Define("126: Gv3нм", 252532);
			args.Define("127: G3<нм", 252135);
			args.Define("128: Gv3д/Gv3д.з", 252505);
			args.Define("129: Gv3д.л", 252514);
			args.Define("131: ПР4", 252270);
			args.Define("134: Gv4 ош.изм", 252115);
			args.Define("135: ПР4 Kp", 252497);
			args.Define("136: Gv4 сезон", 252154);
			args.Define("138: Gv4вм", 252542);
			args.Define("139: G4>вм", 252145);
			args.Define("140: Gv4нм", 252533);
			args.Define("141: G4<нм", 252136);
			args.Define("142: Gv4д/Gv4д.з", 252506);
			args.Define("143: Gv4д.л", 252515);
			args.Define("145: ПР5", 252271);
			args.Define("148: Gv5 ош.изм", 252116);
			args.Define("149: ПР5 Kp", 252498);
			args.Define("150: Gv5 сезон", 252155);
			args.Define("152: Gv5вм", 252543);
			args.Define("153: G5>вм", 252146);
			args.Define("154: Gv5нм", 252534);
			args.Define("155: G5<нм", 252137);
			args.Define("156: Gv5д/Gv5д.з", 252507);
			args.Define("157: Gv5д.л", 252516);
			args.Define("159: ПР6", 252272);
			args.Define("162: Gv6 ош.изм", 252117);
			args.Define("163: ПР6 Kp", 252499);
			args.Define("164: Gv6 сезон", 252156);
			args.Define("166: Gv6вм", 252544);
			args.Define("167: G6>вм", 252147);
			args.Define("168: Gv6нм", 252535);
			args.Define("169: G6<нм", 252138);
			args.Define("170: Gv6д/Gv6д.з", 252508);
			args.Define("171: Gv6д.л", 252517);
			args.Define("174: ПР7", 252273);
			args.Define("177: Gv7 ош.изм", 252118);
			args.Define("178: ПР7 Kp", 252500);
			args.Define("179: Gv7 сезон", 252157);
			args.Define("181: Gv7вм", 252545);
			args.Define("182: G7>вм", 252148);
			args.Define("183: Gv7нм", 252536);
			args.Define("184: G7<нм", 252139);
			args.Define("185: Gv7д/Gv7д.з", 252509);
			args.Define("186: Gv7д.л", 252518);
			args.Define("188: ПР8", 252274);
			args.Define("191: Gv8 ош.изм", 252119);
			args.Define("192: ПР8 Kp", 252501);
			args.Define("193: Gv8 сезон", 252158);
			args.Define("195: Gv8вм", 252546);
			args.Define("196: G8>вм", 252149);
			args.Define("197: Gv8нм", 252537);
			args.Define("198: G8<нм", 252140);
			args.Define("199: Gv8д/Gv8д.з", 252510);
			args.Define("200: Gv8д.л", 252519);
			args.Define("202: ПР9", 252275);
			args.Define("205: Gv9 ош.изм", 252120);
			args.Define("206: ПР9 Kp", 252502);
			args.Define("207: Gv9 сезон", 252159);
			args.Define("209: Gv9вм", 252547);
			args.Define("210: G9>вм", 252150);
			args.Define("211: Gv9нм", 252538);
			args.Define("212: G9<нм", 252141);
			args.Define("213: Gv9д/Gv9д.з", 252511);
			args.Define("214: Gv9д.л", 252520);
			#endregion
			#region ' CS2 Термопреобразователи '
			// Temperature channel n uses 252254 + n for its sensor, 252020 + n for its error
			// reaction, 252026 + n for its season, and 252400 + n and 252406 + n for its contract
			// values.
			args.Define("225: ПТ1", 252255);
			args.Define("226: t1 ош.изм", 252021);
			args.Define("227: t1 сезон", 252027);
			args.Define("228: t1д/t1д.з", 252401);
			args.Define("229: t1д.л", 252407);
			args.Define("231: ПТ2", 252256);
			args.Define("232: t2 ош.изм", 252022);
			args.Define("233: t2 сезон", 252028);
			args.Define("234: t2д/t2д.з", 252402);
			args.Define("235: t2д.л", 252408);
			args.Define("237: ПТ3", 252257);
			args.Define("238: t3 ош.изм", 252023);
			args.Define("239: t3 сезон", 252029);
			args.Define("240: t3д/t3д.з", 252403);
			args.Define("241: t3д.л", 252409);
			args.Define("243: ПТ4", 252258);
			args.Define("244: t4 ош.изм", 252024);
			args.Define("245: t4 сезон", 252030);
			args.Define("246: t4д/t4д.з", 252404);
			args.Define("247: t4д.л", 252410);
			args.Define("249: ПТ5", 252259);
			args.Define("250: t5 ош.изм", 252025);
			args.Define("251: t5 сезон", 252031);
			args.Define("252: t5д/t5д.з", 252405);
			args.Define("253: t5д.л", 252411);
			args.Define("255: ПТ6", 252260);
			args.Define("256: t6 ош.изм", 252026);
			args.Define("257: t6 сезон", 252032);
			args.Define("258: t6д/t6д.з", 252406);
			args.Define("259: t6д.л", 252412);
			#endregion
			#region ' CS3 Датчики давления '
			// Pressure channel n uses 252260 + n for its sensor, 252487 + n for вм, 252481 + n for
			// нм, 252051 + n for its error reaction and 252057 + n for its season.
			args.Define("262: ПД1", 252261);
			args.Define("263: P1вм", 252488);
			args.Define("264: P1нм", 252482);
			args.Define("266: P1 ош.изм", 252052);
			args.Define("267: P1 сезон", 252058);
			args.Define("268: P1д/P1д.з", 252466);
			args.Define("269: P1д.л", 252472);
			args.Define("270: ПД2", 252262);
			args.Define("271: P2вм", 252489);
			args.Define("272: P2нм", 252483);
			args.Define("274: P2 ош.изм", 252053);
			args.Define("275: P2 сезон", 252059);
			args.Define("276: P2д/P2д.з", 252467);
			args.Define("277: P2д.л", 252473);
			args.Define("278: ПД3", 252263);
			args.Define("279: P3вм", 252490);
			args.Define("280: P3нм", 252484);
			args.Define("282: P3 ош.изм", 252054);
			args.Define("283: P3 сезон", 252060);
			args.Define("284: P3д/P3д.з", 252468);
			args.Define("285: P3д.л", 252474);
			args.Define("286: ПД4", 252264);
			args.Define("287: P4вм", 252491);
			args.Define("288: P4нм", 252485);
			args.Define("290: P4 ош.изм", 252055);
			args.Define("291: P4 сезон", 252061);
			args.Define("292: P4д/P4д.з", 252469);
			args.Define("293: P4д.л", 252475);
			args.Define("294: ПД5", 252265);
			args.Define("295: P5вм", 252492);
			args.Define("296: P5нм", 252486);
			args.Define("298: P5 ош.изм", 252056);
			args.Define("299: P5 сезон", 252062);
			args.Define("300: P5д/P5д.з", 252470);
			args.Define("301: P5д.л", 252476);
			args.Define("302: ПД6", 252266);
			args.Define("303: P6вм", 252493);
			args.Define("304: P6нм", 252487);
			args.Define("306: P6 ош.изм", 252057);
			args.Define("307: P6 сезон", 252063);
			args.Define("308: P6д/P6д.з", 252471);
			args.Define("309: P6д.л", 252477);
			#endregion
		}
		#endregion
	}
}
