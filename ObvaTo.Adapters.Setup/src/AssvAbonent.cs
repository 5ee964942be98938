namespace ObvaTo.Adapters.Setup
{
    /// <summary>
    /// Holds both a phone number and an IP endpoint; only one of them may be used for a given
    /// subscriber.
    /// </summary>
    class AssvAbonent
    {
        /// <summary>
        /// Номер телефона для установления связи.
        /// </summary>
        internal string PhoneNumber { get; set; }

        /// <summary>
        /// Цель соединения.
        /// </summary>
        internal System.Net.IPAddress IPAddress { get; set; }

        /// <summary>
        /// Порт.
        /// </summary>
        internal int Port { get; set; }
    }
}
