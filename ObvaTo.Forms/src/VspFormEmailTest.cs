/*
 * Sends one test email with the SMTP settings the caller passes in, by handing a send task to the
 * DsHelper component and reporting its outcome. OnLoadData reads the settings and a node id from
 * Params.Objects. A third object supplies the recipient and starts sending at once; otherwise the
 * last recipient used is prefilled and butOk starts the send. The helper's Started and Stopped
 * events lock and unlock the controls, and Stopped shows the result and closes the form.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public partial class VspFormEmailTest : VspForm
    {
        public VspFormEmailTest()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Static, so the recipient survives between openings of this dialog within the same
        /// process and is prefilled next time.
        /// </summary>
        private static string lastRecipientEmail; 
        private SmtpProperties Properties;
        private int SystemNodeId;

        #endregion

        #region Events

        protected override void OnLoadData()
        {
            Properties = (SmtpProperties) (Params.Objects[0]);
            SystemNodeId = (int) Params.Objects[1];
            // With a third object the caller chose the recipient, so the controls are locked and
            // sending starts without user input.
            if (Params.Objects.Length > 2)
            {
                UpdateControls(true);
                textRecipientEmail.Text = (string)Params.Objects[2];
                Start();
            }
            else
            {
                textRecipientEmail.Text = lastRecipientEmail;
            }
        }

        #endregion

        #region Methods

        private void Start()
        {
            // Stored before the task runs, so it is kept whether or not the send succeeds.
            lastRecipientEmail = textRecipientEmail.Text;
            DsHelperTaskSendEmail task = new DsHelperTaskSendEmail
            {
                SystemNodeId = SystemNodeId,
                RecipientEmail = textRecipientEmail.Text,
                SmtpProperties = Properties
            };
            dsHelper.Start(new DsHelperTask[] { task });
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            if (textRecipientEmail.Text.IsNullOrWhiteSpace())
            {
                textRecipientEmail.Select();
                XtraMessageBox.Show(this, "Необходимо задать Email получателя.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Start();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // The stop reason OperationAbortedByUser reaches dsHelper_Stopped, which then shows
            // the message with an information icon rather than an error icon.
            dsHelper.Stop(ErrorEnum.OperationAbortedByUser, "Операция отменена пользователем");
        }

        private void UpdateControls(bool isRunning)
        {
            labelControl1.Enabled = textRecipientEmail.Enabled = butOk.Enabled = !isRunning;
            progressBar1.Visible = isRunning;
        }

        private void dsHelper_Started(object sender, DsHelperStartedEventArgs args)
        {
            // The helper may raise events off the UI thread, so the call is re-posted with
            // BeginInvoke and controls are touched only on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new DsHelperStartedEventHandler(dsHelper_Started), new object[] { sender, args });
                return;
            }

            UpdateControls(true);
        }

        private void dsHelper_Stopped(object sender, DsHelperStoppedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DsHelperStoppedEventHandler(dsHelper_Stopped), new object[] { sender, args });
                return;
            }

            UpdateControls(false);

            // Ok shows success; a positive error code shows args.Message, or the looked-up error
            // text if that is blank; any other result shows nothing.
            if (args.Task.Result == ErrorEnum.Ok)
            {
                XtraMessageBox.Show(this, "Сообщение успешно отправлено", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (args.Task.Result > 0)
            {
                string message = !args.Message.IsNullOrWhiteSpace() ? args.Message : ServiceHelper.GetErrorText(args.Task.Result);
                if (!message.IsNullOrWhiteSpace())
                {
                    XtraMessageBox.Show(this, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, args.Task.Result == ErrorEnum.OperationAbortedByUser ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                }
            }

            // Reached after every stop, so the dialog closes whatever the result.
            Close();
        }
        #endregion
    }
}
