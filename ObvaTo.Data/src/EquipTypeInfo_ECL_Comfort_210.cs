/*
 * Describes one Modbus RTU controller type: the constructor registers the protocol, identity
 * settings, a time measurement and a channel group. When a settings read completes,
 * OnProcessEquipSettingResponses matches each response by parameter id and copies its first parsed
 * value into the named setting. OnCheckEquipSettings then flags the settings that came back blank,
 * using OnGetVersionGroup to test the version.
 */
namespace ObvaTo.Data
{
  using System.Collections.Generic;
  using ObvaTo.Data.Transport;

  public sealed class EquipTypeInfo_ECL_Comfort_210 : EquipTypeInfoGallezaModbus
  {
    #region Init 

    internal EquipTypeInfo_ECL_Comfort_210(EquipTypeInfoSettings settings)
      : base(settings)
    {
      Capability = EquipTypeCapabilityEnum.Params;
      DefaultBusAddress = 1;

      DefineProtocol(0, "Modbus RTU");

      // DefineSettings returns the registered parameter, so ReadOnly can be set in the same
      // statement; these ids are the ones matched in OnProcessEquipSettingResponses.
      DefineSettings(new EquipSettingParam(237004, EquipSettingParamPurposeEnum.All, null, "Version", "Код контроллера ECL", EquipSettingParamValueTypeEnum.String))
       .ReadOnly = true;
      DefineSettings(new EquipSettingParam(237000, EquipSettingParamPurposeEnum.All, null, "HardwareVersion", "Версия аппаратного обеспечения", EquipSettingParamValueTypeEnum.String))
      .ReadOnly = true;
      DefineSettings(new EquipSettingParam(237001, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String))
      .ReadOnly = true;

      // Unlike its neighbours, this setting is not marked read-only.
      DefineSettings(new EquipSettingParam(237002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

      DefineSettings(new EquipSettingParam(237976, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип приложения")).ReadOnly = true;

      DefineMeasureParam(new MeasureParam("Time", 237975, CommonParamEnum.DateTime));

      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.SV;

      new MeasureSystem(1, "ИС");

      // No channels are added to this group in the constructor.
      var chGroup = new MeasureChannelGroup();
      DefineMeasureChannelGroup(chGroup);
    }
    #endregion

    #region Override

    /// <summary>
    /// Any non-blank string maps to group 0 and a null or whitespace string maps to -1. There is
    /// only one version group, and -1 is the signal that OnCheckEquipSettings turns into NoVersion.
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      if (StringHelper.IsNullOrWhiteSpace(version))
        return -1;

      return 0;
    }

 


    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      foreach (var response in responses)
      {
        // Only Values[0] of each parsed response is used; ids not listed below leave the settings
        // unchanged.
        var responseData = ResponseData.Parse(response);
        switch (response.ParamId)
        {
          case 237002:
            // The serial number goes into TempData rather than the settings indexer, so
            // OnCheckEquipSettings does not test it.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
            break;

          case 237001:
            esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = responseData.Values[0];
            break;
          case 237000:

            esProcessInfo.EquipSettingsInfo["HardwareVersion"] = responseData.Values[0];
            break;
          case 237004:

            esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
            break;
          case 237976:

            esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
            break;

          // This id is accepted, but its value is dropped.
          case 237003:
            break;
        }
      }
    }

    public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
      return equipSettingsInfo["SoftwareVersion"];
    }

    #endregion

    #region Methods (Static & Non)

    /// <summary>
    /// Flags build up with |=: a blank Version adds NoVersion, and a blank SoftwareVersion,
    /// HardwareVersion or UnitCode1 adds NoSettings. For example, a non-blank version with an empty
    /// UnitCode1 gives Ok | NoSettings.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      var result = EquipSettingsCheckResultEnum.Ok;

      if (OnGetVersionGroup(equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;

      if (StringHelper.IsNullOrWhiteSpace(equipSettings["SoftwareVersion"]) ||
        StringHelper.IsNullOrWhiteSpace(equipSettings["HardwareVersion"]) ||
        StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]))
      {
        result |= EquipSettingsCheckResultEnum.NoSettings;
        return result;
      }

      return result;
    }
    #endregion Methods (Static & Non)


  }
}
