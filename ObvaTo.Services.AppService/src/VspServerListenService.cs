/*
 * Holds the state of one client connection. Responses meant for the client are handed to
 * ResponseToInvoker, run as tasks on ResponseInvoker, and appended to the callback queue, and
 * callbackEvent is then set to wake the RequestSS stream. LastActiveTime is stamped at creation,
 * when a watchdog ping is started, and whenever a message is queued; VspServerCore compares it
 * against a 20 s limit. Subclasses override Request for single calls and Dispose(bool) for their
 * own cleanup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.AspNetCore.Connections;
using Microsoft.Extensions.Logging;

namespace ObvaTo.Services
{
    using Data;

    internal class VspServerListenService : IDisposable
    {
        internal VspServerCoreBase ServerCore { get; set; }
        internal LockObject<Queue<VspGrpcResponse>> callback { get; private set; }
        internal ManualResetEventSlim callbackEvent { get; private set; }
        internal ConnectionContext ConnectionContext { get; set; }
        internal string SessionId { get; set; }
        internal VspTaskInvoker ResponseInvoker { get; private set; }
        internal uint LastActiveTime { get; private set; }

        protected bool isDisposed { get; private set; }

        public VspServerListenService()
        {
            callback = new LockObject<Queue<VspGrpcResponse>>("AppService.callback", new Queue<VspGrpcResponse>());
            callbackEvent = new ManualResetEventSlim(false);
            ResponseInvoker = new VspTaskInvoker();
            ResponseInvoker.CompleteTask += ResponseInvoker_CompleteTask;

            UpdateActiveTime();
        }

        private void ResponseInvoker_CompleteTask(object sender, VspTaskInvokerCompleteTaskEventArgs e)
        {
            // Any task that fails ends the whole session, and through Dispose its connection too.
            if (e.Task.Error != null)
                Dispose();
        }

        // Явное закрытие сессии
        public void Dispose()
        {
            // Dispose runs at most once; the flag is set first, so the CloseListenConnection call
            // below cannot re-enter cleanup.
            if (!isDisposed)
            {
                isDisposed = true;
                // ConnectionContext is still set only when the session is disposed from inside,
                // for example after a task error. The core clears it before disposing a session
                // itself.
                if (ConnectionContext != null)
                    ServerCore?.CloseListenConnection(ConnectionContext);

                ServerCore?.Logger.LogDebug("Connection " + SessionId + " closing. Clear ResponseInvoker.");
                if (ResponseInvoker != null)
                {
                    ResponseInvoker.Dispose();
                    ResponseInvoker = null;
                }

                Dispose(true);
            }
        }

        protected virtual void Dispose(bool disposing)
        {

        }

        // обновление времени последнего события
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected void UpdateActiveTime()
        {
            LastActiveTime = VspCommonHelper.GetTickCount();
        }

        // получение в мс кол-ва мс с последнего события
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal uint GetActiveTimeSpan()
        {
            return VspCommonHelper.GetTickCountDiff(LastActiveTime);
        }

        // Запрос WatchDog
        internal bool SendWatchDogRequest(CancellationToken ct)
        {
            // Returns false without queuing anything when the session is disposed or the token is
            // cancelled.
            if (isDisposed || ResponseInvoker == null || ct.IsCancellationRequested) return false;

            // при инициации запроса обновляем счетчик
            UpdateActiveTime();

            var msg = new VspGrpcResponse()
            {
                SenderType = VspMessageEndPointTypeEnum.Server,
                SenderSystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id,
                RecipientType = VspMessageEndPointTypeEnum.Unassigned,
                RecipientSystemNodeId = 0
            };
            msg.SetData(new VspContentPingResponse());

            return ResponseToInvoker(msg, ct, null);
        }

        // ответ в локальный стек
        internal bool ResponseToInvoker(VspGrpcResponse message, CancellationToken ct, object userState)
        {
            if (isDisposed || ResponseInvoker == null || ct.IsCancellationRequested) return false;
            var task = new VspTask(new Action<VspGrpcResponse, CancellationToken>(ResponseToCallback), message, ct)
            {
                UserState = userState
            };

            // The return value is whatever ResponseInvoker.Add reports for the queued task.
            return ResponseInvoker.Add(task);
        }

        private void ResponseToCallback(VspGrpcResponse message, CancellationToken ct)
        {
            using (var t = callback.Write(ct))
            {
                if (t.Object != null)
                {
                    t.Object.Enqueue(message);
                    UpdateActiveTime();
                }
            }

            // The event is set after the lock is released, so the waiting stream can dequeue right
            // away.
            callbackEvent.Set();
        }

        public virtual VspGrpcResponse Request(VspGrpcRequest message, CancellationToken cancellationToken)
        {
            // The base class answers nothing; subclasses supply the reply.
            return null;
        }
    }
}
