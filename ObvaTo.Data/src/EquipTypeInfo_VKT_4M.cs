/*
 * Describes one device type to the framework: which connections it accepts, which settings it
 * reads, which measurements it reports, and what its archive tables and status events look like.
 * The constructor builds everything under string names, such as "V1", "НС21" or "Tнс2Q3", and the
 * later overrides look those names up in MeasureParams. Renaming a parameter in the constructor
 * therefore means changing the same string in OnDefineTable, OnMakePresentRowEnd and the
 * event-group setup. OnMakePresentRowEnd depends on OnDefineTable having created both the
 * hour/minute source fields and the total fields it writes into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  /// <summary>
  /// Описание класса прибора ВКТ-4М
  /// </summary>
  public sealed class EquipTypeInfo_VKT_4M : EquipTypeInfo
  {
    /// <summary>
    /// Builds the full type description in a fixed order. Measure systems, channels and parameters
    /// must be defined before the event groups and tables, because those steps look up parameters
    /// by name in MeasureParams.
    /// </summary>
    internal EquipTypeInfo_VKT_4M(EquipTypeInfoSettings settings)
      : base(settings, EquipTypeCategoryEnum.Custom)
    {
      // The flags combine, so the type offers both current parameters and archives.
      this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
      this.DriverFileName = "";

      // Типы подключений
      SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
      // Every connection group in this list is enabled with ConnectionTypeCaseEnum.All. A group
      // that is left out of the list is simply not set here.
      SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

      // параметры
      DefineSettings(new EquipSettingParam(97700, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
        .ReadOnly = true;
      // SerialNumber is the only one of the three settings defined without an explicit value type.
      // When the device answers, its value goes to TempData rather than to the settings themselves
      // (see OnProcessEquipSettingResponses).
      DefineSettings(new EquipSettingParam(97702, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));
      // Id 97703 is reused below for the ContractDay measure parameter. The response to it is
      // stored as "UnitCode1", and that value is then normalized so it is never 0.
      DefineSettings(new EquipSettingParam(97703, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Дата отчета", EquipSettingParamValueTypeEnum.String));

      // The flags are combined, so a scheme of any of these six system kinds can be built on this
      // device.
      this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

      DefineMeasureParam(new MeasureParam("Time", 97705, CommonParamEnum.DateTime));
      DefineMeasureParam(new MeasureParam("ContractDay", 97703, CommonParamEnum.ContractDay));
      // Parameter ids are indexed by number minus one. ParV and ParP are indexed by channel (1..4)
      // and ParW by system (1..2). Adding a third system or more channels would run past the ends
      // of these arrays unless they are extended as well.
      var ParV = new int[] { 97706, 97707, 97708, 97709 };
      var ParP = new int[] { 97718, 97719, 97720, 97721 };
      var ParW = new int[] { 97710, 97711 };

      // One channel group is created and shared by all four channels of both systems.
      var gMeasuteCh = new MeasureChannelGroup();
      DefineMeasureChannelGroup(gMeasuteCh);
      // Creates two systems, named ТВ1 and ТВ2, with two channels each.
      for (int iSys = 1; iSys <= 2; iSys++)
      {
        var msys = new MeasureSystem(iSys, $"ТВ{iSys}");
        DefineMeasureSystem(msys);

        // The two lines build different names from the same number. For iSys = 1 they give "НС1"
        // and "НС21"; for iSys = 2 they give "НС2" and "НС22". These four names are the ones the
        // event groups below and OnGetEquipEvents rely on.
        DefineMeasureParam(new MeasureParam(msys, "НС" + iSys.ToString(), CommonParamEnum.StatusWord));
        DefineMeasureParam(new MeasureParam(msys, "НС2" + iSys.ToString(), CommonParamEnum.StatusWord));
        // W1 gets id 97710 and W2 gets id 97711, taken from ParW[iSys - 1].
        DefineMeasureParam(new MeasureParam(msys, "W" + iSys.ToString(), ParW[iSys - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
        // Tнс1 and Tнс2 have no device id of their own. Their archive values are computed in
        // OnMakePresentRowEnd from separate hour and minute fields.
        DefineMeasureParam(new MeasureParam(msys, "Tнс" + iSys.ToString(), CommonParamGroupEnum.TimeIdle));

        MeasureChannel ch = null;

        for (int c = 1; c <= 2; c++)
        {
          // Numbers the channels continuously across systems. System 1 gives channels 1 and 2, and
          // system 2 gives (2 - 1) * 2 + 1 = 3 and 4.
          var iCh = c + ((iSys - 1) * 2);
          // Every channel accepts the same list of scheme channel types, so any of the four can be
          // assigned to any of these roles.
          ch = new MeasureChannel
            (gMeasuteCh, iCh, $"ТР{iCh}", msys, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV});
          DefineMeasureChannel(ch);
          DefineMeasureParam(new MeasureParam(ch, "M" + iCh.ToString(), CommonParamEnum.Weight));
          // Volume and pressure carry device ids from the arrays; mass and temperature are defined
          // without one.
          DefineMeasureParam(new MeasureParam(ch, "V" + iCh.ToString(), ParV[iCh - 1], CommonParamEnum.Volume));
          DefineMeasureParam(new MeasureParam(ch, "t" + iCh.ToString(), CommonParamEnum.Temperature));
          DefineMeasureParam(new MeasureParam(ch, "P" + iCh.ToString(), ParP[iCh - 1], CommonParamEnum.Pressure));

          // The int 2 is concatenated as text, so this produces "Tнс2P1" and "Tнс2P2". These two
          // parameters exist only for channels 1 and 2.
          if (iCh <= 2)  //  тригеры остановки каналов тепла по давлению только для первой системы
            DefineMeasureParam(new MeasureParam(ch, "Tнс" + 2 + $"P{iCh}"));

          // Produces "Tнс2Q1" through "Tнс2Q4", one for each of the four channels.
          DefineMeasureParam(new MeasureParam(ch, "Tнс" + 2 + $"Q{iCh}"));
        }
      }

      // The indexer lookups depend on the status-word names created in the loop above.
      // OnGetEquipEvents then fills each of these groups by its name.
      DefineEquipEventGroup(MeasureParams["НС1"], new EquipEventGroup("НС1", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["НС2"], new EquipEventGroup("НС2", BitNumberStyleEnum.BitNumber));

      DefineEquipEventGroup(MeasureParams["НС21"], new EquipEventGroup("НС21", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["НС22"], new EquipEventGroup("НС22", BitNumberStyleEnum.BitNumber));

      // Defines two time-keyed archive tables: 97722 is the hourly archive and 97723 is the daily
      // one. Their last arguments are 1080 and 45, and 1080 = 45 × 24.
      DefineTable(new TableInfo(97722, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080));
      DefineTable(new TableInfo(97723, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 45));
    }



    /// <summary>
    /// Combines problem flags with |=, so one call can report both NoVersion and NoSettings. The
    /// result stays Ok only if every check passes.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      var result = EquipSettingsCheckResultEnum.Ok;

      // A missing or whitespace-only Version string sets NoVersion.
      if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version"]))
        result |= EquipSettingsCheckResultEnum.NoVersion;

      // The loop covers only index 1. A negative value there sets NoSettings and ends the loop.
      for (int i = 1; i <= 1; i++)
      {
        if (equipSettings[i] < 0)
        {
          result |= EquipSettingsCheckResultEnum.NoSettings;
          break;
        }
      }

      // Index 1 must lie between 1 and 31 inclusive. For example, 0 or 32 sets NoSettings; because
      // the flag is OR-ed in, setting it again after the loop changes nothing.
      if (equipSettings[1] < 1 || equipSettings[1] > 31)
        result |= EquipSettingsCheckResultEnum.NoSettings;


      return result;
    }

    /// <summary>
    /// Handles each response by its ParamId. Responses for ids that have no case are parsed and
    /// then ignored. Each handled case reads only the first parsed value.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
      List<RequestDef> responses)
    {
      foreach (var resp in responses)
      {
        // Parsing happens before the switch, so every response is parsed, including those that are
        // ignored.
        var rd = ResponseData.Parse(resp);
        switch (resp.ParamId)
        {
          case 97700:
            esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
            break;
          case 97702:
            // Unlike Version and UnitCode1, the serial number is kept in TempData, not in the
            // settings themselves.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
            break;

          case 97703:
            int iUnit = 1;
            // int.TryParse sets iUnit to 0 when parsing fails, which overwrites the initial 1. The
            // next line then turns 0 into 1. So "15" gives 15, while "abc" and "0" both give 1.
            int.TryParse(rd.Values[0], out iUnit);
            if (iUnit == 0) iUnit = 1;
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = iUnit.ToString();
            break;

        }
      }
    }

    /// <summary>
    /// Extracts the first substring of the form digits.digits Ver digits.digits from the stored
    /// version text. For example, text containing "1.2 Ver 3.4" yields "1.2 Ver 3.4".
    /// </summary>
    public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
      return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+");
    }



    /// <summary>
    /// Both archive tables share one field layout. Each field names its device-side type (Float,
    /// Int16 or Byte) and the type it is stored as in the table. Fields marked DefineMakeTotal or
    /// DefineEventPair are registered through helpers on args rather than added directly.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId)
      {
        case 97722:
        case 97723:
          {
            // Time is the table key for both tables, matching TableKeyTypeEnum.Time in the
            // constructor.
            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

            // Channel volumes, in cubic meters, are read as floats.
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));

            // Channel masses, in tons, are read as floats.
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));

            // Temperatures are read as Int16 and divided by 100, so a raw value of 2345 becomes
            // 23.45 °C.
            args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
            args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
            args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
            args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));

            // The status words of systems 1 and 2 are read as single bytes and stored as UInt32.
            args.DefineEventPair(new TableFieldInfo(MeasureParams["НС1"], "НС1", TableFieldDataType.UInt32, RealDeviceDataType.Byte));
            args.DefineEventPair(new TableFieldInfo(MeasureParams["НС2"], "НС2", TableFieldDataType.UInt32, RealDeviceDataType.Byte));

            // Idle time is stored as two byte fields, one for hours and one for minutes. The Tнс1
            // total has no device type and is filled in by OnMakePresentRowEnd.
            args.Fields.Add(new TableFieldInfo("Tнс1ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Tнс1мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс1"], "Tнс1", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

            args.Fields.Add(new TableFieldInfo("Tнс2ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Tнс2мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2"], "Tнс2", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

            // Thermal energy for each system, in gigacalories, is read as a float.
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, RealDeviceDataType.Float));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, RealDeviceDataType.Float));

            // Pressures are read as Int16 and divided by 100, so a raw value of 512 becomes 5.12
            // kgf/cm².
            args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
            args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
            args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
            args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));

            // The second pair of status words, one per system, is read the same way as НС1 and
            // НС2.
            args.DefineEventPair(new TableFieldInfo(MeasureParams["НС21"], "НС21", TableFieldDataType.UInt32, RealDeviceDataType.Byte));
            args.DefineEventPair(new TableFieldInfo(MeasureParams["НС22"], "НС22", TableFieldDataType.UInt32, RealDeviceDataType.Byte));

            // Only channels 1 and 2 have P-type idle triggers, which matches the constructor's iCh
            // <= 2 rule.
            args.Fields.Add(new TableFieldInfo("Tнс2P1ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Tнс2P1мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2P1"], "Tнс2P1", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

            args.Fields.Add(new TableFieldInfo("Tнс2P2ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Tнс2P2мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2P2"], "Tнс2P2", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

            // The Q-type idle triggers exist for all four channels.
            args.Fields.Add(new TableFieldInfo("Tнс2Q1ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Tнс2Q1мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2Q1"], "Tнс2Q1", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

            args.Fields.Add(new TableFieldInfo("Tнс2Q2ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Tнс2Q2мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2Q2"], "Tнс2Q2", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

            args.Fields.Add(new TableFieldInfo("Tнс2Q3ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Tнс2Q3мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2Q3"], "Tнс2Q3", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

            args.Fields.Add(new TableFieldInfo("Tнс2Q4ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Tнс2Q4мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2Q4"], "Tнс2Q4", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

            // СП is read as a byte and stored as UInt32. It is not tied to any measure parameter.
            args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.UInt32, RealDeviceDataType.Byte));
          }
          break;
      }
    }
    /// <summary>
    /// Fills each of the eight computed idle-time fields from its hour and minute parts. If either
    /// part is null, the total is null, so a partly read row never yields a number. The field names
    /// must match those created in OnDefineTable, or the indexer lookups will fail.
    /// </summary>
    internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
    {
      if (args.Fields["Tнс1ч"].Value == null || args.Fields["Tнс1мин"].Value == null) args.Fields["Tнс1"].Value = null;
      else args.Fields["Tнс1"].Value = Convert.ToDouble(args.Fields["Tнс1ч"].Value) + Convert.ToDouble(args.Fields["Tнс1мин"].Value);

      if (args.Fields["Tнс2ч"].Value == null || args.Fields["Tнс2мин"].Value == null) args.Fields["Tнс2"].Value = null;
      else args.Fields["Tнс2"].Value = Convert.ToDouble(args.Fields["Tнс2ч"].Value) + Convert.ToDouble(args.Fields["Tнс2мин"].Value);

      if (args.Fields["Tнс2P1ч"].Value == null || args.Fields["Tнс2P1мин"].Value == null) args.Fields["Tнс2P1"].Value = null;
      else args.Fields["Tнс2P1"].Value = Convert.ToDouble(args.Fields["Tнс2P1ч"].Value) + Convert.ToDouble(args.Fields["Tнс2P1мин"].Value);

      if (args.Fields["Tнс2P2ч"].Value == null || args.Fields["Tнс2P2мин"].Value == null) args.Fields["Tнс2P2"].Value = null;
      else args.Fields["Tнс2P2"].Value = Convert.ToDouble(args.Fields["Tнс2P2ч"].Value) + Convert.ToDouble(args.Fields["Tнс2P2мин"].Value);

      if (args.Fields["Tнс2Q1ч"].Value == null || args.Fields["Tнс2Q1мин"].Value == null) args.Fields["Tнс2Q1"].Value = null;
      else args.Fields["Tнс2Q1"].Value = Convert.ToDouble(args.Fields["Tнс2Q1ч"].Value) + Convert.ToDouble(args.Fields["Tнс2Q1мин"].Value);

      if (args.Fields["Tнс2Q2ч"].Value == null || args.Fields["Tнс2Q2мин"].Value == null) args.Fields["Tнс2Q2"].Value = null;
      else args.Fields["Tнс2Q2"].Value = Convert.ToDouble(args.Fields["Tнс2Q2ч"].Value) + Convert.ToDouble(args.Fields["Tнс2Q2мин"].Value);

      if (args.Fields["Tнс2Q3ч"].Value == null || args.Fields["Tнс2Q3мин"].Value == null) args.Fields["Tнс2Q3"].Value = null;
      else args.Fields["Tнс2Q3"].Value = Convert.ToDouble(args.Fields["Tнс2Q3ч"].Value) + Convert.ToDouble(args.Fields["Tнс2Q3мин"].Value);

      if (args.Fields["Tнс2Q4ч"].Value == null || args.Fields["Tнс2Q4мин"].Value == null) args.Fields["Tнс2Q4"].Value = null;
      else args.Fields["Tнс2Q4"].Value = Convert.ToDouble(args.Fields["Tнс2Q4ч"].Value) + Convert.ToDouble(args.Fields["Tнс2Q4мин"].Value);
    }


    /// <summary>
    /// Maps the status-word bits to events. chanDict is keyed by channel number, and ToDictionary
    /// would throw on a duplicate number; the constructor numbers the channels 1 to 4 with no
    /// repeats. A group name that matches none of the cases gets no events.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      var chanDict = this.MeasureChannels.ToDictionary(it => it.Number);

      switch (args.EquipEventGroup.Name)
      {
        // Bits 0 and 1 flag an out-of-range temperature on channels 1 and 2. Bit 2 links both
        // channels as a reverse-greater-than-direct temperature event.
        case "НС1":
          {
            args.DefineEquipEvent(0, "Температура в ТР1 менее 0С или более 150С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chanDict[1]);
            args.DefineEquipEvent(1, "Температура в ТР2 менее 0С или более 150С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chanDict[2]);
            args.DefineEquipEvent(2, "Температура в ТР1 менее, чем в ТР2").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, chanDict[1], chanDict[2]);
          }
          break;
        // The same bit layout as НС1, applied to the second system's channels 3 and 4.
        case "НС2":
          {
            args.DefineEquipEvent(0, "Температура в ТР3 менее 0С или более 150С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chanDict[3]);
            args.DefineEquipEvent(1, "Температура в ТР4 менее 0С или более 150С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chanDict[4]);
            args.DefineEquipEvent(2, "Температура в ТР3 менее, чем в ТР4").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, chanDict[3], chanDict[4]);
          }
          break;

        case "НС21":
          {
            // Bits 0 and 1 are pressure range events for channels 1 and 2. Bits 2 and 3, flow
            // below the cutoff, are defined with text only and have no common meaning attached.
            args.DefineEquipEvent(0, "Давление более максимального или менее минимального предела диапазона измерения по ТР1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chanDict[1]);
            args.DefineEquipEvent(1, "Давление более максимального или менее минимального предела диапазона измерения по ТР2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chanDict[2]);
            args.DefineEquipEvent(2, "Расход менее значения отсечки по ТР1");
            args.DefineEquipEvent(3, "Расход менее значения отсечки по ТР2");
          }
          break;
        case "НС22":
          {
            // The same bit layout as НС21, applied to channels 3 and 4.
            args.DefineEquipEvent(0, "Давление более максимального или менее минимального предела диапазона измерения по ТР3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chanDict[3]);
            args.DefineEquipEvent(1, "Давление более максимального или менее минимального предела диапазона измерения по ТР4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chanDict[4]);
            args.DefineEquipEvent(2, "Расход менее значения отсечки по ТР3");
            args.DefineEquipEvent(3, "Расход менее значения отсечки по ТР4");
          }
          break;
      }
    }
  }
}
