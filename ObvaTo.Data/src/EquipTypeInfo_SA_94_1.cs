/*
 * Describes one device type with thermal energy, flow, volume, temperature and pressure parameters
 * to the rest of the program. The constructor registers device settings, one measuring system with
 * two channels, their parameters and three archive tables, and the override methods then supply
 * details on demand. Responses for the version and serial-number settings are written into the
 * settings object, and the stored version then drives the version check, the routing of archive
 * values and the thermal energy unit. OnDefineTable supplies the field layout for each table id
 * registered in the constructor, so those ids and the "_инт"/"_итог" field names must stay in step
 * with the two present-row hooks. The Begin hook routes a raw archive value into one of its two
 * companion fields, and the End hook copies an "_итог" value into an empty "_инт" field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Вычислитель количества теплоты СА-94 с аналоговыми входами
    /// </summary>
    public class EquipTypeInfo_SA_94_1 : EquipTypeInfo_SA_94_Base
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings">Параметры типа прибора</param>
        public EquipTypeInfo_SA_94_1(EquipTypeInfoSettings settings) : base(settings)
        {
            // Settings are registered first; their ids 119015 and 119000 are the ones
            // OnProcessEquipSettingResponses matches in its switch.
            DefineEquipSettings();

            #region Определение параметров и каналов измерений

            // Time carries a parameter id, while the three working-time parameters below are
            // defined without one; the names Tраб, Tрабч and Tрабс are keys that OnDefineTable
            // looks up in MeasureParams.
            DefineMeasureParam(new MeasureParam("Time", 119011, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("Tраб", CommonParamEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("Tрабч", CommonParamEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("Tрабс", CommonParamEnum.TimeWork));

            //s01
            var sys01 = new MeasureSystem(1, "ТС");
            // The system is registered before the parameters that reference it; P, Tmax, Tmin, Tdt
            // and E belong to the system rather than to a channel, and OnDefineTable looks them up
            // by these names.
            DefineMeasureSystem(sys01);
            DefineMeasureParam(new MeasureParam(sys01, "P", 119007));
            DefineMeasureParam(new MeasureParam(sys01, "Tmax", CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(sys01, "Tmin", CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(sys01, "Tdt", 119006, CommonParamGroupEnum.DifferenceOfTemperatures));
            DefineMeasureParam(new MeasureParam(sys01, "E", 119008, CommonParamGroupEnum.ThermalEnergyConsumed));
            //
            var g01 = new MeasureChannelGroup();
            // The group is registered before the loop creates the channels that belong to it.
            DefineMeasureChannelGroup(g01);
            // Both arrays are indexed by ci - 1, so channel 1 takes 119003 and 119013 and channel
            // 2 takes 119004 and 119014; their length must cover the loop bound of 2.
            var tAddrs = new int[] { 119003, 119004 };
            var pAddrs = new int[] { 119013, 119014 };
            for (var ci = 1; ci <= 2; ci++)
            {
                // Both channels receive the same list of scheme channel types and are tied to
                // system sys01.
                var ch = new MeasureChannel(g01, ci, $"Канал {ci}", sys01, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(ch);
                //
                if (ci <= 1)
                {
                    // Only channel 1 passes the ci <= 1 test, so Q1, V1 and G1 exist and no Q2, V2
                    // or G2 are defined; the archive layouts rely on exactly these names. G1 is
                    // defined without a parameter id, unlike Q1 and V1.
                    DefineMeasureParam(new MeasureParam(ch, $"Q{ci}", 119001, CommonParamEnum.ExpenseVolume));
                    DefineMeasureParam(new MeasureParam(ch, $"V{ci}", 119009, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(ch, $"G{ci}", CommonParamEnum.Weight));
                }
                // Pressure and temperature are defined for both channels, producing p1, p2, T1 and
                // T2, which the hour and day layouts read.
                DefineMeasureParam(new MeasureParam(ch, $"p{ci}", pAddrs[ci - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(ch, $"T{ci}", tAddrs[ci - 1], CommonParamEnum.Temperature));
            }

            #endregion

            #region Определение структуры архивов

            // Table ids must match the cases in OnDefineTable, which adds the fields; the hour and
            // day tables are keyed by time and are the two archive types handled in
            // OnMakePresentRowBegin.
            DefineTable(new TableInfo(119016, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048));
            DefineTable(new TableInfo(119017, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2048));
            // The third table is keyed by index with ArchiveTypeEnum.None, so it matches neither
            // archive branch in OnMakePresentRowBegin.
            DefineTable(new TableInfo(119018, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None));

            #endregion
        }

        /// <summary>
        /// Определение настроек прибора
        /// </summary>
        private void DefineEquipSettings()
        {
            // Version is stored under the "Version" key, which OnCheckEquipSettings,
            // OnMakePresentRowBegin and GetTableFieldSettings read.
            DefineSettings(new EquipSettingParam(119015, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            // The serial number response is written to TempData rather than to a main settings
            // entry, see OnProcessEquipSettingResponses.
            DefineSettings(new EquipSettingParam(119000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
        }

        /// <summary>
        /// Получить группу версии прибора
        /// </summary>
        /// <param name="version">Версия</param>
        /// <returns>Группа</returns>
        protected override int OnGetVersionGroup(string version) => StringHelper.IsNullOrWhiteSpace(version) ? -1 : 0;

        /// <summary>
        /// Проверка настроек прибора
        /// </summary>
        /// <param name="equipSettings">Настройки прибора</param>
        /// <param name="checkReason">Причина запуска проверки</param>
        /// <returns>Результат проверки</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Result is a flag set that starts at Ok; a failed check ORs in its own flag.
            var result = EquipSettingsCheckResultEnum.Ok;

            // OnGetVersionGroup returns -1 when StringHelper.IsNullOrWhiteSpace reports the
            // version blank and 0 otherwise, so any other version passes; checkReason does not
            // affect the outcome.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        /// <summary>
        /// Обработка ответов
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled one by one; ids other than the two registered in
            // DefineEquipSettings fall through the switch and are ignored.
            foreach (var r in responses)
            {
                // Parsing happens before the switch, so every response, including ignored ones,
                // goes through ResponseData.Parse.
                var data = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 119015:
                        {
                            // Only the first parsed value is kept; the stored string is later
                            // indexed at positions 0 and 3 by the present-row and unit logic.
                            esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        }
                        break;
                    case 119000:
                        {
                            // Written to TempData, so it does not become a main settings entry the
                            // way Version does.
                            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a table's field list, chosen by the table's parameter id; an id without a case
        /// adds no fields. Hour and day layouts follow one pattern: a time field, instantaneous
        /// fields bound to measure parameters, and for V1, G1, Tраб, E, the working-time counter,
        /// Tmax, Tmin and Tdt a raw device field plus a "_инт" total and an "_итог" delta.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 119016: //hour
                    {
                        // The time field is built from an empty RealDeviceDataType, unlike the
                        // value fields that follow, which name a raw type, a byte size and an
                        // SA94Field.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                        //
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        // Byte sizes match the raw types: 4 for float and Int32, 2 for Int16. The
                        // SA94Field flag is true for the temperatures and the integer counters and
                        // false for the other float values.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                        // The raw V1 field is not bound to a measure parameter and lists its
                        // storage types as Double then None, the reverse of its companions; the
                        // companions carry MeasureParams["V1"] and are named with the "_инт" and
                        // "_итог" suffixes that the present-row hooks search for.
                        args.Fields.Add(new TableFieldInfo("V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                        // The limit passed with the delta is float.MaxValue, matching the float
                        // raw type; the Int16 counters below pass Int16.MaxValue, 32767, instead.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)float.MaxValue);

                        args.Fields.Add(new TableFieldInfo("G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)float.MaxValue);

                        args.Fields.Add(new TableFieldInfo("Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_инт", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)float.MaxValue);

                        // E is given no unit; its companions use the ThermalEnergy unit group,
                        // which GetTableFieldSettings resolves to a concrete unit from the
                        // version.
                        args.Fields.Add(new TableFieldInfo("E", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E_инт", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)float.MaxValue);

                        // The hour table carries Tрабч as a 2-byte Int16, while the day table
                        // carries Tрабс as a 4-byte Int32 in this position.
                        args.Fields.Add(new TableFieldInfo("Tрабч", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tрабч"], "Tрабч_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабч"], "Tрабч_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)Int16.MaxValue);

                        args.Fields.Add(new TableFieldInfo("Tmax", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)Int16.MaxValue);

                        args.Fields.Add(new TableFieldInfo("Tmin", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)Int16.MaxValue);

                        args.Fields.Add(new TableFieldInfo("Tdt", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)Int16.MaxValue);
                    }
                    break;
                case 119017: //day
                    {
                        // The day layout repeats the hour layout field for field, except that
                        // Tрабс replaces Tрабч.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                        //
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(true))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                        args.Fields.Add(new TableFieldInfo("V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)float.MaxValue);

                        args.Fields.Add(new TableFieldInfo("G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)float.MaxValue);

                        args.Fields.Add(new TableFieldInfo("Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_инт", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)float.MaxValue);

                        args.Fields.Add(new TableFieldInfo("E", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E_инт", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)float.MaxValue);

                        args.Fields.Add(new TableFieldInfo("Tрабс", MeasureUnitTypeEnum.Second, TableFieldDataType.Int32, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new SA94Field(true))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tрабс"], "Tрабс_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                        // Unlike the other deltas, whose limit is the maximum of the raw type,
                        // Tрабс passes ZeroValue_Int32 as its limit.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабс"], "Tрабс_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);

                        args.Fields.Add(new TableFieldInfo("Tmax", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)Int16.MaxValue);

                        args.Fields.Add(new TableFieldInfo("Tmin", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)Int16.MaxValue);

                        args.Fields.Add(new TableFieldInfo("Tdt", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)Int16.MaxValue);
                    }
                    break;
                case 119018: //jurIn
                    {
                        // Journal fields are plain values with empty device types and no total or
                        // delta companions.
                        args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32, new RealDeviceDataType()));
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                        args.Fields.Add(new TableFieldInfo("НС", TableFieldDataType.Int32, new RealDeviceDataType()));
                        args.Fields.Add(new TableFieldInfo("Флаг_устр_НС", TableFieldDataType.Byte, new RealDeviceDataType()));
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs at the start of building a presented row and distributes a raw value into its
        /// "_инт" and "_итог" companions according to the archive type and the stored version; rows
        /// of other archive types are not changed here.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Rows without a table are skipped.
            if (args.Table != null)
            {
                // The selection picks fields that have a device type and natural storage, have no
                // present storage and do not end with TotalFieldPostfix; ToArray fixes the list
                // before any companion value is written.
                foreach (PresentField pField in (from f in args.Fields
                                                where f.Value.Field.StorePresent == null && f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)
                                                select f.Value).ToArray())
                {
                    // Fields without a value leave their companions untouched.
                    if (pField.Value != null)
                    {
                        // Companions are found by exact name, the field name plus "_инт" or
                        // "_итог" as defined in OnDefineTable; FirstOrDefault takes the first
                        // match.
                        PresentField result = (from f in args.Fields.Values
                                               where f.Field.Name == pField.Field.Name + "_инт"
                                               select f).FirstOrDefault();
                        PresentField result2 = (from f in args.Fields.Values
                                                where f.Field.Name == pField.Field.Name + "_итог"
                                                select f).FirstOrDefault();
                        if (args.Table.GetArchiveType() == ArchiveTypeEnum.Hour)
                        {
                            // Reads the fourth character of the stored version, so the version
                            // must be at least four characters long here; when that character is
                            // not '1', both companions are cleared.
                            if (args.EquipSettings["Version"][3] == '1')
                            {
                                // For hour rows the first character decides the target: 'M' sends
                                // the value to "_итог", anything else to "_инт". Example: a
                                // version with 'M' first and '1' fourth and raw V1 = 12.5 gives
                                // V1_итог = 12.5 and V1_инт = null.
                                if (args.EquipSettings["Version"][0] == 'M')
                                {
                                    // The companion not receiving the value is set to null, so
                                    // only one of the pair carries it.
                                    result2.Value = pField.Value;
                                    result.Value = null;
                                }
                                else
                                {
                                    result.Value = pField.Value;
                                    result2.Value = null;
                                }
                            }
                            else
                            {
                                result.Value = null;
                                result2.Value = null;
                            }
                        }
                        else if (args.Table.GetArchiveType() == ArchiveTypeEnum.Day)
                        {
                            // Day rows ignore the first character: with '1' in the fourth position
                            // the value goes to "_итог" and "_инт" is cleared.
                            if (args.EquipSettings["Version"][3] == '1')
                            {
                                result2.Value = pField.Value;
                                result.Value = null;
                            }
                            else
                            {
                                result.Value = null;
                                result2.Value = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the presented row is finished and fills an empty "_инт" companion from its
        /// "_итог" companion, using the same field selection as OnMakePresentRowBegin; unlike that
        /// hook, it reads neither the archive type nor the version.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                foreach (PresentField pField in (from f in args.Fields
                                                where f.Value.Field.StorePresent == null && f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)
                                                select f.Value).ToArray())
                {
                    if (pField.Value != null)
                    {
                        PresentField presentField = (from f in args.Fields.Values
                                                                   where f.Field.Name == pField.Field.Name + "_итог"
                                                                   select f).FirstOrDefault();
                        PresentField presentField2 = (from f in args.Fields.Values
                                                  where f.Field.Name == pField.Field.Name + "_инт"
                                                  select f).FirstOrDefault();
                        // Copies only when "_итог" has a value and "_инт" is null, so a value
                        // already in "_инт" is kept. Continuing the example, with values unchanged
                        // between the hooks, V1_итог = 12.5 and V1_инт = null end with both at
                        // 12.5; for a version without 'M' on an hour row, V1_инт already holds
                        // 12.5 and nothing changes.
                        if (presentField.Value != null && presentField2.Value == null)
                        {
                            presentField2.Value = presentField.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the unit for thermal energy fields from the version: a first character 'M' selects
        /// gigacalories, anything else megawatt-hours; other fields get null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Checks run left to right, so a field without Settings or MeasureUnitGroup returns
            // null before the group type is read; in OnDefineTable, E_инт and E_итог are the
            // fields declared with the ThermalEnergy group.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // Indexes the first character, so the version must be non-empty for thermal energy
                // fields; the 'M' test matches the one used for hour rows in
                // OnMakePresentRowBegin.
                if (equipSettings["Version"][0] == 'M')
                    return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                else
                    return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
            }
            return null;
        }
    }
}
