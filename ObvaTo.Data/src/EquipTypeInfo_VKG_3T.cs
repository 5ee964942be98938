/*
 * Describes one metering device type to the data layer on top of the Modbus equipment base. The
 * constructor registers its settings, a measuring system with two pipe channels, status event
 * groups and three time-keyed archives. The overrides supply the behaviour the base type asks for.
 * Device setting replies are parsed into the settings store, which the check, contract-time and
 * pressure-unit methods later read. In the archives each plain value field gets a raw "_НС" status
 * companion; when a row is presented, those words blank values and are narrowed into "НС_" event
 * fields, which OnGetEquipGroupValues turns into single-bit events that OnGetEquipEvents names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Описатель типа оборудования вычислителя ВКГ-3Т
    /// </summary>
    public sealed class EquipTypeInfo_VKG_3T : EquipTypeInfoModbus
    {
        /// <summary>
        /// Registers everything in a fixed order: each event group looks up MeasureParams right
        /// after its parameter is defined, and channels need their group and measuring system
        /// defined first.
        /// </summary>
        internal EquipTypeInfo_VKG_3T(EquipTypeInfoSettings settings) : base(settings)
        {
            #region свойства

            // Only parameter reading and archive reading are declared; the two flags are combined
            // bitwise.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            #endregion свойства

            #region настройки

            {
                // The first number given to each EquipSettingParam is the device id that
                // OnProcessEquipSettingResponses switches on. The SerialNumber reply is written to
                // TempData there, not through the settings indexer.
                DefineSettings(new EquipSettingParam(202002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
                // DefineSettings returns the registered parameter, which lets ReadOnly be set in
                // the same statement; the stored Version later decides OnGetVersionGroup.
                DefineSettings(new EquipSettingParam(202067, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                   EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
                DefineSettings(new EquipSettingParam(202000, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения",
                     EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
                // One request returns every decimal-place count as a comma-separated list. Its
                // reply is not stored by name; OnProcessEquipSettingResponses splits it into
                // settings 1..N by position.
                DefineSettings(new EquipSettingParam(202030, EquipSettingParamPurposeEnum.All, null, "", "Количество знаков после запятой"));
                // UnitCode1..UnitCode10 carry id 0 and purpose None, so none of them is requested
                // on its own. Only the 202030 split fills them, and OnCheckEquipSettings reports
                // NoSettings while any of them is negative.
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode1", "Количество знаков после запятой для G", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Количество знаков после запятой для t", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Количество знаков после запятой для P", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Количество знаков после запятой для ВНР/ВОС", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode5", "Количество знаков после запятой для наличия НС", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode6", "Количество знаков после запятой для C", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode7", "Количество знаков после запятой для N2 и CO2", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode8", "Количество знаков после запятой для R0", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Количество знаков после запятой для V трубы 1", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Количество знаков после запятой для V трубы 2", EquipSettingParamValueTypeEnum.String));
              
                // Pressure-unit settings are lists whose keys, leading spaces included, are the
                // exact strings GetTableFieldSettings switches on, so a key edited here needs the
                // same edit there. Id 202022 is pipe 1 and 202023 is pipe 2.
                EquipSettingParam eySettingParam = DefineSettings(new EquipSettingParam(202022, EquipSettingParamPurposeEnum.All, null, "UnitCode11", "Единицы измерения по давлению в трубе 1", EquipSettingParamValueTypeEnum.List));
                eySettingParam.values.Add(" kПа", "кПа");
                eySettingParam.values.Add("кг/см2", "кгс/см2");
                eySettingParam.values.Add(" МПа", "МПа");
                EquipSettingParam eySettingParam2 = DefineSettings(new EquipSettingParam(202023, EquipSettingParamPurposeEnum.All, null, "UnitCode12", "Единицы измерения по давлению в трубе 2", EquipSettingParamValueTypeEnum.List));
                eySettingParam2.values.Add(" kПа", "кПа");
                eySettingParam2.values.Add("кг/см2", "кгс/см2");
                eySettingParam2.values.Add(" МПа", "МПа");
                // Barometric pressure takes id 202024 and UnitCode13; GetTableFieldSettings
                // reaches slot 13 from Pб's id 202044 as 202044 − 202044 + 13.
                EquipSettingParam eySettingParam3 = DefineSettings(new EquipSettingParam(202024, EquipSettingParamPurposeEnum.All, null, "UnitCode13", "Единицы измерения по бар. давлению",
                      EquipSettingParamValueTypeEnum.List));
                eySettingParam3.values.Add(" kПа", "кПа");
                eySettingParam3.values.Add("кг/см2", "кгс/см2");
                eySettingParam3.values.Add(" МПа", "МПа");
                for (int i = 1; i <= 5; i++)
                {
                    // Extra pressures 1..5 take setting names UnitCode14..UnitCode18 and ids
                    // 202025..202029, following UnitCode13/202024 for barometric pressure.
                    var si = (i + 13).ToString();
                    var so = i.ToString();
                    // With i = 3 this registers id 202027 as UnitCode16, the same slot
                    // GetTableFieldSettings computes for Pдоп3 (202047 − 202044 + 13 = 16) and
                    // OnProcessEquipSettingResponses computes from 202027 − 202011.
                    EquipSettingParam eySettingParam_i = DefineSettings(new EquipSettingParam(202024 + i, EquipSettingParamPurposeEnum.All, null, "UnitCode" + si, "Единицы измерения по доп. давлению " + so,
                      EquipSettingParamValueTypeEnum.List));
                    eySettingParam_i.values.Add(" kПа", "кПа");
                    eySettingParam_i.values.Add("кг/см2", "кгс/см2");
                    eySettingParam_i.values.Add(" МПа", "МПа");
                }
                // The contract hour and day exist both as settings UnitCode19/UnitCode20 and,
                // below, as measure parameters ContractTime/ContractDay with the same ids
                // 202001/202004. OnCheckEquipSettings validates the settings by number 19 and 20,
                // while OnGetContractTimeInfo reads the parameters.
                DefineSettings(new EquipSettingParam(202001, EquipSettingParamPurposeEnum.All, null, "UnitCode19", "Контрактный час", EquipSettingParamValueTypeEnum.String));
                DefineSettings(new EquipSettingParam(202004, EquipSettingParamPurposeEnum.All, null, "UnitCode20", "Контрактный день", EquipSettingParamValueTypeEnum.String));
            }

            #endregion настройки

            // Marks the device as the GS scheme type, the same type each pipe channel is given
            // below.
            SchemeSystemType = SchemeSystemTypeEnum.GS;

            #region доп.параметры

            DefineMeasureParam(new MeasureParam("ContractDay", 202004, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("ContractTime", 202001, CommonParamEnum.ContractTime));

            #endregion доп.параметры

            #region каналы и параметры

            // A single channel group holds both pipe channels, so it is defined before the loop
            // that creates channels referencing it.
            MeasureChannelGroup mcg1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg1);

            // Each two-element array holds the pipe 1 id at index 0 and the pipe 2 id at index 1,
            // read as [i − 1] in the channel loop. paramIdsP feeds C_Тр and paramIdsPNs feeds
            // P_Тр, so 202043 and 202060 are the pipe pressure ids that GetTableFieldSettings maps
            // to UnitCode11 and UnitCode12.
            int[] paramIdsGVol = new int[] { 202031, 202053 };
            int[] paramIdsGMaTr = new int[] { 202032, 202054 };
            int[] paramIdst = new int[] { 202033, 202055 };
            int[] paramIdstNs = new int[] { 202070, 202074 };
            int[] paramIdsVRab = new int[] { 202034, 202056 };
            int[] paramIdsVRabNs = new int[] { 202068, 202072 };
            int[] paramIdsVAtm = new int[] { 202035, 202057 };
            int[] paramIdsVAtmNs = new int[] { 202069, 202073 };
            int[] paramIdsVDiag = new int[] { 202036, 202058 };
            int[] paramIdsP = new int[] { 202039, 202059 };
            int[] paramIdsPNs = new int[] { 202043, 202060 };
            int[] paramIdsPNs1 = new int[] { 202071, 202075 };
            int[] paramIdsVHr = new int[] { 202050, 202061 };
            int[] paramIdsVNP = new int[] { 202051, 202062 };
            int[] paramIdsDS = new int[] { 202052, 202063 };
            // Extra pressures Pдоп1..5 are also indexed by i − 1. Their ids 202045..202049 follow
            // Pб's 202044 consecutively, which the unit-slot arithmetic in GetTableFieldSettings
            // relies on.
            int[] paramIdsPDop = new int[] { 202045, 202046, 202047, 202048, 202049 };
            int[] paramIdsPDopNs = new int[] { 202077, 202078, 202079, 202080, 202081 };

            // The measuring system carries the parameters that belong to no single pipe, and both
            // pipe channels reference it.
            MeasureSystem ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
            DefineMeasureParam(new MeasureParam(ms, "Vсс", 202037, CommonParamEnum.VolumeStandart));
            DefineMeasureParam(new MeasureParam(ms, "tт", 202038, CommonParamEnum.Temperature));
            // Each status parameter is followed by an event group of the same name, found through
            // MeasureParams immediately after definition. OnGetEquipGroupValues and
            // OnGetEquipEvents choose their rule by this name's prefix, so a rename changes which
            // branch applies.
            DefineMeasureParam(new MeasureParam(ms, "НС_tт", 202076)); DefineEquipEventGroup(MeasureParams["НС_tт"], new EquipEventGroup("НС_tт", BitNumberStyleEnum.BitNumberPlusOne));
            DefineMeasureParam(new MeasureParam(ms, "RO", 202040));
            DefineMeasureParam(new MeasureParam(ms, "N2", 202041));
            DefineMeasureParam(new MeasureParam(ms, "CO2", 202042));
            DefineMeasureParam(new MeasureParam(ms, "Pб", 202044, CommonParamEnum.PressureBarometric));
            for (int i = 1; i <= 5; i++)
            {
                DefineMeasureParam(new MeasureParam(ms, "Pдоп" + i.ToString(), paramIdsPDop[i - 1], CommonParamEnum.Pressure));
                // The names НС_Pдоп1..5 built here must equal "НС_" plus the FieldsNS entries
                // Pдоп1..5, because OnMakePresentRowBegin writes into the field named that way.
                DefineMeasureParam(new MeasureParam(ms, "НС_Pдоп" + i.ToString(), paramIdsPDopNs[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); DefineEquipEventGroup(MeasureParams["НС_Pдоп" + i.ToString()], new EquipEventGroup("НС_Pдоп" + i.ToString(), BitNumberStyleEnum.BitNumberPlusOne));
            }

            for (int i = 1; i <= 2; i++)
            {
                // Channel numbers 1 and 2 are also the suffix of every parameter name in that
                // pipe, for example t_Тр2 for pipe 2. OnDefineTable and FieldsNS refer to fields
                // by these literal names.
                MeasureChannel mc1 = new MeasureChannel(mcg1, i, $"Труба {i}", ms, SchemeChannelTypeEnum.GS);
                DefineMeasureChannel(mc1);
                // Flow and volume each come in a working form and a standard form, told apart by
                // their common parameter tags.
                DefineMeasureParam(new MeasureParam(mc1, "Gр_Тр" + i.ToString(), paramIdsGVol[i - 1], CommonParamEnum.ExpenseVolumeWork));
                DefineMeasureParam(new MeasureParam(mc1, "Gс_Тр" + i.ToString(), paramIdsGMaTr[i - 1], CommonParamEnum.ExpenseVolumeStandart));
                DefineMeasureParam(new MeasureParam(mc1, "t_Тр" + i.ToString(), paramIdst[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mc1, "НС_t_Тр" + i.ToString(), paramIdstNs[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); DefineEquipEventGroup(MeasureParams["НС_t_Тр" + i.ToString()], new EquipEventGroup("НС_t_Тр" + i.ToString(), BitNumberStyleEnum.BitNumberPlusOne));
                DefineMeasureParam(new MeasureParam(mc1, "Vр_Тр" + i.ToString(), paramIdsVRab[i - 1], CommonParamEnum.VolumeWork));
                DefineMeasureParam(new MeasureParam(mc1, "НС_Vр_Тр" + i.ToString(), paramIdsVRabNs[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); DefineEquipEventGroup(MeasureParams["НС_Vр_Тр" + i.ToString()], new EquipEventGroup("НС_Vр_Тр" + i.ToString(), BitNumberStyleEnum.BitNumberPlusOne));
                DefineMeasureParam(new MeasureParam(mc1, "Vс_Тр" + i.ToString(), paramIdsVAtm[i - 1], CommonParamEnum.VolumeStandart));
                DefineMeasureParam(new MeasureParam(mc1, "НС_Vс_Тр" + i.ToString(), paramIdsVAtmNs[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); DefineEquipEventGroup(MeasureParams["НС_Vс_Тр" + i.ToString()], new EquipEventGroup("НС_Vс_Тр" + i.ToString(), BitNumberStyleEnum.BitNumberPlusOne));
                DefineMeasureParam(new MeasureParam(mc1, "VрДС_Тр" + i.ToString(), paramIdsVDiag[i - 1], CommonParamEnum.VolumeWork));
                // This status parameter is defined without a device id and is never read directly;
                // it is filled only from the archive "_НС" split.
                DefineMeasureParam(new MeasureParam(mc1, "НС_VрДС_Тр" + i.ToString(), false, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); DefineEquipEventGroup(MeasureParams["НС_VрДС_Тр" + i.ToString()], new EquipEventGroup("НС_VрДС_Тр" + i.ToString(), BitNumberStyleEnum.BitNumberPlusOne));
                // C_Тр gets no common parameter and no status pair; in the archives it is a
                // unitless double.
                DefineMeasureParam(new MeasureParam(mc1, "C_Тр" + i.ToString(), paramIdsP[i - 1]));
                DefineMeasureParam(new MeasureParam(mc1, "P_Тр" + i.ToString(), paramIdsPNs[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mc1, "НС_P_Тр" + i.ToString(), paramIdsPNs1[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); DefineEquipEventGroup(MeasureParams["НС_P_Тр" + i.ToString()], new EquipEventGroup("НС_P_Тр" + i.ToString(), BitNumberStyleEnum.BitNumberPlusOne));
                DefineMeasureParam(new MeasureParam(mc1, "ВНР_Тр" + i.ToString(), paramIdsVHr[i - 1], CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(mc1, "ВОС_Тр" + i.ToString(), paramIdsVNP[i - 1], CommonParamGroupEnum.TimeIdle));
                // ДС_Тр is a status byte read by its own id. Its event group uses the ДС_Тр branch
                // rather than the НС_ branch, and OnGetEquipEvents parses the pipe number from
                // this name.
                DefineMeasureParam(new MeasureParam(mc1, "ДС_Тр" + i.ToString(), paramIdsDS[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord)); DefineEquipEventGroup(MeasureParams["ДС_Тр" + i.ToString()], new EquipEventGroup("ДС_Тр" + i.ToString(), BitNumberStyleEnum.BitNumberPlusOne));
            }
            #endregion каналы и параметры

            #region таблицы

            // Hourly, daily and monthly archives use the same field layout, built in
            // OnDefineTable; the last argument is the row count of each.
            DefineTable(
                new TableInfo(202064, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1152),
                                                        null,
                                                        null);
            DefineTable(
                new TableInfo(202065, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 128),
                                                         null,
                                                         null);
            // The three table ids 202064..202066 are the ones OnDefineTable checks; a table with
            // any other id would get no fields from it.
            DefineTable(
                new TableInfo(202066, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 32),
                                                       null,
                                                       null);

            #endregion таблицы
        }
        /// <summary>
        /// Every table gets the same answer, whatever tableInfo it is asked about.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Archive timestamps mark the end of each interval.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Only the exact, case-sensitive string WKG3T yields version group 0. Any other value,
        /// including null, yields −1, which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (version == "WKG3T") return 0;
            return -1;
        }

        /// <summary>
        /// Builds a flag set starting from Ok. Each failed check ORs in a result bit, so one call
        /// can return NoVersion and NoSettings together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // Settings 1..10 are decimal-place counts filled from 202030; a negative value counts
            // as not yet read.
            for (int i = 1; i <= 10; i++)
            {
                if (equipSettings[i] < 0)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }
            // Pressure-unit settings 11..18 are tested by name for null. The loop has no break,
            // but ORing the same flag again leaves the result unchanged.
            for (int i = 11; i <= 18; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // The contract hour must be 0..23 and the contract day 1..31, the same ranges
            // OnGetContractTimeInfo accepts.
            if (equipSettings[19] < 0 || equipSettings[19] > 23)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings; // Контрактный час
            }
            if (equipSettings[20] < 1 || equipSettings[20] > 31)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings; // Контрактный день
            }
            return result;
        }
        /// <summary>
        /// Each response is parsed once and routed by ParamId, and only the first value of the
        /// reply is used. Ids not listed in the switch are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                ResponseData respData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    // Version must come back as WKG3T for OnGetVersionGroup to accept the device.
                    case 202000: esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = respData.Values[0];/*<---ПО*/ break;
                    case 202067: esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0]; /*<--версия*/break;
                    // The serial number goes to TempData, unlike the other cases, which write
                    // through the settings indexer.
                    case 202002: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];/*<--Серийный*/ break;
                    case 202001: esProcessInfo.EquipSettingsInfo["UnitCode19"] = respData.Values[0]; /*<--Контрактный час*/break;
                    case 202004: esProcessInfo.EquipSettingsInfo["UnitCode20"] = respData.Values[0]; /*<--Контрактный день*/break;
                    case 202022: case 202023: case 202024: case 202025: case 202026: case 202027: case 202028: case 202029:
                        // Pressure-unit ids 202022..202029 map to UnitCode11..UnitCode18 by
                        // subtracting 202011; for example 202025 maps to UnitCode14. This matches
                        // the ids assigned in the constructor.
                        string strUnitCode = (response.ParamId - 202011).ToString();
                        esProcessInfo.EquipSettingsInfo["UnitCode" + strUnitCode] = respData.Values[0]; break;
                    case 202030:
                        // Comma-separated decimal places are saved by position into settings 1..N,
                        // so the first entry becomes UnitCode1. A blank entry leaves that setting
                        // unchanged, and a non-numeric entry throws from int.Parse.
                        string[] codes = respData.Values[0].Split(new char[] { ',' });
                        for (int code = 0; code < codes.Length; code++)
                        {
                            // For a reply "2,1,,3" settings 1, 2 and 4 become 2, 1 and 3, and
                            // setting 3 keeps whatever value it had.
                            if (!StringHelper.IsNullOrWhiteSpace(codes[code]))
                                esProcessInfo.EquipSettingsInfo[code + 1] = int.Parse(codes[code]);
                        }
                        break; /*<--Количество знаков после запятой*/
                }
            }
        }
        /// <summary>
        /// Returns the text written from reply 202000 by OnProcessEquipSettingResponses.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["SoftwareVersion"];
        }
        /// <summary>
        /// Starts from day 1 at midnight and replaces each part only when its text parses to an
        /// integer in range; a missing, non-numeric or out-of-range value keeps the default instead
        /// of failing. For contract day 5 and hour 10 the result is day 5 at 10:59:59, the last
        /// second of that hour.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            int day = 1; TimeSpan time = TimeSpan.Zero;
            string strValue;
            strValue = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
            if (strValue != null && int.TryParse(strValue, out var intValue))
            {
                if (intValue >= 1 && intValue <= 31)
                    day = intValue;
            }
            strValue = GetMeasureParamValueFromEquipSettings("ContractTime", equipSettingsInfo);
            if (strValue != null && int.TryParse(strValue, out intValue))
            {
                if (intValue >= 0 && intValue <= 23)
                    time = new TimeSpan(intValue, 59, 59);
            }
            return new ContractTimeInfo(1, day, time);
        }

        #region обработчики

        /// <summary>
        /// Value fields whose raw status word is split in OnMakePresentRowBegin; each entry needs a
        /// matching "НС_" event pair and a "_НС" field added in OnDefineTable.
        /// </summary>
        static string[] FieldsNS = new string[] { "t_Тр1", "Vр_Тр1", "Vс_Тр1", "VрДС_Тр1", "tт", "P_Тр1", "Pдоп1", "Pдоп2", "Pдоп3", "Pдоп4", "Pдоп5",
                                                        "t_Тр2", "Vр_Тр2", "Vс_Тр2", "VрДС_Тр2", "P_Тр2"};

        /// <summary>
        /// Adds fields only for the three archive ids, listing pipe 1 values first and pipe 2
        /// values after. Status bytes go through DefineEventPair; volumes and the ВНР/ВОС time
        /// counters go through DefineMakeTotal.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.ParamId == 202064 || args.Table.ParamId == 202065 || args.Table.ParamId == 202066)
            {
                // Time must stay the first field, because the companion loop below skips exactly
                // one leading field.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t_Тр1"], "t_Тр1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_t_Тр1"], "НС_t_Тр1", TableFieldDataType.Byte));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vр_Тр1"], "Vр_Тр1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Vр_Тр1"], "НС_Vр_Тр1", TableFieldDataType.Byte));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vс_Тр1"], "Vс_Тр1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Vс_Тр1"], "НС_Vс_Тр1", TableFieldDataType.Byte));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["VрДС_Тр1"], "VрДС_Тр1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_VрДС_Тр1"], "НС_VрДС_Тр1", TableFieldDataType.Byte));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vсс"], "Vсс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tт"], "tт", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_tт"], "НС_tт", TableFieldDataType.Byte));
                // C_Тр1, RO, N2 and CO2 have no НС_ pair, and none of them is listed in FieldsNS.
                args.Fields.Add(new TableFieldInfo(MeasureParams["C_Тр1"], "C_Тр1", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["RO"], "RO", MeasureUnitTypeEnum.KilogramPerMeterCubic, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["N2"], "N2", MeasureUnitTypeEnum.Percent, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["CO2"], "CO2", MeasureUnitTypeEnum.Percent, TableFieldDataType.Double));
                // Pressure fields take a unit group rather than a fixed unit, so
                // GetTableFieldSettings can pick kPa, kgf/cm2 or MPa for each device from its
                // settings.
                args.Fields.Add(new TableFieldInfo(MeasureParams["P_Тр1"], "P_Тр1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_P_Тр1"], "НС_P_Тр1", TableFieldDataType.Byte));

                // Pб is the only pressure without a status pair and has no FieldsNS entry.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                for (int i = 1; i <= 5; i++)
                {
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pдоп" + i.ToString()], "Pдоп" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Pдоп" + i.ToString()], "НС_Pдоп" + i.ToString(), TableFieldDataType.Byte));
                }
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ВНР_Тр1"], "ВНР_Тр1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ВОС_Тр1"], "ВОС_Тр1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                // ДС_Тр1 has no FieldsNS entry, so OnMakePresentRowBegin does not rewrite its byte
                // before OnGetEquipGroupValues reads it.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС_Тр1"], "ДС_Тр1", TableFieldDataType.Byte));

                args.Fields.Add(new TableFieldInfo(MeasureParams["t_Тр2"], "t_Тр2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_t_Тр2"], "НС_t_Тр2", TableFieldDataType.Byte));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vр_Тр2"], "Vр_Тр2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Vр_Тр2"], "НС_Vр_Тр2", TableFieldDataType.Byte));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vс_Тр2"], "Vс_Тр2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Vс_Тр2"], "НС_Vс_Тр2", TableFieldDataType.Byte));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["VрДС_Тр2"], "VрДС_Тр2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_VрДС_Тр2"], "НС_VрДС_Тр2", TableFieldDataType.Byte));

                args.Fields.Add(new TableFieldInfo(MeasureParams["C_Тр2"], "C_Тр2", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P_Тр2"], "P_Тр2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_P_Тр2"], "НС_P_Тр2", TableFieldDataType.Byte));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ВНР_Тр2"], "ВНР_Тр2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ВОС_Тр2"], "ВОС_Тр2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС_Тр2"], "ДС_Тр2", TableFieldDataType.Byte));

                // Iterates over a snapshot because the loop appends to args.Fields; Skip(1) leaves
                // out the leading Time field. Totals, event fields and "НС_" status fields get no
                // "_НС" companion, so each plain value field gets exactly one.
                foreach (var fi in args.Fields.ToList().Skip(1))
                {
                    if (!fi.Name.Contains(TotalFieldPostfix))
                    {
                        if (!fi.Name.Contains(EquipEventFieldPostfix))
                        {
                            if (!fi.Name.Contains("НС_"))
                            {
                                // The companion keeps the stored/not-stored flags of its source
                                // field but holds a UInt32, wide enough for the status word whose
                                // upper byte is checked later.
                                var fsn = fi.StoreNatural == null ? null : new TableFieldStoreInfo(TableFieldDataType.UInt32, fi.StoreNatural.IsStored);
                                var fsp = fi.StorePresent == null ? null : new TableFieldStoreInfo(TableFieldDataType.UInt32, fi.StorePresent.IsStored);
                                // The companion is created with a null measure parameter. For
                                // example, t_Тр1 gets t_Тр1_НС, which OnMakePresentRowBegin maps
                                // back by dropping the last three characters.
                                args.Fields.Add(new TableFieldInfo(fi.Name + "_НС", null) { StoreNatural = fsn, StorePresent = fsp });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes two passes over the row. The first blanks values whose raw status carries state
        /// code 4 or 12; the second copies the low byte of each listed raw word into its НС_ event
        /// field. Example: t_Тр1_НС = 0x0403 has upper byte 4, so t_Тр1 becomes null and НС_t_Тр1
        /// becomes 3.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            var fields = args.Fields.Values.ToList();
            for (int i = 0; i < fields.Count; i++)
            {
                var field = fields[i];
                // Only the generated companions contain "_НС": status fields begin with "НС_", and
                // the companion loop gives none to them.
                if (field.Field.Name.Contains("_НС"))
                {
                    if (field.Value != null)
                    {
                        // The upper byte of each raw "_НС" value is a state code; 4 or 12 blanks
                        // the measured value it belongs to, so the row shows no number for that
                        // interval while the low byte still becomes the status flag.
                        uint b2 = ((uint)field.Value) >> 8;
                        if (b2 == 4 || b2 == 12)
                        {
                            // Removes the three-character "_НС" suffix to reach the value field;
                            // this depends on the naming set up in OnDefineTable (field name +
                            // "_НС").
                            string strNsField = field.Field.Name.Substring(0, field.Field.Name.Length - 3);
                            // Each companion was built from an existing field name, so this lookup
                            // finds the value field in the same row.
                            args.Fields[strNsField].Value = null;
                        }
                    }
                }
            }
            // Runs after the blanking pass, so it reads the raw words before they are narrowed.
            // Every name in FieldsNS must have both a "НС_" event field and a "_НС" raw field
            // defined in OnDefineTable, or the indexer lookup fails.
            foreach (string fieldName in FieldsNS)
                args.Fields["НС_" + fieldName].Value = (System.Convert.ToUInt16(args.Fields[fieldName + "_НС"].Value)) & 0xFF;
        }
        /// <summary>
        /// Turns one status byte into the bit array for its event group. The group's name prefix
        /// chooses the rule, and a group matching neither rule gets null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            BitNumberArray array = new BitNumberArray();
            // ДС_Тр names are checked first; НС_ names never start with ДС_Тр, so the two branches
            // cannot both match.
            if (equipEventGroup.Name.StartsWith("ДС_Тр"))
            {
                // The pipe alarm fires only when the byte equals exactly 0b0011_1111; any other
                // value, including one with only some of those bits set, raises nothing.
                if (MeasureValue.TryConvertDataType(val, DataTypeInfo.Byte, out var converted) && ((byte)converted) == 0b0011_1111)
                    array[0] = true;
                return new EquipEventBitNumberGroup(equipEventGroup, array);
            }
            else if (equipEventGroup.Name.StartsWith("НС_t_Тр") || equipEventGroup.Name.StartsWith("НС_Vр_Тр") || equipEventGroup.Name.StartsWith("НС_Vс_Тр") || equipEventGroup.Name.StartsWith("НС_VрДС_Тр") || equipEventGroup.Name.StartsWith("НС_tт") || equipEventGroup.Name.StartsWith("НС_P_Тр") || equipEventGroup.Name.StartsWith("НС_Pдоп"))
            {
                // When the conversion fails the array stays empty, so an unconvertible value
                // returns the group with no bit set.
                if (MeasureValue.TryConvertDataType(val, DataTypeInfo.Byte, out var converted) && converted is byte)
                {
                    byte cbv = (byte)converted;
                    // 0xFF is read as "no status" and treated as zero before masking, so it never
                    // raises the event.
                    if (cbv == 0xFF)
                        cbv = 0;
                    // Only the three low bits count; any of them set raises the single event (bit
                    // 0) of the group.
                    cbv = (byte)(cbv & 0b000_0111);
                    // For 0x0D, 0x0D & 0x07 = 0x05 and the event fires; for 0x08 the masked result
                    // is 0 and nothing fires.
                    if (cbv > 0) array[0] = true;
                }
                return new EquipEventBitNumberGroup(equipEventGroup, array);
            }
            return null;
        }
        /// <summary>
        /// Returns settings only for fields whose unit group is Pressure; every other field, and
        /// any unrecognised unit code, gets null, so it keeps its default unit.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            TableFieldSettings tfs = null;
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    string unitCode;
                    // 202043 and 202060 are the pipe 1 and pipe 2 pressures, mapped to UnitCode11
                    // and UnitCode12. Every other pressure uses id − 202044 + 13: Pб (202044) maps
                    // to 13, and Pдоп1..5 (202045..202049) map to 14..18.
                    if (tableField.MeasureParam.EquipTypeParamId == 202043) unitCode = equipSettings[11, 1];
                    else if (tableField.MeasureParam.EquipTypeParamId == 202060) unitCode = equipSettings[12, 1];
                    else unitCode = equipSettings[tableField.MeasureParam.EquipTypeParamId.Value - 202044 + 13, 1];
                    // A unit code that matches none of these keys, including null, falls through
                    // and returns null, so the field keeps its default settings.
                    switch (unitCode)
                    {
                        // These keys are the same strings added to the pressure-unit lists in the
                        // constructor.
                        case " kПа": return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                        case "кг/см2": return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case " МПа": return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                    }
                }
            }
            return tfs;
        }
        /// <summary>
        /// Defines a single event, bit 0, for each status group, matching the array[0] that
        /// OnGetEquipGroupValues sets. The text names the pipe for ДС_Тр groups and is generic for
        /// НС_ groups; groups with other names get no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("ДС_Тр"))
            {
                // Removing the five-character prefix "ДС_Тр" leaves the pipe number, 1 or 2.
                var path = int.Parse(args.EquipEventGroup.Name.Remove(0, 5));
                // For group ДС_Тр2 the event text ends with ТР2.
                args.DefineEquipEvent(0, $"Нештатная ситуация по ТР{path}");
                return;
            }
            if (args.EquipEventGroup.Name.StartsWith("НС_t_Тр") || args.EquipEventGroup.Name.StartsWith("НС_Vр_Тр") || args.EquipEventGroup.Name.StartsWith("НС_Vс_Тр") || args.EquipEventGroup.Name.StartsWith("НС_VрДС_Тр") || args.EquipEventGroup.Name.StartsWith("НС_tт") || args.EquipEventGroup.Name.StartsWith("НС_P_Тр") || args.EquipEventGroup.Name.StartsWith("НС_Pдоп"))
            {
                args.DefineEquipEvent(0, "Нештатная ситуация");
                return;
            }
        }

        #endregion обработчики
    }
}
