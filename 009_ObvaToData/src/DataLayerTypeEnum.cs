namespace ObvaTo.Data
{
    /// <summary>
    ///  Тип получаемого программного доступа к общим методам обращения с сущностями, хранимыми в базе данных
    /// </summary>
    public enum DataLayerTypeEnum
    {
        /// <summary>
        /// Простой слой доступа к данным
        /// </summary>
        Simple = 0,
        /// <summary>
        /// Потокобезопасный слой доступа к данным
        /// </summary>
        ThreadSafe = 1,
    }
}
