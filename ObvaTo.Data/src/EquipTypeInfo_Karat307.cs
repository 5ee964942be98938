/*
 * Describes the Карат-307 device type for the rest of the program: the constructor declares its
 * settings, metering-scheme systems, six measure systems, sixteen measure channels, their measure
 * parameters and the archive tables, and the overrides then build on those declarations. Measure
 * parameters are keyed by names assembled from a prefix and a number ("V" + 3 gives "V3").
 * OnDefineTable and OnGetEquipEvents look them up again by those same strings, so a renamed prefix
 * or a changed loop bound must change in every place together. Settings read from the device pass
 * through OnProcessEquipSettingResponses into EquipSettingsInfo. OnCheckEquipSettings validates
 * them, and GetTableFieldSettings uses two of them to pick the pressure and energy units.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data {
	/// <summary>
	/// Прибор Карат-307.
	/// </summary>
	public sealed class EquipTypeInfo_Karat307: EquipTypeInfo_Karat_Base {

		/// <summary>
		/// Each Define call registers its object with the base class, and later steps read some of
		/// them back through MeasureParams. A parameter must therefore be defined before any event
		/// group or table field refers to it by name.
		/// </summary>
		internal EquipTypeInfo_Karat307( EquipTypeInfoSettings settings ): base( settings ) {
			// The device is declared as offering current parameters and archives. Both are defined
			// below.
			base.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			#region Настройки

			{
				// The device version is filled from the response with id 129023 and checked by
				// OnGetVersionGroup. It is read-only because it comes from the device rather than
				// from the user.
				var setting = base.DefineSettings(
						new EquipSettingParam( 129023, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String )
					);
				setting.ReadOnly = true;
			}
			// The response with this id is written to TempData["SerialNumber"], not into the
			// settings indexer that the other responses use.
			base.DefineSettings(
					new EquipSettingParam( 129013, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора" )
				);
			{
				// The list keys "0" and "1" must stay equal to the case labels in
				// GetTableFieldSettings. With "0" the pressure fields are shown in kgf/cm², and
				// with "1" in MPa.
				var setting = base.DefineSettings(
						new EquipSettingParam( 130053, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List )
					);
				setting.values.Add( "0", "кгс/см2" );
				setting.values.Add( "1", "МПа" );
			}
			{
				// The keys "0" to "4" match the thermal-energy switch in GetTableFieldSettings.
				// For example, "3" selects MegaWattHour for every field in the ThermalEnergy unit
				// group.
				var setting = base.DefineSettings(
						new EquipSettingParam( 130054, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List )
					);
				setting.values.Add( "0", "Гкал" );
				setting.values.Add( "1", "ГДж" );
				setting.values.Add( "2", "МДж" );
				setting.values.Add( "3", "МВт*ч" );
				setting.values.Add( "4", "кВт*ч" );
			}
			// This setting uses the same id, 129028, as the ContractDay measure parameter defined
			// further down. A response with that id is stored as UnitCode3.
			base.DefineSettings(
					new EquipSettingParam( 129028, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный день" )
				);
			{
				// This shares id 129022 with the "КС" measure parameter. It is read-only and is
				// filled from the device response.
				var setting = base.DefineSettings(
						new EquipSettingParam( 129022, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрольная сумма (ИК конфигурации)" )
					);
				setting.ReadOnly = true;
			}
			{
				// This setting is hidden from the user. A response with id 130364 is stored under
				// the name "ArrayStructure", and OnCheckEquipSettings requires that value to be
				// non-blank.
				var setting = base.DefineSettings(
						new EquipSettingParam( 130364, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Конфигурация архивной записи", EquipSettingParamValueTypeEnum.String )
					);
				setting.Visible = false;
			}
			{
				// The four list entries give byte orders for float values. The setting is declared
				// with id 0, and OnCheckEquipSettings treats a null UnitCode5 as missing settings
				// like the other unit codes.
				var setting = base.DefineSettings(
						new EquipSettingParam( 0, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Порядок следования байт в числах типа float", EquipSettingParamValueTypeEnum.List )
					);
				setting.values.Add( "0", "0 1 2 3" );
				setting.values.Add( "1", "1 0 3 2" );
				setting.values.Add( "2", "3 2 1 0" );
				setting.values.Add( "3", "2 3 0 1" );
				// The default key "1" selects the "1 0 3 2" entry.
				setting.DefaultValue = "1";
			}
			{
				// This shares id 130283 with the "КСПО" measure parameter, and its response is
				// stored as "CrcSoftware".
				var setting = base.DefineSettings(
						new EquipSettingParam( 130283, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма программы вычислителя" )
					);
				setting.ReadOnly = true;
			}

			#endregion

			#region Схема узла учета

			// These are the system types that a metering scheme built on this device may contain.
			// The channel types listed for each channel below are drawn from the same kinds of
			// systems.
			base.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			#endregion

			#region Измерительные параметры

			{
				// This is the device-wide status word, stored in binary format and not bound to
				// any measure system or channel.
				var measureParam = new MeasureParam(
						"НС_прибора", 130282, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }
					);
				base.DefineMeasureParam( measureParam );

				// The event group carries the parameter's name. OnGetEquipEvents compares that
				// name against "НС_прибора" exactly and gives it only bits 0 and 1.
				var xEq = new EquipEventGroup( "НС_прибора", BitNumberStyleEnum.BitNumber );
				// This lookup works only because the parameter was registered on the line above.
				base.DefineEquipEventGroup( MeasureParams[ "НС_прибора" ], xEq );
			}
			{
				// The device-wide parameters for time, contract day and the two checksums carry
				// request ids and are attached to no system or channel.
				var measureParam = new MeasureParam( "Time", 130275, new[] { CommonParamEnum.DateTime } );
				base.DefineMeasureParam( measureParam );
			}
			{
				var measureParam = new MeasureParam( "ContractDay", 129028, new[] { CommonParamEnum.ContractDay } );
				base.DefineMeasureParam( measureParam );
			}
			{
				var measureParam = new MeasureParam( "КС", 129022, new[] { CommonParamEnum.CrcSettings } );
				base.DefineMeasureParam( measureParam );
			}
			{
				var measureParam = new MeasureParam( "КСПО", 130283, new[] { CommonParamEnum.CrcSoftware } );
				base.DefineMeasureParam( measureParam );
			}
			// Each array holds 16 request ids, one per channel, and is read at [ch - 1] in the
			// channel loop. For channel 1 the flow parameter gets fif[0] = 130284, and for channel
			// 16 it gets fif[15] = 130299. The array lengths must stay equal to the channel count,
			// or the lookup goes out of range.
			int[] fif = new int[16] { 130284, 130285, 130286, 130287, 130288, 130289, 130290, 130291, 130292, 130293, 130294, 130295, 130296, 130297, 130298, 130299 };
			int[] tif = new int[16] { 130300, 130301, 130302, 130303, 130304, 130305, 130306, 130307, 130308, 130309, 130310, 130311, 130312, 130313, 130314, 130315 };
			int[] pif = new int[16] { 130316, 130317, 130318, 130319, 130320, 130321, 130322, 130323, 130324, 130325, 130326, 130327, 130328, 130329, 130330, 130331 };
			int[] gif = new int[16] { 130332, 130333, 130334, 130335, 130336, 130337, 130338, 130339, 130340, 130341, 130342, 130343, 130344, 130345, 130346, 130347 };
			int[] qif = new int[16] { 130348, 130349, 130350, 130351, 130352, 130353, 130354, 130355, 130356, 130357, 130358, 130359, 130360, 130361, 130362, 130363 };
			// The loop creates measure systems 1 to 6, named "ИС 1" to "ИС 6". Each gets seven
			// parameters whose names end in its number, such as "Tmin4" and "НС4". OnDefineTable
			// asks for these names only when i <= 6, because they exist for no other number.
			for ( int i = 1; i <= 6; i++ ) {
				var measureSystem = new MeasureSystem( i, $"ИС {i}" );
				base.DefineMeasureSystem( measureSystem );

				{
					// The time parameters of a system have no request id. They are tied only to
					// common parameter groups, or to a single common parameter in the case of
					// "Tэп".
					var measureParam = new MeasureParam( measureSystem, "Tmin" + i, new[] { CommonParamGroupEnum.TimeGLessGmin } );
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( measureSystem, "Tmax" + i, new[] { CommonParamGroupEnum.TimeGMoreGmax } );
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( measureSystem, "Tdt" + i, new[] { CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures } );
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( measureSystem, "Tф" + i, new[] { CommonParamGroupEnum.TimeIdleFailure } );
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( measureSystem, "Tэп" + i, new[] { CommonParamEnum.TimeExternalPowerLack } );
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( measureSystem, "Tраб" + i, new[] { CommonParamGroupEnum.TimeWork } );
					base.DefineMeasureParam( measureParam );
				}
				{
					// The per-system status word is named "НС" plus the system number.
					// OnGetEquipEvents strips the first two characters of the group name to find
					// the system again, so this prefix must keep exactly two characters.
					var measureParam = new MeasureParam( measureSystem, "НС" + i, new[] { CommonParamEnum.StatusWord } );
					base.DefineMeasureParam( measureParam );

					// The group is registered right after its parameter, because
					// MeasureParams["НС" + i] on the next line must already resolve.
					var xEq = new EquipEventGroup( "НС" + i, BitNumberStyleEnum.BitNumber );
					base.DefineEquipEventGroup( MeasureParams[ "НС" + i ], xEq );
				}
			}

			// All 16 channels share this single group. Its flag permits channels of different
			// kinds within the group.
			var groups = new MeasureChannelGroup( 1, "Каналы", MeasureChannelGroupFlagsEnum.AllowDifferentChannels );
			base.DefineMeasureChannelGroup( groups );

			MeasureChannel mc;
			// Channels are numbered 1 to 16. Each may be assigned any of the listed scheme channel
			// types, and each gets ten parameters whose names end in the channel number.
			for ( int ch = 1; ch <= 16; ch++ ) {
				mc = new MeasureChannel( groups, ch, $"Канал {ch}", null,
					SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
					SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
					SchemeChannelTypeEnum.Air_outside,
					SchemeChannelTypeEnum.Refill,
					SchemeChannelTypeEnum.HVS,
					SchemeChannelTypeEnum.STV,
					SchemeChannelTypeEnum.GS,
					SchemeChannelTypeEnum.ES_Tarif
				);
				base.DefineMeasureChannel( mc );
				{
					// Flow "F" receives a request id from fif, but none of the tables in
					// OnDefineTable includes an "F" field.
					var measureParam = new MeasureParam( mc, "F" + ch,
						fif[ ch - 1 ],
						new[] { CommonParamGroupEnum.ExpenseVolumeSystem },
						new[] { CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseVolumeColdWater, CommonParamEnum.ExpenseVolumeWork }
					);
					base.DefineMeasureParam( measureParam );
				}
				{
					// Volume "V" has no request id. It maps to a volume group and to volume
					// parameters for several media.
					var measureParam = new MeasureParam( mc, "V" + ch,
						new[] { CommonParamGroupEnum.VolumeConsumed },
						new[] { CommonParamEnum.Volume, CommonParamEnum.VolumeColdWater, CommonParamEnum.VolumeWork, CommonParamEnum.VolumeWorkGas }
					);
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( mc, "G" + ch,
						gif[ ch - 1 ],
						new[] { CommonParamGroupEnum.WeightConsumed },
						new[] { CommonParamEnum.Weight, CommonParamEnum.WeightColdWater }
					);
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( mc, "T" + ch,
						tif[ ch - 1 ],
						new[] { CommonParamGroupEnum.DifferenceOfTemperatures },
						new[] { CommonParamEnum.Temperature, CommonParamEnum.TemperatureColdWater, CommonParamEnum.TemperatureOutside }
					);
					base.DefineMeasureParam( measureParam );
				}
				{
					// Pressure is mapped only to common parameters, with no parameter group. Its
					// unit is resolved later from UnitCode1.
					var measureParam = new MeasureParam( mc, "P" + ch,
						pif[ ch - 1 ],
						new[] { CommonParamEnum.Pressure, CommonParamEnum.PressureColdWater }
					);
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( mc, "Q" + ch,
						qif[ ch - 1 ],
						new[] { CommonParamGroupEnum.ThermalEnergyConsumed },
						new[] { CommonParamEnum.ThermalEnergy }
					);
					base.DefineMeasureParam( measureParam );
				}
				{
					// The four counters "C1_" to "C4_" all map to the same direct active
					// electric-energy common parameter.
					var measureParam = new MeasureParam( mc, "C1_" + ch, new[] { CommonParamEnum.ElectricEnergyActiveDirect } );
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( mc, "C2_" + ch, new[] { CommonParamEnum.ElectricEnergyActiveDirect } );
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( mc, "C3_" + ch, new[] { CommonParamEnum.ElectricEnergyActiveDirect } );
					base.DefineMeasureParam( measureParam );
				}
				{
					var measureParam = new MeasureParam( mc, "C4_" + ch, new[] { CommonParamEnum.ElectricEnergyActiveDirect } );
					base.DefineMeasureParam( measureParam );
				}
			}

			#endregion

			#region База данных

                 // hour
                 base.DefineTable(
                    new TableInfo( 129000, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1536 ), null, null
                 );
                 // day
                 base.DefineTable(
                    new TableInfo( 129001, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1536 - 80, 0 ), null, null
                 );
                 // ирл sum
                 base.DefineTable(
                    new TableInfo( 129002, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 0 ), null, null
                 );
                 // ирл delta
                 base.DefineTable(
                    new TableInfo( 129003, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 0 ), null, null
                 );
                 // contract
                 base.DefineTable(
                    new TableInfo( 129007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0 ), null, null
                 );
                 // This time-keyed table has the day archive type and the size argument 496.
                 // OnDefineTable gives it the same field layout as the hour and day tables, 129000
                 // and 129001.
                 base.DefineTable(
                    new TableInfo( 129004, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 496, 0 ), null, null
                 );
                 // jEvents
                 base.DefineTable(
                    new TableInfo( 129005, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1008, 0 ), null, null
                 );
                 // LogicDischargeTask
                 base.DefineTable(
                    new TableInfo( 129006, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2 * 1024 * 1024 / 512, 0 ), null, null
                 );

			#endregion
		}

		#region Методы архивов

		/// <summary>
		/// Each problem found is OR-ed into the flags, so one call can report NoVersion and
		/// NoSettings at once. Ok is returned only when none of the checks fires.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings( EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason ) {
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// Any version other than the exact string "307" counts as missing.
			if ( OnGetVersionGroup( equipSettings.Version ) == -1 ) result |= EquipSettingsCheckResultEnum.NoVersion;
			// The loop covers UnitCode1 to UnitCode5. A null in any of them marks the settings as
			// incomplete.
			for ( int i = 1; i <= 5; i++ ) if ( equipSettings[ "UnitCode" + i ] == null ) result |= EquipSettingsCheckResultEnum.NoSettings;
			// The archive-record structure read from the device must be present, because a blank
			// value fails the check.
			if ( StringHelper.IsNullOrWhiteSpace( equipSettings.ArrayStructure ) ) result |= EquipSettingsCheckResultEnum.NoSettings;
			// The value at integer index 3 of the settings must lie between 1 and 28 inclusive.
			// For example, 0 or 31 adds NoSettings.
			if ( equipSettings[3] < 1 || equipSettings[3] > 28 ) result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// The method returns version group 0 for "307". Null, blank and every other string return
		/// -1, which OnCheckEquipSettings reports as NoVersion.
		/// </summary>
		protected override int OnGetVersionGroup( string version ) {
			if ( StringHelper.IsNullOrWhiteSpace( version ) ) return -1;
			if ( version == "307" ) return 0;

			return -1;
		}

		/// <summary>
		/// Each response is parsed, and only its first value is stored, under the setting name
		/// chosen by its ParamId. Ids not listed in the switch are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses ) {
			foreach ( var res in responses ) {
				var data = ResponseData.Parse( res );

				switch ( res.ParamId ) {
					case 129023:
						esProcessInfo.EquipSettingsInfo[ "Version" ] = data.Values[ 0 ];
						break;
					case 129013:
						// The serial number is stored in TempData rather than in the settings
						// themselves.
						esProcessInfo.EquipSettingsInfo.TempData[ "SerialNumber" ] = data.Values[ 0 ];
						break;
					case 130053:
						esProcessInfo.EquipSettingsInfo[ "UnitCode1" ] = data.Values[ 0 ];
						break;
					case 130054:
						esProcessInfo.EquipSettingsInfo[ "UnitCode2" ] = data.Values[ 0 ];
						break;
					case 129028:
						esProcessInfo.EquipSettingsInfo[ "UnitCode3" ] = data.Values[ 0 ];
						break;
					case 129022:
						esProcessInfo.EquipSettingsInfo[ "UnitCode4" ] = data.Values[ 0 ];
						break;
					case 130364:
						esProcessInfo.EquipSettingsInfo[ "ArrayStructure" ] = data.Values[ 0 ];
						break;
					case 130283:
						esProcessInfo.EquipSettingsInfo[ "CrcSoftware" ] = data.Values[ 0 ];
						break;
				}
			}
		}
    /// <summary>
    /// The method builds the field list for each archive table when the base class defines it. Ids
    /// that match no case get no fields from this method.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args) {
			int archiveId = args.Table.ParamId;
			switch (archiveId) {
				// Four tables share one layout: "Time", then for each of the 16 channels V, G, T,
				// P, Q and C1 to C4, plus the seven system fields for channels 1 to 6. That gives
				// 1 + 16·9 + 6·7 = 187 field definitions.
				case 129000:
				case 129001:
				case 129002:
				case 129004:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					// Counters are defined with DefineMakeTotal, while temperature and pressure
					// are added as plain fields. Pressure and heat use a unit group rather than a
					// fixed unit, so their display unit comes from GetTableFieldSettings.
					for (int i = 1; i <= 16; i++) {
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G" + i], "G" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i], "T" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + i], "Q" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["C1_" + i], "C1_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["C2_" + i], "C2_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["C3_" + i], "C3_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["C4_" + i], "C4_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						// The system-level fields exist only for indices 1 to 6, because only six
						// measure systems and their parameters are defined. This block reuses the
						// channel loop index as the system number.
						if (i <= 6) {
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin" + i], "Tmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax" + i], "Tmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt" + i], "Tdt" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп" + i], "Tэп" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб" + i], "Tраб" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							// The status word is added as an event pair, not as a total.
							args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.Int32));
						}
					}
					break;
				// This table has the same fields as the previous case. The counters use
				// DefineMakeDelta with the ZeroValue_100_000_000 argument instead of
				// DefineMakeTotal.
				case 129003:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					for (int i = 1; i <= 16; i++) {
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G" + i], "G" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i], "T" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + i], "Q" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["C1_" + i], "C1_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["C2_" + i], "C2_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["C3_" + i], "C3_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["C4_" + i], "C4_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
						if (i <= 6) {
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin" + i], "Tmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax" + i], "Tmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt" + i], "Tdt" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп" + i], "Tэп" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб" + i], "Tраб" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.Int32));
						}
					}
					break;
				// This table holds two blocks of 187 definitions, 374 in all. The first block uses
				// totals like the hour table, and the second repeats the layout as deltas with the
				// suffix "_к".
				case 129007:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					for (int i = 1; i <= 16; i++) {
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G" + i], "G" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i], "T" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + i], "Q" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["C1_" + i], "C1_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["C2_" + i], "C2_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["C3_" + i], "C3_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["C4_" + i], "C4_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						if (i <= 6) {
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin" + i], "Tmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax" + i], "Tmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt" + i], "Tdt" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп" + i], "Tэп" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб" + i], "Tраб" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
							args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.Int32));
						}
					}
					// The second block needs its own time column and field names that end in "_к".
					// Otherwise they would collide with the names from the first block.
					args.Fields.Add(new TableFieldInfo("Time_к", TableFieldDataType.DateTime));
					for (int i = 1; i <= 16; i++) {
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i + "_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G" + i], "G" + i + "_к", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i], "T" + i + "_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i + "_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + i], "Q" + i + "_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["C1_" + i], "C1_" + i + "_к", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["C2_" + i], "C2_" + i + "_к", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["C3_" + i], "C3_" + i + "_к", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["C4_" + i], "C4_" + i + "_к", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
						if (i <= 6) {
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin" + i], "Tmin" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax" + i], "Tmax" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt" + i], "Tdt" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф" + i], "Tф" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп" + i], "Tэп" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб" + i], "Tраб" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
							args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i + "_к", TableFieldDataType.Int32));
						}
					}
					break;
				// The two index-keyed tables share a layout of index, time and event code.
				case 129005:
				case 129006:
					args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Событие", TableFieldDataType.Int32));
					break;
			}
		}
		/// <summary>
		/// Получает настройки поля таблицы.
		/// </summary>
		/// <param name="tableField">Поле таблицы.</param>
		/// <param name="equipSettings">Настройки прибора.</param>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings) {
			// Fields without a measure-unit group, which includes every fixed-unit field such as T
			// or V, fall through to the null return.
			if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null) {
				if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure) {
					// The UnitCode1 list key picks the pressure unit. A null or unknown key
					// matches no case and falls through to null.
					switch (equipSettings["UnitCode1"]) {
						case "0":
							return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
						case "1":
							return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
					}
				} else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy) {
					// With UnitCode2 set to "2", every ThermalEnergy-group field gets MegaJoule.
					switch (equipSettings["UnitCode2"]) {
						case "0":
							return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
						case "1":
							return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
						case "2":
							return new TableFieldSettings(MeasureUnitTypeEnum.MegaJoule);
						case "3":
							return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
						case "4":
							return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour);
					}
				}
			}

			// The method returns null when no unit override applies.
			return null;
		}
		#endregion

		/// <summary>
		/// The method supplies bit definitions for the event groups declared in the constructor.
		/// The bit numbers are passed as plain integers to DefineEquipEvent, and bits not listed,
		/// such as 11 or 19, get no definition here.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
			// The device-wide group must be tested first. It also begins with "НС", and stripping
			// two characters from it would leave "_прибора", which int.Parse cannot read.
			if (args.EquipEventGroup.Name == "НС_прибора") {
				args.DefineEquipEvent(0, "ПРЕДУПРЕЖДЕНИЕ");
				args.DefineEquipEvent(1, "АВАРИЯ");
			} else if (args.EquipEventGroup.Name.StartsWith("НС")) {
				// The number is parsed from the group name. For "НС4", Remove(0, 2) leaves "4",
				// which selects measure system 4. That system is passed only to the two
				// Failure_System meanings, at bits 3 and 26.
				var ims = measureSystems.FirstOrDefault(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2)));
				var chdict = MeasureChannels.ToDictionary( it => it.Number );

				// Bits 0 to 7 cover flow, split into errors at 0 to 3 and warnings at 4 to 7.
				args.DefineEquipEvent(0, "ОШИБКА — расход ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(1, "ОШИБКА — расход выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(2, "ОШИБКА — отсутствие напряжения питания у расходомера, получающего питание от сети ~220В").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor);
				args.DefineEquipEvent(3, "ОШИБКА — по полученным данным невозможно рассчитать массу теплоносителя").DefineMeaning(CommonEventTypeEnum.Failure_System, ims);

				args.DefineEquipEvent(4, "ПРЕДУПРЕЖДЕНИЕ — расход ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
				args.DefineEquipEvent(5, "ПРЕДУПРЕЖДЕНИЕ — расход выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
				args.DefineEquipEvent(6, "ПРЕДУПРЕЖДЕНИЕ — отсутствие напряжения питания у расходомера, получающего питание от сети ~220В").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor);
				// Bit 7 and bit 15 are defined with text only and get no common event meaning.
				args.DefineEquipEvent(7, "ПРЕДУПРЕЖДЕНИЕ — небаланс часовой разности масс");

				// Bits 8 to 15 cover temperature and bits 16 to 23 cover pressure. In each range
				// the first four bits are errors and the next four are warnings.
				args.DefineEquipEvent(8, "ОШИБКА — температура ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
				args.DefineEquipEvent(9, "ОШИБКА — температура выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi);
				args.DefineEquipEvent(10, "ОШИБКА по температуре — обрыв в датчике температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);

				args.DefineEquipEvent(12, "ПРЕДУПРЕЖДЕНИЕ — температура ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
				args.DefineEquipEvent(13, "ПРЕДУПРЕЖДЕНИЕ — температура выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi);
				args.DefineEquipEvent(14, "ПРЕДУПРЕЖДЕНИЕ по температуре — обрыв в датчике температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
				args.DefineEquipEvent(15, "НС Тdt - разность температур меньше допустимой 3гр Цельсия");

				args.DefineEquipEvent(16, "ОШИБКА — давление ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo);
				args.DefineEquipEvent(17, "ОШИБКА — давление выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi);
				args.DefineEquipEvent(18, "ОШИБКА по давлению — обрыв в датчике давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);

				args.DefineEquipEvent(20, "ПРЕДУПРЕЖДЕНИЕ — давление ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo);
				args.DefineEquipEvent(21, "ПРЕДУПРЕЖДЕНИЕ — давление выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi);
				args.DefineEquipEvent(22, "ПРЕДУПРЕЖДЕНИЕ по давлению — обрыв в датчике давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);

				// Bit 26 also marks the event as a system failure of the measure system resolved
				// above.
				args.DefineEquipEvent(26, "ОШИБКА — по полученным данным невозможно рассчитать энергию теплоносителя").DefineMeaning(CommonEventTypeEnum.Failure_System, ims);

				args.DefineEquipEvent(30, "ПРЕДУПРЕЖДЕНИЕ — рассчитанная энергия отрицательна").DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed);
			}
		}
	}
}
