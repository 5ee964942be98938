/*
 * Describes one meter type to the framework by overriding hooks of EquipTypeInfo_SA_94_Base. The
 * constructor registers the device settings, one measurement system "ТС" with three channels and
 * their parameters, and three readable tables. OnProcessEquipSettingResponses fills the version
 * and serial number from device replies. OnDefineTable builds each table's field list.
 * OnMakePresentRowBegin and OnMakePresentRowEnd then route raw counter values into paired "_инт"
 * and "_итог" columns. The version string stored by the settings step selects that routing and, in
 * GetTableFieldSettings, the thermal energy unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация об оборудовании: "Спектр-ТС4-СА94-2М"
    /// </summary>
    public class EquipTypeInfo_SA_94_2M : EquipTypeInfo_SA_94_Base
    {
        #region Конструктор

        /// <summary>
        /// Registration runs in a fixed order: settings, then parameters, systems and channels,
        /// then tables. The parameter names given here ("Q1", "T3", "Tраб" and so on) are the keys
        /// OnDefineTable later reads through MeasureParams[...], so renaming a parameter here means
        /// changing the matching lookup there too.
        /// </summary>
        public EquipTypeInfo_SA_94_2M(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Настройки оборудования

            DefineEquipSettings();

            #endregion

            #region Параметры, измеряемые прибором

            #region Параметры, общие для всех систем

            // Only Time carries a device id here. The three working-time parameters share
            // CommonParamEnum.TimeWork. Tраб is used by both archive tables, Tрабч only by the
            // hourly one and Tрабс only by the daily one.
            DefineMeasureParam(new MeasureParam("Time", 119511, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("Tраб", CommonParamEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("Tрабч", CommonParamEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("Tрабс", CommonParamEnum.TimeWork));

            #region Источник ТС

            // System number 1 is the single measurement system. The system-level parameters below
            // and all three channels are attached to it.
            var mSystemTS = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(mSystemTS);

            // P, Tdt and E are bound to device ids, while Tmax and Tmin get only a parameter
            // group.
            DefineMeasureParam(new MeasureParam(mSystemTS, "P", 119507));
            DefineMeasureParam(new MeasureParam(mSystemTS, "Tmax", CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(mSystemTS, "Tmin", CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(mSystemTS, "Tdt", 119506, CommonParamGroupEnum.DifferenceOfTemperatures));
            DefineMeasureParam(new MeasureParam(mSystemTS, "E", 119508, CommonParamGroupEnum.ThermalEnergyConsumed));

            #region Группа измерительных каналов

            // A single group holds all three channels, the two from the loop and channel 3.
            var mGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mGroup);

            // These arrays are read with index i - 1 while i runs from 1 to 2, so each needs at
            // least two ids. Index 0 belongs to channel 1 and index 1 to channel 2.
            int[] Q = new int[] { 119501, 119502 }; // Объемный расход в каждом из подающих трубопроводов.
            int[] V = new int[] { 119509, 119510 }; // Объем теплоносителя, прошедшего в каждом из подающих трубопроводов за интервал усреднения.
            int[] t = new int[] { 119503, 119504 }; // Температура теплоносителя в каждом из подающих и обратных трубопроводах.
            int[] p = new int[] { 119513, 119514 }; // Давление теплоносителя в каждом из подающих и обратных трубопроводах.

            #region Измерительные каналы СО

            // Each pass creates one channel and five parameters whose names end in the channel
            // number. For example, i = 2 gives "Q2" with id 119502, "V2" with 119510, "p2" with
            // 119514 and "T2" with 119504.
            for (int i = 1; i <= 2; i++)
            {
                // Channels 1 and 2 accept the same eight scheme channel types as channel 3.
                MeasureChannel mChannel = new MeasureChannel(mGroup, i, string.Format("Канал {0}", i), mSystemTS,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV);

                DefineMeasureChannel(mChannel);

                DefineMeasureParam(new MeasureParam(mChannel, "Q" + i.ToString(), Q[i - 1], CommonParamEnum.ExpenseVolume));
                // G is the only per-channel parameter defined without a device id. Its values come
                // only through the G1/G2 table fields and their companions.
                DefineMeasureParam(new MeasureParam(mChannel, "G" + i.ToString(), CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mChannel, "V" + i.ToString(), V[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mChannel, "p" + i.ToString(), p[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mChannel, "T" + i.ToString(), t[i - 1], CommonParamEnum.Temperature));
            }

            #endregion

            #region Измерительные каналы ВС

            {
                // Channel 3 is numbered by hand to follow the loop's 1 and 2, and it carries only
                // the temperature T3.
                MeasureChannel mChannel = new MeasureChannel(mGroup, 3, string.Format("Канал 3"), mSystemTS,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV);

                DefineMeasureChannel(mChannel);

                DefineMeasureParam(new MeasureParam(mChannel, "T3", 119505, CommonParamEnum.Temperature));
            }

            #endregion

            #endregion

            #endregion

            #endregion

            #endregion

            #region Описание запросов

            #region Часовые данные

            // This is the hourly archive, keyed by time. Its fields are built in the 119516 case
            // of OnDefineTable, and its ArchiveTypeEnum.Hour selects the hourly branch in
            // OnMakePresentRowBegin.
            DefineTable(new TableInfo(119516, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048), null, null);

            #endregion

            #region Суточные данные

            // This is the daily archive, keyed by time. Its fields are built in the 119517 case,
            // and ArchiveTypeEnum.Day selects the daily branch of the row routing.
            DefineTable(new TableInfo(119517, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2048), null, null);

            #endregion

            #region Журнал

            // The journal is keyed by index and has archive type None. OnMakePresentRowBegin's
            // branches test only for Hour and Day, so journal rows never have companion columns
            // set there.
            DefineTable(new TableInfo(119518, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);

            #endregion

            #endregion
        }

        #region Define

        #region EquipSettings

        private void DefineEquipSettings()
        {
            // The string read under this id is stored as EquipSettingsInfo["Version"]. Its first
            // and fourth characters later choose the column routing and the energy unit.
            DefineSettings(new EquipSettingParam(119515, EquipSettingParamPurposeEnum.All, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            // The serial number goes only into TempData, not into the settings fields, as
            // OnProcessEquipSettingResponses shows.
            DefineSettings(new EquipSettingParam(119500, EquipSettingParamPurposeEnum.All, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
        }

        #endregion

        #endregion

        #endregion

        #region Protected methods

        #region Настройки оборудования

        /// <summary>
        /// This version grouping has only two outcomes. A blank version gives -1, and every other
        /// string, whatever its content, falls into group 0.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (version.IsNullOrWhiteSpace())
            {
                return -1;
            }

            return 0;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts at Ok and problems are OR-ed in as flags. NoVersion is the only
            // condition this type checks.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            #region NoVersion

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            #endregion

            return result;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each reply is dispatched on its ParamId, and ids other than the two settings ids are
            // skipped. Both cases take only the first value of the parsed response.
            foreach (RequestDef r in responses)
            {
                ResponseData response = ResponseData.Parse(r);

                switch (r.ParamId)
                {
                    case 119515: // Версия прибора
                        // The version is written into the settings themselves.
                        // OnMakePresentRowBegin and GetTableFieldSettings index its characters, so
                        // it must be present before archive rows are handled.
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;

                    case 119500: // Заводской номер прибора
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;

                }
            }
        }

        #endregion

        #region Таблицы

        #region OnDefineTable

        /// <summary>
        /// Fills args.Fields according to the table id. An id not listed here adds no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 119516: // Часовые данные

                    // The time column uses a default RealDeviceDataType, with no byte size or
                    // SA94Field given, unlike the numeric fields.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));

                    // Instantaneous fields read a 4-byte Single from the device and store it as
                    // Double with a unit. SA94Field(true) is set on the temperatures, the Int16
                    // fields and the daily Int32 field; all other fields here use false.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    // Raw counter pattern: the device Single is kept in the natural store only,
                    // with no present type. The next two calls add the "V1_инт" total and
                    // "V1_итог" delta columns bound to the same parameter. Those names must be
                    // exactly the raw name plus the suffix, because the row hooks find companions
                    // by that concatenation.
                    args.Fields.Add(new TableFieldInfo("V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    // The last argument follows the raw field's type. It is float.MaxValue for
                    // Single fields, Int16.MaxValue for the Int16 fields, and ZeroValue_Int32 for
                    // the daily Int32 Tрабс.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_инт", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    // E is declared without a unit, and its two companions use the ThermalEnergy
                    // unit group instead. The concrete unit is then chosen from the version in
                    // GetTableFieldSettings.
                    args.Fields.Add(new TableFieldInfo("E", TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E_инт", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    // From here on the hourly counters are 2-byte Int16 values in seconds, while
                    // their companion columns are still Double.
                    args.Fields.Add(new TableFieldInfo("Tрабч", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tрабч"], "Tрабч_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабч"], "Tрабч_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), Int16.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tmax", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), Int16.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tmin", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), Int16.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tdt", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), Int16.MaxValue);

                    break;

                case 119517: // Суточные данные

                    // The daily table repeats the hourly layout field for field, except that the
                    // 4-byte Int32 Tрабс replaces the 2-byte Int16 Tрабч.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.Fields.Add(new TableFieldInfo("V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2_инт", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2_инт", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_инт", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    args.Fields.Add(new TableFieldInfo("E", TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E_инт", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), float.MaxValue);

                    // This is the only Int32 field. It is 4 bytes on the device, and its delta
                    // companion takes ZeroValue_Int32 where the other counters take a MaxValue.
                    args.Fields.Add(new TableFieldInfo("Tрабс", MeasureUnitTypeEnum.Second, TableFieldDataType.Int32, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int32), 4, new SA94Field(true))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tрабс"], "Tрабс_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабс"], "Tрабс_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);

                    args.Fields.Add(new TableFieldInfo("Tmax", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), Int16.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tmin", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), Int16.MaxValue);

                    args.Fields.Add(new TableFieldInfo("Tdt", MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_инт", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double), Int16.MaxValue);

                    break;

                case 119518: // Журнал

                    #region Количество полей

                    // Journal rows have four fields, all with a default RealDeviceDataType and
                    // none with "_инт" or "_итог" companions.
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("НС", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Флаг_устр_НС", TableFieldDataType.Byte, new RealDeviceDataType()));

                    #endregion

                    break;

            }
        }

        #endregion

        // Дополнительные настройки полей BD
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // При получении архивных данных, данные сохраняются в ячейках итог или интегратор

            if (args.Table != null)
            {
                // The filter selects fields with a device type and a natural store but no present
                // store, excluding names that end in TotalFieldPostfix. Each selected field with a
                // non-null value has its raw value moved into its companion columns according to
                // archive type and version.
                foreach (var field in args.Fields.Where(f => f.Value.Field.StorePresent == null && f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null && f.Value.Field.Name.EndsWith(TotalFieldPostfix) == false).Select(f => f.Value))
                {
                    if (field.Value != null)
                    {
                        // Companions are found by name, for example "V1" leads to "V1_инт" and
                        // "V1_итог". Both results are dereferenced without a null check, so every
                        // field that passes the filter must have both companions defined in
                        // OnDefineTable.
                        var fieldSum = args.Fields.Values.FirstOrDefault(f => f.Field.Name == (field.Field.Name + "_инт"));
                        var fieldDelta = args.Fields.Values.FirstOrDefault(f => f.Field.Name == (field.Field.Name + "_итог"));

                        // Hourly rows: when the fourth version character is '1', an 'M' first
                        // character sends the value to "_итог" and every other first character
                        // sends it to "_инт". When the fourth character is anything else, both
                        // companions are cleared. Example: V1 = 12.5 with 'M' first and '1' fourth
                        // gives V1_итог = 12.5 and V1_инт = null.
                        if (args.Table.GetArchiveType() == ArchiveTypeEnum.Hour)
                        {
                            // Indexing at [3] requires a version of at least four characters.
                            // OnGetVersionGroup accepts any non-blank string, so a shorter version
                            // passes the settings check but fails here.
                            if (args.EquipSettings["Version"][3] == '1')
                            {
                                if (args.EquipSettings["Version"][0] == 'M')
                                {
                                    fieldDelta.Value = field.Value;
                                    fieldSum.Value = null;
                                }
                                else
                                {
                                    fieldSum.Value = field.Value;
                                    fieldDelta.Value = null;
                                }
                            }
                            else
                            {
                                fieldSum.Value = null;
                                fieldDelta.Value = null;
                            }
                        }
                        else if (args.Table.GetArchiveType() == ArchiveTypeEnum.Day)
                        {
                            // Daily rows ignore the first version character. A '1' in the fourth
                            // position always sends the value to "_итог"; otherwise both
                            // companions are cleared.
                            if (args.EquipSettings["Version"][3] == '1')
                            {
                                fieldDelta.Value = field.Value;
                                fieldSum.Value = null;
                            }
                            else
                            {
                                fieldSum.Value = null;
                                fieldDelta.Value = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same field filter as OnMakePresentRowBegin, and the two must stay identical so
        /// they touch the same set of raw fields. Each raw field with a value is checked, and the
        /// delta is copied into an empty total.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            // При получении архивных данных, данные сохраняются в ячейках итог или интегратор

            if (args.Table != null)
            {
                var items = args.Fields.Where(f => f.Value.Field.StorePresent == null && f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null && f.Value.Field.Name.EndsWith(TotalFieldPostfix) == false).Select(f => f.Value);

                foreach (var field in items)
                {
                    if (field.Value != null)
                    {
                        var fieldSum = args.Fields.Values.FirstOrDefault(f => f.Field.Name == (field.Field.Name + "_инт"));
                        var fieldDelta = args.Fields.Values.FirstOrDefault(f => f.Field.Name == (field.Field.Name + "_итог"));
                        // The copy happens only when "_итог" holds a value and "_инт" is empty.
                        // Continuing the hourly 'M' example, V1_инт becomes 12.5 as well, so both
                        // columns end up equal, provided nothing changes them between the two
                        // hooks. A non-'M' hourly row keeps only V1_инт, because V1_итог is null.
                        if (fieldDelta.Value != null && fieldSum.Value == null)
                        {
                            fieldSum.Value = fieldDelta.Value;
                        }
                    }
                }
            }
        }

        #endregion

        #region Описание настроек полей

        /// <summary>
        /// Получить настройки поля таблицы заданного прибора
        /// </summary>
        /// <param name="tableField">Информация о поле таблицы</param>
        /// <param name="equipSettings">Настройки оборудования</param>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Only fields whose settings carry the ThermalEnergy unit group get a unit here, and
            // the E companions are declared with that group. An 'M' first version character
            // selects GigaCalorie, any other selects MegaWattHour. Every other field returns null.
            // The version must be non-empty, because character 0 is read unconditionally.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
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

        #endregion

        #endregion
    }
}
