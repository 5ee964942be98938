#region using


#endregion

namespace ObvaTo.Data
{
    /// <summary>
    /// Описание свойств нового типа оборудования
    /// </summary>
    public class EquipTypeInfoSettings
    {
        #region Публичные свойства

        /// <summary>
        /// Код типа прибора
        /// </summary>
        public EquipTypeCodeEnum EquipTypeCode { get; private set; }

        /// <summary>
        /// Код перекрестной совместимости
        /// </summary>
        public ReprealCodeEnum ReprealCode { get; private set; }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Статус доступности
        /// </summary>
        public UsageStateEnum State { get; private set; }

        /// <summary>
        /// Группа для поиска
        /// </summary>
        public EquipSearchGroupEnum SearchGroup { get; private set; }

        /// <summary>
        /// Назначение
        /// </summary>
        public EquipTypePurposeEnum Purpose { get; private set; }

        /// <summary>
        /// Тип заводского номера
        /// </summary>
        public EquipSerialNumberTypeEnum SerialNumberType { get; private set; }

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="equipTypeCode"></param>
        /// <param name="reprealCode"></param>
        /// <param name="name"></param>
        /// <param name="state"></param>
        /// <param name="searchGroup"></param>
        /// <param name="purpose"></param>
        /// <param name="serialNumberType"></param>
        public EquipTypeInfoSettings(EquipTypeCodeEnum equipTypeCode, ReprealCodeEnum reprealCode, string name, UsageStateEnum state,
            EquipSearchGroupEnum searchGroup, EquipTypePurposeEnum purpose, EquipSerialNumberTypeEnum serialNumberType)
        {
            // All values are fixed at construction and have private setters, so one instance can
            // be shared between the maker and the description it builds.
            this.EquipTypeCode = equipTypeCode;
            this.ReprealCode = reprealCode;
            this.Name = name;
            this.State = state;
            this.SearchGroup = searchGroup;
            this.Purpose = purpose;
            this.SerialNumberType = serialNumberType;
        }

        #endregion
    }
}
