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
        // Members used by other parts
        CachedShared = 2, Client, Concurrent, EntityFramework, FullAccess, Linq, MultiClient, Normal, OpcDa, Parallel,
        PooledDataLayer, ReadWrite, Server, SimpleDataLayer, SpDef, Standard, ThreadSafeDatabase, Transient,
        WorkingThreadSafeDataLayer,
    }
}
