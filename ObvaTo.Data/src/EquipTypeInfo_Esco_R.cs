/*
 * Describes one device type to the surrounding framework: the constructor registers its
 * capability, default bus address, allowed connection groups, two readable settings, a binary
 * status word with its event group, and one measurement channel with four volume and flow
 * parameters. When settings are read, the response handler takes the serial number and version
 * from replies whose ids match the two settings. The version then drives the version group check,
 * the settings check and the reported software version. Bit labels for the status word are
 * supplied only when the group named in the constructor is requested, so the name must match in
 * both places.
 */
using System;
using System.Collections.Generic;

using DevExpress.Xpo;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс информации для типа прибора: ввода данных с модулей.
    /// </summary>
    public sealed class EquipTypeInfo_Esco_R : EquipTypeInfo
    {
        /// <summary>
        /// Инициализирует информацию о типе прибора: ввода данных с модулей.
        /// </summary>
        /// <param name="settings">Параметры инициализации.</param>
        internal EquipTypeInfo_Esco_R(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Esco_R)
        {
            Capability = EquipTypeCapabilityEnum.Params;

            // Address 1 is the starting bus address; it is not validated here.
            DefaultBusAddress = 1;

            // Every connection group below is allowed with ConnectionTypeCaseEnum.All, with no
            // restriction per case.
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

            // Параметрируемые измерения.
            DefineSettings(new EquipSettingParam(281074, EquipSettingParamPurposeEnum.All         , null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            // Ids 281046 (serial number) and 281074 (version) appear in hex in the response
            // handler, as 0x000449D6 and 0x000449F2.
            DefineSettings(new EquipSettingParam(281046, EquipSettingParamPurposeEnum.All         , null, "SerialNumber", "Заводской номер прибора"));

            // Измеряемые параметры:

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // The status word is read as binary so that its bits can be mapped to events; its name
            // is the key that the next line and OnGetEquipEvents depend on.
            DefineMeasureParam(new MeasureParam("Флаги_ошибок", 281064, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // MeasureParams is indexed by name, so this needs the status word parameter defined on
            // the line above.
            DefineEquipEventGroup(MeasureParams["Флаги_ошибок"], new EquipEventGroup("Флаги_ошибок", BitNumberStyleEnum.BitNumber));

            // A single measurement system with number 1; the channel below refers to it.
            var msIs = new MeasureSystem(1, "ИС");

            DefineMeasureSystem(msIs);

            // The channel group and system are both passed to the channel constructor, so they are
            // created before it.
            var mcg_1 = new MeasureChannelGroup();

            DefineMeasureChannelGroup(mcg_1);

            // Channel 1 lists every scheme channel type it may be bound to, which covers all
            // systems named in SchemeSystemType.
            var mc1 = new MeasureChannel(mcg_1, 1, "Канал 1", msIs,
                SchemeChannelTypeEnum.SO_in,
                SchemeChannelTypeEnum.SO_out,
                SchemeChannelTypeEnum.GVS_in,
                SchemeChannelTypeEnum.GVS_out,
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV,
                SchemeChannelTypeEnum.Refill);

            DefineMeasureChannel(mc1);

            // The four parameters all belong to channel 1: direct and reverse volume, and direct
            // and reverse volume flow.
            DefineMeasureParam(new MeasureParam(mc1, "V", 281144, CommonParamEnum.VolumeDirect));
            DefineMeasureParam(new MeasureParam(mc1, "Vr", 281145, CommonParamEnum.VolumeReverse));
            DefineMeasureParam(new MeasureParam(mc1, "Gv", 281216, CommonParamEnum.ExpenseVolumeDirect));
            DefineMeasureParam(new MeasureParam(mc1, "Gvr", 281217, CommonParamEnum.ExpenseVolumeReverse));
        }

        /// <summary>
        /// Происходит при проверке параметров настройки прибора на соответствие конфигурации.
        /// </summary>
        /// <param name="equipSettings">Объект информации о параметрах настройки прибора.</param>
        /// <param name="checkReason">Цель вызова проверки настроек прибора.</param>
        /// <returns>Значение перечисления <see cref="EquipSettingsCheckResultEnum"/>, характеризующее результат проверки.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Result flags are combined with |=, so Ok stays only if no check adds a flag.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Проверка, является ли конфигурация принадлежащей группе типа прибора.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        /// <summary>
        /// Возвращает значение, определяющее группу параметров настройки (версию конфигурации).
        /// </summary>
        /// <param name="version">Версия оборудования (модуля).</param>
        /// <returns></returns>
        /// <remarks>
        /// Метод определяет группу параметров настройки, в которую входит указанная сигнатура устройства
        /// <br/> (для совместимости, устройства, с одним набором настраиваемых параметров, должны возвращать одно и то же значение).
        /// </remarks>
        protected override int OnGetVersionGroup(string version)
        {
            // Any non-blank version falls into group 0, and null or whitespace gives -1; for
            // example "1.0" gives 0 while "  " gives -1, which makes OnCheckEquipSettings add
            // NoVersion.
            if (!StringHelper.IsNullOrWhiteSpace(version))
                return 0;
            else
                return -1;
        }

        /// <summary>
        /// Вызывается при обработке запросов ответов параметров настройки прибора.
        /// </summary>
        /// <param name="esProcessInfo">Объект с информацией о текущем процессе чтения параметров прибора.</param>
        /// <param name="responses">Список ответов прибора.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef rd in responses)
            {
                // Every response is parsed before its id is checked, including responses whose id
                // is then ignored.
                ResponseData rData = ResponseData.Parse(rd);

                // Only two ids are handled, and only the first parsed value of each is used;
                // responses with any other id have no effect.
                switch (rd.ParamId)
                {
                    // 0x000449D6 is 281046, the SerialNumber setting id. The value goes into
                    // TempData, not through the settings indexer, and the discard only receives
                    // the assignment result.
                    case 0x000449D6: _ = esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rData.Values[0]; break;
                    // 0x000449F2 is 281074, the Version setting id, stored under the "Version" key
                    // of the settings object.
                    case 0x000449F2: esProcessInfo.EquipSettingsInfo["Version"] = rData.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Происходит при запросе версии ПО прибора.
        /// </summary>
        /// <param name="equipSettingsInfo">Объект информации о параметрах настройки прибора.</param>
        /// <returns>Строка, содержащая версию ПО прибора.</returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the stored version as is, so a missing version passes through without a
            // check.
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Called for each event group; only the group whose name matches the constructor's status
        /// word group, compared case-sensitively, gets events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Equals("Флаги_ошибок"))
            {
                // Events are numbered by status-word bit from 0 to 18, so for example bit 18 is
                // reported as dry pipe.
                args.DefineEquipEvent(0, "Ошибка инициализации ADS1220F (расход)");
                args.DefineEquipEvent(1, "Ошибка инициализации ADS1220T (температуры)");
                args.DefineEquipEvent(2, "Ошибка готовности (DOUT/DRDY) ADS1220 расход, ноль, сухая труба");
                args.DefineEquipEvent(3, "Ошибка готовности (DOUT/DRDY) ADS1220 ток, внутр. температура");
                args.DefineEquipEvent(4, "Ошибка готовности (DOUT/DRDY) ADS1220 T1");
                args.DefineEquipEvent(5, "Ошибка готовности (DOUT/DRDY) ADS1220 T2");
                args.DefineEquipEvent(6, "Ошибка расчётная выходная частота выше максимальной (была ограничена)");
                args.DefineEquipEvent(7, "Ошибка переполнение буфера импульсов импульсного выхода");
                args.DefineEquipEvent(8, "Ошибка записи holdreg");
                args.DefineEquipEvent(9, "Ошибка чтения holdreg");
                args.DefineEquipEvent(10, "Ошибка переполнения буфера команд FRAM");
                args.DefineEquipEvent(11, "Ошибка переполнения буфера захвата IC1 (снимается после обработки буфера)");
                args.DefineEquipEvent(12, "Ошибка переполнения буфера захвата IC2 (снимается после обработки буфера)");
                args.DefineEquipEvent(13, "Ошибка общая для IC1 и IC2 (пока не снимается)");
                args.DefineEquipEvent(14, "Ошибка P1 ниже 4ma");
                args.DefineEquipEvent(15, "Ошибка P1 выше 20ma");
                args.DefineEquipEvent(16, "Ошибка P2 ниже 4ma");
                args.DefineEquipEvent(17, "Ошибка P2 выше 20ma");
                args.DefineEquipEvent(18, "Сухая труба");
            }
        }

        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Maps the raw values of parameter 0x000449AB to display labels; values without an
            // entry get no label here.
            args.Define(0x000449AB).DefineValues((0, "частотный, off - 1"), (1, "тестовая частота"), (2, "импульсный"));
            // The same value list of five sensor types is shared by both ids in the array.
            args.Define(new[] { 0x000449B0, 0x000449B1 }).DefineValues((1, "PT100"), (2, "PT500"), (3, "PT1000"), (4, "100P"), (5, "500P"));
        }
    }
}
