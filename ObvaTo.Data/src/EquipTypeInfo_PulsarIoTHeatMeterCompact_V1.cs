/*
 * Describes one Pulsar IoT heat meter device type. The constructor registers version and serial
 * settings, a "ТС" system with time, consumed thermal energy and an "НС" status word, and a daily
 * and a monthly archive. Both archives share one column layout and differ only in byte offsets.
 * The event-values override reshapes the raw status word before it is split into bits, so that a
 * status word with all low 16 bits set shows only the "no data" bit. The device is recognised only
 * when its version text is exactly "352".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Pulsar-IoT тепловычислитель Multical 602 (в.352)
    /// </summary>
    public class EquipTypeInfo_PulsarIoTHeatMeterCompact_V1 : EquipTypeInfo_Pulsar_IoT_Base
    {
        #region Constructors

        internal EquipTypeInfo_PulsarIoTHeatMeterCompact_V1(EquipTypeInfoSettings settings) : base(settings)
        {
            //Настройки
            DefineSettings(new EquipSettingParam(261000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(261001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора") { });

            //Измерения
            SchemeSystemType = SchemeSystemTypeEnum.SO;
            MeasureSystem ics;
            DefineMeasureSystem(ics = new MeasureSystem(1, "ТС"));
            DefineMeasureParam(new MeasureParam("Time", 261009, CommonParamEnum.DateTime));
            // "Qтепл_хол" is the key that OnDefineTable uses to bind the energy column, so the two
            // names must stay the same.
            DefineMeasureParam(new MeasureParam(ics, "Qтепл_хол", 261003, CommonParamGroupEnum.ThermalEnergyConsumed));
            // Unlike the other values, "НС" has no parameter id here; OnDefineTable binds it to
            // the archive status column.
            DefineMeasureParam(new MeasureParam(ics, "НС", true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            //Архивы
            DefineTable(new TableInfo(261007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32));
            DefineTable(new TableInfo(261008, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 2));
        }

        #endregion

        #region Override

        protected override int OnGetVersionGroup(string version)
        {
            // Null or blank text gives -1 here, just as an unknown version does.
            if (string.IsNullOrWhiteSpace(version))
                return -1;
            switch (version)
            {
                // Only the exact text "352" is recognised.
                case "352":
                    return 0;
                default:
                    return -1;
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var res = EquipSettingsCheckResultEnum.Ok;
            // NoVersion is ORed in only when the version group is -1; the check reason plays no
            // part.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                res |= EquipSettingsCheckResultEnum.NoVersion;
            return res;
        }

        /// <summary>
        /// Обработка ответов получения настроек прибора
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Only the first parsed value is used, and responses with other ids are ignored.
                var parsed = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 261000:
                        esProcessInfo.EquipSettingsInfo["Version"] = parsed.Values[0];
                        break;
                    case 261001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = parsed.Values[0];
                        break;
                }
            }
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 261007:
                // The daily and monthly tables share this layout; only the offsets chosen by
                // ParamId differ.
                case 261008:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                        // Energy is a 4-byte float in gigacalories, read at offset 2 for the daily
                        // table (261007) and at offset 6 for the monthly table, and stored as a
                        // delta with ZeroValue_10_000 as the integrator maximum.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтепл_хол"], "Qтепл_хол", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == 261007 ? 2 : 6, new PulsarArchiveStructure(7))), TableIntegratorMaxValue.ZeroValue_10_000);
                        // The status is a 2-byte ushort at offset 10 (daily) or 12 (monthly),
                        // widened to UInt32 and defined as an event pair.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == 261007 ? 10 : 12, new PulsarArchiveStructure(29))));
                    }
                    break;
            }
        }

        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Null is returned if the value does not convert to a uint, and also for groups whose
            // name does not start with "НС".
            if (MeasureValue.TryConvertDataType(val, DataTypeInfo.UInt32, out var obj) && obj is uint u)
            {
                if (equipEventGroup.Name.StartsWith("НС"))
                {
                    //У этого прибора:
                    //1. старший байт инвертирован (знач ER_OLD_EEPROM из ошибки FFFF заменяется на знач ER_NO_VALUE 0x1000_0000)
                    //2. младшее слово инвертировано (значения нет)
                    if ((u & 0xFFFF) == 0xFFFF)
                    {
                        // Example: u = 0x0000FFFF becomes 0x1000FFFF here and 0x10000000 on the
                        // next line, so only bit 28 ("Нет данных") remains set.
                        u |= 0x1000_0000;
                        u &= 0xFFFF_0000;
                    }
                    // On a little-endian machine, BitArray index n equals bit n of u, which
                    // matches the numbering used in OnGetEquipEvents.
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(u))));
                }
            }
            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (!args.EquipEventGroup.Name.StartsWith("НС"))
                return;
            args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
            args.DefineEquipEvent(1, "Ошибка чтения/записи EEPROM");
            args.DefineEquipEvent(2, "Сброс ОЗУ");
            args.DefineEquipEvent(3, "Неисправность часового кварца");
            args.DefineEquipEvent(4, "Неисправность RF трансивера");
            args.DefineEquipEvent(5, "Неисправен подающий термометр");
            args.DefineEquipEvent(6, "Неисправен обратный термометр");
            args.DefineEquipEvent(7, "Ошибка перепада температур");
            args.DefineEquipEvent(8, "Обратный поток воды");
            args.DefineEquipEvent(9, "High noise");
            args.DefineEquipEvent(10, "Low level");
            // Bit 28 is the bit set by the all-ones remap in OnGetEquipGroupValues.
            args.DefineEquipEvent(28, "Нет данных");
        }

        #endregion
    }
}
