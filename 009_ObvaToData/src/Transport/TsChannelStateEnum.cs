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
        Faulted,
        // Members used by other parts
        Broken = 6, CommunicationChannel_IsOpenFaulted, Disabled, Disconnected, ERROR, IDLE, Inactive, Ok, Reboot,
        Session, Timer,
    }
}
