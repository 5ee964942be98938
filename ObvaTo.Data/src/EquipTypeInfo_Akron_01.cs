/*
 * Describes one device type to the generic equipment layer: its settings, a single water measuring
 * system, one volume channel, three archive tables and an error status word. The constructor
 * registers all of these by numeric id. The overrides then fill in the details when the base class
 * asks for them. Setting responses are copied into settings keys, which the version and settings
 * checks then read. OnDefineTable gives each archive its field layout, and OnMakePresentRowBegin
 * scales the volume using the Pu field that the layout stores next to it. The raw error code is
 * turned into a single bit, and OnGetEquipEvents names that bit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Akron_01 : EquipTypeInfo_Signur_Base
    {
        internal EquipTypeInfo_Akron_01(EquipTypeInfoSettings settings)
           : base(settings)
        {
            // Version is a list with a single entry, "0". OnGetVersionGroup accepts only that key,
            // so any other value read from the device makes OnCheckEquipSettings report NoVersion.
            DefineSettings(new EquipSettingParam(151000, EquipSettingParamPurposeEnum.All, null, "Version", "Тип устройства", EquipSettingParamValueTypeEnum.List)).values.Add("0", "АКРОН-01");
            // UnitCode2 is read-only and serves as the software version: OnGetSoftwareVersion
            // returns it, and OnCheckEquipSettings reports NoSettings while it is null.
            DefineSettings(new EquipSettingParam(151001, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Программная версия") { ReadOnly = true });
            DefineSettings(new EquipSettingParam(151002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
            var measureSystemIS = new MeasureSystem(1, "ИС"); DefineMeasureSystem(measureSystemIS);
            DefineMeasureParam(new MeasureParam("Time", 151021, CommonParamEnum.DateTime));
            // The event group defined below is attached to this status parameter by its name
            // "Ошибки". OnGetEquipGroupValues and OnGetEquipEvents both test that same name, so
            // all of them must be renamed together.
            DefineMeasureParam(new MeasureParam(measureSystemIS, "Ошибки", 151008, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemIS, "Наработка", 151007, CommonParamGroupEnum.TimeWork));
            DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

            #region Channels
            MeasureChannelGroup channelGroup = new MeasureChannelGroup(); DefineMeasureChannelGroup(channelGroup);
            var ch1 = new MeasureChannel(channelGroup, 1, $"Канал 1", measureSystemIS, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(ch1);
            // OnDefineTable looks this parameter up by the name "Объем" for both time-keyed
            // archives, and OnMakePresentRowBegin rescales a field of the same name.
            DefineMeasureParam(new MeasureParam(ch1, $"Объем", 151005, CommonParamEnum.Volume));
            #endregion

            // The hourly and daily archives are keyed by time. Their field layouts come from
            // OnDefineTable under these same ids.
            DefineTable(new TableInfo(151025, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1925));
            DefineTable(new TableInfo(151026, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2200));
            // The third table is keyed by index instead of time, and OnDefineTable gives it only
            // start and end time fields.
            DefineTable(new TableInfo(151027, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99));
        }

        #region EquipSettings

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var paramResponse in responses)
            {
                var resp = ResponseData.Parse(paramResponse);
                switch (paramResponse.ParamId)
                {
                    // Only the first parsed value of each response is used. Responses with ids not
                    // listed here are ignored.
                    case 151000: esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0]; break;
                    case 151001: esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0]; break;
                    // The serial number goes into TempData, while Version and UnitCode2 go into
                    // the settings keys that OnCheckEquipSettings and OnGetSoftwareVersion read.
                    case 151002: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0]; break;
                }
            }
        }

        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["UnitCode2"];
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 151025: // $PultVar14
                    // The hourly and daily layouts are identical except for the second argument of
                    // the Time field's device type, which is 4 here and 3 in the daily table.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 5)));
                    // The volume comes from the device as a UInt32 and is stored as a delta. Its
                    // decimal scale is applied afterwards from Pu in OnMakePresentRowBegin.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4)), ZeroValue_UInt32);
                    // Pu is read as a single byte and given no stored type (None). It is kept so
                    // that OnMakePresentRowBegin can use it as the power-of-ten exponent for the
                    // volume.
                    args.Fields.Add(new TableFieldInfo("Pu", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    break;

                case 151026: // $PultVar15
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 3, 5)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4)), ZeroValue_UInt32);
                    args.Fields.Add(new TableFieldInfo("Pu", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                    break;

                case 151027: // $PultVar16
                    // Index has no device type, unlike the two time fields that follow, which are
                    // read from the device.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(Int32))));
                    args.Fields.Add(new TableFieldInfo("Начало", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 5)));
                    args.Fields.Add(new TableFieldInfo("Окончание", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 5)));
                    break;
            }
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Fields["Объем"].Value != null)
            {
                // The scale is 10^(Pu − 3). Pu = 3 gives 1, Pu = 5 gives 100 and Pu = 0 gives
                // 0.001. A null Pu converts to 0, so the factor becomes 0.001.
                var pow = Math.Pow(10, System.Convert.ToInt32(args.Fields["Pu"].Value) - 3);
                // The scaled number is written back as a string. For example, a raw 1234 with Pu =
                // 2 becomes 123.4.
                args.Fields["Объем"].Value = System.Convert.ToString(System.Convert.ToDouble(args.Fields["Объем"].Value) * pow);
            }
        }

        protected override int OnGetVersionGroup(string version)
        {
            // A null or blank version fails the check in the same way as an unknown one.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }

            if (version == "0")
            {
                return 0;
            }
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The checks OR their flags together, so a result can carry NoVersion and NoSettings
            // at once.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            if (equipSettings["UnitCode2"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        #endregion

        #region Events

        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Null is returned unless the value is a current reading of type ushort, is nonzero
            // and belongs to the "Ошибки" group.
            if (isCurrentValue && val is ushort)
            {
                ushort value = (ushort)val;
                if (value > 0 && equipEventGroup.Name == "Ошибки")
                {
                    // The device reports one error code, and it is collapsed into a single-bit
                    // mask: codes 1–5 become bit 0, 6–11 bit 1, 12 bit 2, 13 bit 3, 14 bit 4 and
                    // 15 bit 5.
                    if (value >= 1 && value <= 5)
                    {
                        value = 1;
                    }
                    else if (value >= 6 && value <= 11)
                    {
                        value = 2;
                    }
                    else if (value == 12)
                    {
                        value = 4;
                    }
                    else if (value == 13)
                    {
                        value = 8;
                    }
                    else if (value == 14)
                    {
                        value = 16;
                    }
                    else if (value == 15)
                    {
                        value = 32;
                    }

                    // BitConverter gives the two bytes of the mask, and BitArray numbers their
                    // bits from the lowest. For example, code 7 maps to 2, which is bit 1, "Ошибка
                    // таймера". Values above 15 are not remapped and pass through as raw bits.
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(value))));
                }
            }

            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "Ошибки")
            {
                // Bit numbers 0–5 are exactly the bits that the code mapping in
                // OnGetEquipGroupValues can produce.
                args.DefineEquipEvent(0, "Ошибка памяти");
                args.DefineEquipEvent(1, "Ошибка таймера");
                args.DefineEquipEvent(2, "Не установлены часы");
                args.DefineEquipEvent(3, "Нет связи с ТDС");
                args.DefineEquipEvent(4, "Дефект питания");
                args.DefineEquipEvent(5, "Q > Qmax");
            }
        }

        #endregion
    }
}
