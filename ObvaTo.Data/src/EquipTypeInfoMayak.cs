/*
 * Describes the "Маяк" device type for the Mayak category. The constructor sets the default bus
 * address to 1 and registers the connection groups the type accepts, each with
 * ConnectionTypeCaseEnum.All. Bus-address checks accept any non-negative int. The string overload
 * parses the text first and then applies the same int check.
 */
#region << Using >>

using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using ObvaTo.Data.Transport;

#endregion

namespace ObvaTo.Data
{
	/// <summary>
	/// "Маяк"
	/// </summary>
	public class EquipTypeInfoMayak : EquipTypeInfo
	{
		#region << Constructors >>

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		/// <param name="settings">Настройки типа прибора, загруженные из файла settings.xml</param>
		public EquipTypeInfoMayak(EquipTypeInfoSettings settings)
			: base(settings, EquipTypeCategoryEnum.Mayak)
		{
			#region Параметры подключения

			// The default address of 1 passes ValidateBusAddress, since any value from 0 up is
			// accepted.
			DefaultBusAddress = 1;
			// From here down, each connection group this type supports is passed to
			// SetConnectionGroupType with ConnectionTypeCaseEnum.All, one call per group.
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
			#endregion
		}
		#endregion

		#region << Virtual methods >>

		/// <summary>
		/// Определяет корректность значения сетевого адреса прибора
		/// </summary>
		/// <param name="busAddress">Сетевой адрес прибора</param>
		public override bool ValidateBusAddress(int busAddress)
		{
			// The upper bound always holds for an int, so only the sign matters: -1 gives false,
			// while 0 and 1 give true.
			return 0 <= busAddress && busAddress <= int.MaxValue;
		}

		/// <summary>
		/// Определяет корректность значения сетевого адреса прибора
		/// </summary>
		/// <param name="busAddress">Сетевой адрес прибора</param>
		public override bool ValidateBusAddress(string busAddress)
		{
			int n;
			// TryParse returns false for null, empty, non-numeric or out-of-range text, so the int
			// check runs only on a parsed value. For example, "17" parses to 17 and passes, while
			// "-3" parses but fails the check.
			return int.TryParse(busAddress, out n) && ValidateBusAddress(n);
		}

		#endregion
	}
}
