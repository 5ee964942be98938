/*
 * Describes one kind of Pulsar heat meter to the shared equipment framework. The constructor
 * registers three identification settings and then calls DefineMeasureParams. That method builds a
 * measure system, two flow channels, four impulse-input channels, their named parameters and three
 * time-keyed archive tables. The overridden hooks run later. They check the version, store setting
 * responses, lay out archive fields, fill computed volumes, decode setting codes and name
 * status-word events. Several hooks look up MeasureParams and channel fields by the exact names
 * given in DefineMeasureParams, so a rename must be made in both places.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarHeatMeterStandart : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// Internal, so only code in this assembly can create it. Settings are defined before
        /// measure parameters, and DefineMeasureParams runs last, after SchemeSystemType is set.
        /// </summary>
        internal EquipTypeInfo_PulsarHeatMeterStandart(EquipTypeInfoSettings settings)
            : base(settings)
        {
            EquipSettingParam defEquipSetting;

            // Parameter id 306000 is the one OnProcessEquipSettingResponses stores under
            // "Version". It is marked read-only, as is 306005 below. The serial number 306009 is
            // not marked read-only and uses the constructor's default value type.
            defEquipSetting = DefineSettings(new EquipSettingParam(306000, EquipSettingParamPurposeEnum.All, null, "Version",
                "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            defEquipSetting.ReadOnly = true;

            defEquipSetting = DefineSettings(new EquipSettingParam(306009, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                "Заводской номер прибора"));

            defEquipSetting = DefineSettings(new EquipSettingParam(306005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion",
                "Версия ПО", EquipSettingParamValueTypeEnum.String));
            defEquipSetting.ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_HVS;

            DefineMeasureParams();
        }

        private void DefineMeasureParams()
        {
            MeasureSystem mSystem;
            MeasureChannelGroup mChannelGroup;

            DefineMeasureSystem(mSystem = new MeasureSystem(1, "ИС"));
            // Time is defined without a measure system, unlike the parameters that follow, which
            // all belong to the system numbered 1.
            DefineMeasureParam(new MeasureParam("Time", 306002, CommonParamEnum.DateTime));

            DefineMeasureParam(new MeasureParam(mSystem, "dt", 306043, CommonParamGroupEnum.DifferenceOfTemperatures));
            DefineMeasureParam(new MeasureParam(mSystem, "G", 306040, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(mSystem, "N", 306047, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(mSystem, "Qтепл", 306045, CommonParamGroupEnum.ThermalEnergyConsumed));
            // Both energy totals share the ThermalEnergyConsumed group and differ only by name and
            // id.
            DefineMeasureParam(new MeasureParam(mSystem, "Qхол", 306046, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(mSystem, "Tнорм", 306048, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(mSystem, "Tош", 306057, CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam(mSystem, "Tнар", 306056, CommonParamGroupEnum.TimeWork));

            // The status word is read as binary. The event group attached next is found by the
            // name "НС", and OnGetEquipEvents recognises the same prefix.
            DefineMeasureParam(new MeasureParam(mSystem, "НС", 306049, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));


            DefineMeasureChannelGroup(mChannelGroup = new MeasureChannelGroup());

            // Id arrays are indexed by channel number minus an offset. Channels 1–2 use i - 1
            // (VdParamIds, tParamIds, pParamIds), and channels 3–6 use i - 3 (VimpParamIds).
            int[] VdParamIds = new int[] { 306038, 306039 };
            int[] VimpParamIds = new int[] { 306050, 306051, 306052, 306053 };
            int[] tParamIds = new int[] { 306041, 306042 };
            int[] pParamIds = new int[] { 306054, 306055 };

            // Расходомеры

            MeasureChannel mChannel;
            // Two flow channels allow all five scheme channel types. Each gets a temperature and a
            // pressure parameter named by its number, for example i = 2 gives "t2" (306042) and
            // "p2" (306055).
            for (int i = 1; i <= 2; i++)
            {
                DefineMeasureChannel(mChannel = new MeasureChannel(mChannelGroup, i, $"Канал_{i}", mSystem,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS));

                // Channel 1 carries the forward volume (306038) and channel 2 the reverse volume
                // (306039). These are the names OnDefineTable looks up as "Vпрям" and "Vреверс".
                if (i == 1)
                {
                    DefineMeasureParam(new MeasureParam(mChannel, $"Vпрям", VdParamIds[i - 1], CommonParamEnum.VolumeDirect));
                }
                else if (i == 2)
                {
                    DefineMeasureParam(new MeasureParam(mChannel, $"Vреверс", VdParamIds[i - 1], CommonParamEnum.VolumeReverse));
                }

                DefineMeasureParam(new MeasureParam(mChannel, $"t{i}", tParamIds[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mChannel, $"p{i}", pParamIds[i - 1], CommonParamEnum.Pressure));
            }


            // Импульсные входы
            for (int i = 3; i <= 6; i++)
            {
                // Impulse channels are numbered 3–6 but named from 1. For example, i = 3 gives
                // channel "Имп_вход_1" and parameter "Vимп1" with id 306050. These channels allow
                // only the GVS and HVS scheme types.
                DefineMeasureChannel(mChannel = new MeasureChannel(mChannelGroup, i, $"Имп_вход_{i - 2}", mSystem,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS));

                DefineMeasureParam(new MeasureParam(mChannel, $"Vимп{i - 2}", VimpParamIds[i - 3], CommonParamEnum.Volume));
            }


            // These three table ids are the ones OnDefineTable's switch handles, so all three get
            // the same field layout.
            DefineTable(new TableInfo(306058, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
            DefineTable(new TableInfo(306059, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184));
            DefineTable(new TableInfo(306060, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60));
        }

        /// <summary>
        /// Only the exact string "420" maps to version group 0. Null, whitespace and every other
        /// string give -1, which OnCheckEquipSettings treats as no version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }

            if (version == "420")
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// ResponseData.Parse runs on every response, but only ids 306000, 306009 and 306005 are
        /// kept, each taking the first parsed value. Version and ExtendedVersion go into the
        /// settings indexer, while the serial number goes into TempData. Responses with other ids
        /// are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef msgDef in responses)
            {
                ResponseData respData = ResponseData.Parse(msgDef);

                if (msgDef.ParamId == 306000)
                {// version
                    esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
                }
                else if (msgDef.ParamId == 306009)
                {
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
                }
                else if (msgDef.ParamId == 306005)
                {// ExtendedVersion
                    esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = respData.Values[0];
                }
            }
        }

        /// <summary>
        /// Both checks OR in the same NoVersion flag, so the result cannot tell which one failed.
        /// For example, version "420" with a null ExtendedVersion still returns NoVersion, and only
        /// when both pass does the result stay Ok.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            if (equipSettings["ExtendedVersion"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return result;
        }

        /// <summary>
        /// All three archive tables share one record layout. PulsarArchiveStructure numbers 1–14
        /// give each field's place in the device record. Time is 6 bytes, and every other device
        /// field is 4 bytes, float or uint, stored as Double except the status word. Tables with
        /// any other id get no fields here.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 306058:
                case 306059:
                case 306060:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType(typeof(DateTime), 6, null)));
                    // DefineMakeDelta is used for accumulating counters, each with a zero-value
                    // constant from the base class: 100_000 for volumes and impulse inputs, 10_000
                    // for energies, 1_000_000 for hours. Temperatures and pressures are added as
                    // plain fields.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vпрям"], "Vпрям", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vреверс"], "Vреверс", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(2))), ZeroValue_100_000);
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтепл"], "Qтепл", MeasureUnitTypeEnum.GigaCalorie,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(5))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qхол"], "Qхол", MeasureUnitTypeEnum.GigaCalorie,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(6))), ZeroValue_10_000);
                    // Tнорм is read from the device as a uint but stored as Double.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_1_000_000);
                    // The status word is registered through DefineEventPair instead of as a delta
                    // or plain field. Its value feeds the "НС" event group defined earlier.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32,
                        new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(8))));
                    // Raw impulse input fields have a device position but no measure parameter.
                    // Each is followed by a "VимпN" field with no device type (None).
                    // OnMakePresentRowBegin fills that field from the raw input with the same
                    // trailing number.
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(9))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    // Pressures occupy record positions 13 and 14, after the impulse inputs,
                    // although p1 and p2 were defined with the flow channels.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(14))));
                    break;
            }
        }

        /// <summary>
        /// Copies raw impulse values into the computed volume fields of a presented row. The
        /// computed fields are selected as those with no device type, no StoreNatural and no
        /// TotalFieldPostfix ending, which matches the "VимпN" fields defined in OnDefineTable.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // With no table, the row is left unchanged.
            if (args.Table != null)
            {
                foreach (PresentField presentField in args.Fields.Where(f =>
                    f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null &&
                    !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value))
                {
                    // Takes the trailing digits of the field name, for example "Vимп3" gives "3".
                    // If the name ends in no digit, the match is empty, and EndsWith("") then
                    // accepts the first "Имп_вход_" field found.
                    string chPostfix = System.Text.RegularExpressions.Regex.Match(presentField.Field.Name, @"\d+$").Value;

                    // Обработаем объемы
                    if (presentField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        // ищем соответствующее поле
                        PresentField pfImp1 = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (pfImp1 != null && pfImp1.Value != null)
                        {
                            // Copied only when a matching input exists and has a value, so a
                            // missing or null input leaves the volume field as it was.
                            presentField.Value = (double)pfImp1.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives readable text for raw device setting values. Ids 306010, 306012, 306015, 306016
        /// and 306019 get two-entry value lists. Id 306029 is decoded by a function.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            args.Define(306010).DefineValues("нет", "да");
            args.Define(306012).DefineValues("энергия", "объем");
            args.Define(306015).DefineValues("положительное", "отрицательное");
            args.Define(306016).DefineValues("энергия", "объем");
            args.Define(306019).DefineValues("положительное", "отрицательное");
            args.Define(306029).DefineFunc(value =>
            {
                // ushort.Parse throws on text that is not a number or is outside 0–65535. Only 66
                // ("2400 8E1") and 4 ("9600 8N1") are named, and any other code gives an empty
                // string.
                ushort us = ushort.Parse(value);

                if (us == 66)
                {
                    return "2400 8E1";
                }
                else if (us == 4)
                {
                    return "9600 8N1";
                }

                return string.Empty;
            });
        }

        /// <summary>
        /// Fills the "НС" group attached to the status word, matched by name prefix. Events are
        /// defined for numbers 0–21 except 15, so number 15 and anything above 21 get no
        /// definition. Only numbers 3, 9, 10, 18 and 19 are also given a common event meaning.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Сброс даты, времени, всех значений счетчиков");
                args.DefineEquipEvent(1, "Ошибка чтения/записи FLASH/FRAM");
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(3, "Разрядилась батарея питания")
                    .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(4, "Неисправность часового кварца");
                args.DefineEquipEvent(5, "Неисправность радио модуля");
                args.DefineEquipEvent(6, "Замкнут антисаботажный геркон");
                args.DefineEquipEvent(7, "Реверсивный поток воды");
                args.DefineEquipEvent(8, "Отсутствует вода в трубопроводе");
                args.DefineEquipEvent(9, "Расход ниже порога")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
                args.DefineEquipEvent(10, "Расход выше порога")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi);
                args.DefineEquipEvent(11, "Ошибка микросхемы измерительного фронтенда");
                args.DefineEquipEvent(12, "Ошибка микросхемы измерительного контроллера");
                args.DefineEquipEvent(13, "Обрыв/Замыкание дроселя 1");
                args.DefineEquipEvent(14, "Обрыв/Замыкание дроселя 2");
                args.DefineEquipEvent(16, "Неисправность термометра в подающем трубопроводе");
                args.DefineEquipEvent(17, "Неисправность термометра в обратном трубопроводе");
                args.DefineEquipEvent(18, "Перепад температур по модулю выше порога")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Hi);
                args.DefineEquipEvent(19, "Перепад температур ниже настраиваемого")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(20, "Короткое замыкание в цепи питания датчиков давления 1");
                args.DefineEquipEvent(21, "Короткое замыкание в цепи питания датчиков давления 2");
            }
        }
    }
}
