using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace ObvaTo
{
    /// <summary>
    /// Общие для всех программ настройки, пути и признаки окружения.
    /// </summary>
    public static class VspGlobal
    {
        #region Конструктор

        static VspGlobal()
        {
            RegisterEncodings();
        }

        /// <summary>
        /// На .NET кодовые страницы 866/1251 доступны только после регистрации провайдера.
        /// </summary>
        internal static void RegisterEncodings()
        {
#if NET
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
#endif
        }

        #endregion Конструктор

        #region Настройки

        public static VspRegistrySettings RegistrySettings { get; } = new VspRegistrySettings();

        public static VspServerConfiguration ServerConfiguration { get; } = new VspServerConfiguration();

        public static VspClientConfiguration ClientConfiguration { get; } = new VspClientConfiguration();

        public static VspCommonConfiguration CommonConfiguration { get; } = new VspCommonConfiguration();

        public static VspGlobalFileExtentions FileExtentions { get; } = new VspGlobalFileExtentions();

        public static VspApplicationEnum ApplicationType { get; set; }

        #endregion Настройки

        #region Версии

        /// <summary>
        /// Версия продукта - версия сборки ObvaTo; клиент может заменить ее версией сервера.
        /// </summary>
        public static Version ProductVersion { get; set; } = typeof(VspGlobal).Assembly.GetName().Version;

        /// <summary>
        /// Версия схемы базы данных, которую ожидает код (последний DbUpdateHelper).
        /// </summary>
        public static Version DatabaseVersion { get; } = new Version(1, 51, 9);

        /// <summary>
        /// Дата выпуска версии.
        /// </summary>
        public static DateTime ReleaseDate { get; } = new DateTime(2021, 1, 24);

        #endregion Версии

        #region Окружение

        /// <summary>
        /// Отладочная сборка.
        /// </summary>
#if DEBUG
        public static bool IsDebug => true;
#else
        public static bool IsDebug => false;
#endif

        public static bool IsNet5OrGreater => Environment.Version.Major >= 5;

        /// <summary>
        /// Запуск в контейнере (переменная, которую задают образы .NET).
        /// </summary>
        public static bool InContainer => TryGetEnvironmentVariable("DOTNET_RUNNING_IN_CONTAINER", out string value) && value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);

        public static bool IsWindows()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }

        public static bool IsLinux()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
        }

        /// <summary>
        /// Открывают веб-справку, сайт и форум продукта; адресов этих страниц в установке нет, поэтому ничего не открывается (false).
        /// </summary>
        public static bool ShowWebHelp() => false;

        public static bool ShowWebGalleza() => false;

        public static bool ShowWebForum() => false;

        /// <summary>
        /// true, если переменная окружения задана и не пуста.
        /// </summary>
        public static bool TryGetEnvironmentVariable(string name, out string value)
        {
            value = Environment.GetEnvironmentVariable(name);
            return !StringHelper.IsNullOrWhiteSpace(value);
        }

        public static CultureInfo CultureRu { get; } = CultureInfo.GetCultureInfo("ru-RU");

        public static Encoding Encoding1251 => Encoding.GetEncoding(1251);

        public static IReadOnlyList<string> Months { get; } = CultureRu.DateTimeFormat.MonthNames.Take(12).ToArray();

        public static IReadOnlyList<string> MonthsGenitive { get; } = CultureRu.DateTimeFormat.MonthGenitiveNames.Take(12).ToArray();

        #endregion Окружение

        #region Остановка

        private static readonly CancellationTokenSource stoppingTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Отменяется вызовом Stop(); службы останавливают по нему хост.
        /// </summary>
        public static CancellationToken StoppingToken => stoppingTokenSource.Token;

        public static void Stop()
        {
            stoppingTokenSource.Cancel();
        }

        #endregion Остановка

        #region Внутренние флаги установки

        private static bool HasFlag(string name)
        {
            return RegistrySettings.InternalFlags.Contains(name);
        }

        public static bool IsAlritroTemperatureGraphFlagSet() => HasFlag("AlritroTemperatureGraph");

        public static bool AllowErLoRa => HasFlag(nameof(AllowErLoRa));

        public static bool AllowLoRa => HasFlag(nameof(AllowLoRa));

        public static bool AllowShowIds => HasFlag(nameof(AllowShowIds));

        public static bool AllowGZip => HasFlag(nameof(AllowGZip));

        public static bool AllowHourPower => HasFlag(nameof(AllowHourPower));

        public static bool AllowMeasureSchemeCountersRenlalia => HasFlag(nameof(AllowMeasureSchemeCountersRenlalia));

        public static bool AllowSchemes => HasFlag(nameof(AllowSchemes));

        public static bool AllowSpReadService => HasFlag(nameof(AllowSpReadService));

        public static bool AllowSendSMS => HasFlag(nameof(AllowSendSMS));

        // Not a setting: signing is allowed only by the licence's active subscription.
        public static bool AllowCryptSign => false;

        public static bool AllowDpi => HasFlag(nameof(AllowDpi));

        public static bool NoEmailSSL => HasFlag(nameof(NoEmailSSL));

        public static bool SkipCheckProductVersion => HasFlag(nameof(SkipCheckProductVersion));

        #endregion Внутренние флаги установки

        #region Форматы

        public const string VspSqlDateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Сортируемый формат, допустимый в имени файла (файлы журналов адаптеров).
        /// </summary>
        public static StandardDateTimeFormat StandardDateTimeFormat7 { get; } = new StandardDateTimeFormat("yyyyMMdd_HHmmss");

        public static IReadOnlyDictionary<DateTimeAccuracyLevelEnum, DateTimeAccuracyFormat> DateTimeFormats { get; } =
            new ReadOnlyDictionary<DateTimeAccuracyLevelEnum, DateTimeAccuracyFormat>(new Dictionary<DateTimeAccuracyLevelEnum, DateTimeAccuracyFormat>
            {
                [DateTimeAccuracyLevelEnum.None] = new DateTimeAccuracyFormat("dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm:ss"),
                [DateTimeAccuracyLevelEnum.Year] = new DateTimeAccuracyFormat("yyyy", "yyyy"),
                [DateTimeAccuracyLevelEnum.Month] = new DateTimeAccuracyFormat("MM.yyyy", "MM.yyyy"),
                [DateTimeAccuracyLevelEnum.Day] = new DateTimeAccuracyFormat("dd.MM.yyyy", "dd.MM.yyyy"),
                [DateTimeAccuracyLevelEnum.Hour] = new DateTimeAccuracyFormat("dd.MM.yyyy HH:00", "dd.MM.yyyy HH"),
                [DateTimeAccuracyLevelEnum.Minute] = new DateTimeAccuracyFormat("dd.MM.yyyy HH:mm", "dd.MM.yyyy HH:mm"),
                [DateTimeAccuracyLevelEnum.Second] = new DateTimeAccuracyFormat("dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm:ss"),
                [DateTimeAccuracyLevelEnum.Millisecond] = new DateTimeAccuracyFormat("dd.MM.yyyy HH:mm:ss.fff", "dd.MM.yyyy HH:mm:ss.fff"),
            });

        /// <summary>
        /// Часовые пояса с целыми смещениями UTC-12..UTC+14; ключ 0 не используется
        /// (он означает часовой пояс сервера БД).
        /// </summary>
        public static IReadOnlyDictionary<int, VspTimeZone> TimeZones { get; } =
            new ReadOnlyDictionary<int, VspTimeZone>(Enumerable.Range(-12, 27).ToDictionary(h => h + 13, h => new VspTimeZone(TimeSpan.FromHours(h))));

        #endregion Форматы

        #region Процесс

        /// <summary>
        /// Папка запущенной программы.
        /// </summary>
        public static string GetProcessDirectory()
        {
            return VspUtils.NormalizePath(AppContext.BaseDirectory, false);
        }

        public static string GetCurrentProcessFullPath()
        {
            var entry = Assembly.GetEntryAssembly();
            if (entry != null && !StringHelper.IsNullOrEmpty(entry.Location))
            {
                return entry.Location;
            }

            using (var process = Process.GetCurrentProcess())
            {
                return process.MainModule?.FileName;
            }
        }

        public static string GetCurrentProcessFileName(bool withExtension)
        {
            var path = GetCurrentProcessFullPath() ?? "ObvaTo";
            return withExtension ? Path.GetFileName(path) : Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Имя файла журнала по умолчанию - имя программы без расширения.
        /// </summary>
        public static string GetProcessFileNameForLog()
        {
            return GetCurrentProcessFileName(false);
        }

        /// <summary>
        /// Подпапка платформенных библиотек рядом с программой (x64 / x86).
        /// </summary>
        public static string GetDirNameOfEquipment()
        {
            return Environment.Is64BitProcess ? "x64" : "x86";
        }

        #endregion Процесс

        #region Пути

        /// <summary>
        /// Журналы всех программ лежат в одной папке, чтобы консоль служб читала их события.
        /// </summary>
        public static VspPathStoreEnum GetDefaultPathStoreForLogs()
        {
            return VspPathStoreEnum.Common;
        }

        public static string GetPath(VspPathInfo pathInfo)
        {
            return GetPath(pathInfo.Path, pathInfo.Store);
        }

        public static string GetPath(VspPathEnum path)
        {
            return GetPath(path, GetDefaultStore(path));
        }

        /// <summary>
        /// Папка path внутри заданного корня (например, папки установки).
        /// </summary>
        public static string GetPath(VspPathEnum path, string rootPath)
        {
            return VspUtils.NormalizePath(VspUtils.CombinePath(rootPath, GetDirName(path)), false);
        }

        /// <summary>
        /// Файлы настроек на Linux лежат рядом с программой; на Windows RegistrySettings
        /// хранится в реестре, а настройки служб - в папке Bin установки.
        /// </summary>
        public static string GetPath(VspPathEnum path, VspPathStoreEnum store)
        {
            if (path == VspPathEnum.Temp || path == VspPathEnum.TempDownload)
            {
                return VspUtils.NormalizePath(VspUtils.CombinePath(Path.GetTempPath(), "ObvaTo"), false);
            }

            if (path == VspPathEnum.Bin && (store == VspPathStoreEnum.RegistrySettings
                || store == VspPathStoreEnum.ServerConfig && (IsLinux() || StringHelper.IsNullOrWhiteSpace(RegistrySettings.InstallPath))))
            {
                return GetProcessDirectory();
            }

            string dirName = path == VspPathEnum.Bin && !IsInstallStore(store) ? string.Empty : GetDirName(path);
            return VspUtils.NormalizePath(VspUtils.CombinePath(GetRootPath(store), dirName), false);
        }

        /// <summary>
        /// Корень хранилища. Папка установки берется из RegistrySettings.InstallPath, а пока она
        /// не известна - из папки программы (ее родитель, если программа лежит в Bin). На Linux
        /// общие данные лежат в папке установки, данные пользователя - в его домашней папке.
        /// </summary>
        public static string GetRootPath(VspPathStoreEnum store)
        {
            if (IsInstallStore(store))
            {
                return GetInstallRoot();
            }

            switch (store)
            {
                case VspPathStoreEnum.User:
                case VspPathStoreEnum.UserData:
                case VspPathStoreEnum.VspUserSchemeLib:
                case VspPathStoreEnum.UserStore:
                    return VspUtils.CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "ObvaTo");
                case VspPathStoreEnum.AppData:
                    return VspUtils.CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "ObvaTo");
                // UserPath (client and window configuration files, saved straight into its root) shares the Local root,
                // which the programs create at start (VspFormCommonHelper.CreateUserPathIfDontExist).
                case VspPathStoreEnum.UserPath:
                case VspPathStoreEnum.Local:
                case VspPathStoreEnum.userController:
                    return VspUtils.CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "ObvaTo");
                default:
                    return IsWindows()
                        ? VspUtils.CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.DoNotVerify), "ObvaTo")
                        : GetInstallRoot();
            }
        }

        private static string GetInstallRoot()
        {
            if (!StringHelper.IsNullOrWhiteSpace(RegistrySettings.InstallPath))
            {
                return VspUtils.NormalizePath(RegistrySettings.InstallPath, false);
            }

            var processDirectory = GetProcessDirectory();
            return string.Equals(Path.GetFileName(processDirectory), "Bin", StringComparison.OrdinalIgnoreCase)
                ? Path.GetDirectoryName(processDirectory)
                : processDirectory;
        }

        private static bool IsInstallStore(VspPathStoreEnum store)
        {
            return store <= VspPathStoreEnum.ServerConfig;
        }

        private static VspPathStoreEnum GetDefaultStore(VspPathEnum path)
        {
            switch (path)
            {
                case VspPathEnum.Root:
                case VspPathEnum.Bin:
                case VspPathEnum.App:
                case VspPathEnum.MainApp:
                case VspPathEnum.WorkPath:
                case VspPathEnum.FullNameApp:
                case VspPathEnum.Programs:
                case VspPathEnum.Services:
                case VspPathEnum.Assv:
                case VspPathEnum.Startup:
                case VspPathEnum.EquipTypeDriver:
                    return VspPathStoreEnum.App;
                case VspPathEnum.ReportOutput:
                case VspPathEnum.UserDocuments:
                    return VspPathStoreEnum.User;
                default:
                    return VspPathStoreEnum.Common;
            }
        }

        /// <summary>
        /// Имя папки внутри хранилища; по умолчанию - имя элемента перечисления.
        /// </summary>
        private static string GetDirName(VspPathEnum path)
        {
            switch (path)
            {
                case VspPathEnum.None:
                case VspPathEnum.Root:
                case VspPathEnum.UserDocuments:
                    return string.Empty;
                case VspPathEnum.Bin:
                case VspPathEnum.App:
                case VspPathEnum.MainApp:
                case VspPathEnum.WorkPath:
                case VspPathEnum.FullNameApp:
                case VspPathEnum.Programs:
                case VspPathEnum.Services:
                case VspPathEnum.Assv:
                case VspPathEnum.Startup:
                    return "Bin";
                case VspPathEnum.EquipTypeDriver:
                    return VspUtils.CombinePath("Bin", GetDirNameOfEquipment());
                case VspPathEnum.AppLogs:
                    return "Logs";
                case VspPathEnum.Settings:
                    return "Config";
                case VspPathEnum.DataDir:
                case VspPathEnum.DataPath:
                    return "Data";
                case VspPathEnum.DataBackup:
                case VspPathEnum.BackupCommonService:
                    return "Backup";
                case VspPathEnum.DataError:
                    return VspUtils.CombinePath("Data", "Error");
                case VspPathEnum.ParsedFile:
                    return VspUtils.CombinePath("Data", "Parsed");
                case VspPathEnum.UnknownFile:
                    return VspUtils.CombinePath("Data", "Unknown");
                case VspPathEnum.ReportsPath:
                case VspPathEnum.ReportFiles:
                    return "Reports";
                case VspPathEnum.Scheme:
                case VspPathEnum.SystemScheme:
                    return "Schemes";
                case VspPathEnum.VspSchemeLibSchemes:
                case VspPathEnum.VspSchemeLibSystemSchemes:
                    return "SchemeLib";
                case VspPathEnum.UpdatePath:
                    return "Update";
                case VspPathEnum.WebPath:
                case VspPathEnum.WWW:
                case VspPathEnum.ServerWeb:
                    return "Web";
                case VspPathEnum.IOConfigPath:
                    return "IOConfig";
                case VspPathEnum.PfxPath:
                    return "Certificates";
                case VspPathEnum.BingCache:
                    return VspUtils.CombinePath("Cache", "Bing");
                case VspPathEnum.OSTileCache:
                    return VspUtils.CombinePath("Cache", "OpenStreetMap");
                default:
                    return path.ToString();
            }
        }

        #endregion Пути

        /// <summary>
        /// Папки системных файлов (хранилище VspPathStoreEnum.SystemStore).
        /// </summary>
        public static class SystemPath
        {
            public const VspPathEnum Reports = VspPathEnum.ReportsPath;
        }

        /// <summary>
        /// Папки файлов пользователя (хранилище VspPathStoreEnum.UserStore).
        /// </summary>
        public static class UserPath
        {
            public const VspPathEnum Reports = VspPathEnum.ReportsPath;
        }
    }
}
