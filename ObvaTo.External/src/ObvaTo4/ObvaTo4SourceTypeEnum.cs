namespace ObvaTo.External.ObvaTo4
{
    /// <summary>
    /// Where an SP4 connection reads or writes: an exchange file (zip), or the database of a
    /// server reached through the client (ExternalConnectionObvaTo4 knows only these two modes).
    /// Stored as its number in the connection settings XML.
    /// </summary>
    public enum ObvaTo4SourceTypeEnum
    {
        Unknown = -1,
        File = 0,
        Database = 1,
    }
}
