/*
 * Declares a two-contour temperature device type with many serial, modem and GPRS connection
 * groups. It has a read-only version setting and a serial number setting, nine sensor status
 * words, per-contour alarm words and temperatures, and four index-keyed archives. The constructor
 * builds names from an index, "НС_датчик0" to "НС_датчик8" and suffixes "_к1" and "_к2"; the
 * event-group loop and OnGetEquipEvents depend on those exact names and prefixes. Device responses
 * fill Version and SerialNumber, and the version then drives both the version group and the
 * settings check. OnDefineTable supplies byte layouts for the two error archives and the two alarm
 * archives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data;

#region EquipType_RT2010 --------------------------------------------

/// <summary>
/// Тип оборудования: RT2010
/// </summary>
public sealed class EquipTypeInfo_RT2010 : EquipTypeInfo
{
    #region Ctors

    internal EquipTypeInfo_RT2010(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Custom)
    {
        Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

        //
        // Тип подключения
        SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
        SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

        // The default 1 falls within the 0 to 127 range that ValidateBusAddress accepts.
        DefaultBusAddress = 1;
        #region Settings

        // Version is marked read-only, unlike SerialNumber.
        DefineSettings(new EquipSettingParam(146500, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
        DefineSettings(new EquipSettingParam(146540, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

        #endregion

        #region Archives

        SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill;

        // There are nine ids, one per sensor status word, indexed 0 to 8 by the loop below. Adding
        // a sensor means extending this array and both loops that run to 8 together.
        int[] event_params = { 146728, 146729, 146730, 146731, 146732, 146733, 146734, 146735, 146736 }; // макросистемная

        // Each array holds one id per contour and is indexed with msIndex - 1, so contour 1 takes
        // the first id and contour 2 the second.
        int[] tnar_params = { 146516, 146534 };
        int[] tpr_params = { 146502, 146520 };
        int[] tob_params = { 146503, 146521 }; 
        int[] tvn_params = { 146507, 146525 };
        int[] tnrm_params = { 146506, 146524 };

        DefineMeasureParam(new MeasureParam("Time", 146542, CommonParamEnum.DateTime));

        for (int eventIndex = 0; eventIndex <= 8; eventIndex++)
        {
            // Names are built from the index: eventIndex 3 gives "НС_датчик3" with id 146731.
            // These parameters get no measure system.
            DefineMeasureParam(new MeasureParam("НС_датчик"+eventIndex, event_params[eventIndex], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
        }

        // 
        // группа

        MeasureChannelGroup mcg = new();
        DefineMeasureChannelGroup(mcg);

        // Each pass creates contour msIndex and its parameters. The "_к" suffix keeps names unique
        // across contours: contour 2 yields "tпр_к2" with id tpr_params[1], which is 146520.
        for (int msIndex = 1; msIndex <= 2; msIndex++)
        {
            MeasureSystem ms_1 = new(msIndex, string.Format("Контур {0}", msIndex));
            DefineMeasureSystem(ms_1);

            DefineMeasureParam(new MeasureParam(ms_1, "Авария_к"+msIndex, tnar_params[msIndex - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ms_1, "tнар_к"+msIndex, tvn_params[msIndex - 1], CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam(ms_1, "tвн_к"+msIndex, tnrm_params[msIndex - 1], CommonParamEnum.TemperatureInside));

            // Both contours reuse channel numbers 1 and 2 in the same channel group. Channel 1
            // carries the _in scheme types and channel 2 the _out types, with Refill on both.
            MeasureChannel mc = new(mcg, 1, $"Канал 1", ms_1, [SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill]);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "tпр_к"+msIndex, tpr_params[msIndex-1], CommonParamEnum.Temperature));

            mc = new(mcg, 2, $"Канал 2", ms_1, [SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill]);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "tобр_к"+msIndex, tob_params[msIndex-1], CommonParamEnum.Temperature));


        }

        //Нештатные сишуации

        for (int ev = 0; ev <= 8; ev++)
        {
            // Alarm groups are built only for ev 1 and 2 because only contours 1 and 2 define
            // "Авария_к" parameters, while sensor groups cover all nine indices. Each lookup needs
            // a parameter defined above under the same name.
            if(ev >= 1 && ev <= 2)
                DefineEquipEventGroup(MeasureParams["Авария_к" + ev], new("Авария_к" + ev, BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_датчик"+ev], new("НС_датчик" + ev, BitNumberStyleEnum.BitNumber));
        }
        //Архивы

        //Архив ошибок
        DefineTable(new TableInfo(146780, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4220, 32));
        // The two error archives share arguments and layout, as do the alarm archives 146782 and
        // 146783; OnDefineTable switches on these ids.
        DefineTable(new TableInfo(146781, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4220, 32));

        //Архив аварий
        DefineTable(new TableInfo(146782, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4, 32));
        DefineTable(new TableInfo(146783, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4, 32));



       #endregion

    }

    #endregion

    #region OnGetVersionGroup

    protected override int OnGetVersionGroup(string version)
    {
        // Any version that GetVersionParts accepts with these arguments lands in group 0, and a
        // null result gives -1; no particular numbers are required.
        if (GetVersionParts(version, 2, 2) != null)
            return 0;

        return -1;
    }

    #endregion

    #region OnCheckEquipSettings

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
        EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

        // The check reuses OnGetVersionGroup, so a missing or unparsable version sets NoVersion.
        if (OnGetVersionGroup(equipSettings.Version) == -1)
            result |= EquipSettingsCheckResultEnum.NoVersion;

        return result;
    }

    #endregion

    #region OnProcessEquipSettingResponses

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
    {
        foreach (var requestDef in responses)
        {
            // Only the first parsed value of each response is used, and other ParamIds are
            // skipped.
            var responseData = ResponseData.Parse(requestDef);

            switch (requestDef.ParamId)
            {
                case 146500:
                    esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                    break;                
                case 146540:
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                    break;

            }
        }
    }

    public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
        // Returns the text from "fw" followed by two dotted numbers to the end of the line: "RT
        // fw1.05 b2" gives "fw1.05 b2".
        var result = StringHelper.RegexMatch(equipSettingsInfo.Version, @"fw\d+\.\d+.*", 0);
        return result;
    }

    #endregion

    #region OnGetTableRowTimeType

    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
    {
        // Every table of this device gets the same row time type, whatever tableInfo is passed.
        return TableRowTimeTypeEnum.StartNextInterval;
    }
    

    #endregion

    #region OnDefineTable

    internal override void OnDefineTable(DefineTableEventArgs args)
    {
        switch (args.Table.ParamId)
        {
            case 146780:
            case 146781:
                // Index has no device data type, unlike the other fields. In the rest, the second
                // and third arguments step as byte size and offset: time takes 3 bytes at 0 and
                // date 3 bytes at 4. Then come ten 2-byte values from 7 to 25 and the relay byte
                // at 27, so a record spans 28 bytes.
                args.Fields.Add(new("Index", new TableFieldDataType(typeof(int))));
                args.Fields.Add(new("Дата", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 3, 4)));
                args.Fields.Add(new("Время", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 3, 0)));
                args.Fields.Add(new("tпод", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 7)));
                args.Fields.Add(new("tобр", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 9)));
                args.Fields.Add(new("tп1", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 11)));
                args.Fields.Add(new("tп2", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 13)));
                args.Fields.Add(new("tп", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 15)));
                args.Fields.Add(new("tнар", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 17)));
                args.Fields.Add(new("tграф", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 19)));
                args.Fields.Add(new("tуст", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 21)));
                args.Fields.Add(new("tтреб", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 23)));
                args.Fields.Add(new("Tвозд", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 25)));
                args.Fields.Add(new("Реле", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 27)));
                break;
            case 146782:
            case 146783:
                // Date and time sit at offsets 4 and 0 as in the error archives. Then come the
                // one-byte Режим and Тип_рег at 7 and 8 and eleven 2-byte values from 9 to 29, so
                // a record spans 31 bytes.
                args.Fields.Add(new("Index", new TableFieldDataType(typeof(int))));
                args.Fields.Add(new("Дата", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 3, 4)));
                args.Fields.Add(new("Время", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 3, 0)));
                args.Fields.Add(new("Режим", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 7)));
                args.Fields.Add(new("Тип_рег", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 8)));
                args.Fields.Add(new("Кнак_1", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 9)));
                args.Fields.Add(new("Кнак_2", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 11)));
                args.Fields.Add(new("Тнач_от", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 13)));
                args.Fields.Add(new("Тизл_от", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 15)));
                args.Fields.Add(new("Ккорр", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 17)));
                args.Fields.Add(new("tц", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 19)));
                args.Fields.Add(new("tпост", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 21)));
                args.Fields.Add(new("Кп", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 23)));
                args.Fields.Add(new("Ки", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 25)));
                args.Fields.Add(new("Кд", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 27)));
                args.Fields.Add(new("Защ_инт", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 29)));
                break;

        }
    }

    #endregion

    #region ValidateBusAddress

    /// <inheritdoc cref="IEquipTypeInfo.ValidateBusAddress(int)"/>
    public override bool ValidateBusAddress(int busAddress)
    {
        // The range is inclusive from 0 to 127, so address 0 is accepted here.
        return 0 <= busAddress && busAddress <= 127;
    }

    #endregion

    #region OnGetEquipEvents

    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
        // Groups are routed by name prefix: both contour alarm groups get bit 0 as a contour
        // alarm, and all nine sensor groups get bit 0 as a sensor break or fault.
        if(args.EquipEventGroup.Name.StartsWith("Авария_к"))
        {
            args.DefineEquipEvent(0, "Авария контура");
        }
        else if(args.EquipEventGroup.Name.StartsWith("НС_датчик"))
        {
            args.DefineEquipEvent(0, "Обрыв или неисправность датчика температуры");
        }
    }

    #endregion 
}

#endregion --------------------------------------------------------
