/*
 * Builds the connection settings for automatic data-source detection, using a folder path read
 * from the current user's registry. ValidateData does the detection and fills the two private
 * source fields. If the folder holds Vzd3Connection.ini, one SqlClient configuration built from
 * its connection string serves both tasks and measures; otherwise two Access database files in
 * that folder are used. SaveData calls ValidateData first, so each save runs the detection again
 * and copies only a successful result into the model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Data.OleDb;
using DevExpress.XtraEditors;
using ObvaTo.Forms;
namespace ObvaTo.External.ObvaTo3
{
	/// <summary> Класс - элемент управления, представляющий вид страницы параметров автоматического определения хранилища данных. </summary>
	public class ObvaTo3SettingsAutoControl : VspDataControl, IConnectionSettingsEditor
	{
		#region [ Constructors ]

		/// <summary> Инициализирует новый экземпляр класса <see cref="ObvaTo3SettingsAutoControl"/>. </summary>
		public ObvaTo3SettingsAutoControl()
		{
			InitializeComponent();
		}

		#endregion

		#region [ Public Methods ]

		/// <summary> Координирует загрузку данных из экземпляра модели <see cref="ExternalConnectionSettingsObvaTo3" /> в данный вид. </summary>
		public void LoadData(ExternalConnectionSettingsObvaTo3 connectionSettings)
		{
			// The argument is ignored: this page has nothing to show, so loading only marks the
			// view as loaded.
			IsDataLoaded = true;
		}

		/// <summary>
		/// Null until a ValidateData call succeeds; each later successful call replaces both
		/// sources.
		/// </summary>
		private DataSourceConfiguration mTasksSource;
		private DataSourceConfiguration mMeasuresSource;

		/// <summary> Проверяет корректность данных, введенных пользователем. </summary>
		public bool ValidateData()
		{
			try
			{
				string localAppData = null;
				using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
				{
					if (hklm != null)
					{
						// The subkey is read through Registry.CurrentUser; the 64-bit base key
						// opened above only gates this lookup by being non-null.
						using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\SelneVel\Galleza"))
						{
							if (key != null)
							{
								localAppData = (string) key.GetValue(@"ProgramData", null);
							}
						}
					}
				}

				// A blank folder value, or one naming no existing directory, fails with a warning.
				if (localAppData.IsNullOrWhiteSpace() || !Directory.Exists(localAppData))
				{
					XtraMessageBox.Show(ParentForm, "Ошибка поиска федерального хранилища во встроенной БД.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				localAppData = VspUtils.GetNormalisedFullPath(localAppData, false);
				// The connection string sits on the first line, after two semicolon-separated
				// leading fields. For "x;y;Data Source=srv;Initial Catalog=db\r\n..." the two
				// removals leave "Data Source=srv;Initial Catalog=db\r\n...", and the cut at the
				// line break keeps "Data Source=srv;Initial Catalog=db". With fewer semicolons,
				// less is removed.
				if (File.Exists(localAppData + @"\Vzd3Connection.ini"))
				{
					var tmp = File.ReadAllText(localAppData + @"\Vzd3Connection.ini");
					int p;
					if ((p = tmp.IndexOf(';')) != -1)
					{
						tmp = tmp.Remove(0, p + 1);
					}

					if ((p = tmp.IndexOf(';')) != -1)
					{
						tmp = tmp.Remove(0, p + 1);
					}

					if ((p = tmp.IndexOfAny(new []{'\r', '\n'})) != -1)
					{
						tmp = tmp.Substring(0, p);
					}

					// A malformed string makes the builder throw; the catch below turns that into
					// a warning and a false result.
					var builder = new OleDbConnectionStringBuilder(tmp);

					mTasksSource = new DataSourceConfiguration();
					mTasksSource.Provider = "SqlClient";
					mTasksSource.Server = builder.DataSource;
					object val;
					var props = new Dictionary<string, string>();
					// Keys are lower-cased with Russian culture, and blank or non-string values
					// are dropped, so the switch below matches lower-case names only.
					foreach (var k in builder.Keys)
					{
						if (k is string && builder.TryGetValue((string) k, out val) && val is string)
						{
							var key = ((string) k).ToLower(VspGlobal.CultureRu);
							var value = (string) val;
							if (!value.IsNullOrWhiteSpace())
							{
								props[key] = value;
							}
						}
					}

					bool useWinAuth = false;
					foreach (var s in props)
					{
						var key = s.Key;
						switch (key)
						{
							case "initial catalog":
								mTasksSource.Database = s.Value;
								break;
							case "trusted_connection":
								// Any value other than "no" or "false" (trimmed, any case), such
								// as "yes" or "sspi", turns on Windows authentication.
								useWinAuth = !string.Equals(s.Value.Trim(), "no", StringComparison.OrdinalIgnoreCase) && !string.Equals(s.Value.Trim(), "false", StringComparison.OrdinalIgnoreCase);
								break;
							case "user id":
								mTasksSource.User = s.Value;
								break;
							case "password":
								mTasksSource.Password = s.Value;
								break;
						}
					}

					// Applied after the loop, so Windows authentication wins over a user id or
					// password whatever order the keys came in.
					if (useWinAuth)
					{
						mTasksSource.User = null;
						mTasksSource.Password = null;
					}

					// Both model properties will refer to the same configuration object.
					mMeasuresSource = mTasksSource;
				}
				else
				{
					mTasksSource = new DataSourceConfiguration();
					mTasksSource.Provider = "Microsoft.ACE.OLEDB.12.0";
					mTasksSource.Database = localAppData + @"\Galleza3.mdb";
					mMeasuresSource = new DataSourceConfiguration();
					mMeasuresSource.Provider = "Microsoft.ACE.OLEDB.12.0";
					mMeasuresSource.Database = localAppData + @"\Galleza3_Data.mdb";
				}

				return true;
			}
			catch
			{
				XtraMessageBox.Show(ParentForm, "Ошибка доступа к настройкам программы.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			return false;
		}

		/// <summary> Координирует сохранение данных в экземпляре модели <see cref="ExternalConnectionSettingsObvaTo3" />. </summary>
		public void SaveData(ExternalConnectionSettingsObvaTo3 connectionSettings)
		{
			// A failed detection returns without touching the model, so earlier settings stay.
			if (!ValidateData())
			{
				return;
			}

			connectionSettings.SourceType = ObvaTo3SourceTypeEnum.Auto;
			connectionSettings.TasksProvider = mTasksSource;
			connectionSettings.MeasuresProvider = mMeasuresSource;
		}

		#endregion

		#region Component Designer Members

		/// <summary> Переопределяет парадигму удаления ресурсов данного элемента формы. </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ObvaTo3SettingsAutoControl
			// 
			this.Name = "ObvaTo3SettingsAutoControl";
			this.Size = new System.Drawing.Size(394, 159);
			this.ResumeLayout(false);
		}
		private System.ComponentModel.IContainer components = null;
		#endregion
	}
}
