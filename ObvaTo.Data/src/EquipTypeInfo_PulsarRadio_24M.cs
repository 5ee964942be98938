/*
 * Describes a 24-channel Pulsar pulse-counting device for the data layer. The constructor
 * registers device settings, one measure system, a status word with its event group, 24 channels,
 * and hourly, daily and monthly archive tables. Each channel has one raw device value plus six
 * typed measure parameters: mass, volume, heat, active and reactive electric energy, and impulses.
 * All six share a single device param id. A per-channel UnitCode setting picks which typed
 * parameter the raw value stands for: GetTableFieldSettings gives the matching field its unit, and
 * OnMakePresentRowBegin copies the raw value into it. Settings pass the check only when the
 * version is "120" and all 24 unit codes are set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
  public class EquipTypeInfo_PulsarRadio_24M : EquipTypeInfo_Pulsar_Base
  {
    internal EquipTypeInfo_PulsarRadio_24M(EquipTypeInfoSettings settings)
      : base(settings)
    {
      #region Equip parameters

      // Ids 164600 and 164601 are the ones OnProcessEquipSettingResponses switches on. The version
      // is marked read-only and is filled from the device reply.
      var param = DefineSettings(new EquipSettingParam(164600, EquipSettingParamPurposeEnum.All, null, "Version",
        "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
      param.ReadOnly = true;
      param = DefineSettings(new EquipSettingParam(164601, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
        "Заводской номер прибора"));

      var unitsCodes = MeasureUnitHelper.GetIntegralMeasureUnits();
      var unitDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();
      // One list setting per channel, named UnitCode1 to UnitCode24. OnCheckEquipSettings,
      // GetTableFieldSettings and OnMakePresentRowBegin rebuild this name from a channel number,
      // so the suffix must stay plain digits.
      for (int i = 1; i <= 24; i++)
      {
        // These settings use param id 0, so OnProcessEquipSettingResponses, which handles only
        // 164600 and 164601, does not fill them.
        param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode" + String.Format("{0}", i),
              String.Format("Размерность канала {0}", i), EquipSettingParamValueTypeEnum.List));
        foreach (var item in unitsCodes)
        {
          // List keys are the unit type as an integer. Unit types in the duplicate set get a heat
          // or electric suffix on the shown name, chosen by their group, so the entries can be
          // told apart.
          if (unitDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
          {
            param.values.Add(((int)item.Type).ToString(), item.Name + " тепло");
          }
          else if (unitDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
          {
            param.values.Add(((int)item.Type).ToString(), item.Name + " электр.");
          }
          else
          {
            param.values.Add(((int)item.Type).ToString(), item.Name);
          }
        }
        // Each channel defaults to the cubic-metre unit code.
        param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
      }

      #endregion Equip parameters _end

      SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

      #region Measure systems

      MeasureSystem msys = new MeasureSystem(1, "ИС");
      DefineMeasureSystem(msys);

      #endregion Measure systems _end

      #region Measure parameters

      DefineMeasureParam(new MeasureParam("Time", 164602, CommonParamEnum.DateTime));
      // The status word is registered under the name НС, which the event group definition below
      // looks up in MeasureParams, so it must be defined first.
      DefineMeasureParam(new MeasureParam(msys, "НС", 164605, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

      #endregion Measure parameters _end

      #region Equip events

      DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

      #endregion Equip events _end


      #region Measure channels
      var group = new MeasureChannelGroup();
      DefineMeasureChannelGroup(group);
      // One device param id per channel, indexed by channel number minus one: channel 1 uses
      // 164657, channel 24 uses 164680.
      var paramId = new int[24] { 164657, 164658, 164659, 164660, 164661, 164662, 164663, 164664, 164665, 164666, 164667, 164668, 164669, 164670, 164671, 164672, 164673, 164674, 164675, 164676, 164677, 164678, 164679, 164680 };
      for (int i = 1; i <= 24; i++)
      {
        var mch = new MeasureChannel(group, i, String.Format("Канал {0}", i), msys, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif);
        DefineMeasureChannel(mch);
        // All six measure parameters of a channel share that channel's device param id and differ
        // only in their common parameter kind; the impulse one has none. Their names, such as
        // V_канал3, carry the channel number that later code extracts with a digit regex.
        DefineMeasureParam(new MeasureParam(mch, String.Format("M_канал{0}", i), paramId[i - 1], CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(mch, String.Format("V_канал{0}", i), paramId[i - 1], CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(mch, String.Format("Q_канал{0}", i), paramId[i - 1], CommonParamEnum.ThermalEnergy));
        DefineMeasureParam(new MeasureParam(mch, String.Format("Qэл_акт_канал{0}", i), paramId[i - 1], CommonParamEnum.ElectricEnergyActive));
        DefineMeasureParam(new MeasureParam(mch, String.Format("Qэл_реакт_канал{0}", i), paramId[i - 1], CommonParamEnum.ElectricEnergyReactive));
        DefineMeasureParam(new MeasureParam(mch, String.Format("Импульс_канал{0}", i), paramId[i - 1]));
      }
      #endregion Measure channels _end


      #region Tables

      // Часовой архив
      DefineTable(new TableInfo(164729, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080));
      // Суточный архив
      DefineTable(new TableInfo(164730, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 180));
      // Месячный архив
      DefineTable(new TableInfo(164731, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));

      #endregion Tables _end
    }

    /// <summary>
    /// Only the exact string "120" is a known version and gives group 0. Null, blank or any other
    /// text gives -1, which OnCheckEquipSettings reports as NoVersion.
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      if (StringHelper.IsNullOrWhiteSpace(version))
        return -1;

      if (version == "120")
        return 0;

      return -1;
    }

    /// <summary>
    /// Each reply is parsed and its first value stored: the version into the settings, the serial
    /// number only into TempData. Replies for other ids are ignored.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      foreach (RequestDef reqdef in responses)
      {
        ResponseData respData = ResponseData.Parse(reqdef);

        switch (reqdef.ParamId)
        {
          case 164600:
            esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
            break;
          case 164601:
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
            break;
        }

      }
    }

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      // Result flags are OR-ed together, so a missing version and missing unit codes can both be
      // reported; Ok remains only if neither check fails.
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
      if (OnGetVersionGroup(equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;

      // Each of UnitCode1 to UnitCode24 must be non-null; a single null one, for example
      // UnitCode7, adds NoSettings.
      for (int i = 1; i <= 24; i++)
      {
        if (equipSettings["UnitCode" + i.ToString()] == null)
          result |= EquipSettingsCheckResultEnum.NoSettings;
      }

      return result;
    }

    /// <summary>
    /// All three archive tables get the same layout: a Time field read as 6 device bytes, then, per
    /// channel, one raw field and six typed fields, each registered as a delta with
    /// ZeroValue_Int32.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId)
      {
        case 164729:
        case 164730:
        case 164731:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
          for (int i = 1; i <= 24; i++)
          {
            // The raw field Канал{i} is the only per-channel field with a device data type: a
            // 4-byte float located through PulsarArchiveStructure with the channel number as a
            // byte. The six typed fields below have no device type and get their values in
            // OnMakePresentRowBegin.
            args.DefineMakeDelta(new TableFieldInfo("Канал" + i.ToString(), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure((byte)i))), ZeroValue_Int32);
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("M_канал{0}", i)], "M_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("V_канал{0}", i)], "V_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("Q_канал{0}", i)], "Q_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("Qэл_акт_канал{0}", i)], "Qэл_акт_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("Qэл_реакт_канал{0}", i)], "Qэл_реакт_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("Импульс_канал{0}", i)], "Импульс_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
          }
          break;
      }
    }

    /// <summary>
    /// Gives a typed per-channel field the unit configured for its channel, but only when that
    /// unit's group equals the field's own group; otherwise it returns null. For example, if
    /// UnitCode3 holds a volume unit, V_канал3 gets that unit and Q_канал3 gets null.
    /// </summary>
    public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
    {
      if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
      {
        // The first run of digits in the field name is the channel number, e.g. "Qэл_акт_канал12"
        // gives "12", which selects UnitCode12. If the setting does not parse as an integer, the
        // lookup uses 0 and finds a unit only if one has type 0.
        var match = Regex.Match(tableField.Name, @"\d+").Value;
        int measureUnitSetting = 0;
        int.TryParse(equipSettings["UnitCode" + match], out measureUnitSetting);

        var unitsCodes = MeasureUnitHelper.GetIntegralMeasureUnits();
        var unitSetting = unitsCodes.FirstOrDefault(item => (int)item.Type == measureUnitSetting);

        if (unitSetting != null)
        {
          if (tableField.Settings.MeasureUnitGroup.Type == unitSetting.Group.Type)
          {
            var result = unitsCodes.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
            return new TableFieldSettings(result);
          }

        }
      }

      return null;
    }

    /// <summary>
    /// Before a row is presented, copies each channel's raw value into the typed field whose unit
    /// group matches that channel's configured unit. The channel's other typed fields are left as
    /// they are.
    /// </summary>
    internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
    {
      if (args.Table != null)
      {
        // Typed per-channel fields are picked as those with no device data type, no StoreNatural
        // setting and no total postfix in the name.
        var fields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
        var unitsCodes = MeasureUnitHelper.GetIntegralMeasureUnits();

        foreach (var fld in fields)
        {
          var match = Regex.Match(fld.Field.Name, @"\d+").Value;
          int measureUnitSetting = 0;
          int.TryParse(args.EquipSettings["UnitCode" + match], out measureUnitSetting);

          var unitSetting = unitsCodes.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
          if (unitSetting != null && fld.Field.Settings.MeasureUnitGroup.Type == unitSetting.Group.Type)
          {
            // The raw field is the first field whose name starts with Канал and ends with the same
            // digits. It is copied only when it has a value, converted to double.
            var ch = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(match));
            if (ch != null && ch.Value != null)
            {
              fld.Value = (double)ch.Value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Status word bits 2 and 3 are the only events named for this device.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      if (args.EquipEventGroup.Name.StartsWith("НС"))
      {
        args.DefineEquipEvent(2, "Ошибка записи в EEPROM");
        args.DefineEquipEvent(3, "Отрицательное значение в канале");
      }
    }
  }
}
