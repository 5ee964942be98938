/*
 * Common base for Signur-family device types. The constructor declares parameter and archive
 * capabilities, clears the driver file name, enables each listed connection group for all
 * connection cases, sets default bus address 1 and registers four protocol variants by id. Derived
 * types such as the ЭХО-Р-03-1 description add their own settings, parameters and tables on top.
 * Bus addresses are validated to the 0 to 255 range, and archive row times are computed the same
 * way for every table.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования. Оборудование сбора и передачи данных базового прибора семейства "Сигнур".
    /// </summary>
    public abstract class EquipTypeInfo_Signur_Base : EquipTypeInfo
    {
        #region Constructors...

        /// <summary>
        /// Конструктор для общего случая.
        /// </summary>
        public EquipTypeInfo_Signur_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Signur)
        {
            // Only parameter reading and archive reading are declared as capabilities here.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            this.DriverFileName = string.Empty;

            // Each call enables one connection group for every connection case; a group absent
            // from this list is not enabled by this constructor.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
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


            // Default bus address 1 lies inside the range ValidateBusAddress accepts.
            this.DefaultBusAddress = 1;

            // Ids 0 to 2 are MODBUS with different framing (8 data bits with no parity and 2 stop
            // bits, with even parity, with odd parity), and id 3 is RS-232.
            this.DefineProtocol(0, @"MODBUS 8N2");
            this.DefineProtocol(1, @"MODBUS 8E1");
            this.DefineProtocol(2, @"MODBUS 8O1");
            this.DefineProtocol(3, @"RS-232");
        }
        #endregion

        /// <summary>
        /// Определить способ расчета даты строки архива.
        /// </summary>
        /// <param name="tableInfo">Таблица.</param>
        /// <returns></returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table, whatever its TableInfo, gets StartNextInterval row timing, so hourly
            // and daily archives of derived types share it.
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Проверка достоверности сетевого номера.
        /// </summary>
        /// <param name="busAddress">Сетевой номер.</param>
        /// <returns>Результат проверки.</returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Accepts 0 through 255 inclusive: 255 passes, while 256 and -1 fail.
            return !((busAddress < 0) || (busAddress > 255));
        }

        /// <summary>
        /// Проверка достоверности сетевого номера.
        /// </summary>
        /// <param name="busAddress">Сетевой номер.</param>
        /// <returns>Результат проверки.</returns>
        public override bool ValidateBusAddress(string busAddress)
        {
            int val;

            // Null, empty or non-numeric strings fail the parse and return false; numeric strings
            // then go to the int overload, so "300" also returns false.
            return int.TryParse(busAddress, out val) && ValidateBusAddress(val);
        }
    }
}
