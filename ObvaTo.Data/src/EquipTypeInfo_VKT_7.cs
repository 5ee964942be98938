/*
 * Describes the VKT-7 meter type on top of EquipTypeInfoModbus. The constructor registers
 * settings, two thermal systems with three channels each, their measured parameters and event
 * groups, and seven time-keyed tables. The overrides then check settings, turn device setting
 * responses into setting values, build table fields and unit conversions, and post-process each
 * present row. Names tie the stages together: OnDefineTable looks up constructor parameters
 * through MeasureParams by name, OnMakePresentRowBegin reads the "_НС", "_итог" and DI fields that
 * OnDefineTable created, and OnGetEquipEvents parses the system number out of event group names
 * built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Модель типа прибора ВКТ-7.<br />
    ///     Содержит информацию о приборе, список каналов, список таблиц.
    /// </summary>
    public sealed class EquipTypeInfo_VKT_7 : EquipTypeInfoModbus
    {
        /// <summary>
        /// Definition order matters here. Each MeasureParam must be defined before
        /// DefineEquipEventGroup fetches it through MeasureParams by name. The systems, channels
        /// and parameters registered here are the ones that OnDefineTable and OnGetEquipEvents
        /// later look up by name and number.
        /// </summary>
        internal EquipTypeInfo_VKT_7(EquipTypeInfoSettings settings) : base(settings)
        {
            // Current-time support is not one of these flags; OnIsEquipEnableCurrentTime decides
            // it per device version.
            Capability =
                EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = "Vkt7.dll";

            AllowProtocolMerge = true;

            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            //
            //  Настройки - общие

            //  ServerVersion
            EquipSettingParam esServerVersion =
                DefineSettings(new EquipSettingParam(39304, EquipSettingParamPurposeEnum.All, null, "ServerVersion",
                    "Версия сервера", EquipSettingParamValueTypeEnum.List));
            // The list offers keys "0" and "1", but OnProcessEquipSettingResponses stores whatever
            // text the device returns under "ServerVersion". OnCheckEquipSettings only requires
            // that value to be non-blank.
            esServerVersion.values.Add("0", "0");
            esServerVersion.values.Add("1", "1");

            //  SerialNumber
            DefineSettings(new EquipSettingParam(39301, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                "Заводской номер прибора"));

            //  UnitCode1
            EquipSettingParam esUnitCode1 = DefineSettings(new EquipSettingParam(39305, EquipSettingParamPurposeEnum.All,
                null, "UnitCode1", "Единицы измерения тепловой энергии и давления",
                EquipSettingParamValueTypeEnum.List));
            // The 39305 branch of OnProcessEquipSettingResponses writes these codes "0"–"2" from
            // the device's unit text. The same three codes are the cases of the Units1 switches in
            // GetTableFieldSettings, which pick the heat and pressure units.
            esUnitCode1.values.Add("0", "Гкал, кгс/см2");
            esUnitCode1.values.Add("1", "ГДж, МПа");
            esUnitCode1.values.Add("2", "МВт*ч, бар");

            //  Decimals1
            DefineSettings(
                new EquipSettingParam(39306, EquipSettingParamPurposeEnum.All, null, "", "Количество знаков после запятой"));

            //  Decimals2
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2",
                "Количество знаков после запятой для t", EquipSettingParamValueTypeEnum.String));
            // Like the UnitCode2 entry above, these entries carry id 0 and purpose None, so
            // nothing is requested for them. Their labels line up with the integer indices 2–9
            // that the 39306 response fills and GetTableFieldSettings reads: 2 t, 3 V Тв1, 4 M
            // Тв1, 5 P, 6 Q Тв1, 7 M Тв2, 8 V Тв2, 9 Q Тв2.
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3",
                "Количество знаков после запятой для V по Тв1", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode4",
                "Количество знаков после запятой для M по Тв1", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode5",
                "Количество знаков после запятой для P", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode6",
                "Количество знаков после запятой для Q по Тв1", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode7",
                "Количество знаков после запятой для M по Тв2", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode8",
                "Количество знаков после запятой для V по Тв2", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9",
                "Количество знаков после запятой для Q по Тв2", EquipSettingParamValueTypeEnum.String));

            //  Version
            EquipSettingParam esVersion = DefineSettings(new EquipSettingParam(39300, EquipSettingParamPurposeEnum.All,
                null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // The keys mark the same boundaries that OnGetVersionGroup uses. Below 1.9 is group 0,
            // 1.9 up to but not including 2.7 is group 1, and 2.7 or above is group 2.
            esVersion.values.Add("1.8", "меньше 1.9");
            esVersion.values.Add("1.9", "с 1.9 по 2.6");
            esVersion.values.Add("2.7", "2.7 и больше");

            //  Версия 1.9+
            //  ArchiveStruct
            EquipSettingParam p_esArchiveStruct = DefineSettings(new EquipSettingParam(63880,
                EquipSettingParamPurposeEnum.Adapter, null, "ArchiveStruct", "Структура архива",
                EquipSettingParamValueTypeEnum.String));
            // Hidden and read-only, so the value comes only from the device.
            // OnProcessEquipSettingResponses copies the response for id 63880 into
            // "ArchiveStruct"; the hourly archive table uses the same id.
            p_esArchiveStruct.Visible = false;
            p_esArchiveStruct.ReadOnly = true;

            //  UnitCode11
            EquipSettingParam p_esUnitCode11 = DefineSettings(new EquipSettingParam(76066,
                EquipSettingParamPurposeEnum.Equip, null, "UnitCode11", "Единицы измерения счетного входа DI",
                EquipSettingParamValueTypeEnum.List));
            // The 76066 branch of OnProcessEquipSettingResponses produces codes "0"–"3" from unit
            // text. OnMakePresentRowBegin routes the raw DI reading only for "0", "1" and "2", so
            // with "3" every DI_E, DI_M and DI_V field in a row stays null.
            p_esUnitCode11.values.Add("0", "кВт*ч");
            p_esUnitCode11.values.Add("1", "т");
            p_esUnitCode11.values.Add("2", "м3");
            p_esUnitCode11.values.Add("3", "ч");

            //  UnitCode12
            DefineSettings(new EquipSettingParam(76070, EquipSettingParamPurposeEnum.Equip, null, "UnitCode12",
                "Дата отчета", EquipSettingParamValueTypeEnum.String));


            //
            //  Схема
            SchemeSystemType =
                SchemeSystemTypeEnum.SO |
                SchemeSystemTypeEnum.GVS |
                SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.Refill |
                SchemeSystemTypeEnum.SV |
                SchemeSystemTypeEnum.STV;


            //
            //  Параметры

            //  Параметры - Прибор
            //      Общие
            DefineMeasureParam(new MeasureParam("Time", 76065, CommonParamEnum.DateTime));
            // ContractDay shares id 76070 with the UnitCode12 report-day setting.
            // OnGetContractTimeInfo turns this parameter's value into the contract day, and
            // OnCheckEquipSettings requires setting index 12 to lie within 1–31.
            DefineMeasureParam(new MeasureParam("ContractDay", 76070, CommonParamEnum.ContractDay));
            // tа, tх and P3 are not bound to a thermal system. That is why their entries in
            // VKT_7_NSs have System set to false and their "_НС" field names carry no "_Тв"
            // suffix.
            DefineMeasureParam(new MeasureParam("tа", 76081, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam("tх", 76080, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("P3", 76100, CommonParamEnum.Pressure));

            //      Параметры - Счетный вход
            DefineMeasureParam(new MeasureParam("DI_E", CommonParamEnum.ElectricEnergyActiveDirect));
            // DI_E, DI_M and DI_V have no parameter id of their own. Only DI is read, and
            // OnMakePresentRowBegin copies its value into whichever of the three matches
            // UnitCode11.
            DefineMeasureParam(new MeasureParam("DI_M", CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam("DI_V", CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam("DI", 76123, CommonParamEnum.ElectricEnergyActiveDirect,
                CommonParamEnum.Weight, CommonParamEnum.Volume));

            //  Параметры - Группы измерительных каналов
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            // One group is shared by all six channels created below, three per thermal system.
            DefineMeasureChannelGroup(measureChannelGroup);
            //      По аналоговым
            int[] paramIds_Mg = { 76107, /*Тв1*/ 76118 /*Тв2*/ };
            int[] paramIds_Qo = { 76108, /*Тв1*/ 76119 /*Тв2*/ };
            int[] paramIds_Qg = { 76109, /*Тв1*/ 76120 /*Тв2*/ };
            int[] paramIds_dt = { 76079, /*Тв1*/ 76091 /*Тв2*/ };
            int[] paramIds_ВНР = { 76110, /*Тв1*/ 76121 /*Тв2*/ };
            int[] paramIds_ВОС = { 76111, /*Тв1*/ 76122 /*Тв2*/ };
            int[] paramIds_НС = { 76097, /*Тв1*/ 76098 /*Тв2*/ };


            //      По каналам
            //  t
            int[][] paramIds_t = new[]
            {
                new[] { 76073, 76074, 76075 }, // Тв1
                new[] { 76086, 76087, 76088 }
            }; // Тв2
            //  V
            int[][] paramIds_V = new[]
            {
                new[] { 76101, 76102, 76103 }, //  Тв1
                new[] { 76112, 76113, 76114 }
            }; //  Тв2
            //  M
            int[][] paramIds_M = new[]
            {
                new[] { 76104, 76105, 76106 }, // Тв1
                new[] { 76115, 76116, 76117 }
            }; // Тв2
            //  P
            int[][] paramIds_P = new[]
            {
                new[] { 76076, 76077 }, // Тв1
                new[] { 76089, 76090 }
            }; // Тв2
            //  G
            int[][] paramIds_G = new[]
            {
                new[] { 76083, 76084, 76085 }, // Тв1
                new[] { 76094, 76095, 76096 } //  Тв2
            };


            //  Параметры - Тепловые системы
            for (int tv = 1; tv <= 2; tv++)
            {
                // Systems are numbered 1 and 2. OnGetEquipEvents finds a system by this Number,
                // using the digit after "НС" in the event group name.
                MeasureSystem sys = new MeasureSystem(tv, string.Format("ТС{0}", tv));
                DefineMeasureSystem(sys);
                // Converts the 1-based system number to an array index, so tv 2 reads the second
                // entry of each pair.
                int indexTv = tv - 1; // Тв1
                DefineMeasureParam(new MeasureParam(sys, "Mг_Тв" + tv, paramIds_Mg[indexTv],
                    CommonParamGroupEnum.WeightConsumed));
                DefineMeasureParam(new MeasureParam(sys, "Qо_Тв" + tv, paramIds_Qo[indexTv],
                    CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(sys, "Qг_Тв" + tv, paramIds_Qg[indexTv],
                    CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyAtLeak));
                DefineMeasureParam(new MeasureParam(sys, "dt_Тв" + tv, paramIds_dt[indexTv],
                    CommonParamGroupEnum.DifferenceOfTemperatures));
                DefineMeasureParam(new MeasureParam(sys, "ВНР_Тв" + tv, paramIds_ВНР[indexTv],
                    CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(sys, "ВОС_Тв" + tv, paramIds_ВОС[indexTv],
                    CommonParamGroupEnum.TimeIdle));
                // Defined without a parameter id. OnDefineTable still gives it a summed table
                // field and, for the annual and monthly tables, a "_итог" delta field.
                DefineMeasureParam(new MeasureParam(sys, "TНС_Тв" + tv));
                // The event group registered next reads this status word. OnGetEquipGroupValues
                // reports its only event, bit 0, when the value equals 42.
                DefineMeasureParam(new MeasureParam(sys, "НС_Тв" + tv, paramIds_НС[indexTv], true,
                    StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
                // The group name equals the parameter name, for example "НС_Тв2". OnGetEquipEvents
                // removes its first five characters to get the system number 2.
                DefineEquipEventGroup(MeasureParams["НС_Тв" + tv],
                    new EquipEventGroup("НС_Тв" + tv, BitNumberStyleEnum.BitNumberPlusOne));
                // НС1 and НС2 have no parameter id. Their value is a bitmask that
                // OnMakePresentRowBegin assembles from the per-field "_НС" status values, and
                // OnGetEquipEvents names each of its bits. The group name "НС2" yields system 2
                // after two characters are removed.
                DefineMeasureParam(new MeasureParam(sys, "НС" + tv, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams["НС" + tv],
                    new EquipEventGroup("НС" + tv, BitNumberStyleEnum.BitNumber));

                //  Параметры - Измерительные каналы
                for (int ch = 1; ch <= 3; ch++)
                {
                    // Channel numbers restart at 1 in each system, so they are unique within one
                    // system. The ToDictionary call in OnGetEquipEvents requires that.
                    MeasureChannel ch1 = new MeasureChannel(measureChannelGroup, ch, string.Format("Канал {0}", ch),
                        sys,
                        SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                        SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                    DefineMeasureChannel(ch1);

                    // 0-based channel index into the inner arrays. For example, channel 3 of Тв2
                    // reads paramIds_t[1][2].
                    int indexCh = ch - 1; // Канал 1
                    //  t
                    DefineMeasureParam(new MeasureParam(ch1, "t" + ch + "_Тв" + tv, paramIds_t[indexTv][indexCh],
                        CommonParamEnum.Temperature));
                    //  V
                    DefineMeasureParam(new MeasureParam(ch1, "V" + ch + "_Тв" + tv, paramIds_V[indexTv][indexCh],
                        CommonParamEnum.Volume));
                    //  M
                    DefineMeasureParam(new MeasureParam(ch1, "M" + ch + "_Тв" + tv, paramIds_M[indexTv][indexCh],
                        CommonParamEnum.Weight));

                    // Only channels 1 and 2 have a pressure parameter, matching the two-entry
                    // inner arrays of paramIds_P. The third pressure, P3, is defined once for the
                    // device above.
                    if (ch <= 2)
                        //  P
                        DefineMeasureParam(new MeasureParam(ch1, "P" + ch + "_Тв" + tv, paramIds_P[indexTv][indexCh],
                            CommonParamEnum.Pressure));

                    //  G
                    DefineMeasureParam(new MeasureParam(ch1, "G" + ch + "_Тв" + tv, paramIds_G[indexTv][indexCh],
                        CommonParamEnum.ExpenseVolume));
                }
            }


            //
            //  Таблицы
            //      Почасовые
            DefineTable(new TableInfo(63880, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1152),
                null, null); // len = 1152
            //      Посуточные
            DefineTable(new TableInfo(63881, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 128),
                null, null); // len = 128
            //      МЕсячные
            DefineTable(new TableInfo(63882, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 32),
                null, null); // len = 32
            //      Почасовой отчет
            DefineTable(new TableInfo(39307, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1152),
                null, null); // len = 1152
            //      Посуточный отчет
            DefineTable(new TableInfo(39308, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 128),
                null, null); // len = 128
            //      Месячный отчет
            DefineTable(new TableInfo(39309, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 32),
                null, null); // len = 32
            //  Годовой отчет
            DefineTable(new TableInfo(39310, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 32),
                null, null); // len = 32
        }

        /// <summary>
        /// Enables reading current time only for version group 2 (2.7 or later). A null settings
        /// object, a null version, or a version that OnGetVersionGroup cannot parse (group -1) all
        /// give false.
        /// </summary>
        protected override bool OnIsEquipEnableCurrentTime(EquipSettingsInfo equipSettings)
        {
            return equipSettings != null && equipSettings.Version != null && OnGetVersionGroup(equipSettings.Version) >= 2;
        }

        /// <summary>
        /// Every table of this type stamps its rows at the end of the interval, whatever table is
        /// passed in.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }


        /// <summary>
        /// Maps a version string to 0, 1 or 2, or to -1 when GetVersionParts returns null. The
        /// first two parts become major and minor of a System.Version, so each part is compared as
        /// a number. So 2.5 gives group 1 and 2.7 gives group 2. Parts 1 and 10 give group 1,
        /// because minor 10 is greater than 9.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> vParts = GetVersionParts(version, 1, 2);
            if (vParts != null)
            {
                Version ver = new Version(vParts[0], vParts[1]);
                if (ver < Version.Parse("1.9")) {
                    return 0;
                }
                if (ver >= Version.Parse("1.9") && ver < Version.Parse("2.7")) {
                    return 1;
                }
                return 2;
            }
            return -1;
        }


        /// <summary>
        /// Starts from Ok and ORs in a flag for each problem, so several problems can be reported
        /// at once. The device version and server version checks both report NoVersion; the
        /// remaining checks report NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            //  Проверка версии
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            //  Проверка версии сервера
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["ServerVersion"]))
                result |= EquipSettingsCheckResultEnum.NoVersion;

            //  Проверка настроек
            for (int i = 1; i <= 9; i++)
                if (equipSettings[i] < 0)
                {
                    // One negative value among indices 1–9 is enough: the flag is set once and the
                    // loop stops.
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }

            //  Проверка настроек UnitCode11
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode11"]))
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Setting index 12 must be a day of the month, 1–31. Anything else, including 0,
            // reports NoSettings.
            if (equipSettings[12] < 1 || equipSettings[12] > 31)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Parses every response, dispatches on its ParamId and uses only the first value.
        /// Responses with ids not listed here are ignored. SerialNumber goes into TempData rather
        /// than the settings indexer.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
            List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                ResponseData response = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    //  ServerVersion
                    case 39304:
                        esProcessInfo.EquipSettingsInfo["ServerVersion"] = response.Values[0];
                        break;

                    //  SerialNumber
                    case 39301:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;

                    //  Единицы измерения счетного входа DI
                    case 76066:
                        // The test order matters because the texts overlap. "кВт*ч" contains both
                        // "т" and "ч", so it is checked first; "т" comes before "м3", and "ч" or
                        // "Общие" map to "3". Text that matches none of these leaves UnitCode11
                        // unchanged.
                        if (response.Values[0].Contains("кВт*ч"))
                            esProcessInfo.EquipSettingsInfo["UnitCode11"] = "0";
                        else if (response.Values[0].Contains("т"))
                            esProcessInfo.EquipSettingsInfo["UnitCode11"] = "1";
                        else if (response.Values[0].Contains("м3"))
                            esProcessInfo.EquipSettingsInfo["UnitCode11"] = "2";
                        else if (response.Values[0].Contains("ч") || response.Values[0].Contains("Общие"))
                            esProcessInfo.EquipSettingsInfo["UnitCode11"] = "3";
                        break;

                    //  UnitCode1
                    case 39305:
                        // Both spellings of the joule unit map to "1". Unit text that matches none
                        // of the three leaves UnitCode1 unchanged.
                        if (response.Values[0].Contains("Гкал"))
                            esProcessInfo.EquipSettingsInfo["UnitCode1"] = "0";
                        else if (response.Values[0].Contains("Гдж") || response.Values[0].Contains("ГДж"))
                            esProcessInfo.EquipSettingsInfo["UnitCode1"] = "1";
                        else if (response.Values[0].Contains("МВт*ч"))
                            esProcessInfo.EquipSettingsInfo["UnitCode1"] = "2";
                        break;

                    //  Знаки после запятой        
                    case 39306:
                        // The value is a comma-separated list, and item i goes to setting index i
                        // + 2. Blank items are skipped and keep the old value. For "2,3,,1", index
                        // 2 gets 2, index 3 gets 3, index 4 is untouched and index 5 gets 1. A
                        // non-blank item that is not an integer makes int.Parse throw.
                        string[] decimals = response.Values[0].Split(',');
                        for (int i = 0; i < decimals.Length; i++)
                            if (!StringHelper.IsNullOrWhiteSpace(decimals[i]))
                                esProcessInfo.EquipSettingsInfo[i + 2] = int.Parse(decimals[i]);
                        break;

                    //  Версия прибора
                    case 39300:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;

                    //  Структура архива
                    case 63880:
                        esProcessInfo.EquipSettingsInfo["ArchiveStruct"] = response.Values[0];
                        break;

                    //  Дата отчета
                    case 76070:
                        esProcessInfo.EquipSettingsInfo["UnitCode12"] = response.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Reports the stored device version setting as the software version, without parsing it.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }


        /// <summary>
        /// The day defaults to 1. A ContractDay value d within 1–30 gives d + 1, and 31 wraps to 1;
        /// for example, 15 gives 16. A missing, unparsable or out-of-range value keeps 1. The other
        /// two arguments are fixed at 1 and TimeSpan.Zero.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            int day = 1;

            int contractDay;
            string s_Day = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
            if (s_Day != null && int.TryParse(s_Day, out contractDay))
                if (contractDay >= 1 && contractDay <= 31)
                    day = contractDay == 31 ? 1 : contractDay + 1;

            return new ContractTimeInfo(1, day, TimeSpan.Zero);
        }


        /// <summary>
        /// For any of the seven table ids, adds the "Time" key field first; the status loop further
        /// down skips exactly one leading field, so the key must stay first. Tables other than
        /// 39310 then get, per thermal system: t1–t3, summed V1–V3 and M1–M3, P1–P2, summed Mг, Qо
        /// and Qг, dt, summed ВНР and ВОС, the НС_Тв event pair and summed TНС. These are followed
        /// by tх, tа, P3, the raw DI field and summed DI_E, DI_M and DI_V.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            //
            //  Поля

            if (args.Table.ParamId == 39307 || args.Table.ParamId == 39308 || args.Table.ParamId == 39309 ||
                args.Table.ParamId == 39310 ||
                args.Table.ParamId == 63880 || args.Table.ParamId == 63881 || args.Table.ParamId == 63882)
            {
                //  Адрес записи Key
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                //  не для Годового
                if (args.Table.ParamId != 39310)
                {
                    //  Параметры
                    for (int tv = 1; tv <= 2; tv++)
                    {
                        //  Температура
                        for (int ch = 1; ch <= 3; ch++)
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + ch + "_Тв" + tv],
                                "t" + ch + "_Тв" + tv, MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double));

                        //  Объем
                        for (int ch = 1; ch <= 3; ch++)
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + ch + "_Тв" + tv],
                                "V" + ch + "_Тв" + tv, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));

                        //  Масса
                        for (int ch = 1; ch <= 3; ch++)
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + ch + "_Тв" + tv],
                                "M" + ch + "_Тв" + tv, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));

                        //  Давление
                        for (int ch = 1; ch <= 2; ch++)
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P" + ch + "_Тв" + tv],
                                "P" + ch + "_Тв" + tv, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                        //  Масса ХВС +--------------------?
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mг_Тв" + tv], "Mг_Тв" + tv,
                            MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));

                        //  Тепло отопления +--------------
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qо_Тв" + tv], "Qо_Тв" + tv,
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));

                        //  Тепло ГВС +--------------------
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qг_Тв" + tv], "Qг_Тв" + tv,
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));

                        //  Разница температур
                        args.Fields.Add(new TableFieldInfo(MeasureParams["dt_Тв" + tv], "dt_Тв" + tv,
                            MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double));

                        //  ВНР
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ВНР_Тв" + tv], "ВНР_Тв" + tv,
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double));

                        //  ВОС
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ВОС_Тв" + tv], "ВОС_Тв" + tv,
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double));

                        //  Пара событий
                        //  НС
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тв" + tv], "НС_Тв" + tv,
                            TableFieldDataType.Int32));


                        //  Время работы под нагрузкой при нештатных ситуациях
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС_Тв" + tv], "TНС_Тв" + tv,
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Int64, TableFieldDataType.Double));
                    }

                    //  Температура холодного водоснабжения tх +-------------
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tх"], "tх", MeasureUnitGroupTypeEnum.Temperature,
                        TableFieldDataType.Double));

                    //  Температура наружного воздуха tа +-------------
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tа"], "tа", MeasureUnitGroupTypeEnum.Temperature,
                        TableFieldDataType.Double));

                    //  Давление обратного трубопровода P3 +-------------
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitGroupTypeEnum.Pressure,
                        TableFieldDataType.Double));

                    //  
                    //  Параметры - Часовые
                    //  
                    //      Показания D1
                    args.Fields.Add(new TableFieldInfo("DI", TableFieldDataType.Double, TableFieldDataType.None));
                    //  Е (кВт*ч)
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["DI_E"], "DI_E",
                        MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
                    //  M (t)
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["DI_M"], "DI_M",
                        MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                    //  V (м3)
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["DI_V"], "DI_V",
                        MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                }


                //  
                //  Параметры - Месячные
                //  
                List<TableIntegrator> vkt7_tis = new List<TableIntegrator>();
                // Only the annual table 39310 and the monthly archive 63882 get "_итог" delta
                // fields. The last argument to DefineMakeDelta varies by quantity. Volumes,
                // masses, DI, DI_M and DI_V use ZeroValue_100_000_000; Qо, Qг and DI_E use
                // ZeroValue_10_000_000; the hour counters use 50000. Every integrator except the
                // one for DI_итог is collected in vkt7_tis for the store adjustments below.
                if (args.Table.ParamId == 39310 || args.Table.ParamId == 63882)
                {
                    //      Расчет
                    for (int tv = 1; tv <= 2; tv++)
                    {
                        //  V
                        for (int ch = 1; ch <= 3; ch++)
                            vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + ch + "_Тв" + tv],
                                "V" + ch + "_Тв" + tv + "_итог", MeasureUnitGroupTypeEnum.Volume,
                                TableFieldDataType.Double), ZeroValue_100_000_000));

                        //  M
                        for (int ch = 1; ch <= 3; ch++)
                            vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + ch + "_Тв" + tv],
                                "M" + ch + "_Тв" + tv + "_итог", MeasureUnitGroupTypeEnum.Weight,
                                TableFieldDataType.Double), ZeroValue_100_000_000));

                        //  Mг
                        vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mг_Тв" + tv],
                            "Mг_Тв" + tv + "_итог", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double),
                            ZeroValue_100_000_000));

                        //  Qо
                        vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qо_Тв" + tv],
                            "Qо_Тв" + tv + "_итог", MeasureUnitGroupTypeEnum.ThermalEnergy,
                            TableFieldDataType.Double), ZeroValue_10_000_000));

                        //  Qг
                        vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qг_Тв" + tv],
                            "Qг_Тв" + tv + "_итог", MeasureUnitGroupTypeEnum.ThermalEnergy,
                            TableFieldDataType.Double), ZeroValue_10_000_000));

                        //  ВНР
                        vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВНР_Тв" + tv],
                                "ВНР_Тв" + tv + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32,
                                TableFieldDataType.Double),
                            50000));

                        //  ВОС
                        vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВОС_Тв" + tv],
                                "ВОС_Тв" + tv + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32,
                                TableFieldDataType.Double),
                            50000));

                        //  TНС
                        vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TНС_Тв" + tv],
                                "TНС_Тв" + tv + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int64,
                                TableFieldDataType.Double),
                            50000));
                    }

                    //  DI
                    args.DefineMakeDelta(
                        new TableFieldInfo("DI_итог", TableFieldDataType.Double, TableFieldDataType.None),
                        ZeroValue_100_000_000);

                    //  DI_E
                    vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["DI_E"], "DI_E_итог",
                            MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double),
                        ZeroValue_10_000_000));

                    //  DI_M
                    vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["DI_M"], "DI_M_итог",
                            MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),
                        ZeroValue_100_000_000));

                    //  DI_V
                    vkt7_tis.Add(args.DefineMakeDelta(new TableFieldInfo(MeasureParams["DI_V"], "DI_V_итог",
                            MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),
                        ZeroValue_100_000_000));


                    // The adjustment covers only the integrators in vkt7_tis, so DI_итог is not
                    // affected.
                    if (args.Table.ParamId == 63882)
                    {
                        //  сохраняем только по одному за месяц, если сохранять все, то сложение в режиме сектора не работает
                        //  можно сохранять "по два", но смысла в этом не увидел
                        foreach (var ti in vkt7_tis)
                            ti.DeltaField.StorePresent.IsStored = false;
                    }
                }


                //  
                //  Параметры - Сведения о сбоях

                if (args.Table.ParamId == 63880 || args.Table.ParamId == 63881 || args.Table.ParamId == 63882)
                {
                    // For the hourly, daily and monthly archives only, adds a "_НС" status field
                    // for each field in args.Fields except the leading "Time" key. ToList takes a
                    // snapshot first. So the status fields appended inside the loop are not
                    // enumerated again and get no status twin of their own.
                    foreach (TableFieldInfo dataField in args.Fields.Skip(1).ToList())
                    {
                        // Each status store is a UInt32 that copies whether the source field's
                        // store is kept. A source without that store gets none either.
                        TableFieldStoreInfo nsStoreNatural = dataField.StoreNatural != null
                            ? new TableFieldStoreInfo(TableFieldDataType.UInt32, dataField.StoreNatural.IsStored)
                            : null;

                        TableFieldStoreInfo nsStorePresent = dataField.StorePresent != null
                            ? new TableFieldStoreInfo(TableFieldDataType.UInt32, dataField.StorePresent.IsStored)
                            : null;

                        // In the monthly archive, this applies to a "_итог" field that belongs to
                        // a collected integrator. Its present status store is kept only when the
                        // field is the integrator's delta field, and dropped when it is the total
                        // field.
                        if (args.Table.ParamId == 63882 && dataField.Name.Contains("_итог") && nsStorePresent != null)
                        {
                            TableIntegrator ti = vkt7_tis.FirstOrDefault(c => c.DeltaField == dataField || c.TotalField == dataField);
                            if (ti != null)
                                nsStorePresent.IsStored = dataField == ti.DeltaField;
                        }

                        // The status name is the source name plus "_НС", such as "t1_Тв1_НС" or
                        // "DI_итог_НС". OnMakePresentRowBegin reads these fields by exactly these
                        // names.
                        var f = new TableFieldInfo(dataField.Name + "_НС", null);
                        f.StoreNatural = nsStoreNatural;
                        f.StorePresent = nsStorePresent;
                        args.Fields.Add(f);
                    }

                    //      Пара событий
                    //  НС
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС1"], "НС1", TableFieldDataType.None,
                        TableFieldDataType.UInt32));
                    // Like the НС1 pair above, this pair has no natural type and a UInt32 present
                    // type. That matches the uint bitmask that OnMakePresentRowBegin assigns to
                    // it.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС2"], "НС2", TableFieldDataType.None,
                        TableFieldDataType.UInt32));
                }
            }
        }

        //  Структуры НС
        private static VKT_7_NS[] VKT_7_NSs =
        {
            new VKT_7_NS
            {
                // Each entry maps the low three status bits of one field's "_НС" value to bits of
                // the НС1/НС2 mask; -1 means that status bit has no mapping. When System is true,
                // FieldName gets "_Тв" plus the system number. VneDiapozona values 8–1024 are bits
                // 3–10, VneUstavki values 16384–4194304 are bits 14–22, and NetPitania values 1, 2
                // and 4 are bits 0–2. These are the bit numbers that OnGetEquipEvents describes; a
                // NetPitania of 7 sets all three.
                FieldName = "t1",
                VneDiapozona = 8,
                VneUstavki = -1,
                NetPitania = -1,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "t2",
                VneDiapozona = 16,
                VneUstavki = -1,
                NetPitania = -1,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "t3",
                VneDiapozona = 32,
                VneUstavki = -1,
                NetPitania = -1,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "tх",
                VneDiapozona = 64,
                VneUstavki = -1,
                NetPitania = -1,
                System = false
            },
            new VKT_7_NS
            {
                FieldName = "tа",
                VneDiapozona = 128,
                VneUstavki = -1,
                NetPitania = -1,
                System = false
            },
            new VKT_7_NS
            {
                FieldName = "P1",
                VneDiapozona = 256,
                VneUstavki = -1,
                NetPitania = -1,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "P2",
                VneDiapozona = 512,
                VneUstavki = -1,
                NetPitania = -1,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "P3",
                VneDiapozona = 1024,
                VneUstavki = -1,
                NetPitania = -1,
                System = false
            },
            new VKT_7_NS
            {
                FieldName = "V1",
                VneDiapozona = -1,
                VneUstavki = 16384,
                NetPitania = 1,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "V2",
                VneDiapozona = -1,
                VneUstavki = 32768,
                NetPitania = 2,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "V3",
                VneDiapozona = -1,
                VneUstavki = 65536,
                NetPitania = 4,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "M1",
                VneDiapozona = -1,
                VneUstavki = 131072,
                NetPitania = 1,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "M2",
                VneDiapozona = -1,
                VneUstavki = 262144,
                NetPitania = 2,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "M3",
                VneDiapozona = -1,
                VneUstavki = 524288,
                NetPitania = 4,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "Mг",
                VneDiapozona = -1,
                VneUstavki = 1048576,
                NetPitania = 7,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "Qо",
                VneDiapozona = -1,
                VneUstavki = 2097152,
                NetPitania = 7,
                System = true
            },
            new VKT_7_NS
            {
                FieldName = "Qг",
                VneDiapozona = -1,
                VneUstavki = 4194304,
                NetPitania = 7,
                System = true
            }
        };

        /// <summary>
        /// Builds one ConvertInfo per quantity from the decimal counts at setting indices 2–9, then
        /// picks the unit and conversion by the field's unit group. Only the last decimal digit
        /// counts: a stored 13 becomes 3 and divides by VspCommonHelper.GetTenScale(3). The digits
        /// 0, 8 and 9 give ConvertInfo.None. A negative value does too, since C# % keeps the sign
        /// (-2 % 10 is -2).
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField,
            EquipSettingsInfo equipSettings)
        {
            Dictionary<int, string> d_vals = new Dictionary<int, string>();
            d_vals[2] = "t";
            d_vals[3] = "V1";
            d_vals[4] = "M1";
            d_vals[5] = "P";
            d_vals[6] = "Q1";
            d_vals[7] = "M2";
            d_vals[8] = "V2";
            d_vals[9] = "Q2";

            Dictionary<string, ConvertInfo> dConvert = new Dictionary<string, ConvertInfo>();
            foreach (KeyValuePair<int, string> kvp in d_vals)
            {
                int decimals = equipSettings[kvp.Key];
                decimals %= 10;
                if (decimals > 0 && decimals < 8)
                    dConvert[kvp.Value] =
                        new ConvertInfo(ConvertTypeEnum.Divide, (double) VspCommonHelper.GetTenScale(decimals));
                else
                    dConvert[kvp.Value] = ConvertInfo.None;
            }
            // Fields without a unit group get null. Temperature always maps to Celsius with the
            // shared "t" conversion. Volume and weight pick the Тв1 or Тв2 conversion by name
            // suffix, so a name with neither suffix, such as DI_V or DI_M, falls through to null.
            // Heat energy and pressure take their unit from Units1 codes 0–2, and any other code
            // returns null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                //  Шаблон 1
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                    return new TableFieldSettings(MeasureUnitTypeEnum.Celsius, dConvert["t"]);
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                {
                    if (tableField.Name.Contains("_Тв1"))
                        return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, dConvert["V1"]);
                    if (tableField.Name.Contains("_Тв2"))
                        return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, dConvert["V2"]);
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                {
                    if (tableField.Name.Contains("_Тв1"))
                        return new TableFieldSettings(MeasureUnitTypeEnum.Ton, dConvert["M1"]);
                    if (tableField.Name.Contains("_Тв2"))
                        return new TableFieldSettings(MeasureUnitTypeEnum.Ton, dConvert["M2"]);
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // Stays null for a heat field whose name has neither suffix. The unit is still
                    // chosen from Units1, and null is passed as the conversion.
                    ConvertInfo convertInfo = null;
                    if (tableField.Name.Contains("_Тв1"))
                        convertInfo = dConvert["Q1"];
                    else if (tableField.Name.Contains("_Тв2"))
                        convertInfo = dConvert["Q2"];

                    switch (equipSettings.Units1)
                    {
                        case 0:
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie, convertInfo);
                        case 1:
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule, convertInfo);
                        case 2:
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour, convertInfo);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    switch (equipSettings.Units1)
                    {
                        case 0:
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                                dConvert["P"]);
                        case 1:
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal, dConvert["P"]);
                        case 2:
                            return new TableFieldSettings(MeasureUnitTypeEnum.Bar, dConvert["P"]);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The four arrays are parallel. Index 0 is the raw DI source and indices 1–3 are the E, M
        /// and V targets. The arrays cover the plain, status, "_итог" and "_итог" status fields, in
        /// that order.
        /// </summary>
        private static string[] FieldsDI = { "DI", "DI_E", "DI_M", "DI_V" };
        private static string[] FieldsDI_Sw = { "DI_НС", "DI_E_НС", "DI_M_НС", "DI_V_НС" };
        private static string[] FieldsMonthDI = { "DI_итог", "DI_E_итог", "DI_M_итог", "DI_V_итог" };
        private static string[] FieldsMonthDI_Sw = { "DI_итог_НС", "DI_E_итог_НС", "DI_M_итог_НС", "DI_V_итог_НС" };

        /// <summary>
        /// Works in three stages on args.Objects. It nulls the DI entries that exist for this
        /// table, copies the raw DI values into the target that UnitCode11 selects, then writes all
        /// those entries back to args.Fields. The raw source entries stay null in Objects, so the
        /// write-back also clears the raw DI, DI_НС, DI_итог and DI_итог_НС fields. That is why the
        /// copy must read args.Fields before the write-back.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // True for every table except the annual 39310, which matches OnDefineTable giving
            // only that table no plain DI fields.
            bool isNotMonthTable = args.Table.ParamId != 39310;
            // These three archives are the tables that received "_НС" status fields in
            // OnDefineTable.
            bool isHourOrDayOrMonthTable = args.Table.ParamId == 63880 || args.Table.ParamId == 63881 || args.Table.ParamId == 63882;
            // These two tables received "_итог" delta fields in OnDefineTable.
            bool isMonthTable = args.Table.ParamId == 39310 || args.Table.ParamId == 63882;
            // Only the monthly archive has "_итог" status fields.
            bool isSourceArchiveTable = args.Table.ParamId == 63882;

            if (isNotMonthTable)
            {
                foreach (string f_n in FieldsDI)
                    args.Objects[f_n] = null;
            }
            if (isHourOrDayOrMonthTable)
            {
                foreach (string f_n in FieldsDI_Sw)
                    args.Objects[f_n] = null;
            }
            if (isMonthTable)
            {
                foreach (string f_n in FieldsMonthDI)
                    args.Objects[f_n] = null;
            }
            if (isSourceArchiveTable)
            {
                foreach (string f_n in FieldsMonthDI_Sw)
                    args.Objects[f_n] = null;
            }

            // A code of "3", a blank value or any other text matches no case, leaving every target
            // null.
            switch (args.EquipSettings["UnitCode11"])
            {
                //  кВт*ч
                case "0":
                    if (isNotMonthTable)
                        args.Objects["DI_E"] = args.Fields["DI"].Value;
                    if (isHourOrDayOrMonthTable)
                        args.Objects["DI_E_НС"] = args.Fields["DI_НС"].Value;
                    if (isMonthTable)
                        args.Objects["DI_E_итог"] = args.Fields["DI_итог"].Value;
                    if (isSourceArchiveTable)
                        args.Objects["DI_E_итог_НС"] = args.Fields["DI_итог_НС"].Value;
                    break;
                //  т
                case "1":
                    if (isNotMonthTable)
                        args.Objects["DI_M"] = args.Fields["DI"].Value;
                    if (isHourOrDayOrMonthTable)
                        args.Objects["DI_M_НС"] = args.Fields["DI_НС"].Value;
                    if (isMonthTable)
                        args.Objects["DI_M_итог"] = args.Fields["DI_итог"].Value;
                    if (isSourceArchiveTable)
                        args.Objects["DI_M_итог_НС"] = args.Fields["DI_итог_НС"].Value;
                    break;
                //  м3
                case "2":
                    if (isNotMonthTable)
                        args.Objects["DI_V"] = args.Fields["DI"].Value;
                    if (isHourOrDayOrMonthTable)
                        args.Objects["DI_V_НС"] = args.Fields["DI_НС"].Value;
                    if (isMonthTable)
                        args.Objects["DI_V_итог"] = args.Fields["DI_итог"].Value;
                    if (isSourceArchiveTable)
                        args.Objects["DI_V_итог_НС"] = args.Fields["DI_итог_НС"].Value;
                    break;
            }
            if (isNotMonthTable)
            {
                foreach (string f_n in FieldsDI)
                    args.Fields[f_n].Value = args.Objects[f_n];
            }
            if (isHourOrDayOrMonthTable)
            {
                foreach (string f_n in FieldsDI_Sw)
                    args.Fields[f_n].Value = args.Objects[f_n];
            }
            if (isMonthTable)
            {
                foreach (string f_n in FieldsMonthDI)
                    args.Fields[f_n].Value = args.Objects[f_n];
            }
            if (isSourceArchiveTable)
            {
                foreach (string f_n in FieldsMonthDI_Sw)
                    args.Fields[f_n].Value = args.Objects[f_n];
            }

            // For each system, folds the per-field status values into one mask that is written to
            // НС1 or НС2. Example for system 1: t2_Тв1_НС = 3 sets bit 0, adding 16; bit 1 adds
            // nothing because t2 has no VneUstavki. V1_Тв1_НС = 6 then adds 16384 and 1, giving
            // 16401. НС{tv} is written only if at least one status field held a uint; otherwise it
            // keeps its value.
            if (args.Table.ParamId == 63880 || args.Table.ParamId == 63881 || args.Table.ParamId == 63882)
            {
                uint res;
                string fName;
                for (int tv = 1; tv <= 2; tv++)
                {
                    bool isSoundNS = false;
                    uint val = 0;

                    for (int i = 0; i < VKT_7_NSs.Length; i++)
                    {
                        if (VKT_7_NSs[i].System)
                            fName = VKT_7_NSs[i].FieldName + "_Тв" + tv + "_НС";
                        else
                            fName = VKT_7_NSs[i].FieldName + "_НС";

                        // A value of any other type, including null, is skipped and does not count
                        // as a status found.
                        if (args.Fields[fName].Value != null && args.Fields[fName].Value is uint)
                        {
                            res = (uint)args.Fields[fName].Value;

                            // Only the low byte is used, and 0xff counts as no status. For
                            // example, 0x1FF gives 0xff, which becomes 0.
                            res &= 0xff;
                            if (res == 0xff)
                                res = 0;

                            //Бит 0 - выход за диапазон измерений
                            //Бит 1 - выход за уставку
                            //Бит 2 - отказ(отключение) сетевого питания
                            res &= 7;

                            isSoundNS = true;
                            if ((res & 1) == 1)
                                if (VKT_7_NSs[i].VneDiapozona != -1)
                                    val = val | (uint)VKT_7_NSs[i].VneDiapozona;
                            if ((res & 2) == 2)
                                if (VKT_7_NSs[i].VneUstavki != -1)
                                    val = val | (uint)VKT_7_NSs[i].VneUstavki;
                            if ((res & 4) == 4)
                                if (VKT_7_NSs[i].NetPitania != -1)
                                    val = val | (uint)VKT_7_NSs[i].NetPitania;
                        }
                    }
                    if (isSoundNS)
                        args.Fields["НС" + tv].Value = val;
                }
            }

            // ВНР and ВОС are cut to their low bits, by table kind. Every id that reaches here is
            // listed in the switch, so the 0xFFFF default is never used for the table ids this
            // type defines. Example for an hourly table: a raw 0x0125 masks to 5.
            if (isNotMonthTable)
            {
                ushort mask = 0xFFFF;
                switch (args.Table.ParamId)
                {
                    case 39307:
                    case 39308:
                    case 63880:
                    case 63881:
                        mask = 0b0000000000011111; // до 31 минуты (1 час)
                        break;
                    case 39309:
                    case 63882:
                        mask = 0b0000001111111111; // до 1023 часов (42 дня)
                        break;
                }
                
                // A value that cannot be converted to UInt16 is left as it was. ushort & ushort
                // promotes to int, so the field receives an int.
                if (args.Fields["ВНР_Тв1"].Value != null && MeasureValue.TryConvertDataType(args.Fields["ВНР_Тв1"].Value, DataTypeInfo.UInt16, out object o_ВНР))
                    args.Fields["ВНР_Тв1"].Value = (ushort)o_ВНР & mask;
                if (args.Fields["ВНР_Тв2"].Value != null && MeasureValue.TryConvertDataType(args.Fields["ВНР_Тв2"].Value, DataTypeInfo.UInt16, out o_ВНР))
                    args.Fields["ВНР_Тв2"].Value = (ushort)o_ВНР & mask;

                if (args.Fields["ВОС_Тв1"].Value != null && MeasureValue.TryConvertDataType(args.Fields["ВОС_Тв1"].Value, DataTypeInfo.UInt16, out object o_ВОС))
                    args.Fields["ВОС_Тв1"].Value = (ushort)o_ВОС & mask;
                if (args.Fields["ВОС_Тв2"].Value != null && MeasureValue.TryConvertDataType(args.Fields["ВОС_Тв2"].Value, DataTypeInfo.UInt16, out o_ВОС))
                    args.Fields["ВОС_Тв2"].Value = (ushort)o_ВОС & mask;
            }
        }

        
        /// <summary>
        /// Handles only groups whose name starts with "НС_Тв"; others return null. Bit 0 is set
        /// when the value equals 42. A current value is converted to a byte first, while an archive
        /// value must already be a boxed int.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, 
            object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (equipEventGroup.Name.StartsWith("НС_Тв"))
            {
                BitNumberArray events = new BitNumberArray();
                if (isCurrentValue && MeasureValue.TryConvertDataType(val, DataTypeInfo.Byte, out object oByte) && (byte)oByte == 42)
                    events[0] = true;
                else if (!isCurrentValue && val is int && (int)val == 42)
                    events[0] = true;
                return new EquipEventBitNumberGroup(equipEventGroup, events);
            }
            return null;
        }

        /// <summary>
        /// The "НС_Тв" test must come first, because names such as "НС_Тв1" also start with "НС".
        /// For that kind, removing five characters leaves the system number. For "НС1" and "НС2",
        /// removing two does, and First throws if no system has that number.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС_Тв"))
            {
                // The constructor builds these names as "НС_Тв" plus the system number, so the
                // remainder parses as 1 or 2.
                int num = int.Parse(args.EquipEventGroup.Name.Remove(0, 5));
                args.DefineEquipEvent(0, string.Format("Нештатная ситуация по ТВ{0}", num));
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // The keys are the channel numbers 1–3 of that system. They are used below to
                // attach each range and set-point event to its channel.
                Dictionary<int, MeasureChannel> channelNums =
                    measureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2)))
                        .Channels.ToDictionary(it => it.Number);

                // Bits 0–2 match the NetPitania values 1, 2 and 4 in VKT_7_NSs.
                args.DefineEquipEvent(0, "Обесточивание водосчетчика, канал 1 (код 4)")
                    .DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(1, "Обесточивание водосчетчика, канал 2 (код 4)")
                    .DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(2, "Обесточивание водосчетчика, канал 3 (код 4)")
                    .DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);

                // Bits 3–10 match the VneDiapozona values. tх and tа get no meaning, while P3 at
                // bit 10 is attached to channel 3.
                args.DefineEquipEvent(3, "Значение величины t1 вне диапазона (код 1)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channelNums[1]);
                args.DefineEquipEvent(4, "Значение величины t2 вне диапазона (код 1)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channelNums[2]);
                args.DefineEquipEvent(5, "Значение величины t3 вне диапазона (код 1)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channelNums[3]);
                args.DefineEquipEvent(6, "Значение величины tх вне диапазона (код 1)");
                args.DefineEquipEvent(7, "Значение величины tа вне диапазона (код 1)");
                args.DefineEquipEvent(8, "Значение величины P1 вне диапазона (код 1)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channelNums[1]);
                args.DefineEquipEvent(9, "Значение величины P2 вне диапазона (код 1)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channelNums[2]);
                args.DefineEquipEvent(10, "Значение величины P3 вне диапазона (код 1)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channelNums[3]);

                // Bits 14–22 match the VneUstavki values, and bits 11–13 get no event. Mг, Qо and
                // Qг are defined without a meaning or channel.
                args.DefineEquipEvent(14, "Значение величины V1 вне уставки (код 2)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume, channelNums[1]);
                args.DefineEquipEvent(15, "Значение величины V2 вне уставки (код 2)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume, channelNums[2]);
                args.DefineEquipEvent(16, "Значение величины V3 вне уставки (код 2)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume, channelNums[3]);
                args.DefineEquipEvent(17, "Значение величины M1 вне уставки (код 2)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Weight, channelNums[1]);
                args.DefineEquipEvent(18, "Значение величины M2 вне уставки (код 2)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Weight, channelNums[2]);
                args.DefineEquipEvent(19, "Значение величины M3 вне уставки (код 2)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Weight, channelNums[3]);
                args.DefineEquipEvent(20, "Значение величины Mг вне уставки (код 2)");
                args.DefineEquipEvent(21, "Значение величины Qо вне уставки (код 2)");
                args.DefineEquipEvent(22, "Значение величины Qг вне уставки (код 2)");
            }
        }
    }
}
