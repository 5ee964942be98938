/*
 * Holds what all SA-94 device types share: parameter and archive capability, three serial frame
 * formats, the connection channel types accepted, the scheme systems supported, bus address
 * validation, row time placement and software version lookup. Concrete types such as
 * EquipTypeInfo_SA_94_2 call this constructor first and then add their own parameters, settings
 * and tables.
 */
using System;
using System.Linq;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
    public abstract class EquipTypeInfo_SA_94_Base : EquipTypeInfo
    {
        public EquipTypeInfo_SA_94_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Default bus address 1 lies inside the range accepted by ValidateBusAddress.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DriverFileName = string.Empty;
            this.DefaultBusAddress = 1;
            // Protocol numbers 0 to 2 select 8 data bits with no, even or odd parity and one stop
            // bit.
            DefineProtocol(0, "8N1");
            DefineProtocol(1, "8E1");
            DefineProtocol(2, "8O1");

            // Every listed connection group is allowed for all connection type cases.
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

            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
        }


        /// <summary>
        /// Inclusive range: 0 and 999999 pass, while -1 and 1000000 fail.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return 0 <= busAddress && busAddress <= 999999; 
        }

        /// <summary>
        /// Text is first parsed as an int, so null, non-numeric or too-large input returns false;
        /// "42" parses and passes the range check.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            int ba;
            if (int.TryParse(busAddress, out ba))
                return ValidateBusAddress(ba);

            return false;
        }

        /// <summary>
        /// Every archive table, whatever its type, stamps rows at the end of their interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// The software version is the stored device version string, unchanged.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }
   }
}
