/*
 * Describes a Modbus-based device with two volume channels plus a combination channel. The
 * constructor declares settings, channels, status-word parameters with their event groups, and
 * seven archive tables. The overrides later validate settings, store setting responses by
 * parameter id, give the byte layout of the time-keyed tables and decode status bits.
 * OnProcessEquipSettingResponses writes the "Version" and "UnitCode1" settings, and
 * OnCheckEquipSettings then reads them back, so the names must match in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
	public class EquipTypeInfo_UVR_011 : EquipTypeInfoModbus
	{
		#region Constructor

		internal EquipTypeInfo_UVR_011( EquipTypeInfoSettings settings )
			: base( settings )
		{
			Capability = EquipTypeCapabilityEnum.Params
						  | EquipTypeCapabilityEnum.Archives;

			// Версия прибора
			var versionParam = DefineSettings( new EquipSettingParam( 227000, EquipSettingParamPurposeEnum.All, null,
				"Version", "Версия прибора", EquipSettingParamValueTypeEnum.String ) );
			versionParam.ReadOnly = true;

			// Серийный номер прибора
			DefineSettings( new EquipSettingParam( 227001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора" ) );

			// Контрактный час
			DefineSettings( new EquipSettingParam( 227004, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час" ) );

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			var msIs = new MeasureSystem( 1, "ИС" );
			DefineMeasureSystem( msIs );
			 
			DefineMeasureParam( new MeasureParam( "Time", 227016, CommonParamEnum.DateTime ) );
			// Id 227004 is also the id of the UnitCode1 setting defined above.
			DefineMeasureParam( new MeasureParam( "ContractTime", 227004, CommonParamEnum.ContractTime ) );

			// Both arrays are indexed by i - 1 in the loop, so channel 1 takes 227005 and 227017,
			// and channel 2 takes 227009 and 227018.
			int[] Status =  new int[] { 227005, 227009 };
			int[] volumes = new int[] { 227017, 227018 };
			var mcg = new MeasureChannelGroup();
			DefineMeasureChannelGroup( mcg );
			for( int i = 1; i <= 2; i++ )
			{
				var mcIs = new MeasureChannel( mcg, i, 
					string.Format( "Канал {0}", i ),
					msIs, 
					SchemeChannelTypeEnum.SO_in, 
					SchemeChannelTypeEnum.SO_out, 
					SchemeChannelTypeEnum.GVS_in, 
					SchemeChannelTypeEnum.GVS_out, 
					SchemeChannelTypeEnum.Refill,
					SchemeChannelTypeEnum.HVS,
					SchemeChannelTypeEnum.STV );
				DefineMeasureChannel( mcIs );
					
				DefineMeasureParam( new MeasureParam( mcIs, "V" + i.ToString(), volumes[ i - 1 ], CommonParamEnum.Volume ) );
				// The status word is binary-formatted and channel-scoped. Its event group below
				// has the same name, "Сост1" or "Сост2", which OnGetEquipEvents parses back into a
				// channel number.
				DefineMeasureParam( new MeasureParam( mcIs, "Сост" + i.ToString(), Status[ i - 1 ], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel ) );

				DefineEquipEventGroup( MeasureParams[ "Сост" + i.ToString() ], new EquipEventGroup( "Сост" + i.ToString(), BitNumberStyleEnum.BitNumber ) );
			}

			// Комбинационный канал.
			var mc = new MeasureChannel( mcg, 3, "Комбинационный канал", msIs,
				SchemeChannelTypeEnum.SO_in, 
				SchemeChannelTypeEnum.SO_out, 
				SchemeChannelTypeEnum.GVS_in, 
				SchemeChannelTypeEnum.GVS_out, 
				SchemeChannelTypeEnum.Refill,
				SchemeChannelTypeEnum.HVS,
				SchemeChannelTypeEnum.STV );
			DefineMeasureChannel( mc );

			// Channel 3 carries only the combined volume Vc, with no status word and no event
			// group.
			DefineMeasureParam( new MeasureParam( mc, "Vc", 227019, CommonParamEnum.Volume ) );

			//Таблицы
			DefineTable( new TableInfo( 227027, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0 ) );
			// Ids 227027..227029 and 227034 are time-keyed hour, day, month and year archives. The
			// three index-keyed tables, 227030..227032, get no fields from OnDefineTable.
			DefineTable( new TableInfo( 227028, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 548, 0 ) );
			DefineTable( new TableInfo( 227029, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0 ) );
			DefineTable( new TableInfo( 227034, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 12, 0 ) );
			DefineTable( new TableInfo( 227030, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 256, 0 ) );
			DefineTable( new TableInfo( 227031, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 256, 0 ) );
			DefineTable( new TableInfo( 227032, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 256, 0 ) );
		}

		#endregion //Constructor

		#region Methods

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings( EquipSettingsInfo equipSettings,
																			  EquipSettingsCheckReasonEnum checkReason )
		{
			// Flags are OR-ed together, so a blank version and a missing UnitCode1 yield NoVersion
			// | NoSettings in a single result.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
			if( OnGetVersionGroup( equipSettings.Version ) == -1 )
			{
				result |= EquipSettingsCheckResultEnum.NoVersion;
			}

			if( equipSettings["UnitCode1"] == null )
			{
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// The value at index 1 must lie in 0..23; a value of 24 or -1, for example, adds
			// NoSettings.
			if( equipSettings[1] < 0 || equipSettings[1] > 23 )
			{
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			return result;
		}

		protected override int OnGetVersionGroup( string version )
		{
			// Any non-blank version string is accepted as group 0; only null or whitespace gives
			// -1.
			if( StringHelper.IsNullOrWhiteSpace( version ) )
			{
				return -1;
			}
			return 0;
		}

		protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo,
																List<Transport.RequestDef> responses )
		{
			foreach( var resp in responses )
			{
				ResponseData responseData = ResponseData.Parse( resp );
				// Only the first parsed value is kept. Version and contract hour go into the
				// settings themselves, the serial number goes only into TempData, and any other id
				// is skipped.
				switch( resp.ParamId )
				{
					case 227000:
						esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
						break;
					case 227001:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
						break;
					case 227004:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
						break;
				}
			}
		}

		internal override void OnDefineTable( DefineTableEventArgs args )
		{
			// Hour, day, month and year tables share one 34-byte row: a 7-byte time at 0, a flag
			// byte at 7, three 8-byte volume doubles at 8, 16 and 24, and a UInt16 crc at 32.
			switch( args.Table.ParamId )
			{
				case 227027:
				case 227028:
				case 227029:
				case 227034:
					args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) )
													   , new RealDeviceDataType( typeof( DateTime ), 7, 0 ) ) );
					args.Fields.Add( new TableFieldInfo( "ucTimeFlag", TableFieldDataType.Byte,
													   new RealDeviceDataType( typeof( byte ), 1, 7 ) ) );


					// Volumes go through DefineMakeTotal and map onto V1, V2 and Vc, which the
					// constructor must already have defined.
					args.DefineMakeTotal( new TableFieldInfo( MeasureParams["V1"], "dQi1", MeasureUnitTypeEnum.MeterCubic,
															TableFieldDataType.Double,
															new RealDeviceDataType( typeof( double ), 8, 8 ) ) );
					args.DefineMakeTotal( new TableFieldInfo( MeasureParams["V2"], "dQi2", MeasureUnitTypeEnum.MeterCubic,
															TableFieldDataType.Double,
															new RealDeviceDataType( typeof( double ), 8, 16 ) ) );
					args.DefineMakeTotal( new TableFieldInfo( MeasureParams["Vc"], "dQiC", MeasureUnitTypeEnum.MeterCubic,
															TableFieldDataType.Double,
															new RealDeviceDataType( typeof( double ), 8, 24 ) ) );

					args.Fields.Add( new TableFieldInfo( "crc", TableFieldDataType.UInt16,
													   new RealDeviceDataType( typeof( UInt16 ), 2, 32 ) ) );
					break;
			}
		}

		internal override void OnGetEquipEvents( Data.DefineEquipEventGroupEventArgs args )
		{
			if( args.EquipEventGroup.Name.StartsWith( "Сост" ) )
			{
				// Dropping the first four characters of the group name leaves the channel number:
				// "Сост2" becomes "2", which selects channel 2. FirstOrDefault gives null if no
				// channel has that number.
				var channel = MeasureChannels.FirstOrDefault( it => it.Number == int.Parse( args.EquipEventGroup.Name.Remove( 0, 4 ) ) );
				args.DefineEquipEvent( 0, "Нет сигнала" ).DefineMeaning( CommonEventTypeEnum.Failure_Channel, channel );
				args.DefineEquipEvent( 1, "Qm > Qmax" ).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channel );
			}
		}

		protected override ObvaTo.Data.TableRowTimeTypeEnum OnGetTableRowTimeType( TableInfo tableInfo )
		{
			// Every table dates its rows by EndOfInterval, regardless of tableInfo.
			return TableRowTimeTypeEnum.EndOfInterval;
		}

		#endregion //Methods
	}
}
