/*
 * Entry point of the setup and update program, which fills process-wide settings and then hands
 * control to MainForm. It parses the command line into static members, sets culture, logging or UI
 * skin, derives the product and setup folders from the executable location, and validates the run
 * type, those folders and the product version. It then picks the installer type from the SQL
 * Server Express files present and runs MainForm, either silently or as a window. Finally it turns
 * the outcome into the integer exit code returned to the caller, with logging and cleanup done on
 * every exit.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Extensions.Logging;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Guardant;
using ObvaTo.Services;

namespace ObvaTo.Update.Setup;

/// <summary>
/// Static state set while Main runs and kept in internal members, so the rest of this assembly can
/// read the run type, paths, versions and mode, and can set SetupResult, NeedReboot, SetupInfo and
/// RebootInfo for Main to read afterwards.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Информация об установке.
    /// </summary>
    internal static ObvaToSetupInfo SetupInfo;

    /// <summary>
    /// Информация о перезагрузке.
    /// </summary>
    internal static ObvaToRebootInfo RebootInfo;

    /// <summary>
    /// Журнал Сервиса обновления.
    /// </summary>
    internal static VspLog Log { get; private set; }

    /// <summary>
    /// Корневой каталог сборки-инсталлятора.
    /// </summary>
    internal static string SetupPath { get; set; }

    /// <summary>
    /// Корневой каталог нового продукта.
    /// </summary>
    internal static string RootPath { get; set; }

    /// <summary>
    /// Версия нового продукта.
    /// </summary>
    internal static Version VersionNewProduct { get; set; }

    /// <summary>
    /// Type of installer.
    /// </summary>
    internal static InstallerType VspInstallerType { get; set; }

    /// <summary>
    /// Требуется обновление БД.
    /// </summary>
    internal static bool NeedWorkUpdate { get; set; }

    /// <summary>
    /// Установить версию нового продукта принудительно. В таком случае работа с файлами настроек (VersionInfo.xml, Setup.xml) невозможна.
    /// </summary>
    internal static Version ForceProductVersion { get; set; }

    /// <summary>
    /// Установить версию ДБ принудительно. В таком случае работа с файлами настроек (VersionInfo.xml, Setup.xml) невозможна.
    /// </summary>
    internal static Version ForceDbVersion { get; set; }

    /// <summary>
    /// Установить состояние ДБ принудительно. В таком случае работа с файлами настроек (VersionInfo.xml, Setup.xml) невозможна.
    /// </summary>
    internal static int? ForceDbState { get; set; }

    /// <summary>
    /// Код операции инсталлятора.
    /// </summary>
    internal static SetupRunTypeEnum SetupRunType { get; private set; } = SetupRunTypeEnum.None;

    /// <summary>
    /// Код результата работы инсталлятора для передачи в Windows Installer.
    /// </summary>
    internal static MsiErrorEnum SetupResult { get; set; } = MsiErrorEnum.Undefined;

    /// <summary>
    /// Требуется перезагрузка.
    /// </summary>
    internal static bool NeedReboot = false;

    /// <summary>
    /// Режим инсталляции. Если true, то запуск без интерфейса (ничего не спрашивать).
    /// </summary>
    internal static bool SilentMode { get; private set; } = false;

    /// <summary>
    /// Hidden arg: архитектура сборки Клиента (аргумент сборки инсталлятора).
    /// </summary>
    internal static PlatformTypeEnum ArgClientArch { get; private set; } = PlatformTypeEnum.None;

    /// <summary>
    /// STAThread is needed because the window mode runs WinForms and DevExpress forms on this
    /// thread.
    /// </summary>
    [STAThread]
    internal static int Main(string[] args)
    {
        try
        {
            // The resolver is subscribed as the very first step, before any other setup code runs.
            AssemblyResolver.Subscribe();
                
            // With no valid /SetupRunType argument the value stays None, which leads to the exit
            // with code 1610 below unless a debug build supplies a default.
            SetupRunType = SetupRunTypeEnum.None;

            // Each argument is checked against the prefixes in order, and a later repeat of the
            // same switch overwrites an earlier valid one.
            foreach (var arg in args)
            {
                if (arg.StartsWith("/ProductVersion="))
                {
                    Version versionValue = null;
                    // The 16 characters of "/ProductVersion=" are cut off, so
                    // "/ProductVersion=4.2.1" yields "4.2.1"; an unparsable value is ignored and
                    // the property keeps its previous value, null by default.
                    var versionIsOk = Version.TryParse(arg.Remove(0, 16), out versionValue);
                    if (versionIsOk) ForceProductVersion = versionValue;
                }
                else if (arg.StartsWith("/DbVersion="))
                {
                    Version versionValue = null;
                    // Same pattern with the 11-character "/DbVersion=" prefix.
                    var versionIsOk = Version.TryParse(arg.Remove(0, 11), out versionValue);
                    if (versionIsOk) ForceDbVersion = versionValue;
                }
                else if (arg.StartsWith("/DbState="))
                {
                    int intValue = 0;
                    // Same pattern with the 9-character "/DbState=" prefix; a non-integer value
                    // leaves ForceDbState null.
                    var intValueIsOk = int.TryParse(arg.Remove(0, 9), out intValue);
                    if (intValueIsOk) ForceDbState = intValue;
                }
                else if (arg.StartsWith("/SetupRunType="))
                {
                    // Only the exact, case-sensitive values Setup and Uninstall are accepted; any
                    // other value leaves the run type unchanged.
                    switch (arg.Replace("/SetupRunType=", ""))
                    {
                        case "Setup":
                            SetupRunType = SetupRunTypeEnum.Setup;
                            break;
                        case "Uninstall":
                            SetupRunType = SetupRunTypeEnum.Uninstall;
                            break;
                    }
                }
                else if (arg.StartsWith("/silent", true, CultureInfo.InvariantCulture) ||
                         arg.StartsWith("/quiet", true, CultureInfo.InvariantCulture))
                {
                    SilentMode = true;
                }
                else if (arg.StartsWith("VSP_CLIENT_ARCH=", true, CultureInfo.InvariantCulture))
                {
                    // Quotes are removed so that VSP_CLIENT_ARCH="x64" is handled like
                    // VSP_CLIENT_ARCH=x64; values other than x86 or x64 leave ArgClientArch at
                    // None.
                    var arch = arg.Replace("VSP_CLIENT_ARCH=", "").Replace("\"", "");
                    if (arch.CompareIC("x86") == 0)
                    {
                        ArgClientArch = PlatformTypeEnum.x86;
                    }
                    else if (arch.CompareIC("x64") == 0)
                    {
                        ArgClientArch = PlatformTypeEnum.x64;
                    }
                }
            }

            // Visual styles are only set up in window mode, and they must be set before any form
            // is created.
            if (!SilentMode)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
            }

            VspGlobal.ApplicationType = VspApplicationEnum.UpdateService;
            Thread.CurrentThread.CurrentCulture = VspGlobal.CultureRu; // потребуется для задания текущей даты в документах
            Thread.CurrentThread.CurrentUICulture = VspGlobal.CultureRu; // необходимо для корректной работы некоторых элементов интерфейса

            // При первом обращении к конфигурации классов будет выполнена их однократная загрузка.
            VspContentClasses.RegisterClasses();

            // In silent mode a debug-level log is written to the temp folder under the process
            // file name; in window mode Log stays null, so every silent-only branch below may call
            // Log directly while the finally block must use Log?.
            if (SilentMode)
            {
                Log = new VspLog(new VspLogConfiguration()
                {
                    MinLogLevel = LogLevel.Debug,
                    AllowWriteThreadId = true,
                    AllowWriteThread = true
                }, Path.GetTempPath(), VspGlobal.GetCurrentProcessFileName(false), null);
                Log.Write(VspLogMessageType.Information, "Запуск.");
                Log.Write(VspLogMessageType.Information, "Входные параметры: " + args.Concat(" ", false));
            }
            else
            {
                // Window mode loads the client configuration, watches it for design changes and
                // applies its skin; the watcher is stopped again after the main form closes.
                VspFormManager.AppCaptionName = "Установка Нордис СП";

                VspGlobal.ClientConfiguration.Load();
                VspFormManager.StartClientConfigDesignWatcher();
                VspFormManager.SetSkin(VspGlobal.ClientConfiguration.Design);
            }

            // Предварительная инициализация данных классов.
            InitHelperOfData.Init();

            // Предварительная инициализация данных формы.
            if (!SilentMode) InitHelperOfForms.Init(false);

            try
            {
                // The root is the folder above the executable's folder, skipping an extra x64 or
                // x86 level; for example an executable in C:\Setup\Program Files\Update\x64 gives
                // RootPath C:\Setup\Program Files and SetupPath C:\Setup. The lower-case
                // comparison also matches X64 or X86.
                var normalAppPath = VspUtils.NormalizePath(Path.GetDirectoryName(Application.ExecutablePath), false);
                DirectoryInfo parentDirInfo;
                if (normalAppPath.ToLowerInvariant()
                      .EndsWith($"{VspUtils.DirSeparator}x64") ||
                    normalAppPath.ToLowerInvariant().EndsWith($"{VspUtils.DirSeparator}x86"))
                {
                    parentDirInfo = Directory.GetParent(Directory.GetParent(normalAppPath).FullName);
                }
                else parentDirInfo = Directory.GetParent(normalAppPath);

                // Путь к корневому каталогу установки.
                RootPath = parentDirInfo.FullName;
                SetupPath = Directory.GetParent(RootPath).FullName;

                // Debug builds default the run type to Setup and replace both paths with fixed
                // folders that depend on the machine name, keeping the same layout of a Program
                // Files folder under the setup folder.
                if (VspGlobal.IsDebug)
                {
                    if (SetupRunType == SetupRunTypeEnum.None) SetupRunType = SetupRunTypeEnum.Setup;
                    if (Environment.MachineName == "dev-pc-01.example")
                    {
                        RootPath = VspUtils.GetNormalisedFullPath("C:\\Projects\\ObvaTo\\Galleza Sp4 Setup NetCore", true) + "Program Files";
                        SetupPath = VspUtils.GetNormalisedFullPath("C:\\Projects\\ObvaTo\\Galleza Sp4 Setup NetCore", false);
                    }
                    else if (Environment.MachineName == "dev-pc-02.example")
                    {
                        RootPath = VspUtils.GetNormalisedFullPath("C:\\Galleza Sp4 Setup NetCore", true) + "Program Files";
                        SetupPath = VspUtils.GetNormalisedFullPath("C:\\Galleza Sp4 Setup NetCore", false);
                    }
                    else if (Environment.MachineName == "dev-pc-03.example")
                    {
                        RootPath = VspUtils.GetNormalisedFullPath("C:\\SP", true) + "Program Files";
                        SetupPath = VspUtils.GetNormalisedFullPath("C:\\SP", false);
                    }
                    else if (Environment.MachineName == "dev-pc-04.example")
                    {
                        RootPath = VspUtils.GetNormalisedFullPath("D:\\Galleza\\Galleza Sp4 Setup", true) + "Program Files";
                        SetupPath = VspUtils.GetNormalisedFullPath("D:\\Galleza\\Galleza Sp4 Setup", false);
                    }
                    else if (Environment.MachineName == "dev-pc-05.example")
                    {
                        RootPath = VspUtils.GetNormalisedFullPath("C:\\Last version Setup\\Galleza Sp4 Setup NetCore", true) + "Program Files";
                        SetupPath = VspUtils.GetNormalisedFullPath("C:\\Last version Setup\\Galleza Sp4 Setup NetCore", false);
                    }
                    else
                    {
                        RootPath = "D:\\ObvaTo\\Program Files";
                        SetupPath = "D:\\ObvaTo";
                    }
                }

                // Both paths are normalized the same way whether they came from the executable
                // location or from the debug overrides.
                RootPath = VspUtils.NormalizePath(RootPath, false);
                SetupPath = VspUtils.NormalizePath(SetupPath, false);
            }
            catch
            {
            }

            // Three checks follow in order: run type, folders, product version. Each reports by
            // message box or by log and returns 1610 directly, and the finally block still runs.
            if (SetupRunType == SetupRunTypeEnum.None)
            {
                if (!SilentMode) XtraMessageBox.Show("Неопределенное действие. Работа приложения невозможна.", VspFormManager.AppCaptionName, buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Warning);
                else Log.Write(VspLogMessageType.Error, $"Неопределенное действие. Работа приложения невозможна.");
                return 1610;
            }

            // If the path block above threw, its empty catch leaves the paths unset, and
            // Directory.Exists returns false for null, so that case also ends here.
            if (!Directory.Exists(RootPath) || !Directory.Exists(SetupPath))
            {
                if (!SilentMode) XtraMessageBox.Show("Не удалось получить информацию о каталоге.", VspFormManager.AppCaptionName,
                    buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);
                else Log.Write(VspLogMessageType.Error, $"Не удалось получить информацию о каталоге.");
                return 1610;
            }

            var configOk = true;
            // A null product version marks the configuration as broken; debug builds on one named
            // machine bypass this check.
            VersionNewProduct = VspGlobal.ProductVersion;
            if (VersionNewProduct is null) configOk = false;

            if (VspGlobal.IsDebug)
            {
                if (Environment.MachineName == "dev-pc-06.example") configOk = true;
            }

            if (!configOk)
            {
                if (!SilentMode)
                    XtraMessageBox.Show("Файлы настроек повреждены, установка невозможна.", VspFormManager.AppCaptionName,
                        buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);
                else Log.Write(VspLogMessageType.Error, $"Файлы настроек повреждены, установка невозможна.");
                return 1610;
            }

            // The installer is treated as including SQL Server when either
            // SetupPath\SQLx64\SQLEXPR_x64_RUS.exe or SetupPath\SQLx86\SQLEXPR_x86_RUS.exe exists;
            // otherwise it is NoSqlserver.
            VspInstallerType = InstallerType.WithSqlserver;
            var serverExpressFileIsExist = File.Exists(VspUtils.CombinePath(SetupPath, "SQLx64", "SQLEXPR_x64_RUS.exe")) ||
                                           File.Exists(VspUtils.CombinePath(SetupPath, "SQLx86", "SQLEXPR_x86_RUS.exe"));
            if (!serverExpressFileIsExist) VspInstallerType = InstallerType.NoSqlserver;

            try
            {
                if (SilentMode)
                {
                    // Silent mode creates the form only to call SilentInstall, without showing it
                    // or running a message loop.
                    var frm = new MainForm();
                    frm.SilentInstall();
                }
                else
                {
                    // If CreateForm returns null no window runs, and the exit code is still
                    // derived below, usually as a failure because SetupInfo is unset.
                    var fr = VspFormManager.CreateForm<MainForm>();
                    if (fr is not null)
                    {
                        VspFormManager.MainForm = fr.Form;
                        Application.Run(fr.Form);
                    }

                    VspFormManager.StopClientConfigDesignWatcher();
                }

                // Only applies when the installation code did not set SetupResult itself. A reboot
                // request takes priority, then SetupIsDone; otherwise window mode returns
                // InvalidAtThisTime when SetupIsCompleted is true, and every other case, including
                // a null SetupInfo, becomes ERROR_INSTALL_FAILURE.
                if (SetupResult == MsiErrorEnum.Undefined)
                {
                    if (NeedReboot) SetupResult = MsiErrorEnum.ERROR_SUCCESS_REBOOT_REQUIRED;
                    else if (SetupInfo?.SetupIsDone == true) SetupResult = MsiErrorEnum.ERROR_SUCCESS;
                    else
                    {
                        if (!SilentMode)
                        {
                            if (SetupInfo?.SetupIsCompleted == true) SetupResult = MsiErrorEnum.InvalidAtThisTime;
                            else SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
                        }
                        else SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
                    }
                }
            }
            catch
            {
                // Any exception while running the installation becomes a failure code; exceptions
                // thrown earlier in Main are not caught here and leave Main after the finally
                // block runs.
                SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
            }
        }
        finally
        {
            // Runs on every exit, including the early 1610 returns, which leave SetupResult
            // unchanged, so the logged code is its current value, not 1610.
            Log?.Write(VspLogMessageType.Information, $"Код возврата: {(int)SetupResult}");
            Log?.Close();
            // Guardant cleanup is done regardless of mode or outcome.
            VspGuardantSign.GrdCleanup();
        }
            
        // The enum value is returned as the process exit code.
        return (int)SetupResult;
    }
}
