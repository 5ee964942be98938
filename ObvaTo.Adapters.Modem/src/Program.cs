/*
 * Starts the modem setup application: it sets the UI thread's culture, application type and
 * caption, loads settings and initializes helpers, then creates FormMain, registers it as the main
 * form and runs it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.Adapters.Modem
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Thread.CurrentThread.CurrentCulture = VspGlobal.CultureRu;
			Thread.CurrentThread.CurrentUICulture = VspGlobal.CultureRu;
			VspGlobal.ApplicationType = VspApplicationEnum.Setup;
			VspFormManager.AppCaptionName = "Настройка модема";
			VspGlobal.RegistrySettings.Load();
			InitHelperOfData.Init();
			InitHelperOfForms.Init(true);
			VspGlobal.ClientConfiguration.Load();
			VspFormCommonHelper.CreateUserPathIfDontExist();
			var formResult = VspFormManager.CreateForm<FormMain>();
			VspFormManager.MainForm = formResult.Form;
			// Runs the message loop on this thread and returns only after the form closes.
			Application.Run(formResult.Form);
		}
	}
}
