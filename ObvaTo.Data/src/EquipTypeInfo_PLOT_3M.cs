/*
 * Describes a Modbus-category device type built on EquipTypeInfo directly rather than on
 * EquipTypeInfoGallezaModbus, and its constructor lists every connection group type it accepts. It
 * registers a read-only string Version and a serial-number setting, one measure system with a
 * status word Сост, and one channel with a temperature parameter. OnProcessEquipSettingResponses
 * fills the settings by ParamId, and OnGetSoftwareVersion returns the stored Version text as it
 * is. OnCheckEquipSettings flags NoVersion when that text is blank, and OnGetEquipEvents names
 * four bits of Сост.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Сведения о типе оборудования: Плотномер 3М
    /// </summary>
    public sealed class EquipTypeInfo_PLOT_3M: EquipTypeInfo
    {
        /// <summary>
        ///     Создать экземпляр класса EquipTypeInfo_PLOT_3M
        /// </summary>
        /// <param name="settings">Настройки экземпляра EquipTypeInfo</param>
        internal EquipTypeInfo_PLOT_3M(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Modbus)
        {
            // The Params capability is declared, and the default bus address is 1, not the 16 used
            // by the EquipTypeInfoGallezaModbus types in this set.
            Capability = EquipTypeCapabilityEnum.Params;
            DefaultBusAddress = 1;
            #region ConnectionTypeCase
            // Each connection group is enabled with ConnectionTypeCaseEnum.All, and a group not
            // listed here is not set by this constructor.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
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
            #endregion ConnectionTypeCase
            #region Настройки
            // Version is a String setting marked ReadOnly instead of a one-entry list. The id
            // 224074 is the one the response handler maps to Version.
            DefineSettings(new EquipSettingParam(
                                    224074, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "Version", 
                                                "Версия прибора", 
                                                EquipSettingParamValueTypeEnum.String ) ).ReadOnly = true;
            // The serial number uses id 224075, and the response handler writes it into TempData.
            DefineSettings(new EquipSettingParam(
                                    224075, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "SerialNumber", 
                                                "Заводской номер прибора") );
            #endregion Настройки

            #region СО ВС ГВС
            // All three scheme system kinds are declared by OR-ing the flags.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.SV;
            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            var ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
            #endregion СО ВС ГВС

            #region Измерения
            // This status word is bound to ms. The next line looks it up in MeasureParams by the
            // same name, and OnGetEquipEvents tests that name too.
            DefineMeasureParam(new MeasureParam(
                ms, "Сост", 224000, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ));
            DefineEquipEventGroup(MeasureParams["Сост"], new EquipEventGroup("Сост", BitNumberStyleEnum.BitNumber));
            #endregion Измерения
            #region Измрительные каналы
            // The one channel carries all four inflow and outflow scheme types and a single
            // temperature parameter.
            var mc = new MeasureChannel(mcg, 1, "Канал 1", ms,
                new []{SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out } );
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(
                mc, "t", 224002, CommonParamEnum.Temperature ));

            #endregion Измрительные каналы
            }

        #region Реализация абстрактных методов класса EquipTypeInfo

        /// <summary>
        ///     Получить группу версии по строке версии ПО оборудования
        /// </summary>
        /// <param name="version">Версия ПО</param>
        /// <returns>
        ///     Группа версии ПО оборудования
        /// </returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Blank or null gives -1 and anything else gives 0; for example, "1.0" gives 0.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            return 0;
        }
        /// <summary>
        ///     Метод обработки ответа при получении настроек EquipSettings
        /// </summary>
        /// <param name="esProcessInfo">Сведения о процессе чтения настроек</param>
        /// <param name="responses">Коллекция ответов</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Only the first parsed value of each response is kept, and other ParamIds are
            // ignored.
            foreach (var r in responses)
            {
                var response = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 224074: esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0]; break;
                    case 224075: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0]; break;
                }
            }
        }
        /// <summary>
        /// Returns the stored Version string without change, whatever was stored, including null or
        /// empty.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }
        /// <summary>
        /// The result starts at Ok, and a blank Version makes the group -1, which adds NoVersion.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
        /// <summary>
        /// Only bits 4 to 7 of Сост get names. Bits 0 to 3, and any other group name, define no
        /// event.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Equals("Сост"))
            {
                args.DefineEquipEvent(4, "Отказ электронной схемы по каналу температуры / обрыв датчика температуры");
                args.DefineEquipEvent(5, "Отказ электронной схемы по каналу плотности");
                args.DefineEquipEvent(6, "Отказ схемы возбуждения колебаний");
                args.DefineEquipEvent(7, "Отказ электронной схемы по каналу температуры");
            }
        }
        #endregion Реализация абстрактных методов класса EquipTypeInfo
    }
}
