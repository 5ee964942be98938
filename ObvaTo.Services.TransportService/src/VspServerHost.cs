/*
 * Runs the gRPC server as a hosted background service. ExecuteAsync builds a web host that listens
 * over HTTP/2 on all addresses at the core's port. It registers the VspServerCore as a singleton
 * and runs until the stopping token fires. A connection middleware sits in front of every
 * connection: it registers the connection in the core before passing it on, and makes the core
 * drop it once the connection closes. Start and stop only forward to the base class.
 */
using Microsoft.Extensions.Hosting;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Hosting;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    /// <summary>
    /// Класс хоста сервера GRPC и запуска службы
    /// </summary>
    internal class VspServerHost<TService> : BackgroundService
        where TService : VspServerListenService, new()
    {
        /// <summary>
        /// Серверный объект
        /// </summary>
        protected readonly VspServerCore<TService> _serverCore;
        /// <summary>
        /// Базовое подключение
        /// </summary>
        private ConnectionDelegate connectionBase;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="serviceCore"></param>
        public VspServerHost(VspServerCore<TService> serviceCore)
        {
            _serverCore = serviceCore;
        }

        /// <summary>
        /// Перегрузка метода запуска
        /// </summary>
        /// <param name="cancellationToken">Сигнал отмены операции</param>
        /// <returns>Состояние операции</returns>
        public override Task StartAsync(CancellationToken cancellationToken)
        {
            // BackgroundService starts ExecuteAsync from here.
            return base.StartAsync(cancellationToken);
        }
        /// <summary>
        /// Перегрузка метода остановки операции
        /// </summary>
        /// <param name="cancellationToken">Сигнал отмены операции</param>
        /// <returns>Состояние операции</returns>
        public override Task StopAsync(CancellationToken cancellationToken)
        {
            return base.StopAsync(cancellationToken);
        }
        /// <summary>
        /// Перегрузка метода выполнения операции
        /// </summary>
        /// <param name="stoppingToken">Сигнал отмены операции</param>
        /// <returns>Состояние операции</returns>
        protected async override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                _serverCore.Logger.LogDebug($"SERVICE: INITIALIZATION...");

                var builder = new WebHostBuilder()
                .UseKestrel(opt =>
                {
                    opt.ConfigureEndpointDefaults(o =>
                    {
                        // gRPC runs over HTTP/2, so HTTP/1 requests are not served on this port.
                        o.Protocols = HttpProtocols.Http2;
                    });
                    opt.Listen(IPAddress.Any, _serverCore.Port, listenOptions =>
                    {
                        listenOptions.Protocols = HttpProtocols.Http2;
                        // These limits let the server close connections whose client stopped
                        // answering pings. Closing fires ConnectionClosed, which removes the
                        // connection's service object.
                        listenOptions.KestrelServerOptions.Limits.KeepAliveTimeout = TimeSpan.FromSeconds(20);
                        listenOptions.KestrelServerOptions.Limits.Http2.KeepAlivePingDelay = TimeSpan.FromSeconds(10);
                        listenOptions.KestrelServerOptions.Limits.Http2.KeepAlivePingTimeout = TimeSpan.FromSeconds(10);

                        // Перехватчик подключений
                        listenOptions.Use(CaptureConnection);
                    });

                    opt.ConfigureHttpsDefaults(configureOptions =>
                    {
                        configureOptions.SslProtocols = SslProtocols.None;
                        configureOptions.ClientCertificateMode = ClientCertificateMode.NoCertificate;
                        configureOptions.CheckCertificateRevocation = false;
                    });
                })
                .ConfigureServices(services =>
                {
                    // VspGrpcService gets this same instance through its constructor, so gRPC
                    // calls see the registry filled by the connection middleware.
                    services.AddSingleton(_serverCore);
                })
                .UseStartup<VspServerHostStartup<TService>>()
                .Build();

                _serverCore.Logger.LogDebug($"SERVICE: START...");
                // The success event is written once the host is built, before it accepts
                // connections.
                ServiceEventHelper.WriteAppEventSuccess();
                // Completes when stoppingToken is cancelled and the host shuts down.
                await builder.RunAsync(stoppingToken);
            }
            catch (Exception Ex)
            {
                // Cancellation from shutdown propagates without an error event. Other failures are
                // logged and reported as a start error for the port, then rethrown.
                if (Ex.IsCancelException())
                    throw;

                _serverCore.Logger.LogDebug($"SERVICE: INITIALIZATION FAILED");
                ServiceEventHelper.WriteAppEventError($"Не удалось выполнить запуск службы на порту {_serverCore.Port}", Ex);
                throw;
            }
        }
        /// <summary>
        /// Функция сохранения источника подключения
        /// </summary>
        /// <param name="del">Делегат подключения</param>
        /// <returns>Созданный делегат</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private ConnectionDelegate CaptureConnection(ConnectionDelegate del)
        {
            // Kestrel calls this factory when it builds the endpoint's connection pipeline. The
            // next delegate goes into one field shared by all connections, which holds because
            // only one endpoint uses this middleware.
            connectionBase = del;
            return OnConnection;
        }
        /// <summary>
        /// Делегат на вызов подключения
        /// </summary>
        /// <param name="connectionContext">Объект контекста</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Task OnConnection(ConnectionContext connectionContext)
        {
            // Registering first means the service object exists before any gRPC call on this
            // connection can look it up. If this throws, the connection is not passed on.
            _serverCore.OpenListenConnection(in connectionContext);

            // If the connection has already closed, Register runs OnDisconnect immediately, so the
            // entry just added is still removed.
            connectionContext.ConnectionClosed.Register(OnDisconnect, connectionContext);

            // Passes the connection on to the HTTP/2 and gRPC handling.
            return connectionBase(connectionContext);
        }
        /// <summary>
        /// Делегат на вызов прерывания подключения
        /// </summary>
        /// <param name="arg">Объект контента</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void OnDisconnect(object arg)
        {
            // The state given to Register is the connection context itself.
            if (arg is ConnectionContext context)
                _serverCore.CloseListenConnection(in context);
        }
    }
}
