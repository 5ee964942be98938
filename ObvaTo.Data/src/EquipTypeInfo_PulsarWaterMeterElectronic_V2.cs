/*
 * Describes a second Pulsar water-meter electronics model, using parameter ids in the 228xxx
 * range. The constructor defines the read-only version and serial-number settings, a
 * single-channel measuring system with a volume parameter, two status words with event groups, and
 * hourly, daily and monthly archive tables. The response handler picks the version and serial
 * number out of the device answers. Version "407" is the only value the check accepts without
 * NoVersion. The table and event overrides are keyed by the same ids and group names, so these
 * must be edited together.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о средстве измерений: "Пульсар" (версия 2) в составе водомера электронного 
    /// ("Пульсар" ДСК2; ДСК2R; ДСК2i; ДСК2iR; ПУ2; ПУ2i; ПУ2iR; ПУ2iR/\/; GallezaMSule, ППВ50-1 и т.д.)
    /// </summary>
    public class EquipTypeInfo_PulsarWaterMeterElectronic_V2 : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// Definitions run in a fixed order because later steps look up earlier ones by name. The
        /// event groups index MeasureParams["НС"] and MeasureParams["НСнакоп"], and OnDefineTable
        /// indexes MeasureParams["V"].
        /// </summary>
        internal EquipTypeInfo_PulsarWaterMeterElectronic_V2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Настройки (чтение-запись)
            // -----------------------------
            DefineSettings(new EquipSettingParam(228000, EquipSettingParamPurposeEnum.All, null, "Version",
                       "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // This setting has no explicit value type. OnProcessEquipSettingResponses stores its
            // value in TempData instead of the settings indexer.
            DefineSettings(new EquipSettingParam(228001, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                       "Заводской номер прибора"));

            // Схема
            // -----------------------------
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // Система измеряемых величин
            // -----------------------------
            const int MeasureSystem_IS_idx = 1;
            // The index 1 and the name "ИС" identify the only measuring system, which the channel
            // and both status words are attached to.
            MeasureSystem MeasureSystem_IS = new MeasureSystem(MeasureSystem_IS_idx, "ИС");
            DefineMeasureSystem(MeasureSystem_IS);

            // Измеряемые параметры для измерительной системы
            // -----------------------------            
            DefineMeasureParam(new MeasureParam("Time", 228002, CommonParamEnum.DateTime));

            // Группа каналов измерений
            // -----------------------------
            // формируется по условиям: Общие параметры ИУ должны быть одинаковыми
            MeasureChannelGroup mChGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mChGroup);

            // Канал измерений
            // -----------------------------
            MeasureChannel mCh_1 = new MeasureChannel(mChGroup, 1, string.Format("Канал {0}", 1), MeasureSystem_IS,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // One channel, number 1, named "Канал 1" by the format call, carries the only volume
            // parameter.
            DefineMeasureChannel(mCh_1);
            // Данные канала
            // ---
            DefineMeasureParam(new MeasureParam(mCh_1, "V", 228044, CommonParamEnum.Volume));

            // Измеряемые параметры для измерительной системы, имеющие свойства, одинаковые для всех каналов измерений
            // -----------------------------
            DefineMeasureParam(new MeasureParam(MeasureSystem_IS, "НС", 228037, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // This line needs the "НС" parameter from the line above to be registered already.
            // Otherwise the name lookup has nothing to return.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(MeasureSystem_IS, "НСнакоп", 228038, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСнакоп"], new EquipEventGroup("НСнакоп", BitNumberStyleEnum.BitNumber));

            // Таблица для хранения данных 
            // -----------------------------
            var table = new TableInfo(228050, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488);
            // The three tables differ only in archive type and the capacity argument. Their ids
            // 228050 to 228052 are repeated as cases in OnDefineTable.
            DefineTable(table);

            table = new TableInfo(228051, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184);
            DefineTable(table);

            table = new TableInfo(228052, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60);
            DefineTable(table);
        }

        protected override int OnGetVersionGroup(string version)
        {
            // Blank or null input is rejected first and returns -1, the same value as an unknown
            // version.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            const int VersionGroup_Default = 0;

            // Plain string equality is used, so only the exact text "407" yields group 0. "407 "
            // or "4070" return -1.
            if (version == "407")
                return VersionGroup_Default;

            return -1;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef resp in responses)
            {
                // Each response is parsed once, and its first value is used for the version or
                // serial-number id. All other ids fall through the switch unchanged.
                var data = ResponseData.Parse(resp);

                switch (resp.ParamId)
                {
                    case 228000:
                        // The version is written through the settings indexer, while the serial
                        // number is kept separately in TempData.
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 228001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                }
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // A result of -1 from OnGetVersionGroup adds NoVersion to Ok. For example, "407"
            // leaves the result Ok, while "408" or an empty version gives NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // All three archive ids get an identical two-field layout. Other tables pass
                // through without fields.
                case 228050:
                case 228051:
                case 228052:
                    {
                        // Таблица архивная ...
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                            new RealDeviceDataType(typeof(DateTime), 6)));

                        // The volume is registered as a make-delta integrator over
                        // MeasureParams["V"]. It is stored as a double in cubic metres, read from
                        // the device as a float via PulsarArchiveStructure(1), and bounded by
                        // ZeroValue_100_000.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(1))), TableIntegratorMaxValue.ZeroValue_100_000);
                        break;
                    }
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Any group whose name begins with "НС" gets this list, which covers both groups
            // created in the constructor.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Events are numbered 0 to 14 without gaps, and the number is each event's
                // position within the status word group.
                args.DefineEquipEvent(0, "Сброс даты, времени, всех значений счетчиков");
                args.DefineEquipEvent(1, "Ошибка чтения/записи FLASH/FRAM");
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(3, "Неисправность часового кварца");
                // Event 4 is the only event linked to a common meaning, LowBattery_Equip.
                args.DefineEquipEvent(4, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(5, "Неисправность радио модуля");
                args.DefineEquipEvent(6, "Дет.мет. Неверная длина пакета или данные в пакете");
                args.DefineEquipEvent(7, "Дет.мет. Неверная контрольная сумма");
                args.DefineEquipEvent(8, "Дет.мет. Ошибка записи запроса");
                args.DefineEquipEvent(9, "Дет.мет. Замкнут геркон контроля магнита");
                args.DefineEquipEvent(10, "Дет.мет. Занижена разность добротностей");
                args.DefineEquipEvent(11, "Дет.мет. Занижена добротность");
                args.DefineEquipEvent(12, "Дет.мет. Завышена добротность");
                args.DefineEquipEvent(13, "Расход ниже порога");
                args.DefineEquipEvent(14, "Расход выше порога");
            }
        }

    }
}
