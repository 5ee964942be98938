/*
 * Declares one equipment type to the framework. The constructor registers serial protocols,
 * readable settings, one measuring system with a single channel, measure and status parameters,
 * event groups and seven time-keyed archive tables, each identified by a parameter id. The
 * overrides are hooks of the base class. Settings responses are stored by key into
 * EquipSettingsInfo, then checked by OnCheckEquipSettings and read back by OnGetTableSpan and
 * OnGetSoftwareVersion. OnDefineTable and OnGetEquipEvents fill in table fields and status bits by
 * looking up, by exact name, the parameters and groups the constructor created, so names must
 * match character for character in both places. OnDefineEquipTypeParamInfos attaches value lists
 * and formatter callbacks that turn raw parameter values into readable Russian texts.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
  /// <summary>
  /// Описание типа оборудования: ЕК-270 (ЛИС-200)
  /// </summary>
  public sealed class EquipTypeInfo_EK270_LIS200 : EquipTypeInfo_Elster_LIS200_Base
  {
    #region Методы

    /// <summary>
    /// Builds the whole static description in one pass through the base Define* helpers, and the
    /// order of steps matters. The measure parameters must already exist when DefineEquipEventGroup
    /// reads them back through MeasureParams[name]. The tables declared at the end get their fields
    /// from OnDefineTable, which matches them by the same parameter ids. The settings object goes
    /// straight to the base constructor before any of this runs.
    /// </summary>
    internal EquipTypeInfo_EK270_LIS200( EquipTypeInfoSettings settings ) :
      base( settings )
    {
      // Three serial framings are offered under indices 0, 1 and 2. These indices belong to this
      // list only; they do not follow the numbering of the value list defined for 147209 in
      // OnDefineEquipTypeParamInfos, where 0 is 7e1 and 2 is 8n1.
      DefineProtocol( 0, "8N1" );
      DefineProtocol( 1, "7E1" );
      DefineProtocol( 2, "7O1" );

      // Each setting pairs a parameter id with the key under which OnProcessEquipSettingResponses
      // later stores its value, here "Version" for 147000. ReadOnly is set on the object
      // DefineSettings returns, so this setting and the two software-version settings below are
      // flagged read-only while the others stay editable.
      DefineSettings( new EquipSettingParam( 147000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String ) ).ReadOnly = true;
      // The serial number is declared like the other settings, but its response is written into
      // TempData rather than under a settings key, so it takes no part in the UnitCode checks of
      // OnCheckEquipSettings.
      DefineSettings( new EquipSettingParam( 147001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора" ) );
      // UnitCode1 is filled from 147003, the same id that the ContractTime measure parameter uses
      // further down. OnCheckEquipSettings requires it to be present together with UnitCode2,
      // UnitCode3 and UnitCode4.
      DefineSettings( new EquipSettingParam( 147003, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час" ) );
      // The interval-period setting is of List type, so its allowed values are the entries added
      // right after it; the local variable exists only to reach that values collection.
      var prm147063 = DefineSettings( new EquipSettingParam( 147063, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период архивирования интервального архива", EquipSettingParamValueTypeEnum.List ) );
      // Keys are minute counts written as strings and must equal the case labels of OnGetTableSpan
      // exactly. A key added here but not there makes the interval table's span
      // ArchiveTimeSpan.Empty. For example "60" is shown as "1 час" here and becomes FromTimes(1,
      // 0, 0) there.
      prm147063.values.Add( "5", "5 мин" );
      prm147063.values.Add( "10", "10 мин" );
      prm147063.values.Add( "15", "15 мин" );
      prm147063.values.Add( "20", "20 мин" );
      prm147063.values.Add( "30", "30 мин" );
      prm147063.values.Add( "60", "1 час" );
      // UnitCode3 holds the software version string that OnGetSoftwareVersion returns as it
      // stands.
      DefineSettings( new EquipSettingParam( 147004, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String ) ).ReadOnly = true;
      // UnitCode4 closes the UnitCode1 to UnitCode4 set that OnCheckEquipSettings loops over; a
      // fifth UnitCode setting would go unchecked unless that loop's upper bound of 4 is raised as
      // well.
      DefineSettings( new EquipSettingParam( 147186, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Версия ПО метрологическая часть ", EquipSettingParamValueTypeEnum.String ) ).ReadOnly = true;

      // The scheme type and the measuring system are both of the GS kind, and the channel created
      // below is given the matching SchemeChannelTypeEnum.GS.
      SchemeSystemType = SchemeSystemTypeEnum.GS;
      // A single measuring system, number 1, carries the channel and every status word; the status
      // parameters attach to this system directly, not to the channel.
      MeasureSystem systemGS = new MeasureSystem( 1, "ИС" );
      DefineMeasureSystem( systemGS );
      // These locals only hold the ids of the channel's measure parameters; each one is used
      // exactly once in the DefineMeasureParam calls below.
      int param_147011 = 147011;
      int param_147015 = 147015;
      int param_147012 = 147012;
      int param_147016 = 147016;
      int param_147023 = 147023;
      int param_147022 = 147022;
      int param_147024 = 147024;
      int param_147021 = 147021;
      int param_147040 = 147040;
      int param_147069 = 147069;
      // Time and ContractTime are defined with neither a channel nor a system argument, unlike all
      // the other parameters. ContractTime reuses id 147003, the same id whose response is stored
      // as UnitCode1.
      DefineMeasureParam( new MeasureParam( "Time", 147002, CommonParamEnum.DateTime ) );
      DefineMeasureParam( new MeasureParam( "ContractTime", 147003, CommonParamEnum.ContractTime ) );
      // One channel group holding one channel numbered 1. The interpolated name yields the text
      // "Канал 1".
      MeasureChannelGroup channelGroupMes = new MeasureChannelGroup();
      DefineMeasureChannelGroup( channelGroupMes );
      MeasureChannel measureChannel = new MeasureChannel( channelGroupMes, 1, $"Канал {1}", systemGS, SchemeChannelTypeEnum.GS );
      DefineMeasureChannel( measureChannel );
      // Channel parameters are addressed later by their short names through MeasureParams, for
      // example MeasureParams["Vс"] in OnDefineTable, so a rename here must be repeated in every
      // lookup there. Vс and VсО share CommonParamEnum.VolumeStandart, while Vр and VрО share
      // VolumeWork.
      DefineMeasureParam( new MeasureParam( measureChannel, "Vс", param_147011, CommonParamEnum.VolumeStandart ) );
      DefineMeasureParam( new MeasureParam( measureChannel, "VсО", param_147015, CommonParamEnum.VolumeStandart ) );
      DefineMeasureParam( new MeasureParam( measureChannel, "Vр", param_147012, CommonParamEnum.VolumeWork ) );
      DefineMeasureParam( new MeasureParam( measureChannel, "VрО", param_147016, CommonParamEnum.VolumeWork ) );
      DefineMeasureParam( new MeasureParam( measureChannel, "p", param_147023, CommonParamEnum.Pressure ) );
      DefineMeasureParam( new MeasureParam( measureChannel, "T", param_147022, CommonParamEnum.Temperature ) );
      // K and KКор are the only channel parameters defined without a CommonParamEnum value.
      DefineMeasureParam( new MeasureParam( measureChannel, "K", param_147024 ) );
      DefineMeasureParam( new MeasureParam( measureChannel, "KКор", param_147021 ) );
      // dp and Tнв are defined on the channel, but among the tables they appear only in the
      // interval table 147064.
      DefineMeasureParam( new MeasureParam( measureChannel, "dp", param_147040, CommonParamEnum.DifferenceOfPressure ) );
      DefineMeasureParam( new MeasureParam( measureChannel, "Tнв", param_147069, CommonParamEnum.TemperatureOutside ) );
      // Status words hang on the system and all use binary format. The fourth argument is true for
      // CиcCт, Cт2, Cт4 to Cт9 and every Cтат_ entry, and false for СтОбщ, Cт1, Cт3 and every
      // РегСт entry.
      DefineMeasureParam( new MeasureParam( systemGS, "СтОбщ", 147041, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСтОбщ", 147052, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "CиcCт", 147042, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСтCиc", 147053, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт1", 147043, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт1", 147054, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт2", 147044, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт2", 147055, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      // The four Cтат_ parameters after Cт2 reuse Cт2's id 147044 and differ only by name. Each
      // still gets its own event group below and its own field in the monthly tables, while
      // OnGetEquipEvents decodes them with the same bit texts as Cт2.
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_VсИmax", 147044, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_VсТСmax", 147044, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_Qсmax", 147044, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_Qсmin", 147044, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт3", 147045, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт3", 147056, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт4", 147046, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт4", 147057, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      // These four Cтат_ parameters reuse Cт4's id 147046 in the same way and share Cт4's bit
      // texts in OnGetEquipEvents.
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_VрИmax", 147046, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_VрТСmax", 147046, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_Qрmax", 147046, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_Qрmin", 147046, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт5", 147047, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт5", 147058, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт6", 147048, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт6", 147059, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      // The two Cтат_TМес parameters reuse Cт6's id 147048 and are grouped with Cт6 in
      // OnGetEquipEvents.
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_TМесmax", 147048, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_TМесmin", 147048, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт7", 147049, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт7", 147060, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      // The two Cтат_pМес parameters reuse Cт7's id 147049 and share Cт7's bit texts.
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_pМесmax", 147049, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cтат_pМесmin", 147049, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт8", 147050, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт8", 147061, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "Cт9", 147051, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
      DefineMeasureParam( new MeasureParam( systemGS, "РегСт9", 147062, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );

      // One event group is created per status parameter under the same name. The parameter is
      // fetched back by name, so this block can only run after the DefineMeasureParam calls. Every
      // group uses BitNumberPlusOne, while OnGetEquipEvents supplies zero-based positions (b0 is
      // passed as 0).
      DefineEquipEventGroup( MeasureParams["СтОбщ"], new EquipEventGroup( "СтОбщ", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСтОбщ"], new EquipEventGroup( "РегСтОбщ", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["CиcCт"], new EquipEventGroup( "CиcCт", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСтCиc"], new EquipEventGroup( "РегСтCиc", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт1"], new EquipEventGroup( "Cт1", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт1"], new EquipEventGroup( "РегСт1", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт2"], new EquipEventGroup( "Cт2", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт2"], new EquipEventGroup( "РегСт2", BitNumberStyleEnum.BitNumberPlusOne ) );
      // Groups for the Cтат_ parameters are defined separately from Cт2's even though they share
      // an id, because OnGetEquipEvents and the table fields refer to them by their own names.
      DefineEquipEventGroup( MeasureParams["Cтат_VсИmax"], new EquipEventGroup( "Cтат_VсИmax", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_VсТСmax"], new EquipEventGroup( "Cтат_VсТСmax", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_Qсmax"], new EquipEventGroup( "Cтат_Qсmax", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_Qсmin"], new EquipEventGroup( "Cтат_Qсmin", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт3"], new EquipEventGroup( "Cт3", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт3"], new EquipEventGroup( "РегСт3", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт4"], new EquipEventGroup( "Cт4", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт4"], new EquipEventGroup( "РегСт4", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_VрИmax"], new EquipEventGroup( "Cтат_VрИmax", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_VрТСmax"], new EquipEventGroup( "Cтат_VрТСmax", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_Qрmax"], new EquipEventGroup( "Cтат_Qрmax", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_Qрmin"], new EquipEventGroup( "Cтат_Qрmin", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт5"], new EquipEventGroup( "Cт5", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт5"], new EquipEventGroup( "РегСт5", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт6"], new EquipEventGroup( "Cт6", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт6"], new EquipEventGroup( "РегСт6", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_TМесmax"], new EquipEventGroup( "Cтат_TМесmax", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_TМесmin"], new EquipEventGroup( "Cтат_TМесmin", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт7"], new EquipEventGroup( "Cт7", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт7"], new EquipEventGroup( "РегСт7", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_pМесmax"], new EquipEventGroup( "Cтат_pМесmax", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cтат_pМесmin"], new EquipEventGroup( "Cтат_pМесmin", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт8"], new EquipEventGroup( "Cт8", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт8"], new EquipEventGroup( "РегСт8", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["Cт9"], new EquipEventGroup( "Cт9", BitNumberStyleEnum.BitNumberPlusOne ) );
      DefineEquipEventGroup( MeasureParams["РегСт9"], new EquipEventGroup( "РегСт9", BitNumberStyleEnum.BitNumberPlusOne ) );

      // Seven archive tables, all keyed by time. The interval table 147064 is given
      // ArchiveTimeSpan.Empty because its period comes from the device setting; OnGetTableSpan
      // resolves it from UnitCode2, and OnFindArchiveTable returns this table for the hourly span.
      DefineTable( new TableInfo( 147064, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.Empty, 0x1770, 0 ) );
      // The day and month tables take an ArchiveTypeEnum, whereas the interval and log tables take
      // an ArchiveTimeSpan. The third argument is true for 147064, 147065 and 147068 and false for
      // the other four tables.
      DefineTable( new TableInfo( 147065, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 0x12c, 0 ) );
      DefineTable( new TableInfo( 147066, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 0xf, 0 ) );
      DefineTable( new TableInfo( 147067, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 0xf, 0 ) );
      DefineTable( new TableInfo( 147068, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 0xf, 0 ) );
      // The event log 147070 and the change log 147071 get fixed spans built with FromTimes(0, 0,
      // 1) and FromTimes(0, 1, 0).
      DefineTable( new TableInfo( 147070, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes( 0, 0, 1 ), 0xfa, 0 ) );
      DefineTable( new TableInfo( 147071, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes( 0, 1, 0 ), 200, 0 ) );
    }

    /// <summary>
    /// Starts from Ok and ORs in a flag for each failed check instead of stopping at the first one,
    /// so a single result can carry both NoVersion and NoSettings.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings( EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason )
    {
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
      // The stored version must be recognised by OnGetVersionGroup. A null, blank or unrecognised
      // version string gives -1 and adds NoVersion.
      if ( OnGetVersionGroup( equipSettings.Version ) == -1 )
      {
        result |= EquipSettingsCheckResultEnum.NoVersion;
      }

      // Builds the keys UnitCode1 through UnitCode4 by concatenation. Any missing key sets
      // NoSettings, and several missing keys set the same flag, so the result does not tell which
      // key is absent.
      for ( int i = 1; i <= 4; i++ )
      {
        if ( equipSettings["UnitCode" + i] == null )
        {
          result |= EquipSettingsCheckResultEnum.NoSettings;
        }
      }

      // The value read through the integer indexer with 1 must lie in 0..23 inclusive. For example
      // 23 passes, while 24 or -1 adds NoSettings.
      if ( equipSettings[1] < 0 || equipSettings[1] > 23 )
      {
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }

      return result;
    }

    /// <summary>
    /// Copies the first parsed value of each response into the settings object under the key the
    /// constructor declared for that id. Ids not listed are skipped, a later response with the same
    /// id overwrites an earlier one, and an empty list leaves the settings untouched.
    /// </summary>
    protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses )
    {
      foreach ( Transport.RequestDef response in responses )
      {
        // Every response is parsed, including those whose id is then ignored; only Values[0] of
        // the parsed data is used afterwards.
        ResponseData respD = ResponseData.Parse( response );

        switch ( response.ParamId )
        {
          case 147000: // Версия
            // The stored Version is the string OnCheckEquipSettings later hands to
            // OnGetVersionGroup.
            esProcessInfo.EquipSettingsInfo["Version"] = respD.Values[0];
            break;
          case 147001: // SN
            // The serial number goes into TempData rather than under a settings key.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respD.Values[0];
            break;
          case 147003:
            // Ids are mapped to keys by hand here: 147003 to UnitCode1, 147063 to UnitCode2,
            // 147004 to UnitCode3 and 147186 to UnitCode4, mirroring the DefineSettings calls. A
            // new setting needs its own case here, or its value is never filled.
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = respD.Values[0];
            break;
          case 147063:
            // UnitCode2 receives the interval period string, such as "15", that OnGetTableSpan
            // switches on.
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = respD.Values[0];
            break;
          case 147004:
            // UnitCode3 is what OnGetSoftwareVersion later returns.
            esProcessInfo.EquipSettingsInfo["UnitCode3"] = respD.Values[0];
            break;
          case 147186:
            esProcessInfo.EquipSettingsInfo["UnitCode4"] = respD.Values[0];
            break;
        }
      }
    }

    /// <summary>
    /// Returns 0 for any version string containing the exact substring "EK270" and -1 otherwise; -1
    /// is the value OnCheckEquipSettings treats as an unknown version.
    /// </summary>
    protected override int OnGetVersionGroup( string version )
    {
      // Null, empty and whitespace-only strings are rejected first, so Contains is never called on
      // null.
      if ( StringHelper.IsNullOrWhiteSpace( version ) )
      {
        return -1;
      }

      // string.Contains with a string argument is an ordinal, case-sensitive search, so "XX EK270
      // V1" gives 0 while "ek270" or "EK 270" gives -1.
      if ( version.Contains( "EK270" ) )
      {
        return 0;
      }

      return -1;
    }

    /// <summary>
    /// Supplies the field list of each table declared in the constructor, chosen by the table's
    /// ParamId; an id without a case gets no fields. Plain values go through args.Fields.Add, the
    /// volume fields Vс, VсО, Vр and VрО go through DefineMakeDelta with ZeroValue_1_000_000_000,
    /// and status words go through DefineEventPair with the MeasureParams entries that own event
    /// groups.
    /// </summary>
    internal override void OnDefineTable( DefineTableEventArgs args )
    {
      switch ( args.Table.ParamId )
      {
        case 147064: // таблица 82.1 Интервальный архив
          {
            // The order of the Add calls differs from the third RealDeviceDataType number: Time is
            // added first but carries 2, while ПНом and ApCHp carry 0 and 1 and Vс continues at 3.
            // Throughout this method the second number is 21 for DateTime fields, 8 for ПНом,
            // ApCHp, doubles and the change-log strings, 4 for status words, 2 for ushort and 1
            // for byte.
            args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( DateTime ), 21, 2, new LIS200OlderSoftwareVersion( 2 ) ) ) );
            // Most fields here also pass LIS200OlderSoftwareVersion with a second number. Time,
            // ПНом and ApCHp keep the same number in it (2, 0, 1). After them it is smaller: VсО
            // at 4 gets 3, VрО at 6 gets 4, and from p onward it is exactly two less, so p has 7
            // and 5.
            args.Fields.Add( new TableFieldInfo( "ПНом", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 0, new LIS200OlderSoftwareVersion( 0 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "ApCHp", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 1, new LIS200OlderSoftwareVersion( 1 ) ) ) );
            // Vс here and Vр two lines below are the only fields of this table without a
            // LIS200OlderSoftwareVersion argument.
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["Vс"], "Vс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 3 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["VсО"], "VсО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 4, new LIS200OlderSoftwareVersion( 3 ) ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["Vр"], "Vр", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 5 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["VрО"], "VрО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 6, new LIS200OlderSoftwareVersion( 4 ) ) ), ZeroValue_1_000_000_000 );
            // p, T and dp name their units (Bar, Celsius, KiloPascal), while K and KКор below pass
            // no unit at all.
            args.Fields.Add( new TableFieldInfo( MeasureParams["p"], "p", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 7, new LIS200OlderSoftwareVersion( 5 ) ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["T"], "T", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 8, new LIS200OlderSoftwareVersion( 6 ) ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["K"], "K", TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 9, new LIS200OlderSoftwareVersion( 7 ) ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["KКор"], "KКор", TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 10, new LIS200OlderSoftwareVersion( 8 ) ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["dp"], "dp", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 11, new LIS200OlderSoftwareVersion( 9 ) ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["Tнв"], "Tнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 12, new LIS200OlderSoftwareVersion( 10 ) ) ) );
            // The status words Cт2, Cт4, Cт7, Cт6 and CиcCт are registered in this order rather
            // than by their own numbers, matching their increasing positions 13 to 17.
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт2"], "Cт2", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 13, new LIS200OlderSoftwareVersion( 11 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт4"], "Cт4", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 14, new LIS200OlderSoftwareVersion( 12 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт7"], "Cт7", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 15, new LIS200OlderSoftwareVersion( 13 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт6"], "Cт6", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 16, new LIS200OlderSoftwareVersion( 14 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["CиcCт"], "CиcCт", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 17, new LIS200OlderSoftwareVersion( 15 ) ) ) );
            // Cоб and КС are plain fields that pass TableFieldDataType.None as a second type,
            // unlike the typed measure fields above.
            args.Fields.Add( new TableFieldInfo( "Cоб", TableFieldDataType.UInt16, TableFieldDataType.None, new RealDeviceDataType( typeof( ushort ), 2, 18, new LIS200OlderSoftwareVersion( 16 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "КС", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType( typeof( byte ), 1, 19, new LIS200OlderSoftwareVersion( 17 ) ) ) );
            break;
          }

        case 147065: // таблица 82.2 Суточный (газовый)
          {
            // The daily table repeats the interval layout up to KКор but without dp and Tнв, so
            // the status words and trailing fields sit two positions lower (Cт2 at 11 instead of
            // 13). Only ПНом and ApCHp pass LIS200OlderSoftwareVersion here.
            args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( DateTime ), 21, 2 ) ) );
            args.Fields.Add( new TableFieldInfo( "ПНом", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 0, new LIS200OlderSoftwareVersion( 0 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "ApCHp", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 1, new LIS200OlderSoftwareVersion( 1 ) ) ) );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["Vс"], "Vс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 3 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["VсО"], "VсО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 4 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["Vр"], "Vр", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 5 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["VрО"], "VрО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 6 ) ), ZeroValue_1_000_000_000 );
            args.Fields.Add( new TableFieldInfo( MeasureParams["p"], "p", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 7 ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["T"], "T", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 8 ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["K"], "K", TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 9 ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["KКор"], "KКор", TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 10 ) ) );
            // The daily table carries the same five status words as the interval table, in the
            // same order.
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт2"], "Cт2", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 11 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт4"], "Cт4", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 12 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт7"], "Cт7", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 13 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт6"], "Cт6", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 14 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["CиcCт"], "CиcCт", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 15 ) ) );
            args.Fields.Add( new TableFieldInfo( "Cоб", TableFieldDataType.UInt16, TableFieldDataType.None, new RealDeviceDataType( typeof( ushort ), 2, 16 ) ) );
            args.Fields.Add( new TableFieldInfo( "КС", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType( typeof( byte ), 1, 17 ) ) );
            break;
          }

        case 147066: // таблица 82.3 Месячный 1
          {
            // Monthly table 1 stores each volume maximum as a time, value and status triple. The
            // time field is added before its value but carries the higher number: Time_VсИmax 6,
            // VсИmax 5, Cтат_VсИmax 7.
            args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( DateTime ), 21, 2, new LIS200OlderSoftwareVersion( 2 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "ПНом", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 0, new LIS200OlderSoftwareVersion( 0 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "ApCHp", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 1, new LIS200OlderSoftwareVersion( 1 ) ) ) );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["Vс"], "Vс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 3 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["VсО"], "VсО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 4, new LIS200OlderSoftwareVersion( 3 ) ) ), ZeroValue_1_000_000_000 );
            args.Fields.Add( new TableFieldInfo( "Time_VсИmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 6, new LIS200OlderSoftwareVersion( 5 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "VсИmax", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 5, new LIS200OlderSoftwareVersion( 4 ) ) ) );
            // Each maximum's status is a Cтат_ parameter that shares Cт2's or Cт4's id, registered
            // with DefineEventPair, so its bits are decoded with Cт2's or Cт4's texts.
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_VсИmax"], "Cтат_VсИmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 7, new LIS200OlderSoftwareVersion( 6 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_VсТСmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 9, new LIS200OlderSoftwareVersion( 8 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "VсТСmax", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 8, new LIS200OlderSoftwareVersion( 7 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_VсТСmax"], "Cтат_VсТСmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 10, new LIS200OlderSoftwareVersion( 9 ) ) ) );
            // Vр and VрО follow the standard-volume block at positions 11 and 12; like Vс, Vр has
            // no LIS200OlderSoftwareVersion argument.
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["Vр"], "Vр", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 11 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["VрО"], "VрО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 12, new LIS200OlderSoftwareVersion( 10 ) ) ), ZeroValue_1_000_000_000 );
            args.Fields.Add( new TableFieldInfo( "Time_VрИmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 14, new LIS200OlderSoftwareVersion( 12 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "VрИmax", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 13, new LIS200OlderSoftwareVersion( 11 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_VрИmax"], "Cтат_VрИmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 15, new LIS200OlderSoftwareVersion( 13 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_VрТСmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 17, new LIS200OlderSoftwareVersion( 15 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "VрТСmax", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 16, new LIS200OlderSoftwareVersion( 14 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_VрТСmax"], "Cтат_VрТСmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 18, new LIS200OlderSoftwareVersion( 16 ) ) ) );
            // Cт2 and Cт4 close the row, followed by КС at 21.
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт2"], "Cт2", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 19, new LIS200OlderSoftwareVersion( 17 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт4"], "Cт4", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 20, new LIS200OlderSoftwareVersion( 18 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "КС", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType( typeof( byte ), 1, 21, new LIS200OlderSoftwareVersion( 19 ) ) ) );
            break;
          }

        case 147067: // таблица 82.5 Месячный 3
          {
            // Monthly table 3 passes no LIS200OlderSoftwareVersion at all. It holds flow, pressure
            // and temperature extremes as time, value and status triples, again with the time
            // added first but numbered one higher than its value (Time_Qсmax 4, Qсmax 3).
            args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( DateTime ), 21, 2 ) ) );
            args.Fields.Add( new TableFieldInfo( "ПНом", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 0 ) ) );
            args.Fields.Add( new TableFieldInfo( "ApCHp", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 1 ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_Qсmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 4 ) ) );
            // The flow extremes use MeasureUnitTypeEnum.MeterCubicHour, whereas the volumes of the
            // other tables use MeterCubic.
            args.Fields.Add( new TableFieldInfo( "Qсmax", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 3 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_Qсmax"], "Cтат_Qсmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 5 ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_Qсmin", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 7 ) ) );
            args.Fields.Add( new TableFieldInfo( "Qсmin", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 6 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_Qсmin"], "Cтат_Qсmin", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 8 ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_Qрmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 10 ) ) );
            args.Fields.Add( new TableFieldInfo( "Qрmax", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 9 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_Qрmax"], "Cтат_Qрmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 11 ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_Qрmin", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 13 ) ) );
            args.Fields.Add( new TableFieldInfo( "Qрmin", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 12 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_Qрmin"], "Cтат_Qрmin", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 14 ) ) );
            // p and T each precede their monthly extremes, for example p at 15, then pМесmax at 16
            // and Time_pМесmax at 17.
            args.Fields.Add( new TableFieldInfo( MeasureParams["p"], "p", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 15 ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_pМесmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 17 ) ) );
            args.Fields.Add( new TableFieldInfo( "pМесmax", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 16 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_pМесmax"], "Cтат_pМесmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 18 ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_pМесmin", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 20 ) ) );
            args.Fields.Add( new TableFieldInfo( "pМесmin", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 19 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_pМесmin"], "Cтат_pМесmin", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 21 ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["T"], "T", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 22 ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_TМесmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 24 ) ) );
            args.Fields.Add( new TableFieldInfo( "TМесmax", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 23 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_TМесmax"], "Cтат_TМесmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 25 ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_TМесmin", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 27 ) ) );
            args.Fields.Add( new TableFieldInfo( "TМесmin", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 26 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_TМесmin"], "Cтат_TМесmin", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 28 ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["K"], "K", TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 29 ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["KКор"], "KКор", TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 30 ) ) );
            // The trailing status words here are Cт7, Cт6, Cт8 and Cт5, a different set from
            // monthly table 1, which ends with Cт2 and Cт4.
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт7"], "Cт7", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 31 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт6"], "Cт6", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 32 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт8"], "Cт8", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 33 ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт5"], "Cт5", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 34 ) ) );
            args.Fields.Add( new TableFieldInfo( "КС", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType( typeof( byte ), 1, 35 ) ) );
            break;
          }

        case 147068: // таблица 82.6 Месячный 2
          {
            // Monthly table 2 puts two layouts in one row. The first part copies monthly table 1's
            // positions 0 to 21. The second part repeats monthly table 3's layout shifted by 22,
            // so ПНом_2 sits at 22, Time_2 at 24 and КС_2 at 57 instead of 0, 2 and 35.
            args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( DateTime ), 21, 2, new LIS200OlderSoftwareVersion( 2 ) ) ) );
            // Names that occur in both halves are suffixed (ПНом_1 and ПНом_2, ApCHp, КС, and
            // Time_2 for the second Time), which keeps every field name in this row distinct.
            args.Fields.Add( new TableFieldInfo( "ПНом_1", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 0, new LIS200OlderSoftwareVersion( 0 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "ApCHp_1", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 1, new LIS200OlderSoftwareVersion( 1 ) ) ) );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["Vс"], "Vс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 3 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["VсО"], "VсО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 4, new LIS200OlderSoftwareVersion( 3 ) ) ), ZeroValue_1_000_000_000 );
            args.Fields.Add( new TableFieldInfo( "Time_VсИmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 6, new LIS200OlderSoftwareVersion( 5 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "VсИmax", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 5, new LIS200OlderSoftwareVersion( 4 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_VсИmax"], "Cтат_VсИmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 7, new LIS200OlderSoftwareVersion( 6 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_VсТСmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 9, new LIS200OlderSoftwareVersion( 8 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "VсТСmax", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 8, new LIS200OlderSoftwareVersion( 7 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_VсТСmax"], "Cтат_VсТСmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 10, new LIS200OlderSoftwareVersion( 9 ) ) ) );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["Vр"], "Vр", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 11 ) ), ZeroValue_1_000_000_000 );
            args.DefineMakeDelta( new TableFieldInfo( MeasureParams["VрО"], "VрО", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 12, new LIS200OlderSoftwareVersion( 10 ) ) ), ZeroValue_1_000_000_000 );
            args.Fields.Add( new TableFieldInfo( "Time_VрИmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 14, new LIS200OlderSoftwareVersion( 12 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "VрИmax", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 13, new LIS200OlderSoftwareVersion( 11 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_VрИmax"], "Cтат_VрИmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 15, new LIS200OlderSoftwareVersion( 13 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_VрТСmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 17, new LIS200OlderSoftwareVersion( 15 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "VрТСmax", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 16, new LIS200OlderSoftwareVersion( 14 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_VрТСmax"], "Cтат_VрТСmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 18, new LIS200OlderSoftwareVersion( 16 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт2"], "Cт2", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 19, new LIS200OlderSoftwareVersion( 17 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт4"], "Cт4", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 20, new LIS200OlderSoftwareVersion( 18 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "КС_1", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType( typeof( byte ), 1, 21, new LIS200OlderSoftwareVersion( 19 ) ) ) );
            // In the second half the LIS200OlderSoftwareVersion number is the main number minus
            // two, for example Time_2 has 24 and 22, the same offset most fields of the first half
            // use.
            args.Fields.Add( new TableFieldInfo( "Time_2", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 24, new LIS200OlderSoftwareVersion( 22 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "ПНом_2", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 22, new LIS200OlderSoftwareVersion( 20 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "ApCHp_2", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 23, new LIS200OlderSoftwareVersion( 21 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_Qсmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 26, new LIS200OlderSoftwareVersion( 24 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Qсmax", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 25, new LIS200OlderSoftwareVersion( 23 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_Qсmax"], "Cтат_Qсmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 27, new LIS200OlderSoftwareVersion( 25 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_Qсmin", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 29, new LIS200OlderSoftwareVersion( 27 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Qсmin", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 28, new LIS200OlderSoftwareVersion( 26 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_Qсmin"], "Cтат_Qсmin", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 30, new LIS200OlderSoftwareVersion( 28 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_Qрmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 32, new LIS200OlderSoftwareVersion( 30 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Qрmax", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 31, new LIS200OlderSoftwareVersion( 29 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_Qрmax"], "Cтат_Qрmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 33, new LIS200OlderSoftwareVersion( 31 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_Qрmin", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 35, new LIS200OlderSoftwareVersion( 33 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Qрmin", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 34, new LIS200OlderSoftwareVersion( 32 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_Qрmin"], "Cтат_Qрmin", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 36, new LIS200OlderSoftwareVersion( 34 ) ) ) );
            // From here to КС_2 the fields mirror monthly table 3's p, temperature, K and status
            // blocks, each position raised by 22 (p: 15 there, 37 here).
            args.Fields.Add( new TableFieldInfo( MeasureParams["p"], "p", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 37, new LIS200OlderSoftwareVersion( 35 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_pМесmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 39, new LIS200OlderSoftwareVersion( 37 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "pМесmax", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 38, new LIS200OlderSoftwareVersion( 36 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_pМесmax"], "Cтат_pМесmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 40, new LIS200OlderSoftwareVersion( 38 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_pМесmin", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 42, new LIS200OlderSoftwareVersion( 40 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "pМесmin", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 41, new LIS200OlderSoftwareVersion( 39 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_pМесmin"], "Cтат_pМесmin", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 43, new LIS200OlderSoftwareVersion( 41 ) ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["T"], "T", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 44, new LIS200OlderSoftwareVersion( 42 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_TМесmax", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 46, new LIS200OlderSoftwareVersion( 44 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "TМесmax", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 45, new LIS200OlderSoftwareVersion( 43 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_TМесmax"], "Cтат_TМесmax", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 47, new LIS200OlderSoftwareVersion( 45 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "Time_TМесmin", TableFieldDataType.DateTime, new RealDeviceDataType( typeof( DateTime ), 21, 49, new LIS200OlderSoftwareVersion( 47 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "TМесmin", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 48, new LIS200OlderSoftwareVersion( 46 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cтат_TМесmin"], "Cтат_TМесmin", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 50, new LIS200OlderSoftwareVersion( 48 ) ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["K"], "K", TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 51, new LIS200OlderSoftwareVersion( 49 ) ) ) );
            args.Fields.Add( new TableFieldInfo( MeasureParams["KКор"], "KКор", TableFieldDataType.Double, new RealDeviceDataType( typeof( double ), 8, 52, new LIS200OlderSoftwareVersion( 50 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт7"], "Cт7", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 53, new LIS200OlderSoftwareVersion( 51 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт6"], "Cт6", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 54, new LIS200OlderSoftwareVersion( 52 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт8"], "Cт8", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 55, new LIS200OlderSoftwareVersion( 53 ) ) ) );
            args.DefineEventPair( new TableFieldInfo( MeasureParams["Cт5"], "Cт5", TableFieldDataType.UInt32, new RealDeviceDataType( typeof( uint ), 4, 56, new LIS200OlderSoftwareVersion( 54 ) ) ) );
            args.Fields.Add( new TableFieldInfo( "КС_2", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType( typeof( byte ), 1, 57, new LIS200OlderSoftwareVersion( 55 ) ) ) );
            break;
          }

        case 147070: // таблица 82.9 Архив событий
          {
            // An event log row holds only the header fields, the event code Cоб at 3 and КС at 4.
            // Here Cоб has no TableFieldDataType.None second type, unlike in the interval and
            // daily tables.
            args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( DateTime ), 21, 2 ) ) );
            args.Fields.Add( new TableFieldInfo( "ПНом", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 0 ) ) );
            args.Fields.Add( new TableFieldInfo( "ApCHp", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 1 ) ) );
            args.Fields.Add( new TableFieldInfo( "Cоб", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 3 ) ) );
            args.Fields.Add( new TableFieldInfo( "КС", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType( typeof( byte ), 1, 4 ) ) );
            break;
          }

        case 147071: // таблица 82.10 Архив изменений
          {
            // The change log keeps ИзмАдр, СтарЗнач and НовЗнач as strings at positions 3 to 5,
            // followed by four uint fields and КС at 10.
            args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( DateTime ), 21, 2 ) ) );
            args.Fields.Add( new TableFieldInfo( "ПНом", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 0 ) ) );
            args.Fields.Add( new TableFieldInfo( "ApCHp", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 1 ) ) );
            args.Fields.Add( new TableFieldInfo( "ИзмАдр", new TableFieldDataType( typeof( string ) ), new RealDeviceDataType( typeof( string ), 8, 3 ) ) );
            args.Fields.Add( new TableFieldInfo( "СтарЗнач", new TableFieldDataType( typeof( string ) ), new RealDeviceDataType( typeof( string ), 8, 4 ) ) );
            args.Fields.Add( new TableFieldInfo( "НовЗнач", new TableFieldDataType( typeof( string ) ), new RealDeviceDataType( typeof( string ), 8, 5 ) ) );
            args.Fields.Add( new TableFieldInfo( "СтЗК", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 6 ) ) );
            args.Fields.Add( new TableFieldInfo( "СтЗИ", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 7 ) ) );
            args.Fields.Add( new TableFieldInfo( "СтЗП", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 8 ) ) );
            args.Fields.Add( new TableFieldInfo( "СтЗПт", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType( typeof( uint ), 8, 9 ) ) );
            args.Fields.Add( new TableFieldInfo( "КС", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType( typeof( byte ), 1, 10 ) ) );
            break;
          }
      }
    }

    /// <summary>
    /// Only the interval table 147064 gets a span from the device setting. Every other table, a
    /// null settings or table argument, or a UnitCode2 value outside the six listed strings yields
    /// ArchiveTimeSpan.Empty. The first FromTimes argument counts hours and the second minutes,
    /// since "60" maps to (1, 0, 0) and "5" to (0, 5, 0).
    /// </summary>
    protected override ArchiveTimeSpan OnGetTableSpan( EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo )
    {
      if ( equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 147064 )
      {
        // Matching is an exact string comparison on the stored UnitCode2, so "15" gives
        // FromTimes(0, 15, 0) while "015" or " 15" falls through to Empty.
        switch ( equipSettingsInfo["UnitCode2"] )
        {
          case "5":
            return ArchiveTimeSpan.FromTimes( 0, 5, 0 );
          case "10":
            return ArchiveTimeSpan.FromTimes( 0, 10, 0 );
          case "15":
            return ArchiveTimeSpan.FromTimes( 0, 15, 0 );
          case "20":
            return ArchiveTimeSpan.FromTimes( 0, 20, 0 );
          case "30":
            return ArchiveTimeSpan.FromTimes( 0, 30, 0 );
          case "60":
            return ArchiveTimeSpan.FromTimes( 1, 0, 0 );
        }
      }

      return ArchiveTimeSpan.Empty;
    }

    /// <summary>
    /// Maps a requested span back to a table. Only the hourly span from
    /// ArchiveTimeSpan.ArchiveSpans returns the interval table, whatever period UnitCode2 sets. Any
    /// other span gives null, including the daily one.
    /// </summary>
    protected override TableInfo OnFindArchiveTable( ArchiveTimeSpan archiveTimeSpan )
    {
      if ( archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour] )
      {
        return Tables[147064];
      }

      return null;
    }

    /// <summary>
    /// Fills each event group created in the constructor with bit numbers and texts, chosen by the
    /// group's name. Groups listed under one case get identical bit lists, and a name without a
    /// case, such as СтОбщ or РегСтОбщ, gets no events here. Bit numbers are zero-based, as the b
    /// comments show, and positions not listed are simply left undefined.
    /// </summary>
    internal override void OnGetEquipEvents( DefineEquipEventGroupEventArgs args )
    {
      switch ( args.EquipEventGroup.Name )
      {
        // The system status and its register share one list of thirteen bits; positions 1, 5 and
        // 11 are not defined.
        case "CиcCт": // Cистема/Статус
        case "РегСтCиc": // Регистрация/Статус
          {
            args.DefineEquipEvent( 0, "Перезапуск" ); // b0
            args.DefineEquipEvent( 2, "Данные восстановлены" ); // b2
            args.DefineEquipEvent( 3, "Низкое напряжение питания" ); // b3
            args.DefineEquipEvent( 4, "Ошибка данных" ); // b4
            args.DefineEquipEvent( 6, "Ошибка программного обеспечения" ); // b6
            args.DefineEquipEvent( 7, "Ошибка установок" ); // b7
            args.DefineEquipEvent( 8, "Нижний предел остаточного срока службы элементов питания" ); // b8
            args.DefineEquipEvent( 9, "Ремонтный режим включен" ); // b9
            args.DefineEquipEvent( 10, "Часы не установлены" ); // b10
            args.DefineEquipEvent( 12, "Интерфейс активен" );//b12
            args.DefineEquipEvent( 13, "Дистанционная синхронизация времени началась" ); // b13
            args.DefineEquipEvent( 14, "Работа от внутренних элементов питания" ); // b14
            args.DefineEquipEvent( 15, "Летнее время" ); // b15
            break;
          }

        // Status 1 and its register define bits 3, 5, 13 and 15 only.
        case "Cт1": // Статус 1
        case "РегСт1": // Регистрация/Статус1
          {
            args.DefineEquipEvent( 3, "Буфер импульсов для Выхода 1 переполнен" ); // b3
            args.DefineEquipEvent( 5, "Предел предупреждения по W" );//b5
            args.DefineEquipEvent( 13, "Открыт калибровочный замок" ); // b13
            args.DefineEquipEvent( 15, "Активен временной интервал 1 подтверждения запроса данных" ); // b15
            break;
          }

        // Cт2, its register and the four Cтат_ parameters that reuse Cт2's id 147044 are all
        // decoded with this list of seven bits.
        case "Cт2": // Статус 2
        case "РегСт2": // Регистрация/Статус2
        case "Cтат_VсИmax": // Cтатус/VстИmax
        case "Cтат_VсТСmax": // Статус/VсТСmax
        case "Cтат_Qсmax": // Статус/Qсmax
        case "Cтат_Qсmin": // Статус/Qсmin
          {
            args.DefineEquipEvent( 3, "Буфер импульсов для Выхода 2 переполнен" ); // b3
            args.DefineEquipEvent( 4, "Ошибка во время сравнения количества импульсов на Входе 2" ); // b4
            args.DefineEquipEvent( 5, "Нарушены границы предупреждения для стандартного расхода" ); // b5
            args.DefineEquipEvent( 6, "Нарушены границы суточного лимита для стандартного расхода" ); // b6
            args.DefineEquipEvent( 7, "Нарушены границы месячного лимита для стандартного расхода" ); // b7
            args.DefineEquipEvent( 12, "Сигнал отчета на Входе 2" ); // b12
            args.DefineEquipEvent( 15, "Активен временной интервал 2 подтверждения запроса" ); // b15
            break;
          }

        // Status 3 and its register define bits 3, 7, 12 and 13.
        case "Cт3": // Статус 3
        case "РегСт3": // Регистрация/Статус3
          {
            args.DefineEquipEvent( 3, "Буфер импульсов для Выхода 3 переполнен" ); // b3
            args.DefineEquipEvent( 7, "Сигнал предупреждения на Входе 3" ); // b7
            args.DefineEquipEvent( 12, "Сигнал отчета на Входе 3" ); // b12
            args.DefineEquipEvent( 13, "Замок поставщика открыт" ); // b13
            break;
          }

        // Cт4, its register and the four Cтат_ parameters on id 147046 are decoded with these four
        // bits.
        case "Cт4": // Статус 4
        case "РегСт4": // Регистрация/Статус4
        case "Cтат_VрИmax": // Cтатус/VрИmax
        case "Cтат_VрТСmax": // Статус/VрТСmax
        case "Cтат_Qрmax": // Статус/Qрmax
        case "Cтат_Qрmin": // Статус/Qрmin
          {
            args.DefineEquipEvent( 0, "Нарушены границы тревоги для рабочего расхода" ); // b0
            args.DefineEquipEvent( 3, "Ошибка на Выходе 4" ); // b3
            args.DefineEquipEvent( 5, "Нарушены границы предупреждения для рабочего расхода" ); // b5
            args.DefineEquipEvent( 13, "Замок потребителя открыт" ); // b13
            break;
          }

        // Status 5 defines only bits 0 and 1.
        case "Cт5": // Статус 5
        case "РегСт5": // Регистрация/Статус5
          {
            args.DefineEquipEvent( 0, "Невозможно вычислить коэффициент коррекции" ); // b0
            args.DefineEquipEvent( 1, "Выходной сигнал с датчика температуры вне пределов допустимых значений" ); // b1
            break;
          }

        // Cт6, its register and the Cтат_TМес pair on id 147048 share bits 0, 1 and 5.
        case "Cт6": // Статус 6
        case "РегСт6": // Регистрация/Статус6
        case "Cтат_TМесmax": // Статус/TМесmax
        case "Cтат_TМесmin": // Статус/TМесmin
          {
            args.DefineEquipEvent( 0, "Нарушены границы тревоги для температуры" ); // b0
            args.DefineEquipEvent( 1, "Выходной сигнал с датчика давления выходит за пределы установленных значений" ); // b1
            args.DefineEquipEvent( 5, "Нарушены границы предупреждения для температуры" ); // b5
            break;
          }

        // Cт7, its register and the Cтат_pМес pair on id 147049 share bits 0 and 5.
        case "Cт7": // Статус 7
        case "РегСт7": // Регистрация/Статус7
        case "Cтат_pМесmax": // Статус/pМесmax
        case "Cтат_pМесmin": // Статус/pМесmin
          {
            args.DefineEquipEvent( 0, "Нарушены границы тревоги для давления" ); // b0
            args.DefineEquipEvent( 5, "Нарушены границы предупреждения для давления" ); // b5
            break;
          }

        // Status 8 and status 9 below each define only bit 0.
        case "Cт8": // Статус8
        case "РегСт8": // Регистрация/Статус8
          {
            args.DefineEquipEvent( 0, "Невозможно вычислить коэффициент сжимаемости газа" );// b0
            break;
          }

        case "Cт9":
        case "РегСт9":
          {
            args.DefineEquipEvent( 0, "Невозможно вычислить коэффициент реального газа" );// b0
            break;
          }
      }
    }

    /// <summary>
    /// Registers display information for individual device parameter ids: fixed value lists through
    /// DefineValues and formatter callbacks through DefineFunc. A Define call with several ids is
    /// passed to the static EquipTypeParamInfoEx helpers so the same values or function apply to
    /// each id, while single-id results chain DefineValues directly. Every formatter returns its
    /// input unchanged when it does not recognise it, so unknown raw values are still shown.
    /// </summary>
    protected override void OnDefineEquipTypeParamInfos( DefineEquipTypeParamInfosEventArgs args )
    {
      // 147006, 147007 and 147193 get just two texts, given without explicit keys, unlike the
      // keyed pairs used everywhere else.
      EquipTypeParamInfoEx.DefineValues( args.Define( 147006, 147007, 147193 ), "закрыт", "открыт" );
      // These keys match the interval period list and the OnGetTableSpan cases, but as integers
      // and with "60 минут" rather than "1 час".
      args.Define( 147063 ).DefineValues( ( 5, "5 минут" ), ( 10, "10 минут" ), ( 15, "15 минут" ), ( 20, "20 минут" ), ( 30, "30 минут" ), ( 60, "60 минут" ) );
      args.Define( 147076 ).DefineValues( ( 1, "Отображение полной структуры меню на дисплее" ), ( 2, "Отображение только списка \"Оператор\"" ), ( 3, "Отображение полной структуры меню на дисплее, кроме списка \"Энергия\"" ) );
      // Looks for the first "digits:digits" pair anywhere in the value, reads the left number as
      // Pnom and the right one as ApCHp, and names the pair when it is known. For instance "2:310"
      // gives "Qc Стандартный расход" and "9:160" gives "Vр.TC Дневной счётчик". Anything else,
      // including a value with no match, returns the original string.
      EquipTypeParamInfoEx.DefineFunc( args.Define( 147077, 147084, 147242 ), strValue =>
      {
        // The pattern is unanchored, so surrounding text is allowed and only the first match
        // counts; a new Regex is built on every call.
        Regex regex = new Regex( @"(\d+):(\d+)" );
        Match match = regex.Match( strValue );
        if ( match.Success )
        {
          string strPnom = match.Groups[1].Value;
          string strApCHp = match.Groups[2].Value;
          int Pnom = int.Parse( strPnom );
          int ApCHp = int.Parse( strApCHp );
          // ApCHp 310 and 160 select separate tables of Pnom. Any other ApCHp skips both blocks
          // and reaches the final return of the original text.
          if ( ApCHp == 310 )
          {
            switch ( Pnom )
            {
              case 2:
                return "Qc Стандартный расход";
              case 4:
                return "Qр Рабочий расход";
              case 1:
                return "P Мощность";
              default:
                return strValue;
            }
          }
          if ( ApCHp == 160 )
          {
            switch ( Pnom )
            {
              case 1:
                return "Vc.И Счётчик интервальный";
              case 2:
                return "Vc.TC Дневной счётчик";
              case 8:
                return "Vр.И Счётчик интервальный";
              case 9:
                return "Vр.TC Дневной счётчик";
              case 27:
                return "W.И Счётчик интервальный";
              case 28:
                return "W.TC Дневной счётчик";
              default:
                return strValue;
            }
          }
        }
        return strValue;
      } );

      // 147102 and 147136 share the 0/1 pair; 147161 below reuses key 0 with the same text but
      // adds keys 4 and 7.
      EquipTypeParamInfoEx.DefineValues( args.Define( 147102, 147136 ), ( 0, "Подстановочное значение" ), ( 1, "Измеренное значение" ) );
      args.Define( 147161 ).DefineValues( ( 0, "Подстановочное значение" ), ( 4, "Значение К вычисляется в соответствии с ГОСТ 30319.3-2015" ), ( 7, "Значение К вычисляется в соответствии с ГОСТ 30319.2-2015" ) );
      args.Define( 147180 ).DefineValues( ( 0, "Выключено" ), ( 1, "Авто" ) );
      // 147200 and 147203 share one list, while 147201 and 147202 each get their own.
      EquipTypeParamInfoEx.DefineValues( args.Define( 147200, 147203 ), ( 0, "не используется" ), ( 1, "500П (Pt500)" ) );
      args.Define( 147201 ).DefineValues( ( 0, "нет преобразователя давления" ), ( 11, "МИДА-Аналоговый" ) );
      args.Define( 147202 ).DefineValues( ( 0, "нет преобразователя разности давлений" ), ( 10, "МИДА-Цифровой" ) );
      args.Define( 147207 ).DefineValues( ( 0, "выключен" ), ( 1, "включен" ) );
      args.Define( 147208 ).DefineValues( ( 1, "С управляющими сигналами" ), ( 2, "Модем" ), ( 3, "Модем, управляемый АТ-командами" ), ( 5, "Без управляющих сигналов" ), ( 7, "GSM-модем" ), ( 9, "Без управляющих сигналов, батарейное питание" ), ( 10, "Печать протокола" ), ( 13, "Modbus" ) );
      // These numeric keys belong to the device parameter; they do not match the indices given to
      // DefineProtocol in the constructor.
      args.Define( 147209 ).DefineValues( ( 0, "7e1" ), ( 1, "7o1" ), ( 2, "8n1" ), ( 3, "auto" ) );
      args.Define( 147211 ).DefineValues( ( 1, "RS-232" ), ( 2, "RS-485" ) );
      args.Define( 147212 ).DefineValues( ( 0, "дуплексный режим (4-х проводная схема)" ), ( 1, "полудуплексный режим (2-х проводная схема)" ) );
      // Uses the same parsing as above, but here Pnom picks the adjective (2 standard, 4 working)
      // and the suffix letter, and ApCHp picks the wording. "2:300" gives "стандартный
      // невозмущенный объем, Vс" and "4:302" gives "общий рабочий объем, VрО". Any other Pnom
      // returns the input before ApCHp is looked at.
      EquipTypeParamInfoEx.DefineFunc( args.Define( 147230, 147231 ), strValue =>
      {
        Regex regex = new Regex( @"(\d+):(\d+)" );
        Match match = regex.Match( strValue );
        if ( match.Success )
        {
          string strPnom = match.Groups[1].Value;
          string strApCHp = match.Groups[2].Value;
          int Pnom = int.Parse( strPnom );
          int ApCHp = int.Parse( strApCHp );
          string measureType = "";
          switch ( Pnom )
          {
            case 2:
              measureType = "стандартный ";
              break;
            case 4:
              measureType = "рабочий ";
              break;
            default:
              return strValue;
          }
          // This line is only reached for Pnom 2 or 4, so ending is "с" for 2 and "р" for 4.
          string ending = Pnom == 2 ? "с" : "р";
          // ApCHp values other than 300, 302 and 303 return the input unchanged, even after Pnom
          // has been accepted.
          switch ( ApCHp )
          {
            case 300:
              return measureType + "невозмущенный объем, V" + ending;
            case 302:
              return "общий " + measureType + "объем, V" + ending + "О";
            case 303:
              return "настраиваемый " + measureType + "объем, V" + ending + "Н";
            default:
              return strValue;
          }
        }
        return strValue;
      } );
      args.Define( 147232 ).DefineValues( ( 0, "старшее значимое слово в первом регистре" ), ( 1, "младшее значимое слово в первом регистре" ) );
      args.Define( 147233 ).DefineValues( ( 0, "ASCII" ), ( 1, "RTU" ) );
      args.Define( 147236 ).DefineValues( ( 0, "логическая адресация" ), ( 1, "физическая адресация" ) );
      args.Define( 147252 ).DefineValues( ( 0, "выключен, вход не используется" ), ( 1, "импульсный вход" ), ( 4, "ВЧ вход" ) );
      args.Define( 147256 ).DefineValues( ( 0, "выключен, вход не используется" ), ( 2, "статусный вход" ), ( 4, "ВЧ вход" ) );
      // 147259 and 147265 each map only the inactive state 0 and the active state 1.
      args.Define( 147259 ).DefineValues( ( 0, "входной сигнал неактивен (контакты DЕ2 разомкнуты)" ), ( 1, "входной сигнал активен (контакты DЕ2 замкнуты)" ) );
      args.Define( 147265 ).DefineValues( ( 0, "входной сигнал неактивен (контакты Е3 разомкнуты или напряжение > 2,3 В)" ), ( 1, "входной сигнал активен (контакты Е3 замкнуты через низкое сопротивление или напряжение < 2,3 В)" ) );
      // 147260 and 147266 share keys 2, 3 and 5 only.
      EquipTypeParamInfoEx.DefineValues( args.Define( 147260, 147266 ), ( 2, "активный вход предупреждения/оповещающий вход" ), ( 3, "неактивный вход предупреждения/оповещающий вход" ), ( 5, "время - синхронизирующий вход" ) );
      // Names the input state only when ApCHp is 228 and Pnom is 2 or 3, so "3:228" gives
      // "Состояние на Входе 3", while "2:229" or "4:228" stays as it is.
      EquipTypeParamInfoEx.DefineFunc( args.Define( 147261, 147267 ), strValue =>
      {
        Regex regex = new Regex( @"(\d+):(\d+)" );
        Match match = regex.Match( strValue );
        if ( match.Success )
        {
          string strPnom = match.Groups[1].Value;
          string strApCHp = match.Groups[2].Value;
          int Pnom = int.Parse( strPnom );
          int ApCHp = int.Parse( strApCHp );
          if ( ApCHp == 228 )
          {
            switch ( Pnom )
            {
              case 2:
                return "Состояние на Входе 2";
              case 3:
                return "Состояние на Входе 3";
              default:
                return strValue;
            }
          }
        }
        return strValue;
      } );
      // The four output mode ids share one list whose keys run 0 to 10 plus 99.
      EquipTypeParamInfoEx.DefineValues( args.Define( 147271, 147279, 147287, 147291 ), ( 0, "Выход выключен" ), ( 1, "Импульсный выход для объема, активная логика" ), ( 2, "Статусный выход, активная логика" ), ( 3, "Время-синхронизирующий выход" ), ( 4, "Выход включен" ), ( 5, "Импульсный выход объема, пассивная логика" ), ( 6, "Статусный выход, пассивная логика" ), ( 7, "Время-синхронизирующий, пассивная логика" ), ( 8, "Высокочастотный выход" ), ( 9, "Событийный выход, активная логика" ), ( 10, "Событийный выход, пассивная логика" ), ( 99, "Продолжительный импульс" ) );
      // Tries the parsed Pnom and ApCHp pair in three stages. ApCHp 310 names a measured quantity
      // by Pnom, ApCHp 300 to 302 builds a volume name as in the formatter for 147230, and
      // otherwise ApCHp selects a pulse schedule. For example "7:310" gives "давление p" and
      // "4:301" gives "возмущенный рабочий объем, VрВ".
      EquipTypeParamInfoEx.DefineFunc( args.Define( 147272, 147280, 147288, 147292 ), strValue =>
      {
        Regex regex = new Regex( @"(\d+):(\d+)" );
        Match match = regex.Match( strValue );
        if ( match.Success )
        {
          string strPnom = match.Groups[1].Value;
          string strApCHp = match.Groups[2].Value;
          int Pnom = int.Parse( strPnom );
          int ApCHp = int.Parse( strApCHp );

          if ( ApCHp == 310 )
          {
            switch ( Pnom )
            {
              case 2:
                return "стандартный расход, Qс";
              case 4:
                return "рабочий расход, Qр";
              case 1:
                return "мощность P";
              case 7:
                return "давление p";
              case 6:
                return "температура T";
              default:
                return strValue;
            }
          }
          else if ( ApCHp == 300 || ApCHp == 301 || ApCHp == 302 )
          {
            // This branch always returns, either a composed name or the input for a Pnom other
            // than 2 or 4, so it never falls through to the schedule code below.
            string measureType = "";
            switch ( Pnom )
            {
              case 2:
                measureType = "стандартный ";
                break;
              case 4:
                measureType = "рабочий ";
                break;
              default:
                return strValue;
            }
            string ending = Pnom == 2 ? "с" : "р";
            switch ( ApCHp )
            {
              case 300:
                return "невозмущенный " + measureType + "объем, V" + ending;
              case 301:
                return "возмущенный " + measureType + "объем, V" + ending + "В";
              case 302:
                return "общий " + measureType + "объем, V" + ending + "О";
              default:
                return strValue;
            }
          }
          // The schedule stage uses Pnom only to choose the hour shown: "10" for Pnom 2 and "0"
          // for any other value. So "2:143" reads "Импульс вырабатывается в начале каждого месяца
          // в 10 часов", and "5:143" gives the same text with 0 часов.
          string hour = Pnom == 2 ? "10" : "0";
          string end = "";
          // Only ApCHp 143, 142, 403, 402 and 156 build a sentence; any other ApCHp returns the
          // input, so "2:144" stays unchanged.
          switch ( ApCHp )
          {
            case 143:
              end = "каждого месяца в " + hour + " часов";
              break;
            case 142:
              end = "каждого дня в " + hour + " часов";
              break;
            case 403:
              end = "каждого часа";
              break;
            case 402:
              end = "каждой минуты";
              break;
            case 156:
              end = "каждого интервала архивирования Инт";
              break;
            default:
              return strValue;
          }
          return "Импульс вырабатывается в начале " + end;
        }
        return strValue;
      } );
      // Translates a raw event code, written exactly as the literal strings in the case labels,
      // into its message for six parameter ids. The string switch compares exactly, so the input
      // must use the "0x" prefix, four digits and upper-case hex letters; "0x000f" or "15" passes
      // through unchanged. The translated text replaces strValue, which is returned after the
      // switch.
      EquipTypeParamInfoEx.DefineFunc( args.Define( 147274, 147282, 147290, 147294, 147264, 147269 ), strValue =>
      {
        switch ( strValue )
        {
          // These codes give "back within limits" or "computed correctly" messages for поток 1;
          // for example "0x0006" gives "Температура в пределах границ тревоги поток 1".
          case "0x0001":
            strValue = "Энергия в пределах границ предупреждения поток 1";
            break;
          case "0x0002":
            strValue = "Стандартный расход в пределах границ тревоги поток 1";
            break;
          case "0x0003":
            strValue = "Расход по характеристической кривой в пределах границ тревоги поток 1";
            break;
          case "0x0004":
            strValue = "Рабочий расход в пределах границ тревоги поток 1";
            break;
          case "0x0005":
            strValue = "Коэффициент коррекции вычисляется правильно поток 1";
            break;
          case "0x0006":
            strValue = "Температура в пределах границ тревоги поток 1";
            break;
          case "0x0007":
            strValue = "Давление в пределах границ тревоги поток 1";
            break;
          case "0x0008":
            strValue = "Коэффициент сжимаемости газа вычисляется правильно поток 1";
            break;
          case "0x0009":
            strValue = "Коэффициент сжимаемости газа вычисляется правильно (EK280/290), коэффициент реального газа вычисляется правильно (TC220/EK260/270) поток 1";
            break;
          case "0x000F":
            strValue = "Коэффициент сжимаемости газа вычисляется правильно поток 1";
            break;

          // These cases return the same messages as the block above, ending in "поток 2" instead
          // of "поток 1", for example "0x001A" for temperature.
          case "0x0015":
            strValue = "Энергия в пределах границ предупреждения поток 2";
            break;
          case "0x0016":
            strValue = "Стандартный расход в пределах границ тревоги поток 2";
            break;
          case "0x0017":
            strValue = "Расход по характеристической кривой в пределах границ тревоги поток 2";
            break;
          case "0x0018":
            strValue = "Рабочий расход в пределах границ тревоги поток 2";
            break;
          case "0x0019":
            strValue = "Коэффициент коррекции вычисляется правильно поток 2";
            break;
          case "0x001A":
            strValue = "Температура в пределах границ тревоги поток 2";
            break;
          case "0x001B":
            strValue = "Давление в пределах границ тревоги поток 2";
            break;
          case "0x001C":
            strValue = "Коэффициент сжимаемости газа вычисляется правильно поток 2";
            break;
          case "0x001D":
            strValue = "Коэффициент сжимаемости газа вычисляется правильно (EK280/290), коэффициент реального газа вычисляется правильно (TC220/EK260/270) поток 2";
            break;
          case "0x0023":
            strValue = "Коэффициент сжимаемости газа вычисляется правильно поток 2";
            break;

          // Encoder alarm cleared and sensor signal back in range, поток 1. Codes between the
          // listed labels, such as "0x0109", have no case and come back unchanged.
          case "0x0101":
            strValue = "Тревога энкодера на входе 1 устранилась поток 1";
            break;
          case "0x0102":
            strValue = "Тревога энкодера на входе 2 устранилась поток 1";
            break;
          case "0x0103":
            strValue = "Тревога энкодера на входе 3 устранилась поток 1";
            break;
          case "0x0104":
            strValue = "Тревога на входе рабочего объёма устранилась поток 1";
            break;
          case "0x0105":
            strValue = "Сигнал датчика температуры в пределах допустимых значений поток 1";
            break;
          case "0x0106":
            strValue = "Сигнал датчика давления в пределах допустимых значений поток 1";
            break;
          case "0x0107":
            strValue = "Сигнал датчика давления 2 в пределах допустимых значений поток 1";
            break;
          case "0x0108":
            strValue = "Сигнал датчика температуры 2 в пределах допустимых значений поток 1";
            break;
          case "0x010B":
            strValue = "Сигнал датчика давления 3 в пределах допустимых значений поток 1";
            break;
          case "0x010C":
            strValue = "Сигнал датчика давления 4 в пределах допустимых значений поток 1";
            break;
          case "0x010D":
            strValue = "Сигнал датчика температуры 2 в пределах допустимых значений поток 1";
            break;
          case "0x010E":
            strValue = "Сигнал датчика давления 5 в пределах допустимых значений поток 1";
            break;
          case "0x010F":
            strValue = "Сигнал датчика давления 6 в пределах допустимых значений поток 1";
            break;
          case "0x0110":
            strValue = "Сигнал датчика температуры 4 в пределах допустимых значений поток 1";
            break;

          // The same encoder and sensor messages for поток 2, for example "0x0119" for the
          // temperature sensor signal.
          case "0x0115":
            strValue = "Тревога энкодера на входе 1 устранилась поток 2";
            break;
          case "0x0116":
            strValue = "Тревога энкодера на входе 2 устранилась поток 2";
            break;
          case "0x0117":
            strValue = "Тревога энкодера на входе 3 устранилась поток 2";
            break;
          case "0x0118":
            strValue = "Тревога на входе рабочего объёма устранилась поток 2";
            break;
          case "0x0119":
            strValue = "Сигнал датчика температуры в пределах допустимых значений поток 2";
            break;
          case "0x011A":
            strValue = "Сигнал датчика давления в пределах допустимых значений поток 2";
            break;
          case "0x011B":
            strValue = "Сигнал датчика давления 2 в пределах допустимых значений поток 2";
            break;
          case "0x011C":
            strValue = "Сигнал датчика температуры 2 в пределах допустимых значений поток 2";
            break;
          case "0x011F":
            strValue = "Сигнал датчика давления 3 в пределах допустимых значений поток 2";
            break;
          case "0x0120":
            strValue = "Сигнал датчика давления 4 в пределах допустимых значений поток 2";
            break;
          case "0x0121":
            strValue = "Сигнал датчика температуры 2 в пределах допустимых значений поток 2";
            break;
          case "0x0122":
            strValue = "Сигнал датчика давления 5 в пределах допустимых значений поток 2";
            break;
          case "0x0123":
            strValue = "Сигнал датчика давления 6 в пределах допустимых значений поток 2";
            break;
          case "0x0124":
            strValue = "Сигнал датчика температуры 4 в пределах допустимых значений поток 2";
            break;

          // Warnings on working flow, temperature, pressure and compressibility inputs that have
          // cleared, поток 1.
          case "0x0204":
            strValue = "Рабочий расход в пределах границ предупреждения поток 1";
            break;
          case "0x0205":
            strValue = "Предупреждение на входе температуры устранилось поток 1";
            break;
          case "0x0206":
            strValue = "Предупреждение на входе давления устранилось поток 1";
            break;
          case "0x0207":
            strValue = "Предупреждение на входе давления 2 устранилось поток 1";
            break;
          case "0x0208":
            strValue = "Предупреждение на входе температуры 2 устранилось поток 1";
            break;
          case "0x0209":
            strValue = "Предупреждение для коэффициента сжимаемости устранилось поток 1";
            break;
          case "0x020B":
            strValue = "Предупреждение на входе давления 3 устранилось поток 1";
            break;
          case "0x020C":
            strValue = "Предупреждение на входе давления 4 устранилось поток 1";
            break;
          case "0x020D":
            strValue = "Предупреждение на входе температуры 3 устранилось поток 1";
            break;
          case "0x020E":
            strValue = "Предупреждение на входе давления 5 устранилось поток 1";
            break;
          case "0x020F":
            strValue = "Предупреждение на входе давления 6 устранилось поток 1";
            break;
          case "0x0210":
            strValue = "Предупреждение на входе температуры 4 устранилось поток 1";
            break;

          // The same cleared-warning messages for поток 2.
          case "0x0218":
            strValue = "Рабочий расход в пределах границ предупреждения поток 2";
            break;
          case "0x0219":
            strValue = "Предупреждение на входе температуры устранилось поток 2";
            break;
          case "0x021A":
            strValue = "Предупреждение на входе давления устранилось поток 2";
            break;
          case "0x021B":
            strValue = "Предупреждение на входе давления 2 устранилось поток 2";
            break;
          case "0x021C":
            strValue = "Предупреждение на входе температуры 2 устранилось поток 2";
            break;
          case "0x021D":
            strValue = "Предупреждение для коэффициента сжимаемости устранилось поток 2";
            break;
          case "0x021F":
            strValue = "Предупреждение на входе давления 3 устранилось поток 2";
            break;
          case "0x0220":
            strValue = "Предупреждение на входе давления 4 устранилось поток 2";
            break;
          case "0x0221":
            strValue = "Предупреждение на входе температуры 3 устранилось поток 2";
            break;
          case "0x0222":
            strValue = "Предупреждение на входе давления 5 устранилось поток 2";
            break;
          case "0x0223":
            strValue = "Предупреждение на входе давления 6 устранилось поток 2";
            break;
          case "0x0224":
            strValue = "Предупреждение на входе температуры 4 устранилось поток 2";
            break;

          // An error on outputs 1 to 4 has cleared, поток 1; "0x0302" gives output 2.
          case "0x0301":
            strValue = "Ошибка на Выходе 1 устранилась поток 1";
            break;
          case "0x0302":
            strValue = "Ошибка на Выходе 2 устранилась поток 1";
            break;
          case "0x0303":
            strValue = "Ошибка на Выходе 3 устранилась поток 1";
            break;
          case "0x0304":
            strValue = "Ошибка на Выходе 4 устранилась поток 1";
            break;

          // The same output messages for поток 2.
          case "0x0315":
            strValue = "Ошибка на Выходе 1 устранилась поток 2";
            break;
          case "0x0316":
            strValue = "Ошибка на Выходе 2 устранилась поток 2";
            break;
          case "0x0317":
            strValue = "Ошибка на Выходе 3 устранилась поток 2";
            break;
          case "0x0318":
            strValue = "Ошибка на Выходе 4 устранилась поток 2";
            break;

          // A sensor error on input 1 or a warning on inputs 2 to 6 has cleared, поток 1. The
          // "0x0402" text carries two wordings, one per device family.
          case "0x0401":
            strValue = "Ошибка датчика на Входе 1 устранилась поток 1";
            break;
          case "0x0402":
            strValue = "Предупреждение на входе 2 устранилось(EK280/290); Сравнения импульсов на Входе 2 без ошибок (TC220, EK260/270) поток 1";
            break;
          case "0x0403":
            strValue = "Предупреждение на входе 3 устранилось поток 1";
            break;
          case "0x0404":
            strValue = "Предупреждение на входе 4 устранилось поток 1";
            break;
          case "0x0409":
            strValue = "Предупреждение на входе 5 устранилось поток 1";
            break;
          case "0x040A":
            strValue = "Предупреждение на входе 6 устранилось поток 1";
            break;

          // The same input messages for поток 2.
          case "0x0415":
            strValue = "Ошибка датчика на Входе 1 устранилась поток 2";
            break;
          case "0x0416":
            strValue = "Предупреждение на входе 2 устранилось(EK280/290); Сравнения импульсов на Входе 2 без ошибок (TC220, EK260/270) поток 2";
            break;
          case "0x0417":
            strValue = "Предупреждение на входе 3 устранилось поток 2";
            break;
          case "0x0418":
            strValue = "Предупреждение на входе 4 устранилось поток 2";
            break;
          case "0x041D":
            strValue = "Предупреждение на входе 5 устранилось поток 2";
            break;
          case "0x041E":
            strValue = "Предупреждение на входе 6 устранилось поток 2";
            break;

          // Values back inside warning limits, поток 1; "0x0507" gives the pressure message.
          case "0x0501":
            strValue = "Энергия в пределах границ предупреждения поток 1";
            break;
          case "0x0502":
            strValue = "Стандартный расход в пределах границ предупреждения поток 1";
            break;
          case "0x0503":
            strValue = "Стандартный расход в пределах границ предупреждения поток 1";
            break;
          case "0x0504":
            strValue = "Рабочий расход в переделах границ предупреждения поток 1";
            break;
          case "0x0505":
            strValue = "Коэффициент коррекции в пределах границ предупреждения поток 1";
            break;
          case "0x0506":
            strValue = "Температура в пределах границ предупреждения поток 1";
            break;
          case "0x0507":
            strValue = "Давление в пределах границ предупреждения поток 1";
            break;
          case "0x0508":
            strValue = "Коэффициент сжимаемости в пределах границ предупреждения поток 1";
            break;
          case "0x0509":
            strValue = "Предупреждение по коэффициенту сжимаемости устранилось поток 1";
            break;
          case "0x050F":
            strValue = "Предупреждение по коэффициенту сжимаемости устранилось поток 1";
            break;

          // The same warning-limit messages for поток 2.
          case "0x0515":
            strValue = "Энергия в пределах границ предупреждения поток 2";
            break;
          case "0x0516":
            strValue = "Стандартный расход в пределах границ предупреждения поток 2";
            break;
          case "0x0517":
            strValue = "Стандартный расход в пределах границ предупреждения поток 2";
            break;
          case "0x0518":
            strValue = "Рабочий расход в переделах границ предупреждения поток 2";
            break;
          case "0x0519":
            strValue = "Коэффициент коррекции в пределах границ предупреждния поток 2";
            break;
          case "0x051A":
            strValue = "Температура в пределах границ предупреждения поток 2";
            break;
          case "0x051B":
            strValue = "Давление в пределах границ предупреждения поток 2";
            break;
          case "0x051C":
            strValue = "Коэффициент сжимаемости в пределах границ предупреждения поток 2";
            break;
          case "0x051D":
            strValue = "Предупреждение по коэффициенту сжимаемости устранилось поток 2";
            break;
          case "0x0523":
            strValue = "Предупреждение по коэффициенту сжимаемости устранилось поток 2";
            break;

          // A single code per поток, with a text that combines two device-family wordings.
          case "0x0602":
            strValue = "Предупреждение по рабочему объёму за месяц устранилось (EK280/290); Установлен лимит суточного потребления газа (TC220, EK260/270) поток 1";
            break;

          case "0x0616":
            strValue = "Предупреждение по рабочему объёму за месяц устранилось (EK280/290); Установлен лимит суточного потребления газа (TC220, EK260/270) поток 2";
            break;

          // A warning signal on inputs E1 to E6 has gone, or temperatures and pressures are back
          // inside warning limits, поток 1.
          case "0x0701":
            strValue = "Сигнал предупреждения на Входе E1 исчез поток 1";
            break;
          case "0x0702":
            strValue = "Сигнал предупреждения на Входе E2 исчез (TC220, EK260/280/290); Установлен лимит месячного потребления газа (TC220, EK260/270) поток 1";
            break;
          case "0x0703":
            strValue = "Сигнал предупреждения на Входе E3 исчез поток 1";
            break;
          case "0x0704":
            strValue = "Сигнал предупреждения на Входе E4 исчез поток 1";
            break;
          case "0x0705":
            strValue = "Температура Т1 в пределах границ предупреждения поток 1";
            break;
          case "0x0706":
            strValue = "Давление P1 в пределах границ предупреждения (EK280/290); Температура окружающей среды в пределах границ предупреждения (TC220, EK260/270) поток 1";
            break;
          case "0x0707":
            strValue = "Давление P2 в пределах границ предупреждения (EK280/290); Перепад давления в пределах границ предупреждения (TC220, EK260/270) поток 1";
            break;
          case "0x0708":
            strValue = "Температура Т2 в пределах границ предупреждения поток 1";
            break;
          case "0x0709":
            strValue = "Сигнал предупреждения на Входе E5 исчез поток 1";
            break;
          case "0x070A":
            strValue = "Сигнал предупреждения на Входе E6 исчез поток 1";
            break;
          case "0x070B":
            strValue = "Давление P3 в пределах границ предупреждения поток 1";
            break;
          case "0x070C":
            strValue = "Давление P4 в пределах границ предупреждения поток 1";
            break;
          case "0x070D":
            strValue = "Температура Т3 в пределах границ предупреждения поток 1";
            break;
          case "0x070E":
            strValue = "Давление P5 в пределах границ предупреждения поток 1";
            break;
          case "0x070F":
            strValue = "Давление P6 в пределах границ предупреждения поток 1";
            break;
          case "0x0710":
            strValue = "Температура Т4 в пределах границ предупреждения поток 1";
            break;

          // The same signal and limit messages for поток 2.
          case "0x0715":
            strValue = "Сигнал предупреждения на Входе E1 исчез поток 2";
            break;
          case "0x0716":
            strValue = "Сигнал предупреждения на Входе E2 исчез (TC220, EK260/280/290); Установлен лимит месячного потребления газа (TC220, EK260/270) поток 2";
            break;
          case "0x0717":
            strValue = "Сигнал предупреждения на Входе E3 исчез поток 2";
            break;
          case "0x0718":
            strValue = "Сигнал предупреждения на Входе E4 исчез поток 2";
            break;
          case "0x0719":
            strValue = "Температура Т1 в пределах границ предупреждения поток 2";
            break;
          case "0x071A":
            strValue = "Давление P1 в пределах границ предупреждения (EK280/290); Температура окружающей среды в пределах границ предупреждения (TC220, EK260/270) поток 2";
            break;
          case "0x071B":
            strValue = "Давление P2 в пределах границ предупреждения (EK280/290); Перепад давления в пределах границ предупреждения (TC220, EK260/270) поток 2";
            break;
          case "0x071C":
            strValue = "Температура Т2 в пределах границ предупреждения поток 2";
            break;
          case "0x071D":
            strValue = "Сигнал предупреждения на Входе E5 исчез поток 2";
            break;
          case "0x071E":
            strValue = "Сигнал предупреждения на Входе E6 исчез поток 2";
            break;
          case "0x071F":
            strValue = "Давление P3 в пределах границ предупреждения поток 2";
            break;
          case "0x0720":
            strValue = "Давление P4 в пределах границ предупреждения поток 2";
            break;
          case "0x0721":
            strValue = "Температура Т3 в пределах границ предупреждения поток 2";
            break;
          case "0x0722":
            strValue = "Давление P5 в пределах границ предупреждения поток 2";
            break;
          case "0x0723":
            strValue = "Давление P6 в пределах границ предупреждения поток 2";
            break;
          case "0x0724":
            strValue = "Температура Т4 в пределах границ предупреждения поток 2";
            break;

          // Ambient temperature back within warning limits and modem battery back to normal, поток
          // 1.
          case "0x0803":
            strValue = "Температура окружающей среды в пределах границ предупреждения поток 1";
            break;
          case "0x0804":
            strValue = "Заряд батареи модема в норме поток 1";
            break;

          // The same two messages for поток 2.
          case "0x0817":
            strValue = "Температура окружающей среды в пределах границ предупреждения поток 2";
            break;
          case "0x0818":
            strValue = "Заряд батареи модема в норме поток 2";
            break;

          // Temperature and pressure channels are configured correctly, поток 1.
          case "0x0905":
            strValue = "Канал температуры настроен корректно поток 1";
            break;
          case "0x0906":
            strValue = "Канал давления настроен корректно поток 1";
            break;

          // The same channel messages for поток 2.
          case "0x0919":
            strValue = "Канал температуры настроен корректно поток 2";
            break;
          case "0x0920":
            strValue = "Канал давления настроен корректно поток 2";
            break;

          // A non-critical encoder error on input 1 or 2 has cleared, one pair of codes per поток.
          case "0x0A01":
            strValue = "Некритическая ошибка энкодера на входе 1 устранилась поток 1";
            break;
          case "0x0A03":
            strValue = "Некритическая ошибка энкодера на входе 2 устранилась поток 1";
            break;
          case "0x0A15":
            strValue = "Некритическая ошибка энкодера на входе 1 устранилась поток 2";
            break;
          case "0x0A17":
            strValue = "Некритическая ошибка энкодера на входе 2 устранилась поток 2";
            break;

          // The daily standard-volume warning has cleared; this code is for поток 1 and the next
          // block's for поток 2.
          case "0x0B02":
            strValue = "Предупреждение по стандартному объёму за сутки устранилось поток 1";
            break;

          case "0x0B16":
            strValue = "Предупреждение по стандартному объёму за сутки устранилось поток 2";
            break;

          // A report signal on inputs E1 to E6 has gone, поток 1.
          case "0x0C01":
            strValue = "Сигнал отчёта на Входе E1 исчез поток 1";
            break;
          case "0x0C02":
            strValue = "Сигнал отчёта на Входе E2 исчез поток 1";
            break;
          case "0x0C03":
            strValue = "Сигнал отчёта на Входе E3 исчез поток 1";
            break;
          case "0x0C04":
            strValue = "Сигнал отчёта на Входе E4 исчез поток 1";
            break;
          case "0x0C09":
            strValue = "Сигнал отчёта на Входе E5 исчез поток 1";
            break;
          case "0x0C0A":
            strValue = "Сигнал отчёта на Входе E6 исчез поток 1";
            break;

          // The same report signal messages for поток 2.
          case "0x0C15":
            strValue = "Сигнал отчёта на Входе E1 исчез поток 2";
            break;
          case "0x0C16":
            strValue = "Сигнал отчёта на Входе E2 исчез поток 2";
            break;
          case "0x0C17":
            strValue = "Сигнал отчёта на Входе E3 исчез поток 2";
            break;
          case "0x0C18":
            strValue = "Сигнал отчёта на Входе E4 исчез поток 2";
            break;
          case "0x0C1D":
            strValue = "Сигнал отчёта на Входе E5 исчез поток 2";
            break;
          case "0x0C1E":
            strValue = "Сигнал отчёта на Входе E6 исчез поток 2";
            break;

          // Each code names a lock that has been closed, поток 1; "0x0D03" gives the supplier
          // lock.
          case "0x0D01":
            strValue = "Закрыт калибровочный замок поток 1";
            break;
          case "0x0D02":
            strValue = "Закрыт замок изготовителя поток 1";
            break;
          case "0x0D03":
            strValue = "Закрыт замок поставщика поток 1";
            break;
          case "0x0D04":
            strValue = "Закрыт замок потребителя поток 1";
            break;
          case "0x0D05":
            strValue = "Закрыт замок сборщика поток 1";
            break;
          case "0x0D06":
            strValue = "Закрыт замок Пользователя 6 поток 1";
            break;
          case "0x0D07":
            strValue = "Закрыт замок обновления ПО поток 1";
            break;

          // The same closed-lock messages for поток 2.
          case "0x0D15":
            strValue = "Закрыт калибровочный замок поток 2";
            break;
          case "0x0D16":
            strValue = "Закрыт замок изготовителя поток 2";
            break;
          case "0x0D17":
            strValue = "Закрыт замок поставщика поток 2";
            break;
          case "0x0D18":
            strValue = "Закрыт замок потребителя поток 2";
            break;
          case "0x0D19":
            strValue = "Закрыт замок сборщика поток 2";
            break;
          case "0x0D1A":
            strValue = "Закрыт замок Пользователя 6 поток 2";
            break;
          case "0x0D1B":
            strValue = "Закрыт замок обновления ПО поток 2";
            break;

          // Access to extended time window 1 has ended; the next block gives the поток 2
          // counterpart.
          case "0x0E01":
            strValue = "Доступ в расширенное временное окно 1 завершен поток 1";
            break;

          case "0x0E15":
            strValue = "Доступ в расширенное временное окно 1 завершен поток 2";
            break;

          // Access to a time window has ended, or a call time has finished, поток 1.
          case "0x0F01":
            strValue = "Доступ во временное окно 1 завершён поток 1";
            break;
          case "0x0F02":
            strValue = "Доступ во временное окно 2 завершён поток 1";
            break;
          case "0x0F03":
            strValue = "Доступ во временное окно 3 завершён поток 1";
            break;
          case "0x0F04":
            strValue = "Доступ во временное окно 4 завершён поток 1";
            break;
          case "0x0F05":
            strValue = "Доступ во временное окно 4 завершён поток 1";
            break;
          case "0x0F06":
            strValue = "Доступ во временное окно 6 завершён поток 1";
            break;
          case "0x0F07":
            strValue = "Время вызова 1 завершено поток 1";
            break;
          case "0x0F08":
            strValue = "Время вызова 2 завершено поток 1";
            break;

          // The same window and call-time messages for поток 2.
          case "0x0F15":
            strValue = "Доступ во временное окно 1 завершён поток 2";
            break;
          case "0x0F16":
            strValue = "Доступ во временное окно 2 завершён поток 2";
            break;
          case "0x0F17":
            strValue = "Доступ во временное окно 3 завершён поток 2";
            break;
          case "0x0F18":
            strValue = "Доступ во временное окно 4 завершён поток 2";
            break;
          case "0x0F19":
            strValue = "Доступ во временное окно 4 завершён поток 2";
            break;
          case "0x0F1A":
            strValue = "Доступ во временное окно 6 завершён поток 2";
            break;
          case "0x0F1B":
            strValue = "Время вызова 1 завершено поток 2";
            break;
          case "0x0F1C":
            strValue = "Время вызова 2 завершено поток 2";
            break;

          // System messages quoted in the text; those from "0x1802" onward add that the message
          // has disappeared (исчезло).
          case "0x1002":
            strValue = "Сообщение \"Перезагрузка прибора\"";
            break;
          case "0x1202":
            strValue = "Сообщение \"Данные восстановлены\"";
            break;
          case "0x1302":
            strValue = "Сообщение \"Низкое напряжение\"";
            break;
          case "0x1402":
            strValue = "Сообщение \"Ошибка данных\"";
            break;
          case "0x1602":
            strValue = "Сообщение \"Ошибка программа\"";
            break;
          case "0x1702":
            strValue = "Сообщение \"Ошибка параметров\"";
            break;
          case "0x1802":
            strValue = "Сообщение \"Срок службы батареи ниже предела\" исчезло";
            break;
          case "0x1902":
            strValue = "Сообщение \"Режим ремонта\" исчезло";
            break;
          case "0x1A02":
            strValue = "Сообщение \"Не установлены часы\" исчезло";
            break;
          case "0x1B02":
            strValue = "Сообщение \"Журнал калибровки переполнен\" исчезло";
            break;
          case "0x1C02":
            strValue = "Сообщение \"Идёт передача данных\" исчезло";
            break;
          case "0x1D02":
            strValue = "Сообщение \"Удаленная настройка часов\" исчезло";
            break;
          case "0x1E02":
            strValue = "Сообщение \"Режим работы от батареи\" исчезло";
            break;
          case "0x1F02":
            strValue = "Сообщение \"Переход на летнее время\" исчезло";
            break;
          // Alarm limits violated, or a coefficient cannot be computed, поток 1; "0x2007" gives
          // the pressure alarm.
          case "0x2001":
            strValue = "Нарушены границы тревоги энергии поток 1";
            break;
          case "0x2002":
            strValue = "Нарушены границы тревоги стандартного расхода поток 1";
            break;
          case "0x2003":
            strValue = "Нарушены границы тревоги расхода по характеристической кривой поток 1";
            break;
          case "0x2004":
            strValue = "Нарушены границы тревоги рабочего расхода поток 1";
            break;
          case "0x2005":
            strValue = "Невозможно вычислить коэффициент коррекции поток 1";
            break;
          case "0x2006":
            strValue = "Нарушены границы тревоги температуры поток 1";
            break;
          case "0x2007":
            strValue = "Нарушены границы тревоги давления поток 1";
            break;
          case "0x2008":
            strValue = "Невозможно вычислить коэффициент сжимаемости газа поток 1";
            break;
          case "0x2009":
            strValue = "Невозможно вычислить коэффициент сжимаемости газа поток 1";
            break;

          // The same alarm messages for поток 2; the "0x201D" text names two device-family
          // wordings.
          case "0x2015":
            strValue = "Нарушены границы тревоги энергии поток 2";
            break;
          case "0x2016":
            strValue = "Нарушены границы тревоги стандартного расхода поток 2";
            break;
          case "0x2017":
            strValue = "Нарушены границы тревоги расхода по характеристической кривой поток 2";
            break;
          case "0x2018":
            strValue = "Нарушены границы тревоги рабочего расхода поток 2";
            break;
          case "0x2019":
            strValue = "Невозможно вычислить коэффициент коррекции поток 2";
            break;
          case "0x201A":
            strValue = "Нарушены границы тревоги температуры поток 2";
            break;
          case "0x201B":
            strValue = "Нарушены границы тревоги давления поток 2";
            break;
          case "0x201C":
            strValue = "Невозможно вычислить коэффициент сжимаемости газа поток 2";
            break;
          case "0x201D":
            strValue = "Невозможно вычислить коэффициент сжимаемости газа (EK280/290), Невозможно вычислить коэффициент реального газа (TC220, EK260/270) поток 2";
            break;

          // An encoder alarm or a sensor signal out of its permitted range, поток 1.
          case "0x2101":
            strValue = "Тревога энкодера на входе 1 поток 1";
            break;
          case "0x2102":
            strValue = "Тревога энкодера на входе 2 поток 1";
            break;
          case "0x2103":
            strValue = "Тревога энкодера на входе 3 поток 1";
            break;
          case "0x2104":
            strValue = "Тревога на входе рабочего объёма поток 1";
            break;
          case "0x2105":
            strValue = "Сигнал датчика температуры вне пределов допустимых значений поток 1";
            break;
          case "0x2106":
            strValue = "Сигнал датчика давления вне пределов допустимых значений поток 1";
            break;
          case "0x2107":
            strValue = "Сигнал датчика давления 2 вне пределов допустимых значений поток 1";
            break;
          case "0x2108":
            strValue = "Сигнал датчика температуры 2 вне пределов допустимых значений поток 1";
            break;
          case "0x210B":
            strValue = "Сигнал датчика давления 3 вне допустимых пределов поток 1";
            break;
          case "0x210C":
            strValue = "Сигнал датчика давления 4 вне допустимых пределов поток 1";
            break;
          case "0x210D":
            strValue = "Сигнал датчика температуры 3 вне допустимых пределов поток 1";
            break;
          case "0x210E":
            strValue = "Сигнал датчика давления 5 вне допустимых пределов поток 1";
            break;
          case "0x210F":
            strValue = "Сигнал датчика давления 6 вне допустимых пределов поток 1";
            break;
          case "0x2110":
            strValue = "Сигнал датчика температуры 4 вне допустимых пределов поток 1";
            break;

          // The same encoder and sensor messages for поток 2.
          case "0x2115":
            strValue = "Тревога энкодера на входе 1 поток 2";
            break;
          case "0x2116":
            strValue = "Тревога энкодера на входе 2 поток 2";
            break;
          case "0x2117":
            strValue = "Тревога энкодера на входе 3 поток 2";
            break;
          case "0x2118":
            strValue = "Тревога на входе рабочего объёма поток 2";
            break;
          case "0x2119":
            strValue = "Cигнал датчика температуры вне пределов допустимых значений поток 2";
            break;
          case "0x211A":
            strValue = "Cигнал датчика давления вне пределов допустимых значений поток 2";
            break;
          case "0x211B":
            strValue = "Сигнал датчика давления 2 вне пределов допустимых значений поток 2";
            break;
          case "0x211C":
            strValue = "Сигнал датчика температуры 2 вне пределов допустимых значений поток 2";
            break;
          case "0x211F":
            strValue = "Сигнал датчика давления 3 вне допустимых пределов поток 2";
            break;
          case "0x2120":
            strValue = "Сигнал датчика давления 4 вне допустимых пределов поток 2";
            break;
          case "0x2121":
            strValue = "Сигнал датчика температуры 3 вне допустимых пределов поток 2";
            break;
          case "0x2122":
            strValue = "Сигнал датчика давления 5 вне допустимых пределов поток 2";
            break;
          case "0x2123":
            strValue = "Сигнал датчика давления 6 вне допустимых пределов поток 2";
            break;
          case "0x2124":
            strValue = "Сигнал датчика температуры 4 вне допустимых пределов поток 2";
            break;

          // Warnings raised on working volume, temperature, pressure and compressibility inputs,
          // поток 1.
          case "0x2204":
            strValue = "Предупреждение для рабочего объёма поток 1";
            break;
          case "0x2205":
            strValue = "Предупреждение на входе температуры поток 1";
            break;
          case "0x2206":
            strValue = "Предупреждение на входе давления поток 1";
            break;
          case "0x2207":
            strValue = "Предупреждение на входе давления 2 поток 1";
            break;
          case "0x2208":
            strValue = "Предупреждение на входе температуры 2 поток 1";
            break;
          case "0x2209":
            strValue = "Предупреждение для коэффициента сжимаемости поток 1";
            break;
          case "0x220B":
            strValue = "Предупреждение на входе давления 3 поток 1";
            break;
          case "0x220C":
            strValue = "Предупреждение на входе давления 4 поток 1";
            break;
          case "0x220D":
            strValue = "Предупреждение на входе температуры 3 поток 1";
            break;
          case "0x220E":
            strValue = "Предупреждение на входе давления 5 поток 1";
            break;
          case "0x220F":
            strValue = "Предупреждение на входе давления 6 поток 1";
            break;
          case "0x220С":
            strValue = "Предупреждение на входе давления 4 поток 1";
            break;
          case "0x2210":
            strValue = "Предупреждение на входе температуры 4 поток 1";
            break;

          // The same raised-warning messages for поток 2.
          case "0x2218":
            strValue = "Предупреждение для рабочего объёма поток 2";
            break;
          case "0x2219":
            strValue = "Предупреждение на входе температуры поток 2";
            break;
          case "0x221A":
            strValue = "Предупреждение на входе давления поток 2";
            break;
          case "0x221B":
            strValue = "Предупреждение на входе давления 2 поток 2";
            break;
          case "0x221C":
            strValue = "Предупреждение на входе температуры 2 поток 2";
            break;
          case "0x221D":
            strValue = "Предупреждение для коэффициента сжимаемости поток 2";
            break;
          case "0x221F":
            strValue = "Предупреждение на входе давления 3 поток 2";
            break;
          case "0x2220":
            strValue = "Предупреждение на входе давления 4 поток 2";
            break;
          case "0x2221":
            strValue = "Предупреждение на входе температуры 3 поток 2";
            break;
          case "0x2222":
            strValue = "Предупреждение на входе давления 5 поток 2";
            break;
          case "0x2223":
            strValue = "Предупреждение на входе давления 6 поток 2";
            break;
          case "0x2224":
            strValue = "Предупреждение на входе температуры 4 поток 2";
            break;

          // An error on outputs 1 to 4, поток 1.
          case "0x2301":
            strValue = "Ошибка на Выходе 1 поток 1";
            break;
          case "0x2302":
            strValue = "Ошибка на Выходе 2 поток 1";
            break;
          case "0x2303":
            strValue = "Ошибка на Выходе 3 поток 1";
            break;
          case "0x2304":
            strValue = "Ошибка на Выходе 4 поток 1";
            break;

          // The same output error messages for поток 2.
          case "0x2315":
            strValue = "Ошибка на Выходе 1 поток 2";
            break;
          case "0x2316":
            strValue = "Ошибка на Выходе 2 поток 2";
            break;
          case "0x2317":
            strValue = "Ошибка на Выходе 3 поток 2";
            break;
          case "0x2318":
            strValue = "Ошибка на Выходе 4 поток 2";
            break;

          // An encoder error on input 1 during the measuring period, or a warning on inputs 2 to
          // 6, поток 1.
          case "0x2401":
            strValue = "Ошибка энкодера на входе 1 за период измерений поток 1";
            break;
          case "0x2402":
            strValue = "Предупреждение на входе 2 поток 1";
            break;
          case "0x2403":
            strValue = "Предупреждение на входе 3 поток 1";
            break;
          case "0x2404":
            strValue = "Предупреждение на входе 4 поток 1";
            break;
          case "0x2409":
            strValue = "Предупреждение на входе 5 поток 1";
            break;
          case "0x2410":
            strValue = "Предупреждение на входе 6 поток 1";
            break;

          // The same input messages for поток 2; "0x2416" gives two device-family wordings.
          case "0x2415":
            strValue = "Ошибка энкодера на входе 1 за период измерений поток 2";
            break;
          case "0x2416":
            strValue = "Предупреждение на входе 2 (EK280/290); Ошибка сравнения импульсов на Входе 2 (TC220, EK260/270) поток 2";
            break;
          case "0x2417":
            strValue = "Предупреждение на входе 3 поток 2";
            break;
          case "0x2418":
            strValue = "Предупреждение на входе 4 поток 2";
            break;
          case "0x241D":
            strValue = "Предупреждение на входе 5 поток 2";
            break;
          case "0x241E":
            strValue = "Предупреждение на входе 6 поток 2";
            break;

          // Warning limits violated for energy, flows, correction factor, temperature, pressure
          // and compressibility, поток 1.
          case "0x2501":
            strValue = "Нарушены границы предупреждения по энергии поток 1";
            break;
          case "0x2502":
            strValue = "Нарушены границы предупреждения стандартного расхода поток 1";
            break;
          case "0x2503":
            strValue = "Нарушены границы предупреждения стандартного расхода поток 1";
            break;
          case "0x2504":
            strValue = "Нарушены границы предупреждения рабочего расхода поток 1";
            break;
          case "0x2505":
            strValue = "Нарушены границы предупреждения коэффициента коррекции поток 1";
            break;
          case "0x2506":
            strValue = "Нарушены границы предупреждения температуры поток 1";
            break;
          case "0x2507":
            strValue = "Нарушены границы предупреждения давления поток 1";
            break;
          case "0x2508":
            strValue = "Нарушены границы предупреждения коэффициента сжимаемости поток 1";
            break;
          case "0x2509":
            strValue = "Предупреждение по коэффициенту сжимаемости поток 1";
            break;

          // The same warning-limit violations for поток 2.
          case "0x2515":
            strValue = "Нарушены границы предупреждения по энергии поток 2";
            break;
          case "0x2516":
            strValue = "Нарушены границы предупреждения стандартного расхода поток 2";
            break;
          case "0x2517":
            strValue = "Нарушены границы предупреждения стандартного расхода поток 2";
            break;
          case "0x2518":
            strValue = "Нарушены границы предупреждения рабочего расхода поток 2";
            break;
          case "0x2519":
            strValue = "Нарушены границы предупреждения коэффициента коррекции поток 2";
            break;
          case "0x251A":
            strValue = "Нарушены границы предупреждения температуры поток 2";
            break;
          case "0x251B":
            strValue = "Нарушены границы предупреждения давления поток 2";
            break;
          case "0x251C":
            strValue = "Нарушены границы предупреждения коэффициента сжимаемости поток 2";
            break;
          case "0x251D":
            strValue = "Предупреждение по коэффициенту сжимаемости поток 2";
            break;

          // A single code per поток whose text combines a monthly working-volume warning with a
          // daily consumption limit wording.
          case "0x2602":
            strValue = "Предупреждение по рабочему объёму за месяц (EK280/290); Превышен лимит суточного потребления газа (TC220, EK260/270) поток 1";
            break;

          case "0x2616":
            strValue = "Предупреждение по рабочему объёму за месяц (EK280/290); Превышен лимит суточного потребления газа (TC220, EK260/270) поток 2";
            break;

          // Warning signals on inputs E1 to E6 and temperatures or pressures outside warning
          // limits, поток 1.
          case "0x2701":
            strValue = "Сигнал предупреждения на Входе E1 поток 1";
            break;
          case "0x2702":
            strValue = "Сигнал предупреждения на Входе E2 (TC220, EK260/280/290); Превышен лимит месячного потребления газа (EK270) поток 1";
            break;
          case "0x2703":
            strValue = "Сигнал предупреждения на Входе E3 поток 1";
            break;
          case "0x2704":
            strValue = "Сигнал предупреждения на Входе E4 поток 1";
            break;
          case "0x2705":
            strValue = "Температура Т1 вне пределах границ предупреждения поток 1";
            break;
          case "0x2706":
            strValue = "Давление P1 вне пределов границ предупреждения (TC220, EK260/280/290); Температура окружающей среды вне пределов границ предупреждения (EK270) поток 1";
            break;
          case "0x2707":
            strValue = "Давление P2 вне пределов границ предупреждения (TC220, EK260/280/290); Перепад давления вне пределов границ предупреждения (EK270) поток 1";
            break;
          case "0x2708":
            strValue = "Температура T2 вне пределов границ предупреждения поток 1";
            break;
          case "0x2709":
            strValue = "Сигнал предупреждения на Входе E5 поток 1";
            break;
          case "0x270A":
            strValue = "Сигнал предупреждения на Входе E6 поток 1";
            break;
          case "0x270B":
            strValue = "Давление P3 вне пределов границ предупреждения поток 1";
            break;
          case "0x270C":
            strValue = "Давление P4 вне пределов границ предупреждения поток 1";
            break;
          case "0x270D":
            strValue = "Температура T3 вне пределов границ предупреждения поток 1";
            break;
          case "0x270E":
            strValue = "Давление P5 вне пределов границ предупреждения поток 1";
            break;
          case "0x270F":
            strValue = "Давление P6 вне пределов границ предупреждения поток 1";
            break;
          case "0x2710":
            strValue = "Температура T4 вне пределов границ предупреждения поток 1";
            break;

          // The same signal and limit messages for поток 2.
          case "0x2715":
            strValue = "Сигнал предупреждения на Входе E1 поток 2";
            break;
          case "0x2716":
            strValue = "Сигнал предупреждения на Входе E2 (TC220, EK260/280/290); Превышен лимит месячного потребления газа (EK270) поток 2";
            break;
          case "0x2717":
            strValue = "Сигнал предупреждения на Входе E3 поток 2";
            break;
          case "0x2718":
            strValue = "Сигнал предупреждения на Входе E4 поток 2";
            break;
          case "0x2719":
            strValue = "Температура Т1 вне пределах границ предупреждения поток 2";
            break;
          case "0x271A":
            strValue = "Давление P1 вне пределов границ границ предупреждения (TC220, EK260/280/290); Температура окружающей среды вне пределов границ предупреждения (EK270) поток 2";
            break;
          case "0x271B":
            strValue = "Давление P2 вне пределов границ предупреждения (TC220, EK260/280/290); Перепад давления вне пределов границ предупреждения (EK270) поток 2";
            break;
          case "0x271C":
            strValue = "Температура T2 вне пределов границ предупреждения поток 2";
            break;
          case "0x271D":
            strValue = "Сигнал предупреждения на Входе E5 поток 2";
            break;
          case "0x271E":
            strValue = "Сигнал предупреждения на Входе E6 поток 2";
            break;
          case "0x271F":
            strValue = "Давление P3 вне пределов границ предупреждения поток 2";
            break;
          case "0x2720":
            strValue = "Давление P4 вне пределов границ предупреждения поток 2";
            break;
          case "0x2721":
            strValue = "Температура T3 вне пределов границ предупреждения поток 2";
            break;
          case "0x2722":
            strValue = "Давление P5 вне пределов границ предупреждения поток 2";
            break;
          case "0x2723":
            strValue = "Давление P6 вне пределов границ предупреждения поток 2";
            break;
          case "0x2724":
            strValue = "Температура T4 вне пределов границ предупреждения поток 2";
            break;

          // Ambient temperature outside limits, low modem battery, or a temperature or pressure
          // channel not configured, поток 1.
          case "0x2803":
            strValue = "Температура окружающей среды вне пределов границ предупреждения поток 1";
            break;
          case "0x2804":
            strValue = "Низкий заряд батареи модема поток 1";
            break;
          case "0x2805":
            strValue = "Канал температуры не настроен поток 1";
            break;
          case "0x2806":
            strValue = "Канал давления не настроен поток 1";
            break;

          // Ambient temperature and modem battery messages for поток 2.
          case "0x2817":
            strValue = "Температура окружающей среды вне пределов границ предупреждения поток 2";
            break;
          case "0x2818":
            strValue = "Низкий заряд батареи модема поток 2";
            break;

          // Channel-not-configured messages for поток 2.
          case "0x2919":
            strValue = "Канал температуры не настроен поток 2";
            break;
          case "0x291A":
            strValue = "Канал давления не настроен поток 2";
            break;

          // A non-critical encoder error on input 1 or 2, two codes per поток.
          case "0x2A01":
            strValue = "Некритическая ошибка энкодера на входе 1 поток 1";
            break;
          case "0x2A03":
            strValue = "Некритическая ошибка энкодера на входе 2 поток 1";
            break;
          case "0x2A15":
            strValue = "Некритическая ошибка энкодера на входе 1 поток 2";
            break;
          case "0x2A17":
            strValue = "Некритическая ошибка энкодера на входе 2 поток 2";
            break;

          // The daily standard-volume warning has been raised, one code per поток.
          case "0x2B02":
            strValue = "Предупреждение по стандартному объёму за сутки поток 1";
            break;

          case "0x2B16":
            strValue = "Предупреждение по стандартному объёму за сутки поток 2";
            break;

          // A report signal is present on an input, поток 1.
          case "0x2C01":
            strValue = "Сигнал отчета на Входе E1 поток 1";
            break;
          case "0x2C02":
            strValue = "Сигнал отчета на Входе E2 поток 1";
            break;
          case "0x2C03":
            strValue = "Сигнал отчета на Входе E3 поток 1";
            break;
          case "0x2C04":
            strValue = "Сигнал отчета на Входе E4 поток 1";
            break;
          case "0x2C09":
            strValue = "Сигнал отчета на Входе E5 поток 1";
            break;
          case "0x2C0A":
            strValue = "Сигнал отчета на Входе E5 поток 1";
            break;

          // The same report signal messages for поток 2.
          case "0x2C15":
            strValue = "Сигнал отчета на Входе E1 поток 2";
            break;
          case "0x2C16":
            strValue = "Сигнал отчета на Входе E2 поток 2";
            break;
          case "0x2C17":
            strValue = "Сигнал отчета на Входе E3 поток 2";
            break;
          case "0x2C18":
            strValue = "Сигнал отчета на Входе E4 поток 2";
            break;
          case "0x2C1D":
            strValue = "Сигнал отчета на Входе E5 поток 2";
            break;
          case "0x2C1E":
            strValue = "Сигнал отчета на Входе E5 поток 2";
            break;

          // A lock has been opened, поток 1; these codes mirror the closed-lock block with
          // "Открыт" in place of "Закрыт".
          case "0x2D01":
            strValue = "Открыт калибровочный замок поток 1";
            break;
          case "0x2D02":
            strValue = "Открыт замок изготовителя поток 1";
            break;
          case "0x2D03":
            strValue = "Открыт замок поставщика поток 1";
            break;
          case "0x2D04":
            strValue = "Открыт замок потребителя поток 1";
            break;
          case "0x2D05":
            strValue = "Открыт замок сборщика поток 1";
            break;
          case "0x2D06":
            strValue = "Открыт замок Пользователя 6 поток 1";
            break;
          case "0x2D07":
            strValue = "Открыт замок обновления ПО поток 1";
            break;

          // The same opened-lock messages for поток 2.
          case "0x2D15":
            strValue = "Открыт калибровочный замок поток 2";
            break;
          case "0x2D16":
            strValue = "Открыт замок изготовителя поток 2";
            break;
          case "0x2D17":
            strValue = "Открыт замок поставщика поток 2";
            break;
          case "0x2D18":
            strValue = "Открыт замок потребителя поток 2";
            break;
          case "0x2D19":
            strValue = "Открыт замок сборщика поток 2";
            break;
          case "0x2D1A":
            strValue = "Открыт замок Пользователя 6 поток 2";
            break;
          case "0x2D1B":
            strValue = "Открыт замок обновления ПО поток 2";
            break;
          // Access through the additional interface in time window 1, with the поток 2 code
          // following.
          case "0x2E01":
            strValue = "Доступ через дополнительный интерфейс во временное окно 1 поток 1";
            break;

          case "0x2E15":
            strValue = "Доступ через дополнительный интерфейс во временное окно 1 поток 2";
            break;
          // A time window becomes available, or a call time starts, поток 1.
          case "0x2F01":
            strValue = "Доступно временное окно 1 поток 1";
            break;
          case "0x2F02":
            strValue = "Доступно временное окно 2 поток 1";
            break;
          case "0x2F03":
            strValue = "Доступно временное окно 3 поток 1";
            break;
          case "0x2F04":
            strValue = "Доступно временное окно 4 поток 1";
            break;
          case "0x2F05":
            strValue = "Доступно временное окно 5 поток 1";
            break;
          case "0x2F06":
            strValue = "Доступно временное окно 6 поток 1";
            break;
          case "0x2F07":
            strValue = "Время вызова 1 началось поток 1";
            break;
          case "0x2F08":
            strValue = "Время вызова 2 началось поток 1";
            break;

          // The same window and call-time messages for поток 2.
          case "0x2F15":
            strValue = "Доступно временное окно 1 поток 2";
            break;
          case "0x2F16":
            strValue = "Доступно временное окно 2 поток 2";
            break;
          case "0x2F17":
            strValue = "Доступно временное окно 3 поток 2";
            break;
          case "0x2F18":
            strValue = "Доступно временное окно 4 поток 2";
            break;
          case "0x2F19":
            strValue = "Доступно временное окно 5 поток 2";
            break;
          case "0x2F1A":
            strValue = "Доступно временное окно 6 поток 2";
            break;
          case "0x2F1B":
            strValue = "Время вызова 1 началось поток 2";
            break;
          case "0x2F1C":
            strValue = "Время вызова 2 началось поток 2";
            break;

          // Device-wide messages such as restart, low voltage, data or software errors and summer
          // time. Only "0x3001" among them carries a поток suffix, and several texts advise
          // contacting a service centre.
          case "0x3001":
            strValue = "Сигнал датчика температуры вне пределов допустимых значений поток 1";
            break;
          case "0x3002":
            strValue = "Перезапуск без восстановления данных. Обратитесь в сервисный центр";
            break;
          case "0x3202":
            strValue = "Данные восстановлены";
            break;
          case "0x3302":
            strValue = "Слишком низкое напряжение";
            break;
          case "0x3402":
            strValue = "Ошибка данных. Обратитесь в сервисный центр";
            break;
          case "0x3602":
            strValue = "Ошибка программного обеспечения. Обратитесь в сервисный центр";
            break;
          case "0x3702":
            strValue = "Ошибка установок параметров. Обратитесь в сервисный центр";
            break;
          case "0x3802":
            strValue = "Нарушен предел остаточного срока службы батареи";
            break;
          case "0x3902":
            strValue = "Режим восстановления включен";
            break;
          case "0x3A02":
            strValue = "Не установлена поправка часов";
            break;
          case "0x3B02":
            strValue = "Журнал калибровки переполнен";
            break;
          case "0x3C02":
            strValue = "Старт передачи данных";
            break;
          case "0x3D02":
            strValue = "Удаленная установка часов завершена";
            break;
          case "0x3E02":
            strValue = "Работа от внутренних элементов питания";
            break;
          case "0x3F02":
            strValue = "Летнее время";
            break;
          // A message removed from or added to the system status, поток 1.
          case "0x5F02":
            strValue = "Сообщение удалено из системного статуса поток 1";
            break;
          case "0x7F02":
            strValue = "Сообщение занесено в системный статус поток 1";
            break;
          // A clock-related time has been moved back, for example "0x8004" for the clock
          // correction.
          case "0x8001":
            strValue = "Время резервного копирования переведено назад";
            break;
          case "0x8002":
            strValue = "Граница месяца переведена назад";
            break;
          case "0x8003":
            strValue = "Начало газового дня переведено назад";
            break;
          case "0x8004":
            strValue = "Поправка часов назад";
            break;
          case "0x801B":
            strValue = "Время биллинга 4 переведено назад";
            break;
          case "0x801C":
            strValue = "Время вызова 1 переведено назад";
            break;
          case "0x801D":
            strValue = "Время вызова 2 переведено назад";
            break;
          case "0x801E":
            strValue = "Время вызова 3 переведено назад";
            break;
          case "0x801F":
            strValue = "Время вызова 5 переведено назад";
            break;
          case "0x8020":
            strValue = "Время протокола принтера переведено назад";
            break;
          case "0x8021":
            strValue = "Время вызова 6 переведено назад";
            break;
          // The forward counterparts of the block above: the same times moved forward, plus a new
          // gas day and a new interval of the archive.
          case "0x8101":
            strValue = "Время резервного копирования переведено вперёд";
            break;
          case "0x8102":
            strValue = "Граница месяца переведена вперёд";
            break;
          case "0x8103":
            strValue = "Новые газовые сутки архива";
            break;
          case "0x8104":
            strValue = "Новый интервал архива";
            break;
          case "0x811B":
            strValue = "Время биллинга 4 переведено вперёд";
            break;
          case "0x811C":
            strValue = "Время вызова 1 переведено вперёд";
            break;
          case "0x811D":
            strValue = "Время вызова 2 переведено вперёд";
            break;
          case "0x811E":
            strValue = "Время вызова 3 переведено вперёд";
            break;
          case "0x811F":
            strValue = "Время вызова 5 переведено вперёд";
            break;
          case "0x8120":
            strValue = "Время протокола принтера переведено вперёд";
            break;
          case "0x8121":
            strValue = "Время вызова 6 переведено вперёд";
            break;
          // A corrector parameter changed, with an entry written to a named archive after the
          // replacement. Most codes name поток 1, while those for the event, change, update and
          // certificate logs and the standard output archive name no поток.
          case "0x8201":
            strValue = "Параметр корректора изменён (запись в месячный архив 1 после замены) поток 1";
            break;
          case "0x8202":
            strValue = "Параметр корректора изменён (запись в месячный архив 2 после замены) поток 1";
            break;
          case "0x8203":
            strValue = "Параметр корректора изменён (запись в интервальный архив после замены) поток 1";
            break;
          case "0x8204":
            strValue = "Параметр корректора изменён (запись в архив событий после замены)";
            break;
          case "0x8205":
            strValue = "Параметр корректора изменён (запись в архив изменений после замены)";
            break;
          case "0x8206":
            strValue = "Параметр корректора изменён (запись в архив замороженных данных после замены) поток 1";
            break;
          case "0x8207":
            strValue = "Параметр корректора изменён (запись в суточный архив после замены) поток 1";
            break;
          case "0x8208":
            strValue = "Параметр корректора изменён (запись в архив обновлений после замены)";
            break;
          case "0x8209":
            strValue = "Параметр корректора изменён (запись в сертиф. журнал после замены)";
            break;
          case "0x820A":
            strValue = "Параметр корректора изменён (запись в стандартный выходной архив после замены)";
            break;
          case "0x820B":
            strValue = "Параметр корректора изменён (запись в архив 11 после замены) поток 1";
            break;
          case "0x820C":
            strValue = "Параметр корректора изменён (запись в архив 12 после замены) поток 1";
            break;
          case "0x820D":
            strValue = "Параметр корректора изменён (запись в архив 13 после замены) поток 1";
            break;
          case "0x820E":
            strValue = "Параметр корректора изменён (запись в архив 14 после замены) поток 1";
            break;
          case "0x820F":
            strValue = "Параметр корректора изменён (запись в архив 15 после замены) поток 1";
            break;

          // The same after-replacement entries for поток 2, covering only the archives that carry
          // a поток.
          case "0x8215":
            strValue = "Параметр корректора изменён (запись в месячный архив 1 после замены) поток 2";
            break;
          case "0x8216":
            strValue = "Параметр корректора изменён (запись в месячный архив 2 после замены) поток 2";
            break;
          case "0x8217":
            strValue = "Параметр корректора изменён (запись в интервальный архив после замены) поток 2";
            break;
          case "0x821A":
            strValue = "Параметр корректора изменён (запись в архив замороженных данных после замены) поток 2";
            break;
          case "0x821B":
            strValue = "Параметр корректора изменён (запись в суточный архив после замены) поток 2";
            break;
          case "0x821F":
            strValue = "Параметр корректора изменён (запись в архив 11 после замены) поток 2";
            break;
          case "0x8220":
            strValue = "Параметр корректора изменён (запись в архив 12 после замены) поток 2";
            break;
          case "0x8221":
            strValue = "Параметр корректора изменён (запись в архив 13 после замены) поток 2";
            break;
          case "0x8222":
            strValue = "Параметр корректора изменён (запись в архив 14 после замены) поток 2";
            break;
          case "0x8223":
            strValue = "Параметр корректора изменён (запись в архив 15 после замены) поток 2";
            break;

          // A corrector parameter changed, with an entry written before the replacement, mirroring
          // the after-replacement block.
          case "0x8301":
            strValue = "Параметр корректора изменён (запись в месячный архив 1 перед заменой) поток 1";
            break;
          case "0x8302":
            strValue = "Параметр корректора изменён (запись в месячный архив 2 перед заменой) поток 1";
            break;
          case "0x8303":
            strValue = "Параметр корректора изменён (запись в интервальный архив перед заменой) поток 1";
            break;
          case "0x8304":
            strValue = "Параметр корректора изменён (запись в архив событий перед заменой)";
            break;
          case "0x8305":
            strValue = "Параметр корректора изменён (запись в архив изменений перед заменой)";
            break;
          case "0x8306":
            strValue = "Параметр корректора изменён (запись в архив замороженных данных перед заменой) поток 1";
            break;
          case "0x8307":
            strValue = "Параметр корректора изменён (запись в суточный архив перед заменой) поток 1";
            break;
          case "0x8308":
            strValue = "Параметр корректора изменён (запись в архив обновлений перед заменой)";
            break;
          case "0x8309":
            strValue = "Параметр корректора изменён (запись в сертиф. журнал перед заменой)";
            break;
          case "0x830A":
            strValue = "Параметр корректора изменён (запись в стандартный выходной архив перед заменой)";
            break;
          case "0x830B":
            strValue = "Параметр корректора изменён (запись в архив 11 перед заменой) поток 1";
            break;
          case "0x830C":
            strValue = "Параметр корректора изменён (запись в архив 12 перед заменой) поток 1";
            break;
          case "0x830D":
            strValue = "Параметр корректора изменён (запись в архив 13 перед заменой) поток 1";
            break;
          case "0x830E":
            strValue = "Параметр корректора изменён (запись в архив 14 перед заменой) поток 1";
            break;
          case "0x830F":
            strValue = "Параметр корректора изменён (запись в архив 15 перед заменой) поток 1";
            break;

          // The same before-replacement entries for поток 2.
          case "0x8315":
            strValue = "Параметр корректора изменён (запись в месячный архив 1 перед заменой) поток 2";
            break;
          case "0x8316":
            strValue = "Параметр корректора изменён (запись в месячный архив 2 перед заменой) поток 2";
            break;
          case "0x8317":
            strValue = "Параметр корректора изменён (запись в интервальный архив перед заменой) поток 2";
            break;
          case "0x831A":
            strValue = "Параметр корректора изменён (запись в архив замороженных данных перед заменой) поток 2";
            break;
          case "0x831B":
            strValue = "Параметр корректора изменён (запись в суточный архив перед заменой) поток 2";
            break;
          case "0x831F":
            strValue = "Параметр корректора изменён (запись в архив 11 перед заменой) поток 2";
            break;
          case "0x8320":
            strValue = "Параметр корректора изменён (запись в архив 12 перед заменой) поток 2";
            break;
          case "0x8321":
            strValue = "Параметр корректора изменён (запись в архив 13 перед заменой) поток 2";
            break;
          case "0x8322":
            strValue = "Параметр корректора изменён (запись в архив 14 перед заменой) поток 2";
            break;
          case "0x8323":
            strValue = "Параметр корректора изменён (запись в архив 15 перед заменой) поток 2";
            break;

          // An archive has been cleared; "0x8403" gives the interval archive for поток 1.
          case "0x8401":
            strValue = "Месячный архив 1 очищен поток 1";
            break;
          case "0x8402":
            strValue = "Месячный архив 2 очищен поток 1";
            break;
          case "0x8403":
            strValue = "Интервальный архив очищен поток 1";
            break;
          case "0x8404":
            strValue = "Архив событий очищен";
            break;
          case "0x8405":
            strValue = "Архив изменений очищен";
            break;
          case "0x8406":
            strValue = "Замороженные данные очищены поток 1";
            break;
          case "0x8407":
            strValue = "Суточный архив очищен поток 1";
            break;
          case "0x8408":
            strValue = "Архив обновлений очищен";
            break;
          case "0x8409":
            strValue = "Сертиф. журнал очищен";
            break;
          case "0x840A":
            strValue = "Стандартный выходной архив очищен";
            break;
          case "0x840B":
            strValue = "Архив 11 очищен поток 1";
            break;
          case "0x840C":
            strValue = "Архив 12 очищен поток 1";
            break;
          case "0x840D":
            strValue = "Архив 13 очищен поток 1";
            break;
          case "0x840E":
            strValue = "Архив 14 очищен поток 1";
            break;
          case "0x840F":
            strValue = "Архив 15 очищен поток 1";
            break;

          // The same cleared-archive messages for поток 2.
          case "0x8415":
            strValue = "Месячный архив 1 очищен поток 2";
            break;
          case "0x8416":
            strValue = "Месячный архив 2 очищен поток 2";
            break;
          case "0x8417":
            strValue = "Интервальный архив очищен поток 2";
            break;
          case "0x841A":
            strValue = "Замороженные данные очищены поток 2";
            break;
          case "0x841B":
            strValue = "Суточный архив очищен поток 2";
            break;
          case "0x841F":
            strValue = "Архив 11 очищен поток 2";
            break;
          case "0x8420":
            strValue = "Архив 12 очищен поток 2";
            break;
          case "0x8421":
            strValue = "Архив 13 очищен поток 2";
            break;
          case "0x8422":
            strValue = "Архив 14 очищен поток 2";
            break;
          case "0x8423":
            strValue = "Архив 15 очищен поток 2";
            break;

          // An archive has been frozen, following the same archive order as the cleared block.
          case "0x8501":
            strValue = "Месячный архив 1 заморожен поток 1";
            break;
          case "0x8502":
            strValue = "Месячный архив 2 заморожен поток 1";
            break;
          case "0x8503":
            strValue = "Интервальный архив заморожен поток 1";
            break;
          case "0x8504":
            strValue = "Архив событий заморожен";
            break;
          case "0x8505":
            strValue = "Архив изменений заморожен";
            break;
          case "0x8506":
            strValue = "Замороженные данные заморожены поток 1";
            break;
          case "0x8507":
            strValue = "Суточный архив заморожен поток 1";
            break;
          case "0x8508":
            strValue = "Архив обновлений заморожен";
            break;
          case "0x8509":
            strValue = "Сертиф. журнал заморожен";
            break;
          case "0x850A":
            strValue = "Стандартный выходной архив заморожен";
            break;
          case "0x850B":
            strValue = "Архив 11 заморожен поток 1";
            break;
          case "0x850C":
            strValue = "Архив 12 заморожен поток 1";
            break;
          case "0x850D":
            strValue = "Архив 13 заморожен поток 1";
            break;
          case "0x850E":
            strValue = "Архив 14 заморожен поток 1";
            break;
          case "0x850F":
            strValue = "Архив 15 заморожен поток 1";
            break;

          // The same frozen-archive messages for поток 2.
          case "0x8515":
            strValue = "Месячный архив 1 заморожен поток 2";
            break;
          case "0x8516":
            strValue = "Месячный архив 2 заморожен поток 2";
            break;
          case "0x8517":
            strValue = "Интервальный архив заморожен поток 2";
            break;
          case "0x851A":
            strValue = "Замороженные данные заморожены поток 2";
            break;
          case "0x851B":
            strValue = "Суточный архив заморожен поток 2";
            break;
          case "0x851F":
            strValue = "Архив 11 заморожен поток 2";
            break;
          case "0x8520":
            strValue = "Архив 12 заморожен поток 2";
            break;
          case "0x8521":
            strValue = "Архив 13 заморожен поток 2";
            break;
          case "0x8522":
            strValue = "Архив 14 заморожен поток 2";
            break;
          case "0x8523":
            strValue = "Архив 15 заморожен поток 2";
            break;

          // A value from list 1, 2 or 3 changed, recorded after and before replacement.
          case "0x8601":
            strValue = "Изменено значение из списка 1 (значение после замены)";
            break;
          case "0x8602":
            strValue = "Изменено значение из списка 2 (значение после замены)";
            break;
          case "0x8603":
            strValue = "Изменено значение из списка 3 (значение после замены)";
            break;
          case "0x8701":
            strValue = "Изменено значение из списка 1 (значение перед заменой)";
            break;
          case "0x8702":
            strValue = "Изменено значение из списка 2 (значение перед заменой)";
            break;
          case "0x8703":
            strValue = "Изменено значение из списка 3 (значение перед заменой)";
            break;

          // The clock was set, with the value after the change logged into a named archive for
          // поток 1. Codes "0x8A10" to "0x8A14" give the plain text without an archive.
          case "0x8A01":
            strValue = "Установка часов (значение после изменения), вход в месячный архив 1 поток 1";
            break;
          case "0x8A02":
            strValue = "Установка часов (значение после изменения), вход в месячный архив 2 поток 1";
            break;
          case "0x8A03":
            strValue = "Установка часов (значение после изменения), вход в интервальный архив поток 1";
            break;
          case "0x8A04":
            strValue = "Установка часов (значение после изменения), вход в архив событий";
            break;
          case "0x8A05":
            strValue = "Установка часов (значение после изменения), вход в архив изменений";
            break;
          case "0x8A06":
            strValue = "Установка часов (значение после изменения), вход в архив замороженных данных поток 1";
            break;
          case "0x8A07":
            strValue = "Установка часов (значение после изменения), вход в суточный архив поток 1";
            break;
          case "0x8A08":
            strValue = "Установка часов (значение после изменения), вход в архив обновлений";
            break;
          case "0x8A09":
            strValue = "Установка часов (значение после изменения), вход сертиф. журнал";
            break;
          case "0x8A0A":
            strValue = "Установка часов (значение после изменения), вход в стандартный выходной архив";
            break;
          case "0x8A0B":
            strValue = "Установка часов (значение после изменения), вход в Архив 11 поток 1";
            break;
          case "0x8A0C":
            strValue = "Установка часов (значение после изменения), вход в Архив 12 поток 1";
            break;
          case "0x8A0D":
            strValue = "Установка часов (значение после изменения), вход в Архив 13 поток 1";
            break;
          case "0x8A0E":
            strValue = "Установка часов (значение после изменения), вход в Архив 14 поток 1";
            break;
          case "0x8A0F":
            strValue = "Установка часов (значение после изменения), вход в Архив 15 поток 1";
            break;
          case "0x8A10":
            strValue = "Установка часов (значение после изменения)";
            break;
          case "0x8A11":
            strValue = "Установка часов (значение после изменения)";
            break;
          case "0x8A12":
            strValue = "Установка часов (значение после изменения)";
            break;
          case "0x8A13":
            strValue = "Установка часов (значение после изменения)";
            break;
          case "0x8A14":
            strValue = "Установка часов (значение после изменения)";
            break;

          // The same after-change clock entries for поток 2.
          case "0x8A15":
            strValue = "Установка часов (значение после изменения), вход в месячный архив 1 поток 2";
            break;
          case "0x8A16":
            strValue = "Установка часов (значение после изменения), вход в месячный архив 2 поток 2";
            break;
          case "0x8A17":
            strValue = "Установка часов (значение после изменения), вход в интервальный архив поток 2";
            break;
          case "0x8A1A":
            strValue = "Установка часов (значение после изменения), вход в архив замороженных данных поток 2";
            break;
          case "0x8A1B":
            strValue = "Установка часов (значение после изменения), вход в суточный архив поток 2";
            break;
          case "0x8A1F":
            strValue = "Установка часов (значение после изменения), вход в Архив 11 поток 2";
            break;
          case "0x8A20":
            strValue = "Установка часов (значение после изменения), вход в Архив 12 поток 2";
            break;
          case "0x8A21":
            strValue = "Установка часов (значение после изменения), вход в Архив 13 поток 2";
            break;
          case "0x8A22":
            strValue = "Установка часов (значение после изменения), вход в Архив 14 поток 2";
            break;
          case "0x8A23":
            strValue = "Установка часов (значение после изменения), вход в Архив 15 поток 2";
            break;

          // The clock was set, with the value before the change logged into a named archive,
          // mirroring the after-change block.
          case "0x8B01":
            strValue = "Установка часов (значение перед изменением), вход в месячный архив 1 поток 1";
            break;
          case "0x8B02":
            strValue = "Установка часов (значение перед изменением), вход в месячный архив 2 поток 1";
            break;
          case "0x8B03":
            strValue = "Установка часов (значение перед изменением), вход в интервальный архив поток 1";
            break;
          case "0x8B04":
            strValue = "Установка часов (значение перед изменением), вход в архив событий";
            break;
          case "0x8B05":
            strValue = "Установка часов (значение перед изменением), вход в архив изменений";
            break;
          case "0x8B06":
            strValue = "Установка часов (значение перед изменением), вход в архив замороженных данных поток 1";
            break;
          case "0x8B07":
            strValue = "Установка часов (значение перед изменением), вход в суточный архив поток 1";
            break;
          case "0x8B08":
            strValue = "Установка часов (значение перед изменением), вход в архив обновлений";
            break;
          case "0x8B09":
            strValue = "Установка часов (значение перед изменением), вход сертиф. журнал";
            break;
          case "0x8B0A":
            strValue = "Установка часов (значение перед изменением), вход в стандартный выходной архив";
            break;
          case "0x8B0B":
            strValue = "Установка часов (значение перед изменением), вход в Архив 11 поток 1";
            break;
          case "0x8B0C":
            strValue = "Установка часов (значение перед изменением), вход в Архив 12 поток 1";
            break;
          case "0x8B0D":
            strValue = "Установка часов (значение перед изменением), вход в Архив 13 поток 1";
            break;
          case "0x8B0E":
            strValue = "Установка часов (значение перед изменением), вход в Архив 14 поток 1";
            break;
          case "0x8B0F":
            strValue = "Установка часов (значение перед изменением), вход в Архив 15 поток 1";
            break;
          case "0x8B10":
            strValue = "Установка часов (значение перед изменением)";
            break;
          case "0x8B11":
            strValue = "Установка часов (значение перед изменением)";
            break;
          case "0x8B12":
            strValue = "Установка часов (значение перед изменением)";
            break;
          case "0x8B13":
            strValue = "Установка часов (значение перед изменением)";
            break;
          case "0x8B14":
            strValue = "Установка часов (значение перед изменением)";
            break;

          // The same before-change clock entries for поток 2.
          case "0x8B15":
            strValue = "Установка часов (значение перед изменением), вход в месячный архив 1 поток 2";
            break;
          case "0x8B16":
            strValue = "Установка часов (значение перед изменением), вход в месячный архив 2 поток 2";
            break;
          case "0x8B17":
            strValue = "Установка часов (значение перед изменением), вход в интервальный архив поток 2";
            break;
          case "0x8B1A":
            strValue = "Установка часов (значение перед изменением), вход в архив замороженных данных поток 2";
            break;
          case "0x8B1B":
            strValue = "Установка часов (значение перед изменением), вход в суточный архив поток 2";
            break;
          case "0x8B1F":
            strValue = "Установка часов (значение перед изменением), вход в Архив 11 поток 2";
            break;
          case "0x8B20":
            strValue = "Установка часов (значение перед изменением), вход в Архив 12 поток 2";
            break;
          case "0x8B21":
            strValue = "Установка часов (значение перед изменением), вход в Архив 13 поток 2";
            break;
          case "0x8B22":
            strValue = "Установка часов (значение перед изменением), вход в Архив 14 поток 2";
            break;
          case "0x8B23":
            strValue = "Установка часов (значение перед изменением), вход в Архив 15 поток ";
            break;
        }
        // Any code without a matching case reaches this line unchanged, so raw codes that are not
        // listed still display.
        return strValue;
      } );
    }

    /// <summary>
    /// Возвращает версию ПО оборудования по данным групп параметров оборудования
    /// </summary>
    public override string OnGetSoftwareVersion( EquipSettingsInfo equipSettingsInfo )
    {
      // Returns the UnitCode3 string that OnProcessEquipSettingResponses filled from parameter
      // 147004. Nothing is parsed or validated here; the result is whatever the settings object
      // holds under that key.
      return equipSettingsInfo["UnitCode3"];
    }

    /// <summary>
    /// Empty override: this type adds no work of its own at the start of a presented row.
    /// </summary>
    internal override void OnMakePresentRowBegin( MakePresentRowEventArgs args )
    {
    }
    #endregion
  }
}
