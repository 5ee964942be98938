/*
 * Describes one metering device type to the equipment framework: its Modbus protocol, the
 * connection groups it accepts, its settings list, and the layouts of its hourly and daily archive
 * tables. DefineEquipSettings declares each setting's parameter ID and value list.
 * OnProcessEquipSettingResponses stores the device's answers under the matching keys, and
 * OnCheckEquipSettings and OnGetVersionGroup validate what was stored. GetTableFieldSettings and
 * OnMakePresentRowBegin read the same keys back to choose display units and to derive values. The
 * archive tables carry raw GV readings per channel, which OnMakePresentRowBegin turns into G
 * (weight) or V (volume) values depending on the consumption-unit setting, and OnGetEquipEvents
 * supplies the texts for the error and control fields.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;
using System.Linq;

namespace ObvaTo.Data
{

    /// <summary>
    /// The settings keys ("Version", "MeasurementUnitOfHeat", "MeasurementUnitOfConsumption",
    /// "MeasuringScheme", "UnitCode1" to "UnitCode4") are shared as plain strings across several
    /// methods below, so renaming one means changing every place that reads or writes it.
    /// </summary>
    public class EquipTypeInfo_TMK_N1 : EquipTypeInfo
    {

        /// <summary>
        /// Passes the Custom category to the base and then fills in the device description;
        /// DefineEquipSettings runs here, so the setting definitions exist as soon as the object is
        /// built.
        /// </summary>
        public EquipTypeInfo_TMK_N1(EquipTypeInfoSettings settings) :
            base(settings, EquipTypeCategoryEnum.Custom)
        {

            // Both flags are combined, so the type offers current parameters as well as archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            //Файл драйвера
            DriverFileName = string.Empty;

            //Адрес на шине по умолчанию
            DefaultBusAddress = 1;

            //Протоколы опроса
            DefineProtocol(0, "Modbus");

            //Каналы связи
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            // Every connection group is registered with ConnectionTypeCaseEnum.All, so no group is
            // limited to a subset of its connection types.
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

            //Настройки
            DefineEquipSettings();

            // The flags are OR'd together, so this one type can serve any of these six system
            // kinds in a scheme.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
        }


        /// <summary>
        /// The tableInfo argument is not inspected, so the hourly and the daily archive both get
        /// end-of-interval row times.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            //тип времени является "Время конца интервала"
            return TableRowTimeTypeEnum.EndOfInterval;
        }


        /// <summary>
        /// Registers each setting with its parameter ID, key, caption and, for list settings, the
        /// allowed keys and labels. The IDs here must match the cases in
        /// OnProcessEquipSettingResponses, or answers for a setting are silently dropped.
        /// </summary>
        private void DefineEquipSettings()
        {
            // One variable is reused: each DefineSettings call returns the setting just
            // registered, and its values list is then filled before the next call replaces it.
            EquipSettingParam eqSetting = null;

            //Версия
            eqSetting = DefineSettings(new EquipSettingParam(114000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // Keys "0" to "7" all share one label. OnGetVersionGroup accepts exactly these eight
            // keys, so adding a key here also needs a matching check there.
            eqSetting.values.Add("0", "ТМК-Н1");
            eqSetting.values.Add("1", "ТМК-Н1");
            eqSetting.values.Add("2", "ТМК-Н1");
            eqSetting.values.Add("3", "ТМК-Н1");
            eqSetting.values.Add("4", "ТМК-Н1");
            eqSetting.values.Add("5", "ТМК-Н1");
            eqSetting.values.Add("6", "ТМК-Н1");
            eqSetting.values.Add("7", "ТМК-Н1");

            //Серийный номер
            eqSetting = DefineSettings(new EquipSettingParam(114019, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            //Единица измерения тепла
            eqSetting = DefineSettings(new EquipSettingParam(114002, EquipSettingParamPurposeEnum.All, null, "MeasurementUnitOfHeat", "Единица измерения тепла", EquipSettingParamValueTypeEnum.List));
            // Key "0" and key "1" are read back as the integers 0 and 1 by GetTableFieldSettings
            // to pick GigaJoule or GigaCalorie for thermal-energy fields.
            eqSetting.values.Add("0", "ГДж (ГДж/ч)");
            eqSetting.values.Add("1", "Гкал (Гкал/ч)");

            //Единица измерения расхода
            eqSetting = DefineSettings(new EquipSettingParam(114003, EquipSettingParamPurposeEnum.All, null, "MeasurementUnitOfConsumption", "Единица измерения расхода", EquipSettingParamValueTypeEnum.List));
            // OnMakePresentRowBegin compares this setting with the string "0" to choose the weight
            // path. Any other value, including "1" or a missing setting, takes the volume path.
            eqSetting.values.Add("0", "т (т/ч)");
            eqSetting.values.Add("1", "м3 (м3/ч)");

            //Схема измерения
            eqSetting = DefineSettings(new EquipSettingParam(114021, EquipSettingParamPurposeEnum.All, null, "MeasuringScheme", "Схема измерения", EquipSettingParamValueTypeEnum.List));
            // Keys run from "1" to "32" because OnProcessEquipSettingResponses adds one to the
            // device's answer. A raw 0 is stored as "1" and a raw 31 as "32".
            for (int i = 1; i <= 32; i++)
            {
                eqSetting.values.Add(i.ToString(), i.ToString());
            }

            //Цена импульса
            int[] p = new int[4] { 114015, 114016, 114017, 114018 };
            // Pairs each channel number with its parameter ID through p[i - 1]. For example, i = 1
            // gives ID 114015 and key "UnitCode1", and i = 4 gives 114018 and "UnitCode4".
            for (int i = 1; i <= 4; i++)
            {
                eqSetting = DefineSettings(new EquipSettingParam(p[i - 1], EquipSettingParamPurposeEnum.All, null, "UnitCode" + i, "Цена импульса " + i, EquipSettingParamValueTypeEnum.List));
                // These three keys are the only ones GetConsumptionBySetting turns into a factor,
                // so a new key added here also needs a case there.
                eqSetting.values.Add("0", "0.001 м3/имп");
                eqSetting.values.Add("1", "0.01 м3/имп");
                eqSetting.values.Add("2", "0.1 м3/имп");
            }
        }

        /// <summary>
        /// Converts a stored pulse-price key into the factor used by OnMakePresentRowBegin: "0"
        /// gives 0.001, "1" gives 0.01 and "2" gives 0.1.
        /// </summary>
        private double GetConsumptionBySetting(string cons)
        {
            switch (cons)
            {
                case "0": return 0.001;
                case "1": return 0.01;
                case "2": return 0.1;
                // Any other input, including null when the setting was never read, returns -1. The
                // caller treats -1 as "skip this channel".
                default: return -1;
            }
        }


        /// <summary>
        /// Maps a stored version string to a parameter-set group. Only the eight list keys map to
        /// group 0, and everything else maps to -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            //текущий прибор дает один набор параметров на все версии

            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // The comparison is exact and ordinal, so values such as " 3" or "03" fall through to
            // -1.
            if (version == "0" || version == "1" || version == "2" || version == "3" || version == "4" || version == "5" || version == "6" || version == "7")
                return 0;

            // A -1 result makes OnCheckEquipSettings add NoVersion.
            return -1;
        }


        /// <summary>
        /// Builds a flag result from the stored settings. A missing version adds NoVersion, and
        /// each missing required key adds NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts as Ok and problems are OR'd in, so several problems add up to one
            // combined value rather than the first one found.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            //версия
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            //Единица измерения тепла
            if (equipSettings["MeasurementUnitOfHeat"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            //Единица измерения расхода
            if (equipSettings["MeasurementUnitOfConsumption"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            //Схема измерения
            if (equipSettings["MeasuringScheme"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            //Цена импульса
            for (int i = 1; i <= 3; i++)
                if (equipSettings["UnitCode" + i] == null) result |= EquipSettingsCheckResultEnum.NoSettings;
            
            // Returns Ok only when none of the checks above added a flag.
            return result;
        }

        /// <summary>
        /// Stores each device answer under the settings key that belongs to its parameter ID. Only
        /// the first parsed value of each answer is used, and responses whose ParamId has no case
        /// are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                // Each response is parsed on its own, so the order of the list does not matter.
                // The last answer for a repeated ID overwrites the earlier ones.
                ResponseData response = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    // The version is stored as the raw string; its validity is judged later by
                    // OnGetVersionGroup.
                    case 114000: esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0]; break;
                    // The serial number goes into TempData instead of the main settings, and
                    // OnCheckEquipSettings does not look at it.
                    case 114019: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0]; break;
                    case 114002: esProcessInfo.EquipSettingsInfo["MeasurementUnitOfHeat"] = response.Values[0]; break;
                    case 114003: esProcessInfo.EquipSettingsInfo["MeasurementUnitOfConsumption"] = response.Values[0]; break;
                    // The device value is shifted up by one to match the 1-based list keys. For
                    // example, an answer of "4" is stored as "5". If the answer is not an integer,
                    // nothing is stored, and OnCheckEquipSettings then reports NoSettings.
                    case 114021: int ScheemOsn; if (int.TryParse(response.Values[0], out ScheemOsn)) esProcessInfo.EquipSettingsInfo["MeasuringScheme"] = (ScheemOsn + 1).ToString(); break;
                    // Pulse-price keys are stored as received and later mapped by
                    // GetConsumptionBySetting.
                    case 114015: esProcessInfo.EquipSettingsInfo["UnitCode1"] = response.Values[0]; break;
                    case 114016: esProcessInfo.EquipSettingsInfo["UnitCode2"] = response.Values[0]; break;
                    case 114017: esProcessInfo.EquipSettingsInfo["UnitCode3"] = response.Values[0]; break;
                    case 114018: esProcessInfo.EquipSettingsInfo["UnitCode4"] = response.Values[0]; break;
                }
            }
        }


        /// <summary>
        /// Builds the field list for table 114004 (hourly) or 114005 (daily); any other table ID
        /// gets no fields from this method. Fields that carry a RealDeviceDataType read raw data. G
        /// and V fields carry none and are filled in by OnMakePresentRowBegin from the GV field of
        /// the same channel. Pressures and temperatures use a divide-by-10 conversion.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            //Архив часовой
            #region 
            if (args.Table.ParamId == 114004)
            {


                // Time is the first field of the hourly layout. In the fields that follow, each
                // RealDeviceDataType's third argument usually equals the previous one plus that
                // field's second argument, as with GV2 at 3 with 2 followed by Tраб2 at 5.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));


                //Tраб1
                //Параметр "часовые" Учетные параметры_Время работы по каналам накопленное
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Minute,
                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 1)));

                //Р1
                args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 2)));

                //GV2
                args.Fields.Add(new TableFieldInfo("GV2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, 3)));

                //G2
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                //V2
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));


                //Параметр "часовые" Учетные параметры_Время работы по каналам накопленное
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб2"], "Tраб2", MeasureUnitTypeEnum.Minute,
                                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 5)));

                //Р2
                args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 6)));

                //GV3
                args.Fields.Add(new TableFieldInfo("GV3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, 7)));

                //G3
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                //V3
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));


                //Параметр "часовые" Учетные параметры_Время работы по каналам накопленное
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб3"], "Tраб3", MeasureUnitTypeEnum.Minute,
                                                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 9)));

                //Р3
                args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 10)));

                //GV4
                args.Fields.Add(new TableFieldInfo("GV4", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, 11)));

                //G4
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                //V4
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));


                //Параметр "часовые" Учетные параметры_Время работы по каналам накопленное
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб4"], "Tраб4", MeasureUnitTypeEnum.Minute,
                                                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 13)));

                //Р4
                args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 14)));

                //Параметр "часовые" Ошибки_1к
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_1к"], "Ошибки_1к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 15)));

                //Параметр "часовые" Ошибки_2к
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_2к"], "Ошибки_2к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 16)));

                //Параметр "часовые" Ошибки_3к
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_3к"], "Ошибки_3к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 17)));

                //Параметр "часовые" Ошибки_4к
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_4к"], "Ошибки_4к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 18)));

                //t1
                args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 19)));

                //t2
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 21)));

                //t3
                args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 23)));

                //t4
                args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 25)));


                //Q1
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy,
                                                    TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 3, 27)));

                //Q3
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitGroupTypeEnum.ThermalEnergy,
                                                    TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 3, 31)));


                //Параметр "часовые" Контр_байт_1
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Контр_байт_1"], "Контр_байт_1", TableFieldDataType.UInt32,
                    new RealDeviceDataType(typeof(ushort), 1, 34)));


                // GV1 is defined last in the hourly layout, but OnMakePresentRowBegin finds fields
                // by name, so its position does not affect how G1 or V1 are computed.
                args.Fields.Add(new TableFieldInfo("GV1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, 35)));
                // G1 has no device data type; its value and settings are copied in from GV1 when
                // the unit is tons.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                //V1
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));





            }
            #endregion


            //Архив суточный
            #region
            if (args.Table.ParamId == 114005)
            {
                // The daily layout lists the channels in a different order than the hourly one and
                // uses wider second arguments for GV (5), Tраб (4) and Q (6).
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));


                //GV3
                args.Fields.Add(new TableFieldInfo("GV3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, 1)));
                                                           
                //G3
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                //V3
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));

                //P4
                args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 3)));


                //GV4
                args.Fields.Add(new TableFieldInfo("GV4", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 5, 4)));

                //G4
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                //V4
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));

               

                //t1
                args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 9)));

                //t2
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 11)));

                //t3
                args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 13)));

                //t4
                args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 15)));


                // Each error field is declared as an event pair, and its group name lets
                // OnGetEquipEvents attach the bit texts for channels 1 to 4.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_1к"], "Ошибки_1к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 17)));

                args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_2к"], "Ошибки_2к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 18)));

                args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_3к"], "Ошибки_3к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 19)));

                args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_4к"], "Ошибки_4к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 20)));


                //Q3
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitGroupTypeEnum.ThermalEnergy,
                                                    TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 6, 25)));



                //P1
                args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 31)));

                //GV1
                args.Fields.Add(new TableFieldInfo("GV1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 5, 32)));
                //G1
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                //V1
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
              


                //P2
                args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 37)));

                //GV2
                args.Fields.Add(new TableFieldInfo("GV2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 5, 38)));
                //G2
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                //V2
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));



                //P3
                args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 43)));

                // Daily operating times use a second argument of 4, following each other at 47,
                // 51, 55 and 59.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Minute,
                                                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 4, 47)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб2"], "Tраб2", MeasureUnitTypeEnum.Minute,
                                                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 4, 51)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб3"], "Tраб3", MeasureUnitTypeEnum.Minute,
                                                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 4, 55)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб4"], "Tраб4", MeasureUnitTypeEnum.Minute,
                                                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 4, 59)));



                // The control field is declared as an event pair; OnGetEquipEvents matches it by
                // the name "Контр_байт_1".
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Контр_байт_1"], "Контр_байт_1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 63)));


                //Q1
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy,
                                                   TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 6, 64)));
            }
            #endregion
        }

        /// <summary>
        /// Derives per-channel totals from the raw GV fields before a row is presented. Which
        /// branch runs depends only on the consumption-unit setting, so exactly one of G and V is
        /// filled for each channel.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // The string "0" is the tons key from DefineEquipSettings. A null or unknown setting
            // falls to the volume branch.
            if (args.EquipSettings["MeasurementUnitOfConsumption"] == "0")
            {
                for (int i = 1; i <= 4; i++)
                {
                    // The factor comes from that channel's pulse-price setting. For example,
                    // UnitCode2 = "1" gives 0.01 for channel 2.
                    double r = GetConsumptionBySetting(args.EquipSettings["UnitCode" + i]);

                    // The channel is skipped when its pulse price is unknown, when either field is
                    // absent from the table, or when the raw GV value is null.
                    if (r != -1 && args.Fields["GV" + i] != null && args.Fields["G" + i] != null && args.Fields["GV" + i].Value != null)
                    {
                        // G takes over the GV field's settings before its value is written.
                        args.Fields["G" + i].Settings = args.Fields["GV" + i].Settings;

                        // The mass is the raw value times 512 times the factor. For example, GV =
                        // 10 with factor 0.01 gives 10 × 512 × 0.01 = 51.2. The cast expects the
                        // value to be boxed as a double.
                        args.Fields["G" + i].Value = (double)args.Fields["GV" + i].Value * 512 * r;
                    }
                }
            }
            else
            {
                // The volume branch uses no pulse price and no 512 multiplier.
                for (int i = 1; i <= 4; i++)
                {
                    // V receives the raw GV value unchanged, under the same null and missing-field
                    // checks as above.
                    if (args.Fields["GV" + i] != null && args.Fields["V" + i] != null && args.Fields["GV" + i].Value != null)
                        args.Fields["V" + i].Value = args.Fields["GV" + i].Value;
                }
            }
        }


        /// <summary>
        /// Picks display units from the stored settings and falls back to the base class in every
        /// other case.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Thermal-energy fields (Q1 and Q3) follow MeasurementUnitOfHeat.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // A missing setting yields the default -1. That matches no case, so control
                // reaches the base call.
                switch (equipSettings.GetValueOrDefault("MeasurementUnitOfHeat", -1))
                {
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                }
            }
            else if (tableField.Settings != null && (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume || tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight))
            {
                // Both the weight (G) and volume (V) fields follow one setting, so both get tons
                // when it is 0 and both get cubic meters when it is 1.
                switch (equipSettings.GetValueOrDefault("MeasurementUnitOfConsumption", -1))
                {
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                }
            }
            // Reached for fields without settings, for other unit groups, and for setting values
            // other than 0 or 1.
            return base.GetTableFieldSettings(tableField, equipSettings);
        }

        /// <summary>
        /// Supplies event texts by matching substrings of the group name, so any group whose name
        /// contains one of these strings gets the same entries.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {

            //Ошибки_1к
            if (args.EquipEventGroup.Name.Contains("Ошибки_1к") ||
                args.EquipEventGroup.Name.Contains("Ошибки_2к") ||
                args.EquipEventGroup.Name.Contains("Ошибки_3к") ||
                args.EquipEventGroup.Name.Contains("Ошибки_4к"))
            {
                // The four error channels share one table of texts for codes 7 down to 0.
                args.DefineEquipEvent(7, "КЗ линии преобразователя расхода");
                args.DefineEquipEvent(6, "обрыв линии преобразователя расхода");
                args.DefineEquipEvent(5, "Т < 3°С");
                args.DefineEquipEvent(4, "Т > 150°С");
                args.DefineEquipEvent(3, "DT < 0°С");
                args.DefineEquipEvent(2, "Q1 (Q3) < 0");
                args.DefineEquipEvent(1, "DT < 3°С");
                args.DefineEquipEvent(0, "Т < Тхв");
            }

            //Контр_байт_1
            if (args.EquipEventGroup.Name.Contains("Контр_байт_1"))
            {
                // The control field defines texts only for codes 7 down to 3.
                args.DefineEquipEvent(7, "сброс");
                args.DefineEquipEvent(6, "выключение питания более чем на 1 мин");
                args.DefineEquipEvent(5, "низкое напряжение питания (LB)");
                args.DefineEquipEvent(4, "единицы измерения количества тепловой энергии");
                args.DefineEquipEvent(3, "единицы измерения массы (объема) теплоносителя");
            }
        }
    }
}
