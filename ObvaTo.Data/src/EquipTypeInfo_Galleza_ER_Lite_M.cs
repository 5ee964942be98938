/*
 * Describes one Galleza Modbus equipment type with a single measuring channel. The constructor
 * registers, in order, the equipment settings, the measured parameters, the "НС" event group and
 * the archive tables, each under a numeric parameter id. OnGetVersionGroup sorts version strings
 * into group 0 or 1. OnCheckEquipSettings uses that grouping to accept or reject the settings.
 * Setting responses are routed by parameter id into the settings info. The record layouts of the
 * archive tables and the meanings of the status-word bits are supplied through the OnDefineTable
 * and OnGetEquipEvents overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_ER_Lite_M
        : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// The constructor only declares metadata, but the order of its steps matters where a later
        /// call looks up an earlier one. The "НС" event group reads MeasureParams["НС"], so that
        /// parameter has to be defined before the group.
        /// </summary>
        internal EquipTypeInfo_Galleza_ER_Lite_M(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            #region EquipSettings //Equip settings.

            // Version is a List-type setting with two entries. They correspond to the two groups
            // that OnGetVersionGroup accepts: the 41.85 family is group 0 and 41.77 with a third
            // part of 20 or more is group 1.
            EquipSettingParam equipVersion = DefineSettings(new EquipSettingParam(69923, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)); // Equip version.
            equipVersion.values.Add("GALLEZA 41.85.00.00", "41.85.xx.xx");
            equipVersion.values.Add("GALLEZA 41.77.20.00", "41.77.20.xx");

            DefineSettings(new EquipSettingParam(69861, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String)); // Equip serial number.

            // The two checksum settings are read-only here. Their ids 69898 and 69899 are also
            // registered below as the measured parameters КС and КСПО, so the same device values
            // are available both as settings and as parameters.
            EquipSettingParam settingsCrc = DefineSettings(new EquipSettingParam(69898, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы")); // Чексумма базы конфигурационных параметров (кстати, соответствующий параметр тоже поддерживается).
            settingsCrc.ReadOnly = true;

            EquipSettingParam softwareCrc = DefineSettings(new EquipSettingParam(69899, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")); // Чексумма программного обеспечения.
            softwareCrc.ReadOnly = true;

            #endregion EquipSettings

            #region MeasureParams & MeasureChannels

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // Besides the current-time meaning, the time parameter carries SetDateTime, so it is
            // also tied to setting the device clock.
            this.DefineMeasureParam(new MeasureParam("Time", 69927, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime)); // Current time of equip.
            this.DefineMeasureParam(new MeasureParam("КС", 69898, CommonParamEnum.CrcSettings));  // Checksum settings.
            this.DefineMeasureParam(new MeasureParam("КСПО", 69899, CommonParamEnum.CrcSoftware));  // Checksum software.


            MeasureSystem measureSystem = new MeasureSystem(1, "ИС"); DefineMeasureSystem(measureSystem); // System 1.

            MeasureChannelGroup measureChannelGroup1 = new MeasureChannelGroup(); DefineMeasureChannelGroup(measureChannelGroup1); // Measure channel group.

            MeasureChannel measureChannel1 = new MeasureChannel(measureChannelGroup1, 1, string.Format("Канал {0}", 1), measureSystem, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill); DefineMeasureChannel(measureChannel1); // Channel 1.

            DefineMeasureParam(new MeasureParam(measureChannel1, "Vплюс", 69907, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume)); // Direct volume.
            DefineMeasureParam(new MeasureParam(measureChannel1, "Vминус", 69909, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume)); // Reverse volume.

            DefineMeasureParam(new MeasureParam(measureChannel1, "Gv", 69915, CommonParamEnum.ExpenseVolume)); // Current flow-rate.

            // Tнар and TНС have no parameter id of their own and are defined only by a common
            // group. Their values come from the archive fields of the same name in the time
            // tables.
            DefineMeasureParam(new MeasureParam(measureSystem, "Tнар", CommonParamGroupEnum.TimeWork)); // Work time.
            DefineMeasureParam(new MeasureParam(measureSystem, "TНС", CommonParamGroupEnum.TimeIdle)); // Idle time.
            // The status word is read in HexStringLowAtRight format. Its individual bits are named
            // in OnGetEquipEvents, which uses bit numbering as declared by
            // BitNumberStyleEnum.BitNumber.
            DefineMeasureParam(new MeasureParam(measureSystem, "НС", 69889, true, StatusWordFormatEnum.HexStringLowAtRight, CommonParamEnum.StatusWord)); // Failure status word.

            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber)); //An event group of НС.

            #endregion MeasureParams & MeasureChannels

            #region Tables

            // The three time-keyed archives (hourly, daily, monthly) keep 1440, 365 and 72 records
            // respectively. All three share one record layout in OnDefineTable.
            DefineTable(new TableInfo(69924, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 64)); // Часовые архивы.
            DefineTable(new TableInfo(69925, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 64)); // Суточные архивы.
            DefineTable(new TableInfo(69926, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 72, 64)); // Месячные архивы.
            // The three index-keyed journals have no archive period (ArchiveTypeEnum.None). 108398
            // and 108399 share a layout in OnDefineTable, while 108400 has its own.
            DefineTable(new TableInfo(108398, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000)); // Архив изменения параметров прибора.
            DefineTable(new TableInfo(108399, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 7000)); // Архив 70 (воздействие магнитом)
            DefineTable(new TableInfo(108400, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 7000)); // Архив 71 (максимальный расход)

            #endregion Tables
        }

        /// <summary>
        /// Тут определять версию оборудования, пользуясь утилитой GetVersionParts.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> vp;
            // A null result from GetVersionParts skips both checks and yields -1. For example,
            // parts 41,85,3 give group 0; parts 41,77,21 give group 1; parts 41,77,19 give -1.
            if ((vp = GetVersionParts(version, 3, 4)) != null)
            {
                // The 41.85 check accepts any third part. The 41.77 check additionally requires a
                // third part of at least 20.
                if (vp[0] == 41 && vp[1] == 85) return 0;
                if (vp[0] == 41 && vp[1] == 77 && vp[2] >= 20) return 1;
            }
            return -1;
        }

        /// <summary>
        /// Check equip settings on their full completeness.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Only the version is checked here. No other setting is required, so a recognised
            // version returns Ok even when the checksum values are still absent.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;  // Создаем переменную для возвращающего результата.

            if (this.OnGetVersionGroup(equipSettings.Version) == -1) // Если версия прибора не поддерживается ни одной из групп версий, то...
                result |= EquipSettingsCheckResultEnum.NoVersion; // ...значит у нас нет полного комплекта настроек

            return result; // Возвращаем результат.
        }

        /// <summary>
        /// Processing data by responses from equip to update equip settings fields.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed and only its first value is stored. Responses with ids not
            // listed in the switch are parsed but otherwise ignored.
            foreach (RequestDef response in responses)
            {
                ResponseData data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 69923: // Версия прибора.
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 69861: // Серийный номер прибора.
                        // The serial number goes into TempData rather than into the settings
                        // dictionary itself.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 69898: // Контрольная сумма базы конфигурационных параметров прибора.
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = data.Values[0];
                        break;
                    case 69899: // Контрольная сумма программного обеспечения прибора.
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// OnDefineTable event handler.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // In the three time archives the RealDeviceDataType sizes and positions tile one
            // record without gaps. Time takes 4 bytes at 0, the volumes 8 bytes at 4 and 12, the
            // times 4 bytes at 20 and 24, the status word 2 bytes at 28, and the CRC 2 bytes at
            // 30, giving 32 bytes in total.
            switch (args.Table.ParamId) // В зависимости от параметра таблицы, ...
            {
                case 69924: // Часовые архивы.
                case 69925: // Суточные архивы.
                case 69926: // Месячные архивы.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0))); // Time.
                    // The two volumes are registered through DefineMakeDelta with an extra numeric
                    // argument. The two time fields below use DefineMakeTotal instead.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), 2000000000);  // Direct volume.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), 2000000000); // Reverse volume.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 20))); // Work time.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 24))); // Idle time.
                    // The status word is defined as an event pair, which links this field to the
                    // "НС" parameter and its event group. Its 2-byte raw value is exposed as
                    // UInt16.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(short), 2, 28))); // Failure status word.
                    args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 30))); // CRC16.
                    break;
                // Both journals use the same layout. Index has no device data type, Tнар is at 0,
                // the parameter id at 4 and the last value at 6, giving 10 bytes. НазвПарам has a
                // string device type with no size or position. ЗначПосл is read as a uint but
                // exposed as a string.
                case 108398: // Архив изменений конфигурационной базы.
                case 108399: // Архив воздействия магнитом.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int)))); // Порядковый номер записи.
                    args.Fields.Add(new TableFieldInfo("Tнар", new TableFieldDataType(typeof(uint)), new RealDeviceDataType(typeof(uint), 4, 0)));
                    args.Fields.Add(new TableFieldInfo("ИдентПарам", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 4)));
                    args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(string))));
                    args.Fields.Add(new TableFieldInfo("ЗначПосл", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(uint), 4, 6)));
                    break;
                // This journal replaces Tнар with Time at 0 and adds ЗначДо at 6 before ЗначПосл
                // at 10, giving 14 bytes. Both values are read as uint and exposed as strings.
                case 108400: // Архив максимального расхода.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int)))); // Порядковый номер записи.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0))); // Time.
                    args.Fields.Add(new TableFieldInfo("ИдентПарам", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 4)));
                    args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(string))));
                    args.Fields.Add(new TableFieldInfo("ЗначДо", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(uint), 4, 6)));
                    args.Fields.Add(new TableFieldInfo("ЗначПосл", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(uint), 4, 10)));
                    break;

            }
        }

        /// <summary>
        /// OnGetEquipEvents event handler.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The constructor defines only one event group, named "НС", and this prefix test
            // matches it.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // First does not throw here because the constructor always defines channel number
                // 1.
                MeasureChannel measureChannel1 = this.MeasureChannels.First(it => it.Number == 1); // Получаем первый (и, кстати, всегда единственный) канал.

                // Each call gives one status-word bit, 0 through 11, its text. No bit is given a
                // common event meaning in this method.
                args.DefineEquipEvent(0, "Пустая труба");
                args.DefineEquipEvent(1, "Ошибка памяти");
                args.DefineEquipEvent(2, "Ошибка выхода 1");
                args.DefineEquipEvent(3, "Ошибка выхода 2");
                args.DefineEquipEvent(4, "Устойчивый зашкал");
                args.DefineEquipEvent(5, "Превышение максимального расхода");
                args.DefineEquipEvent(6, "Аппаратная неисправность (некорректная опора)");
                args.DefineEquipEvent(7, "Разрушение базы параметров");
                args.DefineEquipEvent(8, "Низкое напряжение питания");
                args.DefineEquipEvent(9, "Нет нулевого потенциала");
                args.DefineEquipEvent(10, "Воздействие магнитом");
                args.DefineEquipEvent(11, "Загрязнение электродов");
            }
        }
    }
}
