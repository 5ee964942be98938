/*
 * Validates, fills and uses the device settings for one equipment type. Setting responses are
 * parsed, and each one whose parameter id is recognised has its first value stored. The version
 * and six unit codes go into the keyed settings, which the check later reads back. The serial
 * number and two array structures go into TempData. Table span lookup gives a fixed span for three
 * table parameters and Empty for everything else.
 */
using System;
using System.Collections.Generic;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data {

  public sealed partial class EquipTypeInfo_SPT963 : EquipTypeInfoSpData3 {

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
      // Each failed test ORs in NoSettings, so the result stays Ok only when every test passes.
      var result = EquipSettingsCheckResultEnum.Ok;

      for (var idx = 1; idx <= 6; idx++) {
        if (equipSettings[$"UnitCode{idx}"] == null) {
          result |= EquipSettingsCheckResultEnum.NoSettings;
        }
      }

      // Indexed setting 2 must lie in 0..23 inclusive, so a value of 24 fails.
      if (equipSettings[2] < 0 || equipSettings[2] > 23) {
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }

      // Indexed setting 3 must lie in 1..28 inclusive, so 0 and 29 both fail.
      if (equipSettings[3] < 1 || equipSettings[3] > 28) {
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }

      return result;
    }

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
      foreach (var responseDataDef in responses) {
        // Only the first parsed value is kept, which needs at least one value. Responses with
        // unlisted parameter ids are parsed and then ignored.
        var responseData = ResponseData.Parse(responseDataDef);

        switch (responseDataDef.ParamId) {
          case 124006:
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
            break;

          case 124618:
            esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
            break;

          case 125620:
            esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = responseData.Values[0];
            break;

          case 125618:
            esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = responseData.Values[0];
            break;

          case 124071:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
            break;

          case 124065:
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
            break;

          case 124066:
            esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
            break;

          case 124072:
            esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
            break;

          case 124073:
            esProcessInfo.EquipSettingsInfo["UnitCode5"] = responseData.Values[0];
            break;

          case 125726:
            esProcessInfo.EquipSettingsInfo["UnitCode6"] = responseData.Values[0];
            break;
        }
      }
    }

    protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo) {
      // A null settings object, a missing table parameter or any other id falls through to Empty.
      if (equipSettingsInfo != null && tableParamInfo.HasValue) {
        var tableParamId = tableParamInfo.Value.Id;

        switch (tableParamId) {
          case 124617:
          case 124616:
          case 124615:
            return ArchiveTimeSpan.FromTimes(0, 0, 1);
        }
      }

      return ArchiveTimeSpan.Empty;
    }

  }

}
