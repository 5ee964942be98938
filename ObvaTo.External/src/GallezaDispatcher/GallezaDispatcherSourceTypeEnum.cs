namespace ObvaTo.External.GallezaDispatcher
{
    /// <summary>
    /// Kind of the Galleza Dispatcher data source (stored as its number in the connection
    /// settings XML): found automatically, or an SQL Server given by the user.
    /// </summary>
    public enum GallezaDispatcherSourceTypeEnum
    {
        Auto = 0,
        MsSql = 1,
        MsSqlEx = 2,
    }
}
