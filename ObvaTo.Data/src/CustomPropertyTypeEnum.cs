using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип пользовательского свойства объекта
    /// </summary>
    public enum CustomPropertyTypeEnum
    {
        /// <summary>
        /// Строка
        /// </summary>
        [Description("Строка")]
        String = 0,
        /// <summary>
        /// Целое число
        /// </summary>
        [Description("Целое число")]
        Integer = 1,
        /// <summary>
        /// Вещественное число
        /// </summary>
        [Description("Вещественное число")]
        Double = 2,
        /// <summary>
        /// Дата и время
        /// </summary>
        [Description("Дата и время")]
        DateTime = 3,
        /// <summary>
        /// Логическое значение
        /// </summary>
        [Description("Логическое значение")]
        Boolean = 4,
        // Members used by other parts
        Bool = 5, Float, Int, Int32,
    }
}
