/*
 * Holds one client connection's state and feeds its outgoing stream. ResponseToInvoker queues a
 * response as a task of a VspTaskInvoker. When the task runs, ResponseToCallback appends the
 * message to a locked queue, refreshes the activity time and sets callbackEvent, which wakes the
 * streaming loop in VspGrpcService to dequeue and send it. The activity time drives watchdog
 * pings, and a failed invoker task disposes the whole connection. Subclasses answer unary calls by
 * overriding Request and add cleanup in Dispose(bool).
 */
using Google.Protobuf;
using Grpc.Core;
using Microsoft.AspNetCore.Connections;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using System.Runtime.CompilerServices;

namespace ObvaTo.Services
{
    /// <summary>
    /// Класс для работы с прослушивающим сервисом
    /// </summary>
    internal class VspServerListenService : IDisposable
    {
        /// <summary>
        /// Объект уничтожен
        /// </summary>
        protected bool isDisposed { get; private set; }
        /// <summary>
        /// Серверный объект
        /// </summary>
        internal VspServerCoreBase ServerCore { get; set; }
        /// <summary>
        /// Менеджер передачи данных с защитой lock
        /// </summary>
        internal LockObject<Queue<VspGrpcResponse>> callback { get; private set; }
        /// <summary>
        /// Событие информирования о поступлении данных в очередь
        /// </summary>
        internal ManualResetEventSlim callbackEvent { get; private set; }
        /// <summary>
        /// Объект контекста подключения
        /// </summary>
        internal ConnectionContext ConnectionContext { get; set; }
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        internal string SessionId { get; set; }
        /// <summary>
        /// Объект очереди заданий ответа
        /// </summary>
        internal VspTaskInvoker ResponseInvoker { get; private set; }
        /// <summary>
        /// Таймер активности
        /// </summary>
        internal uint LastActiveTime { get; private set; }
        /// <summary>
        /// Конструктор
        /// </summary>
        public VspServerListenService()
        {
            // The queue is only touched under this lock: ResponseToCallback adds to it and the
            // streaming loop removes from it.
            callback = new LockObject<Queue<VspGrpcResponse>>("AppService.callback", new Queue<VspGrpcResponse>());
            callbackEvent = new ManualResetEventSlim();
            ResponseInvoker = new VspTaskInvoker();
            // Subscribing here means any task that ends with an error disposes the connection.
            ResponseInvoker.CompleteTask += ResponseInvoker_CompleteTask;
            // Starting the timer at creation keeps a fresh connection from counting as idle to the
            // watchdog.
            UpdateActiveTime();
        }
        /// <summary>
        /// Обработчик завершения работы задачи
        /// </summary>
        /// <param name="sender">Вызывающая сторона</param>
        /// <param name="e">Словарь задачи</param>
        private void ResponseInvoker_CompleteTask(object sender, VspTaskInvokerCompleteTaskEventArgs e)
        {
            if (e.Task.Error != null)
                // Если была критическая ошибка в работе задачи, то закрываем подключение
                Dispose();
        }
        /// <summary>
        /// Деструктор
        /// </summary>
        public void Dispose()
        {
            if (!isDisposed)
            {
                // Setting the flag first makes a repeated call return at once, which happens when
                // CloseListenConnection below disposes this object again.
                isDisposed = true;

                // With a context still attached, the connection is removed from the registry and
                // aborted. When the core itself disposes this object, it clears the context first,
                // so this step is skipped.
                if (ConnectionContext != null)
                    ServerCore?.CloseListenConnection(ConnectionContext);

                ServerCore?.Logger.LogDebug($"Connection {SessionId} closing. Clear ResponseInvoker.");
                if (ResponseInvoker != null)
                {
                    ResponseInvoker.Dispose();
                    // Once this is null, SendWatchDogRequest and ResponseToInvoker return false.
                    ResponseInvoker = null;
                }

                // The subclass hook runs last, after the connection has been released from the
                // registry.
                Dispose(true);
            }
        }
        /// <summary>
        /// Функция расширения деструктора
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }
        /// <summary>
        /// Обновление таймера активности
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected void UpdateActiveTime()
        {
            LastActiveTime = VspCommonHelper.GetTickCount();
        }
        /// <summary>
        /// Получение времени с момента последней активности
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal uint GetActiveTimeSpan()
        {
            // WatchDogClients compares this difference with 20000.
            return VspCommonHelper.GetTickCountDiff(LastActiveTime);
        }
        /// <summary>
        /// Обработка сторожевых запросов
        /// </summary>
        /// <param name="ct">Сигнал отмены операции</param>
        internal bool SendWatchDogRequest(CancellationToken ct)
        {
            // Nothing is queued for a disposed or cancelled connection.
            if (isDisposed || ResponseInvoker == null || ct.IsCancellationRequested)
                return false;

            // Обновим таймер активности
            UpdateActiveTime();

            // Сформируем сообщение сторожевого запроса
            var grpRes = new VspGrpcResponse
            {
                SenderType = VspMessageEndPointTypeEnum.System,
                SenderSystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id,
                RecipientType = VspMessageEndPointTypeEnum.Unknown,
                RecipientSystemNodeId = 0
            };
            // The ping carries a VspContentPingResponse and names no particular recipient: its
            // type is Unknown and its node is 0.
            grpRes.SetData(new VspContentPingResponse());

            // The ping travels like any other response, so true only means the invoker accepted
            // the task, not that the client received it.
            return ResponseToInvoker(grpRes, ct, null);
        }
        /// <summary>
        /// Помещение данных в очередь callback
        /// </summary>
        /// <param name="message">Объект запроса</param>
        /// <param name="ct">Сигнал отмены операции</param>
        /// <param name="userState">Пользовательский объект в задании</param>
        /// <returns>Результат операции</returns>
        internal bool ResponseToInvoker(VspGrpcResponse message, CancellationToken ct, object userState = null)
        {
            // A disposed object, a cancelled token or a missing invoker refuses the message and
            // returns false.
            if (isDisposed || ResponseInvoker == null || ct.IsCancellationRequested)
                return false;

            // The message and token are stored in the task and handed to ResponseToCallback when
            // the invoker runs it.
            var task = new VspTask(new Action<VspGrpcResponse, CancellationToken>(ResponseToCallback), message, ct);
            task.UserState = userState;
            return ResponseInvoker.Add(task);
        }
        /// <summary>
        /// Метод поставки данных в очередь отправки
        /// </summary>
        /// <param name="message">Объект запроса</param>
        /// <param name="ct">Сигнал отмены операции</param>
        private void ResponseToCallback(VspGrpcResponse message, CancellationToken ct)
        {
            // The lock wait honours the task's token. Activity is refreshed only when the message
            // was actually queued.
            using (var callback = this.callback.Write(ct))
                if (callback.Object != null)
                {
                    callback.Object.Enqueue(message);
                    UpdateActiveTime();
                }
            // The event is set after the lock is released, so the woken streaming loop can take
            // the lock without waiting on this writer.
            callbackEvent.Set();
        }
        /// <summary>
        /// Обработчик запроса
        /// </summary>
        /// <param name="message">Объект запроса</param>
        /// <param name="cancellationToken">Сигнал отмены операции</param>
        /// <returns>Объект ответа</returns>
        public virtual VspGrpcResponse Request(VspGrpcRequest message, CancellationToken cancellationToken)
        {
            // VspGrpcService.Request wraps whatever this returns, so subclasses override it to
            // answer unary calls.
            return null;
        }
    }
}
