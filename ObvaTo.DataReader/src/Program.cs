/*
 * Starts the archive reader by setting culture and error handlers, checking the registry settings,
 * and initializing the data, form, configuration and logging subsystems. It then loops between
 * sign-in and the main window. Each pass shows the modal sign-in form, runs FormMain if the client
 * connected and the product versions match, and then disposes StatusInfo.Default and
 * VspClient.Default. The loop repeats only while VspFormManager.NeedNewSystemEnter is true after a
 * pass. Form errors, UI-thread exceptions and domain-level unhandled exceptions all go to
 * WorkException.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.DataReader
{
  internal static class Program
  {
    internal static VspLog Log { get; private set; }

    /// <summary>
    /// Вход в систему и главное окно архивного считывателя; смена пользователя (NeedNewSystemEnter) возвращает ко входу.
    /// </summary>
    [STAThread]
    private static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.ThreadException += ThreadException;
      // CatchException sends UI-thread exceptions to the ThreadException handler, and WinForms
      // requires this mode to be set before any window is created.
      Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
      AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

      // The find-equipment screen limits connections to the archive reader's types for this application type.
      VspGlobal.ApplicationType = VspApplicationEnum.GallezaServerStartFindEquipTask;
      VspFormManager.AppCaptionName = "Меридиан. Архивный считыватель";

      Thread.CurrentThread.CurrentCulture = VspGlobal.CultureRu;
      Thread.CurrentThread.CurrentUICulture = VspGlobal.CultureRu;

      // Each of these checks returns before logging or the design watcher is started, so nothing
      // needs closing on these early exits.
      if (!VspGlobal.RegistrySettings.Load())
      {
        XtraMessageBox.Show("Не удалось прочитать реестр.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      if (StringHelper.IsNullOrWhiteSpace(VspGlobal.RegistrySettings.InstallPath) || !Directory.Exists(VspGlobal.RegistrySettings.InstallPath))
      {
        XtraMessageBox.Show("Не удалось определить путь установки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      if (!VspGlobal.RegistrySettings.InstanceId.HasValue)
      {
        XtraMessageBox.Show("Не удалось определить идентификатор установки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      InitHelperOfData.Init();
      InitHelperOfForms.Init(true);
      VspContentClasses.RegisterClasses();

      VspGlobal.ClientConfiguration.Load();
      VspFormCommonHelper.CreateUserPathIfDontExist();
      VspFormManager.LoadConfiguration();

      var logConfiguration = new VspLogConfiguration();
      // VspGlobal.IsDebug lowers the threshold to Debug; otherwise only Warning and above are
      // written.
      logConfiguration.MinLogLevel = VspGlobal.IsDebug ? Microsoft.Extensions.Logging.LogLevel.Debug : Microsoft.Extensions.Logging.LogLevel.Warning;
      Log = new VspLog(logConfiguration);
      VspFormManager.Log = Log;
      VspFormManager.CatchError += VspFormManager_CatchError;

      VspFormManager.StartClientConfigDesignWatcher();
      VspFormManager.SetSkin(VspGlobal.ClientConfiguration.Design);

      do
      {
        // The flag is cleared at the start of each pass, so only a request made during this
        // session brings back the sign-in form.
        VspFormManager.NeedNewSystemEnter = false;

        var connectForm = VspFormManager.CreateForm<VspFormSystemEnter>(null, VspFormShowTypeEnum.Modal);

        // If the sign-in form could not be created, the loop ends and the application shuts down.
        if (connectForm?.Form == null)
          break;

        var connectParams = connectForm.Form.Params;
        Application.Run(connectForm.Form);
        Application.ThreadException += ThreadException;

        var loginResult = connectParams.Result as VspClientConnectResult;

        // Without a connect result or an open client, no main form is shown.
        if (loginResult == null || !VspClient.Default.IsOpened)
          break;

        // The sign-in form has asked about the other product version of the server: the client package is updated instead.
        if (!VspGlobal.SkipCheckProductVersion && VspGlobal.ProductVersion != loginResult.AuthorizationResult.ProductVersion)
        {
          VspFormCommonHelper.RunUpdateClientPackage(null, loginResult);
          // Breaking here leaves the loop before the disposal calls at the end of the pass.
          break;
        }

        var mainForm = VspFormManager.CreateForm<FormMain>();

        if (mainForm?.Form != null)
        {
          VspFormManager.MainForm = mainForm.Form;
          Application.Run(mainForm.Form);
          Application.ThreadException += ThreadException;
        }

        // These run after every pass that reaches this point, whether or not the main form was
        // shown.
        StatusInfo.Default.Dispose();
        VspClient.Default.Dispose();
      } while (VspFormManager.NeedNewSystemEnter);

      VspFormManager.StopClientConfigDesignWatcher();
      Log.Close();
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

    private static void WorkException(Exception ex)
    {
      // Any failure while reporting is swallowed, so an error inside this handler is not raised
      // again.
      try
      {
        // Dialogs get no owner once the main form is null or disposed.
        Form owner = VspFormManager.MainForm != null && !VspFormManager.MainForm.IsDisposed ? VspFormManager.MainForm : null;

        // UserException and its subtypes are only shown as a warning and are not logged.
        if (VspCommonHelper.IsAssignableTo(ex, typeof(UserException)))
        {
          XtraMessageBox.Show(owner, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        else
        {
          // Log is null if the error happens before logging is set up, so the write is skipped
          // then.
          Log?.Write(VspLogMessageType.Error, VspCommonHelper.GetDebugInformation(ex));
          VspFormError.TryShow(owner, ex);
        }
      }
      catch
      {
      }
    }
  }
}
