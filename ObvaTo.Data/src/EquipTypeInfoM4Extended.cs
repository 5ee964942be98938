/*
 * Describes the M4Extended device category. The constructor sets factory bus address 0 and enables
 * a fixed set of connection groups, each with every connection case. The overrides give every
 * archive a start-of-next-interval time axis and cut the software version out of the version
 * string with a regex. The constructor is protected, so instances come only from derived types,
 * and this setup runs before their own constructor bodies.
 */
using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора категории M4Extended.
    /// </summary>
    public class EquipTypeInfoM4Extended : EquipTypeInfo
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="settings"> Настройки типа приборов. </param>
        protected EquipTypeInfoM4Extended(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.M4Extended)
        {
            // Заводской адрес прибора
            DefaultBusAddress = 0;

            // Подключение
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            // Each call registers one more connection group with ConnectionTypeCaseEnum.All. Radio
            // is in this list, whereas the EU20M type enables ASDV in its place.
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

        /// <summary>
        /// Определить тип оси времени архива.
        /// </summary>
        /// <param name="tableInfo"> Информация об архиве. </param>
        /// <returns> Тип оси времени. </returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // The tableInfo argument is not consulted, so every archive of this type is stamped at
            // the start of the following interval. The Galleza types return EndOfInterval instead.
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Получить версию ПО из строки описания прибора.
        /// </summary>
        /// <param name="equipSettingsInfo"> Настройки прибора. </param>
        /// <returns> Версия ПО. </returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // The pattern needs the literal 'Ver', one space and at least one digit, and that
            // prefix is part of the match. For a version text containing 'Ver 3.1' the matched
            // text is 'Ver 3', because the dot ends the digit run.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"Ver \d+");
        }

    }
}
