using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора, протокол обмена Modbus.
    /// </summary>
    public class EquipTypeInfoGallezaModbus : EquipTypeInfo
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="settings"> Настройки типа приборов. </param>
        protected EquipTypeInfoGallezaModbus(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Modbus)
        {
            // Both constructors apply the same defaults after the base constructor runs, so a
            // subclass passing its own category still gets this address and connection list.
            DefaultGallezaModbusSetting();
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="settings"> Настройки типа приборов. </param>
        /// <param name="category"> Категория устройства. </param>
        protected EquipTypeInfoGallezaModbus(EquipTypeInfoSettings settings, EquipTypeCategoryEnum category) : base(settings, category)
        {
            DefaultGallezaModbusSetting();
        }

        /// <summary>
        /// Настройки к умолчанию.
        /// </summary>
        protected void DefaultGallezaModbusSetting()
        {
            // Заводской адрес прибора
            DefaultBusAddress = 1;

            // Подключение
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            // These are the same groups as the Bitbus type in a different order; every group
            // allows all connection cases, and ASDV is not offered.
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

        }

        /// <summary>
        /// Определить тип оси времени архива.
        /// </summary>
        /// <param name="tableInfo"> Информация об архиве. </param>
        /// <returns> Тип оси времени. </returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // This is fixed for every archive regardless of tableInfo: rows are stamped at the end
            // of their interval.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Проверить номер прибора.
        /// </summary>
        /// <param name="busAddress"> Номер прибора. </param>
        /// <returns> Результат выполнения. </returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Addresses 0..255 are accepted, the range of one byte; the default address 1 falls
            // inside it.
            return 0 <= busAddress && busAddress <= 255;
        }

        /// <summary>
        /// Проверить номер прибора.
        /// </summary>
        /// <param name="busAddress"> Номер прибора. </param>
        /// <returns> Результат выполнения. </returns>
        public override bool ValidateBusAddress(string busAddress)
        {
            // The text is parsed with int.TryParse, so null, empty or non-numeric input returns
            // false; "300" parses but fails the 0..255 check.
            return (int.TryParse(busAddress, out var ba) && ValidateBusAddress(ba));
        }

        /// <summary>
        /// Получить версию ПО из строки описания прибора.
        /// </summary>
        /// <param name="equipSettingsInfo"> Настройки прибора. </param>
        /// <returns> Версия ПО. </returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // This is the same pattern as Bitbus: four dotted parts, the last two of which may
            // contain x or X, e.g. "1.4.12.X".
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+\.[\dxX]+\.[\dxX]+");
        }

    }
}
