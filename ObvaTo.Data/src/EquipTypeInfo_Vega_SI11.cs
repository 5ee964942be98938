/*
 * Describes a LoRa-connected device with four pulse inputs that only supports archives. The
 * constructor registers settings UnitCode1–UnitCode17, one measuring system with a status word,
 * four input channels with six derived parameters each, and one time-keyed archive table. Device
 * responses fill UnitCode1–UnitCode9, while UnitCode10–UnitCode13 (unit per input) and
 * UnitCode14–UnitCode17 (pulse weight per input) carry defaults. When rows are built, those
 * settings pick which derived field of each input gets a unit and a value, and the value is the
 * raw input counter times the weight. UnitCode8 also fixes the archive period; these setting names
 * are the shared contract between all methods here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  public class EquipTypeInfo_Vega_SI11 : EquipTypeInfo
  {
    internal EquipTypeInfo_Vega_SI11(EquipTypeInfoSettings settings)
      : base(settings, EquipTypeCategoryEnum.Vega)
    {
      Capability = EquipTypeCapabilityEnum.Archives;

      SetConnectionGroupType(ConnectionGroupTypeEnum.LoRa, ConnectionTypeCaseEnum.All);

      // DefineSettings returns the registered parameter, so later lines fill its value list
      // through the same variable; each key is the code stored in the setting and each value is
      // the label shown for it.
      var setting = DefineSettings(new EquipSettingParam(287000, EquipSettingParamPurposeEnum.None, null, "UnitCode1", "Подтверждение", EquipSettingParamValueTypeEnum.List));
      setting.values.Add("1", "запрашивать");
      setting.values.Add("2", "не запрашивать");

      // A String setting gets no value list, so any text is accepted.
      setting = DefineSettings(new EquipSettingParam(287001, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Количество переповторов пакета", EquipSettingParamValueTypeEnum.String));

      setting = DefineSettings(new EquipSettingParam(287002, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Режим входа 1", EquipSettingParamValueTypeEnum.List));
      setting.values.Add("1", "импульсный");
      setting.values.Add("2", "охранный");

      setting = DefineSettings(new EquipSettingParam(287003, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Режим входа 2", EquipSettingParamValueTypeEnum.List));
      setting.values.Add("1", "импульсный");
      setting.values.Add("2", "охранный");

      setting = DefineSettings(new EquipSettingParam(287004, EquipSettingParamPurposeEnum.None, null, "UnitCode5", "Режим входа 3", EquipSettingParamValueTypeEnum.List));
      setting.values.Add("1", "импульсный");
      setting.values.Add("2", "охранный");

      setting = DefineSettings(new EquipSettingParam(287005, EquipSettingParamPurposeEnum.None, null, "UnitCode6", "Режим входа 4", EquipSettingParamValueTypeEnum.List));
      setting.values.Add("1", "импульсный");
      setting.values.Add("2", "охранный");

      // The period codes are not in time order: "5"–"7" are the minute periods and "1"–"4" the
      // hour periods. UnitCode8 below uses the same table, and OnGetTableSpan depends on it.
      setting = DefineSettings(new EquipSettingParam(287006, EquipSettingParamPurposeEnum.None, null, "UnitCode7", "Период передачи данных", EquipSettingParamValueTypeEnum.List));
      setting.values.Add("5", "5 мин");
      setting.values.Add("6", "15 мин");
      setting.values.Add("7", "30 мин");
      setting.values.Add("1", "1 час");
      setting.values.Add("2", "6 часов");
      setting.values.Add("3", "12 часов");
      setting.values.Add("4", "24 часа");

      setting = DefineSettings(new EquipSettingParam(287007, EquipSettingParamPurposeEnum.None, null, "UnitCode8", "Период интервального архива", EquipSettingParamValueTypeEnum.List));
      setting.values.Add("5", "5 мин");
      setting.values.Add("6", "15 мин");
      setting.values.Add("7", "30 мин");
      setting.values.Add("1", "1 час");
      setting.values.Add("2", "6 часов");
      setting.values.Add("3", "12 часов");
      setting.values.Add("4", "24 часа");

      setting = DefineSettings(new EquipSettingParam(287008, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Часовой пояс в минутах", EquipSettingParamValueTypeEnum.String));

      // Both lists are read once here and reused for all four unit settings in the loop.
      var intergalMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
      var dublicateTypes = MeasureUnitHelper.GetMeasureUnitsDublicate();

      // n runs 10..13, giving UnitCode10..UnitCode13 with labels for input 1..4 (n - 9). Their id
      // is 0, so OnProcessEquipSettingResponses never fills them.
      for (int n = 10; n <= 13; n++)
      {
        setting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode" + string.Format("{0}", n), string.Format("Размерность входа {0}", n - 9), EquipSettingParamValueTypeEnum.List));

        foreach (var item in intergalMeasureUnits)
        {
          // A unit type listed as a duplicate gets a suffix naming its group, thermal or active
          // electric, so the two entries can be told apart in the list; a duplicate in any other
          // group keeps its plain name.
          if (dublicateTypes.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
          {
            setting.values.Add(((int)item.Type).ToString(), item.Name + " тепло");
          }
          else if (dublicateTypes.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
          {
            setting.values.Add(((int)item.Type).ToString(), item.Name + " электр.");
          }
          else
          {
            setting.values.Add(((int)item.Type).ToString(), item.Name);
          }
        }

        // Each input unit defaults to the cubic-meter code, so with no user choice the volume
        // field is the one that gets computed.
        setting.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
      }

      // UnitCode14..UnitCode17 hold the pulse weight of inputs 1..4, which OnMakePresentRowBegin
      // reads as UnitCode(ch + 13); the default "1" makes the derived value equal the raw count.
      setting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode14", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
      setting.DefaultValue = "1";

      setting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode15", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));
      setting.DefaultValue = "1";

      setting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode16", "Вес импульса 3", EquipSettingParamValueTypeEnum.String));
      setting.DefaultValue = "1";

      setting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode17", "Вес импульса 4", EquipSettingParamValueTypeEnum.String));
      setting.DefaultValue = "1";

      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES |
                         SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.MS |
                         SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

      var measureSystem = new MeasureSystem(1, "ИС");
      DefineMeasureSystem(measureSystem);
      // The status word lives on the measuring system rather than on a channel; the event group
      // built from it gets its bit meanings in OnGetEquipEvents.
      DefineMeasureParam(new MeasureParam(measureSystem, "СостВх", false, StatusWordFormatEnum.Binary,
        CommonParamEnum.StatusWord));
      DefineEquipEventGroup(MeasureParams["СостВх"], new EquipEventGroup("СостВх", BitNumberStyleEnum.BitNumber));

      var measureChannelGroup = new MeasureChannelGroup();
      DefineMeasureChannelGroup(measureChannelGroup);

      // Each channel gets six parameters whose names end in the input number.
      // GetTableFieldSettings and OnMakePresentRowBegin take the first run of digits from a field
      // name as that number, so those names must keep exactly one digit group.
      for (int ch = 1; ch <= 4; ch++)
      {
        var measureChannel = new MeasureChannel(measureChannelGroup, ch, string.Format("Вход {0}", ch), measureSystem, new[]
        {
          SchemeChannelTypeEnum.GVS_in,  SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.SO_in,
          SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.STV,
          SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif,
        });
        DefineMeasureChannel(measureChannel);

        DefineMeasureParam(new MeasureParam(measureChannel, string.Format("M_вход{0}", ch), CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(measureChannel, string.Format("V_вход{0}", ch), CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(measureChannel, string.Format("Q_вход{0}", ch), CommonParamEnum.ThermalEnergy));
        DefineMeasureParam(new MeasureParam(measureChannel, string.Format("Qэл_акт_вход{0}", ch), CommonParamEnum.ElectricEnergyActive));
        DefineMeasureParam(new MeasureParam(measureChannel, string.Format("Qэл_реакт_вход{0}", ch), CommonParamEnum.ElectricEnergyReactive));
        DefineMeasureParam(new MeasureParam(measureChannel, string.Format("Импульс_вход{0}", ch)));
      }

      // The span is given as Empty here; the real span comes from OnGetTableSpan and depends on
      // UnitCode8.
      DefineTable(new TableInfo(287009, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.Empty));
    }

    /// <summary>
    /// Only UnitCode1..UnitCode13 are required; the pulse weights UnitCode14..UnitCode17 may be
    /// missing. The result is just Ok or NoSettings, whatever the number of settings missing.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      var ret = EquipSettingsCheckResultEnum.Ok;
      for (int i = 1; i <= 13; i++)
      {
        if (equipSettings["UnitCode" + i.ToString()] == null)
          ret |= EquipSettingsCheckResultEnum.NoSettings;
      }
      return ret;
    }

    /// <summary>
    /// Each response id maps to one setting, id 287000 + k to UnitCode(k + 1), and only the first
    /// parsed value is kept. Responses with any other id are parsed and then ignored.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      foreach (var resp in responses)
      {
        var respData = ResponseData.Parse(resp);

        switch (resp.ParamId)
        {
          case 287000:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
            break;
          case 287001:
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = respData.Values[0];
            break;
          case 287002:
            esProcessInfo.EquipSettingsInfo["UnitCode3"] = respData.Values[0];
            break;
          case 287003:
            esProcessInfo.EquipSettingsInfo["UnitCode4"] = respData.Values[0];
            break;
          case 287004:
            esProcessInfo.EquipSettingsInfo["UnitCode5"] = respData.Values[0];
            break;
          case 287005:
            esProcessInfo.EquipSettingsInfo["UnitCode6"] = respData.Values[0];
            break;
          case 287006:
            esProcessInfo.EquipSettingsInfo["UnitCode7"] = respData.Values[0];
            break;
          case 287007:
            esProcessInfo.EquipSettingsInfo["UnitCode8"] = respData.Values[0];
            break;
          case 287008:
            esProcessInfo.EquipSettingsInfo["UnitCode9"] = respData.Values[0];
            break;
        }
      }
    }

    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      if (args.Table.ParamId == 287009)
      {
        // The time field is read from the device and serves as the table's time key.
        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 3, null))); //4-х байтное время (целое 32-битное число в диапазоне [0; 4 294 967 295))
        args.Fields.Add(new TableFieldInfo("Заряд_батареи", MeasureUnitTypeEnum.Percent, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 1, null)));
        args.Fields.Add(new TableFieldInfo("Температура", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 7, null)));

        // Each input has one raw counter with a device layout and six derived fields without one.
        // The derived fields have no device data and are filled by OnMakePresentRowBegin. The
        // measure unit group given to each derived field is what GetTableFieldSettings and
        // OnMakePresentRowBegin compare with the chosen unit.
        args.DefineMakeDelta(new TableFieldInfo("Вход1", TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 8, null)), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_вход1"], "M_вход1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_вход1"], "V_вход1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_вход1"], "Q_вход1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_вход1"], "Qэл_акт_вход1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_вход1"], "Qэл_реакт_вход1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_вход1"], "Импульс_вход1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);

        args.DefineMakeDelta(new TableFieldInfo("Вход2", TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 12, null)), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_вход2"], "M_вход2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_вход2"], "V_вход2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_вход2"], "Q_вход2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_вход2"], "Qэл_акт_вход2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_вход2"], "Qэл_реакт_вход2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_вход2"], "Импульс_вход2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);

        args.DefineMakeDelta(new TableFieldInfo("Вход3", TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 16, null)), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_вход3"], "M_вход3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_вход3"], "V_вход3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_вход3"], "Q_вход3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_вход3"], "Qэл_акт_вход3", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_вход3"], "Qэл_реакт_вход3", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_вход3"], "Импульс_вход3", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);

        args.DefineMakeDelta(new TableFieldInfo("Вход4", TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 20, null)), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_вход4"], "M_вход4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_вход4"], "V_вход4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_вход4"], "Q_вход4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_вход4"], "Qэл_акт_вход4", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_вход4"], "Qэл_реакт_вход4", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_вход4"], "Импульс_вход4", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
      }
    }

    /// <summary>
    /// The first digit group in the field name gives the input number, and UnitCode(number + 9) is
    /// that input's unit code. Example: "V_вход3" gives 3, so UnitCode12 is used. A code that does
    /// not parse becomes 0. A unit is returned only when the code matches an integral unit of the
    /// field's own group; otherwise null, so only one of the six derived fields of an input gets a
    /// unit.
    /// </summary>
    public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
    {
      if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
      {
        int measureUnitSetting;
        string strCh = Regex.Match(tableField.Name, @"\d+").Value;
        int.TryParse(equipSettings[$"UnitCode{int.Parse(strCh) + 9}"], out measureUnitSetting);
        var intergalMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
        var U = intergalMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);

        if (U != null && tableField.Settings.MeasureUnitGroup.Type == U.Group.Type)
        {
          // This lookup repeats the one above and yields the same unit as U.
          return new TableFieldSettings(intergalMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
        }
      }
      return null;
    }

    /// <summary>
    /// Fields with no device layout, no natural store and no total suffix are the derived fields.
    /// For each one, only the field whose group matches the input's chosen unit is set, and it gets
    /// raw counter × weight. Example: UnitCode11 is the cubic-meter code, "Вход2" is 150 and
    /// UnitCode15 is "0.01", so V_вход2 becomes 1.5 and the other five input-2 fields are left as
    /// they are.
    /// </summary>
    internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
    {
      if (args.Table != null)
      {
        var D = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
        var U = MeasureUnitHelper.GetIntegralMeasureUnits();

        foreach (var item in D)
        {
          int measureUnitSetting;
          string strCh = Regex.Match(item.Field.Name, @"\d+").Value;
          int.TryParse(args.EquipSettings[$"UnitCode{int.Parse(strCh) + 9}"], out measureUnitSetting);
          var Units = U.FirstOrDefault(item => (int)item.Type == measureUnitSetting);

          // Every field selected above is a derived field, and each derived field was defined with
          // a unit group, so MeasureUnitGroup is read here without a null check.
          if (Units != null && item.Field.Settings.MeasureUnitGroup.Type == Units.Group.Type)
          {
            // Derived field names start with other letters, so the "Вход" prefix picks out only
            // the raw counters; with single-digit inputs 1–4 the ending digit identifies one of
            // them. A missing counter or a null raw value leaves the derived value unchanged.
            var pw = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Вход")).FirstOrDefault(c => c.Field.Name.EndsWith(strCh));
            if (pw != null && pw.Value != null)
            {
              // A weight that does not parse as a number clears the value to null rather than
              // keeping the raw count.
              if (StringHelper.TryStringToDouble(args.EquipSettings[$"UnitCode{int.Parse(strCh) + 13}"], out var factor))
                item.Value = (double) pw.Value * factor;
              else
                item.Value = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// Bits 0–3 of the status word stand for guard-input triggers on inputs 1–4.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      if (args.EquipEventGroup.Name == "СостВх")
      {
        args.DefineEquipEvent(0, "Сработал охранный вход 1");
        args.DefineEquipEvent(1, "Сработал охранный вход 2");
        args.DefineEquipEvent(2, "Сработал охранный вход 3");
        args.DefineEquipEvent(3, "Сработал охранный вход 4");
      }
    }

    /// <summary>
    /// UnitCode8 codes map to periods by the same table as the setting list: "5"–"7" give 5, 15 and
    /// 30 minutes, and "1"–"4" give 1, 6, 12 and 24 hours. A missing or unknown code, another table
    /// or a null argument gives Empty.
    /// </summary>
    protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
    {
      if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 287009)
      {
        switch (equipSettingsInfo["UnitCode8"])
        {
          case "5":
            return ArchiveTimeSpan.FromTimes(0, 5, 0);
          case "6":
            return ArchiveTimeSpan.FromTimes(0, 15, 0);
          case "7":
            return ArchiveTimeSpan.FromTimes(0, 30, 0);
          case "1":
            return ArchiveTimeSpan.FromTimes(1, 0, 0);
          case "2":
            return ArchiveTimeSpan.FromTimes(6, 0, 0);
          case "3":
            return ArchiveTimeSpan.FromTimes(12, 0, 0);
          case "4":
            return ArchiveTimeSpan.FromTimes(24, 0, 0);
        }
      }
      return ArchiveTimeSpan.Empty;
    }

    /// <summary>
    /// Only a span equal to the hour archive span finds the table; any other span, including the
    /// 5-minute or 24-hour periods that OnGetTableSpan can return, gives null.
    /// </summary>
    protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
    {
      if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
        return Tables[287009];

      return null;
    }

    /// <summary>
    /// Every table reports the same row time type, whatever tableInfo is passed.
    /// </summary>
    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
    {
      return TableRowTimeTypeEnum.StartNextInterval;
    }
  }
}
