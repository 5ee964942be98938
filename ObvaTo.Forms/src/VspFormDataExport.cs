/*
 * A two-page wizard that reads device data from the current server's database and writes the
 * chosen parts into an archive file. On load it checks the export right, restores stored options,
 * opens a database source connection, loads definitions, marks equipment whose usage state forbids
 * export and shows it all in the selection tree. Next on the first page collects the selection and
 * runs the background worker in load mode; its completion builds the second page's list from the
 * selected equipment tables. Finish checks the file path, opens a file destination connection and
 * runs the worker in save mode, which writes definitions and then each still-enabled item's tables
 * in parts, reporting every item so its row is disabled and labelled. One ExternalWork object
 * carries options, connections, selection and work items between the UI handlers and the worker,
 * and needClose coordinates closing during a run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.External;
using ObvaTo.External.ObvaTo4;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormDataExport : VspForm
    {
        private const string ObjectDefines = "Defines"; //данные о всех объектах и о конфигурациях модемов

        /// <summary>
        /// The single job object for the whole form: it holds options, both connections, the
        /// selection and the work items, and it is passed to worker.Run and cast back from
        /// e.Argument in worker_Work, so the worker thread and the UI handlers share this same
        /// instance.
        /// </summary>
        private ExternalWork work;
        /// <summary>
        /// Non-null only while the cancel confirmation dialog is open; keeping it in a field lets
        /// worker_Complete close that dialog when the run ends first.
        /// </summary>
        private VspFormCancel formCancel;
        /// <summary>
        /// Set when the user confirms closing during a run, or after a final save that left nothing
        /// to do; once set, worker_Complete shows no result messages and FormClosing no longer
        /// cancels the close.
        /// </summary>
        private bool needClose;

        /// <summary>
        /// The data types set here are only defaults; OnLoadData replaces them when stored
        /// "Options." settings exist.
        /// </summary>
        public VspFormDataExport()
        {
            InitializeComponent();
            work = new ExternalWork();
            work.Client = VspClient.Default;
            work.Options.Data = 
                PollDataTypeEnum.Profile | PollDataTypeEnum.MTU | 
                PollDataTypeEnum.EquipEvents | PollDataTypeEnum.PQF | PollDataTypeEnum.PWRQ;
        }

        /// <summary>
        /// Releases the connections kept in work before the designer components; both are checked
        /// for null because worker_Work already disposes and clears the destination at the end of
        /// each run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (work.ConnectionSource != null)
                {
                    work.ConnectionSource.Dispose();
                    work.ConnectionSource = null;
                }
                if (work.ConnectionDestination != null)
                {
                    work.ConnectionDestination.Dispose();
                    work.ConnectionDestination = null;
                }
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Throws when the user lacks the export right, so the form never loads data without it.
        /// Stored options are applied before the database connection is opened, and the marked
        /// equipment is handed to dataTree only after its errors have been set.
        /// </summary>
        protected override void OnLoadData()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.DeviceDataExport);
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Option restoring runs only if at least one stored key starts with "Options."; each
            // of the three keys is still optional, and int.Parse, PollDataTimeBase.Parse and
            // bool.Parse throw on a malformed stored value.
            if (FormConfiguration.Settings.Keys.Any(c => c.StartsWith("Options.")))
            {
                if (FormConfiguration.Settings.TryGetValue("Options.Data", out string value))
                    work.Options.Data = (PollDataTypeEnum) int.Parse(value);
                if (FormConfiguration.Settings.TryGetValue("Options.TimeDepth", out value))
                    work.Options.TimeDepth = PollDataTimeBase.Parse(value);
                if (FormConfiguration.Settings.TryGetValue("Options.ReplaceMeasureSchemeById", out value))
                    work.Options.ReplaceMeasureSchemeById = bool.Parse(value);
            }

            //подключение на чтение из базы текущего сервера
            ExternalConnectionObvaTo4 connection = new ExternalConnectionObvaTo4(
                new ExternalConnectionSettingsObvaTo4
                {
                    SourceType = ObvaTo4SourceTypeEnum.Database,
                    Client = VspClient.Default
                });
            // The connection is opened before LoadDefines reads through it, then kept as
            // ConnectionSource so the later load and save runs of worker_Work read tables through
            // the same connection, and Dispose releases it.
            connection.Open(true);
            work.ExternalData = connection.LoadDefines(work);
            work.ConnectionSource = connection;

            work.Type = ExternalWorkTypeEnum.ImportLoad;

            // Read once here only for the AllowDebugEquips flag used in the loop below.
            var commonProperties = CommonProperties.FromDb(Session);

            //настройка дополнительных свойств, установки ошибок
            foreach (var equip in work.ExternalData.Equips.Values)
            {
                // Only equipment with no error set yet (the value -1), with known type info,
                // outside debug mode and not in the Exploitation state is checked; anything else
                // keeps its error as loaded.
                if (equip.Error == (ErrorEnum)(-1) &&
                    equip.EquipType != null &&
                    equip.EquipType.Info != null &&
                    !ObvaTo.VspGlobal.IsDebug &&
                    equip.EquipType.Info.State != UsageStateEnum.Exploitation
                )
                {
                    // A Test-state type passes only when AllowDebugEquips is on; every other
                    // non-Exploitation state is forbidden. Example: State Test with
                    // AllowDebugEquips false gives ForbiddenByDevState, with it true the equipment
                    // is left untouched.
                    if (equip.EquipType.Info.State != UsageStateEnum.Test || !commonProperties.AllowDebugEquips)
                        equip.Error = ErrorEnum.ForbiddenByDevState;
                }
            }

            // The tree gets the equipment with the errors just set, so NextStep can later warn
            // when the user selects one of them.
            dataTree.LoadData(work);
            treeObjects.OnAfterLoadData();

            // The dialog offers only the archive extension; NextStep also appends it to a typed
            // path that lacks it.
            saveFileDialog.Filter = "Экспортные данные|*." + VspGlobal.FileExtentions.Zip;

            // Called once directly so a user who already lacks the right gets the form closed,
            // then subscribed so a later revocation closes it too.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged()
        {
            // The form stays open only while the export right is granted; losing it at any moment
            // closes the form.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.DeviceDataExport))
                Close();
        }

        /// <summary>
        /// Called both from FormClosing's finally block and from worker_Complete; clearing the
        /// field makes a second call do nothing. Activate brings this form back in front once the
        /// dialog is gone.
        /// </summary>
        private void CloseCancelForm()
        {
            if (formCancel != null)
            {
                formCancel.Close();
                formCancel.Dispose();
                formCancel = null;
                Activate();
            }
        }

        /// <summary>
        /// Only user or unspecified close reasons are checked, and only while the worker is busy;
        /// other reasons and an idle worker close without asking.
        /// </summary>
        private void VspFormDataExport_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.None)
            {
                if (worker.IsWork)
                {
                    DialogResult? result = null;
                    try
                    {
                        formCancel = new VspFormCancel();
                        // The modal dialog blocks here; if the run ends meanwhile, worker_Complete
                        // closes the dialog, and any result other than Yes then keeps the form
                        // open.
                        result = formCancel.ShowDialog(this);
                    }
                    finally
                    {
                        CloseCancelForm();
                    }
                    if (result != null && result.Value == DialogResult.Yes)
                        needClose = true;
                    // Close is cancelled unless needClose is set, either by this Yes answer or
                    // earlier.
                    e.Cancel = !needClose;
                }
            }
        }

        private void VspFormDataExport_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Reached after the user agreed to close during a run, so the still running worker is
            // aborted here.
            if (worker.IsWork)
                worker.Abort(true);
        }

        /// <summary>
        /// Sets the wizard caption to the text of the nearest visible page before the shown one,
        /// and only when Back is allowed there. Example: showing pageComplete (index 1) finds
        /// pageData at index 0 and uses its text; on pageData the loop does not run and the caption
        /// is empty.
        /// </summary>
        private void wizard_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {
            string text = String.Empty;
            if (e.Page.AllowBack)
            {
                int i = wizard.Pages.IndexOf(e.Page);
                if (i != -1)
                {
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (wizard.Pages[j].Visible)
                        {
                            text = wizard.Pages[j].Text;
                            break;
                        }
                    }
                }
            }
            wizard.Text = text;
        }

        /// <summary>
        /// Returns true only when the user confirmed a file, after copying its name into
        /// textFilePath; a cancelled dialog leaves the text unchanged.
        /// </summary>
        private bool SelectFilePath()
        {
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                textFilePath.Text = saveFileDialog.FileName;
                return true;
            }
            return false;
        }

        private void butFilePath_Click(object sender, EventArgs e)
        {
            SelectFilePath();
        }

        private void SetEnable(IEnumerable<Control> controls, bool enable)
        {
            foreach (var control in controls)
                control.Enabled = enable;
        }

        /// <summary>
        /// Maps each wizard page to its own progress panel; any other page gives null, which the
        /// two setters below do not check, so they must be called with pageData or pageComplete
        /// only.
        /// </summary>
        private DevExpress.XtraWaitForm.ProgressPanel GetCurrentProgressPanel(DevExpress.XtraWizard.BaseWizardPage page)
        {
            if (page == pageData)
                return progressPanelData;
            if (page == pageComplete)
                return progressPanelComplete;
            return null;
        }

        private void SetProgressPanelDescription(DevExpress.XtraWizard.BaseWizardPage page, string description)
        {
            var progressPanel = GetCurrentProgressPanel(page);
            progressPanel.Description = description;
        }

        /// <summary>
        /// While busy, the panel is centred over the wizard and every other control on the page,
        /// along with Back, Next and Finish, is disabled; hiding re-enables all of them, regardless
        /// of any earlier state.
        /// </summary>
        private void SetProgressPanelVisible(DevExpress.XtraWizard.BaseWizardPage page, bool visible)
        {
            var progressPanel = GetCurrentProgressPanel(page);
            if (visible)
            {
                // The centre is computed in form client coordinates, which match the wizard's
                // because it is docked to fill the form, then mapped through the screen into the
                // page's coordinates. Example: wizard 784x561 and panel 350x50 give (217, 255)
                // before mapping.
                var location = new Point((wizard.Width - progressPanel.Width) / 2, (wizard.Height - progressPanel.Height) / 2);
                Point clientSize = this.PointToScreen(location);
                location = page.PointToClient(clientSize);
                progressPanel.Location = location;
                page.AllowNext = page.AllowFinish = page.AllowBack = false;
                SetEnable(page.Controls.Cast<Control>().Where(c => c != progressPanel), false);
                progressPanel.Visible = true;
            }
            else
            {
                progressPanel.Visible = false;
                page.AllowNext = page.AllowFinish = page.AllowBack = true;
                SetEnable(page.Controls.Cast<Control>().Where(c => c != progressPanel), true);
            }
        }

        private void wizard_NextClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
        {
            // Handled stops the wizard from advancing itself; the page changes only in
            // worker_Complete once the load run succeeded.
            e.Handled = true;
            NextStep(e.Page);
        }

        private void wizard_FinishClick(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the wizard from finishing; Finish starts the save run instead, and
            // the form closes only from worker_Complete.
            e.Cancel = true;
            NextStep(pageComplete);
        }

        /// <summary>
        /// Validates the current page and starts the matching worker run; returns false whenever a
        /// check stops it, true once a run was started. The Type set on work decides both the
        /// branch in worker_Work and the reaction in worker_Complete.
        /// </summary>
        private bool NextStep(DevExpress.XtraWizard.BaseWizardPage page)
        {
            if (page == pageData)
            {
                //наполнение списка данных для загрузки
                work.ExternalData.ClearSelection();
                // Selection state kept in ExternalData is cleared first, so only what is checked
                // in dataTree now ends up in SelectedObjects.
                work.SelectedObjects = dataTree.GetSelectedData();
                if (work.SelectedObjects.Count == 0)
                {
                    XtraMessageBox.Show(this, "Требуется выбрать хотя бы один элемент для экспорта.",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                //проверка для элементов с предупреждениями
                if (work.SelectedObjects.Any(c => c.Error > 0))
                {
                    if (XtraMessageBox.Show(this, "Были выбраны элементы с ошибками. Все равно продолжить?",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        return false;
                    }
                }
                
                SaveConfiguraton();

                //запуск
                work.Type = ExternalWorkTypeEnum.ExportLoad;
                SetProgressPanelDescription(page, "Запуск задачи...");
                // The page stays locked until worker_Complete hides the panel again.
                SetProgressPanelVisible(page, true);
                worker.Run(work);
            }
            else
            {
                // An empty path opens the save dialog; cancelling it aborts the step.
                if (StringHelper.IsNullOrWhiteSpace(textFilePath.Text))
                    if (!SelectFilePath())
                        return false;
                // Only the folder has to exist; the file itself is created when the destination
                // connection opens.
                if (!Directory.Exists(DirectoryHelper.GetDirectoryNameSafe(textFilePath.Text)))
                {
                    XtraMessageBox.Show(this, "Не удалось найти указанный путь.",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // The extension check ignores letter case using the Russian culture, so a path
                // already ending in the extension in any case is kept as typed.
                if (!textFilePath.Text.EndsWith("." + VspGlobal.FileExtentions.Zip, true, VspGlobal.CultureRu))
                    textFilePath.Text += "." + VspGlobal.FileExtentions.Zip;

                //подключение на сохранение в указанный файл
                if (work.ConnectionDestination != null)
                {
                    work.ConnectionDestination.Dispose();
                    work.ConnectionDestination = null;
                }

                ExternalConnectionSettingsObvaTo4 currentConnectionSettings = new ExternalConnectionSettingsObvaTo4();
                currentConnectionSettings.SourceType = ObvaTo4SourceTypeEnum.File;
                currentConnectionSettings.FilePath = textFilePath.Text;
                currentConnectionSettings.Mode = ExternalConnectionModeEnum.WithoutSync;
                work.ConnectionDestination = new ExternalConnectionObvaTo4(currentConnectionSettings);
                // If the file cannot be opened, the new connection stays in ConnectionDestination;
                // the next Finish or Dispose releases it.
                if (!work.ConnectionDestination.Open(false))
                {
                    XtraMessageBox.Show(this, "Не удалось содать файл по указанному пути.",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                //получение данных для загрузки
                var items = GetCurrentWorkItems(true);
                if (items.Count == 0)
                {
                    XtraMessageBox.Show(this, "Отсутствуют данные для экспорта.",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // The list is replaced, not extended, so items from a previous save run are not
                // written twice.
                work.CurrentWorkItems.Clear();
                work.CurrentWorkItems.AddRange(items);

                work.Type = ExternalWorkTypeEnum.ExportSave;
                SetProgressPanelDescription(page, "Запуск задачи...");
                SetProgressPanelVisible(page, true);
                worker.Run(work);
            }
            return true;
        }
        
        /// <summary>
        /// Returns the work items, in AllWorkItems order, whose tree node exists and is still
        /// enabled. Each item runs a separate FindNode search over the tree, matching on the object
        /// stored in colObject.
        /// </summary>
        private List<ExternalWorkItem> GetCurrentWorkItems(bool onlyChecked)
        {
            List<ExternalWorkItem> list = new List<ExternalWorkItem>();
            foreach (var ewi in work.AllWorkItems)
            {
                var node = treeObjects.FindNode(c => ewi == (ExternalWorkItem)c.GetValue(colObject));
                if (node != null && treeObjects.GetEnableNode(node))
                    list.Add(ewi);
            }
            return list;
        }

        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            VspThread thread = (VspThread)sender;
            ExternalWork ws = (ExternalWork)e.Argument;
            // The running thread and the event arguments are attached to the job so the connection
            // methods it calls can report progress and see cancellation.
            ws.SetProgressProvider = thread;
            ws.CancelProvider = e;
            try
            {
                if (ws.Type == ExternalWorkTypeEnum.ExportLoad)
                {
                    //загрузка данных из базы
                    thread.SetProgress("Загрузка данных...");

                    ws.ConnectionSource.LoadTables(ws);

                    // worker_Complete treats a Result that is not an ErrorEnum as
                    // ExceptionWhileSaving, so each successful branch sets Ok explicitly.
                    e.Result = ErrorEnum.Ok;
                }
                else
                {
                    thread.SetProgress("Создание файла...");
                    
                    //данные из формы передаются в следующей структуре:
                    //<описания элементов>
                    //<Shared_Table1> - данные для текущей конфигурации
                    //<Shared_Table2>
                    //<Equip_Table1>
                    //<Equip_Table2>
                    //<Equip_Table3>
                    //<Shared_Table3> - данные для прошлой конфигурации
                    //<Equip_Table4>
                    
                    //первоначальная запись описаний элементов
                    var defines = ws.AllWorkItems.FirstOrDefault(c => c.Type == ExternalWorkItemTypeEnum.Defines);
                    // The definitions item is taken from AllWorkItems, not from CurrentWorkItems,
                    // so definitions are written on every save run, whether or not its row is
                    // still enabled.
                    if (defines != null)
                    {
                        thread.SetProgress("Экспорт описаний...");
                        ws.ConnectionDestination.SaveDefines(ws);
                        defines.Error = ErrorEnum.Ok;
                        thread.SetProgress(defines);
                    }
                    
                    //данные для записей
                    int localCounter = 0;
                    thread.SetProgress("Экспорт данных...");

                    foreach (var ewi in ws.CurrentWorkItems)
                    {
                        // Each item has its own try, so one failing item is marked and the loop
                        // goes on to the next.
                        try
                        {
                            //обработка данных архивов
                            ErrorEnum error = ErrorEnum.Ok;
                            foreach (var item in ewi.Objects)
                            {
                                if (item is ExternalEquipTable currentEquipTable)
                                {
                                    
                                    // Tables without existing rows are skipped and leave the
                                    // item's error at Ok.
                                    if (currentEquipTable.TableStatistic.ExistRowCount > 0)
                                    {
                                        DateTime? minPollDataTime = null; //минимальная дата загружаемых данных для адекватного расчета дат пропущенных данных
                                        int rowsAtPart = currentEquipTable.GetRowsAtPart();
                                        int localCounterMax = currentEquipTable.GetGCRowsCount();
                                        // The part count is the row count divided by rowsAtPart,
                                        // rounded up. Example: 2500 rows at 1000 per part gives 2
                                        // with a remainder of 500, so 3 parts; 2000 rows gives
                                        // exactly 2.
                                        int partCount = currentEquipTable.TableStatistic.ExistRowCount % rowsAtPart == 0 ? currentEquipTable.TableStatistic.ExistRowCount / rowsAtPart : currentEquipTable.TableStatistic.ExistRowCount / rowsAtPart + 1;
                                        for (int part = 0; part < partCount && error == ErrorEnum.Ok; part++)
                                        {
                                            //загрузка данных по одной из доступных источников
                                            DataTable dt = ws.ConnectionSource.LoadDataTable(ws, item, partCount > 1 ? (int?) part : null);
                                            //запись данных по одной из доступных источников
                                            if (item.Error > 0)
                                            {
                                                // Only the first error reported by the source is
                                                // kept for the item.
                                                if (error == ErrorEnum.Ok) 
                                                    error = item.Error;
                                            }
                                            else if (dt != null)
                                            {
                                                // An empty part is not saved, but the memory check
                                                // below still runs for it.
                                                if (dt.Rows.Count > 0)
                                                {
                                                    //запомним самую раннюю дату из записи данных
                                                    DataColumn colTimeStamp;
                                                    if (currentEquipTable.PollDataType.HasAnyArchive())
                                                    {
                                                        // Archive time stamps are stored as integers and
                                                        // turned into dates through ArchiveTimeStamp with
                                                        // the table's UsedSpan; the earliest across all
                                                        // parts of this table is kept in minPollDataTime.
                                                        if ((colTimeStamp = dt.Columns[Data.SpData.DbBaseArchive.StoreFields.TimeStamp]) != null)
                                                        {
                                                            int recordMinTime = dt.Rows.Cast<DataRow>().Select(c => c.Field<int>(colTimeStamp)).Min();
                                                            ArchiveTimeStamp timeStamp =
                                                                new ArchiveTimeStamp(
                                                                    currentEquipTable.TableInfoBag.UsedSpan,
                                                                    recordMinTime);
                                                            DateTime recValue = timeStamp.Time;
                                                            if (minPollDataTime == null || recValue < minPollDataTime.Value)
                                                                minPollDataTime = recValue;
                                                        }
                                                    }
                                                    else if (currentEquipTable.PollDataType.HasAnyCurrent())
                                                    {
                                                        // Current-value tables already store a UTC date,
                                                        // whose minimum is compared directly.
                                                        if ((colTimeStamp = dt.Columns[Data.SpData.DbTable_CurVal_ParamsBase.StoreFields.PollTimeUtc]) != null)
                                                        {
                                                            DateTime recordValue = dt.Rows.Cast<DataRow>().Select(c => c.Field<DateTime>(colTimeStamp)).Min();
                                                            if (minPollDataTime == null || recordValue < minPollDataTime.Value)
                                                                minPollDataTime = recordValue;
                                                        }
                                                    }
                                                    //сохранение данных в запись по одной из доступных источников
                                                    ws.ConnectionDestination.SaveDataTable(ws, item, dt, partCount > 1 ? (int?) part : null, part == partCount - 1, ref minPollDataTime);
                                                    // A save error replaces any earlier value in error,
                                                    // which also ends the part loop.
                                                    if (item.Error != ErrorEnum.Ok) 
                                                        error = item.Error;
                                                    localCounter += dt.Rows.Count;
                                                    // Each part is disposed right after saving so that
                                                    // at most one part's rows are held at a time.
                                                    dt.Dispose();
                                                    dt = null;
                                                }

                                                //очистка памяти после загрузки данных
                                                if (localCounter >= localCounterMax)
                                                {
                                                    localCounter = 0;
                                                    GC.Collect();
                                                    GC.WaitForPendingFinalizers();
                                                }
                                            }
                                            else
                                                error = ErrorEnum.DataNotFound;
                                        }
                                    }
                                }
                            }

                            // The item's error is posted through SetProgress so
                            // worker_ProgressChanged can disable and label its row.
                            ewi.Error = error;
                            thread.SetProgress(ewi);

                            // A collection and a 100 ms pause follow every item, successful or
                            // not.
                            GC.Collect();
                            e.Thread.Sleep(100);
                        }
                        catch (Exception ex)
                        {
                            // Cancellation is rethrown to end the whole run; any other exception
                            // marks only this item with ExceptionWhileSaving.
                            if (ObvaTo.VspCommonHelper.IsCancelException(ex))
                                throw;
                            ewi.Error = ErrorEnum.ExceptionWhileSaving;
                            thread.SetProgress(ewi);
                        }
                    }

                    thread.SetProgress("Завершение...");
                    e.Result = ErrorEnum.Ok;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The destination is disposed and cleared after every run, including cancelled or
                // failed ones, so the file is closed and the next Finish always opens a fresh
                // connection.
                if (ws.ConnectionDestination != null)
                {
                    ws.ConnectionDestination.Dispose();
                    ws.ConnectionDestination = null;
                }
            }
            
        }
        
        /// <summary>
        /// A string updates the description of the selected page's progress panel; a work item
        /// updates its row. That row is unchecked and disabled, which removes it from later
        /// GetCurrentWorkItems results, and its State column shows success or the numeric code with
        /// the error's description.
        /// </summary>
        private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            if (e.UserState is string content)
            {
                //вывод текущего состояния
                var progressPanel = GetCurrentProgressPanel(wizard.SelectedPage);
                if (progressPanel != null) 
                    progressPanel.Description = content;
            }
            else if (e.UserState is ExternalWorkItem ewi)
            {
                //вывод результата записи по загрузчику
                TreeListNode node = treeObjects.ObjectNodes[ewi];
                if (node.Checked) node.Checked = false;
                treeObjects.SetEnableNode(node, false);
                if (ewi.Error == ErrorEnum.Ok)
                    node.SetValue(colState, "Данные успешно сохранены");
                else
                    node.SetValue(colState, $"Ошибка {(int)ewi.Error}: {ewi.Error.GetDescription()}");
            }
        }
        
        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // Hiding the panel re-enables the page controls and sets Allow Finish to true; the
            // branches below then recompute AllowFinish from the rows still enabled.
            SetProgressPanelVisible(wizard.SelectedPage, false);
            CloseCancelForm();

            // After a cancel or a confirmed close, no messages are shown and no page changes.
            if (!e.IsCanceled && !needClose)
            {
                if (e.Error != null)
                {
                    VspFormError.TryShow(this, e.Error, VspFormErrorModeEnum.HideCloseAppButton, null, SystemIcons.Information);
                }
                else if (e.Result != null)
                {
                    // A Result of any other type is reported as ExceptionWhileSaving; a null
                    // Result with no error shows nothing.
                    ErrorEnum workGeneralError = e.Result is ErrorEnum ? (ErrorEnum)e.Result : ErrorEnum.ExceptionWhileSaving;
                    if (workGeneralError != ErrorEnum.Ok)
                    {
                        // These two codes are shown as plain information without the numeric code;
                        // every other code is shown as an error with its number.
                        if (workGeneralError == ErrorEnum.DefineDataNotSelected || workGeneralError == ErrorEnum.OptionDataNotSelected)
                        {
                            XtraMessageBox.Show(this, workGeneralError.GetDescription(),
                                VspFormManager.AppCaptionName,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            XtraMessageBox.Show(this, $"Ошибка {(int) workGeneralError}: {workGeneralError.GetDescription()}",
                                VspFormManager.AppCaptionName,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        if (work.Type == ExternalWorkTypeEnum.ExportLoad)
                        {
                            //заполение страницы окончания данными из списка
                            bool s = FillCompletePage();
                            // Finish is allowed only when at least one row is still enabled, since
                            // rows with errors start disabled.
                            pageComplete.AllowFinish = GetCurrentWorkItems(false).Count > 0;
                            if (!s)
                            {
                                XtraMessageBox.Show(this, "Произошла внутренняя ошибка.", VspFormManager.AppCaptionName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                                wizard.SelectedPage = pageComplete;
                        }
                        else
                        {
                            //обработка результата выполнения сохранения данных
                            if (!needClose)
                            {
                                // Any item with an error that is not Ok, including the unset value
                                // -1, counts as an error here.
                                bool hasError = work.CurrentWorkItems.Any(c => c.Error != ErrorEnum.Ok);
                                if (!hasError)
                                {
                                    XtraMessageBox.Show(this, "Все данные были успешно сохранены.",
                                        VspFormManager.AppCaptionName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                                else
                                {
                                    XtraMessageBox.Show(this, "В процессе сохранения данных были обнаружены ошибки.",
                                        VspFormManager.AppCaptionName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }

                                int remainingCurrentWorkItems = GetCurrentWorkItems(false).Count;
                                pageComplete.AllowFinish = remainingCurrentWorkItems > 0;
                                // The form closes by itself only when no enabled rows remain and
                                // nothing failed; needClose is set first so FormClosing lets it
                                // through.
                                if (remainingCurrentWorkItems == 0 && !hasError)
                                {
                                    needClose = true;
                                    Close();
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Заполнение таблицы информацией о загружаемых данных
        /// </summary>
        private bool FillCompletePage()
        {
            // Rebuilds AllWorkItems and the result tree from the current selection: a definitions
            // item always comes first, then, unless no data type is chosen, one item per selected
            // equipment ordered by full name, holding its selected tables. Equipment with no
            // selected table gets no item. Returns false if any step throws.
            try
            {
                work.AllWorkItems.Clear();
                var wi = new ExternalWorkItem(ExternalWorkItemTypeEnum.Defines);
                wi.Name = "Описания элементов";
                work.AllWorkItems.Add(wi);

                //таблицам
                if (work.Options.Data != PollDataTypeEnum.None)
                {
                    foreach (var equip in work.SelectedObjects.OfType<ExternalEquip>().OrderBy(c => c.FullName))
                    {
                        //проверка что указан какой-то одни тип данных у таблиц
                        List<ExternalDataObject> equipTables = new List<ExternalDataObject>();
                        foreach (ExternalEquipTable table in equip.Tables)
                        {
                            if (table.IsSelected)
                                equipTables.Add(table);
                        }
                        if (equipTables.Count > 0)
                        {
                            wi = new ExternalWorkItem(ExternalWorkItemTypeEnum.Equip);
                            wi.Object = equip;
                            wi.Name = equip.FullName;
                            wi.Objects.AddRange(equipTables);
                            work.AllWorkItems.Add(wi);
                        }
                    }
                }

                //пересоздание структуры
                treeObjects.ClearNodes();
                treeObjects.DisabledNodes.Clear();
                treeObjects.BeginUpdate();
                foreach (var item in work.AllWorkItems)
                {
                    //установка дополнительных значений
                    object[] args = new object[4];
                    ErrorEnum error = item.Error;
                    args[0] = item;
                    args[1] = item.Name;

                    string description = "";
                    if (error == ErrorEnum.Ok)
                    {
                        if (item.Type == ExternalWorkItemTypeEnum.Equip)
                        {
                            var equipTables = item.Objects.OfType<ExternalEquipTable>().ToList();
                            // Rows are summed only over tables with statistics. Example: two
                            // tables with 120 and 0 existing rows show "Количество записей: 120";
                            // when no table has statistics, "Нет данных" is shown.
                            if (equipTables.Any(c => c.TableStatistic != null && c.TableStatistic.ExistRowCount >= 0))
                            {
                                //если нет конфигураций, но указанне данные
                                description = $"Количество записей: {equipTables.Where(c => c.TableStatistic != null).Sum(c => c.TableStatistic.ExistRowCount)}";
                            }
                            else
                                description = "Нет данных";
                        }
                    }
                    args[2] = description;
                    if (error == ErrorEnum.Ok)
                    {
                        args[3] = "";
                        // An item without an error is reset to -1, the value that marks it as
                        // pending; worker_Work later sets its real result.
                        item.Error = (ErrorEnum)(-1);
                    }
                    else
                    {
                        args[3] = $"Ошибка {(int)error}: {error.GetDescription()}";
                        item.Error = error;
                    }
                    var listNode = treeObjects.ObjectNodes.Add(item, null, args);
                    // Items that already have an error get a disabled row, so GetCurrentWorkItems
                    // never sends them to the save run.
                    if (error != ErrorEnum.Ok)
                        treeObjects.SetEnableNode(listNode, false);
                }
                treeObjects.EndUpdate();
                return true;
            }
            catch
            {
                // EndUpdate is also called on failure so the tree is not left locked against
                // redrawing.
                treeObjects.EndUpdate();
                return false;
            }
        }

        protected override void OnSaveConfiguration()
        {
            if (work != null)
            {
                // Every "Options." key is removed first, so keys for values that are now unset do
                // not linger.
                FormConfiguration.Settings.RemoveAll(c => c.Key.StartsWith("Options."));

                if (work.Options != null)
                {
                    // The data types are stored as their integer value, which OnLoadData reads
                    // back with int.Parse.
                    FormConfiguration.SetSettingValue("Options.Data", ((int) work.Options.Data).ToString());
                    if (work.Options.TimeDepth != null)
                        FormConfiguration.SetSettingValue("Options.TimeDepth", work.Options.TimeDepth.ToString());
                    // Only a true value is written; when the key is absent, OnLoadData leaves the
                    // value work.Options already had.
                    if (work.Options.ReplaceMeasureSchemeById)
                        FormConfiguration.SetSettingValue("Options.ReplaceMeasureSchemeById", work.Options.ReplaceMeasureSchemeById.ToString());
                }
            }
        }
    }
}
