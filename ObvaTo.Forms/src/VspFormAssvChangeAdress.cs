/*
 * Sends a modem-control task that changes the server address of an adapter, then shows the
 * progress in a log list. OnLoadData collects the target group or device, the new address settings
 * and the SMS settings from Params.Objects. It builds the command text and hands the task to
 * tsHelper. The result comes back through tsHelper's Stopped event. OnStopRequest logs the outcome
 * and turns the Cancel button into OK. The button closes the form at any moment.
 */
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Смена адреса сервера в адаптере АССВ-030.
    /// </summary>
    public class VspFormAssvChangeAdress : VspForm
    {
        private System.ComponentModel.IContainer components;
        private TsHelper tsHelper;
        private SimpleButton butOkCancel;
        private ListBoxControl listBoxLog;

        /// <inheritdoc cref="VspFormAssvChangeAdress" />
        public VspFormAssvChangeAdress()
        {
            this.InitializeComponent();
        }

        protected override void OnLoadData()
        {
            DbEquip? dbEquip = null;
            DbGroupConnection? dbGroupConnection = null;
            ChangeAdressAssvParamResult? paramResult = null;
            SystemPropertiesSmsSending? propertiesSms = null;

            // Types are matched exactly, so subclasses are ignored. When several objects of one
            // type are passed, the last one wins. A DbGroupConnection placed after a DbEquip
            // replaces the group taken from that device.
            foreach (var p in this.Params.Objects)
            {
                if(p.GetType() == typeof(DbGroupConnection))
                {
                    dbGroupConnection = (DbGroupConnection)p;
                }
                else if (p.GetType() == typeof(DbEquip)) 
                {
                    // A device carries its own connection group, so passing only a DbEquip is
                    // enough to find the phone number and node.
                    dbEquip = (DbEquip)p;
                    dbGroupConnection = dbEquip.GroupConnectionId;
                }
                else if (p.GetType() == typeof(ChangeAdressAssvParamResult))
                {
                    paramResult = (ChangeAdressAssvParamResult)p;
                }
                else if (p.GetType() == typeof(SystemPropertiesSmsSending))
                {
                    propertiesSms = (SystemPropertiesSmsSending)p;
                }
            }

            // All three inputs are required; a missing one aborts loading with an exception before
            // any task starts.
            if (dbGroupConnection == null)
                throw new ArgumentNullException(nameof(dbGroupConnection));

            if (paramResult == null)
                throw new ArgumentNullException("no setting");

            if (propertiesSms == null)
                throw new ArgumentNullException("no setting sms");

            // A device, when given, is logged in preference to its group.
            if (dbEquip != null) {
                this.listBoxLog.Items.Add($"Прибор - {dbEquip.FullName}");
            } else {
                this.listBoxLog.Items.Add($"Группа - {dbGroupConnection.Name}");
            }

            this.listBoxLog.Items.Add($"Смена адреса сервера в АССВ-030...");

            string set = string.Empty;
            // Example: address "srv" with an empty port and password gives R:"srv". With port
            // "5000" it gives R:"srv" G:"5000". With password "pw" it gives P:"pw" R:"srv"
            // G:"5000". In that last case G is always included, even as G:"" when the port is
            // empty.
            if (paramResult.Password.IsNullOrWhiteSpace() && paramResult.ServerPort.IsNullOrWhiteSpace())
            {
                set = "R:\"" + paramResult.ServerAddress + "\"";
            }
            else if (paramResult.Password.IsNullOrWhiteSpace())
            {
                set = "R:\"" + paramResult.ServerAddress + "\" G:\"" + paramResult.ServerPort + "\"";
            }
            else 
            {
                set = "P:\"" + paramResult.Password + "\" R:\"" + paramResult.ServerAddress + "\" G:\"" + paramResult.ServerPort + "\"";
            }

            // The command goes to the group's phone number using the SMS settings. TaskStages asks
            // tsHelper to report stage events.
            var taskSet = new TsHelperTaskControlModem()
            {
                SystemNodeId = dbGroupConnection.SystemNodeId.Id,
                RequestType = RequestTypeEnum.SetServerTcp,
                RecipientPhone = dbGroupConnection.PhoneNumber,
                Properties = propertiesSms.Sms,
                Type = TsHelperTaskTypeEnum.ModemControl,
                ParamEvents = ResponseEventTypeEnum.TaskStages,
                ValueWrite = set
            };

            // Start returns without waiting for the outcome; completion is reported through the
            // Stopped event handled in OnStopRequest.
            this.tsHelper.Start(taskSet);
        }

        /// <summary>
        /// Events may arrive on a worker thread. The handler only re-posts itself to the UI thread
        /// and takes no further action.
        /// </summary>
        private void OnAnalysisResponse(object sender, TsHelperResponseEventArgs args)
        {
            if (this.InvokeRequired) {
                this.BeginInvoke(new TsHelperResponseEventHandler(this.OnAnalysisResponse), sender, args);
                return;
            }
        }

        /// <summary>
        /// Re-posted to the UI thread before touching the controls, because they may only be
        /// changed on the thread that created them.
        /// </summary>
        private void OnStopRequest(object sender, TsHelperStoppedEventArgs args)
        {
            if (this.InvokeRequired) {
                this.BeginInvoke(new TsHelperStoppedEventHandler(this.OnStopRequest), sender, args);
                return;
            }

            // A success adds a fixed line to the log; a failure adds the message supplied with the
            // event.
            if (args.GoodRequest)
            {
                this.listBoxLog.Items.Add("Выполнено");
            }
            else
            {
                this.listBoxLog.Items.Add(args.Message);
            }

            this.butOkCancel.Text = "Ок";
            this.butOkCancel.Image = Properties.Resources.Action_Ok;
        }

        /// <summary>
        /// Closes the form whether or not the task has finished; the caption only changes to signal
        /// completion.
        /// </summary>
        private void butOkCancel_Click(object sender, EventArgs e) {
                this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tsHelper is built with the components container, so the Dispose override disposes it
        /// together with the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAssvChangeAdress));
            this.tsHelper = new TsHelper(this.components);
            this.butOkCancel = new SimpleButton();
            this.listBoxLog = new ListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.listBoxLog)).BeginInit();
            this.SuspendLayout();

            this.tsHelper.Response += new TsHelperResponseEventHandler(this.OnAnalysisResponse);
            this.tsHelper.Stopped += new TsHelperStoppedEventHandler(this.OnStopRequest);

            this.butOkCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.butOkCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            this.butOkCancel.Location = new Point(351, 81);
            this.butOkCancel.Name = "butOkCancel";
            this.butOkCancel.Size = new Size(97, 23);
            this.butOkCancel.TabIndex = 0;
            this.butOkCancel.Text = "Отмена";
            this.butOkCancel.Click += new EventHandler(this.butOkCancel_Click);

            this.listBoxLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listBoxLog.Location = new Point(12, 12);
            this.listBoxLog.Name = "listBoxLog";
            this.listBoxLog.Size = new Size(436, 63);
            this.listBoxLog.TabIndex = 1;

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(460, 116);
            this.Controls.Add(this.listBoxLog);
            this.Controls.Add(this.butOkCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((Icon)(resources.GetObject("VspFormAssvChangeAdress.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFormAssvChangeAdress";
            this.Text = "Смена адреса сервера в адаптере АССВ-030";
            ((System.ComponentModel.ISupportInitialize)(this.listBoxLog)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
