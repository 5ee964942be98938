using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using static Project_WMBus.wMBusModule;

namespace ObvaTo.Data
{
    public static partial class EquipTypeHelper
    {
        /// <summary>
        /// Описатель типа оборудования по коду; null, если код не зарегистрирован.
        /// </summary>
        public static EquipTypeInfoMaker FindEquipTypeMaker(EquipTypeCodeEnum equipTypeCode) =>
            EquipTypeMakers.TryGetValue(equipTypeCode, out EquipTypeInfoMaker maker) ? maker : null;

        /// <summary>
        /// Описание типа оборудования по коду; null, если код не зарегистрирован.
        /// </summary>
        public static EquipTypeInfo FindEquipType(EquipTypeCodeEnum equipTypeCode) => FindEquipTypeMaker(equipTypeCode)?.EquipTypeInfo;

        public static bool TryFindEquipType(EquipTypeCodeEnum equipTypeCode, out EquipTypeInfo equipTypeInfo) =>
            (equipTypeInfo = FindEquipType(equipTypeCode)) != null;

        /// <summary>
        /// Время прибора, заданное числом секунд от 01.01.1970.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp) => new DateTime(1970, 1, 1).AddSeconds(unixTimeStamp);

        /// <summary>
        /// Дополнительная версия прибора из ответа прибора (без пробелов по краям).
        /// </summary>
        public static string GetExtendedVersion(string value, bool fromDevice = true) => value?.Trim();

        /// <summary>
        /// Описание типа по коду; для незарегистрированного кода - общий ModBus-прибор.
        /// </summary>
        public static EquipTypeInfo GetEquipTypeInfoOrGeneric(EquipTypeCodeEnum equipTypeCode) => FindEquipType(equipTypeCode) ?? FindEquipType(EquipTypeCodeEnum.Modbus);

        /// <summary>
        /// Тип доступен для выбора: выпущенный, отладочный - только при разрешении отладочного оборудования.
        /// </summary>
        public static bool AllowEquipTypeInfo(EquipTypeInfoMaker maker, bool allowDebugEquips) =>
            maker.State == UsageStateEnum.Release || (maker.State == UsageStateEnum.Debug && allowDebugEquips);

        /// <summary>
        /// Типы с данным кодом драйвера (кодом перекрестной совместимости); null, если код не задан.
        /// </summary>
        public static EquipTypeInfoMaker[] GetPossibleEquipTypeInfos(ReprealCodeEnum? reprealCode) =>
            reprealCode is null ? null : EquipTypeMakers.Values.Where(c => c.ReprealCode == reprealCode).ToArray();

        /// <summary>
        /// Тип по коду драйвера; по версии прибора - уточненный тип той же группы поиска.
        /// </summary>
        public static EquipDriverType GetNormalizeDeviceDriverType(ReprealCodeEnum driverType, string version = null)
        {
            EquipTypeInfoMaker maker = GetPossibleEquipTypeInfos(driverType).FirstOrDefault();
            if (maker is not null && !version.IsNullOrWhiteSpace())
                maker = FindEquipTypeMaker(GetEquipTypeByVersion(version, maker.SearchGroup, maker.EquipTypeInfo)) ?? maker;
            return new EquipDriverType(driverType, maker);
        }

        /// <summary>
        /// Тип прибора Wireless M-Bus по производителю, типу устройства и версии; null, если не описан.
        /// </summary>
        public static WMBusEquipTypeInfo FindWMBusEquipType(ushort manufacturerId, DeviceTypeCode deviceType, byte version) =>
            WMBusEquipTypes.TryGetValue(new(manufacturerId, deviceType, version), out WMBusEquipTypeInfo info) ? info : null;

        public static WMBusEquipTypeInfo FindWMBusEquipType(ushort manufacturerId, byte deviceType, byte version) => FindWMBusEquipType(manufacturerId, (DeviceTypeCode)deviceType, version);

        /// <summary>
        /// Дата и время типа F (EN 13757-3, 4 байта).
        /// </summary>
        public static DateTime TimeTypeFToDateTime(byte[] data) => TypeIToDateTime(data);

        /// <summary>
        /// Приборы с данным заводским номером и типом (по Id, описателю или Guid типа).
        /// </summary>
        public static List<DbEquip> FindEquips(Session session, string serialNumber, int equipTypeId) =>
            session.Query<DbEquip>().Where(c => c.SerialNumber == serialNumber && c.EquipTypeId.Id == equipTypeId).ToList();

        public static List<DbEquip> FindEquips(Session session, string serialNumber, EquipTypeInfoMaker equipTypeMaker) =>
            FindEquipsBySerialNumberAndCode(session, serialNumber, (int)equipTypeMaker.Code);

        public static List<DbEquip> FindEquips(IEnumerable<DbEquip> equips, string serialNumber, Guid equipTypeGuid) =>
            equips.Where(c => c.SerialNumber == serialNumber && c.EquipTypeId is not null && Guid.TryParse(c.EquipTypeId.Guid, out Guid g) && g == equipTypeGuid).ToList();

        public static List<DbEquip> FindEquipsBySerialNumberAndCode(Session session, string serialNumber, params int[] equipTypeCodes) =>
            session.Query<DbEquip>().Where(c => c.SerialNumber == serialNumber && equipTypeCodes.Contains(c.EquipTypeId.Code)).ToList();

        public static List<DbEquip> FindEquipsbySerialNumber(Session session, string serialNumber) =>
            session.Query<DbEquip>().Where(c => c.SerialNumber == serialNumber).ToList();

        public static List<DbEquip> FindEquipsbyNetworkId(Session session, string networkId) =>
            session.Query<DbEquip>().Where(c => c.NetworkId == networkId).ToList();
    }
}
