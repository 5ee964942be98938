/*
 * Two device types built on the Galleza Modbus base. Each constructor declares settings, one
 * measurement system, one channel group and its channels, in that order. The overrides then sort
 * version strings into groups, check the settings, copy read responses into the settings and
 * describe status-word bits. The first type's settings check calls its own OnGetVersionGroup, so
 * settings pass only when the version parses as 41.78. The second type accepts any version,
 * defines no measure parameters and leaves its table and event hooks empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data;

#region EquipTypeInfo_Galleza_ER_Lite_plus --------------------------------------

/// <summary>
/// Счетчик-регистратор вычислитель ВЗЛЕТ ЭР Lite+
/// </summary>
public sealed class EquipTypeInfo_Galleza_ER_Lite_Plus : EquipTypeInfoGallezaModbus
{
    #region Ctors

    internal EquipTypeInfo_Galleza_ER_Lite_Plus(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
    {
        Capability = EquipTypeCapabilityEnum.Params;

        // The list offers a single version. Its pattern 41.78.xx.xx is the family that
        // OnGetVersionGroup accepts.
        DefineSettings(new EquipSettingParam(108113, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
            .values.Add("GALLEZA 41.78.03.00", "41.78.xx.xx");

        // The ids 108113 and 108051 are also the cases in OnProcessEquipSettingResponses, so a
        // change to either id must be made in both places.
        DefineSettings(new EquipSettingParam(108051, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

        SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;


        DefineMeasureParam(new MeasureParam("НС", 108079, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

        // The status-word parameter is looked up by name here, so this call must come after the
        // DefineMeasureParam above it. OnGetEquipEvents matches the group name "НС" by prefix.
        DefineEquipEventGroup(MeasureParams["НС"], new("НС", BitNumberStyleEnum.BitNumber));

        //
        // макросистема
        MeasureSystem ms_1 = new(1, "ИС");
        DefineMeasureSystem(ms_1);

        //
        // группа
        MeasureChannelGroup mcg = new();
        DefineMeasureChannelGroup(mcg);

        //
        // каналы
        var ch_count = 1;
        // There is one channel, so the parameter names below stay unique. More channels would
        // define Vплюс, Vминус and Gv more than once.
        for (var chIndex = 1; chIndex <= ch_count; chIndex++)
        {
            // The collection lists the scheme channel types this channel may be used as.
            MeasureChannel mc = new(mcg, chIndex, string.Format("Канал {0}", chIndex), ms_1, [
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV,
                SchemeChannelTypeEnum.GVS_in,
                SchemeChannelTypeEnum.Refill,]);

            DefineMeasureChannel(mc);

            // Both volume counters are tied to CommonParamEnum.Volume as well as to their own
            // direct or reverse meaning.
            DefineMeasureParam(new MeasureParam(mc, "Vплюс", 108097, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(mc, "Vминус", 108099, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(mc, "Gv", 108105, CommonParamEnum.ExpenseVolume));
        }
    }

    #endregion

    #region OnGetVersionGroup

    protected override int OnGetVersionGroup(string version)
    {
        // A null result means the text could not be split into the parts asked for. The check
        // below treats it like a version from another family.
        List<int> versionParts = GetVersionParts(version, 2, 4);

        if (versionParts != null && versionParts[0] == 41 && versionParts[1] == 78)
        {
            return 0;
        }

        return -1;
    }

    #endregion

    #region OnCheckEquipSettings

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
        EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

        // An unknown or unparsable version is reported as NoVersion.
        if (OnGetVersionGroup(equipSettings.Version) == -1)
        {
            result |= EquipSettingsCheckResultEnum.NoVersion;
        }

        return result;
    }

    #endregion

    #region OnProcessEquipSettingResponses

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
        foreach (RequestDef requestDef in responses)
        {
            // Response ids that match neither case are skipped without error.
            ResponseData responseData = ResponseData.Parse(requestDef);

            switch (requestDef.ParamId)
            {
                case 108051:
                    // The serial number goes into TempData, while the version goes into the
                    // settings themselves.
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                    break;
                case 108113:
                    esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                    break;
            }
        }
    }

    #endregion

    #region OnGetEquipEvents

    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
        if (args.EquipEventGroup.Name.StartsWith("НС"))
        {
            //напоминание: только для ИС:
            var chIs = MeasureChannels.First();

            // Event bit numbering starts at 1 here, so bit 0 of the status word carries no event.
            args.DefineEquipEvent(1, "Некорректный входной сигнал, однократная ошибка");
            args.DefineEquipEvent(2, "Значение КР универсального выхода №1  некорректно");
            args.DefineEquipEvent(3, "Значение КР универсального выхода №2  некорректно");
            args.DefineEquipEvent(4, "Некорректный входной сигнал, многократная ошибка");
            // A Q > Qмакс bit is also marked as the high volume-flow setpoint event for the
            // channel.
            args.DefineEquipEvent(5, "Q > Qмакс")
                .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, chIs);
            args.DefineEquipEvent(6, "Аппаратная неисправность прибора - нет промера опоры");
            args.DefineEquipEvent(7, "Рабочий режим без инициализации");
        }
    }

    #endregion 
}

#endregion


#region EquipTypeInfo_Beluga_Segnetics --------------------------------------

/// <summary>
/// One measurement system with a single cold-water/STV channel and no measure parameters or
/// settings. Reading the device therefore yields only what the settings responses supply.
/// </summary>
public sealed class EquipTypeInfo_Beluga_Segnetics : EquipTypeInfoGallezaModbus
{
    #region Ctors

    internal EquipTypeInfo_Beluga_Segnetics(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
    {
        Capability = EquipTypeCapabilityEnum.Params;
        SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;


        //
        // макросистема
        MeasureSystem ms_1 = new(1, "ИС");
        DefineMeasureSystem(ms_1);

        //
        // группа
        MeasureChannelGroup mcg = new();
        DefineMeasureChannelGroup(mcg);

        //
        // каналы
        var ch_count = 1;
        for (var chIndex = 1; chIndex <= ch_count; chIndex++)
        {
            MeasureChannel mc = new(mcg, chIndex, string.Format("Канал {0}", chIndex), ms_1, [
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV,]);

            DefineMeasureChannel(mc);

        }
    }

    #endregion

    #region OnGetVersionGroup

    protected override int OnGetVersionGroup(string version)
    {
        // Every version string, even an empty one, falls into group 0.
        return 0;
    }

    #endregion

    #region OnCheckEquipSettings

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
        // Every check passes, including one with no version set.
        return EquipSettingsCheckResultEnum.Ok;
    }

    #endregion

    #region OnProcessEquipSettingResponses

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
        foreach (RequestDef requestDef in responses)
        {
            ResponseData responseData = ResponseData.Parse(requestDef);

            // Response ids 62285 and 62358 are mapped to the serial number and the version,
            // although this type defines no settings with these ids.
            switch (requestDef.ParamId)
            {
                case 62285:
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                    break;
                case 62358:
                    esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                    break;
            }
        }
    }

    #endregion

    #region OnDefineTable

    /// <summary>
    /// Nothing is added to args, so no table gets fields from this type.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
    }

    #endregion

    #region OnGetEquipEvents

    /// <summary>
    /// No event group is defined for this type, and no events are added here.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
    }

    #endregion

}

#endregion --------------------------------------------------------
