using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
   /// <summary>
   /// Тип оборудования "ОВЕН ПР". Базовый класс для конкретных модификаций прибора.
   /// </summary>
   public class EquipTypeInfo_OWEN_PR : EquipTypeInfo
   {
      #region ctor

      /// <summary>
      /// Конструктор.
      /// </summary>
      protected EquipTypeInfo_OWEN_PR(EquipTypeInfoSettings settings)
         : base(settings, EquipTypeCategoryEnum.Modbus)
      {
         // Every PR variant shares the same default address and connection list, so both
         // constructors apply them here, after the base constructor has run.
         DefaultOWENSetting();
      }

      /// <summary>
      /// Конструктор.
      /// </summary>
      protected EquipTypeInfo_OWEN_PR(EquipTypeInfoSettings settings, EquipTypeCategoryEnum category)
         : base(settings, category)
      {
         // Same defaults as the other constructor. A subclass that needs a different bus address
         // or connection set should override them after this call.
         DefaultOWENSetting();
      }

      /// <summary>
      /// Fills in the common defaults for all PR types. Derived constructors run after this, so
      /// anything they assign (for example Capability or the TRM's own DefaultBusAddress) takes
      /// precedence.
      /// </summary>
      protected void DefaultOWENSetting()
      {
         // Default bus number offered for a new device. It must stay inside the 0..0xFF range that
         // ValidateBusAddress accepts.
         DefaultBusAddress = 0x10;
         // Each connection group is enabled for every connection case. Removing a line here hides
         // that transport for all PR variants at once.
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
      }

      #endregion

      #region Overrides

      #region Table operations

      /// <summary>
      /// Вызывается для определения типа поля времени в записи таблицы формата прибора.
      /// </summary>
      protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
      {
         // Table rows from these devices are stamped at the end of their interval. For example, an
         // hourly row stamped 10:00 covers 09:00 to 10:00.
         return TableRowTimeTypeEnum.EndOfInterval;
      }

      #region Virtual validate bus address

      /// <summary>
      /// Проверить корректность номера прибора.
      /// </summary>
      /// <param name="busAddress">Номер прибора на шине.</param>
      /// <returns>
      /// Возвращает <b>true</b>, если номер прибора корректен, иначе <b>false</b>.
      /// </returns>
      public override bool ValidateBusAddress(int busAddress)
      {
         // The bus number must fit in one byte, so 0 to 255 inclusive is accepted. Both 256 and -1
         // are rejected.
         return (0 <= busAddress && busAddress <= 0xFF);
      }

      /// <summary>
      /// Проверить корректность номера прибора.
      /// </summary>
      /// <param name="busAddress">Номер прибора на шине.</param>
      /// <returns>
      /// Возвращает <b>true</b>, если номер прибора корректен, иначе <b>false</b>.
      /// </returns>
      public override bool ValidateBusAddress(string busAddress)
      {
         int value;
         // Text that is empty, non-numeric or too large for int fails TryParse and returns false
         // before the range check runs. For example, "300" parses but then fails the range check.
         return int.TryParse(busAddress, out value) && ValidateBusAddress(value);
      }
      #endregion

      #region Enter channel

      /// <summary>
      /// Возвращает минимальный входящий канал связи
      /// </summary>
      public override int GetMinEnterChannel()
      {
         // Enter channels may be anything from 0 up to the maximum below, which is the full
         // unsigned 16-bit range.
         return 0;
      }

      /// <summary>
      /// Возвращает максимальный входящий канал связи
      /// </summary>
      public override int GetMaxEnterChannel()
      {
         // This is the largest value of an unsigned 16-bit number (0xFFFF).
         return 65535;
      }

      /// <summary>
      /// The read code of parameters may be edited by the user for all PR variants.
      /// </summary>
      public override bool IsEditableReadCode()
      {
         return true;
      }

      #endregion

      #endregion

      #endregion
   }
}
