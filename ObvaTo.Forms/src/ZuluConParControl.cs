/*
 * A WinForms user control that edits a Zulu GIS connection's name and file path. Its browse button
 * first compares the installed Zulu OCX components with the version selected in ZuluConfig's combo
 * box; if they differ, admins get the files replaced and registered. It then shows Zulu's open
 * dialog and copies the chosen file name into the path box. The owner calls ValidateData before
 * using ConName and FilePath, and typing a name retitles the hosting tab page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;

namespace ObvaTo.Forms
{
    public class ZuluConParControl : VspUserControl
    {
        /// <summary>
        /// Must be assigned before the browse button is clicked, because OpenFile_Click reads its
        /// combo box and would throw on null.
        /// </summary>
        public ZuluConfig ZuluConfig;

        private Button OpenFile;
        private Label label1;
        private TextBox textBoxFilePath;
        private Label label2;
        public TextBox textBoxName;

        public ZuluConParControl()
        {
            InitializeComponent();
        }

        //свойства
        public string ConName { get => textBoxName.Text; set => textBoxName.Text = value; }
        public string FilePath { get => textBoxFilePath.Text; set => textBoxFilePath.Text = value; }

        //обработчики событий
        private void OpenFile_Click(object sender, EventArgs e)
        {
            // Admin status is read up front because only admins may replace and register the OCX
            // files below.
            var admin = AuthHelper.CurrentUserIsAdmin(false);
            var uow = VspClient.Default.CreateUnitOfWork(readOnly: true);

            //если нам нужно, проверяем версию файлов OCX
            if (ZuluHelper.GISComFileNeedReplace((ZuluOCXVersion)((ImageComboBoxItem)ZuluConfig.comboBoxOCXVersion.SelectedItem).Value, uow) ||
                (ZuluData.LastOCXVersion.HasValue && ZuluData.LastOCXVersion.HasValue &&
                ZuluData.LastOCXVersion.Value != (ZuluOCXVersion)((ImageComboBoxItem)ZuluConfig.comboBoxOCXVersion.SelectedItem).Value))
            {
                // A non-admin only gets a message; the dialog is not opened and FilePath stays
                // unchanged.
                if (!admin)
                {
                    XtraMessageBox.Show(ParentForm,
                        "На компьютере установлены устаревшие компоненты ГИС Zulu.\n" +
                        "Для регистрации новых компонентов ГИС Zulu необходимы права администратора.\n" +
                        "Перезапустите приложение с правами администратора.",
                        VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else
                {
                    // Files are replaced before COM registration; if either step returns false,
                    // the handler stops without showing the dialog.
                    if (!ZuluHelper.GISComFileReplace((ZuluOCXVersion)((ImageComboBoxItem)ZuluConfig.comboBoxOCXVersion.SelectedItem).Value, uow))
                        return;

                    if (!ZuluComRegister.ComRegister((ZuluOCXVersion)((ImageComboBoxItem)ZuluConfig.comboBoxOCXVersion.SelectedItem).Value))
                        return;
                }
            }

            using (var cd = new AxZuluOcx.AxZuluCommDlg())
            {
                try
                {
                    // The ActiveX dialog is hosted in this control only while it runs; the finally
                    // block removes it even if ShowOpen throws.
                    Controls.Add(cd);

                    // FilePath changes only when ShowOpen returns true, so cancelling keeps the
                    // previous path.
                    if (cd.ShowOpen(1))
                        textBoxFilePath.Text = cd.FileName;
                }
                finally
                {
                    Controls.Remove(cd);
                }
            }
        }

        //проверки ввода данных
        public bool ValidateData()
        {
            //проверяем корректность ввода имени
            if (textBoxName.Text.IsNullOrWhiteSpace())
            {
                // The name is checked before the path, so the user sees at most one message per
                // call.
                textBoxName.Focus();
                XtraMessageBox.Show(this, $"Необходимо задать имя.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            //проверяем корректность ввода имени файла
            if (textBoxFilePath.Text.IsNullOrWhiteSpace())
            {
                // Focus goes to the browse button rather than the path box.
                OpenFile.Focus();
                XtraMessageBox.Show(this, $"Необходимо задать подключение.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }

        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            // The exact type is compared, so a page derived from XtraTabPage would not be
            // retitled.
            if (Parent != null && Parent.GetType() == typeof(XtraTabPage))
                ((XtraTabPage)Parent).Text = textBoxName.Text;
        }

        #region Удаление компонентов, созданных на этапе проектирования
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ZuluConParControl));
            label1 = new Label();
            textBoxFilePath = new TextBox();
            OpenFile = new Button();
            label2 = new Label();
            textBoxName = new TextBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(3, 31);
            label1.Name = "label1";
            label1.Size = new Size(78, 13);
            label1.TabIndex = 31;
            label1.Text = "Подключение";
            // 
            // textBoxFilePath
            // 
            textBoxFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxFilePath.Location = new Point(109, 27);
            textBoxFilePath.Name = "textBoxFilePath";
            textBoxFilePath.Size = new Size(277, 21);
            textBoxFilePath.TabIndex = 4;
            // 
            // OpenFile
            // 
            OpenFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            OpenFile.Image = (Image)resources.GetObject("OpenFile.Image");
            OpenFile.Location = new Point(392, 27);
            OpenFile.Name = "OpenFile";
            OpenFile.Size = new Size(31, 20);
            OpenFile.TabIndex = 5;
            OpenFile.UseVisualStyleBackColor = true;
            OpenFile.Click += new EventHandler(OpenFile_Click);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(3, 9);
            label2.Name = "label2";
            label2.Size = new Size(26, 13);
            label2.TabIndex = 34;
            label2.Text = "Имя";
            // 
            // textBoxName
            // 
            textBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxName.Location = new Point(109, 5);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new Size(277, 21);
            textBoxName.TabIndex = 3;
            textBoxName.TextChanged += new EventHandler(textBoxName_TextChanged);
            // 
            // ZuluConParControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(label2);
            Controls.Add(textBoxName);
            Controls.Add(OpenFile);
            Controls.Add(label1);
            Controls.Add(textBoxFilePath);
            Name = "ZuluConParControl";
            Size = new Size(431, 57);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
