/*
 * Declares the traits shared by the SVTU_10_Mx equipment category. Its constructor reports
 * parameter and archive reading, defines two serial protocols and enables a fixed list of
 * connection groups. Its overrides answer the base class's questions about row timestamps, version
 * grouping, the bus address range and the software version. The derived type shown in this
 * document builds on these answers: it calls OnGetVersionGroup when it checks settings and fills
 * the SoftwareVersion entry that OnGetSoftwareVersion reads.
 */
namespace ObvaTo.Data
{
    public abstract class EquipTypeInfo_SVTU_10M_Base : EquipTypeInfo
    {
        protected EquipTypeInfo_SVTU_10M_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.SVTU_10_Mx)
        {
            // The two flags are OR-ed together, so both capabilities are reported at once.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // The numbers 0 and 1 are passed as the protocol identifiers along with the names, so
            // RS232 is protocol 0 and RS485 is protocol 1.
            this.DefineProtocol(0, "RS232");
            this.DefineProtocol(1, "RS485");

            // Each group below is enabled for every connection case, and every type derived from
            // this base inherits the whole list.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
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

        /// <summary>
        /// Every table of this category is stamped at the end of its interval, whichever table is
        /// asked about.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Only two groups exist. Null, empty or whitespace text gives -1, and any other text gives
        /// 0, so the actual version content is never compared. The derived settings check treats -1
        /// as a missing version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// The full unsigned 16-bit range is accepted, bounds included: 0 and 65535 pass, while -1
        /// and 65536 fail.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return 0 <= busAddress && busAddress <= 0xFFFF;
        }

        /// <summary>
        /// Returns whatever is stored under the SoftwareVersion key, which the derived response
        /// handler writes from the device reply.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["SoftwareVersion"];
        }
    }

}
