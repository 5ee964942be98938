/*
 * Starts the desktop client. It installs global exception and assembly-resolution handlers, sets
 * the Russian culture, checks the registry settings, registers data and form classes, and builds
 * the shared log. It then reads command-line switches and either runs the client-update path and
 * exits, or tries an automatic logon from the saved configuration. A loop shows the system-entry
 * form when no connection is open, then runs the main form. The loop repeats while the form
 * manager asks for a new system entry, and every reported exception goes through WorkException.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.External;
using DevExpress.XtraEditors;

namespace ObvaTo.Client
{
    static class Program
    {
        /// <summary>
        /// Set once in Main after the configuration loads. Before that it is null, so WorkException
        /// checks it.
        /// </summary>
        internal static VspLog Log { get; private set; }

        [STAThread]
        static void Main(string[] arguments)
        {
            // CatchException sends UI-thread exceptions to ThreadException rather than the
            // unhandled path, so the application keeps running after a form error.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += ThreadException;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Subscribed before any data, form or driver classes are registered, so the assemblies
            // they depend on can be located through the driver helper.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            Thread.CurrentThread.CurrentCulture = VspGlobal.CultureRu;
            Thread.CurrentThread.CurrentUICulture = VspGlobal.CultureRu;

            VspGlobal.ApplicationType = VspApplicationEnum.Client;
            VspFormManager.AppCaptionName = "Орбита. Клиент";
            VspFormManager.CatchError += VspFormManager_CatchError;

            // The install path and instance id checked below come from these settings, so they
            // must load first. Each failed check shows a message and ends Main without logging,
            // because the log does not exist yet.
            if (!VspGlobal.RegistrySettings.Load())
            {
                XtraMessageBox.Show(
                       "Не удалось прочитать реестр.",
                       VspFormManager.AppCaptionName,
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Error);

                return;
            }

            if (VspGlobal.RegistrySettings.InstallPath.IsNullOrWhiteSpace() || !System.IO.Directory.Exists(VspGlobal.RegistrySettings.InstallPath))
            {
                XtraMessageBox.Show(
                       "Не удалось определить путь установки.",
                       VspFormManager.AppCaptionName,
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Error);

                return;
            }

            if (VspGlobal.RegistrySettings.InstanceId == null)
            {
                XtraMessageBox.Show(
                   "Не удалось определить идентификатор установки.",
                   VspFormManager.AppCaptionName,
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Error);
                return;
            }

            // Registration runs only after all three registry checks pass and before the client
            // configuration loads.
            InitHelperOfData.Init();
            InitHelperOfForms.Init(true);
            VspContentClasses.RegisterClasses();
            VspExternalGlobal.RegisterClasses();

            VspGlobal.ClientConfiguration.Load();

            VspFormCommonHelper.CreateUserPathIfDontExist();

            var logCfg = new VspLogConfiguration();

            // Debug builds use a fixed Debug level and write thread details. Otherwise the
            // registry log level is mapped to a logging level through the message-type dictionary.
            if (VspGlobal.IsDebug)
            {
                logCfg.MinLogLevel = Microsoft.Extensions.Logging.LogLevel.Debug;
                logCfg.AllowWriteThreadId = true;
                logCfg.AllowWriteThread = true;
            }
            else
            {
                logCfg.MinLogLevel = VspLogMessageType.DictByMessageType[VspGlobal.RegistrySettings.LogLevel].LogLevel;
            }

            var log = new VspLog(logCfg);

            // One instance is shared by Program, the form manager and the default log.
            Log = log;
            VspFormManager.Log = log;
            VspLog.Default = log;

            VspFormManager.StartClientConfigDesignWatcher();
            VspFormManager.SetSkin(VspGlobal.ClientConfiguration.Design);


            VspClientConnectResult loginResult = null;
            VspClientConnectionSettings connectionSettings = null;

            bool loginByClientUpdate = false;

            // Each argument is split at its first '=', so "/Setting=a=b" gives name "/setting" and
            // value "a=b". An argument without '=' has a null value. Names are lowercased so
            // switches match in any case, and unrecognized names are ignored.
            if (arguments != null && arguments.Length > 0)
            {
                foreach (var arg in arguments)
                {
                    var equalIndex = arg.IndexOf('=');

                    string name;
                    string value;

                    if (equalIndex >= 0)
                    {
                        name = arg.Substring(0, equalIndex).ToLower(VspGlobal.CultureRu);
                        value = arg.Substring(equalIndex + 1, arg.Length - equalIndex - 1);
                    }
                    else
                    {
                        name = arg.ToLower(VspGlobal.CultureRu);
                        value = null;
                    }

                    switch (name)
                    {
                        case "/productversion":

                            // An unparsable version skips to the next argument and leaves the
                            // product version unchanged.
                            if (!Version.TryParse(value, out Version version)) continue;
                            VspGlobal.ProductVersion = version;
                            break;

                        case "/clientupdate":
                            loginByClientUpdate = true;
                            break;

                        case "/setting":

                            if (!value.IsNullOrWhiteSpace())
                            {
                                // The value is decrypted, parsed as XML and deserialized into
                                // connection settings.
                                connectionSettings = VspContent.FromXml<VspClientConnectionSettings>(System.Xml.Linq.XElement.Parse(CryptHelper.DeCrypt(value)));
                            }
                            break;
                    }
                }
            }

            // The update path needs both /clientupdate and /setting. The downloader opens only for
            // an admin or when the domain supplies update properties. Either way Main returns
            // here, so the design watcher is not stopped and the log is not closed.
            if (loginByClientUpdate && connectionSettings != null)
            {
                loginResult = VspClient.Default.Connect(connectionSettings, CancellationToken.None, true);
                if (loginResult?.AuthorizationResult != null && (AuthHelper.CurrentUserIsAdmin(false) || loginResult.AuthorizationResult.DomainUpdateProperties != null))
                {
                    VspFormManager.OpenForm<VspFromClientUpdateDownloader>(null, VspFormShowTypeEnum.Modal, VspFormReasonTypeEnum.None, loginResult);
                }
                return;
            }

            // Auto logon needs the last host name among the saved connections and a saved last
            // user name. The matching user record supplies the stored password, which is converted
            // for the server.
            if (VspGlobal.ClientConfiguration.AutoLogon && !VspGlobal.ClientConfiguration.LastHostName.IsNullOrWhiteSpace() && VspGlobal.ClientConfiguration.Connections.TryGetValue(VspGlobal.ClientConfiguration.LastHostName, out VspClientConfigurationConnection connectionInfo) && !connectionInfo.LastUserName.IsNullOrWhiteSpace())
            {
                var user = connectionInfo.Users.FirstOrDefault(c => c.Name == connectionInfo.LastUserName);

                if (user != null)
                {
                    connectionSettings = new VspClientConnectionSettings
                    {
                        Address = connectionInfo.Address,
                        Port = connectionInfo.Port,
                        ConnectTimeOut = connectionInfo.ConnectTimeOut,
                        User = user.Name,
                        Password = AuthHelper.PasswordClientToServer(user.Name, user.Password),
                        OsUser = OsUserInfo.Collect()
                    };

                    loginResult = VspClient.Default.Connect(connectionSettings, CancellationToken.None, true);

                    // If the server reports a different product version, the connection is dropped
                    // and the result cleared, so the loop below shows the login form instead.
                    if (!VspGlobal.SkipCheckProductVersion && VspClient.Default.IsOpened)//Проверим версию продукта.
                    {
                        if (loginResult?.AuthorizationResult?.ProductVersion != null && VspGlobal.ProductVersion != loginResult.AuthorizationResult.ProductVersion)
                        {
                            VspClient.Default.Disconnect();
                            loginResult = null;
                        }
                    }
                }
            }

            // NeedNewSystemEnter is cleared at the start of each pass, so only code run during
            // that pass can send the user back to the login form.
            do
            {
                VspFormManager.NeedNewSystemEnter = false;
                if (loginResult == null || !VspClient.Default.IsOpened)
                {
                    VspFormManager.LoadConfiguration();
                    // The screen layout is copied from the main form to the login form before the
                    // login form is shown and copied back afterwards, with the configuration saved
                    // each time.
                    VspFormManager.CopyScreen(typeof(FormMain), VspFormShowTypeEnum.Default, typeof(VspFormSystemEnter), VspFormShowTypeEnum.Modal);
                    VspFormManager.SaveConfiguration();

                    var connectForm = VspFormManager.CreateForm<VspFormSystemEnter>(null, VspFormShowTypeEnum.Modal);

                    if (connectForm.Form != null)
                    {
                        // Params is captured before Application.Run so that, once the form closes,
                        // its stored Result can be read as the login result.
                        var connectDataParams = connectForm.Form.Params;

                        Application.Run(connectForm.Form);
                        Application.ThreadException += ThreadException;
                        loginResult = connectDataParams.Result as VspClientConnectResult;
                        VspFormManager.CopyScreen(typeof(VspFormSystemEnter), VspFormShowTypeEnum.Modal, typeof(FormMain), VspFormShowTypeEnum.Default);
                        VspFormManager.SaveConfiguration();
                    }
                }

                if (loginResult != null && VspClient.Default.IsOpened)
                {
                    // A version mismatch after login starts the client update package and leaves
                    // the loop without opening the main form.
                    if (!VspGlobal.SkipCheckProductVersion && !VspGlobal.ProductVersion.Equals(loginResult.AuthorizationResult.ProductVersion))
                    {
                        VspFormCommonHelper.RunUpdateClientPackage(null, loginResult);
                        break;
                    }

                    var mainForm = VspFormManager.CreateForm<FormMain>();

                    if (mainForm != null)
                    {
                        VspFormManager.MainForm = mainForm.Form;
                        Application.Run(mainForm.Form);
                        Application.ThreadException += ThreadException;
                    }

                    // Both shared singletons are disposed after the main form closes, before any
                    // new login pass.
                    StatusInfo.Default.Dispose();
                    VspClient.Default.Dispose();

                }
                // Cleared so that a repeated pass always goes through the login form.
                loginResult = null;
            } while (VspFormManager.NeedNewSystemEnter);

            VspFormManager.StopClientConfigDesignWatcher();

            if (Log != null)
            {
                Log.Close();
            }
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
        /// The body sits inside a catch-all, so a failure while logging or showing the error raises
        /// nothing further from the handler. The owner is the main form only while it exists and is
        /// not disposed. UserException and types assignable to it show just their message as a
        /// warning, and all others go to the error form.
        /// </summary>
        private static void WorkException(Exception ex)
        {
            try
            {

                if (Log != null)
                {
                    Log.Write(VspLogMessageType.Error, VspCommonHelper.GetDebugInformation(ex));
                }

                Form owner = null;
                if (VspFormManager.MainForm != null && !VspFormManager.MainForm.IsDisposed)
                {
                    owner = VspFormManager.MainForm;
                }

                if (VspCommonHelper.IsAssignableTo(ex, typeof(UserException)))
                {
                    XtraMessageBox.Show(owner, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    VspFormError.TryShow(owner, ex);
                }
            }
            catch
            {
            }
        }

        private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Requests for resource assemblies return null, so resolution fails for them. Every
            // other name is passed lowercased to the driver helper.
            var name = args.Name.ToLower();
            if (name == null || name.Contains("resources"))
            {
                return null;
            }

            return Drivers.DriverHelper.ResolveAssembly(name);
        }
    }
}
