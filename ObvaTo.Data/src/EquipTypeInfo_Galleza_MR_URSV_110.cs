/*
 * Describes one flow meter type to the rest of the library. The constructor registers the
 * connection type and the device settings, then one measuring system with one channel and its
 * parameters, then five archive tables, all identified by numeric parameter ids.
 * OnProcessEquipSettingResponses matches those same ids to copy device replies into the settings.
 * OnDefineTable looks up the parameter names registered here to build archive columns.
 * OnCheckEquipSettings accepts the settings only when OnGetVersionGroup recognises the stored
 * version string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
	/// <summary>
	/// Информация о типе оборудования "Galnolia МР УРСВ-110".
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_MR_URSV_110: EquipTypeInfoGallezaModbus {
		#region EquipTypeInfo_Galleza_MR_... Члены

		internal EquipTypeInfo_Galleza_MR_URSV_110( EquipTypeInfoSettings settings ): base( settings ) {
			Capability=EquipTypeCapabilityEnum.Params|EquipTypeCapabilityEnum.Archives;
			DriverFileName="Ursv110.dll";

			SetConnectionType( ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All );

			#region Настройки прибора

			// Версия прибора.
			{
				// The key added here has 12 and 12 as its first two parts, so it falls into
				// version group 0 of OnGetVersionGroup.
				EquipSettingParam esp=DefineSettings( new EquipSettingParam( 33200, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List ) );
				esp.values.Add( "GALLEZA 12.12.02.00", "12.12.02.00 и выше" );
			}
			// Заводской номер прибора.
			DefineSettings( new EquipSettingParam( 33108, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора" ) );
			// Единицы измерения объема и расхода
			{
				EquipSettingParam esp=DefineSettings( new EquipSettingParam( 33235, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Единицы измерения объема и расхода", EquipSettingParamValueTypeEnum.List ) );
				esp.values.Add( "1", "м3" );
				esp.values.Add( "2", "т" );
			}

			#endregion Настройки прибора

			#region Тех. процесс

			SchemeSystemType=SchemeSystemTypeEnum.GVS|SchemeSystemTypeEnum.HVS|SchemeSystemTypeEnum.Refill|SchemeSystemTypeEnum.STV;

			#endregion Тех. процесс

			#region Измерения

			#region Параметры

			// Unlike the volume and flow parameters below, this parameter is attached to neither a
			// channel nor a system.
			DefineMeasureParam( new MeasureParam( "Time", 33205, CommonParamEnum.DateTime ) );

			var ms1=new MeasureSystem( 1, "ИС" );
			DefineMeasureSystem( ms1 );

			var g1=new MeasureChannelGroup();
			DefineMeasureChannelGroup( g1 );

			// This is channel number 1, named "Канал 1". The volume and flow parameters below
			// attach to this object, while TНС attaches to the measuring system ms1.
			var mc1=new MeasureChannel( g1, 1, string.Format( "Канал {0}", 1 ), ms1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill );
			DefineMeasureChannel( mc1 );

			// V+
			DefineMeasureParam( new MeasureParam( mc1, "Vплюс", 33202, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume ) );
			// V-
			DefineMeasureParam( new MeasureParam( mc1, "Vминус", 33203, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume ) );
			// Расход
			DefineMeasureParam( new MeasureParam( mc1, "Q", 33201, CommonParamEnum.ExpenseVolume ) );

			// Время НС
			DefineMeasureParam( new MeasureParam( ms1, "TНС", 33219, CommonParamGroupEnum.TimeIdle ) );

			#endregion Параметры

			#region Таблицы

			// Only the three time-keyed tables, ids 33220 to 33222, get columns from
			// OnDefineTable. The index-keyed tables 33224 and 33225 fall outside its switch and
			// get no fields there.
			DefineTable( new TableInfo( 33220, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 768, 14 ) );
			DefineTable( new TableInfo( 33221, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 64, 14 ) );
			DefineTable( new TableInfo( 33222, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 64, 14 ) );
			DefineTable( new TableInfo( 33224, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );
			DefineTable( new TableInfo( 33225, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );

			#endregion Таблицы

			#endregion Измерения
		}

		/// <summary>
		/// Вычисляет группу к которой относится указанная версия прибора.
		/// </summary>
		/// <param name="version">Версия прибора (формат: GALLEZA 12.12.02.00).</param>
		/// <returns></returns>
		protected override int OnGetVersionGroup( String version ) {
			List<int> vp=GetVersionParts( version, 2, 4 );
			List<int> v=vp;

			if( ( vp!=null )&&( v[ 0 ]==12 )&&( v[ 1 ]==12 ) )
				return 0;	// 12.12.xx.xx

			return -1;
		}

		/// <summary>
		/// Проверка настроек счётчика.
		/// </summary>
		/// <param name="equipSettings">Настройки для проверки.</param>
		/// <param name="checkReason">Причина проверки.</param>
		/// <returns>результат проверки (маска).</returns>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings( EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason ) {
			EquipSettingsCheckResultEnum result=EquipSettingsCheckResultEnum.Ok;

			// Any version for which OnGetVersionGroup returns -1 adds NoVersion to the mask.
			// Otherwise the result stays Ok.
			if( OnGetVersionGroup( equipSettings.Version )==(-1) )
				result|=EquipSettingsCheckResultEnum.NoVersion;

			return result;
		}

		protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses ) {
			foreach( RequestDef req in responses ) {
				// Each reply is parsed once and only its first value is used. Replies whose
				// ParamId matches no case are skipped.
				var ld=ResponseData.Parse( req );
				switch( req.ParamId ) {
					// Версия прибора.
					case( 33200 ):
						esProcessInfo.EquipSettingsInfo[ "Version" ]=ld.Values[ 0 ];
						break;
					// Заводской номер прибора.
					case( 33108 ):
						// The serial number is written into TempData, not into the settings
						// indexer that holds the version.
						esProcessInfo.EquipSettingsInfo.TempData[ "SerialNumber" ]=ld.Values[ 0 ];
						break;
					// Единицы измерения объема и расхода.
					case( 33235 ):
						// The raw code is shifted by one before it is stored at index 1, so a
						// reply of "0" becomes 1 and "1" becomes 2. Int32.Parse throws if the
						// reply is not an integer.
						esProcessInfo.EquipSettingsInfo[ 1 ]=Int32.Parse( ld.Values[ 0 ] )+1;
						break;
				}
			}
		}

		internal override void OnDefineTable( DefineTableEventArgs args ) {
			int paramId=args.Table.ParamId;
			switch( paramId ) {
				case( 33220 ):
				case( 33221 ):
				case( 33222 ):
					// The Time column is added first. Total columns follow, built from measure
					// parameters fetched by name, so the names Vплюс, Vминус and TНС must match
					// those given in the constructor.
					args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ) ) );

					args.DefineMakeTotal( new TableFieldInfo( MeasureParams[ "Vплюс" ], "Vплюс", TableFieldDataType.Double ) );
					args.DefineMakeTotal( new TableFieldInfo( MeasureParams[ "Vминус" ], "Vминус", TableFieldDataType.Double ) );
					args.DefineMakeTotal( new TableFieldInfo( MeasureParams[ "TНС" ], "TНС", TableFieldDataType.Double ) );
					break;
			}
		}

		#endregion EquipTypeInfo_Galleza_MR_... Члены
	}
}
