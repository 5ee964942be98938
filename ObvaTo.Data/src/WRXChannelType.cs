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
        SERVICE = 1,
        // Members used by other parts (appended after the existing values; no existing value changed)
        GSM = 2,
        LAN,
    }
}
