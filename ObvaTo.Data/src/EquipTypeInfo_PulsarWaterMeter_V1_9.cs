/*
 * Describes a single-channel Pulsar water meter. The constructor registers a version, a serial
 * number and two string settings, one volume channel, a status word with its event group, and
 * hourly, daily and monthly archive tables. Device replies fill all four settings, and the
 * settings pass the check only with version "338" and both UnitCode values present. Archive tables
 * read the volume as a raw 4-byte integer in litres and turn it into deltas. When the settings
 * change, the overflow threshold in UnitCode2 replaces the maximum value used by the delta
 * integrators.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  public class EquipTypeInfo_PulsarWaterMeter_V1_9 : EquipTypeInfo_Pulsar_Base
  {
    internal EquipTypeInfo_PulsarWaterMeter_V1_9(EquipTypeInfoSettings settings)
      : base(settings)
    {
      #region Equip parameters

      // DefineSettings returns the defined parameter, which lets the version be marked read-only
      // in the same statement.
      DefineSettings(new EquipSettingParam(164300, EquipSettingParamPurposeEnum.All, null, "Version",
        "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      DefineSettings(new EquipSettingParam(164301, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
        "Заводской номер прибора"));
      // UnitCode1 and UnitCode2 are string settings labelled as volume per disc turn and counter
      // overflow threshold. They are read from device params 164308 and 164309.
      DefineSettings(new EquipSettingParam(164308, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
        "Объём на поворот диска", EquipSettingParamValueTypeEnum.String));
      DefineSettings(new EquipSettingParam(164309, EquipSettingParamPurposeEnum.All, null, "UnitCode2",
        "Порог переполнения счетчика", EquipSettingParamValueTypeEnum.String));

      #endregion Equip parameters _end

      SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

      #region Measure systems

      MeasureSystem msys = new MeasureSystem(1, "ИС");
      DefineMeasureSystem(msys);

      #endregion Measure systems _end

      #region Measure parameters

      DefineMeasureParam(new MeasureParam("Time", 164302, CommonParamEnum.DateTime));

      #endregion Measure parameters _end

      #region Measure channels

      var group = new MeasureChannelGroup();
      DefineMeasureChannelGroup(group);

      var mch1 = new MeasureChannel(group, 1, String.Format("Канал {0}", 1), msys, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
      DefineMeasureChannel(mch1);
      DefineMeasureParam(new MeasureParam(mch1, "V", 164315, CommonParamEnum.Volume));

      #endregion Measure channels _end

      #region Equip events

      // The status word is defined before the event group, which looks it up by the name НС.
      DefineMeasureParam(new MeasureParam(msys, "НС", 164312, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

      #endregion Equip events _end

      #region Tables

      // Часовой архив
      DefineTable(new TableInfo(164316, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
      // Суточный архив
      DefineTable(new TableInfo(164317, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184));
      // Месячный архив
      DefineTable(new TableInfo(164318, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60));

      #endregion Tables _end
    }

    /// <summary>
    /// Only the exact string "338" is a known version and gives group 0. Null, blank or any other
    /// text gives -1, which OnCheckEquipSettings reports as NoVersion.
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      if (StringHelper.IsNullOrWhiteSpace(version))
        return -1;

      if (version == "338")
        return 0;

      return -1;
    }

    /// <summary>
    /// Stores the first parsed value of each reply: the version and both UnitCode settings into the
    /// settings, the serial number only into TempData. Other ids are ignored.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      foreach (RequestDef reqdef in responses)
      {
        ResponseData respData = ResponseData.Parse(reqdef);

        switch (reqdef.ParamId)
        {
          case 164300:
            esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
            break;
          case 164301:
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
            break;
          case 164308:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
            break;
          case 164309:
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = respData.Values[0];
            break;
        }
      }
    }

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      // Result flags are OR-ed together, so NoVersion and NoSettings can be reported at once.
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
      if (OnGetVersionGroup(equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;

      // Both UnitCode1 and UnitCode2 must be non-null; if either is null, NoSettings is added.
      for (int i = 1; i <= 2; i++)
      {
        if (equipSettings["UnitCode" + i.ToString()] == null)
          result |= EquipSettingsCheckResultEnum.NoSettings;
      }

      return result;
    }

    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId)
      {
        case 164316:
        case 164317:
        case 164318:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
          // The only data field is V: a 4-byte integer read through PulsarArchiveStructure 1,
          // presented in litres and registered as a delta with ZeroValue_100_000_000.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_100_000_000);
          break;
      }
    }

    /// <summary>
    /// Runs when the equipment settings change. The threshold in UnitCode2, parsed as a double,
    /// becomes MaxValue of each MakeDelta integrator whose total field has non-default settings. An
    /// empty threshold, or one that parses to null or zero, leaves each MaxValue untouched; for
    /// example, UnitCode2 "99999" sets MaxValue to 99999.
    /// </summary>
    internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
    {
      double currentOverflow = 0;

      // Сохраняем в current_overflow настроенный порог переполнения счетчика
      if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode2"]))
        currentOverflow = StringHelper.StringToDouble(args.EquipSettings["UnitCode2"]).GetValueOrDefault();

      // Пересохраняем в классе параметров TableIntegratorMaxValue в зависимости от порога переполнения счетчика
      foreach (var tField in args.Integrators)
      {
        if (tField.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !VspCommonHelper.IsNullOrDefaultValue(tField.TotalField.Field.Settings))
        {
          if (currentOverflow != 0)
            tField.MaxValue = currentOverflow;
        }
      }
    }

    /// <summary>
    /// Bits 0 to 6 and 8 to 13 of the status word have events, and bit 7 has none. Bit 1 also
    /// carries the common low-battery meaning.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      if (args.EquipEventGroup.Name.StartsWith("НС"))
      {
        args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
        args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
        args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
        args.DefineEquipEvent(3, "Ошибка направления течения жидкости (обратный поток)");
        args.DefineEquipEvent(4, "Косвенный признак поднесенного магнита");
        args.DefineEquipEvent(5, "Неисправность трансивера (радио)");
        args.DefineEquipEvent(6, "XTAL");
        // 7 FREE
        args.DefineEquipEvent(8, "L12MIN");
        args.DefineEquipEvent(9, "L12MAX");
        args.DefineEquipEvent(10, "L1MIN");
        args.DefineEquipEvent(11, "L1MAX");
        args.DefineEquipEvent(12, "L2MIN");
        args.DefineEquipEvent(13, "L2MAX");
      }
    }
  }
}
