using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Справочник драйверов приборов адаптеров АССВ/АСЕВ и тексты событий адаптеров.
    /// </summary>
    public static class AssvHelper
    {
        private static readonly Dictionary<int, AssvDriverInfo> drivers = new Dictionary<int, AssvDriverInfo>();
        private static readonly List<string> swValues1 = new List<string>();
        private static readonly List<string> swValues2 = new List<string>();

        /// <summary>
        /// Драйверы по коду типа прибора АССВ (AssvDriverInfo.AssvEquipTypeId).
        /// </summary>
        public static ReadOnlyDictionary<int, AssvDriverInfo> Drivers { get; } = new ReadOnlyDictionary<int, AssvDriverInfo>(drivers);

        private static readonly Dictionary<int, AssvDriverInfo> driversByDriverType = new Dictionary<int, AssvDriverInfo>();

        /// <summary>
        /// Драйверы по типу драйвера, который сообщает адаптер (AssvDriverInfo.iDriverID).
        /// </summary>
        public static ReadOnlyDictionary<int, AssvDriverInfo> DriversByDriverType { get; } = new ReadOnlyDictionary<int, AssvDriverInfo>(driversByDriverType);

        /// <summary>
        /// Тексты событий адаптера АССВ-030/АСЕВ-040 по коду события.
        /// </summary>
        public static ReadOnlyCollection<string> SwValues1 { get; } = new ReadOnlyCollection<string>(swValues1);

        /// <summary>
        /// Тексты событий адаптера АССВ-030 2.0 по коду события.
        /// </summary>
        public static ReadOnlyCollection<string> SwValues2 { get; } = new ReadOnlyCollection<string>(swValues2);

        /// <summary>
        /// В справочнике - драйверы, которые называет код: 0 - прибор не задан (GetAssvEquipTypeCode даёт 0 для
        /// драйвера, которого нет в справочнике) и 95 - коммуникатор (EquipTypeCodeEnum.Communicator; адаптер
        /// сообщает для него тип драйвера ReprealCodeEnum.Communicator). Оба всегда открывают список драйверов
        /// (AdaptersHelper.GetDriversOnViewOrder), у обоих нет событий прибора. Имена файлов драйверов, скорости
        /// обмена с прибором и тексты событий адаптера код не задаёт: их в справочнике нет.
        /// </summary>
        static AssvHelper()
        {
            AddDriver(new AssvDriverInfo { AssvEquipTypeId = (int)EquipTypeCodeEnum.None, iDriverID = (int)ReprealCodeEnum.Any, sEqName = "Не задан", Speeds = new ReadOnlyCollection<AssvEquipSpeed>(new AssvEquipSpeed[0]) });
            AddDriver(new AssvDriverInfo { AssvEquipTypeId = (int)EquipTypeCodeEnum.Communicator, iDriverID = (int)ReprealCodeEnum.Communicator, sEqName = "Коммуникатор", Speeds = new ReadOnlyCollection<AssvEquipSpeed>(new AssvEquipSpeed[0]) });
        }

        internal static void AddDriver(AssvDriverInfo driverInfo)
        {
            drivers[driverInfo.AssvEquipTypeId] = driverInfo;
            driversByDriverType[driverInfo.iDriverID] = driverInfo;
        }

        /// <summary>
        /// Код типа прибора, сообщаемый адаптером (тип драйвера), как ReprealCodeEnum; Unknown - код не известен.
        /// </summary>
        public static ReprealCodeEnum? GetReprealCode(int driverType)
        {
            return Enum.IsDefined(typeof(ReprealCodeEnum), driverType) ? (ReprealCodeEnum)driverType : ReprealCodeEnum.Unknown;
        }

        /// <summary>
        /// Код типа прибора АССВ (ключ Drivers) по типу драйвера, который сообщает адаптер; 0 - драйвер не известен.
        /// </summary>
        public static int GetAssvEquipTypeCode(int driverType)
        {
            return DriversByDriverType.TryGetValue(driverType, out var driverInfo) ? driverInfo.AssvEquipTypeId : 0;
        }

        // Семейства адаптеров - флаги старшего байта AssvDeviceTypeEnum (проверка HasFlag, как в AssvDriverInfo.GetFileName).

        /// <summary>АССВ-030 любой версии (и АССВ-030 2.0).</summary>
        public static bool HasAnyAssv(this AssvDeviceTypeEnum type) => type.HasFlag(AssvDeviceTypeEnum.Assv) || type.HasFlag(AssvDeviceTypeEnum.Assv2);

        /// <summary>АСЕВ-040.</summary>
        public static bool HasAnyAsev(this AssvDeviceTypeEnum type) => type.HasFlag(AssvDeviceTypeEnum.Asev);

        /// <summary>АССВ-030 2.0.</summary>
        public static bool HasAssv2(this AssvDeviceTypeEnum type) => type.HasFlag(AssvDeviceTypeEnum.Assv2);

        /// <summary>АССВ-030 с модулем SIM800.</summary>
        public static bool HasAssvSim800(this AssvDeviceTypeEnum type) => type.HasFlag(AssvDeviceTypeEnum.AssvSim800);

        /// <summary>Адаптеры нового поколения; из описанных в перечислении это АССВ-030 2.0.</summary>
        public static bool HasAnyNewAdapter(this AssvDeviceTypeEnum type) => type.HasFlag(AssvDeviceTypeEnum.Assv2);
    }

    /// <summary>
    /// Событие прибора, передаваемое адаптером АССВ (номер и текст).
    /// </summary>
    public class AssvEquipEvent
    {
        /// <summary>Номер бита события в группе событий прибора (-1 - событие не отображается).</summary>
        public int Number { get; internal set; }

        /// <summary>Группа событий прибора (ключ EquipTypeInfo.EquipEventGroups).</summary>
        public string Group { get; internal set; }

        public string Name { get; internal set; }

        /// <summary>Событие пропускается при разборе файлов адаптера (так помечено в описании драйвера).</summary>
        public bool Skip { get; internal set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
