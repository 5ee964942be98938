/*
 * Declares one Galleza Modbus device type to the framework. The constructor sets the driver file,
 * the register-exclusion tables, the version and serial-number settings, the measured values under
 * one system and two channel groups, and three status words, each tied to an event group. At run
 * time the overrides serve the base class: they read settings replies by parameter id, map the
 * stored version to a version group, flag a version that fits no group, and name each status bit.
 * The setting ids and the group and status-word names appear both in the constructor and in these
 * overrides, so changing one side alone breaks the match.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
namespace ObvaTo.Data {

    /// <summary>
    /// Параметры типа прибора Ро
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_RO : EquipTypeInfoGallezaModbus {

        internal EquipTypeInfo_Galleza_RO (EquipTypeInfoSettings settings) : base (settings) {
            Capability = EquipTypeCapabilityEnum.Params;
            DriverFileName = "Ro.dll";

            // может объединяться с другими приборами
            AllowProtocolMerge = true;

            DataBufferSize = 240;

            // Only key 3 gets an entry here, and it holds the single address 32770. The local
            // dictionary is not touched after it is wrapped.
            Dictionary<int, int[]> group4Registers = new Dictionary<int, int[]>();
            group4Registers[3] = new int[]{ 32770 };
            Group4Registers = new ReadOnlyDictionary<int,int[]>(group4Registers);

            #region NotExistRegisters
            // Each key maps to an array of address ranges, listed in ascending order without
            // overlap. Addresses between two ranges stay outside the table. For example, under key
            // 3 the ranges ending at 16383 and starting at 16392 leave 16384 through 16391
            // uncovered.
            Dictionary<int, Range<int>[]> notExistRegisters = new Dictionary<int, Range<int>[]>();

            notExistRegisters[3] = new Range<int>[]{
                new Range<int>(21, 16383),
                new Range<int>(16392, 32671),
                new Range<int>(32693, 32719),
                new Range<int>(32741, 32767),
                new Range<int>(32796, 49151),
                new Range<int>(49160, 49195),
            };
            notExistRegisters[4] = new Range<int>[]{
                new Range<int>(9, 32767),
                new Range<int>(32770, 49151),
                new Range<int>(49168, 49179),
                new Range<int>(49182, 49221),
            };

            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(notExistRegisters);
            #endregion

            EquipSettingParam esp;


            // The id 34132 is also the case label in OnProcessEquipSettingResponses that stores
            // the reply as "Version". The one list entry begins 14.11, which matches the two parts
            // tested in OnGetVersionGroup.
            esp = DefineSettings(new EquipSettingParam(34132, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("GALLEZA 14.11.00.00", "14.11.xx.xx");

            // The id 34106 must match the case label that copies the reply into TempData under
            // "SerialNumber".
            esp = DefineSettings(new EquipSettingParam(34106, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS;
            // The time parameter is defined without a system or channel, unlike every other
            // parameter here.
            var param = DefineMeasureParam(new MeasureParam("Time", 34135, CommonParamEnum.DateTime));

            MeasureSystem ps1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ps1);
            DefineMeasureParam(new MeasureParam(ps1, "tнар", 34121, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam(ps1, "tвн", 34122, CommonParamEnum.TemperatureInside));

            // Channel numbers count from 1 within each group. Each temperature channel carries one
            // scheme channel type and one temperature parameter.
            MeasureChannelGroup tInPG = new MeasureChannelGroup(1, "Каналы температуры");
            DefineMeasureChannelGroup(tInPG);

            MeasureChannel mcIn = new MeasureChannel(tInPG, 1, string.Format("Канал {0}", 1), ps1, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mcIn);
            DefineMeasureParam(new MeasureParam(mcIn, "tпр", 34124, CommonParamEnum.Temperature));
            MeasureChannel mcOut = new MeasureChannel(tInPG, 2, string.Format("Канал {0}", 2), ps1, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mcOut);
            DefineMeasureParam(new MeasureParam(mcOut, "tобр", 34125, CommonParamEnum.Temperature));
	        MeasureChannel mcGvs = new MeasureChannel(tInPG, 3, string.Format("Канал {0}", 3), ps1, SchemeChannelTypeEnum.GVS_in);
	        DefineMeasureChannel(mcGvs);
            DefineMeasureParam(new MeasureParam(mcGvs, "tГВС", 34123, CommonParamEnum.Temperature));

            // This group is created with the same number, 1, as the temperature group. Its single
            // channel is given five scheme channel types, SO_in through HVS, and it carries the
            // only flow parameter, Q.
            MeasureChannelGroup qInPG = new MeasureChannelGroup(1, "Каналы расхода");
            DefineMeasureChannelGroup(qInPG);

            MeasureChannel mcIn2 = new MeasureChannel(qInPG, 1, string.Format("Канал {0}", 1), ps1, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS);
            DefineMeasureChannel(mcIn2);
            DefineMeasureParam(new MeasureParam(mcIn2, "Q", 34130, CommonParamEnum.ExpenseVolume));


            // The three status words differ only in name, address and the boolean argument, which
            // is false only for "ССдоп".
            DefineMeasureParam(new MeasureParam(ps1, "СС", 34118, true, StatusWordFormatEnum.BitNumberStringSpace, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "ССдоп", 34119, false, StatusWordFormatEnum.BitNumberStringSpace, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ps1, "Ошибки", 34120, true, StatusWordFormatEnum.BitNumberStringSpace, CommonParamEnum.StatusWord));

            // MeasureParams is indexed by the names defined just above, so these calls must come
            // after those definitions and each string must match exactly. The group name is also
            // the string that OnGetEquipEvents compares against.
            DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["ССдоп"], new EquipEventGroup("ССдоп", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));
        }



        /// <summary>
        /// Returns 0 when the parsed version begins 14.11, and -1 otherwise, including when
        /// GetVersionParts returns null. Only the first two parts are checked. For example, parts
        /// 14, 11, 3, 0 give 0, while 14, 12, 0, 0 give -1.
        /// </summary>
        protected override int OnGetVersionGroup (string version) {
            List<int> verParts = GetVersionParts(version, 2, 4);
            if (verParts != null && verParts[0] == 14 && verParts[1] == 11) {
                return 0;
            }
            return -1;
        }


        /// <summary>
        /// The result is either Ok alone or Ok combined with NoVersion. NoVersion is added whenever
        /// the stored version falls in no group.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;

            // проверка версии прибора
            if (OnGetVersionGroup(equipSettings.Version) == -1) {
                res |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return res;
        }



        /// <summary>
        /// Each reply is parsed and then routed by its parameter id, and only the first parsed
        /// value is kept. Replies with any other id are parsed but ignored. The version goes into
        /// the settings themselves, where OnCheckEquipSettings reads it, while the serial number
        /// goes into TempData.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
            // разбираем ответы
            foreach (ObvaTo.Data.Transport.RequestDef rd in responses) {
                ResponseData rdr = ResponseData.Parse(rd);
                switch (rd .ParamId) {
                    // Версия прибора
                    case 34132:
                        esProcessInfo.EquipSettingsInfo["Version"] = rdr.Values[0];
                        break;

                    // СЗ прибора
                    case 34106:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdr.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// The names compared here must be the ones given to DefineEquipEventGroup in the
        /// constructor; a name that matches none of them leaves the group without events. Bit
        /// numbers start at 0: "СС" gets bits 0–7, "ССдоп" gets bit 0, and "Ошибки" gets bits 0–23.
        /// </summary>
        internal override void OnGetEquipEvents (DefineEquipEventGroupEventArgs args) {

            if (args.EquipEventGroup.Name == "СС") {
                args.DefineEquipEvent(0, "Разрешение автоматического регулирования");
                args.DefineEquipEvent(1, "Завершение настройки прибора");
                args.DefineEquipEvent(2, "Протекание периода настройки до повторного пуска");
                args.DefineEquipEvent(3, "Разрешение работы алгоритма расчета данных");
                args.DefineEquipEvent(4, "Сбой измерений");
                args.DefineEquipEvent(5, "Первый цикл расчета");
                args.DefineEquipEvent(6, "Работа в ручном режиме");
                args.DefineEquipEvent(7, "Глобальная ошибка в измерениях");
            }
            if (args.EquipEventGroup.Name == "ССдоп") {
                args.DefineEquipEvent(0, "Готовность измеренных данных после фильтров");
            }
            if (args.EquipEventGroup.Name == "Ошибки") {
                args.DefineEquipEvent(0, "Настройка не завершена");
                args.DefineEquipEvent(1, "Промежуточный файл поврежден");
                args.DefineEquipEvent(2, "Файл пользовательских настроек поврежден");
                args.DefineEquipEvent(3, "Файл настроек наладчика поврежден");
                args.DefineEquipEvent(4, "Файл настроек разработчика поврежден");
                args.DefineEquipEvent(5, "Файл расписания работы поврежден");
                args.DefineEquipEvent(6, "Файл расписания внешнего устройства поврежден");
                args.DefineEquipEvent(7, "Файл калибровок поврежден");
                args.DefineEquipEvent(8, "Сбой в канале измерений наружной температуры");
                args.DefineEquipEvent(9, "Сбой в канале измерений внутренней температуры");
                args.DefineEquipEvent(10, "Сбой в канале измерений температуры ГВС");
                args.DefineEquipEvent(11, "Сбой в канале измерений температуры в прямом трубопроводе");
                args.DefineEquipEvent(12, "Сбой в канале измерений температуры в обратном трубопроводе");
                args.DefineEquipEvent(13, "Превышение расхода");
                args.DefineEquipEvent(14, "Превышение температуры в обратном трубопроводе");
                args.DefineEquipEvent(15, "Превышение температуры в прямом трубопроводе");
                args.DefineEquipEvent(16, "Занижение температуры в прямом трубопроводе");
                args.DefineEquipEvent(17, "Превышение температуры ГВС");
                args.DefineEquipEvent(18, "Занижение температуры ГВС");
                args.DefineEquipEvent(19, "Нет исполнения команд по выходу управления клапаном отопления");
                args.DefineEquipEvent(20, "Нет исполнения команд по выходу управления клапаном ГВС");
                args.DefineEquipEvent(21, "Превышение порога времени отсутствия измерений");
                args.DefineEquipEvent(22, "Нет ответа от Flash памяти");
                args.DefineEquipEvent(23, "Повторный пуск не произведен");
            }
        }


    }

}
