namespace ObvaTo.Data
{
    /// <summary>
    ///     Контекст обработчика для преобразования значений объекта.
    /// </summary>
    public class ValueObjectContext
    {
        #region Object

        /// <summary>
        ///     Текущий экземпляр объекта.
        /// </summary>
        public object Object { get; set; }

        #endregion
    }
}
