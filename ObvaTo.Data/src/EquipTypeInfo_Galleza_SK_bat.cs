/*
 * Registers a single-channel flow meter type with version and checksum settings, volume,
 * operating-time and status-word parameters, and six archives. The constructor assigns IDs and
 * parameter names, and the later overrides depend on both. OnProcessEquipSettingResponses maps
 * setting IDs back to names. OnDefineTable switches on the table IDs and looks parameters up by
 * name. OnGetEquipEvents matches the event-group names given to DefineEquipEventGroup.
 * OnGetVersionGroup decides which versions are accepted, and OnCheckEquipSettings reports
 * NoVersion when a version is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  public sealed class EquipTypeInfo_Galleza_SK_bat : EquipTypeInfoGallezaModbus
  {   
    internal EquipTypeInfo_Galleza_SK_bat(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
    {      
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

      // The version list has one entry whose key is the full device string and whose caption is
      // the short form.
      EquipSettingParam setParamVersion = DefineSettings(new EquipSettingParam(212143, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
      setParamVersion.values.Add("GALLEZA 41.86.10.00", "41.86.10.xx");
      DefineSettings(new EquipSettingParam(212067, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
      // The two checksum settings are read-only, and their IDs are reused below by the КС and КСПО
      // measure parameters.
      DefineSettings(new EquipSettingParam(212113, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "Контрольная сумма базы")).ReadOnly = true;
      DefineSettings(new EquipSettingParam(212114, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;


      SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
      DefineMeasureParam(new MeasureParam("Time", 212069, CommonParamEnum.DateTime));
      DefineMeasureParam(new MeasureParam("КС", 212113, CommonParamEnum.CrcSettings));
      DefineMeasureParam(new MeasureParam("КСПО", 212114, CommonParamEnum.CrcSoftware));

      MeasureSystem measureSystem = new MeasureSystem(1, "ИС");
      DefineMeasureSystem(measureSystem);

      MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
      DefineMeasureChannelGroup(measureChannelGroup);
      MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, 1, string.Format("Канал {0}", 1), measureSystem, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);

      DefineMeasureChannel(measureChannel);
      // Forward and reverse volume each carry their own direction kind plus the shared Volume
      // kind.
      DefineMeasureParam(new MeasureParam(measureChannel, "Vплюс", 212124, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
      DefineMeasureParam(new MeasureParam(measureChannel, "Vминус", 212125, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
      DefineMeasureParam(new MeasureParam(measureChannel, "Gv", 212133, CommonParamEnum.ExpenseVolume));


      // Operating time and idle time are given no parameter ID. They are filled from the archive
      // tables through DefineMakeTotal.
      DefineMeasureParam(new MeasureParam(measureSystem, "Tнар", CommonParamGroupEnum.TimeWork));
      DefineMeasureParam(new MeasureParam(measureSystem, "TНС", CommonParamGroupEnum.TimeIdle));
      DefineMeasureParam(new MeasureParam(measureSystem, "НС_приб", 212095, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineMeasureParam(new MeasureParam(measureSystem, "НС_доп", 212104, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineMeasureParam(new MeasureParam(measureSystem, "НС", 212120, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

      // Each event group is tied to its status-word parameter under the same name.
      // OnGetEquipEvents matches these exact names to define the bits.
      DefineEquipEventGroup(MeasureParams["НС_приб"], new EquipEventGroup("НС_приб", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["НС_доп"], new EquipEventGroup("НС_доп", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

      // The three time-keyed archives are hourly, daily and monthly and share one row layout in
      // OnDefineTable. The three index-keyed tables take the remaining cases there.
      DefineTable(new TableInfo(212147, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1560, 64), null, null);
      DefineTable(new TableInfo(212148, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 385, 64), null, null);
      DefineTable(new TableInfo(212149, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 120, 64), null, null);
      DefineTable(new TableInfo(212145, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000), null, null);
      DefineTable(new TableInfo(212146, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 7000), null, null);
      DefineTable(new TableInfo(212144, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 7000), null, null);
    }
    protected override int OnGetVersionGroup(string version)
    {
      // The version is accepted only when it parses and its first three parts are 41, 86 and at
      // least 10. For example, 41.86.12 gives group 0, while 41.85.10 or an unparsable string
      // gives -1.
      List<int> verNums = GetVersionParts(version, 3, 4);//41.86.
      // The null check comes first, so a version that fails to parse returns -1 before the list is
      // indexed.
      if ((verNums != null) && 
        verNums[0] == 41 && 
        verNums[1] == 86 &&
        verNums[2] >= 10)
        return 0;
      else
        return -1;
    }
    /// <summary>
    /// Only the version is checked here, so any accepted version yields Ok.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      EquipSettingsCheckResultEnum ret = EquipSettingsCheckResultEnum.Ok;
      if (OnGetVersionGroup(equipSettings.Version) == -1)
      {
        ret |= EquipSettingsCheckResultEnum.NoVersion;
      }

      return ret;
    }
    /// <summary>
    /// Each reply's first value is stored by ParamId, and unknown IDs are skipped. As in the
    /// setting definitions, the serial number goes into TempData.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<RequestDef> responses)
    {
      foreach (RequestDef responseInfo in responses)
      {
        ResponseData r = ResponseData.Parse(responseInfo);
        switch (responseInfo.ParamId)
        {
          case 212143:
            esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0];
            break;
          case 212067:
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0];
            break;
          case 212113:
            esProcessInfo.EquipSettingsInfo["CrcSettings"] = r.Values[0];
            break;
          case 212114:
            esProcessInfo.EquipSettingsInfo["CrcSoftware"] = r.Values[0];
            break;
        }
      }
    }
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId) 
      {
        // Each record starts with the time, and every field begins where the previous one ends.
        // The offsets are 0, 4, 12, 20, 24, 28 and 30, so the record spans 32 bytes.
        case 212147:
        case 212148:
        case 212149:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
          // Volume deltas use 2e9 as the rollover value rather than one of the ZeroValue
          // constants.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), 2e9);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), 2e9);
          // Operating and idle seconds are made into totals rather than deltas, and those totals
          // fill Tнар and TНС.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 20)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 24)));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 28)));
          args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 30)));
          break;

        // In these two tables, Index has no device layout and НазвПарам is a string with no size
        // or offset. The last value is read as a UInt32 and presented as text.
        case 212145:
        case 212146:
          args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
          args.Fields.Add(new TableFieldInfo("Tнар", new TableFieldDataType(typeof(uint)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
          args.Fields.Add(new TableFieldInfo("ИдентПарам", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 4)));
          args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(string))));
          args.Fields.Add(new TableFieldInfo("ЗначПосл", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(UInt32), 4, 6)));
          break;

        // This table adds a time key and a previous value: the value before the change sits at
        // offset 6 and the last value at offset 10.
        case 212144:
          args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
          args.Fields.Add(new TableFieldInfo("ИдентПарам", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 4)));
          args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(string))));
          args.Fields.Add(new TableFieldInfo("ЗначДо", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(UInt32), 4, 6)));
          args.Fields.Add(new TableFieldInfo("ЗначПосл", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(UInt32), 4, 10)));
          break;
      }
    }
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      MeasureChannel ch1 = MeasureChannels.First(it => it.Number == 1);
      // The bits of НС cover both other groups. Bits 0 to 7 repeat НС_приб bits 0 to 7, and bits 8
      // to 15 repeat НС_доп bits 0 to 7, so magnet exposure is НС bit 10 and НС_доп bit 2.
      if (args.EquipEventGroup.Name == "НС")
      {
        args.DefineEquipEvent(0, "Пустая труба");
        args.DefineEquipEvent(1, "Ошибка памяти");
        args.DefineEquipEvent(2, "Ошибка выхода 1");
        args.DefineEquipEvent(3, "Ошибка выхода 2");
        args.DefineEquipEvent(4, "Устойчивый зашкал");
        args.DefineEquipEvent(5, "Превышение максимального расхода");
        args.DefineEquipEvent(6, "Аппаратная неисправность (некорректная опора)");
        args.DefineEquipEvent(7, "Разрушение базы параметров");
        args.DefineEquipEvent(8, "Низкое напряжение питания");
        args.DefineEquipEvent(9, "Нет нулевого потенциала");
        args.DefineEquipEvent(10, "Воздействие магнитом");
        args.DefineEquipEvent(11, "Загрязнение электродов");
        args.DefineEquipEvent(12, "Низкое напряжение питания внешнего адаптера");
        args.DefineEquipEvent(13, "Низкое напряжение питания внешней батареи");
        args.DefineEquipEvent(14, "Низкое напряжение питания внутренней батареи 1");
        args.DefineEquipEvent(15, "Низкое напряжение питания внутренней батареи 2");
      }
      if (args.EquipEventGroup.Name == "НС_приб")
      {
        args.DefineEquipEvent(0, "Пустая труба");
        args.DefineEquipEvent(1, "Ошибка памяти");
        args.DefineEquipEvent(2, "Ошибка выхода 1");
        args.DefineEquipEvent(3, "Ошибка выхода 2");
        args.DefineEquipEvent(4, "Устойчивый зашкал");
        args.DefineEquipEvent(5, "Превышение максимального расхода");
        args.DefineEquipEvent(6, "Аппаратная неисправность (некорректная опора)");
        args.DefineEquipEvent(7, "Разрушение базы параметров");
      }
      // The three name checks are independent ifs, and a group with any other name gets no events.
      if (args.EquipEventGroup.Name == "НС_доп")
      {
        args.DefineEquipEvent(0, "Низкое напряжение питания");
        args.DefineEquipEvent(1, "Нет нулевого потенциала");
        args.DefineEquipEvent(2, "Воздействие магнитом");
        args.DefineEquipEvent(3, "Загрязнение электродов");
        args.DefineEquipEvent(4, "Низкое напряжение питания внешнего адаптера");
        args.DefineEquipEvent(5, "Низкое напряжение питания внешней батареи");
        args.DefineEquipEvent(6, "Низкое напряжение питания внутренней батареи 1");
        args.DefineEquipEvent(7, "Низкое напряжение питания внутренней батареи 2");
      }
    }

  }
}
