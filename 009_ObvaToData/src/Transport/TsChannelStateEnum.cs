namespace ObvaTo.Data.Transport
{   /// <summary>
    /// Состояние транспортного канала
    /// </summary>
    public enum TsChannelStateEnum
    {
        /// <summary>
        /// Implicit values 0 to 5 in life-cycle order; Faulted is last.
        /// </summary>
        Created,
        Opening,
        Opened,
        Closing,
        Closed,
        Faulted
    }
}
