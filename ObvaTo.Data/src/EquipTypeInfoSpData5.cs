/*
 * Serves as the base for device types in the M4Extended category and M4Data search group. A
 * subclass supplies its own type code and ReprealCodeEnum value. This constructor sets bus address
 * 0 and enables eight connection groups, each for all connection cases. Every table of such a
 * device reports its row times as the start of the next interval.
 */
namespace ObvaTo.Data
{
    using System.Runtime.CompilerServices;
    using ObvaTo.Data.Transport;

    public class EquipTypeInfoSpData5 : EquipTypeInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected EquipTypeInfoSpData5(EquipTypeCodeEnum type, ReprealCodeEnum reprealCode) : base(type, EquipTypeCategoryEnum.M4Extended, reprealCode, EquipSearchGroupEnum.M4Data)
        {
            base.DefaultBusAddress = 0;
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // The table argument is ignored, so every table gets the same time type.
            return TableRowTimeTypeEnum.StartNextInterval;
        }
    }
}
