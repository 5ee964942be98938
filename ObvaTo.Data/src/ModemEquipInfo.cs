namespace ObvaTo.Data
{
    /// <summary>
    /// Immutable outside the assembly: instances are built only through the internal constructor.
    /// </summary>
    public class ModemEquipInfo
    {
        public int DriverTypeId { get; private set; }
        public int InterfaceType { get; private set; }
        public string Name { get; private set; }

        internal ModemEquipInfo(int driverTypeId, int interfaceType, string name)
        {
            DriverTypeId = driverTypeId;
            InterfaceType = interfaceType;
            Name = name;
        }

        private static ModemEquipInfo[] equips;

        /// <summary>
        /// Приборы программы настройки модема: коды драйвера (ReprealCodeEnum), которые называет её форма
        /// (7 выбран по умолчанию; 14, 19 и 24 - без звонков до автоответа; 15 - только 19200), с именами типов
        /// оборудования с этим кодом драйвера. Все подключаются к модему через один интерфейс прибора (1; 0 -
        /// прибор без модема).
        /// </summary>
        public static IReadOnlyList<ModemEquipInfo> Equips => equips ??= new[] { 7, 14, 15, 19, 24 }
            .Select(c => new ModemEquipInfo(c, 1, EquipTypeHelper.GetPossibleEquipTypeInfos((ReprealCodeEnum)c).First().Name)).ToArray();
    }
}
