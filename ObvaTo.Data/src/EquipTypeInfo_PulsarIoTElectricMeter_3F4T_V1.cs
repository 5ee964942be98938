/*
 * Describes a three-phase, four-tariff electricity meter of the Pulsar IoT family, using parameter
 * ids in the 270000 range. The constructor defines the settings, one measurement system, four
 * tariff channels, three phase channels, the "Статус" and "НС" status words with their event
 * groups, and a monthly archive table. The remaining overrides accept only version "379", store
 * the version and serial number from device responses, define the archive record fields, and name
 * the status-word bits. The layout matches the single-phase model except for the phase channel
 * count, the ids, the accepted version and one extra "НС" bit.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Shares the Pulsar IoT base with the single-phase meter and supplies this model's ids and its
    /// three phases.
    /// </summary>
    public class EquipTypeInfo_PulsarIoTElectricMeter_3F4T_V1 : EquipTypeInfo_Pulsar_IoT_Base
    {
        internal EquipTypeInfo_PulsarIoTElectricMeter_3F4T_V1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Настройки
            this.DefineSettings(new EquipSettingParam(270000, EquipSettingParamPurposeEnum.All, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // The serial number is declared without an explicit value type and is left writable.
            this.DefineSettings(new EquipSettingParam(270001, EquipSettingParamPurposeEnum.All, "SerialNumber", "Заводской номер прибора"));

            // Поддерживаемые системы
            this.SchemeSystemType = SchemeSystemTypeEnum.ES;

            // СИИ
            MeasureSystem msIS = new MeasureSystem(1, string.Format("ЭС"));
            // All channels and status parameters below reference msIS, so the system is registered
            // first.
            this.DefineMeasureSystem(msIS);

            // The date and time parameter has no system or channel.
            this.DefineMeasureParam(new MeasureParam("Time", 270010, CommonParamEnum.DateTime)); //Дата и время
                        
            // КСИ
            MeasureChannelGroup mcgT = new MeasureChannelGroup(4, "Тариф");
            this.DefineMeasureChannelGroup(mcgT);

            // Three phase channels are defined in this group, where the single-phase model defines
            // one.
            MeasureChannelGroup mcgF = new MeasureChannelGroup(3, "Фаза");
            this.DefineMeasureChannelGroup(mcgF);

            // Tariff energy ids, indexed by tariff minus one: vParamIds[1] = 270004 belongs to
            // tariff 2.
            int[] vParamIds = new int[4] { 270003, 270004, 270005, 270006 };
            for (int i = 1; i <= 4; i++) //Тариф
            {
                MeasureChannel mcIS = new MeasureChannel(mcgT, i, string.Format("Тариф {0}", i), msIS, SchemeChannelTypeEnum.ES_Tarif);
                this.DefineMeasureChannel(mcIS);
                // Produces the keys "A_Т1" to "A_Т4", which OnDefineTable looks up again. A change
                // to this pattern has to be made there too.
                this.DefineMeasureParam(new MeasureParam(mcIS, "A_Т" + i.ToString(), vParamIds[i - 1], CommonParamEnum.ElectricEnergyActive));
            }
            // Phases 1–3 get channels of type ES_Phase but no parameters of their own.
            for (int i = 1; i <= 3; i++) // Фаза тока
            {
                MeasureChannel mcIS = new MeasureChannel(mcgF, i, string.Format("Фаза {0}", i), msIS, SchemeChannelTypeEnum.ES_Phase);
                this.DefineMeasureChannel(mcIS);
            }
            // "Статус" must exist before the following DefineEquipEventGroup call fetches it from
            // MeasureParams.
            this.DefineMeasureParam(new MeasureParam(msIS, "Статус", 270007, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // События/НС
            this.DefineEquipEventGroup(MeasureParams["Статус"], new EquipEventGroup("Статус", BitNumberStyleEnum.BitNumber));
            // "НС" is defined and immediately used for its event group, in the same order as
            // "Статус".
            this.DefineMeasureParam(new MeasureParam(msIS, "НС", 270008, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // Таблицы
            this.DefineTable(new TableInfo(270009, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0)); //Месячный архив
        }

        /// <summary>
        /// Accepts only "379", returning group 0; null, whitespace or any other version yields -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            if (version == "379")
                return 0;
            return -1;
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // With -1 from the version check, the NoVersion flag is OR-ed into an otherwise Ok
            // result.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }
        /// <summary>
        /// Copies the first parsed value of each setting response into the settings store. Ids
        /// other than 270000 and 270001 fall through the switch unhandled.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                ResponseData data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 270000: // Выводим версию прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 270001: // Заводской номер
                        // The serial number is kept in TempData rather than in the settings
                        // dictionary.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                }
            }
        }

        // Настраиваем поля таблиц
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Таблицы
            if (args.Table.ParamId == 270009)
            {
                // Время
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));

                // EC
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["A_Т1"], "A_Т1", MeasureUnitTypeEnum.KiloWattHour_E, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 2)), ZeroValue_100_000_000);
                // Tariff energies are 4-byte unsigned raw values divided by 100, so 50000 becomes
                // 500.00 kWh. The third argument runs 2, 6, 10, 14 for T1–T4 and 18 for "Статус".
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["A_Т2"], "A_Т2", MeasureUnitTypeEnum.KiloWattHour_E, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 6)), ZeroValue_100_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["A_Т3"], "A_Т3", MeasureUnitTypeEnum.KiloWattHour_E, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 10)), ZeroValue_100_000_000);
                // Each MeasureParams key must match a name built in the constructor loop.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["A_Т4"], "A_Т4", MeasureUnitTypeEnum.KiloWattHour_E, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 14)), ZeroValue_100_000_000);
                
                // НС
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Статус"], "Статус", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 18)));
            }
        }

        /// <summary>
        /// Chooses the bit texts by the group's name prefix.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("Статус"))
            {
                // The three "Статус" bits are identical to those of the single-phase meter.
                args.DefineEquipEvent(0, "Отключение питания");
                args.DefineEquipEvent(1, "Сброс микроконтроллера счетчика");
                args.DefineEquipEvent(2, "Корректировка времени и (или) даты");
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Произошёл сброс параметров кеша");
                // Only the low-battery bit is tied to a common event type.
                args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(3, "Ошибка восстановления блока настроек AFE из FLASH");
                args.DefineEquipEvent(4, "Срабатывание антимагнитного геркона");
                args.DefineEquipEvent(5, "Неисправность часового кварца");
                args.DefineEquipEvent(6, "Неисправность HF кварца");
                args.DefineEquipEvent(7, "Ошибка работы мс AFE");
                args.DefineEquipEvent(8, "Текущее время прибора не валидно");
                args.DefineEquipEvent(9, "Ошибка блока даты перехода на следующее ТР");
                args.DefineEquipEvent(10, "Ошибка хотя бы одного блока любого тарифа");
                args.DefineEquipEvent(11, "Ошибка всех блоков любого тарифа");
                args.DefineEquipEvent(12, "Ошибка вскрытия корпуса");
                args.DefineEquipEvent(13, "Ошибка направления энергии (схемы включения)");
                args.DefineEquipEvent(14, "Ошибка переключения рэле нагрузки");
                // Bit 15 exists only in this three-phase model's "НС" word.
                args.DefineEquipEvent(15, "Ошибка последовательности фаз (по напряжению или току)");
            }
        }
    }
}
