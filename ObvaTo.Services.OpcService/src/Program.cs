using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Services.OpcService {
    class Program {
        #region Properties

        internal static bool IsConsoleMode { get; private set; }

        internal static ServiceCore ServiceCore { get; set; }
        internal static VspLog Log { get; private set; }
        internal static VspOpcServerApp OpcApp { get; private set; }

        #endregion

        static void Main(string[] args) {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            #region Консоль

            if(VspGlobal.IsDebug) {
                IsConsoleMode = true;

                Console.Title = "OpcService";
            }

            if(args.Contains("/reg")) {
                Console.Write("Registration service...");
                Console.Write(ServiceControl.ServiceSelfReg(RegServiceActionEnum.Reg) ? "Ok" : "Error");
                Console.WriteLine();
                return;
            }

            if(args.Contains("/unreg")) {
                Console.Write("Remove service registration...");
                Console.Write(ServiceControl.ServiceSelfReg(RegServiceActionEnum.UnReg) ? "Ok" : "Error");
                Console.WriteLine();
                return;
            }

            #endregion

            VspGlobal.ApplicationType = VspApplicationEnum.OpcService;

            VspContentClasses.RegisterClasses();

            try {
                if(!VspGlobal.RegistrySettings.Load()) {
                    ServiceEventHelper.WriteAppEventError("Не удалось прочитать реестр.", null);
                    return;
                }

                if(StringHelper.IsNullOrWhiteSpace(VspGlobal.RegistrySettings.InstallPath) || !Directory.Exists(VspGlobal.RegistrySettings.InstallPath)) {
                    ServiceEventHelper.WriteAppEventError("Не удалось определить путь установки.", null);
                    return;
                }

                if(!VspGlobal.RegistrySettings.InstanceId.HasValue) {
                    ServiceEventHelper.WriteAppEventError("Не удалось определить идентификатор установки.", null);
                    return;
                }

                if(!VspGlobal.ServerConfiguration.Load()) {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                    return;
                }

                if(VspGlobal.ServerConfiguration.SystemNode.Id == 0) {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                    return;
                }

                var logConfiguration = new VspLogConfiguration();
                logConfiguration.AllowWriteToConsole = IsConsoleMode;

                if(VspGlobal.IsDebug) {
                    logConfiguration.AllowWriteThreadId = true;
                    logConfiguration.AllowWriteThread = true;
                }

                logConfiguration.MinLogLevel = VspLogMessageType.DictByMessageType[VspGlobal.RegistrySettings.LogLevel].LogLevel;
                Log = new VspLog(logConfiguration);

                string clientHost = "localhost";
                int clientPort = VspGlobal.ServerConfiguration.Network.OpcServiceClientPort;

                if(VspGlobal.TryGetEnvironmentVariable("OBVATO_OPCSERVICE_CLIENTHOST", out string envVar)) {
                    clientHost = envVar;
                }

                if(VspGlobal.TryGetEnvironmentVariable("OBVATO_OPCSERVICE_CLIENTPORT", out envVar)) {
                    if(int.TryParse(envVar, out var port)) {
                        clientPort = port;
                    }
                }

                if(!OpcConfigHelper.SaveOpcServiceConfig(clientHost, clientPort)) {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                    return;
                }

                OpcApp = new VspOpcServerApp();
                if(!OpcApp.InitConfig()) {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                    Log.LogError("Неверные настройки службы.");
                    return;
                }

                ServiceCore = new ServiceCore(Log, VspGlobal.ServerConfiguration.Network.OpcServicePort);
                ServiceCore.Start();

                CreateHostBuilder(args)
                    .Build()
                    .RunAsync(VspGlobal.StoppingToken)
                    .GetAwaiter()
                    .GetResult();
            }
            catch(Exception ex) {
                if(Log != null) {
                    Log.Write(VspLogMessageType.Error, "При запуске службы произошла ошибка", ex, false);
                }
            }

            if(Log != null) {
                Log.Close();
            }
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
            .ConfigureLogging(builder => {
                builder.UseVspLog(configuration => {
                    configuration.Logger = Log;
                });
            })
            .UseWindowsService()
            .ConfigureServices((hostContext, services) => {
                services.AddSingleton<VspServerCore<OpcService>>(ServiceCore);
                services.AddHostedService<VspServerHost<OpcService>>();
            })
            .ConfigureAppConfiguration((context, config) => {
                foreach(var source in config.Sources) {
                    if(source is FileConfigurationSource fcs) {
                        fcs.ReloadOnChange = false;
                    }
                }
            });

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            if(Log != null) {
                if(e.ExceptionObject is Exception ex) {
                    try {
                        Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                    }
                    catch {
                    }
                }
            }
        }
    }
}
