namespace ObvaTo.Data
{
    /// <summary>
    /// Тип канала WRX
    /// </summary>
    public enum WRXChannelType
    {
        /// <summary>
        /// MAIN = 0 is what default(WRXChannelType) returns.
        /// </summary>
        MAIN = 0,
        SERVICE = 1
    }
}
