/*
 * Describes one Modbus heat computer to the framework. The constructor fills in capabilities,
 * connection types, readable and missing registers, settings, three heat systems with four
 * channels each, their parameters, event groups and archive tables. The overrides then work on
 * that model: settings responses are parsed into indexed values that the settings check validates,
 * with unit codes shifted by one. Archive layouts, the split of the packed scheme/status word and
 * the bit-event lists all find parameters by names built in the constructor, so the constructor
 * must run first and the names must match exactly. The last two overrides only attach value labels
 * and database listings to raw register numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
	/// <summary>
	/// Тип оборудования для работы со вычислителем ТСРВ-024М+ исполнения 04.
	/// </summary>
	public sealed class EquipTypeInfo_TSRV_024M_Plus : EquipTypeInfoGallezaModbus {
		/// <summary>
		/// Создать экземпляр класса.
		/// </summary>
		internal EquipTypeInfo_TSRV_024M_Plus( EquipTypeInfoSettings settings )
			: base( settings ) {
			#region 1-ый раздел

			// Only parameter and archive reading are declared for this device type.
			this.Capability = EquipTypeCapabilityEnum.Params |
				EquipTypeCapabilityEnum.Archives;
			this.DriverFileName = "Tsrv024m_plus.dll";

			// ASDV is allowed in every connection case; Ethernet TFTP is allowed only as a
			// standalone connection.
			this.SetConnectionType( ConnectionTypeEnum.ASDV,
				ConnectionTypeCaseEnum.All );
		    // Ethernet TFTP is registered with the AsAlone case, while ASDV above uses All. Each
		    // further connection type needs its own SetConnectionType call, which states the case
		    // it applies to.
		    this.SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP,
                ConnectionTypeCaseEnum.AsAlone);
			this.AllowProtocolMerge = true;

			this.DataBufferSize = 172;
			// Registers are grouped by Modbus function code: key 4 lists input-register start
			// addresses, key 3 lists holding-register start addresses.
			this.Group4Registers = new ReadOnlyDictionary<int, int[]>(
				new Dictionary<int, int[]>() {
					{ 4, new int[] {
						49260, 49264, 49268, 49272, 49276, 49280, 49284, 49288, 49292, 49326, 49330, 49342, 49346, 
						49350, 49366, 49370, 49374, 49390, 49394, 49398, 49716, 49720, 49724, 49776, 49780, 49784, 
						49836, 49840, 49844, 49896, 49900, 49904, 49956, 49960, 49964, 50016, 50020, 50024, 50076, 
						50080, 50084, 50136, 50140, 50144, 50196, 50200, 50204, 50256, 50260, 50264, 50316, 50320, 
						50324, 50376, 50380, 50384
					}},
					{ 3, new int[] {
						49728, 49732, 49736, 49740, 49744, 49748, 49752, 49756
					}}
				});

			// Register ranges that the device does not answer, keyed by function code and given as
			// inclusive bounds. For example, Range(3, 5) covers registers 3, 4 and 5.
			this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(
				new Dictionary<int, Range<int>[]>() {
					{ 3, new Range<int>[] { 
						new Range<int>( 3, 5 ),
						new Range<int>( 65, 65 ),
						new Range<int>( 195, 241 ),
						new Range<int>( 281, 281 ),
						new Range<int>( 283, 283 ),
						new Range<int>( 285, 285 ),
						new Range<int>( 290, 290 ),
						new Range<int>( 292, 292 ),
						new Range<int>( 294, 294 ),
						new Range<int>( 299, 299 ),
						new Range<int>( 301, 301 ),
						new Range<int>( 303, 303 ),
						new Range<int>( 308, 308 ),
						new Range<int>( 310, 310 ),
						new Range<int>( 312, 312 ),
						new Range<int>( 317, 317 ),
						new Range<int>( 319, 319 ),
						new Range<int>( 321, 321 ),
						new Range<int>( 326, 326 ),
						new Range<int>( 328, 328 ),
						new Range<int>( 330, 330 ),
						new Range<int>( 335, 335 ),
						new Range<int>( 337, 337 ),
						new Range<int>( 339, 339 ),
						new Range<int>( 344, 344 ),
						new Range<int>( 346, 346 ),
						new Range<int>( 348, 348 ),
						new Range<int>( 353, 353 ),
						new Range<int>( 355, 355 ),
						new Range<int>( 357, 357 ),
						new Range<int>( 362, 362 ),
						new Range<int>( 364, 364 ),
						new Range<int>( 366, 366 ),
						new Range<int>( 371, 371 ),
						new Range<int>( 373, 373 ),
						new Range<int>( 375, 375 ),
						new Range<int>( 381, 381 ),
						new Range<int>( 383, 383 ),
						new Range<int>( 385, 386 ),
						new Range<int>( 396, 396 ),
						new Range<int>( 499, 513 ), 
						new Range<int>( 677, 16383 ), 
						new Range<int>( 16441, 32767 ), 
						new Range<int>( 32827, 49759 ),
						new Range<int>( 49766, 49829 ),
						new Range<int>( 49932, 50189 ),
						new Range<int>( 50192, 50209 ),
						new Range<int>( 50222, 50223 ),
						new Range<int>( 50258, 50281 )
					} },
					{ 4, new Range<int>[] { 
						new Range<int>( 1, 67 ), 
						new Range<int>( 72, 16422 ), 
						new Range<int>( 16424, 32789 ), 
						new Range<int>( 32800, 32803 ), 
						new Range<int>( 32814, 32817 ), 
						new Range<int>( 32828, 32873 ), 
						new Range<int>( 32880, 49211 ),
						new Range<int>( 49296, 49325 ), 
						new Range<int>( 49334, 49341 ), 
						new Range<int>( 49354, 49365 ), 
						new Range<int>( 49378, 49389 ), 
						new Range<int>( 49402, 49419 ), 
						new Range<int>( 49438, 49443 ), 
						new Range<int>( 49462, 49467 ), 
						new Range<int>( 49486, 49491 ), 
						new Range<int>( 49510, 49515 ), 
						new Range<int>( 49534, 49539 ),
						new Range<int>( 49558, 49563 ), 
						new Range<int>( 49582, 49587 ), 
						new Range<int>( 49606, 49611 ), 
						new Range<int>( 49630, 49635 ), 
						new Range<int>( 49654, 49659 ), 
						new Range<int>( 49678, 49683 ), 
						new Range<int>( 49702, 49715 ), 
						new Range<int>( 49728, 49775 ), 
						new Range<int>( 49788, 49835 ), 
						new Range<int>( 49848, 49895 ),
						new Range<int>( 49908, 49955 ), 
						new Range<int>( 49968, 50015 ), 
						new Range<int>( 50028, 50075 ), 
						new Range<int>( 50088, 50135 ), 
						new Range<int>( 50148, 50195 ), 
						new Range<int>( 50208, 50255 ), 
						new Range<int>( 50268, 50315 ), 
						new Range<int>( 50328, 50375 ), 
						new Range<int>( 50388, 50859 )
					} }
				} );

			#endregion

			#region 2-ой раздел

			// The list key is the version string read from the device. OnGetVersionGroup accepts
			// any 76.30.04 version, not only this one entry.
			this.DefineSettings( new EquipSettingParam(
				67143,
				EquipSettingParamPurposeEnum.All,
				null,
				"Version",
				"Версия прибора",
				EquipSettingParamValueTypeEnum.List
			) ).values.
				Add( "Galleza 76.30.04.00", "76.30.04.xx" );						// Версия прибора

			// The serial number is a plain setting with no value type or list, unlike the version
			// above. OnProcessEquipSettingResponses keeps its response in TempData under
			// "SerialNumber" rather than in the settings indexer, so OnCheckEquipSettings never
			// looks at it.
			this.DefineSettings( new EquipSettingParam(
				67155,
				EquipSettingParamPurposeEnum.All,
				null,
				"SerialNumber",
				"Заводской номер прибора"
			) );

			// One variable is reused for each list-typed setting so that its value labels can be
			// added after it is defined.
			EquipSettingParam esParm;
			// DefineSettings returns an EquipSettingParam whose values list is filled right after
			// the call. The four unit settings that follow use the same pattern, each reassigning
			// esParm before adding its own labels.
			esParm = this.DefineSettings( new EquipSettingParam(
				67150,
				EquipSettingParamPurposeEnum.All,
				null,
				"UnitCode1",
				"Единицы измерения тепла",
				EquipSettingParamValueTypeEnum.List
			) );
			// The keys start at 1 because OnProcessEquipSettingResponses adds 1 to the raw device
			// code, so a raw 0 is stored as 1 ("Гкал").
			esParm.values.Add( "1", "Гкал" );
			esParm.values.Add( "2", "ГДж" );
			// With three heat units the stored values are 1..3. A raw device code of 2 is stored
			// as 3 and shown as "МВт*ч".
			esParm.values.Add( "3", "МВт*ч" );

			esParm = this.DefineSettings( new EquipSettingParam(
				67151,
				EquipSettingParamPurposeEnum.All,
				null,
				"UnitCode2",
				"Единицы измерения тепловой мощности",
				EquipSettingParamValueTypeEnum.List
			) );
			// The power units mirror the heat units: raw codes 0, 1 and 2 are stored as 1, 2 and 3
			// for "Гкал/ч", "ГДж/ч" and "МВт".
			esParm.values.Add( "1", "Гкал/ч" );
			esParm.values.Add( "2", "ГДж/ч" );
			esParm.values.Add( "3", "МВт" );

			esParm = this.DefineSettings( new EquipSettingParam(
				67152,
				EquipSettingParamPurposeEnum.All,
				null,
				"UnitCode3",
				"Единицы измерения объема",
				EquipSettingParamValueTypeEnum.List
			) );
			// Volume has only two units, so the labelled stored values are 1 and 2. A raw code of
			// 2 or more is stored as 3 or more, which has no label in this list.
			esParm.values.Add( "1", "м3" );
			esParm.values.Add( "2", "л" );

			esParm = this.DefineSettings( new EquipSettingParam(
				67153,
				EquipSettingParamPurposeEnum.All,
				null,
				"UnitCode4",
				"Единицы измерения давления",
				EquipSettingParamValueTypeEnum.List
			) );
			// Pressure units use keys 1..3. Stored value 3, which comes from raw code 2, is shown
			// as "бар".
			esParm.values.Add( "1", "МПа" );
			esParm.values.Add( "2", "кгс/см2" );
			esParm.values.Add( "3", "бар" );

			esParm = this.DefineSettings( new EquipSettingParam(
				67154,
				EquipSettingParamPurposeEnum.All,
				null,
				"UnitCode5",
				"Единицы измерения расхода",
				EquipSettingParamValueTypeEnum.List
			) );
			// Flow has two units: stored 1 is "м3/ч" and stored 2 is "л/мин", coming from raw
			// codes 0 and 1.
			esParm.values.Add( "1", "м3/ч" );
			esParm.values.Add( "2", "л/мин" );

			// This register is also defined below as the ContractTime measure parameter; the
			// setting and the parameter read the same value.
			this.DefineSettings( new EquipSettingParam(
				66563,
				EquipSettingParamPurposeEnum.Equip,
				null,
				"UnitCode6",
				"Контрактный час"
			) );

			// The contract day setting reads register 66564. OnProcessEquipSettingResponses stores
			// it in index 7, unshifted, and OnCheckEquipSettings then bounds that index. The
			// contract hour above lands in index 6 in the same way.
			this.DefineSettings( new EquipSettingParam(
				66564,
				EquipSettingParamPurposeEnum.Equip,
				null,
				"UnitCode7",
				"Контрактный день"
			) );

			// The checksum is only read from the device and is never edited as a setting.
			this.DefineSettings( new EquipSettingParam(
				67142,
				EquipSettingParamPurposeEnum.Equip,
				null,
				"CrcSettings",
				"Контрольная сумма базы"
			) ).ReadOnly = true;

			#endregion

			#region 3-ий раздел

			// All six scheme system kinds are combined into one flags value with bitwise OR.
			this.SchemeSystemType = SchemeSystemTypeEnum.SO |
				SchemeSystemTypeEnum.GVS |
				SchemeSystemTypeEnum.HVS |
				SchemeSystemTypeEnum.Refill |
				SchemeSystemTypeEnum.SV |
				SchemeSystemTypeEnum.STV;

			// The time register is used both to read the device clock and to set it.
			this.DefineMeasureParam( new MeasureParam(
				"Time",
				67156,
				new CommonParamEnum[] { CommonParamEnum.DateTime, CommonParamEnum.SetDateTime }
			) );

			this.DefineMeasureParam( new MeasureParam(
				"ContractTime",
				66563,
				new CommonParamEnum[] { CommonParamEnum.ContractTime }
			) );

			// Register 66564 is also the UnitCode7 setting defined above, so the contract day
			// exists both as a setting and as a measure parameter.
			this.DefineMeasureParam( new MeasureParam(
				"ContractDay",
				66564,
				new CommonParamEnum[] { CommonParamEnum.ContractDay }
			) );

			// The checksum parameter reads register 67142, the same register as the read-only
			// CrcSettings setting.
			this.DefineMeasureParam( new MeasureParam(
				"КС",
				67142,
				new CommonParamEnum[] { CommonParamEnum.CrcSettings }
			) );

			// Each per-system array holds one register per heat system and is indexed by ts - 1,
			// so every array needs exactly three entries.
			int[] Tnar = new int[] { 67348, 67353, 67358 };
			// The status words 67363..67365 are consecutive, one per system, and feed the binary
			// "НС" parameters defined in the loop below.
			int[] StatusWord = new int[] { 67363, 67364, 67365 };
			// The measured cold-water temperature and pressure use registers from the 70068..70079
			// block. The _udal arrays below use 67188..67193 instead and bind to the SetData
			// common parameters.
			int[] tхв = new int[] { 70077, 70078, 70079 };
			int[] Pхв = new int[] { 70068, 70069, 70070 };
			int[] tхв_udal = new int[] { 67188, 67189, 67190 };
			int[] Pхв_udal = new int[] { 67191, 67192, 67193 };
			// Wts, Wgv and Mts interleave. System n uses 67293 + 3(n − 1) and the next two
			// registers, so system 2 reads 67296, 67297 and 67298.
			int[] Wts = new int[] { 67293, 67296, 67299 };
			int[] Wgv = new int[] { 67294, 67297, 67300 };
			int[] Mts = new int[] { 67295, 67298, 67301 };
			// Tnar, Tid, Tost and Tid_sens share a five-register block per system that starts at
			// 67348 + 5(n − 1), using offsets 0, 2, 3 and 4. For system 3 that gives 67358, 67360,
			// 67361 and 67362.
			int[] Tid = new int[] { 67350, 67355, 67360 };
			int[] Tost = new int[] { 67351, 67356, 67361 };
			int[] Tid_sens = new int[] { 67352, 67357, 67362 };
			// The per-channel tables are indexed [ts - 1][ch - 1]: three systems by four channels.
			// For example, W[1][2] = 67320 is the register behind parameter "W23".
			int[][] W = new int[][] {
					new int[] { 67302, 67305, 67308, 67311 },
					new int[] { 67314, 67317, 67320, 67323 },
					new int[] { 67326, 67329, 67332, 67335 }
				};
			// M is W shifted by one register, so M[ts − 1][ch − 1] = 67303 + 12(ts − 1) + 3(ch −
			// 1). For example, M32 is 67303 + 24 + 3 = 67330.
			int[][] M = new int[][] {
					new int[] { 67303, 67306, 67309, 67312 },
					new int[] { 67315, 67318, 67321, 67324 },
					new int[] { 67327, 67330, 67333, 67336 }
				};
			// V is W shifted by two registers. For example, V13 is 67304 + 0 + 6 = 67310.
			int[][] V = new int[][] {
					new int[] { 67304, 67307, 67310, 67313 },
					new int[] { 67316, 67319, 67322, 67325 },
					new int[] { 67328, 67331, 67334, 67337 }
				};
			// Q registers are spaced 6 apart, while W, M and V registers interleave with a step of
			// 3.
			int[][] Q = new int[][] {
					new int[] { 67367, 67373, 67379, 67385 },
					new int[] { 67391, 67397, 67403, 67409 },
					new int[] { 67415, 67421, 67427, 67433 }
				};

			// t, P and F each occupy a run of twelve consecutive registers, four per system. So
			// t[ts − 1][ch − 1] = 69943 + 4(ts − 1) + (ch − 1), and t23 is 69943 + 4 + 2 = 69949.
			int[][] t = new int[][] {
					new int[] { 69943, 69944, 69945, 69946 },
					new int[] { 69947, 69948, 69949, 69950 },
					new int[] { 69951, 69952, 69953, 69954 }
				};

			// P sits just below t: P[ts − 1][ch − 1] = 69931 + 4(ts − 1) + (ch − 1), so P31 is
			// 69931 + 8 + 0 = 69939.
			int[][] P = new int[][] {
					new int[] { 69931, 69932, 69933, 69934 },
					new int[] { 69935, 69936, 69937, 69938 },
					new int[] { 69939, 69940, 69941, 69942 }
				};

			// F follows t: F[ts − 1][ch − 1] = 69955 + 4(ts − 1) + (ch − 1), so F34 is 69955 + 8 +
			// 3 = 69966.
			int[][] F = new int[][] {
					new int[] { 69955, 69956, 69957, 69958 },
					new int[] { 69959, 69960, 69961, 69962 },
					new int[] { 69963, 69964, 69965, 69966 }
				};

			// There are nine common temperature and flow registers but only six pressure
			// registers, which is why the loop below guards P with ch <= 6.
			int[] tRegsCommon = new int[] {
					67264, 67265, 67266, 67267, 67268, 67269, 67270, 67271, 67272
				};

			// The common pressure registers 67258..67263 end just before the temperature block
			// 67264..67272, and the flow block 67273..67281 follows it. The three common arrays
			// therefore cover one contiguous run of 24 registers.
			int[] pRegsCommon = new int[] {
					67258, 67259, 67260, 67261, 67262, 67263
				};

			int[] fRegsCommon = new int[] {
					67273, 67274, 67275, 67276, 67277, 67278, 67279, 67280, 67281
				};

			// A single channel group numbered 1 holds all twelve channels of the three systems.
			// The inner loop below passes it to every MeasureChannel it creates.
			MeasureChannelGroup mcGroup1 = new MeasureChannelGroup(
				1,
				MeasureChannelGroupFlagsEnum.None
			);
			this.DefineMeasureChannelGroup( mcGroup1 );

			// Parameter names get the system number appended ("Tнар1", "Стат2"). Later code looks
			// parameters up by these exact strings, so a renamed parameter must also be renamed
			// wherever it is looked up.
			for( int ts = 1; ts <= 3; ts++ ) {
				// Systems are numbered 1..3 and named "ТС1".."ТС3". OnGetEquipEvents later finds a
				// system by this number, which it takes from the end of an event group name.
				MeasureSystem msCur = new MeasureSystem(
					ts,
					string.Format( "ТС{0}", ts )
				);
				// The system is defined before its parameters and channels, since all of them take
				// msCur as their owner.
				this.DefineMeasureSystem( msCur );

				// The time counters pass CommonParamGroupEnum arrays, while most other parameters
				// pass CommonParamEnum arrays or a single enum value. Separate MeasureParam
				// constructors take each form.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Tнар" + ts.ToString(),
					Tnar[ts - 1],
					new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeWork }
				) );

				// In OnDefineTable, Tпит, Tот and Tнс become the archive fields "Tпр…1", "Tпр…2"
				// and "Tпр…3", and Tреж below becomes "Tпр…4".
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Tпит" + ts.ToString(),
					Tid[ts - 1],
					new CommonParamEnum[] { CommonParamEnum.TimeIdlePowerLack }
				) );

				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Tот" + ts.ToString(),
					Tost[ts - 1],
					new CommonParamGroupEnum[] {
						CommonParamGroupEnum.TimeIdleSensorFailure
					}
				) );

				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Tнс" + ts.ToString(),
					Tid_sens[ts - 1],
					new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeIdleStatusWord }
				) );

				// This parameter has no register; it exists so the archive field "Tпр4" can bind
				// to a parameter.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Tреж" + ts.ToString(),
					new CommonParamEnum[] { CommonParamEnum.TimeIdleWorkOutRegim }
				) );

				// Only the "Tкнс" parameters with suffixes 26 and 29 are defined. OnDefineTable
				// looks up other suffixes with TryGetValue and gets null for them.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Tкнс" + ts.ToString() + '_' + 26.ToString(),
					CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures
				) );

				// Suffix 29 takes a single CommonParamEnum value, while suffix 26 takes a single
				// CommonParamGroupEnum value. Neither has a register.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Tкнс" + ts.ToString() + '_' + 29.ToString(),
					CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS
				) );

				// "СП" and "Стат" have no register of their own. In archives they are filled by
				// splitting the packed "СП_Стат" field in OnMakePresentRowEnd.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"СП" + ts.ToString(),
					CommonParamEnum.SchemeConsumption
				) );

				// After both loops this parameter is bound to the event group "Стат{ts}".
				// OnGetEquipGroupValues then decodes its archived value into bits.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Стат" + ts.ToString(),
					CommonParamEnum.StatusWord
				) );

				// "НС" is the only status word read from a current register. It is read in binary
				// format so that OnGetEquipEvents can map its bits to events.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"НС" + ts.ToString(),
					StatusWord[ts - 1],
					true,
					StatusWordFormatEnum.Binary,
					new CommonParamEnum[] { CommonParamEnum.StatusWord }
				) );

				// tхв and Pхв bind to the measured cold-water registers. The ".удал" variants
				// below bind to the _udal registers and to the SetData common parameters.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"tхв" + ts.ToString(),
					tхв[ts - 1],
					new CommonParamEnum[] { CommonParamEnum.TemperatureColdWater }
				) );

				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Pхв" + ts.ToString(),
					Pхв[ts - 1],
					new CommonParamEnum[] { CommonParamEnum.PressureColdWater }
				) );

				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"tхв.удал" + ts.ToString(),
					tхв_udal[ts - 1],
					new CommonParamEnum[] { CommonParamEnum.SetDataTemperatureColdWater }
				) );

				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Pхв.удал" + ts.ToString(),
					Pхв_udal[ts - 1],
					new CommonParamEnum[] { CommonParamEnum.SetDataPressureColdWater }
				) );

				// OnDefineTable turns Wтс and Wгв into delta fields in GigaCalorie and Mтс into a
				// delta field in Ton, all under the same names with the table suffix.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Wтс" + ts.ToString(),
					Wts[ts - 1],
					new CommonParamGroupEnum[] { CommonParamGroupEnum.ThermalEnergyConsumed }
				) );

				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Wгв" + ts.ToString(),
					Wgv[ts - 1],
					new CommonParamEnum[] { CommonParamEnum.ThermalEnergyConsumedGVS }
				) );

				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"Mтс" + ts.ToString(),
					Mts[ts - 1],
					new CommonParamGroupEnum[] { CommonParamGroupEnum.WeightConsumed }
				) );

				// All three systems bind "tнв" to the same register 67347, so the outside
				// temperature is shared across them.
				this.DefineMeasureParam( new MeasureParam(
					msCur,
					"tнв" + ts.ToString(),
					67347,
					new CommonParamEnum[] { CommonParamEnum.TemperatureOutside }
				) );

				// Channel parameter names join the system digit and the channel digit, for example
				// "M31". Both digits are single, so these names never collide with the common
				// "t1".."t9" names below.
				for( int ch = 1; ch <= 4; ch++ ) {
					// Each system gets its own channels numbered 1..4, so channel numbers repeat
					// across systems. OnGetEquipEvents keys channels only within one system, which
					// keeps its dictionary free of duplicate keys.
					MeasureChannel mcCur = new MeasureChannel(
						mcGroup1,
						ch,
						string.Format( "Канал {0}", ch ),
						msCur,
						new SchemeChannelTypeEnum[] {
							SchemeChannelTypeEnum.SO_in,
							SchemeChannelTypeEnum.SO_out,
							SchemeChannelTypeEnum.SO_out_rev,
							SchemeChannelTypeEnum.GVS_in,
							SchemeChannelTypeEnum.GVS_out,
							SchemeChannelTypeEnum.Refill,
							SchemeChannelTypeEnum.HVS,
							SchemeChannelTypeEnum.STV
						}
					);
					this.DefineMeasureChannel( mcCur );

					// For channel ch of system ts the name is "W" + ts + ch, for example "W23" for
					// system 2, channel 3. OnDefineTable and OnGetEquipEvents rebuild the same
					// strings to find these parameters.
					this.DefineMeasureParam( new MeasureParam(
						mcCur,
						"W" + ts.ToString() + ch.ToString(),
						W[ts - 1][ch - 1],
						new CommonParamEnum[] { CommonParamEnum.ThermalEnergy }
					) );

					this.DefineMeasureParam( new MeasureParam(
						mcCur,
						"M" + ts.ToString() + ch.ToString(),
						M[ts - 1][ch - 1],
						new CommonParamEnum[] { CommonParamEnum.Weight }
					) );

					this.DefineMeasureParam( new MeasureParam(
						mcCur,
						"V" + ts.ToString() + ch.ToString(),
						V[ts - 1][ch - 1],
						new CommonParamEnum[] { CommonParamEnum.Volume }
					) );

					// tвз has no register, like Tреж. OnDefineTable binds the archive field "tвз…"
					// to it and divides the stored value by 100.
					this.DefineMeasureParam( new MeasureParam(
						mcCur,
						"tвз" + ts.ToString() + ch.ToString(),
						CommonParamEnum.TemperatureAverage
					) );

					this.DefineMeasureParam( new MeasureParam(
						mcCur,
						"t" + ts.ToString() + ch.ToString(),
						t[ts - 1][ch - 1],
						new CommonParamEnum[] { CommonParamEnum.Temperature }
					) );

					this.DefineMeasureParam( new MeasureParam(
						mcCur,
						"P" + ts.ToString() + ch.ToString(),
						P[ts - 1][ch - 1],
						new CommonParamEnum[] { CommonParamEnum.Pressure }
					) );

					// Q binds the ExpenseWeight common parameter and F binds ExpenseVolume. Both
					// are current-value parameters only, because OnDefineTable creates no archive
					// fields for them.
					this.DefineMeasureParam( new MeasureParam(
						mcCur,
						"Q" + ts.ToString() + ch.ToString(),
						Q[ts - 1][ch - 1],
						new CommonParamEnum[] { CommonParamEnum.ExpenseWeight }
					) );

					this.DefineMeasureParam( new MeasureParam(
						mcCur,
						"F" + ts.ToString() + ch.ToString(),
						F[ts - 1][ch - 1],
						new CommonParamEnum[] { CommonParamEnum.ExpenseVolume }
					) );
				}
			}

			// These common parameters have no system or channel; their names use only the index,
			// so "t1" is different from the channel parameter "t11".
			for( int ch = 1; ch <= 9; ch++ ) {
				// ch here is only an index 1..9 into the common arrays, not a channel number.
				// These parameters are created without a system or channel owner.
				this.DefineMeasureParam( new MeasureParam(
					"t" + ch.ToString(),
					tRegsCommon[ch - 1],
					new CommonParamEnum[] { CommonParamEnum.Temperature }
				) );

				if( ch <= 6 ) {
					this.DefineMeasureParam( new MeasureParam(
						"P" + ch.ToString(),
						pRegsCommon[ch - 1],
						new CommonParamEnum[] { CommonParamEnum.Pressure }
					) );
				}

				// The common flow parameters "F1".."F9" use the same ExpenseVolume common
				// parameter as the channel "F" parameters, so they differ only in name and
				// register.
				this.DefineMeasureParam( new MeasureParam(
					"F" + ch.ToString(),
					fRegsCommon[ch - 1],
					new CommonParamEnum[] { CommonParamEnum.ExpenseVolume }
				) );
			}

			// This step must come after the parameter loop, because it looks up "Стат{ts}" and
			// "НС{ts}" in MeasureParams and the indexer would fail if they were missing.
			for( int ts = 1; ts <= 3; ts++ ) {
				// "Стат{ts}" has no register, so its event group gets values only from archives.
				// "НС{ts}" below is backed by a binary current register.
				this.DefineEquipEventGroup(
					this.MeasureParams[$"Стат{ts}"],
					new EquipEventGroup( $"Стат{ts}", BitNumberStyleEnum.BitNumber )
				);

				// Both groups use BitNumber style, matching the bit positions that
				// OnGetEquipEvents assigns: 4..15 for "Стат" and 0..30 for "НС".
				this.DefineEquipEventGroup(
					this.MeasureParams[$"НС{ts}"],
					new EquipEventGroup( $"НС{ts}", BitNumberStyleEnum.BitNumber )
				);
			}
			#endregion

			#region 4-ый раздел

			// Hourly energy-balance archive covering all three systems: up to 1488 records, each
			// 573 long.
			this.DefineTable( new TableInfo(
				67144,
				TableKeyTypeEnum.Time,
				true,
				ArchiveTypeEnum.Hour,
				1488,
				573
			) );

			// The day and month archives pass Tables[67144] as a second argument. The hour table
			// must therefore be defined first, or the lookup fails.
			this.DefineTable( new TableInfo(
				67145,
				TableKeyTypeEnum.Time,
				true,
				ArchiveTypeEnum.Day,
				366,
				573
			), this.Tables[67144] );

			// Month archives hold 48 records and day archives 366, against 1488 for hour archives.
			// All three balance tables share the record length 573, while every load table below
			// passes 0.
			this.DefineTable( new TableInfo(
				67146,
				TableKeyTypeEnum.Time,
				true,
				ArchiveTypeEnum.Month,
				48,
				573
			), this.Tables[67144] );

			// Нагрузка ТС1
			this.DefineTable( new TableInfo(
				67147,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Hour,
				1488,
				0
			) );

			// The load archives come in hour/day/month triples per system. Each day and month
			// table references the hour table of its own system, which must already be defined.
			this.DefineTable( new TableInfo(
				67157,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Day,
				366,
				0
			), this.Tables[67147] );

			this.DefineTable( new TableInfo(
				67160,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Month,
				48,
				0
			), this.Tables[67147] );

			// Нагрузка ТС2
			this.DefineTable( new TableInfo(
				67148,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Hour,
				1488,
				0
			) );

			// The load tables for system 2 follow the same triple: hour 67148, day 67158 and month
			// 67161. OnDefineTable maps all three to nbeg = nend = 2.
			this.DefineTable( new TableInfo(
				67158,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Day,
				366,
				0
			), this.Tables[67148] );

			this.DefineTable( new TableInfo(
				67161,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Month,
				48,
				0
			), this.Tables[67148] );

			// Нагрузка ТС3
			this.DefineTable( new TableInfo(
				67149,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Hour,
				1488,
				0
			) );

			// System 3 uses hour 67149, day 67159 and month 67162. Both derived tables pass
			// Tables[67149], so the hour table must stay defined above them.
			this.DefineTable( new TableInfo(
				67159,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Day,
				366,
				0
			), this.Tables[67149] );

			this.DefineTable( new TableInfo(
				67162,
				TableKeyTypeEnum.Time,
				false,
				ArchiveTypeEnum.Month,
				48,
				0
			), this.Tables[67149] );

			// The index-keyed tables below have no archive period; the last arguments only set
			// their capacity.
			this.DefineTable( new TableInfo(
				67166,
				TableKeyTypeEnum.Index,
				false,
				ArchiveTypeEnum.None,
				500,
				0
			) );

			this.DefineTable( new TableInfo(
				67167,
				TableKeyTypeEnum.Index,
				false,
				ArchiveTypeEnum.None,
				500,
				0
			) );

			this.DefineTable( new TableInfo(
				67168,
				TableKeyTypeEnum.Index,
				false,
				ArchiveTypeEnum.None,
				500,
				0
			) );

			this.DefineTable( new TableInfo(
				67169,
				TableKeyTypeEnum.Index,
				false,
				ArchiveTypeEnum.None,
				100,
				0
			) );

			this.DefineTable( new TableInfo(
				67170,
				TableKeyTypeEnum.Index,
				false,
				ArchiveTypeEnum.None,
				100,
				0
			) );

			this.DefineTable( new TableInfo(
				67171,
				TableKeyTypeEnum.Index,
				false,
				ArchiveTypeEnum.None,
				512,
				0
			) );

			this.DefineTable( new TableInfo(
				67172,
				TableKeyTypeEnum.Index,
				false,
				ArchiveTypeEnum.None,
				1000,
				0
			) );

			#endregion

			#region 11-ый раздел

			this.AlgorithmCalcLengthArchiveRow = 0;
			this.StageLengthArray = new int[] { 191, 191, 191 };

			#endregion

			#region 13-ый раздел

			// Version and serial number are read with the same Modbus algorithm. Their position
			// arrays differ only in the second element: 0 for the version and 1 for the serial
			// number.
			this.VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
			this.VersionPositions = new int[] { 255, 0 };

			this.SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
			this.SerialNumberPositions = new int[] { 255, 1 };

			#endregion
		}

		/// <summary>
		/// Получить номер группы версии оборудования.
		/// </summary>
		/// <param name="version">Версия оборудования.</param>
		/// <returns>Номер группы, если таковая найдена. -1 - в противном случае.</returns>
		protected override int OnGetVersionGroup( string version ) {
			// Parts 2 and 3 are requested from the version string. For "76.30.04.xx", the parts
			// 76, 30 and 4 map to group 0. Any other version gives -1.
			List<int> cv = GetVersionParts( version, 2, 3 );
			List<int> lvi = cv;
			// A null result means the version string could not be split, so the version is treated
			// as unknown.
			if( cv == null ) return -1;
			// For a version "76.31.04.xx" the second part, 31, fails this test and -1 is returned
			// before the switch is reached. The first part must likewise be 76.
			if( lvi[0] != 76 || lvi[1] != 30 )
				return -1;
			// Only a third part of 4 is accepted, so "76.30.05.xx" falls to the default branch and
			// gives -1. Group 0 is the only group this type ever returns.
			switch( lvi[2] ) {
				case 4:
					return 0;
				default:
					return -1;
			}
		}

		///<summary>
		///Проверить настройки оборудования на корректность.
		///</summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
			EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason ) {
			// Result flags are combined with OR, so a single check can report both NoVersion and
			// NoSettings.
			EquipSettingsCheckResultEnum csr = EquipSettingsCheckResultEnum.Ok;

			// The version check reuses OnGetVersionGroup. Any version it rejects, including a
			// string that cannot be split, adds NoVersion.
			if( this.OnGetVersionGroup( equipSettings.Version ) == -1 ) {
				csr |= EquipSettingsCheckResultEnum.NoVersion;
			}

			// Unit codes are stored as raw code + 1, so a value below 1 means the unit was never
			// read from the device.
			if( equipSettings.Units1 < 1 || //Единицы измерения тепловой энергии не заданы
				equipSettings.Units2 < 1 || //Единицы измерения энергии тепловой мощности
				equipSettings.Units3 < 1 || //Единицы измерения объема
				equipSettings.Units4 < 1 || //Единицы измерения давления
				equipSettings.Units5 < 1 ) { //Единицы измерения расхода 
				csr |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// The contract hour must be 0 to 23. Anything else, including a value that was never
			// read, is reported as NoSettings.
			if( equipSettings[6] < 0 || equipSettings[6] > 23 ) { //Контрактный час задан не корректно
				// For example, a contract hour of 24 or -1 adds NoSettings, while 0 and 23 pass.
				csr |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// The contract day must be 1 to 28. Days 29 to 31 are rejected as well.
			if( equipSettings[7] < 1 || equipSettings[7] > 28 ) { //Контрактный день задан не корректно
				// For example, day 0 and day 29 both add NoSettings, while day 28 passes.
				csr |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// Ok means that no flag was added. Otherwise the caller receives the combination of
			// every check that failed.
			return csr;
		}

		/// <summary>
		/// Обработать полученные регистры у прибора из файла настроек.
		/// </summary>
		/// <param name="esProcessInfo">Состояние обработки настроек оборудования..</param>
		/// <param name="responses">Ответы на запросы получения ПУ.</param>
		protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo,
			List<RequestDef> responses ) {
			// Each response is parsed regardless of its id; ids not listed in the switch are
			// ignored.
			foreach( RequestDef rd in responses ) {
				var response = ResponseData.Parse( rd );

				// If the same id appears twice in responses, the later response overwrites the
				// value stored from the earlier one, because every case assigns rather than
				// accumulates.
				switch( rd.ParamId ) {
					case 67143: //Версия прибора
						// Only the first parsed value of a response is used, for this id and for
						// every other case in the switch.
						esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
						break;

					case 67155: //Заводской номер прибора
						// The serial number goes to TempData rather than to a setting index.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
						break;

					// The five unit ids are grouped into one case because their offset from 67149
					// gives the setting index directly.
					case 67150: // Единицы измерения тепла
					case 67151: // Единицы измерения тепловой мощности
					case 67152: // Единицы измерения объема
					case 67153: // Единицы измерения давления
					case 67154: //Единицы измерения расхода
						// Registers 67150..67154 map to setting indices 1..5 (ParamId − 67149).
						// The raw code is shifted by 1 to match the list keys. For example, 67152
						// with raw 1 is stored in index 3 as 2, shown as "л". int.Parse throws on
						// a non-numeric response.
						esProcessInfo.EquipSettingsInfo[rd.ParamId - 67149]
							= int.Parse( response.Values[0] ) + 1;
						break;

					case 66563: //Контрактный час
						// The contract hour is stored unshifted, so raw 23 is stored as 23 and
						// checked against 0..23 by OnCheckEquipSettings. int.Parse throws on a
						// non-numeric value here as well.
						esProcessInfo.EquipSettingsInfo[6] = int.Parse( response.Values[0] );
						break;
					case 66564: //Контрактный день
						// The contract day is also stored as read, so a raw 29 is stored as 29 and
						// later rejected by the 1..28 check.
						esProcessInfo.EquipSettingsInfo[7] = int.Parse( response.Values[0] );
						break;

					case 67142: // Контрольная сумма базы
						// The checksum is stored under its name as the string that was read,
						// without parsing, so a non-numeric value does not fail here.
						esProcessInfo.EquipSettingsInfo["CrcSettings"] = response.Values[0];
						break;
				}

			}
		}

		/// <summary>
		/// Определить состав архивной таблицы.
		/// </summary>
		internal override void OnDefineTable( DefineTableEventArgs args ) {
			// Only time-keyed archives get a field layout here. Index-keyed tables are left
			// unchanged.
			if( args.Table.KeyType == TableKeyTypeEnum.Time ) {
				// In the balance tables (fcheb) all three systems share one row, and field names
				// carry the system number as a suffix. In the load tables one system fills the
				// row, and names have no suffix.
				bool fcheb = false; // ЧЕБ или Нагрузка
				int nbeg = 1; // Номер начального источника данных (ТС)
				int nend = 3; // Номер конечного источника данных (ТС)

				// Every time-keyed table defined in the constructor appears in this switch.
				// 67144..67146 are balance tables, and each load triple maps to its own system;
				// for example, 67158 gives nbeg = nend = 2.
				switch( args.Table.ParamId ) {
					case 67144:
					case 67145:
					case 67146:
						fcheb = true;
						break;
					case 67147:
					case 67157:
					case 67160:
						nbeg = nend = 1;
						break;
					case 67148:
					case 67158:
					case 67161:
						nbeg = nend = 2;
						break;
					case 67149:
					case 67159:
					case 67162:
						nbeg = nend = 3;
						break;
				}

				// The shared "Time" field is added once, before the loop. A load table therefore
				// has a single time field, while a balance table has "Time" plus "Time_2" and
				// "Time_3".
				args.Fields.Add( new TableFieldInfo(
					"Time",
					new TableFieldDataType( typeof( DateTime ) )
				) );

				// Trace for load table 67158: the loop runs once with ts = 2 and an empty suffix.
				// The fields are named "Tнар", "Wтс" and "M1".."M4", but they bind the parameters
				// "Tнар2", "Wтс2" and "M21".."M24".
				for( int ts = nbeg; ts <= nend; ts++ ) {
					string tssuffix = fcheb ? ts.ToString() : string.Empty;
					// Systems 2 and 3 in a balance row get their own time field, "Time_2" and
					// "Time_3". System 1 uses the shared "Time" field.
					if( fcheb && ts >= 2 ) {
						args.Fields.Add( new TableFieldInfo(
							"Time_" + tssuffix,
							TableFieldDataType.DateTime
						) {
							IsNoEquipDataSkip = true
						} );
					}

					// Accumulated counters are stored as differences between records. For example,
					// a running time of 1500 followed by 1560 gives 60 minutes.
					args.DefineMakeDelta( new TableFieldInfo(
						this.MeasureParams["Tнар" + ts.ToString()],
						"Tнар" + tssuffix,
						MeasureUnitTypeEnum.Minute,
						TableFieldDataType.Double
					), ZeroValue_Int32 );
					// The "Tпр" fields number the idle counters 1..4 after the suffix. In a
					// balance table system 3 gives "Tпр31".."Tпр34", and in a load table the names
					// are just "Tпр1".."Tпр4".
					args.DefineMakeDelta( new TableFieldInfo(
						this.MeasureParams["Tпит" + ts.ToString()],
						"Tпр" + tssuffix + '1',
						MeasureUnitTypeEnum.Minute,
						TableFieldDataType.Double
					), ZeroValue_Int32 );
					args.DefineMakeDelta( new TableFieldInfo(
						this.MeasureParams["Tот" + ts.ToString()],
						"Tпр" + tssuffix + '2',
						MeasureUnitTypeEnum.Minute,
						TableFieldDataType.Double
					), ZeroValue_Int32 );
					args.DefineMakeDelta( new TableFieldInfo(
						this.MeasureParams["Tнс" + ts.ToString()],
						"Tпр" + tssuffix + '3',
						MeasureUnitTypeEnum.Minute,
						TableFieldDataType.Double
					), ZeroValue_Int32 );
					args.DefineMakeDelta( new TableFieldInfo(
						this.MeasureParams["Tреж" + ts.ToString()],
						"Tпр" + tssuffix + '4',
						MeasureUnitTypeEnum.Minute,
						TableFieldDataType.Double
					), ZeroValue_Int32 );

					// The separator keeps balance names readable: "Tкнс1_26" in the balance table
					// versus "Tкнс26" in a load table.
					string cssep = fcheb ? "_" : string.Empty;
					// Fields are created for every id in this list, but only ids 26 and 29 have a
					// bound parameter; for the others mp stays null.
					int[] fids = new int[] { 4, 5, 10, 11, 16, 17, 22, 23, 25, 26, 27, 28, 29, 30, 31 };
					// The lookup always uses the system number, even when tssuffix is empty. So in
					// load table 67157 the field "Tкнс26" binds the parameter "Tкнс1_26".
					for( int i = 0; i < fids.Length; i++ ) {
						MeasureParam mp = null;
						this.MeasureParams.TryGetValue( "Tкнс" + ts.ToString() + '_' + fids[i].ToString(),
							out mp );

						// Each id gets a total field rather than a delta field, unlike the
						// running-time counters above. The field name uses the table suffix and
						// separator, not the system number, so the two kinds of table name the
						// same counter differently.
						args.DefineMakeTotal( new TableFieldInfo(
							mp,
							"Tкнс" + tssuffix + cssep + fids[i].ToString(),
							MeasureUnitTypeEnum.Minute,
							TableFieldDataType.Double
						) );
					}

					// "СП_Стат" holds the raw packed word and has no parameter. It must be named
					// exactly "СП_Стат" plus the suffix, because OnMakePresentRowEnd finds it by
					// that prefix and strips 7 characters.
					args.Fields.Add( new TableFieldInfo(
						"СП_Стат" + tssuffix,
						TableFieldDataType.UInt32,
						TableFieldDataType.None
					) );
					// "СП" and "Стат" get their values only from OnMakePresentRowEnd, which splits
					// the packed word.
					args.Fields.Add( new TableFieldInfo(
						this.MeasureParams["СП" + ts.ToString()],
						"СП" + tssuffix,
						TableFieldDataType.None,
						TableFieldDataType.UInt32
					) );

					// "Стат" and "НС" are defined as event pairs. "Стат" passes None in the first
					// type slot and UInt32 in the second, like "СП", while "НС" passes a single
					// UInt32 type.
					args.DefineEventPair( new TableFieldInfo(
						this.MeasureParams["Стат" + ts.ToString()],
						"Стат" + tssuffix,
						TableFieldDataType.None,
						TableFieldDataType.UInt32
					) );

					args.DefineEventPair( new TableFieldInfo(
						this.MeasureParams["НС" + ts.ToString()],
						"НС" + tssuffix,
						TableFieldDataType.UInt32
					) );

					// Wтс and Wгв use GigaCalorie and Mтс uses Ton. All three pass the same
					// ZeroValue_Int32 as the other delta fields.
					args.DefineMakeDelta( new TableFieldInfo(
						this.MeasureParams["Wтс" + ts.ToString()],
						"Wтс" + tssuffix,
						MeasureUnitTypeEnum.GigaCalorie,
						TableFieldDataType.Double
					), ZeroValue_Int32 );
					args.DefineMakeDelta( new TableFieldInfo(
						this.MeasureParams["Wгв" + ts.ToString()],
						"Wгв" + tssuffix,
						MeasureUnitTypeEnum.GigaCalorie,
						TableFieldDataType.Double
					), ZeroValue_Int32 );
					args.DefineMakeDelta( new TableFieldInfo(
						this.MeasureParams["Mтс" + ts.ToString()],
						"Mтс" + tssuffix,
						MeasureUnitTypeEnum.Ton,
						TableFieldDataType.Double
					), ZeroValue_Int32 );

					// Per channel only M, V, tвз, t and P get archive fields, so the W, Q and F
					// channel parameters never appear in an archive row.
					for( int ch = 1; ch <= 4; ch++ ) {
						// In a balance table, system 2 channel 3 becomes "M23" bound to parameter
						// "M23". In a load table the same parameter becomes the field "M3".
						args.DefineMakeDelta( new TableFieldInfo(
							this.MeasureParams["M" + ts.ToString() + ch.ToString()],
							"M" + tssuffix + ch.ToString(),
							MeasureUnitTypeEnum.Ton,
							TableFieldDataType.Double
						), ZeroValue_Int32 );
						args.DefineMakeDelta( new TableFieldInfo(
							this.MeasureParams["V" + ts.ToString() + ch.ToString()],
							"V" + tssuffix + ch.ToString(),
							MeasureUnitTypeEnum.MeterCubic,
							TableFieldDataType.Double
						), ZeroValue_Int32 );
						// Temperatures are stored in hundredths of a degree. For example, 2345
						// becomes 23.45 °C.
						args.Fields.Add( new TableFieldInfo(
							this.MeasureParams["tвз" + ts.ToString() + ch.ToString()],
							"tвз" + tssuffix + ch.ToString(),
							MeasureUnitTypeEnum.Celsius,
							new ConvertInfo( ConvertTypeEnum.Divide, 100 ),
							TableFieldDataType.Double
						) );
						// t uses the same divide-by-100 conversion as tвз. A negative stored value
						// such as -150 gives -1.5 °C.
						args.Fields.Add( new TableFieldInfo(
							this.MeasureParams["t" + ts.ToString() + ch.ToString()],
							"t" + tssuffix + ch.ToString(),
							MeasureUnitTypeEnum.Celsius,
							new ConvertInfo( ConvertTypeEnum.Divide, 100 ),
							TableFieldDataType.Double
						) );
						// Pressure is divided by ZeroValue_1_000 to get MPa.
						args.Fields.Add( new TableFieldInfo(
							this.MeasureParams["P" + ts.ToString() + ch.ToString()],
							"P" + tssuffix + ch.ToString(),
							MeasureUnitTypeEnum.MegaPascal,
							new ConvertInfo( ConvertTypeEnum.Divide, ZeroValue_1_000 ),
							TableFieldDataType.Double
						) );
					}

					// tхв and tнв are per system, not per channel, and they use the same
					// divide-by-100 conversion to °C.
					args.Fields.Add( new TableFieldInfo(
						this.MeasureParams["tхв" + ts.ToString()],
						"tхв" + tssuffix,
						MeasureUnitTypeEnum.Celsius,
						new ConvertInfo( ConvertTypeEnum.Divide, 100 ),
						TableFieldDataType.Double
					) );
					// All three tнв parameters read register 67347, so in a balance row "tнв1",
					// "tнв2" and "tнв3" come from one register.
					args.Fields.Add( new TableFieldInfo(
						this.MeasureParams["tнв" + ts.ToString()],
						"tнв" + tssuffix,
						MeasureUnitTypeEnum.Celsius,
						new ConvertInfo( ConvertTypeEnum.Divide, 100 ),
						TableFieldDataType.Double
					) );
				}
			}
		}

		/// <summary>
		/// Завершить выполнение операции приведения регистров архива присутствия к виду таблицы.
		/// </summary>
		/// <param name="args">Информация об операции.</param>
		internal override void OnMakePresentRowEnd( MakePresentRowEventArgs args ) {
			// Each packed field is split into the "СП" and "Стат" fields with the same suffix ("",
			// "1", "2" or "3"). Removing 7 characters strips the "СП_Стат" prefix.
			var ff = args.Fields.Values.Where( it => it.Field.Name.StartsWith( "СП_Стат" ) );
			// The Where query filters by name prefix, so it picks "СП_Стат" in a load table and
			// "СП_Стат1".."СП_Стат3" in a balance table. The lookups below need each derived field
			// to exist under the matching suffix, and OnDefineTable adds all three fields in the
			// same pass of its loop.
			foreach( PresentField pf1 in ff ) {
				// Example: "СП_Стат2".Remove(0, 7) leaves "2", so the target fields are "СП2" and
				// "Стат2". In a load table the remainder is empty and the targets are "СП" and
				// "Стат".
				string ss1 = pf1.Field.Name.Remove( 0, 7 );
				// A missing packed value clears both derived fields, so no stale value from a
				// previous row remains.
				if( pf1.Value == null ) {
					args.Fields[$"СП{ss1}"].Value = null;
					args.Fields[$"Стат{ss1}"].Value = null;
				}
				else {
					// The low 4 bits carry the scheme code and bits 4..15 carry the status. For
					// example, 0x0123 gives СП = 3 and Стат = 0x0120. Bits 16 and above are
					// dropped by both masks.
					args.Fields[$"СП{ss1}"].Value = Convert.ToUInt32(pf1.Value) & 0b_0000_1111U;
					// Convert.ToUInt32 accepts the boxed value whatever its numeric type, but a
					// negative value makes it throw OverflowException. The "Стат" value keeps its
					// bits in place rather than shifting them down, so its bit numbers match those
					// of the packed word.
					args.Fields[$"Стат{ss1}"].Value = Convert.ToUInt32(pf1.Value) & 0b_1111_1111_1111_0000U;
				}
			}
		}

		/// <summary>
		/// Получить значения группового параметра содержащего битовые события.
		/// </summary>
		/// <param name="equipEventGroup">Информация о групповом параметре.</param>
		/// <param name="val">Значение из базы данных.</param>
		/// <param name="isCurrentValue">True - значение получено из регистров текущих данных. False - в противном случае.</param>
		/// <param name="statusWordFormat">Формат группового параметра.</param>
		/// <returns>Если значение получено, то возвращается объект (EquipEventBitNumberGroup). Null - значение не получено.</returns>
		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(
			EquipEventGroup equipEventGroup,
			object val,
			bool isCurrentValue,
			StatusWordFormatEnum statusWordFormat ) {
			// Only archived "Стат" values are decoded here. Current values and other groups return
			// null so the base handling applies.
			if( !isCurrentValue && equipEventGroup.Name.StartsWith( "Стат" )
				&& val is uint ) {
				// The 4 scheme bits are cleared so they are not reported as events; this is why
				// the "Стат" events start at bit 4.
				uint vi = (uint)val & 0b_1111_1111_1111_0000U;
				// BitConverter.GetBytes gives four bytes in platform byte order, and BitArray
				// reads each byte from its lowest bit. On little-endian platforms array index i is
				// therefore bit i of vi. Example: raw 0x0123 gives vi = 0x0120, with bits 5 and 8
				// set, which OnGetEquipEvents defines as events 5 and 8.
				var brg = new EquipEventBitNumberGroup(
					equipEventGroup, new BitNumberArray( new BitArray( BitConverter.GetBytes( vi ) ) ) );

				return brg;
			}

			// A boxed int, or any type other than uint, also reaches this null, even when it is an
			// archived "Стат" value.
			return null;
		}

		/// <summary>
		/// Получить битовые события.
		/// </summary>
		/// <param name="args">Информация о событии.</param>
		internal override void OnGetEquipEvents( DefineEquipEventGroupEventArgs args ) {
			// Only the "Стат" and "НС" groups created in the constructor get events. Any other
			// group name leaves args unchanged.
			if( args.EquipEventGroup.Name.StartsWith( "Стат" ) || args.EquipEventGroup.Name.StartsWith( "НС" ) ) {
				// The system number follows the group name: "Стат" is 4 characters long and "НС"
				// is 2, so "Стат2" and "НС2" both give system 2.
				int sysNumber = args.EquipEventGroup.Name.StartsWith( "Стат" ) ?
					int.Parse( args.EquipEventGroup.Name.Remove( 0, 4 ) ) :
					int.Parse( args.EquipEventGroup.Name.Remove( 0, 2 ) );

				// First throws if no system has that number; systems 1..3 are defined in the
				// constructor.
				var ms = this.MeasureSystems.First( c => c.Number == sysNumber );
				// Channels are keyed by their number 1..4, so mc[i] below is channel i of this
				// system.
				var mc = ms.Channels.ToDictionary( c => c.Number );

				// Bit 7 has no entry, so only bits 4..6 and 8..15 produce named "Стат" events.
				if( args.EquipEventGroup.Name.StartsWith( "Стат" ) ) {
					args.DefineEquipEvent( 4, "Запрет работы теплосистемы" );
					args.DefineEquipEvent( 5, "Запрет счета по теплосистеме, останов либо программный, либо по реверсу" );
					// Bit 6 is the only "Стат" bit given a common meaning, and it is bound to the
					// whole system ms rather than to a channel.
					args.DefineEquipEvent( 6, "Неверная конфигурация по теплосистеме" )
						.DefineMeaning( CommonEventTypeEnum.Failure_System, ms );
					args.DefineEquipEvent( 8, "Состояние сигнала СИГНАЛИЗАЦИЯ 1" );
					args.DefineEquipEvent( 9, "Состояние сигнала СИГНАЛИЗАЦИЯ 2" );
					args.DefineEquipEvent( 10, "Состояние сигнала СИГНАЛИЗАЦИЯ 3" );
					args.DefineEquipEvent( 11, "Состояние сигнала переключения по реверсу зафиксировано" );
					args.DefineEquipEvent( 12, "Останов счета по теплосистеме при срабатывании НС с реакцией - \"Останов ТС\"" );
					args.DefineEquipEvent( 13, "Переход на договор по теплосистеме при срабатывании НС с реакцией - \"переход на договор\"" );
					args.DefineEquipEvent( 14, "Останов тепла при срабатывании НС с реакцией - \"Останов  тепла\" в пользовательской схеме" );
					args.DefineEquipEvent( 15, "Останов ГВС при срабатывании НС с реакцией - \"Останов  ГВС\" в пользовательской схеме" );
				}
				else if( args.EquipEventGroup.Name.StartsWith( "НС" ) ) {
					// Bit 0 is bound to Shutdown_Equip with no channel or system argument, unlike
					// the channel bits below.
					args.DefineEquipEvent( 0, "Сбой по питанию (отказ ЭП)" )
						.DefineMeaning( CommonEventTypeEnum.Shutdown_Equip );
					// Each channel takes six consecutive bits starting at (i − 1) * 6 + 1: channel
					// 1 uses bits 1..6 and channel 4 uses bits 19..24. Bits 25..30 follow for the
					// channel-pair checks.
					for( int i = 1; i <= 4; i++ ) {
						// mc[i].Number equals i, because the dictionary is keyed by Number. Trace
						// for channel 3: bits 13..18. Bits 13 and 14 are bound to flow out of
						// range, 15 has no common meaning, and 16, 17 and 18 are bound to the
						// volume, temperature and pressure sensor failures, each tied to mc[3].
						args.DefineEquipEvent( ( i - 1 ) * 6 + 1, $"ТР{mc[i].Number}. Расход больше верхнего предела" )
							.DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc[i] );
						args.DefineEquipEvent( ( i - 1 ) * 6 + 2, $"ТР{mc[i].Number}. Расход меньше нижнего предела" )
							.DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mc[i] );
						// In each channel block only the cutoff event is defined without
						// DefineMeaning, so it gets a name but no common event type.
						args.DefineEquipEvent( ( i - 1 ) * 6 + 3, $"ТР{mc[i].Number}. Расход меньше или равен отсечке" );
						args.DefineEquipEvent( ( i - 1 ) * 6 + 4, $"ТР{mc[i].Number}. Ошибка на линии импульсов объема (отказ ПР)" )
							.DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc[i] );
						args.DefineEquipEvent( ( i - 1 ) * 6 + 5, $"ТР{mc[i].Number}. Отказ датчика температуры" )
							.DefineMeaning( CommonEventTypeEnum.Failure_TemperatureSensor, mc[i] );
						args.DefineEquipEvent( ( i - 1 ) * 6 + 6, $"ТР{mc[i].Number}. Отказ датчика давления" )
							.DefineMeaning( CommonEventTypeEnum.Failure_PressureSensor, mc[i] );
					}
					// Bits 25..27 compare channels 1 and 2, and bits 28..30 compare channels 3 and
					// 4.
					args.DefineEquipEvent( 25, "G2 > Кпр*G1" )
						.DefineMeaning( CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, mc[1], mc[2] );
					// Pair events pass two channels to DefineMeaning, with the lower-numbered
					// channel of the pair first.
					args.DefineEquipEvent( 26, "t1 - t2 < dtтс" )
						.DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, mc[1], mc[2] );
					// Bits 27 and 30 are named but carry no common meaning. Bit 31 is not defined
					// at all.
					args.DefineEquipEvent( 27, "G1 < G2 < Кпр*G1" );
					args.DefineEquipEvent( 28, "G4 > Кпр*G3" )
						.DefineMeaning(
							CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, mc[3], mc[4] );
					args.DefineEquipEvent( 29, "t3 - t4 < dtтс" )
						.DefineMeaning(
							CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, mc[3], mc[4] );
					args.DefineEquipEvent( 30, "G3 < G4 < Кпр*G3" );
				}
			}
		}

		/// <summary>
		/// Определить описание параметров типа оборудования.
		/// </summary>
		/// <param name="args">Информация о событии.</param>
		protected override void OnDefineEquipTypeParamInfos( DefineEquipTypeParamInfosEventArgs args ) {
			#region Instrument
			// Eight baud labels cover codes 0..7, so a stored 3 is shown as "9600" and a stored 7
			// as "115200".
			args.Define( 67175 ).DefineValues( "1200",
				"2400",
				"4800",
				"9600",
				"19200",
				"38400",
				"57600",
				"115200"
			);// Скорость обмена по 1-му порту
			// Code 0 is "Нет" and code 1 is "Да". The same two-label shape recurs below with
			// different wording.
			args.Define( 67366 ).DefineValues( "Нет",
				"Да"
			);// Допуск по времени(Рабочий/Выкл)
			// Passing an array of registers applies the same value labels to every register in it.
			// Labels are given in value order starting from 0.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66748, 66749
					} ),
				"Пустой",
				"Универс.вых.",
				"Токовый",
				"Дискретный"
			);// Тип выходов VT
			// Nine registers, 66750..66758, share five labels for codes 0..4.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66750, 66751, 66752, 66753, 66754, 66755, 66756, 66757, 66758
					} ),
				"Отключен",
				"Логический",
				"Отключен",
				"Частотный",
				"Отсутствует"
			);// Режимы работы выходов 

			// This block and the next two each cover nine consecutive registers: 66759..66767,
			// 66768..66776 and 66777..66785.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66759, 66760, 66761, 66762, 66763, 66764, 66765, 66766, 66767
					} ),
				"Низкий",
				"Высокий"
			);// Состояние выходов без связи

			// Each system takes sixteen codes after "Нет", and system n starts at code 1 + 16(n −
			// 1). So code 17 is "2G1" and code 33 is "3G1".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66768, 66769, 66770, 66771, 66772, 66773, 66774, 66775, 66776
					} ),
				"Нет",
				"1G1",
				"1G2",
				"1G3",
				"1G4",
				"1G1-1G2",
				"1G3-1G4",
				"1t1",
				"1t2",
				"1t3",
				"1t4",
				"1t1-1t2",
				"1t3-1t4",
				"1P1",
				"1P2",
				"1P3",
				"1P4",
				"2G1",
				"2G2",
				"2G3",
				"2G4",
				"2G1-2G2",
				"2G3-2G4",
				"2t1",
				"2t2",
				"2t3",
				"2t4",
				"2t1-2t2",
				"2t3-2t4",
				"2P1",
				"2P2",
				"2P3",
				"2P4",
				"3G1",
				"3G2",
				"3G3",
				"3G4",
				"3G1-3G2",
				"3G3-3G4",
				"3t1",
				"3t2",
				"3t3",
				"3t4",
				"3t1-3t2",
				"3t3-3t4",
				"3P1",
				"3P2",
				"3P3",
				"3P4"
			);// Параметры теплосчётчиков

			// Only code 0 has a label in this list.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66777, 66778, 66779, 66780, 66781, 66782, 66783, 66784, 66785
					} ),
				"Нет"
			);// Параметры ДК теплосчётчиков

			// Codes 1..36 cover system 1, 37..72 system 2 and 73..108 system 3, each in the same
			// order. Codes 109..111 are the tнв conditions and 112..117 the flow sums. For
			// example, code 37 is "2G1>2G2".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66786, 66787, 66788, 66789, 66790, 66791, 66792, 66793, 66794
					} ),
				"Нет",
				"1G1>1G2",
				"1G1<1G2",
				"1G3>1G4",
				"1G3<1G3",
				"1G1>Конст1",
				"1G1<Конст1",
				"1G2>Конст1",
				"1G2<Конст1",
				"1G3>Конст1",
				"1G3<Конст1",
				"1G4>Конст1",
				"1G4<Конст1",
				"1G1-1G2>Конс1",
				"1G1-1G2<Конс1",
				"1G3-1G4>Конс1",
				"1G3-1G4<Конс1",
				"1t1>1t2",
				"1t1<1t2",
				"1t3>1t4",
				"1t3<1t4",
				"1t1>Конст1",
				"1t1<Конст1",
				"1t2>Конст1",
				"1t2<Конст1",
				"1t3>Конст1",
				"1t3<Конст1",
				"1t4>Конст1",
				"1t4<Конст1",
				"1t1-1t2>Конс1",
				"1t1-1t2<Конс1",
				"1t3-1t4>Конс1",
				"1t3-1t4<Конс1",
				"1P1>1P2",
				"1P1<1P2",
				"1P3>1P4",
				"1P3<1P4",
				"2G1>2G2",
				"2G1<2G2",
				"2G3>2G4",
				"2G3<2G3",
				"2G1>Конст2",
				"2G1<Конст2",
				"2G2>Конст2",
				"2G2<Конст2",
				"2G3>Конст2",
				"2G3<Конст2",
				"2G4>Конст2",
				"2G4<Конст2",
				"2G1-2G2>Конс2",
				"2G1-2G2<Конс2",
				"2G3-2G4>Конс2",
				"2G3-2G4<Конс2",
				"2t1>2t2",
				"2t1<2t2",
				"2t3>2t4",
				"2t3<2t4",
				"2t1>Конст2",
				"2t1<Конст2",
				"2t2>Конст2",
				"2t2<Конст2",
				"2t3>Конст2",
				"2t3<Конст2",
				"2t4>Конст2",
				"2t4<Конст2",
				"2t1-2t2>Конс2",
				"2t1-2t2<Конс2",
				"2t3-2t4>Конс2",
				"2t3-2t4<Конс2",
				"2P1>2P2",
				"2P1<2P2",
				"2P3>2P4",
				"2P3<2P4",
				"3G1>3G2",
				"3G1<3G2",
				"3G3>3G4",
				"3G3<3G3",
				"3G1>Конст3",
				"3G1<Конст3",
				"3G2>Конст3",
				"3G2<Конст3",
				"3G3>Конст3",
				"3G3<Конст3",
				"3G4>Конст3",
				"3G4<Конст3",
				"3G1-3G2>Конс3",
				"3G1-3G2<Конс3",
				"3G3-3G4>Конс3",
				"3G3-3G4<Конс3",
				"3t1>3t2",
				"3t1<3t2",
				"3t3>3t4",
				"3t3<3t4",
				"3t1>Конст3",
				"3t1<Конст3",
				"3t2>Конст3",
				"3t2<Конст3",
				"3t3>Конст3",
				"3t3<Конст3",
				"3t4>Конст3",
				"3t4<Конст3",
				"3t1-3t2>Конс3",
				"3t1-3t2<Конс3",
				"3t3-3t4>Конс3",
				"3t3-3t4<Конс3",
				"3P1>3P2",
				"3P1<3P2",
				"3P3>3P4",
				"3P3<3P4",
				"tнв<Конст1",
				"tнв<Конст2",
				"tнв<Конст3",
				"1G1+1G2<Конс1",
				"1G3+1G4<Конс1",
				"2G1+2G2<Конс2",
				"2G3+2G4<Конс2",
				"3G1+3G2<Конс3",
				"3G3+3G4<Конс3"
			);// Параметры теплосчётчиков <УПРАВЛЯЕМЫЙ РЕЛЕ ПО СИГНАЛАМ ОТ ТСВ>

			args.Define( 66805 ).DefineValues( "нет перевода",
				"стандартный",
				"пользоват."
			);

			args.Define( 66806 ).DefineValues( "Вкл.",
				"Откл."
			);

			// Twelve consecutive registers, 66809..66820, share the "Откл."/"Вкл." labels.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66809, 66810, 66811, 66812, 66813, 66814, 66815, 66816, 66817, 66818, 66819, 66820
					} ),
				"Откл.",
				"Вкл."
			);

			// The register order interleaves two sets of outputs; both sets share the same labels.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66821, 66825, 66829, 66833, 66837, 66841, 66845, 66849, 66853,
						66822, 66826, 66830, 66834, 66838, 66842, 66846, 66850, 66854
					} ),
				"Откл",
				"Вкл"
			);

			// Together with the two interleaved sets above, this set and the next complete a
			// four-register pattern. Registers 66821 + 4k through 66824 + 4k, for k = 0..8, each
			// get their own label set.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66823, 66827, 66831, 66835, 66839, 66843, 66847, 66851, 66855
					} ),
				"Адаптивно",
				"По времени"
			);

			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66824, 66828, 66832, 66836, 66840, 66844, 66848, 66852, 66856
					} ),
				"Низкий",
				"Высокий"
			);

			// Registers 66858 + 4k, 66859 + 4k and 66860 + 4k, for k = 0..5, form six groups. The
			// database listing uses 66859 + 4k and 66860 + 4k as "Диап.I ПДn" and "Диап.P ПДn".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66858, 66862, 66866, 66870, 66874, 66878
					} ),
				"Вкл.",
				"Откл."
			);

			// Four current range labels cover codes 0..3, with code 0 labelled "Пользоват.".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66859, 66863, 66867, 66871, 66875, 66879
					} ),
				"Пользоват.",
				"4-20 мА",
				"0-5 мА",
				"0-20 мА"
			);

			// Fourteen pressure range labels cover codes 0..13, with code 0 labelled "Пользоват.".
			// Code 7 is "0-1.0 МПа".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66860, 66864, 66868, 66872, 66876, 66880
					} ),
				"Пользоват.",
				"0-0.1 МПа",
				"0-0.16 МПа",
				"0-0.25 МПа",
				"0-0.4 МПа",
				"0-0.6 МПа",
				"0-0.63 МПа",
				"0-1.0 МПа",
				"0-1.6 МПа",
				"0-2.5 МПа",
				"0-4.0 МПа",
				"0-6.0 МПа",
				"0-6.3 МПа",
				"0-10.0 МПа"
			);

			// There are nine groups, 66882 + 4k through 66884 + 4k. The third register of each
			// group, 66884 + 4k, appears in the database listing as "Тип НСХ ПТ1".."ПТ9".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66882, 66886, 66890, 66894, 66898, 66902, 66906, 66910, 66914
					} ),
				"Вкл.",
				"Откл."
			);

			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66883, 66887, 66891, 66895, 66899, 66903, 66907, 66911, 66915
					} ),
				"ТС-ГВ",
				"ТС-ХВ",
				"ТС-НВ"
			);

			// Twelve sensor curve labels cover codes 0..11. For example, code 4 is
			// "Pt1000/1.3850".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66884, 66888, 66892, 66896, 66900, 66904, 66908, 66912, 66916
					} ),
				"Pt100/1.3850",
				"100П/1.3910",
				"Pt500/1.3850",
				"500П/1.3910",
				"Pt1000/1.3850",
				"1000П/1.3910",
				"Pt100/a=0.00385",
				"100П/а=0.00391",
				"Pt500/а=0.00385",
				"500П/а=0.00391",
				"Pt1000/а=0.00385",
				"1000П/а=0.00391"
			);

			// Nine registers step by 2, from 66918 to 66934.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66918, 66920, 66922, 66924, 66926, 66928, 66930, 66932, 66934
					} ),
				"Вкл.",
				"Откл."
			);

			// These labels start at raw code 0, unlike the settings lists in the constructor,
			// which are keyed from 1 because of the +1 shift.
			args.Define( 67150 ).DefineValues( "Гкал",
				"ГДж",
				"МВт*ч"
			);//ТСРВ-024. Единица измерения тепла
			args.Define( 67151 ).DefineValues( "Гкал/ч",
				"ГДж/ч",
				"МВт"
			);//ТСРВ-024. Единица измерения тепловой мощности
			args.Define( 67152 ).DefineValues( "м3",
				"л"
			);//ТСРВ-024. Единица измерения объема входных величин
			args.Define( 67153 ).DefineValues( "МПа",
				"кгс/см2",
				"бар"
			);//ТСРВ-024. Единица измерения давления входных величин
			args.Define( 67154 ).DefineValues( "м3/ч",
				"л/мин"
			);//ТСРВ-024. Единица измерения расхода входных величин
			// Code 0 is "не задан" and codes 1..5 name the summed terms. The mass adder below has
			// the same shape, with M in place of W.
			args.Define( 66935 ).DefineValues( "не задан",
				"W1c",
				"W1c+W2c",
				"W1c+W2c+W3c",
				"W1c+W3c",
				"W2c+W3c"
			);//учет тепловой энергии сумматором
			args.Define( 66936 ).DefineValues( "не задан",
				"M1c",
				"M1c+M2c",
				"M1c+M2c+M3c",
				"M1c+M3c",
				"M2c+M3c"
			);//учет массы сумматором
			args.Define( 66937 ).DefineValues( "Откл",
				"Вкл"
			);//Архив в формате RS-менеджера
			args.Define( 66938 ).DefineValues( "...",
				"Сброс"
			);//Команда:1-сбросить сумматоры до
			// Registers 67176..67178 are one per system, with twelve scheme labels for codes
			// 0..11. The same labels are repeated for 67449..67451 further down.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67176, 67177, 67178
					} ),
				"ТС откл.",
				"А22-22",
				"А23-10",
				"А32-00",
				"А11-12",
				"А23-11",
				"А24-22",
				"А23-12",
				"А23-00",
				"А42-00",
				"А52-00",
				"Пользов."
			);// Схема ТСС.Состояние ТС (тепловая сеть)
			// Code 0 is "Нет" and codes 1..4 are labelled with the digits 1..4. The same list is
			// reused for 290628..290630.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66560, 66561, 66562
					} ),
				"Нет",
				"1",
				"2",
				"3",
				"4"
			);//№ВТР(первичного расходомера)
			// The per-system registers from 66939 step by 5 between systems. The five registers
			// 66939 + 5(n − 1) through 66943 + 5(n − 1) are labelled by this block and the next
			// four.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66939, 66944, 66949
					} ),
				"Стоп",
				"Пуск"
			);//ТСС.Состояние ТС
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66940, 66945, 66950
					} ),
				"...",
				"сброс"
			);//ТСС.Запрос на сброс НС1 ТС1
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66941, 66946, 66951
					} ),
				"...",
				"сброс"
			);//ТСС.Дистанционный сброс
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66942, 66947, 66952
					} ),
				"Откл",
				"Вкл"
			);//ТСС.УчетХВдистанционно
			// This is the fifth of the five per-system register sets, 66943, 66948 and 66953, with
			// codes 0 and 1.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66943, 66948, 66953
					} ),
				"Запрет",
				"Разреш"
			);//Команда управления переключением схемы УУ при реверсном потоке
			// The first ten codes are labelled "нет"; the labelled formulas start at code 10.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66954, 66955, 66956
					} ),
				"нет",
				"нет",
				"нет",
				"нет",
				"нет",
				"нет",
				"нет",
				"нет",
				"нет",
				"нет",
				"не задан",
				"W1",
				"W1+W2",
				"W1-W2",
				"W1+W2+W3",
				"W1-W2+W3",
				"W1+W2-W3",
				"W1-W2-W3",
				"W1+W2+W3+W4",
				"W1-W2+W3+W4",
				"W1+W2-W3+W4",
				"W1-W2-W3+W4",
				"W1+W2+W3-W4",
				"W1-W2+W3-W4",
				"W1+W2-W3-W4",
				"W1-W2-W3-W4",
				"M1(h1-h2)",
				"M2(h1-h2)",
				"M1(h1-h2)+M3h4",
				"M2(h1-h2)+M3h4",
				"M1h2+M3h4",
				"M1h2-M3h4"
			);//ТСС.на выходном коллекторе на подающем
			// The first five codes are labelled "нет"; the formulas start at code 5.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66957, 66958, 66959
					} ),
				"нет",
				"нет",
				"нет",
				"нет",
				"нет",
				"не задан",
				"W3",
				"W3-W4",
				"W3+W4",
				"W1-W2",
				"W1+W2",
				"W1+W2+W3",
				"W1-W2+W3",
				"W1+W-W3",
				"W1-W2-W3",
				"W2+W3+W4",
				"W2-W3+W4",
				"W2+W3-W4",
				"W2-W3-W4",
				"W1+W2+W3+W4",
				"W1+W2-W3+W4",
				"W1+W2+W3-W4",
				"W1+W2-W3-W4",
				"W1-W2+W3+W4",
				"W1-W2-W3+W4",
				"W1-W2+W3-W4",
				"W1-W2-W3-W4"
			);//ТСС.на выходном коллекторе на обратном
			// Four groups start at 66960, 66966, 66974 and 66980. Offsets 0..5 of each group are
			// labelled by this block and the next five. The database listing for ТС1 reads offsets
			// 5, 2, 4 and 3 of each group as "Учет ХВ", "Д-к ПТ", "Д-к ПP" and "Д-к ПД".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66960, 66966, 66974, 66980
					} ),
				"Нет",
				"Да"
			);//Вычитание тепла подпитки
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66961, 66967, 66975, 66981
					} ),
				"Откл",
				"Вкл"
			);//Учет массы в подпитке
			// Eight labels cover codes 0..7: code 0 is "tдог", 1..6 are "ПТ1".."ПТ6" and 7 is
			// "tхв". The pressure and flow type blocks follow the same shape with eight and ten
			// labels.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66962, 66968, 66976, 66982
					} ),
				"tдог",
				"ПТ1",
				"ПТ2",
				"ПТ3",
				"ПТ4",
				"ПТ5",
				"ПТ6",
				"tхв"
			);//Тип задания температуры подпитки
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66963, 66969, 66977, 66983
					} ),
				"Pдог",
				"ПД1",
				"ПД2",
				"ПД3",
				"ПД4",
				"ПД5",
				"ПД6",
				"Pхв"
			);//Тип задания давления подпитки
			// The flow type has ten labels, codes 0..9, with "ПР1".."ПР9" after "Qдог".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66964, 66970, 66978, 66984
					} ),
				"Qдог",
				"ПР1",
				"ПР2",
				"ПР3",
				"ПР4",
				"ПР5",
				"ПР6",
				"ПР7",
				"ПР8",
				"ПР9"
			);//Тип задания расхода подпитки
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66965, 66971, 66979, 66985
					} ),
				"Откл",
				"Вкл"
			);//Учет массы воды в подпитке
			// Registers 66986..67009 form four six-register groups stepping by 6, labelled in the
			// same offset order as the groups above.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66986, 66992, 66998, 67004
					} ),
				"Нет",
				"Да"
			);//Вычитание тепла в разборе ГВС
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66987, 66993, 66999, 67005
					} ),
				"Откл",
				"Вкл"
			);//Учет массы в разборе ГВС
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66988, 66994, 67000, 67006
					} ),
				"tдог",
				"ПТ1",
				"ПТ2",
				"ПТ3",
				"ПТ4",
				"ПТ5",
				"ПТ6",
				"tхв"
			);//Тип задания температуры разбора ГВС
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66989, 66995, 67001, 67007
					} ),
				"Pдог",
				"ПД1",
				"ПД2",
				"ПД3",
				"ПД4",
				"ПД5",
				"ПД6",
				"Pхв"
			);//Тип задания давления разбора ГВС
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66990, 66996, 67002, 67008
					} ),
				"Qдог",
				"ПР1",
				"ПР2",
				"ПР3",
				"ПР4",
				"ПР5",
				"ПР6",
				"ПР7",
				"ПР8",
				"ПР9"
			);//Тип задания расхода разбора ГВС
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						66991, 66997, 67003, 67009
					} ),
				"Откл",
				"Вкл"
			);//Учет массы воды в разборе ГВС
			// Registers 67010..67033 repeat the six-offset pattern in four groups stepping by 6.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67010, 67016, 67022, 67028
					} ),
				"Нет",
				"Да"
			);//Вычитание тепла на "свежую воду»
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67011, 67017, 67023, 67029
					} ),
				"Откл",
				"Вкл"
			);//признак учета массы на «свежую воду» 
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67012, 67018, 67024, 67030
					} ),
				"tдог",
				"ПТ1",
				"ПТ2",
				"ПТ3",
				"ПТ4",
				"ПТ5",
				"ПТ6",
				"tхв"
			);//Тип задания температуры на «свежую воду»
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67013, 67019, 67025, 67031
					} ),
				"Pдог",
				"ПД1",
				"ПД2",
				"ПД3",
				"ПД4",
				"ПД5",
				"ПД6",
				"Pхв"
			);//Тип задания давления на «свежую воду»»
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67014, 67020, 67026, 67032
					} ),
				"Qдог",
				"ПР1",
				"ПР2",
				"ПР3",
				"ПР4",
				"ПР5",
				"ПР6",
				"ПР7",
				"ПР8",
				"ПР9"
			);//Тип задания расхода на «свежую воду»
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67015, 67021, 67027, 67033
					} ),
				"Откл",
				"Вкл"
			);//Учет массы воды в «свежая вода»
			// The 96 consecutive registers 67034..67129 share the same ten reaction labels for
			// codes 0..9, so code 0 is "Останов ТС" and code 3 is "Реакция 3".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67034, 67035, 67036, 67037, 67038, 67039, 67040, 67041, 67042, 67043,
						67044, 67045, 67046, 67047, 67048, 67049, 67050, 67051, 67052, 67053,
						67054, 67055, 67056, 67057, 67058, 67059, 67060, 67061, 67062, 67063,
						67064, 67065, 67066, 67067, 67068, 67069, 67070, 67071, 67072, 67073,
						67074, 67075, 67076, 67077, 67078, 67079, 67080, 67081, 67082, 67083,
						67084, 67085, 67086, 67087, 67088, 67089, 67090, 67091, 67092, 67093,
						67094, 67095, 67096, 67097, 67098, 67099, 67100, 67101, 67102, 67103,
						67104, 67105, 67106, 67107, 67108, 67109, 67110, 67111, 67112, 67113,
						67114, 67115, 67116, 67117, 67118, 67119, 67120, 67121, 67122, 67123,
						67124, 67125, 67126, 67127, 67128, 67129
					} ),
				"Останов ТС",
				"Реакция 1",
				"Реакция 2",
				"Реакция 3",
				"Реакция 4",
				"Реакция 5",
				"Реакция 6",
				"Реакция 7",
				"Реакция 8",
				"Реакция 9"
			);//Реакции на нештатные ситуации

			// Registers 67439..67444 alternate between two blocks: the odd registers take the
			// on/off labels and the even ones take the parameter choice.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67439, 67441, 67443
					} ),
				"откл.",
				"вкл."
			);//Выбор любой из ТС
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67440, 67442, 67444
					} ),
				"нет",
				"Напр.пот.",
				"Охрана",
				"Пож.сигн.",
				"Контр.пит.ПР1",
				"Контр.пит.ПР2",
				"Контр.пит.ПР3",
				"Контр.пит.ПР4",
				"Контр.пит.ПР5",
				"Контр.пит.ПР6"
			);//Выбор параметра в ТС
			// Registers 284160..284165 alternate the same way. 284160, 284162 and 284164 take
			// these labels, and the odd registers take the conditions below; the database listing
			// uses them as "Обсл. ТС" and "Счет при".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						284160, 284162, 284164
					} ),
				"без Откл",
				"по реле"
			);//Выбор режима обработки сигнала Откл
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						284161, 284163, 284165
					} ),
				"Нет сигн.",
				"Сигнал",
				"Нет сигн+G2>0",
				"Сигнал+G2>0"
			);//Условия учета для схемы 10(118)
			// Registers 67130..67132 are one per system and appear in the database listing as
			// "Пер.зима/лето".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67130, 67131, 67132
					} ),
				"Откл",
				"Вкл"
			);//Автоматический переход зима/лето включен/выключен

			args.Define( 284295 ).DefineValues( "Выкл.",
				"Вкл."
			); //Учитывать признак 'Учет отрицательных расходов' входных величин
			args.Define( 66566 ).DefineValues( "нет",
				"двунапр.",
				"однонап."
			); //Тип используемого интерфейса (СО) порта 2 (СОМ2)
			args.Define( 66567 ).DefineValues( "прямое",
				"модем"
			); //Режим работы СОМ2
			args.Define( 284298 ).DefineValues( "RTU",
				"ASCII"
			); //Настройки протокола ModBus RTU/ASCII
			// Code 1, labelled "Вкл", is the value the inline note describes.
			args.Define( 284301 ).DefineValues( "Выкл",
				"Вкл"
			); //Настройки: 1 = регистры 284016...284495 обрабатываются как регистры ввода (тип 4)
			// Nine registers share 27 template labels for codes 0..26, with code 0 "выбрать...".
			// Codes 1..13 and 14..26 list the same thirteen size suffixes under two prefixes.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67133, 67134, 67135, 67136, 67137, 67138, 67139, 67140, 67141
					} ),
				"выбрать...",
				"ЭР420/10",
				"ЭР420/15",
				"ЭР420/20",
				"ЭР420/25",
				"ЭР420/32",
				"ЭР420/40",
				"ЭР420/50",
				"ЭР420/65",
				"ЭР420/80",
				"ЭР420/100",
				"ЭР420/150",
				"ЭР420/200",
				"ЭР420/300",
				"ЭР430/10",
				"ЭР430/15",
				"ЭР430/20",
				"ЭР430/25",
				"ЭР430/32",
				"ЭР430/40",
				"ЭР430/50",
				"ЭР430/65",
				"ЭР430/80",
				"ЭР430/100",
				"ЭР430/150",
				"ЭР430/200",
				"ЭР430/300"
			);//Шаблоны для тепловычислителя ТСРВ-0

			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67445, 67446, 67447
					} ),
				"Нет",
				"Есть"
			);//Признак использования параметра
			// The cold-water sensor choices for temperature (284166..284168) and pressure
			// (284169..284171) each have four codes. The database listing uses the temperature
			// registers as "Знач.tхв".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						284166, 284167, 284168
					} ),
				"Договорное",
				"Удаленное",
				"ПТ5",
				"ПТ6"
			);//Выбор типа датчика температура холодной воды
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						284169, 284170, 284171
					} ),
				"Договорное",
				"Удаленное",
				"ПД5",
				"ПД6"
			);//Выбор типа датчика давления холодной воды
			// Codes 0 and 1 are "откл" and "вкл" for each of the 96 registers, 32 per system.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						284692, 284693, 284694, 284695, 284696, 284697, 284698, 284699,
						284700, 284701, 284702, 284703, 284704, 284705, 284706, 284707,
						284708, 284709, 284710, 284711, 284712, 284713, 284714, 284715,
						284716, 284717, 284718, 284719, 284720, 284721, 284722, 284723,
						284724, 284725, 284726, 284727, 284728, 284729, 284730, 284731,
						284732, 284733, 284734, 284735, 284736, 284737, 284738, 284739,
						284740, 284741, 284742, 284743, 284744, 284745, 284746, 284747,
						284748, 284749, 284750, 284751, 284752, 284753, 284754, 284755,
						284756, 284757, 284758, 284759, 284760, 284761, 284762, 284763,
						284764, 284765, 284766, 284767, 284768, 284769, 284770, 284771,
						284772, 284773, 284774, 284775, 284776, 284777, 284778, 284779,
						284780, 284781, 284782, 284783, 284784, 284785, 284786, 284787
					} ),
				"откл",
				"вкл"
			);//Разрешение обработки НС0 ТС1 
			EquipTypeParamInfoEx.DefineFunc(
				args.Define( new Int32[] { 286246, 286247, 286248, 286249, 286250,
					286251, 286252, 286253, 286254 } ),
				strValue =>
				{
					// ushort.Parse throws on a non-numeric, negative or out-of-range string. Codes
					// without a label are shown as the raw string.
					switch( ushort.Parse( strValue ) ) {
						// Codes 3, 5, 6 and 7 all map to the same "Есть ошибки" text, so they look
						// the same in the display.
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
				}
			);// Состояние ТР1 

			EquipTypeParamInfoEx.DefineFunc(
				args.Define( new Int32[] { 286255, 286256, 286257, 286258, 286259, 286260,
					286261, 286262, 286263 } ),
				strValue =>
				{
					// Only 0 and 1 are named. A value such as "2" comes back unchanged as "2".
					switch( ushort.Parse( strValue ) ) {
						case 0:
							return "Исправен";
						case 1:
							return "Не исправен";
						default:
							return strValue;
					}
				}
			);// Состояние датчиков и вычислителя 

			EquipTypeParamInfoEx.DefineFunc(
				args.Define( new Int32[] { 286264, 286265, 286266, 286267, 286268, 286269 } ),
				strValue =>
				{
					// This decoder names codes 0..4 with "R" limit texts. The next one uses the
					// same codes with "I" texts for 286270..286275.
					switch( ushort.Parse( strValue ) ) {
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
				}
			);// Состояние ПД1-ПД5

			EquipTypeParamInfoEx.DefineFunc(
				args.Define( new Int32[] { 286270, 286271, 286272, 286273, 286274, 286275 } ),
				strValue =>
				{
					switch( ushort.Parse( strValue ) ) {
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
				}
			);// Состояние ПТ1-ПТ5

			EquipTypeParamInfoEx.DefineFunc(
				args.Define( new Int32[] { 286276, 286277, 286278, 286279, 286280, 286281,
					286282, 286283, 286284 } ),
				strValue =>
				{
					// Codes 0 and 1 are both shown as "НОРМА".
					switch( ushort.Parse( strValue ) ) {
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
				}
			);// Состояние ПР1-ПР9

			EquipTypeParamInfoEx.DefineFunc(
				args.Define( new Int32[] { 286285, 286286, 286287, 286288, 286289, 286290,
					286291, 286292, 286293, 286294, 286295, 286296, 286297, 286298, 286299,
					286300, 286301, 286302, 286303, 286304, 286305, 286306, 286307, 286308 } ),
				strValue =>
				{
					// Twelve codes, 0..11, are named for the 24 registers 286285..286308. Code 12
					// and above return the raw string.
					switch( ushort.Parse( strValue ) ) {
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
				}
			);// Состояние диаграммы НС

			// Four mode labels cover codes 0..3. The database listing shows this register first,
			// as "0: Режим".
			args.Define( 67448 ).DefineValues( "РАБОТА",
				"НАЛАДКА",
				"ПОВЕРКА",
				"КАЛИБРОВКА"
			);//Режим работы ТСРВ-024

			// These are the same twelve scheme labels as for 67176..67178. The database listing
			// uses 67449..67451 as "5_ТСn: Схема".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						67449, 67450, 67451
					} ),
				"ТС откл.",
				"А22-22",
				"А23-10",
				"А32-00",
				"А11-12",
				"А23-11",
				"А24-22",
				"А23-12",
				"А23-00",
				"А42-00",
				"А52-00",
				"Пользов."
			);// Схема ТС1

			// Unlisted codes fall through to the raw value, as in the other decoders.
			EquipTypeParamInfoEx.DefineFunc(
				args.Define( new Int32[] { 286309, 286310, 286311, 286312, 286313, 286314, 286315, 286316, 286317, 286318, 286319, 286320, 286321, 286322, 286323, 286324, 286325, 286326, 286327, 286328, 286329, 286330, 286331, 286332, 286333, 286334, 286335, 286336, 286337, 286338, 286339, 286340, 286341, 286342, 286343, 286344, 286345, 286346, 286347, 286348, 286349, 286350, 286351, 286352, 286353, 286354, 286355, 286356, 286357, 286358, 286359, 286360, 286361, 286362, 286363, 286364, 286365, 286366, 286367, 286368 } ),
				strValue =>
				{
					// The 60 registers 286309..286368 share four named codes, 0..3.
					switch( ushort.Parse( strValue ) ) {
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
				}
			);

			// Nine consecutive registers, 290500..290508, share the "..."/"да" labels.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290500, 290501, 290502, 290503, 290504, 290505, 290506, 290507, 290508
					} ),
				"...",
				"да"
			);//Сброс по питанию для ТС1
			// Registers 290509..290526 alternate between the mode labels on the odd registers and
			// the ИКИ choice on the even registers, nine of each.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290509, 290511, 290513, 290515, 290517, 290519, 290521, 290523, 290525
					} ),
				"ИМП",
				"РЕЛЕ"
			);//Режим работы для выходов ТС1
			// Ten ИКИ labels cover codes 0..9: code 0 is "ПО ИМП" and code n is "ИКИn".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290510, 290512, 290514, 290516, 290518, 290520, 290522, 290524, 290526
					} ),
				"ПО ИМП",
				"ИКИ1",
				"ИКИ2",
				"ИКИ3",
				"ИКИ4",
				"ИКИ5",
				"ИКИ6",
				"ИКИ7",
				"ИКИ8",
				"ИКИ9"
			);//Выбор ИКИ для выходов ТС1
			// The 36 registers 290527..290562 are listed in four interleaved runs stepping by 4.
			// All of them share the same two labels, so the listing order does not change the
			// result.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290527, 290531, 290535, 290539, 290543, 290547, 290551, 290555, 290559,
						290528, 290532, 290536, 290540, 290544, 290548, 290552, 290556, 290560,
						290529, 290533, 290537, 290541, 290545, 290549, 290553, 290557, 290561,
						290530, 290534, 290538, 290542, 290546, 290550, 290554, 290558, 290562
					} ),
				"Вкл.",
				"Откл."
			);//Текущее состояние выходов ТС1
			// The 24 registers 290563..290586 form four runs stepping by 4, and the next block,
			// 290587..290610, repeats that shape. Both use "Вкл."/"Откл.".
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290563, 290567, 290571, 290575, 290579, 290583,
						290564, 290568, 290572, 290576, 290580, 290584,
						290565, 290569, 290573, 290577, 290581, 290585,
						290566, 290570, 290574, 290578, 290582, 290586
					} ),
				"Вкл.",
				"Откл."
			);//Состояние выходов выбранной ТС1
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290587, 290591, 290595, 290599, 290603, 290607,
						290588, 290592, 290596, 290600, 290604, 290608,
						290589, 290593, 290597, 290601, 290605, 290609,
						290590, 290594, 290598, 290602, 290606, 290610
					} ),
				"Вкл.",
				"Откл."
			);//Состояние выходов выбранной ТС1
			args.Define( 290611 ).DefineValues( "нет",
				"да"
			);//Проверка выходов ТС1
			// Registers 290612..290614 take the start mode and 290616..290618 below take the run
			// state, so 290615 gets no labels in this method.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290612, 290613, 290614
					} ),
				"Ручн",
				"Авто"
			);//Стартовый режим
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290616, 290617, 290618
					} ),
				"Стоп",
				"Пуск"
			);//Основное выполнение	
			// Three configuration codes, 0..2, apply to the nine registers 290619..290627.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290619, 290620, 290621, 290622, 290623, 290624, 290625, 290626, 290627
					} ),
				"100Гц Qнаиб",
				"100Гц 0.5Qнаиб",
				"1500Гц Qнаиб"
			);//Конфигурация ИРИ1-ИРИ3
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290628, 290629, 290630
					} ),
				"Нет",
				"1",
				"2",
				"3",
				"4"
			);//№ВТР для данных ИРИ1-ИРИ3
			// Here code 0 is "да" and code 1 is "нет", the reverse of most two-label lists in this
			// method.
			EquipTypeParamInfoEx.DefineValues(
				args.Define( new Int32[] {
						290631, 290632, 290633
					} ),
				"да",
				"нет"
			);//Ослабление фильтра ИРИ1-ИРИ3
			args.Define( 290634 ).DefineValues( "Выкл.",
				"Вкл."
			);//Доступ к данным ИРИ по ModBus
			args.Define( 290635 ).DefineValues( "нет",
				"да"
			);//Проверка ИРИ1-ИРИ3
			#endregion
		}

		/// <summary>
		/// Определить параметры базы данных оборудования.
		/// </summary>
		/// <param name="args">Информация о событии.</param>
		protected override void OnDefineEquipDatabaseParams( DefineEquipDatabaseParamsEventArgs args ) {
			#region Database

			// The numeric prefix sets the order of the database listing.
			args.Define( "0: Режим", 67448 );// Режим работы ТСРВ-024
			// Entries 0..4 are device-wide and use plain numeric prefixes. "1: Скорость" is the
			// same register 67175 that gets baud labels above.
			args.Define( "1: Скорость", 67175 );// Скорость обмена по 1-му порту
			args.Define( "2: Откл.пит", 284173 );// Порог ошибки выключения питания
			args.Define( "3: Анализ НС", 284292 );// Анализ недостоверных состояний
			args.Define( "4: Опрос ДТ", 284172 );// Интервал активного опроса ДТ
			// Per-system parameters repeat the numbers 5..134 with a "_ТСn" tag, so names stay
			// unique across the three systems.
			args.Define( "5_ТС1: Схема", 67449 );// Схема ТС1
			// Eдог, Gдог and Eгв.д step by 1 between systems. Gдог is 67249, 67250 and 67251 for
			// ТС1..ТС3, and Eдог and Eгв.д start at 67252 and 67255.
			args.Define( "6_ТС1: Eдог", 67252 );// Удельная энтальпия
			args.Define( "7_ТС1: Gдог", 67249 );// Расход контрактный
			args.Define( "8_ТС1: Eгв.д", 67255 );// Удельная энтальпия ГВС
			// Учет ХВ is 66942 + 5(n − 1), the fourth of the five per-system registers labelled
			// above. ТС2 uses 66947.
			args.Define( "9_ТС1: Учет ХВ", 66942 );// Учет ХВ дистанционно
			args.Define( "10_ТС1: Знач.tхв", 284166 );// Выбор типа датчика температура холодной воды
			args.Define( "11_ТС1: Пер.зима/лето", 67130 );// Автоматический переход зима/лето
			// tхв лето is 70074 + (n − 1), tхв зима is 70071 + (n − 1) and Конст is 70065 + (n −
			// 1).
			args.Define( "12_ТС1: tхв лето", 70074 );// Температура холодной воды летом
			args.Define( "13_ТС1: tхв зима", 70071 );// Температура холодной воды зимой
			args.Define( "14_ТС1: Конст", 70065 );// Режим дистанционного управления схемой УУ
			// Обсл. ТС and Счет при interleave, so ТСn uses 284160 + 2(n − 1) and 284161 + 2(n −
			// 1). Кпр and dtтс interleave the same way from 70050 and 70051.
			args.Define( "15_ТС1: Обсл. ТС", 284160 );// Выбор режима обработки сигнала Откл
			args.Define( "16_ТС1: Счет при", 284161 ); // Условия учета для схемы 10(118)
			args.Define( "17_ТС1: Кпр", 70050 );// Максимально-допустимый расход в обратном потоке по ТС1
			args.Define( "18_ТС1: dtтс", 70051 );// Минимально-допустимая разница температур в ТС1
			// Each НС bit of a system is listed as a pair: an enable register from the 284692
			// block, then a reaction register from the 67034 block. Both blocks advance by 1 per
			// bit and by 32 per system.
			args.Define( "19_ТС1: Разрешение обработки НС0 в ТС1", 284692 );// Разрешение обработки НС0 ТС1
			args.Define( "20_ТС1: Тип реакции на НС0 в ТС1", 67034 );// Тип реакции в ТС1 на НС0
			args.Define( "21_ТС1: Разрешение обработки НС1 в ТС1", 284693 );// Разрешение обработки НС1 ТС1
			args.Define( "22_ТС1: Тип реакции на НС1 в ТС1", 67035 );// Тип реакции в ТС1 на НС1
			args.Define( "23_ТС1: Разрешение обработки НС2 в ТС1", 284694 );// Разрешение обработки НС2 ТС1
			args.Define( "24_ТС1: Тип реакции на НС2 в ТС1", 67036 );// Тип реакции в ТС1 на НС2
			args.Define( "25_ТС1: Разрешение обработки НС3 в ТС1", 284695 );// Разрешение обработки НС3 ТС1
			args.Define( "26_ТС1: Тип реакции на НС3 в ТС1", 67037 );// Тип реакции в ТС1 на НС3
			args.Define( "27_ТС1: Разрешение обработки НС4 в ТС1", 284696 );// Разрешение обработки НС4 ТС1
			args.Define( "28_ТС1: Тип реакции на НС4 в ТС1", 67038 );// Тип реакции в ТС1 на НС4
			args.Define( "29_ТС1: Разрешение обработки НС5 в ТС1", 284697 );// Разрешение обработки НС5 ТС1
			args.Define( "30_ТС1: Тип реакции на НС5 в ТС1", 67039 );// Тип реакции в ТС1 на НС5
			args.Define( "31_ТС1: Разрешение обработки НС6 в ТС1", 284698 );// Разрешение обработки НС6 ТС1
			args.Define( "32_ТС1: Тип реакции на НС6 в ТС1", 67040 );// Тип реакции в ТС1 на НС6
			args.Define( "33_ТС1: Разрешение обработки НС7 в ТС1", 284699 );// Разрешение обработки НС7 ТС1
			args.Define( "34_ТС1: Тип реакции на НС7 в ТС1", 67041 );// Тип реакции в ТС1 на НС7
			args.Define( "35_ТС1: Разрешение обработки НС8 в ТС1", 284700 );// Разрешение обработки НС8 ТС1
			args.Define( "36_ТС1: Тип реакции на НС8 в ТС1", 67042 );// Тип реакции в ТС1 на НС8
			args.Define( "37_ТС1: Разрешение обработки НС9 в ТС1", 284701 );// Разрешение обработки НС9 ТС1
			args.Define( "38_ТС1: Тип реакции на НС9 в ТС1", 67043 );// Тип реакции в ТС1 на НС9
			args.Define( "39_ТС1: Разрешение обработки НС10 в ТС1", 284702 );// Разрешение обработки НС10 ТС1
			args.Define( "40_ТС1: Тип реакции на НС10 в ТС1", 67044 );// Тип реакции в ТС1 на НС10
			args.Define( "41_ТС1: Разрешение обработки НС11 в ТС1", 284703 );// Разрешение обработки НС11 ТС1
			args.Define( "42_ТС1: Тип реакции на НС11 в ТС1", 67045 );// Тип реакции в ТС1 на НС11
			args.Define( "43_ТС1: Разрешение обработки НС12 в ТС1", 284704 );// Разрешение обработки НС12 ТС1
			args.Define( "44_ТС1: Тип реакции на НС12 в ТС1", 67046 );// Тип реакции в ТС1 на НС12
			args.Define( "45_ТС1: Разрешение обработки НС13 в ТС1", 284705 );// Разрешение обработки НС13 ТС1
			args.Define( "46_ТС1: Тип реакции на НС13 в ТС1", 67047 );// Тип реакции в ТС1 на НС13
			args.Define( "47_ТС1: Разрешение обработки НС14 в ТС1", 284706 );// Разрешение обработки НС14 ТС1
			args.Define( "48_ТС1: Тип реакции на НС14 в ТС1", 67048 );// Тип реакции в ТС1 на НС14
			args.Define( "49_ТС1: Разрешение обработки НС15 в ТС1", 284707 );// Разрешение обработки НС15 ТС1
			args.Define( "50_ТС1: Тип реакции на НС15 в ТС1", 67049 );// Тип реакции в ТС1 на НС15
			args.Define( "51_ТС1: Разрешение обработки НС16 в ТС1", 284708 );// Разрешение обработки НС16 ТС1
			args.Define( "52_ТС1: Тип реакции на НС16 в ТС1", 67050 );// Тип реакции в ТС1 на НС16
			args.Define( "53_ТС1: Разрешение обработки НС17 в ТС1", 284709 );// Разрешение обработки НС17 ТС1
			args.Define( "54_ТС1: Тип реакции на НС17 в ТС1", 67051 );// Тип реакции в ТС1 на НС17
			args.Define( "55_ТС1: Разрешение обработки НС18 в ТС1", 284710 );// Разрешение обработки НС18 ТС1
			args.Define( "56_ТС1: Тип реакции на НС18 в ТС1", 67052 );// Тип реакции в ТС1 на НС18
			args.Define( "57_ТС1: Разрешение обработки НС19 в ТС1", 284711 );// Разрешение обработки НС19 ТС1
			args.Define( "58_ТС1: Тип реакции на НС19 в ТС1", 67053 );// Тип реакции в ТС1 на НС19
			// For НС20 in ТС1 the list numbers are 19 + 2·20 = 59 and 60, and the registers are
			// 284692 + 20 = 284712 and 67034 + 20 = 67054.
			args.Define( "59_ТС1: Разрешение обработки НС20 в ТС1", 284712 );// Разрешение обработки НС20 ТС1
			args.Define( "60_ТС1: Тип реакции на НС20 в ТС1", 67054 );// Тип реакции в ТС1 на НС20
			args.Define( "61_ТС1: Разрешение обработки НС21 в ТС1", 284713 );// Разрешение обработки НС21 ТС1
			args.Define( "62_ТС1: Тип реакции на НС21 в ТС1", 67055 );// Тип реакции в ТС1 на НС21
			args.Define( "63_ТС1: Разрешение обработки НС22 в ТС1", 284714 );// Разрешение обработки НС22 ТС1
			args.Define( "64_ТС1: Тип реакции на НС22 в ТС1", 67056 );// Тип реакции в ТС1 на НС22
			args.Define( "65_ТС1: Разрешение обработки НС23 в ТС1", 284715 );// Разрешение обработки НС23 ТС1
			args.Define( "66_ТС1: Тип реакции на НС23 в ТС1", 67057 );// Тип реакции в ТС1 на НС23
			args.Define( "67_ТС1: Разрешение обработки НС24 в ТС1", 284716 );// Разрешение обработки НС24 ТС1
			args.Define( "68_ТС1: Тип реакции на НС24 в ТС1", 67058 );// Тип реакции в ТС1 на НС24
			args.Define( "69_ТС1: Разрешение обработки НС25 в ТС1", 284717 );// Разрешение обработки НС25 ТС1
			args.Define( "70_ТС1: Тип реакции на НС25 в ТС1", 67059 );// Тип реакции в ТС1 на НС25
			args.Define( "71_ТС1: Разрешение обработки НС26 в ТС1", 284718 );// Разрешение обработки НС26 ТС1
			args.Define( "72_ТС1: Тип реакции на НС26 в ТС1", 67060 );// Тип реакции в ТС1 на НС26
			args.Define( "73_ТС1: Разрешение обработки НС27 в ТС1", 284719 );// Разрешение обработки НС27 ТС1
			args.Define( "74_ТС1: Тип реакции на НС27 в ТС1", 67061 );// Тип реакции в ТС1 на НС27
			args.Define( "75_ТС1: Разрешение обработки НС28 в ТС1", 284720 );// Разрешение обработки НС28 ТС1
			args.Define( "76_ТС1: Тип реакции на НС28 в ТС1", 67062 );// Тип реакции в ТС1 на НС28
			args.Define( "77_ТС1: Разрешение обработки НС29 в ТС1", 284721 );// Разрешение обработки НС29 ТС1
			args.Define( "78_ТС1: Тип реакции на НС29 в ТС1", 67063 );// Тип реакции в ТС1 на НС29
			args.Define( "79_ТС1: Разрешение обработки НС30 в ТС1", 284722 );// Разрешение обработки НС30 ТС1
			args.Define( "80_ТС1: Тип реакции на НС30 в ТС1", 67064 );// Тип реакции в ТС1 на НС30
			args.Define( "81_ТС1: Разрешение обработки НС31 в ТС1", 284723 );// Разрешение обработки НС31 ТС1
			args.Define( "82_ТС1: Тип реакции на НС31 в ТС1", 67065 );// Тип реакции в ТС1 на НС31
			// Each of the four ТР groups lists thirteen entries: Учет ХВ first, then the
			// temperature, flow and pressure parts, each with its source type, contract value and
			// two limits.
			args.Define( "83_ТС1: Учет ХВ ТР1", 66965 );// Учет массы воды Т1 в подпитке в ТС1
			args.Define( "84_ТС1: Д-к ПТ ТР1", 66962 );// Тип задания температуры подпитки ТС1 Т1
			// For ТС1 the contract values step by 4 per ТР: tдог is 67197, 67201, 67205 and 67209,
			// with Pдог one register above and Qдог two registers above each.
			args.Define( "85_ТС1: tдог ТР1", 67197 );// Температура подпитки в расч. ТС1 Т1
			// The limit registers form a six-register group per ТР, with tну, tву, Pну, Pву, Qну
			// and Qву at offsets 0..5 from 284197 + 6(k − 1). ТР2 starts at 284203.
			args.Define( "86_ТС1: tну ТР1", 284197 );// Нижний предел по температуре подпитки ТС1 Т1
			args.Define( "87_ТС1: tву ТР1", 284198 );// Верхний предел по температуре подпитки ТС1 Т1
			args.Define( "88_ТС1: Д-к ПP ТР1", 66964 );// Тип задания расхода воды в подпитке ТС1 Т1
			args.Define( "89_ТС1: Qдог ТР1", 67199 );// Расход подпитки в расч. ТС1 Т1
			args.Define( "90_ТС1: Qну ТР1", 284201 );// Нижний предел по расходу подпитки ТС1 Т1
			args.Define( "91_ТС1: Qву ТР1", 284202 );// Верхний предел по расходу подпитки ТС1 Т1
			args.Define( "92_ТС1: Д-к ПД ТР1", 66963 );// Тип задания давления подпитки ТС1 Т1
			args.Define( "93_ТС1: Pдог ТР1", 67198 );// Давление подпитки в расч.ТС1 Т1
			args.Define( "94_ТС1: Pну ТР1", 284199 );// Нижний предел по давлению подпитки ТС1 Т1
			args.Define( "95_ТС1: Pву ТР1", 284200 );// Верхний предел по давлению подпитки ТС1 Т1
			args.Define( "96_ТС1: Учет ХВ ТР2", 66971 );// Учет массы воды Т2 в подпитке в ТС1
			args.Define( "97_ТС1: Д-к ПТ ТР2", 66968 );// Тип задания температуры подпитки ТС1 Т2
			args.Define( "98_ТС1: tдог ТР2", 67201 );// Температура подпитки в расч. ТС1 Т2
			args.Define( "99_ТС1: tну ТР2", 284203 );// Нижний предел по температуре подпитки ТС1 Т2
			args.Define( "100_ТС1: tву ТР2", 284204 );// Верхний предел по температуре подпитки ТС1 Т2
			args.Define( "101_ТС1: Д-к ПP ТР2", 66970 );// Тип задания расхода воды в подпитке ТС1 Т2
			args.Define( "102_ТС1: Qдог ТР2", 67203 );// Расход подпитки в расч. ТС1 Т2
			args.Define( "103_ТС1: Qну ТР2", 284207 );// Нижний предел по расходу подпитки ТС1 Т2
			args.Define( "104_ТС1: Qву ТР2", 284208 );// Верхний предел по расходу подпитки ТС1 Т2
			args.Define( "105_ТС1: Д-к ПД ТР2", 66969 );// Тип задания давления подпитки ТС1 Т2
			args.Define( "106_ТС1: Pдог ТР2", 67202 );// Давление подпитки в расч.ТС1 Т2
			args.Define( "107_ТС1: Pну ТР2", 284205 );// Нижний предел по давлению подпитки ТС1 Т2
			args.Define( "108_ТС1: Pву ТР2", 284206 );// Верхний предел по давлению подпитки ТС1 Т2
			args.Define( "109_ТС1: Учет ХВ ТР3", 66979 );// Учет массы воды Т3 в подпитке в ТС1
			args.Define( "110_ТС1: Д-к ПТ ТР3", 66976 );// Тип задания температуры подпитки ТС1 Т3
			args.Define( "111_ТС1: tдог ТР3", 67205 );// Температура подпитки в расч. ТС1 Т3
			args.Define( "112_ТС1: tну ТР3", 284209 );// Нижний предел по температуре подпитки ТС1 Т3
			args.Define( "113_ТС1: tву ТР3", 284210 );// Верхний предел по температуре подпитки ТС1 Т3
			args.Define( "114_ТС1: Д-к ПP ТР3", 66978 );// Тип задания расхода воды в подпитке ТС1 Т3
			args.Define( "115_ТС1: Qдог ТР3", 67207 );// Расход подпитки в расч. ТС1 Т3
			args.Define( "116_ТС1: Qну ТР3", 284213 );// Нижний предел по расходу подпитки ТС1 Т3
			args.Define( "117_ТС1: Qву ТР3", 284214 );// Верхний предел по расходу подпитки ТС1 Т3
			args.Define( "118_ТС1: Д-к ПД ТР3", 66977 );// Тип задания давления подпитки ТС1 Т3
			args.Define( "119_ТС1: Pдог ТР3", 67206 );// Давление подпитки в расч.ТС1 Т3
			args.Define( "120_ТС1: Pну ТР3", 284211 );// Нижний предел по давлению подпитки ТС1 Т3
			args.Define( "121_ТС1: Pву ТР3", 284212 );// Верхний предел по давлению подпитки ТС1 Т3
			args.Define( "122_ТС1: Учет ХВ ТР4", 66985 );// Учет массы воды Т4 в подпитке в ТС1
			args.Define( "123_ТС1: Д-к ПТ ТР4", 66982 );// Тип задания температуры подпитки ТС1 Т4
			args.Define( "124_ТС1: tдог ТР4", 67209 );// Температура подпитки в расч. ТС1 Т4
			args.Define( "125_ТС1: tну ТР4", 284215 );// Нижний предел по температуре подпитки ТС1 Т4
			args.Define( "126_ТС1: tву ТР4", 284216 );// Верхний предел по температуре подпитки ТС1 Т4
			args.Define( "127_ТС1: Д-к ПP ТР4", 66984 );// Тип задания расхода воды в подпитке ТС1 Т4
			args.Define( "128_ТС1: Qдог ТР4", 67211 );// Расход подпитки в расч. ТС1 Т4
			args.Define( "129_ТС1: Qну ТР4", 284219 );// Нижний предел по расходу подпитки ТС1 Т4
			args.Define( "130_ТС1: Qву ТР4", 284220 );// Верхний предел по расходу подпитки ТС1 Т4
			args.Define( "131_ТС1: Д-к ПД ТР4", 66983 );// Тип задания давления подпитки ТС1 Т4
			args.Define( "132_ТС1: Pдог ТР4", 67210 );// Давление подпитки в расч.ТС1 Т4
			args.Define( "133_ТС1: Pну ТР4", 284217 );// Нижний предел по давлению подпитки ТС1 Т4
			args.Define( "134_ТС1: Pву ТР4", 284218 );// Верхний предел по давлению подпитки ТС1 Т4
			// ТС2 repeats the ТС1 pattern. For instance, Схема moves from 67449 to 67450 and the
			// first НС enable register from 284692 to 284724.
			args.Define( "5_ТС2: Схема", 67450 );// Схема ТС2
			args.Define( "6_ТС2: Eдог", 67253 );// Удельная энтальпия
			args.Define( "7_ТС2: Gдог", 67250 );// Расход контрактный
			args.Define( "8_ТС2: Eгв.д", 67256 );// Удельная энтальпия ГВС
			args.Define( "9_ТС2: Учет ХВ", 66947 );// Учет ХВ дистанционно
			args.Define( "10_ТС2: Знач.tхв", 284167 );// Выбор типа датчика температура холодной воды
			args.Define( "11_ТС2: Пер.зима/лето", 67131 );// Автоматический переход зима/лето
			args.Define( "12_ТС2: tхв лето", 70075 );// Температура холодной воды летом
			args.Define( "13_ТС2: tхв зима", 70072 );// Температура холодной воды зимой
			args.Define( "14_ТС2: Конст", 70066 );// Режим дистанционного управления схемой УУ
			args.Define( "15_ТС2: Обсл. ТС", 284162 );// Выбор режима обработки сигнала Откл
			args.Define( "16_ТС2: Счет при", 284163 ); // Условия учета для схемы 10(118)
			args.Define( "17_ТС2: Кпр", 70052 );// Максимально-допустимый расход в обратном потоке по ТС2
			args.Define( "18_ТС2: dtтс", 70053 );// Минимально-допустимая разница температур в ТС2
			args.Define( "19_ТС2: Разрешение обработки НС0 в ТС2", 284724 );// Разрешение обработки НС0 ТС2
			args.Define( "20_ТС2: Тип реакции на НС0 в ТС2", 67066 );// Тип реакции в ТС2 на НС0
			args.Define( "21_ТС2: Разрешение обработки НС1 в ТС2", 284725 );// Разрешение обработки НС1 ТС2
			args.Define( "22_ТС2: Тип реакции на НС1 в ТС2", 67067 );// Тип реакции в ТС2 на НС1
			args.Define( "23_ТС2: Разрешение обработки НС2 в ТС2", 284726 );// Разрешение обработки НС2 ТС2
			args.Define( "24_ТС2: Тип реакции на НС2 в ТС2", 67068 );// Тип реакции в ТС2 на НС2
			args.Define( "25_ТС2: Разрешение обработки НС3 в ТС2", 284727 );// Разрешение обработки НС3 ТС2
			args.Define( "26_ТС2: Тип реакции на НС3 в ТС2", 67069 );// Тип реакции в ТС2 на НС3
			args.Define( "27_ТС2: Разрешение обработки НС4 в ТС2", 284728 );// Разрешение обработки НС4 ТС2
			args.Define( "28_ТС2: Тип реакции на НС4 в ТС2", 67070 );// Тип реакции в ТС2 на НС4
			args.Define( "29_ТС2: Разрешение обработки НС5 в ТС2", 284729 );// Разрешение обработки НС5 ТС2
			args.Define( "30_ТС2: Тип реакции на НС5 в ТС2", 67071 );// Тип реакции в ТС2 на НС5
			args.Define( "31_ТС2: Разрешение обработки НС6 в ТС2", 284730 );// Разрешение обработки НС6 ТС2
			args.Define( "32_ТС2: Тип реакции на НС6 в ТС2", 67072 );// Тип реакции в ТС2 на НС6
			args.Define( "33_ТС2: Разрешение обработки НС7 в ТС2", 284731 );// Разрешение обработки НС7 ТС2
			args.Define( "34_ТС2: Тип реакции на НС7 в ТС2", 67073 );// Тип реакции в ТС2 на НС7
			args.Define( "35_ТС2: Разрешение обработки НС8 в ТС2", 284732 );// Разрешение обработки НС8 ТС2
			args.Define( "36_ТС2: Тип реакции на НС8 в ТС2", 67074 );// Тип реакции в ТС2 на НС8
			args.Define( "37_ТС2: Разрешение обработки НС9 в ТС2", 284733 );// Разрешение обработки НС9 ТС2
			args.Define( "38_ТС2: Тип реакции на НС9 в ТС2", 67075 );// Тип реакции в ТС2 на НС9
			args.Define( "39_ТС2: Разрешение обработки НС10 в ТС2", 284734 );// Разрешение обработки НС10 ТС2
			args.Define( "40_ТС2: Тип реакции на НС10 в ТС2", 67076 );// Тип реакции в ТС2 на НС10
			args.Define( "41_ТС2: Разрешение обработки НС11 в ТС2", 284735 );// Разрешение обработки НС11 ТС2
			args.Define( "42_ТС2: Тип реакции на НС11 в ТС2", 67077 );// Тип реакции в ТС2 на НС11
			args.Define( "43_ТС2: Разрешение обработки НС12 в ТС2", 284736 );// Разрешение обработки НС12 ТС2
			args.Define( "44_ТС2: Тип реакции на НС12 в ТС2", 67078 );// Тип реакции в ТС2 на НС12
			args.Define( "45_ТС2: Разрешение обработки НС13 в ТС2", 284737 );// Разрешение обработки НС13 ТС2
			args.Define( "46_ТС2: Тип реакции на НС13 в ТС2", 67079 );// Тип реакции в ТС2 на НС13
			args.Define( "47_ТС2: Разрешение обработки НС14 в ТС2", 284738 );// Разрешение обработки НС14 ТС2
			args.Define( "48_ТС2: Тип реакции на НС14 в ТС2", 67080 );// Тип реакции в ТС2 на НС14
			args.Define( "49_ТС2: Разрешение обработки НС15 в ТС2", 284739 );// Разрешение обработки НС15 ТС2
			args.Define( "50_ТС2: Тип реакции на НС15 в ТС2", 67081 );// Тип реакции в ТС2 на НС15
			args.Define( "51_ТС2: Разрешение обработки НС16 в ТС2", 284740 );// Разрешение обработки НС16 ТС2
			args.Define( "52_ТС2: Тип реакции на НС16 в ТС2", 67082 );// Тип реакции в ТС2 на НС16
			args.Define( "53_ТС2: Разрешение обработки НС17 в ТС2", 284741 );// Разрешение обработки НС17 ТС2
			args.Define( "54_ТС2: Тип реакции на НС17 в ТС2", 67083 );// Тип реакции в ТС2 на НС17
			args.Define( "55_ТС2: Разрешение обработки НС18 в ТС2", 284742 );// Разрешение обработки НС18 ТС2
			args.Define( "56_ТС2: Тип реакции на НС18 в ТС2", 67084 );// Тип реакции в ТС2 на НС18
			args.Define( "57_ТС2: Разрешение обработки НС19 в ТС2", 284743 );// Разрешение обработки НС19 ТС2
			args.Define( "58_ТС2: Тип реакции на НС19 в ТС2", 67085 );// Тип реакции в ТС2 на НС19
			args.Define( "59_ТС2: Разрешение обработки НС20 в ТС2", 284744 );// Разрешение обработки НС20 ТС2
			args.Define( "60_ТС2: Тип реакции на НС20 в ТС2", 67086 );// Тип реакции в ТС2 на НС20
			args.Define( "61_ТС2: Разрешение обработки НС21 в ТС2", 284745 );// Разрешение обработки НС21 ТС2
			args.Define( "62_ТС2: Тип реакции на НС21 в ТС2", 67087 );// Тип реакции в ТС2 на НС21
			args.Define( "63_ТС2: Разрешение обработки НС22 в ТС2", 284746 );// Разрешение обработки НС22 ТС2
			args.Define( "64_ТС2: Тип реакции на НС22 в ТС2", 67088 );// Тип реакции в ТС2 на НС22
			args.Define( "65_ТС2: Разрешение обработки НС23 в ТС2", 284747 );// Разрешение обработки НС23 ТС2
			args.Define( "66_ТС2: Тип реакции на НС23 в ТС2", 67089 );// Тип реакции в ТС2 на НС23
			args.Define( "67_ТС2: Разрешение обработки НС24 в ТС2", 284748 );// Разрешение обработки НС24 ТС2
			args.Define( "68_ТС2: Тип реакции на НС24 в ТС2", 67090 );// Тип реакции в ТС2 на НС24
			args.Define( "69_ТС2: Разрешение обработки НС25 в ТС2", 284749 );// Разрешение обработки НС25 ТС2
			args.Define( "70_ТС2: Тип реакции на НС25 в ТС2", 67091 );// Тип реакции в ТС2 на НС25
			args.Define( "71_ТС2: Разрешение обработки НС26 в ТС2", 284750 );// Разрешение обработки НС26 ТС2
			args.Define( "72_ТС2: Тип реакции на НС26 в ТС2", 67092 );// Тип реакции в ТС2 на НС26
			args.Define( "73_ТС2: Разрешение обработки НС27 в ТС2", 284751 );// Разрешение обработки НС27 ТС2
			args.Define( "74_ТС2: Тип реакции на НС27 в ТС2", 67093 );// Тип реакции в ТС2 на НС27
			args.Define( "75_ТС2: Разрешение обработки НС28 в ТС2", 284752 );// Разрешение обработки НС28 ТС2
			args.Define( "76_ТС2: Тип реакции на НС28 в ТС2", 67094 );// Тип реакции в ТС2 на НС28
			args.Define( "77_ТС2: Разрешение обработки НС29 в ТС2", 284753 );// Разрешение обработки НС29 ТС2
			args.Define( "78_ТС2: Тип реакции на НС29 в ТС2", 67095 );// Тип реакции в ТС2 на НС29
			args.Define( "79_ТС2: Разрешение обработки НС30 в ТС2", 284754 );// Разрешение обработки НС30 ТС2
			args.Define( "80_ТС2: Тип реакции на НС30 в ТС2", 67096 );// Тип реакции в ТС2 на НС30
			args.Define( "81_ТС2: Разрешение обработки НС31 в ТС2", 284755 );// Разрешение обработки НС31 ТС2
			args.Define( "82_ТС2: Тип реакции на НС31 в ТС2", 67097 );// Тип реакции в ТС2 на НС31
			// ТС2 takes its ТР source-type and water-mass registers from the 66986..67009 groups,
			// using offsets 5, 2, 4 and 3 in the same order as ТС1.
			args.Define( "83_ТС2: Учет ХВ ТР1", 66991 );// Учет массы воды Т1 в подпитке в ТС2
			args.Define( "84_ТС2: Д-к ПТ ТР1", 66988 );// Тип задания температуры подпитки ТС2 Т1
			args.Define( "85_ТС2: tдог ТР1", 67213 );// Температура подпитки в расч. ТС2 Т1
			// The ТС2 limit groups start at 284221, 24 above the ТС1 start, with the same six
			// offsets per ТР.
			args.Define( "86_ТС2: tну ТР1", 284221 );// Нижний предел по температуре подпитки ТС2 Т1
			args.Define( "87_ТС2: tву ТР1", 284222 );// Верхний предел по температуре подпитки ТС2 Т1
			args.Define( "88_ТС2: Д-к ПP ТР1", 66990 );// Тип задания расхода воды в подпитке ТС2 Т1
			args.Define( "89_ТС2: Qдог ТР1", 67215 );// Расход подпитки в расч. ТС2 Т1
			args.Define( "90_ТС2: Qну ТР1", 284225 );// Нижний предел по расходу подпитки ТС2 Т1
			args.Define( "91_ТС2: Qву ТР1", 284226 );// Верхний предел по расходу подпитки ТС2 Т1
			args.Define( "92_ТС2: Д-к ПД ТР1", 66989 );// Тип задания давления подпитки ТС2 Т1
			args.Define( "93_ТС2: Pдог ТР1", 67214 );// Давление подпитки в расч.ТС2 Т1
			args.Define( "94_ТС2: Pну ТР1", 284223 );// Нижний предел по давлению подпитки ТС2 Т1
			args.Define( "95_ТС2: Pву ТР1", 284224 );// Верхний предел по давлению подпитки ТС2 Т1
			args.Define( "96_ТС2: Учет ХВ ТР2", 66997 );// Учет массы воды Т2 в подпитке в ТС2
			args.Define( "97_ТС2: Д-к ПТ ТР2", 66994 );// Тип задания температуры подпитки ТС2 Т2
			args.Define( "98_ТС2: tдог ТР2", 67221 );// Температура подпитки в расч. ТС2 Т2
			args.Define( "99_ТС2: tну ТР2", 284227 );// Нижний предел по температуре подпитки ТС2 Т2
			args.Define( "100_ТС2: tву ТР2", 284228 );// Верхний предел по температуре подпитки ТС2 Т2
			args.Define( "101_ТС2: Д-к ПP ТР2", 66996 );// Тип задания расхода воды в подпитке ТС2 Т2
			args.Define( "102_ТС2: Qдог ТР2", 67223 );// Расход подпитки в расч. ТС2 Т2
			args.Define( "103_ТС2: Qну ТР2", 284231 );// Нижний предел по расходу подпитки ТС2 Т2
			args.Define( "104_ТС2: Qву ТР2", 284232 );// Верхний предел по расходу подпитки ТС2 Т2
			args.Define( "105_ТС2: Д-к ПД ТР2", 66995 );// Тип задания давления подпитки ТС2 Т2
			args.Define( "106_ТС2: Pдог ТР2", 67222 );// Давление подпитки в расч.ТС2 Т2
			args.Define( "107_ТС2: Pну ТР2", 284229 );// Нижний предел по давлению подпитки ТС2 Т2
			args.Define( "108_ТС2: Pву ТР2", 284230 );// Верхний предел по давлению подпитки ТС2 Т2
			args.Define( "109_ТС2: Учет ХВ ТР3", 67003 );// Учет массы воды Т3 в подпитке в ТС2
			args.Define( "110_ТС2: Д-к ПТ ТР3", 67000 );// Тип задания температуры подпитки ТС2 Т3
			args.Define( "111_ТС2: tдог ТР3", 67225 );// Температура подпитки в расч. ТС2 Т3
			args.Define( "112_ТС2: tну ТР3", 284233 );// Нижний предел по температуре подпитки ТС2 Т3
			args.Define( "113_ТС2: tву ТР3", 284234 );// Верхний предел по температуре подпитки ТС2 Т3
			args.Define( "114_ТС2: Д-к ПP ТР3", 67002 );// Тип задания расхода воды в подпитке ТС2 Т3
			args.Define( "115_ТС2: Qдог ТР3", 67227 );// Расход подпитки в расч. ТС2 Т3
			args.Define( "116_ТС2: Qну ТР3", 284237 );// Нижний предел по расходу подпитки ТС2 Т3
			args.Define( "117_ТС2: Qву ТР3", 284238 );// Верхний предел по расходу подпитки ТС2 Т3
			args.Define( "118_ТС2: Д-к ПД ТР3", 67001 );// Тип задания давления подпитки ТС2 Т3
			args.Define( "119_ТС2: Pдог ТР3", 67226 );// Давление подпитки в расч.ТС2 Т3
			args.Define( "120_ТС2: Pну ТР3", 284235 );// Нижний предел по давлению подпитки ТС2 Т3
			args.Define( "121_ТС2: Pву ТР3", 284236 );// Верхний предел по давлению подпитки ТС2 Т3
			args.Define( "122_ТС2: Учет ХВ ТР4", 67009 );// Учет массы воды Т4 в подпитке в ТС2
			args.Define( "123_ТС2: Д-к ПТ ТР4", 67006 );// Тип задания температуры подпитки ТС2 Т4
			args.Define( "124_ТС2: tдог ТР4", 67229 );// Температура подпитки в расч. ТС2 Т4
			args.Define( "125_ТС2: tну ТР4", 284239 );// Нижний предел по температуре подпитки ТС2 Т4
			args.Define( "126_ТС2: tву ТР4", 284240 );// Верхний предел по температуре подпитки ТС2 Т4
			args.Define( "127_ТС2: Д-к ПP ТР4", 67008 );// Тип задания расхода воды в подпитке ТС2 Т4
			args.Define( "128_ТС2: Qдог ТР4", 67231 );// Расход подпитки в расч. ТС2 Т4
			args.Define( "129_ТС2: Qну ТР4", 284243 );// Нижний предел по расходу подпитки ТС2 Т4
			args.Define( "130_ТС2: Qву ТР4", 284244 );// Верхний предел по расходу подпитки ТС2 Т4
			args.Define( "131_ТС2: Д-к ПД ТР4", 67007 );// Тип задания давления подпитки ТС2 Т4
			args.Define( "132_ТС2: Pдог ТР4", 67230 );// Давление подпитки в расч.ТС2 Т4
			args.Define( "133_ТС2: Pну ТР4", 284241 );// Нижний предел по давлению подпитки ТС2 Т4
			args.Define( "134_ТС2: Pву ТР4", 284242 );// Верхний предел по давлению подпитки ТС2 Т4
			// ТС3 uses 67451 for its scheme, the last of the three registers labelled with scheme
			// names above.
			args.Define( "5_ТС3: Схема", 67451 );// Схема ТС3
			args.Define( "6_ТС3: Eдог", 67254 );// Удельная энтальпия
			args.Define( "7_ТС3: Gдог", 67251 );// Расход контрактный
			args.Define( "8_ТС3: Eгв.д", 67257 );// Удельная энтальпия ГВС
			args.Define( "9_ТС3: Учет ХВ", 66952 );// Учет ХВ дистанционно
			args.Define( "10_ТС3: Знач.tхв", 284168 );// Выбор типа датчика температура холодной воды
			args.Define( "11_ТС3: Пер.зима/лето", 67132 );// Автоматический переход зима/лето
			args.Define( "12_ТС3: tхв лето", 70076 );// Температура холодной воды летом
			args.Define( "13_ТС3: tхв зима", 70073 );// Температура холодной воды зимой
			args.Define( "14_ТС3: Конст", 70067 );// Режим дистанционного управления схемой УУ
			args.Define( "15_ТС3: Обсл. ТС", 284164 );// Выбор режима обработки сигнала Откл
			args.Define( "16_ТС3: Счет при", 284165 ); // Условия учета для схемы 10(118)
			args.Define( "17_ТС3: Кпр", 70054 );// Максимально-допустимый расход в обратном потоке по ТС3
			args.Define( "18_ТС3: dtтс", 70055 );// Минимально-допустимая разница температур в ТС3
			// The ТС3 НС registers start at 284756 and 67098, 64 above the ТС1 starts. НС31 of ТС3
			// is therefore 284787 and 67129, the last registers of both blocks.
			args.Define( "19_ТС3: Разрешение обработки НС0 в ТС3", 284756 );// Разрешение обработки НС0 ТС3
			args.Define( "20_ТС3: Тип реакции на НС0 в ТС3", 67098 );// Тип реакции в ТС3 на НС0
			args.Define( "21_ТС3: Разрешение обработки НС1 в ТС3", 284757 );// Разрешение обработки НС1 ТС3
			args.Define( "22_ТС3: Тип реакции на НС1 в ТС3", 67099 );// Тип реакции в ТС3 на НС1
			args.Define( "23_ТС3: Разрешение обработки НС2 в ТС3", 284758 );// Разрешение обработки НС2 ТС3
			args.Define( "24_ТС3: Тип реакции на НС2 в ТС3", 67100 );// Тип реакции в ТС3 на НС2
			args.Define( "25_ТС3: Разрешение обработки НС3 в ТС3", 284759 );// Разрешение обработки НС3 ТС3
			args.Define( "26_ТС3: Тип реакции на НС3 в ТС3", 67101 );// Тип реакции в ТС3 на НС3
			args.Define( "27_ТС3: Разрешение обработки НС4 в ТС3", 284760 );// Разрешение обработки НС4 ТС3
			args.Define( "28_ТС3: Тип реакции на НС4 в ТС3", 67102 );// Тип реакции в ТС3 на НС4
			args.Define( "29_ТС3: Разрешение обработки НС5 в ТС3", 284761 );// Разрешение обработки НС5 ТС3
			args.Define( "30_ТС3: Тип реакции на НС5 в ТС3", 67103 );// Тип реакции в ТС3 на НС5
			args.Define( "31_ТС3: Разрешение обработки НС6 в ТС3", 284762 );// Разрешение обработки НС6 ТС3
			args.Define( "32_ТС3: Тип реакции на НС6 в ТС3", 67104 );// Тип реакции в ТС3 на НС6
			args.Define( "33_ТС3: Разрешение обработки НС7 в ТС3", 284763 );// Разрешение обработки НС7 ТС3
			args.Define( "34_ТС3: Тип реакции на НС7 в ТС3", 67105 );// Тип реакции в ТС3 на НС7
			args.Define( "35_ТС3: Разрешение обработки НС8 в ТС3", 284764 );// Разрешение обработки НС8 ТС3
			args.Define( "36_ТС3: Тип реакции на НС8 в ТС3", 67106 );// Тип реакции в ТС3 на НС8
			args.Define( "37_ТС3: Разрешение обработки НС9 в ТС3", 284765 );// Разрешение обработки НС9 ТС3
			args.Define( "38_ТС3: Тип реакции на НС9 в ТС3", 67107 );// Тип реакции в ТС3 на НС9
			args.Define( "39_ТС3: Разрешение обработки НС10 в ТС3", 284766 );// Разрешение обработки НС10 ТС3
			args.Define( "40_ТС3: Тип реакции на НС10 в ТС3", 67108 );// Тип реакции в ТС3 на НС10
			args.Define( "41_ТС3: Разрешение обработки НС11 в ТС3", 284767 );// Разрешение обработки НС11 ТС3
			args.Define( "42_ТС3: Тип реакции на НС11 в ТС3", 67109 );// Тип реакции в ТС3 на НС11
			args.Define( "43_ТС3: Разрешение обработки НС12 в ТС3", 284768 );// Разрешение обработки НС12 ТС3
			args.Define( "44_ТС3: Тип реакции на НС12 в ТС3", 67110 );// Тип реакции в ТС3 на НС12
			args.Define( "45_ТС3: Разрешение обработки НС13 в ТС3", 284769 );// Разрешение обработки НС13 ТС3
			args.Define( "46_ТС3: Тип реакции на НС13 в ТС3", 67111 );// Тип реакции в ТС3 на НС13
			args.Define( "47_ТС3: Разрешение обработки НС14 в ТС3", 284770 );// Разрешение обработки НС14 ТС3
			args.Define( "48_ТС3: Тип реакции на НС14 в ТС3", 67112 );// Тип реакции в ТС3 на НС14
			args.Define( "49_ТС3: Разрешение обработки НС15 в ТС3", 284771 );// Разрешение обработки НС15 ТС3
			args.Define( "50_ТС3: Тип реакции на НС15 в ТС3", 67113 );// Тип реакции в ТС3 на НС15
			args.Define( "51_ТС3: Разрешение обработки НС16 в ТС3", 284772 );// Разрешение обработки НС16 ТС3
			args.Define( "52_ТС3: Тип реакции на НС16 в ТС3", 67114 );// Тип реакции в ТС3 на НС16
			args.Define( "53_ТС3: Разрешение обработки НС17 в ТС3", 284773 );// Разрешение обработки НС17 ТС3
			args.Define( "54_ТС3: Тип реакции на НС17 в ТС3", 67115 );// Тип реакции в ТС3 на НС17
			args.Define( "55_ТС3: Разрешение обработки НС18 в ТС3", 284774 );// Разрешение обработки НС18 ТС3
			args.Define( "56_ТС3: Тип реакции на НС18 в ТС3", 67116 );// Тип реакции в ТС3 на НС18
			args.Define( "57_ТС3: Разрешение обработки НС19 в ТС3", 284775 );// Разрешение обработки НС19 ТС3
			args.Define( "58_ТС3: Тип реакции на НС19 в ТС3", 67117 );// Тип реакции в ТС3 на НС19
			args.Define( "59_ТС3: Разрешение обработки НС20 в ТС3", 284776 );// Разрешение обработки НС20 ТС3
			args.Define( "60_ТС3: Тип реакции на НС20 в ТС3", 67118 );// Тип реакции в ТС3 на НС20
			args.Define( "61_ТС3: Разрешение обработки НС21 в ТС3", 284777 );// Разрешение обработки НС21 ТС3
			args.Define( "62_ТС3: Тип реакции на НС21 в ТС3", 67119 );// Тип реакции в ТС3 на НС21
			args.Define( "63_ТС3: Разрешение обработки НС22 в ТС3", 284778 );// Разрешение обработки НС22 ТС3
			args.Define( "64_ТС3: Тип реакции на НС22 в ТС3", 67120 );// Тип реакции в ТС3 на НС22
			args.Define( "65_ТС3: Разрешение обработки НС23 в ТС3", 284779 );// Разрешение обработки НС23 ТС3
			args.Define( "66_ТС3: Тип реакции на НС23 в ТС3", 67121 );// Тип реакции в ТС3 на НС23
			args.Define( "67_ТС3: Разрешение обработки НС24 в ТС3", 284780 );// Разрешение обработки НС24 ТС3
			args.Define( "68_ТС3: Тип реакции на НС24 в ТС3", 67122 );// Тип реакции в ТС3 на НС24
			args.Define( "69_ТС3: Разрешение обработки НС25 в ТС3", 284781 );// Разрешение обработки НС25 ТС3
			args.Define( "70_ТС3: Тип реакции на НС25 в ТС3", 67123 );// Тип реакции в ТС3 на НС25
			args.Define( "71_ТС3: Разрешение обработки НС26 в ТС3", 284782 );// Разрешение обработки НС26 ТС3
			args.Define( "72_ТС3: Тип реакции на НС26 в ТС3", 67124 );// Тип реакции в ТС3 на НС26
			args.Define( "73_ТС3: Разрешение обработки НС27 в ТС3", 284783 );// Разрешение обработки НС27 ТС3
			args.Define( "74_ТС3: Тип реакции на НС27 в ТС3", 67125 );// Тип реакции в ТС3 на НС27
			args.Define( "75_ТС3: Разрешение обработки НС28 в ТС3", 284784 );// Разрешение обработки НС28 ТС3
			args.Define( "76_ТС3: Тип реакции на НС28 в ТС3", 67126 );// Тип реакции в ТС3 на НС28
			args.Define( "77_ТС3: Разрешение обработки НС29 в ТС3", 284785 );// Разрешение обработки НС29 ТС3
			args.Define( "78_ТС3: Тип реакции на НС29 в ТС3", 67127 );// Тип реакции в ТС3 на НС29
			args.Define( "79_ТС3: Разрешение обработки НС30 в ТС3", 284786 );// Разрешение обработки НС30 ТС3
			args.Define( "80_ТС3: Тип реакции на НС30 в ТС3", 67128 );// Тип реакции в ТС3 на НС30
			args.Define( "81_ТС3: Разрешение обработки НС31 в ТС3", 284787 );// Разрешение обработки НС31 ТС3
			args.Define( "82_ТС3: Тип реакции на НС31 в ТС3", 67129 );// Тип реакции в ТС3 на НС31
			// The ТС3 ТР groups take their registers from 67010..67033, again at offsets 5, 2, 4
			// and 3 of each six-register group.
			args.Define( "83_ТС3: Учет ХВ ТР1", 67015 );// Учет массы воды Т1 в подпитке в ТС3
			args.Define( "84_ТС3: Д-к ПТ ТР1", 67012 );// Тип задания температуры подпитки ТС3 Т1
			args.Define( "85_ТС3: tдог ТР1", 67233 );// Температура подпитки в расч. ТС3 Т1
			// The ТС3 limit groups start at 284245, another 24 above ТС2, so ТР4 ends at 284268.
			args.Define( "86_ТС3: tну ТР1", 284245 );// Нижний предел по температуре подпитки ТС3 Т1
			args.Define( "87_ТС3: tву ТР1", 284246 );// Верхний предел по температуре подпитки ТС3 Т1
			args.Define( "88_ТС3: Д-к ПP ТР1", 67014 );// Тип задания расхода воды в подпитке ТС3 Т1
			args.Define( "89_ТС3: Qдог ТР1", 67235 );// Расход подпитки в расч. ТС3 Т1
			args.Define( "90_ТС3: Qну ТР1", 284249 );// Нижний предел по расходу подпитки ТС3 Т1
			args.Define( "91_ТС3: Qву ТР1", 284250 );// Верхний предел по расходу подпитки ТС3 Т1
			args.Define( "92_ТС3: Д-к ПД ТР1", 67013 );// Тип задания давления подпитки ТС3 Т1
			args.Define( "93_ТС3: Pдог ТР1", 67234 );// Давление подпитки в расч.ТС3 Т1
			args.Define( "94_ТС3: Pну ТР1", 284247 );// Нижний предел по давлению подпитки ТС3 Т1
			args.Define( "95_ТС3: Pву ТР1", 284248 );// Верхний предел по давлению подпитки ТС3 Т1
			args.Define( "96_ТС3: Учет ХВ ТР2", 67021 );// Учет массы воды Т2 в подпитке в ТС3
			args.Define( "97_ТС3: Д-к ПТ ТР2", 67018 );// Тип задания температуры подпитки ТС3 Т2
			args.Define( "98_ТС3: tдог ТР2", 67237 );// Температура подпитки в расч. ТС3 Т2
			args.Define( "99_ТС3: tну ТР2", 284251 );// Нижний предел по температуре подпитки ТС3 Т2
			args.Define( "100_ТС3: tву ТР2", 284252 );// Верхний предел по температуре подпитки ТС3 Т2
			args.Define( "101_ТС3: Д-к ПP ТР2", 67020 );// Тип задания расхода воды в подпитке ТС3 Т2
			args.Define( "102_ТС3: Qдог ТР2", 67239 );// Расход подпитки в расч. ТС3 Т2
			args.Define( "103_ТС3: Qну ТР2", 284255 );// Нижний предел по расходу подпитки ТС3 Т2
			args.Define( "104_ТС3: Qву ТР2", 284256 );// Верхний предел по расходу подпитки ТС3 Т2
			args.Define( "105_ТС3: Д-к ПД ТР2", 67019 );// Тип задания давления подпитки ТС3 Т2
			args.Define( "106_ТС3: Pдог ТР2", 67238 );// Давление подпитки в расч.ТС3 Т2
			args.Define( "107_ТС3: Pну ТР2", 284253 );// Нижний предел по давлению подпитки ТС3 Т2
			args.Define( "108_ТС3: Pву ТР2", 284254 );// Верхний предел по давлению подпитки ТС3 Т2
			args.Define( "109_ТС3: Учет ХВ ТР3", 67027 );// Учет массы воды Т3 в подпитке в ТС3
			args.Define( "110_ТС3: Д-к ПТ ТР3", 67024 );// Тип задания температуры подпитки ТС3 Т3
			args.Define( "111_ТС3: tдог ТР3", 67241 );// Температура подпитки в расч. ТС3 Т3
			args.Define( "112_ТС3: tну ТР3", 284257 );// Нижний предел по температуре подпитки ТС3 Т3
			args.Define( "113_ТС3: tву ТР3", 284258 );// Верхний предел по температуре подпитки ТС3 Т3
			args.Define( "114_ТС3: Д-к ПP ТР3", 67026 );// Тип задания расхода воды в подпитке ТС3 Т3
			args.Define( "115_ТС3: Qдог ТР3", 67243 );// Расход подпитки в расч. ТС3 Т3
			args.Define( "116_ТС3: Qну ТР3", 284261 );// Нижний предел по расходу подпитки ТС3 Т3
			args.Define( "117_ТС3: Qву ТР3", 284262 );// Верхний предел по расходу подпитки ТС3 Т3
			args.Define( "118_ТС3: Д-к ПД ТР3", 67025 );// Тип задания давления подпитки ТС3 Т3
			args.Define( "119_ТС3: Pдог ТР3", 67242 );// Давление подпитки в расч.ТС3 Т3
			args.Define( "120_ТС3: Pну ТР3", 284259 );// Нижний предел по давлению подпитки ТС3 Т3
			args.Define( "121_ТС3: Pву ТР3", 284260 );// Верхний предел по давлению подпитки ТС3 Т3
			args.Define( "122_ТС3: Учет ХВ ТР4", 67033 );// Учет массы воды Т4 в подпитке в ТС3
			args.Define( "123_ТС3: Д-к ПТ ТР4", 67030 );// Тип задания температуры подпитки ТС3 Т4
			args.Define( "124_ТС3: tдог ТР4", 67245 );// Температура подпитки в расч. ТС3 Т4
			args.Define( "125_ТС3: tну ТР4", 284263 );// Нижний предел по температуре подпитки ТС3 Т4
			args.Define( "126_ТС3: tву ТР4", 284264 );// Верхний предел по температуре подпитки ТС3 Т4
			args.Define( "127_ТС3: Д-к ПP ТР4", 67032 );// Тип задания расхода воды в подпитке ТС3 Т4
			args.Define( "128_ТС3: Qдог ТР4", 67247 );// Расход подпитки в расч. ТС3 Т4
			args.Define( "129_ТС3: Qну ТР4", 284267 );// Нижний предел по расходу подпитки ТС3 Т4
			args.Define( "130_ТС3: Qву ТР4", 284268 );// Верхний предел по расходу подпитки ТС3 Т4
			args.Define( "131_ТС3: Д-к ПД ТР4", 67031 );// Тип задания давления подпитки ТС3 Т4
			args.Define( "132_ТС3: Pдог ТР4", 67246 );// Давление подпитки в расч.ТС3 Т4
			args.Define( "133_ТС3: Pну ТР4", 284265 );// Нижний предел по давлению подпитки ТС3 Т4
			args.Define( "134_ТС3: Pву ТР4", 284266 );// Верхний предел по давлению подпитки ТС3 Т4
			// Entries 135..143 are device-wide again. ПТn uses 66884 + 4(n − 1), the third
			// register of each sensor group labelled above.
			args.Define( "135: Тип НСХ ПТ1", 66884 );// Тип НСХ ПТ1
			args.Define( "136: Тип НСХ ПТ2", 66888 );// Тип НСХ ПТ2
			args.Define( "137: Тип НСХ ПТ3", 66892 );// Тип НСХ ПТ3
			args.Define( "138: Тип НСХ ПТ4", 66896 );// Тип НСХ ПТ4
			args.Define( "139: Тип НСХ ПТ5", 66900 );// Тип НСХ ПТ5
			args.Define( "140: Тип НСХ ПТ6", 66904 );// Тип НСХ ПТ6
			args.Define( "141: Тип НСХ ПТ7", 66908 );// Тип НСХ ПТ7
			args.Define( "142: Тип НСХ ПТ8", 66912 );// Тип НСХ ПТ8
			args.Define( "143: Тип НСХ ПТ9", 66916 );// Тип НСХ ПТ9
			// Each flow transducer ПРn has four entries: KP at 70056 + (n − 1), Qвн at 284180 +
			// 2(n − 1), Qнн one register below Qвн, and Qотс at 284269 + (n − 1). ПР9 therefore
			// uses 70064, 284196, 284195 and 284277.
			args.Define( "144: KP ПР1", 70056 );// KP ПР1
			args.Define( "145: Qвн ПР1", 284180 );// Qвн ПР1
			args.Define( "146: Qнн ПР1", 284179 );// Qнн ПР1
			args.Define( "147: Qотс ПР1", 284269 );// Qотс ПР1
			args.Define( "148: KP ПР2", 70057 );// KP ПР2
			args.Define( "149: Qвн ПР2", 284182 );// Qвн ПР2
			args.Define( "150: Qнн ПР2", 284181 );// Qнн ПР2
			args.Define( "151: Qотс ПР2", 284270 );// Qотс ПР2
			args.Define( "152: KP ПР3", 70058 );// KP ПР3
			args.Define( "153: Qвн ПР3", 284184 );// Qвн ПР3
			args.Define( "154: Qнн ПР3", 284183 );// Qнн ПР3
			args.Define( "155: Qотс ПР3", 284271 );// Qотс ПР3
			args.Define( "156: KP ПР4", 70059 );// KP ПР4
			args.Define( "157: Qвн ПР4", 284186 );// Qвн ПР4
			args.Define( "158: Qнн ПР4", 284185 );// Qнн ПР4
			args.Define( "159: Qотс ПР4", 284272 );// Qотс ПР4
			args.Define( "160: KP ПР5", 70060 );// KP ПР5
			args.Define( "161: Qвн ПР5", 284188 );// Qвн ПР5
			args.Define( "162: Qнн ПР5", 284187 );// Qнн ПР5
			args.Define( "163: Qотс ПР5", 284273 );// Qотс ПР5
			args.Define( "164: KP ПР6", 70061 );// KP ПР6
			args.Define( "165: Qвн ПР6", 284190 );// Qвн ПР6
			args.Define( "166: Qнн ПР6", 284189 );// Qнн ПР6
			args.Define( "167: Qотс ПР6", 284274 );// Qотс ПР6
			args.Define( "168: KP ПР7", 70062 );// KP ПР7
			args.Define( "169: Qвн ПР7", 284192 );// Qвн ПР7
			args.Define( "170: Qнн ПР7", 284191 );// Qнн ПР7
			args.Define( "171: Qотс ПР7", 284275 );// Qотс ПР7
			args.Define( "172: KP ПР8", 70063 );// KP ПР8
			args.Define( "173: Qвн ПР8", 284194 );// Qвн ПР8
			args.Define( "174: Qнн ПР8", 284193 );// Qнн ПР8
			args.Define( "175: Qотс ПР8", 284276 );// Qотс ПР8
			args.Define( "176: KP ПР9", 70064 );// KP ПР9
			args.Define( "177: Qвн ПР9", 284196 );// Qвн ПР9
			args.Define( "178: Qнн ПР9", 284195 );// Qнн ПР9
			args.Define( "179: Qотс ПР9", 284277 );// Qотс ПР9
			// The ПДn ranges use 66859 + 4(n − 1) for current and the next register for pressure,
			// the same registers that carry the range labels above.
			args.Define( "180: Диап.I ПД1", 66859 );// Диап.I ПД1
			args.Define( "181: Диап.P ПД1", 66860 );// Диап.P ПД1
			args.Define( "182: Диап.I ПД2", 66863 );// Диап.I ПД2
			args.Define( "183: Диап.P ПД2", 66864 );// Диап.P ПД2
			args.Define( "184: Диап.I ПД3", 66867 );// Диап.I ПД3
			args.Define( "185: Диап.P ПД3", 66868 );// Диап.P ПД3
			args.Define( "186: Диап.I ПД4", 66871 );// Диап.I ПД4
			args.Define( "187: Диап.P ПД4", 66872 );// Диап.P ПД4
			args.Define( "188: Диап.I ПД5", 66875 );// Диап.I ПД5
			args.Define( "189: Диап.P ПД5", 66876 );// Диап.P ПД5
			args.Define( "190: Диап.I ПД6", 66879 );// Диап.I ПД6
			args.Define( "191: Диап.P ПД6", 66880 );// Диап.P ПД6
			// Pнн and Pвн for ПДn are 284278 + 2(n − 1) and the register after it, so ПД6 ends the
			// listing at 284289.
			args.Define( "192: Pнн ПД1", 284278 );// Pнн ПД1
			args.Define( "193: Pвн ПД1", 284279 );// Pвн ПД1
			args.Define( "194: Pнн ПД2", 284280 );// Pнн ПД2
			args.Define( "195: Pвн ПД2", 284281 );// Pвн ПД2
			args.Define( "196: Pнн ПД3", 284282 );// Pнн ПД3
			args.Define( "197: Pвн ПД3", 284283 );// Pвн ПД3
			args.Define( "198: Pнн ПД4", 284284 );// Pнн ПД4
			args.Define( "199: Pвн ПД4", 284285 );// Pвн ПД4
			args.Define( "200: Pнн ПД5", 284286 );// Pнн ПД5
			args.Define( "201: Pвн ПД5", 284287 );// Pвн ПД5
			args.Define( "202: Pнн ПД6", 284288 );// Pнн ПД6
			args.Define( "203: Pвн ПД6", 284289 );// Pвн ПД6
			#endregion
		}
	}
}
