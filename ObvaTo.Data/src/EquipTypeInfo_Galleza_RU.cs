/*
 * Describes a level gauge type that talks over Modbus and builds its whole model in the
 * constructor: device settings, one measuring system with one level channel, the measured
 * parameters, a status-word event group and four archive tables. The overridden hooks then use
 * that model: read responses fill the settings by parameter id, the version and the "UnitCode1"
 * setting are checked, table layouts and event bits are supplied on request, and the period of the
 * 140161 archive is derived from "UnitCode1". The "UnitCode1" codes listed in the constructor must
 * stay in step with the switch in OnGetTableSpan.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{/// <summary>
 /// Описание уровнемера с обменом по протоколу Modbus.
 /// </summary>
    public sealed class EquipTypeInfo_Galleza_RU : EquipTypeInfoGallezaModbus
    {

        #region Свойства, конструкторы и индексаторы

        internal EquipTypeInfo_Galleza_RU(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            // The type reports current parameters and archives only.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "dg_ru.hex";

            #region Настройки

            // DefineSettings returns the parameter it registers, so its values list can be filled
            // right after; these ids are the ones matched in OnProcessEquipSettingResponses.
            var equipSetting = DefineSettings(new EquipSettingParam(140158, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                EquipSettingParamValueTypeEnum.List));
            equipSetting.values.Add("GALLEZA 76.25.00.01", "76.25.00.01 и выше");

            DefineSettings(new EquipSettingParam(140042, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // The keys "5" to "14" are the raw codes stored in "UnitCode1"; each one has a
            // matching case in OnGetTableSpan, so adding a code here needs a new case there too.
            equipSetting = DefineSettings(new EquipSettingParam(140028, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
                "Период архивирования произвольного архива", EquipSettingParamValueTypeEnum.List));
            equipSetting.values.Add("5", "1 мин");
            equipSetting.values.Add("6", "2 мин");
            equipSetting.values.Add("7", "5 мин");
            equipSetting.values.Add("8", "6 мин");
            equipSetting.values.Add("9", "10 мин");
            equipSetting.values.Add("10", "15 мин");
            equipSetting.values.Add("11", "20 мин");
            equipSetting.values.Add("12", "30 мин");
            equipSetting.values.Add("13", "1 час");
            equipSetting.values.Add("14", "2 часа");

            // The checksum is marked read-only, so it is shown but never written back.
            DefineSettings(new EquipSettingParam(140142, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware",
                "Контрольная сумма ПО")).ReadOnly = true;

            #endregion

            #region Схемы

            SchemeSystemType = SchemeSystemTypeEnum.Level;

            //измерительная система 1
            MeasureSystem measSystem1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measSystem1);

            DefineMeasureParam(new MeasureParam("Time", 140143, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("КСПО", 140142, CommonParamEnum.CrcSoftware));


            MeasureChannelGroup measChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measChannelGroup);

            //измерительный канал 1
            MeasureChannel measChannel1 = new MeasureChannel(measChannelGroup, 1, string.Format("Канал {0}", 1), measSystem1,
                SchemeChannelTypeEnum.Level);
            DefineMeasureChannel(measChannel1);

            //Параметры измерительных каналов
            DefineMeasureParam(new MeasureParam(measSystem1, "Tраб", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(measSystem1, "Tош", CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam(measChannel1, "Hмин", CommonParamEnum.LevelMin));
            DefineMeasureParam(new MeasureParam(measChannel1, "Hмакс", CommonParamEnum.LevelMax));
            DefineMeasureParam(new MeasureParam(measChannel1, "Hср", 140156, CommonParamEnum.Level));

            DefineMeasureParam(new MeasureParam(measSystem1, "НС", 140131, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            //События
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            #endregion

            #region Архивы

            // Records in the three time-keyed tables are 28 bytes long, which matches the offsets
            // 0 to 24 of 4-byte fields in OnDefineTable.
            DefineTable(new TableInfo(140159, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 28));
            // Tables[140159] is looked up here, so the hour table must be defined first.
            DefineTable(new TableInfo(140160, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 28), Tables[140159]);
            // The period is left empty here and is resolved at run time by OnGetTableSpan from
            // "UnitCode1".
            DefineTable(new TableInfo(140161, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 14400, 28), Tables[140159]);
            DefineTable(new TableInfo(140162, TableKeyTypeEnum.Index, false, ArchiveTimeSpan.Empty, 500, 5));
            #endregion
        }

        #endregion

        #region Методы

        protected override int OnGetVersionGroup(string version)  //- проверка соответсвия версии устройства типу
        {
            List<int> verList = GetVersionParts(version, 2, 4);
            // The null check comes first, so an unparsable version falls through to -1 without
            // indexing.
            if ((verList != null) && (verList[0] == 76) && (verList[1] == 25) && (verList[2] == 0)
                && (verList[3] >= 1))
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Problems are ORed together, so a device with a bad version and no "UnitCode1" gets
        /// NoVersion | NoSettings, and Ok stays only when both checks pass.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
                                                                              EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum resultCheck = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) < 0)
            {
                resultCheck |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Without "UnitCode1", OnGetTableSpan cannot give the free archive a period.
            if (equipSettings["UnitCode1"] == null)
            {
                resultCheck |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return resultCheck;
        }

        /// <summary>
        /// Each response is matched to a setting by the id it was requested with. Only the first
        /// parsed value is stored, and ids not listed here are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {//заполняем инфо об устройстве из ответов
            foreach (RequestDef def in responses)
            {
                ResponseData responseData = ResponseData.Parse(def);
                switch (def.ParamId)
                {
                    case 140158:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 140042:
                        // The serial number goes into TempData, not into the stored settings that
                        // the check and the span lookup read.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 140028:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 140142:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Supplies the record layout for each table id. The time-keyed tables share one layout,
        /// and the index table has its own.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int paramId = args.Table.ParamId;

            switch (paramId)
            {
                case 140159:
                case 140160:
                case 140161:
                    // Each RealDeviceDataType gives the type, size and byte offset in the record.
                    // Here time is a uint at 0, the counters are at 4 and 8, the status word is at
                    // 12, and the three float levels are at 16, 20 and 24.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0, null)));
                    // Work and idle time are declared through DefineMakeTotal, and the status word
                    // through DefineEventPair, instead of being added as plain fields.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 4, null)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош"], "Tош", MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 8, null)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 12, null)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Hмин"], "Hмин", MeasureUnitTypeEnum.Meter,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 16, null)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Hмакс"], "Hмакс", MeasureUnitTypeEnum.Meter,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 20, null)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Hср"], "Hср", MeasureUnitTypeEnum.Meter,
                         TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24, null)));
                    break;
                case 140162:
                    // Index has no device data type, so it is not read from the record; the record
                    // holds an int time at 0 and a 2-byte mode at 4.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0, null)));
                    args.Fields.Add(new TableFieldInfo("Режим", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 4, null)));
                    break;
            }
        }


        /// <summary>
        /// Only the 140161 table gets a period from settings, and all other tables get Empty. The
        /// arguments follow the list labels as hours, minutes, seconds, so code "9" ("10 мин")
        /// gives FromTimes(0, 10, 0) and "13" gives one hour.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo,
                                                            TableParamInfo? tableParamInfo)
        {
            if ((equipSettingsInfo != null) && (tableInfo != null) && (tableInfo.ParamId == 140161))
            {
                switch (equipSettingsInfo["UnitCode1"])
                {
                    case "5":
                        return ArchiveTimeSpan.FromTimes(0, 1, 0);
                    case "6":
                        return ArchiveTimeSpan.FromTimes(0, 2, 0);
                    case "7":
                        return ArchiveTimeSpan.FromTimes(0, 5, 0);
                    case "8":
                        return ArchiveTimeSpan.FromTimes(0, 6, 0);
                    case "9":
                        return ArchiveTimeSpan.FromTimes(0, 10, 0);
                    case "10":
                        return ArchiveTimeSpan.FromTimes(0, 15, 0);
                    case "11":
                        return ArchiveTimeSpan.FromTimes(0, 20, 0);
                    case "12":
                        return ArchiveTimeSpan.FromTimes(0, 30, 0);
                    case "13":
                        return ArchiveTimeSpan.FromTimes(1, 0, 0);
                    case "14":
                        return ArchiveTimeSpan.FromTimes(2, 0, 0);
                }
            }
            // A null argument, another table, or an unknown or missing code all end here with
            // Empty.
            return ArchiveTimeSpan.Empty;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The group was registered under the name "НС" in the constructor; StartsWith also
            // accepts longer names with that prefix.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // The type defines a single channel, so index 0 is the level channel that
                // channel-related events point to.
                var measChannel1 = MeasureChannels[0];

                // Bits 0 to 4 of the status word map to events. Bit 1 is a whole-device failure,
                // and the others are tied to the channel, with bits 3 and 4 as the low and high
                // level set points.
                args.DefineEquipEvent(0, "Аппаратная неисправность – отказ ППУР").DefineMeaning(CommonEventTypeEnum.Failure_Channel,
                    measChannel1);
                args.DefineEquipEvent(1, "Недопустимая температура прибора").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(2, "Нет обнаруженных целей (дистанция и уровень не измерены)").DefineMeaning(
                    CommonEventTypeEnum.Failure_Channel, measChannel1);
                args.DefineEquipEvent(3, "Уровень меньше нижней уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Level_Lo,
                    measChannel1);
                args.DefineEquipEvent(4, "Уровень больше верхней уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Level_Hi,
                    measChannel1);
            }
        }

        #endregion
    }
}
