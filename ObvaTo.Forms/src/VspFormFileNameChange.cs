/*
 * A dialog for renaming a file. OnLoadData pre-fills the editor and its length limit from the
 * caller's Params. The Save handler rejects blank names and names that FileHelper.IsValidFilename
 * refuses, then stores the accepted name in Params.Result and closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
    public class VspFormFileNameChange : VspForm
    {
        private IContainer components;
        private PanelControl panelControl2;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private TextEdit textEdit1;
        private LabelControl labelControl1;

        public VspFormFileNameChange()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // The caller passes the current name in Objects[0] and the maximum length as an int in
            // Objects[1]. Other types make these casts throw.
            textEdit1.Text = (string) Params.Objects[0];
            textEdit1.Properties.MaxLength = (int) Params.Objects[1];
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // This check runs first so a blank or whitespace-only name gets this message rather
            // than the forbidden-characters one.
            if (textEdit1.Text.IsNullOrWhiteSpace())
            {
                // Focus returns to the editor before the warning appears, so the user can correct
                // the name as soon as the message box is dismissed.
                textEdit1.Focus();
                XtraMessageBox.Show(this, "Имя файла не может быть пустым.", VspFormManager.AppCaptionName,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            if (!FileHelper.IsValidFilename(textEdit1.Text))
            {
                textEdit1.Focus();
                var m = "Имя файла не должно содержать зарезервированных системой имён и следующих знаков:" +
                         Environment.NewLine + Environment.NewLine + @"\ / : * ? "" < > | ";
                XtraMessageBox.Show(this, m, VspFormManager.AppCaptionName,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            // Result is set only after both checks pass. Cancel and Escape close the dialog
            // without touching it, so the caller can tell no name was accepted.
            Params.Result = textEdit1.Text;
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is never assigned in InitializeComponent, so this null
            // check is what keeps disposal from failing.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Because AcceptButton is butOk, pressing Enter runs the same
        /// validation as clicking Save. CancelButton maps Escape to butCancel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(VspFormFileNameChange));
            panelControl2 = new PanelControl();
            butOk = new SimpleButton();
            butCancel = new SimpleButton();
            textEdit1 = new TextEdit();
            labelControl1 = new LabelControl();
            ((ISupportInitialize) panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            ((ISupportInitialize) textEdit1.Properties).BeginInit();
            SuspendLayout();
            // 
            // panelControl2
            // 
            panelControl2.Controls.Add(butOk);
            panelControl2.Controls.Add(butCancel);
            panelControl2.Dock = DockStyle.Bottom;
            panelControl2.Location = new Point(0, 51);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new Size(498, 45);
            panelControl2.TabIndex = 15;
            // 
            // butOk
            // 
            butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butOk.ImageOptions.Image = Properties.Resources.Action_Save;
            butOk.Location = new Point(280, 10);
            butOk.Name = "butOk";
            butOk.Size = new Size(100, 23);
            butOk.TabIndex = 0;
            butOk.Text = "Сохранить";
            butOk.Click += new EventHandler(butOk_Click);
            // 
            // butCancel
            // 
            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            butCancel.Location = new Point(386, 10);
            butCancel.Name = "butCancel";
            butCancel.Size = new Size(100, 23);
            butCancel.TabIndex = 1;
            butCancel.Text = "Отмена";
            butCancel.Click += new EventHandler(butCancel_Click);
            // 
            // textEdit1
            // 
            textEdit1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textEdit1.EditValue = "";
            textEdit1.Location = new Point(95, 9);
            textEdit1.Name = "textEdit1";
            textEdit1.Size = new Size(391, 20);
            textEdit1.TabIndex = 16;
            // 
            // labelControl1
            // 
            labelControl1.Location = new Point(12, 12);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(77, 13);
            labelControl1.TabIndex = 17;
            labelControl1.Text = "Наименование:";
            // 
            // VspFormFileNameChange
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new Size(498, 96);
            Controls.Add(labelControl1);
            Controls.Add(textEdit1);
            Controls.Add(panelControl2);
            Icon = (Icon) resources.GetObject("$this.Icon");
            LookAndFeel.Style = LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VspFormFileNameChange";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Имя файла";
            ((ISupportInitialize) panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            ((ISupportInitialize) textEdit1.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
