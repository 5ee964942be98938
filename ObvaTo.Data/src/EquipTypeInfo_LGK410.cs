/*
 * Describes a parameter-only device type that measures liquid volume and flow and reports status
 * bits. The constructor registers identification and checksum settings and one measuring system
 * with working time and a binary status word. It adds a single channel with forward volume,
 * reverse volume and volume flow. The status word gets an event group, and OnGetEquipEvents names
 * bits 0 to 6 of it. Setting responses are copied by param id into the settings info. The settings
 * check then flags NoSettings when either stored checksum value is absent.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
  public sealed class EquipTypeInfo_LGK410:EquipTypeInfoM4Extended {
    internal EquipTypeInfo_LGK410(EquipTypeInfoSettings settings):base(settings) {

      base.Capability = EquipTypeCapabilityEnum.Params;

      this.DefineSettings(new EquipSettingParam(193000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      this.DefineSettings(new EquipSettingParam(193001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
      this.DefineSettings(new EquipSettingParam(193022, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "Контрольный код настроечной БД")).ReadOnly = true;
      this.DefineSettings(new EquipSettingParam(193023, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрольный код S2")).ReadOnly = true;

      // These system types line up with the channel types allowed for channel 1 below: cold water,
      // technical water, hot-water supply and refill.
      this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

      // Id 193022 is registered twice, as the CrcSettings setting and as this measure param mapped
      // to CommonParamEnum.CrcSettings.
      this.DefineMeasureParam(new MeasureParam("КС", 193022, new CommonParamEnum[] { CommonParamEnum.CrcSettings }));

      var measureSystem = new MeasureSystem(1, "ИС");
      this.DefineMeasureSystem(measureSystem);
      this.DefineMeasureParam(new MeasureParam(measureSystem, "Ти", 193019, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeWork }));
      this.DefineMeasureParam(new MeasureParam(measureSystem, "ДС", 193015, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));

      var measureChannelGroup = new MeasureChannelGroup();
      this.DefineMeasureChannelGroup(measureChannelGroup);


      // Channel number 1 is named "Канал 1" by string.Format and tied to the one measuring system
      // defined above.
      var measureChannel = new MeasureChannel(measureChannelGroup, 1, string.Format("Канал {0}", 1), measureSystem, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill });
      this.DefineMeasureChannel(measureChannel);

      // Both directional volumes also carry the generic Volume tag, so Volume resolves to two
      // params on this channel.
      this.DefineMeasureParam(new MeasureParam(measureChannel, "Vплюс", 193016, new CommonParamEnum[] { Data.CommonParamEnum.VolumeDirect, Data.CommonParamEnum.Volume }));
      this.DefineMeasureParam(new MeasureParam(measureChannel, "Vминус", 193017, new CommonParamEnum[] { Data.CommonParamEnum.VolumeReverse, Data.CommonParamEnum.Volume }));
      this.DefineMeasureParam(new MeasureParam(measureChannel, "Gv", 193014, new CommonParamEnum[] { Data.CommonParamEnum.ExpenseVolume }));


      // The param is found by name, so this call has to follow the definition of "ДС" above;
      // BitNumber style numbers events by bit position.
      this.DefineEquipEventGroup(this.MeasureParams["ДС"], new EquipEventGroup("ДС", BitNumberStyleEnum.BitNumber));


    }

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
      var result = EquipSettingsCheckResultEnum.Ok;

      // Only null counts as missing here, so an empty string stored from a response passes the
      // check.
      if (equipSettings["CrcSettings"] == null || equipSettings["UnitCode1"] == null) {//нет настроек
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }

      return result;
    }

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
      foreach (var req in responses) {
        var rd = ResponseData.Parse(req);
        // Response ids outside the four settings are skipped.
        switch (req.ParamId) {
          case 193000:
            esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
            break;
          case 193001:
            // The serial number goes to TempData rather than the indexed settings, so
            // OnCheckEquipSettings never sees it.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
            break;
          case 193022:
            esProcessInfo.EquipSettingsInfo["CrcSettings"] = rd.Values[0];
            break;
          case 193023:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
            break;
        }
      }
    }

    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
      // StartsWith means any group whose name begins with "ДС" receives the same seven bit
      // definitions, numbered 0 to 6.
      if (args.EquipEventGroup.Name.StartsWith("ДС")) {
        args.DefineEquipEvent(0, "Реверсивный поток жидкости");
        args.DefineEquipEvent(1, "Отсутствие жидкости в канале преобразователя(пустая труба)");
        args.DefineEquipEvent(2, "Результат измерения расхода вышел за пределы уставок УН...УВ");
        args.DefineEquipEvent(3, "Снята защита настроечных параметров");
        args.DefineEquipEvent(4, "Преобразователь в режиме поверка");
        args.DefineEquipEvent(5, "Результат измерения расхода выше верхнего предела измерений");
        args.DefineEquipEvent(6, "Результат измерения расхода ниже нижнего предела измерений");
      }
    }

  }
}
