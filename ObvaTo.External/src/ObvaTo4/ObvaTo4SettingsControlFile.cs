/*
 * Edits the file source of the connection settings. A text box holds the path, and the load button
 * fills it from an open-file dialog limited to the configuration archive extension. LoadData
 * copies a stored path into the box, ValidateData checks that the path is non-blank and names an
 * existing file, and SaveData writes the file source type and path into the given settings object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Forms;

namespace ObvaTo.External.ObvaTo4
{
    public class ObvaTo4SettingsControlFile : VspUserControl, ISettingsEditor
    {
        #region ** fields **

        private IContainer components;
        private OpenFileDialog ofd_xml;
        private SimpleButton but_load;
        private TextEdit te_path;
        private LabelControl lcInputType;
        #endregion

        #region ** constructor **

        public ObvaTo4SettingsControlFile()
        {
            InitializeComponent();
        }
        #endregion

        #region ** methods **

        public void LoadData(ExternalConnectionSettingsObvaTo4 connectionSettings)
        {
            // The filter is set again on every load, so the dialog always offers only the archive
            // extension.
            ofd_xml.Filter = "Файлы конфигурации(*" + VspGlobal.FileExtentions.Zip + ")|*" + VspGlobal.FileExtentions.Zip;

            // A blank stored path leaves the box's current text as it is, so a path entered
            // earlier survives a reload.
            if (!connectionSettings.FilePath.IsNullOrWhiteSpace())
            {
                te_path.Text = connectionSettings.FilePath;
            }
        }

        public bool ValidateData()
        {
            // The checks stop at the first failure and show one message: a blank path is reported
            // before a path that does not exist on disk.
            if (te_path.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(this, @"Не выбран файл конфигурации!", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            if (!System.IO.File.Exists(te_path.Text))
            {
                XtraMessageBox.Show(this, @"Невозможно найти файл конфигурации по указанному пути!", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            return true;
        }

        public void SaveData(ExternalConnectionSettingsObvaTo4 connectionSettings)
        {
            // On failed validation the settings object is left untouched and nothing signals the
            // caller; the message box is the only feedback.
            if(!ValidateData()) return;

            connectionSettings.SourceType = ObvaTo4SourceTypeEnum.File;
            connectionSettings.FilePath = te_path.Text;
        }

        bool LoadFile()
        {
            // Cancelling the dialog leaves the path unchanged and returns false.
            if (ofd_xml.ShowDialog(this) == DialogResult.OK)
            {
                te_path.Text = ofd_xml.FileName;

                return true;
            }

            return false;
        }

        #endregion
        #region ** eventHandlers **

        private void but_load_Click(object sender, EventArgs e)
        {
            // The result is ignored; the text box has already been updated when a file was chosen.
            LoadFile();
        }
        #endregion

        #region ** DISPOSE **

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ** generated code **

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ofd_xml = new System.Windows.Forms.OpenFileDialog();
            this.but_load = new DevExpress.XtraEditors.SimpleButton();
            this.te_path = new DevExpress.XtraEditors.TextEdit();
            this.lcInputType = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.te_path.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // but_load
            // 
            this.but_load.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.but_load.Location = new System.Drawing.Point(342, 12);
            this.but_load.Name = "but_load";
            this.but_load.Size = new System.Drawing.Size(73, 23);
            this.but_load.TabIndex = 14;
            this.but_load.Text = "Загрузить";
            this.but_load.Click += new System.EventHandler(this.but_load_Click);
            // 
            // te_path
            // 
            this.te_path.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.te_path.Location = new System.Drawing.Point(89, 14);
            this.te_path.Name = "te_path";
            this.te_path.Size = new System.Drawing.Size(247, 20);
            this.te_path.TabIndex = 13;
            // 
            // lcInputType
            // 
            this.lcInputType.Location = new System.Drawing.Point(10, 17);
            this.lcInputType.Name = "lcInputType";
            this.lcInputType.Size = new System.Drawing.Size(73, 13);
            this.lcInputType.TabIndex = 12;
            this.lcInputType.Text = "Путь до файла";
            // 
            // ObvaTo4SettingsControlFile
            // 
            this.Controls.Add(this.but_load);
            this.Controls.Add(this.te_path);
            this.Controls.Add(this.lcInputType);
            this.Name = "ObvaTo4SettingsControlFile";
            this.Size = new System.Drawing.Size(423, 50);
            ((System.ComponentModel.ISupportInitialize)(this.te_path.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
