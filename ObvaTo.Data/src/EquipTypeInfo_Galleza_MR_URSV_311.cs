/*
 * Describes a single-channel flow meter type built on the shared Modbus base, reachable through
 * the ASDV connection type and the LoRa and SPD connection groups. The constructor sets the
 * request-shaping base fields, a version list with four accepted versions, the serial number and
 * flow units. It then defines one channel with volume and flow parameters, system-level status and
 * timing parameters, and three time-keyed archives, with the day and month archives tied to the
 * hourly one. OnGetVersionGroup sorts versions into groups 0 to 3 by their third part.
 * OnDefineTable builds the archive columns from the named parameters, and OnGetEquipEvents decodes
 * the status word bit by bit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
	/// <summary>
	/// Информация о типе оборудования "Galnolia МР УРСВ-311".
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_MR_URSV_311: EquipTypeInfoGallezaModbus {
		#region EquipTypeInfo_Galleza_MR_... Члены

		internal EquipTypeInfo_Galleza_MR_URSV_311( EquipTypeInfoSettings settings ): base( settings ) {
			Capability=EquipTypeCapabilityEnum.Params|EquipTypeCapabilityEnum.Archives;
			DriverFileName="Ursv311.dll";

			SetConnectionType( ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.LoRa, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.SPD, ConnectionTypeCaseEnum.All );

			#region EquipTypeInfoGallezaModbus

			AllowProtocolMerge=true;
			DataBufferSize=120;

			// The addresses 0x80CC, 0x80D0 and 0x80D4 are four apart. None of them lies inside the
			// key-4 ranges 0x4019–0x80C9 or 0x80DA–0xBFFF listed below.
			Group4Registers=new ReadOnlyDictionary<Int32, Int32[]>( new Dictionary<Int32, Int32[]> {
				// Скорость движения
				{ 4, new Int32[] { 0x80CC, 0x80D0, 0x80D4 } }
			} );

			// A single register is written as a range with equal ends, for example (0xc, 0xc).
			// Under each key the ranges ascend without overlap.
			NotExistRegisters=new ReadOnlyDictionary<Int32, Range<Int32>[]>( new Dictionary<Int32, Range<Int32>[]> {
				{ 3, new[] { new Range<Int32>( 0xc, 0xc ), new Range<Int32>( 0x10, 0x10 ), new Range<Int32>( 0x1b, 0x20 ), new Range<Int32>( 0x22, 0x22 ), new Range<Int32>( 0x29, 0x30 ), new Range<Int32>( 0x32, 0x4001 ), new Range<Int32>( 0x4003, 0x4063 ), new Range<Int32>( 0x406E, 0x7FFF ), new Range<Int32>( 0x8002, 0x8009 ), new Range<Int32>( 0x8010, 0x80D3 ), new Range<Int32>( 0x80DC, 0xC0C7 ), new Range<Int32>( 0xC0D0, 0xC0D1 ), new Range<Int32>( 0xC0E6, 0xC0EF ) } },
				{ 4, new[] { new Range<Int32>( 0x0001, 0x0063 ), new Range<Int32>( 0x0068, 0x4015 ), new Range<Int32>( 0x4019, 0x80C9 ), new Range<Int32>( 0x80DA, 0xBFFF ), new Range<Int32>( 0xC006, 0xC0C7 ), new Range<Int32>( 0xC0E2, 0xC0E7 ), new Range<Int32>( 0xC0EC, 0xC127 ) } }
			} );

			#endregion EquipTypeInfoGallezaModbus

			#region Настройки прибора

			// Версия прибора.
			{
				EquipSettingParam esp=DefineSettings( new EquipSettingParam( 60514, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List ) );
				// The four versions differ only in their third part (00, 01, 10, 20), which
				// OnGetVersionGroup turns into groups 0 to 3.
				esp.values.Add( "GALLEZA 78.00.00.00", "78.00.00.xx" );
				esp.values.Add( "GALLEZA 78.00.01.00", "78.00.01.xx" );
				esp.values.Add( "GALLEZA 78.00.10.00", "78.00.10.xx" );
				esp.values.Add( "GALLEZA 78.00.20.00", "78.00.20.xx" );
			}
			// Заводской номер прибора.
			DefineSettings( new EquipSettingParam( 60450, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора" ) );
			// Единицы измерения расхода
			{
				// OnProcessEquipSettingResponses stores this setting at index 1 as the raw reply
				// plus one.
				EquipSettingParam esp=DefineSettings( new EquipSettingParam( 60437, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List ) );
				esp.values.Add( "1", "м3/ч" );
				esp.values.Add( "2", "л/мин" );
			}

			#endregion Настройки прибора

			#region Тех. процесс

			SchemeSystemType=SchemeSystemTypeEnum.GVS|SchemeSystemTypeEnum.HVS|SchemeSystemTypeEnum.Refill|SchemeSystemTypeEnum.STV;

			#endregion Тех. процесс

			#region Измерения

			#region Параметры

			// Like the device time of the 110 type, this parameter is attached to neither a
			// channel nor a system.
			DefineMeasureParam( new MeasureParam( "Time", 60515, CommonParamEnum.DateTime ) );

			var ms1=new MeasureSystem( 1, "ИС" );
			DefineMeasureSystem( ms1 );

			var g1=new MeasureChannelGroup();
			DefineMeasureChannelGroup( g1 );

			var mc1=new MeasureChannel( g1, 1, string.Format( "Канал {0}", 1 ), ms1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill );
			DefineMeasureChannel( mc1 );

			// V+
			DefineMeasureParam( new MeasureParam( mc1, "Vплюс", 60486, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume ) );
			// V-
			DefineMeasureParam( new MeasureParam( mc1, "Vминус", 60488, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume ) );
			// Расход
			DefineMeasureParam( new MeasureParam( mc1, "Q", 60500, CommonParamEnum.ExpenseVolume ) );
			// Нештатная ситуация
			DefineMeasureParam( new MeasureParam( ms1, "НС", 60478, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
			// Время нештатной ситуации
			DefineMeasureParam( new MeasureParam( ms1, "TНС", CommonParamGroupEnum.TimeIdle ) );
			// Время работы 
			DefineMeasureParam( new MeasureParam( ms1, "Tнар", 60483, CommonParamGroupEnum.TimeWork ) );
			// This must come after НС is defined, because it fetches that parameter by name.
			// OnGetEquipEvents filters on the group name НС.
			DefineEquipEventGroup( MeasureParams[ "НС" ], new EquipEventGroup( "НС", BitNumberStyleEnum.BitNumber ) );

			#endregion Параметры

			#region Таблицы

			// The hourly table must be defined first, because the day and month tables pass
			// Tables[60510] as their second argument. The last TableInfo argument runs 0, 1 and 2
			// across the three tables.
			DefineTable( new TableInfo( 60510, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 64, 0 ) );
			DefineTable( new TableInfo( 60511, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 460, 64, 1 ), Tables[ 60510 ] );
			DefineTable( new TableInfo( 60512, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 64, 2 ), Tables[ 60510 ] );

			#endregion Таблицы

			#endregion Измерения
		}

		/// <summary>
		/// Вычисляет группу к которой относится указанная версия прибора.
		/// </summary>
		/// <param name="version">Версия прибора (формат: GALLEZA 78.00.00.00).</param>
		/// <returns></returns>
		protected override Int32 OnGetVersionGroup( String version ) {
			List<int> vp=GetVersionParts( version, 2, 4 );
			List<int> v=vp;

			if( vp!=null ) {
				if( ( v[ 0 ]==78 )&&( v[ 1 ]==00 )&&( v[ 2 ]==00 ) )
					return 0;	// 78.00.00.xx
				if( ( v[ 0 ]==78 )&&( v[ 1 ]==00 )&&( v[ 2 ]==01 ) )
					return 1;	// 78.00.01.xx
				if( ( v[ 0 ]==78 )&&( v[ 1 ]==00 )&&( v[ 2 ]==10 ) )
					return 2;	// 78.00.10.xx
				if( ( v[ 0 ]==78 )&&( v[ 1 ]==00 )&&( v[ 2 ]==20 ) )
					return 3;	// 78.00.20.xx
			}

			return -1;
		}

		/// <summary>
		/// Проверка настроек счётчика.
		/// </summary>
		/// <param name="equipSettings">Настройки для проверки.</param>
		/// <param name="checkReason">Причина проверки.</param>
		/// <returns>результат проверки (маска).</returns>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings( EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason ) {
			// Unlike the other two types, this method returns a single flag: Ok when a group is
			// found, NoVersion otherwise. No other setting is checked.
			if( OnGetVersionGroup( equipSettings.Version )!=(-1) )
				return EquipSettingsCheckResultEnum.Ok;
			return EquipSettingsCheckResultEnum.NoVersion;
		}

		protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses ) {
			foreach( RequestDef req in responses ) {
				// Only the first parsed value of each reply is used. Replies with other ids are
				// skipped.
				var ld=ResponseData.Parse( req );
				switch( req.ParamId ) {
					// Версия прибора.
					case( 60514 ):
						esProcessInfo.EquipSettingsInfo[ "Version" ]=ld.Values[ 0 ];
						break;

					// Заводской номер прибора.
					case( 60450 ):
						// As in the other types, the serial number is written into TempData, not
						// into the settings indexer.
						esProcessInfo.EquipSettingsInfo.TempData[ "SerialNumber" ]=ld.Values[ 0 ];
						break;

					// Единицы измерения расхода.
					case( 60437 ):
						// A raw reply of "0" is stored as 1 and "1" as 2. A non-numeric reply
						// makes Int32.Parse throw.
						esProcessInfo.EquipSettingsInfo[ 1 ]=Int32.Parse( ld.Values[ 0 ] )+1;
						break;
				}
			}
		}

		internal override void OnDefineTable( DefineTableEventArgs args ) {
			int paramId=args.Table.ParamId;
			switch( paramId ) {
				case( 60510 ):
				case( 60511 ):
				case( 60512 ):
					// All three archives share one layout. Time comes first, then totals for Vплюс
					// and Vминус in cubic metres, an event pair for НС, and totals for TНС and
					// Tнар in seconds, each given a RealDeviceDataType.
					args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType() ) );

					args.DefineMakeTotal( new TableFieldInfo( MeasureParams[ "Vплюс" ], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType() ) );
					args.DefineMakeTotal( new TableFieldInfo( MeasureParams[ "Vминус" ], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType() ) );
					// НС is the one field added through DefineEventPair instead of
					// DefineMakeTotal, and it uses the UInt32 type.
					args.DefineEventPair( new TableFieldInfo( MeasureParams[ "НС" ], "НС", TableFieldDataType.UInt32, new RealDeviceDataType() ) );
					// TНС was defined in the constructor without a register id, unlike Tнар, yet
					// it gets a total column here like the others.
					args.DefineMakeTotal( new TableFieldInfo( MeasureParams[ "TНС" ], "TНС", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType() ) );
					args.DefineMakeTotal( new TableFieldInfo( MeasureParams[ "Tнар" ], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType() ) );
					break;
			}
		}

		internal override void OnGetEquipEvents( DefineEquipEventGroupEventArgs args ) {
			// Only the НС group defined in the constructor passes this filter.
			if( !args.EquipEventGroup.Name.StartsWith( "НС" ) )
				return;

			// Only bits 1 and 3 carry a meaning. Bit 3 is tied to channel 1, the only channel this
			// type defines, which First looks up by number. Bits 0, 2, 4 and 5 get a description
			// only.
			args.DefineEquipEvent( 0, "Аппаратная неисправность прибора" );
			args.DefineEquipEvent( 1, "Напряжение батареи ниже заданного порога" ).DefineMeaning( CommonEventTypeEnum.LowBattery_Equip );
			args.DefineEquipEvent( 2, "Нет УЗС" );
			args.DefineEquipEvent( 3, "Расход больше максимального" ).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, MeasureChannels.First( p=>p.Number==1 ) );
			args.DefineEquipEvent( 4, "Расход выше установленного верхнего порога для универсального выхода №1" );
			args.DefineEquipEvent( 5, "Расход ниже установленного нижнего порога для универсального выхода №1" );
		}

		#endregion EquipTypeInfo_Galleza_MR_... Члены
	}
}
