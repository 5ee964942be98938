/*
 * Collects the current installation state into an ObvaToSetupInfo, tests the database connection
 * it points to, stops the product's services, IIS site and running executables, and clears
 * read-only file attributes. GetSpSetupInfo reads the Windows uninstall registry key, or on other
 * systems the settings file, then loads product version and data source through the shared
 * VspGlobal.RegistrySettings and VspGlobal.ServerConfiguration objects. TryDbConnected then works
 * on that same info object: it needs Provider and DataSource filled and writes back connection,
 * version and restore results. StopVspProcess stops the fixed list of services first, then IIS,
 * then every executable found under the install folder.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Win;

namespace ObvaTo.Update.Setup
{
    /// <summary>
    /// Класс, содержащий общие методы
    /// </summary>
    public static class Work
    {
        /// <summary>
        /// Текущая информация о настройках приложения
        /// </summary>
        public static ObvaToSetupInfo GetSpSetupInfo()
        {
            // Each registry value below overwrites a field only when it is present, so missing
            // values leave the defaults of a new ObvaToSetupInfo.
            var result = new ObvaToSetupInfo();
            if (OperatingSystem.IsWindows())
                try
                {
                    object value;
                    // The 64-bit registry view is opened explicitly, so a 32-bit process reads the
                    // same uninstall key as a 64-bit one.
                    using (var reg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                        using (var regkey = reg.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\ObvaTo"))
                            if (regkey != null)
                            {
                                // Stores the key path relative to HKLM, e.g.
                                // "SOFTWARE\...\Uninstall\ObvaTo" without the hive prefix.
                                result.RegKeyNameUninstallKey = regkey.Name.Replace(@"HKEY_LOCAL_MACHINE\", "");
                                if ((value = regkey.GetValue("InstallLocation")) != null)
                                    result.InstallPath = ((string)value).NormalizePath(false);
                                if ((value = regkey.GetValue("Setup: Start Menu Group")) != null)
                                    result.StartLinkPath = value.ToString();
                                // A missing value becomes an empty string, which fails the "D"
                                // (hyphenated) format parse and leaves InstanceId at its default.
                                if (Guid.TryParseExact((regkey.GetValue("Setup: Instance Id") ?? "").ToString(), "D", out Guid instanceId))
                                    result.InstanceId = instanceId;
                                if ((value = regkey.GetValue("Setup: Components")) != null)
                                {
                                    // Both masks are reset only when the components value exists;
                                    // otherwise the defaults from ObvaToSetupInfo stay.
                                    result.Components = 0;
                                    result.OldComponents = 0;
                                    // Entries are split on ';' with empty pieces dropped; each
                                    // entry that TryParse cannot turn into a SetupComponent comes
                                    // back as null and is filtered out. For example "A;;B;junk"
                                    // yields only the parsed A and B flags.
                                    var components = value.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(n => (object)VspCommonHelper.TryParse<SetupComponent>(n, false)).Where(comp => comp != null);
                                    // The parsed flags are OR-ed into both masks, so OldComponents
                                    // keeps a copy of the components as read alongside Components.
                                    foreach (var comp in components)
                                    {
                                        result.Components |= (SetupComponent)comp;
                                        result.OldComponents |= (SetupComponent)comp;
                                    }
                                }
                                // Only a stored 0 turns desktop links off; any other number keeps
                                // the default. A non-numeric value makes Convert.ToInt32 throw,
                                // and the empty catch then skips all values read after it.
                                if ((value = regkey.GetValue("Setup: Desktop Links")) != null)
                                    if (Convert.ToInt32(value) == 0)
                                        result.CreateDesktopLinks = false;
                                if ((value = regkey.GetValue("Setup: Start Programs Links")) != null)
                                    if (Convert.ToInt32(value) == 0)
                                        result.CreateStartPathLinks = false;
                                // The flags are kept as a set, so a flag repeated in the stored
                                // list appears once.
                                if ((value = regkey.GetValue("Setup: Internal Flags")) != null)
                                    result.InternalFlags = value.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToHashSet();
                                if ((value = regkey.GetValue("Setup: Preffered Platform")) != null)
                                    switch (value as string)
                                    {
                                        case @"x64":
                                            result.PrefferedPlatform = PlatformTypeEnum.X64;
                                            break;
                                        case @"x86":
                                        default:
                                            result.PrefferedPlatform = PlatformTypeEnum.X32;
                                            break;
                                    }
                            }
                }
                catch { }
            // Off Windows the settings file beside the program stands for the registry: the install records its
            // folder, components and instance there (MainForm.WorkInstall), and they are read back here.
            else if (VspGlobal.RegistrySettings.Load())
            {
                // Here both masks get the same stored components, the same as the registry branch
                // produces when the components value is present.
                result.InstallPath = VspGlobal.RegistrySettings.InstallPath.NormalizePath(false);
                result.InstanceId = VspGlobal.RegistrySettings.InstanceId;
                result.Components = result.OldComponents = VspGlobal.RegistrySettings.InstallComponents;
                result.InternalFlags = VspGlobal.RegistrySettings.InternalFlags;
            }

            // This load runs on every platform, so off Windows the settings file is loaded a
            // second time; version and data source are read only when it loads.
            if (VspGlobal.RegistrySettings.Load())
            {
                try
                {
                    // A forced product version overrides the one read from ObvaTo.dll; if the
                    // file is missing or unreadable, the exception leaves Installed false.
                    result.ProductVersion = Program.ForceProductVersion ?? AssemblyName.GetAssemblyName(VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.FullNameApp, result.InstallPath), "ObvaTo.dll")).Version;
                    // Reached only when the version was obtained, so Installed means the settings
                    // loaded and either a forced version was set or ObvaTo.dll under the install
                    // path was readable.
                    result.Installed = true;
                }
                catch { }
                if (VspGlobal.ServerConfiguration.Load())
                {
                    // DataSource and OldDataSource start equal, both taken from the loaded server
                    // configuration.
                    result.DataSource = VspGlobal.ServerConfiguration.DataSource;
                    result.OldDataSource = VspGlobal.ServerConfiguration.DataSource;
                }
            }
            return result;
        }

        /// <summary>
        /// Пытаемся проверить подключение к базе
        /// </summary>
        public static bool TryDbConnected(ObvaToSetupInfo setupInfo, out string errorText)
        {

            // All outputs are reset first so results from an earlier call on the same info object
            // never survive this one.
            errorText = null;
            setupInfo.DataBaseVersion = null;
            setupInfo.SqlConnected = false;
            setupInfo.DbConnectResult = null;
            setupInfo.DbVersionResult = null;
            setupInfo.SqlNeedRestore = false;
            setupInfo.SqlIsSourse = false;
            try
            {
                // If no provider factory matches setupInfo.Provider, nothing is checked and the
                // method returns false with errorText still null.
                if (VspDataHelper.GetVspProviderFactory(setupInfo.Provider) is IVspProviderFactory vspFactory)
                {
                    setupInfo.DbConnectResult = vspFactory.CheckDatabaseConnect(setupInfo.DataSource);
                    // Server reachable without the database counts as connected, with no version
                    // check (the update creates the database).
                    if (setupInfo.DbConnectResult.CheckDatabaseConnect == CheckDatabaseConnectEnum.BaseNotExist)
                    {
                        // No error text is set in this branch, so the caller gets true with
                        // errorText null.
                        setupInfo.SqlConnected = true;
                    }
                    else if (setupInfo.DbConnectResult.CheckDatabaseConnect == CheckDatabaseConnectEnum.IsOK)
                    {
                        // пробуем подключиться к существующей базе
                        var connectionString = VspDataHelper.GetConnectionString(setupInfo.DataSource);
                        // An empty connection string skips the version check entirely, leaving
                        // SqlConnected false and errorText null.
                        if (!connectionString.IsNullOrWhiteSpace())
                        {
                            // быстро проверим коннект
                            using (IVspProvider provider = (IVspProvider)VspDataHelper.GetConnectionProvider(connectionString, AutoCreateOption.SchemaAlreadyExists, false))
                            {
                                if (provider == null)
                                    throw new Exception($"Не удалось подключиться к существующей базе данных.");

                                // Program.ForceDbVersion and Program.ForceDbState are passed
                                // through to the version check, and IsSource is copied out before
                                // the status is examined.
                                setupInfo.DbVersionResult = CheckDatabaseVersion.Check(provider, Program.ForceDbVersion, Program.ForceDbState);
                                setupInfo.SqlIsSourse = setupInfo.DbVersionResult.IsSource;
                                switch (setupInfo.DbVersionResult.CheckBaseStatus)
                                {
                                    // These three statuses count as a usable database; only they
                                    // set SqlConnected and copy the database and product versions.
                                    case CheckBaseVersionEnum.BaseVersionLess:
                                    case CheckBaseVersionEnum.BaseIsOK:
                                    case CheckBaseVersionEnum.EqualsOfBackup:
                                        setupInfo.SqlConnected = true;
                                        setupInfo.DataBaseVersion = setupInfo.DbVersionResult.DatabaseVersion;
                                        setupInfo.DataBaseProductVersion = setupInfo.DbVersionResult.ProductVersion;

                                        break;

                                    case CheckBaseVersionEnum.BaseUpdate:
                                        // The Backup table is looked up before opening a session,
                                        // so counting DbBackup records is only attempted when the
                                        // table exists in this database.
                                        if (provider.GetDBTableFromBase("Backup") != null)
                                        {
                                            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
                                            {
                                                using (var session = new Session(dataLayer))
                                                {
                                                    // SqlNeedRestore is set when at least one backup
                                                    // record exists; SqlConnected stays false for
                                                    // BaseUpdate and the check's error text is returned.
                                                    if (session.GetObjectCount<ObvaTo.Data.SpDef.DbBackup>(null) > 0)
                                                        setupInfo.SqlNeedRestore = true;
                                                }
                                            }
                                        }
                                        errorText = setupInfo.DbVersionResult.ErrorText;
                                        break;

                                    default:
                                        errorText = setupInfo.DbVersionResult.ErrorText;
                                        break;
                                }
                            }
                        }
                    }
                    else
                        errorText = setupInfo.DbConnectResult.ErrorText;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the failed provider case above, ends up only as
                // errorText; SqlConnected then keeps whatever value was set before the throw.
                errorText = ex.Message;
            }

            // The return value equals setupInfo.SqlConnected, so callers can use either.
            return setupInfo.SqlConnected;
        }

        /// <summary>
        /// Пытаемся остановить запущенную службу
        /// </summary>
        private static void StopService(string serviceName, ProgressInfo progressInfo, string progressText)
        {
            // A service that GetService does not return, or one already Stopped, is skipped
            // without touching the progress display.
            var service = ServiceControl.GetService(serviceName);
            if (service != null)
                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    progressInfo?.SetProgress(progressText, 0, VspProgressBarStyle.Marquee);
                    try
                    {
                        // Only the stop request is sent here; the code does not wait for the
                        // Stopped state, and any error from Stop is swallowed.
                        service.Stop();
                    }
                    catch { }
                }
        }

        /// <summary>
        /// Остановить работающие процессы
        /// </summary>
        public static void StopVspProcess(string InstallPath, ProgressInfo progressInfo, CancellationToken cancellationToken)
        {
            // Services are stopped in this fixed order, each one only if it is found and not
            // already Stopped.
            StopService("ObvaTo.Services.AppService", progressInfo, "Остановка службы приложений...");
            StopService("ObvaTo.Services.DataService", progressInfo, "Остановка службы обработки данных...");
            StopService("ObvaTo.Services.TransportService", progressInfo, "Остановка транспортной службы ...");
            StopService("ObvaTo.Services.OpcService", progressInfo, "Остановка службы OPC ...");
            StopService("ObvaTo.Services.OpcServiceProxy", progressInfo, "Остановка службы OPC proxy ...");
            StopService("ObvaTo.Services.ExtensionService", progressInfo, "Остановка службы расширений ...");
            // The IIS control is built from the ServerWeb path under InstallPath; a null result is
            // tolerated by the null-conditional call, and the control is disposed afterwards.
            using (var iisControl = IisBase.GetNewIis(VspGlobal.GetPath(VspPathEnum.ServerWeb, InstallPath)))
                iisControl?.Stop(cancellationToken);

            // Executables are searched recursively under InstallPath, and each found file is
            // handed to StopProcess; the tray area is refreshed only when at least one file was
            // found.
            if (Directory.Exists(InstallPath))
            {
                var arrayProcess = DirectoryHelper.GetFilesSafe(InstallPath, "*.exe", SearchOption.AllDirectories);
                if (arrayProcess.Length > 0)
                {
                    progressInfo?.SetProgress("Остановка фоновых процессов...", 0, VspProgressBarStyle.Marquee);
                    Array.ForEach(arrayProcess, VspProcessHelper.StopProcess);
                    ObvaToWin32.RefreshTrayArea();
                }
            }
        }

        /// <summary>
        /// Скидываем свойства только для чтения
        /// </summary>
        public static void FileResetReadOnlyAttribute(string fileName)
        {
            // Current attributes are read first, so only the read-only bit changes and the other
            // attributes are kept.
            var attrib = File.GetAttributes(fileName);
            if ((attrib & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                // удаляем свойство только для чтения
                attrib ^= FileAttributes.ReadOnly;
                // Because the bit was checked as set, the XOR clears it; for example
                // ReadOnly|Archive becomes Archive. A file without the bit is left untouched and
                // is not written.
                File.SetAttributes(fileName, attrib);
            }
        }
    }
}
