/*
 * Describes a heat calculator read over Modbus to the data layer. The constructor registers
 * settings, measured parameters, one heating system with channels 1–3, stand-alone channels 7–9,
 * event groups and archive tables. The overrides then turn device answers into settings, events
 * and table rows. OnProcessEquipSettingResponses stores settings by parameter id under keys such
 * as Version, UnitCode1–UnitCode6 and the Crc keys, which the check, unit, contract-day and row
 * hooks read back. OnDefineTable builds table layouts with private helpers chosen by the archive
 * id sets in the readonly fields. Parameter and event-group names built in the constructor must
 * match the strings those methods look up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Описывает тепловычислитель "ТМК-N60"
    /// </summary>
    public class EquipTypeInfo_TMK_N60 : EquipTypeInfoModbus
    {
        #region Конструктор

        /// <summary>
        /// Создает и инициализирует экземпляр класса
        /// </summary>
        /// <param name="settings">Настройки объекта описания типа оборудования</param>
        public EquipTypeInfo_TMK_N60(EquipTypeInfoSettings settings)
            : base(settings)
        {
            //Возможности.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            //Общие настройки.
            //  Версия.
            DefineSettings(new EquipSettingParam(203000,
                EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            //  Заводской номер.
            DefineSettings(new EquipSettingParam(203001,
                EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            //  День расчетного периода.
            DefineSettings(new EquipSettingParam(203010,
                EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Дата отчета", EquipSettingParamValueTypeEnum.String));
            //  Единицы измерения тепловой энергии.
            EquipSettingParam esp = DefineSettings(new EquipSettingParam(
                203011, EquipSettingParamPurposeEnum.All, null, "UnitCode2",
                "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            // The list keys are the raw codes stored for setting 203011 (UnitCode2).
            // GetTableFieldSettings switches on Units2 with the same two codes, 0 for gigacalories
            // and 1 for gigajoules, so these entries and that switch have to change together.
            esp.values.Add("0", "Гкал");
            esp.values.Add("1", "ГДж");
            //  Тип канала V7.
            esp = DefineSettings(new EquipSettingParam(203215,
                EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Тип канала V7",
                EquipSettingParamValueTypeEnum.List));
            // The V7 channel type code is stored as UnitCode3. OnMakePresentRowBegin compares it
            // as text: "0" clears the V7 columns, "2" moves the V7 value into E7, and "1" leaves
            // the volume as read.
            esp.values.Add("0", "Не используется");
            esp.values.Add("1", "Вода/газ");
            esp.values.Add("2", "Электроэнергия");
            //  Тип канала V8.
            esp = DefineSettings(new EquipSettingParam(203216,
                EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Тип канала V8",
                EquipSettingParamValueTypeEnum.List));
            // The V8 channel type is stored as UnitCode4 and is paired with channel 8 by the {"4",
            // "8"} entry that OnMakePresentRowBegin uses to rewrite rows.
            esp.values.Add("0", "Не используется");
            esp.values.Add("1", "Вода/газ");
            esp.values.Add("2", "Электроэнергия");
            //  Тип канала V9.
            esp = DefineSettings(new EquipSettingParam(203217,
                EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Тип канала V9",
                EquipSettingParamValueTypeEnum.List));
            // The V9 channel type is stored as UnitCode5 and is paired with channel 9 by the {"5",
            // "9"} entry in OnMakePresentRowBegin. The code meanings are the same as for V7 and
            // V8.
            esp.values.Add("0", "Не используется");
            esp.values.Add("1", "Вода/газ");
            esp.values.Add("2", "Электроэнергия");
            //  Выбор схемы измерения 1.
            esp = DefineSettings(new EquipSettingParam(203262,
                EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Схема измерения 1",
                EquipSettingParamValueTypeEnum.List));
            // Scheme codes run from 0 to 46 without gaps, and 0 means not used. Labels are grouped
            // by a leading number: codes 1–18 are 1.x, 19–30 are 2.x, 31–36 are 3.x, 37–40 are 4.x
            // and 41–46 are 5.x. A label therefore can't be computed from the code with a single
            // offset.
            esp.values.Add("0", "Не использ.");
            esp.values.Add("1", "1.1");
            esp.values.Add("2", "1.2");
            esp.values.Add("3", "1.3");
            esp.values.Add("4", "1.4");
            esp.values.Add("5", "1.5");
            esp.values.Add("6", "1.6");
            esp.values.Add("7", "1.7");
            esp.values.Add("8", "1.8");
            esp.values.Add("9", "1.9");
            esp.values.Add("10", "1.10");
            esp.values.Add("11", "1.11");
            esp.values.Add("12", "1.12");
            esp.values.Add("13", "1.13");
            esp.values.Add("14", "1.14");
            esp.values.Add("15", "1.15");
            esp.values.Add("16", "1.16");
            esp.values.Add("17", "1.17");
            esp.values.Add("18", "1.18");
            // Code 19 starts the second group, so code 20 is "2.2", not "1.20".
            esp.values.Add("19", "2.1");
            esp.values.Add("20", "2.2");
            esp.values.Add("21", "2.3");
            esp.values.Add("22", "2.4");
            esp.values.Add("23", "2.5");
            esp.values.Add("24", "2.6");
            esp.values.Add("25", "2.7");
            esp.values.Add("26", "2.8");
            esp.values.Add("27", "2.9");
            esp.values.Add("28", "2.10");
            esp.values.Add("29", "2.11");
            esp.values.Add("30", "2.12");
            // Code 31 starts the third group, which has six schemes, 3.1 to 3.6.
            esp.values.Add("31", "3.1");
            esp.values.Add("32", "3.2");
            esp.values.Add("33", "3.3");
            esp.values.Add("34", "3.4");
            esp.values.Add("35", "3.5");
            esp.values.Add("36", "3.6");
            // Code 37 starts the fourth group, which has only four schemes, 4.1 to 4.4.
            esp.values.Add("37", "4.1");
            esp.values.Add("38", "4.2");
            esp.values.Add("39", "4.3");
            esp.values.Add("40", "4.4");
            // Code 41 starts the last group; code 46 ("5.6") is the highest key in the list.
            esp.values.Add("41", "5.1");
            esp.values.Add("42", "5.2");
            esp.values.Add("43", "5.3");
            esp.values.Add("44", "5.4");
            esp.values.Add("45", "5.5");
            esp.values.Add("46", "5.6");
            //  Контрольная сумма конфигурации МЧ.
            DefineSettings(new EquipSettingParam(203334,
                EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "КС МЧ")).ReadOnly = true;
            //  Контрольная сумма конфигурации ПО.
            DefineSettings(new EquipSettingParam(203333,
                EquipSettingParamPurposeEnum.All, null, "CrcSoftware2", "КС ПО")).ReadOnly = true;
            //  Контрольная сумма настроечных параметров.
            DefineSettings(new EquipSettingParam(203335,
                EquipSettingParamPurposeEnum.All, null, "CrcSettings", "КС Настроечных параметров")).ReadOnly = true;
            //  Контрольная сумма калибровочных параметров.
            DefineSettings(new EquipSettingParam(203336,
                EquipSettingParamPurposeEnum.All, null, "CrcCalibration", "КС Калибровочных параметров")).ReadOnly = true;

            #region Параметры

            //Время.
            DefineMeasureParam(new MeasureParam("Time", 203009, CommonParamEnum.DateTime));
            //День расчетного периода.
            DefineMeasureParam(new MeasureParam("ContractDay", 203010, CommonParamEnum.ContractDay));
            //Контрольная сумма конфигурации МЧ.
            DefineMeasureParam(new MeasureParam("КСПО", 203334, CommonParamEnum.CrcSoftware));
            //Контрольная сумма конфигурации ПО.
            DefineMeasureParam(new MeasureParam("КСПО2", 203333, CommonParamEnum.CrcSoftware));
            //Контрольная сумма настроечных параметров.
            DefineMeasureParam(new MeasureParam("КС", 203335, CommonParamEnum.CrcSettings));
            //Контрольная сумма калибровочных параметров.
            DefineMeasureParam(new MeasureParam("КСК", 203336, CommonParamEnum.CrcCalibration));

            //ТС.
            SchemeSystemType = SchemeSystemTypeEnum.SO |
                SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS |
                SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV |
                SchemeSystemTypeEnum.STV;

            // Each per-system id array holds one entry per heating system, and the loop below
            // indexes it with sysNumber - 1. Array names don't always match the parameter they
            // feed: paramIdTimeWork supplies the id of Qо_Тс1, and paramIdTemperatureColdWater
            // that of Qгвс_Тс1. Match them through the call that reads them. Raising the loop
            // bound requires a second id in every array, or the index goes out of range.
            int[] paramIdTimeWork = new int[] { 203219 };
            int[] paramIdTemperatureColdWater = new int[] { 203220 };
            int[] paramIdWeightConsumed = new int[] { 203227 };
            int[] paramIdTimeWorkTs1 = new int[] { 203243 };
            int[] paramIdTimeIdle = new int[] { 203244 };
            int[] paramIdTimeWorkPauseFist = new int[] { 203245 };
            int[] paramIdTimeGLessGmin = new int[] { 203246 };
            int[] paramIdTimeGmoreGmax = new int[] { 203247 };
            int[] paramIdTimeDeltaTMoreDifferenceTemperatures = new int[] { 203248 };
            int[] paramIdTimeIdleFailure = new int[] { 203249 };
            int[] paramIdTimeIdleEmptyPipe = new int[] { 203250 };
            int[] paramIdStatusWordChannel = new int[] { 203251 };
            int[] paramIdStatusWord = new int[] { 203252 };
            // The jagged arrays add a channel index. The outer index is sysNumber - 1 and the
            // inner one is i - 1 for channels 1–3. For example, paramIdWeights[0][1] = 203222
            // becomes the id of M2_Тс1.
            int[][] paramIdWeights = new int[][] { new int[] { 203221, 203222, 203223 } };
            int[][] paramIdWeightsReverse = new int[][] { new int[] { 203224, 203225, 203226 } };
            int[][] paramIdVolumes = new int[][] { new int[] { 203228, 203229, 203230 } };
            int[][] paramIdVolumesReverse = new int[][] { new int[] { 203231, 203232, 203233 } };
            // Temperatures, differences and pressures use the same layout.
            // paramIdTemperatures[0][2] = 203255 feeds t3_Тс1, and paramIdPressures[0][0] = 203259
            // feeds P1_Тс1.
            int[][] paramIdTemperatures = new int[][] { new int[] { 203253, 203254, 203255 } };
            int[][] paramIdDifferenceOfTemperatures = new int[][] { new int[] { 203256, 203257, 203258 } };
            int[][] paramIdPressures = new int[][] { new int[] { 203259, 203260, 203261 } };

            // These device-level parameters belong to no system or channel. DefineCommonFields,
            // DefineCommonTotalsFields and the event-group bindings look up tхв, Pхв, tвозд, Qобщ,
            // Твкл, Твыкл and the three status words by these exact names. Renaming one here
            // breaks those MeasureParams lookups.
            DefineMeasureParam(new MeasureParam("tхв", 203199, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв", 203200, CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("tхв.удал", 203140, CommonParamEnum.SetDataTemperatureColdWater));
            DefineMeasureParam(new MeasureParam("tвозд", 203201, CommonParamEnum.TemperatureOutside));
            // Status words are defined with the true flag and the Binary format. The same names
            // are later bound to EquipEventGroup objects, whose bit meanings are filled in by
            // OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam("НС_апп", 203202, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("НС_общ", 203203, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Доп_НС", 203218, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Qобщ is one parameter behind two columns. DefineCommonFields turns it into a
            // totalled float column, and DefineCommonTotalsFields turns it into an "_итог" delta
            // column with the same parameter.
            DefineMeasureParam(new MeasureParam("Qобщ", 203195, CommonParamGroupEnum.ThermalEnergyConsumed));
            // Твкл is placed in the TimeWork group and marked with SetIsNoDefault. Tраб_Тс1 gets
            // the same treatment below, while Tраб_шт_Тс1 shares the TimeWork group without the
            // mark.
            DefineMeasureParam(new MeasureParam("Твкл", 203197, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam("Твыкл", 203198, CommonParamEnum.TimeIdlePowerLack));

            // One channel group serves both the system channels 1–3 and the stand-alone channels
            // 7–9. It is registered before any channel passes mcg to its constructor.
            MeasureChannelGroup mcg;
            DefineMeasureChannelGroup(mcg = new MeasureChannelGroup());

            // The loop runs for system 1 only, but its body is written for any sysNumber. Names
            // such as "Qо_Тс1" and the event groups "Кан_НС_Тс1" and "НС_Тс1" are produced by
            // adding the number to a fixed prefix.
            for (int sysNumber = 1; sysNumber <= 1; sysNumber++)
            {
                // The system is named "ТС" plus its number, for example "ТС1". It is defined
                // before the parameters and channels that take ms as their owner.
                MeasureSystem ms = new MeasureSystem(sysNumber,
                    string.Format("ТС{0}", sysNumber));

                DefineMeasureSystem(ms);

                // System parameter names have the form prefix + "_Тс" + number. DefineTsFields and
                // DefineTsTotalFields rebuild the same names from the "_Тс{0}" postfix, so for
                // system 1 both sides agree on "Qо_Тс1".
                DefineMeasureParam(new MeasureParam(ms, "Qо_Тс" + sysNumber.ToString(),
                    paramIdTimeWork[sysNumber - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(ms, "Qгвс_Тс" + sysNumber.ToString(),
                    paramIdTemperatureColdWater[sysNumber - 1], CommonParamEnum.ThermalEnergyConsumedGVS));
                DefineMeasureParam(new MeasureParam(ms, "dM_Тс" + sysNumber.ToString(),
                    paramIdWeightConsumed[sysNumber - 1], CommonParamGroupEnum.WeightConsumed));
                // Tраб_Тс1 is marked with SetIsNoDefault, like the device-level Твкл. Its sibling
                // Tраб_шт_Тс1, two calls below, stays in the same TimeWork group without the mark.
                DefineMeasureParam(new MeasureParam(ms, "Tраб_Тс" + sysNumber.ToString(),
                    paramIdTimeWorkTs1[sysNumber - 1], CommonParamGroupEnum.TimeWork).SetIsNoDefault());
                DefineMeasureParam(new MeasureParam(ms, "Tост_Тс" + sysNumber.ToString(),
                    paramIdTimeIdle[sysNumber - 1], CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(ms, "Tраб_шт_Тс" + sysNumber.ToString(),
                    paramIdTimeWorkPauseFist[sysNumber - 1], CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(ms, "Tmin_Тс" + sysNumber.ToString(),
                    paramIdTimeGLessGmin[sysNumber - 1], CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(ms, "Tmax_Тс" + sysNumber.ToString(),
                    paramIdTimeGmoreGmax[sysNumber - 1], CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(ms, "Tdt_Тс" + sysNumber.ToString(),
                    paramIdTimeDeltaTMoreDifferenceTemperatures[sysNumber - 1],
                    CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                DefineMeasureParam(new MeasureParam(ms, "Tф_Тс" + sysNumber.ToString(),
                    paramIdTimeIdleFailure[sysNumber - 1], CommonParamGroupEnum.TimeIdleFailure));
                // Tпуст_тр_Тс1 is the one system parameter given no common parameter kind or
                // group. It still gets its own column in both per-system table helpers.
                DefineMeasureParam(new MeasureParam(ms, "Tпуст_тр_Тс" + sysNumber.ToString(),
                    paramIdTimeIdleEmptyPipe[sysNumber - 1]));
                // Кан_НС_Тс1 and НС_Тс1 are binary status words. After the channel loop they are
                // looked up by name and bound to event groups, so they must be defined before that
                // binding.
                DefineMeasureParam(new MeasureParam(ms, "Кан_НС_Тс" + sysNumber.ToString(),
                    paramIdStatusWordChannel[sysNumber - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(ms, "НС_Тс" + sysNumber.ToString(),
                    paramIdStatusWord[sysNumber - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

                // Channels 1–3 belong to both mcg and the system ms. OnGetEquipEvents collects
                // them through ms.Channels keyed by Number, so the numbers 1, 2 and 3 used here
                // are the keys chs[1]..chs[3] there.
                for (int i = 1; i <= 3; i++)
                {
                    MeasureChannel mc;
                    // Each system channel accepts the listed scheme channel types: heating in, out
                    // and reverse out, hot water in and out, refill, cold water and STV.
                    DefineMeasureChannel(mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), ms,
                        SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                        SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV));
                    // Per-channel names put the channel first and the system second. With i = 2
                    // and sysNumber = 1 this gives "M2_Тс1" with id paramIdWeights[0][1].
                    DefineMeasureParam(new MeasureParam(mc, string.Format("M{0}_Тс{1}", i, sysNumber),
                        paramIdWeights[sysNumber-1][i-1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(mc, string.Format("M{0}R_Тс{1}", i, sysNumber),
                        paramIdWeightsReverse[sysNumber-1][i-1], CommonParamEnum.WeightReverse));
                    // The direct volume is registered under two parameter kinds, VolumeDirect and
                    // Volume. The reverse volume below gets only VolumeReverse.
                    DefineMeasureParam(new MeasureParam(mc, string.Format("V{0}_Тс{1}", i, sysNumber),
                        paramIdVolumes[sysNumber-1][i-1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(mc, string.Format("V{0}R_Тс{1}", i, sysNumber),
                        paramIdVolumesReverse[sysNumber-1][i-1], CommonParamEnum.VolumeReverse));
                    DefineMeasureParam(new MeasureParam(mc, string.Format("t{0}_Тс{1}", i, sysNumber),
                        paramIdTemperatures[sysNumber-1][i-1], CommonParamEnum.Temperature));
                    // The temperature differences are attached to the system ms, not to the
                    // channel mc, although they are named and numbered per channel. For i = 3 this
                    // gives dt3_Тс1, owned by ТС1.
                    DefineMeasureParam(new MeasureParam(ms, string.Format("dt{0}_Тс{1}", i, sysNumber),
                        paramIdDifferenceOfTemperatures[sysNumber-1][i-1], CommonParamGroupEnum.DifferenceOfTemperatures));
                    DefineMeasureParam(new MeasureParam(mc, string.Format("P{0}_Тс{1}", i, sysNumber),
                        paramIdPressures[sysNumber-1][i-1], CommonParamEnum.Pressure));
                }

                // The event group is bound to the status word through a MeasureParams lookup by
                // the same name. OnGetEquipEvents recognises the group by its "Кан_НС_Тс" prefix
                // and parses the number after it, so the name must stay prefix plus system number.
                DefineEquipEventGroup(MeasureParams["Кан_НС_Тс" + sysNumber.ToString()],
                    new EquipEventGroup("Кан_НС_Тс" + sysNumber.ToString(),
                        BitNumberStyleEnum.BitNumber));

                // НС_Тс1 is bound the same way. Its handler in OnGetEquipEvents removes the
                // five-character "НС_Тс" prefix to find the system.
                DefineEquipEventGroup(MeasureParams["НС_Тс" + sysNumber.ToString()],
                    new EquipEventGroup("НС_Тс" + sysNumber.ToString(),
                        BitNumberStyleEnum.BitNumber));
            }

            //Дополнительные каналы.
            int[] paramIdVolumesAddon = new int[] { 203206, 203207, 203208 };
            // Both add-on id arrays are indexed with i - 7, so channel 7 reads index 0 and channel
            // 9 reads index 2.
            int[] paramIdTimeWorkChannelsAddon = new int[] { 203212, 203213, 203214 };

            // Channels 7–9 are created without a system. OnGetEquipEvents relies on this when it
            // selects them for Доп_НС with the System == null filter, and their numbers become the
            // dictionary keys chs[7]..chs[9] there.
            for (int i = 7; i <= 9; i++)
            {
                MeasureChannel mc;
                DefineMeasureChannel(mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i),
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif));
                // V7–V9 and E7–E9 get the same device id from paramIdVolumesAddon; for example, V8
                // and E8 both use 203207. OnMakePresentRowBegin decides per channel, from
                // UnitCode3–UnitCode5, which of the two keeps the value in each row.
                DefineMeasureParam(new MeasureParam(mc, string.Format("V{0}", i),
                    paramIdVolumesAddon[i - 7], CommonParamEnum.Volume, CommonParamEnum.VolumeWork));
                DefineMeasureParam(new MeasureParam(mc, string.Format("E{0}", i),
                    paramIdVolumesAddon[i - 7], CommonParamEnum.ElectricEnergyActiveDirect));
                // Tраб7–Tраб9 use the separate work-time ids, so channel 8 gets 203213.
                DefineMeasureParam(new MeasureParam(mc, string.Format("Tраб{0}", i),
                    paramIdTimeWorkChannelsAddon[i - 7], CommonParamEnum.TimeWorkChannel));
            }

            // The device-level event groups are bound last, once all three status words exist.
            // Their names match the exact-name branches of OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["НС_апп"],
                new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_общ"],
                new EquipEventGroup("НС_общ", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Доп_НС"],
                new EquipEventGroup("Доп_НС", BitNumberStyleEnum.BitNumber));

            #endregion
            #region Архивы

            //Часовой архив тепловычислителя.
            DefineTable(new TableInfo(HourArchiveCommon,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, MaxRowCountHour));
            //Суточный архив тепловычислителя.
            DefineTable(new TableInfo(DailyArchiveCommon,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            //Месячный архив тепловычислителя.
            DefineTable(new TableInfo(MonthlyArchiveCommon,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            //Часовой архив ТС1.
            DefineTable(new TableInfo(HourlyArchiveTs1,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, MaxRowCountHour));
            //Суточный архив ТС1.
            DefineTable(new TableInfo(DailyArchiveTs1,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            //Месячный архив ТС1.
            DefineTable(new TableInfo(MonthlyArchiveTs1,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            //Итоговый суточный архив тепловычислителя.
            DefineTable(new TableInfo(TotalDailyArchiveCommon,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            //Итоговый месячный архив тепловычислителя.
            DefineTable(new TableInfo(TotalMonthlyArchiveCommon,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            //Итоговый суточный архив ТС1.
            DefineTable(new TableInfo(TotalDailyArchiveTs1,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            //Итоговый месячный архив ТС1.
            DefineTable(new TableInfo(TotalMonthlyArchiveTs1,
                TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            //Часовой суммарный архив.
            DefineTable(new TableInfo(SummaryHourlyArchive,
                TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, MaxRowCountHour));
            //Суточный суммарный архив.
            DefineTable(new TableInfo(SummaryDailyArchive,
                TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
            //Месячный суммарный архив.
            DefineTable(new TableInfo(SummaryMonthlyArchive,
                TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));
            //Дополнительные архивы.
            //Архив НС.
            DefineTable(new TableInfo(NSArchive,
                TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 5000));
            // The NS and settings-change archives are keyed by Index instead of Time and carry
            // ArchiveTypeEnum.None. OnDefineTable gives them their own columns. Of the time-keyed
            // tables above, hourly ones are capped at MaxRowCountHour (1504), daily ones at 730
            // and monthly ones at 48. The three summary tables differ from the rest only by
            // passing true as the third argument.
            DefineTable(new TableInfo(LogArchive,
                TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));

            #endregion
        }

        #endregion
        #region Константы

        //Максимальное количество записей в Часовом архиве.
        public const int MaxRowCountHour = 1504;

        //Общие архивы.
        //  Часовой архив
        private const int HourArchiveCommon = 203002;
        //  Суточный архив.
        private const int DailyArchiveCommon = 203003;
        //  Месячный архив.
        private const int MonthlyArchiveCommon = 203004;
        //  Итоговый суточный архив.
        private const int TotalDailyArchiveCommon = 203005;
        //  Итоговый месячный архив.
        private const int TotalMonthlyArchiveCommon = 203008;
        //  Часовой архив ТС1.
        private const int HourlyArchiveTs1 = 203353;
        //  Суточный архив ТС1.
        private const int DailyArchiveTs1 = 203354;
        //  Месячный архив ТС1.
        private const int MonthlyArchiveTs1 = 203355;
        //  Итоговый суточный архив ТС1.
        private const int TotalDailyArchiveTs1 = 203356;
        //  Итоговый месячный архив ТС1.
        private const int TotalMonthlyArchiveTs1 = 203357;
        //  Часовой суммарный архив.
        private const int SummaryHourlyArchive = 203358;
        //  Суточный суммарный архив.
        private const int SummaryDailyArchive = 203359;
        //  Месячный суммарный архив.
        private const int SummaryMonthlyArchive = 203360;

        //Дополнительные архивы.
        //  Архив НС.
        private const int NSArchive = 203006;
        /// <summary>
        /// These ids feed DefineTable in the constructor and the id sets used by OnDefineTable and
        /// OnMakePresentRowBegin. An archive id that is in none of those sets gets only its Time
        /// column.
        /// </summary>
        private const int LogArchive = 203007;                         //Архив изменений настроек.

        #endregion
        #region Поля

        //Идентификаторы архивов.
        private readonly int[] _commonArchives = new int[] {
                HourArchiveCommon, DailyArchiveCommon, MonthlyArchiveCommon
            },
            _commonTotalArchives = new int[] {
                TotalDailyArchiveCommon, TotalMonthlyArchiveCommon
            },
            _nonTotalsTs1 = new int[] {
                HourlyArchiveTs1, DailyArchiveTs1, MonthlyArchiveTs1
            },
            _totalsTs1 = new int[] {
                TotalDailyArchiveTs1, TotalMonthlyArchiveTs1
            },
            _summaryArchives = new int[] {
                SummaryHourlyArchive, SummaryDailyArchive, SummaryMonthlyArchive
            };

        #endregion
        #region Методы

        /// <summary>
        /// Вызывается для получения группы версии прибора.
        /// </summary>
        /// <param name="version">Версия прибора</param>
        /// <returns>Группа версии прибора или -1, если версия не поддерживается</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // A null version yields -1, the same as an unsupported one, so OnCheckEquipSettings
            // reports NoVersion in both cases.
            if (version == null)
                return -1;

            // GetVersionParts receives the version text that follows its first 15 characters,
            // together with two arguments of 2. Only the first returned part is checked below.
            List<int> verParts = GetVersionParts(version.Substring(15), 2, 2);

            // A first part of 1 gives version group 0. A null result or any other first part falls
            // through to -1. If the parts come back as [1, 5] the group is 0, and [2, 0] gives -1.
            if (verParts != null && verParts[0] == 1)
                return 0;

            return -1;
        }

        /// <summary>
        /// Вызывается для проверки корректности настроек
        /// </summary>
        /// <param name="equipSettings">Настройки прибора</param>
        /// <param name="checkReason">Причина проверки настроек</param>
        /// <returns>Статус корректности настроек прибора</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
            EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are collected as flags with |=, starting from Ok, so several can be
            // reported at once. An unsupported version together with a missing CRC gives NoVersion
            // | NoSettings.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The stored Version goes through the same rules as in OnGetVersionGroup: a null
            // version or a first part other than 1 adds NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Indices 1 to 6 are checked for negative values. The first one found sets NoSettings,
            // and the break ends the scan because the flag can only be set once.
            for (int i = 1; i <= 6; i++)
                if (equipSettings[i] < 0)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }

            // These four CRC keys are filled by OnProcessEquipSettingResponses from parameters
            // 203333–203336. A null in any of them counts as missing settings.
            if (equipSettings["CrcSoftware"] == null ||
                equipSettings["CrcSoftware2"] == null ||
                equipSettings["CrcSettings"] == null ||
                equipSettings["CrcCalibration"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Index 1 must lie within 1..31, the same bounds OnGetContractTimeInfo applies to the
            // contract day. A value of 0 or 32 adds NoSettings.
            if (equipSettings[1] < 1 || equipSettings[1] > 31)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // The result can combine NoVersion and NoSettings. Ok comes back only when every check
            // above passed.
            return result;
        }

        /// <summary>
        /// Вызывается после получения конфигурации прибора
        /// </summary>
        /// <param name="esProcessInfo">Обработчик настроек прибора</param>
        /// <param name="responses">Запросы</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
            List<RequestDef> responses)
        {
            // Each response is parsed and routed by its ParamId. Ids missing from the switch are
            // skipped, and every case keeps only the first parsed value, resp.Values[0].
            foreach (RequestDef request in responses)
            {
                ResponseData resp = ResponseData.Parse(request);

                switch (request.ParamId)
                {
                    // Version goes into the main settings store, where OnCheckEquipSettings and
                    // OnGetSoftwareVersion read it back.
                    case 203000:
                        esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
                        break;

                    // The serial number is stored in TempData rather than in the indexed settings,
                    // unlike every other value handled in this switch.
                    case 203001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] =
                            resp.Values[0];
                        break;

                    // Parameter ids map to UnitCode1–UnitCode6 in the same order as the
                    // constructor's DefineSettings calls. 203010 becomes UnitCode1, 203011
                    // UnitCode2, 203215–203217 UnitCode3–UnitCode5, and 203262 UnitCode6.
                    case 203010:
                        esProcessInfo.EquipSettingsInfo["UnitCode" + 1] = resp.Values[0];
                        break;

                    case 203011:
                        esProcessInfo.EquipSettingsInfo["UnitCode" + 2] = resp.Values[0];
                        break;

                    // UnitCode3–UnitCode5 hold the V7–V9 channel type codes that
                    // OnMakePresentRowBegin reads as strings to decide between volume and energy.
                    case 203215:
                        esProcessInfo.EquipSettingsInfo["UnitCode" + 3] = resp.Values[0];
                        break;

                    case 203216:
                        esProcessInfo.EquipSettingsInfo["UnitCode" + 4] = resp.Values[0];
                        break;

                    case 203217:
                        esProcessInfo.EquipSettingsInfo["UnitCode" + 5] = resp.Values[0];
                        break;

                    case 203262:
                        esProcessInfo.EquipSettingsInfo["UnitCode" + 6] = resp.Values[0];
                        break;

                    // The CRC ids don't ascend with the keys: 203334 fills CrcSoftware and 203333
                    // fills CrcSoftware2, as in the constructor's DefineSettings calls. Keep the
                    // two in step when editing either.
                    case 203334:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = resp.Values[0];
                        break;

                    case 203333:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware2"] = resp.Values[0];
                        break;

                    case 203335:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = resp.Values[0];
                        break;

                    case 203336:
                        esProcessInfo.EquipSettingsInfo["CrcCalibration"] = resp.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Вызывается для определения версии ПО.
        /// </summary>
        /// <param name="equipSettingsInfo">Настройки прибора</param>
        /// <returns>Версия ПО.</returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // The software version is what StringHelper.RegexMatch returns for Version with a
            // pattern of two dotted number pairs joined by " Ver ", such as "2.1 Ver 3.04". The
            // argument 0 is passed as the last parameter.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+", 0);
        }

        /// <summary>
        /// Вызывается для определения событий прибора.
        /// </summary>
        /// <param name="args">Аргументы события</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Groups are told apart by name: the three device-level groups by exact match and the
            // per-system groups by prefix. The names come from the EquipEventGroup objects created
            // in the constructor. The first argument of DefineEquipEvent is a bit number, since
            // every group here uses BitNumberStyleEnum.BitNumber.
            if (args.EquipEventGroup.Name == "НС_апп")
            {
                // Bits 0 and 14 carry text only. Bits 1–8 are all classed as equipment failures.
                args.DefineEquipEvent(0, "Включение питания вычислителя");
                args.DefineEquipEvent(1, "Перезагрузка по Watchdog таймеру").
                    DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(2, "Аппаратная ошибка при измерении по всем каналам (некорректные ответы при обмене с АЦП)").
                    DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(3, "Отказ асинхронного таймера или генератора (кварца)").
                    DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(4, "Сбой CRC данных в FRAM, данные восстановлены из резервной копии").
                    DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(5, "Сбой CRC данных в FRAM в основной и резервной копиях").
                    DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(6, "Сбой CRC данных в DATAFLASH памяти, данные восстановлены из резервной копии").
                    DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(7, "Сбой CRC данных в DATAFLASH памяти в основной и резервной копиях").
                    DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(8, "Сбой CRC данных во FLASH памяти, сбой ПО").
                    DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                // Bits 9–11 report jumper positions and are classed as out of work mode, not as
                // failures.
                args.DefineEquipEvent(9, "Наличие перемычек J1 и J2 (ПРОВЕРКА)").
                    DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(10, "Наличие перемычки J1 (НАСТРОЙКА)").
                    DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(11, "Наличие перемычки J2 (КАЛИБРОВКА)").
                    DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                // Bit 12 maps to equipment shutdown and bit 13 to low battery.
                args.DefineEquipEvent(12, "Отсутствие питания").
                    DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(13, "Напряжение менее 3,1 В, разряд элемента питания").
                    DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(14, "Внешнее питание");
            }
            else if (args.EquipEventGroup.Name == "НС_общ")
            {
                // None of the НС_общ bits is given a meaning, so all fifteen are recorded as plain
                // events.
                args.DefineEquipEvent(0, "Сигнал на входе DIN1");
                args.DefineEquipEvent(1, "Сигнал на входе DIN2");
                args.DefineEquipEvent(2, "Сигнал на входе DINA");
                args.DefineEquipEvent(3, "Сигнал на входе DINB");
                args.DefineEquipEvent(4, "Сигнал на входе DINC");
                args.DefineEquipEvent(5, "Сигнал на входе DIND");
                args.DefineEquipEvent(6, "Летний период");
                args.DefineEquipEvent(7, "Зимний период");
                args.DefineEquipEvent(8, "Отказ tхв");
                args.DefineEquipEvent(9, "Отказ Pхв");
                args.DefineEquipEvent(10, "Отказ tвозд");
                args.DefineEquipEvent(11, "tхв>tвп или tхв<tнп");
                args.DefineEquipEvent(12, "Pхв>Pвп или Pхв<Pнп");
                args.DefineEquipEvent(13, "tвозд>tвп или tвозд<tнп");
                args.DefineEquipEvent(14, "Qобщ<0");
            }
            else if (args.EquipEventGroup.Name == "Доп_НС")
            {
                // Only channels without a system qualify, and the constructor creates exactly 7, 8
                // and 9 that way. ToDictionary keyed by Number makes chs[7]..chs[9] available for
                // the meanings below.
                Dictionary<int, MeasureChannel> chs = MeasureChannels.
                    Where(it => it.System == null).ToDictionary(it => it.Number);

                // Bits 0–8 come in threes per category: sensor failure, flow above the upper
                // limit, and flow below the lower limit. Each triple is ordered V7, V8, V9, so bit
                // 4 is "G8 above limit" tied to channel 8.
                args.DefineEquipEvent(0, "Отказ V7").DefineMeaning(
                    CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[7]);
                args.DefineEquipEvent(1, "Отказ V8").DefineMeaning(
                    CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[8]);
                args.DefineEquipEvent(2, "Отказ V9").DefineMeaning(
                    CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[9]);
                args.DefineEquipEvent(3, "G7>Gвп7").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chs[7]);
                args.DefineEquipEvent(4, "G8>Gвп8").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chs[8]);
                args.DefineEquipEvent(5, "G9>Gвп9").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chs[9]);
                args.DefineEquipEvent(6, "Gотс7<G7<Gнп7").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chs[7]);
                args.DefineEquipEvent(7, "Gотс8<G8<Gнп8").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chs[8]);
                args.DefineEquipEvent(8, "Gотс9<G9<Gнп9").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chs[9]);
                // Bits 9–11 carry text only. Bits 12–14 mark a stop of the matching channel 7, 8
                // or 9.
                args.DefineEquipEvent(9, "G7<Gотс7");
                args.DefineEquipEvent(10, "G8<Gотс8");
                args.DefineEquipEvent(11, "G9<Gотс9");
                args.DefineEquipEvent(12, "Останов V7").DefineMeaning(
                    CommonEventTypeEnum.Stop_Channel, chs[7]);
                args.DefineEquipEvent(13, "Останов V8").DefineMeaning(
                    CommonEventTypeEnum.Stop_Channel, chs[8]);
                args.DefineEquipEvent(14, "Останов V9").DefineMeaning(
                    CommonEventTypeEnum.Stop_Channel, chs[9]);
            }
            else if (args.EquipEventGroup.Name.StartsWith("Кан_НС_Тс"))
            {
                // The system number is the group name with its nine-character "Кан_НС_Тс" prefix
                // removed: "Кан_НС_Тс1" leaves "1", which parses to 1. The channels of that system
                // are keyed by Number, so chs[1]..chs[3] exist.
                Dictionary<int, MeasureChannel> chs = MeasureSystems.First(
                    it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 9))).
                        Channels.ToDictionary(it => it.Number);

                // Bits come in triples per category, each ordered channel 1, 2, 3. Flow sensor
                // failure is bits 0–2, high flow 3–5, low flow 6–8 and below cut-off 9–11 (text
                // only). Temperature failure is 12–14 and temperature range 15–17; pressure
                // failure is 18–20 and pressure range 21–23. For example, bit 19 is the failure of
                // P2, tied to chs[2].
                args.DefineEquipEvent(0, "Отказ V1").DefineMeaning(
                    CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[1]);
                args.DefineEquipEvent(1, "Отказ V2").DefineMeaning(
                    CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[2]);
                args.DefineEquipEvent(2, "Отказ V3").DefineMeaning(
                    CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[3]);
                args.DefineEquipEvent(3, "G1>Gвп1").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chs[1]);
                args.DefineEquipEvent(4, "G2>Gвп2").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chs[2]);
                args.DefineEquipEvent(5, "G3>Gвп3").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chs[3]);
                args.DefineEquipEvent(6, "Gотс1<G1<Gнп1").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chs[1]);
                args.DefineEquipEvent(7, "Gотс2<G2<Gнп2").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chs[2]);
                args.DefineEquipEvent(8, "Gотс3<G3<Gнп3").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chs[3]);
                args.DefineEquipEvent(9, "G1<Gотс1");
                args.DefineEquipEvent(10, "G2<Gотс2");
                args.DefineEquipEvent(11, "G3<Gотс3");
                args.DefineEquipEvent(12, "Отказ t1").DefineMeaning(
                    CommonEventTypeEnum.Failure_TemperatureSensor, chs[1]);
                args.DefineEquipEvent(13, "Отказ t2").DefineMeaning(
                    CommonEventTypeEnum.Failure_TemperatureSensor, chs[2]);
                args.DefineEquipEvent(14, "Отказ t3").DefineMeaning(
                    CommonEventTypeEnum.Failure_TemperatureSensor, chs[3]);
                args.DefineEquipEvent(15, "t1>tвп1 или t1<tнп1").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chs[1]);
                args.DefineEquipEvent(16, "t2>tвп2 или t2<tнп2").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chs[2]);
                args.DefineEquipEvent(17, "t3>tвп3 или t3<tнп3").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chs[3]);
                args.DefineEquipEvent(18, "Отказ P1").DefineMeaning(
                    CommonEventTypeEnum.Failure_PressureSensor, chs[1]);
                args.DefineEquipEvent(19, "Отказ P2").DefineMeaning(
                    CommonEventTypeEnum.Failure_PressureSensor, chs[2]);
                args.DefineEquipEvent(20, "Отказ P3").DefineMeaning(
                    CommonEventTypeEnum.Failure_PressureSensor, chs[3]);
                args.DefineEquipEvent(21, "P1>Pвп1 или P1<Pнп1").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chs[1]);
                args.DefineEquipEvent(22, "P2>Pвп2 или P2<Pнп2").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chs[2]);
                args.DefineEquipEvent(23, "P3>Pвп3 или P3<Pнп3").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chs[3]);
                // Bits 24–29, empty pipe and reverse for each channel, are recorded without a
                // meaning.
                args.DefineEquipEvent(24, "Пустая труба V1");
                args.DefineEquipEvent(25, "Пустая труба V2");
                args.DefineEquipEvent(26, "Пустая труба V3");
                args.DefineEquipEvent(27, "Реверс V1");
                args.DefineEquipEvent(28, "Реверс V2");
                args.DefineEquipEvent(29, "Реверс V3");
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС_Тс"))
            {
                // This prefix, "НС_Тс", is five characters long, so "НС_Тс1" leaves "1". Neither
                // prefix is a prefix of the other, so the order of the two branches doesn't change
                // which one matches.
                MeasureSystem ms = MeasureSystems.First(it =>
                    it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));
                Dictionary<int, MeasureChannel> chs = ms.Channels.
                    ToDictionary(it => it.Number);

                args.DefineEquipEvent(0, "Внешнее событие");
                // The three low-difference bits share one meaning and aren't tied to a channel,
                // because the dt parameters belong to the system, not to a channel.
                args.DefineEquipEvent(1, "dt1<dtнп").DefineMeaning(
                    CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(2, "dt2<dtнп").DefineMeaning(
                    CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(3, "dt3<dtнп").DefineMeaning(
                    CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(4, "dt1<0");
                args.DefineEquipEvent(5, "dt2<0");
                args.DefineEquipEvent(6, "dt3<0");
                // Only bit 7 gets a meaning with two channels, chs[1] and chs[2]. Bit 8, the
                // mirror case, carries text only.
                args.DefineEquipEvent(7, "Gm2>Gm1·K").DefineMeaning(
                    CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight,
                    chs[1], chs[2]);
                args.DefineEquipEvent(8, "Gm1>Gm2·K");
                args.DefineEquipEvent(9, "Qо<0");
                args.DefineEquipEvent(10, "Qгвс<0");
                // Bits 11–14 are left undefined. Bit 15 marks a stop of the whole system ms rather
                // than of a channel.
                args.DefineEquipEvent(15, "Останов ТС").DefineMeaning(
                    CommonEventTypeEnum.Stop_System, ms);
            }
        }

        /// <summary>
        /// Вызывается для получения настроек поля таблицы.
        /// </summary>
        /// <param name="tableField">Специфические данные поля таблицы</param>
        /// <param name="equipSettings">Настройки прибора</param>
        /// <returns>Настройки поля таблицы</returns>
        public override TableFieldSettings GetTableFieldSettings(
            TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Only fields whose settings belong to the thermal energy unit group are overridden.
            // Units2 = 0 gives GigaCalorie and 1 gives GigaJoule. Any other code, or a field
            // without settings, falls through to the base implementation.
            if (tableField.Settings != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type ==
                    MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    switch (equipSettings.Units2)
                    {
                        case 0:
                            return new TableFieldSettings(
                                MeasureUnitTypeEnum.GigaCalorie);
                        case 1:
                            return new TableFieldSettings(
                                MeasureUnitTypeEnum.GigaJoule);
                    }
                }
            }

            return base.GetTableFieldSettings(tableField, equipSettings);
        }

        /// <summary>
        /// Вызывается для определения типа архивности динамического архива.
        /// </summary>
        /// <param name="tableInfo">Архив</param>
        /// <returns>Тип архивности динамического архива (начало или конец интервала).</returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every archive of this device type, whatever tableInfo holds, stamps its rows with
            // the end of the interval.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Вызывается для определения расчетного срока по умолчанию.
        /// </summary>
        /// <param name="equipSettingsInfo">Настройки прибора</param>
        /// <returns>Расчетный срок</returns>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            // Day 1 is used when ContractDay is missing, not a number, or out of range.
            int day = 1;

            string dayVal = GetMeasureParamValueFromEquipSettings(
                "ContractDay", equipSettingsInfo);

            // The stored day moves forward by one and wraps: 25 gives 26, 30 gives 31, and 31
            // gives 1. Values outside 1..31, such as 0 or 40, keep the default of 1.
            if (dayVal != null && int.TryParse(dayVal, out int dayInt))
                if (dayInt >= 1 && dayInt <= 31)
                    day = dayInt == 31 ? 1 : dayInt + 1;

            // The computed day is the second constructor argument. The first argument is 1 on
            // every path, and the time offset is zero.
            return new ContractTimeInfo(1, day, TimeSpan.Zero);
        }

        /// <summary>
        /// Вызывается перед созданием архива.
        /// </summary>
        /// <param name="args">Аргументы события.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            #region Дополнительные архивы

            // The NS and settings-change archives share the Index and Время columns and then take
            // separate fields. The return at the end of this block skips the Time column and every
            // id-set check below, so these tables get no measured fields.
            if (args.Table.ParamId == LogArchive || args.Table.ParamId == NSArchive)
            {
                args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                args.Fields.Add(new TableFieldInfo("Время", new TableFieldDataType(typeof(DateTime))));

                // The NS archive adds three integer columns: the event type and the sets of raised
                // and cleared flags. None of them has a device layout.
                if (args.Table.ParamId == NSArchive)
                {
                    args.Fields.Add(new TableFieldInfo("Тип_НС", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("Установленные_НС", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("Снятые_НС", TableFieldDataType.Int32));
                }

                if (args.Table.ParamId == LogArchive)
                {
                    // The settings-change archive's old and new value columns are read as 4-byte
                    // strings, with dictionary values 8 and 12. The parameter-name column has no
                    // device type.
                    args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string))));
                    args.Fields.Add(new TableFieldInfo("Старое_значение", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None,
                        new RealDeviceDataType(typeof(string), 4, new Dictionary<int, int>() { { 0, 8 } })));
                    args.Fields.Add(new TableFieldInfo("Новое_значение", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None,
                        new RealDeviceDataType(typeof(string), 4, new Dictionary<int, int>() { { 0, 12 } })));
                }
                return;
            }

            #endregion

            // The postfix is a format string: string.Format("_Тс{0}", 1) gives "_Тс1". The helpers
            // put a parameter prefix in front of it to reach names such as "Qо_Тс1" defined in the
            // constructor.
            string tsPostfix = "_Тс{0}";

            // Every time-keyed table starts with a Time column, and the id sets then decide the
            // helpers. Common archives get DefineCommonFields and common total archives
            // DefineCommonTotalsFields. The Ts1 archives get DefineTsFields or DefineTsTotalFields
            // for system 1. These helpers look up parameters by name, so a missing name fails at
            // table definition.
            args.Fields.Add(new TableFieldInfo("Time", new
                TableFieldDataType(typeof(DateTime))));

            //Общие поля.
            if (_commonArchives.Contains(args.Table.ParamId))
                DefineCommonFields(args);

            //Общие итоговые поля.
            if (_commonTotalArchives.Contains(args.Table.ParamId))
                DefineCommonTotalsFields(args);

            //Суммарные архивы.
            if (_summaryArchives.Contains(args.Table.ParamId))
            {
                // Summary archives combine common and per-system fields. maxTsCount is 1, matching
                // the single system the constructor defines, so each per-system helper runs once
                // with sysNumber 1.
                int maxTsCount = 1;

                //Общие поля.
                DefineCommonFields(args);

                //Поля систем теплоснабжения.
                for (int i = 1; i <= maxTsCount; i++)
                    DefineTsFields(args, tsPostfix, i);

                // The hourly summary archive stops after the non-total fields, so it has no
                // "_итог" columns. OnMakePresentRowBegin leaves SummaryHourlyArchive out of its
                // totals check to match.
                if (args.Table.ParamId == SummaryHourlyArchive)
                    return;

                //Общие итоговые поля.
                DefineCommonTotalsFields(args);

                //Системы теплоснабжения.
                for (int i = 1; i <= maxTsCount; i++)
                    DefineTsTotalFields(args, tsPostfix, i);

                // Summary archives return here, so the Ts1 checks in the else branch never add
                // fields to them.
                return;
            }
            else
            {
                //Не итоговые поля Тс1.
                if (_nonTotalsTs1.Contains(args.Table.ParamId))
                    DefineTsFields(args, tsPostfix, 1);

                //Итоговые поля Тс1.
                if (_totalsTs1.Contains(args.Table.ParamId))
                    DefineTsTotalFields(args, tsPostfix, 1);
            }
        }

        /// <summary>
        /// Определяет общие поля архива.
        /// </summary>
        /// <param name="args">Аргументы события</param>
        private void DefineCommonFields(DefineTableEventArgs args)
        {
            //Тепловая энергия.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["Qобщ"], "Qобщ", MeasureUnitGroupTypeEnum.ThermalEnergy,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 4 }, { -1, 0 } })));

            //Температура ХВ.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius,
                new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2,
                new Dictionary<int, int> { { 0, 8 }, { -1, 0 } })));

            //Давление ХВ.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal,
                new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 10 }, { -1, 0 } })));

            //Температура воздуха.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams["tвозд"], "tвозд", MeasureUnitTypeEnum.Celsius,
                new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2,
                new Dictionary<int, int> { { 0, 12 }, { -1, 0 } })));

            //Время работы тепловычислителя в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["Твкл"], "Твкл", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 14 }, { -1, 0 } })));

            //Время простоя тепловычислителя в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["Твыкл"], "Твыкл", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 16 }, { -1, 0 } })));

            //Объем V7.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["V7"], "V7", MeasureUnitGroupTypeEnum.Volume,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 22 }, { -1, 0 } })));

            //Объем V8.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["V8"], "V8", MeasureUnitGroupTypeEnum.Volume,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 26 }, { -1, 0 } })));

            //Объем V9.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["V9"], "V9", MeasureUnitGroupTypeEnum.Volume,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 30 }, { -1, 0 } })));

            //Электрическая энергия V7.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["E7"], "E7", MeasureUnitTypeEnum.KiloWattHour_E,
                TableFieldDataType.None, TableFieldDataType.Double));

            //Электрическая энергия V8.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["E8"], "E8", MeasureUnitTypeEnum.KiloWattHour_E,
                TableFieldDataType.None, TableFieldDataType.Double));

            //Электрическая энергия V9.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["E9"], "E9", MeasureUnitTypeEnum.KiloWattHour_E,
                TableFieldDataType.None, TableFieldDataType.Double));

            //Время работы V7 в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["Tраб7"], "Tраб7", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 34 }, { -1, 0 } })));

            //Время работы V8 в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["Tраб8"], "Tраб8", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 36 }, { -1, 0 } })));

            //Время работы V9 в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams["Tраб9"], "Tраб9", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 38 }, { -1, 0 } })));

            //Доп НС.
            args.DefineEventPair(new TableFieldInfo(
                MeasureParams["Доп_НС"], "Доп_НС", TableFieldDataType.UInt16,
                new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 40 }, { -1, 0 } })));

            //НС апп.
            args.DefineEventPair(new TableFieldInfo(
                MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt16,
                new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 18 }, { -1, 0 } })));

            //НС общ.
            args.DefineEventPair(new TableFieldInfo(
                MeasureParams["НС_общ"], "НС_общ", TableFieldDataType.UInt16,
                new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 20 }, { -1, 0 } })));
        }

        /// <summary>
        /// Определяет общие итоговые поля архива.
        /// </summary>
        /// <param name="args">Аргументы события</param>
        private void DefineCommonTotalsFields(DefineTableEventArgs args)
        {
            //Тепловая энергия.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["Qобщ"], "Qобщ_итог", MeasureUnitGroupTypeEnum.ThermalEnergy,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 4 }, { -1, 0 } })), ZeroValue_1_000_000_000);

            //Время работы тепловычислителя в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["Твкл"], "Твкл_итог", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 8 }, { -1, 0 } })), ZeroValue_UInt32);

            //Время простоя тепловычислителя в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["Твыкл"], "Твыкл_итог", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 12 }, { -1, 0 } })), ZeroValue_UInt32);

            //Объем V7.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["V7"], "V7_итог", MeasureUnitGroupTypeEnum.Volume,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 16 }, { -1, 0 } })), ZeroValue_1_000_000_000);

            //Объем V8.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["V8"], "V8_итог", MeasureUnitGroupTypeEnum.Volume,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 20 }, { -1, 0 } })), ZeroValue_1_000_000_000);

            //Объем V9.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["V9"], "V9_итог", MeasureUnitGroupTypeEnum.Volume,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 24 }, { -1, 0 } })), ZeroValue_1_000_000_000);

            //Электрическая энергия V7.
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E7"], "E7_итог",
                MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None,
                TableFieldDataType.Double), ZeroValue_1_000_000_000);

            //Электрическая энергия V8.
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E8"], "E8_итог",
                MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None,
                TableFieldDataType.Double), ZeroValue_1_000_000_000);

            //Электрическая энергия V9.
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E9"], "E9_итог",
                MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None,
                TableFieldDataType.Double), ZeroValue_1_000_000_000);

            //Время работы V7 в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["Tраб7"], "Tраб7_итог", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 28 }, { -1, 0 } })), ZeroValue_UInt32);

            //Время работы V8 в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["Tраб8"], "Tраб8_итог", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 32 }, { -1, 0 } })), ZeroValue_UInt32);

            //Время работы V9 в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams["Tраб9"], "Tраб9_итог", MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 36 }, { -1, 0 } })), ZeroValue_UInt32);
        }

        /// <summary>
        /// Определяет поля архива для одной из систем теплоснабжения.
        /// </summary>
        /// <param name="args">Аргументы события</param>
        /// <param name="postfix">Постфикс имени поля</param>
        /// <param name="sysNumber">Номер ТС</param>
        private void DefineTsFields(DefineTableEventArgs args, string postfix, int sysNumber)
        {
            //Потребленная тепловая энергия.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Qо{0}", string.Format(postfix, sysNumber))],
                "Qо" + string.Format(postfix, sysNumber), MeasureUnitGroupTypeEnum.ThermalEnergy,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 0 } })));

            //Потребленная тепловая энергия ГВС.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Qгвс{0}", string.Format(postfix, sysNumber))],
                "Qгвс" + string.Format(postfix, sysNumber), MeasureUnitGroupTypeEnum.ThermalEnergy,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 4 } })));

            //Масса M1.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("M1{0}", string.Format(postfix, sysNumber))], "M1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 8 } })));

            //Масса M2.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("M2{0}", string.Format(postfix, sysNumber))], "M2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 12 } })));

            //Масса M3.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("M3{0}", string.Format(postfix, sysNumber))], "M3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 16 } })));

            //Масса M1R.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("M1R{0}", string.Format(postfix, sysNumber))],
                "М1R" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 20 } })));

            //Масса M2R.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("M2R{0}", string.Format(postfix, sysNumber))],
                "М2R" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 24 } })));

            //Масса M3R.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("M3R{0}", string.Format(postfix, sysNumber))],
                "М3R" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 28 } })));

            //Потребленная масса.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("dM{0}", string.Format(postfix, sysNumber))], "dM" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 32 } })));

            //Объем V1.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("V1{0}", string.Format(postfix, sysNumber))], "V1" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 36 } })));

            //Объем V2.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("V2{0}", string.Format(postfix, sysNumber))], "V2" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 40 } })));

            //Объем V3.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("V3{0}", string.Format(postfix, sysNumber))], "V3" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 44 } })));

            //Объем V1R.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("V1R{0}", string.Format(postfix, sysNumber))], "V1R" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 48 } })));

            //Объем V2R.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("V2R{0}", string.Format(postfix, sysNumber))], "V2R" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 52 } })));

            //Объем V3R.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("V3R{0}", string.Format(postfix, sysNumber))], "V3R" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 56 } })));

            //Температура 1.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("t1{0}", string.Format(postfix, sysNumber))], "t1" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Celsius,
                new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2,
                new Dictionary<int, int> { { 0, 60 } })));

            //Температура 2.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("t2{0}", string.Format(postfix, sysNumber))], "t2" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Celsius,
                new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2,
                new Dictionary<int, int> { { 0, 62 } })));

            //Температура 3.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("t3{0}", string.Format(postfix, sysNumber))], "t3" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Celsius,
                new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2,
                new Dictionary<int, int> { { 0, 64 } })));

            #region Перепад температур.

            //Перепад температур 1.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("dt1{0}", string.Format(postfix, sysNumber))], "dt1" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Celsius,
                new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2,
                new Dictionary<int, int> { { 0, 66 } })));

            //Перепад температур 2.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("dt2{0}", string.Format(postfix, sysNumber))], "dt2" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Celsius,
                new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2,
                new Dictionary<int, int> { { 0, 68 } })));

            //Перепад температур 3.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("dt3{0}", string.Format(postfix, sysNumber))], "dt3" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Celsius,
                new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2,
                new Dictionary<int, int> { { 0, 70 } })));

            #endregion
            #region Давление.

            //Давление 1.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("P1{0}", string.Format(postfix, sysNumber))], "P1" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MegaPascal,
                new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 72 } })));

            //Давление 2.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("P2{0}", string.Format(postfix, sysNumber))], "P2" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MegaPascal,
                new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 74 } })));

            //Давление 3.
            args.Fields.Add(new TableFieldInfo(
                MeasureParams[string.Format("P3{0}", string.Format(postfix, sysNumber))], "P3" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.MegaPascal,
                new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 76 } })));

            #endregion
            #region Время

            //Время работы в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Tраб{0}", string.Format(postfix, sysNumber))], "Tраб" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 78 } })));

            //Время простоя в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Tост{0}", string.Format(postfix, sysNumber))],
                "Tост" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 80 } })));

            //Время работы ШТ в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Tраб_шт{0}", string.Format(postfix, sysNumber))],
                "Tраб_шт" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 82 } })));

            //Время G меньше Gmin в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Tmin{0}", string.Format(postfix, sysNumber))], "Tmin" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 84 } })));

            //Время G больше Gmax в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Tmax{0}", string.Format(postfix, sysNumber))], "Tmax" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 86 } })));

            //Время dT меньше dTmin в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Tdt{0}", string.Format(postfix, sysNumber))], "Tdt" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 88 } })));

            //Время при наличии отказов в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Tф{0}", string.Format(postfix, sysNumber))], "Tф" + string.Format(postfix, sysNumber),
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 90 } })));

            //Время работы с пустой трубой в минутах.
            args.DefineMakeTotal(new TableFieldInfo(
                MeasureParams[string.Format("Tпуст_тр{0}", string.Format(postfix, sysNumber))],
                "Tпуст_тр" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 92 } })));

            #endregion
            #region События

            //Канальные НС.
            args.DefineEventPair(new TableFieldInfo(
                MeasureParams[string.Format("Кан_НС{0}", string.Format(postfix, sysNumber))], "Кан_НС" + string.Format(postfix, sysNumber),
                TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 94 } })));


            //НС.
            args.DefineEventPair(new TableFieldInfo(
                MeasureParams[string.Format("НС{0}", string.Format(postfix, sysNumber))], "НС" + string.Format(postfix, sysNumber),
                TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2,
                new Dictionary<int, int> { { 0, 98 } })));

            #endregion

            // The last two columns are one-byte values with no measure parameter. In this helper,
            // each dictionary value grows by the declared size of the field before it: 4 for
            // float, 2 for short or ushort, and 4 for the uint Кан_НС. So НС sits at 94 + 4 = 98
            // and Схема at 98 + 2 = 100.
            args.Fields.Add(new TableFieldInfo("Схема" + string.Format(postfix, sysNumber),
                TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1,
                new Dictionary<int, int> { { 0, 100 } })));

            // The heat-unit byte follows Схема by one, at 101. Inserting a field earlier in this
            // helper means shifting every value after it.
            args.Fields.Add(new TableFieldInfo("Ед_изм_тепловой_энергии" + 
                string.Format(postfix, sysNumber), TableFieldDataType.Byte,
                new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int>
                { { 0, 101 } })));
        }

        /// <summary>
        /// Определяет итоговые поля архива для одной из систем теплоснабжения.
        /// </summary>
        /// <param name="args">Аргументы события</param>
        /// <param name="postfix">Постфикс имени поля</param>
        /// <param name="sysNumber">Номер ТС</param>
        private void DefineTsTotalFields(DefineTableEventArgs args, string postfix, int sysNumber)
        {
            //Потребленная тепловая энергия.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Qо{0}", string.Format(postfix, sysNumber))],
                "Qо" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 0 } })), ZeroValue_1_000_000_000);

            //Потребленная тепловая энергия ГВС.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Qгвс{0}", string.Format(postfix, sysNumber))],
                "Qгвс" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitGroupTypeEnum.ThermalEnergy,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 4 } })), ZeroValue_1_000_000_000);

            //Масса M1.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("M1{0}", string.Format(postfix, sysNumber))],
                "M1" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 8 } })), ZeroValue_1_000_000_000);

            //Масса M2.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("M2{0}", string.Format(postfix, sysNumber))],
                "M2" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 12 } })), ZeroValue_1_000_000_000);

            //Масса M3.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("M3{0}", string.Format(postfix, sysNumber))],
                "M3" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 16 } })), ZeroValue_1_000_000_000);

            //Масса M1R.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("M1R{0}", string.Format(postfix, sysNumber))],
                "M1R" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 20 } })), ZeroValue_1_000_000_000);

            //Масса M2R.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("M2R{0}", string.Format(postfix, sysNumber))],
                "M2R" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 24 } })), ZeroValue_1_000_000_000);

            //Масса M3R.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("M3R{0}", string.Format(postfix, sysNumber))],
                "M3R" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 28 } })), ZeroValue_1_000_000_000);

            //Потребленная масса.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("dM{0}", string.Format(postfix, sysNumber))],
                "dM" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Ton,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 32 } })), ZeroValue_1_000_000_000);

            //Объем V1.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("V1{0}", string.Format(postfix, sysNumber))],
                "V1" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 36 } })), ZeroValue_1_000_000_000);

            //Объем V2.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("V2{0}", string.Format(postfix, sysNumber))],
                "V2" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 40 } })), ZeroValue_1_000_000_000);

            //Объем V3.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("V3{0}", string.Format(postfix, sysNumber))],
                "V3" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 44 } })), ZeroValue_1_000_000_000);

            //Объем V1R.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("V1R{0}", string.Format(postfix, sysNumber))],
                "V1R" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 48 } })), ZeroValue_1_000_000_000);

            //Объем V2R.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("V2R{0}", string.Format(postfix, sysNumber))],
                "V2R" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 52 } })), ZeroValue_1_000_000_000);

            //Объем V3R.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("V3R{0}", string.Format(postfix, sysNumber))],
                "V3R" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.MeterCubic,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4,
                new Dictionary<int, int> { { 0, 56 } })), ZeroValue_1_000_000_000);


            //Время работы в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Tраб{0}", string.Format(postfix, sysNumber))],
                "Tраб" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 60 } })), ZeroValue_UInt32);

            //Время простоя в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Tост{0}", string.Format(postfix, sysNumber))],
                "Tост" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 64 } })), ZeroValue_UInt32);

            //Время работы ШТ в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Tраб_шт{0}", string.Format(postfix, sysNumber))],
                "Tраб_шт" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 68 } })), ZeroValue_UInt32);

            //Время G меньше Gmin в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Tmin{0}", string.Format(postfix, sysNumber))],
                "Tmin" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 72 } })), ZeroValue_UInt32);

            //Время G больше Gmax в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Tmax{0}", string.Format(postfix, sysNumber))],
                "TMax" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 76 } })), ZeroValue_UInt32);

            //Время dT меньше dTmin в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Tdt{0}", string.Format(postfix, sysNumber))],
                "Tdt" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 80 } })), ZeroValue_UInt32);

            //Время при наличии отказов в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Tф{0}", string.Format(postfix, sysNumber))],
                "Tф" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 84 } })), ZeroValue_UInt32);

            //Время работы с пустой трубой в минутах.
            args.DefineMakeDelta(new TableFieldInfo(
                MeasureParams[string.Format("Tпуст_тр{0}", string.Format(postfix, sysNumber))],
                "Tпуст_тр" + string.Format(postfix, sysNumber) + "_итог",
                MeasureUnitTypeEnum.Minute,
                TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                new Dictionary<int, int> { { 0, 88 } })), ZeroValue_UInt32);

            // In the totals layout, energies, masses and volumes are 4-byte floats at 0 to 56, and
            // the times are 4-byte uints at 60 to 88. The first byte column therefore lands at 88
            // + 4 = 92.
            args.Fields.Add(new TableFieldInfo("Схема" + string.Format(postfix, sysNumber) +
                "_итог", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1,
                new Dictionary<int, int> { { 0, 92 } })));

            // The heat-unit byte follows at 93.
            args.Fields.Add(new TableFieldInfo("Ед_изм_тепловой_энергии" + string.Format(
                postfix, sysNumber) + "_итог", TableFieldDataType.Byte, new RealDeviceDataType(
                typeof(byte), 1, new Dictionary<int, int> { { 0, 93 } })));
        }

        /// <summary>
        /// Вызывается при начале формирования записи таблицы для sqlite-базы данных.
        /// </summary>
        /// <param name="args">Аргументы события</param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Two flags pick the columns to rewrite. commonOrSummaryArchive covers tables with
            // V7–V9 and E7–E9 columns, and totalOrSummaryArchive covers tables with their "_итог"
            // counterparts. SummaryHourlyArchive is in the first set only, because OnDefineTable
            // gives it no total columns.
            bool commonOrSummaryArchive = _commonArchives.
                Contains(args.Table.ParamId) || _summaryArchives.
                Contains(args.Table.ParamId), totalOrSummaryArchive =
                _commonTotalArchives.Contains(args.Table.ParamId) ||
                args.Table.ParamId == SummaryDailyArchive ||
                args.Table.ParamId == SummaryMonthlyArchive;

            if (commonOrSummaryArchive || totalOrSummaryArchive)
            {
                string[][] setNull;

                // Each pair links a UnitCode index to a channel number: UnitCode3 to channel 7,
                // UnitCode4 to 8 and UnitCode5 to 9.
                setNull = new string[][] { new string[] { "3", "7" },
                    new string[] { "4", "8" }, new string[] { "5", "9" } };

                foreach (string[] indexes in setNull)
                {
                    // The setting is compared as text. A missing value, "1" or any other code
                    // matches no case and leaves the row as read.
                    switch (args.EquipSettings["UnitCode" + indexes[0]])
                    {
                        // Code "0" means the channel is unused, so its volume columns are cleared
                        // in every table the flags select.
                        case "0":
                            if (commonOrSummaryArchive)
                                args.Fields[string.Format("V{0}", indexes[1])].Value = null;
                            if (totalOrSummaryArchive)
                                args.Fields[string.Format("V{0}_итог", indexes[1])].Value = null;
                            break;

                        // Code "2" moves the value read into V over to E and then clears V. With
                        // UnitCode4 = "2" in a daily summary row, E8 takes V8's value and V8
                        // becomes null, and E8_итог takes V8_итог. E columns are declared without
                        // a RealDeviceDataType, unlike the V columns, and get their values from
                        // this copy.
                        case "2":
                            if (commonOrSummaryArchive)
                            {
                                // E has to be assigned before V is cleared; in the other order,
                                // null would be copied into E.
                                args.Fields[string.Format("E{0}", indexes[1])].Value =
                                    args.Fields[string.Format("V{0}", indexes[1])].Value;
                                args.Fields[string.Format("V{0}", indexes[1])].Value = null;
                            }
                            if (totalOrSummaryArchive)
                            {
                                args.Fields[string.Format("E{0}_итог", indexes[1])].Value =
                                    args.Fields[string.Format("V{0}_итог", indexes[1])].Value;
                                args.Fields[string.Format("V{0}_итог", indexes[1])].Value = null;
                            }
                            break;
                    }
                }
            }
        }

        #endregion
    }
}
