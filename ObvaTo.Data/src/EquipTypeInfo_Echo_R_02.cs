/*
 * Describes a single-channel device type to the data layer and converts its answers and archive
 * rows into readable values. The constructor registers the settings, the error and run-time
 * parameters on the measure system, one volume channel and three archive tables. Settings read
 * from the device drive the version check, the settings check and volume scaling.
 * OnMakePresentRowBegin scales every row's volume by the multiplier read as UnitCode2. Error
 * status words are reduced to one bit each, matching the event names in OnGetEquipEvents.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using System.Linq;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Echo_R_02 : EquipTypeInfo_Signur_Base
    {       
        internal EquipTypeInfo_Echo_R_02(EquipTypeInfoSettings settings)
            : base(settings)
        {
            EquipSettingParam param159000 = new EquipSettingParam(159000, EquipSettingParamPurposeEnum.All, null, "Version", "Тип устройства", EquipSettingParamValueTypeEnum.List);
            // The list holds only the key "1", which is the one version OnGetVersionGroup accepts.
            param159000.values.Add("1", "ЭХО-Р-02");
            DefineSettings(param159000);

            EquipSettingParam param159001 = DefineSettings(new EquipSettingParam(159001, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Программная версия", EquipSettingParamValueTypeEnum.String));
            param159001.ReadOnly = true;

            // UnitCode2 is the exponent used by OnMakePresentRowBegin to scale volumes.
            // OnCheckEquipSettings reports NoSettings while it is null.
            EquipSettingParam param159006 = DefineSettings(new EquipSettingParam(159006, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Множитель объема", EquipSettingParamValueTypeEnum.String));
            param159006.ReadOnly = true;

            EquipSettingParam param159002 = DefineSettings(new EquipSettingParam(159002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

            SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            MeasureSystem ms1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms1);

            DefineMeasureParam(new MeasureParam("Time", 159018, CommonParamEnum.DateTime));
            // The status and run-time parameters belong to the measure system rather than a
            // channel. The event group is therefore the single name "Ошибки".
            DefineMeasureParam(new MeasureParam(ms1, "Ошибки", 159008, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ms1, "Наработка", 159007, CommonParamGroupEnum.TimeWork));
            DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

            MeasureChannelGroup mcg1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg1);
            MeasureChannel channel = new MeasureChannel(mcg1, 1, String.Format("Канал 1"), ms1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(channel);
            // OnDefineTable and OnMakePresentRowBegin look this parameter up by the exact name
            // "Объем".
            DefineMeasureParam(new MeasureParam(channel, $"Объем", 159005, CommonParamEnum.Volume));

            // Each ParamId here needs a matching case in OnDefineTable.
            TableInfo table159020 = DefineTable(new TableInfo(159020, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2500)); //часовые данные
            TableInfo table159021 = DefineTable(new TableInfo(159021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2200)); //суточные данные
            TableInfo table159022 = DefineTable(new TableInfo(159022, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99)); //попытка нештатного завершения коммуникаций
        }

        #region Настройки
        /// <summary>
        /// Метод, в котором происходит разбор ответов от прибора. 
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Only Values[0] of each response is stored. Unknown ParamIds are skipped.
            foreach (RequestDef request in responses)
            {
                ResponseData rd = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 159000:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 159001:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
                        break;
                    case 159006:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0];
                        break;
                    case 159002:
                        // The serial number is kept in TempData, outside the settings that
                        // OnCheckEquipSettings inspects.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                }
            }
        }

        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["UnitCode1"];
        }

        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            // Only "1" maps to group 0. Anything else, including null or whitespace, gives -1.
            if (version == "1")
            {
                return 0;
            }
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Both UnitCode1 and UnitCode2 must have been read. Without UnitCode2, volumes could
            // not be scaled correctly.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        #endregion

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 159020://часовые данные
                    // The hourly and daily Time device types differ only in their second argument,
                    // 4 for hourly and 3 for daily.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 4)));
                    // Every table carries one volume field named "Объем", the field
                    // OnMakePresentRowBegin scales.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    break;
                case 159021://суточные данные
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 3, 4)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0)), ZeroValue_UInt32);
                    break;
                case 159022://попытка нештатного завершения коммуникаций
                    // Index has no device type, while the two time fields read device data.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(Int32))));
                    args.Fields.Add(new TableFieldInfo("Начало", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 5, 0)));
                    args.Fields.Add(new TableFieldInfo("Окончание", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 5, 0)));
                    break;
            }
        }

        /// <summary>
        /// Unlike the two-channel type, this method takes no Pu byte from the row. It uses the
        /// device-wide UnitCode2 setting instead.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            //домножение результатов на р (10 в степени минус 3)
            if (args.Fields["Объем"].Value != null)
            {
                int unitCode2 = 0;
                // If TryParse fails, unitCode2 stays 0. The factor is then 0.001.
                Int32.TryParse(args.EquipSettings["UnitCode2"], out unitCode2);
                // For example, UnitCode2 = "2" gives 10^-1, so a raw 5000 becomes 500. UnitCode2 =
                // "3" leaves values as they are.
                double scale = Math.Pow(10, unitCode2 - 3);
                args.Fields["Объем"].Value = Convert.ToString(Convert.ToDouble(args.Fields["Объем"].Value) * scale);
            }
        }

        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Only current UInt16 values are decoded. A zero word, archive values and other types
            // return null.
            if (isCurrentValue && val is UInt16)
            {
                ushort v = (ushort)val;

                if (v > 0 && equipEventGroup.Name == "Ошибки")
                {
                    // Codes 1–5 map to bit 0, 6–11 to bit 1, and 12–15 to bits 2–5. For example,
                    // code 13 becomes 8, which sets bit 3 ("Температура вне диапазона"). Codes
                    // above 15 keep their raw bits.
                    if (v >= 1 && v <= 5) { v = 1; }
                    else if (v >= 6 && v <= 11) { v = 2; }
                    else if (v == 12) { v = 4; }
                    else if (v == 13) { v = 8; }
                    else if (v == 14) { v = 16; }
                    else if (v == 15) { v = 32; }

                    // The two bytes from BitConverter form a 16-bit array whose bit indexes match
                    // the event indexes below.
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new System.Collections.BitArray(BitConverter.GetBytes(v))));
                }
            }

            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The exact name is compared, since this device has only one error group.
            if (args.EquipEventGroup.Name == "Ошибки")
            {
                args.DefineEquipEvent(0, "Ошибка памяти");
                args.DefineEquipEvent(1, "Ошибка таймера");
                args.DefineEquipEvent(2, "Не установлены часы");
                args.DefineEquipEvent(3, "Температура вне диапазона");
                args.DefineEquipEvent(4, "Нет эхо-сигнала");
                args.DefineEquipEvent(5, "Переполнение");
            }
        }
    }
}
