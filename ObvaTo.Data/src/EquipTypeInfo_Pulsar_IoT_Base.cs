namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о средстве измерений: "Пульсар" IoT ...
    /// </summary>
    public abstract class EquipTypeInfo_Pulsar_IoT_Base : EquipTypeInfo
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings">Настройки</param>
        protected EquipTypeInfo_Pulsar_IoT_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.PulsarIoT)
        {
            // Both current parameters and archives can be read from IoT devices.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
        }

        /// <summary>
        /// Проверяет значение сетевого номера на допустимость
        /// конкретных значений.
        /// </summary>
        /// <param name="busAddress">Сетевой номер</param>
        /// <returns>Допустимо ли значение?</returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Accepts 0 to 99999999 inclusive, that is, up to eight decimal digits. Negative
            // values are rejected.
            return 0 <= busAddress && busAddress <= 99999999;
        }
        /// <summary>
        /// Проверяет значение сетевого номера в строковом предаставлении
        /// на допустимость конкретных значений.
        /// </summary>
        /// <param name="busAddress">Сетевой номер в строковом предаставлении</param>
        /// <returns>Допустимо ли значение?</returns>
        public override bool ValidateBusAddress(string busAddress)
        {
            int ibusAddress;
            // A null, empty or non-numeric string, or one that overflows int, fails TryParse and
            // returns false.
            return int.TryParse(busAddress, out ibusAddress) && ValidateBusAddress(ibusAddress);
        }

        /// <summary>
        /// Every IoT table row is timestamped with the start of the next interval. For example, the
        /// hour 10:00–11:00 is stored at 11:00.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }
    }
}
