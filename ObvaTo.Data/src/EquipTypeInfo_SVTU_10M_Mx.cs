/*
 * Describes one device type to the surrounding framework. The constructor registers device
 * settings, measurement channels, parameters, status-word event groups and an hourly and a daily
 * archive table, keyed both by numeric device parameter ids and by string names.
 * OnProcessEquipSettingResponses stores the settings read back from the device, and
 * OnCheckEquipSettings then validates them. UnitCode2 and UnitCode4 later decide units in
 * GetTableFieldSettings and row rewriting in OnMakePresentRowBegin. OnDefineTable builds archive
 * columns by looking up the names the constructor registered. Status-word columns are turned by
 * OnGetEquipGroupValues into event numbers that OnGetEquipEvents defines through GetNumBit.
 */
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Each override below works on parameter names and ids set up in the constructor, so a rename
    /// or renumbering there has to be repeated in every override that uses the name or id.
    /// </summary>
    public class EquipTypeInfo_SVTU_10M_Mx : EquipTypeInfo_SVTU_10M_Base
    {
        /// <summary>
        /// Serves as the table ParamId passed to DefineTable and as the switch key in OnDefineTable
        /// and OnMakePresentRowBegin, so both the definition and the processing of the hourly
        /// archive hang on this one value.
        /// </summary>
        const int Archive_Hour = 299060;
        const int Archive_Day = 299061;

        /// <summary>
        /// Registration order matters here: each MeasureParam must be defined before MeasureParams
        /// is indexed by its name, which happens for the event groups in this constructor and for
        /// the table columns in OnDefineTable.
        /// </summary>
        public EquipTypeInfo_SVTU_10M_Mx(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The three identifiers are marked ReadOnly because they are only reported by the
            // device. Their keys "Version", "SerialNumber" and "SoftwareVersion" are the same
            // strings written in OnProcessEquipSettingResponses and read in OnCheckEquipSettings.
            DefineSettings(new EquipSettingParam(299000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор типа устройства")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(299002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(299054, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Номер версии")).ReadOnly = true;

            // DefineSettings returns the registered parameter, so the list entries can be added to
            // it directly. The keys "0" and "1" are the exact strings that GetTableFieldSettings
            // and OnMakePresentRowBegin compare UnitCode2 and UnitCode4 against.
            var param = DefineSettings(new EquipSettingParam(299039, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Наличие второго канала расхода", EquipSettingParamValueTypeEnum.List));
            param.values.Add("0", "Нет");
            param.values.Add("1", "Есть");
            param = DefineSettings(new EquipSettingParam(299011, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Система единиц", EquipSettingParamValueTypeEnum.List));
            param.values.Add("0", "СГС");
            param.values.Add("1", "СИ");
            DefineSettings(new EquipSettingParam(299057, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вариант исполнения")).ReadOnly = true;
            param = DefineSettings(new EquipSettingParam(299062, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Формат архива", EquipSettingParamValueTypeEnum.List));
            param.values.Add("0", "Объём");
            param.values.Add("1", "Масса");

            // The device parameter ids for each quantity are kept in per-channel arrays and read
            // with numChannel - 1. tParamIds has six entries because all six channels get a
            // temperature, while the other arrays have two entries and serve only channels 1 and
            // 2.
            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;
            var tParamIds = new int[] { 299003, 299004, 299005, 299006, 299007, 299008 };
            var vParamIds = new int[] { 299014, 299017 };
            var mParamIds = new int[] { 299015, 299018 };
            var pParamIds = new int[] { 299009, 299010 };
            var wParamIds = new int[] { 299016, 299019 };
            var qvParamIds = new int[] { 299012, 299013 };
            var qmParamIds = new int[] { 299020, 299021 };
            var tbParamIds = new int[] { 299026, 299027 };
            var tosh12ParamIds = new int[] { 299031, 299032, 299033 };
            var osh12ParamIds = new int[] { 299034, 299035, 299036 };


            // The time parameter is defined with no channel or measure system, unlike the other
            // measure parameters.
            DefineMeasureParam(new MeasureParam("Time", 299001, CommonParamEnum.DateTime));
            var msAll = new MeasureSystem(1, string.Format("ТС"));
            DefineMeasureSystem(msAll);

            // A single channel group is shared by all six channels, and each channel allows the
            // same six scheme channel types.
            var mcgChannels12Or3456 = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(mcgChannels12Or3456);
            // Channels 1 and 2 carry the full set of flow, pressure and energy related parameters.
            // For example, numChannel = 2 picks vParamIds[1] = 299017 for "V2" and qmParamIds[1] =
            // 299021 for "Qm2".
            for (var numChannel = 1; numChannel <= 2; numChannel++)
            {
                var chan = new MeasureChannel(mcgChannels12Or3456, numChannel, string.Format("Канал {0}", numChannel), null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(chan);
                DefineMeasureParam(new MeasureParam(chan, "t" + numChannel, tParamIds[numChannel - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(chan, "V" + numChannel, vParamIds[numChannel - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(chan, "M" + numChannel, mParamIds[numChannel - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(chan, "P" + numChannel, pParamIds[numChannel - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(chan, "Qv" + numChannel, qvParamIds[numChannel - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(chan, "Qm" + numChannel, qmParamIds[numChannel - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(chan, "Траб" + numChannel, tbParamIds[numChannel - 1], CommonParamEnum.TimeWorkChannel));
                // These two parameters are created without a device parameter id, unlike the ones
                // above them. Their names "Tош_кан" + n and "Pконст" + n are still looked up as
                // archive columns in OnDefineTable.
                DefineMeasureParam(new MeasureParam(chan, "Tош_кан" + numChannel, CommonParamEnum.TimeNS));
                DefineMeasureParam(new MeasureParam(chan, "Pконст" + numChannel, CommonParamEnum.Pressure));
            }

            // Channels 3 to 6 only get a temperature. For example, numChannel = 6 takes
            // tParamIds[5] = 299008, the last entry of the six-element array.
            for (var numChannel = 3; numChannel <= 6; numChannel++)
            {
                var chan = new MeasureChannel(mcgChannels12Or3456, numChannel, string.Format("Канал {0}", numChannel), null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(chan);
                DefineMeasureParam(new MeasureParam(chan, "t" + numChannel, tParamIds[numChannel - 1], CommonParamEnum.Temperature));
            }

            // The energy and time totals belong to the common measure system msAll rather than to
            // a channel. "Tраб" is given no device id, while "Tвкл" is tied to 299024.
            DefineMeasureParam(new MeasureParam(msAll, "W1", wParamIds[0], CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(msAll, "W2", wParamIds[1], CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(msAll, "Tвкл", 299024, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(msAll, "Tраб", CommonParamGroupEnum.TimeWork));

            // Status words 1 to 3 have device ids and are declared with binary status-word
            // formatting. Each status word is paired with an error-time parameter of the same
            // index.
            for (var numChannel = 1; numChannel <= 3; numChannel++)
            {
                DefineMeasureParam(new MeasureParam(msAll, "Tош" + numChannel, tosh12ParamIds[numChannel - 1], CommonParamEnum.TimeNS));
                DefineMeasureParam(new MeasureParam(msAll, "Ош" + numChannel, osh12ParamIds[numChannel - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                // The event group reuses the parameter's name. OnGetEquipGroupValues and
                // OnGetEquipEvents match on the "Ош" prefix, so any group whose name starts with
                // it gets the same decoding and the same event list.
                DefineEquipEventGroup(MeasureParams["Ош" + numChannel], new EquipEventGroup("Ош" + numChannel, BitNumberStyleEnum.BitNumber));
            }

            // Status words 4 and 5 and their error times are defined without device ids or a
            // status-word format. They still get event groups and archive columns like indexes 1
            // to 3.
            for (var numChannel = 4; numChannel <= 5; numChannel++)
            {
                DefineMeasureParam(new MeasureParam(msAll, "Tош" + numChannel, CommonParamEnum.TimeNS));
                DefineMeasureParam(new MeasureParam(msAll, "Ош" + numChannel, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams["Ош" + numChannel], new EquipEventGroup("Ош" + numChannel, BitNumberStyleEnum.BitNumber));
            }
            // "tхв" and "tгвс" are system-wide temperatures without device ids. Both tables
            // include them as columns.
            DefineMeasureParam(new MeasureParam(msAll, "tхв", CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam(msAll, "tгвс", CommonParamEnum.Temperature));

            // Both archives are time-keyed. The numeric arguments differ only in the archive type
            // and the depth value, 1680 for the hourly table and 365 for the daily one.
            DefineTable(new TableInfo(Archive_Hour, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1680, 0));
            DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 0));
        }

        /// <summary>
        /// The check builds the result as a flag set. Each failed test ORs its flag into Ok, so a
        /// device with a missing software version and a missing UnitCode3 reports NoVersion and
        /// NoSettings together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            //check version
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            //check fw version
            if (equipSettings["SoftwareVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // All four unit codes are needed because later steps read them: UnitCode2 for pressure
            // and energy units, and UnitCode4 for moving mass values into the volume columns.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null || equipSettings["UnitCode4"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Each response is matched by its device parameter id to one setting key. Ids not listed
        /// in the switch are parsed and then ignored, and only the first parsed value of each
        /// response is kept.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            //### parse settings
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 299000:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 299002:
                        // The serial number is written to TempData, not to the settings
                        // themselves, so OnCheckEquipSettings never sees it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 299039:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 299011:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 299054:
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = responseData.Values[0];
                        break;
                    case 299057:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    case 299062:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the column list for each archive table from the MeasureParams names defined in
        /// the constructor. DefineMakeTotal is used for the accumulated quantities (mass, volume,
        /// energy, work and error hours), Fields.Add for instantaneous values, and DefineEventPair
        /// for the status words. A table id not in the switch gets no columns.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {

            var tableParamId = args.Table.ParamId;
            switch (tableParamId)
            {
                case Archive_Hour:
                    {
                        // Every column after "Time" is looked up by a name that
                        // OnMakePresentRowBegin also indexes ("t1".."t6", "Tош1".."Tош5", "V1",
                        // "V2", "M1", "M2"), so those names must stay present in both tables.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));

                        // Unlike M1 and M2, the volume columns are given TableFieldDataType.None
                        // ahead of Double. When UnitCode4 is "0", OnMakePresentRowBegin fills them
                        // from the mass columns.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));

                        for (var i = 1; i <= 6; i++)
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                        // The per-channel error times "Tош_кан1" and "Tош_кан2" are totalled in
                        // hours, while the per-status-word "Tош1".."Tош5" below are plain columns
                        // in seconds.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош_кан1"], "Tош_кан1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош_кан2"], "Tош_кан2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                        // Each status word "Ош" + i is declared as UInt16, which matches the
                        // ushort check in OnGetEquipGroupValues. A different type there would stop
                        // event decoding for these columns.
                        for (var i = 1; i <= 5; i++)
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Tош" + i], "Tош" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                            args.DefineEventPair(new TableFieldInfo(MeasureParams["Ош" + i], "Ош" + i, TableFieldDataType.UInt16));
                        }

                        // In the hourly table the pressures follow the error columns, while in the
                        // daily table they come before them. The same names are present in both
                        // tables.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tгвс"], "tгвс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pконст1"], "Pконст1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pконст2"], "Pконст2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }
                    break;
                // The daily table has the same column names as the hourly one, and only the
                // position of P1 and P2 differs. OnMakePresentRowBegin additionally doubles the
                // "Tош" values of this table.
                case Archive_Day:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));

                        for (var i = 1; i <= 6; i++)
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош_кан1"], "Tош_кан1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tош_кан2"], "Tош_кан2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                        for (var i = 1; i <= 5; i++)
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Tош" + i], "Tош" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                            args.DefineEventPair(new TableFieldInfo(MeasureParams["Ош" + i], "Ош" + i, TableFieldDataType.UInt16));
                        }
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tгвс"], "tгвс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pконст1"], "Pконст1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pконст2"], "Pконст2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }
                    break;
            }
        }

        /// <summary>
        /// Picks the display unit from UnitCode2 only for fields whose settings name a unit group.
        /// In the constructor's lists, "0" is labelled СГС and "1" СИ.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Null-conditional access makes fields without settings, or without a unit group, fall
            // through to the null result.
            if (tableField.Settings?.MeasureUnitGroup != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    // For pressure columns (P1, P2, Pконст1, Pконст2), "0" gives kgf/cm² and "1"
                    // gives MPa. A UnitCode2 of null or any other string matches no case and ends
                    // at return null.
                    switch (equipSettings["UnitCode2"])
                    {
                        case "0":
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case "1":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // For the energy columns W1 and W2, "0" gives gigacalories and "1" gives
                    // gigajoules.
                    switch (equipSettings["UnitCode2"])
                    {
                        case "0":
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case "1":
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    }
                }
            }
            // Null is returned for every field this override does not handle, including a pressure
            // or energy field whose UnitCode2 is missing or unrecognised.
            return null;
        }

        /// <summary>
        /// Rewrites raw row values before they are presented. It relies on the columns "t1".."t6",
        /// "Tош1".."Tош5", "V1", "V2", "M1" and "M2" existing in both tables, and on non-null
        /// values being boxed doubles, because the (double) casts need exactly that.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Every non-null temperature is shifted down by 50. For example, a stored 120.5
            // becomes 70.5. Null values are left null.
            for (var i = 1; i <= 6; i++)
            {
                if (args.Fields[string.Format("t{0}", i)].Value != null)
                    args.Fields[string.Format("t{0}", i)].Value = (double)args.Fields[string.Format("t{0}", i)].Value - 50.0;

            }

            // Only the daily table has its error times doubled. For example, a stored 1800 seconds
            // is presented as 3600, while hourly rows keep the stored value.
            if (args.Table.ParamId == Archive_Day)
            {
                for (var i = 1; i <= 5; i++)
                {
                    if (args.Fields[string.Format("Tош{0}", i)].Value != null)
                        args.Fields[string.Format("Tош{0}", i)].Value = (double)args.Fields[string.Format("Tош{0}", i)].Value * 2.0;

                }
            }
            //Если код UnitCode4 = 0, то архивы объемные 
            if (args.EquipSettings["UnitCode4"] == "0")
            {
                // When the archive format is "0", the value read into M1 and M2 is moved into V1
                // and V2, and the mass columns are cleared. With UnitCode4 "1" or missing, the
                // columns stay as read.
                for (var i = 1; i <= 2; i++)
                {
                    args.Fields[string.Format("V{0}", i)].Value = args.Fields[string.Format("M{0}", i)].Value;
                    args.Fields[string.Format("M{0}", i)].Value = null;
                }
            }
        }

        /// <summary>
        /// Turns a status-word value into event numbers. Only groups whose name starts with "Ош"
        /// and values boxed as ushort are handled, and a zero word yields null, meaning no event
        /// group value.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (equipEventGroup.Name.StartsWith("Ош") && val is ushort)
            {
                var v = (ushort)val;
                if (v > 0)
                {
                    // The low ten bits of the word are added as one event number, not as separate
                    // set bits. For example, a word of 154 yields the single event 154, which is
                    // GetNumBit(1, 3, 2), the entry labelled B 1.3.2.
                    var bits = new SortedSet<int>();
                    bits.Add(v & 0x3ff);
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(bits));
                }
            }
            return null;
        }

        /// <summary>
        /// Defines the same event list for every group whose name starts with "Ош". The events are
        /// numbered by GetNumBit from group, code and channel, so the numbers here must match the
        /// values OnGetEquipGroupValues pulls from the status word.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("Ош"))
            {
                // Group 0 uses channel 0 for all three codes. For example, GetNumBit(0, 3, 0) =
                // 24.
                args.DefineEquipEvent(GetNumBit(0, 1, 0), "A 0.1.0 Ошибка блока измерителя расхода");
                args.DefineEquipEvent(GetNumBit(0, 2, 0), "A 0.2.0 Ошибка АЦП");
                args.DefineEquipEvent(GetNumBit(0, 3, 0), "A 0.3.0 Ошибка связи с МДМ");

                args.DefineEquipEvent(GetNumBit(1, 1, 0), "B 1.1.0 Обрыв одного или нескольких ДТ из линейки ДТ1...ДТ3");
                args.DefineEquipEvent(GetNumBit(1, 2, 0), "B 1.2.0 Обрыв одного или нескольких ДТ из линейки ДТ4...ДТ6");
                args.DefineEquipEvent(GetNumBit(1, 3, 1), "B 1.3.1 Замыкание ДТ1");
                args.DefineEquipEvent(GetNumBit(1, 3, 2), "B 1.3.2 Замыкание ДТ2");
                args.DefineEquipEvent(GetNumBit(1, 3, 3), "B 1.3.3 Замыкание ДТ3");
                args.DefineEquipEvent(GetNumBit(1, 3, 4), "B 1.3.4 Замыкание ДТ4");
                args.DefineEquipEvent(GetNumBit(1, 3, 5), "B 1.3.5 Замыкание ДТ5");
                args.DefineEquipEvent(GetNumBit(1, 3, 6), "B 1.3.6 Замыкание ДТ6");

                args.DefineEquipEvent(GetNumBit(1, 4, 1), "B 1.4.1 Неисправен ДТ1");
                args.DefineEquipEvent(GetNumBit(1, 4, 2), "B 1.4.2 Неисправен ДТ2");
                args.DefineEquipEvent(GetNumBit(1, 4, 3), "B 1.4.3 Неисправен ДТ3");
                args.DefineEquipEvent(GetNumBit(1, 4, 4), "B 1.4.4 Неисправен ДТ4");
                args.DefineEquipEvent(GetNumBit(1, 4, 5), "B 1.4.5 Неисправен ДТ5");
                args.DefineEquipEvent(GetNumBit(1, 4, 6), "B 1.4.6 Неисправен ДТ6");

                args.DefineEquipEvent(GetNumBit(1, 5, 1), "B 1.5.1 Ошибка коэффициентов ДТ1");
                args.DefineEquipEvent(GetNumBit(1, 5, 2), "B 1.5.2 Ошибка коэффициентов ДТ2");
                args.DefineEquipEvent(GetNumBit(1, 5, 3), "B 1.5.3 Ошибка коэффициентов ДТ3");
                args.DefineEquipEvent(GetNumBit(1, 5, 4), "B 1.5.4 Ошибка коэффициентов ДТ4");
                args.DefineEquipEvent(GetNumBit(1, 5, 5), "B 1.5.5 Ошибка коэффициентов ДТ5");
                args.DefineEquipEvent(GetNumBit(1, 5, 6), "B 1.5.6 Ошибка коэффициентов ДТ6");

                args.DefineEquipEvent(GetNumBit(1, 6, 1), "B 1.6.1 ДТ1 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 2), "B 1.6.2 ДТ2 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 3), "B 1.6.3 ДТ3 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 4), "B 1.6.4 ДТ4 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 5), "B 1.6.5 ДТ5 ниже допуска");
                args.DefineEquipEvent(GetNumBit(1, 6, 6), "B 1.6.6 ДТ6 ниже допуска");

                args.DefineEquipEvent(GetNumBit(1, 7, 1), "B 1.7.1 ДТ1 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 2), "B 1.7.2 ДТ2 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 3), "B 1.7.3 ДТ3 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 4), "B 1.7.4 ДТ4 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 5), "B 1.7.5 ДТ5 выше допуска");
                args.DefineEquipEvent(GetNumBit(1, 7, 6), "B 1.7.6 ДТ6 выше допуска");
                
                // In groups 2 and 3 the third argument is 0 or 1 for the first or second sensor or
                // flow unit. For example, GetNumBit(2, 2, 1) = 256 + 16 + 1 = 273.
                args.DefineEquipEvent(GetNumBit(2, 1, 0), "D 2.1.0 ДД1 ниже допуска");
                args.DefineEquipEvent(GetNumBit(2, 1, 1), "D 2.1.1 ДД2 ниже допуска");
                args.DefineEquipEvent(GetNumBit(2, 2, 0), "D 2.2.0 ДД1 выше допуска");
                args.DefineEquipEvent(GetNumBit(2, 2, 1), "D 2.2.1 ДД2 выше допуска");

                args.DefineEquipEvent(GetNumBit(3, 1, 0), "C 3.1.0 Измерение РУ1");
                args.DefineEquipEvent(GetNumBit(3, 1, 1), "C 3.1.1 Измерение РУ2");

                args.DefineEquipEvent(GetNumBit(3, 2, 0), "C 3.2.0 Температура РУ1");
                args.DefineEquipEvent(GetNumBit(3, 2, 1), "C 3.2.1 Температура РУ2");

                args.DefineEquipEvent(GetNumBit(3, 3, 0), "C 3.3.0 Большая скорость в РУ1");
                args.DefineEquipEvent(GetNumBit(3, 3, 1), "C 3.3.1 Большая скорость в РУ2");

                args.DefineEquipEvent(GetNumBit(3, 4, 0), "C 3.4.0 Реверс РУ1");
                args.DefineEquipEvent(GetNumBit(3, 4, 1), "C 3.4.1 Реверс РУ2");

                args.DefineEquipEvent(GetNumBit(3, 5, 0), "C 3.5.0 Расход РУ1 – в диапазоне [0.5Qmin, Qmin]");
                args.DefineEquipEvent(GetNumBit(3, 5, 1), "C 3.5.1 Расход РУ2 – в диапазоне [0.5Qmin, Qmin]");

                args.DefineEquipEvent(GetNumBit(3, 6, 0), "C 3.6.0 Расход РУ1 выше Qmax");
                args.DefineEquipEvent(GetNumBit(3, 6, 1), "C 3.6.1 Расход РУ2 выше Qmax");

                args.DefineEquipEvent(GetNumBit(4, 1, 0), "E 4.1.0 tобр > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 1, 1), "E 4.1.1 tобр > tпр + 2.5 ºC в канале 2");

                args.DefineEquipEvent(GetNumBit(4, 2, 0), "E 4.2.0 tхв > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 2, 1), "E 4.2.1 tхв > tпр + 2.5 ºC в канале 2");

                args.DefineEquipEvent(GetNumBit(4, 3, 0), "E 4.3.0 tхв > tобр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 3, 1), "E 4.3.1 tхв > tобр + 2.5 ºC в канале 2");

                args.DefineEquipEvent(GetNumBit(4, 4, 0), "E 4.4.0 tгвс > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 4, 1), "E 4.4.1 tгвс > tпр + 2.5 ºC в канале 2");

                args.DefineEquipEvent(GetNumBit(4, 5, 0), "E 4.5.0 (tпр – tобр) в [0; 2.5] ºC в канале 1");
                args.DefineEquipEvent(GetNumBit(4, 5, 1), "E 4.5.1 (tпр – tобр) в [0; 2.5] ºC в канале 2");

                // The highest number defined here is GetNumBit(5, 3, 0) = 640 + 24 = 664, which
                // still fits within the ten-bit mask 0x3ff (1023) used in OnGetEquipGroupValues.
                args.DefineEquipEvent(GetNumBit(5, 1, 0), "P 5.1.0 Попадание разности массовых расходов в зону 1");
                args.DefineEquipEvent(GetNumBit(5, 2, 0), "Q 5.2.0 Попадание разности массовых расходов в зону 2");
                args.DefineEquipEvent(GetNumBit(5, 3, 0), "R 5.3.0 Попадание разности массовых расходов в зону 3");
            }
        }

        /// <summary>
        /// Packs three indices into one event number as 128 * group + 8 * code + channel. Numbers
        /// stay unique while the channel is below 8 and the code below 16. The largest channel used
        /// is 6 and the largest code is 7, for example GetNumBit(1, 7, 6) = 128 + 56 + 6 = 190.
        /// </summary>
        int GetNumBit(int numGroup, int numCode, int numChannel) => 128 * numGroup + 8 * numCode + numChannel;

        /// <summary>
        /// Attaches display labels to device parameter ids. The archive-format id 299062 gets the
        /// same labels as its list setting in the constructor, and 299039 and 299011 share their
        /// labels with further ids.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            EquipTypeParamInfoEx.DefineValues(args.Define(299039, 299042, 299043, 299044), "Нет", "Есть");
            EquipTypeParamInfoEx.DefineValues(args.Define(299011, 299045), "СГС", "СИ");
            args.Define(299062).DefineValues("Объём", "Масса");
        }
    }
}
