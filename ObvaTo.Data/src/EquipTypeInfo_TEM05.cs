/*
 * Describes a metering device with six heat systems and seven measurement channels to the
 * framework. The constructor registers connection types, a read-only software-version setting,
 * measurement parameters, event groups and one hourly archive table. The overridden hooks later
 * supply that table's byte layout, the status-bit events, version matching and bus-address limits.
 * OnDefineTable and OnGetEquipEvents look parameters up by the names the constructor gives them,
 * so names such as "V3" or "error5" must match in both places. Archive fields sit back to back in
 * one binary row, from offset 0 through offset 367.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Sealed device description whose base is built with the Custom category.
	/// </summary>
	public sealed class EquipTypeInfo_TEM05 : EquipTypeInfo
	{
		internal EquipTypeInfo_TEM05( EquipTypeInfoSettings settings )
			: base( settings, EquipTypeCategoryEnum.Custom )
		{
			// Parameters and archives are the only capabilities assigned here; the assignment
			// replaces any earlier value rather than adding to it.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			// The default address 1 is the lowest value ValidateBusAddress accepts.
			DefaultBusAddress = 1;

			// Every connection group is registered with ConnectionTypeCaseEnum.All, so supporting
			// another transport means adding one more call in this block.
			SetConnectionGroupType( ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All );

			SetConnectionGroupType( ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All );

			SetConnectionGroupType( ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All );

			SetConnectionGroupType( ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All );
			SetConnectionGroupType( ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All );

			//Версия прогр.обеспечения
			var esParam = DefineSettings( new EquipSettingParam( 241003, EquipSettingParamPurposeEnum.All, null,
				"SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String ) );
			esParam.ReadOnly = true;

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			//***********Создание дополнительных парметров прибора

			int[] Vi=   new int[] { 112226,  112227,  112228,  112229,  112230,  112231};
			// Each array holds one parameter id per heat system or channel and is indexed with i -
			// 1 in the loops below, so entry 0 belongs to system or channel 1.
			int[] Mi=   new int[] { 112232,  112233,  112234,  112235,  112236,  112237};
			int[] Qi=   new int[] { 112238,  112239,  112240,  112241,  112242,  112243};  //Q1

			int[] Tnarabi=    new int[]{ 112246,  112247,  112248,  112249,  112250,  112251};  //Qнараб
			int[] TGmini=     new int[]{ 112252,  112253,  112254,  112255,  112256,  112257};  //Tgmin
			int[] TGmaxi=     new int[]{ 112258,  112259,  112260,  112261,  112262,  112263};  //Tgmax
			int[] Tdti=     new int[]{ 112264,  112265,  112266,  112267,  112268,  112269};   //tdt
			int[] Tndti=    new int[]{ 112270,  112271,  112272,  112273,  112274,  112275};   //Tндт
			// mti holds seven ids because the channel loop gives all seven channels a temperature,
			// including channel 7.
			int[] mti=      new int[]{ 112182,  112183,  112184,  112185,  112186,  112187,  112188};
			int[] mpi=      new int[]{ 112189,  112190,  112191,  112192,  112193,  112194,  112195};
			int[] Gvi=      new int[]{ 112196,  112197,  112198,  112199,  112200,  112201};
			int[] Gmi=      new int[]{ 112202,  112203,  112204,  112205,  112206,  112207};


			// Device-level parameters, not tied to any system or channel: clock time and contract
			// day.
			DefineMeasureParam( new MeasureParam( "Time", 241176, CommonParamEnum.DateTime ) );
			DefineMeasureParam( new MeasureParam( "ContractDay", 241192, CommonParamEnum.ContractDay ) );

			DefineMeasureParam( new MeasureParam( "Qall", 241144 ) );
			// SetIsNoDefault is applied to this operating-time parameter and to no other parameter
			// in this constructor.
			DefineMeasureParam( new MeasureParam( "Tраб", 241145, CommonParamGroupEnum.TimeWork ).SetIsNoDefault() );


			// Creates heat systems 1..6, named ТС1..ТС6, and attaches each system's energy,
			// operating-time and fault-time parameters. For example, i = 2 gives "Q2" with id
			// Qi[1] = 112239.
			for( int i = 1; i <= 6; i++ )
			{

				var msIs = new MeasureSystem( i, "ТС" + i.ToString() );
				DefineMeasureSystem( msIs );

				DefineMeasureParam( new MeasureParam( msIs, "Q" + i.ToString(), Qi[ i - 1 ], CommonParamGroupEnum.ThermalEnergyConsumed ) );


				DefineMeasureParam( new MeasureParam( msIs, "Tнараб" + i.ToString(), Tnarabi[ i - 1 ], CommonParamGroupEnum.TimeWork ) );
				DefineMeasureParam( new MeasureParam( msIs, "TGmin" + i.ToString(), TGmini[ i - 1 ], CommonParamGroupEnum.TimeGLessGmin ) );
				DefineMeasureParam( new MeasureParam( msIs, "TGmax" + i.ToString(), TGmaxi[ i - 1 ], CommonParamGroupEnum.TimeGMoreGmax ) );
				DefineMeasureParam( new MeasureParam( msIs, "Tdt" + i.ToString(), Tdti[ i - 1 ], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures ) );
				DefineMeasureParam( new MeasureParam( msIs, "Tош" + i.ToString(), Tndti[ i - 1 ], CommonParamGroupEnum.TimeIdleFailure ) );
				// The error parameter gets no id, only the status-word role. Its name is what the
				// event-group loop and OnDefineTable use to find it.
				DefineMeasureParam( new MeasureParam( msIs, "error" + i.ToString(), CommonParamEnum.StatusWord ) );
			}



			//DefineChannels
			var mcg = new MeasureChannelGroup( 1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels );
			// Seven channels share one group that allows channels of different kinds, and each
			// channel may be bound to any of the listed scheme roles.
			DefineMeasureChannelGroup( mcg );

			for( int i = 1; i <= 7; i++ )
			{
				var mcIs = new MeasureChannel( mcg, i, string.Format( "Канал {0}", i ),
					SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
					SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill );
				DefineMeasureChannel( mcIs );

				// Channel 7 gets no volume, mass, flow or pressure parameters, only the
				// temperature defined after this block.
				if( i <= 6 )
				{
					DefineMeasureParam( new MeasureParam( mcIs, "V" + i.ToString(), Vi[ i - 1 ], CommonParamEnum.Volume ) );
					DefineMeasureParam( new MeasureParam( mcIs, "M" + i.ToString(), Mi[ i - 1 ], CommonParamEnum.Weight ) );
					DefineMeasureParam( new MeasureParam( mcIs, "Gv" + i.ToString(), Gvi[ i - 1 ], CommonParamEnum.ExpenseVolume ) );
					DefineMeasureParam( new MeasureParam( mcIs, "Gm" + i.ToString(), Gmi[ i - 1 ], CommonParamEnum.ExpenseWeight ) );
					DefineMeasureParam( new MeasureParam( mcIs, "mp" + i.ToString(), mpi[ i - 1 ], CommonParamEnum.Pressure ) );
				}

				DefineMeasureParam( new MeasureParam( mcIs, "mt" + i.ToString(), mti[ i - 1 ], CommonParamEnum.Temperature ) );

			}


			for( int i = 1; i <= 6; i++ )
			{
				// Must run after the system loop, because MeasureParams needs the error parameters
				// to exist already. Each group takes its parameter's name, and OnGetEquipEvents
				// fills it with bit meanings.
				DefineEquipEventGroup( MeasureParams["error" + i.ToString()], new EquipEventGroup( "error" + i.ToString(), BitNumberStyleEnum.BitNumber ) );
			}

			//Таблицы
			DefineTable( new TableInfo( 241002, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1728 ) );
		}

		private void DefineEquipSettings()
		{
			// Registers a read-only string setting with id 242003.
			var esParam = DefineSettings( new EquipSettingParam( 242003, EquipSettingParamPurposeEnum.All, null,
				"SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String ) );
			esParam.ReadOnly = true;
		}

		protected override int OnGetVersionGroup( string version )
		{
			// Returns group 0 only when the string contains "TEM-05M", matched case-sensitively.
			// Null, blank or any other text gives -1: "TEM-05M v2" gives 0, and "tem-05m" gives
			// -1.
			if( StringHelper.IsNullOrWhiteSpace( version ) )
			{
				return -1;
			}

			if( version.Contains( "TEM-05M" ) )
			{
				return 0;
			}
			return -1;
		}

		public override bool ValidateBusAddress( int busAddress )
		{
			// Accepts 1 to 99 inclusive, so 0 and 100 are rejected.
			return 1 <= busAddress && busAddress <= 99;
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings( EquipSettingsInfo equipSettings,
			EquipSettingsCheckReasonEnum checkReason )
		{
			// No settings are inspected; every call reports Ok, whatever the check reason.
			return EquipSettingsCheckResultEnum.Ok;
		}

		protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo,
			List<RequestDef> responses )
		{
			// Runs ResponseData.Parse on each response in order; esProcessInfo is not changed in
			// this method.
			foreach( var resp in responses )
			{
				ResponseData.Parse( resp );
			}
		}

		internal override void OnDefineTable( DefineTableEventArgs args )
		{
			// All three ids get the same layout: a 4-byte uint time at offset 0, then fields
			// packed back to back through offset 367. Moving one block's base offset means moving
			// every block after it.
			switch( args.Table.ParamId )
			{
				case 241002:
				case 241003:
				case 241004:
					{
						args.Fields.Add( new TableFieldInfo( "Time",
											new TableFieldDataType( typeof( DateTime ) ),
											new RealDeviceDataType( typeof( uint ), 4, 0 ) ) );
						// Six volumes are read as 8-byte doubles. The first offset steps by 4
						// starting from 4, and the second is 24 further on: j = 1 gives 4 and 28,
						// and j = 6 gives 24 and 48.
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "V" + j.ToString() ],
								"V" + j.ToString(),
								MeasureUnitTypeEnum.MeterCubic,
								TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, (j - 1) * 4 + 4, (j - 1) * 4 + 4 + 24 ) ), ZeroValue_Int32 );
						}
						// Masses use the same scheme from base 52: j = 1 gives 52 and 76, and j =
						// 6 gives 72 and 96.
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "M" + j.ToString() ], "M" + j.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, (j - 1) * 4 + 52, (j - 1) * 4 + 52 + 24 ) ), ZeroValue_Int32 );
						}
						// Energies use base 100: j = 1 gives 100 and 124, and j = 6 gives 120 and
						// 144.
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "Q" + j.ToString() ], "Q" + j.ToString(), MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, (j - 1) * 4 + 100, (j - 1) * 4 + 100 + 24 ) ), ZeroValue_Int32 );
						}

						// Total energy uses offsets 148 and 152, right after the last Q pair.
						// Operating time follows as a uint at 156, stored as UInt32 and exposed as
						// Double.
						args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "Qall" ], "Qall", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 148, 152 ) ), ZeroValue_Int32 );
						args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "Tраб" ], "Tраб", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType( typeof( uint ), 4, 156 ) ), ZeroValue_UInt32 );

						// Five blocks of six 4-byte uint counters sit at bases 160, 184, 208, 232
						// and 256. For example, Tнараб3 is at 160 + 2·4 = 168, and the last
						// counter, Tош6, ends at 280.
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "Tнараб" + j.ToString() ], "Tнараб" + j.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType( typeof( uint ), 4, (j - 1) * 4 + 160 ) ), ZeroValue_UInt32 );
						}
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "TGmin" + j.ToString() ], "TGmin" + j.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType( typeof( uint ), 4, (j - 1) * 4 + 184 ) ), ZeroValue_UInt32 );
						}
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "TGmax" + j.ToString() ], "TGmax" + j.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType( typeof( uint ), 4, (j - 1) * 4 + 208 ) ), ZeroValue_UInt32 );
						}
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "Tdt" + j.ToString() ], "Tdt" + j.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType( typeof( uint ), 4, (j - 1) * 4 + 232 ) ), ZeroValue_UInt32 );
						}
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineMakeDelta( new TableFieldInfo( MeasureParams[ "Tош" + j.ToString() ], "Tош" + j.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType( typeof( uint ), 4, (j - 1) * 4 + 256 ) ), ZeroValue_UInt32 );
						}
						// Six single bytes at 280..285 are added as plain fields, with no measure
						// parameter attached.
						for( int j = 1; j <= 6; j++ )
						{
							args.Fields.Add( new TableFieldInfo( "Comma" + j.ToString(), TableFieldDataType.Byte, new RealDeviceDataType( typeof( byte ), 1, (j - 1) + 280 ) ) );
						}
						// Seven temperatures, one per channel, are read as 4-byte floats from 286
						// (j = 7 gives 310). Six pressures follow from 314 and six mass flows from
						// 338, all exposed as Double.
						for( int j = 1; j <= 7; j++ )
						{
							args.Fields.Add( new TableFieldInfo( MeasureParams[ "mt" + j.ToString() ], "mt" + j.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, (j - 1) * 4 + 286 ) ) );
						}
						for( int j = 1; j <= 6; j++ )
						{
							args.Fields.Add( new TableFieldInfo( MeasureParams[ "mp" + j.ToString() ], "mp" + j.ToString(), MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, (j - 1) * 4 + 314 ) ) );
						}
						for( int j = 1; j <= 6; j++ )
						{
							args.Fields.Add( new TableFieldInfo( MeasureParams[ "Gm" + j.ToString() ], "Gm" + j.ToString(), MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, (j - 1) * 4 + 338 ) ) );
						}
						// The six systems' status bytes at 362..367 are registered through
						// DefineEventPair rather than as plain fields; for example, error4 is the
						// byte at 365.
						for( int j = 1; j <= 6; j++ )
						{
							args.DefineEventPair( new TableFieldInfo( MeasureParams[ "error" + j.ToString() ],
								"error" + j.ToString(),
								TableFieldDataType.Byte, new RealDeviceDataType( typeof( byte ), 1, (j - 1) + 362 ) ) );
						}

						break;
					}
			}
		}

		protected override TableRowTimeTypeEnum OnGetTableRowTimeType( TableInfo tableInfo )
		{
			// Every table of this type stamps rows with StartNextInterval, whatever tableInfo is
			// passed.
			return TableRowTimeTypeEnum.StartNextInterval;
		}

		internal override void OnGetEquipEvents( DefineEquipEventGroupEventArgs args )
		{
			// Matches any group whose name contains "error", which covers error1..error6 from the
			// constructor, and gives each one the same eight bit meanings, bits 0 to 7. Bit 7, for
			// example, maps to the equipment shutdown event.
			if( args.EquipEventGroup.Name.Contains( "error" ) )
			{
				args.DefineEquipEvent( 0, "G1 < min" ).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo );
				args.DefineEquipEvent( 1, "G2 < min" ).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo );
				args.DefineEquipEvent( 2, "G1 > max" ).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi );
				args.DefineEquipEvent( 3, "G2 > max " ).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi );
				args.DefineEquipEvent( 4, "dt < min" ).DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo );
				args.DefineEquipEvent( 5, "тех. неиспр. канала температуры" ).DefineMeaning( CommonEventTypeEnum.Failure_TemperatureSensor );
				args.DefineEquipEvent( 6, "тех. неиспр. канала давления" ).DefineMeaning( CommonEventTypeEnum.Failure_PressureSensor );
				args.DefineEquipEvent( 7 ,"выключение питания" ).DefineMeaning( CommonEventTypeEnum.Shutdown_Equip );
			}
		}
	}
}
