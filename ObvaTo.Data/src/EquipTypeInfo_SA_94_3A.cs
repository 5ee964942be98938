/*
 * Describes one meter type to the surrounding framework. The constructor registers device
 * settings, measured parameters, one measure system with three channels, and three tables, all by
 * parameter id and by name. OnProcessEquipSettingResponses stores the device's answers in the
 * settings object, and OnCheckEquipSettings judges those settings. The stored "Version" string is
 * shared state: the row hooks and GetTableFieldSettings read single characters of it, so it must
 * be filled before rows are built or units resolved. OnDefineTable gives each table its fields,
 * and the two row hooks move raw values into their "_инт"/"_итог" companion fields.
 */
namespace ObvaTo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ObvaTo.Data.Transport;

    /// <summary>
    /// Device type built on EquipTypeInfo_SA_94_Base. Names registered in the constructor are
    /// looked up again by string in OnDefineTable through MeasureParams, so renaming one side alone
    /// breaks that lookup.
    /// </summary>
    public class EquipTypeInfo_SA_94_3A : EquipTypeInfo_SA_94_Base
    {
        public EquipTypeInfo_SA_94_3A(EquipTypeInfoSettings settings) :
            base(settings)
        {
            // Settings are registered before any parameter. Their ids are the same ones
            // OnProcessEquipSettingResponses switches on when the device answers.
            DefineEquipSettings();

            // Параметры прибора
            DefineMeasureParam(new MeasureParam("Time", 256011, CommonParamEnum.DateTime));
            // These three work-time parameters have no request code and share
            // CommonParamEnum.TimeWork. Only the tables use them: "Tраб" appears in both tables,
            // "Tрабч" only in the hourly table and "Tрабс" only in the daily one.
            DefineMeasureParam(new MeasureParam("Tраб", CommonParamEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("Tрабч", CommonParamEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("Tрабс", CommonParamEnum.TimeWork));

            //Тепловычислитель
            MeasureSystem measureSystem1 = new MeasureSystem(1, "ТС");
            // Parameters created with measureSystem1 attach to this system, number 1, named "ТС".
            // All three channels below also point at it.
            DefineMeasureSystem(measureSystem1);
            // "P" and "Tdt" have request codes and "Tmax" and "Tmin" do not. All four names are
            // read back by MeasureParams[...] in OnDefineTable.
            DefineMeasureParam(new MeasureParam(measureSystem1, "P", 256007));
            DefineMeasureParam(new MeasureParam(measureSystem1, "Tmax", CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(measureSystem1, "Tmin", CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(measureSystem1, "Tdt", 256006, CommonParamGroupEnum.DifferenceOfTemperatures));
            DefineMeasureParam(new MeasureParam(measureSystem1, "E", 256008, CommonParamGroupEnum.ThermalEnergyConsumed));

            // Каналы измерений
            MeasureChannelGroup measureChannelGroup1 = new MeasureChannelGroup();
            // The group must be defined before the channels that refer to it.
            DefineMeasureChannelGroup(measureChannelGroup1);
            // Each array holds one code per loop channel and is read at index i - 1. For example,
            // with i = 2 the channel gets "Q2" with 256002, "V2" with 256010, "p2" with 256014 and
            // "T2" with 256004.
            int[] qCodes = { 256001, 256002 };
            int[] vCodes = { 256009, 256010 };
            int[] tCodes = { 256003, 256004 };
            int[] pCodes = { 256013, 256014 };
            // Two channels come from the loop. Raising the upper bound without adding array
            // entries would make qCodes[i - 1] throw IndexOutOfRangeException.
            for (int i = 1; i <= 2; i++)
            {
                // Each channel gets its group, its number i, a display name and the measure
                // system, followed by the list of scheme channel types it may take.
                MeasureChannel measureChannel1 = new MeasureChannel(measureChannelGroup1, i, $"Канал {i}", measureSystem1, 
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, 
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, 
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                // The channel is defined before its parameters, which are created with it as
                // owner.
                DefineMeasureChannel(measureChannel1);
                DefineMeasureParam(new MeasureParam(measureChannel1, "Q" + i, qCodes[i - 1], CommonParamEnum.ExpenseVolume));
                // "G" has no request code, unlike Q, V, p and T.
                DefineMeasureParam(new MeasureParam(measureChannel1, "G" + i, CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(measureChannel1, "V" + i, vCodes[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(measureChannel1, "p" + i, pCodes[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(measureChannel1, "T" + i, tCodes[i - 1], CommonParamEnum.Temperature));
            }

            // The third channel accepts the same scheme channel types as the loop channels but
            // carries only a temperature parameter.
            MeasureChannel measureChannel1_2 = new MeasureChannel(measureChannelGroup1, 3, $"Канал 3", measureSystem1,
                SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(measureChannel1_2);
            // "T3" is created here, outside the loop, so it never gets Q, G, V or p companions.
            // Both tables still read MeasureParams["T3"].
            DefineMeasureParam(new MeasureParam(measureChannel1_2, "T3", 256005, CommonParamEnum.Temperature));

            // Each table id must match a case in OnDefineTable. 256016 and 256017 are time-keyed
            // and tied to the hour and day archive types that OnMakePresentRowBegin checks through
            // GetArchiveType().
            DefineTable(new TableInfo(256016, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048));
            DefineTable(new TableInfo(256017, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2048));
            // The third table is keyed by index and has ArchiveTypeEnum.None, so neither archive
            // branch of OnMakePresentRowBegin applies to it.
            DefineTable(new TableInfo(256018, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0));
        }
        /// <summary>
        /// Registers the three settings the device is asked for. Their string keys ("Version",
        /// "SerialNumber", "UnitCode1") are the indexer keys used by the check and row methods.
        /// </summary>
        private void DefineEquipSettings()
        {
            DefineSettings(new EquipSettingParam(256015, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(256000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // DefineSettings returns the parameter it registered, so ReadOnly is set on that same
            // "UnitCode1" entry.
            DefineSettings(new EquipSettingParam(256022, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Статус", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
        }

        /// <summary>
        /// There is a single version group. A null, empty or whitespace version gives -1, and any
        /// other string gives 0.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (String.IsNullOrWhiteSpace(version))
                return -1;

            return 0;
        }

        /// <summary>
        /// Builds the result by OR-ing flags onto Ok, so one call can report several problems.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // A blank version adds NoVersion but does not stop the check.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;


            // A blank "UnitCode1" adds NoSettings. If both it and the version are blank, the
            // result carries NoVersion and NoSettings together.
            if (String.IsNullOrWhiteSpace(equipSettings["UnitCode1"])) //  Номер устройства не определен - настройки не считаны
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Each response is parsed and routed by its ParamId, and only the first parsed value is
        /// used. A ParamId matching no case is parsed and then ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                ResponseData responseData = ResponseData.Parse(request);

                switch (request.ParamId)
                {
                    case 256015:
                        // This is the Version string that OnMakePresentRowBegin and
                        // GetTableFieldSettings index character by character.
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 256000:
                        // The serial number goes into TempData, not the settings indexer that the
                        // "Version" line uses.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 256022:
                        // Int32.Parse throws FormatException on text that is not an integer. That
                        // ends the loop before any later responses are handled.
                        esProcessInfo.EquipSettingsInfo.Units1 = Int32.Parse(responseData.Values[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills args.Fields for each known table id. A raw device field is added first;
        /// DefineMakeTotal and DefineMakeDelta then add fields named after it with "_инт" and
        /// "_итог". The row hooks find those companions by exactly these names.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 256016: // Часовые
                    // The time field has a default RealDeviceDataType with no type or size, unlike
                    // the value fields below.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    // These fields are bound to measure parameters with fixed units. Each device
                    // value is a 4-byte float, and the temperature fields T1–T3 pass true to
                    // SA94Field where the others pass false.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    // Raw "V1" has no measure parameter and takes the (Double, None) data type
                    // pair. Its derived fields below reverse the pair to (None, Double) and are
                    // bound to MeasureParams["V1"].
                    args.Fields.Add(new TableFieldInfo("V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    // The second argument to DefineMakeDelta matches the raw type: float.MaxValue
                    // for float fields, short.MaxValue for 2-byte short fields and ZeroValue_Int32
                    // for the daily int field.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_инт", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    // "E" has no unit type of its own. Its derived fields carry
                    // MeasureUnitGroupTypeEnum.ThermalEnergy, the group GetTableFieldSettings
                    // resolves to a concrete unit.
                    args.Fields.Add(new TableFieldInfo("E", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E_инт", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    // "Tрабч" is read as a 2-byte short stored as Int16, hence short.MaxValue in
                    // its delta definition. Tmax, Tmin and Tdt follow the same pattern.
                    args.Fields.Add(new TableFieldInfo("Tрабч", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tрабч"], "Tрабч_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабч"], "Tрабч_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        short.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tmax", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        short.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tmin", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        short.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tdt", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        short.MaxValue);
                    // The hourly table ends with these short-typed second counters.
                    break;
                // The daily table repeats the hourly layout with one change: "Tрабс" (4-byte int,
                // Int32 storage) takes the place of "Tрабч".
                case 256017: // Суточные
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.Fields.Add(new TableFieldInfo("V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_инт", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("E", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E_инт", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),
                        float.MaxValue);

                    // This is the only field read as a 4-byte int, and its delta definition takes
                    // ZeroValue_Int32 instead of a MaxValue constant.
                    args.Fields.Add(new TableFieldInfo("Tрабс", MeasureUnitTypeEnum.Second, TableFieldDataType.Int32, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tрабс"], "Tрабс_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабс"], "Tрабс_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        ZeroValue_Int32);

                    args.Fields.Add(new TableFieldInfo("Tmax", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        short.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tmin", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        short.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tdt", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        short.MaxValue);
                    break;
                // The event table has only plain fields with default device data types and no
                // "_инт"/"_итог" companions.
                case 256018: // Ошибки
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("НС", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Флаг_устр_НС", TableFieldDataType.Byte, new RealDeviceDataType()));
                    break;
            }
        }

        /// <summary>
        /// For each selected raw field that has a value, the version and archive type decide
        /// whether the value goes into "_инт", into "_итог" or into neither. The field must have no
        /// present store, a device data type and a natural store, and its name must not end with
        /// TotalFieldPostfix.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Fields are chosen by store settings and name suffix rather than by name, so
                // every field this filter selects needs both companions defined in OnDefineTable.
                foreach (var field in args.Fields.Where(f => f.Value.Field.StorePresent == null && f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f=>f.Value))
                {
                    // A null raw value leaves both companions as they were.
                    if (field.Value != null)
                    {
                        // Companions are matched by full name. If one is missing, FirstOrDefault
                        // returns null and the assignment below throws NullReferenceException.
                        var integrator = args.Fields.Values.FirstOrDefault(f => f.Field.Name == field.Field.Name + "_инт");
                        var difference = args.Fields.Values.FirstOrDefault(f => f.Field.Name == field.Field.Name + "_итог");

                        // The archive type is the one given to the table in the constructor.
                        if (args.Table.GetArchiveType() == ArchiveTypeEnum.Hour)
                        {
                            // This branch reads the fourth character of Version, so Version must
                            // have at least four characters.
                            if (args.EquipSettings["Version"][3] == '1')
                            {
                                // With '1' in the fourth place, a first character 'M' sends the
                                // value to "_итог" and clears "_инт". Any other first character
                                // does the opposite.
                                if (args.EquipSettings["Version"][0] == 'M')
                                {
                                    difference.Value = field.Value;
                                    integrator.Value = null;
                                }
                                else
                                {
                                    integrator.Value = field.Value;
                                    difference.Value = null;
                                }
                            }
                            else
                            {
                                // A fourth character other than '1' clears both companions, so
                                // hourly rows then keep only the raw value.
                                integrator.Value = null;
                                difference.Value = null;
                            }
                        }
                        else if (args.Table.GetArchiveType() == ArchiveTypeEnum.Day)
                        {
                            // For daily rows the first character is not checked: a '1' in the
                            // fourth place always sends the value to "_итог".
                            if (args.EquipSettings["Version"][3] == '1')
                            {
                                difference.Value = field.Value;
                                integrator.Value = null;
                            }
                            else
                            {
                                // As in the hourly branch, a fourth character other than '1'
                                // clears both companions. Tables of any other archive type leave
                                // the companions as they were.
                                integrator.Value = null;
                                difference.Value = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the row is built and uses the same field filter as OnMakePresentRowBegin.
        /// Where "_итог" holds a value and "_инт" is null, the "_итог" value is copied into "_инт".
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                var totalFields = args.Fields.Where(f => f.Value.Field.StorePresent == null && f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null
&& !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                // The MakeDelta integrators are collected here; the loop below does not use them.
                var differenceIntegrators = args.Integrators.Where(f => f.Integrator.Type == TableIntegratorTypeEnum.MakeDelta);

                foreach (var field in totalFields)
                {
                    if (field.Value != null)
                    {
                        // The variable named integrator holds the "_итог" field and the one named
                        // difference holds "_инт". The copy below goes from "_итог" into "_инт".
                        var integrator = args.Fields.Values.FirstOrDefault(f => f.Field.Name == field.Field.Name + "_итог");
                        var difference = args.Fields.Values.FirstOrDefault(f => f.Field.Name == field.Field.Name + "_инт");
                        // Example: a daily row whose Version has '1' in fourth place gets "_итог"
                        // = v and "_инт" = null in OnMakePresentRowBegin. Unless something changes
                        // them in between, both end up as v here.
                        if (integrator.Value != null && difference.Value == null)
                        {
                            difference.Value = integrator.Value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the display unit only for fields whose settings name the ThermalEnergy unit
        /// group. Any other field, or a field without settings, gets null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // The first character of Version decides the unit, so Version must not be empty
                // here. 'M' gives GigaCalorie and any other character gives MegaWattHour.
                if (equipSettings["Version"][0] == 'M')
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                }
                else
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                }
            }
            return null;
        }
    }
}
