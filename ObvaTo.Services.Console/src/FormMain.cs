/*
 * Builds a fixed-size window with one group box per service description, each holding a status
 * picture and a start/stop button, and keeps a link object per service that ties those controls to
 * its own task invoker. Status queries and start/stop calls run as tasks on that invoker. Their
 * completion is posted back to the form through BeginInvoke and handled by TaskComplete.
 * TaskComplete either repaints the group from the queried status or, after a control action, shows
 * any error and queries again. A timer started after data load repeats the query every three
 * seconds, and closing the form stops the timer and disposes every invoker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ServiceProcess;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Forms;

namespace ObvaTo.Services.Console
{
    /// <summary>
    /// Главное окно консоли (в репозитории его не было): по группе на каждую службу из ServiceControl.ServiceDescriptions
    /// с изображением состояния и кнопкой запуска/остановки; состояние опрашивается раз в несколько секунд. Меню: настройки, выход.
    /// </summary>
    public class FormMain : VspForm
    {
        /// <summary>
        /// Links are added in the same order as ServiceControl.ServiceDescriptions, and
        /// TaskComplete relies on that order to find a link's display name by its index.
        /// </summary>
        private readonly List<ServiceControlLink> links = new List<ServiceControlLink>();
        private readonly Timer timerStatus = new Timer { Interval = 3000 };

        /// <summary>
        /// Окно скрыто (консоль работает без окна на панели задач).
        /// </summary>
        internal bool IsHidden => !Visible;

        internal IReadOnlyList<ServiceControlLink> Links => links;

        public FormMain()
        {
            Text = VspFormManager.AppCaptionName;
            // Height grows by 70 per service, matching the group step below; for example, three
            // services give a client height of 80 + 210 = 290.
            ClientSize = new Size(420, 80 + 70 * ServiceControl.ServiceDescriptions.Count);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;

            var menu = new MenuStrip();
            menu.Items.Add(new ToolStripMenuItem("Настройки", Properties.Resources.Common_Settings, (s, e) => VspFormManager.OpenForm<FormSettings>(this, VspFormShowTypeEnum.Dialog)));
            menu.Items.Add(new ToolStripMenuItem("Выход", Properties.Resources.Common_Exit, (s, e) => Close()));
            MainMenuStrip = menu;

            int top = menu.Height + 8;
            foreach (var description in ServiceControl.ServiceDescriptions)
            {
                var group = new GroupControl { Text = description.DisplayName, Location = new Point(8, top), Size = new Size(404, 62) };
                var image = new PictureEdit { Location = new Point(10, 22), Size = new Size(32, 32) };
                // The button stays disabled and shows "..." until the first status result arrives.
                var button = new DropDownButton { Location = new Point(284, 26), Size = new Size(110, 24), Enabled = false, Text = "..." };
                group.Controls.Add(image);
                group.Controls.Add(button);
                Controls.Add(group);
                top += 70;

                var link = new ServiceControlLink(description.Type, description.Name, group, image, button) { TaskInvoker = new VspTaskInvoker() };
                // Completion is posted with BeginInvoke, so TaskComplete runs on the form's thread
                // and may touch controls.
                link.TaskInvoker.CompleteTask += (s, e) => BeginInvoke(new Action(() => TaskComplete(e.Task)));
                button.Click += (s, e) => ControlService(link);
                links.Add(link);
            }
            Controls.Add(menu);

            timerStatus.Tick += (s, e) => RefreshStatus();
        }

        protected override void OnLoadData()
        {
            RefreshStatus();
            // The first query is queued before the timer starts, so status appears without waiting
            // three seconds.
            timerStatus.Start();
        }

        /// <summary>
        /// Запросить состояние каждой службы (в потоке её TaskInvoker).
        /// </summary>
        internal void RefreshStatus()
        {
            foreach (var link in links)
                link.TaskInvoker.Add(new VspTask(new Func<string, ServiceControllerStatus?>(ServiceControl.GetServiceStatus), link.ServiceName) { UserState = link });
        }

        /// <summary>
        /// Запустить остановленную службу или остановить работающую.
        /// </summary>
        private void ControlService(ServiceControlLink link)
        {
            // Focus is recorded before the button is disabled so it can be put back once the
            // action finishes. Any last status other than Running, including null, asks for a
            // start.
            var task = new ServiceControlTask
            {
                ServiceControlLink = link,
                ReturnFocus = link.Button.Focused,
                StatusToSet = link.LastServiceStatus == ServiceControllerStatus.Running ? ServiceControllerStatus.Stopped : ServiceControllerStatus.Running
            };
            link.Button.Enabled = false;
            // The button stays disabled until the status refresh queued on completion enables it
            // again.
            link.TaskInvoker.Add(new VspTask(new Action<ServiceControlTask>(SetServiceStatus), task) { UserState = task });
        }

        private static void SetServiceStatus(ServiceControlTask task)
        {
            // A start is issued only when GetService returns a controller; with null nothing
            // happens and no error is raised.
            if (task.StatusToSet == ServiceControllerStatus.Stopped)
                ServiceControl.StopService(task.ServiceControlLink.ServiceName);
            else
                ServiceControl.GetService(task.ServiceControlLink.ServiceName)?.Start();
        }

        private void TaskComplete(VspTask task)
        {
            // Completions that arrive after the form is disposed are dropped.
            if (IsDisposed) return;
            // Control tasks carry a ServiceControlTask as UserState, while status queries carry
            // the link itself; this is how the two kinds are told apart.
            if (task.UserState is ServiceControlTask controlTask)
            {
                if (task.Error != null)
                    XtraMessageBox.Show(this, task.Error.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                RefreshStatus();
                if (controlTask.ReturnFocus) controlTask.ServiceControlLink.Button.Focus();
                return;
            }

            var link = (ServiceControlLink)task.UserState;
            // A failed query is treated like a missing service (null), but the error text is kept
            // in the tooltip below.
            link.LastServiceStatus = task.Error == null ? (ServiceControllerStatus?)task.Result : null;
            switch (link.LastServiceStatus)
            {
                case ServiceControllerStatus.Running:
                    link.ToolTip = "Служба работает";
                    link.ButtonText = "Остановить";
                    link.ButtonEnabled = true;
                    link.Image = StatusImage(VspFormCommonHelper.ColorSuccess);
                    break;
                case ServiceControllerStatus.Stopped:
                    link.ToolTip = "Служба остановлена";
                    link.ButtonText = "Запустить";
                    link.ButtonEnabled = true;
                    link.Image = StatusImage(VspFormCommonHelper.ColorDanger);
                    break;
                case null:
                    link.ToolTip = task.Error != null ? "Нет сведений о службе: " + task.Error.Message : "Служба не установлена";
                    link.ButtonText = "Запустить";
                    link.ButtonEnabled = false;
                    link.Image = StatusImage(SystemColors.GrayText);
                    break;
                // Any other status, such as a pending start or stop, disables the button until a
                // later refresh shows Running or Stopped.
                default:
                    link.ToolTip = "Служба запускается или останавливается";
                    link.ButtonText = "...";
                    link.ButtonEnabled = false;
                    link.Image = StatusImage(VspFormCommonHelper.ColorWarning);
                    break;
            }
            link.Button.Text = link.ButtonText;
            link.Button.Enabled = link.ButtonEnabled;
            link.ImageEdit.Image = link.Image;
            // The group caption joins the display name and the status text, for example "Name:
            // Служба работает".
            link.GroupControl.Text = ServiceControl.ServiceDescriptions[links.IndexOf(link)].DisplayName + ": " + link.ToolTip;
        }

        private static Image StatusImage(Color color)
        {
            // Each call draws a fresh 24x24 bitmap with a 20-pixel circle inset by 2 pixels.
            var bitmap = new Bitmap(24, 24);
            using (var g = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(color))
                g.FillEllipse(brush, 2, 2, 20, 20);
            return bitmap;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The timer is stopped first so that no new queries are added to invokers that are
            // being disposed.
            timerStatus.Stop();
            foreach (var link in links)
                link.TaskInvoker.Dispose();
            base.OnFormClosed(e);
        }
    }
}
