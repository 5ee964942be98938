/*
 * Registers a Modbus device type with four measuring channels, a set of readable settings and one
 * hourly archive, and turns each raw archive reading into a volume, mass or energy value. The
 * constructor creates the settings, the channels and per-channel parameters named Канал1, V1, M1,
 * E1 and so on. OnDefineTable and OnMakePresentRowBegin look these parameters up by exactly those
 * strings, so the names must stay in step. OnProcessEquipSettingResponses stores device replies
 * under the setting names, and OnCheckEquipSettings then flags a blank version or unit code.
 * OnMakePresentRowBegin uses each row's СИ code to route that channel's raw reading into one of
 * its V, M or E fields.
 */
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  public sealed class EquipTypeInfo_ELDIS_EL_1203 : EquipTypeInfo
  {   
    internal EquipTypeInfo_ELDIS_EL_1203(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Modbus)
    {      
      // The flags are combined with a bitwise OR, so the type declares both current-parameter
      // reading and archive reading.
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
      DefaultBusAddress = 0;
      SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis1203_GPRS, ConnectionTypeCaseEnum.All);
      // ReadOnly is set on the object that DefineSettings returns, which keeps the version setting
      // from being edited. ID 222000 is the key that OnProcessEquipSettingResponses matches to
      // fill it.
      DefineSettings(new EquipSettingParam(222000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      DefineSettings(new EquipSettingParam(222006, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

      // Each unit-code setting is a list whose keys are the strings the device reports, and the
      // four lists are identical. Their IDs 222027 to 222030 are the ones that
      // OnProcessEquipSettingResponses maps back to UnitCode1 to UnitCode4.
      EquipSettingParam unitCode1 = DefineSettings(new EquipSettingParam(222027, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения 1 канала", EquipSettingParamValueTypeEnum.List));
      unitCode1.values.Add("0", "м3");
      unitCode1.values.Add("1", "кВт·ч");
      unitCode1.values.Add("2", "т");
      unitCode1.values.Add("3", "л");
      EquipSettingParam unitCode2 = DefineSettings(new EquipSettingParam(222028, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения 2 канала", EquipSettingParamValueTypeEnum.List));
      unitCode2.values.Add("0", "м3");
      unitCode2.values.Add("1", "кВт·ч");
      unitCode2.values.Add("2", "т");
      unitCode2.values.Add("3", "л");
      EquipSettingParam unitCode3 = DefineSettings(new EquipSettingParam(222029, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения 3 канала", EquipSettingParamValueTypeEnum.List));
      unitCode3.values.Add("0", "м3");
      unitCode3.values.Add("1", "кВт·ч");
      unitCode3.values.Add("2", "т");
      unitCode3.values.Add("3", "л");
      EquipSettingParam unitCode4 = DefineSettings(new EquipSettingParam(222030, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения 4 канала", EquipSettingParamValueTypeEnum.List));
      unitCode4.values.Add("0", "м3");
      unitCode4.values.Add("1", "кВт·ч");
      unitCode4.values.Add("2", "т");
      unitCode4.values.Add("3", "л");

      SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
      DefineMeasureParam(new MeasureParam("Time", 222005, CommonParamEnum.DateTime));
      MeasureSystem measureSystem = new MeasureSystem(1, "ИС");
      DefineMeasureSystem(measureSystem);
      // The array is indexed with i - 1 inside the loop, so channel 3 takes ID 222047.
      int[] paramIdSensorPacket = { 222045, 222046, 222047, 222048 };
      MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
      DefineMeasureChannelGroup(measureChannelGroup);
      MeasureChannel measureChannel = null;
      // Each pass defines channel i and four parameters that share one packet ID and differ only
      // in their common-parameter kind. For example, pass 2 creates Канал2, V2, M2 and E2, which
      // all use 222046.
      for (int i = 1; i <= 4; i++)
      {
        measureChannel = new MeasureChannel(measureChannelGroup, i, string.Format("Канал {0}", i), measureSystem, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.ES_Tarif);
        DefineMeasureChannel(measureChannel);
        // Канал uses the default common-parameter value because it holds the raw reading before
        // that reading is routed to V, M or E.
        DefineMeasureParam(new MeasureParam(measureChannel, "Канал" + i.ToString(), paramIdSensorPacket[i - 1], default(CommonParamEnum)));
        DefineMeasureParam(new MeasureParam(measureChannel, "V" + i.ToString(), paramIdSensorPacket[i - 1], CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(measureChannel, "M" + i.ToString(), paramIdSensorPacket[i - 1], CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(measureChannel, "E" + i.ToString(), paramIdSensorPacket[i - 1], CommonParamEnum.ElectricEnergyActiveDirect));
      }

      // ID 222044 is the only table ID that OnDefineTable handles. Any other table ID would get no
      // fields.
      DefineTable(new TableInfo(222044, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 43920, 64), null, null);

    }
    /// <summary>
    /// Every reply is parsed, and the first parsed value is stored under the setting name that
    /// matches its ParamId. Replies with IDs that are not listed are ignored.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<RequestDef> responses)
    {
      foreach (RequestDef responseInfo in responses)
      {
        ResponseData r = ResponseData.Parse(responseInfo);
        switch (responseInfo.ParamId)
        {
          case 222000:
            esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0];
            break;
          case 222006:
            // The serial number goes into TempData rather than into the main settings, unlike the
            // other five values.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0];
            break;
          case 222027:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = r.Values[0];
            break;
          case 222028:
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = r.Values[0];
            break;
          case 222029:
            esProcessInfo.EquipSettingsInfo["UnitCode3"] = r.Values[0];
            break;
          case 222030:
            esProcessInfo.EquipSettingsInfo["UnitCode4"] = r.Values[0];
            break;
        }
      }
    }
    /// <summary>
    /// The version comes from the Version property of the settings object and is not parsed.
    /// </summary>
    public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
      return equipSettingsInfo.Version;
    }
    /// <summary>
    /// The result starts as Ok and problems are ORed in, so one call can report NoVersion and
    /// NoSettings together.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      EquipSettingsCheckResultEnum ret = EquipSettingsCheckResultEnum.Ok;
      if (OnGetVersionGroup(equipSettings.Version) == -1)
      {
        ret |= EquipSettingsCheckResultEnum.NoVersion;
      }
      // All four unit codes are required. A single blank one, such as UnitCode3 being whitespace,
      // sets NoSettings.
      if (StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]) ||
        StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode2"]) ||
        StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode3"]) ||
        StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode4"])     )
      {
        ret |= EquipSettingsCheckResultEnum.NoSettings;
      }
      return ret;
    }
    /// <summary>
    /// The same row time type is returned for every table, whatever tableInfo holds.
    /// </summary>
    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
    {
      return TableRowTimeTypeEnum.StartNextInterval;
    }
    /// <summary>
    /// Any non-blank version string falls into group 0. For example, "1.0" gives 0, while null or "
    /// " gives -1, which OnCheckEquipSettings turns into NoVersion.
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      if (StringHelper.IsNullOrWhiteSpace(version))
        return -1;
      return 0;
    }
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      if (args.Table.ParamId == 222044)
      {
        // The time key is read as a uint from the start of the record.
        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(uint), 5, 0)));
        // The four raw channel readings are 8-byte doubles. The pairs at 5 and 13 and at 533 and
        // 541 lie back to back. Deltas are taken with ZeroValue_UInt32 as the counter overflow
        // value.
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Канал1"], "Канал1", TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 5)), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Канал2"], "Канал2", TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 13)), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Канал3"], "Канал3", TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 533)), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Канал4"], "Канал4", TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 541)), ZeroValue_UInt32);
        // The СИ bytes carry each channel's code. OnMakePresentRowBegin reads that code to decide
        // where the channel's value goes, and the code is not presented itself.
        args.Fields.Add(new TableFieldInfo("СИ1", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 21)));
        args.Fields.Add(new TableFieldInfo("СИ2", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 21)));
        args.Fields.Add(new TableFieldInfo("СИ3", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 549)));
        args.Fields.Add(new TableFieldInfo("СИ4", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 549)));
        // The V, M and E fields have no device layout of their own. They start empty and get a
        // value only when OnMakePresentRowBegin copies a Канал reading into them, and deltas are
        // also made on them.
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E3"], "E3", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E4"], "E4", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
      }
    }
    internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
    {
      // Each of the four channels is handled on its own, so channels in one row can end up in
      // different quantities.
      for (int i = 1; i <= 4; i++)
      {
        // When a СИ value is null, that channel's V, M and E fields all stay unset.
        if (args.Fields["СИ" + i.ToString()].Value != null)
        {
          string packetName = args.Fields["СИ" + i.ToString()].Value.ToString();
          // Codes "0" and "3" both route to volume and differ only in unit. For example, when СИ2
          // is "3", V2 gets Канал2's value in liters.
          if (packetName == "0")
          {
            args.Fields["V" + i.ToString()].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
            args.Fields["V" + i.ToString()].Value = args.Fields["Канал" + i.ToString()].Value;
          }
          else if (packetName == "3")
          {
            args.Fields["V" + i.ToString()].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Liter);
            args.Fields["V" + i.ToString()].Value = args.Fields["Канал" + i.ToString()].Value;
          }
          else if (packetName == "1")
          {
            // Code "1" routes the reading to mass in tons. Codes other than 0 to 3 route the
            // reading nowhere.
            args.Fields["M" + i.ToString()].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Ton);
            args.Fields["M" + i.ToString()].Value = args.Fields["Канал" + i.ToString()].Value;
          }
          else if (packetName == "2")
          {
            // Code "2" routes the reading to active energy in kilowatt-hours.
            args.Fields["E" + i.ToString()].Settings = new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour_E);
            args.Fields["E" + i.ToString()].Value = args.Fields["Канал" + i.ToString()].Value;
          }
        }
      }
    }
  }
}
