/*
 * Finds where the program is installed by reading the RootDir value under the current user's
 * registry key. It then builds two data-source configurations from that folder. A
 * ConnectionInformation_Def.udl file there yields one SQL Server configuration; otherwise two
 * Access .mdb files are used. LoadData only marks the control as loaded, and all detection happens
 * in ValidateData, which fills the two private fields. SaveData runs ValidateData again and copies
 * those fields out, so each save re-reads the registry and files, and a failed check leaves the
 * settings untouched.
 */
using DevExpress.XtraEditors;
using ObvaTo.External.ObvaTo3;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace ObvaTo.Forms.ObvaTo3
{
	public class ObvaTo3SettingsAutoControl : VspDataControl, IExternalConnectionSettingsObvaTo3
	{
		public ObvaTo3SettingsAutoControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Set only by ValidateData and copied into the settings by SaveData.
		/// </summary>
		private DataSourceConfiguration dataSourceSpDef;
		/// <summary>
		/// In the .udl case this refers to the same object as dataSourceSpDef.
		/// </summary>
		private DataSourceConfiguration dataSourceSpData;

		/// <summary>
		/// Reads nothing from connectionSettings, because the configurations are rebuilt from the
		/// installation on each validation.
		/// </summary>
		public void LoadData(ExternalConnectionSettingsObvaTo3 connectionSettings)
		{
			IsDataLoaded = true;
		}

		public bool ValidateData()
		{
			try
			{
				// The registry API exists only on Windows; this exception falls into the catch
				// below and shows the generic load-failure warning.
				if (!OperatingSystem.IsWindows()) throw new PlatformNotSupportedException();

				string gallezaPath = null;
				using (RegistryKey registryMachine = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
				{
					if (registryMachine != null)
					{
						using (RegistryKey registryControlKey = Registry.CurrentUser.OpenSubKey(@"Software\Galleza\ObvaTo"))
						{
							if (registryControlKey != null)
							{
								// A missing value gives null, which the check below treats as no
								// installation.
								gallezaPath = (string)registryControlKey.GetValue("RootDir", null);
							}
						}
					}
				}

				// A blank value and a folder that no longer exists both end validation with a
				// warning and false.
				if(StringHelper.IsNullOrWhiteSpace(gallezaPath) || !Directory.Exists(gallezaPath))
				{
					XtraMessageBox.Show(ParentForm, "Не удалось найти установленный Взлет СП3.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				gallezaPath = VspUtils.GetNormalisedFullPath(gallezaPath);

				
				// The presence of this file selects the SQL Server branch; without it the Access
				// databases in the same folder are assumed.
				if(File.Exists(VspUtils.CombinePath(gallezaPath, "ConnectionInformation_Def.udl")))
				{
					string connString = File.ReadAllText(VspUtils.CombinePath(gallezaPath, "ConnectionInformation_Def.udl"));

					// The two removals drop the first two lines and the Substring keeps only the
					// third. For example, "a\r\nb\r\nData Source=srv;...\r\n" becomes "Data
					// Source=srv;...". A step that finds no newline leaves the text as it is.
					int pos = 0;
					if ((pos = connString.IndexOf("\n")) != -1)
					{
						connString = connString.Remove(0, pos + 1);
					}
					if ((pos = connString.IndexOf("\n")) != -1)
					{
						connString = connString.Remove(0, pos + 1);
					}
					if ((pos = connString.IndexOfAny(new[] { '\r', '\n' })) != -1)
					{
						connString = connString.Substring(0, pos);
					}

					// Text the builder cannot parse throws here and is reported by the catch as a
					// load failure.
					OleDbConnectionStringBuilder connectionStringBuilder = new OleDbConnectionStringBuilder(connString);

					
					dataSourceSpDef = new DataSourceConfiguration();
					dataSourceSpDef.Provider = "MSSqlServer";
					dataSourceSpDef.Server = connectionStringBuilder.DataSource;


					object objectValue;
					string comparableKey, stringValue;
					// Keys are lower-cased with the Russian culture so the switch below matches
					// them in any case. Only non-blank string values are kept.
					Dictionary<string, string> builderValues = new Dictionary<string, string>();
					foreach (object builderKey in connectionStringBuilder.Keys)
					{
						if (builderKey is string && connectionStringBuilder.TryGetValue((string)builderKey, out objectValue) && objectValue is string)
						{
							comparableKey = ((string)builderKey).ToLower(VspGlobal.CultureRu);
							stringValue = (string)objectValue;
							if(!StringHelper.IsNullOrWhiteSpace(stringValue))
							{
								builderValues[comparableKey] = stringValue;
							}
						}
					}

					bool isIntegratedSecurity = false;

					// Keys not listed in the switch are ignored; the server is already taken from
					// DataSource above.
					foreach (KeyValuePair<string, string> builderValue in builderValues)
					{
						switch(builderValue.Key)
						{
							case "initial catalog":
								dataSourceSpDef.Database = builderValue.Value;
							break;

							// Any non-blank value other than "no" or "false" turns on integrated security.
							case "integrated security":
								isIntegratedSecurity = !string.Equals(builderValue.Value.Trim(), "no", StringComparison.OrdinalIgnoreCase) && !string.Equals(builderValue.Value.Trim(), "false", StringComparison.OrdinalIgnoreCase);
								break;

							case "user id":
								dataSourceSpDef.User = builderValue.Value;
							break;

							case "password":
								dataSourceSpDef.Password = builderValue.Value;
							break;
						}
					}

					// Clearing the credentials after the loop makes integrated security win
					// whatever order the keys have in the string.
					if(isIntegratedSecurity)
					{
						dataSourceSpDef.User = null;
						dataSourceSpDef.Password = null;
					}

					dataSourceSpData = dataSourceSpDef;
				}
				else
				{
					// Both paths are fixed file names in the installation folder, and their
					// existence is not checked here.
					dataSourceSpDef = new DataSourceConfiguration();
					dataSourceSpDef.Provider = "MSAccess";
					dataSourceSpDef.Database = VspUtils.CombinePath(gallezaPath, "Spdef.mdb");

					dataSourceSpData = new DataSourceConfiguration();
					dataSourceSpData.Provider = "MSAccess";
					dataSourceSpData.Database = VspUtils.CombinePath(gallezaPath, "Spbase.mdb");
				}

				return true;
			}
			catch
			{
				// Any exception from the registry, file reading or parsing lands here, and the
				// false result keeps SaveData from copying the fields.
				XtraMessageBox.Show(ParentForm, "Не удалось загрузить настройки подключения к базе данных Взлет СП3.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
		}

		public void SaveData(ExternalConnectionSettingsObvaTo3 connectionSettings)
		{
			// Validation runs again here, so callers need not call ValidateData first.
			if (!ValidateData()) return;

			connectionSettings.SourceType = ObvaTo3SourceTypeEnum.Auto;
			connectionSettings.DataSourceSpDef = dataSourceSpDef;
			connectionSettings.DataSourceSpData = dataSourceSpData;
		}
	
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets only the control's name and size; it has no child editors.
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

		private System.ComponentModel.IContainer components;
	}
}
