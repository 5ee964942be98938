/*
 * Runs a separate web server for LoRa uplinks as a hosted background service, listening on the
 * configured port on all interfaces. ExecuteAsync builds the host with LoRaUplinkServiceStartup,
 * and the host runs until the stopping token cancels RunAsync. A connection middleware keeps the
 * next connection delegate and wraps each connection so that a callback is registered for when it
 * closes.
 */
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo;

namespace ObvaTo.Services.DataService
{
	internal class LoRaUplinkService : BackgroundService
	{
		readonly VspServerCoreBase _serverCore;

		ConnectionDelegate connectionBase;

		public LoRaUplinkService(IServiceProvider serviceProvider, VspServerCoreBase serverCore)
		{
			_serverCore = serverCore;
		}


		protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			int port = VspGlobal.ServerConfiguration.Network.LoRaUplinkPort;
			try {
				_serverCore.Logger.LogDebug("LoRaService: INITIALIZATION...");
				IWebHost host = new WebHostBuilder()
				.UseKestrel(opt =>
				{
					opt.Listen(IPAddress.Any, port, listenOptions =>
					{
						listenOptions.Protocols = HttpProtocols.Http1AndHttp2;
						// Removing the minimum body data rate means slow senders are not cut off
						// for sending too slowly.
						listenOptions.KestrelServerOptions.Limits.MinRequestBodyDataRate = null;
						// HTTP/2 pings go out after 10 seconds of inactivity, and the connection
						// is dropped if no reply comes within another 10 seconds.
						listenOptions.KestrelServerOptions.Limits.Http2.KeepAlivePingDelay = TimeSpan.FromSeconds(10);
						listenOptions.KestrelServerOptions.Limits.Http2.KeepAlivePingTimeout = TimeSpan.FromSeconds(10);
						listenOptions.KestrelServerOptions.Limits.KeepAliveTimeout = TimeSpan.FromSeconds(20); // default - 2 MIN
						// Adds CaptureConnection to the connection pipeline of this endpoint.
						listenOptions.Use(CaptureConnection);
					});
				})
				.UseStartup<LoRaUplinkServiceStartup>()
				.ConfigureServices(services =>
				{
					// Registers the core in the host so that both the Startup constructor and the
					// controller can receive it.
					services.AddSingleton(_serverCore);
				})
				.Build();
				_serverCore.Logger.LogDebug("LoRaService: START...");
				await host.RunAsync(stoppingToken);
			}
			catch(Exception ex) {
				// Cancellation is rethrown without logging. Other startup errors are logged,
				// written as an application event and then rethrown.
				if(ex.IsCancelException()) throw;
				_serverCore.Logger.LogDebug("LoRaService: INITIALIZATION FAILED");
				ServiceEventHelper.WriteAppEventError($"Не удалось выполнить запуск службы на порту {port}", ex);
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private ConnectionDelegate CaptureConnection(ConnectionDelegate del)
		{
			// Called while the pipeline is built; it keeps the next delegate, and OnConnection
			// forwards every connection to it.
			connectionBase = del;
			return OnConnection;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private Task OnConnection(ConnectionContext connectionContext)
		{
			// The context is passed to OnDisconnect as the callback argument when the connection
			// closes.
			connectionContext.ConnectionClosed.Register(OnDisconnect, connectionContext);
			return connectionBase.Invoke(connectionContext);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		void OnDisconnect(object arg)
		{
		}
	}
}
