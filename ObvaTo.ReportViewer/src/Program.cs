/*
 * Starts a viewer that opens one report file named on the command line and exits without any
 * window if that file is absent or missing. After the path is read, registry settings are checked,
 * data and form helpers are initialized, client configuration is loaded, the skin is applied and
 * the shared static Log is created, and only then is the report form run as the main window.
 * WinForms thread exceptions, app-domain unhandled exceptions and form-manager CatchError events
 * all go to WorkException. Once the form closes, the design watcher is stopped and the log is
 * closed.
 */
using DevExpress.Skins;
using DevExpress.XtraEditors;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.ReportViewer
{
	internal static class Program
	{

		internal static VspLog Log { get; private set; }

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		private static void Main(string[] arguments)
		{
			string fileName = null;
			// Finds the quote that closes a quoted executable path and the space after it; for
			// "\"C:\\v.exe\" \"D:\\a b.rep\"" the rest is "\"D:\\a b.rep\"", and removing quotes
			// gives D:\a b.rep, with its inner space kept.
			var firstQuote = Environment.CommandLine.IndexOf("\" ");

			// Mono does not quote the executable path in the command line: there the arguments are the file name.
			if (firstQuote != -1 || arguments.Length > 0)
			{
				// Joining the arguments with spaces rebuilds a name that the runtime split at its
				// spaces.
				fileName = firstQuote != -1 ? Environment.CommandLine.Substring(firstQuote + 2).Replace("\"", "") : string.Join(" ", arguments);

				if (!StringHelper.IsNullOrWhiteSpace(fileName))
				{
					try
					{
						// If normalization throws, the raw name is kept and File.Exists below
						// decides.
						fileName = Path.GetFullPath(fileName);
					}
					catch
					{

					}
				}
			}

			if (StringHelper.IsNullOrWhiteSpace(fileName))
				return;

			if (!File.Exists(fileName))
				return;

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// These handlers are registered before any form exists, so errors during startup also
			// reach WorkException.
			Application.ThreadException += ThreadException;
			// CatchException sends UI-thread exceptions to ThreadException instead of letting them
			// end the process.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			VspGlobal.ApplicationType = VspApplicationEnum.ReportViewer;
			VspFormManager.AppCaptionName = "Телемер СП. Просмотровщик отчетов";

			Thread.CurrentThread.CurrentCulture = VspGlobal.CultureRu;
			Thread.CurrentThread.CurrentUICulture = VspGlobal.CultureRu;

			// Each failed check shows an error and returns before the helpers are initialized.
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

			VspGlobal.ClientConfiguration.Load();
			VspFormCommonHelper.CreateUserPathIfDontExist();

			VspFormManager.StartClientConfigDesignWatcher();

			VspFormManager.SetSkin(VspGlobal.ClientConfiguration.Design);

			var logConfiguration = new VspLogConfiguration();

			if (VspGlobal.IsDebug)
			{
				logConfiguration.MinLogLevel = Microsoft.Extensions.Logging.LogLevel.Debug;
				logConfiguration.AllowWriteThreadId = true;
				logConfiguration.AllowWriteThread = true;
			}
			else
			{
				logConfiguration.MinLogLevel = Microsoft.Extensions.Logging.LogLevel.Warning;
			}

			var log = new VspLog(logConfiguration);

			// Log is set before CatchError is subscribed and the form is created, so WorkException
			// can already write to it.
			Log = log;
			VspFormManager.Log = log;

			VspFormManager.CatchError += VspFormManager_CatchError;

			try
			{
				var result = VspFormManager.CreateForm<VspFormReport>(null, VspFormShowTypeEnum.ModalForm, VspFormReasonTypeEnum.WorkUser, fileName);

				// A null result means no form was created, so no message loop is started.
				if (result != null)
				{
					// WorkException uses this form as the owner of its message boxes.
					VspFormManager.MainForm = result.Form;

					Application.Run(result.Form);
				}
			}
			catch
			{
				XtraMessageBox.Show("Не удалось открыть файл: " + fileName, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Runs whether the form closed normally or opening it failed.
			VspFormManager.StopClientConfigDesignWatcher();

			if (Log != null)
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
			try
			{
				Form uiThreadForm = null;

				// A disposed main form is never used as an owner; the boxes then open with no
				// owner.
				if (VspFormManager.MainForm != null && !VspFormManager.MainForm.IsDisposed)
					uiThreadForm = VspFormManager.MainForm;

				// UserException messages are shown only as warnings and are not logged.
				if (VspCommonHelper.IsAssignableTo(ex, typeof(UserException)))
				{
					XtraMessageBox.Show(uiThreadForm, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					if (Log != null)
						Log.Write(VspLogMessageType.Error, VspCommonHelper.GetDebugInformation(ex));

					VspFormError.TryShow(uiThreadForm, ex);
				}
			}
			catch
			{

			}
		}

	}
}
