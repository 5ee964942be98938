/*
 * Shows the program's About window: the product name, the version line, and the current license
 * state, which is loaded from a service in the background. Each load or removal records its kind
 * in work.Type and starts worker. worker_Work then reads the license system node and token in a
 * database session and calls that node's transport service. worker_Complete reads work.Type again
 * to choose how to handle e.Result. UpdateLicense rebuilds the extra license lines and resizes the
 * form against the height recorded in OnLoadData.
 */
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Services.Remote;
using ObvaTo.Services.Remote.Spl;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Окно "О программе"
    /// </summary>
    public partial class VspFormAbout : VspForm
    {
        /// <summary>
        /// Read by both worker_Work and worker_Complete, so Type must be set before each
        /// worker.Run.
        /// </summary>
        private VspFormAboutWork work = new();
        /// <summary>
        /// Form height before any license lines were added. UpdateLicense sizes the form from this
        /// value rather than the current height, so repeated reloads do not keep growing it.
        /// </summary>
        private int startClientSizeHeight = 0;
        /// <summary>
        /// Last loaded license, or null. It decides the state text and whether removal is allowed.
        /// </summary>
        private VspLicense license = null;

        /// <summary>
        /// Конструктор
        /// </summary>
        public VspFormAbout()
          : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Загрузка и обновление данных на экране
        /// </summary>
        protected override void OnLoadData()
        {
            // Example: a baseline of 250 with three extra lines gives a target height of 322. A
            // later reload with one line gives 274, so the form shrinks by 48.
            startClientSizeHeight = ClientSize.Height;

            labVersion.Text = @$"Версия продукта: {VspCommonHelper.GetVersionText(VspGlobal.ProductVersion, 2)} (версия базы данных: {VspCommonHelper.GetVersionText(VspGlobal.DatabaseVersion, 2)}, версия платформы: {(VspGlobal.IsNet5OrGreater ? "NET5" : "NET472")} {(Environment.Is64BitProcess ? "x64" : "x86")})";
            labAppName.Text = VspFormManager.AppCaptionName;
            labLicenseState.Visible = false;

            // Keeps the buttons disabled until the first load started from OnFormLoaded completes.
            UpdateButtons(false);
        }

        /// <summary>
        /// Форма отображена и готова к показу пользователю
        /// </summary>
        protected override void OnFormLoaded()
        {
            // Starts the license load as soon as the form is shown, by the same path the refresh
            // button uses.
            butGetLicense_Click(this, EventArgs.Empty);
            ButOK.Select();
        }

        private void VspFormAbout_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops a load or removal still running when the window closes.
            if (worker.IsWork)
                worker.Abort(true);
        }

        private void ButOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private bool IsAllowReadLicenseApp()
        {
            return (VspGlobal.ApplicationType != VspApplicationEnum.Setup && VspGlobal.ApplicationType != VspApplicationEnum.MailClient && VspGlobal.ApplicationType != VspApplicationEnum.Updater);
        }

        private bool IsModerator()
        {
            // A null client or null rights count as no right.
            return IsAllowReadLicenseApp() && (VspGlobal.ApplicationType == VspApplicationEnum.Drivers || (VspClient.Default?.UserRights?.Allow(UserRightEnum.UserManagement) ?? false));
        }

        private void butSetLicense_Click(object sender, EventArgs e)
        {
            if (IsModerator())
            {
                // The license is reloaded only when the wizard returns ErrorEnum.Ok. Any other
                // return, or a non-ErrorEnum one, leaves the display as it is.
                if (VspFormManager.OpenForm<VspFormLicenseWizard>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default) is ErrorEnum err)
                    if (err == ErrorEnum.Ok)
                        butGetLicense_Click(this, EventArgs.Empty);
            }
        }

        private void butRemoveLicense_Click(object sender, EventArgs e)
        {
            if (IsModerator() && XtraMessageBox.Show(this, @"Вы действительно хотите удалить действующую лицензию?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // The buttons stay disabled until worker_Complete re-enables them or starts a
                // reload.
                UpdateButtons(false);
                work.Type = VspFormAboutWorkTypeEnum.RemoveLicense;
                worker.Run();
            }
        }

        private void butGetLicense_Click(object sender, EventArgs e)
        {
            UpdateButtons(false);
            work.Type = VspFormAboutWorkTypeEnum.GetLicense;
            worker.Run();
        }

        private void UpdateButtons(bool enabled)
        {
            // For anyone else all three buttons are hidden, so the only load they get is the one
            // from OnFormLoaded.
            if (IsModerator())
            {
                butGetLicense.Enabled = butSetLicense.Enabled = enabled;
                // Removal is offered only for a license stored as ServicePrivate. It stays
                // disabled while license is null.
                butRemoveLicense.Enabled = (enabled && license?.StoreType == LicenseStorageTypeEnum.ServicePrivate);
                butGetLicense.Visible = butSetLicense.Visible = butRemoveLicense.Visible = true;
            }
            else
                butGetLicense.Visible = butSetLicense.Visible = butRemoveLicense.Visible = false;
        }

        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Any exception ends the work without setting e.Result. worker_Complete then shows the
            // fallback license text, or treats a removal as ErrorEnum.Error.
            try
            {
                if (work.Type == VspFormAboutWorkTypeEnum.GetLicense || work.Type == VspFormAboutWorkTypeEnum.RemoveLicense)
                {
                    // Drivers always passes IsModerator, so in effect this rejects every
                    // non-moderator, giving an application-specific or a rights message.
                    if (VspGlobal.ApplicationType != VspApplicationEnum.Drivers && !IsModerator())
                    {
                        if (VspGlobal.ApplicationType == VspApplicationEnum.Setup || VspGlobal.ApplicationType == VspApplicationEnum.MailClient || VspGlobal.ApplicationType == VspApplicationEnum.Updater)
                            e.Result = VspLicense.MakeError(null, @"Просмотр сведений о лицензии невозможен из данного приложения.");
                        else
                            e.Result = VspLicense.MakeError(null, @"Просмотр сведений о лицензии невозможен. Недостаточно прав доступа.");
                        return;
                    }

                    SystemNodeDef licenseSystemNode = null;
                    string token = null;
                    // Reads the node and the token in one session. The lambda returns null only to
                    // fit the delegate's return type.
                    ServiceHelper.DoInSession(dbSession =>
                    {
                        licenseSystemNode = CommonProperties.GetLicenseSystemNode(dbSession);
                        token = VspLicense.LoadToken(dbSession);
                        return null as object;
                    });

                    // Without a node or token, no service call is made and e.Result is left unset.
                    if (licenseSystemNode is null || token.IsNullOrWhiteSpace())
                        return;

                    if (work.Type == VspFormAboutWorkTypeEnum.GetLicense)
                    {
                        // The cancellation token is passed on so that Abort can stop a pending
                        // service call.
                        e.Result = ServiceHelper.DoInClient(licenseSystemNode, VspMessageEndPointTypeEnum.TransportService, e.CancellationToken, (client, endPointSender, endPointRecipient, cancellationToken) =>
                        {
                            return VspLicense.LoadFromService(client, endPointSender, endPointRecipient, token, cancellationToken);
                        });
                    }
                    else if (work.Type == VspFormAboutWorkTypeEnum.RemoveLicense)
                    {
                        e.Result = ServiceHelper.DoInClient(licenseSystemNode, VspMessageEndPointTypeEnum.TransportService, e.CancellationToken, (client, endPointSender, endPointRecipient, cancellationToken) =>
                        {
                            return RemoveLicense(client, endPointSender, endPointRecipient, cancellationToken);
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Выполнить операцию выполнения удаления действующей лицензии
        /// </summary>
        /// <param name="client">Клиент для обращения к сервису</param>
        /// <param name="endPointSender">Источник запроса</param>
        /// <param name="endPointRecipient">Получатель запроса</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Результат выполнения</returns>
        private ErrorEnum RemoveLicense(IVspService client, VspMessageEndPoint endPointSender, VspMessageEndPoint endPointRecipient, CancellationToken cancellationToken)
        {
            // Builds a gRPC request from the supplied sender to the recipient.
            var request = new VspGrpcRequest();
            request.SetSender(endPointSender);
            request.SetRecipient(endPointRecipient);

            // Callbacks are turned off, and the request carries an empty removal content.
            request.AllowCallback = false;

            var contentData = new TsLicenseRemoveRequestContent() { };
            request.SetData(contentData);

            var response = client.Request(request, cancellationToken);
            // Only the Error field of the response is returned to the caller.
            var responseData = response.GetData<VspContentResponse>();

            return responseData.Error;
        }

        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // A cancelled run changes nothing, including the disabled buttons.
            if (!e.IsCanceled)
            {
                if (work.Type == VspFormAboutWorkTypeEnum.GetLicense)
                {
                    // Any result that is not a VspLicense, including an unset one, becomes null
                    // and shows the fallback text.
                    license = e.Result as VspLicense;
                    UpdateLicense();
                    UpdateButtons(true);
                }
                else if (work.Type == VspFormAboutWorkTypeEnum.RemoveLicense)
                {
                    // A result that is not an ErrorEnum is reported as ErrorEnum.Error.
                    var result = e.Result is ErrorEnum err ? err : ErrorEnum.Error;
                    switch (result)
                    {
                        case ErrorEnum.Ok:
                            XtraMessageBox.Show(this, @"Операция выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // Queues a reload rather than calling it directly. The reload's own
                            // completion re-enables the buttons.
                            BeginInvoke(new EventHandler(butGetLicense_Click), this, EventArgs.Empty);
                            break;
                        default:
                            XtraMessageBox.Show(this, VspCommonHelper.GetDescription(result), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            UpdateButtons(true);
                            break;
                    }
                }
            }
        }

        private void UpdateLicense()
        {
            // Removes labels left by the previous load but keeps labLicenseState. The ToArray
            // snapshot lets controls be removed while iterating.
            foreach (var ctrl in groupLicense.Controls.OfType<LabelControl>().Where(c => c != labLicenseState).ToArray())
            {
                groupLicense.Controls.Remove(ctrl);
                ctrl.Dispose();
            }

            labLicenseState.Text = license is not null ? license.StateMessage : @"Не удалось собрать информацию о лицензии";
            labLicenseState.Visible = true;

            var top = labLicenseState.Top;

            if (license?.StateAddLines?.Count > 0)
            {
                foreach (var text in license.StateAddLines)
                {
                    var lab = new LabelControl();
                    lab.Text = text;
                    // Each line sits 24 pixels below the previous one, so three lines leave top 72
                    // below labLicenseState.
                    lab.Location = new Point(labLicenseState.Left, top += 24);

                    // Warning lines are bold only while the license is not Active.
                    if (text.StartsWith(@"Внимание: ") && license.State != VspLicenseStateEnum.Active)
                        lab.Font = new Font(lab.Font, FontStyle.Bold);

                    groupLicense.Controls.Add(lab);
                }
            }

            // Equals 24 times the number of added lines, or zero when there are none.
            var height = top - labLicenseState.Top;
            var changeHeight = startClientSizeHeight + height - ClientSize.Height;

            if (changeHeight != 0)
            {
                var screen = Screen.FromHandle(Handle);
                // Example: a growth of 48 with Top at 300 and the screen starting at 0 moves the
                // form to 276. It never moves above the screen top, and it only moves while the
                // form is below it.
                if (screen is not null && screen.Bounds.Y < Top && 0 < height)
                    Location = new Point(Location.X, Math.Max(screen.Bounds.Y, Top - height / 2));

                // The height grows or shrinks by the difference, so it ends at the baseline plus
                // the height of the lines.
                ClientSize = new Size(ClientSize.Width, ClientSize.Height + changeHeight);
            }
        }
    }
}
