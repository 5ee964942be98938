namespace ObvaTo.Data
{
    /// <summary>
    /// Метод получения класса, содержащего измененный объект
    /// </summary>
    public enum DataEventSourceEnum
    {
        /// <summary>
        /// Объект получен из локального источника
        /// </summary>
        Local = 0,
        /// <summary>
        /// Объект получен из удаленного источника
        /// </summary>
        Remote = 1,
        // Members used by other parts
        External = Remote, ServiceCore = Remote,
    }
}
