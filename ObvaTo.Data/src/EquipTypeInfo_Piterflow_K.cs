/*
 * Describes the Питерфлоу-К device type. The constructor declares read-only identity settings, one
 * internal measure system with one channel for volume and flow, two status words with event
 * groups, and three time-keyed archives. At run time, OnProcessEquipSettingResponses stores the
 * values read from the device. OnCheckEquipSettings uses OnGetVersionGroup to accept only the one
 * listed type code. OnDefineTable lays out the archive record, OnGetTableSpan gives the minute
 * archive its step, and OnGetEquipEvents names the status bits. Later methods find params by the
 * names given here through MeasureParams, so names and ids must stay in step.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типах приборов серии "Питерфлоу-К"
    /// </summary>
    public class EquipTypeInfo_Piterflow_K : EquipTypeInfo_Piterflow_Base
    {
        #region Constructors
        internal EquipTypeInfo_Piterflow_K(EquipTypeInfoSettings settings)
            : base(settings)
        {
            {
                // "5895" is the only type code listed, and OnGetVersionGroup accepts no other, so
                // a device reporting any other code gets NoVersion.
                var setting = DefineSettings(new EquipSettingParam(218500, EquipSettingParamPurposeEnum.All, null, "Version", "Тип прибора", EquipSettingParamValueTypeEnum.List));
                setting.values.Add("5895", "Питерфлоу К");
                setting.ReadOnly = true;
            }
            //версия программного обеспечения
            {
                var setting = DefineSettings(new EquipSettingParam(218501, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String));
                setting.ReadOnly=true;
            }
            // SerialNumber is not marked read-only, and its response value lands in TempData
            // rather than the settings indexer.
            DefineSettings(new EquipSettingParam(218527, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            {
                var setting = DefineSettings(new EquipSettingParam(218503, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО"));
                setting.ReadOnly = true;
            }
            {
                // UnitCode1 here is a String setting labelled as the device status register, not a
                // list of unit codes.
                var setting = DefineSettings(new EquipSettingParam(218504, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Регистр состояния прибора", EquipSettingParamValueTypeEnum.String));
                setting.ReadOnly = true;
            }
            #region MeasureParams

            //Канал расчета приборных параметров
            var msInternal = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msInternal);

            // Time and КСПО belong to no measure system or channel; КСПО reuses 218503, the same
            // id as the CrcSoftware setting.
            DefineMeasureParam(new MeasureParam("Time", 218529, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            DefineMeasureParam(new MeasureParam("КСПО", 218503, new CommonParamEnum[] { CommonParamEnum.CrcSoftware }));
            DefineMeasureParam(new MeasureParam(msInternal, "Tнараб", 218511, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeWork }));
            // Tнараб_ош is declared without a parameter id; the archives fill it through the
            // Tнараб_ош field in OnDefineTable.
            DefineMeasureParam(new MeasureParam(msInternal, "Tнараб_ош", new CommonParamEnum[] { CommonParamEnum.TimeIdle }));
            // Both status words use the binary format, and each gets an event group of the same
            // name. OnGetEquipEvents switches on that group name, so renaming one side loses the
            // bit labels.
            DefineMeasureParam(new MeasureParam(msInternal, "НС_код", 218508, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            DefineEquipEventGroup(MeasureParams["НС_код"],
                new EquipEventGroup("НС_код", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(msInternal, "НС_призн", 218530, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            DefineEquipEventGroup(MeasureParams["НС_призн"],
                new EquipEventGroup("НС_призн", BitNumberStyleEnum.BitNumber));
            #endregion
            #region MeasureChannelGroup:

            //группа измерительных каналов
            var mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);

            //измерительный канал 1
            var mcOne = new MeasureChannel(mcGroup, 1, "Канал 1", msInternal, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill });
            // The single channel may be bound to any listed scheme channel type, which together
            // cover every system type the base class enables.
            DefineMeasureChannel(mcOne);
            DefineMeasureParam(new MeasureParam(mcOne, "Vплюс", 218509, new CommonParamEnum[] { CommonParamEnum.VolumeDirect }));
            DefineMeasureParam(new MeasureParam(mcOne, "Vминус", 218510, new CommonParamEnum[] { CommonParamEnum.VolumeReverse }));
            DefineMeasureParam(new MeasureParam(mcOne, "G", 218507, new CommonParamEnum[] { CommonParamEnum.ExpenseVolume }));
            #endregion

            #region Tables:

            //часовой архив
            DefineTable(
                new TableInfo(218531, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048, 0)
            );

            //суточный архив
            DefineTable(
                new TableInfo(218532, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512, 0)
            );

            //архив по минутам
            DefineTable(
                new TableInfo(218533, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.None, 1024, 0)
            );

            #endregion
        }

        protected override int OnGetVersionGroup(string version)
        {
            // Maps a type code to a version group: null or whitespace gives -1, "5895" gives 0,
            // and any other code, such as "5889", gives -1.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            if (version=="5895")
            {
                return 0;
            }
            return -1;
        }
        #endregion

        #region Process equip setting
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Only the first parsed value of each response is stored. 218502 and any id
                // without a case leave the settings unchanged.
                var data = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 218500:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 218501:
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = data.Values[0];
                        break;
                    case 218527:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 218503:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
                        break;
                    case 218504:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;
                    case 218502:
                        break;
                }
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // NoVersion and NoSettings are separate flags OR-ed into the result, so an unknown
            // type with no software version yields both flags.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Any one of the three settings being null, empty or whitespace raises NoSettings.
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["SoftwareVersion"]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["CrcSoftware"]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }
        #endregion

        #region Define table
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int paramId = args.Table.ParamId;

            // Cases 218531, 218532 and 218533 are the hour, day and minute table ids declared in
            // the constructor, and all three share one record layout.
            switch (paramId)
            {
                //часовой архив
                case 218531:
                //суточный архив
                case 218532:
                //архив по минутам
                case 218533:
                {
                    // In each RealDeviceDataType, the second argument matches the width of the
                    // type (4 for uint, 8 for double, 2 for ushort). Each third argument equals
                    // another field's third plus that width, so the fields sit back to back. For
                    // example, Tнараб at 0x08+4 gives 0x0C for Time, then 0x0C+6=0x12 for Vплюс,
                    // 0x12+8=0x1A, 0x1A+8=0x22, and so on up to Gmax at 0x32.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, 0x0c, null)));
                    // Run time, idle time and both volumes go through DefineMakeDelta, with
                    // ZeroValue_UInt32 as the second argument for uint fields and Double.MaxValue
                    // for doubles. G, Gmin and Gmax are added to args.Fields directly, and Gmin
                    // and Gmax are tied to no measure param.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнараб"], "Tнараб", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0x08, null)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 0x12, null)), Double.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 0x1A, null)), Double.MaxValue);
                    args.Fields.Add(new TableFieldInfo(MeasureParams["G"], "G", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x22, null)));
                    // The two status words go through DefineEventPair and are bound to the
                    // MeasureParams entries that carry the constructor's event groups.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_код"], "НС_код", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 0x26, null)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_призн"], "НС_призн", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 0x28, null)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнараб_ош"], "Tнараб_ош", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0x2A, null)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Gmin", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x2E, null)));
                    args.Fields.Add(new TableFieldInfo("Gmax", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0x32, null)));
                    break;
                }

            }
        }

        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // Null settings or a null table, and every table except the minute archive, get
            // ArchiveTimeSpan.Empty.
            if (equipSettingsInfo != null && tableInfo != null)
            {
                switch (tableInfo.ParamId)
                {
                    case 218533:
                        // The minute archive gets FromTimes(0, 1, 0), in line with its per-minute
                        // rows.
                        return ArchiveTimeSpan.FromTimes(0, 1, 0);
                }
            }

            return ArchiveTimeSpan.Empty;
        }
        #endregion

        #region Event groups
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Only НС_призн has bit names; НС_код gets no events here. Bits 0 to 4 and 8 to 14 are
            // named, while bits 5, 6, 7 and 15 stay unnamed.
            switch (args.EquipEventGroup.Name)
            {
                case "НС_призн":
                    args.DefineEquipEvent(0, "K");
                    args.DefineEquipEvent(1, "RR");
                    args.DefineEquipEvent(2, "FR");
                    args.DefineEquipEvent(3, "WC");
                    args.DefineEquipEvent(4, "GR");
                    args.DefineEquipEvent(8, "OF");
                    args.DefineEquipEvent(9, "MX");
                    args.DefineEquipEvent(10, "IC");
                    args.DefineEquipEvent(11, "IN");
                    args.DefineEquipEvent(12, "W");
                    args.DefineEquipEvent(13, "MG");
                    args.DefineEquipEvent(14, "RTC");
                    break;
            }
        }
        #endregion
    }
}
