/*
 * Runs a two-phase export wizard that moves metering archive data from the application database
 * into a file. LoadData opens a database-backed ArchiveExchangeConnection and fills the source
 * tree with the devices it finds. Next on the first page starts phase one on the background
 * thread, which reads the selected devices' tables. When that succeeds, the task list is built and
 * the wizard moves to the second page. Finish starts phase two, which writes each pending task to
 * a file-backed connection in blocks. The single ImportJob in _Command carries the shared state
 * between the UI and the worker: the mode, both connections, the items and the pending items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraWaitForm;
using DevExpress.XtraWizard;

using ArchiveExchange;
using ExternalModel;

using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.External.ObvaTo4;
using ObvaTo.Forms;
using ObvaTo.Services.Clients;

namespace ObvaTo.External
{
    /// <summary>
    /// Форма для передачи (выгрузки) данных
    /// </summary>
    public class VspFormDataExport : VspForm
    {
        /// <summary>
        /// Shared job passed to the worker as its argument. Its Type field decides which phase
        /// UploadThread_Work runs. Its first step is the database connection and its second step is
        /// the output file connection.
        /// </summary>
        private ImportJob _Command = new ImportJob();

        /// <summary>
        /// Cancel-confirmation dialog, held in a field so that EnsureCancelFormClosed can dismiss
        /// it from UploadThread_Complete if the run ends while it is open.
        /// </summary>
        private VspFormCancel _Form;
        /// <summary>
        /// Set once the user confirms cancelling, or once a fully successful run closes the form.
        /// After that, FormClosing stops cancelling the close, and the Complete handler shows no
        /// messages.
        /// </summary>
        private bool _CloseFromCancel;

        private IContainer components;
        private WizardControl WizardControl;
        private WelcomeWizardPage SourcesPage;
        private CompletionWizardPage DestinationPage;
        private VspTreeList TasksTreeList;
        /// <summary>
        /// Background worker: Work runs the export, ProgressChanged updates the UI, and Complete
        /// restores the page and reports the outcome.
        /// </summary>
        private VspThread DataExportThread;
        private ProgressPanel SourcesProgressPanel;
        private TreeListColumn ItemColumn;
        private TreeListColumn NameColumn;
        private TreeListColumn StateColumn;
        private TreeListColumn RecordsColumn;
        private LabelControl TasksLabel;
        private ProgressPanel DestinationProgressPanel;
        private LabelControl SourcesLabel;
        private VspDataControlExternalDataTree ExternalDataTree;
        private SaveFileDialog SaveDialog;
        private SimpleButton SelectFileButton;
        private TextEdit FileNameEdit;
        private LabelControl FileLabel;

        public VspFormDataExport()
        {
            // The archive types start as the full poll-order list; LoadData replaces them if saved
            // settings contain an archive-type entry.
            InitializeComponent();

            // ОПРЕДЕЛЕНИЯ
            this._Command.SetClient(VspClient.Default);

            // по типам архивов
            VspCommonHelper.AddRange(this._Command.GetErrorLog().GetArchiveTypes(), ArchiveHelper.ArchiveTypesAtPollOrder);
        }

        /// <summary>
        /// Освободить занятые ресурсы.
        /// </summary>
        /// <param name="disposing">истина если следует освободить управляемые ресурсы.</param>
        protected override void Dispose(bool disposing)
        {
            // Both connections held by the job are disposed and cleared, so a later Dispose call
            // finds null and skips them.
            if (disposing)
            {
                if (this._Command.GetFirstStep() != null)
                {
                    this._Command.GetFirstStep().Dispose();
                    this._Command.SetFirstStep(null);
                }
                if (this._Command.GetSecondStep() != null)
                {
                    this._Command.GetSecondStep().Dispose();
                    this._Command.SetSecondStep(null);
                }

                if (this.components != null) this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Инициализировать данные.
        /// </summary>
        public override void LoadData()
        {
            // Создаем объект доступа к БД
            this.Session = VspClient.Default.CreateUnitOfWork(true);

            // конфигурация
            if (this.FormConfiguration.Settings.Keys.Any(o => o.StartsWith("DataType-")))
            {
                string value;
                // Saved values are parsed with int.Parse and bool.Parse, so a malformed stored
                // value throws here instead of being ignored.
                if (this.FormConfiguration.Settings.TryGetValue("DataType-ArchiveTypes", out value))
                {
                    // The list is cleared before the saved types are added, so saved settings
                    // replace the constructor defaults rather than adding to them.
                    this._Command.GetErrorLog().GetArchiveTypes().Clear();
                    VspCommonHelper.AddRange(this._Command.GetErrorLog().GetArchiveTypes(), ArchiveHelper.GetArchiveTypes((PollDataTypeEnum)int.Parse(value)));
                }
                if (this.FormConfiguration.Settings.TryGetValue("DataType-TimeBase", out value))
                {
                    this._Command.GetErrorLog().SetTimeBase(PollDataTimeBase.Parse(value));
                }
                if (this.FormConfiguration.Settings.TryGetValue("DataType-AllExportDates", out value))
                {
                    this._Command.GetErrorLog().SetAllExportDates(bool.Parse(value));
                }
            }

            // ПОДПОТРЕБИТЕЛИ по приборам
            ExternalConnectionSettingsObvaTo4 exportSettings = new ExternalConnectionSettingsObvaTo4() { SourceType = ObvaTo4SourceTypeEnum.Database };
            // The database connection is opened once per form and kept as the job's first step.
            // The worker reads from it in both phases, and Dispose releases it.
            exportSettings.SetClient(VspClient.Default);
            ArchiveExchangeConnection exchange = new ArchiveExchangeConnection(exportSettings);
            exchange.Open(true);
            this._Command.ExternalData = exchange.LoadExternalData(this._Command);
            this._Command.SetFirstStep(exchange);

            // ТИП
            this._Command.Type = ExportMode.SelectDest;

            // ОТОБРАЖЕНИЕ ДАННЫХ
            CommonProperties host = CommonProperties.FromDb(this.Session);
            foreach (IExternalEquip item in this._Command.ExternalData.Equips.Values)
            {
                // Only devices with no error code yet and a known type and usage are checked. A
                // device left as Unknown stays selectable in the tree.
                if (item.GetErrorCode() == ErrorEnum.Unknown && item.EquipType != null && item.EquipType.GetUsage() != null)
                {
                    // In a non-debug build, a type whose usage state is not In is marked NotUsing.
                    // The one exception is a Debug-state type when the host settings allow debug
                    // devices. For example, a Debug type with AllowDebugEquips false gets
                    // NotUsing, while the same type with AllowDebugEquips true keeps its code.
                    if (!VspGlobal.IsDebug && item.EquipType.GetUsage().State != UsageStateEnum.In)
                    {
                        if (item.EquipType.GetUsage().State != UsageStateEnum.Debug || !host.AllowDebugEquips)
                        {
                            item.SetErrorCode(ErrorEnum.NotUsing);
                        }
                    }
                }
            }
            // The tree is loaded only after the error codes above are set, so it sees the final
            // marks.
            this.ExternalDataTree.LoadData(this._Command);

            // настроим фильтры
            this.SaveDialog.Filter = Strings.FileNameFilter + VspGlobal.FileExtentions.Zip;
        }

        /// <summary>
        /// Закрыть форму отмены выгрузки.
        /// </summary>
        private void EnsureCancelFormClosed()
        {
            // Does nothing when no dialog is open. Otherwise it closes and disposes the dialog,
            // then reactivates this form so focus returns here.
            if (this._Form != null)
            {
                this._Form.Close();
                this._Form.Dispose();
                this._Form = null;

                // активируем себя
                this.Activate();
            }
        }

        /// <summary>
        /// Обработка закрытия окна.
        /// </summary>
        private void VspFormDataExport_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only closes started by the user, or with no stated reason, are questioned. Shutdowns
            // from the system or the owner pass straight through.
            if (e.CloseReason == CloseReason.None || e.CloseReason == CloseReason.UserClosing)
            {
                if (this.DataExportThread.IsWork)
                {
                    DialogResult? result = null;
                    try
                    {
                        this._Form = new VspFormCancel();
                        // The dialog is modal, so this handler waits for the answer while the
                        // worker keeps running and may finish in the meantime.
                        result = this._Form.ShowDialog(this);
                    }
                    finally
                    {
                        // The dialog is disposed even if ShowDialog throws, and the field is
                        // cleared so the Complete handler does not close it again.
                        this.EnsureCancelFormClosed();
                    }
                    if (result.HasValue && result.Value == DialogResult.Yes)
                    {
                        this._CloseFromCancel = true;
                    }
                    // Answering anything other than Yes keeps the form open. A Yes given earlier
                    // still lets a later close go through.
                    e.Cancel = !this._CloseFromCancel;
                }
            }
        }

        /// <summary>
        /// Закрытие формы.
        /// </summary>
        private void VspFormDataExport_FormClosed(object sender, FormClosedEventArgs e)
        {
            // If the user confirmed closing mid-run, the worker is still active here and is
            // aborted.
            if (this.DataExportThread.IsWork)
            {
                this.DataExportThread.Abort(true);
            }
        }

        /// <summary>
        /// Обработка перехода на страницу мастера.
        /// </summary>
        private void WizardControl_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
        {
            // ведем себя в окном мастера в зависимости от страницы
            string text = string.Empty;
            // The wizard caption shows the text of the nearest visible page before the current
            // one, or nothing when going back is not allowed. For example, on DestinationPage
            // (index 1) the loop checks index 0 and shows the text of SourcesPage.
            if (e.Page.AllowBack)
            {
                int currentPageIndex = this.WizardControl.Pages.IndexOf(e.Page);
                if (currentPageIndex != -1)
                {
                    for (int i = currentPageIndex - 1; i >= 0; i--)
                    {
                        if (this.WizardControl.Pages[i].Visible)
                        {
                            text = this.WizardControl.Pages[i].Text;
                            break;
                        }
                    }
                }
            }
            this.WizardControl.Text = text;
        }

        /// <summary>
        /// Returns true only when the user confirms the save dialog; the chosen path is then copied
        /// into the file name box.
        /// </summary>
        private bool SelectFile()
        {
            if (this.SaveDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.FileNameEdit.Text = this.SaveDialog.FileName;
                return true;
            }
            return false;
        }

        private void SelectFileButton_Click(object sender, EventArgs e)
        {
            this.SelectFile();
        }

        /// <summary>
        /// Enables the controls.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        private void EnableControls(IEnumerable<Control> collection, bool enable)
        {
            foreach (Control item in collection) item.Enabled = enable;
        }

        /// <summary>
        /// Returns the panel belonging to one of the two wizard pages, or null for any other page.
        /// SetDescription and SetProgress use the result without checking it.
        /// </summary>
        private ProgressPanel GetProgressPanel(BaseWizardPage page)
        {
            if (page == this.SourcesPage) return this.SourcesProgressPanel;
            else if (page == this.DestinationPage) return this.DestinationProgressPanel;
            return null;
        }
        private void SetDescription(BaseWizardPage page, string text)
        {
            ProgressPanel progressPanel = GetProgressPanel(page);
            progressPanel.Description = text;
        }
        private void SetProgress(BaseWizardPage page, bool visible)
        {
            ProgressPanel progressPanel = GetProgressPanel(page);
            if (visible)
            {
                // Centres the panel on the wizard in form coordinates, then converts through
                // screen coordinates into the page's own coordinates. For example, a 784x561
                // wizard and a 350x50 panel give the point (217, 255) in the form.
                System.Drawing.Point location = new System.Drawing.Point((this.WizardControl.Width - progressPanel.Width) / 2, (this.WizardControl.Height - progressPanel.Height) / 2);
                System.Drawing.Point screenLocation = this.PointToScreen(location);
                location = page.PointToClient(screenLocation);
                progressPanel.Location = location;
                // Navigation and every page control except the panel are disabled while the worker
                // runs, so the selection cannot change during the export.
                page.AllowBack = page.AllowNext = page.AllowFinish = false;
                this.EnableControls(page.Controls.Cast<Control>().Where(c => c != (Control)progressPanel), false);
                progressPanel.Visible = true;
            }
            else
            {
                progressPanel.Visible = false;
                // The reverse of the visible branch: all three navigation buttons are allowed
                // again whatever their state was before.
                page.AllowBack = page.AllowNext = page.AllowFinish = true;
                this.EnableControls(page.Controls.Cast<Control>().Where(c => c != (Control)progressPanel), true);
            }
        }

        /// <summary>
        /// Позволяет выполнять процесс по нажатию кнопки «Next».
        /// </summary>
        private void WizardControl_NextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // Marking Next as handled stops the wizard from moving on by itself. The page changes
            // only in UploadThread_Complete after phase one succeeds.
            e.Handled = true;
            this.Start(e.Page);
        }

        /// <summary>
        /// Позволяет выполнять процесс по нажатию кнопки «Finish».
        /// </summary>
        private void WizardControl_FinishClick(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the wizard from treating Finish as the end, so the export runs
            // first.
            e.Cancel = true;
            this.Start(this.DestinationPage);
        }

        /// <summary>
        /// Validates the input for the given page and starts the matching phase. It returns false
        /// when validation fails or the user declines, and true once the worker is started.
        /// </summary>
        private bool Start(BaseWizardPage page)
        {
            if (page == this.SourcesPage)
            {
                // вызываем из 1-страницы
                this._Command.ExternalData.ClearErrors();
                // Applies the tree's current selection to the job before the device count is
                // checked.
                this._Command.SetRecordKeys(this.ExternalDataTree.GetRemovableObjects());
                if (this._Command.GetEquips().Count == 0)
                {
                    XtraMessageBox.Show(this, Strings.EquipsOrVarsNotSelect, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // When any selected device has an error, the user must confirm going ahead with
                // only the devices that have no error. Cancelling aborts the start.
                if (this._Command.GetEquips().Any(o => o.GetErrorCode() > ErrorEnum.Ok) && XtraMessageBox.Show(this, "В выбранных единицах учета имеются ошибки. Провести выгрузку только из тех источников, где данных ошибки корректны?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return false;
                }

                // Settings are saved before the run, so they persist even if the export later
                // fails.
                SaveConfiguraton();

                // ProcessSelectDest makes the worker run phase one, the read from the database.
                this._Command.Type = ExportMode.ProcessSelectDest;
                this.SetDescription(page, Strings.Uploading);
                this.SetProgress(page, true);
                this.DataExportThread.Run(this._Command);
            }
            else
            {
                // An empty name opens the save dialog; if the user cancels it, nothing starts.
                if (this.FileNameEdit.Text.IsNullOrWhiteSpace() && !this.SelectFile()) return false;
                if (!Directory.Exists(DirectoryHelper.GetDirectoryNameSafe(this.FileNameEdit.Text)))
                {
                    XtraMessageBox.Show(this, Strings.FileDirectoryNotExists, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // автоматически добавляем расширение
                if (!this.FileNameEdit.Text.EndsWith(VspGlobal.FileExtentions.Zip, true, VspGlobal.CultureRu))
                {
                    this.FileNameEdit.Text += VspGlobal.FileExtentions.Zip;
                }

                // создадим подключение
                if (this._Command.GetSecondStep() != null)
                {
                    this._Command.GetSecondStep().Dispose();
                    this._Command.SetSecondStep(null);
                }
                ExternalConnectionSettingsObvaTo4 exportSettings = new ExternalConnectionSettingsObvaTo4();
                exportSettings.SourceType = ObvaTo4SourceTypeEnum.File;
                exportSettings.FilePath = this.FileNameEdit.Text;
                exportSettings.Mode = ExternalConnectionModeEnum.Write;
                this._Command.SetSecondStep(new ArchiveExchangeConnection(exportSettings));
                // Open(false) returning false is reported as a bad file value; the new connection
                // stays on the job until the next attempt or Dispose.
                if (!this._Command.GetSecondStep().Open(false))
                {
                    XtraMessageBox.Show(this, Strings.FileValueNotCorrect, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // проверим задачи
                List<ExportNode> tasks = this.GetEnabledItems(true);
                if (tasks.Count == 0)
                {
                    XtraMessageBox.Show(this, Strings.TasksAreNotSelectedOrError, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                this._Command.GetPendingItems().Clear();
                // The pending list is replaced rather than added to, so a retry sends only the
                // tasks still enabled.
                this._Command.GetPendingItems().AddRange(tasks);

                this._Command.Type = ExportMode.Process;
                this.SetDescription(page, Strings.Uploading);
                this.SetProgress(page, true);
                this.DataExportThread.Run(this._Command);
            }
            return true;
        }

        /// <summary>
        /// Получить хорошие задачи.
        /// </summary>
        private List<ExportNode> GetEnabledItems(bool onlyGoodTasks)
        {
            // Each job item is matched to its tree node by the value in the hidden item column.
            // Items with no node or with a disabled node are skipped.
            List<ExportNode> tasks = new List<ExportNode>();
            foreach (ExportNode item in this._Command.GetItems())
            {
                TreeListNode node = this.TasksTreeList.FindNode((o) => { return item == o.GetValue(this.ItemColumn); });
                if (node != null && this.TasksTreeList.GetEnableNode(node))
                {
                    tasks.Add(item);
                }
            }
            return tasks;
        }

        /// <summary>
        /// Runs on the worker thread. All UI changes go through thread.SetProgress, which the
        /// ProgressChanged handler turns into updates on the form.
        /// </summary>
        private void UploadThread_Work(object c, VspThreadWorkEventArgs e)
        {
            VspThread thread = (VspThread)c;
            ImportJob command = (ImportJob)e.Argument;
            // The job gets the thread for progress reports and the event arguments for
            // cancellation, so the connections it calls can report and stop.
            command.SetProgressReporter(thread);
            command.SetCancellation(e);

            try
            {
                // первая фаза: чтение данных из источника
                if (command.Type == ExportMode.ProcessSelectDest)
                {
                    thread.SetProgress(Strings.Preparing);
                    // Phase one only reads device tables from the database into the job. No file
                    // is touched yet.
                    command.GetFirstStep().ImportEquipTables(command);
                    e.Result = ErrorEnum.Ok;
                }
                // вторая фаза: запись в файл
                else
                {
                    thread.SetProgress(Strings.DataLoadingFromSource);
                    ExportNode settinsTask;
                    // The ConfigData item, when present in the item list, is written once before
                    // the archive tasks and reported as done.
                    if ((settinsTask = command.GetItems().FirstOrDefault(t => t.Type == ExportNodeType.ConfigData)) != null)
                    {
                        thread.SetProgress(Strings.CreateBuffer);
                        command.GetSecondStep().PersistExternalData(command);
                        settinsTask.SetErrorCode(ErrorEnum.Ok);
                        thread.SetProgress(settinsTask);
                    }

                    // Counts rows written since the last forced collection, across blocks and
                    // tasks, to limit memory use on large exports.
                    int taskCounter = 0;
                    thread.SetProgress(Strings.DataLoadingToBuffer);
                    foreach (ExportNode task in command.GetPendingItems())
                    {
                        try
                        {
                            ErrorEnum taskErrorCode = ErrorEnum.Ok;

                            // исполняем конфиги
                            foreach (ArchiveQuery elem in task.GetConfigElements())
                            {
                                ArchiveChannel cfg = elem as ArchiveChannel;
                                // Only ArchiveChannel elements carry archive data; other query
                                // types are skipped.
                                if (cfg == null) continue;

                                // есть данные, заполняем
                                if (cfg.GetData().ExistRowCount > 0)
                                {
                                    // посмотрим начиная с какой даты выгружены данные в этот файл
                                    DateTime? minDate = null;
                                    int rowCount = cfg.GetData().ExistRowCount;
                                    // The block count is a ceiling division of existing rows by
                                    // rows per part. For example, 2500 rows with 1000 per part
                                    // gives 2 with a remainder, so 3 blocks; 2000 rows gives
                                    // exactly 2.
                                    int blockCount = rowCount % cfg.Data.RowsAtPart != 0 ? rowCount / cfg.Data.RowsAtPart + 1 : rowCount / cfg.Data.RowsAtPart;
                                    // Stops reading further blocks of the same channel as soon as
                                    // the task records an error.
                                    for (int i = 0; i < blockCount && taskErrorCode == ErrorEnum.Ok; i++)
                                    {
                                        // вычитаем из источника часть
                                        DataTable tableSource = command.GetFirstStep().GetExportTable(command, elem, blockCount > 1 ? (int?)i : null);
                                        if (elem.GetErrorCode() > ErrorEnum.Ok)
                                        {
                                            // An element error keeps the first error already
                                            // recorded for the task.
                                            if (taskErrorCode == ErrorEnum.Ok) taskErrorCode = elem.GetErrorCode();
                                        }
                                        else if (tableSource != null)
                                        {
                                            if (tableSource.Rows.Count > 0)
                                            {
                                                // посмотрим самую минимальную дату выгруженного блока данных
                                                DataColumn colTimeStamp = tableSource.Columns[DbBaseArchive.StoreFields.TimeStamp];
                                                if (colTimeStamp != null)
                                                {
                                                    // Finds the smallest raw timestamp in the block and
                                                    // converts it with the archive's span. minDate keeps
                                                    // the earliest time seen across the channel's
                                                    // blocks.
                                                    int timeStamp = tableSource.Rows.Cast<DataRow>().Select(r => r.Field<int>(colTimeStamp)).Min();
                                                    DateTime time = new ArchiveTimeStamp(cfg.GetArchive().Span, timeStamp, null).Time;
                                                    if (!minDate.HasValue || time < minDate.Value) minDate = time;
                                                }

                                                // запишем в назначение
                                                command.GetSecondStep().PutExportTable(command, elem, tableSource, blockCount > 1 ? (int?)i : null, i == blockCount - 1, ref minDate);
                                                // A write error replaces any earlier value of the
                                                // task code.
                                                if (elem.GetErrorCode() != ErrorEnum.Ok) taskErrorCode = elem.GetErrorCode();

                                                // очистим память - для GC
                                                taskCounter += tableSource.Rows.Count;
                                                tableSource.Dispose();
                                                tableSource = null;
                                            }
                                            // Once at least 750 rows have been written since the
                                            // last collection, the counter resets and the garbage
                                            // collector is forced, waiting for finalizers.
                                            if (taskCounter >= 750)
                                            {
                                                taskCounter = 0;
                                                GC.Collect();
                                                GC.WaitForPendingFinalizers();
                                            }
                                        }
                                        else
                                        {
                                            // A null table with no element error is treated as a
                                            // command failure for the task.
                                            taskErrorCode = ErrorEnum.ErrorCommand;
                                        }
                                    }
                                }
                            }
                            task.SetErrorCode(taskErrorCode);

                            // Each finished task is reported once, which disables its node in the
                            // UI.
                            thread.SetProgress(task);

                            // память
                            GC.Collect();
                            // A short pause after each task gives the UI thread time to handle the
                            // progress reports.
                            VspThread.Sleep(100);
                        }
                        catch (Exception e2)
                        {
                            // Cancellation exceptions are rethrown so the whole run stops. Any
                            // other failure marks only this task as ErrorInternal, and the loop
                            // goes on.
                            if (VspCommonHelper.IsCancelException(e2)) throw;

                            task.SetErrorCode(ErrorEnum.ErrorInternal);
                            thread.SetProgress(task);
                        }
                    }

                    thread.SetProgress(Strings.Finished);
                    e.Result = ErrorEnum.Ok;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The file connection is released after either phase, so Start must create a fresh
                // one for every phase-two run.
                if (command.GetSecondStep() != null)
                {
                    command.GetSecondStep().Dispose();
                    command.SetSecondStep(null);
                }
            }
        }

        private void UploadThread_ProgressChanged(object c, VspThreadProgressChangedEventArgs e)
        {
            // String states update the description of the current page's panel. Task states update
            // that task's row.
            if (e.UserState is string)
            {
                ProgressPanel progressPanel = this.GetProgressPanel(this.WizardControl.SelectedPage);
                if (progressPanel != null)
                {
                    progressPanel.Description = (string)e.UserState;
                }
            }
            else if (e.UserState is ExportNode)
            {
                ExportNode task = (ExportNode)e.UserState;
                TreeListNode node = this.TasksTreeList.ObjectNodes[task];
                // A reported task is unchecked and disabled whether it succeeded or not, so
                // GetEnabledItems no longer returns it.
                if (node.Checked) node.Checked = false;
                this.TasksTreeList.SetEnableNode(node, false);
                if (task.GetErrorCode() == ErrorEnum.Ok)
                {
                    node.SetValue(this.StateColumn, Strings.Done);
                }
                else
                {
                    node.SetValue(this.StateColumn, string.Format(Strings.ExternalTasksError, (int)task.GetErrorCode(), VspCommonHelper.GetDescription(task.GetErrorCode())));
                }
            }
        }

        /// <summary>
        /// Завершить отправку данных.
        /// </summary>
        private void UploadThread_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // Restores the page controls and dismisses any open cancel dialog before the result is
            // examined.
            this.SetProgress(this.WizardControl.SelectedPage, false);
            this.EnsureCancelFormClosed();

            // No messages are shown after cancellation or after the user chose to close.
            if (!e.IsCanceled && !this._CloseFromCancel)
            {
                if (e.Error != null)
                {
                    VspFormError.TryShow(this, e.Error, VspFormErrorModeEnum.Simple, null, System.Drawing.SystemIcons.Information);
                }
                else if (e.Result != null)
                {
                    // A result that is not an ErrorEnum is handled as an internal error.
                    ErrorEnum errorCode = (e.Result is ErrorEnum) ? (ErrorEnum)e.Result : ErrorEnum.ErrorInternal;
                    if (errorCode == ErrorEnum.Ok)
                    {
                        // закончили первую фазу
                        if (this._Command.Type == ExportMode.ProcessSelectDest)
                        {
                            // The task tree is rebuilt from the phase-one data. Finish is enabled
                            // only if some task node is still enabled. The page moves on only if
                            // the rebuild succeeded; otherwise a message is shown.
                            bool treeViewChanged = this.BuildTasksTree();
                            this.DestinationPage.AllowFinish = this.GetEnabledItems(false).Count > 0;
                            if (!treeViewChanged)
                                XtraMessageBox.Show(this, Strings.ExportToBufferCreated, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            else
                                this.WizardControl.SelectedPage = this.DestinationPage;
                        }
                        // закончили вторую фазу
                        else
                        {
                            if (!this._CloseFromCancel)
                            {
                                // True when at least one pending task ended with a code other than
                                // Ok.
                                bool allTasksIsError = this._Command.GetPendingItems().Any(o => o.GetErrorCode() != ErrorEnum.Ok);
                                if (!allTasksIsError)
                                    XtraMessageBox.Show(this, Strings.ExportDataSuccessfull, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                else
                                    XtraMessageBox.Show(this, Strings.ExportDataPartialSuccessfull, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                                // Counts tasks still enabled, that is, tasks that were never
                                // reported in this run. Finish stays available only while such
                                // tasks remain.
                                int failedTasksCount = this.GetEnabledItems(false).Count;
                                this.DestinationPage.AllowFinish = failedTasksCount > 0;

                                // With nothing left and every task Ok, the flag is set so that
                                // FormClosing does not cancel the close, and the form closes
                                // itself.
                                if (failedTasksCount == 0 && !allTasksIsError)
                                {
                                    this._CloseFromCancel = true;
                                    this.Close();
                                }
                            }
                        }
                    }
                    else if (errorCode == ErrorEnum.CancelingPending || errorCode == ErrorEnum.Canceled)
                    {
                        XtraMessageBox.Show(this, VspCommonHelper.GetDescription(errorCode), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        XtraMessageBox.Show(this, string.Format(Strings.ExternalTasksError, (int)errorCode, VspCommonHelper.GetDescription(errorCode)), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the job items: a ConfigData entry first, then one ENERGY task per device,
        /// sorted by name, holding its checked channels. Devices with no checked channels get no
        /// task. No device tasks are made when no archive types are set. Returns false if filling
        /// the tree throws.
        /// </summary>
        private bool BuildTasksTree()
        {
            bool result = false;
            try
            {
                // формируем дерево
                this._Command.GetItems().Clear();
                this._Command.GetItems().Add(new ExportNode(ExportNodeType.ConfigData) { Name = "Файл выгрузки" });

                // перебираем 1-уровень
                if (this._Command.GetErrorLog().GetArchiveTypes().Count > 0)
                {
                    foreach (IExternalEquip equip in this._Command.GetEquips().OfType<IExternalEquip>().OrderBy(o => o.GetName()))
                    {
                        // подуровень один и берем энергию
                        List<ArchiveQuery> archiveTagsENERGY = new List<ArchiveQuery>();
                        foreach (ArchiveChannel tag in equip.GetTags())
                        {
                            if (tag.IsChecked()) archiveTagsENERGY.Add(tag);
                        }
                        if (archiveTagsENERGY.Count > 0)
                        {
                            ExportNode task = new ExportNode(ExportNodeType.ENERGY) { Name = equip.GetName() };
                            task.GetConfigElements().AddRange(archiveTagsENERGY);
                            this._Command.GetItems().Add(task);
                        }
                    }
                }
                this.TasksTreeList.ClearNodes();
                this.TasksTreeList.DisabledNodes.Clear();
                this.TasksTreeList.BeginUpdate();
                foreach (ExportNode task in this._Command.GetItems())
                {
                    ErrorEnum errorCode = task.GetErrorCode();
                    string errorDescription = "";
                    // The records column shows the sum of existing rows. For example, two channels
                    // with 100 and 250 rows show "350 записей". A channel without data shows the
                    // error text instead.
                    if (errorCode == ErrorEnum.Ok && task.Type == ExportNodeType.ENERGY)
                    {
                        List<ArchiveChannel> tags = task.GetConfigElements().OfType<ArchiveChannel>().ToList();
                        if (tags.Count > 0)
                        {
                            if (tags.All(o => o.GetData() != null))
                            {
                                errorDescription = string.Format("{0} записей", tags.Sum(o => o.GetData().ExistRowCount));
                            }
                            else
                            {
                                errorDescription = string.Format("Ошибка", new object[0]);
                            }
                        }
                        else
                        {
                            errorDescription = Strings.NoData;
                        }
                    }

                    string stateDescription;
                    // Tasks that are Ok are reset to Unknown, so their final state comes from the
                    // phase-two run. Failing tasks keep their code and get a disabled node, which
                    // keeps them out of the export.
                    if (errorCode == ErrorEnum.Ok)
                    {
                        stateDescription = "";
                        task.SetErrorCode(ErrorEnum.Unknown);
                    }
                    else
                    {
                        stateDescription = string.Format(Strings.ExternalTasksError, (int)errorCode, VspCommonHelper.GetDescription(errorCode));
                        task.SetErrorCode(errorCode);
                    }

                    // The task object is both the node's key and its item column value;
                    // ProgressChanged and GetEnabledItems use these for lookup.
                    TreeListNode node = this.TasksTreeList.ObjectNodes.Add(task, null, task, task.Name, errorDescription, stateDescription);
                    if (errorCode != ErrorEnum.Ok)
                    {
                        this.TasksTreeList.SetEnableNode(node, false);
                    }
                }
                this.TasksTreeList.EndUpdate();

                result = true;
            }
            catch
            {
                this.TasksTreeList.EndUpdate();
            }

            return result;
        }

        /// <summary>
        /// Переопрелите метод для сохранения конфигурации.
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            // Removes only this form's DataType- keys, then writes the archive types as the
            // bitwise OR of their poll data type flags, which LoadData turns back into a list. The
            // time base is written only when set. The all-dates flag is written only when true, so
            // a false value leaves no key and LoadData keeps the default.
            if (this._Command != null)
            {
                VspCommonHelper.RemoveAll(this.FormConfiguration.Settings, (o) => { return o.Key.StartsWith("DataType-"); }); // родителя не чистим, удаляем только свои куски в конфигурации

                if (this._Command.GetErrorLog() != null)
                {
                    PollDataTypeEnum dataType = 0;
                    foreach (ArchiveTypeEnum item in this._Command.GetErrorLog().GetArchiveTypes())
                    {
                        dataType |= ArchiveHelper.GetPollDataType(item);
                    }
                    this.FormConfiguration.SetSettingValue("DataType-ArchiveTypes", ((int)dataType).ToString());
                    if (this._Command.GetErrorLog().GetTimeBase() != null)
                    {
                        this.FormConfiguration.SetSettingValue("DataType-TimeBase", this._Command.GetErrorLog().GetTimeBase().ToString());
                    }
                    if (this._Command.GetErrorLog().GetAllExportDates())
                    {
                        this.FormConfiguration.SetSettingValue("DataType-AllExportDates", this._Command.GetErrorLog().GetAllExportDates().ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Builds the two wizard pages and their controls. It wires the wizard Next, Finish and
        /// page-change events, the worker's Work, ProgressChanged and Complete handlers (the worker
        /// runs at below-normal priority), and the form's closing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormDataExport));
            this.WizardControl = new DevExpress.XtraWizard.WizardControl();
            this.SourcesPage = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.SourcesProgressPanel = new DevExpress.XtraWaitForm.ProgressPanel();
            this.ExternalDataTree = new VspDataControlExternalDataTree();
            this.SourcesLabel = new DevExpress.XtraEditors.LabelControl();
            this.DestinationPage = new DevExpress.XtraWizard.CompletionWizardPage();
            this.SelectFileButton = new DevExpress.XtraEditors.SimpleButton();
            this.FileNameEdit = new DevExpress.XtraEditors.TextEdit();
            this.FileLabel = new DevExpress.XtraEditors.LabelControl();
            this.DestinationProgressPanel = new DevExpress.XtraWaitForm.ProgressPanel();
            this.TasksLabel = new DevExpress.XtraEditors.LabelControl();
            this.TasksTreeList = new ObvaTo.Forms.VspTreeList();
            this.ItemColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.NameColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.RecordsColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.StateColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.DataExportThread = new VspThread(this.components);
            this.SaveDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.WizardControl)).BeginInit();
            this.WizardControl.SuspendLayout();
            this.SourcesPage.SuspendLayout();
            this.DestinationPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FileNameEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TasksTreeList)).BeginInit();
            this.SuspendLayout();
            // 
            // WizardControl
            // 
            this.WizardControl.Appearance.AeroWizardTitle.BackColor = System.Drawing.Color.Transparent;
            this.WizardControl.Appearance.AeroWizardTitle.Options.UseBackColor = true;
            this.WizardControl.Appearance.ExteriorPage.BackColor = System.Drawing.Color.Transparent;
            this.WizardControl.Appearance.ExteriorPage.Options.UseBackColor = true;
            this.WizardControl.Appearance.ExteriorPageTitle.BackColor = System.Drawing.Color.Transparent;
            this.WizardControl.Appearance.ExteriorPageTitle.Options.UseBackColor = true;
            this.WizardControl.Appearance.Page.BackColor = System.Drawing.Color.Transparent;
            this.WizardControl.Appearance.Page.Options.UseBackColor = true;
            this.WizardControl.Appearance.PageTitle.BackColor = System.Drawing.Color.Transparent;
            this.WizardControl.Appearance.PageTitle.Options.UseBackColor = true;
            this.WizardControl.Controls.Add(this.SourcesPage);
            this.WizardControl.Controls.Add(this.DestinationPage);
            this.WizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WizardControl.FinishText = "&Выгрузить";
            this.WizardControl.Location = new System.Drawing.Point(0, 0);
            this.WizardControl.Name = "WizardControl";
            this.WizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.SourcesPage,
            this.DestinationPage});
            this.WizardControl.Size = new System.Drawing.Size(784, 561);
            this.WizardControl.Text = "";
            this.WizardControl.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
            this.WizardControl.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.WizardControl_SelectedPageChanged);
            this.WizardControl.FinishClick += new System.ComponentModel.CancelEventHandler(this.WizardControl_FinishClick);
            this.WizardControl.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.WizardControl_NextClick);
            // 
            // SourcesPage
            // 
            this.SourcesPage.Controls.Add(this.SourcesProgressPanel);
            this.SourcesPage.Controls.Add(this.ExternalDataTree);
            this.SourcesPage.Controls.Add(this.SourcesLabel);
            this.SourcesPage.Name = "SourcesPage";
            this.SourcesPage.Size = new System.Drawing.Size(724, 393);
            this.SourcesPage.Text = "Выбор источников данных";
            // 
            // SourcesProgressPanel
            // 
            this.SourcesProgressPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SourcesProgressPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.SourcesProgressPanel.Appearance.Options.UseBackColor = true;
            this.SourcesProgressPanel.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 12F);
            this.SourcesProgressPanel.AppearanceCaption.Options.UseFont = true;
            this.SourcesProgressPanel.AppearanceDescription.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.SourcesProgressPanel.AppearanceDescription.Options.UseFont = true;
            this.SourcesProgressPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.SourcesProgressPanel.Caption = "";
            this.SourcesProgressPanel.CaptionToDescriptionDistance = 4;
            this.SourcesProgressPanel.ImageHorzOffset = 10;
            this.SourcesProgressPanel.Location = new System.Drawing.Point(44, 312);
            this.SourcesProgressPanel.Name = "SourcesProgressPanel";
            this.SourcesProgressPanel.ShowCaption = false;
            this.SourcesProgressPanel.Size = new System.Drawing.Size(350, 50);
            this.SourcesProgressPanel.TabIndex = 5;
            this.SourcesProgressPanel.Visible = false;
            // 
            // ExternalDataTree
            // 
            this.ExternalDataTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ExternalDataTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ExternalDataTree.Location = new System.Drawing.Point(16, 39);
            this.ExternalDataTree.Name = "ExternalDataTree";
            this.ExternalDataTree.SecondImagesTree = null;
            this.ExternalDataTree.Size = new System.Drawing.Size(692, 342);
            this.ExternalDataTree.TabIndex = 1;
            // 
            // SourcesLabel
            // 
            this.SourcesLabel.Location = new System.Drawing.Point(16, 20);
            this.SourcesLabel.Name = "SourcesLabel";
            this.SourcesLabel.Size = new System.Drawing.Size(167, 13);
            this.SourcesLabel.TabIndex = 0;
            this.SourcesLabel.Text = "Выберите данные для выгрузки:";
            // 
            // DestinationPage
            // 
            this.DestinationPage.Controls.Add(this.SelectFileButton);
            this.DestinationPage.Controls.Add(this.FileNameEdit);
            this.DestinationPage.Controls.Add(this.FileLabel);
            this.DestinationPage.Controls.Add(this.DestinationProgressPanel);
            this.DestinationPage.Controls.Add(this.TasksLabel);
            this.DestinationPage.Controls.Add(this.TasksTreeList);
            this.DestinationPage.Name = "DestinationPage";
            this.DestinationPage.Size = new System.Drawing.Size(724, 393);
            this.DestinationPage.Text = "Выгрузка в файл";
            // 
            // SelectFileButton
            // 
            this.SelectFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectFileButton.Location = new System.Drawing.Point(629, 15);
            this.SelectFileButton.Name = "SelectFileButton";
            this.SelectFileButton.Size = new System.Drawing.Size(75, 23);
            this.SelectFileButton.TabIndex = 7;
            this.SelectFileButton.Text = "Обзор...";
            this.SelectFileButton.Click += new System.EventHandler(this.SelectFileButton_Click);
            // 
            // FileNameEdit
            // 
            this.FileNameEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FileNameEdit.EditValue = "";
            this.FileNameEdit.Location = new System.Drawing.Point(142, 17);
            this.FileNameEdit.Name = "FileNameEdit";
            this.FileNameEdit.Size = new System.Drawing.Size(481, 20);
            this.FileNameEdit.TabIndex = 6;
            // 
            // FileLabel
            // 
            this.FileLabel.Location = new System.Drawing.Point(16, 20);
            this.FileLabel.Name = "FileLabel";
            this.FileLabel.Size = new System.Drawing.Size(120, 13);
            this.FileLabel.TabIndex = 5;
            this.FileLabel.Text = "Файл для выгрузки:";
            // 
            // DestinationProgressPanel
            // 
            this.DestinationProgressPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.DestinationProgressPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.DestinationProgressPanel.Appearance.Options.UseBackColor = true;
            this.DestinationProgressPanel.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 12F);
            this.DestinationProgressPanel.AppearanceCaption.Options.UseFont = true;
            this.DestinationProgressPanel.AppearanceDescription.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.DestinationProgressPanel.AppearanceDescription.Options.UseFont = true;
            this.DestinationProgressPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.DestinationProgressPanel.Caption = "";
            this.DestinationProgressPanel.CaptionToDescriptionDistance = 4;
            this.DestinationProgressPanel.ImageHorzOffset = 10;
            this.DestinationProgressPanel.Location = new System.Drawing.Point(101, 309);
            this.DestinationProgressPanel.Name = "DestinationProgressPanel";
            this.DestinationProgressPanel.ShowCaption = false;
            this.DestinationProgressPanel.Size = new System.Drawing.Size(350, 50);
            this.DestinationProgressPanel.TabIndex = 2;
            this.DestinationProgressPanel.Visible = false;
            // 
            // TasksLabel
            // 
            this.TasksLabel.Location = new System.Drawing.Point(16, 46);
            this.TasksLabel.Name = "TasksLabel";
            this.TasksLabel.Size = new System.Drawing.Size(128, 13);
            this.TasksLabel.TabIndex = 0;
            this.TasksLabel.Text = "Задачи выгрузки:";
            // 
            // TasksTreeList
            // 
            this.TasksTreeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TasksTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.ItemColumn,
            this.NameColumn,
            this.RecordsColumn,
            this.StateColumn});
            this.TasksTreeList.Cursor = System.Windows.Forms.Cursors.Default;
            this.TasksTreeList.Location = new System.Drawing.Point(16, 70);
            this.TasksTreeList.Name = "TasksTreeList";
            this.TasksTreeList.OptionsBehavior.Editable = false;
            this.TasksTreeList.OptionsMenu.EnableColumnMenu = false;
            this.TasksTreeList.OptionsMenu.EnableFooterMenu = false;
            this.TasksTreeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.TasksTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.TasksTreeList.OptionsSelection.MultiSelect = true;
            this.TasksTreeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.TasksTreeList.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.TasksTreeList.OptionsView.ShowHorzLines = false;
            this.TasksTreeList.OptionsView.ShowIndentAsRowStyle = true;
            this.TasksTreeList.OptionsView.ShowIndicator = false;
            this.TasksTreeList.OptionsView.ShowVertLines = false;
            this.TasksTreeList.Size = new System.Drawing.Size(696, 313);
            this.TasksTreeList.TabIndex = 1;
            // 
            // ItemColumn
            // 
            this.ItemColumn.FieldName = "Item";
            this.ItemColumn.Name = "ItemColumn";
            this.ItemColumn.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            // 
            // NameColumn
            // 
            this.NameColumn.Caption = "Наименование";
            this.NameColumn.FieldName = "Name";
            this.NameColumn.MinWidth = 34;
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.NameColumn.Visible = true;
            this.NameColumn.VisibleIndex = 0;
            this.NameColumn.Width = 114;
            // 
            // RecordsColumn
            // 
            this.RecordsColumn.Caption = "Записи";
            this.RecordsColumn.FieldName = "Records";
            this.RecordsColumn.Name = "RecordsColumn";
            this.RecordsColumn.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.RecordsColumn.Visible = true;
            this.RecordsColumn.VisibleIndex = 1;
            // 
            // StateColumn
            // 
            this.StateColumn.Caption = "Состояние";
            this.StateColumn.FieldName = "State";
            this.StateColumn.Name = "StateColumn";
            this.StateColumn.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.StateColumn.Visible = true;
            this.StateColumn.VisibleIndex = 2;
            this.StateColumn.Width = 114;
            // 
            // DataExportThread
            // 
            this.DataExportThread.Priority = System.Threading.ThreadPriority.BelowNormal;
            this.DataExportThread.ThreadName = "DataExportThread";
            this.DataExportThread.Work += new VspThread.VspThreadWorkHandler(this.UploadThread_Work);
            this.DataExportThread.Complete += new VspThread.VspThreadCompleteHandler(this.UploadThread_Complete);
            this.DataExportThread.ProgressChanged += new VspThread.VspThreadProgressChangedHandler(this.UploadThread_ProgressChanged);
            // 
            // VspFormDataExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.WizardControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "VspFormDataExport";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Выгрузка данных";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormDataExport_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormDataExport_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.WizardControl)).EndInit();
            this.WizardControl.ResumeLayout(false);
            this.SourcesPage.ResumeLayout(false);
            this.SourcesPage.PerformLayout();
            this.DestinationPage.ResumeLayout(false);
            this.DestinationPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FileNameEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TasksTreeList)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
