/*
 * Defines the handler signature and the arguments for a proxy service disconnection event. The
 * arguments carry the endpoint involved and a cancellation token, and both are set only through
 * the constructor.
 */
using System;
using System.Threading;
using ObvaTo.Services;

namespace ObvaTo.Services.AppService
{
    public delegate void VspProxyServiceDisconnectedEventHandler(object sender, VspProxyServiceDisconnectedEventArgs e);

    public class VspProxyServiceDisconnectedEventArgs : EventArgs
    {
        public VspMessageEndPoint EndPoint { get; private set; }
        public CancellationToken CancellationToken { get; private set; }
        public VspProxyServiceDisconnectedEventArgs(VspMessageEndPoint endPoint, CancellationToken cancellationToken)
        {
            EndPoint = endPoint;
            CancellationToken = cancellationToken;
        }
    }
}
