/*
 * Describes a four-channel metering device over Modbus. The constructor registers settings, one
 * measure system shared by four measurement channels, per-channel parameters with status-word
 * event groups, and ten archive tables. The overridden hooks then build each table's field list
 * from its id, remap raw status words to event bits, name those events, fill EquipSettingsInfo
 * from device responses and check the result. Parameter names carry the channel number as a
 * suffix, for example "P_3", and the hooks rely on that naming to find parameters and channels
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Логика работы с прибором ИРВИС-РС4
    /// </summary>
    public sealed class EquipTypeInfo_Irvis_RS_4 : EquipTypeInfoModbus
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal EquipTypeInfo_Irvis_RS_4(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = Data.EquipTypeCapabilityEnum.Params | Data.EquipTypeCapabilityEnum.Archives;
            DefaultPassword = "0x0000";

            #region Параметры

            // Version is read-only; OnProcessEquipSettingResponses fills it from the response with
            // id 157000.
            this.DefineSettings(new EquipSettingParam(157000, EquipSettingParamPurposeEnum.All, null, "Version",
                "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            this.DefineSettings(new EquipSettingParam(157001, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                "Заводской номер прибора"));

            // UnitCode1 reuses id 157004, the same id as the ContractTime measured parameter.
            this.DefineSettings(new EquipSettingParam(157004, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
            // UnitCode2 is defined with id 0, but OnProcessEquipSettingResponses fills it from id
            // 157046; its list allows "1" to "4", with "1" as the default.
            EquipSettingParam IrvisUnitCode2 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode2",
                "Количество каналов", EquipSettingParamValueTypeEnum.List));
            IrvisUnitCode2.values.Add("1", "1");
            IrvisUnitCode2.values.Add("2", "2");
            IrvisUnitCode2.values.Add("3", "3");
            IrvisUnitCode2.values.Add("4", "4");
            IrvisUnitCode2.DefaultValue = "1";

            #endregion

            this.SchemeSystemType = SchemeSystemTypeEnum.GS;

            // The single measure system with number 1 is passed to all four channels created
            // below.
            var msEIS = new MeasureSystem(1, "ИС");
            this.DefineMeasureSystem(msEIS);
            // Each id array holds one entry per channel, so channel N uses element N-1; for
            // example, channel 2 reads events from 157022 and program flags from 157023.
            int[] IrvisRS_4_Event = { 157011, 157022, 157033, 157044 };
            int[] IrvisRS_4_Program = { 157012, 157023, 157034, 157045 };
            #region Измеряемые данные

            #region Общие параметры
            DefineMeasureParam(new MeasureParam("Time", 157002, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 157004, CommonParamEnum.ContractTime));
            #endregion

            #region Измерительные каналы
            int[] IrvisRS_4_Tработы = { 157003, 157014, 157025, 157036 };
            int[] IrvisRS_4_Vст = { 157005, 157016, 157027, 157038 };
            int[] IrvisRS_4_Qст = { 157006, 157017, 157028, 157039 };
            int[] IrvisRS_4_P = { 157007, 157018, 157029, 157040 };
            int[] IrvisRS_4_T = { 157008, 157019, 157030, 157041 };
            var IrvisRS_4_group = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(IrvisRS_4_group);
            // Each pass creates one channel in the shared group together with its parameters,
            // named with the channel number as a suffix, for example "Qну_2"; OnDefineTable and
            // OnGetEquipEvents look these names up later.
            for (int channelNumber = 1; channelNumber <= 4; channelNumber++)
            {
                var CT = new MeasureChannel(IrvisRS_4_group, channelNumber, string.Format("Канал {0}", channelNumber), msEIS, SchemeChannelTypeEnum.GS);
                this.DefineMeasureChannel(CT);
                DefineMeasureParam(new MeasureParam(CT, string.Format("Tраб_{0}", channelNumber), IrvisRS_4_Tработы[channelNumber - 1], CommonParamEnum.TimeWorkChannel));
                DefineMeasureParam(new MeasureParam(CT, string.Format("Vну_{0}", channelNumber), IrvisRS_4_Vст[channelNumber - 1], CommonParamEnum.VolumeStandartGas));
                DefineMeasureParam(new MeasureParam(CT, string.Format("Qну_{0}", channelNumber), IrvisRS_4_Qст[channelNumber - 1], CommonParamEnum.ExpenseVolumeStandart));
                // Vраб and Qраб are defined without a parameter id, unlike the other channel
                // parameters.
                DefineMeasureParam(new MeasureParam(CT, string.Format("Vраб_{0}", channelNumber), CommonParamEnum.VolumeWorkGas));
                DefineMeasureParam(new MeasureParam(CT, string.Format("Qраб_{0}", channelNumber), CommonParamEnum.ExpenseVolumeWork));
                DefineMeasureParam(new MeasureParam(CT, string.Format("P_{0}", channelNumber), IrvisRS_4_P[channelNumber - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(CT, string.Format("t_{0}", channelNumber), IrvisRS_4_T[channelNumber - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(CT, "Fl_a_" + channelNumber.ToString(), IrvisRS_4_Event[channelNumber - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
                // The event group is defined right after its status-word parameter, because it
                // fetches that parameter from MeasureParams by name, and MeasureParams must
                // already contain it.
                DefineEquipEventGroup(MeasureParams["Fl_a_" + channelNumber.ToString()], new EquipEventGroup("Fl_a_" + channelNumber.ToString(), BitNumberStyleEnum.BitNumber));
                // The Fl_b_ groups are the ones whose current values OnGetEquipGroupValues remaps.
                DefineMeasureParam(new MeasureParam(CT, "Fl_b_" + channelNumber.ToString(), IrvisRS_4_Program[channelNumber - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWordChannel));
                DefineEquipEventGroup(MeasureParams["Fl_b_" + channelNumber.ToString()], new EquipEventGroup("Fl_b_" + channelNumber.ToString(), BitNumberStyleEnum.BitNumber));
            }

            #endregion

            // Ids 157047 to 157050 are hour tables and 157051 to 157054 are day tables, one per
            // channel 1 to 4. Ids 157059 and 157060, whose third argument is true, are hour and
            // day tables whose fields OnDefineTable builds for all four channels.
            DefineTable(new TableInfo(157047, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400));
            DefineTable(new TableInfo(157048, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400));
            DefineTable(new TableInfo(157049, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400));
            DefineTable(new TableInfo(157050, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400));
            DefineTable(new TableInfo(157051, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1200));
            DefineTable(new TableInfo(157052, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1200));
            DefineTable(new TableInfo(157053, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1200));
            DefineTable(new TableInfo(157054, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1200));
            DefineTable(new TableInfo(157059, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2400));
            DefineTable(new TableInfo(157060, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1200));

            #endregion
        }

        /// <summary>
        /// Обработать настройки
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                // Only the first parsed value of each response is used; ids without a case fall
                // into the default branch and are skipped.
                ResponseData responseData = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 157000:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 157001:
                        // The serial number goes to TempData, not to a named setting, so
                        // OnCheckEquipSettings does not look at it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 157004:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 157046:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Получить версию ПО
        /// </summary>
        /// <returns></returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the stored Version text unchanged.
            return equipSettingsInfo.Version;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            bool prob = true;

            // Flags are OR-ed, so the result can carry NoVersion and NoSettings together.
            EquipSettingsCheckResultEnum ret = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                ret |= EquipSettingsCheckResultEnum.NoVersion;
            }

            for (int i = 1; i <= 2; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    prob = false;
                }
            }
            // The value at index 1 must be 0 to 23 inclusive; 24 or any negative value marks
            // NoSettings.
            if (equipSettings[1] < 0 || equipSettings[1] > 23)
            {
                prob = false;
            }
            if (prob == false)
            {
                ret |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return ret;
        }

        protected override int OnGetVersionGroup(string version)
        {
            // Any non-blank version counts as group 0; a null, empty or whitespace version gives
            // -1, which OnCheckEquipSettings reports as NoVersion.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            return 0;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int channelNumber;
            switch (args.Table.ParamId)
            {
                case 157047:
                case 157048:
                case 157049:
                case 157050:
                case 157051:
                case 157052:
                case 157053:
                case 157054:
                    // The inner switch maps each single-channel table to its channel: 157047 and
                    // 157051 to 1, 157048 and 157052 to 2, 157049 and 157053 to 3, and 157050 and
                    // 157054 to 4. The outer cases guarantee that one of these always matches, so
                    // channelNumber never stays 0.
                    channelNumber = 0;
                    switch (args.Table.ParamId)
                    {
                        case 157047:
                        case 157051:
                            channelNumber = 1;
                            break;
                        case 157048:
                        case 157052:
                            channelNumber = 2;
                            break;
                        case 157049:
                        case 157053:
                            channelNumber = 3;
                            break;
                        case 157050:
                        case 157054:
                            channelNumber = 4;
                            break;
                    }

                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 5, 0)));
                    // Working time and both volumes are registered through DefineMakeDelta with
                    // ZeroValue_UInt32 instead of being added to Fields directly; for table 157049
                    // the names become "Tраб_3", "Vну_3" and "Vраб_3".
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tраб_" + channelNumber], "Tраб_" + channelNumber, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 5)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Vну_" + channelNumber], "Vну_" + channelNumber, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 9)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Vраб_" + channelNumber], "Vраб_" + channelNumber, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 13)), ZeroValue_UInt32);
                    // Hour tables 157047 to 157050 give flow rates in cubic metres per hour, and
                    // day tables 157051 to 157054 give them in cubic metres per day; the device
                    // field descriptions are the same in both.
                    if (args.Table.ParamId == 157047 || args.Table.ParamId == 157048 || args.Table.ParamId == 157049 || args.Table.ParamId == 157050)
                    {
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qну_" + channelNumber], "Qну_" + channelNumber, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 17)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qраб_" + channelNumber], "Qраб_" + channelNumber, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 21)));
                    }
                    else
                    {
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qну_" + channelNumber], "Qну_" + channelNumber, MeasureUnitTypeEnum.MeterCubicDay, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 17)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qраб_" + channelNumber], "Qраб_" + channelNumber, MeasureUnitTypeEnum.MeterCubicDay, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 21)));
                    }
                    // Pressure and temperature are read as float, in kilopascals and degrees
                    // Celsius.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P_" + channelNumber], "P_" + channelNumber, MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 25)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t_" + channelNumber], "t_" + channelNumber, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 29)));
                    break;
                case 157059:
                case 157060:
                    // The multi-channel tables start with one Time field and then repeat the seven
                    // per-channel fields for channels 1 to 4 in order; table 157059 uses hourly
                    // flow units and table 157060 uses daily ones.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 5, 0)));
                    for (channelNumber = 1; channelNumber <= 4; channelNumber++)
                    {
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_" + channelNumber], "Tраб_" + channelNumber, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 5)), ZeroValue_UInt32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vну_" + channelNumber], "Vну_" + channelNumber, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 9)), ZeroValue_UInt32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vраб_" + channelNumber], "Vраб_" + channelNumber, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 13)), ZeroValue_UInt32);
                        if (args.Table.ParamId == 157059)
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Qну_" + channelNumber], "Qну_" + channelNumber, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 17)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Qраб_" + channelNumber], "Qраб_" + channelNumber, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 21)));
                        }
                        else
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Qну_" + channelNumber], "Qну_" + channelNumber, MeasureUnitTypeEnum.MeterCubicDay, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 17)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Qраб_" + channelNumber], "Qраб_" + channelNumber, MeasureUnitTypeEnum.MeterCubicDay, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 21)));
                        }
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P_" + channelNumber], "P_" + channelNumber, MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 25)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t_" + channelNumber], "t_" + channelNumber, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 29)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Every table of this device reports row times as StartNextInterval, whatever tableInfo
        /// holds.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            object irvisProgramByteOrignal;
            // Only current values that convert to UInt16 are remapped; archive values, failed
            // conversions and groups whose names do not start with "Fl_b_" return null.
            if (isCurrentValue && MeasureValue.TryConvertDataType(val, DataTypeInfo.UInt16, out irvisProgramByteOrignal) && irvisProgramByteOrignal is UInt16)
            {
                UInt16 irvisProgramByte = (UInt16)irvisProgramByteOrignal;
                if (equipEventGroup.Name.StartsWith("Fl_b_"))
                {
                    // When bits 0 and 1 are both set, they are replaced by bit 11; when bits 2 and
                    // 3 are both set, they are replaced by bit 12. OnGetEquipEvents names these
                    // bits "FQ выше допуска" and "Нет расхода". Example: 0x000F becomes 0x1800
                    // (6144), while 0x0005 has no full pair and is kept as it is.
                    if ((irvisProgramByte & 3) == 3) //1+2
                    {
                        irvisProgramByte |= 1 << 11;
                        // UInt16.MaxValue - 3 is 0xFFFC, a mask that clears only bits 0 and 1; the
                        // next block uses 0xFFF3 to clear bits 2 and 3.
                        irvisProgramByte &= UInt16.MaxValue - ((1 << 0) + (1 << 1));
                    }
                    if ((irvisProgramByte & 12) == 12) //4+8
                    {
                        irvisProgramByte |= 1 << 12;
                        irvisProgramByte &= UInt16.MaxValue - ((1 << 2) + (1 << 3));
                    }
                    // BitConverter splits the 16-bit value into its two bytes, which are wrapped
                    // as a bit array for the event group.
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(irvisProgramByte))));
                }
            }
            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The Fl_a_ groups of every channel get the same three events, and only the shutdown
            // at bit 0 is given a common meaning, with no channel attached.
            if (args.EquipEventGroup.Name.StartsWith("Fl_a_"))
            {
                args.DefineEquipEvent(0, "Выключение питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(1, "Изменение даты/времени");
                args.DefineEquipEvent(2, "Отказ часов");
            }
            else
            {
                if (args.EquipEventGroup.Name.StartsWith("Fl_b_"))
                {
                    // The channel number is the suffix after "Fl_b_", so "Fl_b_3" gives channel 3.
                    // First throws if no channel has that number; the constructor defines channels
                    // 1 to 4 to match the groups.
                    MeasureChannel params3Ch = this.MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, "Fl_b_".Length)));
                    // Events with a common meaning are bound to that channel, so the same bit in
                    // different channels' groups maps to different channels.
                    args.DefineEquipEvent(0, "Q ниже допуска").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, params3Ch);
                    args.DefineEquipEvent(1, "Q выше допуска").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, params3Ch);
                    args.DefineEquipEvent(2, "Вода в датчике Q");
                    args.DefineEquipEvent(3, "Отказ датчика Q").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, params3Ch);
                    args.DefineEquipEvent(4, "Плохой сигнал Q");
                    args.DefineEquipEvent(5, "Анализ сигнала Q");
                    args.DefineEquipEvent(6, "T вне допуска").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, params3Ch);
                    args.DefineEquipEvent(7, "P вне допуска").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, params3Ch);
                    args.DefineEquipEvent(8, "Нет данных");
                    args.DefineEquipEvent(9, "Запись в архив констант");
                    args.DefineEquipEvent(10, "Копия флага «Учет газа при плохом сигнале»");
                    args.DefineEquipEvent(11, "FQ выше допуска");
                    args.DefineEquipEvent(12, "Нет расхода");
                }
            }
        }
    }
}
