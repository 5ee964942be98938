namespace ObvaTo.External.ObvaTo3
{
    /// <summary>
    /// Kind of the SP3 data source (stored as its number in the connection settings XML; the
    /// settings control lists Auto, MsSql and MsAccess under the indexes 0, 1, 2).
    /// </summary>
    public enum ObvaTo3SourceTypeEnum
    {
        None = -1,
        Auto = 0,
        MsSql = 1,
        MsAccess = 2,
    }
}
