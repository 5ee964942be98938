/*
 * Builds the key under which each connection is registered, in the same form as a gRPC call's Peer
 * so the two can be matched. A context without an endpoint gives an empty string.
 */
using Microsoft.AspNetCore.Connections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace ObvaTo.Services
{
    /// <summary>
    /// Вспомогательные функции сервера
    /// </summary>
    internal static class VspServerHelper
    {
        /// <summary>
        /// Получение имени подключения в формате GRPC
        /// </summary>
        /// <param name="connectionContext">Объект контекста</param>
        /// <returns>Имя подключения</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string GetGrpcPeerName(in ConnectionContext connectionContext)
        {
            if (connectionContext?.RemoteEndPoint == null)
                return "";

            if (connectionContext.RemoteEndPoint is IPEndPoint ipEndPoint && ipEndPoint.AddressFamily == AddressFamily.InterNetworkV6)
                return "ipv6:" + ipEndPoint.ToString();

            return "ipv4:" + connectionContext.RemoteEndPoint.ToString();
        }
    }
}
