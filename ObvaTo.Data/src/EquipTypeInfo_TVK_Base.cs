/*
 * Describes TVK-category equipment types for the concrete subclasses built on it. The constructor
 * declares parameter and archive support, sets bus address 1 as the default and enables each
 * listed connection group for all connection cases. The overrides accept bus addresses 0..255,
 * given either as a number or as parsable text. They also time-stamp table rows at the end of
 * their interval, derive the contract day from the ContractDay setting and cut a version fragment
 * out of the reported version text.
 */
using System;
using System.Data.OleDb;

namespace ObvaTo.Data
{
    public abstract class EquipTypeInfo_TVK_Base : EquipTypeInfo
    {
        #region constructor

        public EquipTypeInfo_TVK_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.TVK)
        {
            // Flags are OR-combined, so the type reports both parameter reading and archive
            // reading.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DriverFileName = String.Empty;
            this.DefaultBusAddress = 1;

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
        }

        #endregion

        #region override abstract methods

        public override bool ValidateBusAddress(Int32 busAddress)
        {
            // Inclusive range 0..255, which is one byte: -1 and 256 are rejected.
            return 0 <= busAddress && busAddress <= 255;
        }

        public override bool ValidateBusAddress(String busAddress)
        {
            Int32 addr;

            // TryParse fails on null, empty or non-numeric text, so those are rejected before the
            // range check; "300" parses but then fails the range.
            return Int32.TryParse(busAddress, out addr) && this.ValidateBusAddress(addr);
        }

        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Row time is the same for every table; tableInfo is not consulted.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            int             contractDay = 1, value;
            String          strContractDay;

            strContractDay = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);

            if (strContractDay != null && Int32.TryParse(strContractDay, out value))
            {
                // The stored day is shifted to the following day: 15 gives 16, and 31 wraps to 1.
                // Missing, non-numeric or out-of-range values keep the default of 1.
                if (1 <= value && value <= 31)
                    contractDay = (value == 31) ? 1 : (value + 1);
            }

            // Only the second argument varies; the first and the zero time span are fixed for all
            // TVK types.
            return new ContractTimeInfo(
                1,
                contractDay,
                new TimeSpan(0)
            );
        }

        public override String OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Keeps the first match of the pattern, for example "2.1 Ver 3.4" out of a longer
            // version string.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+", 0);
        }

        #endregion
    }
}
