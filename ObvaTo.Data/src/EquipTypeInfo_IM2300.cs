/*
 * Describes one Modbus-based metering device type to the rest of the program: its settings,
 * measured parameters, heat systems, measurement channels, status-word events and hour, day and
 * month archives. The constructor registers everything by name and parameter id, and the overrides
 * later look those same names up again. MeasureParams keys such as "Qt1", the "UnitCode" keys and
 * the archive ids 49441 to 49443 must therefore stay in step across the class. Responses to
 * setting requests flow through OnProcessEquipSettingResponses into an EquipSettingsInfo, which
 * OnCheckEquipSettings, OnGetContractTimeInfo and OnGetSoftwareVersion then read.
 * OnGetVersionGroup maps the version string onto groups 0 to 3, or onto -1 when GetVersionParts
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Дополнительные параметры прибора.
    /// </summary>
    public sealed class EquipTypeInfo_IM2300 : EquipTypeInfoModbus
    {
        /// <summary>
        /// Создать инстанс класса <see cref="EquipTypeInfo_IM2300"/>.
        /// </summary>
        internal EquipTypeInfo_IM2300(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Capabilities are combined as flags; this type declares parameter reading and archive
            // reading.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = "Im2300.dll";
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // DefineSettings registers a setting and returns it, which is why the later blocks
            // keep the result to fill its value list. Parameter 49401 is read as a string and
            // stored under ExtendedVersion; OnCheckEquipSettings reports NoSettings while that
            // value is blank.
            DefineSettings(new EquipSettingParam(49401, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Код задачи", EquipSettingParamValueTypeEnum.String));
            // The answer to 49404 is stored in TempData under "SerialNumber" by
            // OnProcessEquipSettingResponses, not under a regular settings key.
            DefineSettings(new EquipSettingParam(49404, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            //Units
            {
                EquipSettingParam equipSetting;

                // A setting with an empty name but its own parameter id: its answer is one
                // comma-separated list that OnProcessEquipSettingResponses splits and writes, by
                // position, into numeric slots 1 to 5 after subtracting the offsets in units.
                DefineSettings(new EquipSettingParam(49402, EquipSettingParamPurposeEnum.All, null, "", "Единицы измерения"));

                // Entries with id 0 and purpose None have no request id of their own; their values
                // come from a composite answer such as 49402. Each list maps a stored code string
                // to a display label, so code "3" here is shown as МПа.
                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode1", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "кгс/см2");
                equipSetting.values.Add("2", "кгс/м2");
                equipSetting.values.Add("3", "МПа");
                equipSetting.values.Add("4", "кПа");
                equipSetting.values.Add("5", "мм.рт.ст.");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Единицы измерения объемного расхода", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "м3/час");
                equipSetting.values.Add("2", "тыс.м3/ч");
                equipSetting.values.Add("3", "л/сек");
                equipSetting.values.Add("4", "м3/мин");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "м3");
                equipSetting.values.Add("2", "тыс.м3");
                equipSetting.values.Add("3", "л");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Единицы измерения массового расхода", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "кг/час");
                equipSetting.values.Add("2", "т/час");
                equipSetting.values.Add("3", "г/сек");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode5", "Единицы измерения массы", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "кг");
                equipSetting.values.Add("2", "т");

                //Порядок байт
                {
                    // Byte order has its own request id (49447); OnProcessEquipSettingResponses
                    // stores the parsed integer in Units6. The default "0" is the first of the
                    // four listed orderings.
                    equipSetting = DefineSettings(new EquipSettingParam(49447, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Порядок байт", EquipSettingParamValueTypeEnum.List));
                    equipSetting.DefaultValue = "0";
                    equipSetting.values.Add("0", "b3 b2 b1 b0");
                    equipSetting.values.Add("1", "b1 b0 b3 b2");
                    equipSetting.values.Add("2", "b0 b1 b2 b3");
                    equipSetting.values.Add("3", "b2 b3 b0 b1");
                }

                //Версия прибора
                {
                    // The keys of this list are version strings that OnGetVersionGroup
                    // understands; traced through it, "01.04.00" gives group 0, "01.04.02" group
                    // 1, "01.05.12" group 2 and "01.05.15" group 3, so each choice lands in a
                    // distinct group. The default "01.04.02" therefore selects group 1.
                    equipSetting = DefineSettings(new EquipSettingParam(49448, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
                    equipSetting.DefaultValue = "01.04.02";
                    equipSetting.values.Add("01.04.00", "до 1.4.1");
                    equipSetting.values.Add("01.04.02", "1.4.2 - 1.5.11");
                    equipSetting.values.Add("01.05.12", "1.5.12 - 1.5.14");
                    equipSetting.values.Add("01.05.15", "1.5.15 и после");
                }

                //Формат индикации времени
                {
                    // Time display format has id 0 and no case in OnProcessEquipSettingResponses,
                    // so its value comes from the default "1" or from wherever the setting is
                    // edited. UnitCode7 is also the only code between 1 and 13 that
                    // OnCheckEquipSettings does not require.
                    equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.Equip, null, "UnitCode7", "Формат индикации времени", EquipSettingParamValueTypeEnum.List));
                    equipSetting.DefaultValue = "1";
                    equipSetting.values.Add("0", "час:мин");
                    equipSetting.values.Add("1", "час");
                }

                // Second composite units request; OnProcessEquipSettingResponses splits its
                // comma-separated answer into slots 8 to 13 using the offsets in units2.
                DefineSettings(new EquipSettingParam(49444, EquipSettingParamPurposeEnum.Equip, null, "", "Единицы измерения 2"));

                // From UnitCode8 on, each list also offers "-1" for an unknown unit, in addition
                // to "0".
                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode8", "Единицы измерения количества тепла", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("-1", "не известно");
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "Гкал");
                equipSetting.values.Add("2", "ГДж");
                equipSetting.values.Add("3", "МДж");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("-1", "не известно");
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "Гкал/час");
                equipSetting.values.Add("2", "ГДж/час");
                equipSetting.values.Add("3", "МДж/час");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Единицы измерения норм. объемого расхода", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("-1", "не известно");
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "н.м3/час");
                equipSetting.values.Add("2", "тыс.н.м3/час");
                equipSetting.values.Add("3", "н.м3/мин");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode11", "Единицы измерения норм. объема", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("-1", "не известно");
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "н.м3");
                equipSetting.values.Add("2", "тыс.н.м3");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode12", "Единицы измерения абсолютного давления", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("-1", "не известно");
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "кгс/см2");
                equipSetting.values.Add("2", "кгс/м2");
                equipSetting.values.Add("3", "МПа");
                equipSetting.values.Add("4", "кПа");
                equipSetting.values.Add("5", "мм.рт.ст.");

                equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode13", "Единицы измерения перепада давления", EquipSettingParamValueTypeEnum.List));
                equipSetting.values.Add("-1", "не известно");
                equipSetting.values.Add("0", "нет");
                equipSetting.values.Add("1", "кгс/см2");
                equipSetting.values.Add("2", "кгс/м2");
                equipSetting.values.Add("3", "МПа");
                equipSetting.values.Add("4", "кПа");
                equipSetting.values.Add("5", "мм.рт.ст.");

                { //Контрактный час.
                    // The contract hour defaults to "0", the same value OnGetContractTimeInfo
                    // falls back to when UnitCode14 does not parse.
                    equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.Equip, null, "UnitCode14", "Контрактный час"));
                    equipSetting.DefaultValue = "0";
                }

                { //Контрактный день.
                    // The contract day defaults to "1", the same value OnGetContractTimeInfo falls
                    // back to when UnitCode15 does not parse.
                    equipSetting = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.Equip, null, "UnitCode15", "Контрактный день"));
                    equipSetting.DefaultValue = "1";
                }
            }

            SchemeSystemType =
                SchemeSystemTypeEnum.SO
                | SchemeSystemTypeEnum.GVS
                | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.Refill
                | SchemeSystemTypeEnum.SV
                | SchemeSystemTypeEnum.STV;
            // Device-wide parameters with no system or channel: clock, contract hour and contract
            // day, each read by its own id.
            DefineMeasureParam(new MeasureParam("Time", 49400, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 49445, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 49446, CommonParamEnum.ContractDay));

            //StatusWord
            DefineMeasureParam(new MeasureParam("НС", 49403, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // The event group is attached to the status-word parameter by looking it up under the
            // name "НС". OnGetEquipEvents matches the group by that same name, so a rename must
            // change the parameter, this lookup and that check together.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumberPlusOne));

            {
                // Two heat systems are defined, numbered 1 and 2. The variable is reused, so every
                // parameter after the reassignment belongs to system 2. System 1 holds dQt1, dGm1,
                // ts1 and tm1, and system 2 holds dQt3, dGm3 and tm2; OnDefineTable reaches the
                // dQt and dGm pairs with i = 1 and i = 3.
                var measureSystem1 = new MeasureSystem(1, "ТС 1");
                DefineMeasureSystem(measureSystem1);

                DefineMeasureParam(new MeasureParam(measureSystem1, "dQt1", 49409, CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(measureSystem1, "dGm1", 49410, CommonParamGroupEnum.WeightConsumed));
                // Among these parameters, SetIsNoDefault is applied to ts1 alone.
                DefineMeasureParam(new MeasureParam(measureSystem1, "ts1", 49437, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
                DefineMeasureParam(new MeasureParam(measureSystem1, "tm1", 49438, CommonParamGroupEnum.TimeWork));

                measureSystem1 = new MeasureSystem(2, "ТС 2");
                DefineMeasureSystem(measureSystem1);

                DefineMeasureParam(new MeasureParam(measureSystem1, "dQt3", 49431, CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(measureSystem1, "dGm3", 49432, CommonParamGroupEnum.WeightConsumed));
                DefineMeasureParam(new MeasureParam(measureSystem1, "tm2", 49439, CommonParamGroupEnum.TimeWork));
            }

            {//Каналы измерений 1 - 4.
                // All five channels share this one group, which is created with
                // AllowDifferentChannels.
                var measureChannelGRoup = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
                DefineMeasureChannelGroup(measureChannelGRoup);

                // Parallel id tables indexed by channelNo - 1: channel 3 gets Qt3 = 49407, Wt3 =
                // 49413, T3 = 49417 and P3 = 49435. Each array needs four entries, one per loop
                // pass, or the indexing runs past its end.
                int[] qt = new int[] { 49405, 49406, 49407, 49408 };
                int[] wt = new int[] { 49411, 49412, 49413, 49414 };
                int[] gm = new int[] { 49427, 49428, 49429, 49430 };
                int[] qm = new int[] { 49423, 49424, 49425, 49426 };
                int[] qo = new int[] { 49419, 49420, 49421, 49422 };
                int[] t = new int[] { 49415, 49416, 49417, 49418 };
                int[] p = new int[] { 49433, 49434, 49435, 49436 };

                for (int channelNo = 1; channelNo <= 4; channelNo++)
                {
                    // Channels 1 to 4 accept the same set of scheme roles, and their names are
                    // built as "Канал 1" to "Канал 4".
                    var measureChannel = new MeasureChannel(measureChannelGRoup, channelNo, string.Format("Канал {0}", channelNo),
                        SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                    DefineMeasureChannel(measureChannel);

                    // A parameter name is the letter prefix plus the channel number, such as
                    // "Qo2". OnDefineTable looks parameters up by these exact strings.
                    DefineMeasureParam(new MeasureParam(measureChannel, "Qt" + channelNo.ToString(), qt[channelNo - 1], CommonParamEnum.ThermalEnergy));
                    DefineMeasureParam(new MeasureParam(measureChannel, "Wt" + channelNo.ToString(), wt[channelNo - 1], CommonParamEnum.ExpenseThermalEnergy));
                    DefineMeasureParam(new MeasureParam(measureChannel, "Gm" + channelNo.ToString(), gm[channelNo - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(measureChannel, "Qm" + channelNo.ToString(), qm[channelNo - 1], CommonParamEnum.ExpenseWeight));
                    DefineMeasureParam(new MeasureParam(measureChannel, "Qo" + channelNo.ToString(), qo[channelNo - 1], CommonParamEnum.ExpenseVolume));
                    DefineMeasureParam(new MeasureParam(measureChannel, "T" + channelNo.ToString(), t[channelNo - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(measureChannel, "P" + channelNo.ToString(), p[channelNo - 1], CommonParamEnum.Pressure));
                }

                //Канал 5.
                var channel5 = new MeasureChannel(measureChannelGRoup, 5, string.Format("Канал {0}", 5), SchemeChannelTypeEnum.Air_outside);
                // Channel 5 takes only the outside-air role and carries a single temperature, T5
                // (49440). OnGetEquipEvents maps status bits to channels 1 to 4 and never to this
                // one.
                DefineMeasureChannel(channel5);

                DefineMeasureParam(new MeasureParam(channel5, "T5", 49440, CommonParamEnum.Temperature));
            }

            // The three archive ids must match the case labels in OnDefineTable, which builds the
            // field list per id; an id with no case there gets no fields.
            DefineTable(new TableInfo(49442, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2400, 0));
            DefineTable(new TableInfo(49441, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 192, 0));
            DefineTable(new TableInfo(49443, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36, 0));
        }

        /// <summary>
        /// Применить формат данных <see cref="TableRowTimeTypeEnum"/> для указанной архивной группы.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Rows of every archive are stamped at the end of their interval, whichever table is
            // passed.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Получить группу версий для указанной версии прибора.
        /// </summary>
        /// <param name="version">Версия прибора.</param>
        /// <returns>Группа версий.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Splits the version into numeric parts. When that yields null the method falls
            // through to -1, which OnCheckEquipSettings reports as NoVersion.
            var parts = EquipTypeInfo.GetVersionParts(version, 2, 3);

            if (parts != null)
            {
                // The checks run major, then minor, then third part. Traced: 1.4.1 gives group 0
                // (third part ≤ 1), 1.5.11 gives 1, 1.5.14 gives 2, and 1.6.0 or 2.0.0 give 3. Any
                // major version below 1 gives 0.
                if (parts[0] < 1)
                {
                    return 0;
                }
                else if (parts[0] == 1)
                {
                    if (parts[1] < 4)
                    {
                        return 0;
                    }
                    else if (parts[1] == 4)
                    {
                        if (parts[2] <= 1)
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else if (parts[1] == 5)
                    {
                        // Within 1.5 the third part splits three ways: below 12 is group 1, 12 to
                        // 14 is group 2, and 15 or above is group 3.
                        if (parts[2] < 12)
                        {
                            return 1;
                        }
                        else if (parts[2] < 15)
                        {
                            return 2;
                        }
                        else
                        {
                            return 3;
                        }
                    }
                    else
                    {
                        return 3;
                    }
                }
                else
                {
                    return 3;
                }
            }

            // Reached only when GetVersionParts returned null.
            return -1;
        }

        /// <summary>
        /// Получить информацию о контрактном часе и дне для указанных настроек <paramref name="equipSettings"/>.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettings)
        {
            // A null settings object yields null instead of default contract information.
            if (equipSettings != null)
            {
                int day = 1;
                int hour = 0;
                TimeSpan time = TimeSpan.Zero;
                // A value that does not parse becomes hour 0. A parsed hour outside 0 to 23 leaves
                // time at TimeSpan.Zero, so "25" gives midnight, the same as an empty value.
                if (!int.TryParse(equipSettings["UnitCode14"], out hour)) { hour = 0; };
                if ((hour >= 0) && (hour <= 23)) { time = new TimeSpan(hour, 0, 0); }
                // The day goes through as parsed, with 1 used when parsing fails. The first
                // constructor argument is the constant 1.
                if (!int.TryParse(equipSettings["UnitCode15"], out day)) { day = 1; };
                return new ContractTimeInfo(1, day, time);
            }

            return null;
        }

        /// <summary>
        /// Переопределить и выполнить проверку настроек <paramref name="equipSettings"/> в зависимости от
        /// причины проверки <paramref name="checkReason"/>.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are accumulated as flags, so one call can report NoVersion and NoSettings
            // together.
            var result = EquipSettingsCheckResultEnum.Ok;

            // Uses the same version grouping as the rest of the class; only the -1 result counts
            // as a missing version.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // A blank extended version counts as missing settings.
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["ExtendedVersion"]))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // UnitCode1 to UnitCode6 must all be present. The loop stops at the first missing key
            // because the flag is already set.
            for (int i = 1; i <= 6; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            // The key is 7 + i for i = 1 to 6, that is UnitCode8 to UnitCode13. UnitCode7,
            // UnitCode14 and UnitCode15 are not checked.
            for (int i = 1; i <= 6; i++)
            {
                if (equipSettings["UnitCode" + (7 + i).ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Перед обработкой ответов указанного процесса обработки параметров оборудования.
        /// </summary>
        /// <param name="esProcessInfo">Процесс, ответы которого собираются обработать.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            // Scratch variables shared by the two composite units cases below.
            int par;
            string[] ss;

            foreach (var rd in responses)
            {
                // Each request definition is parsed once, and the switch on its parameter id
                // decides where the first returned value goes.
                var rsp = ResponseData.Parse(rd);

                var id = rd.ParamId; {
                    switch (id)
                    {
                        // ExtendedVersion is the key that OnCheckEquipSettings tests for
                        // blankness.
                        case 49401: esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = rsp.Values[0]; break;
                        case 49448: esProcessInfo.EquipSettingsInfo["Version"] = rsp.Values[0]; break;

                        case 49447:
                            {
                                // The byte order is kept as an integer in Units6, not as a string
                                // under a settings key.
                                int endianness = Int32.Parse(rsp.Values[0]);
                                esProcessInfo.EquipSettingsInfo.Units6 = endianness;
                                break;
                            }

                        // The serial number goes to TempData, not to any of the keys that
                        // OnCheckEquipSettings inspects.
                        case 49404: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rsp.Values[0]; break;
                        case 49402:
                            {
                                // Part i of the comma-separated answer goes to slot i + 1. A
                                // positive part has units[i] subtracted, and zero or a negative
                                // part is kept as is. For example, "17,0,50" gives slot 1 = 17 -
                                // 16 = 1, slot 2 = 0 and slot 3 = 50 - 48 = 2. Blank parts are
                                // skipped and leave their slot unchanged.
                                ss = rsp.Values[0].Split(',');
                                for (int i = 0; i < ss.Length; i++)
                                {
                                    if (!StringHelper.IsNullOrWhiteSpace(ss[i]))
                                    {
                                        par = Int32.Parse(ss[i]);
                                        esProcessInfo.EquipSettingsInfo[i + 1] = par - (par > 0 ? units[i] : 0);
                                    }
                                }
                                break;
                            }

                        case 49444:
                            {
                                // This answer needs at least six parts. Parts 4 and 5 are parsed
                                // directly into slots 8 and 9 with offsets units2[4] = 32 and
                                // units2[5] = 38, without the blank check the loop applies.
                                ss = rsp.Values[0].Split(',');

                                par = Int32.Parse(ss[4]);
                                esProcessInfo.EquipSettingsInfo[8] = par - (par > 0 ? units2[4] : 0);

                                par = Int32.Parse(ss[5]);
                                esProcessInfo.EquipSettingsInfo[9] = par - (par > 0 ? units2[5] : 0);

                                // The loop covers every part except the last two and writes part i
                                // to slot 10 + i with offset units2[i]. With "151,55,17,17,33,39"
                                // it fills slots 10 to 13 with 1, 1, 1, 1, while slots 8 and 9 get
                                // 33 - 32 = 1 and 39 - 38 = 1.
                                for (int i = 0; i < ss.Length - 2; i++)
                                {
                                    if (!StringHelper.IsNullOrWhiteSpace(ss[i]))
                                    {
                                        par = Int32.Parse(ss[i]);
                                        esProcessInfo.EquipSettingsInfo[10 + i] = par - (par > 0 ? units2[i] : 0);
                                    }
                                }

                                break;
                            }

                        case 49403: break;//Не используем, т.к. пусть его обрабатывают процессы параметров. Оставлен для истории информации об этом параметре.
                        // Contract hour and day answers are also ignored here; the constructor
                        // registers them as measure parameters as well.
                        case 49445: break;
                        case 49446: break;
                    }
                }
            }
        }

        /// <summary>
        /// Указанной версии прибора вернуть версию ПО прибора.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // The software version is the stored device version string with trailing whitespace
            // trimmed.
            return equipSettingsInfo.Version.TrimEnd();
        }

        /// <summary>
        /// В событии выбора архива произошло определение архива.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Builds the field list for each archive id registered in the constructor. The hourly
            // table and the other two differ only in how accumulated values are handled.
            switch (args.Table.ParamId)
            {
                case 49442://Часовые.
                    // Time is added first, ahead of all measured fields.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    for (int i = 1; i <= 4; i++)
                    {
                        // Accumulated quantities (Qt and Gm here, plus dQt, dGm, ts1, tm1 and tm2
                        // below) go through DefineMakeDelta with ZeroValue_1_000_000. Power,
                        // flows, temperatures and pressures are added as plain fields. Each
                        // MeasureParams lookup uses a name built in the constructor, so a rename
                        // there must be mirrored here.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qt" + i.ToString()], "Qt" + i.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), ZeroValue_1_000_000);
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Wt" + i.ToString()], "Wt" + i.ToString(), MeasureUnitTypeEnum.GigaCaloriePerHour, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Gm" + i.ToString()], "Gm" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double), ZeroValue_1_000_000);
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qm" + i.ToString()], "Qm" + i.ToString(), MeasureUnitGroupTypeEnum.WeightExpense, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qo" + i.ToString()], "Qo" + i.ToString(), MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i.ToString()], "T" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }

                    // i takes only the values 1 and 3, matching dQt1 and dGm1 of system 1 and dQt3
                    // and dGm3 of system 2.
                    for (int i = 1; i <= 3; i += 2)
                    {
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dQt" + i.ToString()], "dQt" + i.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), ZeroValue_1_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dGm" + i.ToString()], "dGm" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double), ZeroValue_1_000_000);
                    }

                    // The operating-time counters are in hours and handled like the other
                    // accumulated values.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ts1"], "ts1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_1_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["tm1"], "tm1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_1_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["tm2"], "tm2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_1_000_000);

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T5"], "T5", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                // Daily and monthly archives share one layout with the same fields in the same
                // order as the hourly table, but accumulated values go through DefineMakeTotal
                // instead of DefineMakeDelta.
                case 49441://Суточные.
                case 49443://Месячные.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    for (int i = 1; i <= 4; i++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qt" + i.ToString()], "Qt" + i.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Wt" + i.ToString()], "Wt" + i.ToString(), MeasureUnitTypeEnum.GigaCaloriePerHour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Gm" + i.ToString()], "Gm" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qm" + i.ToString()], "Qm" + i.ToString(), MeasureUnitGroupTypeEnum.WeightExpense, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qo" + i.ToString()], "Qo" + i.ToString(), MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i.ToString()], "T" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }

                    for (int i = 1; i <= 3; i += 2)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dQt" + i.ToString()], "dQt" + i.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dGm" + i.ToString()], "dGm" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    }

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ts1"], "ts1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tm1"], "tm1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tm2"], "tm2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T5"], "T5", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                // Any other table id adds no fields.
                default: break;
            }
        }

        /// <summary>
        /// Получить события оборудования для группы указанных событий.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Only the group named "НС" from the constructor gets events here.
            if (args.EquipEventGroup.Name == "НС")
            {
                // Channels are keyed by number; numbers 1 to 5 are unique, and a duplicate number
                // would make ToDictionary throw. The status word has four blocks of four bits,
                // each ordered by channel 1 to 4: bits 0 to 3 flag temperature high, 4 to 7 volume
                // flow high, 8 to 11 temperature low, and 12 to 15 volume flow low. Bit n
                // therefore belongs to channel n mod 4 + 1, so bit 13 maps to channel 2.
                var measureChannelsDict = this.MeasureChannels.ToDictionary(it => it.Number);

                //T > Tmax
                args.DefineEquipEvent(0, "T1 > Tmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, measureChannelsDict[1]);
                args.DefineEquipEvent(1, "T2 > Tmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, measureChannelsDict[2]);
                args.DefineEquipEvent(2, "T3 > Tmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, measureChannelsDict[3]);
                args.DefineEquipEvent(3, "T4 > Tmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, measureChannelsDict[4]);

                //Qo > Qmax
                args.DefineEquipEvent(4, "Qo1 > Qmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannelsDict[1]);
                args.DefineEquipEvent(5, "Qo2 > Qmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannelsDict[2]);
                args.DefineEquipEvent(6, "Qo3 > Qmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannelsDict[3]);
                args.DefineEquipEvent(7, "Qo4 > Qmax").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannelsDict[4]);

                //T< Tmin
                args.DefineEquipEvent(8, "T1< Tmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, measureChannelsDict[1]);
                args.DefineEquipEvent(9, "T2< Tmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, measureChannelsDict[2]);
                args.DefineEquipEvent(10, "T3< Tmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, measureChannelsDict[3]);
                args.DefineEquipEvent(11, "T4< Tmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, measureChannelsDict[4]);

                //Qo < Qmin
                args.DefineEquipEvent(12, "Qo1 < Qmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelsDict[1]);
                args.DefineEquipEvent(13, "Qo2 < Qmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelsDict[2]);
                args.DefineEquipEvent(14, "Qo3 < Qmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelsDict[3]);
                args.DefineEquipEvent(15, "Qo4 < Qmin").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelsDict[4]);
            }
        }
        /// <summary>
        /// Offsets subtracted from positive codes in the 49402 answer, indexed by the position of
        /// each part. There are five entries, one for each of slots 1 to 5.
        /// </summary>
        private static int[] units = new int[] { 16, 144, 48, 128, 64 };
        /// <summary>
        /// Offsets for the 49444 answer, indexed by part position. Entries 4 and 5 serve slots 8
        /// and 9, and entries 0 to 3 serve slots 10 to 13.
        /// </summary>
        private static int[] units2 = new int[] { 150, 54, 16, 16, 32, 38 };
    }
}
