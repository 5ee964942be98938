using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Where equipment of a type may be added, which bus address and serial number it takes, the sync of the
    /// Present tables' field rows, and the expected response count of an archive poll.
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
        /// May the type sit under the host? Under a group connection the type must list the connection's kind
        /// (EquipTypeInfo.ConnectionTypes, a case other than None); under a system node the device gets a
        /// connection of its own, so the type must list some connection kind; under a gateway equipment the type
        /// must be one of the types that gateway carries (the ASPD-051A, Pulsar IoT or Logika gateway types, as
        /// VspFormEquip picks the default child type).
        /// </summary>
        public static bool AllowEquipType(EquipTypeInfoMaker maker, object host)
        {
            if (maker == null)
                return false;
            var connectionTypes = maker.EquipTypeInfo.ConnectionTypes;
            switch (host)
            {
                case DbGroupConnection groupConnection:
                    return maker.EquipTypeInfo.GetConnectionTypeCase((ConnectionTypeEnum)groupConnection.Type) != ConnectionTypeCaseEnum.None;
                case DbSystemNode _:
                    return connectionTypes.Any(it => it.Key != ConnectionTypeEnum.None && it.Value != ConnectionTypeCaseEnum.None);
                case DbEquip gateway when gateway.EquipTypeId != null:
                    var gatewayCode = (EquipTypeCodeEnum)gateway.EquipTypeId.Code;
                    if (gatewayCode == EquipTypeCodeEnum.Aspd0D51A)
                        return Aspd051AEquipTypes.Contains(maker.Code);
                    if (gatewayCode == EquipTypeCodeEnum.PulsarIoT || PulsarIoTEquipTypes.Contains(gatewayCode))
                        return PulsarIoTEquipTypes.Contains(maker.Code);
                    return LogikaGatewayEquipTypes.Contains(maker.Code);
            }
            return false;
        }

        /// <summary>
        /// May equipment be added under the host? Under a system node and a group connection, and under the
        /// gateway equipment for which the equipment tree opens the new-equipment form (ВКГ, the Logika gateway
        /// types, the Pulsar IoT types).
        /// </summary>
        public static bool AllowAddEquip(object host)
        {
            switch (host)
            {
                case DbSystemNode _:
                case DbGroupConnection _:
                    return true;
                case DbEquip equip when equip.EquipTypeId != null:
                    var code = (EquipTypeCodeEnum)equip.EquipTypeId.Code;
                    return code == EquipTypeCodeEnum.ВКГ || LogikaGatewayEquipTypes.Contains(code) || PulsarIoTEquipTypes.Contains(code);
            }
            return false;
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
                        wanted[(tableId, field.Name)] = field.Settings?.MeasureUnit != null ? (int)field.Settings.MeasureUnit.Type : null;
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
