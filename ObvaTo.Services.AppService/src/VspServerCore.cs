/*
 * Keeps the table of live sessions, one TService per connection, keyed by the peer string that
 * gRPC later reports as context.Peer. The host calls OpenListenConnection when a connection
 * arrives and CloseListenConnection when it closes. WatchDogClients runs periodically and queues a
 * ping to each session that has been idle too long and has no pending tasks. Every change to the
 * table happens under the Services lock, and sessions are disposed only after that lock is
 * released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.AspNetCore.Connections;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ObvaTo.Services
{
    using Data.Tools;
    using Data.Transport;

    internal abstract class VspServerCoreBase
    {
        internal VspLog Logger { get; set; }
        internal SystemNodeDef SystemNode { get; set; }

        internal abstract void OpenListenConnection(in ConnectionContext connectionContext);
        internal abstract void CloseListenConnection(in ConnectionContext connectionContext);
    }

    /// <summary>
    /// Ядро службы
    /// </summary>
    internal class VspServerCore<TService> : VspServerCoreBase
        where TService : VspServerListenService, new()
    {
        /// <summary>
        /// Shared with VspGrpcService, which reads it on every call; the key must match the peer
        /// string gRPC gives for the same connection.
        /// </summary>
        internal LockObject<Dictionary<string, TService>> Services { get; private set; }
        internal int Port { get; set; }

        public VspServerCore(VspLog logger, int port)
        {
            Logger = logger;
            Port = port;
            SystemNode = new SystemNodeDef();
            Services = new LockObject<Dictionary<string, TService>>("ServiceCore.Services", new Dictionary<string, TService>());
        }

        // Процесс использования сервисом сомнительных клиентов
        internal void WatchDogClients(in VspThreadWorkEventArgs e)
        {
            // TryRead may return null when the lock cannot be taken, and then this round does
            // nothing.
            using (var lt = Services.TryRead())
            {
                if (lt != null)
                {
                    List<TService> tempList = null;
                    foreach (var service in lt.Object.Values)
                    {
                        e.CancellationToken.ThrowIfCancellationRequested();
                        // Example: a session last active 15000 ms ago is skipped, while one idle
                        // for 25000 ms becomes a candidate.
                        if (VspCommonHelper.GetTickCountDiff(service.LastActiveTime) < 20000)
                            continue;

                        // Only sessions with no tasks left in their invoker are pinged, so a ping
                        // is not queued behind responses still pending.
                        using (var task = service.ResponseInvoker.TaskBag.TryRead())
                            if (task?.Object.Tasks.Count == 0)
                            {
                                if (tempList == null) tempList = new List<TService>();
                                tempList.Add(service);
                            }
                    }

                    if (tempList?.Count > 0)
                    {
                        // The read lock is released before the pings are sent, and sending one
                        // queues a task that takes other locks.
                        lt.Dispose();

                        try
                        {
                            foreach (var item in tempList)
                            {
                                e.CancellationToken.ThrowIfCancellationRequested();
                                if (item.SendWatchDogRequest(e.CancellationToken))
                                    Logger.Write(VspLogMessageType.Debug, "Watch dog request for connection: " + item.SessionId);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Cancellation is passed up to the worker, while any other failure
                            // ends this round quietly.
                            if (VspCommonHelper.IsCancelException(ex)) throw;
                        }
                    }
                }
            }
        }

        internal override void OpenListenConnection(in ConnectionContext connectionContext)
        {
            // Connections without a remote endpoint get no session.
            if (connectionContext?.RemoteEndPoint == null) return;

            var connectionName = VspServerHelper.GetGrpcPeerName(in connectionContext);
            try
            {
                Logger.LogDebug($"Connection {connectionName} opening.");
                TService serviceToDispose = null;

                var sw = new Stopwatch();
                sw.Start();

                // The write lock is taken with the connection's closed token, so a connection that
                // closes meanwhile stops waiting; that cancellation is rethrown below without
                // being logged.
                using (var th = Services.Write(connectionContext.ConnectionClosed))
                {
                    // A reconnect from the same address and port replaces the old session under
                    // the same key.
                    if (th.Object.TryGetValue(connectionName, out TService appService))
                        serviceToDispose = appService;

                    th.Object[connectionName] = new TService
                    {
                        ServerCore = this,
                        ConnectionContext = connectionContext,
                        SessionId = connectionName
                    };
                }

                if (serviceToDispose != null)
                {
                    // Detaching the context first stops the old session's Dispose from calling
                    // CloseListenConnection, which would remove the new session stored under the
                    // same name.
                    serviceToDispose.ConnectionContext = null;
                    serviceToDispose.Dispose();
                }

                sw.Stop();
                Logger.LogDebug($"Connection {connectionName} opened. Time {sw.Elapsed}. ServiceToDispose {(serviceToDispose==null?"нет":"да")}");
            }
            catch (Exception ex)
            {
                if (!VspCommonHelper.IsCancelException(ex)) Logger.LogDebug($"Connection {connectionName}. Error: {ex.Message}");
                throw;
            }
        }

        internal override void CloseListenConnection(in ConnectionContext connectionContext)
        {
            var connectionName = VspServerHelper.GetGrpcPeerName(in connectionContext);
            Logger.LogDebug("Connection " + connectionName + " closing.");

            // A connection that is not yet closed, for example when the session is disposed after
            // a task error, is aborted here.
            if (!connectionContext.ConnectionClosed.IsCancellationRequested)
                connectionContext.Abort(); // например не отвечает сменный контроллер

            TService item;
            using (var th = Services.Write())
                if (th.Object.TryGetValue(connectionName, out item))
                {
                    th.Object.Remove(connectionName);
                    // The context is cleared before Dispose so that Dispose does not call back
                    // into this method.
                    item.ConnectionContext = null;
                }

            item?.Dispose();
        }

    }
}
