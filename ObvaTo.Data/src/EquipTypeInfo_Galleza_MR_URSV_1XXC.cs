/*
 * Describes a two-channel flow meter type built on the shared Modbus base. The constructor first
 * sets base fields that shape Modbus requests. It then defines the device settings, one measuring
 * system with two channels built in a loop, a status-word parameter and event group for each
 * channel, and one index-keyed table. OnProcessEquipSettingResponses maps device replies by
 * parameter id into the version, the serial number and UnitCode1 to UnitCode5.
 * OnCheckEquipSettings then flags the settings when the version is unknown or any of those five
 * codes is missing. OnGetEquipEvents turns each channel's status group into bit-numbered events
 * and ties some bits to the channel taken from the group name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
	/// <summary>
	/// Информация о типе оборудования "Galnolia МР УРСВ-1XXС".
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_MR_URSV_1XXC: EquipTypeInfoGallezaModbus {
		#region EquipTypeInfo_Galleza_MR_... Члены

		internal EquipTypeInfo_Galleza_MR_URSV_1XXC( EquipTypeInfoSettings settings ): base( settings ) {
			Capability=EquipTypeCapabilityEnum.Params|EquipTypeCapabilityEnum.Archives;
			DriverFileName="Ursv1xx.dll";

			SetConnectionType( ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All );

			#region EquipTypeInfoGallezaModbus

			// The values set in this region are read by the EquipTypeInfoGallezaModbus base,
			// which uses them when building Modbus requests.
			AllowProtocolMerge=true;
			DataBufferSize=120;

			// Only key 4 gets an entry: four hex addresses spaced four apart, 0x85 (133) through
			// 0x91 (145). None of them falls inside a key-4 range of NotExistRegisters below.
			Group4Registers=new ReadOnlyDictionary<Int32, Int32[]>( new Dictionary<Int32, Int32[]> {
				// Скорость движения
				{ 4, new Int32[] { 0x85, 0x89, 0x8D, 0x91 } }
			} );

			// Within each key the ranges ascend and do not overlap. Keep that order when adding or
			// changing a bound.
			NotExistRegisters=new ReadOnlyDictionary<Int32, Range<Int32>[]>( new Dictionary<Int32, Range<Int32>[]> {
				{
					3,
					new[] {
						new Range<Int32>( 4, 22 ), new Range<Int32>( 95, 110 ), new Range<Int32>( 115, 118 ), new Range<Int32>( 121, 124 ),
						new Range<Int32>( 127, 130 ), new Range<Int32>( 135, 142 ), new Range<Int32>( 195, 198 ), new Range<Int32>( 231, 258 ), new Range<Int32>( 306, 337 ),
						new Range<Int32>( 340, 356 ), new Range<Int32>( 361, 364 ), new Range<Int32>( 369, 388 ), new Range<Int32>( 391, 392 ), new Range<Int32>( 394, 395 ),
						new Range<Int32>( 397, 412 ), new Range<Int32>( 426, 433 ), new Range<Int32>( 464, 537 )
					}
				},
				{
					4,
					new[] {
						new Range<Int32>( 84, 99 ), new Range<Int32>( 112, 114 ), new Range<Int32>( 127, 132 ), new Range<Int32>( 155, 166 ),
						new Range<Int32>( 171, 174 ), new Range<Int32>( 179, 194 ), new Range<Int32>( 199, 209 ), new Range<Int32>( 211, 221 ),
						new Range<Int32>( 230, 245 ), new Range<Int32>( 254, 272 ), new Range<Int32>( 275, 276 ), new Range<Int32>( 282, 323 )
					}
				}
			} );

			#endregion EquipTypeInfoGallezaModbus

			#region Настройки прибора

			// Версия прибора.
			EquipSettingParam esp=DefineSettings( new EquipSettingParam( 66554, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List ) );
			// This key has 37 and 00 as its first two parts, the only pair OnGetVersionGroup
			// accepts for this type.
			esp.values.Add( "GALLEZA 37.00.00.00", "37.00.xx.xx" );

			// Заводской номер прибора.
			DefineSettings( new EquipSettingParam( 66402, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора" ) );

			// Единицы измерения расхода
			{
				// Ids 66396 and 66397 are stored at indexes 1 and 2 in
				// OnProcessEquipSettingResponses, with one added to the raw reply. The three
				// settings after them are stored by name as the raw text.
				EquipSettingParam eps=DefineSettings( new EquipSettingParam( 66396, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List ) );

				eps.values.Add( "1", "м3/час" );
				eps.values.Add( "2", "л/мин" );
				eps.values.Add( "3", "м3/с" );
			}

			// Единицы измерения объема
			{
				EquipSettingParam eps=DefineSettings( new EquipSettingParam( 66397, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List ) );

				eps.values.Add( "1", "м3" );
				eps.values.Add( "2", "л" );
				eps.values.Add( "3", "м3" );
			}

			// Количество каналов
			DefineSettings( new EquipSettingParam( 66541, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Количество каналов", EquipSettingParamValueTypeEnum.String ) );

			// Конфигурация прибора (число лучей)
			{
				// OnCheckEquipSettings requires each of UnitCode1 to UnitCode5 to be non-null.
				// Every one of these settings must therefore be read back for the check to pass
				// without NoSettings.
				EquipSettingParam eps=DefineSettings( new EquipSettingParam( 66542, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Конфигурация прибора (число лучей)", EquipSettingParamValueTypeEnum.List ) );

				eps.values.Add( "0", "УРСВ-1X0" );
				eps.values.Add( "1", "УРСВ-122" );
			}

			// Конфигурация прибора (канальный/лучевой)
			{
				EquipSettingParam eps=DefineSettings( new EquipSettingParam( 66543, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Конфигурация прибора (канальный/лучевой)", EquipSettingParamValueTypeEnum.List ) );

				eps.values.Add( "0", "Многоканал." );
				eps.values.Add( "1", "Многолучев." );
			}

			#endregion Настройки прибора

			#region Тех. процесс

			SchemeSystemType=SchemeSystemTypeEnum.GVS|SchemeSystemTypeEnum.HVS|SchemeSystemTypeEnum.Refill|SchemeSystemTypeEnum.STV;

			#endregion Тех. процесс

			#region Измерения

			// Each array holds the register id for channel 1, then for channel 2, and the loop
			// indexes it with i-1. A third channel would need a third element in every array.
			Int32[] regsVPlus={66504, 66505}; // V+
			Int32[] regsVMinus={66506, 66507}; // V-
			Int32[] regsExpense={66453, 66454}; // Расход
			Int32[] regsSW={66465, 66466}; // НС

			var ms1=new MeasureSystem( 1, "ИС" );
			DefineMeasureSystem( ms1 );

			var g1=new MeasureChannelGroup();
			DefineMeasureChannelGroup( g1 );

			// Worked example for i=2: channel 2 gets Vплюс2 at 66505, Vминус2 at 66507, Gv2 at
			// 66454, and a status word named НС1 at 66466. Status-word names count from zero,
			// while the other names follow the channel number.
			for( Int32 i=1 ; i<=2 ; i++ ) {
				var mc=new MeasureChannel( g1, i, string.Format( "Канал {0}", i ), ms1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill );
				DefineMeasureChannel( mc );

				// V+
				DefineMeasureParam( new MeasureParam( mc, string.Format( "Vплюс{0}", i ), regsVPlus[ i-1 ], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume ) );
				// V-
				DefineMeasureParam( new MeasureParam( mc, string.Format( "Vминус{0}", i ), regsVMinus[ i-1 ], CommonParamEnum.VolumeReverse, CommonParamEnum.Volume ) );
				// Расход
				DefineMeasureParam( new MeasureParam( mc, string.Format( "Gv{0}", i ), regsExpense[ i-1 ], CommonParamEnum.ExpenseVolume ) );
				// НС
				DefineMeasureParam( new MeasureParam( mc, string.Format( "НС{0}", i-1 ), regsSW[ i-1 ], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel ) );
				// The event group takes the status parameter's name. It must be defined after that
				// parameter because it fetches the parameter back from MeasureParams by name.
				// OnGetEquipEvents later parses the digit after НС to find the channel.
				DefineEquipEventGroup( MeasureParams[ string.Format( "НС{0}", i-1 ) ], new EquipEventGroup( string.Format( "НС{0}", i-1 ), BitNumberStyleEnum.BitNumber ) );
			}

			#region Таблицы

			// Unlike the 110 and 311 types, this type registers no time-keyed archive tables, only
			// this index-keyed one.
			DefineTable( new TableInfo( 66557, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );

			#endregion Таблицы

			#endregion Измерения
		}

		/// <summary>
		/// Вычисляет группу к которой относится указанная версия прибора.
		/// </summary>
		/// <param name="version">Версия прибора (формат: GALLEZA 37.00.00.00).</param>
		/// <returns></returns>
		protected override Int32 OnGetVersionGroup( String version ) {
			List<int> vp=GetVersionParts( version, 2, 4 );
			List<int> v=vp;

			if( ( vp!=null )&&( v[ 0 ]==37 )&&( v[ 1 ]==00 ) )
				return 0;	// 37.00.xx.xx

			return -1;
		}

		/// <summary>
		/// Проверка настроек счётчика.
		/// </summary>
		/// <param name="equipSettings">Настройки для проверки.</param>
		/// <param name="checkReason">Причина проверки.</param>
		/// <returns>Результат проверки (маска).</returns>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings( EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason ) {
			EquipSettingsCheckResultEnum result=EquipSettingsCheckResultEnum.Ok;

			// The flags combine with bitwise OR, so an unknown version plus a missing unit code
			// gives NoVersion|NoSettings.
			if( OnGetVersionGroup( equipSettings.Version )==(-1) )
				result|=EquipSettingsCheckResultEnum.NoVersion;

			// The loop builds the names UnitCode1 to UnitCode5. One null among them is enough to
			// set NoSettings, and several nulls still set it only once.
			for( Int32 i=1 ; i<=5 ; i++ )
				if( equipSettings[ "UnitCode"+i.ToString() ]==null )
					result|=EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses ) {
			foreach( RequestDef req in responses ) {
				// Only the first parsed value of each reply is used, and ids not listed below are
				// skipped.
				var ld=ResponseData.Parse( req );
				switch( req.ParamId ) {
					// Версия прибора.
					case( 66554 ):
						esProcessInfo.EquipSettingsInfo[ "Version" ]=ld.Values[ 0 ];
						break;

					// Заводской номер прибора.
					case( 66402 ):
						esProcessInfo.EquipSettingsInfo.TempData[ "SerialNumber" ]=ld.Values[ 0 ];
						break;

					// Единицы измерения расхода.
					case( 66396 ):
						// Both unit codes are stored at numeric indexes as the raw reply plus one,
						// so "2" becomes 3. Int32.Parse throws on a non-numeric reply, which ends
						// the loop.
						esProcessInfo.EquipSettingsInfo[ 1 ]=Int32.Parse( ld.Values[ 0 ] )+1;
						break;

					// Единицы измерения объема.
					case( 66397 ):
						esProcessInfo.EquipSettingsInfo[ 2 ]=Int32.Parse( ld.Values[ 0 ] )+1;
						break;

					// Количество каналов
					case( 66541 ):
						// These three settings are stored as the raw text under their UnitCode
						// names, without the one-step shift applied to indexes 1 and 2.
						esProcessInfo.EquipSettingsInfo[ "UnitCode3" ]=ld.Values[ 0 ];
						break;

					// Конфигурация прибора (число лучей)
					case( 66542 ):
						esProcessInfo.EquipSettingsInfo[ "UnitCode4" ]=ld.Values[ 0 ];
						break;

					// Конфигурация прибора (канальный/лучевой)
					case( 66543 ):
						esProcessInfo.EquipSettingsInfo[ "UnitCode5" ]=ld.Values[ 0 ];
						break;
				}
			}
		}

		internal override void OnGetEquipEvents( DefineEquipEventGroupEventArgs args ) {
			// Groups whose name does not start with НС get no events from this method.
			if( !args.EquipEventGroup.Name.StartsWith( "НС" ) )
				return;

			var equipEventGroup=args.EquipEventGroup;
			// Removes the two-letter prefix and adds one, so group НС0 gives channel 1 and НС1
			// gives channel 2, matching the i-1 naming in the constructor. First throws if no
			// channel has that number.
			var numberOfChannel=Int32.Parse( equipEventGroup.Name.Remove( 0, 2 ) )+1;
			var measureChannel=MeasureChannels.First( p => p.Number==numberOfChannel );

			// Bits 0, 1, 8 and 9 get their meaning tied to measureChannel, the channel of the
			// group being defined. The other bits get only a description.
			args.DefineEquipEvent( 0, "Нет УЗС в канале 1" ).DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannel );
			args.DefineEquipEvent( 1, "Нет УЗС в канале 2" ).DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannel );

			args.DefineEquipEvent( 2, "Ошибка оператора в канале 1" );
			args.DefineEquipEvent( 3, "Ошибка оператора в канале 2" );
			args.DefineEquipEvent( 4, "Превышение максимальной частоты" );
			args.DefineEquipEvent( 5, "Превышение максимального расхода" );
			args.DefineEquipEvent( 6, "Расход больше верхнего порога на универсальном выходе" );
			args.DefineEquipEvent( 7, "Расход меньше нижнего порога на универсальном выходе" );
			args.DefineEquipEvent( 8, "Расход больше верхней уставки" ).DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, measureChannel );
			args.DefineEquipEvent( 9, "Расход меньше нижней уставки" ).DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, measureChannel );
			args.DefineEquipEvent( 10, "Кратковременная потеря УЗС" );
		}

		#endregion EquipTypeInfo_Galleza_MR_... Члены
	}
}
