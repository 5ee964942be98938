namespace ObvaTo.Data
{
    /// <summary>
    /// Тип конвертации
    /// </summary>
    public enum ConvertTypeEnum
    {
        /// <summary>
        /// Нет
        /// </summary>
        None = 0,
        /// <summary>
        /// Умножение
        /// </summary>
        Multiply = 1,
        /// <summary>
        /// Деление
        /// </summary>
        Divide = 2,
        /// <summary>
        /// Сложение
        /// </summary>
        Add = 3,
        /// <summary>
        /// Вычитание
        /// </summary>
        Sub = 4,
        // Members used by other parts
        Mul = 5, Multiplicate,
    }
}
