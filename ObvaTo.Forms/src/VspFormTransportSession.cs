/*
 * Bundles a system node id, session type and session id into one value, with a hash that XORs all
 * three, e.g. (1, 2, 3) hashes to 0.
 */
namespace ObvaTo.Forms
{
    internal struct VspFormTransportSession
    {
        internal int SystemNodeId { get; set; }
        internal int SessionType { get; set; }
        internal int SessionId { get; set; }

        internal VspFormTransportSession(int systemNodeId, int sessionType, int sessionId)
        {
            SystemNodeId = systemNodeId;
            SessionType = sessionType;
            SessionId = sessionId;
        }

        public override int GetHashCode() { return SystemNodeId ^ SessionType ^ SessionId; }
    }
}
