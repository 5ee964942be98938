/*
 * Describes a one-channel electronic water meter on the Pulsar IoT base. The constructor registers
 * the version and serial-number settings, one measurement system with a time parameter, one
 * channel with a volume parameter, a status word whose bits become events, and daily and monthly
 * archive tables. OnProcessEquipSettingResponses stores the version read from the device, and
 * OnCheckEquipSettings then passes it to OnGetVersionGroup to decide whether to flag NoVersion.
 * OnDefineTable gives both archive tables the same fields through one shared branch, and
 * OnGetEquipEvents names the status bits for the "НС" group that the constructor defines.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarIoTWaterMeterElectronic_V1: EquipTypeInfo_Pulsar_IoT_Base
    {
        #region <    Constructors    >

        /// <summary>
        /// Order matters here. The system and channel group are defined before the parameters and
        /// channel that use them. "НС" must be defined before MeasureParams["НС"] is read for its
        /// event group. The ids 259000, 259001, 259006 and 259007 are matched again in
        /// OnProcessEquipSettingResponses and OnDefineTable.
        /// </summary>
        internal EquipTypeInfo_PulsarIoTWaterMeterElectronic_V1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // ReadOnly is set on the setting that DefineSettings returns. Its value is filled from
            // response 259000 in OnProcessEquipSettingResponses.
            DefineSettings(new EquipSettingParam(259000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(259001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Схемы узла
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                               SchemeSystemTypeEnum.STV;

            // Представление ИС
            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);
            DefineMeasureParam(new MeasureParam("Time", 259008, CommonParamEnum.DateTime));

            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);
            // Представление каналов прибора
            for (var i = 1; i <= 1; i++)
            {
                // The loop runs once, so only channel 1 exists. That matches
                // PulsarArchiveStructure(1) in OnDefineTable, and the channel may be placed on GVS
                // inlet or outlet, HVS or STV scheme channels.
                var measureChannel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", measureSystem,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(measureChannel);
                // OnDefineTable looks this parameter up as MeasureParams["V"], so renaming it
                // means changing both places.
                DefineMeasureParam(new MeasureParam(measureChannel, $"V", 259003, CommonParamEnum.Volume));
            }

            #region Статус прибора

            // Статус прибора
            // Статусное слово и расшифровка его битов
            DefineMeasureParam(new MeasureParam(measureSystem, "НС", 259005, true, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));
            // Bits of the status word become events; the names are given in OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            #endregion

            // Куст архива суточных значений
            DefineTable(new TableInfo(259006, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32, 0));
            // Куст архива месячных значений
            DefineTable(new TableInfo(259007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0));
        }

        #endregion


        #region Overrides of EquipTypeInfo

        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            // Only firmware version "371" is recognised; anything else, including null or blank,
            // gives -1, which is reported as NoVersion.
            if (version == "371")
                return 0;
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            // The version is the only setting checked here, so a missing serial number leaves the
            // result at Ok.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }


        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Every response is parsed, including ones whose id is not handled. For the two
                // known ids only the first parsed value is kept, and a response for any other id
                // is ignored.
                var data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 259000:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 259001:
                        // The serial number is kept in TempData, while the version goes into the
                        // stored settings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    default:
                        break;
                }
            }
        }


        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Any table id other than the two archives gets no fields here.
            switch (args.Table.ParamId)
            {
                // Кусты архивов суточных и месячных значений
                case 259006:
                case 259007:
                {
                    // The Time field is added straight to Fields. The volume field goes through
                    // DefineMakeDelta, so only the volume field is handled as a delta.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType(typeof(DateTime), 6)));
                    // Daily and monthly records share one layout except the volume offset: 2 in
                    // the daily archive, 6 in the monthly one. The volume is always in cubic
                    // metres, with no user unit setting.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V",
                                             MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                             new RealDeviceDataType(typeof(float), 4,
                                                 args.Table.ParamId == 259006 ? 2 : 6,
                                                 new PulsarArchiveStructure(1))), ZeroValue_100_000);
                }
                    break;
            }
        }

        /// <summary>
        /// Events are defined only for groups whose name starts with "НС". Any other group gets no
        /// events from this method.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Bit numbers 0 to 14 of the status word. Only bit 4, the battery bit, maps to a
            // common event type that other code can act on.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, @"Сброс даты, времени, всех значений счетчиков");
                args.DefineEquipEvent(1, @"Ошибка чтения/записи FLASH/FRAM");
                args.DefineEquipEvent(2, @"Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(3, @"Неисправность часового кварца");
                // DefineMeaning is chained onto the event that DefineEquipEvent returns, attaching
                // the common type to this bit alone.
                args.DefineEquipEvent(4, @"Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(5, @"Неисправность радио модуля");
                args.DefineEquipEvent(6, @"Дет.мет. Неверная длина пакета или данные в пакете");
                args.DefineEquipEvent(7, @"Дет.мет. Неверная контрольная сумма");
                args.DefineEquipEvent(8, @"Дет.мет. Ошибка записи запроса");
                args.DefineEquipEvent(9, @"Дет.мет. Замкнут геркон контроля магнита");
                args.DefineEquipEvent(10, @"Дет.мет. Занижена разность добротностей");
                args.DefineEquipEvent(11, @"Дет.мет. Занижена добротность");
                args.DefineEquipEvent(12, @"Дет.мет. Завышена добротность");
                args.DefineEquipEvent(13, @"Расход ниже порога");
                args.DefineEquipEvent(14, @"Расход выше порога");
            }
        }
        #endregion
    }
}
