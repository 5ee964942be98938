/*
 * Describes one metering device type to the shared Karat framework. The constructor registers the
 * configuration settings, six measuring systems, sixteen channels with their measured parameters,
 * status-word event groups and eight archive tables. The overrides are then called by the base
 * class at later stages. They validate a settings set, map a version string to a group, copy
 * device responses into settings, lay out the fields of each archive table, pick units for
 * pressure and energy columns, and name the bits of each status word. Measured parameters are
 * found again by name string, so the names built in the constructor must match the names looked up
 * in OnDefineTable and OnGetEquipEvents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    #region EquipTypeInfo_Karat308

    /// <summary>
    /// The class holds no state of its own; everything it defines lives in the base-class
    /// collections, filled by the constructor and read back by the overrides below.
    /// </summary>
    public sealed class EquipTypeInfo_Karat308 : EquipTypeInfo_Karat_Base
    {
        /// <summary>
        /// Order inside the constructor matters: each status-word parameter is defined before its
        /// event group, because DefineEquipEventGroup looks it up through MeasureParams by name and
        /// would find nothing otherwise.
        /// </summary>
        internal
        EquipTypeInfo_Karat308( EquipTypeInfoSettings settings ) : base( settings )
        {
            // Declares that this device type offers current parameters and archives; no other
            // capability flag is set.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            //---------------------------------
            // Настройки класса "прибор"
            DefineSettings( new EquipSettingParam( 131023, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String ) ).ReadOnly = true;
            // Unlike its neighbours, this setting passes no value-type argument, so it takes
            // whatever default the EquipSettingParam constructor applies.
            DefineSettings( new EquipSettingParam( 131013, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора" ) );
            // List settings store a string code, and the codes "0" and "1" here are the same
            // strings GetTableFieldSettings switches on, so adding a code means adding a case
            // there too.
            var unitCode1 = DefineSettings( new EquipSettingParam( 132051, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List ) );
            unitCode1.values.Add( "0", "кгс/см2" );
            unitCode1.values.Add( "1", "МПа" );
            // Codes "0" to "4" each map to one energy unit in GetTableFieldSettings; a code
            // outside that set leaves energy columns without a unit override.
            var unitCode2 = DefineSettings( new EquipSettingParam( 132052, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List ) );
            unitCode2.values.Add( "0", "Гкал" );
            unitCode2.values.Add( "1", "ГДж" );
            unitCode2.values.Add( "2", "МДж" );
            unitCode2.values.Add( "3", "МВт*ч" );
            unitCode2.values.Add( "4", "кВт*ч" );
            // Setting id 131028 is also the id of the ContractDay measured parameter, so both are
            // read from the same device parameter.
            DefineSettings( new EquipSettingParam( 131028, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный день" ) );
            // Shares id 131022 with the "КС" measured parameter below; the response handler writes
            // it back under "UnitCode4", and it is read-only to the user.
            DefineSettings( new EquipSettingParam( 131022, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрольная сумма (ИК конфигурации)" ) ).ReadOnly = true;
            // Hidden from the user; the response handler stores the value for id 132362 under the
            // key "ArrayStructure", and OnCheckEquipSettings rejects a settings set where that key
            // is blank.
            DefineSettings( new EquipSettingParam( 132362, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Конфигурация архивной записи", EquipSettingParamValueTypeEnum.String ) ).Visible = false;
            // Id 0 does not appear in OnProcessEquipSettingResponses, so this setting is never
            // filled from the device and keeps its default or a value entered by the user.
            // OnCheckEquipSettings still requires it to be non-null.
            var unitCode5 = DefineSettings( new EquipSettingParam( 0, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Порядок следования байт в числах типа float", EquipSettingParamValueTypeEnum.List ) );
            unitCode5.values.Add( "0", "0 1 2 3" );
            unitCode5.values.Add( "1", "1 0 3 2" );
            unitCode5.values.Add( "2", "3 2 1 0" );
            unitCode5.values.Add( "3", "2 3 0 1" );
            // With the default "1", the four bytes of a float are taken in the order 1 0 3 2.
            unitCode5.DefaultValue = "1"; //EndiannessStyleEnum.BADC
            // Shares id 132281 with the "КСПО" measured parameter, and the response handler stores
            // it under "CrcSoftware".
            DefineSettings( new EquipSettingParam( 132281, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма программы вычислителя" ) ).ReadOnly = true;

            //---------- Схема
            this.SchemeSystemType =
                SchemeSystemTypeEnum.SO |
                SchemeSystemTypeEnum.GVS |
                SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.ES |
                SchemeSystemTypeEnum.GS |
                SchemeSystemTypeEnum.PS |
                SchemeSystemTypeEnum.Refill |
                SchemeSystemTypeEnum.SV |
                SchemeSystemTypeEnum.STV;

            //---------- Измеряемые параметры
            var msEquip = this.DefineMeasureParam( new MeasureParam( "НС_прибора", 132280, true, StatusWordFormatEnum.Binary,
                    CommonParamEnum.StatusWord ) );
            // OnGetEquipEvents checks this exact group name before its general "НС" prefix test,
            // because this name also starts with "НС".
            this.DefineEquipEventGroup( MeasureParams["НС_прибора"], new EquipEventGroup( "НС_прибора", BitNumberStyleEnum.BitNumber ) );

            // The device clock is read from parameter id 132273.
            this.DefineMeasureParam( new MeasureParam( "Time", 132273, CommonParamEnum.DateTime ) );
            // Same id as setting UnitCode3, so the contract day shows both as a setting and as a
            // measured value.
            this.DefineMeasureParam( new MeasureParam( "ContractDay", 131028, CommonParamEnum.ContractDay ) );

            // The configuration checksum is read under id 131022, the same id as setting
            // UnitCode4.
            this.DefineMeasureParam( new MeasureParam( "КС", 131022, CommonParamEnum.CrcSettings ) );
            this.DefineMeasureParam( new MeasureParam( "КСПО", 132281, CommonParamEnum.CrcSoftware ) );

            // Five tables of sixteen parameter ids, one entry per channel, read by index i - 1 in
            // the channel loop. Channel 1 therefore reads F from 132282, T from 132298, P from
            // 132314, G from 132330 and Q from 132346. Each table must keep at least sixteen
            // entries, or the loop throws.
            int[] Param = { 132282, 132283, 132284, 132285, 132286, 132287, 132288, 132289, 132290, 132291, 132292, 132293, 132294, 132295, 132296, 132297 };
            int[] ParamT = { 132298, 132299, 132300, 132301, 132302, 132303, 132304, 132305, 132306, 132307, 132308, 132309, 132310, 132311, 132312, 132313 };
            int[] P = { 132314, 132315, 132316, 132317, 132318, 132319, 132320, 132321, 132322, 132323, 132324, 132325, 132326, 132327, 132328, 132329 };
            int[] G = { 132330, 132331, 132332, 132333, 132334, 132335, 132336, 132337, 132338, 132339, 132340, 132341, 132342, 132343, 132344, 132345 };
            int[] Q = { 132346, 132347, 132348, 132349, 132350, 132351, 132352, 132353, 132354, 132355, 132356, 132357, 132358, 132359, 132360, 132361 };

            // Six measuring systems, numbered 1 to 6. OnDefineTable adds their counter and status
            // columns only while i <= 6, so the two limits must stay equal.
            for( var i = 1; i <= 6; i++ )
            {
                // The number given here is what OnGetEquipEvents matches after parsing it back out
                // of the group name "НС" + i.
                var ms = new MeasureSystem( i, $"ИС {i}" );
                DefineMeasureSystem( ms );
                // The seven time counters carry no parameter id, only a name and a common group or
                // parameter kind; archive columns bind to them by name.
                this.DefineMeasureParam( new MeasureParam( ms, "Tmin" + i, CommonParamGroupEnum.TimeGLessGmin ) );
                this.DefineMeasureParam( new MeasureParam( ms, "Tmax" + i, CommonParamGroupEnum.TimeGMoreGmax ) );
                this.DefineMeasureParam( new MeasureParam( ms, "Tdt" + i, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures ) );
                this.DefineMeasureParam( new MeasureParam( ms, "Tф" + i, CommonParamGroupEnum.TimeIdleFailure ) );
                this.DefineMeasureParam( new MeasureParam( ms, "Tэп" + i, CommonParamEnum.TimeExternalPowerLack ) );
                this.DefineMeasureParam( new MeasureParam( ms, "Тнс" + i, CommonParamEnum.TimeSaturatedSteamPs ) );
                this.DefineMeasureParam( new MeasureParam( ms, "Tраб" + i, CommonParamGroupEnum.TimeWork ) );
                // One status word per system, e.g. "НС3" for system 3. It is defined before its
                // event group on the next line, which looks it up by name.
                this.DefineMeasureParam( new MeasureParam( ms, "НС" + i, CommonParamEnum.StatusWord ) );
                // Creates an event group with the same name as the status word. OnGetEquipEvents
                // later strips the two-letter prefix from that name to find the system.
                this.DefineEquipEventGroup( MeasureParams["НС" + i], new EquipEventGroup( "НС" + i, BitNumberStyleEnum.BitNumber ) );
            }

            // All sixteen channels go into this single group number 1, which allows channels of
            // different kinds to be mixed.
            var group = new MeasureChannelGroup( 1, "Каналы", MeasureChannelGroupFlagsEnum.AllowDifferentChannels );
            DefineMeasureChannelGroup( group );

            // Sixteen channels, numbered 1 to 16. Every channel accepts the same list of scheme
            // channel types, so any channel can be assigned to any of these positions in a scheme.
            for( var i = 1; i <= 16; i++ )
            {
                // The channel number i is also the suffix of every parameter name defined for the
                // channel in this loop, e.g. "F7" and "C3_7" for channel 7.
                var ch = new MeasureChannel( group, i, $"Канал {i}", null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Air_outside, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.ES_Tarif );
                this.DefineMeasureChannel( ch );

                // The flow parameter takes its id from Param[i - 1], e.g. 132297 for channel 16.
                // It joins two common groups and may stand for any of four flow kinds.
                this.DefineMeasureParam( new MeasureParam( ch, "F" + i, Param[ i - 1 ],
                    new[] { CommonParamGroupEnum.ExpenseVolumeSystem, CommonParamGroupEnum.ExpenseVolumeStandartSystem },
                    CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseVolumeColdWater, CommonParamEnum.ExpenseVolumeStandart, CommonParamEnum.ExpenseVolumeWork ) );
                // Volume is defined without a parameter id. It is still used in every time-keyed
                // archive through the name "V" + i.
                this.DefineMeasureParam( new MeasureParam( ch, "V" + i,
                    CommonParamGroupEnum.VolumeConsumed,
                    CommonParamEnum.Volume, CommonParamEnum.VolumeColdWater, CommonParamEnum.VolumeStandart, CommonParamEnum.VolumeWork,
                    CommonParamEnum.VolumeStandartGas, CommonParamEnum.VolumeWorkGas ) );
                // Mass takes its id from the G table by channel index.
                this.DefineMeasureParam( new MeasureParam( ch, "G" + i, G[ i - 1 ],
                    CommonParamGroupEnum.WeightConsumed,
                    CommonParamEnum.Weight, CommonParamEnum.WeightColdWater ) );
                // Temperature takes its id from ParamT. Its group is the temperature-difference
                // group, and it may represent supply, cold-water or outside temperature.
                this.DefineMeasureParam( new MeasureParam( ch, "T" + i, ParamT[ i - 1 ],
                    CommonParamGroupEnum.DifferenceOfTemperatures,
                    CommonParamEnum.Temperature, CommonParamEnum.TemperatureColdWater, CommonParamEnum.TemperatureOutside ) );
                // Pressure takes its id from the P table. It has no common group argument.
                this.DefineMeasureParam( new MeasureParam( ch, "P" + i, P[ i - 1 ],
                    CommonParamEnum.Pressure, CommonParamEnum.PressureColdWater ) );
                // Thermal energy takes its id from the Q table. Its unit is fixed later by
                // GetTableFieldSettings through setting UnitCode2.
                this.DefineMeasureParam( new MeasureParam( ch, "Q" + i, Q[ i - 1 ],
                    CommonParamGroupEnum.ThermalEnergyConsumed,
                    CommonParamEnum.ThermalEnergy ) );
                // The four counters C1_ to C4_ have no parameter id, and all four are declared as
                // active direct electric energy.
                this.DefineMeasureParam( new MeasureParam( ch, "C1_" + i, CommonParamEnum.ElectricEnergyActiveDirect ) );
                this.DefineMeasureParam( new MeasureParam( ch, "C2_" + i, CommonParamEnum.ElectricEnergyActiveDirect ) );
                this.DefineMeasureParam( new MeasureParam( ch, "C3_" + i, CommonParamEnum.ElectricEnergyActiveDirect ) );
                this.DefineMeasureParam( new MeasureParam( ch, "C4_" + i, CommonParamEnum.ElectricEnergyActiveDirect ) );
            }

            //---------------------------------
            // Определения архивов
            // Почасовой архив
            DefineTable( new TableInfo( 131000, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1536 ) );
            // Посуточный архив
            DefineTable( new TableInfo( 131001, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1456 ) );
            // Помесячный архив
            DefineTable( new TableInfo( 131002, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48 ) );
            // Помесячный архив РСВ
            DefineTable( new TableInfo( 131003, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48 ) );
            // The only monthly table declared with the third argument true. OnDefineTable gives it
            // a double field set: total columns, then "_к" delta columns.
            DefineTable( new TableInfo( 131007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48 ) );
            // Посуточный статистический архив
            DefineTable( new TableInfo( 131004, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 496 ) );
            // Архив настроек
            DefineTable( new TableInfo( 131005, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1008 ) );
            // Архив журнала событий
            DefineTable( new TableInfo( 131006, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4096 ) );
        }

        #region Методы

        /// <summary>
        /// Collects every problem found rather than stopping at the first. Each failed check ORs
        /// its flag into the result, so Ok is returned only when all checks pass.
        /// </summary>
        protected override EquipSettingsCheckResultEnum
        OnCheckEquipSettings( EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason )
        {
            // Ok is the starting value, and failed checks add flags to it with |=.
            var result = EquipSettingsCheckResultEnum.Ok;

            // Delegates to OnGetVersionGroup below, so only the exact version string "308" passes
            // this check.
            if( this.OnGetVersionGroup( equipSettings.Version ) == -1 )
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // UnitCode1 to UnitCode5 must all have a value. UnitCode5 is never written by
            // OnProcessEquipSettingResponses, so it has to come from its default or from the user.
            for( var i = 1; i <= 5; i++ )
                if( equipSettings["UnitCode" + i] == null )
                    result |= EquipSettingsCheckResultEnum.NoSettings;

            // The archive record structure, stored under "ArrayStructure" from the id 132362
            // response, must be present and non-blank.
            if( StringHelper.IsNullOrWhiteSpace( equipSettings.ArrayStructure ) )
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // The value at index 3 must lie within 1 to 28 inclusive. For example, 0 or 31 adds
            // NoSettings, while 28 passes.
            if( ( equipSettings[ 3 ] < 1 ) || ( equipSettings[ 3 ] > 28 ) )
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Several flags can be set at once, e.g. NoVersion | NoSettings when the version is
            // unknown and a unit code is missing.
            return result;
        }

        /// <summary>
        /// Returns group 0 for the one supported version and -1 for everything else.
        /// OnCheckEquipSettings treats -1 as "no version".
        /// </summary>
        protected override int
        OnGetVersionGroup( string version )
        {
            // A null, empty or whitespace-only version is rejected before the string comparison.
            if( StringHelper.IsNullOrWhiteSpace( version ) )
                return -1;

            // The comparison is exact and ordinal, so "308 " or "v308" returns -1.
            if( version == "308" )
                return 0;

            return -1;
        }

        /// <summary>
        /// Walks every response and parses its payload, then stores the first parsed value under
        /// the setting key for that parameter id. Ids with no case, including 0 used by UnitCode5,
        /// are ignored without error. The order of responses does not matter, because each id
        /// writes its own key.
        /// </summary>
        protected override void
        OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses )
        {
            foreach( var request in responses )
            {
                // The response is parsed before the id is checked, so a response with an id that
                // has no case below is still parsed.
                var data = ResponseData.Parse( request );

                switch( request.ParamId )
                {
                    case 131023:
                        // The version string stored here is what OnCheckEquipSettings passes to
                        // OnGetVersionGroup.
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[ 0 ];
                        break;

                    case 131013:
                        // The serial number goes into TempData, not into the settings dictionary
                        // the other cases write to.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;

                    case 132051:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;

                    case 132052:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
                        break;

                    case 131028:
                        // The contract day from id 131028 lands in UnitCode3.
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = data.Values[0];
                        break;

                    case 131022:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = data.Values[0];
                        break;

                    // Response id 132362 fills "ArrayStructure", the key that OnCheckEquipSettings
                    // reads through the ArrayStructure property.
                    case 132362:
                        esProcessInfo.EquipSettingsInfo["ArrayStructure"] = data.Values[0];
                        break;

                    case 132281:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the column list for one archive table by its parameter id. Counter columns go
        /// through DefineMakeTotal or DefineMakeDelta, plain values through Fields.Add and status
        /// words through DefineEventPair. Every measured column looks up its parameter by the same
        /// name the constructor built.
        /// </summary>
        internal
        override void OnDefineTable( DefineTableEventArgs args )
        {
            switch( args.Table.ParamId )
            {
                // Table ids without a case get no fields added here.
                default:
                    return;

                // Hourly, daily, monthly and daily statistical tables share one layout. It is
                // Time, then per channel V, G, T, P, Q and C1_ to C4_, then for channels 1 to 6
                // the seven time counters and the status word. That gives 1 + 16 × 9 + 6 × 8 = 193
                // entries.
                case 131000: // Почасовой
                case 131001: // Посуточный
                case 131002: // Помесячный
                case 131004: // Посуточный статистический
                    args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ) ) );
                    for( var i = 1; i <= 16; i++ )
                    {
                        // Counters such as volume are registered through DefineMakeTotal, while
                        // temperature and pressure further down are added as plain fields.
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["G" + i], "G" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double ) );
                        args.Fields.Add( new TableFieldInfo( this.MeasureParams["T" + i], "T" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double ) );
                        // Pressure and energy columns get a unit group rather than a fixed unit,
                        // which lets GetTableFieldSettings pick kgf/cm² or MPa, or the energy
                        // unit, from the settings.
                        args.Fields.Add( new TableFieldInfo( this.MeasureParams["P" + i], "P" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Q" + i], "Q" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["C1_" + i], "C1_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["C2_" + i], "C2_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["C3_" + i], "C3_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["C4_" + i], "C4_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ) );
                        // Only six measuring systems exist, so names such as "Tmin7" would find no
                        // parameter; the counters of system i sit next to channel i's columns.
                        if( i <= 6 )
                        {
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tmin" + i], "Tmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tmax" + i], "Tmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tdt" + i], "Tdt" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tэп" + i], "Tэп" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Тнс" + i], "Тнс" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tраб" + i], "Tраб" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            // The status word is registered through DefineEventPair with an Int32
                            // type, and it is named like its event group so its bits can be tied
                            // to the events defined in OnGetEquipEvents.
                            args.DefineEventPair( new TableFieldInfo( this.MeasureParams["НС" + i], "НС" + i, TableFieldDataType.Int32 ) );
                        }
                    }
                    break;

                // Same columns as the other time-keyed tables, but every counter is registered
                // through DefineMakeDelta with the ZeroValue_100_000_000 argument instead of
                // DefineMakeTotal; T, P and the status words are handled as before.
                case 131003: // Помесячный архив РСВ
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    for (int i = 1; i <= 16; i++)
                    {
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["G" + i], "G" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["T" + i], "T" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Q" + i], "Q" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["C1_" + i], "C1_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["C2_" + i], "C2_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["C3_" + i], "C3_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["C4_" + i], "C4_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_100_000_000);
                        if (i <= 6)
                        {
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tmin" + i], "Tmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tmax" + i], "Tmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tdt" + i], "Tdt" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tэп" + i], "Tэп" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Тнс" + i], "Тнс" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tраб" + i], "Tраб" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_100_000_000);
                            args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС" + i], "НС" + i, TableFieldDataType.Int32));
                        }
                    }
                    break;

                // Holds two full column sets in one table: the first set with totals, then a
                // second set after "Time_к" with deltas. The second set binds to the same measured
                // parameters, and its column names end in "_к". With 193 entries per set, that is
                // 386 entries.
                case 131007: // Помесячный архив коммерческого учета
                    args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ) ) );
                    for( var i = 1; i <= 16; i++ )
                    {
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["G" + i], "G" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double ) );
                        args.Fields.Add( new TableFieldInfo( this.MeasureParams["T" + i], "T" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double ) );
                        args.Fields.Add( new TableFieldInfo( this.MeasureParams["P" + i], "P" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Q" + i], "Q" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["C1_" + i], "C1_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["C2_" + i], "C2_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["C3_" + i], "C3_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ) );
                        args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["C4_" + i], "C4_" + i, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ) );
                        if( i <= 6 )
                        {
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tmin" + i], "Tmin" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tmax" + i], "Tmax" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tdt" + i], "Tdt" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tэп" + i], "Tэп" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Тнс" + i], "Тнс" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["Tраб" + i], "Tраб" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ) );
                            args.DefineEventPair( new TableFieldInfo( this.MeasureParams["НС" + i], "НС" + i, TableFieldDataType.Int32 ) );
                        }
                    }
                    // "Time_к" starts the second column set; all column names after it must keep
                    // the "_к" suffix to stay distinct from the first set.
                    args.Fields.Add( new TableFieldInfo( "Time_к", TableFieldDataType.DateTime ) );
                    for( var i = 1; i <= 16; i++ )
                    {
                        // This is the same parameter as the "V" + i column above, registered as a
                        // delta, so one measured value feeds two columns of this table.
                        args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["V" + i], "V" + i + "_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                        args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["G" + i], "G" + i + "_к", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                        args.Fields.Add( new TableFieldInfo( this.MeasureParams["T" + i], "T" + i + "_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double ) );
                        args.Fields.Add( new TableFieldInfo( this.MeasureParams["P" + i], "P" + i + "_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double ) );
                        args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["Q" + i], "Q" + i + "_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                        args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["C1_" + i], "C1_" + i + "_к", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                        args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["C2_" + i], "C2_" + i + "_к", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                        args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["C3_" + i], "C3_" + i + "_к", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                        args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["C4_" + i], "C4_" + i + "_к", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                        if( i <= 6 )
                        {
                            args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["Tmin" + i], "Tmin" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                            args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["Tmax" + i], "Tmax" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                            args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["Tdt" + i], "Tdt" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                            args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["Tф" + i], "Tф" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                            args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["Tэп" + i], "Tэп" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                            args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["Тнс" + i], "Тнс" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                            args.DefineMakeDelta( new TableFieldInfo( this.MeasureParams["Tраб" + i], "Tраб" + i + "_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double ), ZeroValue_100_000_000 );
                            // The second status-word column also uses DefineEventPair, under the
                            // name "НС" + i + "_к".
                            args.DefineEventPair( new TableFieldInfo( this.MeasureParams["НС" + i], "НС" + i + "_к", TableFieldDataType.Int32 ) );
                        }
                    }
                    break;

                // Index-keyed tables, the settings log and the event log, share a three-column
                // layout of record index, time and event code.
                case 131005: // Архив настроек
                case 131006: // Архив событий
                    args.Fields.Add( new TableFieldInfo( "Index", TableFieldDataType.Int32 ) );
                    args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ) ) );
                    args.Fields.Add( new TableFieldInfo( "Событие", TableFieldDataType.Int32 ) );
                    break;
            }
        }

        /// <summary>
        /// Chooses the display unit of a column from the device settings. Only columns built with a
        /// unit group, namely pressure and thermal energy, can get a result. For example, a thermal
        /// energy column with UnitCode2 "3" gets MegaWattHour, and a pressure column with UnitCode1
        /// "1" gets MegaPascal.
        /// </summary>
        public override
        TableFieldSettings GetTableFieldSettings( TableFieldInfo tableField, EquipSettingsInfo equipSettings )
        {
            // Columns without settings or without a unit group, such as the Celsius and
            // cubic-metre columns, skip every switch and get null.
            if( ( tableField.Settings != null ) && ( tableField.Settings.MeasureUnitGroup != null ) )
            {
                // An unmatched UnitCode1 code falls out of the switch into the energy check, which
                // fails for a pressure column, so the method ends at return null.
                if( tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure )
                    switch( equipSettings["UnitCode1"] )
                    {
                        case "0" : return new TableFieldSettings( MeasureUnitTypeEnum.KiloGramForceSquareCentimeter );
                        case "1": return new TableFieldSettings( MeasureUnitTypeEnum.MegaPascal );
                    }

                // Energy codes "0" to "4" mirror the list values defined for UnitCode2 in the
                // constructor.
                if( tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy )
                    switch( equipSettings["UnitCode2"] )
                    {
                        case "0": return new TableFieldSettings( MeasureUnitTypeEnum.GigaCalorie );
                        case "1": return new TableFieldSettings( MeasureUnitTypeEnum.GigaJoule );
                        case "2": return new TableFieldSettings( MeasureUnitTypeEnum.MegaJoule );
                        case "3": return new TableFieldSettings( MeasureUnitTypeEnum.MegaWattHour );
                        case "4": return new TableFieldSettings( MeasureUnitTypeEnum.KiloWattHour );
                    }
            }

            // Null is returned for any other column type or any unrecognised code.
            return null;
        }

        /// <summary>
        /// Names the bits of each status-word event group. The device-wide group gets bits 0 and 1.
        /// Each "НС" + i group gets per-system bits, and most of those are mapped to common event
        /// types. Bits 11, 19, 23 to 25 and 27 to 29 are left undefined.
        /// </summary>
        internal
        override void OnGetEquipEvents( DefineEquipEventGroupEventArgs args )
        {
            // The exact name must be tested first, since the StartsWith test below would also
            // match "НС_прибора".
            if( args.EquipEventGroup.Name == "НС_прибора" )
            {
                args.DefineEquipEvent( 0, "ПРЕДУПРЕЖДЕНИЕ" );
                args.DefineEquipEvent( 1, "АВАРИЯ" );
            }
            else
            if( args.EquipEventGroup.Name.StartsWith( "НС" ))
            {
                // Strips the two-character "НС" prefix and parses what remains as the system
                // number, e.g. "НС4" becomes 4, which selects measuring system 4. FirstOrDefault
                // yields null when no system has that number, and int.Parse throws if the
                // remainder is not an integer.
                var ms = this.measureSystems.FirstOrDefault( it => it.Number == int.Parse( args.EquipEventGroup.Name.Remove( 0, 2 ) ) );
                var channels = this.MeasureChannels.ToDictionary( it => it.Number );
                // Bits 0 to 3 and 4 to 7 form matching error and warning sets, and each mapped
                // error bit shares its common event type with its warning counterpart.
                args.DefineEquipEvent( 0, "ОШИБКА — расход ниже минимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo );
                args.DefineEquipEvent( 1, "ОШИБКА — расход выше максимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi );
                // Bit 2 passes an explicit empty channel array, while its warning twin, bit 6,
                // passes no channel argument.
                args.DefineEquipEvent( 2, "ОШИБКА — отсутствие напряжения питания у расходомера, получающего питание от сети ~220В" )
                    .DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, Array.Empty<MeasureChannelBase>() );
                // Bit 3 ties a system failure to the measuring system found above, so the event is
                // attributed to system i.
                args.DefineEquipEvent( 3, "ОШИБКА — по полученным данным невозможно рассчитать массу теплоносителя" )
                    .DefineMeaning( CommonEventTypeEnum.Failure_System, new MeasureChannelBase[] { ms } );

                args.DefineEquipEvent( 4, "ПРЕДУПРЕЖДЕНИЕ — расход ниже минимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo );
                args.DefineEquipEvent( 5, "ПРЕДУПРЕЖДЕНИЕ — расход выше максимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi );
                args.DefineEquipEvent( 6, "ПРЕДУПРЕЖДЕНИЕ — отсутствие напряжения питания у расходомера, получающего питание от сети ~220В" )
                    .DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor );
                // Bit 7 has a text only, with no common event meaning attached.
                args.DefineEquipEvent( 7, "ПРЕДУПРЕЖДЕНИЕ — небаланс часовой разности масс" );

                // Bits 8 to 10 and 12 to 14 repeat the error and warning split for temperature.
                args.DefineEquipEvent( 8, "ОШИБКА — температура ниже минимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo );
                args.DefineEquipEvent( 9, "ОШИБКА — температура выше максимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi );
                args.DefineEquipEvent( 10, "ОШИБКА по температуре — обрыв в датчике температуры" )
                    .DefineMeaning( CommonEventTypeEnum.Failure_TemperatureSensor );

                args.DefineEquipEvent( 12, "ПРЕДУПРЕЖДЕНИЕ — температура ниже минимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo );
                args.DefineEquipEvent( 13, "ПРЕДУПРЕЖДЕНИЕ — температура выше максимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi );
                args.DefineEquipEvent( 14, "ПРЕДУПРЕЖДЕНИЕ по температуре — обрыв в датчике температуры" )
                    .DefineMeaning( CommonEventTypeEnum.Failure_TemperatureSensor );
                // Bit 15 is another text-only event, without a mapped meaning.
                args.DefineEquipEvent( 15, "НС Тdt - разность температур меньше допустимой 3гр Цельсия" );

                // Bits 16 to 18 and 20 to 22 repeat the error and warning split for pressure.
                args.DefineEquipEvent( 16, "ОШИБКА — давление ниже минимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo );
                args.DefineEquipEvent( 17, "ОШИБКА — давление выше максимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi );
                args.DefineEquipEvent( 18, "ОШИБКА по давлению — обрыв в датчике давления" )
                    .DefineMeaning( CommonEventTypeEnum.Failure_PressureSensor );
                args.DefineEquipEvent( 20, "ПРЕДУПРЕЖДЕНИЕ — давление ниже минимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo );
                args.DefineEquipEvent( 21, "ПРЕДУПРЕЖДЕНИЕ — давление выше максимального порога" )
                    .DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi );
                args.DefineEquipEvent( 22, "ПРЕДУПРЕЖДЕНИЕ по давлению — обрыв в датчике давления" )
                    .DefineMeaning( CommonEventTypeEnum.Failure_PressureSensor );

                // Bit 26, like bit 3, ties a system failure to the measuring system found for this
                // group.
                args.DefineEquipEvent( 26, "ОШИБКА — по полученным данным невозможно рассчитать энергию теплоносителя" )
                    .DefineMeaning( CommonEventTypeEnum.Failure_System, new MeasureChannelBase[] { ms } );

                // Bit 30, the highest bit defined here, is mapped to the negative thermal energy
                // consumption event type.
                args.DefineEquipEvent( 30, "ПРЕДУПРЕЖДЕНИЕ — рассчитанная энергия отрицательна" )
                    .DefineMeaning( CommonEventTypeEnum.Minus_ThermalEnergyConsumed );
            }
        }

        #endregion
    }

    #endregion
}
