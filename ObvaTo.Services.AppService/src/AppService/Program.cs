using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ObvaTo;

#nullable enable

namespace ObvaTo.Services.AppService
{
	static class Program
	{
		/// <summary>
		/// Программа запущена в режиме консоли.
		/// </summary>
		internal static bool IsConsoleMode { get; private set; } = false;

		/// <summary>
		/// Ядро службы.
		/// </summary>
		internal static ServiceCore? ServiceCore { get; set; }

		/// <summary>
		/// Журнал приложения.
		/// </summary>
		internal static VspLog? Log { get; private set; }

		/// <summary>
		/// Основное тело программы.
		/// </summary>
		/// <param name="args">Параметры запуска.</param>
		static void MainCore(string[] args)
		{
			// The handler is hooked first, but it only logs once Log has been created, so a crash
			// before that point is not recorded.
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			//получаем признак запуска в режиме консоли
			if(VspGlobal.IsDebug)
			{
				IsConsoleMode = true;

				Console.Title = "AppService";
			}
			//Обработка параметров запуска
			if(args.Contains("/reg"))//Регистрация службы
			{
				Console.Write("Registration service...");
				Console.Write((ServiceControl.ServiceSelfReg(RegServiceActionEnum.Reg) ? "Ok" : "Error"));
				Console.WriteLine();
			}
			else if(args.Contains("/unreg"))//Удаление регистрации службы
			{
				Console.Write("Remove service registration...");
				Console.Write((ServiceControl.ServiceSelfReg(RegServiceActionEnum.UnReg) ? "Ok" : "Error"));
				Console.WriteLine();
			}
			else
			{
				// The application type and content classes are set before any settings are loaded,
				// so the loaders below run with the server setup already in place.
				VspGlobal.ApplicationType = VspApplicationEnum.Server;
				VspContentClasses.RegisterClasses();

				try
				{
					//Загрузка настроек программы
					if(!VspGlobal.RegistrySettings.Load())
					{
						ServiceEventHelper.WriteAppEventError("Не удалось прочитать реестр.", null);
						return;
					}

					//Определение пути установки
					if(StringHelper.IsNullOrWhiteSpace(VspGlobal.RegistrySettings.InstallPath) || !Directory.Exists(VspGlobal.RegistrySettings.InstallPath))
					{
						ServiceEventHelper.WriteAppEventError("Не удалось определить путь установки.", null);
						return;
					}

					//Проверка наличия идентификатора установки
					if(VspGlobal.RegistrySettings.InstanceId == null)
					{
						ServiceEventHelper.WriteAppEventError("Не удалось определить идентификатор установки.", null);
						return;
					}

					//Загрузка настроек службы
					if(!VspGlobal.ServerConfiguration.Load())
					{
						ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
						return;
					}

					//проверка конфигурации
					if(VspGlobal.ServerConfiguration.SystemNode.Id == 0)
					{
						ServiceEventHelper.WriteAppEventError("Неверные настройки службы.", null);
						return;
					}

					//Создание журнала сервиса
					var logConfiguration = new VspLogConfiguration()
					{
						AllowWriteToConsole = Program.IsConsoleMode,
					};

					//При отладке логгируем больше, чем указано в настройках
					if(VspGlobal.IsDebug)
					{
						// In debug the minimum level comes from the Debug entry and ignores the
						// registry level.
						logConfiguration.MinLogLevel = VspLogMessageType.DictByMessageType[VspLogMessageTypeEnum.Debug].LogLevel;

						logConfiguration.AllowWriteThreadId = true;
						logConfiguration.AllowWriteThread = true;
					}
					else
					{
						logConfiguration.MinLogLevel = VspLogMessageType.DictByMessageType[VspGlobal.RegistrySettings.LogLevel].LogLevel;
					}

					Log = new VspLog(logConfiguration);

					// The core is created and started before the host is built, because the host
					// registers this same instance as its singleton.
					ServiceCore = new ServiceCore(Log, VspGlobal.ServerConfiguration.Network.ApplicationServicePort);
					ServiceCore.Start();

					//Старт сервиса, который хостит VspServerHost и VspServerCore
					CreateHostBuilder(args).Build().RunAsync(VspGlobal.StoppingToken).GetAwaiter().GetResult();
				}
				catch(Exception ex)
				{
					if(Log != null)
						Log.Write(VspLogMessageType.Error, "При запуске службы произошла ошибка", ex);
				}

				if(Log != null)
					Log.Close();
			}
		}

		public static IHostBuilder CreateHostBuilder(string[] args) =>
			Host.CreateDefaultBuilder(args)
				.ConfigureLogging((builder) =>
				{
					// The callback reads Log when it runs, so host logging writes to the journal
					// created above.
					builder.UseVspLog((configuration) =>
					{
						configuration.Logger = Log;
					});
				})
				.UseWindowsService()//поддерживает запуск с помощью службы Windows путем изменения текущего каталога на путь к базовому каталогу приложения, хостинг в службе Windows и ведение журнала в журнале событий.
				.ConfigureServices((hostContext, services) =>
				{
					services.AddSingleton<VspServerCore<AppService>>(ServiceCore);//добавляем в зависимости созданное ядро для хоста
					services.AddHostedService<VspServerHost<AppService>>();//добавляем в зависимости хост		
				})
				.ConfigureAppConfiguration((context, config) =>
				{
					//Чтобы конфигурация files.Json и другие не перезагружались при каждом чтении
					foreach(var source in config.Sources)
						if(source is FileConfigurationSource fileSource)
							fileSource.ReloadOnChange = false;
				});

		/// <summary>
		/// Обработчик необработанных исключений.
		/// </summary>
		static void CurrentDomain_UnhandledException(object? sender, UnhandledExceptionEventArgs e)
		{
			if(Log != null)
				if(e.ExceptionObject is Exception ex)
				{
					try
					{
						// The write is wrapped in try/catch so a failure while logging cannot
						// throw a second exception from inside the handler.
						Log.Write(VspLogMessageType.Error, ex.Message, ex); //Функция может не успеть отработать, так как процесс будет прибит. Остается надеяться, что журнал работает не в асинхронном режиме.
					}
					catch { }
				}
		}

		/// <summary>
		/// Точка входа.
		/// </summary>
		/// <param name="args">Параметры запуска.</param>
		static void Main(string[] args)
		{
			MainCore(args);
		}
	}
}
