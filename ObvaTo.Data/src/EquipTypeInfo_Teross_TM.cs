/*
 * Describes one heat-metering device type to the framework: which links it can be reached over,
 * which settings and measured values it has, and how its hourly, daily, monthly and yearly
 * archives and its event journal are laid out. The constructor builds named measure parameters,
 * four measurement systems with four channels each, and status-word event groups. OnDefineTable,
 * OnMakePresentRowBegin and OnGetEquipEvents later look these parameters up by the same name
 * strings, so every name built here must match the one built in the constructor. Settings replies
 * fill the version and serial number, and the version check depends on the version that was read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования УВП Терос-ТМ
    /// </summary>
    public sealed class EquipTypeInfo_Teross_TM : EquipTypeInfo
    {
        #region Constructors

        /// <summary>
        /// Registers everything at construction time. Measure parameters must exist before the
        /// event groups that index MeasureParams by name. The hourly table must be defined before
        /// the daily and monthly tables that fetch it through Tables[158134].
        /// </summary>
        internal EquipTypeInfo_Teross_TM(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Teross)
        {
            // Only parameter reading and archive reading are declared; nothing else is added to
            // the capability flags.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // Each supported connection group is enabled with ConnectionTypeCaseEnum.All, and
            // every call in this block passes the same case value. Adding a link type means adding
            // one more call of the same form.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);

            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);


            //--------------------------------------------------------------------------
            // Параметры настроек
            //--------------------------------------------------------------------------
            {
                // Версия
                var ep = DefineSettings(new EquipSettingParam(158000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                    EquipSettingParamValueTypeEnum.String));
                // The version is only read from the device, never written.
                // OnProcessEquipSettingResponses stores it and OnCheckEquipSettings tests it.
                ep.ReadOnly = true;

                // Заводской номер
                DefineSettings(new EquipSettingParam(158001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            }
            //--------------------------------------------------------------------------

            SchemeSystemType = SchemeSystemTypeEnum.SO |
                SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Id tables are indexed by system number minus one, and each system's ids sit 32 above
            // the previous system's. For example, statusParams gives 158036 for system 1 and
            // 158068 for system 2.
            int[] statusParams = { 158036, 158068, 158100, 158132 };
            int[] q_Params = { 158005, 158037, 158069, 158101 };
            int[] tRaboti = { 158017, 158049, 158081, 158113 };
            // The inner arrays are indexed by channel number minus one. tParams has four entries
            // per system, so channel 4 gets a temperature. pParams, mParams and vParams have three
            // entries, and the loop reads them only for channels 1 to 3.
            int[][] tParams = { new[] { 158023, 158024, 158025, 158032 }, new[] { 158055, 158056, 158057, 158064 }, new[] { 158087, 158088, 158089, 158096 }, new[]{ 158119, 158120, 158121, 158128 } };
            int[][] pParams = { new[] { 158026, 158027, 158028 }, new[] { 158058, 158059, 158060 }, new[] { 158090, 158091, 158092 }, new[] { 158122, 158123, 158124 } };
            int[][] mParams = { new[] { 158007, 158009, 158011 }, new[] { 158039, 158041, 158043 }, new[] { 158071, 158073, 158075 }, new[] { 158103, 158105, 158107 } };
            int[][] vParams = { new[] { 158013, 158015, 158033 }, new[] { 158045, 158047, 158065 }, new[] { 158077, 158079, 158097 }, new[] { 158109, 158111, 158129 } };

            //--------------------------------------------------------------------------
            // Параметры измерений
            //--------------------------------------------------------------------------
            DefineMeasureParam(new MeasureParam("Time", 158004, CommonParamEnum.DateTime));
            // tа and Tпит are device-wide parameters with no id and no system. The tables bind
            // them to bytes in archive record 0.
            DefineMeasureParam(new MeasureParam("tа", CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam("Tпит", CommonParamEnum.TimeIdlePowerLack));


            // A single channel group is shared by all four systems. Channel numbers 1 to 4 repeat
            // within each system, and the owning msys tells the channels apart.
            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);

            // Four measurement systems. Every parameter name below ends in the system number, for
            // example Q_3, and OnDefineTable rebuilds exactly these strings with its own loop
            // variable.
            for (int i = 1; i <= 4; i++)
            {

                var msys = new MeasureSystem(i, $"ТС {i}");
                DefineMeasureSystem(msys);

                // Only Q_, Tраб_ and НС_ carry a device id taken from the tables above. The other
                // per-system totals are defined without an id and are filled only from archive
                // fields.
                DefineMeasureParam(new MeasureParam(msys, "Q_" + i, q_Params[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed)); //Q_счет, ТС
                DefineMeasureParam(new MeasureParam(msys, "Mутеч_" + i, CommonParamEnum.WeightAtLeak)); // Мутеч, ТС
                DefineMeasureParam(new MeasureParam(msys, "Mподм_" + i, CommonParamEnum.WeightConsumedRefill)); // Mподпит
                DefineMeasureParam(new MeasureParam(msys, "Tраб_" + i, tRaboti[i - 1], CommonParamGroupEnum.TimeWork)); //Tрабоч
                DefineMeasureParam(new MeasureParam(msys, "Tфотк_" + i, CommonParamGroupEnum.TimeIdleFailure)); // Tфотказ
                DefineMeasureParam(new MeasureParam(msys, "Tgmax_" + i, CommonParamGroupEnum.TimeGMoreGmax)); // TG>max
                DefineMeasureParam(new MeasureParam(msys, "Tgmin_" + i, CommonParamGroupEnum.TimeGLessGmin)); // TG<min
                DefineMeasureParam(new MeasureParam(msys, "Tdtmin_" + i, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures)); // dt<min
                // The instant status word is the only one marked with the binary status-word
                // format and the extra true flag. Its bits are described by the НС_ event group.
                DefineMeasureParam(new MeasureParam(msys, "НС_" + i, statusParams[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord)); // Status_word_instant

                // Two more status words with the same common meaning. They get their own names so
                // that separate event groups can decode them differently.
                DefineMeasureParam(new MeasureParam(msys, "Отк_все_" + i, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(msys, "Отк_осн_" + i, CommonParamEnum.StatusWord));
                // Each event group is attached to the parameter just defined, looked up by name,
                // so these calls must come after the three DefineMeasureParam calls. The group
                // names begin with the prefixes that OnGetEquipEvents tests with StartsWith.
                DefineEquipEventGroup(
                    MeasureParams["НС_" + i],
                    new EquipEventGroup("НС_" + i, BitNumberStyleEnum.BitNumber));
                DefineEquipEventGroup(
                    MeasureParams["Отк_все_" + i],
                    new EquipEventGroup("Отк_все_" + i, BitNumberStyleEnum.BitNumber));
                DefineEquipEventGroup(
                    MeasureParams["Отк_осн_" + i],
                    new EquipEventGroup("Отк_осн_" + i, BitNumberStyleEnum.BitNumber));




                // Four channels per system. Every channel accepts the same set of scheme channel
                // types, so any channel can be assigned to supply, return, hot or cold water, or
                // refill.
                for (int j = 1; j <= 4; j++)
                {
                    var ms = new MeasureChannel(mcg, j, $"Канал {j}", msys,
                        SchemeChannelTypeEnum.SO_in,
                        SchemeChannelTypeEnum.SO_out,
                        SchemeChannelTypeEnum.GVS_in,
                        SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.HVS,
                        SchemeChannelTypeEnum.STV,
                        SchemeChannelTypeEnum.Refill);
                    // The channel is registered before any parameter is attached to it.
                    DefineMeasureChannel(ms);
                    // Channels 1 to 3 get temperature, pressure, mass and volume. For i = 2 and j
                    // = 3 this gives t3_2 with id tParams[1][2] = 158057 and P3_2 with id 158060.
                    if (j <= 3)
                    {
                        DefineMeasureParam(new MeasureParam(ms, $"t{j}_{i}", tParams[i - 1][j - 1], CommonParamEnum.Temperature)); // temperature_1
                        DefineMeasureParam(new MeasureParam(ms, $"P{j}_{i}", pParams[i - 1][j - 1], CommonParamEnum.Pressure)); // pressure_1
                        DefineMeasureParam(new MeasureParam(ms, $"M{j}_{i}", mParams[i - 1][j - 1], CommonParamEnum.Weight)); // mass_1
                        DefineMeasureParam(new MeasureParam(ms, $"V{j}_{i}", vParams[i - 1][j - 1], CommonParamEnum.Volume)); // volumel_1
                    }
                    // Channel 4 gets only a temperature, t4_i. No P4_, M4_ or V4_ names exist, so
                    // OnDefineTable must not ask for them.
                    if (j == 4)
                    {
                        // t[4] первого, второго, третьего и четвертого каналов
                        DefineMeasureParam(new MeasureParam(ms, $"t{j}_{i}", tParams[i - 1][j - 1], CommonParamEnum.Temperature)); //  "t4_" + i
                    }
                }
            }
            //--------------------------------------------------------------------------
            // Таблицы
            //--------------------------------------------------------------------------

            // Часовой 
            DefineTable(new TableInfo(158134, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440), null);
            // Суточный
            DefineTable(new TableInfo(158135, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 360), Tables[158134], null);
            // Месячный
            DefineTable(new TableInfo(158136, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60), Tables[158134], null);
            // Год
            DefineTable(new TableInfo(158137, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Year, 12), null);

            // Журнал событий
            DefineTable(new TableInfo(158133, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 16384, 8), null);
        }
        #endregion

        #region EquipTypeInfo

        /// <summary>
        /// Обработка ответов на запросы опроса настроек оборудования
        /// </summary>
        /// <param name="esProcessInfo">Данные о процессе опроса настроек оборудования</param>
        /// <param name="responses">Ответы</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Every reply is parsed, but only the two setting ids are used; replies with any other
            // ParamId are ignored. Each used reply is expected to carry at least one value,
            // because Values[0] is read without a check.
            foreach (var response in responses)
            {
                var rd = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 158000:
                        // The version goes into the settings info itself, where
                        // OnGetSoftwareVersion and OnCheckEquipSettings read it back.
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 158001: // SerialNumber
                        // The serial number is kept only in TempData, not as a named setting like
                        // the version.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Получить текущую версию ПО
        /// </summary>
        /// <param name="equipSettingsInfo">Информация о настройках</param>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns whatever OnProcessEquipSettingResponses stored; no further formatting is
            // applied.
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Sets the NoVersion flag when the version cannot be placed in a version group, and
        /// otherwise reports Ok. No other setting is checked for either check reason.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // A version that was never read, or that GetVersionParts cannot split, gives group -1
            // and therefore NoVersion.
            var versionGroup = OnGetVersionGroup(equipSettings.Version);
            if (versionGroup == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        /// <summary>
        /// Only one version group exists. Any version that GetVersionParts accepts with the
        /// arguments 2 and 2 maps to group 0, and anything else maps to -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            var vp = GetVersionParts(version, 2, 2);
            if (vp != null)
                return 0;

            return -1;
        }

        /// <summary>
        /// Обработка события определения таблицы оборудования
        /// </summary>
        /// <param name="args">Параметры события</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Tables are chosen by ParamId, and ids not listed below get no fields.
            var paramId = args.Table.ParamId;

            switch (paramId)
            {
                case 158134: //Часовой
                case 158135: //Суточный
                case 158136: //Месячный
                    // Hourly, daily and monthly records share one layout. In the device data type,
                    // the second argument is the field's size in bytes. The third argument steps
                    // by the size of the preceding field, and the fourth picks the archive record.
                    // Record 0 holds a 6-byte time, tа at 6 and Tпит at 24.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 6, 0, 0)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["tа"], "tа", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 6, 0))); //"tа"
                    // Tпит is stored through DefineMakeDelta rather than added as a plain field.
                    // The same 2000000000 argument is passed to every delta field in this branch.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 24, 0)), 2000000000);


                    // Per system j, temperatures, pressures and the all-faults word come from
                    // record 1+(j-1)*2, and the accumulated values come from record 2+(j-1)*2. For
                    // j = 3 that means records 5 and 6, so the four systems use records 1 to 8.
                    for (int j = 1; j <= 4; j++)
                    {
                        // The names are built from the same prefixes and system number as in the
                        // constructor. A mismatch fails the MeasureParams lookup.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + j], "t1_" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 0, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + j], "t2_" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 4, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + j], "t3_" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 8, 1 + (j - 1) * 2)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + j], "P1_" + j, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 12, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + j], "P2_" + j, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 16, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + j], "P3_" + j, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 20, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t4_" + j], "t4_" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 24, 1 + (j - 1) * 2))); //"t4_"

                        // The all-faults status is a 10-byte field at position 28, right after the
                        // 4-byte t4 at 24. It is registered as an event pair, not as a plain
                        // field.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Отк_все_" + j], "Отк_все_" + j, new TableFieldDataType(typeof(byte[]), 10), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 10, 28, 1 + (j - 1) * 2)));


                        // In the second record of each system, floats run at 0, 4, 8, 12 and 16.
                        // They are followed by the 1-byte main-fault status at 20, so the next
                        // float, Q_, starts at 21 and not 24.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1_" + j], "M1_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 0, 2 + (j - 1) * 2)), 2000000000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_" + j], "M2_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 4, 2 + (j - 1) * 2)), 2000000000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3_" + j], "M3_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 8, 2 + (j - 1) * 2)), 2000000000);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_" + j], "V1_" + j, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 12, 2 + (j - 1) * 2)), 2000000000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_" + j], "V2_" + j, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 16, 2 + (j - 1) * 2)), 2000000000);

                        // The main-fault status is a single byte, which matches the one-byte range
                        // that OnGetEquipEvents decodes for the Отк_осн_ groups.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Отк_осн_" + j], "Отк_осн_" + j, TableFieldDataType.Byte, RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte), 1, 20, 2 + (j - 1) * 2)));

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_" + j], "Q_" + j, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 21, 2 + (j - 1) * 2)), 2000000000);

                        // V3_ sits at 25, after Q_ at 21. Every remaining float continues in
                        // 4-byte steps up to Mподм_ at 53.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_" + j], "V3_" + j, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 25, 2 + (j - 1) * 2)), 2000000000);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_" + j], "Tраб_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 29, 2 + (j - 1) * 2)), 2000000000); //"Tраб_"

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tфотк_" + j], "Tфотк_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 33, 2 + (j - 1) * 2)), 2000000000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdtmin_" + j], "Tdtmin_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 37, 2 + (j - 1) * 2)), 2000000000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tgmax_" + j], "Tgmax_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 41, 2 + (j - 1) * 2)), 2000000000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tgmin_" + j], "Tgmin_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 45, 2 + (j - 1) * 2)), 2000000000);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mутеч_" + j], "Mутеч_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 49, 2 + (j - 1) * 2)), 2000000000); //"Mутеч_"

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mподм_" + j], "Mподм_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 53, 2 + (j - 1) * 2)), 2000000000); //"Mподм_"
                    }
                    // The year branch below repeats the same positions and records. The only
                    // difference is that DefineMakeTotal replaces DefineMakeDelta, and no numeric
                    // argument is passed.
                    break;
                case 158137: //Годовой
                    // The yearly table is defined without a reference to the hourly table, and its
                    // accumulated values are registered as totals rather than deltas.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 6, 0, 0)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["tа"], "tа", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 6, 0))); //"tа"
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 24, 0)));

                    for (int j = 1; j <= 4; j++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + j], "t1_" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 0, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + j], "t2_" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 4, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + j], "t3_" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 8, 1 + (j - 1) * 2)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + j], "P1_" + j, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 12, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + j], "P2_" + j, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 16, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + j], "P3_" + j, MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 20, 1 + (j - 1) * 2)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t4_" + j], "t4_" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 24, 1 + (j - 1) * 2)));

                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Отк_все_" + j], "Отк_все_" + j, new TableFieldDataType(typeof(byte[]), 10), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 10, 28, 1 + (j - 1) * 2)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + j], "M1_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 0, 2 + (j - 1) * 2)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + j], "M2_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 4, 2 + (j - 1) * 2)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + j], "M3_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 8, 2 + (j - 1) * 2)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_" + j], "V1_" + j, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 12, 2 + (j - 1) * 2)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_" + j], "V2_" + j, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 16, 2 + (j - 1) * 2)));

                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Отк_осн_" + j], "Отк_осн_" + j, TableFieldDataType.Byte, RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte), 1, 20, 2 + (j - 1) * 2)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_" + j], "Q_" + j, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 21, 2 + (j - 1) * 2)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_" + j], "V3_" + j, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 25, 2 + (j - 1) * 2)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_" + j], "Tраб_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 29, 2 + (j - 1) * 2)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tфотк_" + j], "Tфотк_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 33, 2 + (j - 1) * 2)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdtmin_" + j], "Tdtmin_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 37, 2 + (j - 1) * 2)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tgmax_" + j], "Tgmax_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 41, 2 + (j - 1) * 2)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tgmin_" + j], "Tgmin_" + j, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 45, 2 + (j - 1) * 2)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mутеч_" + j], "Mутеч_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 49, 2 + (j - 1) * 2)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mподм_" + j], "Mподм_" + j, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, 53, 2 + (j - 1) * 2)));
                    }
                    break;
                // Journal rows have an index, a time, an object number and an event code. No
                // device data type is given for any of them.
                case 158133: //Журнал событий
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Номер_объекта", TableFieldDataType.Byte));
                    args.Fields.Add(new TableFieldInfo("Код_события", TableFieldDataType.Byte));
                    break;
            }


        }

        /// <summary>
        /// Начало обработки события создания строки таблицы оборудования из параметров измерений
        /// </summary>
        /// <param name="args">Параметры события</param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Runs only when contract time information is present; without it, the integrators
            // keep their running values.
            if (args.TableContractTimeInfo != null)
            {
                // Builds a year-spanning stamp from the row key's time, so the row's year can be
                // compared with the start of the present window.
                var at = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Year], args.RowPresent.Key.TimeStamp);
                // When both moments resolve to the same contract start time, the row begins a new
                // contract year. Every MakeDelta integrator's running total is then zeroed.
                // MakeTotal integrators are left untouched.
                if (args.TableContractTimeInfo.ContractStartToContractStartTime(args.TimeStampPresentStart) ==
                    args.TableContractTimeInfo.ContractStartToContractStartTime(at))
                {
                    foreach (var integrator in args.Integrators.Where(c => c.Integrator.Type == TableIntegratorTypeEnum.MakeDelta))
                        integrator.TotalValue = 0d;
                }
            }
        }

        /// <summary>
        /// Проверка корректности сетевого адреса
        /// </summary>
        /// <param name="busAddress">Сетевой адрес</param>
        /// <returns>true, если верно; иначе - false</returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Accepts 0 through 99999999 inclusive. Negative values and anything of nine or more
            // digits are rejected.
            return (0 <= busAddress && busAddress <= 99999999);
        }

        /// <summary>
        /// Проверка корректности сетевого адреса
        /// </summary>
        /// <param name="busAddress">Сетевой адрес</param>
        /// <returns>true, если верно; иначе - false</returns>
        public override bool ValidateBusAddress(string busAddress)
        {
            // A null, empty or non-numeric string fails int.TryParse and returns false before the
            // range check runs. For example, "00000012" parses to 12 and passes.
            int v;
            return int.TryParse(busAddress, out v) && ValidateBusAddress(v);
        }

        /// <summary>
        /// Получить тип временной метки записей в таблице
        /// </summary>
        /// <param name="tableInfo">Информация о таблице</param>
        /// <returns>Тип временной метки записей в таблице</returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table, including the event journal, reports row times as the end of the
            // interval, whatever the tableInfo argument holds.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Chooses the bit meanings by the group name prefix set in the constructor. НС_ is tested
        /// first, and a group that matches no prefix gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The instant status word uses bytes 0, 2, 3, 4 and 5, and byte 1 is left undefined.
            // For example, "dt больше максимума" is GetNumBit(3, 2) = 26.
            if (args.EquipEventGroup.Name.StartsWith("НС_"))
            {
                args.DefineEquipEvent(GetNumBit(0, 0), "Отключение питания");
                args.DefineEquipEvent(GetNumBit(0, 1), "Функциональный отказ");
                args.DefineEquipEvent(GetNumBit(0, 2), "dt меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 3), "G1 меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 4), "G1 больше максимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 5), "G2(G3) меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 6), "G2(G3) больше максимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 7), "Отключение счета");

                args.DefineEquipEvent(GetNumBit(2, 0), "Был перезапуск программы в течение последнего часа");
                args.DefineEquipEvent(GetNumBit(2, 1), "Был функциональный отказ в течении последнего часа");
                args.DefineEquipEvent(GetNumBit(2, 2), "dt меньше минимума (переход на договорное значение)");
                args.DefineEquipEvent(GetNumBit(2, 3), "G1 меньше минимума (переход на договорное значение)");
                args.DefineEquipEvent(GetNumBit(2, 4), "G1 больше максимума (переход на договорное значение)");
                args.DefineEquipEvent(GetNumBit(2, 5), "G2 меньше минимума (переход на договорное значение)");
                args.DefineEquipEvent(GetNumBit(2, 6), "G2 больше максимума (переход на договорное значение)");
                args.DefineEquipEvent(GetNumBit(2, 7), "Был останов счета в течение последнего часа");

                args.DefineEquipEvent(GetNumBit(3, 0), "G3 меньше минимума");
                args.DefineEquipEvent(GetNumBit(3, 1), "G3 больше максимума");
                args.DefineEquipEvent(GetNumBit(3, 2), "dt больше максимума");
                args.DefineEquipEvent(GetNumBit(3, 3), "t1 меньше минимума");
                args.DefineEquipEvent(GetNumBit(3, 4), "t2 меньше минимума");
                args.DefineEquipEvent(GetNumBit(3, 5), "t3 меньше минимума");
                args.DefineEquipEvent(GetNumBit(3, 6), "t4 меньше минимума");
                args.DefineEquipEvent(GetNumBit(3, 7), "t1 больше максимума");

                args.DefineEquipEvent(GetNumBit(4, 0), "t2 больше максимума");
                args.DefineEquipEvent(GetNumBit(4, 1), "t3 больше максимума");
                args.DefineEquipEvent(GetNumBit(4, 2), "t4 больше максимума");
                args.DefineEquipEvent(GetNumBit(4, 3), "Р1 меньше минимума");
                args.DefineEquipEvent(GetNumBit(4, 4), "Р2 меньше минимума");
                args.DefineEquipEvent(GetNumBit(4, 5), "Р3 меньше минимума");
                args.DefineEquipEvent(GetNumBit(4, 6), "Р1 больше максимума");
                args.DefineEquipEvent(GetNumBit(4, 7), "Р2 больше максимума");

                args.DefineEquipEvent(GetNumBit(5, 0), "Р3 больше максимума");
                args.DefineEquipEvent(GetNumBit(5, 1), "t1 договорное");
                args.DefineEquipEvent(GetNumBit(5, 2), "t2 договорное");
                args.DefineEquipEvent(GetNumBit(5, 3), "t3 договорное");
                args.DefineEquipEvent(GetNumBit(5, 4), "t4 договорное");
                args.DefineEquipEvent(GetNumBit(5, 5), "G3 меньше минимума (нет перехода на договорное значение)");
                args.DefineEquipEvent(GetNumBit(5, 6), "G3 больше максимума (нет перехода на договорное значение)");
                args.DefineEquipEvent(GetNumBit(5, 7), "W<0");
            }
            else
            if (args.EquipEventGroup.Name.StartsWith("Отк_все_"))
            {
                args.DefineEquipEvent(GetNumBit(0, 0), "Отключение питания");
                args.DefineEquipEvent(GetNumBit(0, 1), "Функциональный отказ");
                args.DefineEquipEvent(GetNumBit(0, 2), "dt меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 3), "G1 меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 4), "G1 больше максимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 5), "G2(G3) меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 6), "G2(G3) больше максимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 7), "Отключение счета");

                args.DefineEquipEvent(GetNumBit(1, 0), "Флаг отказов давления");
                args.DefineEquipEvent(GetNumBit(1, 1), "Флаг пустой трубы");
                args.DefineEquipEvent(GetNumBit(1, 2), "Флаг изменения импульсного входа");
                args.DefineEquipEvent(GetNumBit(1, 3), "Флаг изменения импульсного входа");
            }
            else
            if (args.EquipEventGroup.Name.StartsWith("Отк_осн_"))
            {
                args.DefineEquipEvent(GetNumBit(0, 0), "Отключение питания");
                args.DefineEquipEvent(GetNumBit(0, 1), "Функциональный отказ");
                args.DefineEquipEvent(GetNumBit(0, 2), "dt меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 3), "G1 меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 4), "G1 больше максимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 5), "G2(G3) меньше минимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 6), "G2(G3) больше максимума (останов счета)");
                args.DefineEquipEvent(GetNumBit(0, 7), "Отключение счета");
            }
        }
        /// <summary>
        /// Turns a byte index and a bit index within that byte into one running bit number,
        /// counting 8 bits per byte: byte 2, bit 5 gives 21. The callers pass bit indices 0 to 7
        /// only.
        /// </summary>
        private int GetNumBit(int numByte, int numBit)
        {
            return numByte * 8 + numBit;
        }
        #endregion
    }
}
