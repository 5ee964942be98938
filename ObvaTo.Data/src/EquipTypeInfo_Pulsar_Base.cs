/*
 * Base class for Pulsar device types. It sets the Pulsar category, the parameter and archive
 * capabilities and the list of allowed connection groups. It also supplies behaviour shared by
 * subclasses: the bus address range check, next-interval row timestamps and the software version
 * lookup.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Базовый класс для всех пульсаров
    /// </summary>
    public abstract class EquipTypeInfo_Pulsar_Base : EquipTypeInfo
    {
        // Номера битов слова событий (EventID_n - бит n).
        protected const int EventID_0 = 0, EventID_1 = 1, EventID_2 = 2, EventID_3 = 3, EventID_4 = 4, EventID_5 = 5, EventID_6 = 6, EventID_7 = 7,
            EventID_8 = 8, EventID_9 = 9, EventID_10 = 10, EventID_11 = 11, EventID_12 = 12, EventID_13 = 13, EventID_14 = 14;

        protected EquipTypeInfo_Pulsar_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Pulsar)
        {
            // Reading current parameters and reading archives are the two capabilities enabled
            // here.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            //Настройки соединений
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
        }

        /// <summary>
        /// Accepts up to eight decimal digits. For example, 99999999 passes, while 100000000 and -1
        /// fail.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return 0 <= busAddress && busAddress <= 99999999;
        }

        public override bool ValidateBusAddress(string busAddress)
        {
            int id;
            // Strings that int.TryParse accepts, including a leading sign or whitespace, go
            // through the numeric range check. Anything else, including values beyond the Int32
            // range, returns false.
            if (int.TryParse(busAddress, out id))
            {
                return ValidateBusAddress(id);
            }
            return false;
        }

        /// <summary>
        /// Each archive row is stamped with the start of the next interval, whatever the table.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            //Переходящее время
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Reads the "ExtendedVersion" key, not the "Version" setting that EquipTypeInfo_Pulsar_6M
        /// fills from the device.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            //Версия
            return equipSettingsInfo["ExtendedVersion"];
        }
    }
}
