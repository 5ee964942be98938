/*
 * Abstract base for the Elster LIS200 device types, fixing what they share: the LIS200 category,
 * support for parameters and archives, a default bus address of 0, and one common list of
 * connection group types. Derived types pass their settings to the protected constructor and
 * inherit this setup, along with the rule that table rows are stamped at the start of the next
 * interval.
 */
namespace ObvaTo.Data
{
  public abstract class EquipTypeInfo_Elster_LIS200_Base : EquipTypeInfo
  {

    #region Init

    protected EquipTypeInfo_Elster_LIS200_Base(EquipTypeInfoSettings settings)
      : base(settings, EquipTypeCategoryEnum.ElsterLIS200)
    {
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

      DefaultBusAddress = 0;

      // Every connection group is registered with ConnectionTypeCaseEnum.All, so the whole family
      // gains or loses a connection kind through this list.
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
    }
    #endregion
    #region Override

    /// <summary>
    /// Returns the same value for every table and ignores tableInfo, so a subclass that needs a
    /// per-table row time must override this again.
    /// </summary>
    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo) => TableRowTimeTypeEnum.StartNextInterval;
    #endregion
  }
}
