/*
 * Starts the web service process. It checks the settings read from the registry and the server
 * configuration, sets up the log, starts ServiceCore's database worker, then builds and runs the
 * ASP.NET Core host until it stops. Log and ServiceCore are static so that Stop and the
 * unhandled-exception handler can reach them; ServiceCore calls Stop when its worker is cancelled
 * outside a global stop. Each failed startup check writes an application event and throws. The
 * catch block logs the error to Log if the log exists and rethrows, so the process ends with that
 * exception.
 */
using System;
using System.IO;
using ObvaTo.Data.Transport;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using ObvaTo.Data;


namespace ObvaTo.Services.WebService
{
    public class Program
    {
        internal static ServiceCore ServiceCore { get; set; }
        
        internal static VspLog Log { get; private set; }

        public static void Main(string[] args)
        {
            // Subscribed first, so exceptions escaping any thread are written to Log once it
            // exists; before that the handler does nothing.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            VspGlobal.ApplicationType = VspApplicationEnum.Server;

            VspContentClasses.RegisterClasses();

            try
            {
                // The checks run in this order, and each failure writes an event and throws into
                // the catch below. The install path must be non-blank and an existing directory,
                // and a SystemNode Id of 0 counts as invalid configuration.
                if (!VspGlobal.RegistrySettings.Load())
                {
                    ServiceEventHelper.WriteAppEventError("Не удалось прочитать реестр.", null);
                    throw new Exception("Не удалось прочитать реестр.");
                }

                if (StringHelper.IsNullOrWhiteSpace(VspGlobal.RegistrySettings.InstallPath) || !Directory.Exists(VspGlobal.RegistrySettings.InstallPath))
                {
                    ServiceEventHelper.WriteAppEventError("Не удалось определить путь установки.", null);
                    throw new Exception("Не удалось определить путь установки.");
                }

                if (VspGlobal.RegistrySettings.InstanceId == null)
                {
                    ServiceEventHelper.WriteAppEventError("Не удалось определить идентификатор установки.", null);
                    throw new Exception("Не удалось определить идентификатор установки.");
                }

                if (!VspGlobal.ServerConfiguration.Load())
                {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                    throw new Exception("Неверные настройки службы.");
                }

                if (VspGlobal.ServerConfiguration.SystemNode.Id == 0)
                {
                    ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
                    throw new Exception("Неверные настройки службы.");
                }

                VspLogConfiguration logConfiguration = new VspLogConfiguration();
                // Debug runs log from the Debug level and include thread details; otherwise the
                // minimum level comes from the LogLevel stored in the registry settings.
                if (VspGlobal.IsDebug)
                {
                    logConfiguration.MinLogLevel = VspLogMessageType.DictByMessageType[VspLogMessageTypeEnum.Debug].LogLevel;
                    logConfiguration.AllowWriteThreadId = true;
                    logConfiguration.AllowWriteThread = true;
                }
                else
                {
                    logConfiguration.MinLogLevel = VspLogMessageType.DictByMessageType[VspGlobal.RegistrySettings.LogLevel].LogLevel;
                }

                Log = new VspLog(logConfiguration);

                // ServiceCore is created after Log because its worker writes to Program.Log.
                ServiceCore = new ServiceCore(Log);
                ServiceCore.Start();

                ServiceEventHelper.WriteAppEventSuccess();

                // Blocks Main until the host run ends; cancelling VspGlobal.StoppingToken also
                // ends it.
                CreateHostBuilder(args).Build().RunAsync(VspGlobal.StoppingToken).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // Log is still null when a startup check failed before it was created, so only the
                // event log receives those errors.
                if (Log != null)
                {
                    Log.Write(VspLogMessageType.Error, "При запуске службы произошла ошибка",
                        ex, false);
                }

                ServiceEventHelper.WriteAppEventError("При запуске службы произошла ошибка", ex);

                throw;
            }

            // Reached after a normal host shutdown.
            if (Log != null)
            {
                Log.Close();
            }
        }

        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            IHostBuilder builder = Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.UseStartup<Startup>();
                });

            // In non-debug runs the content root is the first directory found to contain wwwroot
            // (see GetWwwRoot); debug runs keep the default content root.
            if (!VspGlobal.IsDebug)
            {
                builder = builder.UseContentRoot(GetWwwRoot(VspGlobal.GetPath(VspPathEnum.Startup, VspPathStoreEnum.GeneratedOnly)));
            }

            // Turns off reload-on-change for every file-based configuration source, so
            // configuration files are read at startup and edits are not picked up while running.
            return builder.ConfigureAppConfiguration((context, config) =>
                {
                    foreach (IConfigurationSource source in config.Sources)
                    {
                        if (source is FileConfigurationSource fileSource)
                        {
                            fileSource.ReloadOnChange = false;
                        }
                    }
                });
        }

        internal static string GetWWWRootPath(string path)
        {
            return Path.Combine(path, "wwwroot");
        }

        /// <summary>
        /// Tries the current directory, then the process directory, and returns the first one that
        /// has a wwwroot subfolder. For example, if only the process directory has it, that
        /// directory is returned. If neither has it, wwwRootPath is returned without any check.
        /// </summary>
        internal static string GetWwwRoot(string wwwRootPath)
        {
            string path = Directory.GetCurrentDirectory();

            if (Directory.Exists(GetWWWRootPath(path)))
            {
                return path;
            }

            path = VspGlobal.GetProcessDirectory();

            if (Directory.Exists(GetWWWRootPath(path)))
            {
                return path;
            }

            return wwwRootPath;
        }

        /// <summary>
        /// Stops the global state first, then the database worker and database, and closes the log
        /// last.
        /// </summary>
        internal static void Stop()
        {
            VspGlobal.Stop();

            ServiceCore.Stop();

            if (Log != null)
            {
                Log.Close();
            }
        }

        /// <summary>
        /// Writes the exception to Log only if the log exists and the object is an Exception. Any
        /// failure while logging is swallowed, so the handler itself never throws.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (Log != null)
            {
                if (e.ExceptionObject is Exception ex)
                {
                    try
                    {
                        Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
