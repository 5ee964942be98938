/*
 * Starts the console application: if the current user is not an administrator, it relaunches its
 * own executable with the runas verb and quits; otherwise it holds a single-instance mutex, wires
 * global exception handlers, checks registry settings, loads client configuration, sets up logging
 * and runs the main form. A null mutex from VspUtils.CreateSingleMutex ends startup. The mutexes
 * that are obtained are kept alive until Main returns. The three exception sources all funnel into
 * WorkException, which logs through the static Log property and shows a dialog.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Extensions.Logging;
using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.Services.Console
{
    internal static class Program
    {
        internal static VspLog Log { get; private set; }

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // The non-admin path uses its own mutex name with the "&noadmin" suffix, so it does
            // not collide with the name taken below by the administrator instance.
            if (!AuthHelper.CurrentUserIsAdmin(false))
            {
                var mutex = VspUtils.CreateSingleMutex($"{VspGlobal.GetCurrentProcessFileName(false)}&noadmin");
                if (mutex == null)
                {
                    Application.Exit();
                    return;
                }

                // Shell execute with the "runas" verb asks Windows to start this same executable
                // elevated; the outcome is discarded and this process exits either way.
                VspProcessHelper.Execute(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    Verb = "runas",
                    FileName = Application.ExecutablePath
                }, 10000, false, out _);
                Application.Exit();
                // GC.KeepAlive keeps the mutex object reachable up to this point, so the collector
                // cannot reclaim it earlier in the method.
                GC.KeepAlive(mutex);
                return;
            }

            var mutexCurrent = VspUtils.CreateSingleMutex(VspGlobal.GetCurrentProcessFileName(false));
            if (mutexCurrent == null) return;

            // The exception mode must be set before any window is created, so it comes first;
            // CatchException routes UI-thread exceptions to the ThreadException event.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += ThreadException;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            Thread.CurrentThread.CurrentCulture = VspGlobal.CultureRu;
            Thread.CurrentThread.CurrentUICulture = VspGlobal.CultureRu;

            VspGlobal.ApplicationType = VspApplicationEnum.ObvaToService;

            VspFormManager.AppCaptionName = "Взлет СП. Консоль";
            VspFormManager.CatchError += VspFormManager_CatchError;

            // Each of the three registry checks shows a message and ends Main; logging is not
            // configured yet, so these failures are not logged.
            if (!VspGlobal.RegistrySettings.Load())
            {
                XtraMessageBox.Show("Не удалось прочитать реестр.", VspFormManager.AppCaptionName);
                return;
            }

            if (VspGlobal.RegistrySettings.InstallPath.IsNullOrWhiteSpace() || !Directory.Exists(VspGlobal.RegistrySettings.InstallPath))
            {
                XtraMessageBox.Show("Не удалось определить путь установки.", VspFormManager.AppCaptionName);
                return;
            }

            if (VspGlobal.RegistrySettings.InstanceId == null)
            {
                XtraMessageBox.Show("Не удалось определить идентификатор установки.", VspFormManager.AppCaptionName);
                return;
            }

            InitHelperOfData.Init();
            InitHelperOfForms.Init(true);

            VspContentClasses.RegisterClasses();

            VspGlobal.ClientConfiguration.Load();
            VspFormCommonHelper.CreateUserPathIfDontExist();

            var logConfig = new VspLogConfiguration();
            // Debug runs log from the Debug level with thread details; otherwise the minimum level
            // comes from the registry LogLevel, which is why logging is set up only after the
            // registry loads.
            if (VspGlobal.IsDebug)
            {
                logConfig.MinLogLevel = VspLogMessageType.DictByMessageType[VspLogMessageTypeEnum.Debug].LogLevel;
                logConfig.AllowWriteThreadId = true;
                logConfig.AllowWriteThread = true;
            }
            else
            {
                logConfig.MinLogLevel = VspLogMessageType.DictByMessageType[VspGlobal.RegistrySettings.LogLevel].LogLevel;
            }

            // The same log instance is shared by Log and VspFormManager.Log; handlers use Log?.
            // because it stays null until here.
            var log = new VspLog(logConfig);
            Log = log;
            VspFormManager.Log = log;

            VspFormManager.StartClientConfigDesignWatcher();
            VspFormManager.SetSkin(VspGlobal.ClientConfiguration.Design);

            // If no form is created, the message loop is skipped and cleanup runs at once.
            var createFormResult = VspFormManager.CreateForm<FormMain>();
            if (createFormResult.Form != null)
            {
                VspFormManager.MainForm = createFormResult.Form;
                Application.Run(createFormResult.Form);
            }

            VspFormManager.StopClientConfigDesignWatcher();

            Log?.Close();
            // Keeps mutexCurrent reachable for the whole run, so the single-instance mutex is not
            // collected while the form is open.
            GC.KeepAlive(mutexCurrent);
        }

        /// <summary>
        /// Returns null in every case, so it never supplies an assembly; names containing
        /// "resources" return before logging, so those failed lookups stay silent.
        /// </summary>
        private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var name = args.Name.ToLower();
            if (name?.Contains("resources") == true) return null;

            Log?.LogError("Не удалось загрузить сборку: " + args.Name);

            return null;
        }

        private static void VspFormManager_CatchError(object sender, VspFormErrorEventArgs e)
        {
            WorkException(e.Error);
        }

        private static void ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            WorkException(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            WorkException(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// The catch-all keeps a failure while logging or showing the dialog from raising a new
        /// exception inside an exception handler.
        /// </summary>
        private static void WorkException(Exception ex)
        {
            try
            {
                Log?.Write(VspLogMessageType.Error, ex.GetDebugInformation());

                // A disposed main form is not used as the dialog owner; null is passed instead.
                Form mainForm = null;
                if (VspFormManager.MainForm != null && !VspFormManager.MainForm.IsDisposed)
                {
                    mainForm = VspFormManager.MainForm;
                }

                // Exceptions that IsAssignableTo matches against UserException show only their
                // message as a warning; all others go to VspFormError.TryShow.
                if (ex.IsAssignableTo(typeof(UserException)))
                    XtraMessageBox.Show(mainForm, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    VspFormError.TryShow(mainForm, ex);
            }
            catch
            {
                // ignored
            }
        }
    }
}
