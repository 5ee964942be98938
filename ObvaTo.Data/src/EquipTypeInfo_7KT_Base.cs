/*
 * Shared base for 7KT-category meter types. The constructor sets the category and the parameter
 * and archive capabilities, enables every listed connection group for all connection cases, and
 * makes 0 the default bus address. A bus address is valid only as an integer from 0 to 255; the
 * string overload parses first and then uses the integer check. Every table's row time is reported
 * as the start of the next interval.
 */
namespace ObvaTo.Data
{
    public abstract class EquipTypeInfo_7KT_Base : EquipTypeInfo
    {
        protected EquipTypeInfo_7KT_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.SevenKT)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Each call enables one connection group for ConnectionTypeCaseEnum.All, so a group
            // that is not in this list is not enabled by this constructor.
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

            // 0 lies inside the range that ValidateBusAddress accepts, so the default passes its
            // own check.
            DefaultBusAddress = 0;
        }

        public override bool ValidateBusAddress(int busAddress)
        {
            // 7КТ0 поддерживает только адреса 0..255
            return 0 <= busAddress && busAddress <= 255;
        }

        /// <summary>
        /// int.TryParse with default styles accepts surrounding whitespace and a sign, so " 7 " and
        /// "+7" pass. Null, empty text, "abc" or a number beyond int range return false without
        /// throwing, and "256" parses but fails the range check.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            int n;
            if (int.TryParse(busAddress, out n))
            {
                return ValidateBusAddress(n);
            }
            return false;
        }

        /// <summary>
        /// The tableInfo argument is not read, so every table of a derived type gets
        /// StartNextInterval unless that type overrides this method again.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }
    }
}
