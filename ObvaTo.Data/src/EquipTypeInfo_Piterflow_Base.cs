/*
 * Common setup for Питерфлоу devices. The constructor declares parameter and archive capability,
 * three Modbus protocol variants, the allowed connection groups and the supported system types.
 * The overrides fix the bus address range, the archive row timing and the software version lookup.
 * Subclasses add their settings, measure params and tables after this constructor has run.
 */
namespace ObvaTo.Data
{
    #region Class: EquipTypeInfo_Piterflow_Base
    /// <summary>
    /// Базовый класс для информации о типах приборов серии "Питерфлоу"
    /// </summary>
    public abstract class EquipTypeInfo_Piterflow_Base : EquipTypeInfo
    {
        #region Constructors
        public EquipTypeInfo_Piterflow_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Piterflow)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = string.Empty;

            DefaultBusAddress = 1;

            // Protocol ids 0, 1 and 2 are the keys for the three Modbus framings.
            DefineProtocol(0, "Modbus RTU");
            DefineProtocol(1, "Modbus ASCII");
            DefineProtocol(2, "Modbus TCP");

            // Each listed connection group is enabled for every case through
            // ConnectionTypeCaseEnum.All.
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

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
        }
        #endregion

        /// <summary>
        /// Accepts 0 through 240, so unlike the PIEZUS base, address 0 is valid while 241 to 247
        /// are not. The string overload below parses the text and then applies this same range.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return 0 <= busAddress && busAddress <= 240;
        }

        public override bool ValidateBusAddress(string busAddress)
        {
            return int.TryParse(busAddress, out var x) && ValidateBusAddress(x);
        }

        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table of these devices reports its rows as StartNextInterval, whatever
            // TableInfo is passed.
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Reads the SoftwareVersion setting that subclasses fill from device responses; if
            // that setting was never read, the result is whatever the indexer returns.
            return equipSettingsInfo["SoftwareVersion"];
        }
    }
    #endregion
}
