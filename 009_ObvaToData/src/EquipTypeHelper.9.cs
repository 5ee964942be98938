using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Members other parts call (002, 013, 024) in their plainest reading; no device list or rule is invented.
    /// </summary>
    public static partial class EquipTypeHelper
    {
        /// <summary>
        /// Types without a bus address whose serial number addresses them; the catalogue has none.
        /// </summary>
        public static ReadOnlyCollection<EquipTypeCodeEnum> UnavailableBusAddressEqualsSerialNumberEquipTypes { get; } =
            new ReadOnlyCollection<EquipTypeCodeEnum>(new EquipTypeCodeEnum[0]);

        /// <summary>
        /// Serial number check of the types in UnavailableBusAddressEqualsSerialNumberEquipTypes: not empty.
        /// </summary>
        public static bool CheckBetarSerial(this string serialNumber)
        {
            return !StringHelper.IsNullOrWhiteSpace(serialNumber);
        }

        /// <summary>
        /// Bus address of a type from the catalogue's lists: none (UnavailableBusAddressEquipTypes), shown but not
        /// editable (DisabledBusAddressEquipTypes), otherwise shown and editable.
        /// </summary>
        public static BusAddressAvailability GetBusAddressAvailability(ConnectionTypeEnum connectionType, EquipTypeCodeEnum code, EquipTypeCodeEnum? parentCode)
        {
            if (UnavailableBusAddressEquipTypes.Contains(code))
                return new BusAddressAvailability(BusAddressTypeEnum.NotAvailable, false);
            if (DisabledBusAddressEquipTypes.Contains(code))
                return new BusAddressAvailability(BusAddressTypeEnum.BusAddress, true, false);
            return new BusAddressAvailability(BusAddressTypeEnum.BusAddress, true);
        }

        /// <summary>
        /// May the type sit under the host (system node, group connection or parent equipment)? No rule exists: yes.
        /// </summary>
        public static bool AllowEquipType(EquipTypeInfoMaker maker, object host)
        {
            return maker != null;
        }

        /// <summary>
        /// May equipment be added under the host (system node, group connection or parent equipment)? No rule exists: yes.
        /// </summary>
        public static bool AllowAddEquip(object host)
        {
            return true;
        }

        /// <summary>
        /// Serial number of a type from the catalogue: none for UnavailableSerialNumberEquipTypes (no rule for other
        /// connections exists), otherwise the type's own kind, shown and editable.
        /// </summary>
        public static SerialNumberAvailability GetSerialNumberAvailability(ConnectionTypeEnum connectionType, EquipTypeCodeEnum code)
        {
            if (UnavailableSerialNumberEquipTypes.Contains(code))
                return new SerialNumberAvailability(EquipSerialNumberTypeEnum.NotAvailable, false);
            return new SerialNumberAvailability(EquipTypeMakers.TryGetValue(code, out var maker) ? maker.SerialNumberType : EquipSerialNumberTypeEnum.Unknown, true);
        }

        /// <summary>
        /// Table TableField: one row per stored field of the Present table of every registered type's table
        /// (TableId = present table name, Name = field name, MeasureUnit = the field's unit), missing rows added,
        /// units updated, rows no longer described deleted.
        /// </summary>
        public static void SyncPresentTableField(UnitOfWork session)
        {
            var wanted = new Dictionary<(string TableId, string Name), int?>();
            foreach (var maker in EquipTypeMakers.Values)
            {
                var equipTypeInfo = maker.EquipTypeInfo;
                foreach (var tableInfo in equipTypeInfo.Tables.Values)
                {
                    var tableId = EquipTypeInfo.GetArchiveTableName(tableInfo, ArchiveTableTypeEnum.Present);
                    foreach (var field in tableInfo.Fields.Where(it => it.StorePresent != null && it.StorePresent.IsStored))
                        wanted[(tableId, field.Name)] = field.Settings?.MeasureUnit != null ? (int)field.Settings.MeasureUnit.Type : (int?)null;
                }
            }

            foreach (var row in session.Query<DbTableField>().ToList())
            {
                var key = (row.Key.TableId, row.Key.Name);
                if (!wanted.TryGetValue(key, out var measureUnit))
                {
                    session.Delete(row);
                    continue;
                }
                if (row.MeasureUnit != measureUnit)
                    row.MeasureUnit = measureUnit;
                wanted.Remove(key);
            }

            foreach (var item in wanted)
                new DbTableField(session) { Key = new DbTableField.KeyStruct { TableId = item.Key.TableId, Name = item.Key.Name }, MeasureUnit = item.Value };
        }

        /// <summary>
        /// Ожидаемое число ответов при опросе архива за интервал (для хода опроса): по одной записи
        /// на шаг архива, не меньше одного.
        /// </summary>
        public static int GetResponseCount(EquipTypeCodeEnum code, ArchiveTimeStampInterval interval, EquipSettingProcessReasonEnum reason)
        {
            return Math.Max(1, ArchiveTimeStamp.GetIntervalRowCount(interval.TimeStart, interval.TimeEnd));
        }
    }
}
