using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data.Transport
{
    /// <summary>
    /// Типы беспроводных адаптеров
    /// </summary>
    /// <remarks>Типы определяют специфику обмена и списков обмена</remarks>
    public enum WireLessAdapterTypeEnum
    {
        /// <summary>
        /// The adapter type sets the exchange rules and the exchange lists, so adding a member
        /// means defining both.
        /// </summary>
        WirelessMBus_TSRK,
        WirelessMBus_URSV_011
    }
}
