/*
 * Describes one model of pulse-capable ultrasonic heat meter for the Pulsar-based equipment layer.
 * The constructor registers the meter's setting parameters, current measure parameters, six
 * measure channels and three time-keyed archive tables. The overrides then act on that shared
 * model. Setting responses are copied into the settings store by parameter id, and the stored
 * settings are checked against a single known version. OnDefineTable lays out the archive fields,
 * GetTableFieldSettings picks the energy unit from the stored "UnitCode6", OnMakePresentRowBegin
 * copies raw pulse counts into the volume fields, and OnGetEquipEvents names the status-word bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
  /// <summary>
  /// Everything this meter adds is set up in the constructor. The overrides look parameters up by
  /// the exact names and ids given there, so a rename in one place has to be repeated in the
  /// others.
  /// </summary>
  public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V31: EquipTypeInfo_Pulsar_Base
  {
    /// <summary>
    /// Definition order matters: "НС" must be in MeasureParams before its event group is built from
    /// it, and each channel must be defined before the parameters that reference it.
    /// </summary>
    internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V31(EquipTypeInfoSettings settings) : base(settings)
    {
      // Version and ExtendedVersion are read-only strings. The remaining settings can be changed,
      // and OnCheckEquipSettings expects every one of UnitCode1..UnitCode7 to be present.
      DefineSettings(new EquipSettingParam(164500, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора",
        EquipSettingParamValueTypeEnum.String)).ReadOnly = true;                                         // (F-0)
      DefineSettings(new EquipSettingParam(164501, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")); // (F-1)
      DefineSettings(new EquipSettingParam(164504, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО",
        EquipSettingParamValueTypeEnum.String)).ReadOnly = true;                                         // (F-4)
      DefineSettings(new EquipSettingParam(164509, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1",
        EquipSettingParamValueTypeEnum.String));                                                         // (F-9)
      DefineSettings(new EquipSettingParam(164511, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2",
        EquipSettingParamValueTypeEnum.String));                                                         // (F-11)
      DefineSettings(new EquipSettingParam(164513, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вес импульса 3",
        EquipSettingParamValueTypeEnum.String));                                                         // (F-13)
      DefineSettings(new EquipSettingParam(164515, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Вес импульса 4",
        EquipSettingParamValueTypeEnum.String));                                                         // (F-15)
      DefineSettings(new EquipSettingParam(164526, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов",
        EquipSettingParamValueTypeEnum.String));                                                         // (F-26)
      // The list keys "0".."5" stored under "UnitCode6" are the same keys that
      // GetTableFieldSettings turns into a unit for the thermal-energy archive fields, so the two
      // must be changed together.
      EquipSettingParam paramUnitCode7 = DefineSettings(new EquipSettingParam(164527, EquipSettingParamPurposeEnum.All, null,
        "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
      {
        paramUnitCode7.values.Add("0", "ккал");
        paramUnitCode7.values.Add("1", "Мкал");
        paramUnitCode7.values.Add("2", "Гкал");
        paramUnitCode7.values.Add("3", "кВт*ч");
        paramUnitCode7.values.Add("4", "МВт*ч");
        paramUnitCode7.values.Add("5", "ГДж");
      }
      // A list of power units under "UnitCode7", keyed "0".."5" in the same order as the energy
      // list. No method shown here reads it to choose a unit.
      EquipSettingParam paramUnitCode8 = DefineSettings(new EquipSettingParam(164528, EquipSettingParamPurposeEnum.All, null,
        "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
      { paramUnitCode8.values.Add("0", "ккал/ч");
        paramUnitCode8.values.Add("1", "Мкал/ч");
        paramUnitCode8.values.Add("2", "Гкал/ч");
        paramUnitCode8.values.Add("3", "кВт");
        paramUnitCode8.values.Add("4", "МВт");
        paramUnitCode8.values.Add("5", "ГДж/ч");
      }

      // The flags are ORed, so the meter can be used in any of the four scheme system types, not
      // just one.
      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

      // All channels and system-level parameters below are attached to this single measure system,
      // number 1.
      MeasureSystem msTS = new MeasureSystem(1, "ТС");
      DefineMeasureSystem(msTS);

      // Определение параметров системы.
      DefineMeasureParam(new MeasureParam("Time", 164503, CommonParamEnum.DateTime));

      DefineMeasureParam(new MeasureParam(msTS, "G", 164537, CommonParamGroupEnum.ExpenseVolumeSystem));               // (G-37)
      DefineMeasureParam(new MeasureParam(msTS, "N", 164538, CommonParamGroupEnum.ThermalPowerSystem));                // (G-38)

      DefineMeasureParam(new MeasureParam(msTS, "Qобщ", 164551, CommonParamGroupEnum.ThermalEnergyConsumed));         // (G-51)
      DefineMeasureParam(new MeasureParam(msTS, "Vпотер", 164545, CommonParamGroupEnum.VolumeConsumed));              // (G-45)
      DefineMeasureParam(new MeasureParam(msTS, "Tнорм", 164562, CommonParamGroupEnum.TimeWork));                     // (G-62)
      DefineMeasureParam(new MeasureParam(msTS, "Qотопл", 164552, CommonParamGroupEnum.ThermalEnergyConsumed));       // (G-52)
      DefineMeasureParam(new MeasureParam(msTS, "Mпотер", 164549, CommonParamGroupEnum.WeightConsumed));              // (G-49)
      DefineMeasureParam(new MeasureParam(msTS, "Qпотер", 164553, CommonParamGroupEnum.ThermalEnergyConsumed));       // (G-53)
      DefineMeasureParam(new MeasureParam(msTS, "Vреверс", 164546, CommonParamEnum.VolumeReverse));  // (G-46)
      DefineMeasureParam(new MeasureParam(msTS, "Mреверс", 164550, CommonParamEnum.WeightReverse));  // (G-50)
      DefineMeasureParam(new MeasureParam(msTS, "УрУЗсигн", 164561));                                 // (G-61)
      // The status word is a binary status word. It is recorded in the archives through
      // DefineEventPair, and its bits are named in OnGetEquipEvents.
      DefineMeasureParam(new MeasureParam(msTS, "НС", 164507, true, StatusWordFormatEnum.Binary,     // (F-7)
        CommonParamEnum.StatusWord));
      // The group name "НС" is what OnGetEquipEvents matches with StartsWith. BitNumber style
      // means each event is identified by its bit position in the word.
      DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

      // One channel group holds all six channels: the two flow channels and the four pulse inputs.
      MeasureChannelGroup msg1 = new MeasureChannelGroup();

      DefineMeasureChannelGroup(msg1);

      // Each array is indexed by channel number minus one in the first loop. For example, cn = 2
      // picks 164535 for t2 and 164544 for V2.
      int[] paramTemperature = new int[]  { 164534, 164535 };   // (G-34), (G-35)
      int[] paramVolume = new int[]       { 164543, 164544 };   // (G-43), (G-44)
      int[] paramPressure = new int[]     { 164554, 164555 };   // (G-54), (G-55)
      int[] paramWeight = new int[]       { 164547, 164548 };   // (G-47), (G-48)
      int[] paramPulseVolume = new int[]  { 164564, 164565, 164566, 164567 }; // (G-64), (G-65), (G-66), (G-67)

      // Channels 1 and 2 are full measuring channels. Each gets temperature, volume, pressure and
      // mass parameters named with the channel number, t1..t2, V1..V2, P1..P2 and M1..M2, and
      // OnDefineTable looks these up by name.
      for (int cn = 1; cn <= 2; cn++)
      {
        MeasureChannel msc = new MeasureChannel(msg1, cn, $"Канал_{cn}", msTS,
          SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
          SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
        DefineMeasureChannel(msc);
        DefineMeasureParam(new MeasureParam(msc, $"t{cn}", paramTemperature[cn - 1], CommonParamEnum.Temperature));
        DefineMeasureParam(new MeasureParam(msc, $"V{cn}", paramVolume[cn - 1], CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(msc, $"P{cn}", paramPressure[cn - 1], CommonParamEnum.Pressure));
        DefineMeasureParam(new MeasureParam(msc, $"M{cn}", paramWeight[cn - 1],
          CommonParamEnum.Weight));
      }

      // Channel numbers 3..6 become pulse inputs 1..4. For example, cn = 5 gives channel
      // "Имп_вход_3" with parameter "Vимп3" and id paramPulseVolume[2] = 164566. These channels
      // accept fewer scheme channel types than channels 1 and 2.
      for (int cn = 3; cn <= 6; cn++)
      {
        MeasureChannel msc = new MeasureChannel(msg1, cn, $"Имп_вход_{cn - 2}", msTS,
          SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
        DefineMeasureChannel(msc);
        DefineMeasureParam(new MeasureParam(msc, $"Vимп{cn - 2}", paramPulseVolume[cn - 3], CommonParamEnum.Volume));
      }

      // The hour, day and month archives. All three are laid out with identical fields by the
      // shared case in OnDefineTable.
      DefineTable(new TableInfo(164568, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0));
      DefineTable(new TableInfo(164569, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0));
      DefineTable(new TableInfo(164570, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0));
    }

    /// <summary>
    /// Maps a version string to a version group. Only the exact string "350" gives group 0. Null,
    /// blank and any other string give -1, which OnCheckEquipSettings reports as NoVersion.
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      if (StringHelper.IsNullOrWhiteSpace(version))
        return -1;
      if (version == "350")
        return 0;
      else
        return -1;
    }

    /// <summary>
    /// Copies the first parsed value of each response into the settings store under the key the
    /// constructor gave that id. Responses with an id not listed here are skipped without error.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      foreach (var response in responses)
      {
        // Parsing happens for every response, including those whose id is not handled below.
        var responseData = ResponseData.Parse(response);
        switch (response.ParamId)
        {
          case 164500:   // Идентификатор прибора
            esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
            break;
          case 164501:
            // Unlike the other settings, the serial number goes to TempData rather than into the
            // settings themselves.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
            break;
          case 164504:
            esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = responseData.Values[0];
            break;
          case 164509:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
            break;
          case 164511:
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
            break;
          case 164513:
            esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
            break;
          case 164515:
            esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
            break;
          case 164526:
            esProcessInfo.EquipSettingsInfo["UnitCode5"] = responseData.Values[0];
            break;
          case 164527:
            esProcessInfo.EquipSettingsInfo["UnitCode6"] = responseData.Values[0];
            break;
          case 164528:
            esProcessInfo.EquipSettingsInfo["UnitCode7"] = responseData.Values[0];
            break;
        }
      }
    }

    /// <summary>
    /// The result starts as Ok and collects flags with OR, so a settings object with an unknown
    /// version and a missing unit code returns NoVersion and NoSettings together.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
      if (OnGetVersionGroup(equipSettings.Version) ==-1)
        result |= EquipSettingsCheckResultEnum.NoVersion;
      // Checks every key from "UnitCode1" to "UnitCode7". Any single null value is enough to set
      // NoSettings, and further nulls change nothing.
      for (int i = 1; i <= 7; i++)
      {
        if (equipSettings["UnitCode" + i.ToString()] == null)
          result |= EquipSettingsCheckResultEnum.NoSettings;
      }
      return result;
    }

    /// <summary>
    /// All three archive tables get the same fields, so editing this case changes the layout of the
    /// hour, day and month archives at once. Any other table id gets no fields from this method.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId)
      {
        case 164568:   // Часовой
        case 164569:   // Суточный
        case 164570:   // Месячный
          // The time key is read from 6 raw bytes and stored as a DateTime.
          args.Fields.Add(new TableFieldInfo("Time",
                  new TableFieldDataType(typeof(DateTime)),
                  new RealDeviceDataType(typeof(DateTime), 6, null)));
          // Counter fields go through DefineMakeDelta with an integrator maximum. Energy counters
          // use ZeroValue_10_000, volume, mass and pulse counters use ZeroValue_100_000, and the
          // hour counter uses ZeroValue_1_000_000. The argument to PulsarArchiveStructure differs
          // from field to field.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qобщ"], "Qобщ",
                  MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))),
                  TableIntegratorMaxValue.ZeroValue_10_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qотопл"], "Qотопл",
                  MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))),
                  TableIntegratorMaxValue.ZeroValue_10_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qпотер"], "Qпотер",
                  MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(28))),
                  TableIntegratorMaxValue.ZeroValue_10_000);
          // Volume fields use a fixed cubic-metre unit, while the three Q fields use only the
          // thermal-energy unit group. That is why GetTableFieldSettings changes the unit only for
          // the Q fields.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(27))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vпотер"], "Vпотер", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(14))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vреверс"], "Vреверс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(30))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(24))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(25))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпотер"], "Mпотер", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(26))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mреверс"], "Mреверс", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(31))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          // Unlike the float counters around it, Tнорм is read as a 4-byte unsigned integer.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(20))),
                  TableIntegratorMaxValue.ZeroValue_1_000_000);
          // Temperatures, pressures and the signal level are instantaneous readings, so they are
          // added as plain fields with no delta handling.
          args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
          args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
          args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(22))));
          args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(23))));
          args.Fields.Add(new TableFieldInfo(MeasureParams["УрУЗсигн"], "УрУЗсигн", MeasureUnitTypeEnum.MilliVolt, TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(32))));
          // The status word is read as a 4-byte unsigned value. It is defined as an event pair
          // rather than a plain field, so its bits feed the "НС" event group.
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32,
                  new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(29))));

          // The raw pulse-input counters "Имп_вход_1".."Имп_вход_4" are read from the device but
          // have no measure parameter. Their names end in the input number, which
          // OnMakePresentRowBegin uses to pair each one with its volume field.
          args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          // Vимп1..Vимп4 have no real-device type, so nothing is read into them from the archive.
          // OnMakePresentRowBegin fills them from the raw pulse counter with the same trailing
          // number.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic,
                  TableFieldDataType.None, TableFieldDataType.Double),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic,
                  TableFieldDataType.None, TableFieldDataType.Double),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic,
                  TableFieldDataType.None, TableFieldDataType.Double),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double,
                  new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic,
                  TableFieldDataType.None, TableFieldDataType.Double),
                  TableIntegratorMaxValue.ZeroValue_100_000);
          break;
      }
    }

    /// <summary>
    /// Chooses the unit for thermal-energy fields from the "UnitCode6" setting. For example, a
    /// stored "2" makes the Q fields GigaCalorie and "3" makes them KiloWattHour.
    /// </summary>
    public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
    {
      // Each step of the null check guards the next property access. A field with no settings or
      // no unit group goes straight to the null return.
      if (tableField.Settings != null && 
          tableField.Settings.MeasureUnitGroup != null && 
          tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
      {
        // The cases match the "UnitCode6" list keys defined in the constructor. A missing value or
        // any other code falls through to null.
        switch (equipSettings["UnitCode6"])
        {
          case "0":
            return new TableFieldSettings(MeasureUnitTypeEnum.KiloCalorie);
          case "1":
            return new TableFieldSettings(MeasureUnitTypeEnum.MegaCalorie);
          case "2":
            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
          case "3":
            return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour);
          case "4":
            return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
          case "5":
            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
        }
      }
      // Reached for fields outside the thermal-energy group and for unmatched unit codes. In both
      // cases this method supplies no unit override.
      return null;
    }

    /// <summary>
    /// Fills computed fields before a row is presented. Only fields with no real-device type, no
    /// StoreNatural and no TotalFieldPostfix ending are selected. In the layout above, the Vимп
    /// fields have no real-device type.
    /// </summary>
    internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
    {
      if (args.Table != null)
      {
        // The Where filter runs over args.Fields, and each match is taken as its value.
        foreach (var field in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null &&
          f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value))
        {
          // Takes the trailing digits of the field name. For example, "Vимп3" gives "3".
          string chPostfix = Regex.Match(field.Field.Name, @"\d+$").Value;
          // Only volume-group fields are filled. Other computed fields that pass the filter are
          // left as they are.
          if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
          {
            // Finds the first raw pulse field whose name ends with the same digits. With postfix
            // "3" that is "Имп_вход_3", whose counter value becomes the value of Vимп3.
            var rp = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));

            // When no matching raw field exists, or its value is null, the volume field keeps
            // whatever value it already had.
            if (rp != null && rp.Value != null)
              field.Value = (double)rp.Value;
          }
        }
      }
    }

    /// <summary>
    /// Names the bits of the "НС" status word. Only listed bit positions get events; positions such
    /// as 4, 11 to 15, 19 and 25 are given none.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      // StartsWith matches the "НС" group defined in the constructor, and it would also match any
      // other group whose name begins with those characters.
      if (args.EquipEventGroup.Name.StartsWith("НС"))
      {
        // Bit 0 is the only bit here that is also mapped to a common event meaning,
        // LowBattery_Equip. The other bits get only a displayed name.
        args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
        // The bit numbers follow the device's status word layout. They are not consecutive, so
        // each event's number must be kept exactly as written.
        args.DefineEquipEvent(1, "Ошибка чтения/записи EEPROM");
        args.DefineEquipEvent(2, "Сброс ОЗУ");
        args.DefineEquipEvent(3, "Неисправность часового кварца");
        args.DefineEquipEvent(5, "Неисправен подающий термометр");
        args.DefineEquipEvent(6, "Неисправен обратный термометр");
        args.DefineEquipEvent(7, "Ошибка перепада температур");
        args.DefineEquipEvent(8, "Обратный поток воды");
        args.DefineEquipEvent(9, "High noise");
        args.DefineEquipEvent(10, "Low level");
        args.DefineEquipEvent(16, "Низкий расход");
        args.DefineEquipEvent(17, "Высокий расход");
        args.DefineEquipEvent(18, "Ошибка вычисления перепада температур");
        args.DefineEquipEvent(20, "Ошибка баланса масс");
        args.DefineEquipEvent(21, "Ошибка баланса энергий");
        args.DefineEquipEvent(22, "Низкий расход расходомера 2");
        args.DefineEquipEvent(23, "Высокий расход расходомера 2");
        args.DefineEquipEvent(24, "Нет воды");
        args.DefineEquipEvent(26, "Низкий расход расходомера 3");
        args.DefineEquipEvent(27, "Высокий расход расходомера 3");
      }
    }
  }
}
