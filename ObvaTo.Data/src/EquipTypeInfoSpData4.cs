/*
 * Defines a recorder type whose subclasses supply the type and repreal codes while category and
 * search group are fixed to M4Data; every table reports its row time as the start of the next
 * interval.
 */
namespace ObvaTo.Data
{
	/// <summary>
	/// информация о типе регистратора
	/// </summary>
	public class EquipTypeInfoSpData4 : EquipTypeInfo
	{
		protected EquipTypeInfoSpData4(EquipTypeCodeEnum type,
			ReprealCodeEnum reprealCode
			)
			: base(type, EquipTypeCategoryEnum.M4Data, reprealCode, EquipSearchGroupEnum.M4Data)
		{
			DefaultBusAddress = 0;
			// Enables each listed connection group for all connection cases; groups not listed are
			// not enabled here.
			SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
		}

		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			return TableRowTimeTypeEnum.StartNextInterval;
		}
	}
}
