/*
 * Describes a meter type with two temperature channels and one volume channel under a single
 * measuring system. The constructor registers settings, measured parameters, two status-word event
 * groups and five archive tables, and the overrides read device answers, validate settings, lay
 * out archive records and name status bits. OnProcessEquipSettingResponses stores the flow and
 * heat unit codes shifted by one, OnCheckEquipSettings requires both of them, and the version is
 * accepted only through OnGetVersionGroup. OnDefineTable and OnGetEquipEvents find parameters,
 * groups and channels by the names and numbers assigned in the constructor, so these must stay in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// ТСРК
    /// </summary>
    public sealed class EquipTypeInfo_TSRK : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Registration order matters: each event group needs its status parameter defined first.
        /// OnDefineTable and OnGetEquipEvents later look up these parameter names and the channel
        /// group and channel numbers, so they must not drift apart.
        /// </summary>
        internal EquipTypeInfo_TSRK(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // 105000
            EquipSettingParam esp = DefineSettings(new EquipSettingParam(105000, EquipSettingParamPurposeEnum.All, null, "Version",
                                                                         "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // OnGetVersionGroup maps parts 68, 0, 1 to group 0 and 68, 0, 2 to group 1, one group
            // per entry here.
            esp.values.Add("Galleza 68.00.01.00", "68.00.01.xx");
            esp.values.Add("Galleza 68.00.02.00", "68.00.02.xx");

            DefineSettings(new EquipSettingParam(105300, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            esp = DefineSettings(new EquipSettingParam(105028, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("1", "м3/ч");
            esp.values.Add("2", "л/мин");
            esp = DefineSettings(new EquipSettingParam(105037, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
            // As with UnitCode1, keys 1 and 2 are the device code plus one, as stored by
            // OnProcessEquipSettingResponses.
            esp.values.Add("1", "ГДж");
            esp.values.Add("2", "Гкал");
            // Shares id 105405 with the "КСПО" measure parameter defined below.
            var esp2 = DefineSettings(new EquipSettingParam(105405, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО"));
            esp2.ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 105151, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("КСПО", 105405, CommonParamEnum.CrcSoftware));

            var msv = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msv);
            // OnGetEquipEvents uses group numbers 1 and 2 and the channel numbers below as keys
            // for First. Renumbering them makes that method throw InvalidOperationException.
            var mscGroup1 = new MeasureChannelGroup(1, "Каналы температуры");
            DefineMeasureChannelGroup(mscGroup1);
            var mscGroup2 = new MeasureChannelGroup(2, "Каналы объема");
            DefineMeasureChannelGroup(mscGroup2);

            // The two temperature channels differ only in their first scheme type, SO_in for
            // channel 1 and SO_out for channel 2; the volume channel lists both.
            var msc11 = new MeasureChannel(mscGroup1, 1, $"Канал температуры {1}", msv, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(msc11);
            var msc12 = new MeasureChannel(mscGroup1, 2, $"Канал температуры {2}", msv, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(msc12);
            var msc21 = new MeasureChannel(mscGroup2, 1, $"Канал объема {1}", msv, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(msc21);

            DefineMeasureParam(new MeasureParam(msc11, "t1", 105382, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(msc12, "t2", 105383, CommonParamEnum.Temperature));

            DefineMeasureParam(new MeasureParam(msc21, "V", 105302, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(msc21, "Vплюс", 105303, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(msc21, "Vминус", 105304, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));

            // Heat Q belongs to the system, not to a channel, and is read from 105306.
            DefineMeasureParam(new MeasureParam(msv, "Q", 105306, CommonParamGroupEnum.ThermalEnergyConsumed));
            // There are two status words, НС at 105254 and НСр at 105253, and each carries its own
            // event group below.
            DefineMeasureParam(new MeasureParam(msv, "НС", 105254, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(msv, "НСр", 105253, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            DefineMeasureParam(new MeasureParam(msv, "Tнар", 105301, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam(msv, "Tб", 105305, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam(msv, "Tр", 105307, CommonParamGroupEnum.TimeWork));
            // Tпр and TНСр have no parameter id; in this file they are referenced only as totals
            // in the archive layouts.
            DefineMeasureParam(new MeasureParam(msv, "Tпр", CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam(msv, "TНСр", CommonParamGroupEnum.TimeIdle));

            // The group names matter: OnGetEquipEvents tests StartsWith("НСр") before
            // StartsWith("НС"), because "НСр" also starts with "НС".
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСр"], new EquipEventGroup("НСр", BitNumberStyleEnum.BitNumber));

            // OnDefineTable switches on these five ids, so a new table also needs a case there to
            // get fields.
            DefineTable(new TableInfo(105400, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 64));
            DefineTable(new TableInfo(105401, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 460, 64));
            DefineTable(new TableInfo(105402, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 72, 64));
            DefineTable(new TableInfo(105403, TableKeyTypeEnum.Index));
            DefineTable(new TableInfo(105404, TableKeyTypeEnum.Index));
        }

        protected override int OnGetVersionGroup(string version)
        {
            var verParts = GetVersionParts(version, 2, 3);
            if (verParts == null)
                return -1;

            // Only first part 68 with second part 0 is known, and the third part picks the group.
            // So 68.0.1 gives 0, 68.0.2 gives 1, and 68.0.3 or 69.0.1 give -1, as does a null
            // parts result.
            if (verParts[0] == 68 && verParts[1] == 0)
            {
                if (verParts[2] == 1)
                    return 0;
                if (verParts[2] == 2)
                    return 1;
            }
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum checkResult = EquipSettingsCheckResultEnum.Ok;
            // Flags are ORed onto Ok, so a bad version and a missing unit can both be reported.
            // Missing either UnitCode1 or UnitCode2 adds NoSettings.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                checkResult |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["UnitCode1"] == null ||
                equipSettings["UnitCode2"] == null)
                checkResult |= EquipSettingsCheckResultEnum.NoSettings;
            return checkResult;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var data = ResponseData.Parse(response);
                // Each response is matched by its parameter id, and only the first parsed value is
                // used. Unlisted ids are skipped.
                switch (response.ParamId)
                {
                    // Версия ПО прибора
                    case 105000:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;


                    // Заводской номер прибора
                    case 105300:
                        // The serial number goes into TempData instead of the settings indexer
                        // used for the other values.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;

                    // Единицы измерения УРРТ 1
                    case 105028:
                        // Stores the device code plus one, so a raw 1 is stored as 2. int.Parse
                        // throws FormatException on a non-numeric reply, which stops the loop for
                        // the remaining responses.
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(data.Values[0]) + 1;
                        break;

                    // Единицы измерения УРРТ 2 + Единицы измерения тепла для интегратора
                    case 105037:
                        // Same shift by one for the heat unit code, stored in slot 2.
                        esProcessInfo.EquipSettingsInfo[2] = int.Parse(data.Values[0]) + 1;
                        break;

                    // Контрольная сумма ПО прибора
                    case 105405:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
                        break;
                }
            }
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Почасовые
                case 105400:
                    // Hourly record by byte offset: Time at 0, Vплюс and Vминус as doubles at 4
                    // and 12, НСр at 20, TНСр at 24 and Tнар at 26 as Int16. Then come Q as double
                    // at 28, НС at 36, Tпр at 38, and t1 and t2 at 40 and 42, 44 bytes in all.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic,
                                                             TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), ZeroValue_Int32);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НСр"], "НСр", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(Int16), 2, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНСр"], "TНСр", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 24)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 26)));
                    // Heat is handled like the volumes, through DefineMakeDelta with
                    // ZeroValue_Int32, in GigaJoule.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaJoule,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)), ZeroValue_Int32);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(Int16), 2, 36)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпр"], "Tпр", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 38)));
                    // Temperatures are kept in hundredths, so a raw Int16 of 2150 divided by 100
                    // gives 21.5 °C. They are added as plain fields, with no delta, total or event
                    // handling.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                                                       TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 40)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                                                       TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 42)));
                    break;

                // Суточные - Месячные
                case 105401:
                case 105402:
                    // In the day and month layout the three time counters widen to 4-byte Int32,
                    // which moves the later fields: Tнар to 28, Q to 32, НС to 40, Tпр to 42, t1
                    // to 46 and t2 to 48, 50 bytes in all.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), ZeroValue_Int32);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НСр"], "НСр", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(Int16), 2, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНСр"], "TНСр", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 24)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 28)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaJoule,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 32)), ZeroValue_Int32);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(Int16), 2, 40)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпр"], "Tпр", MeasureUnitTypeEnum.Second,
                                                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 42)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                                                             TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 46)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                                                       TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 48)));
                    break;

                // Журнал режимов
                case 105403:
                    // Index has no device data type, so it is not read from the record; Time and
                    // the 2-byte mode follow at offsets 0 and 4.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    args.Fields.Add(new TableFieldInfo("Режим", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 4)));
                    break;

                // Журнал изменений
                case 105404:
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    // The change journal record holds a 2-byte identifier at 4, then the before
                    // and after values as 4-byte fields at 6 and 10, 14 bytes in all.
                    args.Fields.Add(new TableFieldInfo("Идентификатор", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 4)));
                    args.Fields.Add(new TableFieldInfo("ЗначениеДо", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 6)));
                    args.Fields.Add(new TableFieldInfo("ЗначениеПосле", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 10)));
                    break;
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // These lookups run on every call, whichever group is asked for, and First throws
            // InvalidOperationException if the constructor's numbering changes. g2c1 takes the
            // first channel of group 2, where the constructor defines only the volume channel.
            var g1c1 = MeasureChannelGroups.First(it => it.Number == 1).Channels.First(it => it.Number == 1);
            var g1c2 = MeasureChannelGroups.First(it => it.Number == 1).Channels.First(it => it.Number == 2);
            var g2c1 = MeasureChannelGroups.First(it => it.Number == 2).Channels.First();

            // НСр must be tested first; otherwise StartsWith("НС") would also catch it and give it
            // the temperature bit names.
            if (args.EquipEventGroup.Name.StartsWith("НСр"))
            {
                // DefineMeaning ties a bit to a common event type and, where given, to the
                // channels it concerns. Bits 4 and 5 here get a name only.
                args.DefineEquipEvent(0, "Аппаратная неисправность прибора")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(1, "Напряжение батареи ниже заданного порога")
                    .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Нет УЗС")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, g2c1);
                args.DefineEquipEvent(3, "Расход больше максимального")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, g2c1);
                args.DefineEquipEvent(4, "Превышение верхнего порога по расходу, универсальный выход №1");
                args.DefineEquipEvent(5, "Принижение нижнего порога по расходу, универсальный выход №1");
            }
            else if(args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // The open and short-circuit bits of each sensor share Failure_TemperatureSensor
                // and differ only by channel: g1c1 for bits 0 and 1, g1c2 for bits 2 and 3.
                args.DefineEquipEvent(0, "Обрыв датчика ПТ1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, g1c1);
                args.DefineEquipEvent(1, "Короткое замыкание датчика ПТ1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, g1c1);
                args.DefineEquipEvent(2, "Обрыв датчика ПТ2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, g1c2);
                args.DefineEquipEvent(3, "Короткое замыкание датчика ПТ2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, g1c2);
                // The temperature-difference event concerns both temperature channels, so both are
                // passed.
                args.DefineEquipEvent(4, "t1 - t2 < dt")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, g1c1, g1c2);
            }
        }
    }
}
