namespace ObvaTo.Services.OpcService {
    /// <summary>
    /// Data access configuration.
    /// </summary>
    internal class VspNodeManagerConfiguration {
        #region Properties

        internal string SaveFilePath { get; private set; }

        internal uint MaxQueueSize { get; private set; }

        internal uint NextUnusedId { get; private set; }

        internal int MinimumSamplingInterval { get; private set; }

        #endregion

        #region Constructors

        public VspNodeManagerConfiguration() {
            SaveFilePath = null;
            MaxQueueSize = 100u; // queue size 100 per monitored item
            MinimumSamplingInterval = 100; // minimum sampling interval 100ms
        }

        #endregion
    }
}
