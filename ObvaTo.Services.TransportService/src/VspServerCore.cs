/*
 * Keeps the registry of per-connection TService objects, keyed by each connection's gRPC peer
 * name. The host's connection middleware calls OpenListenConnection when a connection arrives and
 * CloseListenConnection when it closes. VspGrpcService reads the registry to route calls, and
 * WatchDogClients queues ping responses to idle connections. The dictionary is only touched under
 * its LockObject, and objects that leave it are disposed after the lock is released.
 */
using Microsoft.AspNetCore.Connections;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services
{
    /// <summary>
    /// Серверный объект для работы с подключениями
    /// </summary>
    internal class VspServerCore<TService> : VspServerCoreBase
        where TService : VspServerListenService, new()
    {
        /// <summary>
        /// Прослушиваемый порт
        /// </summary>
        internal int Port { get; set; }

        /// <summary>
        /// Словарь подключений
        /// </summary>
        internal LockObject<Dictionary<string, TService>> Services { get; private set; }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="logger">Лог</param>
        /// <param name="port">Порт</param>
        public VspServerCore(VspLog logger, int port)
        {
            Logger = logger;
            Port = port;
            SystemNode = new SystemNodeDef();
            Services = new LockObject<Dictionary<string, TService>>("ServiceCore.Services", new Dictionary<string, TService>());
        }
        /// <summary>
        /// Обработка сторожевых запросов
        /// </summary>
        /// <param name="e">Аргументы рабочего потока с сигналом отмены операции</param>
        internal void WatchDogClients(in VspThreadWorkEventArgs e)
        {
            // TryRead may give null, and then this round is skipped entirely.
            using (var services = Services.TryRead())
                if (services != null)
                {
                    // Sending is done in a second pass so the read lock can be released first.
                    // Dispose, which a failing invoker task triggers, takes the write lock in
                    // CloseListenConnection.
                    List<TService> svcCanWatch = null;
                    /*
                     * Первым циклом выполняем поиск всех подключений, которым необходимо отправить сторожевой запрос
                     */
                    foreach (var svc in services.Object.Values)
                    {
                        e.CancellationToken.ThrowIfCancellationRequested();

                        // A connection is pinged only when GetActiveTimeSpan is at least 20000 and
                        // its response invoker has no pending tasks. If the task bag cannot be
                        // read, bag is null, the comparison is false, and the connection waits for
                        // a later round.
                        if (svc.GetActiveTimeSpan() >= 20000u)
                        {
                            using (var bag = svc.ResponseInvoker.TaskBag.TryRead())
                                if (bag?.Object.Tasks.Count == 0)
                                {
                                    // The list is created lazily, so a round without idle
                                    // connections allocates nothing.
                                    svcCanWatch = svcCanWatch ?? new List<TService>();
                                    svcCanWatch.Add(svc);
                                }
                        }
                    }
                    /*
                     * Вторым циклом выполняем отправку сторожевого запроса неактивным подключениям
                     */
                    if (svcCanWatch?.Count > 0)
                    {
                        // Releases the read lock before any message is queued.
                        services.Dispose();
                        try
                        {
                            foreach (var svc in svcCanWatch)
                            {
                                e.CancellationToken.ThrowIfCancellationRequested();
                                // SendWatchDogRequest refreshes the activity time, so the same
                                // connection is not pinged again until it has been idle for the
                                // full span once more. False means it was disposed or the round
                                // was cancelled.
                                if (svc.SendWatchDogRequest(e.CancellationToken))
                                    Logger.Write(VspLogMessageType.Debug, "Watch dog request for connection: " + svc.SessionId);
                            }
                        }
                        catch (Exception Ex)
                        {
                            // Cancellation is passed up to the worker; any other exception stops
                            // sending to the remaining connections of this round.
                            if (Ex.IsCancelException())
                                throw;
                        }
                    }
                }
        }
        /// <summary>
        /// Открытие прослушивающего соединения 
        /// </summary>
        /// <param name="connectionContext">Объект контекста</param>
        internal override void OpenListenConnection(in ConnectionContext connectionContext)
        {
            // A context without a remote endpoint gets no service object, so FindAppService never
            // matches it.
            if (connectionContext?.RemoteEndPoint == null)
                return;

            var grpFinalPeer = VspServerHelper.GetGrpcPeerName(in connectionContext);
            try
            {
                Logger.LogDebug($"Connection {grpFinalPeer} opening.");

                TService serviceToDispose = null;
                var sw = new Stopwatch();
                sw.Start();
                // The wait for the write lock is tied to this connection's ConnectionClosed token.
                using (var services = Services.Write(connectionContext.ConnectionClosed))
                {
                    if (services.Object.TryGetValue(grpFinalPeer, out var findService))
                        serviceToDispose = findService;

                    services.Object[grpFinalPeer] = new TService
                    {
                        ServerCore = this,
                        ConnectionContext = connectionContext,
                        SessionId = grpFinalPeer,
                    };
                }

                if (serviceToDispose != null)
                {
                    // Clearing ConnectionContext first keeps the old object's Dispose from calling
                    // CloseListenConnection. That call would look up the same peer name and remove
                    // the entry just added.
                    serviceToDispose.ConnectionContext = null;
                    serviceToDispose.Dispose();
                }

                sw.Stop();
                Logger.LogDebug($"Connection {grpFinalPeer} opened. Time {sw.Elapsed}. ServiceToDispose {(serviceToDispose == null ? "нет" : "да")}");
            }
            catch (Exception Ex)
            {
                // Cancellation is not logged. Every exception is rethrown, so the connection never
                // reaches the rest of the pipeline.
                if (!Ex.IsCancelException())
                    Logger.LogDebug($"Connection {grpFinalPeer}. Error: {Ex.Message}");
                throw;
            }
        }
        /// <summary>
        /// Закрытие прослушивающего соединения 
        /// </summary>
        /// <param name="connectionContext">Объект контекста</param>
        internal override void CloseListenConnection(in ConnectionContext connectionContext)
        {
            var grpFinalPeer = VspServerHelper.GetGrpcPeerName(in connectionContext);
            Logger.LogDebug($"Connection {grpFinalPeer} closing.");

            // When called from a service's Dispose the connection may still be open, so it is
            // aborted. When called from the ConnectionClosed callback it is already closed.
            if (!connectionContext.ConnectionClosed.IsCancellationRequested)
                connectionContext.Abort();

            TService serviceToDispose = null;
            // The entry is removed and its ConnectionContext cleared under the lock, and it is
            // disposed outside the lock, so its Dispose does not call back here. When this was
            // reached from that same Dispose, the second Dispose returns at once because
            // isDisposed is already set.
            using (var services = Services.Write())
                if (services.Object.TryGetValue(grpFinalPeer, out serviceToDispose))
                {
                    services.Object.Remove(grpFinalPeer);
                    serviceToDispose.ConnectionContext = null;
                }

            serviceToDispose?.Dispose();
        }
    }
}
