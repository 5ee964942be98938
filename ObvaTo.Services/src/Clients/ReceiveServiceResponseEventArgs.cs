/*
 * Carries one service response to event handlers: the message, its content, a timestamp supplied
 * by the raiser, and a cancellation token handlers can observe. The private setters keep every
 * value fixed after construction.
 */
using System;
using System.Threading;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Clients
{
    public class ReceiveServiceResponseEventArgs : EventArgs
    {
        public VspGrpcResponse Message { get; private set; }

        public VspContent Content { get; private set; }

        public DateTimeOffset TimeStamp { get; private set; }

        public CancellationToken CancellationToken { get; private set; }

        public ReceiveServiceResponseEventArgs(VspGrpcResponse message, VspContent vspContent, DateTimeOffset timeStamp, CancellationToken cancellationToken)
        {
            this.Message = message;
            this.Content = vspContent;
            this.TimeStamp = timeStamp;
            this.CancellationToken = cancellationToken;
        }
    }
}
