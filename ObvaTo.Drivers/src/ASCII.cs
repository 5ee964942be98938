namespace ObvaTo.Drivers
{
    /// <summary>
    /// ASCII control codes sent as single request bytes.
    /// </summary>
    public static class ASCII
    {
        /// <summary>
        /// Device control 1 (XON).
        /// </summary>
        public const byte DC1 = 0x11;
    }
}
