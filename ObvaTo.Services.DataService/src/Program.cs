/*
 * Entry point for the data service. It either registers or removes the service registration and
 * exits, or it checks registry settings and server configuration, sets up the global log, starts
 * the service core and runs a .NET generic host as a Windows service until the global stopping
 * token fires. Startup must follow this order: the log and ServiceCore are static properties that
 * CreateHostBuilder reads, so both must be set before the host is built. Any failed startup check
 * writes an application event and returns without starting anything.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;

namespace ObvaTo.Services.DataService
{
    static class Program
    {
        /// <summary>
        /// Режим консоли
        /// </summary>
        internal static bool IsConsoleMode { get; private set; }

        /// <summary>
        /// Set once in MainCore and shared with the host, which registers this same instance as a
        /// singleton.
        /// </summary>
        internal static ServiceCore ServiceCore { get; set; }

        /// <summary>
        /// Глобальный экземпляр логгера
        /// </summary>
        internal static VspLog Log { get; private set; }

        private static void MainCore(string[] args)
        {
            // Hooked first so that failures later in startup reach the handler, though it logs
            // nothing until Log is set.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            if (VspGlobal.IsDebug)
            {
                IsConsoleMode = true;
                Console.Title = nameof(DataService);
            }

            // проверяем параметры запуска
            if (args.Contains(@"/reg"))
            {
                Console.Write(@"Registration service...");
                Console.Write(ServiceControl.ServiceSelfReg(RegServiceActionEnum.Reg) ? @"Ok" : @"Error");
                Console.WriteLine();
                return;
            }
            if (args.Contains(@"/unreg"))
            {
                Console.Write(@"Remove service registration...");
                Console.Write(ServiceControl.ServiceSelfReg(RegServiceActionEnum.UnReg) ? @"Ok" : @"Error");
                Console.WriteLine();
                return;
            }

            // создадим экземпляр
            VspGlobal.ApplicationType = VspApplicationEnum.WindowsService;
            VspContentClasses.RegisterClasses();

            try
            {
                // загрузка параметров запуска из реестра
                if (!VspGlobal.RegistrySettings.Load())
                {
                    // These early checks report to the application event log because the service
                    // log does not exist yet.
                    ServiceEventHelper.WriteAppEventError("Не удалось прочитать реестр.", null);
                    return;
                }
                if (VspGlobal.RegistrySettings.InstallPath.IsNullOrWhiteSpace() || !Directory.Exists(VspGlobal.RegistrySettings.InstallPath))
                {
                    ServiceEventHelper.WriteAppEventError("Не удалось определить путь установки.", null);
                    return;
                }
                if (!VspGlobal.RegistrySettings.InstanceId.HasValue)
                {
                    ServiceEventHelper.WriteAppEventError("Не удалось определить идентификатор установки.", null);
                    return;
                }

                // загрузка конфигурации
                if (!VspGlobal.ServerConfiguration.Load())
                {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                    return;
                }
                // A system node id of 0 counts as an invalid configuration even when loading
                // succeeded.
                if (VspGlobal.ServerConfiguration.SystemNode.Id == 0)
                {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                    return;
                }

                // параметры логгера
                VspLogConfiguration logConfiguration = new VspLogConfiguration();
                logConfiguration.AllowWriteToConsole = IsConsoleMode;
                if (VspGlobal.IsDebug)
                {
                    logConfiguration.AllowWriteThreadId = true;
                    logConfiguration.AllowWriteThread = true;
                }
                // The registry log level is used as a dictionary key; an unknown value throws, and
                // the catch below cannot log it because Log is still null.
                logConfiguration.MinLogLevel = VspLogMessageType.DictByMessageType[VspGlobal.RegistrySettings.LogLevel].LogLevel;

                // основной экземпляр логгера
                VspLog log = new VspLog(logConfiguration);
                VspLog.Default = log;
                // Both the library default and Program.Log point to the same logger, which the
                // host logging setup relies on.
                Log = log;

                ServiceCore = new ServiceCore(Log, VspGlobal.ServerConfiguration.Network.DataServicePort);
                // The core is started before the host is built, so it is already running when its
                // hosted service wrapper starts.
                ServiceCore.Start();

                // Blocks until the host stops, which happens when the global stopping token is
                // cancelled.
                CreateHostBuilder(args).Build().RunAsync(VspGlobal.StoppingToken).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // Log is null if the failure happened before the logger was created, and then the
                // error is lost.
                Log?.Write(VspLogMessageType.Error, "При запуске службы произошла ошибка", ex, false);
            }

            Log?.Close();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
            .ConfigureLogging(builder =>
            {
                // Sends host and framework logging to the already created global logger.
                builder.UseVspLog(configuration => configuration.Logger = Log);
            })
            .UseWindowsService()
            .ConfigureServices((hostContext, services) =>
            {
                services.AddSingleton<VspServerCore<DataService>>(ServiceCore);
                services.AddHostedService<VspServerHost<DataService>>();

                if (VspGlobal.AllowErLoRa)
                {
                    // The same core instance is also registered under its base type, which the
                    // LoRa uplink service needs, and only when LoRa support is enabled.
                    services.AddSingleton<VspServerCoreBase>(ServiceCore);
                    services.AddHostedService<LoRaUplinkService>();
                }
            })
            .ConfigureAppConfiguration((context, config) =>
            {
                // Turns off reload-on-change for every file-based source already added, such as
                // the default JSON settings files, so edits during a run are not picked up.
                foreach (var item in config.Sources)
                    if (item is FileConfigurationSource)
                        (item as FileConfigurationSource).ReloadOnChange = false;
            })
            ;

        /// <summary>
        /// Обработчик события <see cref="AppDomain.UnhandledException"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Logs only once the logger exists and only if the thrown object is an Exception.
            if (Log != null)
            {
                if (e.ExceptionObject is Exception ex)
                {
                    // Any error from logging is swallowed so the handler itself does not throw.
                    try
                    {
                        // msg write
                        Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Входная точка приложения
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            MainCore(args);
        }
    }
}
