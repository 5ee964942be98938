/*
 * Starts the transport service process. With /reg or /unreg, MainCore registers or unregisters the
 * service and exits. Otherwise it loads registry settings and server configuration, builds the
 * log, and creates and starts ServiceCore on the configured transport port. It then blocks on a
 * generic host, run as a Windows service, until VspGlobal.StoppingToken fires. The static Log and
 * ServiceCore set here are read by the host builder and the unhandled-exception handler, so they
 * must be assigned before CreateHostBuilder runs.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using ObvaTo.Guardant;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Модуль TransportService. Сервер транспортного уровня системы.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Модуль запущен в консольном режиме.
        /// </summary>
        internal static bool IsConsoleMode { get; private set; }

        /// <summary>
        /// БЛ модуля.
        /// </summary>
        internal static ServiceCore ServiceCore { get; set; }
        /// <summary>
        /// Текущий лог модуля.
        /// </summary>
        internal static VspLog Log { get; private set; }

        /// <summary>
        /// Основная функция.
        /// </summary>
        /// <param name="args">Входные параметры.</param>
        static void MainCore(string[] args)
        {
            // если возникло необработанное исключение
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // In debug builds the run is treated as a console run, which later turns on console
            // output and thread details in the log configuration.
            if (VspGlobal.IsDebug)
            {
                IsConsoleMode = true;
                Console.Title = "TransportService";
            }

            // регистрация службы (запуск как отдельного EXE)
            if (args.Contains("/reg"))
            {
                // /reg is checked before /unreg, so if both are given, only registration happens.
                Console.Write("Registration service...");
                Console.Write(ServiceControl.ServiceSelfReg(RegServiceActionEnum.Reg) ? "Ok" : "Error");
                Console.WriteLine();
                // Returns before the try block, so no settings or log are loaded and the Guardant
                // cleanup in finally does not run for registration-only launches.
                return;
            }

            // отмена регистрации (запуск как отдельного EXE)
            if (args.Contains("/unreg"))
            {
                Console.Write("Remove service registration...");
                Console.Write(ServiceControl.ServiceSelfReg(RegServiceActionEnum.Unreg) ? "Ok" : "Error");
                Console.WriteLine();
                return;
            }
            
            // дефолтные настройки
            VspGlobal.ApplicationType = VspApplicationEnum.TransportService;

            // регистрируем классы (в статическом конструкторе регистрируются в ISerializable для логов)
            VspContentClasses.RegisterClasses();

            // Each failed startup check below writes to the application event log, because no
            // VspLog exists yet, and then returns; the finally block still runs with Log null.
            try
            {
                // читаем реестр
                if (!VspGlobal.RegistrySettings.Load())
                {
                    ServiceEventHelper.WriteAppEventError("Не удалось прочитать реестр.");
                    return;
                }

                // проверяем определился ли путь
                if (StringHelper.IsNullOrWhiteSpace(VspGlobal.RegistrySettings.InstallPath) || !Directory.Exists(VspGlobal.RegistrySettings.InstallPath))
                {
                    ServiceEventHelper.WriteAppEventError("Не удалось определить путь установки.");
                    return;
                }

                if (VspGlobal.RegistrySettings.InstanceId == null)
                {
                    ServiceEventHelper.WriteAppEventError("Не удалось определить идентификатор установки.");
                    return;
                }

                // создаем конфигурацию
                if (!VspGlobal.ServerConfiguration.Load())
                {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.");
                    return;
                }

                // A configuration that loads but has system node Id 0 is rejected; request
                // handling compares recipient node ids against this Id.
                if (VspGlobal.ServerConfiguration.SystemNode.Id == 0)
                {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.");
                    return;
                }

                // создаем и запускаем лог
                VspLogConfiguration configuration = new VspLogConfiguration()
                {
                    AllowWriteToConsole = IsConsoleMode,
                };
                if (VspGlobal.IsDebug)
                {
                    configuration.AllowWriteThreadId = true;
                    configuration.AllowWriteThread = true;
                }

                // The registry log level picks the minimum log level through DictByMessageType.
                configuration.MinLogLevel = VspLogMessageType.DictByMessageType[VspGlobal.RegistrySettings.LogLevel].LogLevel;
                VspLog log = new VspLog(configuration);

                // The same log becomes the process-wide default and the Program.Log read by the
                // host logging bridge and the unhandled-exception handler.
                VspLog.Default = log;
                Log = log;

                // создаем и запускаем библиотеку
                ServiceCore = new ServiceCore(Log, VspGlobal.ServerConfiguration.Network.TransportServicePort);
                // ServiceCore is created and started before the host is built, because
                // CreateHostBuilder registers this exact instance as a singleton.
                ServiceCore.Start();

                // создаем хост и запускаем
                CreateHostBuilder(args).Build().RunAsync(VspGlobal.StoppingToken).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                // Log is still null if the failure happened before the log was created, and in
                // that case the exception is not recorded anywhere.
                Log?.Write(VspLogMessageType.Error, "При запуске службы произошла ошибка", e);
            }
            finally
            {
                // Runs after the host stops or after any startup failure inside the try block,
                // closing the log before the Guardant library is released.
                Log?.Close();

                // освобождаем библиотеку Guardant
                VspGuardantSign.GrdCleanup();
            }
        }

        /// <summary>
        /// Создать построитель хоста.
        /// </summary>
        /// <param name="args">Аргументы запуска.</param>
        /// <returns></returns>
        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureLogging(builder =>
                {
                    // Routes host logging into the same VspLog instance, which MainCore has
                    // already created by the time the builder is called.
                    builder.UseVspLog(configuration =>
                    {
                        configuration.Logger = Log;
                    });
                })
                .UseWindowsService()
                .ConfigureServices((hostContext, services) =>
                {
                    // The already started ServiceCore instance is registered, so consumers resolve
                    // that object rather than a newly constructed one.
                    services.AddSingleton<VspServerCore<TransportService>>(ServiceCore);
                    services.AddHostedService<HostedService>();
                })
                .ConfigureAppConfiguration((context, config) =>
                {
                    // Turns off reload-on-change for every file-based configuration source, so
                    // configuration files are not watched while the service runs.
                    foreach (var source in config.Sources)
                    {
                        if (source is FileConfigurationSource fileSource)
                        {
                            fileSource.ReloadOnChange = false;
                        }
                    }
                });

        /// <summary>
        /// Обработчик необработанного исключения.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Writes the exception only when the log exists and the object is an Exception; any
            // failure while writing is swallowed so the handler itself does not throw.
            if (Log != null)
            {
                if (e.ExceptionObject is Exception ex)
                {
                    try
                    {
                        Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Входная точка.
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            MainCore(args);
        }
    }
}
