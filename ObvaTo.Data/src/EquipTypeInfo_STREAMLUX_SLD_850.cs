/*
 * Describes one metering device type: the constructor registers its Modbus RTU protocol, its
 * allowed connection groups, its setting parameters and a measurement tree of one system, one
 * channel group and one channel carrying flow, volume, level and temperature. The overrides then
 * work on device data using the same numeric ids as the constructor. Setting responses are routed
 * by id into the settings info, the stored version is reported and checked, and human-readable
 * value lists are supplied for list-type parameter ids.
 */
using ObvaTo.Data.Transport;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Instances are created only inside the assembly, through the internal constructor.
    /// </summary>
    public sealed class EquipTypeInfo_STREAMLUX_SLD_850 : EquipTypeInfo
    {
        internal EquipTypeInfo_STREAMLUX_SLD_850(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.STREAMLUX)
        {
            // Params is the only capability assigned here.
            this.Capability = EquipTypeCapabilityEnum.Params;

            // Protocol index 0 is the only protocol this type defines.
            this.DefineProtocol(0, "Modbus RTU");
            // In Modbus RTU this is the slave address; 1 is used when no other is set.
            this.DefaultBusAddress = 1;

            // Every group below is enabled for all connection cases; a group that is not listed is
            // not enabled by this constructor.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);

            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // These ids are the ones matched in OnProcessEquipSettingResponses, so renumbering one
            // side without the other leaves that setting unfilled.
            EquipSettingParam sPA = this.DefineSettings(new EquipSettingParam(285000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            EquipSettingParam sV = this.DefineSettings(new EquipSettingParam(285016, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            // Only Version is flagged ReadOnly among the settings defined here.
            sV.ReadOnly = true;

            // Единицы измерения
            EquipSettingParam sPrU = this.DefineSettings(new EquipSettingParam(285020, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            // Keys are the device codes as strings; the same labels appear in the same order for
            // 285020 in OnDefineEquipTypeParamInfos, so the two lists must change together, e.g.
            // code "1" is the second label there as well.
            sPrU.values.Add("0", "м3/ч");
            sPrU.values.Add("1", "л/с");
            sPrU.values.Add("2", "имперский галлон/мин");
            sPrU.values.Add("3", "галлон/мин");

            // Единицы измерения
            EquipSettingParam sU = this.DefineSettings(new EquipSettingParam(285021, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объёма", EquipSettingParamValueTypeEnum.List));
            // Mirrors the six-item list given for 285021 in OnDefineEquipTypeParamInfos, with code
            // "5" at the last position.
            sU.values.Add("0", "м3");
            sU.values.Add("1", "л");
            sU.values.Add("2", "имперский галлон");
            sU.values.Add("3", "галлон");
            sU.values.Add("4", "фут3");
            sU.values.Add("5", "феркин");

            // Системы измерения
            this.SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Level | SchemeSystemTypeEnum.STV;

            // Абсолютное время
            this.DefineMeasureParam(new MeasureParam("Time", 285019, CommonParamEnum.DateTime));

            // The running-time parameter and channel 1 both hang off this system, so it must be
            // defined before either of them.
            MeasureSystem mms_a = new MeasureSystem(1, "ИС");
            this.DefineMeasureSystem(mms_a);

            // Время наработки
            this.DefineMeasureParam(new MeasureParam(mms_a, "Tнараб", 285017, CommonParamGroupEnum.TimeWork));

            MeasureChannelGroup mcg_1 = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mcg_1);

            // The channel parameters below take mc_1, so it must be assigned and defined before
            // they are.
            MeasureChannel mc_1 = null;

            // The allowed channel types match the three flags set in SchemeSystemType above.
            mc_1 = new MeasureChannel(mcg_1, 1, "Канал 1", mms_a, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level });
            this.DefineMeasureChannel(mc_1);

            // Объёмный расход
            this.DefineMeasureParam(new MeasureParam(mc_1, "G", 285002, CommonParamEnum.ExpenseVolume));

            // Объем жидкости, прошедшей через прибор по всем трубам нарастающим итогом, с учетом знака расхода
            this.DefineMeasureParam(new MeasureParam(mc_1, "V", 285005, CommonParamEnum.Volume));

            // Положительный объем
            this.DefineMeasureParam(new MeasureParam(mc_1, "V_плюс", 285006, CommonParamEnum.VolumeDirect));

            // Отрицательный объем
            this.DefineMeasureParam(new MeasureParam(mc_1, "V_минус", 285007, CommonParamEnum.VolumeReverse));

            this.DefineMeasureParam(new MeasureParam(mc_1, "H", 285003, CommonParamEnum.Level));

            this.DefineMeasureParam(new MeasureParam(mc_1, "t", 285009, CommonParamEnum.Temperature));
        }

        /// <summary>
        /// Событие обработки результатов выполнения запросов, формирующих настройки прибора
        /// </summary>
        /// <param name="esProcessInfo">Данные обработки настроек прибора</param>
        /// <param name="responses">Массив результатов выполнения запросов, формирующих настройки прибора</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is handled on its own; ids without a case are parsed but ignored.
            foreach (RequestDef r in responses)
            {
                // Parsing comes before the switch, so every response is parsed, even one whose id
                // has no case.
                ResponseData rd = ResponseData.Parse(r);

                switch (r.ParamId)
                {
                    case 285000:
                        // The serial number goes to TempData, unlike the version, which goes
                        // through the settings indexer.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;

                    case 285016:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;

                    case 285020:
                        // int.Parse throws on a non-numeric first value, which stops processing of
                        // the remaining responses; "2" becomes 2.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(rd.Values[0]);
                        break;

                    case 285021:
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(rd.Values[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// Обработчик события "Формирует версию прибора для передачи в список настроек"
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the stored Version unchanged, with no formatting.
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Обработчик события "Проверка настроек прибора"
        /// </summary>
        /// <param name="equipSettings">Настройки прибора</param>
        /// <param name="checkReason">Причина проверки настроек</param>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts as Ok and flags are OR-ed on, so NoVersion and NoSettings can be
            // reported together.
            EquipSettingsCheckResultEnum csr = EquipSettingsCheckResultEnum.Ok;

            // This yields -1 only for a null or blank version, so any non-blank text passes.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                csr |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Both unit codes must be present; a single blank one is enough to add NoSettings.
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]) || StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode2"]))
            {
                csr |= EquipSettingsCheckResultEnum.NoSettings;
                // The early return gives the same value as the final return, so checks added after
                // this block are skipped when unit codes are missing.
                return csr;
            }

            return csr;
        }

        /// <summary>
        /// Обработчик события "Получение группы версии прибора"
        /// </summary>
        /// <param name="version">Версия прибора</param>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace text means no version group.
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;

            // Every non-blank version falls into the single group 0.
            return 0;
        }

        /// <summary>
        /// Обработчик события "Инициализация структур описания параметров прибора"
        /// </summary>
        /// <param name="args">Параметры события "Инициализации структур описания параметров прибора"</param>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Labels are listed by position, so the device value is their index: for 285024, value
            // 2 reads as 19200.
            args.Define(285020).DefineValues("м3/ч", "л/с", "имперский галлон/мин", "галлон/мин");
            args.Define(285021).DefineValues("м3", "л", "имперский галлон", "галлон", "фут3", "феркин");
            // 285022 is defined with labels only; it has no matching setting in the constructor.
            args.Define(285022).DefineValues("Положительный объем", "Отрицательный объем", "Объем нетто");
            args.Define(285024).DefineValues("4800", "9600", "19200", "38400", "57600", "115200");
            args.Define(285025).DefineValues("Нет", "Нечет", "Чет");
            args.Define(285026).DefineValues("Отключено", "Положительный объем", "Отрицательный объем", "Объем нетто");
            args.Define(285027).DefineValues("1 л", "10 л", "100 л", "1 м3", "10 м3", "100 м3");
            args.Define(285028).DefineValues("Отключено", "Положительный расход", "Отрицательный расход");
            // The helper applies the same two labels to all five ids returned by args.Define in
            // one call.
            EquipTypeParamInfoEx.DefineValues(args.Define(285029, 285030, 285031, 285032, 285033), "Отключение", "Включение");
            EquipTypeParamInfoEx.DefineValues(args.Define(285034, 285035, 285036, 285037, 285038), "Отключение", "Включение");
            args.Define(285039).DefineValues("русский", "китайский");
            // Six positions here: the first means always off and the last always on, with timed
            // values between them.
            args.Define(285040).DefineValues("всегда откл.", "10 с", "30 с", "60 с", "120 с", "всегда вкл.");
        }
    }
}
