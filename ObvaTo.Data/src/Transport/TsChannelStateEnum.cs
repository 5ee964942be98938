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
        // Members used by other parts; names of other generations stand for the states above (the transport's
        // sessions set Inactive, Disconnected, Session and Broken)
        Inactive = Created, IDLE = Created, Session = Opened, Disconnected = Closed, Broken = Faulted, ERROR = Faulted,
        CommunicationChannel_IsOpenFaulted = 6, Disabled, Ok, Reboot, Timer,
    }
}
