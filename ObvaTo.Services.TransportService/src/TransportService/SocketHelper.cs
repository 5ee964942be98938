using System.Net.Sockets;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// TCP keep-alive of session sockets (times in seconds) and the check that the other side is still connected.
    /// </summary>
    internal static class SocketHelper
    {
        internal static void SetKeepAlive(Socket socket, bool on, uint keepAliveTime, uint keepAliveInterval)
        {
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, on);
            if (on)
            {
                socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime, (int)keepAliveTime);
                socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveInterval, (int)keepAliveInterval);
            }
        }

        /// <summary>
        /// A socket that is readable with nothing to read has been closed by the other side.
        /// </summary>
        internal static bool IsConnected(Socket socket)
        {
            return socket.Connected && !(socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0);
        }
    }
}
