namespace ObvaTo.Data
{
    /// <summary>
    /// Тип устройства из пакета WM-Bus МАРШРУТ
    /// </summary>
    public class WMBusEquipTypeInfo
    {
        /// <summary>
        /// Код типа в составе адаптера
        /// </summary>
        public EquipTypeCodeEnum EquipTypeCode { get; private set; }

        /// <summary>
        /// Строка с версией
        /// </summary>
        public string VersionString { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="equipTypeCode">Перекрестный код</param>
        /// <param name="versionString"></param>
        internal WMBusEquipTypeInfo(EquipTypeCodeEnum equipTypeCode, string versionString)
        {
            // The version string is stored as given, with no null or format check.
            this.EquipTypeCode = equipTypeCode;
            this.VersionString = versionString;
        }
    }
}
