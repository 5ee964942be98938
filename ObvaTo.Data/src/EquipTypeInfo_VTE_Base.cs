/*
 * Shared base for heat-computer types in the VTE category. Its constructor declares parameter and
 * archive capability, enables each listed connection group type for every connection case, and
 * sets bus address 0 as the default. Subclasses add their own settings and tables on top. Every
 * archive row gets StartNextInterval timing, and bus addresses are limited to the unsigned 16-bit
 * range.
 */
namespace ObvaTo.Data {

    /// <summary>
    /// Базовый класс тепловычислителей.
    /// </summary>
    public abstract class EquipTypeInfo_VTE_Base : EquipTypeInfo {

        internal EquipTypeInfo_VTE_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.VTE) {
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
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

            // The default address 0 lies inside the 0 to 65535 range that ValidateBusAddress
            // accepts.
            this.DefaultBusAddress = 0;
        }


        /// <summary>
        /// Получить тип данных строки таблицы.
        /// </summary>
        /// <param name="tableInfo">Информация о таблице.</param>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo) {
            // Returns the same value for every table regardless of tableInfo, so hour, day and
            // month archives all share this row timing.
            return TableRowTimeTypeEnum.StartNextInterval;
        }


        /// <summary>
        /// Проверить корректность сетевого адреса прибора.
        /// </summary>
        /// <param name="busAddress">Сетевой адрес прибора.</param>
        /// <returns>True - адрес верный, False - адрес неверный.</returns>
        public override bool ValidateBusAddress(int busAddress) {
            // (1 << 16) - 1 is 65535, so 0 and 65535 pass, while -1 and 65536 fail.
            return 0 <= busAddress && busAddress <= (1 << 16) - 1;
        }


        /// <summary>
        /// Проверить корректность сетевого адреса прибора.
        /// </summary>
        /// <param name="busAddress">Сетевой адрес прибора.</param>
        /// <returns>True - адрес верный, False - адрес неверный.</returns>
        public override bool ValidateBusAddress(string busAddress) {
            // int.TryParse with default styles accepts surrounding whitespace and a sign, so " 42
            // " passes and "-5" parses but then fails the range check. Null, "", "0x10" and values
            // beyond int fail before the range check.
            return int.TryParse(busAddress, out int value) && ValidateBusAddress(value);
        }


    }
}
