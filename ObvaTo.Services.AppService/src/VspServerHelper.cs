/*
 * Builds the session key for a connection as "ipv4:" plus the remote endpoint, the same form as
 * the peer string gRPC reports; with no endpoint it returns an empty string.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Connections;

namespace ObvaTo.Services
{
    using Data.Transport;

    internal static class VspServerHelper
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string GetGrpcPeerName(in ConnectionContext connectionContext)
        {
            if (connectionContext?.RemoteEndPoint == null) return "";
            return "ipv4:" + connectionContext.RemoteEndPoint.ToString();
        }

    }
}
