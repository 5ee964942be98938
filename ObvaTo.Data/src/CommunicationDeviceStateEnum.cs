namespace ObvaTo.Data
{
    /// <summary>
    /// Состояние устройства связи
    /// </summary>
    public enum CommunicationDeviceStateEnum
    {
        /// <summary>
        /// Close is zero, so a default value reads as closed.
        /// </summary>
        Close = 0,
        Open = 1,
        Busy = 2,
        // Members used by other parts
        Free = 3, ServiceListen,
    }
}
