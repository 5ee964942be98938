/*
 * Base for every Karat device type: category KaratModbus, default bus address 1, a fixed list of
 * allowed connection groups, parameters plus archives, and a bus address range of 1 to 247.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Subclasses add settings, parameters, tables and events, and may reassign Capability.
    /// </summary>
    public abstract class EquipTypeInfo_Karat_Base : EquipTypeInfo
    {
        #region .ctor

        protected EquipTypeInfo_Karat_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.KaratModbus)
        {
            DefaultBusAddress = 1;

            // Each call enables one connection group for all connection cases; a group left out of
            // this list is not enabled by this constructor.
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

            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
        }

        #endregion

        #region Check Methods

        /// <summary>
        /// Accepts the Modbus slave range, so 0 and 248 are rejected and 1 and 247 are accepted.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return 1 <= busAddress && busAddress <= 247;
        }

        public override bool ValidateBusAddress(string busAddress)
        {
            // Parses the text and then applies the integer range. For example, "abc" and "" give
            // false, and " 12" gives true, because int.TryParse allows surrounding white space by
            // default.
            return int.TryParse(busAddress, out var i) && ValidateBusAddress(i);
        }

        #endregion

        /// <summary>
        /// Every table of a Karat type reports its row time as the end of the interval, whatever
        /// tableInfo is passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }
    }
}
