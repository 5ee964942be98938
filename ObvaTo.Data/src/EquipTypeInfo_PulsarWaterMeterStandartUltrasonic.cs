/*
 * Describes an ultrasonic water meter of the Pulsar family, using ids in the 293000 range. The
 * constructor registers three settings; one measurement system with flow, run-time and status
 * parameters; two channels for direct and reverse volume; four pulse-input channels; and hourly,
 * daily and monthly archive tables. Settings are valid only when the version is accepted and an
 * extended version is present. All three archive tables share one field layout. The pulse-input
 * volume fields carry no device data and are filled in OnMakePresentRowBegin by copying the
 * Имп_вход_ value whose trailing digit matches. The last two overrides define value labels for
 * several parameters and the texts of the status-word bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Derives from the Pulsar base rather than the IoT base used by the electric meters.
    /// </summary>
    public class EquipTypeInfo_PulsarWaterMeterStandartUltrasonic : EquipTypeInfo_Pulsar_Base
    {
        public EquipTypeInfo_PulsarWaterMeterStandartUltrasonic(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Настройки
            this.DefineSettings(new EquipSettingParam(293000, EquipSettingParamPurposeEnum.All, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Serial number, stored in TempData when read back.
            this.DefineSettings(new EquipSettingParam(293009, EquipSettingParamPurposeEnum.All, "SerialNumber", "Заводской номер прибора"));
            // The extended version is read-only and is stored in the settings themselves.
            // OnCheckEquipSettings reports NoVersion when it is missing.
            this.DefineSettings(new EquipSettingParam(293005, EquipSettingParamPurposeEnum.All, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // Поддерживаемые системы
            this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // СИИ
            MeasureSystem msIS = new MeasureSystem(1, "ИС");
            this.DefineMeasureSystem(msIS);

            this.DefineMeasureParam(new MeasureParam("Time", 293002, CommonParamEnum.DateTime)); //Текущее время
            this.DefineMeasureParam(new MeasureParam(msIS, "G", 293038, CommonParamGroupEnum.ExpenseVolumeSystem)); //Объемный расход
            // Both "Tнорм" and "Tнар" use the TimeWork group, while "Tош" uses TimeIdle.
            this.DefineMeasureParam(new MeasureParam(msIS, "Tнорм", 293039, CommonParamGroupEnum.TimeWork)); //Время наработки в норме
            this.DefineMeasureParam(new MeasureParam(msIS, "Tош", 293045, CommonParamGroupEnum.TimeIdle)); //Время наработки с ошибкой
            this.DefineMeasureParam(new MeasureParam(msIS, "Tнар", 293046, CommonParamGroupEnum.TimeWork)); //Время наработки
            // "НС" has to be defined here, before the event group below fetches it by name.
            this.DefineMeasureParam(new MeasureParam(msIS, "НС", 293040, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord)); //Нештатная ситуация

            // События/НС
            this.DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // КСИ
            MeasureChannelGroup mcgIS = new MeasureChannelGroup();
            // A group without a count or name, holding both the volume and the pulse-input
            // channels.
            this.DefineMeasureChannelGroup(mcgIS);

            // Direct and reverse volume ids for channels 1 and 2.
            int[] vParamIds = new int[2] { 293036, 293037 };
            // Pulse volume ids, where VimpParamIds[0] = 293041 belongs to "Vимп1".
            int[] VimpParamIds = new int[4] { 293041, 293042, 293043, 293044 };

            for (int i = 1; i <= 2; i++)
            {
                // Channels 1 and 2 may be bound as hot-water inlet or outlet, cold water, STV or
                // Refill.
                MeasureChannel mcIS = new MeasureChannel(mcgIS, i, string.Format("Канал_{0}", i), msIS, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                this.DefineMeasureChannel(mcIS);
                // Channel 1 gets the direct volume and channel 2 the reverse volume. The format
                // strings have no placeholder, so the names stay "Vпрям" and "Vреверс" whatever i
                // is.
                if (i == 1)
                    this.DefineMeasureParam(new MeasureParam(mcIS, string.Format("Vпрям", i), vParamIds[i - 1], CommonParamEnum.VolumeDirect));
                else if (i == 2)
                    this.DefineMeasureParam(new MeasureParam(mcIS, string.Format("Vреверс", i), vParamIds[i - 1], CommonParamEnum.VolumeReverse));
            }

            // Channels 3–6 are the four pulse inputs, named from 1. For i = 5 that gives
            // "Имп_вход_3", parameter "Vимп3" and id VimpParamIds[2] = 293043.
            // OnMakePresentRowBegin pairs "Vимп" fields with inputs by this trailing digit.
            for (int i = 3; i <= 6; i++)
            {
                // Pulse-input channels exclude the hot-water types, leaving HVS, STV and Refill.
                MeasureChannel mcIS = new MeasureChannel(mcgIS, i, string.Format("Имп_вход_{0}", i - 2), msIS, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                this.DefineMeasureChannel(mcIS);
                this.DefineMeasureParam(new MeasureParam(mcIS, string.Format("Vимп{0}", i - 2), VimpParamIds[i - 3], CommonParamEnum.Volume));
            }

            // Таблицы
            this.DefineTable(new TableInfo(293047, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 62 * 24, 0));
            // The fifth argument is 62 * 24 = 1488 for the hourly table above, 184 for this daily
            // table and 60 for the monthly one. The tables are otherwise defined alike.
            this.DefineTable(new TableInfo(293048, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0));
            this.DefineTable(new TableInfo(293049, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0));
        }

        /// <summary>
        /// Accepts "439" or "419" as group 0; null, whitespace or anything else returns -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            if (version == "439" || version == "419")
                return 0;

            return -1;
        }

        /// <summary>
        /// Copies the first parsed value of each response by param id, and skips unknown ids.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                ResponseData data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 293000:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    // The serial number is written to TempData, unlike the two version values.
                    case 293009:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    // The extended version lands in the settings store, where OnCheckEquipSettings
                    // looks for it.
                    case 293005:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = data.Values[0];
                        break;
                }
            }
        }

        // Проверка настроек оборудования на корректность
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags accumulate by OR, starting from Ok.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // A missing extended version sets the same NoVersion flag as an unaccepted version.
            // The result is identical whether one or both checks fail.
            if (equipSettings["ExtendedVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        // Настраиваем поля таблиц
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Таблицы
            int paramId = args.Table.ParamId;
            // The three archive tables 293047–293049 share one layout. Any other table id gets no
            // fields from this method.
            if (paramId >= 293047 && paramId <= 293049)
            {
                // Время
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));

                // СИИ
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vпрям"], "Vпрям", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_100_000);
                // Direct and reverse volume are read as floats and "Tнорм" as a 4-byte unsigned
                // integer. Each field is tied to a PulsarArchiveStructure index (1, 2, 7, then 8
                // for "НС" and 9–12 for the pulse inputs), while the third argument stays 0.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vреверс"], "Vреверс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(2))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_1_000_000);

                // НС
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 0, new PulsarArchiveStructure(8))));

                // КСИ
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(9))), ZeroValue_100_000);
                // No RealDeviceDataType is passed for "Vимп1", so it is not read from the record.
                // OnMakePresentRowBegin fills it from "Имп_вход_1", defined just above.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                // Each "Vимп" field follows its input so that both end in the same digit.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
            }
        }

        /// <summary>
        /// Before a present row is built, copies each pulse-input reading into the volume field
        /// that ends in the same digit. Nothing happens when the table is null.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Picks the fields with neither a device data type nor natural storage, excluding
                // totals, which in the tables above are the "Vимп" fields.
                foreach (PresentField f in args.Fields
                    .Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                    .Select(f => f.Value))
                {
                    // Takes the trailing digits of the name, so "Vимп2" gives "2". A name without
                    // trailing digits gives an empty string, which every name ends with, and the
                    // first "Имп_вход_" field would then be picked.
                    string chPostfix = System.Text.RegularExpressions.Regex.Match(f.Field.Name, @"\d+$").Value;
                    // Only fields whose unit group is Volume are filled.
                    if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        // Looks for a field named "Имп_вход_" that ends with the same digits, so
                        // "Vимп3" finds "Имп_вход_3".
                        var fSrc = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        // Without a match or a value the volume field is left as it was. The cast
                        // expects the source to hold a double, as its field is declared Double.
                        if (fSrc != null && fSrc.Value != null)
                            f.Value = (double)fSrc.Value;
                    }
                }
            }
        }

        #region Уточняющие значения параметров
        /// <summary>
        /// Attaches readable labels or converters to raw values of individual parameters.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Parameter 293010 gets the labels "нет" and "да" in that order.
            args.Define(293010).DefineValues("нет", "да");

            // Направление потока
            args.Define(293014).DefineValues("положительное", "отрицательное");
            // The second flow-direction parameter uses the same pair of labels as 293014.
            args.Define(293017).DefineValues("положительное", "отрицательное");

            // Конфигурация интерфейса 1
            args.Define(293027).DefineFunc(delegate(string value)
            {
                // UInt16.Parse throws on non-numeric text or on values above 65535, and nothing
                // here catches it.
                ushort intValue = UInt16.Parse(value); // 4=9600 8N1
                // A raw 66 yields "2400 8E1" and a raw 4 yields "9600 8N1".
                if (intValue == 66) // 2400 8E1 (02 42h)
                    return "2400 8E1";
                if (intValue == 4) // 9600 8N1 (00 04h)
                    return "9600 8N1";
                // Any other code is shown as an empty string.
                return string.Empty;
            });
        }
        #endregion

        /// <summary>
        /// Only the "НС" group gets bit texts; no other event group is defined for this meter.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Сброс даты, времени, всех значений счетчиков");
                args.DefineEquipEvent(1, "Ошибка чтения/записи FLASH/FRAM");
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                // Bit 3 is linked to the common low-battery event.
                args.DefineEquipEvent(3, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(4, "Неисправность часового кварца");
                args.DefineEquipEvent(5, "Неисправность радио модуля");
                args.DefineEquipEvent(6, "Замкнут антисаботажный геркон");
                args.DefineEquipEvent(7, "Реверсивный поток воды");
                args.DefineEquipEvent(8, "Отсутствует вода в трубопроводе");
                // Bits 9 and 10 map to the low and high expense-volume setpoint events, so flow
                // outside both limits can be recognised by type.
                args.DefineEquipEvent(9, "Расход ниже порога").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
                args.DefineEquipEvent(10, "Расход выше порога").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi);
                args.DefineEquipEvent(11, "Ошибка микросхемы измерительного фронтенда");
                args.DefineEquipEvent(12, "Ошибка микросхемы измерительного контроллера");
                args.DefineEquipEvent(13, "Обрыв/Замыкание дроселя 1");
                args.DefineEquipEvent(14, "Обрыв/Замыкание дроселя 2");
            }
        }
    }

}
