/*
 * Runs a data poll for one piece of equipment as a modal progress dialog that closes itself when
 * the poll ends. OnLoadData checks the DeviceCommands right, opens a session and takes a DbEquip
 * (cloned into that session) and an optional DsPollDataRequestTask from Params. The Shown handler
 * then builds one DsHelperTask per system node and starts dsHelper. The handlers for the helper's
 * events are marshalled to the UI thread and update the status text and progress bar. When the
 * poll stops they report any error and store the result in Params.Result. Closing while the helper
 * runs asks for confirmation and stops the helper with TaskCanceled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Xml.Serialization;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.Properties;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SpData;

namespace ObvaTo.Forms
{
    public class VspFormPollData : VspDataForm
    {
        /// <summary>
        /// Confirmation dialog shown while a poll is running; it is non-null only while open, and
        /// CloseCancelForm is where it is closed, disposed and cleared.
        /// </summary>
        private VspFormCancel formCancel;
        /// <summary>
        /// Set when the user confirms closing or when dsHelper_Stopped has handled the end of the
        /// poll; FormClosing then lets the close go ahead and a later stop event does nothing.
        /// </summary>
        bool needClose;
        private ObvaTo.Data.SpDef.DbEquip Equip;
        /// <summary>
        /// Optional task taken from Params; when present it is attached to the helper task under
        /// the key "task".
        /// </summary>
        private ObvaTo.Services.DsPollDataRequestTask PollDataRequestTask;
        /// <summary>
        /// Last result reported by a poll response; null until a response carries Ok or an error
        /// code, and once set it takes precedence over the task's own result in dsHelper_Stopped.
        /// </summary>
        private ObvaTo.Data.ErrorEnum? PollDataResult;

        private System.ComponentModel.IContainer components;
        private VspProgressBar progressBar;
        public DevExpress.XtraEditors.LabelControl StatusText;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private ObvaTo.Services.DsHelper dsHelper;

        /// <summary>
        /// Инициализация нового экземпляра класса VspFormPollData
        /// </summary>
        public VspFormPollData() : base()
		{
			InitializeComponent();

			this.StatusText.Text = "";
		}

        /// <summary>
        /// Closes, disposes and clears the confirmation dialog if it is open and brings this form
        /// back to the front; a second call does nothing because the field is then null.
        /// </summary>
        private void CloseCancelForm()
        {
            if (this.formCancel != null)
            {
                this.formCancel.Close();
                this.formCancel.Dispose();
                this.formCancel = null;

                // Выводим окно на передний план
                this.Activate();
            }
        }

        private void VspFormPollData_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close with reason None or UserClosing while the helper is still running needs
            // confirmation; any other close, or one after the poll has stopped, goes ahead
            // unchanged.
            if ((e.CloseReason == CloseReason.None) || (e.CloseReason == CloseReason.UserClosing))
            {
                // Пользователь закрывает форму

                // Произвольное закрытие формы: крестиком, ALT+F4
                // Предполагаем, что Esc игнорируется из-за наличия кнопки отмены с соответствующим CancelResult
                if (this.dsHelper.IsRunning)
                {
                    DialogResult? res = null;
                    try
                    {
                        // If the poll stops while this dialog is open, dsHelper_Stopped closes it
                        // through CloseCancelForm, ShowDialog returns, and the finally below finds
                        // the field already null.
                        this.formCancel = new VspFormCancel();
                        res = this.formCancel.ShowDialog(this);
                    }
                    finally
                    {
                        // Закрываем окно ожидания, если открыто
                        this.CloseCancelForm();
                    }

                    if ((res.HasValue) && (res.Value == DialogResult.Yes))
                    {
                        this.needClose = true;
                    }

                    // needClose may already be true from dsHelper_Stopped, in which case the close
                    // is allowed whatever the dialog returned.
                    e.Cancel = !this.needClose;
                }
            }
        }

        private void VspFormFindEquip_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing while the poll still runs stops it with TaskCanceled, which dsHelper_Stopped
            // does not show as an error.
            if (this.dsHelper.IsRunning)
            {
                // При закрытии if (this.DialogResult == DialogResult.Cancel) - это верно
                // Отменяем действие
                this.dsHelper.Stop(ObvaTo.Data.ErrorEnum.TaskCanceled);
            }
        }

        protected override void OnLoadData()
        {
            // Проверяем права
            VspClient.Default.UserRights.ThrowExceptionIfDeny(ObvaTo.Data.UserRightEnum.DeviceCommands);

            // The session must exist before the loop, since each DbEquip parameter is cloned into
            // it.
            this.Session = VspClient.Default.CreateUnitOfWork(true);

            // Принимаем параметры
            foreach (object param in Params.Objects.Where(obj => obj != null))
            {
                // Null parameters are skipped; if several DbEquip or task parameters are given,
                // the last of each wins.
                ObvaTo.Data.SpDef.DbEquip equip = param as ObvaTo.Data.SpDef.DbEquip;
                if (equip != null)
                {
                    // Клонируем оригинал в свою сессию
                    this.Equip = ObvaTo.Data.VspDataHelper.CloneObject<ObvaTo.Data.SpDef.DbEquip>(this.Session, equip);
                }
                else
                {
                    ObvaTo.Services.DsPollDataRequestTask task = param as ObvaTo.Services.DsPollDataRequestTask;
                    if (task != null)
                    {
                        this.PollDataRequestTask = task;
                    }
                }
            }

            if (this.Equip == null)
            {
                // Without a DbEquip among the parameters, the load ends with an exception before
                // any poll can start.
                throw new System.NullReferenceException("Equip");
            }

            this.StatusText.Text = "Запуск сбора данных с прибора \"" + this.Equip.FullName + "\"...";

            this.IsDataLoaded = true;
        }

        private void VspFormPollData_Shown(object sender, EventArgs e)
        {
            // Форма выведена на передний план, запускаем сбор данных

            if (this.Equip != null)
            {
                // Only one piece of equipment is polled, so the grouping yields one group and one
                // helper task; the request map is keyed by system node id, with a list of tasks
                // for each node.
                List<ObvaTo.Data.SpDef.DbEquip> equips = new List<DbEquip>();
                equips.Add(this.Equip);

                // Делим запрос по узлам
                Dictionary<int, List<ObvaTo.Services.DsHelperTask>> request = new Dictionary<int, List<ObvaTo.Services.DsHelperTask>>();
                foreach (var group in equips.GroupBy(c => c.GroupConnectionId.SystemNodeId.Id))
                {
                    DsHelperTask task = new DsHelperTask();
                    task.SystemNodeId = group.Key;
                    task.Type = DsHelperTaskTypeEnum.PollData;
                    task.ProcessStyle |= RequestProcessStyleEnum.RecievingOnly;
                    task.Equips.AddRange(group.ToList());
                    if (this.PollDataRequestTask != null)
                    {
                        task.Objects.Add("task", this.PollDataRequestTask);
                    }

                    request.Add(group.Key, new List<ObvaTo.Services.DsHelperTask>() { task });
                }

                // Запускаем запрос
                this.dsHelper.Start(request);
            }
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Закрываем окно
            this.Close();
        }

        private void dsHelper_Started(object sender, DsHelperStartedEventArgs args)
        {
            // Helper events may arrive off the UI thread; BeginInvoke re-queues the same handler
            // on the form's thread without blocking the caller.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DsHelperStartedEventHandler(dsHelper_Started), sender, args);
            }
            else
            {
                this.StatusText.Text = "Выполняется сбор данных с прибора \"" + this.Equip.FullName + "\"...";
            }
        }

        private void dsHelper_Stopped(object sender, DsHelperStoppedEventArgs args)
        {
            // Same UI-thread marshalling as in dsHelper_Started; on the UI thread the stop is
            // handled only once the helper reports it is no longer running.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DsHelperStoppedEventHandler(dsHelper_Stopped), sender, args);
            }
            else if (!this.dsHelper.IsRunning)
            {
                this.CloseCancelForm();

                if (!this.needClose)
                {
                    // Starts one below Ok. If no response set PollDataResult and the task did not
                    // fail, the value stays neither Ok nor an error, no message is shown, and
                    // Params.Result receives this value.
                    ObvaTo.Data.ErrorEnum error = ObvaTo.Data.ErrorEnum.Ok - 1;

                    // Завершен запрос
                    if (this.PollDataResult != null)
                    {
                        // Ошибка из ответа на запрос
                        error = this.PollDataResult.Value;
                    }
                    else if (args.Task.Result > ObvaTo.Data.ErrorEnum.Ok)
                    {
                        // Задание выполнено с ошибкой
                        error = args.Task.Result;
                    }

                    // Если не успешно, отображаем
                    if ((error > ObvaTo.Data.ErrorEnum.Ok) && (error != ObvaTo.Data.ErrorEnum.TaskCanceled))
                    {
                        XtraMessageBox.Show(this, ObvaTo.Services.ServiceHelper.GetErrorText(error), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    // Выполняем закрытие формы в обработчике события при завершении действия
                    this.Params.Result = error;
                    // needClose is set before Close so that FormClosing skips the confirmation and
                    // a repeated stop event is ignored.
                    this.needClose = true;
                    this.Close();
                }
            }
        }

        private void dsHelper_Response(object sender, DsHelperResponseEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DsHelperResponseEventHandler(dsHelper_Response), sender, args);
            }
            else
            {
                if (args.Response.Ident.Id == "Response:Ds\\PollData")
                {
                    // Ответ на запрос PollData

                    // Отображаем прогресс
                    DsPollDataResponseContent content = (DsPollDataResponseContent)args.Response;
                    foreach (var pollDataEquip in content.Equips)
                    {
                        // A result of Ok or any error fills the bar to 100 and records the result.
                        // Otherwise Percent is clamped to 0..100 (-5 gives 0, 150 gives 100, 42
                        // stays 42), and a missing Percent gives 0. With several equipment
                        // entries, the last one sets the bar.
                        int progressValue = 0;
                        if (pollDataEquip.Error == ObvaTo.Data.ErrorEnum.Ok)
                        {
                            this.PollDataResult = ObvaTo.Data.ErrorEnum.Ok;
                            progressValue = 100;
                        }
                        else if (pollDataEquip.Error > ObvaTo.Data.ErrorEnum.Ok)
                        {
                            this.PollDataResult = pollDataEquip.Error;
                            progressValue = 100;
                        }
                        else if (pollDataEquip.Percent != null)
                        {
                            if (pollDataEquip.Percent.Value < 0)
                            {
                                progressValue = 0;
                            }
                            else if (pollDataEquip.Percent.Value > 100)
                            {
                                progressValue = 100;
                            }
                            else
                            {
                                progressValue = pollDataEquip.Percent.Value;
                            }
                        }

                        this.progressBar.Value = progressValue;
                    }
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Besides the controls, it subscribes dsHelper's Request, Stopped and
        /// Response events and the form's FormClosing, FormClosed and Shown events to the handlers
        /// above, and makes butCancel the CancelButton so Esc uses it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormPollData));
            this.progressBar = new VspProgressBar();
            this.StatusText = new DevExpress.XtraEditors.LabelControl();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.dsHelper = new ObvaTo.Services.DsHelper(this.components);
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(12, 50);
            this.progressBar.Maximum = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(460, 23);
            this.progressBar.TabIndex = 1;
            // 
            // StatusText
            // 
            this.StatusText.Location = new System.Drawing.Point(12, 12);
            this.StatusText.Name = "StatusText";
            this.StatusText.Size = new System.Drawing.Size(63, 13);
            this.StatusText.TabIndex = 2;
            this.StatusText.Text = "labelControl1";
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.butCancel.Location = new System.Drawing.Point(354, 98);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(120, 25);
            this.butCancel.TabIndex = 6;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // dsHelper
            // 
            this.dsHelper.Request += new ObvaTo.Services.DsHelperStartedEventHandler(this.dsHelper_Started);
            this.dsHelper.Stopped += new ObvaTo.Services.DsHelperStoppedEventHandler(this.dsHelper_Stopped);
            this.dsHelper.Response += new ObvaTo.Services.DsHelperResponseEventHandler(this.dsHelper_Response);
            // 
            // VspFormPollData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(484, 132);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.StatusText);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormPollData.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFormPollData";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Сбор и рассылка данных";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormPollData_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormFindEquip_FormClosed);
            this.Shown += new System.EventHandler(this.VspFormPollData_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
