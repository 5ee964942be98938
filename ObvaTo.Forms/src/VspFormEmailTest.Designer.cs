using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
    partial class VspFormEmailTest
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new global::System.ComponentModel.Container();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textRecipientEmail = new DevExpress.XtraEditors.TextEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.progressBar1 = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.dsHelper = new global::ObvaTo.Services.DsHelper(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.textRecipientEmail.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new global::System.Drawing.Point(12, 15);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new global::System.Drawing.Size(91, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Email получателя:";
            // 
            // textRecipientEmail
            // 
            this.textRecipientEmail.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.textRecipientEmail.Location = new global::System.Drawing.Point(109, 12);
            this.textRecipientEmail.Name = "textRecipientEmail";
            this.textRecipientEmail.Size = new global::System.Drawing.Size(296, 20);
            this.textRecipientEmail.TabIndex = 1;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Dock = global::System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new global::System.Drawing.Point(0, 47);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new global::System.Drawing.Size(417, 45);
            this.panelControl1.TabIndex = 2;
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new global::System.Drawing.Point(305, 14);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new global::System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Tag = "4";
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new global::System.EventHandler(this.butCancel_Click);
            // 
            // butOk
            // 
            this.butOk.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.butOk.Location = new global::System.Drawing.Point(199, 14);
            this.butOk.Name = "butOk";
            this.butOk.Size = new global::System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Tag = "4";
            this.butOk.Text = "ОК";
            this.butOk.Click += new global::System.EventHandler(this.butOk_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.EditValue = 0;
            this.progressBar1.Location = new global::System.Drawing.Point(12, 12);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new global::System.Drawing.Size(393, 22);
            this.progressBar1.TabIndex = 10;
            this.progressBar1.Visible = false;
            // 
            // dsHelper
            // 
            this.dsHelper.Request += new ObvaTo.Services.DsHelperStartedEventHandler(this.dsHelper_Started);
            this.dsHelper.Stopped += new ObvaTo.Services.DsHelperStoppedEventHandler(this.dsHelper_Stopped);
            // 
            // VspFormEmailTest
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new global::System.Drawing.Size(417, 92);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.textRecipientEmail);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = global::DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormEmailTest";
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Отправка тестового сообщения";
            ((System.ComponentModel.ISupportInitialize)(this.textRecipientEmail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.progressBar1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private LabelControl labelControl1;
        private TextEdit textRecipientEmail;
        private PanelControl panelControl1;
        private SimpleButton butCancel;
        private SimpleButton butOk;
        private MarqueeProgressBarControl progressBar1;
        private Services.DsHelper dsHelper;
    }
}
