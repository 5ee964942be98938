/*
 * Defines a heat meter type whose only accepted version is "227". The constructor registers serial
 * number, version and heating-system type settings, and one measuring system with energy,
 * operating-time and error-code parameters. It also adds four volume channels, three of which
 * carry a temperature, and hourly and daily archives. Setting responses are parsed into the
 * settings store, and OnCheckEquipSettings combines the version check with a check for UnitCode1.
 * OnDefineTable maps both archives onto one record layout that differs only in the last Terror
 * field, and OnGetEquipEvents names the eight error-code bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
#pragma warning disable format // @formatter:off
    public sealed class EquipTypeInfo_VTE_1_K3_227 : EquipTypeInfo_VTE_Base
    {
        internal EquipTypeInfo_VTE_1_K3_227(EquipTypeInfoSettings settings) : base(settings)
        {
            #region Параметры прибора
                
            // Приборные параметры 
            DefineSettings(new EquipSettingParam(165200, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // The list holds one entry, "227", the same string OnGetVersionGroup accepts, so any
            // other version fails the check with NoVersion.
            DefineSettings(new EquipSettingParam(165201, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("227", "ВТЭ-1 К3 тип 227");

            // Codes 0 to 3 select the heating system type; the response handler stores the parsed
            // code in Units1.
            var pUnits1 = DefineSettings(new EquipSettingParam(165220, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип системы отопления", EquipSettingParamValueTypeEnum.List));
            pUnits1.values.Add("0", "закрытая система расходомер на подаче");
            pUnits1.values.Add("1", "закрытая система расходомер на обратке");
            pUnits1.values.Add("2", "открытая обычная система");
            pUnits1.values.Add("3", "открытая тупиковая");

            #endregion Параметры прибора


            // Типы схем каналов теплосчётчика
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            #region Общие параметры

            DefineMeasureParam(new MeasureParam("Time", CommonParamEnum.DateTime));

            var mSystem = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(mSystem);

            // Tnorm and Terror have no request id, unlike Q, and OnDefineTable references them by
            // name.
            DefineMeasureParam(new MeasureParam(mSystem, "Tnorm", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(mSystem, "Terror", CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam(mSystem, "Q", 165202, CommonParamGroupEnum.ThermalEnergyConsumed));

            // The group shares the ErrorCode name because OnGetEquipEvents matches it exactly.
            DefineMeasureParam(new MeasureParam(mSystem, "ErrorCode", 165212, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ErrorCode"], new EquipEventGroup("ErrorCode", BitNumberStyleEnum.BitNumber));

            #endregion Общие параметры

            var g = new MeasureChannelGroup();
            DefineMeasureChannelGroup(g);

            // All four channels accept the same scheme roles. Each has its own volume, channels 1
            // to 3 add tпод, tобр and tдоп in turn, and channel 4 has volume only.
            var c1 = new MeasureChannel(g, 1, "Канал 1", mSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(c1);
            DefineMeasureParam(new MeasureParam(c1, "V1", 165206, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(c1, "tпод", 165203, CommonParamEnum.Temperature));

            var c2 = new MeasureChannel(g, 2, "Канал 2", mSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(c2);
            DefineMeasureParam(new MeasureParam(c2, "V2", 165207, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(c2, "tобр", 165204, CommonParamEnum.Temperature));

            var c3 = new MeasureChannel(g, 3, "Канал 3", mSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(c3);
            DefineMeasureParam(new MeasureParam(c3, "V3", 165208, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(c3, "tдоп", 165205, CommonParamEnum.Temperature));

            var c4 = new MeasureChannel(g, 4, "Канал 4", mSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(c4);
            DefineMeasureParam(new MeasureParam(c4, "V4", 165209, CommonParamEnum.Volume));

            // Both archives are keyed by time and are laid out field by field in OnDefineTable
            // under these same ids.
            DefineTable(new TableInfo(165300, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1023, 64));
            DefineTable(new TableInfo(165301, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day,  128, 64));
        }

        /// <summary>
        /// Only Values[0] of each response is used, and responses with unknown ids are skipped.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var req in responses)
            {
                var reqData = ResponseData.Parse(req);

                switch (req.ParamId)
                {
                    case 165200: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = reqData.Values[0]; break;
                    case 165201: esProcessInfo.EquipSettingsInfo["Version"] = reqData.Values[0]; break;
                    // int.Parse throws on text that is not an integer; the exception leaves the
                    // loop, and responses after it are not processed.
                    case 165220: esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(reqData.Values[0]); break;
                }
            }
        }

        /// <summary>
        /// An exact match on "227" returns group 0; null, whitespace or any other text returns -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            if (version == "227")
                return 0;

            return -1;
        }

        /// <summary>
        /// Both records share one byte layout, where each field's offset follows the previous one
        /// by its size. For example, Q is a 4-byte float at 9, so V1 starts at 13, and the chain
        /// runs on to ErrorCode at 35 and the 6-byte Time at 38.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Serves as the delta maximum only for the two ushort hour counters; the float fields
            // use ZeroValue_10_000_000.
            const int maxValue = 65534; // ((2 ^ 16) - 1) - 1;

            switch (args.Table.ParamId)
            {
                case 165300:
                    {
                        /* Измеренные значения */
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 6, 38)));
                        // Tnorm and the cumulative Terror_итог are 2-byte unsigned hour counters
                        // at offsets 5 and 7, turned into per-record deltas with maxValue as their
                        // maximum.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 5)),
                            maxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror"], "Terror_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 7)),
                            maxValue);
                        // Q and V1 to V4 are 4-byte floats placed back to back at 9, 13, 17, 21
                        // and 25, each delta-integrated with ZeroValue_10_000_000 as maximum.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 9)),
                            ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 13)),
                            ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 17)),
                            ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 21)),
                            ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 25)),
                            ZeroValue_10_000_000);
                        // Temperatures are signed 2-byte values divided by 100 and stored as plain
                        // fields with no integration; a raw 6543 becomes 65.43 °C and a raw -150
                        // becomes -1.5 °C.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tпод"], "tпод", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                            TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 29)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                            TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 31)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп"], "tдоп", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                            TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 33)));

                        // ErrorCode is one byte at 35, linked to the ErrorCode status parameter
                        // whose bits OnGetEquipEvents names.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 35)));

                        // In the hourly record, Terror is a single byte in minutes summed by
                        // DefineMakeTotal, so one record can hold at most 255.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 36)));
                        break;
                    }

                // Same layout and conversions as the hourly record; only the final Terror field
                // differs.
                case 165301:
                    {
                        /* Измеренные значения */
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 6, 38)));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 5)),
                            maxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror"], "Terror_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 7)),
                            maxValue);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 9)),
                            ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 13)),
                            ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 17)),
                            ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 21)),
                            ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 25)),
                            ZeroValue_10_000_000);
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tпод"], "tпод", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                            TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 29)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                            TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 31)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп"], "tдоп", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                            TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 33)));

                        args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 35)));

                        // In the daily record, Terror is a 2-byte value in hours at 36, covering
                        // bytes 36 and 37 just before Time at 38.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 36)));
                        break;
                    }
            }
        }

        /// <summary>
        /// Flags are combined by OR: an unrecognized version adds NoVersion and a missing UnitCode1
        /// adds NoSettings, and both can appear together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings["UnitCode1"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Exact name match, so only the ErrorCode group gets these texts; bits 0 to 7 span the
            // whole byte read at offset 35, and none carries a common event meaning.
            if (args.EquipEventGroup.Name == "ErrorCode")
            {
                args.DefineEquipEvent(00, "Отсутствие расхода по счетчику воды");
                args.DefineEquipEvent(01, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
                args.DefineEquipEvent(02, "Обратное подключение термопреобразователей сопротивления");
                args.DefineEquipEvent(03, "Ошибка системы измерения температур");
                args.DefineEquipEvent(04, "Счетчик часов наработки превысил 4,5 года");
                args.DefineEquipEvent(05, "Необходимость замены батареи питания");
                args.DefineEquipEvent(06, "Ошибка памяти EEPROM");
                args.DefineEquipEvent(07, "Энергия в открытой системе отрицательна");
            }
        }
    }
#pragma warning restore format // @formatter:on
}
