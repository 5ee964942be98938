/*
 * A dialog that exports a stored signed report container (.p7s) and the report file taken from it
 * (.pdf), and checks the signature. OnLoadData picks up the report parameters and report file
 * passed in Params.Objects, or looks the file up in the database, then fills in suggested file
 * names. Each button handler works on ReportFile.SignFile. If no report file is found, all three
 * action buttons are disabled, and that is what keeps the handlers from running with ReportFile
 * unset.
 */
using System.IO;
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Security.Cryptography.Pkcs;
using ObvaTo.Data;
using ObvaTo.Services.Clients;
using ObvaTo.Data.SpDef;
using System.Drawing;
using System.Linq;

namespace ObvaTo.Forms
{
    public class VspFormVerifySign : VspForm
    {
        /// <summary>
        /// Container that owns the two save dialogs, because they are constructed with it; Dispose
        /// releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private SimpleButton btnSignFile;
        private SimpleButton btnSourceFile;
        private GroupControl groupControl1;
        private GroupControl groupControl2;
        private GroupControl groupControl3;
        private LabelControl SubjectName;
        private LabelControl SignResult;
        private LabelControl Thumbprint;
        private SimpleButton btnCheckSign;
        private XtraSaveFileDialog SaveSignFileDialog;
        private XtraSaveFileDialog SaveSourceFileDialog;
        private SimpleButton butCancel;
        private TextEdit FileName;
        private TextEdit SorceFileName;
        private ReportParameters ReportParam;
        private DbReportFile ReportFile;
        /// <summary>
        /// Yields null when no ReportParameters was passed in.
        /// </summary>
        private ReportObject ReportObject => ReportParam?.ReportObject;
        public VspFormVerifySign()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // The unit of work is kept in Session and used for the database lookup below.
            Session = VspClient.Default.CreateUnitOfWork(true);
            //прием входного параметра объекта
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                if (obj is ReportParameters rPar)
                {
                    ReportParam = rPar;
                }
                if (obj is DbReportFile fPar)
                {
                    ReportFile = fPar;
                }
            }
            if (ReportFile == null)
            {
                // Falls back to a stored report file in msign format matching the report
                // parameters.
                ReportFile = ReportFileHelper.FindReportFileInDb(ReportParam, Session, ReportTaskStoreTypeEnum.Database, FileFormatEnum.msign);
            }
            if (ReportFile == null)
            {
                btnSignFile.Enabled = false;
                btnSourceFile.Enabled = false;
                btnCheckSign.Enabled = false;
                return;
            }


            // The name prefers the measure scheme, then the equipment, then the template name,
            // followed by the report name and, if not blank, the template name. For example,
            // scheme "S1", report "R" and template "T" give "S1, R, T.p7s". With no scheme or
            // equipment they give "T, R, T.p7s".
            var fileName = ReportFile.MeasureSchemeId != null ? ReportFile.MeasureSchemeId.FullName :
                ReportFile.EquipId != null ? ReportFile.EquipId.FullName : ReportFile.ReportTemplateName;
            fileName += ", " + ReportFile.ReportId.Name;
            if (!ReportFile.ReportTemplateName.IsNullOrWhiteSpace())
            {

                fileName += ", " + ReportFile.ReportTemplateName;
            }
            FileName.Text = fileName + ".p7s";
            SorceFileName.Text = fileName + ".pdf";
            // Replaces the designer's placeholder "1" texts until a check is run.
            SignResult.Text = "Проверка подписи не проводилась";
            Thumbprint.Text = string.Empty;
            SubjectName.Text = string.Empty;
        }

        private void btnSignFile_Click(object sender, System.EventArgs e)
        {
            SaveSignFileDialog.FileName = FileName.Text;
            // Starts in the parent folder of the report output path, since GetDirectoryName drops
            // the last path segment.
            SaveSignFileDialog.InitialDirectory = Path.GetDirectoryName(VspGlobal.GetPath(VspPathEnum.ReportOutput));
            SaveSignFileDialog.DefaultExt = "p7s";
            SaveSignFileDialog.Filter = "Файлы подписи (*.p7s)|*.p7s|Все файлы (*.*)|*.*";
            if (SaveSignFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // The stored signed bytes are written out unchanged, through a read-only stream.
                using (MemoryStream ms = new MemoryStream(ReportFile.SignFile, false))
                {
                    try
                    {
                        // FileMode.Create overwrites an existing file. Write errors are shown to
                        // the user and not rethrown.
                        using (var fileStream = File.Open(SaveSignFileDialog.FileName, FileMode.Create))
                        {
                            ms.Position = 0;
                            ms.CopyTo(fileStream, (int)ms.Length);
                            // Flush(true) also flushes the operating system buffers to disk.
                            fileStream.Flush(true);
                            fileStream.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        XtraMessageBox.Show(ParentForm, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void btnSourceFile_Click(object sender, System.EventArgs e)
        {
            // Shares the dialog with the signature export, so the name, extension and filter are
            // set again on every click.
            SaveSignFileDialog.FileName = SorceFileName.Text;
            SaveSignFileDialog.InitialDirectory = Path.GetDirectoryName(VspGlobal.GetPath(VspPathEnum.ReportOutput));
            SaveSignFileDialog.DefaultExt = "pdf";
            SaveSignFileDialog.Filter = "Файлы отчета (*.pdf)|*.pdf|Все файлы (*.*)|*.*";
            if (SaveSignFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Writes the bytes GetSourceFile returns for the signed container, using the same
                // steps as the signature export.
                using (MemoryStream ms = new MemoryStream(ReportFile.SignFile.GetSourceFile(), false))
                {
                    try
                    {
                        using (var fileStream = File.Open(SaveSignFileDialog.FileName, FileMode.Create))
                        {
                            ms.Position = 0;
                            ms.CopyTo(fileStream, (int)ms.Length);
                            fileStream.Flush(true);
                            fileStream.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        XtraMessageBox.Show(ParentForm, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void btnCheckSign_Click(object sender, System.EventArgs e)
        {
            var message = ReportFile.SignFile;
            if (CryptSignHelper.VerifyMsg(message))
            {
                // Resets the color to the system text color, in case an earlier failed check
                // turned it to the danger color.
                SignResult.ForeColor = Color.FromName("WindowText");
                SignResult.Text = "Подпись была успешно проверена";

                // The thumbprint and the common name both come from the signer's certificate in
                // the message.
                var senderInfo = CryptSignHelper.GetSignerInfo(message);
                Thumbprint.Text = "Отпечаток: " + senderInfo.Certificate.Thumbprint;
                SubjectName.Text = "Имя субъекта: " + CryptSignHelper.GetCommonName(senderInfo.Certificate.SubjectName.Name);
            }
            else
            {
                // On failure the certificate labels are cleared, so details from an earlier
                // successful check are not left showing.
                SignResult.ForeColor = VspFormCommonHelper.ColorDanger;
                SignResult.Text = "Данные были повреждены";
                Thumbprint.Text = string.Empty;
                SubjectName.Text = string.Empty;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here. The base form disposes its own
            // controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout stacks the signed file group, the source file group and the check group.
        /// Cancel is the CancelButton, so Esc closes the dialog with a Cancel result.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnSignFile = new SimpleButton();
            btnSourceFile = new SimpleButton();
            groupControl1 = new GroupControl();
            SorceFileName = new TextEdit();
            groupControl2 = new GroupControl();
            FileName = new TextEdit();
            groupControl3 = new GroupControl();
            SubjectName = new LabelControl();
            SignResult = new LabelControl();
            Thumbprint = new LabelControl();
            btnCheckSign = new SimpleButton();
            SaveSignFileDialog = new XtraSaveFileDialog(components);
            SaveSourceFileDialog = new XtraSaveFileDialog(components);
            butCancel = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)groupControl1).BeginInit();
            groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)SorceFileName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupControl2).BeginInit();
            groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)FileName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupControl3).BeginInit();
            groupControl3.SuspendLayout();
            SuspendLayout();
            // 
            // btnSignFile
            // 
            btnSignFile.Location = new Point(18, 73);
            btnSignFile.Name = "btnSignFile";
            btnSignFile.Size = new Size(138, 23);
            btnSignFile.TabIndex = 1;
            btnSignFile.Text = "Выгрузить файл";
            btnSignFile.Click += new EventHandler(btnSignFile_Click);
            // 
            // btnSourceFile
            // 
            btnSourceFile.Location = new Point(18, 71);
            btnSourceFile.Name = "btnSourceFile";
            btnSourceFile.Size = new Size(138, 23);
            btnSourceFile.TabIndex = 3;
            btnSourceFile.Text = "Выгрузить файл";
            btnSourceFile.Click += new EventHandler(btnSourceFile_Click);
            // 
            // groupControl1
            // 
            groupControl1.Controls.Add(SorceFileName);
            groupControl1.Controls.Add(btnSourceFile);
            groupControl1.Location = new Point(12, 140);
            groupControl1.Name = "groupControl1";
            groupControl1.Size = new Size(473, 120);
            groupControl1.TabIndex = 3;
            groupControl1.Text = "Исходный файл";
            // 
            // SorceFileName
            // 
            SorceFileName.Location = new Point(18, 33);
            SorceFileName.Name = "SorceFileName";
            SorceFileName.Properties.ReadOnly = true;
            SorceFileName.Size = new Size(448, 20);
            SorceFileName.TabIndex = 2;
            // 
            // groupControl2
            // 
            groupControl2.Controls.Add(FileName);
            groupControl2.Controls.Add(btnSignFile);
            groupControl2.Location = new Point(12, 16);
            groupControl2.Name = "groupControl2";
            groupControl2.Size = new Size(473, 120);
            groupControl2.TabIndex = 4;
            groupControl2.Text = "Файл с подписью";
            // 
            // FileName
            // 
            FileName.Location = new Point(18, 34);
            FileName.Name = "FileName";
            FileName.Properties.ReadOnly = true;
            FileName.Size = new Size(448, 20);
            FileName.TabIndex = 0;
            // 
            // groupControl3
            // 
            groupControl3.Controls.Add(SubjectName);
            groupControl3.Controls.Add(SignResult);
            groupControl3.Controls.Add(Thumbprint);
            groupControl3.Controls.Add(btnCheckSign);
            groupControl3.Location = new Point(12, 266);
            groupControl3.Name = "groupControl3";
            groupControl3.Size = new Size(473, 164);
            groupControl3.TabIndex = 5;
            groupControl3.Text = "Проверка подписи";
            // 
            // SubjectName
            // 
            SubjectName.Location = new Point(18, 131);
            SubjectName.Name = "SubjectName";
            SubjectName.Size = new Size(6, 13);
            SubjectName.TabIndex = 3;
            SubjectName.Text = "1";
            // 
            // SignResult
            // 
            SignResult.Location = new Point(18, 93);
            SignResult.Name = "SignResult";
            SignResult.Size = new Size(6, 13);
            SignResult.TabIndex = 4;
            SignResult.Text = "1";
            // 
            // Thumbprint
            // 
            Thumbprint.Location = new Point(18, 112);
            Thumbprint.Name = "Thumbprint";
            Thumbprint.Size = new Size(6, 13);
            Thumbprint.TabIndex = 5;
            Thumbprint.Text = "1";
            // 
            // btnCheckSign
            // 
            btnCheckSign.Location = new Point(18, 39);
            btnCheckSign.Name = "btnCheckSign";
            btnCheckSign.Size = new Size(138, 23);
            btnCheckSign.TabIndex = 4;
            btnCheckSign.Text = "Проверить подпись";
            btnCheckSign.Click += new EventHandler(btnCheckSign_Click);
            // 
            // butCancel
            // 
            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            butCancel.Location = new Point(385, 449);
            butCancel.Name = "butCancel";
            butCancel.Size = new Size(100, 23);
            butCancel.TabIndex = 3;
            butCancel.Tag = "5";
            butCancel.Text = "Отмена";
            // 
            // VspFormVerifySign
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new Size(497, 496);
            Controls.Add(butCancel);
            Controls.Add(groupControl3);
            Controls.Add(groupControl2);
            Controls.Add(groupControl1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VspFormVerifySign";
            Text = "Проверка подписи отчета";
            ((System.ComponentModel.ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)SorceFileName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupControl2).EndInit();
            groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)FileName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupControl3).EndInit();
            groupControl3.ResumeLayout(false);
            groupControl3.PerformLayout();
            ResumeLayout(false);
        }
    }
}
