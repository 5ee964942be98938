/*
 * Runs a three-page wizard that imports data from an external source into this system, with the
 * slow work done on a background VspThread. One ImportJob (param) carries everything between
 * pages: the connection settings, the source (first step) and target (second step) connections,
 * the external data, the selection, the item lists and a Type that tells thread_Work which step to
 * run. The Next and Finish buttons go through ProcessPage. ProcessPage checks the page's input,
 * sets param.Type to Connect, LoadInfo or Import, and starts the thread. thread_Complete then
 * moves the wizard to the next page or reports the result. Archive options are saved to and read
 * from form settings under keys with the External: prefix, and saved connections are kept in
 * VspExternalGlobal.Configuration.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraWaitForm;
using DevExpress.XtraWizard;
using ObvaTo.Forms;
using ObvaTo.Services.Clients;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;
using ObvaTo.External.ObvaTo3;
using ObvaTo.External.ObvaTo4;
using ExternalModel;
using DataSync.Import;
using ArchiveExchange;
using Connections;

namespace ObvaTo.External
{
    /// <summary>
    /// Форма для импорта данных из внешней СП.
    /// </summary>
    public class VspFormDataImport : VspForm, ISubscriberToObject, ISubscriber
    {
        #region Private Fields

        /// <summary>
        /// Программный поток для загрузки данных извне.
        /// </summary>
        private VspThread thread;
        /// <summary>
        /// Информация о методе.
        /// </summary>
        private ImportJob param;

        /// <summary>
        /// Форма отмены операции.
        /// </summary>
        private VspFormCancel _formCancel;
        /// <summary>
        /// Признак закрытия формы по запросу пользователя.
        /// </summary>
        private bool _isUserClose;
        /// <summary>
        /// Признак того, что комбо-бокс будет изменяется в автоматическом режиме.
        /// </summary>
        private bool _isAutoSelectedConnection;

        #endregion Private Fields

        #region Designer Fields

        /// <summary>
        /// Container that owns the VspThread created in InitializeComponent, so the thread is
        /// disposed with the components in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private WizardControl wizardControl;
        private WelcomeWizardPage welcomeWizardPage;
        private CompletionWizardPage completionWizardPage;
        private ProgressPanel progressPanelConnection;
        private ProgressPanel progressPanelCompletion;
        private LabelControl lblConnection;
        /// <summary>
        /// Holds the saved connection names; the designer sets Sorted, and the selected text
        /// becomes the name that the connection settings are saved under.
        /// </summary>
        private ComboBoxEdit cbxConnection;
        private VspExternalConnectionControl externalConnectionControl;
        private WizardPage wizardPageData;
        /// <summary>
        /// Shows the loaded external data after a successful connect; its checked objects become
        /// the job's record keys when Next is pressed on the data page.
        /// </summary>
        private VspDataControlExternalDataTree externalDataTree;
        private LabelControl lblExternalData;
        /// <summary>
        /// Lists the ExportNode items built by FillItemsTree; enabled nodes are the ones still
        /// waiting to be imported.
        /// </summary>
        private VspTreeList treeListItems;
        /// <summary>
        /// Holds each ExportNode object itself, which GetEnabledItems matches by reference; unlike
        /// the other three columns it has no Visible setting in InitializeComponent.
        /// </summary>
        private TreeListColumn colItem;
        private TreeListColumn colName;
        private TreeListColumn colInfo;
        private TreeListColumn colStatus;
        private LabelControl lblItems;
        /// <summary>
        /// Each item's value is a DbSystemNode, which ProcessPage casts to read the target system
        /// node Id.
        /// </summary>
        private ImageComboBoxEdit cbxThisSystemNode;
        private LabelControl lblThisSystemNode;
        private ProgressPanel progressPanelData;

        #endregion Designer Fields

        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public VspFormDataImport()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The same job object is reused for every wizard step, and only its Type changes
            // before each thread.Run, so the connection opened on the first page is still open for
            // the row-count and import steps.
            param = new ImportJob();
            // thread_Work later asks this client for a unit of work when it checks equipment usage
            // against the database properties.
            param.SetClient(VspClient.Default);
            // Defaults to all archive types in poll order until saved settings replace them in
            // LoadData.
            VspCommonHelper.AddRange<ArchiveTypeEnum>(param.GetErrorLog().GetArchiveTypes(), ArchiveHelper.ArchiveTypesAtPollOrder);
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Освобождает неуправляемые ресурсы, занятые объектом, при необходимости освобождает также управляемые ресурсы.
        /// </summary>
        /// <param name="disposing"></param>
        protected override /* virtual */ void Dispose(bool disposing)
        {
            // When disposing is false, only the base class runs; the connections and components
            // are left alone.
            if (disposing)
            {
                // Both connections are owned by the job and are disposed here with the form.
                if (param.GetFirstStep() != null)
                {
                    // Each connection is set back to null after it is disposed, so a second call
                    // to Dispose finds nothing left to dispose.
                    param.GetFirstStep().Dispose();
                    param.SetFirstStep(null);
                }
                if (param.GetSecondStep() != null)
                {
                    param.GetSecondStep().Dispose();
                    param.SetSecondStep(null);
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region ISubscriber Implementation

        /// <summary>
        /// Загрузка данных.
        /// </summary>
        /// <exception cref="ObvaTo.Data.VspDbException"/>
        /// <exception cref="ObvaTo.Data.VspDbSchemaException"/>
        public override /* virtual */ void LoadData()
        {
            // The unit of work is created here rather than in the constructor; it backs the
            // system-node combo and receives the data events subscribed to at the end of this
            // method.
            Session = VspClient.Default.CreateUnitOfWork(true);
            // Saved archive options are applied only when some key with the External: prefix
            // exists; otherwise the defaults set in the constructor remain.
            if (FormConfiguration.Settings.Keys.Any(c => c.StartsWith("External:"))) // Если настройки были
            {
                string value;
                // The stored value is the integer that OnSaveConfiguration wrote. It is cast to
                // PollDataTypeEnum, and ArchiveHelper.GetArchiveTypes expands it back into a list
                // that replaces the constructor defaults. A non-numeric value makes int.Parse
                // throw, and the exception leaves LoadData.
                if (FormConfiguration.Settings.TryGetValue("External:Details.ExtArchiveType", out value)) // ExtArchiveType
                {
                    param.GetErrorLog().GetArchiveTypes().Clear();
                    VspCommonHelper.AddRange<ArchiveTypeEnum>(param.GetErrorLog().GetArchiveTypes(),
                        ArchiveHelper.GetArchiveTypes((PollDataTypeEnum)(int.Parse(value))));
                }
                if (FormConfiguration.Settings.TryGetValue("External:Details.ExtTimeBase", out value)) // ExtTimeBase
                {
                    // Reads back the text that OnSaveConfiguration wrote with the time base's
                    // ToString.
                    param.GetErrorLog().SetTimeBase(PollDataTimeBase.Parse(value));
                }
                if (FormConfiguration.Settings.TryGetValue("External:Details.IsExtAllPeriod", out value)) // IsExtAllPeriod
                {
                    // OnSaveConfiguration writes this key only when the flag is true, so a missing
                    // key leaves the job's own default in place.
                    param.GetErrorLog().SetAllPeriod(bool.Parse(value));
                }
            }
            // The configuration is reloaded before the combo is filled, so the list and the
            // Connections dictionary that the lookups below use come from the same load.
            VspExternalGlobal.Configuration.Load();
            if (VspExternalGlobal.Configuration.Connections.Count > 0)
            {
                foreach (var connection in VspExternalGlobal.Configuration.Connections)
                {
                    // Only names go into the combo; the settings objects stay in the dictionary
                    // and are looked up by name when the selection changes.
                    cbxConnection.Properties.Items.Add(connection.Value.Name);
                }
            }
            ExternalConnectionSettings settings = null;
            // The last used connection is preferred, then the first saved one, and only then a new
            // empty ObvaTo4 setting under a default caption.
            if (!string.IsNullOrWhiteSpace(VspExternalGlobal.Configuration.LastConnectionName) &&
                VspExternalGlobal.Configuration.Connections.TryGetValue(VspExternalGlobal.Configuration.LastConnectionName, out settings))
            {
                // Setting SelectedItem here fires cbxConnection_SelectedIndexChanged, but that
                // handler returns at once because IsDataLoaded is still false until the end of
                // this method.
                cbxConnection.SelectedItem = settings.Name;
                SetConnectionSettings(settings);
            }
            else if (cbxConnection.Properties.Items.Count > 0 &&
                VspExternalGlobal.Configuration.Connections.TryGetValue(cbxConnection.Properties.Items[0] as string, out settings))
            {
                // Items[0] is the first name in sort order, because the combo is Sorted, and it is
                // not necessarily the first connection that was saved.
                cbxConnection.SelectedItem = settings.Name;
                SetConnectionSettings(settings);
            }
            else
            {
                // With no usable saved connection, the combo's value is set to a default caption
                // and the control gets a blank ObvaTo4 setting to fill in.
                cbxConnection.EditValue = StringTable.Get(14258);
                settings = new ExternalConnectionSettingsObvaTo4();
                SetConnectionSettings(settings);
            }
            // The nodes are fetched with ToList and then sorted by Id in memory, so the combo
            // lists them in ascending Id order.
            foreach (DbSystemNode node in
                Session.Query<DbSystemNode>().ToList().OrderBy(c => c.Id).ToList())
            {
                cbxThisSystemNode.Properties.Items.Add(new ImageComboBoxItem(node.Name, node));
            }
            // The current system node is preselected; it may be null if it is not found.
            cbxThisSystemNode.EditValue = Session.GetObjectByKey<DbSystemNode>(VspClient.Default.SystemNodeId, true);
            // The subscription is limited to DbSystemNode, so DataEventToObject only has to handle
            // system-node changes in this session.
            VspClient.Default.SubscribeToDataEvents(Session, this,
                SubscriberTarget.Session, new DevExpress.Xpo.Metadata.XPClassInfo[]
                    {VspDataHelper.XpoClasses.DbSystemNode});
            // From here on cbxConnection_SelectedIndexChanged reacts to user selections.
            IsDataLoaded = true;
        }

        /// <summary>
        /// The explicit interface member forwards to Form.IsDisposed, so the data client can tell
        /// when this subscriber is gone.
        /// </summary>
        bool ISubscriber.IsDisposed
        {
            get { return IsDisposed; }
        }

        #endregion ISubscriber Implementation

        #region ISubscriberToObject Implementation

        /// <summary>
        /// Сообщение от сервера данных для вопросов приходящих к объекту.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Data events may arrive on another thread, so they are marshalled to the UI thread
            // before the combo box is touched.
            if (InvokeRequired)
            {
                // BeginInvoke queues this same method on the UI thread with the same arguments,
                // and there InvokeRequired is false; the caller does not wait for it.
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject),
                    new object[] {sender, args});
                return;
            }
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                // item is null when the node is not yet in the combo; each item's Value is cast to
                // DbSystemNode to compare Ids.
                var item = cbxThisSystemNode.Properties.Items.Cast<ImageComboBoxItem>().
                    FirstOrDefault(it => ((DbSystemNode)it.Value).Id == args.Id);
                switch (args.EventType)
                {
                    case DataEventTypeEnum.Modify:
                        // Modify covers both new and renamed nodes: the node is reloaded by key
                        // and then either added or has its caption updated. If the reload returns
                        // null, nothing changes.
                        DbSystemNode newItem = Session.GetObjectByKey<DbSystemNode>(args.Id, true);
                        if (newItem != null)
                        {
                            if (item == null)
                            {
                                cbxThisSystemNode.Properties.Items.Add(new ImageComboBoxItem(newItem.Name, newItem));
                            }
                            else
                            {
                                item.Description = newItem.Name;
                            }
                        }
                        break;
                    case DataEventTypeEnum.Remove:
                        // The selection is cleared before removal so the editor does not keep a
                        // removed node as its value.
                        if (cbxThisSystemNode.SelectedItem == item)
                        {
                            cbxThisSystemNode.SelectedItem = null;
                        }
                        cbxThisSystemNode.Properties.Items.Remove(item);
                        break;
                }
            }
        }

        #endregion ISubscriberToObject Implementation

        #region Override Methods

        /// <summary>
        /// Client method for saving form configuration.
        /// </summary>
        protected override /* virtual */ void OnSaveConfiguration()
        {
            // Nothing is saved when no job exists.
            if (param != null)
            {
                // Old External: keys are removed first, so options that are now off, such as
                // all-period, are not left over from an earlier save.
                VspCommonHelper.RemoveAll(FormConfiguration.Settings, c => c.Key.StartsWith("External:"));
                if (param.GetErrorLog() != null)
                {
                    // The flags start from None and each archive type ORs in its own poll flag.
                    // For example, if two types had flags 1 and 4, the saved text would be "5". An
                    // empty list saves the None value.
                    PollDataTypeEnum pgt = PollDataTypeEnum.None;
                    foreach (ArchiveTypeEnum at in param.GetErrorLog().GetArchiveTypes())
                    {
                        // Archive types are stored as one combined flag value, which LoadData
                        // splits back into types.
                        pgt |= ArchiveHelper.GetPollDataType(at);
                    }
                    FormConfiguration.SetSettingValue<string>("External:Details.ExtArchiveType", ((int)pgt).ToString());
                    // When no time base is set the key is not written, and because of the
                    // RemoveAll above it is absent, so LoadData keeps the default.
                    if (param.GetErrorLog().GetTimeBase() != null)
                    {
                        FormConfiguration.SetSettingValue<string>("External:Details.ExtTimeBase", param.GetErrorLog().GetTimeBase().ToString());
                    }
                    if (param.GetErrorLog().GetAllPeriod())
                    {
                        FormConfiguration.SetSettingValue<string>("External:Details.IsExtAllPeriod",
                            param.GetErrorLog().GetAllPeriod().ToString());
                    }
                }
            }
        }

        #endregion Override Methods

        #region Private Methods

        /// <summary>
        /// Закрывает форму отмены операции.
        /// </summary>
        private void CloseFormCancel()
        {
            // The null check lets this run more than once; the FormClosing finally block and
            // thread_Complete both call it, and whichever runs second does nothing.
            if (_formCancel != null)
            {
                _formCancel.Close();
                _formCancel.Dispose();
                _formCancel = null;
                // Focus goes back to this form once the cancel dialog is gone.
                Activate();
            }
        }

        private void VspFormDataImport_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user-initiated closes ask for confirmation; other close reasons proceed
            // directly.
            if (e.CloseReason == CloseReason.None || e.CloseReason == CloseReason.UserClosing)
            {
                // A close while no work is running goes ahead without any prompt.
                if (thread.IsWork)
                {
                    DialogResult? result = null;
                    try
                    {
                        _formCancel = new VspFormCancel();
                        // The dialog is modal. thread_Complete also calls CloseFormCancel, so if
                        // the work ends while the dialog is open, the dialog is closed from there
                        // and its result is not Yes.
                        result = _formCancel.ShowDialog(this);
                    }
                    finally
                    {
                        CloseFormCancel();
                    }
                    // Only an explicit Yes sets the flag; any other answer, or a dialog closed by
                    // thread_Complete, leaves it as it was.
                    if (result.HasValue && result.Value == DialogResult.Yes)
                    {
                        _isUserClose = true;
                    }
                    // Closing while the thread works is cancelled unless the user confirms; once
                    // confirmed, the flag also makes thread_Complete skip its messages.
                    e.Cancel = !_isUserClose;
                }
            }
        }

        private void VspFormDataImport_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This runs only when FormClosing did not cancel, so a running worker here means the
            // user confirmed or the close came from another reason.
            if (thread.IsWork)
            {
                // The worker is aborted when the form closes so it does not keep writing after the
                // form is gone.
                thread.Abort(true);
            }
        }

        private void cbxConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores changes made during loading and automatic selection, and does not reload
            // when the chosen name is already shown.
            if (!IsDataLoaded || _isAutoSelectedConnection)
            {
                return;
            }
            // A selection that is not a string, or no selection, gives null and is ignored below.
            string name = cbxConnection.SelectedItem as string;
            ExternalConnectionSettings settings;
            if (!string.IsNullOrWhiteSpace(name) && VspExternalGlobal.Configuration.Connections.TryGetValue(name, out settings))
            {
                // Settings are reapplied only when a different name is chosen, so edits not yet
                // saved in the control survive a reselection of the same name.
                if (externalConnectionControl.ConnectionSettings == null || externalConnectionControl.ConnectionSettings.Name != name)
                {
                    SetConnectionSettings(settings);
                }
            }
        }

        /// <summary>
        /// Устанавливает параметры подключения к внешней СП.
        /// </summary>
        private void SetConnectionSettings(ExternalConnectionSettings settings)
        {
            // The job and the control get the same settings object; on Next, ProcessPage replaces
            // the job's copy with the one the control builds.
            param.SetConnectionSettings(settings);
            externalConnectionControl.ConnectionSettings = settings;
        }

        private void wizardControl_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
        {
            // For example, on the data page (index 1) the loop checks index 0 and shows the
            // welcome page's title if that page is visible; on the completion page it would show
            // the data page's title.
            string text = string.Empty;
            // The header shows the title of the nearest visible earlier page, and stays empty on
            // pages without Back.
            if (e.Page.AllowBack)
            {
                int index = wizardControl.Pages.IndexOf(e.Page);
                if (index != -1)
                {
                    for (int i = index - 1; i >= 0; i--)
                    {
                        if (wizardControl.Pages[i].Visible)
                        {
                            text = wizardControl.Pages[i].Text;
                            break;
                        }
                    }
                }
            }
            wizardControl.Text = text;
        }

        private void SetControlsEnabled(IEnumerable<Control> controls, bool enabled)
        {
            foreach (Control control in controls)
            {
                control.Enabled = enabled;
            }
        }

        /// <summary>
        /// Панель ожидания для страницы мастера.
        /// </summary>
        private ProgressPanel GetProgressPanel(BaseWizardPage page)
        {
            // Each wizard page has its own progress panel; the mapping must match the pages added
            // in InitializeComponent.
            if (page == welcomeWizardPage)
            {
                return progressPanelConnection;
            }
            if (page == wizardPageData)
            {
                return progressPanelData;
            }
            if (page == completionWizardPage)
            {
                return progressPanelCompletion;
            }
            return null;
        }

        private void SetProgressDescription(BaseWizardPage page, string description)
        {
            // GetProgressPanel returns null for unknown pages, so this assumes one of the three
            // wizard pages.
            GetProgressPanel(page).Description = description;
        }

        /// <summary>
        /// Переводит страницу мастера в режим ожидания и обратно.
        /// </summary>
        private void SetPageBusy(BaseWizardPage page, bool isBusy)
        {
            ProgressPanel progressPanel = GetProgressPanel(page);
            if (isBusy)
            {
                // Centres the panel on the wizard and converts that point into page coordinates.
                Point location = new Point((wizardControl.Width - progressPanel.Width) / 2,
                    (wizardControl.Height - progressPanel.Height) / 2);
                progressPanel.Location = page.PointToClient(PointToScreen(location));
                // Turning off all navigation stops a second Next or Finish from starting another
                // run while the thread is busy.
                page.AllowBack = page.AllowNext = page.AllowFinish = false;
                // The progress panel itself is left enabled so its animation and description keep
                // updating.
                SetControlsEnabled(page.Controls.Cast<Control>().Where(c => c != progressPanel), false);
                progressPanel.Visible = true;
                return;
            }
            progressPanel.Visible = false;
            // All three navigation flags are turned back on whatever they were before, so
            // thread_Complete sets AllowFinish again on the completion page after LoadInfo and
            // Import.
            page.AllowBack = page.AllowNext = page.AllowFinish = true;
            SetControlsEnabled(page.Controls.Cast<Control>().Where(c => c != progressPanel), true);
        }

        private void wizardControl_NextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // Marking the event handled keeps the wizard on the current page; the page only
            // changes from thread_Complete once the background step succeeds.
            e.Handled = true;
            // The bool that ProcessPage returns is not used here; a failed check just leaves the
            // page as it is.
            ProcessPage(e.Page);
        }

        private void wizardControl_FinishClick(object sender, CancelEventArgs e)
        {
            // Finish is cancelled so the form stays open while the import runs; thread_Complete
            // closes it when nothing is left.
            e.Cancel = true;
            // Finish always runs the import step, whichever page it was pressed on.
            ProcessPage(completionWizardPage);
        }

        /// <summary>
        /// Запускает операцию, соответствующую странице мастера.
        /// </summary>
        private bool ProcessPage(BaseWizardPage page)
        {
            // Each branch checks its page's input, returns false after a message or with no
            // message, and otherwise sets the job Type, shows the busy panel and starts the
            // worker. Only the starting branches reach the final true.
            if (page == welcomeWizardPage)
            {
                ExternalConnectionSettings settings = externalConnectionControl.BuildSettings();
                // A null result means the control rejected its input; this method adds no message
                // of its own.
                if (settings == null)
                {
                    return false;
                }
                string name = cbxConnection.SelectedItem as string;
                if (string.IsNullOrWhiteSpace(name))
                {
                    XtraMessageBox.Show(this, StringTable.Get(14296), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    cbxConnection.Focus();
                    return false;
                }
                // The name taken from the combo becomes the key under which thread_Complete saves
                // these settings after a successful connect.
                settings.Name = name;
                param.SetConnectionSettings(settings);
                param.Type = ExportMode.Connect;
                SetProgressDescription(page, StringTable.Get(6922));
                SetPageBusy(page, true);
                // VspThread raises Work with this job as e.Argument, and thread_Work casts it back
                // to ImportJob.
                thread.Run(param);
            }
            else if (page == wizardPageData)
            {
                if (cbxThisSystemNode.EditValue == null)
                {
                    XtraMessageBox.Show(this, StringTable.Get(14414), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // Only the Id is kept, so the job does not hold the UI session's object across
                // threads.
                param.SystemNodeId = ((DbSystemNode)cbxThisSystemNode.EditValue).Id;
                // Selection is recomputed from the tree each time Next is pressed, so changing the
                // checks and going forward again replaces the earlier choice.
                param.ExternalData.ResetSelection();
                // The checks below read param.GetSelectedObjects() after the reset and after the
                // keys from the tree have been applied.
                param.SetRecordKeys(externalDataTree.GetRemovableObjects());
                if (param.GetSelectedObjects().Count == 0)
                {
                    XtraMessageBox.Show(this, StringTable.Get(14512), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // Selected objects with errors are allowed only after the user confirms.
                if (param.GetSelectedObjects().Any(c => (int)c.GetError() > 0) &&
                    XtraMessageBox.Show(this, StringTable.Get(6808), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return false;
                }
                // The form configuration, including the archive options, is saved here, before the
                // row counts are loaded and before any import runs.
                SaveConfiguraton();
                param.Type = ExportMode.LoadInfo;
                SetProgressDescription(page, StringTable.Get(6922));
                SetPageBusy(page, true);
                thread.Run(param);
            }
            else
            {
                // Only items whose tree nodes are still enabled are queued. Nodes that were
                // disabled for an error or by an earlier run drop out, so a later Finish runs only
                // what remains.
                List<ExportNode> items = GetEnabledItems(true);
                if (items.Count == 0)
                {
                    XtraMessageBox.Show(this, StringTable.Get(14618), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // The pending list is replaced, not added to, so items from an earlier run are not
                // imported twice.
                param.GetPendingItems().Clear();
                param.GetPendingItems().AddRange(items);
                param.Type = ExportMode.Import;
                SetProgressDescription(page, StringTable.Get(6922));
                SetPageBusy(page, true);
                thread.Run(param);
            }
            return true;
        }

        /// <summary>
        /// Элементы, узлы которых доступны в списке.
        /// </summary>
        private List<ExportNode> GetEnabledItems(bool forImport)
        {
            // The result keeps the order of param.GetItems(), which FillItemsTree builds with the
            // common node first and then devices by name.
            List<ExportNode> result = new List<ExportNode>();
            foreach (ExportNode item in param.GetItems())
            {
                ExportNode current = item;
                // Matches by reference, not by name, so two devices with the same name stay
                // separate.
                TreeListNode node = treeListItems.FindNode(n => ReferenceEquals(current, n.GetValue(colItem)));
                // An item with no node in the tree is left out, as is an item whose node has been
                // disabled.
                if (node != null && treeListItems.GetEnableNode(node))
                {
                    result.Add(current);
                }
            }
            return result;
        }

        private void thread_Work(object sender, VspThreadWorkEventArgs e)
        {
            // This runs on the worker thread and touches no controls. It reports through
            // worker.SetProgress, which raises ProgressChanged for thread_ProgressChanged.
            ImportJob job = (ImportJob)e.Argument;
            VspThread worker = (VspThread)sender;
            // The job gets the worker for progress reports and the event args for cancellation, so
            // the connection methods called below can report progress and stop early.
            job.SetProgressReporter(worker);
            job.SetCancellation(e);
            if (job.Type == ExportMode.Connect)
            {
                worker.SetProgress(StringTable.Get(7188));
                // A previous source connection is disposed before reconnecting, so pressing Next
                // again on the first page does not leak it.
                if (job.GetFirstStep() != null)
                {
                    job.GetFirstStep().Dispose();
                    job.SetFirstStep(null);
                }
                // The factory picks the connection class from the settings the user built on the
                // first page.
                job.SetFirstStep(ConnectionFactory.CreateConnection(job.GetConnectionSettings()));
                try
                {
                    job.GetFirstStep().Open(true);
                }
                catch (Exception ex)
                {
                    if (VspCommonHelper.IsCancelException(ex))
                    {
                        throw;
                    }
                    // Connection failures other than cancellation are wrapped so the user sees one
                    // message with the inner exception attached.
                    throw new UserException(StringTable.Get(14684), ex);
                }
                // The loaded external data is what the data tree shows and what the selection and
                // the item list are built from later.
                job.ExternalData = job.GetFirstStep().LoadExternalData(job);
                // The unit of work is used only to read the common properties and is disposed when
                // the equipment check ends.
                using (Session session = job.GetClient().CreateUnitOfWork(false))
                {
                    CommonProperties properties = CommonProperties.FromDb(session);
                    foreach (IExternalEquip equip in job.ExternalData.Equips.Values)
                    {
                        // Equipment types that are not in release state are marked not allowed,
                        // unless debug types are permitted in the database properties or the
                        // application runs in debug mode; devices that already carry an error are
                        // left as they are.
                        if (equip.GetError() == ErrorEnum.Unknown && equip.EquipType != null &&
                            equip.EquipType.GetUsage() != null && !VspGlobal.IsDebug &&
                            equip.EquipType.GetUsage().State != UsageStateEnum.Release)
                        {
                            // For example, a type in Debug state passes when AllowDebugEquips is
                            // true. A Debug type without that permission, or a type in any other
                            // non-release state, is marked EquipTypeNotAllowed.
                            if (equip.EquipType.GetUsage().State != UsageStateEnum.Debug || !properties.AllowDebugEquips)
                            {
                                equip.SetError(ErrorEnum.EquipTypeNotAllowed);
                            }
                        }
                    }
                }
                // The result must be non-null, or thread_Complete returns without moving to the
                // next page.
                e.Result = ErrorEnum.Ok;
            }
            else if (job.Type == ExportMode.LoadInfo)
            {
                worker.SetProgress(StringTable.Get(7188));
                // This step needs the first-step connection opened by Connect; it fills in the row
                // counts that FillItemsTree sums and that the import loop uses to split reads into
                // parts.
                job.GetFirstStep().UpdateArchiveRowCounts(job);
                e.Result = ErrorEnum.Ok;
            }
            else if (job.Type == ExportMode.Import)
            {
                worker.SetProgress(StringTable.Get(14792));
                // The target connection is rebuilt for each import run against this system's own
                // database.
                if (job.GetSecondStep() != null)
                {
                    job.GetSecondStep().Dispose();
                    job.SetSecondStep(null);
                }
                // The target is always an ObvaTo4 database through VspClient.Default, whatever
                // kind of source was chosen on the first page.
                ExternalConnectionSettingsObvaTo4 targetSettings = new ExternalConnectionSettingsObvaTo4();
                targetSettings.SourceType = ObvaTo4SourceTypeEnum.Database;
                targetSettings.SetClient(VspClient.Default);
                job.SetSecondStep(new ArchiveExchangeConnection(targetSettings));
                job.GetSecondStep().Open(true);
                // The common settings node is written first and always, before any device
                // archives, even when it was not among the pending items.
                ExportNode commonNode = job.GetItems().FirstOrDefault(c => c.Type == ExportNodeType.Common);
                if (commonNode != null)
                {
                    worker.SetProgress(StringTable.Get(14828));
                    // PersistExternalData writes the job's external data through the target
                    // connection; the common node is then marked Ok and reported, so its tree row
                    // shows as done.
                    job.GetSecondStep().PersistExternalData(job);
                    commonNode.SetError(ErrorEnum.Ok);
                    worker.SetProgress(commonNode);
                    // The short sleeps between steps give the UI thread time to show each progress
                    // message.
                    VspThread.Sleep(100);
                }
                int lastPercent = -1;
                int processed = 0;
                int rowsSinceCollect = 0;
                worker.SetProgress(StringTable.Get(14792));
                // Taking an array fixes the device list and its length, which the percent
                // calculation below divides by; the common node is left out here because it was
                // handled above.
                ExportNode[] equipNodes = job.GetPendingItems().Where(c => c.Type == ExportNodeType.Equip).ToArray();
                foreach (ExportNode node in equipNodes)
                {
                    try
                    {
                        ErrorEnum error = ErrorEnum.Ok;
                        foreach (ArchiveQuery query in node.GetQueries())
                        {
                            ArchiveChannel channel = query as ArchiveChannel;
                            // Queries that are not archive channels, and channels with no existing
                            // rows, are skipped without touching the error.
                            if (channel == null || channel.GetTableInfo().ExistRowCount <= 0)
                            {
                                continue;
                            }
                            int rowCount = channel.GetTableInfo().ExistRowCount;
                            int rowsAtPart = channel.Data.RowsAtPart;
                            // Ceiling division so a trailing partial chunk still gets its own
                            // part: 1000 rows at 300 per part gives 3 + 1 = 4 parts, while 900
                            // rows gives exactly 3. A RowsAtPart of zero would throw here.
                            int partCount = rowCount % rowsAtPart != 0 ? rowCount / rowsAtPart + 1 : rowCount / rowsAtPart;
                            DateTime? minTime = null;
                            // The loop stops at the first part that sets an error, so later parts
                            // of a failed channel are never read, but the next channel still runs
                            // with the same error value and is also skipped.
                            for (int part = 0; part < partCount && error == ErrorEnum.Ok; part++)
                            {
                                // A single-part read passes a null index rather than 0, so the
                                // reader and writer can tell an unsplit table from the first of
                                // several parts.
                                int? partIndex = partCount > 1 ? part : (int?)null;
                                // ReadArchive reports failure through the query's error rather
                                // than by throwing, which is why the error is checked straight
                                // after the call.
                                DataTable table = job.GetFirstStep().ReadArchive(job, query, partIndex);
                                if ((int)query.GetError() > 0)
                                {
                                    // Only the first read error is kept; a later query error never
                                    // overwrites it.
                                    if (error == ErrorEnum.Ok)
                                    {
                                        error = query.GetError();
                                    }
                                }
                                else if (table != null)
                                {
                                    if (table.Rows.Count > 0)
                                    {
                                        DataColumn colTimeStamp = table.Columns[DbBaseArchive.StoreFields.TimeStamp];
                                        if (colTimeStamp != null)
                                        {
                                            // minTime tracks the earliest timestamp across all
                                            // parts of the channel and is passed by reference, so
                                            // the writer sees and may adjust the running minimum;
                                            // the last-part flag lets it act once all parts are
                                            // in.
                                            int minStamp = table.Rows.Cast<DataRow>().Select(row => row.Field<int>(colTimeStamp)).Min();
                                            DateTime time = new ArchiveTimeStamp(channel.GetArchiveInfo().Span, minStamp, (DateTime?)null).Time;
                                            if (!minTime.HasValue || time < minTime.Value)
                                            {
                                                minTime = time;
                                            }
                                        }
                                        // The write may set an error on the query; that error
                                        // replaces the local one and ends the part loop.
                                        job.GetSecondStep().WriteArchive(job, query, table, partIndex, part == partCount - 1, ref minTime);
                                        if (query.GetError() != ErrorEnum.Ok)
                                        {
                                            error = query.GetError();
                                        }
                                        rowsSinceCollect += table.Rows.Count;
                                        table.Dispose();
                                    }
                                    // Rows are counted across parts and channels; after at least
                                    // 750 written rows the process forces a collection to limit
                                    // memory held by disposed tables during long imports.
                                    if (rowsSinceCollect >= 750)
                                    {
                                        rowsSinceCollect = 0;
                                        GC.Collect();
                                        GC.WaitForPendingFinalizers();
                                    }
                                }
                                else
                                {
                                    // A null table with no query error is still treated as a
                                    // failed read for the whole device.
                                    error = ErrorEnum.ReadFailed;
                                }
                            }
                        }
                        // The device ends up with the first error met across its channels, or Ok
                        // when every part was read and written.
                        node.SetError(error);
                        worker.SetProgress(node);
                        GC.Collect();
                        VspThread.Sleep(100);
                    }
                    catch (Exception ex)
                    {
                        // Cancellation must escape the per-device handler so the thread stops; any
                        // other exception marks only this device as failed and the loop moves on
                        // to the next one.
                        if (VspCommonHelper.IsCancelException(ex))
                        {
                            throw;
                        }
                        // Any exception other than cancellation is recorded as WriteFailed,
                        // whatever step threw it.
                        node.SetError(ErrorEnum.WriteFailed);
                        worker.SetProgress(node);
                    }
                    processed++;
                    // Percent is integer-based on equip nodes only, so 1 of 3 gives 33 and the
                    // text is updated only when that value changes. The array is never empty here
                    // because the loop body would not run.
                    int percent = processed * 100 / equipNodes.Length;
                    if (lastPercent != percent)
                    {
                        lastPercent = percent;
                        worker.SetProgress(string.Format(StringTable.Get(14868), lastPercent));
                    }
                    VspThread.Sleep(100);
                }
                // Sets the final progress message after all devices have been processed.
                worker.SetProgress(StringTable.Get(7346));
                e.Result = ErrorEnum.Ok;
            }
        }

        private void thread_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            // String reports update the panel of the page that is selected when the report
            // arrives; when no panel maps to that page, nothing changes.
            if (e.UserState is string)
            {
                ProgressPanel progressPanel = GetProgressPanel(wizardControl.SelectedPage);
                if (progressPanel != null)
                {
                    progressPanel.Description = (string)e.UserState;
                }
            }
            else if (e.UserState is ExportNode)
            {
                ExportNode item = (ExportNode)e.UserState;
                // Nodes are found by item object, so the reported item must be one that
                // FillItemsTree added.
                TreeListNode node = treeListItems.ObjectNodes[item];
                // A finished item is unchecked and disabled so GetEnabledItems leaves it out of
                // any later run.
                if (node.Checked)
                {
                    node.Checked = false;
                }
                treeListItems.SetEnableNode(node, false);
                // A successful item shows a done status; a failed one shows its numeric code and
                // description in the same format that FillItemsTree uses.
                if (item.GetError() == ErrorEnum.Ok)
                {
                    node.SetValue(colStatus, StringTable.Get(7376));
                    return;
                }
                node.SetValue(colStatus, string.Format(StringTable.Get(7428), (int)item.GetError(),
                    VspCommonHelper.GetDescription<ErrorEnum>(item.GetError())));
            }
        }

        private void thread_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // The busy state and the cancel dialog are cleared first, for every outcome,
            // cancellation included.
            SetPageBusy(wizardControl.SelectedPage, false);
            CloseFormCancel();
            // A cancelled run, or one ended by a confirmed close, shows no message and does not
            // change the page.
            if (e.IsCanceled || _isUserClose)
            {
                return;
            }
            // An exception from thread_Work, such as the UserException for a failed connection, is
            // shown here, and the wizard stays on the page.
            if (e.Error != null)
            {
                VspFormError.TryShow(this, e.Error, VspFormErrorModeEnum.Error, null, SystemIcons.Information);
                return;
            }
            if (e.Result == null)
            {
                return;
            }
            // The result is either an ErrorEnum or an AsdvReaderResult; any other non-null type
            // would throw on the cast.
            ErrorEnum error = e.Result is ErrorEnum ? (ErrorEnum)e.Result : ((AsdvReaderResult)e.Result).Error;
            if (error != ErrorEnum.Ok)
            {
                // Connection and access errors are shown as plain information without an error
                // code; every other error shows its numeric code and description.
                if (error == ErrorEnum.ConnectionFailed || error == ErrorEnum.AccessDenied)
                {
                    XtraMessageBox.Show(this, VspCommonHelper.GetDescription<ErrorEnum>(error), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                XtraMessageBox.Show(this, string.Format(StringTable.Get(7428), (int)error, VspCommonHelper.GetDescription<ErrorEnum>(error)),
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // After Connect, the connection is saved and the wizard moves to the data page, unless
            // no data loaded or the user declines the archive-store prompt.
            if (param.Type == ExportMode.Connect)
            {
                if (param.ExternalData == null)
                {
                    XtraMessageBox.Show(this, StringTable.Get(7462), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // For the ObvaTo3 source with a particular database provider and an archive
                // store that is not in use, the user must confirm before the connection is saved
                // and the wizard moves on.
                if (param.GetConnectionSettings().Type == ExternalConnectionTypeEnum.ObvaTo3)
                {
                    ExternalConnectionSettingsObvaTo3 settings = param.GetConnectionSettings() as ExternalConnectionSettingsObvaTo3;
                    ExternalSettingsImporter importer = param.GetFirstStep() as ExternalSettingsImporter;
                    if (settings != null && settings.GetDbSettings() != null &&
                        settings.GetDbSettings().Provider == StringTable.Get(14914) &&
                        importer != null && !importer.ArchiveStoreInUse &&
                        XtraMessageBox.Show(this, StringTable.Get(14934), VspFormManager.AppCaptionName,
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        return;
                    }
                }
                // The connection is saved and remembered as last used only after a successful
                // connect.
                VspExternalGlobal.Configuration.Connections[param.GetConnectionSettings().Name] = param.GetConnectionSettings();
                VspExternalGlobal.Configuration.LastConnectionName = param.GetConnectionSettings().Name;
                VspExternalGlobal.Configuration.Save();
                try
                {
                    // The flag suppresses cbxConnection_SelectedIndexChanged so selecting the
                    // just-saved name does not reload settings over the ones in use.
                    _isAutoSelectedConnection = true;
                    // A name is added and selected only when it is new; a name that is already
                    // listed stays as it is.
                    if (!cbxConnection.Properties.Items.Contains(param.GetConnectionSettings().Name))
                    {
                        cbxConnection.Properties.Items.Add(param.GetConnectionSettings().Name);
                        cbxConnection.SelectedItem = param.GetConnectionSettings().Name;
                    }
                }
                finally
                {
                    _isAutoSelectedConnection = false;
                }
                ((VspDataControl)externalDataTree).LoadData(new object[] { param });
                // The page is set directly, because NextClick marked its event handled and did not
                // move the wizard.
                wizardControl.SelectedPage = wizardPageData;
                return;
            }
            if (param.Type == ExportMode.LoadInfo)
            {
                // The tree is rebuilt from the current selection every time LoadInfo completes, so
                // earlier statuses and disabled nodes are discarded.
                bool isFilled = FillItemsTree();
                // Finish is enabled only while some tree node is still enabled; nodes are disabled
                // as they are processed or when they already carry an error.
                completionWizardPage.AllowFinish = GetEnabledItems(false).Count > 0;
                if (!isFilled)
                {
                    XtraMessageBox.Show(this, StringTable.Get(7462), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                wizardControl.SelectedPage = completionWizardPage;
                return;
            }
            if (param.Type == ExportMode.Import)
            {
                // Any pending item that does not end with Ok, the common node included if it was
                // pending, counts as an error.
                bool hasErrors = param.GetPendingItems().Any(c => c.GetError() != ErrorEnum.Ok);
                if (!hasErrors)
                {
                    XtraMessageBox.Show(this, StringTable.Get(7522), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    XtraMessageBox.Show(this, StringTable.Get(7594), VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // Items disabled by this run drop out of the count, so Finish stays available only
                // for items still waiting.
                int count = GetEnabledItems(false).Count;
                completionWizardPage.AllowFinish = count > 0;
                // The form closes by itself only when every item is done and none failed; if any
                // failed it stays open to show the status column.
                if (count == 0 && !hasErrors)
                {
                    // Setting the flag before Close marks the close as intended, so the completion
                    // handling and the close prompt do not step in.
                    _isUserClose = true;
                    Close();
                }
            }
        }

        /// <summary>
        /// Заполняет список элементов для импорта.
        /// </summary>
        private bool FillItemsTree()
        {
            try
            {
                // The item list is rebuilt from scratch each time, and the common node is always
                // the first entry.
                param.GetItems().Clear();
                ExportNode node = new ExportNode(ExportNodeType.Common);
                node.Name = StringTable.Get(7702);
                param.GetItems().Add(node);
                // Device nodes are added only when at least one archive type is chosen; otherwise
                // only the common node is listed.
                if (param.GetErrorLog().GetArchiveTypes().Count > 0)
                {
                    // Only selected objects that are external equipment become device nodes, and
                    // they are ordered by name.
                    foreach (IExternalEquip equip in param.GetSelectedObjects().OfType<IExternalEquip>().OrderBy(c => c.GetName()))
                    {
                        List<ArchiveQuery> queries = new List<ArchiveQuery>();
                        foreach (ArchiveChannel channel in equip.GetChannels())
                        {
                            // Channels that are not selected are skipped, so only the checked
                            // archive channels are read for a device.
                            if (channel.IsSelected())
                            {
                                queries.Add(channel);
                            }
                        }
                        // Devices with no selected channels get no node and are not imported.
                        if (queries.Count > 0)
                        {
                            node = new ExportNode(ExportNodeType.Equip);
                            node.Name = equip.GetName();
                            node.GetQueries().AddRange(queries);
                            param.GetItems().Add(node);
                        }
                    }
                }
                treeListItems.ClearNodes();
                treeListItems.DisabledNodes.Clear();
                treeListItems.BeginUpdate();
                foreach (ExportNode item in param.GetItems())
                {
                    // The four values follow the column order colItem, colName, colInfo,
                    // colStatus, and the item itself is stored in the first column so nodes can be
                    // matched by reference.
                    object[] values = new object[4];
                    ErrorEnum error = item.GetError();
                    values[0] = item;
                    values[1] = item.Name;
                    string info = "";
                    if (error == ErrorEnum.Ok && item.Type == ExportNodeType.Equip)
                    {
                        List<ArchiveChannel> channels = item.GetQueries().OfType<ArchiveChannel>().ToList();
                        if (channels.Count > 0)
                        {
                            // For example, two channels with 100 and 250 existing rows show a
                            // total of 350; if any channel has no table info, a different text
                            // replaces the count.
                            if (channels.All(c => c.GetTableInfo() != null))
                            {
                                info = string.Format(StringTable.Get(7742), channels.Sum(c => c.GetTableInfo().ExistRowCount));
                            }
                            else
                            {
                                info = string.Format(StringTable.Get(7792));
                            }
                        }
                        else
                        {
                            info = StringTable.Get(7854);
                        }
                    }
                    values[2] = info;
                    if (error == ErrorEnum.Ok)
                    {
                        values[3] = "";
                        // Items without an error are reset to Undefined so a later import can tell
                        // untouched items from ones it finished with None.
                        item.SetError(ErrorEnum.Unknown);
                    }
                    else
                    {
                        values[3] = string.Format(StringTable.Get(7428), (int)error, VspCommonHelper.GetDescription<ErrorEnum>(error));
                        item.SetError(error);
                    }
                    // The node is keyed by its item in ObjectNodes, which thread_ProgressChanged
                    // uses to find the row to update.
                    TreeListNode treeNode = treeListItems.ObjectNodes.Add(item, (TreeListNode)null, values);
                    if (error != ErrorEnum.Ok)
                    {
                        // Items that already have an error are disabled, so GetEnabledItems never
                        // queues them for import.
                        treeListItems.SetEnableNode(treeNode, false);
                    }
                }
                treeListItems.EndUpdate();
                return true;
            }
            catch
            {
                // EndUpdate is repeated on failure so the tree does not stay locked after an
                // exception; the caller reports the failure from the false result.
                treeListItems.EndUpdate();
                // The false result makes thread_Complete show an error message and stay on the
                // data page.
                return false;
            }
        }

        #endregion Private Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls. The page order welcome, data, completion is what
        /// wizardControl_SelectedPageChanged walks back over, and the thread's Work, Complete and
        /// ProgressChanged events are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormDataImport));
            this.wizardControl = new WizardControl();
            this.welcomeWizardPage = new WelcomeWizardPage();
            this.progressPanelConnection = new ProgressPanel();
            this.externalConnectionControl = new VspExternalConnectionControl();
            this.lblConnection = new LabelControl();
            this.cbxConnection = new ComboBoxEdit();
            this.completionWizardPage = new CompletionWizardPage();
            this.progressPanelCompletion = new ProgressPanel();
            this.lblItems = new LabelControl();
            this.treeListItems = new VspTreeList();
            this.colItem = new TreeListColumn();
            this.colName = new TreeListColumn();
            this.colInfo = new TreeListColumn();
            this.colStatus = new TreeListColumn();
            this.wizardPageData = new WizardPage();
            this.progressPanelData = new ProgressPanel();
            this.cbxThisSystemNode = new ImageComboBoxEdit();
            this.lblThisSystemNode = new LabelControl();
            this.externalDataTree = new VspDataControlExternalDataTree();
            this.lblExternalData = new LabelControl();
            this.thread = new VspThread(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.wizardControl.SuspendLayout();
            this.welcomeWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxConnection.Properties)).BeginInit();
            this.completionWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListItems)).BeginInit();
            this.wizardPageData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxThisSystemNode.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Appearance.AeroWizardTitle.BackColor = Color.Transparent;
            this.wizardControl.Appearance.AeroWizardTitle.Options.UseBackColor = true;
            this.wizardControl.Appearance.ExteriorPage.BackColor = Color.Transparent;
            this.wizardControl.Appearance.ExteriorPage.Options.UseBackColor = true;
            this.wizardControl.Appearance.ExteriorPageTitle.BackColor = Color.Transparent;
            this.wizardControl.Appearance.ExteriorPageTitle.Options.UseBackColor = true;
            this.wizardControl.Appearance.Page.BackColor = Color.Transparent;
            this.wizardControl.Appearance.Page.Options.UseBackColor = true;
            this.wizardControl.Appearance.PageTitle.BackColor = Color.Transparent;
            this.wizardControl.Appearance.PageTitle.Options.UseBackColor = true;
            this.wizardControl.Controls.Add(this.welcomeWizardPage);
            this.wizardControl.Controls.Add(this.completionWizardPage);
            this.wizardControl.Controls.Add(this.wizardPageData);
            this.wizardControl.Dock = DockStyle.Fill;
            this.wizardControl.FinishText = StringTable.Get(7878);
            this.wizardControl.Location = new Point(0, 0);
            this.wizardControl.Name = StringTable.Get(7900);
            this.wizardControl.Pages.AddRange(new BaseWizardPage[] {
                this.welcomeWizardPage,
                this.wizardPageData,
                this.completionWizardPage});
            this.wizardControl.Size = new Size(784, 561);
            this.wizardControl.Text = "";
            this.wizardControl.WizardStyle = WizardStyle.WizardAero;
            this.wizardControl.SelectedPageChanged += new WizardPageChangedEventHandler(this.wizardControl_SelectedPageChanged);
            this.wizardControl.FinishClick += new CancelEventHandler(this.wizardControl_FinishClick);
            this.wizardControl.NextClick += new WizardCommandButtonClickEventHandler(this.wizardControl_NextClick);
            // 
            // welcomeWizardPage
            // 
            this.welcomeWizardPage.Controls.Add(this.progressPanelConnection);
            this.welcomeWizardPage.Controls.Add(this.externalConnectionControl);
            this.welcomeWizardPage.Controls.Add(this.lblConnection);
            this.welcomeWizardPage.Controls.Add(this.cbxConnection);
            this.welcomeWizardPage.Name = StringTable.Get(15034);
            this.welcomeWizardPage.Size = new Size(724, 393);
            this.welcomeWizardPage.Text = StringTable.Get(15082);
            // 
            // progressPanelConnection
            // 
            this.progressPanelConnection.Anchor = AnchorStyles.None;
            this.progressPanelConnection.Appearance.BackColor = Color.Transparent;
            this.progressPanelConnection.Appearance.Options.UseBackColor = true;
            this.progressPanelConnection.AppearanceCaption.Font = new Font(StringTable.Get(7990), 12F);
            this.progressPanelConnection.AppearanceCaption.Options.UseFont = true;
            this.progressPanelConnection.AppearanceDescription.Font = new Font(StringTable.Get(7990), 8.25F);
            this.progressPanelConnection.AppearanceDescription.Options.UseFont = true;
            this.progressPanelConnection.BorderStyle = BorderStyles.Simple;
            this.progressPanelConnection.Caption = "";
            this.progressPanelConnection.CaptionToDescriptionDistance = 4;
            this.progressPanelConnection.ImageHorzOffset = 10;
            this.progressPanelConnection.Location = new Point(40, 310);
            this.progressPanelConnection.Name = StringTable.Get(15130);
            this.progressPanelConnection.ShowCaption = false;
            this.progressPanelConnection.Size = new Size(350, 50);
            this.progressPanelConnection.TabIndex = 14;
            this.progressPanelConnection.Visible = false;
            // 
            // externalConnectionControl
            // 
            this.externalConnectionControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.externalConnectionControl.AutoScroll = true;
            this.externalConnectionControl.Location = new Point(10, 40);
            this.externalConnectionControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.externalConnectionControl.LookAndFeel.UseWindowsXPTheme = true;
            this.externalConnectionControl.Name = StringTable.Get(15172);
            this.externalConnectionControl.Size = new Size(698, 335);
            this.externalConnectionControl.TabIndex = 17;
            // 
            // lblConnection
            // 
            this.lblConnection.Location = new Point(20, 17);
            this.lblConnection.Name = StringTable.Get(8092);
            this.lblConnection.Size = new Size(77, 13);
            this.lblConnection.TabIndex = 1;
            this.lblConnection.Text = StringTable.Get(15226);
            // 
            // cbxConnection
            // 
            this.cbxConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbxConnection.Location = new Point(103, 14);
            this.cbxConnection.Name = StringTable.Get(15256);
            this.cbxConnection.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.cbxConnection.Properties.Sorted = true;
            this.cbxConnection.Size = new Size(595, 20);
            this.cbxConnection.TabIndex = 16;
            this.cbxConnection.SelectedIndexChanged += new EventHandler(this.cbxConnection_SelectedIndexChanged);
            // 
            // completionWizardPage
            // 
            this.completionWizardPage.Controls.Add(this.progressPanelCompletion);
            this.completionWizardPage.Controls.Add(this.lblItems);
            this.completionWizardPage.Controls.Add(this.treeListItems);
            this.completionWizardPage.Name = StringTable.Get(8184);
            this.completionWizardPage.Size = new Size(724, 393);
            this.completionWizardPage.Text = StringTable.Get(8212);
            // 
            // progressPanelCompletion
            // 
            this.progressPanelCompletion.Anchor = AnchorStyles.None;
            this.progressPanelCompletion.Appearance.BackColor = Color.Transparent;
            this.progressPanelCompletion.Appearance.Options.UseBackColor = true;
            this.progressPanelCompletion.AppearanceCaption.Font = new Font(StringTable.Get(7990), 12F);
            this.progressPanelCompletion.AppearanceCaption.Options.UseFont = true;
            this.progressPanelCompletion.AppearanceDescription.Font = new Font(StringTable.Get(7990), 8.25F);
            this.progressPanelCompletion.AppearanceDescription.Options.UseFont = true;
            this.progressPanelCompletion.BorderStyle = BorderStyles.Simple;
            this.progressPanelCompletion.Caption = "";
            this.progressPanelCompletion.CaptionToDescriptionDistance = 4;
            this.progressPanelCompletion.ImageHorzOffset = 10;
            this.progressPanelCompletion.Location = new Point(40, 317);
            this.progressPanelCompletion.Name = StringTable.Get(8398);
            this.progressPanelCompletion.ShowCaption = false;
            this.progressPanelCompletion.Size = new Size(350, 50);
            this.progressPanelCompletion.TabIndex = 2;
            this.progressPanelCompletion.Visible = false;
            // 
            // lblItems
            // 
            this.lblItems.Location = new Point(16, 20);
            this.lblItems.Name = StringTable.Get(8322);
            this.lblItems.Size = new Size(128, 13);
            this.lblItems.TabIndex = 0;
            this.lblItems.Text = StringTable.Get(8474);
            // 
            // treeListItems
            // 
            this.treeListItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeListItems.Columns.AddRange(new TreeListColumn[] {
                this.colItem,
                this.colName,
                this.colInfo,
                this.colStatus});
            this.treeListItems.Cursor = Cursors.Default;
            this.treeListItems.Location = new Point(16, 39);
            this.treeListItems.Name = StringTable.Get(8522);
            this.treeListItems.OptionsBehavior.Editable = false;
            this.treeListItems.OptionsMenu.EnableColumnMenu = false;
            this.treeListItems.OptionsMenu.EnableFooterMenu = false;
            this.treeListItems.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListItems.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeListItems.OptionsSelection.MultiSelect = true;
            this.treeListItems.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListItems.OptionsView.FocusRectStyle = DrawFocusRectStyle.None;
            this.treeListItems.OptionsView.ShowHorzLines = false;
            this.treeListItems.OptionsView.ShowIndentAsRowStyle = true;
            this.treeListItems.OptionsView.ShowIndicator = false;
            this.treeListItems.OptionsView.ShowVertLines = false;
            this.treeListItems.Size = new Size(696, 344);
            this.treeListItems.TabIndex = 1;
            // 
            // colItem
            // 
            this.colItem.FieldName = StringTable.Get(8548);
            this.colItem.Name = StringTable.Get(8564);
            this.colItem.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            // 
            // colName
            // 
            this.colName.Caption = StringTable.Get(3658);
            this.colName.FieldName = StringTable.Get(48);
            this.colName.MinWidth = 34;
            this.colName.Name = StringTable.Get(8586);
            this.colName.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colName.Width = 114;
            // 
            // colInfo
            // 
            this.colInfo.Caption = StringTable.Get(8604);
            this.colInfo.FieldName = StringTable.Get(8620);
            this.colInfo.Name = StringTable.Get(8632);
            this.colInfo.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            this.colInfo.Visible = true;
            this.colInfo.VisibleIndex = 1;
            // 
            // colStatus
            // 
            this.colStatus.Caption = StringTable.Get(8650);
            this.colStatus.FieldName = StringTable.Get(8672);
            this.colStatus.Name = StringTable.Get(8686);
            this.colStatus.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            this.colStatus.Visible = true;
            this.colStatus.VisibleIndex = 2;
            this.colStatus.Width = 114;
            // 
            // wizardPageData
            // 
            this.wizardPageData.Controls.Add(this.progressPanelData);
            this.wizardPageData.Controls.Add(this.cbxThisSystemNode);
            this.wizardPageData.Controls.Add(this.lblThisSystemNode);
            this.wizardPageData.Controls.Add(this.externalDataTree);
            this.wizardPageData.Controls.Add(this.lblExternalData);
            this.wizardPageData.Name = StringTable.Get(7916);
            this.wizardPageData.Size = new Size(724, 393);
            this.wizardPageData.Text = StringTable.Get(15292);
            // 
            // progressPanelData
            // 
            this.progressPanelData.Anchor = AnchorStyles.None;
            this.progressPanelData.Appearance.BackColor = Color.Transparent;
            this.progressPanelData.Appearance.Options.UseBackColor = true;
            this.progressPanelData.AppearanceCaption.Font = new Font(StringTable.Get(7990), 12F);
            this.progressPanelData.AppearanceCaption.Options.UseFont = true;
            this.progressPanelData.AppearanceDescription.Font = new Font(StringTable.Get(7990), 8.25F);
            this.progressPanelData.AppearanceDescription.Options.UseFont = true;
            this.progressPanelData.BorderStyle = BorderStyles.Simple;
            this.progressPanelData.Caption = "";
            this.progressPanelData.CaptionToDescriptionDistance = 4;
            this.progressPanelData.ImageHorzOffset = 10;
            this.progressPanelData.Location = new Point(37, 283);
            this.progressPanelData.Name = StringTable.Get(8034);
            this.progressPanelData.ShowCaption = false;
            this.progressPanelData.Size = new Size(350, 50);
            this.progressPanelData.TabIndex = 19;
            this.progressPanelData.Visible = false;
            // 
            // cbxThisSystemNode
            // 
            this.cbxThisSystemNode.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbxThisSystemNode.Location = new Point(232, 361);
            this.cbxThisSystemNode.Name = StringTable.Get(15344);
            this.cbxThisSystemNode.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.cbxThisSystemNode.Size = new Size(310, 20);
            this.cbxThisSystemNode.TabIndex = 18;
            // 
            // lblThisSystemNode
            // 
            this.lblThisSystemNode.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblThisSystemNode.Location = new Point(16, 364);
            this.lblThisSystemNode.Name = StringTable.Get(15378);
            this.lblThisSystemNode.Size = new Size(210, 13);
            this.lblThisSystemNode.TabIndex = 17;
            this.lblThisSystemNode.Text = StringTable.Get(15412);
            // 
            // externalDataTree
            // 
            this.externalDataTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.externalDataTree.BorderStyle = BorderStyle.FixedSingle;
            this.externalDataTree.Location = new Point(16, 39);
            this.externalDataTree.Name = StringTable.Get(8072);
            this.externalDataTree.SecondImagesTree = null;
            this.externalDataTree.Size = new Size(692, 316);
            this.externalDataTree.TabIndex = 5;
            // 
            // lblExternalData
            // 
            this.lblExternalData.Location = new Point(16, 20);
            this.lblExternalData.Name = StringTable.Get(8444);
            this.lblExternalData.Size = new Size(163, 13);
            this.lblExternalData.TabIndex = 4;
            this.lblExternalData.Text = StringTable.Get(15490);
            // 
            // thread
            // 
            this.thread.Priority = System.Threading.ThreadPriority.BelowNormal;
            this.thread.ThreadName = StringTable.Get(15550);
            this.thread.Work += new VspThread.VspThreadWorkHandler(this.thread_Work);
            this.thread.Complete += new VspThread.VspThreadCompleteHandler(this.thread_Complete);
            this.thread.ProgressChanged += new VspThread.VspThreadProgressChangedHandler(this.thread_ProgressChanged);
            // 
            // VspFormDataImport
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 561);
            this.Controls.Add(this.wizardControl);
            this.Icon = (Icon)resources.GetObject(StringTable.Get(8734));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new Size(600, 500);
            this.Name = StringTable.Get(15578);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = StringTable.Get(15616);
            this.FormClosing += new FormClosingEventHandler(this.VspFormDataImport_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.VspFormDataImport_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.wizardControl.ResumeLayout(false);
            this.welcomeWizardPage.ResumeLayout(false);
            this.welcomeWizardPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxConnection.Properties)).EndInit();
            this.completionWizardPage.ResumeLayout(false);
            this.completionWizardPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListItems)).EndInit();
            this.wizardPageData.ResumeLayout(false);
            this.wizardPageData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxThisSystemNode.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
