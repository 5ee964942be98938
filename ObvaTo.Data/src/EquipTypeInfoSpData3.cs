/*
 * Describes the Спектр-Данные-3 device family for the data layer. The protected constructor fixes
 * the category to SpData3, sets bus address zero and enables a fixed set of serial, modem, radio,
 * optical and gateway connection groups, each for ConnectionTypeCaseEnum.All. Derived device types
 * build on this. Two overrides supply shared answers: every archive table is stamped at the start
 * of the next interval, and the software version is taken unchanged from the settings read from
 * the device.
 */
#nullable enable

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  /// <summary>
  /// Прибор Спектр-Данные-3.
  /// </summary>
  public class EquipTypeInfoSpData3 : EquipTypeInfo
  {
    /// <summary>
    /// Конструктор базового класса прибора.
    /// </summary>
    /// <param name="settings">Спецификация прибора. Предоставляет доступ к дополнительным настройкам.</param>
    protected EquipTypeInfoSpData3([NotNull] EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.SpData3)
    {
      // Set before any connection group is registered; a derived constructor runs after this one,
      // so an assignment there replaces this zero.
      DefaultBusAddress = 0; //Особенности проекта
      // Each group in this list is passed ConnectionTypeCaseEnum.All, none a narrower case.
      SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.OptoPortIEC1107, ConnectionTypeCaseEnum.All);

      // The second block lists the named modem and GPRS gateway groups, each also enabled for all
      // cases.
      SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
      SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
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
    /// Запрос типа записи времени для таблицы.
    /// </summary>
    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
    {
      // The table argument is not examined, so any table of a derived device gets
      // StartNextInterval unless that device overrides this method again.
      return TableRowTimeTypeEnum.StartNextInterval;
    }

    /// <summary>
    /// Захват версии прибора, считанной из прибора, при считывании настроек.
    /// </summary>
    /// <param name="equipSettingsInfo">Экземпляр <see cref="EquipSettingsInfo"/>, для которого выполнялось считывание.</param>
    /// <returns>Строка с версией прибора.</returns>
    public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
      // Returns the value stored as Version while the settings were read, without parsing it, so
      // whatever a derived device puts under Version is what gets reported here.
      return equipSettingsInfo.Version;
    }
  }
}
