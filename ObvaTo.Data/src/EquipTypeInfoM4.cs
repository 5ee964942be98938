/*
 * Describes the M4 device type to the base EquipTypeInfo. The protected constructor passes its
 * settings and the M4Data category to the base, sets a default bus address and registers every
 * connection group the device may use. Two overrides then answer base-class queries: how data-row
 * times are interpreted, and the software version taken from the device's version text.
 */
using System;
using System.Linq;

namespace ObvaTo.Data
{
    /**
     * Прибор М4
     * */
    public class EquipTypeInfoM4 : EquipTypeInfo
    {
        /**
         * Конструктор
         * \param settings настройки типа прибора
         * */
        protected EquipTypeInfoM4(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.M4Data)
        {
            // The default bus address for this type is 0, set before the connection groups are
            // registered.
            DefaultBusAddress = 0;

            //настройка групп соединений
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            // Each call registers one connection group with ConnectionTypeCaseEnum.All. Twenty
            // groups are registered here, from ComPort through Karat902; a transport not listed is
            // not registered for M4.
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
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
        }

        /**
         * Возвращает тип строки данных
         * \param tableInfo информация о таблице данных
         * */
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // tableInfo is ignored, so every table of this device gets StartNextInterval whatever
            // its kind.
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /**
         * Возвращает версию ПО прибора
         * \param equipSettingsInfo настройки прибора
         * */
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // The pattern matches "Ver", a space and one or more digits, and 0 is passed as the
            // third argument. For a version string like "M4 Ver 12 rev3" the matching span is "Ver
            // 12".
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"Ver \d+", 0);
        }
    }
}
