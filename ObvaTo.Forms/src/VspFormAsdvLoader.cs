/*
 * Runs a two-page wizard that loads archive tables from a reader adapter or a data file and saves
 * the chosen ones to the database. On the first page NextStep validates the source, fills the
 * shared work object and runs the background worker. worker_Work fetches license details, loads
 * the file and matches each device against the database. worker_Complete then calls
 * FillCompletePage, which lists every table with its status, checks the savable ones and opens the
 * second page. Finish builds one save task per checked table, grouped by system node id, and runs
 * them through dsHelper, whose events write each outcome back to the table and its tree row. When
 * the form closes, a file taken from the temporary queue folder is moved to the result folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Форма для загрузки данных сохранённых в АСДВ
    /// </summary>
    public class VspFormAsdvLoader : VspForm, ISubscriberToObject, ISubscriber
    {
        /// <summary>
        /// Job object shared by the UI thread and the worker. It carries the chosen source settings
        /// in, and the loaded devices, license and save list out. FilePath and ResultPath are also
        /// read when the form closes to move the file.
        /// </summary>
        private VspFormAsdvLoaderWork work;
        /// <summary>
        /// Confirmation dialog kept open during FormClosing, so that worker_Complete and
        /// dsHelper_Stopped can close it through CloseCancelForm if the background job ends first.
        /// </summary>
        private VspFormCancel formCancel;
        /// <summary>
        /// Set when the user confirms closing during background work, or after every table has been
        /// saved. Once set, FormClosing lets the form close, and the completion handlers skip their
        /// message boxes.
        /// </summary>
        private bool needClose;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private DevExpress.XtraWizard.WizardControl wizard;
        private DevExpress.XtraWizard.WelcomeWizardPage pageSelect;
        private DevExpress.XtraWizard.CompletionWizardPage pageComplete;
        private DevExpress.XtraEditors.SimpleButton butFilePath;
        private DevExpress.XtraEditors.TextEdit textFilePath;
        private DevExpress.XtraEditors.CheckEdit checkFilePath;
        private DevExpress.XtraEditors.CheckEdit checkAsdv;
        private DevExpress.XtraEditors.ComboBoxEdit comboAsdvSpeed;
        private DevExpress.XtraEditors.LabelControl labelAsdvSpeed;
        private DevExpress.XtraEditors.ComboBoxEdit comboAsdvPort;
        private DevExpress.XtraEditors.LabelControl labelFilePath;
        private DevExpress.XtraEditors.LabelControl labelAsdvPort;
        /// <summary>
        /// Each row stores its ArchiveTable in colObject. GetEquipTables and dsHelper_Stopped find
        /// rows by that table reference, so every table may appear in at most one row.
        /// </summary>
        private VspTreeList treeArchives;
        private VspThread worker;
        private DevExpress.XtraWaitForm.ProgressPanel progressPanelSelect;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colObject;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colState;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colData;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DsHelper dsHelper;
        private DevExpress.XtraWaitForm.ProgressPanel progressPanelComplete;
        private DevExpress.XtraEditors.ComboBoxEdit comboAsdvClear;
        private DevExpress.XtraEditors.LabelControl labelAsdvClear;
        private DevExpress.XtraEditors.LabelControl labelAsdvFileName;
        private DevExpress.XtraEditors.SpinEdit spinAsdvTimeOut;
        private DevExpress.XtraEditors.LabelControl labelAsdvTimeOutSec;
        private DevExpress.XtraEditors.LabelControl labelAsdvTimeOut;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboSystemNode;
        private DevExpress.XtraEditors.LabelControl labelSystemNode;

        /// <summary>
        /// Инициализирует новый экземпляр класса VspFormAsdvLoader
        /// </summary>
        public VspFormAsdvLoader()
        {
            // The designer code must run first because the lines below set control values. Setting
            // checkAsdv also fires checkAsdv_CheckedChanged, which enables the reader controls and
            // disables the file controls.
            InitializeComponent();
            work = new VspFormAsdvLoaderWork();
            checkAsdv.Checked = true;
            // Index 0 maps to AsdvReaderClearTypeEnum.Auto in NextStep.
            comboAsdvClear.SelectedIndex = 0;
        }

        #region Инициализация формы

        /// <summary>
        /// Обработчик события загрузки данных
        /// </summary>
        protected override void OnLoadData()
        {
            // Throws when the user lacks the archive-reading right, so nothing below runs and the
            // form gets no session.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipReadArchive);

            // This unit of work is the form's Session, used later by FindEquip, FillCompletePage,
            // adapterFile.Load and DataEventToObject.
            Session = VspClient.Default.CreateUnitOfWork(true);

            SerialPortViewOptions opt = new SerialPortViewOptions();
            opt.AllowSelectFirstPort = true;

            // The saved port name is passed through GetSerialPortName before it is used to
            // preselect a port. AllowSelectFirstPort lets the context fall back to the first port
            // found.
            string serialPort = SerialPortHelper.GetSerialPortName(FormConfiguration.GetSettingValue<string>("SerialPortName"));
            SerialPortContext context = SerialPortHelper.GetSerialPorts(SerialPortHelper.GetExistSerialPorts(), serialPort, opt);
            comboAsdvPort.Properties.Items.AddRange(context.SerialPorts.Select(c => c.ToString()).ToList());
            comboAsdvPort.SelectedItem = context.Selected?.ToString();

            int? speed = null;
            // A saved speed is used only if it parses as an int and FindSpeed recognises it.
            // Otherwise speed stays null and the combo falls back to 115200. For example, a saved
            // "57600" is used only if FindSpeed returns a value for 57600.
            if (FormConfiguration.Settings.TryGetValue("SerialPortSpeed", out string speedStr))
            {
                if (int.TryParse(speedStr, out int i))
                {
                    ComPortSpeedEnum? sp = SerialPortHelper.FindSpeed(i);
                    if (sp != null)
                        speed = (int)sp;
                }
            }

            foreach (ComPortSpeedEnum speedValue in SerialPortHelper.AsdvComPortSpeeds)
                comboAsdvSpeed.Properties.Items.Add((int)speedValue);
            comboAsdvSpeed.SelectedItem = speed ?? (int)ComPortSpeedEnum.s115200;

            // A missing or unparsable saved time-out gives 3 seconds, which lies inside the spin
            // editor's 1–60 range.
            if (FormConfiguration.Settings.TryGetValue("SerialPortTimeOut", out string timeOut) && decimal.TryParse(timeOut, out var timeOutS))
                spinAsdvTimeOut.Value = timeOutS;
            else spinAsdvTimeOut.Value = 3;

            // The default server instance comes from the current user's record and preselects the
            // combo.
            int defaultSystemNodeId = SystemNodeHelper.GetDefaultSystemNodeId(Session.GetObjectByKey<SpDef.DbUser>(VspClient.Default.UserId));
            VspFormCommonHelper.UpdateComboBoxSystemNode(comboSystemNode, Session, SetupComponent.Server, defaultSystemNodeId);

            treeArchives.MultiCheck = true;
            // Calling OnUserRightsChanged here applies the current rights before the subscription
            // below starts sending changes.
            treeArchives.OnAfterLoadData();
            OnUserRightsChanged();

            SubscribeToUserRightsChanged();
            // Subscribes only to system node events. These arrive in DataEventToObject and rebuild
            // the server instance combo.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.DataEventToObject, VspDataHelper.XpoClasses.DbSystemNode);
        }

        /// <summary>
        /// Обработчик события об изменении прав пользователя
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            // Losing the archive-reading right while the form is open closes it. That goes through
            // FormClosing, which may still ask for confirmation if work is running.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.EquipReadArchive))
                Close();

            // The server instance picker is shown only to users who may register new devices.
            // ValidateData demands a selection under the same right.
            labelSystemNode.Visible = comboSystemNode.Visible = VspClient.Default.UserRights.Allow(UserRightEnum.EquipRegistrationCreation);
        }

        #endregion

        #region Закрытие формы

        /// <summary>
        /// Closes and disposes the confirmation dialog if one is open, then gives focus back to
        /// this form. It is safe to call repeatedly because the field is cleared.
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

        private void VspFormAsdvLoader_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user or unspecified closes are questioned. Other reasons, such as the system
            // shutting down, close without asking.
            if (e.CloseReason == CloseReason.None || e.CloseReason == CloseReason.UserClosing)
            {
                if (worker.IsWork || dsHelper.IsRunning)
                {
                    DialogResult? result = null;
                    try
                    {
                        formCancel = new VspFormCancel();
                        // ShowDialog blocks here until the user answers or a completion handler
                        // closes the dialog. A dialog closed from code does not return Yes, so the
                        // form then stays open.
                        result = formCancel.ShowDialog(this);
                    }
                    finally { CloseCancelForm(); }

                    // needClose may already be true from an earlier confirmation, in which case
                    // the close goes ahead regardless of this answer.
                    if (result.HasValue && result.Value == DialogResult.Yes)
                        needClose = true;
                    e.Cancel = !needClose;
                }
            }
        }

        private void VspFormAsdvLoader_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops any remaining background work. The UserCanceled stop reason is passed to
            // dsHelper.
            if (worker.IsWork)
                worker.Abort(true);
            dsHelper.Stop(ErrorEnum.UserCanceled);

            // Если файл создавался на время работы, то его нужно перенести
            if (!StringHelper.IsNullOrWhiteSpace(work.FilePath) && work.FilePath.StartsWith(VspGlobal.GetPath(VspPathInfo.Create(VspPathStoreEnum.Queues, VspPathEnum.AsdvTemp)), true, VspGlobal.CultureRu)
                && File.Exists(work.FilePath))
            {
                try
                {
                    string fileName = Path.GetFileName(work.FilePath);
                    string resultPath = VspUtils.GetNormalisedFullPath(VspGlobal.GetPath(work.ResultPath), true);
                    // The normalised path is concatenated directly with the file name, so
                    // GetNormalisedFullPath is expected to return it with a trailing separator.
                    string fileNameForSave = resultPath + fileName;
                    File.Move(work.FilePath, fileNameForSave);              
                }
                catch { /* ignore */ }
            }
        }

        #endregion

        #region Сохранение/загрузка конфигурации

        /// <summary>
        /// Обработчик события «Сохранение конфигурации»
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            // Stores the port, speed and time-out so that OnLoadData can restore them next time.
            // If no int speed is selected, the stored speed is removed rather than left stale.
            FormConfiguration.SetSettingValue("SerialPortName", comboAsdvPort.SelectedItem as string);
            if (comboAsdvSpeed.SelectedItem is int)
                FormConfiguration.Settings["SerialPortSpeed"] = ((int)comboAsdvSpeed.SelectedItem).ToString();
            else FormConfiguration.Settings.Remove("SerialPortSpeed");
            FormConfiguration.SetSettingValue("SerialPortTimeOut", spinAsdvTimeOut.Value.ToString());
        }

        #endregion

        #region Обработчики контролов

        /// <summary>
        /// Both radio buttons share this handler. Because they share RadioGroupIndex 0, exactly one
        /// is checked, and only the controls of the chosen source are enabled.
        /// SetProgressPanelVisible calls it again to restore this state after re-enabling the page.
        /// </summary>
        private void checkAsdv_CheckedChanged(object sender, EventArgs e)
        {
            labelAsdvPort.Enabled = comboAsdvPort.Enabled = comboAsdvSpeed.Enabled = labelAsdvSpeed.Enabled = checkAsdv.Checked;
            labelAsdvTimeOut.Enabled = spinAsdvTimeOut.Enabled = labelAsdvTimeOutSec.Enabled = checkAsdv.Checked;
            labelAsdvClear.Enabled = comboAsdvClear.Enabled = checkAsdv.Checked;
            labelFilePath.Enabled= textFilePath.Enabled = butFilePath.Enabled = checkFilePath.Checked;
        }

        /// <summary>
        /// Rows marked disabled by FillCompletePage or dsHelper_Stopped cannot be checked. Other
        /// check changes go through SetCheckStateWithRecursion inside one update batch.
        /// </summary>
        private void archiveTree_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            if (!treeArchives.GetEnableNode(e.Node))
            {
                e.CanCheck = false;
                return;
            }

            treeArchives.BeginUpdate();
            treeArchives.SetCheckStateWithRecursion(e);
            treeArchives.EndUpdate();
        }

        /// <summary>
        /// Returns true only when the dialog is confirmed and the chosen file exists. ValidateData
        /// relies on this to stop when no file was picked.
        /// </summary>
        private bool SelectFilePath()
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK && File.Exists(openFileDialog.FileName))
            {
                textFilePath.Text = openFileDialog.FileName;
                return true;
            }
            return false;
        }
        private void butFilePath_Click(object sender, EventArgs e)
        {
            SelectFilePath();
        }

        /// <summary>
        /// Uses the caption of the nearest visible page before the current one as the wizard title.
        /// For example, on pageComplete (index 1) the loop finds pageSelect and shows "Выбор
        /// источника". On pageSelect, or on a page that disallows going back, the title becomes
        /// empty.
        /// </summary>
        private void wizard_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {
            // Меняем заголовок закладки в соответствии с текущей страницей
            string cap = string.Empty;
            if (e.Page.AllowBack)
            {
                int indexOfCurrentPage = wizard.Pages.IndexOf(e.Page);
                if (indexOfCurrentPage != -1)
                {
                    for (int i = indexOfCurrentPage - 1; i >= 0; i--)
                    {
                        if (wizard.Pages[i].Visible)
                        {
                            cap = wizard.Pages[i].Text;
                            break;
                        }
                    }
                }
            }
            wizard.Text = cap;
        }

        /// <summary>
        /// Checks the page the user is leaving and shows a message for the first problem found.
        /// NextStep does nothing when this returns false.
        /// </summary>
        private bool ValidateData(DevExpress.XtraWizard.BaseWizardPage page)
        {
            if (page == pageSelect)
            {
                if (checkAsdv.Checked)
                {
                    if (SerialPortHelper.GetSerialPortName(comboAsdvPort.SelectedItem as string) == null)
                    {
                        XtraMessageBox.Show(this, "Не выбран порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }

                    // The speed is parsed from the combo text, so an empty selection fails with
                    // "Не указана скорость обмена.".
                    int speed = (int)ComPortSpeedEnum.s115200;
                    if (!int.TryParse(comboAsdvSpeed.Text, out speed))
                    {
                        XtraMessageBox.Show(this, "Не указана скорость обмена.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }

                    int timeOut = (int)spinAsdvTimeOut.Value;
                    // These bounds match the spin editor's MinValue and MaxValue of 1 and 60
                    // seconds.
                    if (timeOut < 1 || timeOut > 60)
                    {
                        XtraMessageBox.Show(this, "Не верно указан тайм-аут.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }

                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipRegistrationCreation) && comboSystemNode.EditValue == null)
                    {
                        XtraMessageBox.Show(this, "Не выбран экземпляр сервера для новых приборов.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
                else
                {
                    // With an empty path, the file dialog opens instead of showing an error.
                    // Cancelling it stops validation silently.
                    if (StringHelper.IsNullOrWhiteSpace(textFilePath.Text))
                    {
                        if (!SelectFilePath())
                            return false;
                    }

                    if (!File.Exists(textFilePath.Text))
                    {
                        XtraMessageBox.Show(this, "Указанный файл не найден.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
            }
            else if (page == pageComplete)
            {
                // Finish is refused when no enabled, checked, still-savable table remains.
                if (GetEquipTables(true).Count == 0)
                {
                    XtraMessageBox.Show(this, "Отсутствуют данные для сохранения.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The loop changes only the listed controls themselves.
        /// </summary>
        private void SetEnable(IEnumerable<Control> controls, bool enable)
        {
            foreach (Control c in controls)
                c.Enabled = enable;
        }
 
        /// <summary>
        /// Centres the page's progress panel over the wizard and locks the page while work runs.
        /// For example, a 616×401 wizard and a 240×50 panel give (188, 175). That point is in form
        /// coordinates, since the wizard fills the form, and is converted through screen
        /// coordinates into page coordinates.
        /// </summary>
        private void SetProgressPanelVisible(DevExpress.XtraWizard.BaseWizardPage page, bool visible)
        {
            DevExpress.XtraWaitForm.ProgressPanel progressPanel = page == pageComplete ? progressPanelComplete : progressPanelSelect;

            if (visible)
            {
                Point p = new Point((wizard.Width - progressPanel.Width) / 2, (wizard.Height - progressPanel.Height) / 2);
                Point presult = PointToScreen(p);
                p = page.PointToClient(presult);
                progressPanel.Location = p;

                // Disables all wizard navigation and every control except the panel, so settings
                // cannot change while the worker or dsHelper is busy.
                page.AllowNext = page.AllowFinish = page.AllowBack = false;
                SetEnable(page.Controls.Cast<Control>().Where(c => c != progressPanel), false);

                progressPanel.Visible = true;
            }
            else
            {
                progressPanel.Visible = false;

                // Re-enabling every control would also enable the controls of the source that is
                // not selected. The call below disables those again.
                page.AllowNext = page.AllowFinish = page.AllowBack = true;
                SetEnable(page.Controls.Cast<Control>().Where(c => c != progressPanel), true);

                if (page == pageSelect)
                    checkAsdv_CheckedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Marking the click handled stops the wizard from moving on by itself. The switch to
        /// pageComplete happens in worker_Complete only after a successful load.
        /// </summary>
        private void wizard_NextClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
        {
            e.Handled = true;
            NextStep(e.Page);
        }

        /// <summary>
        /// Cancelling keeps the wizard from finishing. Saving runs through NextStep and, after a
        /// full success, ends with dsHelper_Stopped closing the form.
        /// </summary>
        private void wizard_FinishClick(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            NextStep(pageComplete);
        }

        private void NextStep(DevExpress.XtraWizard.BaseWizardPage page)
        {
            if (!ValidateData(page))  
                return;

            if (page == pageSelect)
            {
                // Формируем задание для воркера
                SpDef.DbSystemNode systemNode = comboSystemNode.EditValue as SpDef.DbSystemNode;
                // If no server instance is selected, including when the picker is hidden, the
                // client's own system node id is used for devices without a known connection.
                work.SystemNodeId = systemNode?.Id ?? VspClient.Default.SystemNodeId;

                if (checkAsdv.Checked)
                {
                    work.Type = VspFormAsdvLoaderWorkTypeEnum.ReadAsdvAdapter;
                    work.ComPortName = SerialPortHelper.GetSerialPortName(comboAsdvPort.SelectedItem as string);
                    work.ComSpeed = int.Parse(comboAsdvSpeed.Text);
                    work.TimeOut = (int)spinAsdvTimeOut.Value;

                    // Combo indexes follow the item order in InitializeComponent: 0 gives Auto, 1
                    // gives AlwaysClear and 2 gives DontClear. An unexpected index such as −1
                    // falls into default and gives Auto.
                    switch (comboAsdvClear.SelectedIndex)
                    {
                        default:
                        case 0:
                            work.AsdvClearType = AsdvReaderClearTypeEnum.Auto;
                            break;
                        case 1: 
                            work.AsdvClearType = AsdvReaderClearTypeEnum.AlwaysClear;
                            break;
                        case 2: 
                            work.AsdvClearType = AsdvReaderClearTypeEnum.DontClear;
                            break;
                    }
                }
                else
                {
                    work.Type = VspFormAsdvLoaderWorkTypeEnum.ReadAsdvFile;
                    work.FilePath = textFilePath.Text;
                }

                // Запускаем воркер
                progressPanelSelect.Description = "Запуск задачи...";
                SetProgressPanelVisible(page, true);

                // The work object runs on the worker thread in worker_Work. Its outcome returns to
                // worker_Complete, which hides the panel shown above.
                worker.Run(work);
            }
            else
            {
                List<Tuple<int, ArchiveEquipTable>> items = GetEquipTables(true);

                // work.EquipTables is replaced with the current selection. dsHelper_Stopped later
                // checks it for errors and for the device id to return.
                work.EquipTables.Clear();
                work.EquipTables.AddRange(items.Select(it => it.Item2));

                // Tasks are grouped by the system node each table belongs to. For example, two
                // tables on node 5 and one on node 7 give two lists, holding 2 and 1 tasks.
                Dictionary<int, List<DsHelperTask>> tasks = new Dictionary<int, List<DsHelperTask>>();
                List<DsHelperTask> systemNodeTasks = null;
                foreach (var item in items)
                {
                    systemNodeTasks = null;
                    if (!tasks.TryGetValue(item.Item1, out systemNodeTasks))
                    {
                        systemNodeTasks = new List<DsHelperTask>();
                        tasks[item.Item1] = systemNodeTasks;
                    }

                    // Добавляем специальное соединение через которое производим получение конфигурации
                    if (checkAsdv.Checked)
                    {
                        // For the reader source, each table gets its own serial-port connection
                        // built from the port, speed and time-out in work. The connection is named
                        // after the device type's maker.
                        item.Item2.GroupConnection = new GroupConnectionDef();
                        item.Item2.GroupConnection.SystemNodeId = item.Item1;
                        item.Item2.GroupConnection.Type = ConnectionTypeEnum.SerialPort;
                        item.Item2.GroupConnection.Name = EquipTypeHelper.FindEquipTypeMaker(item.Item2.Equip.EquipTypeCode).Name;
                        item.Item2.GroupConnection.IsAlone = true;
                        item.Item2.GroupConnection.ComPortName = work.ComPortName;
                        item.Item2.GroupConnection.ComSpeed = work.ComSpeed;
                        item.Item2.GroupConnection.RxDelay = 200;
                        item.Item2.GroupConnection.TimeOut = work.TimeOut;
                    }

                    DsHelperTaskSaveData task = new DsHelperTaskSaveData();
                    task.SystemNodeId = item.Item1;
                    task.ProcessStyle |= RequestProcessStyleEnum.SaveData;
                    task.EquipTable = item.Item2;
                    task.UserId = VspClient.Default.UserId;
                    task.PollDataSource = PollDataSourceEnum.VspConfAllow;
                    systemNodeTasks.Add(task);
                }

                // Запускаем задачи на выполнение
                dsHelper.Start(tasks);

                if (dsHelper.IsRunning)
                {
                    progressPanelComplete.Description = "Обработка...";
                    SetProgressPanelVisible(page, true);
                }
            }
        }

        /// <summary>
        /// Builds (system node id, ArchiveEquipTable) pairs for the tables FillCompletePage marked
        /// as savable with ErrorEnum.UnknownError. Tables are skipped if their row is missing or
        /// disabled, or, when onlyChecked is true, unchecked. Each call creates new
        /// ArchiveEquipTable wrappers around the same ArchiveTable objects. Because
        /// dsHelper_Stopped overwrites Error after a save attempt, saved tables drop out of later
        /// results.
        /// </summary>
        private List<Tuple<int, ArchiveEquipTable>> GetEquipTables(bool onlyChecked)
        {
            List<Tuple<int, ArchiveEquipTable>> result = new List<Tuple<int, ArchiveEquipTable>>();

            foreach (AsdvLoaderEquip loaderEquip in work.Equips)
            {
                foreach (ArchiveTable table in loaderEquip.AsdvEquip.ArchiveTables)
                {
                    // In this form UnknownError marks a table that passed every check in
                    // FillCompletePage. Any other value is a recorded problem or a save outcome.
                    if (table.Error != ErrorEnum.UnknownError)
                        continue;

                    // Rows are matched by reference to the ArchiveTable held in colObject.
                    TreeListNode node = treeArchives.FindNode(c => table == c.GetValue(colObject));
                    if (node == null || !treeArchives.GetEnableNode(node))
                        continue;

                    if (onlyChecked && !node.Checked)
                        continue;

                    result.Add(new Tuple<int, ArchiveEquipTable>(
                            loaderEquip.SystemNodeId,
                            new ArchiveEquipTable(loaderEquip.AsdvEquip.EquipDef, table)
                        ));
                }
            }

            return result;
        }

        /// <summary>
        /// Runs on the worker thread and must not touch controls. It reports progress through
        /// SetProgress and passes an ErrorEnum back as e.Result. Exceptions are rethrown, and
        /// worker_Complete shows them from e.Error. The parameter deliberately shadows the form's
        /// work field, but it holds the same object passed to worker.Run.
        /// </summary>
        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            VspFormAsdvLoaderWork work = (VspFormAsdvLoaderWork)e.Argument;
            Stream stream = null;
            VspThread worker = (VspThread)sender;

            try
            {
                if ((work.Type == VspFormAsdvLoaderWorkTypeEnum.ReadAsdvAdapter) || (work.Type == VspFormAsdvLoaderWorkTypeEnum.ReadAsdvFile))
                {
                    if (work.Type == VspFormAsdvLoaderWorkTypeEnum.ReadAsdvAdapter)
                    {
                        worker.SetProgress("Инициализация...");

                        // The adapter reader (ObvaTo.Drivers' AsdvReader) is not in this build: ObvaTo.Drivers excludes it (written against
                        // another AsReader version, byte stuffing unknown). Reading the adapter's files still works.
                        throw new NotSupportedException("Чтение данных из адаптера АСДВ в этой версии недоступно. Загрузите файл, считанный адаптером.");
                    }
                    else
                    {
                        worker.SetProgress("Открытие файла...");
                        // The file is opened for exclusive read/write access, so another process
                        // cannot change it while it loads. The finally block below releases it.
                        stream = new FileStream(work.FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                    }

                    // Запрашиваем сведения о лицензии и системном узле
                    work.License = null;

                    worker.SetProgress("Сбор сведений...");
                    SystemNodeDef licNode;
                    string token;
                    // License details are read through a short-lived unit of work of their own,
                    // disposed right after use.
                    using (Session session = VspClient.Default.CreateUnitOfWork(true))
                    {
                        licNode = CommonProperties.GetLicenseSystemNode(session);
                        token = VspLicense.LoadToken(session);
                    }
                    if (licNode != null || token != null)
                    {
                        VspMessageEndPoint senderEP = new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, VspClient.Default.SystemNodeId);
                        VspMessageEndPoint recipientEP = new VspMessageEndPoint(VspMessageEndPointTypeEnum.System, licNode.Id);
                        work.License = VspLicense.LoadFromService(VspClient.Default, senderEP, recipientEP, token, e.CancellationToken);
                    }
                    // A failed or skipped license lookup is replaced by an error license object.
                    // FillCompletePage then rejects device types the license does not allow,
                    // rather than finding License null.
                    if (work.License == null)
                        work.License = VspLicense.MakeError(null, null);
                    
                    // Получаем список приборов
                    worker.SetProgress("Обработка данных...");
                    // The adapter file handler is chosen from the file path. A null handler means
                    // the format is not recognised and the result is InvalidFormat.
                    AdapterFile adapterFile = AdapterHelper.GetAdapterFile(work.FilePath); 
                    ErrorEnum error;
                    if (adapterFile == null)
                        error = ErrorEnum.InvalidFormat;
                    else
                    {
                        error = adapterFile.Load(Session, work.License, stream);
                        // A file with no devices reports NoEquipsInFile, overriding whatever Load
                        // returned. worker_Complete shows this as information rather than as an
                        // error.
                        if (adapterFile.Equips.Count == 0)
                            error = ErrorEnum.NoEquipsInFile;

                        // Получаем сведения о приборе (Системном узле) где были найдены архивы
                        work.Equips.Clear();

                        worker.SetProgress("Запрос сведений от служб...");
                        // Each device is matched to a database record. If one is found with a
                        // connection, its tables go to that connection's system node; otherwise
                        // they go to the node chosen on the first page.
                        foreach (AsdvEquip equip in adapterFile.Equips)
                        {
                            AsdvLoaderEquip loaderEquip = new AsdvLoaderEquip();
                            loaderEquip.AsdvEquip = equip;
                            loaderEquip.Equip = FindEquip(equip);
                            if (loaderEquip.Equip != null)
                                loaderEquip.SystemNodeId = loaderEquip.Equip.GroupConnectionId?.SystemNodeId.Id ?? work.SystemNodeId;
                            else
                                loaderEquip.SystemNodeId = work.SystemNodeId;
                            work.Equips.Add(loaderEquip);
                        }                 
                    }
                    e.Result = error;
                }
            }
            catch { throw; }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
            }
        }

        /// <summary>
        /// Only string progress values are shown, and always on the first page's panel, since only
        /// the worker reports progress.
        /// </summary>
        private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            if (e.UserState is string)
                progressPanelSelect.Description = (string)e.UserState;
        }

        /// <summary>
        /// Runs when the worker finishes. It unlocks the page and closes any open confirmation
        /// dialog before looking at the outcome. A cancelled run, or one that ends while the form
        /// is closing, shows nothing more.
        /// </summary>
        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            SetProgressPanelVisible(wizard.SelectedPage, false);
            CloseCancelForm();

            if (e.IsCanceled || needClose)
                return;

            if (e.Error != null)
            {
                XtraMessageBox.Show(this, e.Error.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (e.Result == null)
                return;

            // Задание выполняется ошибочно
            ErrorEnum error = (e.Result is ErrorEnum) ? (ErrorEnum)e.Result : ((AsdvReaderDataResult)e.Result).Error;
            if (error != ErrorEnum.Ok)
            {
                // An empty file, or one without archives, gets an informational message. Every
                // other code is shown as an error with its number.
                if (error == ErrorEnum.NoEquipsInFile || error == ErrorEnum.NoEquipsInFileWithArchives)
                    XtraMessageBox.Show(this, VspCommonHelper.GetDescription(error), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else XtraMessageBox.Show(this, $"Ошибка {(int)error}: {VspCommonHelper.GetDescription(error)}", 
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (work.Type == VspFormAsdvLoaderWorkTypeEnum.ReadAsdvAdapter || work.Type == VspFormAsdvLoaderWorkTypeEnum.ReadAsdvFile)
            {
                // Заполняем данные
                if (!FillCompletePage())
                {
                    XtraMessageBox.Show(this, "Произошла внутренняя ошибка.",
                            VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Switching the page only after FillCompletePage succeeds keeps pageComplete from
                // showing a partly filled tree.
                wizard.SelectedPage = pageComplete;
            }
        }

        /// <summary>
        /// Returns the database device only when exactly one record has the same serial number and
        /// device type. Zero or several matches, a missing serial number or an unknown driver all
        /// return null, and the device is then treated as new. The driver's serial number and type
        /// code are first copied into the device definition that the save uses later.
        /// </summary>
        private SpDef.DbEquip FindEquip(AsdvEquip equip)
        {
            SpDef.DbEquip equipDef = null;
            if (equip.Driver != null)
            {
                equip.EquipDef.SerialNumber = equip.SerialNumber;
                equip.EquipDef.EquipTypeCode = equip.Driver.EquipTypeInfo.Code;

                if (!StringHelper.IsNullOrWhiteSpace(equip.SerialNumber))
                {
                    // Получаем список приборов с таким же с/н и типом прибора
                    List<SpDef.DbEquip> dbEquips = EquipTypeHelper.FindEquips(Session, equip.SerialNumber, EquipTypeHelper.FindEquipTypeMaker(equip.Driver.EquipTypeInfo.Code));
                    equipDef = dbEquips.Count == 1 ? dbEquips[0] : null;
                }
                else
                {
                    //меняем по тому что если у нескольких приборов нет с/н то он добирается верно а остальные
                    // считаются неизвестными из-за этого ошибка     
                    equipDef = null;
                }
            }
            else
            {
                //меняем по тому что если у нескольки приборов нет с/н то он добирается верно а остальные
                // считаются неизвестными из-за этого ошибка     
                equipDef = null;
            }
            return equipDef;
        }

        /// <summary>
        /// Rebuilds the tree on the second page: one row per archive table, with name, data range
        /// and status. For each table it runs a chain of checks; the first failure sets the error,
        /// and only if none fail is the table marked savable. It returns false if anything throws,
        /// after closing the tree's update batch.
        /// </summary>
        private bool FillCompletePage()
        {
            try
            {
                // Заполняем данные о файле
                string fileName = Path.GetFileName(work.FilePath);
                labelAsdvFileName.Text = "Файл: " + fileName;
                // Checking the file option makes a later return to the first page point at the
                // loaded file.
                checkFilePath.Checked = true;
                textFilePath.Text = work.FilePath;

                UserRightsInfo rights = VspClient.Default.UserRights;
                CommonProperties commonProperties = CommonProperties.FromDb(Session);
                treeArchives.ClearNodes();
                treeArchives.DisabledNodes.Clear();
                treeArchives.BeginUpdate();
                foreach (AsdvLoaderEquip loaderEquip in work.Equips)
                {
                    AsdvEquip equip = loaderEquip.AsdvEquip;
                    SpDef.DbEquip equipDef = loaderEquip.Equip;

                    foreach (ArchiveTable archiveTable in equip.ArchiveTables)
                    {
                        TableContractTimeInfo contractTime = null;
                        // Contract time is used only when both the driver type info and the device
                        // settings are present. Otherwise the range below shows raw archive
                        // timestamps.
                        if (loaderEquip.AsdvEquip?.Driver?.EquipTypeInfo != null)
                        {
                            if (loaderEquip.AsdvEquip?.EquipDef?.Settings != null)
                            {
                                contractTime = loaderEquip.AsdvEquip.Driver.EquipTypeInfo.GetTableContractTime(
                                    loaderEquip.AsdvEquip.EquipDef.Settings, archiveTable.TableInfoBag);
                            }
                        }

                        // The value order matches the tree columns: the table object, then name,
                        // data and state.
                        object[] values = new object[4];

                        ErrorEnum error = archiveTable.Error;
                        values[0] = archiveTable;
                        if (equipDef != null)
                        {
                            values[1] = equipDef.FullName;
                            // A known device is rejected if this client may not request its data,
                            // or if it has no group connection.
                            if (!StatusInfo.Default.IsAllowedEquip(equipDef.Id))
                                error = ErrorEnum.DataRequestNotAllowed;
                            else if (equipDef.GroupConnectionId == null)
                                error = ErrorEnum.ObjectDoesNotExist;
                        }
                        else if (equip.Driver != null)
                        {
                            string name = equip.Driver.EquipTypeInfo.Name;
                            if (!StringHelper.IsNullOrWhiteSpace(equip.SerialNumber))
                                name += ", " +  equip.SerialNumber;
                            values[1] = name;

                            // An unknown device can be saved only by users allowed to register new
                            // devices.
                            if (rights.Deny(UserRightEnum.EquipRegistrationCreation))
                                error = ErrorEnum.DataRequestNotAllowed;
                        }
                        else if (!StringHelper.IsNullOrWhiteSpace(equip.EquipDef.Name))
                            values[1] = equip.EquipDef.Name;
                        else values[1] = "Неизвестный тип прибора";

                        // Проверяем состояние драйвера
                        if (error == ErrorEnum.Ok && equip.Driver != null && 
                            !VspGlobal.IsDebug && equip.Driver.EquipTypeInfo.State != UsageStateEnum.Release)
                        {
                            // Отладочные типы приборов допустимы только при разрешении в настройках
                            if (equip.Driver.EquipTypeInfo.State != UsageStateEnum.Debug || !commonProperties.AllowDebugEquips)
                                error = ErrorEnum.EquipTypeUnavailable;
                        }

                        // Проверяем лицензию
                        if (work.License == null)
                            error = ErrorEnum.CannotConnectToLicenseServices;
                        // ConnectionTypeEnum.Invalid is passed because the license is checked by
                        // device type alone.
                        if (error == ErrorEnum.Ok && equip.Driver != null && !VspLicenseHelper.IsAllowedEquipType(work.License, equip.Driver.EquipTypeInfo.Code, ConnectionTypeEnum.Invalid)) //no detailed types in license
                            error = ErrorEnum.EquipTypeLicenseNotAllowed;

                        // Проверяем что данные по параметру разрешены
                        string itemDesc;
                        // A table without table info cannot be described and is marked
                        // DataForTypeIsDisabled, unless an earlier check already failed.
                        if (error == ErrorEnum.Ok && archiveTable.TableInfoBag.TableInfo != null)
                        {
                            ArchiveTypeEnum archiveType;
                            // Archive tables whose time span maps to a known archive type are
                            // labelled with that type. Other tables use the parameter name from
                            // the database, or "Таблица Id=" followed by the parameter id when
                            // none is found.
                            if (archiveTable.TableInfoBag.TableInfo.IsArchive && (archiveType =
                                ArchiveTimeSpan.GetArchiveType(archiveTable.TableInfoBag.UsedSpan)) != ArchiveTypeEnum.None)
                                itemDesc = VspCommonHelper.GetDescription(archiveType);
                            else
                            {
                                SpDef.DbEquipTypeParam param = Session.Query<SpDef.DbEquipTypeParam>()
                                    .FirstOrDefault(c => c.Id == archiveTable.TableInfoBag.TableInfo.ParamId);
                                if (param != null)
                                    itemDesc = param.Name;
                                else itemDesc = "Таблица Id=" + archiveTable.TableInfoBag.TableInfo.ParamId;
                            }
                            itemDesc += ": ";

                            //если данные есть то пишем их диапазон
                            if (archiveTable.Rows.Count > 0)
                            {
                                // The shown range runs from the earliest to the latest row
                                // timestamp. For example, rows stamped 01:00, 03:00 and 02:00 show
                                // "01:00 - 03:00" before any contract-time conversion.
                                ArchiveTimeStamp min = archiveTable.Rows.Min(c => c.TimeStamp);
                                ArchiveTimeStamp max = archiveTable.Rows.Max(c => c.TimeStamp);

                                //если договорное время используется, то отображаем его
                                if (contractTime != null)
                                {
                                    try
                                    {
                                        // Both ends are converted before either is assigned, so a
                                        // conversion failure leaves the raw pair intact instead of
                                        // a half-converted range.
                                        ArchiveTimeStamp constMin = contractTime.ArchiveToContractEnd(min);
                                        ArchiveTimeStamp constMax = contractTime.ArchiveToContractEnd(max);
                                        min = constMin;
                                        max = constMax;
                                    }
                                    catch { /* ignore */ }
                                }

                                itemDesc += min.ToString() + " - "; 
                                itemDesc += max.ToString();
                            }
                            else itemDesc += "Нет данных";
                        }
                        else
                        {
                            if (error == ErrorEnum.Ok)
                                error = ErrorEnum.DataForTypeIsDisabled;
                            itemDesc = "Не доступно";
                        }
                        values[2] = itemDesc;

                        // Отображаем ошибку
                        if (error == ErrorEnum.Ok)
                        {
                            values[3] = "";
                            // UnknownError marks the table as savable for GetEquipTables. Any
                            // other code is stored on the table and its row is disabled below.
                            archiveTable.Error = ErrorEnum.UnknownError;
                        }
                        else
                        {
                            values[3] = $"Ошибка {(int)error}: {VspCommonHelper.GetDescription(error)}";
                            archiveTable.Error = error;
                        }

                        // Добавляем элемент
                        TreeListNode node = treeArchives.ObjectNodes.Add(archiveTable, null, values);
                        if (error == ErrorEnum.Ok)
                            node.Checked = true;
                        else
                            treeArchives.DisabledNodes.Add(node);
                    }
                }
                treeArchives.EndUpdate();

                // Если есть доступные данные, то можно сохранить изменения
                pageComplete.AllowFinish = GetEquipTables(false).Count > 0;
                return true;
            }
            catch
            {
                treeArchives.EndUpdate();
                return false;
            }
        }

        /// <summary>
        /// DsHelper events may arrive on another thread, so the handler re-posts itself to the UI
        /// thread. Each finished task's result is stored on its table, and its row is unchecked,
        /// disabled and labelled with the outcome. The stored result also means GetEquipTables no
        /// longer returns that table.
        /// </summary>
        private void dsHelper_Stopped(object sender, DsHelperStoppedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DsHelperStoppedEventHandler(dsHelper_Stopped), sender, args);
                return;
            }

            DsHelperTaskSaveData task = (DsHelperTaskSaveData)args.Task;
            task.EquipTable.Table.Error = task.Result;

            // The row is looked up by the same ArchiveTable reference it was created with in
            // FillCompletePage.
            TreeListNode node = treeArchives.ObjectNodes[task.EquipTable.Table];
            node.Checked = false;
            treeArchives.SetEnableNode(node, false);
            if (task.EquipTable.Table.Error == ErrorEnum.Ok)
                node.SetValue(colState, "Данные успешно сохранены");
            else
                node.SetValue(colState, $"Ошибка {(int)task.EquipTable.Table.Error}: {VspCommonHelper.GetDescription(task.EquipTable.Table.Error)}");

            // Проверяем что всё сохранилось
            if (!dsHelper.IsRunning)
            {
                SetProgressPanelVisible(wizard.SelectedPage, false);
                CloseCancelForm();

                if (needClose)
                    return;

                bool haveErrors = work.EquipTables.Any(c => c.Table.Error != ErrorEnum.Ok);
                if (!haveErrors)
                    XtraMessageBox.Show(this, "Все данные были успешно сохранены.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else XtraMessageBox.Show(this, "В процессе сохранения данных были обнаружены ошибки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Если всё сохранено, то задаём папку для переноса файла и закрываем форму
                if (GetEquipTables(false).Count == 0 && !haveErrors)
                {
                    work.ResultPath = VspPathInfo.Create(VspPathStoreEnum.Queues, VspPathEnum.Login);
                    // The first successfully saved table with a non-zero device id supplies the
                    // form's result, using the id that dsHelper_Response may have replaced.
                    ArchiveEquipTable equipTable = work.EquipTables.FirstOrDefault(c => c.Table.Error == ErrorEnum.Ok && c.Equip.EquipId != 0);
                    if (equipTable != null)
                        Params.Result = equipTable.Equip.Id;
                    // Setting needClose before Close lets FormClosing pass without asking for
                    // confirmation.
                    needClose = true;
                    Close();
                }
            }
        }

        /// <summary>
        /// For a successful save response that carries a device id, the id is written into the
        /// task's device definition. dsHelper_Stopped then reads it to set the form's result.
        /// </summary>
        private void dsHelper_Response(object sender, DsHelperResponseEventArgs args)
        {
            if (args.Response is DsSaveDataResponseContent && args.Task is DsHelperTaskSaveData)
            {
                DsSaveDataResponseContent content = (DsSaveDataResponseContent)args.Response;
                if (content.Error == ErrorEnum.Ok)
                {
                    // Меняем идентификатор прибора, если был задан
                    if (content.EquipId != null)
                        ((DsHelperTaskSaveData)args.Task).EquipTable.Equip.Id = content.EquipId.Value;
                }
            }
        }

        #endregion

        #region Реализация ISubscriberToObject

        /// <summary>
        /// Вызывается для обработки события данных по объекту
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="args">Аргументы события</param>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Data events may arrive on another thread, so the handler re-posts itself to the UI
            // thread before touching the combo.
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                // Обновляем список экземпляров сервера
                ImageComboBoxItem item = comboSystemNode.Properties.Items.Cast<ImageComboBoxItem>().FirstOrDefault(it => ((SpDef.DbSystemNode)it.Value).Id == args.Id);
                switch (args.EventType)
                {
                    case DataEventTypeEnum.Update:
                        SpDef.DbSystemNode systemNode = Session.GetObjectByKey<SpDef.DbSystemNode>(args.Id, true);
                        break;
                    case DataEventTypeEnum.Remove:
                        break;
                }
                // The server instance list is rebuilt from the session for any change to a system
                // node. Null is passed as the default id here, unlike the call in OnLoadData.
                VspFormCommonHelper.UpdateComboBoxSystemNode(comboSystemNode, Session, SetupComponent.Server, null);
            }
        }

        /// <summary>
        /// Lets the event subscription tell when this form has been disposed.
        /// </summary>
        bool ISubscriber.IsDisposed
        {
            get { return IsDisposed; }
        }

        #endregion

        #region Код, созданный конструктором форм

        /// <summary>
        /// Освобождает используемые ресурсы
        /// </summary>
        /// <param name="disposing">Освободить управляемые ресурсы</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes worker and dsHelper, which were created inside
            // that container.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. It also wires the event flow: wizard NextClick, FinishClick
        /// and page change, both radio buttons to checkAsdv_CheckedChanged, the tree's
        /// BeforeCheckNode, the worker's Work, ProgressChanged and Complete, dsHelper's Stopped and
        /// Response, and the form's closing events. It limits the file dialog to .asd, .ast and
        /// .asdp files and the time-out spin to 1–60.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAsdvLoader));
            openFileDialog = new System.Windows.Forms.OpenFileDialog();
            wizard = new DevExpress.XtraWizard.WizardControl();
            pageSelect = new DevExpress.XtraWizard.WelcomeWizardPage();
            comboSystemNode = new DevExpress.XtraEditors.ImageComboBoxEdit();
            labelSystemNode = new DevExpress.XtraEditors.LabelControl();
            spinAsdvTimeOut = new DevExpress.XtraEditors.SpinEdit();
            labelAsdvTimeOutSec = new DevExpress.XtraEditors.LabelControl();
            labelAsdvTimeOut = new DevExpress.XtraEditors.LabelControl();
            progressPanelSelect = new DevExpress.XtraWaitForm.ProgressPanel();
            butFilePath = new DevExpress.XtraEditors.SimpleButton();
            textFilePath = new DevExpress.XtraEditors.TextEdit();
            checkFilePath = new DevExpress.XtraEditors.CheckEdit();
            checkAsdv = new DevExpress.XtraEditors.CheckEdit();
            comboAsdvSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            labelAsdvSpeed = new DevExpress.XtraEditors.LabelControl();
            comboAsdvClear = new DevExpress.XtraEditors.ComboBoxEdit();
            comboAsdvPort = new DevExpress.XtraEditors.ComboBoxEdit();
            labelFilePath = new DevExpress.XtraEditors.LabelControl();
            labelAsdvClear = new DevExpress.XtraEditors.LabelControl();
            labelAsdvPort = new DevExpress.XtraEditors.LabelControl();
            pageComplete = new DevExpress.XtraWizard.CompletionWizardPage();
            progressPanelComplete = new DevExpress.XtraWaitForm.ProgressPanel();
            labelAsdvFileName = new DevExpress.XtraEditors.LabelControl();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            treeArchives = new VspTreeList();
            colObject = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colData = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colState = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            worker = new VspThread(components);
            dsHelper = new DsHelper(components);
            ((System.ComponentModel.ISupportInitialize)(wizard)).BeginInit();
            wizard.SuspendLayout();
            pageSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(comboSystemNode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(spinAsdvTimeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textFilePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkFilePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkAsdv.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(comboAsdvSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(comboAsdvClear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(comboAsdvPort.Properties)).BeginInit();
            pageComplete.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(treeArchives)).BeginInit();
            SuspendLayout();
            // 
            // openFileDialog
            // 
            openFileDialog.Filter = "Файлы с данными (*.asd, *.ast, *.asdp)|*.asd;*.ast;*.asdp";
            // 
            // wizard
            // 
            wizard.Appearance.AeroWizardTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.AeroWizardTitle.Options.UseBackColor = true;
            wizard.Appearance.ExteriorPage.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.ExteriorPage.Options.UseBackColor = true;
            wizard.Appearance.ExteriorPageTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.ExteriorPageTitle.Options.UseBackColor = true;
            wizard.Appearance.Page.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.Page.Options.UseBackColor = true;
            wizard.Appearance.PageTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.PageTitle.Options.UseBackColor = true;
            wizard.Controls.Add(pageSelect);
            wizard.Controls.Add(pageComplete);
            wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            wizard.FinishText = "Сохранить";
            wizard.Name = "wizard";
            wizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            pageSelect,
            pageComplete});
            wizard.Size = new System.Drawing.Size(616, 401);
            wizard.Text = "";
            wizard.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
            wizard.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(wizard_SelectedPageChanged);
            wizard.FinishClick += new System.ComponentModel.CancelEventHandler(wizard_FinishClick);
            wizard.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(wizard_NextClick);
            // 
            // pageSelect
            // 
            pageSelect.Controls.Add(comboSystemNode);
            pageSelect.Controls.Add(labelSystemNode);
            pageSelect.Controls.Add(spinAsdvTimeOut);
            pageSelect.Controls.Add(labelAsdvTimeOutSec);
            pageSelect.Controls.Add(labelAsdvTimeOut);
            pageSelect.Controls.Add(progressPanelSelect);
            pageSelect.Controls.Add(butFilePath);
            pageSelect.Controls.Add(textFilePath);
            pageSelect.Controls.Add(checkFilePath);
            pageSelect.Controls.Add(checkAsdv);
            pageSelect.Controls.Add(comboAsdvSpeed);
            pageSelect.Controls.Add(labelAsdvSpeed);
            pageSelect.Controls.Add(comboAsdvClear);
            pageSelect.Controls.Add(comboAsdvPort);
            pageSelect.Controls.Add(labelFilePath);
            pageSelect.Controls.Add(labelAsdvClear);
            pageSelect.Controls.Add(labelAsdvPort);
            pageSelect.Name = "pageSelect";
            pageSelect.Size = new System.Drawing.Size(556, 233);
            pageSelect.Text = "Выбор источника";
            // 
            // comboSystemNode
            // 
            comboSystemNode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            comboSystemNode.Location = new System.Drawing.Point(232, 201);
            comboSystemNode.Name = "comboSystemNode";
            comboSystemNode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            comboSystemNode.Properties.Sorted = true;
            comboSystemNode.Size = new System.Drawing.Size(312, 20);
            comboSystemNode.TabIndex = 16;
            // 
            // labelSystemNode
            // 
            labelSystemNode.Location = new System.Drawing.Point(16, 204);
            labelSystemNode.Name = "labelSystemNode";
            labelSystemNode.Size = new System.Drawing.Size(210, 13);
            labelSystemNode.TabIndex = 15;
            labelSystemNode.Text = "Экземпляр сервера для новых приборов:";
            // 
            // spinAsdvTimeOut
            // 
            spinAsdvTimeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            spinAsdvTimeOut.Location = new System.Drawing.Point(455, 53);
            spinAsdvTimeOut.Name = "spinAsdvTimeOut";
            spinAsdvTimeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            spinAsdvTimeOut.Properties.Mask.EditMask = "\\d+";
            spinAsdvTimeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            spinAsdvTimeOut.Properties.MaxValue = new decimal(new int[] {
            60,
            0,
            0,
            0});
            spinAsdvTimeOut.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            spinAsdvTimeOut.Size = new System.Drawing.Size(58, 20);
            spinAsdvTimeOut.TabIndex = 6;
            // 
            // labelAsdvTimeOutSec
            // 
            labelAsdvTimeOutSec.Location = new System.Drawing.Point(521, 56);
            labelAsdvTimeOutSec.Name = "labelAsdvTimeOutSec";
            labelAsdvTimeOutSec.Size = new System.Drawing.Size(21, 13);
            labelAsdvTimeOutSec.TabIndex = 7;
            labelAsdvTimeOutSec.Text = "сек.";
            // 
            // labelAsdvTimeOut
            // 
            labelAsdvTimeOut.Location = new System.Drawing.Point(395, 56);
            labelAsdvTimeOut.Name = "labelAsdvTimeOut";
            labelAsdvTimeOut.Size = new System.Drawing.Size(50, 13);
            labelAsdvTimeOut.TabIndex = 5;
            labelAsdvTimeOut.Text = "Тайм-аут:";
            // 
            // progressPanelSelect
            // 
            progressPanelSelect.Appearance.BackColor = System.Drawing.Color.Transparent;
            progressPanelSelect.Appearance.Options.UseBackColor = true;
            progressPanelSelect.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            progressPanelSelect.AppearanceCaption.Options.UseFont = true;
            progressPanelSelect.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            progressPanelSelect.AppearanceDescription.Options.UseFont = true;
            progressPanelSelect.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            progressPanelSelect.Caption = "";
            progressPanelSelect.CaptionToDescriptionDistance = 4;
            progressPanelSelect.ImageHorzOffset = 10;
            progressPanelSelect.Location = new System.Drawing.Point(214, 91);
            progressPanelSelect.Name = "progressPanelSelect";
            progressPanelSelect.ShowCaption = false;
            progressPanelSelect.Size = new System.Drawing.Size(240, 50);
            progressPanelSelect.TabIndex = 14;
            progressPanelSelect.Visible = false;
            // 
            // butFilePath
            // 
            butFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            butFilePath.Location = new System.Drawing.Point(457, 155);
            butFilePath.Name = "butFilePath";
            butFilePath.Size = new System.Drawing.Size(87, 23);
            butFilePath.TabIndex = 13;
            butFilePath.Text = "Обзор...";
            butFilePath.Click += new System.EventHandler(butFilePath_Click);
            // 
            // textFilePath
            // 
            textFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            textFilePath.Location = new System.Drawing.Point(115, 157);
            textFilePath.Name = "textFilePath";
            textFilePath.Size = new System.Drawing.Size(337, 20);
            textFilePath.TabIndex = 12;
            // 
            // checkFilePath
            // 
            checkFilePath.Location = new System.Drawing.Point(16, 124);
            checkFilePath.Name = "checkFilePath";
            checkFilePath.Properties.AutoWidth = true;
            checkFilePath.Properties.Caption = "Файл с данными";
            checkFilePath.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkFilePath.Properties.RadioGroupIndex = 0;
            checkFilePath.Size = new System.Drawing.Size(102, 17);
            checkFilePath.TabIndex = 10;
            checkFilePath.TabStop = false;
            checkFilePath.CheckedChanged += new System.EventHandler(checkAsdv_CheckedChanged);
            // 
            // checkAsdv
            // 
            checkAsdv.Location = new System.Drawing.Point(16, 20);
            checkAsdv.Name = "checkAsdv";
            checkAsdv.Properties.AutoWidth = true;
            checkAsdv.Properties.Caption = "Считыватель АСДВ-020";
            checkAsdv.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkAsdv.Properties.RadioGroupIndex = 0;
            checkAsdv.Size = new System.Drawing.Size(142, 17);
            checkAsdv.TabIndex = 0;
            checkAsdv.TabStop = false;
            checkAsdv.CheckedChanged += new System.EventHandler(checkAsdv_CheckedChanged);
            // 
            // comboAsdvSpeed
            // 
            comboAsdvSpeed.Location = new System.Drawing.Point(267, 53);
            comboAsdvSpeed.Name = "comboAsdvSpeed";
            comboAsdvSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            comboAsdvSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboAsdvSpeed.Size = new System.Drawing.Size(109, 20);
            comboAsdvSpeed.TabIndex = 4;
            // 
            // labelAsdvSpeed
            // 
            labelAsdvSpeed.Location = new System.Drawing.Point(205, 56);
            labelAsdvSpeed.Name = "labelAsdvSpeed";
            labelAsdvSpeed.Size = new System.Drawing.Size(52, 13);
            labelAsdvSpeed.TabIndex = 3;
            labelAsdvSpeed.Text = "Скорость:";
            // 
            // comboAsdvClear
            // 
            comboAsdvClear.Location = new System.Drawing.Point(143, 86);
            comboAsdvClear.Name = "comboAsdvClear";
            comboAsdvClear.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            comboAsdvClear.Properties.Items.AddRange(new object[] {
            "согласно настройкам считывателя",
            "очистить",
            "не очищать"});
            comboAsdvClear.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboAsdvClear.Size = new System.Drawing.Size(233, 20);
            comboAsdvClear.TabIndex = 9;
            // 
            // comboAsdvPort
            // 
            comboAsdvPort.Location = new System.Drawing.Point(75, 53);
            comboAsdvPort.Name = "comboAsdvPort";
            comboAsdvPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            comboAsdvPort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboAsdvPort.Size = new System.Drawing.Size(109, 20);
            comboAsdvPort.TabIndex = 2;
            // 
            // labelFilePath
            // 
            labelFilePath.Location = new System.Drawing.Point(36, 160);
            labelFilePath.Name = "labelFilePath";
            labelFilePath.Size = new System.Drawing.Size(73, 13);
            labelFilePath.TabIndex = 11;
            labelFilePath.Text = "Путь к файлу:";
            // 
            // labelAsdvClear
            // 
            labelAsdvClear.Location = new System.Drawing.Point(36, 89);
            labelAsdvClear.Name = "labelAsdvClear";
            labelAsdvClear.Size = new System.Drawing.Size(89, 13);
            labelAsdvClear.TabIndex = 8;
            labelAsdvClear.Text = "Очистка данных:";
            // 
            // labelAsdvPort
            // 
            labelAsdvPort.Location = new System.Drawing.Point(36, 56);
            labelAsdvPort.Name = "labelAsdvPort";
            labelAsdvPort.Size = new System.Drawing.Size(29, 13);
            labelAsdvPort.TabIndex = 1;
            labelAsdvPort.Text = "Порт:";
            // 
            // pageComplete
            // 
            pageComplete.Controls.Add(progressPanelComplete);
            pageComplete.Controls.Add(labelAsdvFileName);
            pageComplete.Controls.Add(labelControl1);
            pageComplete.Controls.Add(treeArchives);
            pageComplete.Name = "pageComplete";
            pageComplete.Size = new System.Drawing.Size(556, 233);
            pageComplete.Text = "Обработка данных";
            // 
            // progressPanelComplete
            // 
            progressPanelComplete.Appearance.BackColor = System.Drawing.Color.Transparent;
            progressPanelComplete.Appearance.Options.UseBackColor = true;
            progressPanelComplete.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            progressPanelComplete.AppearanceCaption.Options.UseFont = true;
            progressPanelComplete.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            progressPanelComplete.AppearanceDescription.Options.UseFont = true;
            progressPanelComplete.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            progressPanelComplete.Caption = "";
            progressPanelComplete.CaptionToDescriptionDistance = 4;
            progressPanelComplete.ImageHorzOffset = 10;
            progressPanelComplete.Location = new System.Drawing.Point(321, 180);
            progressPanelComplete.Name = "progressPanelComplete";
            progressPanelComplete.ShowCaption = false;
            progressPanelComplete.Size = new System.Drawing.Size(240, 50);
            progressPanelComplete.TabIndex = 2;
            progressPanelComplete.Visible = false;
            // 
            // labelAsdvFileName
            // 
            labelAsdvFileName.Location = new System.Drawing.Point(16, 20);
            labelAsdvFileName.Name = "labelAsdvFileName";
            labelAsdvFileName.Size = new System.Drawing.Size(30, 13);
            labelAsdvFileName.TabIndex = 0;
            labelAsdvFileName.Text = "Файл:";
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(16, 46);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(248, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Выберите данные, которые следует сохранить:";
            // 
            // treeArchives
            // 
            treeArchives.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            treeArchives.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            colObject,
            colName,
            colData,
            colState});
            treeArchives.Location = new System.Drawing.Point(16, 70);
            treeArchives.Name = "treeArchives";
            treeArchives.OptionsBehavior.Editable = false;
            treeArchives.OptionsCustomization.AllowQuickHideColumns = false;
            treeArchives.OptionsMenu.EnableColumnMenu = false;
            treeArchives.OptionsMenu.EnableFooterMenu = false;
            treeArchives.OptionsMenu.ShowAutoFilterRowItem = false;
            treeArchives.OptionsSelection.EnableAppearanceFocusedCell = false;
            treeArchives.OptionsSelection.MultiSelect = true;
            treeArchives.OptionsSelection.SelectNodesOnRightClick = true;
            treeArchives.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
            treeArchives.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            treeArchives.OptionsView.ShowHorzLines = false;
            treeArchives.OptionsView.ShowIndentAsRowStyle = true;
            treeArchives.OptionsView.ShowIndicator = false;
            treeArchives.OptionsView.ShowVertLines = false;
            treeArchives.Size = new System.Drawing.Size(528, 153);
            treeArchives.TabIndex = 1;
            treeArchives.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(archiveTree_BeforeCheckNode);
            // 
            // colObject
            // 
            colObject.FieldName = "Object";
            colObject.Name = "colObject";
            colObject.OptionsColumn.AllowMove = false;
            colObject.OptionsColumn.AllowMoveToCustomizationForm = false;
            colObject.OptionsColumn.ShowInCustomizationForm = false;
            colObject.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            colObject.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Bound;
            // 
            // colName
            // 
            colName.Caption = "Наименование";
            colName.FieldName = "Name";
            colName.MinWidth = 34;
            colName.Name = "colName";
            colName.OptionsColumn.AllowMove = false;
            colName.OptionsColumn.AllowMoveToCustomizationForm = false;
            colName.OptionsColumn.ShowInCustomizationForm = false;
            colName.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            colName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            colName.Visible = true;
            colName.VisibleIndex = 0;
            colName.Width = 114;
            // 
            // colData
            // 
            colData.Caption = "Данные";
            colData.FieldName = "Data";
            colData.Name = "colData";
            colData.OptionsColumn.AllowMove = false;
            colData.OptionsColumn.AllowMoveToCustomizationForm = false;
            colData.OptionsColumn.ShowInCustomizationForm = false;
            colData.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            colData.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            colData.Visible = true;
            colData.VisibleIndex = 1;
            // 
            // colState
            // 
            colState.Caption = "Состояние";
            colState.FieldName = "State";
            colState.Name = "colState";
            colState.OptionsColumn.AllowMove = false;
            colState.OptionsColumn.AllowMoveToCustomizationForm = false;
            colState.OptionsColumn.ShowInCustomizationForm = false;
            colState.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            colState.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            colState.Visible = true;
            colState.VisibleIndex = 2;
            colState.Width = 114;
            // 
            // worker
            // 
            worker.Priority = System.Threading.ThreadPriority.Normal;
            worker.ThreadName = "AsdvWorker";
            worker.Work += new VspThread.VspThreadWorkHandler(worker_Work);
            worker.Complete += new VspThread.VspThreadCompleteHandler(worker_Complete);
            worker.ProgressChanged += new VspThread.VspThreadProgressChangedHandler(worker_ProgressChanged);
            // 
            // dsHelper
            // 
            dsHelper.Stopped += new DsHelperStoppedEventHandler(dsHelper_Stopped);
            dsHelper.Response += new DsHelperResponseEventHandler(dsHelper_Response);
            // 
            // VspFormAsdvLoader
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(616, 401);
            Controls.Add(wizard);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            IconOptions.SvgImage = global::ObvaTo.Forms.Properties.Resources.Common_ReadAsdv;
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VspFormAsdvLoader";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Принять данные из АСДВ";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(VspFormAsdvLoader_FormClosing);
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(VspFormAsdvLoader_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(wizard)).EndInit();
            wizard.ResumeLayout(false);
            pageSelect.ResumeLayout(false);
            pageSelect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(comboSystemNode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(spinAsdvTimeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textFilePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkFilePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkAsdv.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(comboAsdvSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(comboAsdvClear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(comboAsdvPort.Properties)).EndInit();
            pageComplete.ResumeLayout(false);
            pageComplete.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(treeArchives)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
