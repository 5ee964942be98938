/*
 * Starts the extension service. It registers content classes and loads registry and server
 * settings, then builds the log and starts ServiceCore's background workers. It then serves the
 * SOAP endpoint "/DataAccess" on the configured port until VspGlobal.StoppingToken is cancelled,
 * stops ServiceCore and closes the log.
 */
using System;
using System.Net;
using CoreWCF;
using CoreWCF.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using ObvaTo.Services.Extension.Itb;
using ObvaTo.Services.ExtensionService.Itb;

namespace ObvaTo.Services.ExtensionService
{
    /// <summary>
    /// Start of the extension service: settings, log, ServiceCore and the SOAP host of <see cref="WcfService"/> on <see cref="ItbConfiguration.Port"/>.
    /// </summary>
    static class Program
    {
        internal static VspLog Log { get; private set; }

        internal static ServiceCore ServiceCore { get; private set; }

        static void Main(string[] args)
        {
            VspGlobal.ApplicationType = VspApplicationEnum.ExtensionService;
            VspContentClasses.RegisterClasses();
            // If either load fails, Main exits at once. Log does not exist yet, so the error goes
            // to the application event log.
            if (!VspGlobal.RegistrySettings.Load() || !VspGlobal.ServerConfiguration.Load())
            {
                ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                return;
            }

            var logConfiguration = new VspLogConfiguration();
            logConfiguration.AllowWriteToConsole = VspGlobal.IsDebug;
            logConfiguration.MinLogLevel = VspLogMessageType.DictByMessageType[VspGlobal.RegistrySettings.LogLevel].LogLevel;
            Log = new VspLog(logConfiguration);
            // Code that writes through VspLog.Default goes to this same log.
            VspLog.Default = Log;
            try
            {
                ServiceCore = new ServiceCore();
                ServiceCore.Start();

                // GetResult blocks this thread until the host ends on the stopping token, so
                // ServiceCore.Stop runs only after the endpoint is down.
                Host.CreateDefaultBuilder(args)
                    .UseWindowsService()
                    .ConfigureWebHostDefaults(web => web
                        .UseKestrel(opt => opt.Listen(IPAddress.Any, ItbConfiguration.Default.Port))
                        .ConfigureServices(services => services.AddServiceModelServices())
                        .Configure(app => app.UseServiceModel(builder => builder
                            .AddService<WcfService>()
                            .AddServiceEndpoint<WcfService, IWcfService>(new BasicHttpBinding(), "/DataAccess"))))
                    .Build()
                    .RunAsync(VspGlobal.StoppingToken).GetAwaiter().GetResult();

                ServiceCore.Stop();
            }
            catch (Exception ex)
            {
                // After an exception from start, hosting or stop, ServiceCore.Stop may not have
                // run, but the log is still closed below.
                Log.Write(VspLogMessageType.Error, "При запуске службы произошла ошибка", ex, false);
            }
            Log.Close();
        }
    }
}
