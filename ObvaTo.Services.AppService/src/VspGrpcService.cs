/*
 * Serves the gRPC calls and routes each one to the per-connection session that VspServerCore
 * keeps, looking the session up by the caller's peer string. RequestSS is a server stream that
 * drains the session's callback queue to the client and waits on the session's event when the
 * queue is empty. Request delegates a single call to the session's Request, or replies with an
 * error when no session is registered for the peer.
 */
using System;
using System.Threading.Tasks;
using Grpc.Core;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services
{
    using Data.Tools;

    /// <summary>
    /// Обработчик gRPC служебного адреса
    /// </summary>
    internal class VspGrpcService<TService> : VspGrpcServiceV1.VspGrpcServiceV1Base, IDisposable
        where TService : VspServerListenService, new()
    {
        private readonly VspServerCore<TService> _serverCore;


        public VspGrpcService(VspServerCore<TService> serviceCore)
        {
            _serverCore = serviceCore;
        }


        public void Dispose()
        {

        }

        /// <summary>
        /// Returns null when the peer has no session; the read lock is held only for the dictionary
        /// lookup.
        /// </summary>
        private TService FindAppService(ref ServerCallContext context)
        {
            using (var th = _serverCore.Services.Read())
                return !th.Object.TryGetValue(context.Peer, out TService appService) ? default : appService;

        }

        public override async Task RequestSS(IAsyncStreamReader<VspGrpcRequest> requestStream, IServerStreamWriter<VspGrpcResponse> responseStream, ServerCallContext context)
        {
            var service = FindAppService(ref context);
            while (service != null)
            {
                VspGrpcResponse message = null;

                // Takes at most one message per pass under the write lock; TryWrite may give null,
                // and then this pass falls through to the wait.
                using (var th = service.callback.TryWrite())
                    if (th?.Object?.Count > 0)
                        message = th.Object.Dequeue();

                if (message != null)
                    await responseStream.WriteAsync(message);
                else if (service.callbackEvent.Wait(50, context.CancellationToken))
                    service.callbackEvent.Reset();

                if (context.CancellationToken.IsCancellationRequested) break;
            }
        }

        public override Task<VspGrpcResponse> Request(VspGrpcRequest request, ServerCallContext context)
        {
            var appService = FindAppService(ref context);
            if (appService == null)
            {
                // The error reply swaps sender and recipient so that it is addressed back to the
                // calling node.
                var res = new VspGrpcResponse()
                {
                    SenderType = VspMessageEndPointTypeEnum.Server,
                    SenderSystemNodeId = _serverCore.SystemNode.Id,
                    RecipientType = request.SenderType,
                    RecipientSystemNodeId = request.SenderSystemNodeId
                };

                res.SetError(ErrorEnum.CurrentSessionNotFound);
                return Task.FromResult(res);
            }

            return Task.FromResult(appService.Request(request, context.CancellationToken));
        }
    }
}
