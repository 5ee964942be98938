/*
 * Describes a water meter with two flow directions and four pulse inputs. The constructor
 * registers the settings and one measuring system with flow, working time, error time and a status
 * word. It then creates six channels: channel 1 for forward volume, channel 2 for reverse volume,
 * and channels 3 to 6 for pulse inputs 1 to 4. OnCheckEquipSettings needs both a known version and
 * an extended version, both stored by OnProcessEquipSettingResponses. OnDefineTable reads raw
 * pulse counts into fields named Имп_вход_N, and OnMakePresentRowBegin copies each one into the
 * Vимп N volume field with the same trailing digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarWaterMeterStandart : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarWaterMeterStandart(EquipTypeInfoSettings settings)
            : base(settings)
        {
            DefineSettings(new EquipSettingParam(292000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(292009, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // OnCheckEquipSettings requires ExtendedVersion, so without a reply for this id the
            // settings fail with NoVersion.
            DefineSettings(new EquipSettingParam(292005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // DEF: Параметры ----------
            // DEF: Системы измерений -----
            var ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
            DefineMeasureParam(new MeasureParam("Time", 292002, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam(ms, "G", 292038, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(ms, "Tнорм", 292039, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(ms, "Tош", 292045, CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam(ms, "Tнар", 292046, CommonParamGroupEnum.TimeWork));
            // OnGetEquipEvents matches this group by the prefix "НС" and defines its fifteen bit
            // events.
            DefineMeasureParam(new MeasureParam(ms, "НС", 292040, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            // DEF: Каналы -----
            var msg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(msg);
            // cmpt1 holds the parameter ids for channels 1 and 2, and cmpt2 those for channels 3
            // to 6. They are indexed by chi - 1 and chi - 3; for example, chi = 4 takes cmpt2[1],
            // 292042.
            Int32[] cmpt1 = { 292036, 292037 };
            Int32[] cmpt2 = { 292041, 292042, 292043, 292044 };
            for (Int32 chi = 1; chi <= 2; chi++)
            {
                // The two flow channels also allow hot-water types; the pulse channels below leave
                // those out.
                var msc = new MeasureChannel(msg, chi, string.Format("Канал_{0}", chi), ms, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(msc);
                if (chi == 1)
                {
                    // The format strings have no placeholder, so chi is ignored. The names are the
                    // fixed "Vпрям" and "Vреверс" that OnDefineTable looks up.
                    DefineMeasureParam(new MeasureParam(msc, string.Format("Vпрям", chi), cmpt1[chi - 1], CommonParamEnum.VolumeDirect));
                }
                else if (chi == 2)
                {
                    DefineMeasureParam(new MeasureParam(msc, string.Format("Vреверс", chi), cmpt1[chi - 1], CommonParamEnum.VolumeReverse));
                }
            }
            for (Int32 chi = 3; chi <= 6; chi++) // IMPULSE COUNTER
            {
                // Names are numbered by chi - 2, so chi = 3 gives "Имп_вход_1" and parameter
                // "Vимп1". OnMakePresentRowBegin pairs the two by that trailing digit.
                var msc = new MeasureChannel(msg, chi, string.Format("Имп_вход_{0}", chi - 2), ms, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(msc);
                DefineMeasureParam(new MeasureParam(msc, string.Format("Vимп{0}", chi - 2), cmpt2[chi - 3], CommonParamEnum.Volume));
            }

            // DEF: Архивы -----
            DefineTable(new TableInfo(292047, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0), null, null);
            DefineTable(new TableInfo(292048, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0), null, null);
            DefineTable(new TableInfo(292049, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0), null, null);
        }

        protected override Int32 OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            // Two identifiers, "439" and "419", share group 0. Anything else, including null or
            // whitespace, gives -1.
            if (version == "439" || version == "419") return 0;
            return -1;
        }
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var resp in responses)
            {
                var reqData = ResponseData.Parse(resp);
                switch (resp.ParamId)
                {
                    case 292000: esProcessInfo.EquipSettingsInfo["Version"] = reqData.Values[0]; break;
                    case 292009: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = reqData.Values[0]; break;
                    case 292005: esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = reqData.Values[0]; break;
                }
            }
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            // Проверка: Версия
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            // Проверка: Версия ПО
            if (equipSettings["ExtendedVersion"] == null) result |= EquipSettingsCheckResultEnum.NoVersion;
            // Возвращаем результат
            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            Int32 tableParamId = args.Table.ParamId;
            // For the three archive tables, fields are added in this order: time, forward and
            // reverse volume, working hours, status word, then a pair for each pulse input.
            if (new[] { 292047, 292048, 292049 }.Contains(tableParamId))
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vпрям"], "Vпрям", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(1))), (TableIntegratorMaxValue)ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vреверс"], "Vреверс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(2))), (TableIntegratorMaxValue)ZeroValue_100_000);
                // Working time is read as a 4-byte UInt32 in hours, with ZeroValue_1_000_000 as
                // its maximum instead of the volumes' ZeroValue_100_000.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0, new PulsarArchiveStructure(7))), (TableIntegratorMaxValue)ZeroValue_1_000_000);
                // The status word is recorded as an event pair rather than as a delta.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 0, new PulsarArchiveStructure(8))));

                // Each pulse input uses two fields. The raw one has a device data type and is read
                // from the archive. The Vимп N one has TableFieldDataType.None and no device type,
                // and is filled in OnMakePresentRowBegin.
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(9))), (TableIntegratorMaxValue)ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_100_000);

                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(10))), (TableIntegratorMaxValue)ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_100_000);

                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(11))), (TableIntegratorMaxValue)ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_100_000);

                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(12))), (TableIntegratorMaxValue)ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_100_000);
            }
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // The filter keeps fields that have no device data type, no StoreNatural value and
                // a name not ending in TotalFieldPostfix, such as the Vимп N fields defined
                // without a device type.
                foreach (var field in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                                                 .Select(f => f.Value))
                {
                    // Takes the trailing digits of the name, for example "3" from "Vимп3". A name
                    // without trailing digits gives an empty string, which every name ends with,
                    // so the first Имп_вход_ field would then match.
                    var chPostfix = Regex.Match(field.Field.Name, @"\d+$").Value;
                    // Only fields whose configured measure unit group is Volume are filled.
                    if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        var pi = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        // If no pulse field matches, or its value is null, the volume field is
                        // left as it is; otherwise the raw value is cast to Double and copied.
                        if ((pi?.Value) != null) field.Value = (Double)pi.Value;
                    }
                }
            }
        }
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            args.Define(292010).DefineValues(new[] { "нет", "да" });
            args.Define(292014).DefineValues(new[] { "положительное", "отрицательное" });
            args.Define(292017).DefineValues(new[] { "положительное", "отрицательное" });
            args.Define(292027).DefineFunc(value =>
            {
                // UInt16.Parse throws on text that is not a decimal number from 0 to 65535. For
                // example, "66" is 0x0042 and gives "2400 8E1", "4" gives "9600 8N1", and any
                // other number gives an empty string.
                var x = UInt16.Parse(value);
                if (x == 0x0042) return "2400 8E1";
                if (x == 0x0004) return "9600 8N1";
                return string.Empty;
            });
        }
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // This is a prefix match, so any event group whose name starts with "НС" gets these
            // bit events 0 to 14.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(EventID_0, "Сброс даты, времени, всех значений счетчиков");
                args.DefineEquipEvent(EventID_1, "Ошибка чтения/записи FLASH/FRAM");
                args.DefineEquipEvent(EventID_2, "Ошибка чтения/записи EEPROM");
                // Bits 3, 9 and 10 are also tied to common event types (low battery, flow below
                // the set point and flow above it); the rest carry descriptions only.
                args.DefineEquipEvent(EventID_3, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(EventID_4, "Неисправность часового кварца");
                args.DefineEquipEvent(EventID_5, "Неисправность радио модуля");
                args.DefineEquipEvent(EventID_6, "Замкнут антисаботажный геркон");
                args.DefineEquipEvent(EventID_7, "Реверсивный поток воды");
                args.DefineEquipEvent(EventID_8, "Отсутствует вода в трубопроводе");
                args.DefineEquipEvent(EventID_9, "Расход ниже порога").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
                args.DefineEquipEvent(EventID_10, "Расход выше порога").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi);
                args.DefineEquipEvent(EventID_11, "Ошибка микросхемы измерительного фронтенда");
                args.DefineEquipEvent(EventID_12, "Ошибка микросхемы измерительного контроллера");
                args.DefineEquipEvent(EventID_13, "Обрыв/Замыкание дроселя 1");
                args.DefineEquipEvent(EventID_14, "Обрыв/Замыкание дроселя 2");
            }
        }
    }
}
