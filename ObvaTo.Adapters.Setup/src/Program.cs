/*
 * Entry point of the setup tool: it installs exception handlers, checks registry settings,
 * initializes data, forms, client configuration, logging and the skin, then runs FormMain. A /G=
 * argument switches to a connected mode: the program connects to the application service, collects
 * start data for that group into StartData, and stops early if this fails. After the form closes
 * it disconnects, stops the design watcher and closes the log. Every error path in the handlers
 * goes through WorkException, which logs and shows a dialog. It returns 1 for registry or install
 * problems and 0 otherwise, including connection and start-data failures.
 */
using DevExpress.XtraEditors;
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Adapters.Setup
{
	static class Program
	{
		internal static VspLog Log { get; private set; }
		internal static AdaptersStartData StartData { get; private set; }

		[STAThread]
		static int Main(string[] args)
		{
			// CatchException sends UI-thread exceptions to ThreadException instead of the default
			// dialog; like SetCompatibleTextRenderingDefault, it has to run before any window is
			// created.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			Application.ThreadException += new ThreadExceptionEventHandler(ThreadException);
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

			Thread.CurrentThread.CurrentCulture = VspGlobal.CultureRu;
			Thread.CurrentThread.CurrentUICulture = VspGlobal.CultureRu;
			VspGlobal.ApplicationType = VspApplicationEnum.Setup;
			VspFormManager.AppCaptionName = "Взлет СП. Настройка АССВ, АСЕВ";
			VspFormManager.CatchError += VspFormManager_CatchError;

			// Each of these three checks shows an error and exits with code 1 before anything else
			// is initialized.
			if (!VspGlobal.RegistrySettings.Load())
			{
				XtraMessageBox.Show("Не удалось прочитать реестр.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return 1;
			}
			if (StringHelper.IsNullOrWhiteSpace(VspGlobal.RegistrySettings.InstallPath) || !Directory.Exists(VspGlobal.RegistrySettings.InstallPath))
			{
				XtraMessageBox.Show("Не удалось определить путь установки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return 1;
			}
			if (VspGlobal.RegistrySettings.InstanceId == null)
			{
				XtraMessageBox.Show("Не удалось определить идентификатор установки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return 1;
			}

			//Данные------------------------------------
			InitHelperOfData.Init();
			// Order matters: the client configuration loaded next is read by SetSkin below, and
			// the user path must exist before logging starts.
			InitHelperOfForms.Init(true);
			//VspContentClasses
			VspContentClasses.RegisterClasses();
			VspGlobal.ClientConfiguration.Load();
			VspFormCommonHelper.CreateUserPathIfDontExist();
			VspLogConfiguration logConfiguration = new VspLogConfiguration();
			// Debug builds log from Debug level with thread details; others log only Warning and
			// above.
			if (VspGlobal.IsDebug)
			{
				logConfiguration.MinLogLevel = Microsoft.Extensions.Logging.LogLevel.Debug;
				logConfiguration.AllowWriteThreadId = true;
				logConfiguration.AllowWriteThread = true;
			}
			else
				logConfiguration.MinLogLevel = Microsoft.Extensions.Logging.LogLevel.Warning;
			VspLog log = new VspLog(logConfiguration);
			Log = log;
			// One log instance is shared by Program.Log and the form manager.
			VspFormManager.Log = log;
			//Запуск наблюдения за конфигом клиента и применение темы
			VspFormManager.StartClientConfigDesignWatcher();
			VspFormManager.SetSkin(VspGlobal.ClientConfiguration.Design);
			//------Параметры запуска
			string p = args.FirstOrDefault(c => c != null && c.StartsWith("/G=", true, System.Globalization.CultureInfo.InvariantCulture));
			if (p != null && p.Length > 3 && int.TryParse(p.Substring(3), out int groupId))
			{
				//Выгружаем данные
				string param = args.FirstOrDefault(c => c != null && c.StartsWith("/Setting=", true, System.Globalization.CultureInfo.InvariantCulture));
				VspClientConnectionSettings connectionSettings;
				// "/Setting=" is 9 characters; the rest is decrypted and parsed as XML connection
				// settings.
				if (param != null && param.Length > 9)
					connectionSettings = VspContent.FromXml<VspClientConnectionSettings>(System.Xml.Linq.XElement.Parse(CryptHelper.DeCrypt(param.Substring(9))));
				else
				{
					// Without /Setting=, it connects to the local service on port 5511 as the
					// admin user, with the password given as a hash of the string.
					connectionSettings = new VspClientConnectionSettings();
					connectionSettings.Address = "localhost";
					connectionSettings.Port = 5511;
					connectionSettings.User = "admin";
					connectionSettings.Password = CryptHelper.GetHashFromString("admin");
				}
				// Success is judged by IsOpened, not by the result; cr.Error only supplies the
				// message text when present.
				var cr = VspClient.Default.Connect(connectionSettings, new CancellationToken(), false);
				if (!VspClient.Default.IsOpened)
				{
					if (cr.Error != null)
						XtraMessageBox.Show(cr.Error.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					else
						XtraMessageBox.Show("Нет подключения к службе приложений.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return 0;
				}
				// A non-empty ErrorMessage means the group's data could not be collected, and the
				// program exits before showing the form.
				StartData = AdaptersHelper.CollectStartData(VspClient.Default.CreateUnitOfWork(false), groupId);
				if (!StringHelper.IsNullOrWhiteSpace(StartData.ErrorMessage))
				{
					XtraMessageBox.Show(StartData.ErrorMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return 0;
				}
			}
			// A null result skips Application.Run, and shutdown follows at once.
			var formResult = VspFormManager.CreateForm<FormMain>();
			if (formResult != null)
			{
				// Registering the main form lets WorkException use it as the parent of error
				// dialogs.
				VspFormManager.MainForm = formResult.Form;
				Application.Run(formResult.Form);
			}
			if (VspClient.Default.IsOpened)
				VspClient.Default.Disconnect();
			//Остановка просмотра темы
			VspFormManager.StopClientConfigDesignWatcher();
			Log?.Close();
			return 0;
		}

		static void VspFormManager_CatchError(object sender, VspFormErrorEventArgs e)
		{
			WorkException(e.Error);
		}

		static void ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			WorkException(e.Exception);
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject that is not an Exception becomes null here.
			WorkException(e.ExceptionObject as Exception);
		}

		/// <summary>
		/// UserException and its subclasses appear as a plain warning with their message; any other
		/// exception goes to the error form, parented to the main form only while it exists and is
		/// not disposed.
		/// </summary>
		static void WorkException(Exception ex)
		{
			// Any failure while logging or showing a dialog is swallowed, so the handlers never
			// raise a new exception.
			try
			{
				Log?.Write(VspLogMessageType.Error, VspCommonHelper.GetDebugInformation(ex));
				Form parent = null;
				if (VspFormManager.MainForm != null && !VspFormManager.MainForm.IsDisposed)
					parent = VspFormManager.MainForm;
				if (VspCommonHelper.IsAssignableTo(ex, typeof(UserException)))
					XtraMessageBox.Show(parent, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				else
					VspFormError.TryShow(parent, ex);
			}
			catch
			{
			}
		}
	}
}
