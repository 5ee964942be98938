/*
 * Runs the gRPC server as a hosted background service. ExecuteAsync builds a Kestrel host that
 * listens over HTTP/2 on the configured port and registers the shared VspServerCore as a
 * singleton, so that the gRPC service receives it. Connection middleware wraps each incoming
 * connection: it opens a session in the core before the connection reaches the HTTP pipeline, and
 * closes it when the connection's closed token fires. The host runs until the stopping token is
 * cancelled.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ObvaTo.Services
{
    using Data.Transport;

    /// <summary>
    /// Основная служба
    /// </summary>
    internal class VspServerHost<TService> : BackgroundService
        where TService : VspServerListenService, new()
    {
        protected readonly VspServerCore<TService> _serverCore;

        /// <summary>
        /// The rest of Kestrel's connection pipeline, captured once when the listener is built and
        /// called by OnConnection for every connection.
        /// </summary>
        private ConnectionDelegate connectionBase;

        public VspServerHost(VspServerCore<TService> serviceCore)
        {
            _serverCore = serviceCore;
        }


        #region Override
        public override Task StartAsync(CancellationToken cancellationToken)
        {
            return base.StartAsync(cancellationToken);
        }

        public override Task StopAsync(CancellationToken cancellationToken)
        {
            return base.StopAsync(cancellationToken);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                _serverCore.Logger.LogDebug("SERVICE: INITIALIZATION...");

                var host = new WebHostBuilder()
                    .UseKestrel(opt =>
                    {
                        opt.ConfigureEndpointDefaults(o => o.Protocols = HttpProtocols.Http2);

                        // подключение по нешифрованному соединению
                        opt.Listen(IPAddress.Any, _serverCore.Port, listenOptions =>
                        {
                            listenOptions.Protocols = HttpProtocols.Http2;
                            // Kestrel pings an idle HTTP/2 client after 10 s and drops the
                            // connection if no ack arrives within another 10 s; a connection with
                            // no activity at all is closed after 20 s. Either way,
                            // CloseListenConnection runs through the closed token.
                            listenOptions.KestrelServerOptions.Limits.Http2.KeepAlivePingDelay = TimeSpan.FromSeconds(10);
                            listenOptions.KestrelServerOptions.Limits.Http2.KeepAlivePingTimeout = TimeSpan.FromSeconds(10);
                            listenOptions.KestrelServerOptions.Limits.KeepAliveTimeout = TimeSpan.FromSeconds(20);

                            // Adds connection-level middleware, so sessions are tied to TCP
                            // connections rather than to individual requests.
                            listenOptions.Use(CaptureConnection);
                        });

                        opt.ConfigureHttpsDefaults(configureOptions =>
                        {
                            configureOptions.CheckCertificateRevocation = false;
                            configureOptions.ClientCertificateMode = Microsoft.AspNetCore.Server.Kestrel.Https.ClientCertificateMode.NoCertificate;
                            configureOptions.SslProtocols = SslProtocols.None;
                        });

                    })
                    .UseStartup<VspServerHostStartup<TService>>()
                    .ConfigureServices(services =>
                    {
                        // Registers the instance made by the caller rather than letting the
                        // container build a new one, so the host and the gRPC handlers share one
                        // session table.
                        services.AddSingleton(_serverCore);
                    })
                    .Build();

                _serverCore.Logger.LogDebug("SERVICE: START...");
                ServiceEventHelper.WriteAppEventSuccess();
                await host.RunAsync(stoppingToken);
            }
            catch (Exception ex)
            {
                // Cancellation during startup or shutdown is passed on without reporting a
                // failure; any other error is logged, written as an application error event with
                // the port number, and rethrown.
                if (VspCommonHelper.IsCancelException(ex)) throw;
                _serverCore.Logger.LogDebug("SERVICE: INITIALIZATION FAILED");
                ServiceEventHelper.WriteAppEventError($"Не удалось выполнить запуск службы на порту {_serverCore.Port}", ex);
                throw;
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private ConnectionDelegate CaptureConnection(ConnectionDelegate del)
        {
            this.connectionBase = del;
            return this.OnConnection;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Task OnConnection(ConnectionContext connectionContext)
        {
            // полное подключение, а не только TCP
            _serverCore.OpenListenConnection(in connectionContext);

            connectionContext.ConnectionClosed.Register(OnDisconnect, connectionContext); // при закрытии происходит вызов по этому событию
            // The connection context is passed as state, so OnDisconnect knows which session to
            // close.
            return connectionBase(connectionContext);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void OnDisconnect(object arg)
        {
            if (arg is ConnectionContext ce)
                _serverCore.CloseListenConnection(in ce);
        }
    }
}
