/*
 * Describes one device type with two measurement channels to the data layer, and turns the
 * device's answers and archive rows into readable values. The constructor registers every setting,
 * channel parameter, event group and archive table; later callbacks refer to them by name or
 * ParamId. Read settings feed the version check, the settings check and the software version.
 * OnDefineTable gives each archive table its field layout, and OnMakePresentRowBegin then scales
 * the raw volume in each row by its channel's Pu byte. Error status words are reduced to one bit
 * each, and those bit numbers match the event names in OnGetEquipEvents.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using System.Linq;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Akron_02_2 : EquipTypeInfo_Signur_Base
    {       
        internal EquipTypeInfo_Akron_02_2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The list holds only the key "5". OnGetVersionGroup accepts only that key, so any
            // entry added here must also be handled there.
            EquipSettingParam param161000 = new EquipSettingParam(161000, EquipSettingParamPurposeEnum.All, null, "Version", "Тип устройства", EquipSettingParamValueTypeEnum.List);
            param161000.values.Add("5", "АКРОН-02-2");
            DefineSettings(param161000);

            // This value is what OnGetSoftwareVersion returns. OnCheckEquipSettings reports
            // NoSettings while it is null.
            EquipSettingParam param161001 = DefineSettings(new EquipSettingParam(161001, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Программная версия", EquipSettingParamValueTypeEnum.String));
            param161001.ReadOnly = true;

            EquipSettingParam param161002 = DefineSettings(new EquipSettingParam(161002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

            SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // These arrays are indexed by ch_i - 1, so channel 1 uses 161005/161008/161007 and
            // channel 2 uses 161014/161017/161016. Each array needs one entry per channel in the
            // loop below.
            int[] volume_ParamIds = new int[] { 161005, 161014 };
            int[] status_ParamIds = new int[] { 161008, 161017 };
            int[] time_ParamIds = new int[] { 161007, 161016 };

            MeasureSystem ms1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms1);

            DefineMeasureParam(new MeasureParam("Time", 161030, CommonParamEnum.DateTime));

            MeasureChannelGroup mcg1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg1);

            // The parameter names carry the channel suffix. OnDefineTable and
            // OnMakePresentRowBegin look up "Объем_N", and OnGetEquipEvents parses N back out of
            // "Ошибки_N".
            for (int ch_i = 1; ch_i <= 2; ch_i++)
            {
                MeasureChannel channel = new MeasureChannel(mcg1, ch_i, String.Format("Канал {0}", ch_i), ms1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(channel);
                DefineMeasureParam(new MeasureParam(channel, $"Объем_{ch_i}", volume_ParamIds[ch_i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(channel, $"Наработка_{ch_i}", time_ParamIds[ch_i - 1], CommonParamEnum.TimeWorkChannel));
                DefineMeasureParam(new MeasureParam(channel, $"Ошибки_{ch_i}", status_ParamIds[ch_i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
                // This must follow the DefineMeasureParam call above, because it reads the status
                // parameter back out of MeasureParams by name.
                DefineEquipEventGroup(MeasureParams[$"Ошибки_{ch_i}"], new EquipEventGroup($"Ошибки_{ch_i}", BitNumberStyleEnum.BitNumber));
            }

            // Each ParamId defined here needs a matching case in OnDefineTable, or the table gets
            // no fields. Tables 161049/161050 hold both channels, and 161043 to 161046 hold one
            // channel each.
            TableInfo table161049 = DefineTable(new TableInfo(161049, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1896)); //часовые данные Канала 1,2
            TableInfo table161050 = DefineTable(new TableInfo(161050, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2200)); //суточные данные Канала 1,2
            TableInfo table161043 = DefineTable(new TableInfo(161043, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1896)); //часовые данные Канала 1
            TableInfo table161044 = DefineTable(new TableInfo(161044, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 2200)); //суточные данные Канала 1
            TableInfo table161045 = DefineTable(new TableInfo(161045, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1896)); //часовые данные Канала 2
            TableInfo table161046 = DefineTable(new TableInfo(161046, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 2200)); //суточные данные Канала 2
            // This table is keyed by index rather than time, and its field layout is built in the
            // 161047 case of OnDefineTable.
            TableInfo table161047 = DefineTable(new TableInfo(161047, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99)); //попытка нештатного завершения коммуникаций
        }

        #region Настройки
        /// <summary>
        /// Метод, в котором происходит разбор ответов от прибора. 
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Only the first parsed value of each response is kept. Responses whose ParamId
            // matches no case are ignored.
            foreach (RequestDef request in responses)
            {
                ResponseData rd = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 161000:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 161001:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
                        break;
                    case 161002:
                        // The serial number goes into TempData, not the settings dictionary, so
                        // OnCheckEquipSettings never sees it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                }
            }
        }

        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // This returns null until a 161001 response has been processed.
            return equipSettingsInfo["UnitCode1"];
        }

        #endregion


        /// <summary>
        /// Fields are added in the order the device lays out a record. A table ParamId with no case
        /// here gets no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 161043://часовые данные Канала 1
                    // The hourly and daily layouts differ only in the second argument of the Time
                    // device type: 4 for hourly tables and 3 for daily ones.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 5)));
                    // The volume is defined through DefineMakeDelta with ZeroValue_UInt32. The Pu
                    // byte that follows it is the exponent used by OnMakePresentRowBegin, which
                    // finds it by the exact name "Pu_1" or "Pu_2".
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_1"], "Объем_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu_1", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    break;
                case 161045://часовые данные Канала 2
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 5)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_2"], "Объем_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu_2", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    break;
                case 161044://суточные данные Канала 1
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 3, 5)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_1"], "Объем_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu_1", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    break;
                case 161046://суточные данные Канала 2
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 3, 5)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_2"], "Объем_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu_2", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    break;
                // The combined table repeats each channel's volume and Pu pair, channel 1 first,
                // with the same device types as the single-channel tables.
                case 161049://часовые данные Канала 1,2
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 5)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_1"], "Объем_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu_1", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_2"], "Объем_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu_2", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    break;
                case 161050://суточные данные Канала 1,2
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 3, 5)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_1"], "Объем_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu_1", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем_2"], "Объем_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu_2", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    break;
                case 161047://попытка нештатного завершения коммуникаций
                    // Index has no device type, unlike the two time fields after it.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(Int32))));
                    args.Fields.Add(new TableFieldInfo("Начало", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 5, 0)));
                    args.Fields.Add(new TableFieldInfo("Окончание", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 5, 0)));
                    break;
            }
        }

        /// <summary>
        /// This callback runs once per row and rewrites the volume strings in place before the row
        /// is presented.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            //домножение результатов на р (10 в степени минус 3)
            if (args.Table != null)
            {
                // Only fields with both a device type and StoreNatural set are candidates. Of
                // these, only the fields named Объем_1 and Объем_2 are changed.
                IEnumerable<PresentField> pully = from f in args.Fields where f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null select f.Value;

                int pu_scale = 0;
                foreach (PresentField field in pully)
                {
                    if (field.Field.Name == "Объем_1")
                    {
                        if (field.Value != null)
                        {
                            // The scale is 10^(Pu - 3). For example, Pu = 0 gives a factor of
                            // 0.001, so a raw 12345 becomes 12.345, and Pu = 3 leaves the value
                            // unchanged.
                            pu_scale = Convert.ToInt32(args.Fields["Pu_1"].Value);
                            double scale = Math.Pow(10, pu_scale - 3);
                            field.Value = Convert.ToString(Convert.ToDouble(field.Value) * scale);
                        }
                    }
                    else if (field.Field.Name == "Объем_2")
                    {
                        if (field.Value != null)
                        {
                            // Channel 2 uses its own Pu_2 byte from the same row, so the two
                            // channels of a combined table can scale differently.
                            pu_scale = Convert.ToInt32(args.Fields["Pu_2"].Value);
                            double scale = Math.Pow(10, pu_scale - 3);
                            field.Value = Convert.ToString(Convert.ToDouble(field.Value) * scale);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Only "5" maps to group 0. Null, whitespace or any other string gives -1, which callers
        /// treat as unknown.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            if (version == "5")
            {
                return 0;
            }
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Each check ORs its own flag into the result, so one call can report both NoVersion
            // and NoSettings.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            if (equipSettings["UnitCode1"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Only current values that arrive boxed as UInt16 are decoded. Archive values, other
            // types and a zero word all fall through to null.
            if (isCurrentValue && val is UInt16)
            {
                ushort v = (ushort) val;

                // StartsWith lets this single check serve both groups, "Ошибки_1" and "Ошибки_2".
                if (v > 0 && equipEventGroup.Name.StartsWith("Ошибки"))
                {
                    // Each error code is turned into a single bit. Codes 1–5 become bit 0, 6–11
                    // become bit 1, and 12–15 become bits 2–5. For example, code 7 becomes 2,
                    // which sets bit 1 ("Ошибка таймера"). Codes above 15 are not remapped and
                    // keep their raw bit pattern.
                    if (v >= 1 && v <= 5) { v = 1; }
                    else if (v >= 6 && v <= 11) { v = 2; }
                    else if (v == 12) { v = 4; }
                    else if (v == 13) { v = 8; }
                    else if (v == 14) { v = 16; }
                    else if (v == 15) { v = 32; }

                    // BitConverter gives two bytes, so the BitArray has 16 bits. Bit i lines up
                    // with event index i in OnGetEquipEvents.
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new System.Collections.BitArray(BitConverter.GetBytes(v))));
                }
            }

            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("Ошибки"))
            {
                // Remove(0, 7) drops the seven characters of "Ошибки_" and parses what is left as
                // the channel number, so "Ошибки_2" finds channel 2. A name without a numeric
                // suffix makes this line throw.
                MeasureChannel channel = MeasureChannels.First((it) => it.Number == Int32.Parse(args.EquipEventGroup.Name.Remove(0, 7)));

                // Event indexes 0–5 must match the bit positions produced by
                // OnGetEquipGroupValues.
                args.DefineEquipEvent(0, "Ошибка памяти");
                args.DefineEquipEvent(1, "Ошибка таймера");
                args.DefineEquipEvent(2, "Не установлены часы");
                args.DefineEquipEvent(3, "Нет связи с ТDС");
                args.DefineEquipEvent(4, "Дефект питания");
                args.DefineEquipEvent(5, "Q > Qmax");
            }
        }
    }
}
