/*
 * Declares a device type that offers params and archives and connects over the serial port group,
 * RS-485, RS-over-Ethernet, modem, ASSV and ASEV, but defines only a read-only Version setting.
 * Its hooks are empty, so no settings are taken from responses, no table fields or events are
 * defined, and every settings check returns Ok.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data;

#region EquipTypeInfo_VKT_2M -----------------------------------------

/// <summary>
/// Тип: ВКТ-2М
/// </summary>
public sealed class EquipTypeInfo_VKT_2M : EquipTypeInfo
{
    #region Ctors

    internal EquipTypeInfo_VKT_2M(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Vkt)
    {
        Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
        DriverFileName = "";

        SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
        // These two serial connection types are enabled one by one on top of the whole ComPort
        // group.
        SetConnectionType(ConnectionTypeEnum.ComPort_RS485, ConnectionTypeCaseEnum.All);
        SetConnectionType(ConnectionTypeEnum.ComPort_RSEthernet, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);

        DefineEquipSettings();
    }

    #endregion

    #region DefineEquipSettings

    private void DefineEquipSettings()
    {
        DefineSettings(new EquipSettingParam(115000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
    }

    #endregion

    #region OnCheckEquipSettings

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
        // The result is Ok for any input, even without a version, because
        // OnProcessEquipSettingResponses below stores nothing.
        return EquipSettingsCheckResultEnum.Ok;
    }

    #endregion

    #region OnProcessEquipSettingResponses

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
    }

    #endregion

    #region OnDefineTable

    internal override void OnDefineTable(DefineTableEventArgs args)
    {
    }

    #endregion

    #region OnGetEquipEvents

    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
    }

    #endregion 


}

#endregion --------------------------------------------------------
