/*
 * Routes each gRPC call to the per-connection TService that VspServerCore registered under the
 * caller's peer name. Unary calls go to that object's Request. The streaming call turns into a
 * loop that drains the object's outgoing queue and writes each message to the client. A caller
 * whose peer has no registered object gets an Unauthorized reply, or a stream that ends at once.
 */
using Google.Protobuf;
using Grpc.Core;
using System;
using ObvaTo.Data;
using System.Threading.Tasks;
using System.Threading;

namespace ObvaTo.Services
{
    /// <summary>
    /// Класс работы с GRPC сервисом 
    /// </summary>
    /// <typeparam name="TService"></typeparam>
    internal class VspGrpcService<TService> : VspGrpcServiceV1.VspGrpcServiceV1Base, IDisposable
        where TService : VspServerListenService, new()
    {
        /// <summary>
        /// Корневой объект
        /// </summary>
        private readonly VspServerCore<TService> _serverCore;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="serviceCore"></param>
        public VspGrpcService(VspServerCore<TService> serviceCore)
        {
            _serverCore = serviceCore;
        }
        /// <summary>
        /// Деструктор
        /// </summary>
        public void Dispose()
        {
            
        }
        /// <summary>
        /// Поиск объекта службы
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private TService FindAppService(ref ServerCallContext context)
        {
            // The read lock keeps the lookup from racing with OpenListenConnection and
            // CloseListenConnection. context.Peer has the same form as the keys built by
            // GetGrpcPeerName, and a miss yields null.
            using (var services = _serverCore.Services.Read())
                return services.Object.TryGetValue(context.Peer, out var val) ? val : null;
        }
        /// <summary>
        /// Обработка потокового запроса
        /// </summary>
        /// <param name="requestStream">Поток на получение</param>
        /// <param name="responseStream">Поток на отправку</param>
        /// <param name="context">Контекст вызова</param>
        /// <returns>Задача</returns>
        public override async Task RequestSS(IAsyncStreamReader<VspGrpcRequest> requestStream, IServerStreamWriter<VspGrpcResponse> responseStream, ServerCallContext context)
        {
            // With no registered object the method returns, and the stream closes without sending
            // anything.
            TService vspService = FindAppService(ref context);
            if (vspService != null)
            {
                // The loop ends when the client cancels or the connection closes; the Wait below
                // then throws on the cancelled token.
                while (!context.CancellationToken.IsCancellationRequested)
                {
                    VspGrpcResponse message = null;
                    // Dequeue changes the queue, so a write lock is needed. TryWrite may give
                    // null, and then this pass sends nothing and goes on to the wait.
                    using (var callback = vspService.callback.TryWrite())
                        message = callback?.Object?.Count > 0 ? callback.Object.Dequeue() : null;

                    // Each pass sends one message, so a backlog is emptied without waiting. Only
                    // an empty queue waits on the event, for at most 50 ms, and Reset clears the
                    // signal set by ResponseToCallback. The timeout makes the loop check the queue
                    // again even when a signal was cleared before it was seen.
                    if (message != null)
                        await responseStream.WriteAsync(message);
                    else if (vspService.callbackEvent.Wait(50, context.CancellationToken))
                        vspService.callbackEvent.Reset();
                }
            }
        }
        /// <summary>
        /// Обработка одиночного запроса
        /// </summary>
        /// <param name="request">Объект запроса</param>
        /// <param name="context">Контекст вызова</param>
        /// <returns>Ответ</returns>
        public override Task<VspGrpcResponse> Request(VspGrpcRequest request, ServerCallContext context)
        {
            TService vspService = FindAppService(ref context);
            if (vspService == null)
            {
                // The error reply is addressed back to the request's sender, with this node as the
                // system sender.
                var resp = new VspGrpcResponse
                {
                    SenderType = VspMessageEndPointTypeEnum.System,
                    SenderSystemNodeId = _serverCore.SystemNode.Id,
                    RecipientType = request.SenderType,
                    RecipientSystemNodeId = request.SenderSystemNodeId
                };
                resp.SetError(ErrorEnum.Unauthorized);
                return Task.FromResult(resp);
            }
            else
                return Task.FromResult(vspService.Request(request, context.CancellationToken));
        }
    }
}
