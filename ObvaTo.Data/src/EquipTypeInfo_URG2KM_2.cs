/*
 * Defines a meter type with two measuring channels on top of the Tess base class. The constructor
 * registers settings, measure parameters, a status word with its event group, two channels and
 * four tables. The overrides later look those objects up by name or by numeric id. Settings read
 * from the device pass through OnProcessEquipSettingResponses into EquipSettingsInfo, are checked
 * by OnCheckEquipSettings and are classified by OnGetVersionGroup. Table fields are laid out per
 * table id in OnDefineTable, and the status word is normalised in OnGetEquipGroupValues before
 * OnGetEquipEvents names its bits 0 and 1. Ids and names repeat across these methods, so a change
 * in one place must be made in the others too.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
    /// <summary>
    /// Представляет схему прибора - Тесияр-М3.1.
    /// </summary>
	public class EquipTypeInfo_URG2KM_2 : EquipTypeInfo_Tess_Base
    {
        #region Init

        #region Public

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        internal EquipTypeInfo_URG2KM_2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // General
            this.DefineSettings(
                new EquipSettingParam(174000, EquipSettingParamPurposeEnum.All,
                    null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
                    .ReadOnly = true;
            // The serial number is not marked read-only like the version above, and its response
            // value is stored in TempData, not under this setting's name.
            this.DefineSettings(
                new EquipSettingParam(174001, EquipSettingParamPurposeEnum.All,
                    null, "SerialNumber", "Заводской номер прибора"));

            // Setting id 174015 is reused as the ContractTime measure parameter below, and 174014
            // as ContractDay, so the contract hour and day are each registered both as a setting
            // and as a measured value.
            this.DefineSettings(
                new EquipSettingParam(174015, EquipSettingParamPurposeEnum.All,
                    null, "UnitCode1", "Контрактный час"));
            this.DefineSettings(
                new EquipSettingParam(174014, EquipSettingParamPurposeEnum.All,
                    null, "UnitCode2", "Контрактный день"));
         
            // Определим схему прибора
            this.SchemeSystemType = SchemeSystemTypeEnum.GVS
                | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.Refill
                | SchemeSystemTypeEnum.STV;

            MeasureSystem measureUnit = new MeasureSystem(1, "ИС");
            this.DefineMeasureSystem(measureUnit);


            this.DefineMeasureParam(
                new MeasureParam("Time", 174002,
                    CommonParamEnum.DateTime));

            this.DefineMeasureParam(
                new MeasureParam("ContractTime", 174015,
                    CommonParamEnum.ContractTime));

            this.DefineMeasureParam(
                new MeasureParam("ContractDay", 174014,
                    CommonParamEnum.ContractDay));

            // The status word parameter must be defined before the next statement, because that
            // statement fetches it back from MeasureParams by the name "НС".
            this.DefineMeasureParam(
                new MeasureParam("НС", 174013, true, StatusWordFormatEnum.Program,
                    CommonParamEnum.StatusWord));

            // OnGetEquipGroupValues and OnGetEquipEvents only handle groups whose name starts with
            // "НС", so renaming this group would turn both off.
            this.DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", 
                BitNumberStyleEnum.BitNumber));

            // Подгруппы
            int[] channelNumbers = new int[] { 174003, 174004 };
            // Both id arrays are indexed by channel number minus one, so their length must match
            // the loop bound of 2 below.
            int[] networkParamIds = new int[] {  174009, 174010 };

            var mcgGVS1 = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mcgGVS1);

            // Channels are numbered from 1. OnGetEquipEvents looks channels up by these numbers,
            // and OnDefineTable looks parameters up by the names built here ("V1", "G2", "Tнс1"
            // and so on).
            for (int i = 1; i <= 2; i++)
            {
                var channel = new MeasureChannel(mcgGVS1, i, string.Format("Канал {0}", i),
                    null, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
  
                this.DefineMeasureChannel(channel);

                this.DefineMeasureParam(new MeasureParam(channel, "V" + i,
                    channelNumbers[i - 1], CommonParamEnum.Volume));

                this.DefineMeasureParam(new MeasureParam(channel, "G" + i,
                    networkParamIds[i - 1], CommonParamEnum.ExpenseVolume));

                // The idle-time parameter gets no id of its own. Its values come only from the
                // table fields that OnDefineTable binds to it.
                this.DefineMeasureParam(new MeasureParam(channel, "Tнс" + i,
                    CommonParamEnum.TimeIdleChannel));
            }

            // Определим архивы
            int offset = 50;
            // The hour, day and month archives share the same offset. OnDefineTable tells them
            // apart from the current-data table by their ids 174016 to 174018.
            var tpTabHour = new TableInfo(174016, TableKeyTypeEnum.Time,
                true, ArchiveTypeEnum.Hour, 1744, offset);
            this.DefineTable(tpTabHour, null, null);

            var tpTabDay = new TableInfo(174017, TableKeyTypeEnum.Time,
                true, ArchiveTypeEnum.Day, 280, offset);
            this.DefineTable(tpTabDay, null, null);

            var tpTabMonth = new TableInfo(174018, TableKeyTypeEnum.Time,
                true, ArchiveTypeEnum.Month, 36, offset);
            this.DefineTable(tpTabMonth, null, null);

            // Текущие данные по каналам
            var paramTable5 = new TableInfo(174019, TableKeyTypeEnum.Time,
                false, ArchiveTimeSpan.Empty, 720, offset);
            // This table is created with an empty span. OnGetTableSpan is the only place that
            // gives it a span.
            this.DefineTable(paramTable5, null, null);
        }

        #endregion

        #region Protected

        /// <summary>
        /// Возвращает номер группы версий, к которой принадлежит данная версия.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        protected override int OnGetVersionGroup(string version)
        {
            // nums is checked for null before nums[0] is read. Thanks to short-circuit evaluation,
            // a version that GetVersionParts cannot split never reaches the index.
            var nums = EquipTypeInfo.GetVersionParts(version, 2, 2);

            // Both conditions are needed. For example, a version containing "URG2KM" whose first
            // part is 2 gives group 0, while the same text with first part 3, or a first part of 2
            // without "URG2KM", gives -1.
            if ((nums is not null) && (version.Contains("URG2KM") && nums[0] == 2))
                return 0;
  
            return -1;
        }

        /// <summary>
        /// Выполняет обработку полученных с прибора значений.
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(
            EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses with any id other than the four handled below are parsed and then ignored.
            // Only the first parsed value of each response is used.
            foreach (RequestDef response in responses)
            {
                ResponseData responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 174000: // Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 174001: // Серийный номер
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] =
                            responseData.Values[0];
                        break;
                    case 174015: // Контрактный час
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                        case 174014: // контрактный день
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Выполняет проверку настроек прибора.
        /// </summary>
        /// <param name="equipSettings"></param>
        /// <param name="checkReason"></param>
        /// <returns></returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
            EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Each check ORs its flag into the result and nothing returns early, so all problems
            // are reported together. For example, an unknown version plus a missing UnitCode2
            // gives NoVersion | NoSettings.
            var returns = EquipSettingsCheckResultEnum.Ok;

            // Версия
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                returns = returns | EquipSettingsCheckResultEnum.NoVersion;
            }

            // A missing UnitCode1 and a missing UnitCode2 both add the same NoSettings flag, so
            // the result does not show which one is absent.
            for (int i = 1; i <= 2; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    returns = returns | EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            // Контрактный час
            if (equipSettings[1] < 0 || equipSettings[1] > 23)
            {
                // The hour must lie in 0 to 23 inclusive. Values of 24 or more, and negative
                // values, add NoSettings.
                returns = returns | EquipSettingsCheckResultEnum.NoSettings;
            }

            // Контрактный день
            if (equipSettings[2] < 1 || equipSettings[2] > 28)
            {
                // The day must lie in 1 to 28 inclusive. For example, 29 or 0 adds NoSettings.
                returns = returns | EquipSettingsCheckResultEnum.NoSettings;
            }

            return returns;
        }

        /// <summary>
        /// Выполняет операции при определении таблицы.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int paramId = args.Table.ParamId;

            // Every table's field list starts with a Time field. Archives then add
            // totals-producing volume and idle-time fields.
            if (paramId == 174016 || paramId == 174017 || paramId == 174018)
            {
                // Архивы
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType()));

                // Across the volume and idle-time fields the last argument grows by the size
                // before it (3, then 3+4=7, then 7+4=11, then 11+2=13), so the four fields follow
                // one another in the record.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V1"], "V1",
                    MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 3)));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V2"], "V2",
                    MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 7)));

                // Idle time is reported in hours only when the table's span equals the month
                // archive span. Hour and day archives get minutes.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнс1"], "Tнс1",
                    (args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month]
                        ? MeasureUnitTypeEnum.Hour 
                            : MeasureUnitTypeEnum.Minute), 
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 11)));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнс2"], "Tнс2",
                    (args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month]
                        ? MeasureUnitTypeEnum.Hour 
                            : MeasureUnitTypeEnum.Minute), 
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 13)));
            }
            else if (paramId == 174019)
            {
                // Параметры
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType()));
                // Flow rates are added as plain fields, not through DefineMakeTotal, so no totals
                // are made for G1 and G2. They reuse the same positions (3 and 7) as V1 and V2 in
                // the archives.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["G1"], "G1",
                    MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 3)));
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["G2"], "G2",
                    MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 7)));

                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнс1"], "Tнс1",
                    MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(ushort), 2, 11)));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнс2"], "Tнс2",
                    MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(ushort), 2, 13)));
            }
        }

        /// <summary>
        /// Возвращает время архива в зависимости от настроек прибора.
        /// </summary>
        /// <param name="equipSettingsInfo"></param>
        /// <param name="tableInfo"></param>
        /// <param name="tableParamInfo"></param>
        /// <returns></returns>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo,
            TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // A null settings object or table, and any table other than 174019, yield
            // ArchiveTimeSpan.Empty.
            if (equipSettingsInfo != null && tableInfo != null)
            {
                int paramId = tableInfo.ParamId;

                if (paramId == 174019)
                {
                    // This fixed span is the only non-empty value this override returns.
                    return ArchiveTimeSpan.FromTimes(0, 2, 0);
                }
            }

            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Возвращает информацию о группах событий.
        /// </summary>
        /// <param name="equipEventGroup"></param>
        /// <param name="val"></param>
        /// <param name="isCurrentValue"></param>
        /// <param name="statusWordFormat"></param>
        /// <returns></returns>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(
            EquipEventGroup equipEventGroup, object val, bool isCurrentValue,
            StatusWordFormatEnum statusWordFormat)
        {
            // Archive values (isCurrentValue false) always produce null here. A value that does
            // not convert to ushort, and a group not named "НС", also fall through to null.
            if (isCurrentValue)
            {
                // Слово состояния
                if (MeasureValue.TryConvertDataType(val, DataTypeInfo.UInt16, out object outval)
                    && outval is ushort)
                {
                    ushort ushort_outvalue = (ushort)outval;

                    if (equipEventGroup.Name.StartsWith("НС"))
                    {
                        // A low byte of all ones is replaced by bit 1 alone. For example, 0x12FF
                        // becomes 0x1202.
                        if ((ushort_outvalue & 0xFF) == 0xFF)
                        {
                            ushort_outvalue &= 0xFF00;
                            ushort_outvalue |= 0x0002;
                        }
                        // A high byte of all ones sets bit 0 and clears the high byte. For
                        // example, 0xFFFF first becomes 0xFF02 through the step above, then
                        // 0xFF03, then 0x0003, so both channel-failure bits end up set.
                        if ((ushort_outvalue & 0xFF00) == 0xFF00)
                        {
                            ushort_outvalue |= 0x0001;
                            ushort_outvalue &= 0x00FF;
                        }

                        // BitConverter gives the bytes in machine order, and BitArray numbers bits
                        // from the lowest bit of the first byte. On a little-endian machine,
                        // BitArray index n is therefore bit n of the word.
                        return new EquipEventBitNumberGroup(equipEventGroup,
                            new BitNumberArray(new BitArray(BitConverter.GetBytes(ushort_outvalue))));
                    }
                 }
            }

            return null;
        }

        /// <summary>
        /// Выполняет определения событий.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Отказы каналов
                var mchDic = this.MeasureChannels.ToDictionary(it => it.Number);

                // ToDictionary throws if two channels share a number, and mchDic[1] and mchDic[2]
                // require that the constructor defined channels 1 and 2. Events 0 and 1 match bits
                // 0 and 1 of the normalised status word.
                args.DefineEquipEvent(0, "Отказ по 1 каналу")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Channel, mchDic[1]);

                args.DefineEquipEvent(1, "Отказ по 2 каналу")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Channel, mchDic[2]);
            }
        }
        #endregion
        #endregion
    }
}
