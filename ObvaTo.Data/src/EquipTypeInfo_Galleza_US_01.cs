/*
 * Declares one metering device type: its settings, measured parameters, one event bit and a single
 * daily archive, plus the hooks the base type calls for version checks, response parsing and table
 * layout. The constructor must run first, because it registers "V", "Vминус", "Tнар", "Tраб" and
 * "НС", which OnDefineTable and the event group later fetch from MeasureParams by name. Version
 * and serial number flow from device responses into the settings object. The stored version is
 * then checked for presence, grouped and trimmed to a four-part number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data;

#region EquipType_Galleza_US_01 --------------------------------------------

/// <summary>
/// Тип оборудования: ВЗЛЕТ US-01
/// </summary>
public sealed class EquipTypeInfo_Galleza_US_01 : EquipTypeInfo
{
    #region Ctors

    internal EquipTypeInfo_Galleza_US_01(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Vega)
    {
        Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

        SetConnectionGroupType(ConnectionGroupTypeEnum.IOT_Vega_Server, ConnectionTypeCaseEnum.All);

        // The default 1 lies inside the 1 to 32 range that ValidateBusAddress accepts, so a new
        // device passes validation unchanged.
        DefaultBusAddress = 1;

        #region Settings

        //
        // Version
        DefineSettings(new EquipSettingParam(106900, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
          .values.Add("GALLEZA US-01 90.10.00.00", "90.10.xx.xx");
        DefineSettings(new EquipSettingParam(106901, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));

        #endregion

        #region Archives

        //
        // Cхема системы
        SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

        //
        // Макросистемные параметры
        DefineMeasureParam(new MeasureParam("Time", 106899, CommonParamEnum.DateTime));

        //
        // Система измерений

        var ms_1 = new MeasureSystem(1, "ИС");
        DefineMeasureSystem(ms_1);

        var mcg = new MeasureChannelGroup();
        DefineMeasureChannelGroup(mcg);

        var mc = new MeasureChannel(mcg, 1, string.Format("Канал {0}", 1), ms_1, [
          SchemeChannelTypeEnum.HVS,
          SchemeChannelTypeEnum.STV,
          SchemeChannelTypeEnum.GVS_in,
          SchemeChannelTypeEnum.Refill,
        ]);

        DefineMeasureChannel(mc);

        // Forward and reverse volume are registered under these exact names because OnDefineTable
        // looks them up by name, so renaming them here alone breaks the archive definition.
        DefineMeasureParam(new MeasureParam(mc, "V", 106903, CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(mc, "Vминус", 106897, CommonParamEnum.VolumeReverse));

        // Не положено по стандарту, но добавим, так как нужно для расчётов
        DefineMeasureParam(new MeasureParam(ms_1, "Tнар", 106902, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
        DefineMeasureParam(new MeasureParam(ms_1, "Tраб", 106904, CommonParamGroupEnum.TimeWork));

        // События
        DefineMeasureParam(new MeasureParam(ms_1, "НС", 106905, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
        // The status word must already be defined, since the group is bound to the parameter
        // fetched by name; OnGetEquipEvents later gives bit 0 of this group its meaning.
        DefineEquipEventGroup(MeasureParams["НС"], new("НС", BitNumberStyleEnum.BitNumber));

        //
        // Архивы
        DefineTable(new(106898, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 128));

        #endregion

    }

    #endregion

    #region OnGetVersionGroup

    protected override int OnGetVersionGroup(string version)
    {
        List<int> versionParts = GetVersionParts(version, 2, 4);

        // A null result counts as unparsable. Only versions whose first two parts are 90 and 10
        // form group 0, so one starting 91.10 falls to -1.
        if (versionParts != null && versionParts[0] == 90 && versionParts[1] == 10)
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

        // Only the presence of the stored version is checked, not whether OnGetVersionGroup
        // recognises it; a missing version adds NoSettings to Ok.
        if (equipSettings["Version"] == null)
        {
            result |= EquipSettingsCheckResultEnum.NoSettings;
        }

        return result;
    }

    #endregion

    #region OnProcessEquipSettingResponses

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
        foreach (RequestDef requestDef in responses)
        {
            // Only the first parsed value of each response is used, and ParamIds other than the
            // two settings are skipped.
            ResponseData responseData = ResponseData.Parse(requestDef);

            switch (requestDef.ParamId)
            {

                case 106900:
                    esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                    break;

                case 106901:
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                    break;

            }
        }
    }

    #endregion

    #region OnGetSoftwareVersion

    /// <summary>
    /// Получить версию ПО из настроек
    /// </summary>
    public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
        var version = StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+\.[\dxX]+\.[\dxX]+", 0);
        return version;
    }

    #endregion

    #region ValidateBusAddress

    /// <inheritdoc cref="IEquipTypeInfo.ValidateBusAddress(int)"/>
    public override bool ValidateBusAddress(int busAddress)
    {
        return 1 <= busAddress && busAddress <= 32;
    }

    #endregion

    #region OnGetTableRowTimeType

    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
    {
        return TableRowTimeTypeEnum.EndOfInterval;
    }

    #endregion

    #region OnDefineTable

    internal override void OnDefineTable(DefineTableEventArgs args)
    {
        // Only the daily archive registered under 106898 gets fields; any other table is left
        // untouched.
        if (args.Table.ParamId == 106898)
        {
            // The second and third device-type arguments step as byte size and offset: a 4-byte
            // unsigned time at 0, four 4-byte unsigned counters at 4, 8, 12 and 16, and a 2-byte
            // status word at 20, so one record spans 22 bytes.
            args.Fields.Add(new("Time", new(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));

            // Volumes go through DefineMakeDelta in liters with ZeroValue_100_000_000, while the
            // two time counters below use seconds and ZeroValue_UInt32; all four are read as
            // UInt32 and stored as Double.
            args.DefineMakeDelta(new(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.UInt32, TableFieldDataType.Double, new(typeof(uint), 4, 4)), ZeroValue_100_000_000);
            args.DefineMakeDelta(new(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.Liter, TableFieldDataType.UInt32, TableFieldDataType.Double, new(typeof(uint), 4, 8)), ZeroValue_100_000_000);
            args.DefineMakeDelta(new(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new(typeof(uint), 4, 12)), ZeroValue_UInt32);
            args.DefineMakeDelta(new(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new(typeof(uint), 4, 16)), ZeroValue_UInt32);
            args.DefineEventPair(new(MeasureParams["НС"], "НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 20)));
        }
    }

    #endregion

    #region OnGetEquipEvents

    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
        // This is a prefix match, so any group whose name begins with "НС" gets the bit 0 event.
        if(args.EquipEventGroup.Name.StartsWith("НС"))
        {
            args.DefineEquipEvent(0, "Воздействие внешним магнитом");
        }
    }

    #endregion 
}

#endregion --------------------------------------------------------
