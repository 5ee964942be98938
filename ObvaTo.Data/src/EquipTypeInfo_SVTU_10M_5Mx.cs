/*
 * Describes one meter type to the surrounding framework. The constructor registers the device
 * settings to read, six measuring channels with their parameters, site-wide totals and error
 * words, and an hourly and a daily archive table. Device responses are stored by
 * OnProcessEquipSettingResponses under the setting names the constructor declared, then validated
 * by OnCheckEquipSettings, and the stored UnitCode2 later picks pressure and energy units in
 * GetTableFieldSettings. OnDefineTable builds archive columns by looking up measure parameters
 * under the exact names the constructor gave them, so the two must stay in step. When rows are
 * presented, temperatures are shifted, daily error times are scaled, and error words become event
 * numbers using the layout that GetNumBit and the 0x0FFF mask in OnGetEquipGroupValues share.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Extends EquipTypeInfo_SVTU_10M_Base; everything it declares is fixed at construction, and
    /// the overrides below read that state back through MeasureParams and the two archive ids.
    /// </summary>
    public class EquipTypeInfo_SVTU_10M_5Mx : EquipTypeInfo_SVTU_10M_Base
    {
        /// <summary>
        /// Parameter ids of the hourly and daily archive tables. They are passed to DefineTable and
        /// are the case labels that OnDefineTable and OnMakePresentRowBegin test, so a change here
        /// must hold in all three places.
        /// </summary>
        private const int Archive_Hour = 299060;
        private const int Archive_Day = 299061;

        public EquipTypeInfo_SVTU_10M_5Mx(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Группы параметров оборудования

            // Each setting is keyed by a device parameter id and a name. The names are the keys
            // that OnProcessEquipSettingResponses writes and OnCheckEquipSettings reads. The
            // identification values are marked read-only, while the two list settings below stay
            // editable.
            DefineSettings(new EquipSettingParam(310000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор типа устройства")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(299002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(299054, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Номер версии")).ReadOnly = true;
            // List values are keyed by the strings "0" and "1". GetTableFieldSettings compares the
            // stored UnitCode2 against exactly these strings, so a new code added here would also
            // need a case there.
            EquipSettingParam unitCode1 = DefineSettings(new EquipSettingParam(299039, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Наличие второго канала расхода", EquipSettingParamValueTypeEnum.List));
            unitCode1.values.Add("0", "Нет");
            unitCode1.values.Add("1", "Есть");
            EquipSettingParam unitCode2 = DefineSettings(new EquipSettingParam(299011, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Система единиц", EquipSettingParamValueTypeEnum.List));
            unitCode2.values.Add("0", "СГС");
            unitCode2.values.Add("1", "СИ");
            DefineSettings(new EquipSettingParam(299057, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вариант исполнения")).ReadOnly = true;

            #endregion

            #region Карта подключения ТВ

            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;

            #endregion

            #region Группы измерительных каналов

            #region Температура

            // Device parameter ids are indexed by channel number minus one. The temperature array
            // has six entries for channels 1..6, and the other arrays have two entries for
            // channels 1..2 only, so adding a flow channel means extending every array.
            int[] param_temperature_id = { 299003, 299004, 299005, 299006, 299007, 299008 };

            #endregion

            #region Объем (V)

            int[] param_volume_id = { 299014, 299017 };

            #endregion

            #region Масса (М)

            int[] param_weight_id = { 299015, 299018 };

            #endregion

            #region Давление

            int[] param_pressure_id = { 299009, 299010 };

            #endregion

            #region Мгновенный объемный расход

            int[] param_qv_id = { 299012, 299013 };

            #endregion

            #region Мгновенный массовый расход

            int[] param_qm_id = { 299020, 299021 };

            #endregion

            #region  Тепловая энергия

            int[] param_w_id = { 299016, 299019 };

            #endregion

            #region Время работы на столько-то расходе

            int[] param_timework_id = { 299026, 299027 };

            #endregion

            #region Измеряемый параметр

            // The device clock parameter is the only one defined without a channel or the measure
            // system.
            DefineMeasureParam(new MeasureParam("Time", 299001, CommonParamEnum.DateTime));

            #endregion

            #region Каналы учета

            // A single measure system holds the site-wide parameters that are defined after the
            // channel loops.
            MeasureSystem measureSystem_all = new MeasureSystem(1, String.Format("ТС"));
            DefineMeasureSystem(measureSystem_all);

            // All six channels share this one group, and each channel lists the same six scheme
            // channel types.
            MeasureChannelGroup measureChannels = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(measureChannels);

            for (int i = 1; i <= 2; i++)
            {
                // Channel ids follow the loop counter, so channels are numbered 1..6 across both
                // loops and named from "Канал 1" to "Канал 6".
                MeasureChannel measureChannel = new MeasureChannel(measureChannels, i, String.Format("Канал {0}", i), null,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(measureChannel);

                // Names are a prefix plus the channel number. For example, i = 2 gives "t2" bound
                // to id 299004 and "V2" bound to id 299017. These names are looked up again in
                // OnDefineTable.
                DefineMeasureParam(new MeasureParam(measureChannel, "t" + i, param_temperature_id[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(measureChannel, "V" + i, param_volume_id[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(measureChannel, "M" + i, param_weight_id[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(measureChannel, "P" + i, param_pressure_id[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(measureChannel, "Qv" + i, param_qv_id[i - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(measureChannel, "Qm" + i, param_qm_id[i - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(measureChannel, "Траб" + i, param_timework_id[i - 1], CommonParamEnum.TimeWork));
                // Tош_кан and Pконст get no device id, unlike the parameters above, yet both are
                // still archived as columns in each table.
                DefineMeasureParam(new MeasureParam(measureChannel, "Tош_кан" + i, CommonParamEnum.TimeNS));

                DefineMeasureParam(new MeasureParam(measureChannel, "Pконст" + i, CommonParamEnum.Pressure));
            }

            for (int i = 3; i <= 6; i++)
            {
                MeasureChannel measureChannel = new MeasureChannel(measureChannels, i, String.Format("Канал {0}", i), null,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(measureChannel);

                // Channels 3..6 carry only a temperature, and that parameter is bound to the
                // channel, as on channels 1..2.
                DefineMeasureParam(new MeasureParam(measureChannel, "t" + i, param_temperature_id[i - 1], CommonParamEnum.Temperature));

            }

            #endregion

            #region События

            // W1 and W2 are registered with a parameter group rather than a single parameter kind.
            // Their archive columns use the ThermalEnergy unit group, for which
            // GetTableFieldSettings picks Gcal or GJ from UnitCode2.
            DefineMeasureParam(new MeasureParam(measureSystem_all, "W1", param_w_id[0], CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(measureSystem_all, "W2", param_w_id[1], CommonParamGroupEnum.ThermalEnergyConsumed));
            // Tвкл reads device id 299024, while Tраб has no id.
            DefineMeasureParam(new MeasureParam(measureSystem_all, "Tвкл", 299024, CommonParamEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(measureSystem_all, "Tраб", CommonParamEnum.TimeWork));

            // Defines five pairs of error time and error word. The event group for each word must
            // be defined after its parameter, because it is fetched back from MeasureParams by
            // name in the same iteration.
            for (int i = 1; i <= 5; i++)
            {
                DefineMeasureParam(new MeasureParam(measureSystem_all, "Tош" + i, CommonParamEnum.TimeNS));
                DefineMeasureParam(new MeasureParam(measureSystem_all, "Ош" + i, CommonParamEnum.StatusWord));
                // Groups use bit-number style and carry the word's name, for example "Ош3".
                // OnGetEquipEvents and OnGetEquipGroupValues recognise them by the "Ош" prefix.
                DefineEquipEventGroup(MeasureParams["Ош" + i], new EquipEventGroup("Ош" + i, BitNumberStyleEnum.BitNumber));
            }

            // The cold-water and hot-water temperatures sit on the measure system without device
            // ids. Unlike t1..t6, they are not shifted in OnMakePresentRowBegin.
            DefineMeasureParam(new MeasureParam(measureSystem_all, "tхв", CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam(measureSystem_all, "tгвс", CommonParamEnum.Temperature));

            #endregion

            #region Архивы

            // Both archives are keyed by time. Their columns are not given here; they are added in
            // OnDefineTable, matched by these ids.
            DefineTable(new TableInfo(Archive_Hour, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1680, 0), null, null);
            DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 0), null, null);

            #endregion

            #endregion
        }

        /// <summary>
        /// Flags are combined with bitwise OR, so one call can report both NoVersion and
        /// NoSettings, and Ok is returned only when no check fails. The serial number is not
        /// checked, because it is kept in TempData rather than in the settings themselves.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // A version that OnGetVersionGroup maps to -1 counts as unknown, and so does a missing
            // software version; either case sets the same flag.
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["SoftwareVersion"] == null) result |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Each response is parsed, and only its first value is kept, under the setting name
        /// declared for that id in the constructor. Responses with any other id are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef response in responses)
            {
                ResponseData responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 310000: esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0]; break;
                    // The serial number goes to TempData instead of the settings indexer, so
                    // OnCheckEquipSettings does not look at it.
                    case 299002: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0]; break;
                    case 299039: esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0]; break;
                    case 299011: esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0]; break;
                    case 299054: esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = responseData.Values[0]; break;
                    case 299057: esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Builds the column list for the archive whose id is being defined. Every MeasureParams
        /// lookup uses a name from the constructor, so renaming a parameter there means renaming it
        /// here. Masses, energies and hour counters go through DefineMakeTotal, temperatures,
        /// pressures and error times through Fields.Add, and error words through DefineEventPair.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case Archive_Hour:
                    // Hourly archive: the Time column comes first, then the columns in this exact
                    // order. The daily case uses the same set but places P1 and P2 before the
                    // error pairs, and tгвс after them.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));

                    for (int i = 1; i <= 6; i++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    }

                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош_кан1"], "Tош_кан1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош_кан2"], "Tош_кан2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                    for (int i = 1; i <= 5; i++)
                    {
                        // Error times are in seconds, unlike the hour-based counters above. Each
                        // error word is a UInt16, which is the type OnGetEquipGroupValues tests
                        // for.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Tош" + i], "Tош" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ош" + i], "Ош" + i, TableFieldDataType.UInt16));
                    }

                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tгвс"], "tгвс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pконст1"], "Pконст1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pконст2"], "Pконст2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case Archive_Day:
                    // Daily archive with the same columns as the hourly one; OnMakePresentRowBegin
                    // doubles the Tош values only for rows of this table.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));

                    for (int i = 1; i <= 6; i++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    }

                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош_кан1"], "Tош_кан1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош_кан2"], "Tош_кан2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                    for (int i = 1; i <= 5; i++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Tош" + i], "Tош" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ош" + i], "Ош" + i, TableFieldDataType.UInt16));
                    }

                    args.Fields.Add(new TableFieldInfo(MeasureParams["tгвс"], "tгвс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pконст1"], "Pконст1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pконст2"], "Pконст2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
            }
        }

        /// <summary>
        /// Chooses display units from the UnitCode2 setting for columns whose unit group is
        /// pressure or thermal energy: "0" gives kgf/cm² and Gcal, and "1" gives MPa and GJ. Any
        /// other column, a field without settings or a unit group, or any other UnitCode2 value,
        /// including a missing one, returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    switch (equipSettings["UnitCode2"])
                    {
                        case "0": return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case "1": return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    switch (equipSettings["UnitCode2"])
                    {
                        case "0": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case "1": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adjusts raw archive values before presentation. Each temperature t1..t6 has 50
        /// subtracted, so a stored 120.0 shows as 70.0. Null values are left alone, and the casts
        /// expect boxed doubles. Both tables define t1..t6, so these lookups hold for either
        /// archive.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            for (int i = 1; i <= 6; i++)
            {
                if (args.Fields["t" + i].Value != null)
                {
                    args.Fields["t" + i].Value = (double)args.Fields["t" + i].Value - 50;
                }
            }
            // Only the daily archive doubles the five error times, so 1800 becomes 3600; hourly
            // error times pass through unchanged.
            if (args.Table.ParamId == Archive_Day)
            {
                for (int i = 1; i <= 5; i++)
                {
                    if (args.Fields["Tош" + i].Value != null)
                    {
                        args.Fields["Tош" + i].Value = (double)args.Fields["Tош" + i].Value * 2;
                    }
                }
            }
        }

        /// <summary>
        /// Turns an archived error word into one event number. Only non-current values of "Ош"
        /// groups that arrive as UInt16 are handled, and a zero word means no event. Every other
        /// case returns null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (!isCurrentValue && equipEventGroup.Name.StartsWith("Ош") && val is UInt16)
            {
                UInt16 count = (UInt16)val;
                if (count > 0)
                {
                    SortedSet<int> bitNumbers = new SortedSet<int>();
                    // The low 12 bits are the event number in the GetNumBit layout, and the top
                    // four bits are dropped. For example, 0x5142 masks to 0x142 = 322 =
                    // GetNumBit(1, 4, 2). The set holds only that single number.
                    bitNumbers.Add(count & 0x0FFF);
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(bitNumbers));
                }
            }
            return null;
        }

        /// <summary>
        /// Each of the five "Ош" groups gets the same event table. Each event id is built by
        /// GetNumBit from a group, a code and an index, and is the number OnGetEquipGroupValues
        /// extracts from an archived word. The index starts at 0 for codes with one or two entries
        /// and at 1 for codes with six entries.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("Ош"))
            {
                args.DefineEquipEvent(GetNumBit(0, 1, 0), "Ошибка блока измерителя расхода");
                args.DefineEquipEvent(GetNumBit(0, 2, 0), "Ошибка АЦП");
                args.DefineEquipEvent(GetNumBit(0, 3, 0), "Ошибка связи с МДМ");
                args.DefineEquipEvent(GetNumBit(1, 1, 0), "Обрыв одного или нескольких ДТ из линейки ДТ1...ДТ3");
                args.DefineEquipEvent(GetNumBit(1, 2, 0), "Обрыв одного или нескольких ДТ из линейки ДТ4...ДТ6");
                args.DefineEquipEvent(GetNumBit(1, 3, 1), "Замыкание ДТ1");
                args.DefineEquipEvent(GetNumBit(1, 3, 2), "Замыкание ДТ2");
                args.DefineEquipEvent(GetNumBit(1, 3, 3), "Замыкание ДТ3");
                args.DefineEquipEvent(GetNumBit(1, 3, 4), "Замыкание ДТ4");
                args.DefineEquipEvent(GetNumBit(1, 3, 5), "Замыкание ДТ5");
                args.DefineEquipEvent(GetNumBit(1, 3, 6), "Замыкание ДТ6");
                args.DefineEquipEvent(GetNumBit(1, 4, 1), "Неисправен ДТ1");
                args.DefineEquipEvent(GetNumBit(1, 4, 2), "Неисправен ДТ2");
                args.DefineEquipEvent(GetNumBit(1, 4, 3), "Неисправен ДТ3");
                args.DefineEquipEvent(GetNumBit(1, 4, 4), "Неисправен ДТ4");
                args.DefineEquipEvent(GetNumBit(1, 4, 5), "Неисправен ДТ5");
                args.DefineEquipEvent(GetNumBit(1, 4, 6), "Неисправен ДТ6");
                args.DefineEquipEvent(GetNumBit(1, 5, 1), "Ошибка коэффициентов ДТ1");
                args.DefineEquipEvent(GetNumBit(1, 5, 2), "Ошибка коэффициентов ДТ2");
                args.DefineEquipEvent(GetNumBit(1, 5, 3), "Ошибка коэффициентов ДТ3");
                args.DefineEquipEvent(GetNumBit(1, 5, 4), "Ошибка коэффициентов ДТ4");
                args.DefineEquipEvent(GetNumBit(1, 5, 5), "Ошибка коэффициентов ДТ5");
                args.DefineEquipEvent(GetNumBit(1, 5, 6), "Ошибка коэффициентов ДТ6");
                args.DefineEquipEvent(GetNumBit(1, 6, 1), "ДТ1 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 2), "ДТ2 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 3), "ДТ3 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 4), "ДТ4 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 5), "ДТ5 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 6), "ДТ6 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 1), "ДТ1 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 2), "ДТ2 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 3), "ДТ3 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 4), "ДТ4 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 5), "ДТ5 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 6), "ДТ6 выше допуска");
                args.DefineEquipEvent(GetNumBit(2, 1, 0), "ДД1 ниже допуска");
                args.DefineEquipEvent(GetNumBit(2, 1, 1), "ДД2 ниже допуска");
                args.DefineEquipEvent(GetNumBit(2, 2, 0), "ДД1 выше допуска");
                args.DefineEquipEvent(GetNumBit(2, 2, 1), "ДД2 выше допуска");
                args.DefineEquipEvent(GetNumBit(3, 1, 0), "Измерение РУ1");
                args.DefineEquipEvent(GetNumBit(3, 1, 1), "Измерение РУ2");
                args.DefineEquipEvent(GetNumBit(3, 2, 0), "Температура РУ1");
                args.DefineEquipEvent(GetNumBit(3, 2, 1), "Температура РУ2");
                args.DefineEquipEvent(GetNumBit(3, 3, 0), "Большая скорость в РУ1");
                args.DefineEquipEvent(GetNumBit(3, 3, 1), "Большая скорость в РУ2");
                args.DefineEquipEvent(GetNumBit(3, 4, 0), "Реверс РУ1");
                args.DefineEquipEvent(GetNumBit(3, 4, 1), "Реверс РУ2");
                args.DefineEquipEvent(GetNumBit(3, 5, 0), "Расход РУ1 – в диапазоне [0.5Qmin, Qmin]");
                args.DefineEquipEvent(GetNumBit(3, 5, 1), "Расход РУ2 – в диапазоне [0.5Qmin, Qmin]");
                args.DefineEquipEvent(GetNumBit(3, 6, 0), "Расход РУ1 выше Qmax");
                args.DefineEquipEvent(GetNumBit(3, 6, 1), "Расход РУ2 выше Qmax");
                args.DefineEquipEvent(GetNumBit(4, 1, 0), "tобр > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 1, 1), "tобр > tпр + 2.5 ºC в канале 2");
                args.DefineEquipEvent(GetNumBit(4, 2, 0), "tхв > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 2, 1), "tхв > tпр + 2.5 ºC в канале 2");
                args.DefineEquipEvent(GetNumBit(4, 3, 0), "tхв > tобр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 3, 1), "tхв > tобр + 2.5 ºC в канале 2");
                args.DefineEquipEvent(GetNumBit(4, 4, 0), "tгвс > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 4, 1), "tгвс > tпр + 2.5 ºC в канале 2");
                args.DefineEquipEvent(GetNumBit(4, 5, 0), "(tпр – tобр) в [0; 2.5] ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 5, 1), "(tпр – tобр) в [0; 2.5] ºC в канале 2");
                args.DefineEquipEvent(GetNumBit(5, 1, 0), "Попадание разности массовых расходов в зону 1");
                args.DefineEquipEvent(GetNumBit(5, 2, 0), "Попадание разности массовых расходов в зону 2");
                args.DefineEquipEvent(GetNumBit(5, 3, 0), "Попадание разности массовых расходов в зону 3");
            }
        }

        /// <summary>
        /// Packs three hex digits: the group in bits 8..11, the code in bits 4..7 and the index in
        /// bits 0..3. For example, GetNumBit(3, 5, 1) = 768 + 80 + 1 = 849 = 0x351. Each argument
        /// must stay below 16 for the result to fit the 12-bit mask used in OnGetEquipGroupValues.
        /// </summary>
        private int GetNumBit(int numGroup, int numCode, int numChannel)
        {
            return (256 * numGroup) + (16 * numCode) + numChannel;
        }

        /// <summary>
        /// Attaches value labels to device parameter ids: the four listed ids get the same two
        /// labels as the UnitCode1 list, and 299011 and 299045 get the same two as the UnitCode2
        /// list.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            EquipTypeParamInfoEx.DefineValues(args.Define(299039, 299042, 299043, 299044), "Нет", "Есть");
            EquipTypeParamInfoEx.DefineValues(args.Define(299011, 299045), "СГС", "СИ");
        }
    }
}
