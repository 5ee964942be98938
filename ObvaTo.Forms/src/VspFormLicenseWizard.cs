/*
 * Drives a license-activation wizard through one reusable job object and a background worker. The
 * first page validates the user's choice: a demo or commercial request, or a response file
 * received by email. NextStep fills the job and starts worker_Work, which queries the license
 * server for the machine id and, depending on the job type, builds an encrypted email request,
 * activates online, or reads a license file. Each confirmed license is passed to the license
 * server. worker_Complete then picks the next page or reports the error. While a job runs, the
 * page's controls and navigation are locked and a progress panel is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Remote.Spl;
using DevExpress.Xpo;
using System.IO;
using Newtonsoft.Json;

namespace ObvaTo.Forms
{
    public partial class VspFormLicenseWizard : VspForm
    {
        /// <summary>
        /// Confirmation dialog shown when the user tries to close the form during a job. It is held
        /// in a field so that worker_Complete can close it if the job ends while the dialog is
        /// still open.
        /// </summary>
        private VspFormCancel formCancel;

        /// <summary>
        /// Set once the user confirms closing during a running job. After that, FormClosing lets
        /// the close go ahead and worker_Complete shows no result messages.
        /// </summary>
        private bool needClose;

        /// <summary>
        /// The job description shared by all steps. The GetMachineId run stores MachineId,
        /// LicenseSystemNode and LicenseFile here, and the later RequestOnline or RequestEmail run
        /// reads them back. This is why the first page must finish successfully before the
        /// activation-type page can do anything.
        /// </summary>
        private VspFormLicenseWizardWork work = new VspFormLicenseWizardWork();
        /// <summary>
        /// Holds, for each page, the controls that PageDisable switched off, so that PageEnable
        /// turns back on only those controls.
        /// </summary>
        private Dictionary<DevExpress.XtraWizard.BaseWizardPage, Control[]> disabledControls = new Dictionary<DevExpress.XtraWizard.BaseWizardPage, Control[]>();

        public VspFormLicenseWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the default options (request, demo, Internet) and runs the enable logic once by
        /// hand, so the field states match the checks before the user clicks anything.
        /// </summary>
        protected override void OnLoadData()
        {
            checkRequest.Checked = true;
            checkRequestDemo.Checked = true;
            checkActiveInternet.Checked = true;
            pageLicenseTypeCheckEdit_CheckedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes and disposes the cancel dialog, then returns focus to the wizard. The null check
        /// makes a second call harmless. This matters because both the finally block in FormClosing
        /// and worker_Complete can call it for the same dialog.
        /// </summary>
        private void CloseCancelForm()
        {
            if (formCancel != null)
            {
                formCancel.Close();
                formCancel.Dispose();
                formCancel = null;
                // Returns focus to the wizard form once the modal confirmation dialog has gone.
                Activate();
            }
        }

        private void VspFormLicenseWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only closes started by the user or without a stated reason ask for confirmation.
            // Other close reasons proceed without a prompt.
            if (e.CloseReason == CloseReason.None || e.CloseReason == CloseReason.UserClosing)
            {
                if (worker.IsWork)
                {
                    DialogResult? r = null;
                    // If worker_Complete closes the dialog first, ShowDialog returns without Yes.
                    // In that case needClose stays false and this close attempt is cancelled.
                    try { formCancel = new VspFormCancel(); r = formCancel.ShowDialog(this); } finally { CloseCancelForm(); }
                    if (r.HasValue && r.Value == DialogResult.Yes) needClose = true;

                    e.Cancel = !needClose;
                }
            }
        }

        private void VspFormLicenseWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops a job still running after a confirmed close, so it does not keep working for a
            // form that is gone.
            if (worker.IsWork)
                worker.Abort(true);
        }

        protected override void OnUpdateSkin()
        {
            // Reapplies the success color to the completion message each time OnUpdateSkin runs.
            labelAsdvFileName.ForeColor = VspFormCommonHelper.ColorSuccess;
        }

        /// <summary>
        /// Sets wizard.Text to the title of the nearest visible page before the new one, or leaves
        /// it empty when the page forbids going back. Page order is license type, activation type,
        /// email, complete. For example, selecting the email page puts "Способ активации" in the
        /// text. Selecting the completion page (AllowBack false) clears it.
        /// </summary>
        private void wizard_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {
            string leftText = string.Empty;
            if (e.Page.AllowBack)
            {
                int index = wizard.Pages.IndexOf(e.Page);
                if (index != -1)
                {
                    for (int i = index - 1; i >= 0; i--)
                    {
                        if (wizard.Pages[i].Visible)
                        {
                            leftText = wizard.Pages[i].Text;
                            break;
                        }
                    }
                }
            }
            wizard.Text = leftText;
        }

        /// <summary>
        /// Disables only the controls that are currently enabled and match the predicate, and
        /// remembers them. Controls already disabled by the check-box logic therefore stay disabled
        /// afterwards. All wizard navigation for the page is turned off as well.
        /// </summary>
        private void PageDisable(DevExpress.XtraWizard.BaseWizardPage page, Func<Control, bool> predicate)
        {
            var controls = page.Controls.Cast<Control>().Where(c => c.Enabled).Where(predicate).ToArray();
            controls.ForEach(c => c.Enabled = false);

            disabledControls[page] = controls;

            page.AllowNext = page.AllowFinish = page.AllowBack = false;
        }

        /// <summary>
        /// Undoes PageDisable for the page. It turns Next, Finish and Back back on even if the page
        /// had them off before.
        /// </summary>
        private void PageEnable(DevExpress.XtraWizard.BaseWizardPage page)
        {
            if (disabledControls.TryGetValue(page, out Control[] controls))
            {
                controls.ForEach(c => c.Enabled = true);

                disabledControls.Remove(page);
            }

            page.AllowNext = page.AllowFinish = page.AllowBack = true;
        }

        private void SetProgressPanelDescription(DevExpress.XtraWizard.BaseWizardPage page, string description)
        {
            // Each page is expected to hold at most one ProgressPanel. A page without one, or a
            // null page, is silently ignored.
            var ppb = page?.Controls.OfType<DevExpress.XtraWaitForm.ProgressPanel>().FirstOrDefault();
            if (ppb != null)
                ppb.Description = description;
        }

        private void SetProgressPanelVisible(DevExpress.XtraWizard.BaseWizardPage page, bool visible)
        {
            var ppb = page?.Controls.OfType<DevExpress.XtraWaitForm.ProgressPanel>().FirstOrDefault();
            if (ppb != null)
            {
                if (visible)
                {
                    // Centers the panel over the whole wizard. The point is taken in form
                    // coordinates, then converted to screen and back into page coordinates. With
                    // the designer sizes (wizard 698×501, panel 240×50), the point is (229, 225)
                    // in form coordinates.
                    ppb.Location = page.PointToClient(PointToScreen(new Point((wizard.Width - ppb.Width) / 2, (wizard.Height - ppb.Height) / 2)));
                    // The panel itself is excluded so that it stays enabled while everything else
                    // on the page is locked.
                    PageDisable(page, c => c != ppb);
                    ppb.BringToFront();
                    ppb.Visible = true;
                }
                else
                {
                    ppb.Visible = false;
                    PageEnable(page);
                }
            }
        }

        private void wizard_NextClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
        {
            // Setting Handled stops the wizard from advancing by itself. The page changes only in
            // worker_Complete once the background job succeeds, or not at all if validation fails.
            e.Handled = true;

            NextStep(e.Page);
        }

        private void wizard_FinishClick(object sender, CancelEventArgs e)
        {
            // Cancels the wizard's own finish handling and closes the form instead. That close
            // passes through FormClosing, including its check for a running job.
            e.Cancel = true;

            Close();
        }

        /// <summary>
        /// Returns true only when the user picks a file that exists. A cancelled dialog leaves the
        /// text box unchanged.
        /// </summary>
        private bool SelectActivateFilePath()
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK && File.Exists(openFileDialog.FileName))
            {
                textActivateFile.Text = openFileDialog.FileName;
                return true;
            }
            return false;
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            SelectActivateFilePath();
        }

        /// <summary>
        /// Only the first page is checked here. Every other page passes. It returns false without a
        /// message when neither option in a radio group is checked.
        /// </summary>
        private bool ValidateData(DevExpress.XtraWizard.BaseWizardPage page)
        {
            if (page == pageLicenseType)
            {
                if (checkRequest.Checked)
                {
                    if (checkRequestDemo.Checked)
                    {
                        if (string.IsNullOrWhiteSpace(textLicenseeName.Text))
                        {
                            XtraMessageBox.Show(this, "Необходимо указать Ваше имя или наименование организации.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            textLicenseeName.Focus();
                            return false;
                        }
                        if (string.IsNullOrWhiteSpace(textLicenseeEmail.Text))
                        {
                            XtraMessageBox.Show(this, "Необходимо указать адрес электронной почты.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            textLicenseeEmail.Focus();
                            return false;
                        }
                        if (!textLicenseeEmail.Text.IsCorrectEmail())
                        {
                            XtraMessageBox.Show(this, "Адрес электронной почты указан неверно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            textLicenseeEmail.Focus();
                            return false;
                        }
                    }
                    else if (checkRequestCommercial.Checked)
                    {
                        if (string.IsNullOrWhiteSpace(textActivateCode.Text))
                        {
                            XtraMessageBox.Show(this, "Необходимо указать код активации.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            textActivateCode.Focus();
                            return false;
                        }
                        // The message shows the expected format. TryParseActivateCode returning
                        // null is taken as a malformed code, and the same parse is repeated in
                        // NextStep to store the value.
                        if (textActivateCode.Text.TryParseActivateCode() == null)
                        {
                            XtraMessageBox.Show(this, "Код активации указан некорректно. Формат должен быть следующего вида: XXXXXXXX-XXXXXXXX-XXXXXXXX-XXXXXXXX.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            textActivateCode.Focus();
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (checkResponse.Checked)
                {
                    // An empty path first opens the file dialog. The message appears only if the
                    // user then picks nothing usable.
                    if (string.IsNullOrWhiteSpace(textActivateFile.Text) && !SelectActivateFilePath())
                    {
                        XtraMessageBox.Show(this, "Необходимо указать путь к файлу активациии.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        textActivateFile.Focus();
                        return false;
                    }
                    // Covers a path typed by hand that does not exist.
                    if (!File.Exists(textActivateFile.Text))
                    {
                        XtraMessageBox.Show(this, "Указанный файл не найден.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        textActivateFile.Focus();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private void NextStep(DevExpress.XtraWizard.BaseWizardPage page)
        {
            if (!ValidateData(page)) return;

            if (page == pageLicenseType)
            {
                // Demo requests carry the name, email and phone. Commercial requests carry only
                // the parsed activation code, and the fields of the other kind are set to null.
                // The job first only collects the machine id.
                if (checkRequest.Checked && (checkRequestDemo.Checked || checkRequestCommercial.Checked))
                {
                    work.ActivateRequestType = checkRequestDemo.Checked ? ActivateRequestTypeEnum.Demo : ActivateRequestTypeEnum.Commercial;
                    work.LicenseeName = checkRequestDemo.Checked ? textLicenseeName.Text : null;
                    work.LicenseeEmail = checkRequestDemo.Checked ? textLicenseeEmail.Text : null;
                    work.LicenseePhone = checkRequestDemo.Checked ? textLicenseePhone.Text : null;
                    work.ActivateCode = checkRequestCommercial.Checked ? textActivateCode.Text.TryParseActivateCode() : null;
                    work.Type = VspFormLicenseWizardWorkTypeEnum.GetMachineId;
                    SetProgressPanelDescription(page, "Запуск задачи...");
                    SetProgressPanelVisible(page, true);
                    worker.Run(work);
                }
                else if (checkResponse.Checked)
                {
                    // A response-file job sets only the path and type. It collects the machine id
                    // and finishes the activation in a single run.
                    work.LicenseFilePath = textActivateFile.Text;
                    work.Type = VspFormLicenseWizardWorkTypeEnum.RequestOffline;
                    SetProgressPanelDescription(page, "Запуск задачи...");
                    SetProgressPanelVisible(page, true);
                    worker.Run(work);
                }
            }
            else if (page == pageActivateType)
            {
                // This step reuses the MachineId and LicenseSystemNode left in work by the first
                // page's job.
                work.Type = checkActiveInternet.Checked ? VspFormLicenseWizardWorkTypeEnum.RequestOnline : VspFormLicenseWizardWorkTypeEnum.RequestEmail;
                SetProgressPanelDescription(page, "Запуск задачи...");
                SetProgressPanelVisible(page, true);
                worker.Run(work);
            }
        }

        /// <summary>
        /// Runs on the worker thread, so it reports progress through thread.SetProgress rather than
        /// touching controls. Failures are reported by throwing a UserException whose text is meant
        /// to be shown to the user. Success sets e.Result to an ErrorEnum, which worker_Complete
        /// interprets.
        /// </summary>
        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            VspFormLicenseWizardWork work = (VspFormLicenseWizardWork)e.Argument;
            Stream s = null;
            try
            {
                VspThread thread = (VspThread)sender;
                if (work.Type == VspFormLicenseWizardWorkTypeEnum.GetMachineId || work.Type == VspFormLicenseWizardWorkTypeEnum.RequestOffline)
                {
                    thread.SetProgress("Сбор сведений...");

                    // Cleared first so that a failed lookup cannot leave the id from an earlier
                    // run in the shared job.
                    work.MachineId = null;

                    SystemNodeDef licSystemNode = ServiceHelper.DoInSession(session =>
                    {
                        // The stored "License.File" property value is read in the same session
                        // that finds the license server node. It is sent along in the activation
                        // model.
                        work.LicenseFile = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "License.File")?.Value;

                        return CommonProperties.GetLicenseSystemNode(session);
                    });
                    if (licSystemNode == null) throw new UserException("Не удалось определить сервер лицензий.");

                    // The machine id is fetched from the license server node through its transport
                    // service endpoint.
                    work.MachineId = ServiceHelper.DoInClient(licSystemNode, VspMessageEndPointTypeEnum.TransportService, e.CancellationToken, (client, endPointSender, endPointRecipient, cancellationToken) =>
                    {
                        return VspMachineId.LoadFromService(client, endPointSender, endPointRecipient, e.CancellationToken);
                    });

                    if (work.MachineId == null) throw new UserException("Не удалось получить сведения об идентификаторе компьютера.");
                    // A machine id can come back with an error text instead of data. That text is
                    // shown to the user unchanged.
                    if (!string.IsNullOrWhiteSpace(work.MachineId.ErrorMessage)) throw new UserException(work.MachineId.ErrorMessage);

                    work.LicenseSystemNode = licSystemNode;

                    // Only the request types stop here. RequestOffline goes on to the activation
                    // block with the machine id it has just fetched.
                    if (work.Type == VspFormLicenseWizardWorkTypeEnum.GetMachineId)
                    {
                        e.Result = ErrorEnum.Ok;
                        return;
                    }
                }

                if (work.Type == VspFormLicenseWizardWorkTypeEnum.RequestEmail || work.Type == VspFormLicenseWizardWorkTypeEnum.RequestOnline || work.Type == VspFormLicenseWizardWorkTypeEnum.RequestOffline)
                {
                    thread.SetProgress("Формирование запроса активации...");

                    SpActivateRequestModel model = new SpActivateRequestModel()
                    {
                        Type = work.ActivateRequestType,
                        MachineId = work.MachineId.ToXml().ToString(),
                        LicenseeName = work.LicenseeName,
                        LicenseeEmail = work.LicenseeEmail,
                        LicenseePhone = work.LicenseePhone,
                        ActivateCode = work.ActivateCode,
                        LicenseFile = work.LicenseFile,
                    };

                    string licenseFileContent;

                    if (work.Type == VspFormLicenseWizardWorkTypeEnum.RequestEmail)
                    {
                        // For email, the request is the JSON of the model passed through
                        // CryptStringToStringUTF8. It is kept in work.ActivateRequest for
                        // worker_Complete to show, and nothing is sent to the license server.
                        work.ActivateRequest = JsonConvert.SerializeObject(model).CryptStringToStringUTF8();

                        e.Result = ErrorEnum.Ok;
                        return;
                    }
                    else if (work.Type == VspFormLicenseWizardWorkTypeEnum.RequestOnline)
                    {
                        thread.SetProgress("Активация...");

                        // Online activation passes 60_000 as the timeout argument and the worker's
                        // cancellation token. A null response, a non-empty ErrorMessage or an
                        // empty License each end the job with a different message.
                        SpActivateResponseModel response = SplHelper.ActivateLicense(model, 60_000, e.CancellationToken);
                        if (response == null) throw new UserException("Не удалось получить ответ от службы активации. Проверьте подключение к сети Интернет и повторите попытку позднее.");
                        if (!string.IsNullOrWhiteSpace(response.ErrorMessage))
                            throw new UserException("Не удалось активировать лицензию:" + Environment.NewLine + response.ErrorMessage);

                        if (string.IsNullOrWhiteSpace(response.License))
                            throw new UserException("Получен пустой ответ от службы активации. Обратитесь в службу технической поддержки Нордлайн.");

                        licenseFileContent = response.License;
                    }
                    else
                    {
                        try
                        {
                            // Any read failure is replaced with a single message, so the
                            // underlying exception text is not shown.
                            licenseFileContent = File.ReadAllText(work.LicenseFilePath, Encoding.UTF8);
                        }
                        catch
                        {
                            throw new UserException("Не удалось прочитать файл лицензии.");
                        }
                    }

                    // The license text is checked against the machine id before it is sent on. It
                    // must load, have storage type File2 and carry no StateMessage.
                    VspLicense license = VspLicense.LoadFromStoreFile(licenseFileContent, work.MachineId);

                    if (license == null || license.StoreType != LicenseStorageTypeEnum.File2 || !string.IsNullOrWhiteSpace(license.StateMessage)) throw new UserException("Не удалось прочитать сведения из файла лицензии.");

                    // The license text is sent to the license server's client endpoint with
                    // callbacks off. The ErrorEnum in its reply becomes the job result, so a
                    // rejected license comes back as a result code rather than an exception.
                    e.Result = ServiceHelper.DoInClient<ErrorEnum>(work.LicenseSystemNode, VspMessageEndPointTypeEnum.Client, e.CancellationToken, (client, endPointSender, endPointRecipient, cancellationToken) =>
                    {
                        TsLicenseActivateRequestContent content = new TsLicenseActivateRequestContent()
                        {
                            License = licenseFileContent,
                        };
                        VspGrpcRequest request = new VspGrpcRequest();
                        request.SetSender(endPointSender);
                        request.SetRecipient(endPointRecipient);
                        request.AllowCallback = false;
                        request.SetData(content);
                        return client.Request(request, cancellationToken).GetData<VspContentResponse>().Error;
                    });

                    return;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (s != null)
                {
                    s.Dispose();
                    s = null;
                }
            }
        }

        private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            string state = e.UserState as string;
            if (state != null)
            {
                // Progress text goes to the panel on the selected page. That is the page the job
                // started from, because its navigation was locked.
                SetProgressPanelDescription(wizard.SelectedPage, state);
            }
        }

        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // The panel is hidden and the page unlocked before anything else, so the user can
            // retry after an error.
            SetProgressPanelVisible(wizard.SelectedPage, false);
            CloseCancelForm();

            // A cancelled job, or one ending while the form is closing, produces no messages or
            // page changes.
            if (!e.IsCanceled && !needClose)
            {
                if (e.Error != null)
                {
                    XtraMessageBox.Show(this, e.Error.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // A result that is not an ErrorEnum is ignored.
                    if (e.Result is ErrorEnum error)
                    {
                        if (error == ErrorEnum.Ok)
                        {
                            if (work.Type == VspFormLicenseWizardWorkTypeEnum.GetMachineId)
                            {
                                wizard.SelectedPage = pageActivateType;
                            }
                            else if (work.Type == VspFormLicenseWizardWorkTypeEnum.RequestEmail)
                            {
                                List<string> memoLines = new List<string>();
                                memoLines.Add("---=== BEGIN OF ACTIVATION REQUEST (NORDLINE) ===---");
                                memoLines.Add(work.ActivateRequest);
                                memoLines.Add("---=== END OF ACTIVATION REQUEST (NORDLINE) ===---");
                                memoEmailActivateRequest.Lines = memoLines.ToArray();
                                wizard.SelectedPage = pageEmail;
                            }
                            else if (work.Type == VspFormLicenseWizardWorkTypeEnum.RequestOnline || work.Type == VspFormLicenseWizardWorkTypeEnum.RequestOffline)
                            {
                                // After a successful activation, the email page is hidden so that
                                // it cannot be reached. The completion page can no longer be
                                // cancelled, and Ok is recorded in Params.Result.
                                pageEmail.Visible = false;
                                pageComplete.AllowCancel = false;
                                Params.Result = ErrorEnum.Ok;

                                wizard.SelectedPage = pageComplete;
                            }
                        }
                        else if (error == ErrorEnum.SplWrongLicense || error == ErrorEnum.SplDeniedLicense)
                        {
                            // Wrong or denied licenses are expected outcomes and show their
                            // description as information. Other codes appear as errors in the form
                            // "Ошибка <code>: <description>".
                            XtraMessageBox.Show(this, error.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            XtraMessageBox.Show(this, string.Format("Ошибка {0}: {1}", (int)error, error.GetDescription()), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the first page's fields in step with the radio choices. A group's fields are
        /// enabled only when their option is both enabled and checked. For example, checking
        /// checkResponse clears checkRequest in radio group 0, which disables the demo and
        /// commercial options with all their fields and enables the file path, text box and browse
        /// button.
        /// </summary>
        private void pageLicenseTypeCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            checkRequestDemo.Enabled = checkRequest.Checked;
            labelDemo.Enabled = labelControl6.Enabled = labelControl7.Enabled = labelControl8.Enabled = textLicenseeName.Enabled = textLicenseeEmail.Enabled = textLicenseePhone.Enabled = checkRequestDemo.Enabled && checkRequestDemo.Checked;

            checkRequestCommercial.Enabled = checkRequest.Checked;
            labelCommercial.Enabled = labelControl2.Enabled = textActivateCode.Enabled = checkRequestCommercial.Enabled && checkRequestCommercial.Checked;

            // checkResponse.Enabled is not changed by the code shown, so here the file controls
            // follow only whether checkResponse is checked.
            labelControl4.Enabled = textActivateFile.Enabled = simpleButton1.Enabled = checkResponse.Enabled && checkResponse.Checked;
        }

        private void butEmailCopy_Click(object sender, EventArgs e)
        {
            try
            {
                // Clipboard.SetText can throw when the clipboard is in use by another process, so
                // the error is shown instead of being passed on.
                Clipboard.SetText(memoEmailActivateRequest.Text, TextDataFormat.UnicodeText);
                XtraMessageBox.Show(this, "Запрос активации успешно скопирован в буфер обмена.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(this, "Не удалось скопировать данные из-за следующей ошибки:" + Environment.NewLine + ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void butEmailSendRequest_Click(object sender, EventArgs e)
        {
            // The memo lines, including the begin and end markers, form the message body. Three
            // blank lines are added after them.
            var subBody = new List<string>(memoEmailActivateRequest.Lines);
            subBody.Add("");
            subBody.Add("");
            subBody.Add("");
            if (!VspProcessHelper.CreateNewEmailMessage("support@nordline.example", "Activation Request", subBody))
            {
                XtraMessageBox.Show(this, "Не удалось выполнить запуск почтового клиента.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void wizard_CustomizeCommandButtons(object sender, DevExpress.XtraWizard.CustomizeCommandButtonsEventArgs e)
        {
            // The email page is the end of the email path. Next is hidden there and Cancel is
            // relabeled to close the wizard.
            if (e.Page == pageEmail)
            {
                e.NextButton.Visible = false;
                e.CancelButton.Text = @"Закрыть";
            }
        }
    }
}
