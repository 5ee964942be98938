/*
 * Runs a setup wizard whose long steps execute on a background worker. The UI thread picks a stage
 * in the shared workerState and starts the worker. worker_Work runs that stage, which records in
 * workerState.PageToOpen the page to show next. worker_Complete then shows that page, or steps the
 * wizard forward if it is null. Progress reported through progressInfo is either written to the
 * log in silent mode or passed to worker.SetProgress, and worker_ProgressChanged copies it into
 * the controls of the current stage's page. SilentInstall instead calls the init and install
 * stages directly on the calling thread, checks their outcome and sets Program.SetupResult on
 * failure.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraWizard;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Update;
using ObvaTo.Win;

namespace ObvaTo.Update.Setup
{
    /// <summary>
    /// Главная форма установки
    /// </summary>
    public partial class MainForm : VspForm
    {
        /// <summary>
        /// These titles are also the switch keys in WorkInstallExternalComponent, matched against
        /// entries of ComponentToInstall. Editing a title here changes both the progress text and
        /// the dispatch, and any list entry that no longer matches falls into the error branch.
        /// </summary>
        private const string ComponentName_Guardant = "Драйверы Guardant";
        private const string ComponentName_Assv2Driver = "Драйвер АССВ-030 v2.0";
        private const string ComponentName_AspNetCoreHostingBundle = "Microsoft .NET 5 Windows Server Hosting";
        private const string ComponentName_VCRedist = "Microsoft Visual C++ 2015-2019";

        #region Поля
        /// <summary>
        /// Shared by the UI thread and the worker thread. Stage selects what worker_Work runs and
        /// which controls worker_ProgressChanged updates, and PageToOpen selects what
        /// worker_Complete shows. Most reads and writes lock on this object itself.
        /// </summary>
        private WorkerState workerState;
        private FormCancel formCancel;
        private bool ForceShowPage;
        private List<BaseWizardPage> PageOrder = new List<BaseWizardPage>();
        private SyncUpdateMethod UpdateMethod;
        private readonly bool ReplaceReports;
        private readonly bool ReplaceEquipProperty;
        private readonly bool RemoveBackup;
        private SetupWorkType? initWorkType;
        private List<SystemNodeDef> SystemNodes = new List<SystemNodeDef>();
        /// <summary>
        /// The single progress source for all stages, created once in the constructor. Its
        /// ProgressChanged event is routed through ProgressInfo_ProgressChanged, and
        /// worker_ProgressChanged reads its current fields rather than the event arguments.
        /// </summary>
        private ProgressInfo progressInfo;    
        /// <summary>
        /// Holds the last text written to the log in silent mode, so a burst of progress events
        /// with unchanged text produces one log line.
        /// </summary>
        private string lastTextProgress;
        private readonly System.Version[] showLicenseVersionsAtUpdate = new System.Version[]
        {
            new System.Version(4, 0, 27, 3),
            new System.Version(4, 0, 36, 23),
            new System.Version(4, 0, 46, 3)
        };
        /// <summary>
        /// Titles of external components, handled in list order by WorkInstallExternalComponent.
        /// The loop stops at the first component whose installer reports failure, so later entries
        /// are not attempted in that run.
        /// </summary>
        private List<string> ComponentToInstall = new List<string>();
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeClientComponent;
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeDataReaderComponent;
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeServerComponents;
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeServerComponent;
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeOpcServiceComponent;
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeOpcServiceProxyComponent;
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeExtensionServiceComponent;
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeWebComponent;
        private DevExpress.XtraTreeList.Nodes.TreeListNode NodeAdapters;
        #endregion

        /// <summary>
        /// Passes straight through to Program.SetupInfo with no caching, so the form and the rest
        /// of the program read and write one shared setup description.
        /// </summary>
        private ObvaToSetupInfo SetupInfo
        {
            get { return Program.SetupInfo; }
        }

        /// <summary>
        /// Also a pass-through to a Program field; SilentInstall resets that field directly to null
        /// before installing.
        /// </summary>
        private ObvaToRebootInfo RebootInfo
        {
            get { return Program.RebootInfo; }
        }

        #region Service
        /// <summary>
        /// Designer controls must exist before the event wiring and combo setup below, so
        /// InitializeComponent comes first.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // для WizardControl задаются текста тут - в конструкторе, чтобы не нужно было загружать ресурсы. акселераторы пока не работают без формы.
            wizard.CancelText = "Отмена";
            wizard.HelpText = "Справка";

            // Рабочий поток:
            worker.Work += new VspThread.VspThreadWorkHandler(worker_Work);
            worker.Complete += new VspThread.VspThreadCompleteHandler(worker_Complete);
            worker.ProgressChanged += new VspThread.VspThreadProgressChangedHandler(worker_ProgressChanged);
            // wpComplete is the default target page, so a stage that never chooses a page ends on
            // the completion page.
            workerState = new WorkerState { PageToOpen = wpComplete };
            progressInfo = new ProgressInfo();
            // The subscription is made here so that progress from any stage, including those run
            // by SilentInstall, reaches the handler.
            progressInfo.ProgressChanged += ProgressInfo_ProgressChanged;

            // Each item pairs display text with a ServerModeEnum value, so the combo's edit value
            // is the enum itself, not the text or an index.
            comboServerMode.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Сервер", ServerModeEnum.Server));
            comboServerMode.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Архивный считыватель", ServerModeEnum.ArchiveReader));
        }

        /// <summary>
        /// Тихий запуск установки. Ошибки записываются в <see cref="Program.Log"/>.
        /// </summary>
        internal void SilentInstall()
        {
            // WorkInit receives args carrying no thread because it runs synchronously here.
            // WorkInstall later gets args built around a new VspThread.
            VspThreadWorkEventArgs e = new VspThreadWorkEventArgs(null);

            // запустим инит:
            WorkInit(e);
            // A cancelled init counts as failure: it is logged and Program.SetupResult is set to
            // ERROR_INSTALL_FAILURE before returning.
            if (e.Cancel)
            {
                Program.Log.Write(VspLogMessageType.Error, "Непредвиденная остановка задачи WorkInit.");
                Program.SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
                return;
            }

            // что-то не то случилось в Init():
            if (workerState.PageToOpen != wpSetupType)
            {
                // Init reports success by choosing wpSetupType as the next page. Any other page,
                // such as wpComplete set by worker_Work's handlers after an error, ends the silent
                // run.
                Program.Log.Write(VspLogMessageType.Error, "Ошибка инициализации.");
                Program.SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
                return;
            }
            // что-то не то случилось в Init():
            if (Program.SetupRunType == SetupRunTypeEnum.Uninstall)
            {
                // In an uninstall run, init must have detected WorkType Uninstall. Any other run
                // accepts only Install, Update or Modify.
                if (SetupInfo.WorkType != SetupWorkType.Uninstall)
                {
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка инициализации Uninstall.");
                    Program.SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
                    return;
                }
            }
            else
            {
                if (SetupInfo.WorkType != SetupWorkType.Install && SetupInfo.WorkType != SetupWorkType.Update && SetupInfo.WorkType != SetupWorkType.Modify)
                {
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка инициализации Setup.");
                    Program.SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
                    return;
                }
            }

            // Removes the two tolerated flags from OldComponents and fails if anything remains.
            // Each XOR runs only after HasFlag confirms the bit is set, because XOR on a clear bit
            // would set it. Example: OldComponents = ObvaToSyncClient | OpcServiceProxy clears to
            // None and setup continues. If any third flag is present, the run fails and the whole
            // OldComponents value is logged as an integer.
            SetupComponent unsupportedComponents = SetupInfo.OldComponents;
            if (unsupportedComponents.HasFlag(SetupComponent.ObvaToSyncClient))
                unsupportedComponents = unsupportedComponents ^ SetupComponent.ObvaToSyncClient;
            if (unsupportedComponents.HasFlag(SetupComponent.OpcServiceProxy))
                unsupportedComponents = unsupportedComponents ^ SetupComponent.OpcServiceProxy;

            if (unsupportedComponents != SetupComponent.None)
            {
                Program.Log.Write(VspLogMessageType.Error, $"Обнаружены не поддерживаемые компоненты: {(int)SetupInfo.OldComponents}.");
                Program.SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
                return;
            }
            Program.RebootInfo = null;
            if (SetupInfo.WorkType != SetupWorkType.Uninstall)
            {
                // параметры:
                if (SetupInfo.WorkType == SetupWorkType.Install)
                    SetupInfo.ProductVersion = Program.VersionNewProduct;
                // An explicit architecture argument wins. With Any, the platform follows the
                // bitness of the running process, so a 32-bit setup process selects x32 even on a
                // 64-bit system. ProductVersion was set just above only for Install; for Update
                // and Modify it is left unchanged.
                if (Program.ArgClientArch != PlatformTypeEnum.Any)
                    SetupInfo.PrefferedPlatform = Program.ArgClientArch;
                else SetupInfo.PrefferedPlatform = Environment.Is64BitProcess ? PlatformTypeEnum.x64 : PlatformTypeEnum.x32;
                // Silent mode installs exactly the two components tolerated in the check above,
                // whatever OldComponents held.
                SetupInfo.Components = SetupComponent.ObvaToSyncClient | SetupComponent.OpcServiceProxy;

                // The chosen parameters are logged before installing, since silent mode has no UI
                // to show them.
                Program.Log.Write(VspLogMessageType.Information, "Параметры для установки:");
                Program.Log.Write(VspLogMessageType.Information, $"  PrefferedPlatform: {(SetupInfo.PrefferedPlatform == PlatformTypeEnum.x64 ? "x64" : "x86")};");
                Program.Log.Write(VspLogMessageType.Information, $"  Components: {(int)SetupInfo.Components};");
                Program.Log.Write(VspLogMessageType.Information, $"  InstallPath: {SetupInfo.InstallPath};");
                Program.Log.Write(VspLogMessageType.Information, $"  StartLinkPath: {SetupInfo.StartLinkPath};");
                Program.Log.Write(VspLogMessageType.Information, $"  CreateDesktopLinks: {SetupInfo.CreateDesktopLinks};");
                Program.Log.Write(VspLogMessageType.Information, $"  CreateStartPathLinks: {SetupInfo.CreateStartPathLinks}.");
            }
            // Start Install:
            e = new VspThreadWorkEventArgs(new VspThread());
            // Only e.Cancel is checked after WorkInstall; unlike init, no page check follows here.
            WorkInstall(e);
            if (e.Cancel)
            {
                Program.Log.Write(VspLogMessageType.Error, "Непредвиденная остановка задачи WorkInstall.");
                Program.SetupResult = MsiErrorEnum.ERROR_INSTALL_FAILURE;
                return;
            }
        }
        #endregion

        /// <summary>
        /// In silent mode, text is logged only when the bar is marquee or at zero percent, the text
        /// is not blank, and it differs from the last logged text. Example: "step A" at 0% is
        /// logged once, and later 40% and 80% events carrying "step A" are skipped. In interactive
        /// mode, the percent (when present) and user state go to worker.SetProgress.
        /// </summary>
        void ProgressInfo_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            if (Program.SilentMode)
            {
                if (sender is ProgressInfo progress)
                    if ((progress.BarStyle == VspProgressBarStyle.Marquee || progress.Percent == 0) && !StringHelper.IsNullOrWhiteSpace(progress.TextProgress) && progress.TextProgress != lastTextProgress)
                    {
                        lastTextProgress = progress.TextProgress;
                        Program.Log.Write(VspLogMessageType.Information, lastTextProgress);
                    }
            }
            else
            {
                if (e.Percent != null)
                    worker.SetProgress(e.Percent.Value, e.UserState);
                else
                {
                    worker.SetProgress(e.UserState);
                }
            }
        }

        /// <summary>
        /// Throttle check. In interactive mode it returns false while fewer than
        /// updateProgressDelay ticks have passed since the last accepted call. A null stamp (first
        /// call), and every call in silent mode, passes and restamps. Example: stamp 1000, now
        /// 1150, difference 150 &lt; 200 gives false with no restamp; at 1210 it gives true and
        /// stamps 1210.
        /// </summary>
        private bool IsUpdateProgressTime()
        {
            if (!Program.SilentMode)
            {
                if (updateProgressLastTime != null && VspCommonHelper.GetTickCountDiff(updateProgressLastTime.Value) < updateProgressDelay)
                    return false;
            }
            updateProgressLastTime = VspCommonHelper.GetTickCount();
            return true;
        }

        #region Init Form
        /// <summary>
        /// Next stays disabled on the init page until the worker moves the wizard on. The window's
        /// close button is hidden, leaving wizard_CancelClick as the shown path that confirms, sets
        /// ERROR_INSTALL_USEREXIT and closes.
        /// </summary>
        protected override void OnLoadData()
        {
            wpInit.AllowNext = false;
            label1.Text = "Подготовка...";
            label8.Text = "Запуск...";
            label9.Text = "";

            // Скроем кнопку закрытия
            ObvaToWin32.HideCloseButton(this.Handle);

            this.Text += ", версия " + VspCommonHelper.GetVersionText(Program.VersionNewProduct, 2);
            this.ClientSize = new System.Drawing.Size(624, 441);
        }

        /// <summary>
        /// The WinForms RichTextBox controls are not painted by the DevExpress skin, so their
        /// background is set by hand to the active skin's Control color. This is repeated whenever
        /// the skin changes. Both links get their three colors from the shared helper.
        /// </summary>
        protected override void OnUpdateSkin()
        {
            Color colorBack = DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(UserLookAndFeel.Default.ActiveLookAndFeel, SystemColors.Control);
            richStart.BackColor = colorBack;
            licenseRich.BackColor = colorBack;
            completeRich.BackColor = colorBack;
            TextBoxComponent.BackColor = colorBack;

            linkUninstall.LinkColor = linkInstall.LinkColor = VspFormCommonHelper.ColorHyperLink;
            linkUninstall.ActiveLinkColor = linkInstall.ActiveLinkColor = VspFormCommonHelper.ColorHyperLinkPressed;
            linkUninstall.VisitedLinkColor = linkInstall.VisitedLinkColor = VspFormCommonHelper.ColorHyperLinkVisited;
        }
        #endregion

        #region Form Events
        /// <summary>
        /// The threshold and last accepted tick used by IsUpdateProgressTime. A null stamp means no
        /// update has been accepted yet.
        /// </summary>
        private uint updateProgressDelay = 200;
        private uint? updateProgressLastTime;
        private int zipFileCount;

        /// <summary>
        /// Stage is set before Run because worker_Work reads it to choose its task. Starting from
        /// Shown rather than Load lets the init page appear before work begins.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            workerState.Stage = WorkerStateStage.Init;
            worker.Run();
        }

        /// <summary>
        /// Complete is detached before aborting a running worker, so worker_Complete does not run
        /// against the closing form's controls and pages.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (worker.IsWork)
            {
                worker.Complete -= worker_Complete;
                worker.Abort(false);
            }
        }
        #endregion

        #region Worker
        /// <summary>
        /// The stage is read under the lock, but the task runs outside it. Holding workerState for
        /// a whole install would block the progress and completion handlers, which lock it too. A
        /// stage value not listed does nothing and leaves PageToOpen as it was. An exception
        /// escaping any stage is logged by WriteErrorInfo and routes to the completion page.
        /// </summary>
        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            WorkerStateStage stage;
            lock (workerState)
            {
                stage = workerState.Stage;
            }
            try
            {
                switch (stage)
                {
                    case WorkerStateStage.Init:
                        WorkInit(e);
                        break;
                    case WorkerStateStage.ComponentInstall:
                        WorkInstallExternalComponent(e);
                        break;
                    case WorkerStateStage.Install:
                        WorkInstall(e);
                        break;
                    case WorkerStateStage.CheckBaseConnection:
                        WorkCheckBaseConnection(e);
                        break;
                    case WorkerStateStage.InstallServerDb:
                        WorkInstallServerDb(e);
                        break;
                    case WorkerStateStage.RestoreBase:
                        WorkRestoreBase(e);
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteErrorInfo(ex);
                workerState.PageToOpen = wpComplete;
            }
        }

        /// <summary>
        /// установка дополнительных компонентов
        /// </summary>
        private void WorkInstallExternalComponent(VspThreadWorkEventArgs e)
        {
            // Old results are cleared so the completion page shows only this run's messages.
            workerState.RichCompleteItems.Clear();

            try
            {
                foreach (string titleComponent in ComponentToInstall)
                {
                    bool complete = false;
                    // Each known title shows a marquee install message and calls its installer,
                    // which returns whether it succeeded. An unknown title adds an error block to
                    // the completion items and returns at once, skipping the remaining components.
                    switch (titleComponent)
                    {
                        case ComponentName_Guardant:
                            progressInfo.SetProgress("Установка " + titleComponent, 0, VspProgressBarStyle.Marquee);
                            complete = InstallGuardant();
                            break;
                        case "Службы интернета IIS":
                            progressInfo.SetProgress("Установка " + titleComponent, 0, VspProgressBarStyle.Marquee);
                            complete = IisInstallComponents.Install();
                            break;
                        case ComponentName_VCRedist:
                            progressInfo.SetProgress("Установка " + titleComponent, 0, VspProgressBarStyle.Marquee);
                            complete = InstallVCRedist();
                            break;
                        case ComponentName_AspNetCoreHostingBundle:
                            progressInfo.SetProgress("Установка " + titleComponent, 0, VspProgressBarStyle.Marquee);
                            complete = InstallAspNetCoreHostingBundle();
                            break;
                        case ComponentName_Assv2Driver:
                            progressInfo.SetProgress("Установка " + titleComponent, 0, VspProgressBarStyle.Marquee);
                            complete = InstallAssvDrivers();
                            break;
                        default:
                            workerState.RichCompleteItems.Add(new RichTextItem { Text = "Ошибка", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorDanger });
                            workerState.RichCompleteItems.Add(new RichTextItem { Text = "Сообщение:", Style = RichTextBoxHelperStyle.Underline });
                            workerState.RichCompleteItems.Add(new RichTextItem { Text = "Непонятное поведение", Style = RichTextBoxHelperStyle.Underline });

                            workerState.PageToOpen = wpComplete;
                            return;
                    }

                    // The first failure stops the loop. If the installer flagged a needed reboot,
                    // the completion page gets a reboot notice. Otherwise wpComponentInstall is
                    // opened again. When every component succeeds, PageToOpen keeps whatever value
                    // it had before this stage.
                    if (!complete)
                    {
                        if (Program.NeedReboot)
                        {
                            lock (workerState)
                            {
                                workerState.PageToOpen = wpComplete;
                                workerState.RichCompleteItems.Add(new RichTextItem { Text = "Внимание", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorSuccess });
                                workerState.RichCompleteItems.Add(new RichTextItem { Text = "Сообщение:", Style = RichTextBoxHelperStyle.Underline });
                                workerState.RichCompleteItems.Add(new RichTextItem { Text = "Для продолжения установки необходимо перезагрузить компьютер.", Style = RichTextBoxHelperStyle.Underline });
                            }
                        }
                        else
                        {
                            lock (workerState)
                            {
                                workerState.PageToOpen = wpComponentInstall;
                            }
                        }
                        break;
                    }
                }
            }
            catch (UserException ex)
            {
                // A UserException message is shown to the user on the completion page. It uses the
                // same heading, color and layout as the reboot notice above.
                lock (workerState)
                {
                    workerState.PageToOpen = wpComplete;
                    workerState.RichCompleteItems.Add(new RichTextItem { Text = "Внимание", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorSuccess });
                    workerState.RichCompleteItems.Add(new RichTextItem { Text = "Сообщение:", Style = RichTextBoxHelperStyle.Underline });
                    workerState.RichCompleteItems.Add(new RichTextItem { Text = ex.Message, Style = RichTextBoxHelperStyle.Underline });
                }
            }
            catch (Exception ex)
            {
                // Other exceptions go through WriteErrorInfo and end on the completion page.
                WriteErrorInfo(ex);
                workerState.PageToOpen = wpComplete;
            }
        }


        /// <summary>
        /// Runs when a stage ends, holding the lock throughout. If a reboot is needed, it saves
        /// resume data: the platform always; for ComponentInstall, also the reason and selected
        /// components; for InstallServerDb, also the server DB choice, install and Start menu
        /// paths, and link options. Other stages save only the platform. Next it writes the
        /// collected messages, then either shows PageToOpen or, if that is null, advances with
        /// SetNextPage.
        /// </summary>
        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            lock (workerState)
            {
                if (Program.NeedReboot)
                {
                    ObvaToRebootInfo rebootInfo = new ObvaToRebootInfo();
                    rebootInfo.PrefferedPlatform = SetupInfo.PrefferedPlatform;
                    if (workerState.Stage == WorkerStateStage.ComponentInstall)
                    {
                        rebootInfo.RebootReason = RebootReasonEnum.InstallComponent;
                        rebootInfo.Components = SetupInfo.Components;
                    }
                    else
                    if (workerState.Stage == WorkerStateStage.InstallServerDb)
                    {
                        rebootInfo.RebootReason = RebootReasonEnum.InstallServerDb;
                        rebootInfo.InstallServerDb = SetupInfo.InstallServerDb;
                        rebootInfo.Components = SetupInfo.Components;
                        rebootInfo.InstallPath = SetupInfo.InstallPath;
                        rebootInfo.StartLinkPath = SetupInfo.StartLinkPath;
                        rebootInfo.CreateDesktopLinks = SetupInfo.CreateDesktopLinks;
                        rebootInfo.CreateStartPathLinks = SetupInfo.CreateStartPathLinks;
                    }
                    rebootInfo.Save();
                }
                ShowCompleteMessages();
                // The target page is made visible before ShowPage, because pages can be hidden
                // from the normal order and the wizard would not show a hidden one.
                if (workerState.PageToOpen != null)
                {
                    workerState.PageToOpen.Visible = true;
                    ShowPage(workerState.PageToOpen);
                }
                else
                {
                    wizard.SetNextPage();
                }
            }
        }

        /// <summary>
        /// Updates only the controls of the page that belongs to the current stage, using
        /// progressInfo's current fields. A null field leaves its control unchanged. Only the
        /// install stage shows sub-text and a percentage. Init and stages not listed, such as
        /// CheckBaseConnection, update nothing.
        /// </summary>
        private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            lock (workerState)
            {
                switch (workerState.Stage)
                {
                    case WorkerStateStage.Install:
                        if (progressInfo.TextProgress != null)
                            label8.Text = progressInfo.TextProgress;
                        if (progressInfo.TextSub != null)
                            label9.Text = progressInfo.TextSub;
                        if (progressInfo.BarStyle != null)
                            progressBar2.Style = progressInfo.BarStyle.Value.Convert();
                        // The style is tested after the update just above, so a switch to Marquee
                        // in the same event suppresses setting Value, which a marquee bar does not
                        // display.
                        if (progressBar2.Style != ProgressBarStyle.Marquee && progressInfo.Percent != null)
                            progressBar2.Value = progressInfo.Percent.Value;
                        break;
                    case WorkerStateStage.ComponentInstall:
                        if (progressInfo.TextProgress != null)
                            label12.Text = progressInfo.TextProgress;
                        if (progressInfo.BarStyle != null)
                            progressBar3.Style = progressInfo.BarStyle.Value.Convert();
                        break;
                    case WorkerStateStage.InstallServerDb:
                        if (progressInfo.TextProgress != null)
                            labelControl3.Text = progressInfo.TextProgress;
                        break;
                    case WorkerStateStage.RestoreBase:
                        if (progressInfo.TextProgress != null)
                            labelRestore.Text = progressInfo.TextProgress;
                        break;
                    case WorkerStateStage.Init:
                        break;
                }
            }
        }

        #endregion

        #region Wizard Events
        /// <summary>
        /// Only a Yes answer sets ERROR_INSTALL_USEREXIT and closes the form; closing then reaches
        /// MainForm_FormClosed, which aborts a running worker. The finally block disposes the
        /// dialog and clears the field whether the dialog returned normally or threw.
        /// </summary>
        private void wizard_CancelClick(object sender, CancelEventArgs e)
        {
            try
            {
                formCancel = new FormCancel();
                if (formCancel.ShowDialog(this) == DialogResult.Yes)
                {
                    Program.SetupResult = MsiErrorEnum.ERROR_INSTALL_USEREXIT;
                    Close();
                }
            }
            finally
            {
                formCancel.Dispose();
                formCancel = null;
            }
        }
        #endregion

        /// <summary>
        /// Chooses which message list to show by the target page. For wpComplete or pageSystemNode,
        /// RichCompleteItems go to completeRich; for any other page, RichComponentItems go to
        /// TextBoxComponent. Items are added in list order with their style, color and line-break
        /// flag, and nothing is cleared here.
        /// </summary>
        private void ShowCompleteMessages()
        {
            lock (workerState)
            {
                if (workerState.PageToOpen == wpComplete || workerState.PageToOpen == this.pageSystemNode)
                {
                    // Отображаем итоги установки:
                    foreach (RichTextItem item in workerState.RichCompleteItems)
                    {
                        RichTextBoxHelper.AddText(completeRich, item.Text, item.Style, item.ForeColor, item.NewLine);
                    }
                }
                else
                {
                    // Отображаем сообщения компонентам:
                    foreach (RichTextItem item in workerState.RichComponentItems)
                    {
                        RichTextBoxHelper.AddText(TextBoxComponent, item.Text, item.Style, item.ForeColor, item.NewLine);
                    }
                }
            }
        }

        #region Controls
        /// <summary>
        /// Designer-created fields, filled by InitializeComponent; the constructor and event
        /// handlers depend on them existing once it returns.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraWizard.WizardControl wizard;
        private DevExpress.XtraWizard.WelcomeWizardPage wpInit;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.LabelControl label1;
        private ObvaTo.Forms.VspProgressBar progressBar1;
        private DevExpress.XtraWizard.WizardPage wpSetupType;
        private System.Windows.Forms.Panel panelUninstall;
        private System.Windows.Forms.PictureBox pictureBox2;
        private DevExpress.XtraEditors.LabelControl labelUnistall;
        private System.Windows.Forms.LinkLabel linkUninstall;
        private System.Windows.Forms.Panel panelInstall;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevExpress.XtraEditors.LabelControl labelInstall;
        private System.Windows.Forms.LinkLabel linkInstall;
        private DevExpress.XtraWizard.WizardPage wpLicense;
        private System.Windows.Forms.RichTextBox licenseRich;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraEditors.CheckEdit checkAcceptLicense;
        private DevExpress.XtraWizard.WizardPage wpComponents;
        private DevExpress.XtraEditors.ComboBoxEdit comboEditions;
        private DevExpress.XtraEditors.LabelControl label14;
        private DevExpress.XtraEditors.LabelControl label10;
        private DevExpress.XtraWizard.WizardPage wpPath;
        private DevExpress.XtraEditors.CheckEdit checkDesktopIcons;
        private System.Windows.Forms.PictureBox pictureBox5;
        private DevExpress.XtraEditors.CheckEdit checkStartPathNoCreate;
        private System.Windows.Forms.PictureBox pictureBox4;
        private DevExpress.XtraEditors.SimpleButton butSelectPath;
        private DevExpress.XtraEditors.TextEdit textStartPath;
        private DevExpress.XtraEditors.TextEdit textPath;
        private DevExpress.XtraEditors.LabelControl label13;
        private DevExpress.XtraEditors.LabelControl label11;
        private DevExpress.XtraWizard.WizardPage wpConnection;
        private DevExpress.XtraEditors.LabelControl label5;
        private DevExpress.XtraWizard.WizardPage wpStart;
        private DevExpress.XtraWizard.WizardPage wpInstall;
        private DevExpress.XtraEditors.LabelControl label9;
        private ObvaTo.Forms.VspProgressBar progressBar2;
        private DevExpress.XtraEditors.LabelControl label8;
        /// <summary>
        /// The constructor's default PageToOpen and the target after errors and reboot notices; its
        /// completeRich shows RichCompleteItems.
        /// </summary>
        private DevExpress.XtraWizard.CompletionWizardPage wpComplete;
        private System.Windows.Forms.RichTextBox completeRich;
        /// <summary>
        /// The background worker; the constructor wires its Work, Complete and ProgressChanged
        /// events, and MainForm_Shown starts it.
        /// </summary>
        private ObvaTo.VspThread worker;
        private DevExpress.XtraWizard.WizardPage wpComponentInstall;
        private System.Windows.Forms.RichTextBox richStart;
        private System.Windows.Forms.FolderBrowserDialog folderBrowser;
        private DevExpress.XtraWizard.WizardPage wpInstallExternallComp;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraEditors.LabelControl label12;
        private ObvaTo.Forms.VspProgressBar progressBar3;
        /// <summary>
        /// Receives RichComponentItems when the target page is not a completion page; OnUpdateSkin
        /// sets its background.
        /// </summary>
        private System.Windows.Forms.RichTextBox TextBoxComponent;
        private DevExpress.XtraEditors.CheckEdit checkIgnoreInstallSQL;
        private DevExpress.XtraWizard.WizardPage wpSettings;
        private DevExpress.XtraEditors.CheckEdit chMakeBackup;
        private DevExpress.XtraEditors.TextEdit textEditBackupFileName;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private ObvaTo.Forms.VspTreeList treeComponents;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.CheckEdit radioServerExist;
        private DevExpress.XtraWizard.WizardPage wpCheckBaseConnection;
        private System.Windows.Forms.Panel panel4;
        private ObvaTo.Forms.VspProgressBar progressBar4;
        private DevExpress.XtraWizard.WizardPage wpInstallServerDb;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.Panel panel5;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private ObvaTo.Forms.VspProgressBar progressBar5;
        private DevExpress.XtraWizard.WizardPage wpRestoreBase;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboBoxRestoreBases;
        private DevExpress.XtraWizard.WizardPage wpProcessRestoreBase;
        private System.Windows.Forms.Panel panel6;
        private ObvaTo.Forms.VspProgressBar progressBar6;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelRestore;
        /// <summary>
        /// Along with wpComplete, this page as the target makes ShowCompleteMessages write the
        /// completion items.
        /// </summary>
        private DevExpress.XtraWizard.WizardPage pageSystemNode;
        private ObvaTo.Forms.Controls.VspSystemNodeControl vspSystemNodeControl1;
        private DevExpress.XtraWizard.WizardPage wpWebSettings;
        private DevExpress.XtraEditors.SpinEdit spinEditWebSitePort;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.CheckEdit checkNeedUpdateDbSettings;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboPlatformTypes;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private ObvaTo.Forms.VspDatabaseConnectionControl connectionControl;
        private DevExpress.XtraEditors.CheckEdit radioInstalNewServer;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboInstallServerDb;
        private DevExpress.XtraWizard.WizardPage pageSystemProperty;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        /// <summary>
        /// Its two items, Server and ArchiveReader, are added in the constructor with
        /// ServerModeEnum values.
        /// </summary>
        private DevExpress.XtraEditors.ImageComboBoxEdit comboServerMode;
        #endregion
    }
}
