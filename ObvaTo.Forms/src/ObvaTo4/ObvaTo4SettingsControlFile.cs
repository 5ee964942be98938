/*
 * Edits the file source of an ObvaTo4 connection. LoadData sets the dialog filter and fills the
 * text box, and the browse button fills the box from the open-file dialog. SaveData writes the
 * path and the file source type only after ValidateData accepts the path. The text box is the only
 * state these methods share.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.External.ObvaTo4;

namespace ObvaTo.Forms.ObvaTo4 {
	public class ObvaTo4SettingsControlFile : VspUserControl, IExternalConnectionSettingsObvaTo4 {

		private IContainer components;
		private OpenFileDialog openFileDialog;
		private SimpleButton butFilePath;
		private TextEdit textFilePath;
		private LabelControl labelControl1;

		public ObvaTo4SettingsControlFile() {
			this.InitializeComponent();
		}

		public void LoadData(ExternalConnectionSettingsObvaTo4 connectionSettings) {

			// The dialog offers only files with the zip extension.
			this.openFileDialog.Filter = "Экспортные данные|*." + VspGlobal.FileExtentions.Zip;

			// A blank stored path leaves the box as it was.
			if(!connectionSettings.FilePath.IsNullOrWhiteSpace())
				this.textFilePath.Text = connectionSettings.FilePath;
		}

		public bool ValidateData() {

			if(this.textFilePath.Text.IsNullOrWhiteSpace()) {
				XtraMessageBox.Show(this, "Требуется указать путь к файлу.", VspFormManager.AppCaptionName,
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			if(!File.Exists(this.textFilePath.Text)) {
				XtraMessageBox.Show(this, "Не удалось найти указанный файл.", VspFormManager.AppCaptionName,
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			return true;
		}

		public void SaveData(ExternalConnectionSettingsObvaTo4 connectionSettings) {

			// On failure a message has already been shown and the settings object is left
			// unchanged.
			if(!this.ValidateData())
				return;

			connectionSettings.SourceType = ObvaTo4SourceTypeEnum.File;
			connectionSettings.FilePath = this.textFilePath.Text;
		}

		private bool SelectFilePath() {

			// Cancelling leaves the text box as it was, and the click handler ignores the returned
			// flag.
			if(this.openFileDialog.ShowDialog(this) == DialogResult.OK) {
				this.textFilePath.Text = this.openFileDialog.FileName;
				return true;
			}

			return false;
		}

		private void butFilePath_Click(object sender, EventArgs e) {
			this.SelectFilePath();
		}

		protected override void Dispose(bool disposing) {
			if(disposing && this.components != null)
				this.components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.openFileDialog = new OpenFileDialog();
			this.butFilePath = new SimpleButton();
			this.textFilePath = new TextEdit();
			this.labelControl1 = new LabelControl();
			((ISupportInitialize)this.textFilePath.Properties).BeginInit();
			this.SuspendLayout();
			// 
			// butFilePath
			// 
			this.butFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.butFilePath.Location = new System.Drawing.Point(342, 12);
			this.butFilePath.Name = "butFilePath";
			this.butFilePath.Size = new System.Drawing.Size(73, 23);
			this.butFilePath.TabIndex = 14;
			this.butFilePath.Text = "Обзор...";
			this.butFilePath.Click += new EventHandler(this.butFilePath_Click);
			// 
			// textFilePath
			// 
			this.textFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textFilePath.Location = new System.Drawing.Point(89, 14);
			this.textFilePath.Name = "textFilePath";
			this.textFilePath.Size = new System.Drawing.Size(247, 20);
			this.textFilePath.TabIndex = 13;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(10, 17);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(73, 13);
			this.labelControl1.TabIndex = 12;
			this.labelControl1.Text = "Путь к файлу:";
			// 
			// ObvaTo4SettingsControlFile
			// 
			this.Controls.Add(this.butFilePath);
			this.Controls.Add(this.textFilePath);
			this.Controls.Add(this.labelControl1);
			this.Name = "ObvaTo4SettingsControlFile";
			this.Size = new System.Drawing.Size(423, 50);
			((ISupportInitialize)this.textFilePath.Properties).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
