using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора, протокол обмена Bitbus.
    /// </summary>
    public class EquipTypeInfoGallezaBitbus : EquipTypeInfo
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="settings"> Настройки типа приборов. </param>
        protected EquipTypeInfoGallezaBitbus(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.BitBus)
        {
            // Заводской адрес прибора
            DefaultBusAddress = 1;

            // Подключение
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            // This list has the same groups as the M4Extended type, each with all connection
            // cases.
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

            // Типы протоколов
            DefineProtocol(0, "Безадресный");
            // Protocol ids 0 and 1 are the address-less and addressed modes; the bus address
            // checks below do not look at which one is selected.
            DefineProtocol(1, "Адресный");
        }

        /// <summary>
        /// Определить тип оси времени архива.
        /// </summary>
        /// <param name="tableInfo"> Информация об архиве. </param>
        /// <returns> Тип оси времени. </returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every archive of this type is stamped at the end of its interval, unlike M4Extended,
            // which uses the start of the next interval.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Проверить номер прибора.
        /// </summary>
        /// <param name="busAddress"> Номер прибора. </param>
        /// <returns> Результат выполнения. </returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // The inclusive range 0..31 gives 32 addresses, and the factory default of 1 lies
            // inside it.
            return 0 <= busAddress && busAddress <= 31;
        }

        /// <summary>
        /// Проверить номер прибора.
        /// </summary>
        /// <param name="busAddress"> Номер прибора. </param>
        /// <returns> Результат выполнения. </returns>
        public override bool ValidateBusAddress(string busAddress)
        {
            // Null, empty, non-numeric or out-of-int text fails TryParse and yields false instead
            // of throwing; a parsed number still has to pass the 0..31 check.
            return (int.TryParse(busAddress, out var ba) && ValidateBusAddress(ba));
        }

        /// <summary>
        /// Получить версию ПО из строки описания прибора.
        /// </summary>
        /// <param name="equipSettingsInfo"> Настройки прибора. </param>
        /// <returns> Версия ПО. </returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // The version has four dot-separated parts: the first two are digits only, the last
            // two may hold x or X. "2.10.x.7" matches, while "2.x.1.1" does not.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+\.[\dxX]+\.[\dxX]+");
        }

    }
}
