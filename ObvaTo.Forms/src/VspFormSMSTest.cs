/*
 * Sends a test SMS through a GSM modem request run by the TsHelper component and reports the
 * result. OnLoadData takes the SMS settings and node id from Params.Objects; when a third object
 * supplies a phone number the send starts at once, otherwise the last used number is prefilled.
 * The OK button checks the number, locks the inputs and starts the task. The Response and Stopped
 * handlers then show success or an error and close the form.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms {

    /// <summary>
    /// Форма для отправки тестового SMS сообщения.
    /// </summary>
    public class VspFormSMSTest : VspForm {

        public VspFormSMSTest() {
            InitializeComponent();
        }

        protected override void OnLoadData() {
            // Params.Objects must hold SmsProperties at index 0 and an int node id at index 1, or
            // these casts throw.
            Properties = (SmsProperties)Params.Objects[0];
            SystemNodeId = (int)Params.Objects[1];
            if (Params.Objects.Length > 2) {
                textRecipientEmail.Text = (string)Params.Objects[2];
                UpdateControls(true);
                Start();
            } else {
                textRecipientEmail.Text = lastRecipientEmail;
            }
        }

        /// <summary>
        /// Saves the number for the next form instance, then runs a single SmsMessage task that
        /// carries the fixed test text.
        /// </summary>
        private void Start() {
            lastRecipientEmail = textRecipientEmail.Text;

            var task = new TsHelperTaskControlModem() {
                SystemNodeId = SystemNodeId,
                RequestType = RequestTypeEnum.ControlGsmModem,
                RecipientPhone = textRecipientEmail.Text,
                Properties = Properties,
                Type = TsHelperTaskTypeEnum.SmsMessage,
                ParamEvents = ResponseEventTypeEnum.RecvFrame,
                ValueWrite = "Тестовое сообщение",
            };

            tsHelper.Start(new TsHelperTask[] { task });
        }

        /// <summary>
        /// An empty or whitespace-only number puts focus on the field and shows a warning instead
        /// of starting the send.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e) {
            if (StringHelper.IsNullOrWhiteSpace(textRecipientEmail.Text)) {
                textRecipientEmail.Select();
                XtraMessageBox.Show(this, $"Необходимо задать телефон получателя в международном формате.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            UpdateControls(true);
            Start();
        }

        /// <summary>
        /// Stops the running helper and passes it a cancellation message.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e) {
            tsHelper.Stop(false, "Операция отменена пользователем");
        }

        /// <summary>
        /// While a request runs, the number input and OK are disabled and the marquee bar is shown
        /// over the input row.
        /// </summary>
        private void UpdateControls(bool isRunning) {
            labelControl1.Enabled =
            textRecipientEmail.Enabled =
            butOk.Enabled = !isRunning;

            progressBar1.Visible = isRunning;
        }

        /// <summary>
        /// Helper events can arrive on another thread, so the call is re-posted to the UI thread.
        /// Only a failed stop is reported, with fallback text when the helper gives no message.
        /// </summary>
        private void tsHelper_Stopped(object sender, TsHelperStoppedEventArgs args) {
            if (InvokeRequired) {
                BeginInvoke(new TsHelperStoppedEventHandler(tsHelper_Stopped), sender, args);
                return;
            }

            if (!args.GoodRequest) {
                XtraMessageBox.Show(this, args.Message ?? "Ошибка приема сообщений", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                UpdateControls(false);
                Close();
            }
        }

        /// <summary>
        /// Only a TsResponseContent response counts as success; all other response types are
        /// ignored.
        /// </summary>
        private void tsHelper_Response(object sender, TsHelperResponseEventArgs args) {
            if (InvokeRequired) {
                BeginInvoke(new TsHelperResponseEventHandler(tsHelper_Response), sender, args);
                return;
            }

            if (args.Response is TsResponseContent) {
                XtraMessageBox.Show(this, $"Сообщение успешно отправлено", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                UpdateControls(false);
                Close();
            }
        }

        private SmsProperties Properties;
        private int SystemNodeId;
        /// <summary>
        /// Because it is static, the last number is shared by all instances for the life of the
        /// process.
        /// </summary>
        private static string? lastRecipientEmail;

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private LabelControl labelControl1;
        private TextEdit textRecipientEmail;
        private PanelControl panelControl1;
        private SimpleButton butCancel;
        private SimpleButton butOk;
        private MarqueeProgressBarControl progressBar1;
        private TsHelper tsHelper;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormSMSTest));
            this.labelControl1 = new LabelControl();
            this.textRecipientEmail = new TextEdit();
            this.panelControl1 = new PanelControl();
            this.butCancel = new SimpleButton();
            this.butOk = new SimpleButton();
            this.progressBar1 = new MarqueeProgressBarControl();
            this.tsHelper = new TsHelper(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.textRecipientEmail.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 15);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(111, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Телефон получателя:";
            // 
            // textRecipientEmail
            // 
            this.textRecipientEmail.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.textRecipientEmail.Location = new System.Drawing.Point(129, 12);
            this.textRecipientEmail.Name = "textRecipientEmail";
            this.textRecipientEmail.Size = new System.Drawing.Size(276, 20);
            this.textRecipientEmail.TabIndex = 1;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Dock = DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 47);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(417, 45);
            this.panelControl1.TabIndex = 2;
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(305, 14);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Tag = "4";
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new EventHandler(this.butCancel_Click);
            // 
            // butOk
            // 
            this.butOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.butOk.Location = new System.Drawing.Point(199, 14);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Tag = "4";
            this.butOk.Text = "ОК";
            this.butOk.Click += new EventHandler(this.butOk_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.progressBar1.EditValue = 0;
            this.progressBar1.Location = new System.Drawing.Point(12, 12);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(393, 22);
            this.progressBar1.TabIndex = 10;
            this.progressBar1.Visible = false;
            // 
            // tsHelper
            // 
            this.tsHelper.Response += new TsHelperResponseEventHandler(this.tsHelper_Response);
            this.tsHelper.Stopped += new TsHelperStoppedEventHandler(this.tsHelper_Stopped);
            // 
            // VspFormSMSTest
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(417, 92);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.textRecipientEmail);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormSMSTest.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormSMSTest";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Отправка тестового сообщения";
            ((System.ComponentModel.ISupportInitialize)(this.textRecipientEmail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.progressBar1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
