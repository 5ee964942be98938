/*
 * Describes a single-channel water meter for the shared base class. The constructor registers
 * three settings, one measurement system, time and status-word parameters, one volume channel and
 * three time-keyed archive tables. Device replies to setting requests are routed by parameter id
 * into the settings or TempData, and OnCheckEquipSettings then reports NoVersion and NoSettings
 * from what was stored. OnDefineTable gives all three archives one field layout, and
 * OnGetEquipEvents maps status-word bits to events of the НС group.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  /// <summary>
  /// Single-channel water meter; its pulse weight is stored as UnitCode1.
  /// </summary>
  public class EquipTypeInfo_PulsarWaterMeter_V6 : EquipTypeInfo_Pulsar_Base
  {
    /// <summary>
    /// Order matters here: msys must be defined before the channel and status parameters that refer
    /// to it, and the НС parameter before the event group that looks it up by name.
    /// </summary>
    internal EquipTypeInfo_PulsarWaterMeter_V6(EquipTypeInfoSettings settings)
      : base(settings)
    {
      #region Equip parameters

      // The id 164000 is the one OnProcessEquipSettingResponses matches to store the version; the
      // value is read-only to the user.
      DefineSettings(new EquipSettingParam(164000, EquipSettingParamPurposeEnum.All, null, "Version",
        "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      DefineSettings(new EquipSettingParam(164001, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
        "Заводской номер прибора"));
      // The pulse weight is kept as a string under the name UnitCode1, which OnCheckEquipSettings
      // looks up, so the two names must stay in step.
      DefineSettings(new EquipSettingParam(164012, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
        "Вес импульса", EquipSettingParamValueTypeEnum.String));

      #endregion Equip parameters _end

      SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

      #region Measure systems

      MeasureSystem msys = new MeasureSystem(1, "ИС");
      DefineMeasureSystem(msys);

      #endregion Measure systems _end

      #region Measure parameters

      DefineMeasureParam(new MeasureParam("Time", 164008, CommonParamEnum.DateTime));

      #endregion Measure parameters _end

      #region Measure channels

      var group = new MeasureChannelGroup();
      DefineMeasureChannelGroup(group);
      var mch1 = new MeasureChannel(group, 1, String.Format("Канал {0}", 1), msys, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
      DefineMeasureChannel(mch1);
      // The name "V" is the key OnDefineTable uses with MeasureParams, so a rename has to be made
      // in both places.
      DefineMeasureParam(new MeasureParam(mch1, "V", 164007, CommonParamEnum.Volume));

      #endregion Measure channels _end

      #region Equip events

      DefineMeasureParam(new MeasureParam(msys, "НС", 164004, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      // MeasureParams["НС"] only resolves because the parameter was defined on the line above.
      DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

      #endregion Equip events _end

      #region Tables

      // Часовой архив
      DefineTable(new TableInfo(164009, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
      // Суточный архив
      DefineTable(new TableInfo(164010, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184));
      // Месячный архив
      DefineTable(new TableInfo(164011, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60));

      #endregion Tables _end

    }

    protected override int OnGetVersionGroup(string version)
    {
      // Null or blank versions return -1 before the comparison is made.
      if (StringHelper.IsNullOrWhiteSpace(version))
        return -1;

      // Only firmware version "297" is recognised; any other value gives -1 and is reported as
      // NoVersion.
      if (version == "297")
        return 0;

      return -1;
    }

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      foreach (RequestDef reqdef in responses)
      {
        // Only the first parsed value of each reply is used; replies with ids not listed below are
        // ignored.
        ResponseData respData = ResponseData.Parse(reqdef);

        switch (reqdef.ParamId)
        {
          case 164000:
            esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
            break;
          case 164001:
            // The serial number goes into TempData rather than through the settings indexer used
            // for Version and UnitCode1.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
            break;
          case 164012:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
            break;
        }
      }
    }

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
      // Flags are combined with |=, so a result can carry NoVersion and NoSettings together.
      if (OnGetVersionGroup(equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;

      // The pulse weight is the only required setting.
      if (equipSettings["UnitCode1"] == null)
        result |= EquipSettingsCheckResultEnum.NoSettings;

      return result;
    }

    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId)
      {
        // The hourly, daily and monthly archives share one layout; any other table id gets no
        // fields here.
        case 164009:
        case 164010:
        case 164011:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
          // The volume is read as a 4-byte int in litres, and its delta uses ZeroValue_Int32.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_Int32);
          break;
      }
    }

    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      // StartsWith means any event group whose name begins with НС receives these bit definitions.
      if (args.EquipEventGroup.Name.StartsWith("НС"))
      {
        // This bit layout differs from the V1_9 meter (for example, low battery is bit 0 here and
        // bit 1 there), so the two lists cannot be shared.
        args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
        args.DefineEquipEvent(1, "Ошибка чтения/записи EEPROM");
        args.DefineEquipEvent(2, "Произошёл сброс даты, времени, всех значений счетчиков");
        args.DefineEquipEvent(3, "Неисправность часового кварца");
        // 4 геркон счетчика опрокинут
        // 5 датчик льда
        args.DefineEquipEvent(6, "Ошибка направления течения жидкости");
        // Bits 4 and 5 have no event, so they are not reported.
        args.DefineEquipEvent(7, "Замкнут геркон");
      }
    }
  }
}
