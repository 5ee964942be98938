/*
 * Describes one metering device type to the surrounding framework. The constructor registers its
 * connection types, register maps, settings, one measure system with seven channels, its archive
 * and journal tables and its event groups, and the overridden hooks then do the per-device work.
 * Setting responses are parsed into EquipSettingsInfo, whose integer slots 1 to 10
 * OnCheckEquipSettings then validates. OnDefineTable builds each table's field list from measure
 * params it looks up by the string names given in the constructor. OnMakePresentRowBegin fills a
 * row's derived fields from raw fields added there, and OnGetEquipEvents and OnGetEquipGroupValues
 * turn the status words behind the three event groups into numbered events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data{
/// <summary>
/// Sealed device description whose whole static layout is fixed in the constructor and whose
/// behavior is adjusted only through the overrides below, so every name string used by the
/// overrides must match one defined in the constructor.
/// </summary>
public sealed class EquipTypeInfo_TSRV_025: EquipTypeInfoGallezaModbus
{
	/// <summary>
	/// The base constructor runs first, and everything after it fills inherited properties and
	/// registries. Order matters in places: the event groups near the end look up params by name,
	/// so those params must already be defined.
	/// </summary>
	internal EquipTypeInfo_TSRV_025( EquipTypeInfoSettings settings) : base( settings)
	{
		Capability= EquipTypeCapabilityEnum.Params| EquipTypeCapabilityEnum.Archives;
		DriverFileName="Tsrv025.dll";
		SetConnectionType( ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
		SetConnectionType( ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
		AllowProtocolMerge=true;
		DataBufferSize=236;
		// A map with a single key, 4, holding 36 register addresses in ascending order from 32818
		// to 33066, mostly four apart; none of them falls inside a key-4 range of
		// NotExistRegisters below.
		Group4Registers= new ReadOnlyDictionary<int,int[]>( new Dictionary<int,int[]>
		{
			{4,new []
				{
					32818,32822,32826,32830,32834,32838,32854,32858,32862,32866,
					32870,32874,32890,32908,32912,32916,32920,32924,32928,32948,
					32954,32988,32992,32996,33000,33004,33008,33012,33016,33020,
					33024,33028,33032,33058,33062,33066
				}
			}
		});
		// Address ranges per key, 17 for key 3 and 15 for key 4, each list sorted ascending with
		// no overlaps; the same key 4 as in Group4Registers appears here.
		NotExistRegisters= new ReadOnlyDictionary<int,Range<int>[]>( new Dictionary<int,Range<int>[]>
		{
			{3,new []
				{
					new Range<int>(96,127),new Range<int>(274,275),new Range<int>(1004,1005),new Range<int>(1044,16383),new Range<int>(16402,16415),
					new Range<int>(16533,16544),new Range<int>(16721,16726),new Range<int>(16815,32767),new Range<int>(32792,32831),
					new Range<int>(32844,32847),new Range<int>(32852,32855),new Range<int>(32860,32863),new Range<int>(32868,32871),
					new Range<int>(32900,49151),new Range<int>(49260,49407),new Range<int>(49620,49643),new Range<int>(49668,49679)
				}
			},
			{4,new []
				{
					new Range<int>(20,31),new Range<int>(83,16383),new Range<int>(16388,16389),new Range<int>(16393,16399),
					new Range<int>(16421,16432),new Range<int>(16451,32769),new Range<int>(32792,32817),new Range<int>(32894,32895),
					new Range<int>(32952,32953),new Range<int>(32958,32959),new Range<int>(32976,32987),new Range<int>(33070,49151),
					new Range<int>(49200,49279),new Range<int>(49442,49453),new Range<int>(49502,49513),
				}
			},
		});

		//Параметры и уставки
		// Версия прибора
		DefineSettings(new EquipSettingParam(66202,EquipSettingParamPurposeEnum.All,null,"Version","Версия прибора",EquipSettingParamValueTypeEnum.List))
			.values.Add("Galleza 76.90.01.00","76.90.01.xx");
		// Серийный номер прибора
		DefineSettings(new EquipSettingParam(65296,EquipSettingParamPurposeEnum.All,null,"SerialNumber","Заводской номер прибора"));
		// Единицы измерения прибора
		DefineSettings(new EquipSettingParam(66201,EquipSettingParamPurposeEnum.All,null,"","Единицы измерения"));
		// Единицы измерения прибора: тепло
		var unitCode1= DefineSettings(new EquipSettingParam(0,EquipSettingParamPurposeEnum.None,null,"UnitCode1","Единицы измерения тепла",EquipSettingParamValueTypeEnum.List));
		// These eight unit settings carry register ID 0 and purpose None; they get their values by
		// splitting the single 66201 response in OnProcessEquipSettingResponses, which adds 1 to
		// each reported code, so a reported 0 selects key "1" (Гкал) and a reported 2 selects "3"
		// (МВт*ч).
		unitCode1.values.Add("1","Гкал");unitCode1.values.Add("2","ГДж");unitCode1.values.Add("3","МВт*ч");
		// Единицы измерения прибора: масса
		var unitCode2= DefineSettings(new EquipSettingParam(0,EquipSettingParamPurposeEnum.None,null,"UnitCode2","Единицы измерения массы",EquipSettingParamValueTypeEnum.List));
		unitCode2.values.Add("1","т");unitCode2.values.Add("2","кг");
		// Единицы измерения прибора: объем
		var unitCode3= DefineSettings(new EquipSettingParam(0,EquipSettingParamPurposeEnum.None,null,"UnitCode3","Единицы измерения объема",EquipSettingParamValueTypeEnum.List));
		unitCode3.values.Add("1","м3");unitCode3.values.Add("2","л");
		// Единицы измерения прибора: давление
		var unitCode4= DefineSettings(new EquipSettingParam(0,EquipSettingParamPurposeEnum.None,null,"UnitCode4","Единицы измерения давления",EquipSettingParamValueTypeEnum.List));
		// Four keys here, so reported pressure codes 0 to 3 land on them after the +1 shift; a
		// reported 3 is stored as 4 and selects кПа.
		unitCode4.values.Add("1","МПа");unitCode4.values.Add("2","кгс/см2");unitCode4.values.Add("3","бар");unitCode4.values.Add("4","кПа");
		// Единицы измерения прибора: массовый расход
		var unitCode5= DefineSettings(new EquipSettingParam(0,EquipSettingParamPurposeEnum.None,null,"UnitCode5","Единицы измерения массового расхода",EquipSettingParamValueTypeEnum.List));
		unitCode5.values.Add("1","т/ч");unitCode5.values.Add("2","кг/ч");
		// Единицы измерения прибора: расход
		var unitCode6= DefineSettings(new EquipSettingParam(0,EquipSettingParamPurposeEnum.None,null,"UnitCode6","Единицы измерения расхода",EquipSettingParamValueTypeEnum.List));
		unitCode6.values.Add("1","м3/ч");unitCode6.values.Add("2","л/мин");
		// Единицы измерения прибора: тепловая мощность
		var unitCode7= DefineSettings(new EquipSettingParam(0,EquipSettingParamPurposeEnum.None,null,"UnitCode7","Единицы измерения тепловой мощности",EquipSettingParamValueTypeEnum.List));
		unitCode7.values.Add("1","Гкал/ч");unitCode7.values.Add("2","ГДж/ч");unitCode7.values.Add("3","МВт");
		// Единицы измерения прибора: константа преобразования
		var unitCode8= DefineSettings(new EquipSettingParam(0,EquipSettingParamPurposeEnum.None,null,"UnitCode8","Единицы измерения константы преобразования",EquipSettingParamValueTypeEnum.List));
		// As with every unit list, OnCheckEquipSettings only requires a value of at least 1 in
		// this slot and does not compare it with the highest key defined here.
		unitCode8.values.Add("1","имп/м3");unitCode8.values.Add("2","имп/л");
		// Контрактные час
		DefineSettings(new EquipSettingParam(64005,EquipSettingParamPurposeEnum.Equip,null,"UnitCode9","Контрактный час"));
		// Контрактные день
		DefineSettings(new EquipSettingParam(64006,EquipSettingParamPurposeEnum.Equip,null,"UnitCode10","Контрактный день"));
		// Контрольная сумма ПО
		DefineSettings(new EquipSettingParam(65913,EquipSettingParamPurposeEnum.Equip,null,"CrcSoftware","Контрольная сумма ПО"))
			.ReadOnly=true;
		// Контрольная сумма базы текущая
		DefineSettings(new EquipSettingParam(65188,EquipSettingParamPurposeEnum.Equip,null,"CrcSettings","Контрольная сумма базы текущая"))
			.ReadOnly=true;
		// Контрольная сумма базы сохраненная
		DefineSettings(new EquipSettingParam(65043,EquipSettingParamPurposeEnum.Equip,null,"CrcSettings2","Контрольная сумма базы сохраненная"))
			.ReadOnly=true;

		//Средства измерения
		SchemeSystemType= SchemeSystemTypeEnum.SO| SchemeSystemTypeEnum.GVS| SchemeSystemTypeEnum.HVS| SchemeSystemTypeEnum.PS| SchemeSystemTypeEnum.Refill| SchemeSystemTypeEnum.SV| SchemeSystemTypeEnum.STV;
		// Register IDs per position: the W/M/V "тс" arrays are read with index i-1 by the
		// three-pass loop below and the others by the six-channel loop, so each array length must
		// match its loop bound or construction throws IndexOutOfRangeException.
		int[] paramId_W1_tc_pos={66008,66009,66010},
			paramId_M1_tc_pos={66011,66012,66013},
			paramId_V1_tc_pos={66056,66057,66058},
			paramId_M_pos={66034,66035,66036,66037,66038,66039},
			paramId_V_pos={66040,66041,66042,66043,66044,66045},
			paramId_t_pos={65499,65500,65501,65502,65503,65504},
			paramId_P_pos={65547,65548,65549,65550,65551,65552},
			paramId_Q_pos={66097,66098,66099,66100,66101,66102},
			paramId_F_pos={66091,66092,66093,66094,66095,66096};
		// Device clock parameter, tagged both for reading the time and for setting it.
		DefineMeasureParam(new MeasureParam("Time",65293,CommonParamEnum.DateTime,CommonParamEnum.SetDateTime));
		// Reuses the register IDs 64005 and 64006 of the contract hour and contract day settings
		// defined above.
		DefineMeasureParam(new MeasureParam("ContractTime",64005,CommonParamEnum.ContractTime));
		DefineMeasureParam(new MeasureParam("ContractDay",64006,CommonParamEnum.ContractDay));							//контрактный день
		DefineMeasureParam(new MeasureParam("КСПО",65913,CommonParamEnum.CrcSoftware));				//контрольная сумма ПО
		DefineMeasureParam(new MeasureParam("КС",65188,CommonParamEnum.CrcSettings));					//контрольная сумма базы текущая
		// КС and КС2 are both tagged CrcSettings while pointing at different IDs, 65188 and 65043,
		// the same IDs as the current and saved checksum settings.
		DefineMeasureParam(new MeasureParam("КС2",65043,CommonParamEnum.CrcSettings));
		// The single measure system, number 1; every param and channel defined below is attached
		// to it directly or through a channel.
		MeasureSystem measureSystem= new MeasureSystem(1,"ТС");
		DefineMeasureSystem(measureSystem);
		DefineMeasureParam(new MeasureParam(measureSystem,"tнв",66151,CommonParamEnum.TemperatureOutside));								//температура наружного воздуха
		DefineMeasureParam(new MeasureParam(measureSystem,"Tнар",66002,CommonParamGroupEnum.TimeWork));								//продолжительность нормальной работы
		// Defined without a register ID, like TG3нп, the W totals, СтатусТС, СП and tвз below;
		// OnDefineTable still uses such params as table field sources.
		DefineMeasureParam(new MeasureParam(measureSystem,"TнарГВС",CommonParamEnum.TimeWorkGVS));
		DefineMeasureParam(new MeasureParam(measureSystem,"Tпит",66004,CommonParamEnum.TimeIdlePowerLack));									//продолжительность простоя в связи с исчезновением питания
		DefineMeasureParam(new MeasureParam(measureSystem,"Tотк",66005,CommonParamGroupEnum.TimeIdleSensorFailure));					//продолжительность простоя в связи с отказом ТС
		DefineMeasureParam(new MeasureParam(measureSystem,"Tнс",66006,CommonParamGroupEnum.TimeIdleStatusWord));						//продолжительность простоя в связи с нарушением ТС
		DefineMeasureParam(new MeasureParam(measureSystem,"Tреж",66007,CommonParamEnum.TimeIdleWorkOutRegim));							//продолжительность простоя, работа в нерабочем режиме
		DefineMeasureParam(new MeasureParam(measureSystem,"Tнс1",66028,CommonParamGroupEnum.TimeReverseMoreDirect));					//продолжительность выхода G2 больше КпрG1 за пределы нормы
		DefineMeasureParam(new MeasureParam(measureSystem,"Tнс4",66029,CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));	//продолжительность выхода dt от задан. значения
		DefineMeasureParam(new MeasureParam(measureSystem,"TGнп",66030,CommonParamGroupEnum.TimeGLessGmin));						//суммарная продолжительность ТР с Q<Qотс
		DefineMeasureParam(new MeasureParam(measureSystem,"TGвп",66031,CommonParamGroupEnum.TimeGMoreGmax));						//суммарная продолжительность ТР с Q>Qнн
		DefineMeasureParam(new MeasureParam(measureSystem,"TG3нп",CommonParamEnum.TimeGLessGminGVS));						//суммарная продолжительность G3<-Gотс
		DefineMeasureParam(new MeasureParam(measureSystem,"TG3вп",CommonParamEnum.TimeGMoreGmaxGVS));						//суммарная продолжительность G3>ГВ_НН
		DefineMeasureParam(new MeasureParam(measureSystem,"Wраб",CommonParamGroupEnum.ThermalEnergyAtWork));						//потребленное тепло за время работы
		DefineMeasureParam(new MeasureParam(measureSystem,"WGmin",CommonParamGroupEnum.ThermalEnergyAtGLessGmin));					//потребленное тепло за время, когда Q<Qотс
		DefineMeasureParam(new MeasureParam(measureSystem,"WGmax",CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));					//потребленное тепло за время с Q>Qнн
		DefineMeasureParam(new MeasureParam(measureSystem,"Wdt",CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));//потребленное тепло за время, когда dt отклоняется от задан предела
		DefineMeasureParam(new MeasureParam(measureSystem,"Wотк",CommonParamGroupEnum.ThermalEnergyAtSensorFailure));					//потребленное тепло за время отказа ТС
		DefineMeasureParam(new MeasureParam(measureSystem,"Wнс",CommonParamGroupEnum.ThermalEnergyAtStatusWord));						//потребленное тепло за время, когда не работает ТС
		DefineMeasureParam(new MeasureParam(measureSystem,"WG3min",CommonParamEnum.ThermalEnergyAtGLessGminGVS));						//с G3<{-}Gотс
		DefineMeasureParam(new MeasureParam(measureSystem,"WG3max",CommonParamEnum.ThermalEnergyAtGMoreGmaxGVS));						//с G3>ГВ_НН
		DefineMeasureParam(new MeasureParam(measureSystem,"Wпит",CommonParamGroupEnum.ThermalEnergyAtPowerLack));						//потребленное тепло за время простоя
		DefineMeasureParam(new MeasureParam(measureSystem,"Wут",CommonParamEnum.ThermalEnergyAtLeak));
		// The archive field named СтатусТС is added by name only in OnDefineTable, while the
		// derived field Стат is tied to this param and СП is computed from the raw word in
		// OnMakePresentRowBegin.
		DefineMeasureParam(new MeasureParam(measureSystem,"СтатусТС",CommonParamEnum.StatusWord));
		DefineMeasureParam(new MeasureParam(measureSystem,"СП",CommonParamEnum.SchemeConsumption));							//схема потребления
		// НС and Отказы carry register IDs 66246 and 66245, the flag true and HexStringLowAtLeft,
		// and each backs an event group defined further down.
		DefineMeasureParam(new MeasureParam(measureSystem,"НС",66246,true,StatusWordFormatEnum.HexStringLowAtLeft,CommonParamEnum.StatusWord));
		DefineMeasureParam(new MeasureParam(measureSystem,"Отказы",66245,true,StatusWordFormatEnum.HexStringLowAtLeft,CommonParamEnum.StatusWord));
		// Produces the names W1тс to W3тс, M1тс to M3тс and V1тс to V3тс; OnDefineTable rebuilds
		// these exact strings to find them, and M2тс/V2тс also feed the first hot-water pair
		// there.
		for(int i=1;i<=3;i++)
		{
			DefineMeasureParam(new MeasureParam(measureSystem,"W"+ i +"тс",paramId_W1_tc_pos[i-1],CommonParamGroupEnum.ThermalEnergyConsumed));
			DefineMeasureParam(new MeasureParam(measureSystem,"M"+ i +"тс",paramId_M1_tc_pos[i-1],CommonParamGroupEnum.WeightConsumed));
			DefineMeasureParam(new MeasureParam(measureSystem,"V"+ i +"тс",paramId_V1_tc_pos[i-1],CommonParamGroupEnum.VolumeConsumed));
		}
		// One group holds all seven channels.
		MeasureChannelGroup measureChannelGroup= new MeasureChannelGroup();
		DefineMeasureChannelGroup(measureChannelGroup);
		MeasureChannel measureChannel= null;
		// Channels 1 to 6 share the same ten allowed scheme channel types; the variable
		// measureChannel is reused and, after the loop, reassigned to channel 7.
		for(int i=1;i<=6;i++)
		{
			measureChannel= new MeasureChannel(measureChannelGroup,i,string.Format("Канал {0}",i),measureSystem,new[]
			{
				// Схема
				SchemeChannelTypeEnum.SO_in,SchemeChannelTypeEnum.SO_out,SchemeChannelTypeEnum.SO_out_rev,SchemeChannelTypeEnum.GVS_in,
				SchemeChannelTypeEnum.GVS_out,SchemeChannelTypeEnum.Refill,SchemeChannelTypeEnum.HVS,SchemeChannelTypeEnum.STV,
				SchemeChannelTypeEnum.PS,SchemeChannelTypeEnum.Condensat
			});
			DefineMeasureChannel(measureChannel);
			// Names such as M3 or P5 built here are what OnDefineTable concatenates again to look
			// the params up, so the prefixes and numbering must stay in step.
			DefineMeasureParam(new MeasureParam(measureChannel,"M"+ i,paramId_M_pos[i-1],CommonParamEnum.Weight));
			DefineMeasureParam(new MeasureParam(measureChannel,"V"+ i,paramId_V_pos[i-1],CommonParamEnum.Volume));
			// tвз is the only per-channel param given no register ID.
			DefineMeasureParam(new MeasureParam(measureChannel,"tвз"+ i,CommonParamEnum.TemperatureAverage));
			DefineMeasureParam(new MeasureParam(measureChannel,"t"+ i,paramId_t_pos[i-1],CommonParamEnum.Temperature));
			DefineMeasureParam(new MeasureParam(measureChannel,"P"+ i,paramId_P_pos[i-1],CommonParamEnum.Pressure));
			DefineMeasureParam(new MeasureParam(measureChannel,"Q"+ i,paramId_Q_pos[i-1],CommonParamEnum.ExpenseWeight));
			DefineMeasureParam(new MeasureParam(measureChannel,"F"+ i,paramId_F_pos[i-1],CommonParamEnum.ExpenseVolume));
		}

		// Channel 7 allows only three scheme types and holds the cold-water params; string.Format
		// gets no arguments here, so the name is the literal text.
		measureChannel= new MeasureChannel(measureChannelGroup,7,string.Format("Канал ХВ"),measureSystem,new[]
		{
			SchemeChannelTypeEnum.Refill,SchemeChannelTypeEnum.HVS,SchemeChannelTypeEnum.STV
		});
		DefineMeasureChannel(measureChannel);
		// Each cold-water param is tagged with a specific common param plus the generic one, such
		// as TemperatureColdWater and Temperature, unlike the per-channel t and P.
		DefineMeasureParam(new MeasureParam(measureChannel,"tхв",66083,CommonParamEnum.TemperatureColdWater,CommonParamEnum.Temperature));
		DefineMeasureParam(new MeasureParam(measureChannel,"Pхв",66087,CommonParamEnum.PressureColdWater,CommonParamEnum.Pressure));
		

		DefineMeasureParam(new MeasureParam(measureChannel,"tхв.удал",65573,CommonParamEnum.SetDataTemperatureColdWater));						//уставка-температура холодной воды удаленный сигнал
		DefineMeasureParam(new MeasureParam(measureChannel,"Pхв.удал",65575,CommonParamEnum.SetDataPressureColdWater));						//давление холодной воды удаленный сигнал
		DefineMeasureParam(new MeasureParam(measureChannel,"Vхв",66001,CommonParamEnum.VolumeColdWater,CommonParamEnum.Volume));
		DefineMeasureParam(new MeasureParam(measureChannel,"Qхв",66090,CommonParamEnum.ExpenseVolumeColdWater,CommonParamEnum.ExpenseVolume));
		// События
		DefineEquipEventGroup(MeasureParams["СтатусТС"],new EquipEventGroup("СтатусТС",BitNumberStyleEnum.BitNumber));
		DefineEquipEventGroup(MeasureParams["Отказы"],new EquipEventGroup("Отказы",BitNumberStyleEnum.BitNumber));
		DefineEquipEventGroup(MeasureParams["НС"],new EquipEventGroup("НС",BitNumberStyleEnum.BitNumberPlusOne));
		// Архивы
		DefineTable(new TableInfo(66204,TableKeyTypeEnum.Time,true,ArchiveTypeEnum.Hour,1440,451));
		DefineTable(new TableInfo(66205,TableKeyTypeEnum.Time,true,ArchiveTypeEnum.Day,366,502));
		DefineTable(new TableInfo(71663,TableKeyTypeEnum.Time,true,ArchiveTypeEnum.Month,96,451), Tables[66204]);
		// Three hour/day/month triples follow, each with its hourly table defined first, because
		// the day and month entries fetch it from Tables by ID.
		DefineTable(new TableInfo(66206,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Hour,1488,0));
		DefineTable(new TableInfo(66209,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Day,366,0), Tables[66206]);
		DefineTable(new TableInfo(66212,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Month,96,0), Tables[66206]);
		DefineTable(new TableInfo(66207,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Hour,1488,0));
		DefineTable(new TableInfo(66210,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Day,366,0), Tables[66207]);
		DefineTable(new TableInfo(66213,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Month,96,0), Tables[66207]);
		DefineTable(new TableInfo(66208,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Hour,1488,0));
		DefineTable(new TableInfo(66211,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Day,366,0), Tables[66208]);
		DefineTable(new TableInfo(66214,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Month,96,0), Tables[66208]);
		// Таблица параметров
		DefineTable(new TableInfo(66244,TableKeyTypeEnum.Time,false,ArchiveTypeEnum.Day,366,0));
		// Журнал событий
		DefineTable(new TableInfo(66215,TableKeyTypeEnum.Index,false,ArchiveTypeEnum.None,0,0));	// журнал событий прибора
		// Journal tables are keyed by index rather than time, with ArchiveTypeEnum.None and both
		// sizes 0; OnDefineTable has no case for 66215 to 66219, so it adds no fields for them.
		DefineTable(new TableInfo(66216,TableKeyTypeEnum.Index,false,ArchiveTypeEnum.None,0,0));	// журнал событий параметр 1
		DefineTable(new TableInfo(66217,TableKeyTypeEnum.Index,false,ArchiveTypeEnum.None,0,0));	// журнал событий параметр 2
		DefineTable(new TableInfo(66218,TableKeyTypeEnum.Index,false,ArchiveTypeEnum.None,0,0));	// журнал событий - состояния по теплумощности на контроль
		DefineTable(new TableInfo(66219,TableKeyTypeEnum.Index,false,ArchiveTypeEnum.None,0,0));	// журнал событий - состояния по фактической теплоемкости на контроль
		AlgorithmCalcLengthArchiveRow=0;
		StageLengthArray=new []{241,143,67,51};

		// Алгоритм идентификации версии прибора и серийного номера

		// Версия прибора
		VersionAlgorithm=  EquipTypeCategoryEnum.Modbus;
		// Version and serial number are both read by the Modbus algorithm, at two-element
		// positions that differ only in the second element.
		VersionPositions= new []{0xFF,0x0000};
		// Серийный номер прибора
		SerialNumberAlgorithm=EquipTypeCategoryEnum.Modbus;
		SerialNumberPositions= new []{0xFF,0x0001};
	}
	/// <summary>
	/// Maps a version string to a group: the parts from GetVersionParts must start with 76, 90 and
	/// 1 for group 0, while a null result or any other leading parts give -1, which
	/// OnCheckEquipSettings turns into NoVersion.
	/// </summary>
	protected override int OnGetVersionGroup( string version)
	{
		var verParts= GetVersionParts( version,2,3);
		// The null check comes first so that indexing never runs on a failed parse.
		if( verParts!=null && verParts[0]==76 && verParts[1]==90 && verParts[2]==1)
			return 0;
		return -1;
	}
	/// <summary>
	/// Each failing check ORs its flag into the result, which starts as Ok, so a version problem
	/// and a settings problem can be reported together.
	/// </summary>
	protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,EquipSettingsCheckReasonEnum checkReason)
	{
		var ret= EquipSettingsCheckResultEnum.Ok;

		// Проверка ЕИ
		if( OnGetVersionGroup(equipSettings.Version)==-1)
			ret|= EquipSettingsCheckResultEnum.NoVersion;
		// Slots 1 to 8 hold unit codes stored as device code plus one, so a reported 0 is stored
		// as 1 and passes; the first slot below 1 sets NoSettings and ends the loop, since further
		// hits would set the same flag.
		for( int i= 1; i<=8; ++i)
		{ 
			if( equipSettings[i]<1)
			{
				ret|= EquipSettingsCheckResultEnum.NoSettings;
				break;
			}
		}
		// Contract hour must be 0 to 23 and contract day 1 to 28; for example a day of 31 adds
		// NoSettings even when all unit slots and the hour are valid.
		if( equipSettings[9]<0 || equipSettings[9]>23)
			ret|= EquipSettingsCheckResultEnum.NoSettings;
		if( equipSettings[10]<1 || equipSettings[10]>28)
			ret|= EquipSettingsCheckResultEnum.NoSettings;

		return ret;
	}
	/// <summary>
	/// Copies each settings response into esProcessInfo, choosing the target by the response
	/// ParamId; IDs not listed are ignored, and only the first parsed value of each response is
	/// used.
	/// </summary>
	protected override void OnProcessEquipSettingResponses( Data.EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
	{
		foreach( var response in responses)
		{
			// Parsing happens before the switch, so responses whose ID is then ignored are parsed
			// too.
			var respData= ResponseData.Parse(response);

			switch( response.ParamId)
			{
				case 66202:	// Версия прибора
					// Stored under the setting name Version defined in the constructor.
					esProcessInfo.EquipSettingsInfo["Version"]= respData.Values[0];
					break;
				case 65296: // Серийный номер прибора
					// The serial number goes to TempData rather than to the settings themselves,
					// unlike the version and checksums.
					esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"]= respData.Values[0];
					break;
				case 66201: // Единицы измерения
				{
					// One comma-separated response carries all unit codes; entry k goes to integer
					// slot k+1 as code plus one, so "0,1,,3" stores 1 in slot 1 and 2 in slot 2,
					// leaves slot 3 untouched and stores 4 in slot 4. int.Parse throws
					// FormatException on a non-numeric entry.
					var unitsStr= respData.Values[0].Split(',');				
					for( int i=0; i<unitsStr.Length; ++i)
					{
						if( !unitsStr[i].IsNullOrWhiteSpace())
							esProcessInfo.EquipSettingsInfo[i+1]= int.Parse(unitsStr[i])+1;
					}
					break;
				}
				case 64005: // Контрактный час
					// Stored as reported, without the +1 shift of the unit codes, which is why
					// OnCheckEquipSettings accepts 0 for the hour.
					esProcessInfo.EquipSettingsInfo[9]= int.Parse(respData.Values[0]);
					break;
				case 64006: // Контрактный день
					esProcessInfo.EquipSettingsInfo[10]= int.Parse(respData.Values[0]);
					break;
				case 65913: //Контрольная сумма ПО
					// The three checksums are stored under the names of their read-only settings;
					// nothing in this method compares the current value with the saved one.
					esProcessInfo.EquipSettingsInfo["CrcSoftware"]= respData.Values[0];
					break;
				case 65188:	//Контрольная сумма базы текущая
					esProcessInfo.EquipSettingsInfo["CrcSettings"]= respData.Values[0];
					break;
				case 65043:	//Контрольная сумма базы сохраненная
					esProcessInfo.EquipSettingsInfo["CrcSettings2"]= respData.Values[0];
					break;
			}
		}
	}
	/// <summary>
	/// Builds each table's field list by ID. 66206/66209/66212 get times, status fields, system
	/// counters and per-channel totals and readings; 66207/66210/66213 get per-channel deltas and
	/// readings; 66208/66211/66214 get hot-water deltas; 66244 gets the W totals. The combined
	/// 66204/66205/71663 chain the first three layouts after Time_1 and Time_2, and 66205 appends
	/// the 66244 layout after Time_3.
	/// </summary>
	internal override void OnDefineTable(DefineTableEventArgs args)
	{
		switch( args.Table.ParamId)
		{
			case 66206:
			case 66209:
			case 66212:
				// Every table starts with a DateTime Time field; DefineMakeDelta fields are given
				// ZeroValue_Int32 and DefineMakeTotal fields are not.
				args.Fields.Add(new TableFieldInfo("Time",new TableFieldDataType( typeof(DateTime))));
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнар"],"Tнар",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпит"],"Tпит",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tотк"],"Tотк",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс"],"Tнс",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tреж"],"Tреж",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1"],"Tнс1",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4"],"Tнс4",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGнп"],"TGнп",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGвп"],"TGвп",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3нп"],"TG3нп",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3вп"],"TG3вп",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				// СтатусТС, Отказы_1/_2 and НС_1/_2 carry their type in the first slot, while СП,
				// КС, Стат, Отказы and НС, which OnMakePresentRowBegin writes from them, carry it
				// in the second; those names must match the strings read there.
				args.Fields.Add(new TableFieldInfo("СтатусТС",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.Fields.Add(new TableFieldInfo(MeasureParams["СП"],"СП",TableFieldDataType.None,TableFieldDataType.UInt32));
				args.Fields.Add(new TableFieldInfo(MeasureParams["КС"],"КС",TableFieldDataType.None,TableFieldDataType.UInt32));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["СтатусТС"],"Стат",TableFieldDataType.None,TableFieldDataType.UInt32));
				args.Fields.Add(new TableFieldInfo("Отказы_1",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.Fields.Add(new TableFieldInfo("Отказы_2",TableFieldDataType.UInt32,TableFieldDataType.None));
				// Отказы and НС are UInt64 because OnMakePresentRowBegin joins two 32-bit halves
				// into one value.
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"],"Отказы",TableFieldDataType.None,TableFieldDataType.UInt64));
				args.Fields.Add(new TableFieldInfo("НС_1",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.Fields.Add(new TableFieldInfo("НС_2",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"],"НС",TableFieldDataType.None,TableFieldDataType.UInt64));
				for(int i=1;i<=3;i++)
				{
					// MeasureParams["W1тс"] and its siblings must exist, so these strings have to
					// stay identical to the names built in the constructor.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W"+ i +"тс"],"W"+ i +"тс",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double),ZeroValue_Int32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M"+ i +"тс"],"M"+ i +"тс",MeasureUnitTypeEnum.Ton,TableFieldDataType.Double),ZeroValue_Int32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"+ i +"тс"],"V"+ i +"тс",MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double),ZeroValue_Int32);
				}
				for(int i=1;i<=6;i++)
				{
					// Totals use field names with an underscore, such as M_1, which keeps them
					// distinct from the delta fields M1 that the combined tables later add for the
					// same params.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M"+ i],"M_"+ i,MeasureUnitTypeEnum.Ton,TableFieldDataType.Double));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"+ i],"V_"+ i,MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double));
					// Temperatures are divided by 100.0, so a raw 6525 gives 65.25 °C; pressures
					// are divided by ZeroValue_1_000.
					args.Fields.Add(new TableFieldInfo(MeasureParams["tвз"+ i],"tвз_"+ i,MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["t"+ i],"t_"+ i,MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P"+ i],"P_"+ i,MeasureUnitTypeEnum.MegaPascal,new ConvertInfo(ConvertTypeEnum.Divide,ZeroValue_1_000),TableFieldDataType.Double));
				}
				args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"],"tхв",MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"],"Pхв",MeasureUnitTypeEnum.MegaPascal,new ConvertInfo(ConvertTypeEnum.Divide,ZeroValue_1_000),TableFieldDataType.Double));
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vхв"],"Vхв",MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double),ZeroValue_Int32);
				args.Fields.Add(new TableFieldInfo(MeasureParams["tнв"],"tнв",MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
				break;
			case 66207:
			case 66210:
			case 66213:
				args.Fields.Add(new TableFieldInfo("Time",new TableFieldDataType( typeof(DateTime))));
				// Per-channel block with delta M/V fields named without an underscore; the
				// combined tables repeat this block after Time_1.
				for(int i=1;i<=6;i++)
				{
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M"+ i],"M"+ i,MeasureUnitTypeEnum.Ton,TableFieldDataType.Double),ZeroValue_Int32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"+ i],"V"+ i,MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double),ZeroValue_Int32);
					args.Fields.Add(new TableFieldInfo(MeasureParams["tвз"+ i],"tвз"+ i,MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["t"+ i],"t"+ i,MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P"+ i],"P"+ i,MeasureUnitTypeEnum.MegaPascal,new ConvertInfo(ConvertTypeEnum.Divide,ZeroValue_1_000),TableFieldDataType.Double));
				}
				break;
			case 66208:
			case 66211:
			case 66214:
				args.Fields.Add(new TableFieldInfo("Time",new TableFieldDataType( typeof(DateTime))));
				// The TнарГВС param is stored under the field name TоткГВС.
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TнарГВС"],"TоткГВС",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				for (int i=1; i<=3; i++)
				{
					// par picks the params behind the hot-water fields: i=1 uses M2тс/V2тс as
					// M1гвс/V1гвс, i=2 uses channel 3's M3/V3 as M2гвс/V2гвс, and i=3 uses channel
					// 4's M4/V4 as M3гвс/V3гвс.
					string par="";
					switch (i)
					{
						case 1: par="2тс"; break;
						case 2: par="3"; break;
						case 3: par="4"; break;
					}
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M"+ par],"M"+ i + "гвс",MeasureUnitTypeEnum.Ton,TableFieldDataType.Double),ZeroValue_Int32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"+ par],"V"+ i + "гвс",MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double),ZeroValue_Int32);
				}
				break;
			// Only DefineMakeTotal fields in GigaCalorie for the ten W params; the daily table
			// 66205 ends with this same list.
			case 66244://таблица параметров
				args.Fields.Add(new TableFieldInfo("Time",new TableFieldDataType( typeof(DateTime))));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wраб"],"Wраб",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["WGmin"],"WGmin",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["WGmax"],"WGmax",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wdt"],"Wdt",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wотк"],"Wотк",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wнс"],"Wнс",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["WG3min"],"WG3min",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["WG3max"],"WG3max",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wпит"],"Wпит",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wут"],"Wут",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				break;
			// Combined layout: the same fields as 66206 in the same order, then Time_1 and the
			// 66207 block, then Time_2 and the 66208 block, then hot-water t and P.
			case 66204:
			case 66205:
			case 71663:
				args.Fields.Add(new TableFieldInfo("Time",new TableFieldDataType( typeof(DateTime))));
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнар"],"Tнар",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпит"],"Tпит",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tотк"],"Tотк",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс"],"Tнс",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tреж"],"Tреж",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1"],"Tнс1",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4"],"Tнс4",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGнп"],"TGнп",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGвп"],"TGвп",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3нп"],"TG3нп",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3вп"],"TG3вп",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				args.Fields.Add(new TableFieldInfo("СтатусТС",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.Fields.Add(new TableFieldInfo(MeasureParams["СП"],"СП",TableFieldDataType.None,TableFieldDataType.UInt32));
				args.Fields.Add(new TableFieldInfo(MeasureParams["КС"],"КС",TableFieldDataType.None,TableFieldDataType.UInt32));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["СтатусТС"],"Стат",TableFieldDataType.None,TableFieldDataType.UInt32));
				args.Fields.Add(new TableFieldInfo("Отказы_1",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.Fields.Add(new TableFieldInfo("Отказы_2",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"],"Отказы",TableFieldDataType.None,TableFieldDataType.UInt64));
				args.Fields.Add(new TableFieldInfo("НС_1",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.Fields.Add(new TableFieldInfo("НС_2",TableFieldDataType.UInt32,TableFieldDataType.None));
				args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"],"НС",TableFieldDataType.None,TableFieldDataType.UInt64));
				for(int i=1;i<=3;i++)
				{
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W"+ i +"тс"],"W"+ i +"тс",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double),ZeroValue_Int32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M"+ i +"тс"],"M"+ i +"тс",MeasureUnitTypeEnum.Ton,TableFieldDataType.Double),ZeroValue_Int32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"+ i +"тс"],"V"+ i +"тс",MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double),ZeroValue_Int32);
				}
				for(int i=1;i<=6;i++)
				{
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M"+ i],"M_"+ i,MeasureUnitTypeEnum.Ton,TableFieldDataType.Double));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"+ i],"V_"+ i,MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["tвз"+ i],"tвз_"+ i,MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["t"+ i],"t_"+ i,MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P"+ i],"P_"+ i,MeasureUnitTypeEnum.MegaPascal,new ConvertInfo(ConvertTypeEnum.Divide,ZeroValue_1_000),TableFieldDataType.Double));
				}
				args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"],"tхв",MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"],"Pхв",MeasureUnitTypeEnum.MegaPascal,new ConvertInfo(ConvertTypeEnum.Divide,ZeroValue_1_000),TableFieldDataType.Double));
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vхв"],"Vхв",MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double),ZeroValue_Int32);
				args.Fields.Add(new TableFieldInfo(MeasureParams["tнв"],"tнв",MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
				// Итоги
				args.Fields.Add( new TableFieldInfo("Time_1",TableFieldDataType.DateTime){IsNoEquipDataSkip= true});
				for(int i=1;i<=6;i++)
				{
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M"+ i],"M"+ i,MeasureUnitTypeEnum.Ton,TableFieldDataType.Double),ZeroValue_Int32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"+ i],"V"+ i,MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double),ZeroValue_Int32);
					args.Fields.Add(new TableFieldInfo(MeasureParams["tвз"+ i],"tвз"+ i,MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["t"+ i],"t"+ i,MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P"+ i],"P"+ i,MeasureUnitTypeEnum.MegaPascal,new ConvertInfo(ConvertTypeEnum.Divide,ZeroValue_1_000),TableFieldDataType.Double));
				}
				args.Fields.Add( new TableFieldInfo("Time_2",TableFieldDataType.DateTime){IsNoEquipDataSkip= true});
				args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TнарГВС"],"TоткГВС",MeasureUnitTypeEnum.Second,TableFieldDataType.Double),ZeroValue_Int32);
				for (int i=1; i<=3; i++)
				{
					string par="";
					switch (i)
					{
						case 1: par="2тс"; break;
						case 2: par="3"; break;
						case 3: par="4"; break;
					}
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M"+ par],"M"+ i + "гвс",MeasureUnitTypeEnum.Ton,TableFieldDataType.Double),ZeroValue_Int32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"+ par],"V"+ i + "гвс",MeasureUnitTypeEnum.MeterCubic,TableFieldDataType.Double),ZeroValue_Int32);
				}
				// tгвс and Pгвс reuse channel 3's t3 and P3 params under new field names, so those
				// params appear twice in this layout.
				args.Fields.Add(new TableFieldInfo(MeasureParams["t"+ 3],"tгвс",MeasureUnitTypeEnum.Celsius,new ConvertInfo(ConvertTypeEnum.Divide,100.0),TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(MeasureParams["P"+ 3],"Pгвс",MeasureUnitTypeEnum.MegaPascal,new ConvertInfo(ConvertTypeEnum.Divide,ZeroValue_1_000),TableFieldDataType.Double));
				// Only the daily table gets the heat totals, after its own Time_3 separator; the
				// hourly 66204 and monthly 71663 end at Pгвс.
				if( args.Table.ParamId==66205)
				{
					args.Fields.Add( new TableFieldInfo("Time_3",TableFieldDataType.DateTime){IsNoEquipDataSkip= true});
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wраб"],"Wраб",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["WGmin"],"WGmin",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["WGmax"],"WGmax",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wdt"],"Wdt",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wотк"],"Wотк",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wнс"],"Wнс",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["WG3min"],"WG3min",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["WG3max"],"WG3max",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wпит"],"Wпит",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
					args.DefineMakeTotal( new TableFieldInfo(MeasureParams["Wут"],"Wут",MeasureUnitTypeEnum.GigaCalorie,TableFieldDataType.Double));
				}
				break;
		}
	}
	/// <summary>
	/// Fills derived fields per row, only for tables whose layout has the raw status fields; other
	/// table IDs fall through untouched, since looking up these names there would find no such
	/// fields.
	/// </summary>
	internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
	{
		switch( args.Table.ParamId)
		{
			case 66204:
			case 66205:
			case 66206:
			case 66209:
			case 66212:
			case 71663:
				// Joins the halves with _2 as the high word: Отказы_1=5 and Отказы_2=1 give
				// (1<<32)+5 = 4294967301. If either half is null the combined field is not
				// assigned; НС below follows the same rule.
				if( args.Fields["Отказы_1"].Value!=null && args.Fields["Отказы_2"].Value!=null)
					args.Fields["Отказы"].Value= (Convert.ToUInt64(args.Fields["Отказы_2"].Value)<<32)+Convert.ToUInt64(args.Fields["Отказы_1"].Value);
				if( args.Fields["НС_1"].Value!=null && args.Fields["НС_2"].Value!=null)
					args.Fields["НС"].Value= (Convert.ToUInt64(args.Fields["НС_2"].Value)<<32)+Convert.ToUInt64(args.Fields["НС_1"].Value);
				// A null status word nulls all three derived fields, so none of them keeps a value
				// without a source.
				if( args.Fields["СтатусТС"].Value==null)
				{	
					args.Fields["СП"].Value= null;
					args.Fields["КС"].Value= null;
					args.Fields["Стат"].Value= null;
				}
				else
				{
					// For status 0x8A02ABCD: СП takes bits 25 to 30, 0x0A000000>>25 = 5; КС takes
					// the low 16 bits, 0xABCD; Стат keeps bits 17, 25 and 31, giving 0x82020000.
					// Bit 25 thus feeds both СП and Стат.
					args.Fields["СП"].Value= (Convert.ToUInt32(args.Fields["СтатусТС"].Value)&0x7E000000)>>25;
					args.Fields["КС"].Value= Convert.ToUInt32(args.Fields["СтатусТС"].Value)&0xFFFF;
					args.Fields["Стат"].Value= Convert.ToUInt32(args.Fields["СтатусТС"].Value)&0x82020000;
				}
				break;
		}
	}
	
	/// <summary>
	/// Supplies bit values only for archive status words of groups named from СтатусТС; a current
	/// value, another group or a value not boxed as uint yields null.
	/// </summary>
	protected override EquipEventBitNumberGroup? OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object? val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
	{
		if( !isCurrentValue && equipEventGroup.Name.StartsWith("СтатусТС"))
		{
			if( val is uint res32)
			{
				// Same mask as Стат in OnMakePresentRowBegin, so only bits 17, 25 and 31 survive;
				// of the bit numbers OnGetEquipEvents lists for this group, only 17 and 31 are
				// among them.
				var res= res32&0x82020000;
				// BitConverter.GetBytes gives four bytes in host byte order and BitArray numbers
				// bits from the lowest bit of the first byte, so on a little-endian host index n
				// equals bit n of the word.
				return new EquipEventBitNumberGroup( equipEventGroup, new BitNumberArray( new BitArray(BitConverter.GetBytes(res))));
			}
		}
		return null;
	}

	/// <summary>
	/// Names the bits of each event group; the three checks use StartsWith and are independent, so
	/// a name matching several prefixes would get events from each block.
	/// </summary>
	internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
	{
		if( args.EquipEventGroup.Name.StartsWith("СтатусТС"))
		{
			// Bits 16 to 24 and 31 are named; every other bit of this word gets no event here.
			args.DefineEquipEvent( 16, "Состояние сигнала СИГНАЛИЗАЦИЯ 1");
			args.DefineEquipEvent( 17, "Состояние сигнала СИГНАЛИЗАЦИЯ 2");
			args.DefineEquipEvent( 18, "Состояние сигнала СИГНАЛИЗАЦИЯ 3");
			args.DefineEquipEvent( 19, "Останов счета по теплосистеме");
			args.DefineEquipEvent( 20, "Переход на договор по теплосистеме");
			args.DefineEquipEvent( 21, "Отказ датчика температуры канала ХВ");
			args.DefineEquipEvent( 22, "Отказ датчика давления канала ХВ");
			args.DefineEquipEvent( 23, "Отказ датчика расхода канала ХВ");
			args.DefineEquipEvent( 24, "Отказ датчика наружного воздуха");
			args.DefineEquipEvent( 31, "Флаг летнего режима");
		}
		if( args.EquipEventGroup.Name.StartsWith("Отказы"))
		{
			// Lookups below by numbers 1 to 6 expect the channels created in the constructor's
			// loop; a missing key would make the dictionary indexer throw KeyNotFoundException.
			var measureChannels= MeasureChannels.ToDictionary(it=> it.Number);
			args.DefineEquipEvent( 0, "Отказ питания").DefineMeaning( CommonEventTypeEnum.Shutdown_Equip);
			for( int i=1; i<=6; ++i)
			{
				// Each channel owns six consecutive bits after bit 0, starting at (i-1)*6+1:
				// channel 3 uses bits 13 to 18, and channel 6 ends at bit 36, which lies in the
				// Отказы_2 half of the joined 64-bit value.
				args.DefineEquipEvent( (i-1)*6+1, string.Format("ТР{0}. Q>Qвн",i)).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannels[i]);
				args.DefineEquipEvent( (i-1)*6+2, string.Format("ТР{0}. Qотс<Q<Qнн",i)).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannels[i]);
				// The Q<Qотс bit gets a name but no DefineMeaning.
				args.DefineEquipEvent( (i-1)*6+3, string.Format("ТР{0}. Q<Qотс",i));
				args.DefineEquipEvent( (i-1)*6+4, string.Format("ТР{0}. Отказ ПР",i)).DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannels[i]);
				args.DefineEquipEvent( (i-1)*6+5, string.Format("ТР{0}. Отказ ПТ",i)).DefineMeaning( CommonEventTypeEnum.Failure_TemperatureSensor, measureChannels[i]);
				args.DefineEquipEvent( (i-1)*6+6, string.Format("ТР{0}. Отказ ПД",i)).DefineMeaning( CommonEventTypeEnum.Failure_PressureSensor, measureChannels[i]);
			}
		}
		if( args.EquipEventGroup.Name.StartsWith("НС"))
		{
			var measureChannels= MeasureChannels.ToDictionary(it=> it.Number);
			// Bits 0 to 5 relate the channel pairs 1/2, 3/4 and 5/6 and pass both channels to
			// DefineMeaning; bits 6 to 8 are named only.
			args.DefineEquipEvent( 0, "G2>КпрG1").DefineMeaning( CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, measureChannels[1],measureChannels[2]);
			args.DefineEquipEvent( 1, "G4>КпрG3").DefineMeaning( CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, measureChannels[3],measureChannels[4]);
			args.DefineEquipEvent( 2, "G6>КпрG5").DefineMeaning( CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, measureChannels[5],measureChannels[6]);
			args.DefineEquipEvent( 3, "t1-t2<dt").DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, measureChannels[1],measureChannels[2]);
			args.DefineEquipEvent( 4, "t3-t4<dt").DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, measureChannels[3],measureChannels[4]);
			args.DefineEquipEvent( 5, "t5-t6<dt").DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, measureChannels[5],measureChannels[6]);
			args.DefineEquipEvent( 6, "G1/Кпр<G2<КпрG1");
			args.DefineEquipEvent( 7, "G3/Кпр<G4<КпрG3");
			args.DefineEquipEvent( 8, "G5/Кпр<G6<КпрG5");
			for( int i=1; i<=6; ++i)
			{
				// For channel i the temperature bit is 8+i, pressure 14+i, heat 20+i and flow
				// 26+i, so channel 6 uses bits 14, 20, 26 and 32, the last one coming from НС_2 in
				// the joined value.
				args.DefineEquipEvent( 9+(i-1), string.Format("ТР{0}. t<tнн или t>tвн",i)).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannels[i]);
				args.DefineEquipEvent( 15+(i-1), string.Format("ТР{0}. P<Pнн или P>Pвн",i)).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Pressure, measureChannels[i]);
				args.DefineEquipEvent( 21+(i-1), string.Format("ТР{0}. Q<Qнн или Q>Qвн",i)).DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy, measureChannels[i]);
				args.DefineEquipEvent( 27+(i-1), string.Format("ТР{0}. G<Gнн или G>Gвн",i)).DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume, measureChannels[i]);
			}
		}
	}
}
}
