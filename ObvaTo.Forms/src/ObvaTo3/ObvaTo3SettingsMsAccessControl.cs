/*
 * Lets the user type or browse for two Access database paths: a required description database and
 * an optional archive database. These are stored as MSAccess data-source configurations. LoadData
 * fills the two text boxes from existing settings only when those settings already use the
 * MSAccess provider. SaveData validates, writes one configuration per non-blank path and marks the
 * source type as MsAccess.
 */
using DevExpress.XtraEditors;
using ObvaTo.External.ObvaTo3;
using System;
using System.Windows.Forms;

namespace ObvaTo.Forms.ObvaTo3
{
	public class ObvaTo3SettingsMsAccessControl : VspDataControl, IExternalConnectionSettingsObvaTo3
	{
		public ObvaTo3SettingsMsAccessControl()
		{
			this.InitializeComponent();
		}

		public void LoadData(ExternalConnectionSettingsObvaTo3 connectionSettings)
		{
			VspGlobal.ServerConfiguration.Load();

			// Settings for another provider leave both boxes empty, and the archive path is read
			// only when the description source is MSAccess.
			if(connectionSettings.DataSourceSpDef != null && connectionSettings.DataSourceSpDef.Provider == "MSAccess")
			{
				this.textPathSpDef.Text = connectionSettings.DataSourceSpDef.Database;

				if (connectionSettings.DataSourceSpData != null)
				{
					this.textPathSpData.Text = connectionSettings.DataSourceSpData.Database;
				}
			}

			IsDataLoaded = true;
		}

		/// <summary>
		/// Both browse buttons share this handler: the sender selects which text box gets the
		/// chosen file, and a cancelled dialog leaves the text unchanged.
		/// </summary>
		private void butPath_Click(object sender, EventArgs e)
		{
			TextEdit textSource = null;
			if(sender == butPathSpDef)
			{
				textSource = textPathSpDef;
			}
			else if(sender == butPathSpData)
			{
				textSource = textPathSpData;
			}

			if(textSource != null)
			{
				if(openFileDialog.ShowDialog(ParentForm) == DialogResult.OK)
				{
					textSource.Text = openFileDialog.FileName;
				}
			}
		}

		public bool ValidateData()
		{
			// Only the description path is required, and the file's existence is not checked.
			if (StringHelper.IsNullOrWhiteSpace(this.textPathSpDef.Text))
			{
				XtraMessageBox.Show(this, "Требуется указать базу описаний.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			return true;
		}

		public void SaveData(ExternalConnectionSettingsObvaTo3 connectionSettings)
		{
			if (!ValidateData()) return;

			DataSourceConfiguration dataSourceConfiguration = new DataSourceConfiguration();
			dataSourceConfiguration.Provider = "MSAccess";

			dataSourceConfiguration.Database = this.textPathSpDef.Text;
			connectionSettings.DataSourceSpDef = dataSourceConfiguration;

			// A blank archive path leaves whatever DataSourceSpData the settings already held.
			if (!StringHelper.IsNullOrWhiteSpace(this.textPathSpData.Text))
			{
				dataSourceConfiguration = new DataSourceConfiguration();
				dataSourceConfiguration.Provider = "MSAccess";

				dataSourceConfiguration.Database = this.textPathSpData.Text;
				connectionSettings.DataSourceSpData = dataSourceConfiguration;
			}

			connectionSettings.SourceType = ObvaTo3SourceTypeEnum.MsAccess;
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
		/// Designer-built layout; both browse buttons are wired to butPath_Click here, and the
		/// dialog is limited to .mdb files.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupConnection = new DevExpress.XtraEditors.GroupControl();
			this.butPathSpData = new DevExpress.XtraEditors.SimpleButton();
			this.butPathSpDef = new DevExpress.XtraEditors.SimpleButton();
			this.textPathSpData = new DevExpress.XtraEditors.TextEdit();
			this.textPathSpDef = new DevExpress.XtraEditors.TextEdit();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.groupConnection)).BeginInit();
			this.groupConnection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textPathSpData.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textPathSpDef.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// groupConnection
			// 
			this.groupConnection.Controls.Add(this.butPathSpData);
			this.groupConnection.Controls.Add(this.butPathSpDef);
			this.groupConnection.Controls.Add(this.textPathSpData);
			this.groupConnection.Controls.Add(this.textPathSpDef);
			this.groupConnection.Controls.Add(this.labelControl3);
			this.groupConnection.Controls.Add(this.labelControl2);
			this.groupConnection.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupConnection.Location = new System.Drawing.Point(0, 0);
			this.groupConnection.Name = "groupConnection";
			this.groupConnection.Size = new System.Drawing.Size(394, 94);
			this.groupConnection.TabIndex = 0;
			this.groupConnection.Text = "Подключение к базе данных";
			// 
			// butPathSpData
			// 
			this.butPathSpData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.butPathSpData.Location = new System.Drawing.Point(360, 58);
			this.butPathSpData.Name = "butPathSpData";
			this.butPathSpData.Size = new System.Drawing.Size(24, 23);
			this.butPathSpData.TabIndex = 5;
			this.butPathSpData.Text = "...";
			this.butPathSpData.Click += this.butPath_Click;
			// 
			// butPathSpDef
			// 
			this.butPathSpDef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.butPathSpDef.Location = new System.Drawing.Point(360, 25);
			this.butPathSpDef.Name = "butPathSpDef";
			this.butPathSpDef.Size = new System.Drawing.Size(24, 23);
			this.butPathSpDef.TabIndex = 2;
			this.butPathSpDef.Text = "...";
			this.butPathSpDef.Click += this.butPath_Click;
			// 
			// textPathSpData
			// 
			this.textPathSpData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textPathSpData.Location = new System.Drawing.Point(142, 60);
			this.textPathSpData.Name = "textPathSpData";
			this.textPathSpData.Size = new System.Drawing.Size(212, 20);
			this.textPathSpData.TabIndex = 4;
			// 
			// textPathSpDef
			// 
			this.textPathSpDef.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textPathSpDef.Location = new System.Drawing.Point(142, 27);
			this.textPathSpDef.Name = "textPathSpDef";
			this.textPathSpDef.Size = new System.Drawing.Size(212, 20);
			this.textPathSpDef.TabIndex = 1;
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(10, 63);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(114, 13);
			this.labelControl3.TabIndex = 3;
			this.labelControl3.Text = "База данных архивов:";
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(10, 30);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(119, 13);
			this.labelControl2.TabIndex = 0;
			this.labelControl2.Text = "База данных описаний:";
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Базы данных MS Access (*.mdb)|*.mdb";
			// 
			// ObvaTo3SettingsMsAccessControl
			// 
			this.Controls.Add(this.groupConnection);
			this.Name = "ObvaTo3SettingsMsAccessControl";
			this.Size = new System.Drawing.Size(394, 94);
			((System.ComponentModel.ISupportInitialize)(this.groupConnection)).EndInit();
			this.groupConnection.ResumeLayout(false);
			this.groupConnection.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.textPathSpData.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textPathSpDef.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.GroupControl groupConnection;
		private DevExpress.XtraEditors.TextEdit textPathSpDef;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.SimpleButton butPathSpDef;
		private DevExpress.XtraEditors.SimpleButton butPathSpData;
		private DevExpress.XtraEditors.TextEdit textPathSpData;
		private OpenFileDialog openFileDialog;
	}
}
