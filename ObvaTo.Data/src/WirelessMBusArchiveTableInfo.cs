/*
 * Describes how the monthly archive records of two Wireless M-BUS device types map to table
 * fields. Each table holds a device type, an archive kind and an ordered list of
 * WirelessMBusTableFieldInfo, and each entry pairs a column name, a stored data type, a unit and a
 * RealDeviceDataType for the device-side value. The base class only creates the empty list; each
 * sealed subclass fills it in its constructor, so the field order is the order of the Add calls.
 */
using System;
using System.Collections.Generic;

using DevExpress.Xpo;

namespace ObvaTo.Data
{
    /// <summary>
    /// Сведения о структуре таблицы архива прибора по протоколу Wireless M-BUS.
    /// </summary>
    public class WirelessMBusArchiveTableInfo
    {
        /// <summary>
        /// Архив.
        /// </summary>
        public ArchiveTypeEnum ArchiveType;

        /// <summary>
        /// Тип прибора.
        /// </summary>
        public EquipTypeCodeEnum Type { get; private set; }

        /// <summary>
        /// Поля таблицы.
        /// </summary>
        public List<WirelessMBusTableFieldInfo> Fields { get; internal set; }

        /// <summary>
        /// Fields starts empty here, and subclasses rely on it being non-null before they add
        /// entries.
        /// </summary>
        public WirelessMBusArchiveTableInfo(EquipTypeCodeEnum type, ArchiveTypeEnum archiveType)
        {
            Type = type;
            ArchiveType = archiveType;
            Fields = new List<WirelessMBusTableFieldInfo>();
        }
    }

    /// <summary>
    /// Сведения о структуре таблицы месячного архива ТСРК.
    /// </summary>
    public sealed class WirelessMBusArchiveTableInfo_TSRK : WirelessMBusArchiveTableInfo
    {
        public WirelessMBusArchiveTableInfo_TSRK() :
            base(EquipTypeCodeEnum.GallezaTSRK, ArchiveTypeEnum.Month)
        {
            // Time is stored as DateTime, but its device-side type is declared as Int64.
            Fields.Add(new WirelessMBusTableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), MeasureUnitTypeEnum.None, new RealDeviceDataType(typeof(Int64), 6, 5)));
            Fields.Add(new WirelessMBusTableFieldInfo("Q", TableFieldDataType.Int64, MeasureUnitTypeEnum.KiloJoule, new RealDeviceDataType(typeof(Int64), 8, 6)));
            Fields.Add(new WirelessMBusTableFieldInfo("Tнар", TableFieldDataType.Int32, MeasureUnitTypeEnum.Second, new RealDeviceDataType(typeof(Int32), 4, 7)));
            // This entry has an empty name but a full definition, so it still takes its place in
            // the field order.
            Fields.Add(new WirelessMBusTableFieldInfo(String.Empty, TableFieldDataType.Int32, MeasureUnitTypeEnum.Second, new RealDeviceDataType(typeof(Int32), 4, 8)));
            // НСр and НС share the same Int16 device-side arguments and differ only in the values
            // passed to WirelessRealDeviceExtension.
            Fields.Add(new WirelessMBusTableFieldInfo("НСр", TableFieldDataType.Int16, MeasureUnitTypeEnum.None, 
                new RealDeviceDataType(typeof(Int16), 2, 9, new WirelessRealDeviceExtension(0xff, 0))));
            Fields.Add(new WirelessMBusTableFieldInfo("НС", TableFieldDataType.Int16, MeasureUnitTypeEnum.None, 
                new RealDeviceDataType(typeof(Int16), 2, 9, new WirelessRealDeviceExtension(0xff00, 8))));
        }
    }

    /// <summary>
    /// Сведения о структуре таблицы месячного архива МР УРСВ-011.
    /// </summary>
    public sealed class WirelessMBusArchiveTableInfo_URSV011 : WirelessMBusArchiveTableInfo
    {
        /// <summary>
        /// Same layout as the ТСРК table, except that the second column is Vплюс in liters and a
        /// single НС field has no WirelessRealDeviceExtension.
        /// </summary>
        public WirelessMBusArchiveTableInfo_URSV011() :
            base(EquipTypeCodeEnum.Galleza_MR_URSV_011, ArchiveTypeEnum.Month)
        {
            Fields.Add(new WirelessMBusTableFieldInfo(
                "Time", new TableFieldDataType(typeof(DateTime)), MeasureUnitTypeEnum.None, new RealDeviceDataType(typeof(Int64), 6, 5)));
            Fields.Add(new WirelessMBusTableFieldInfo(
                "Vплюс", TableFieldDataType.Int64, MeasureUnitTypeEnum.Liter, new RealDeviceDataType(typeof(Int64), 8, 6)));
            Fields.Add(new WirelessMBusTableFieldInfo(
                "Tнар", TableFieldDataType.Int32, MeasureUnitTypeEnum.Second, new RealDeviceDataType(typeof(Int32), 4, 7)));
            Fields.Add(new WirelessMBusTableFieldInfo(
                String.Empty, TableFieldDataType.Int32, MeasureUnitTypeEnum.Second, new RealDeviceDataType(typeof(Int32), 4, 8)));
            Fields.Add(new WirelessMBusTableFieldInfo(
                "НС", TableFieldDataType.Int16, MeasureUnitTypeEnum.None, new RealDeviceDataType(typeof(Int16), 2, 9)));
        }
    }
}
