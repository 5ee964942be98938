/*
 * Edits one automatic report task in a dialog. OnLoadData clones the passed DbReportTask, or
 * creates a new one, in the form's own unit of work, then copies its fields into radio groups,
 * editors and child list controls. butOk_Click checks the input, writes the controls back into the
 * object and its child wrapper rows, and commits everything at once. A navigation tree picks which
 * tab page is visible: leaving a page saves its list control, and entering a page loads it. The
 * checked archive type decides which day, month and time editors appear and which measure-unit
 * groups the unit grid offers. Server data events close the dialog when the task changes elsewhere
 * and drop child rows whose referenced objects were removed.
 */
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Implements ISubscriberToObject so the client can deliver data events for the subscribed
    /// classes to DataEventToObject. Those events can arrive on a thread other than the UI thread.
    /// </summary>
    public class VspFormReportTask : VspForm, ISubscriberToObject
    {
        /// <summary>
        /// The navigation nodes are kept so the focus handlers can compare e.Node and e.OldNode
        /// against them by reference and decide which child control to load or save.
        /// </summary>
        private TreeListNode nodeMain;
        private TreeListNode nodeEquips;
        private TreeListNode nodeMeasureSchemes;
        private TreeListNode nodeMeasureUnits;
        private TreeListNode nodeMailing;
        /// <summary>
        /// Maps each navigation node to the tab page it shows. It is filled in the constructor and
        /// read by SelectNodePage, and its first key is the node focused at the end of OnLoadData.
        /// </summary>
        private Dictionary<TreeListNode, XtraTabPage> navTreeLinks = new Dictionary<TreeListNode, XtraTabPage>();
        /// <summary>
        /// The task being edited. It always belongs to this form's Session, because it is either a
        /// clone of the passed object or a new object. DataEventToObject can replace it with a
        /// freshly read instance.
        /// </summary>
        private DbReportTask ReportTask;
        /// <summary>
        /// Lookup controls for file-name templates, created in OnLoadData. Each is filtered to one
        /// report object type with the ParametersSheet report type and shown inside a popup editor.
        /// </summary>
        private VspControlReportFileNameTemplates fileNameTemplatesEquipParametersSheetControl;
        private VspControlReportFileNameTemplates fileNameTemplatesMeasureSchemeParametersSheetControl;
        private IContainer components;
        private ImageCollection imagesNav;
        private PanelControl panelControl2;
        private PanelControl panelControl1;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private VspSplitContainerControl vspSplitContainerControl1;
        private VspNavTreeList navTree;
        private XtraTabControl pages;
        private XtraTabPage pageMain;
        private GroupControl groupMain;
        private XtraTabPage pageEquips;
        private GroupControl groupControl1;
        private TextEdit textName;
        private Label label1;
        private VspReportTaskEquipsControl reportTaskEquipsControl;
        private XtraTabPage pageMeasureSchemes;
        private GroupControl groupControl2;
        private VspReportTaskMeasureSchemesControl reportTaskMeasureSchemesControl;
        private XtraTabPage pageMeasureUnits;
        private VspDateEdit timeStart;
        private LabelControl labelControl2;
        private LabelControl labelControl3;
        private VspDateEdit timeEnd;
        private CheckEdit checkActive;
        private GroupControl groupPeriod;
        private LabelControl labelControl8;
        private ImageComboBoxEdit comboReportTimeTypes;
        private CheckEdit checkPeriodContract;
        private CheckEdit checkPeriodSpecified;
        private CheckEdit checkPeriodReporting;
        private GroupControl groupArchiveType;
        private CheckEdit checkArchiveTypeMonth;
        private CheckEdit checkArchiveTypeHour;
        private CheckEdit checkArchiveTypeDay;
        private ComboBoxEdit comboMonth;
        private TimeEdit timeTimeSpan;
        private SpinEdit spinDay;
        private LabelControl labelControl1;
        private CheckEdit checkEquipsNo;
        private CheckEdit checkEquipsSelected;
        private CheckEdit checkEquipsAll;
        private LabelControl labelControl4;
        private CheckEdit checkMeasureSchemesNo;
        private CheckEdit checkMeasureSchemesSelected;
        private CheckEdit checkMeasureSchemesAll;
        private GroupControl groupView;
        private CheckEdit checkAddEmptyRows;
        private GroupControl groupUnits;
        private VspMeasureUnitGridControl measureUnitGridControl;
        private GroupControl groupEquipSeasons;
        private CheckEdit checkSeasonWinter;
        private CheckEdit checkSeasonSummer;
        private GroupControl groupRun;
        private LabelControl labelRunDataWait;
        private CheckEdit checkRunData;
        private TimeEdit timeRunDataWait;
        private CheckEdit checkRunTime;
        private CheckEdit checkRunDataWait;
        private ComboBoxEdit comboRunMonth;
        private TimeEdit timeRunTimeSpan;
        private SpinEdit spinRunDay;
        private LabelControl labelRunTime;
        private LabelControl labelRunPeriod;
        private LabelControl labelPeriodTime;
        private ImageComboBoxEdit comboRunPeriod;
        private GroupControl groupStore;
        private CheckEdit checkStoreDb;
        private CheckEdit checkEnableCalcWhenIdle;
        private XtraTabPage pageMailing;
        private GroupControl groupMailing;
        private CheckEdit checkMailing;
        private VspReportTaskMailingItemsControl reportTaskMailingItemsControl;
        private TextEdit textMailingSubject;
        private LabelControl labelControl6;
        private LabelControl labelControl5;
        /// <summary>
        /// Wrapper lists for the task's child rows. The same list instances are handed to the child
        /// controls. DataEventToObject removes entries from them, UpdateMeasureUnits reads the
        /// entries that are not removed, and butOk_Click saves every entry.
        /// </summary>
        private List<WrapReportTaskEquip> rtEquips = new List<WrapReportTaskEquip>();
        private List<WrapReportTaskEquipList> rtEquipLists = new List<WrapReportTaskEquipList>();
        private List<WrapReportTaskMeasureScheme> rtMeasureSchemes = new List<WrapReportTaskMeasureScheme>();
        private List<WrapReportTaskMeasureSchemeList> rtMeasureSchemeLists = new List<WrapReportTaskMeasureSchemeList>();
        private List<WrapReportTaskMailingItem> rtMailingItems = new List<WrapReportTaskMailingItem>();
        private CheckEdit checkMailingAllowZip;
        private ImageComboBoxEdit comboMailingFileFormat;
        private LabelControl labelControl9;
        private LabelControl labelFileNameTemplateMeasureScheme;
        private LabelControl labelFileNameTemplateEquip;
        private LabelControl labLicInfo;
        private VspPopupContainerEdit fileNameTemplatesMeasureSchemeParametersSheetEdit;
        private VspPopupContainerEdit fileNameTemplatesEquipParametersSheetEdit;

        /// <summary>
        /// Prepares static parts of the form. It hides the tab headers, registers the five
        /// navigation nodes with their pages, limits text lengths to the mapped column sizes, and
        /// fills the combos whose items carry enum or format values.
        /// </summary>
        public VspFormReportTask()
        {
            InitializeComponent();

            // The layout turns headers on; switching them off here means pages can only be changed
            // through the navigation tree and SelectPage.
            pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;

            // With custom sorting, navTree_CompareNodeValues orders nodes by Id, so the tree keeps
            // the order in which nodes are added below instead of sorting the captions
            // alphabetically.
            navTree.ColumnName.SortMode = ColumnSortMode.Custom;
            navTree.ColumnName.SortOrder = SortOrder.Ascending;

            // The second argument is the image index. Indexes 0 to 4 match the order in which
            // images are inserted into imagesNav in InitializeComponent.
            navTreeLinks.Add(nodeMain = navTree.AddItem("Общие параметры", 0), pageMain);
            navTreeLinks.Add(nodeEquips = navTree.AddItem("Приборы", 1), pageEquips);
            navTreeLinks.Add(nodeMeasureSchemes = navTree.AddItem("Точки учета", 2), pageMeasureSchemes);
            navTreeLinks.Add(nodeMeasureUnits = navTree.AddItem("Единицы измерения", 3), pageMeasureUnits);
            navTreeLinks.Add(nodeMailing = navTree.AddItem("Рассылка", 4), pageMailing);
            // No node is focused yet, so focusing the first node at the end of OnLoadData is a
            // real change that runs the focus handlers and shows its page.
            navTree.FocusedNode = null;

            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbReportTask.FindMember(nameof(DbReportTask.Name)).MappingFieldSize;

            VspFormCommonHelper.SetArchiveTimeStampLimits(timeStart.Properties);
            VspFormCommonHelper.SetDateTimeFormat(timeStart.Properties, DateTimeAccuracyLevelEnum.Minute);
            VspFormCommonHelper.SetArchiveTimeStampLimits(timeEnd.Properties);
            VspFormCommonHelper.SetDateTimeFormat(timeEnd.Properties, DateTimeAccuracyLevelEnum.Minute);
            // Month names in genitive case, lowercased with the Russian culture. Item 0 is the
            // first month, so the rest of the form converts with SelectedIndex = month - 1 and
            // month = SelectedIndex + 1.
            comboMonth.Properties.Items.AddRange(VspGlobal.MonthsGenitive.Select(c => c.ToLower(VspGlobal.CultureRu)).ToArray());
            comboRunMonth.Properties.Items.AddRange(VspGlobal.MonthsGenitive.Select(c => c.ToLower(VspGlobal.CultureRu)).ToArray());

            // Each item carries the enum value as its Value. OnLoadData finds items through
            // GetItem(value), and GetSelectedRunPeriod casts Value back to the enum.
            comboRunPeriod.Properties.Items.Add(new ImageComboBoxItem("внутри периода", ReportTaskRunPeriodEnum.Inner));
            comboRunPeriod.Properties.Items.Add(new ImageComboBoxItem("после периода", ReportTaskRunPeriodEnum.Outer));

            // Items are matched the same way: by ReportTimeTypeEnum value when loading, and cast
            // back in GetSelectedTimeType.
            comboReportTimeTypes.Properties.Items.Add(new ImageComboBoxItem("окончание расчетного периода", ReportTimeTypeEnum.ContractEnd));
            comboReportTimeTypes.Properties.Items.Add(new ImageComboBoxItem("приборные", ReportTimeTypeEnum.Device));

            textMailingSubject.Properties.MaxLength = VspDataHelper.XpoClasses.DbReportTask.FindMember(nameof(DbReportTask.MailingSubject)).MappingFieldSize;

            // Each item's Value is the FileFormatInfo object itself. Selection in OnLoadData looks
            // up that object, and GetSelectedMailingFileFormat reads it back.
            foreach (var info in FileFormatInfo.ExportPrintFormats)
            {
                comboMailingFileFormat.Properties.Items.Add(new ImageComboBoxItem(info.DisplayName, info));
            }
        }

        /// <summary>
        /// Loads the task into the controls. The order of steps matters: the radio states are set
        /// before values that depend on them are read back, the child lists are filled before being
        /// handed to their controls, and IsDataLoaded is set last so change handlers stay idle
        /// until then.
        /// </summary>
        protected override void OnLoadData()
        {
            VspClient.Default.UserRights.Deny(UserRightEnum.ReportTaskModify, true);

            // A new unit of work owned by this form. Every object edited here lives in it,
            // including the clone and the child rows, and only butOk_Click commits it, so Cancel
            // discards all edits.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Получаем результат выполнения окна параметров
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                // Only an object whose exact type is DbReportTask is taken; subclasses do not
                // match the GetType comparison. It is cloned into this Session so the caller's
                // copy is not modified. If several match, the last one wins.
                if (obj != null && obj.GetType() == typeof(DbReportTask))
                {
                    ReportTask = VspDataHelper.CloneObject(Session, (DbReportTask)obj);
                }
            }

            // The report parameters form's stored settings supply defaults for a new task and for
            // measure-unit groups missing from the task.
            VspFormConfiguration configuration = VspFormManager.GetFormConfiguration(typeof(VspFormReportParameters), true);

            // Выполняем инициализацию типовых значений
            if (ReportTask == null)
            {
                // In Modify mode a task must have been passed, so a missing one is an error. Any
                // other reason falls through to creating a new task.
                if (Params.ReasonType == VspFormReasonTypeEnum.Modify)
                {
                    throw new ArgumentNullException(nameof(ReportTask));
                }

                ReportTask = new DbReportTask(Session);
                ReportTask.Name = "Безымянное";
                ReportTask.Active = true;
                // A new task starts at midnight on the first day of the current month; opened on
                // the 17th, TimeStart is the 1st at 00:00.
                ReportTask.TimeStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1, 0, 0, 0);
                ReportTask.DataSource = (int)ReportDataSourceEnum.Day;
                ReportTask.PeriodType = (int)configuration.GetSettingValue<ReportPeriodTypeEnum>(nameof(ReportTask.PeriodType), ReportPeriodTypeEnum.Reporting);
                ReportTask.TimeType = (int)configuration.GetSettingValue<ReportTimeTypeEnum>("ReportTimeType", ReportTimeTypeEnum.ContractEnd);
                ReportTask.AddEmptyRows = configuration.GetSettingValue<bool>(nameof(ReportTask.AddEmptyRows), false);
                ReportTask.EnableCalcWhenIdle = configuration.GetSettingValue<bool>("EnableCalcWhenIdle", false);
                ReportTask.Seasons = (int)configuration.GetSettingValue<SeasonTypeEnum>("ExportEquipSeasons", SeasonTypeEnum.Winter);
                ReportTask.StoreType = (int)ReportTaskStoreTypeEnum.Database;
                ReportTask.RunType = (int)ReportTaskRunTypeEnum.Data;
                ReportTask.MailingSubject = "Рассылка отчетов";
            }

            // Stacks the main page's groups by level. The archive-type and period groups both get
            // level 1, which matches their side-by-side placement in the layout. Relocate then
            // moves the groups into place.
            var groupLayout = new ControlLevelMap() { StepOfHeight = 6 };
            groupLayout.Set(groupMain, true, 0);
            groupLayout.Set(groupArchiveType, true, 1);
            groupLayout.Set(groupPeriod, true, 1);
            groupLayout.Set(groupRun, true, 2);
            groupLayout.Set(groupEquipSeasons, true, 3);
            groupLayout.Set(groupView, true, 4);
            groupLayout.Set(groupStore, true, 5);
            groupLayout.Relocate();

            // Определяем значения элементов управления
            textName.Text = ReportTask.Name;
            checkActive.Checked = ReportTask.Active;
            timeStart.DateTime = ReportTask.TimeStart;
            // A null TimeEnd leaves the editor at the null value set in the layout, which means no
            // end date.
            if (ReportTask.TimeEnd != null)
            {
                timeEnd.DateTime = ReportTask.TimeEnd.Value;
            }

            // The default branch sits between the cases, so any value other than Hour or Month,
            // including unknown ones, checks the day radio. During load IsDataLoaded is false, so
            // checkArchiveType_CheckedChanged returns at once.
            switch ((ReportDataSourceEnum)ReportTask.DataSource)
            {
                case ReportDataSourceEnum.Hour:
                    checkArchiveTypeHour.Checked = true;
                    break;

                default:
                    checkArchiveTypeDay.Checked = true;
                    break;

                case ReportDataSourceEnum.Month:
                    checkArchiveTypeMonth.Checked = true;
                    break;
            }

            // Any value other than Contract or Specified, including unknown ones, is shown as
            // Reporting.
            switch ((ReportPeriodTypeEnum)ReportTask.PeriodType)
            {
                default:
                    checkPeriodReporting.Checked = true;
                    break;

                case ReportPeriodTypeEnum.Contract:
                    checkPeriodContract.Checked = true;
                    break;

                case ReportPeriodTypeEnum.Specified:
                    checkPeriodSpecified.Checked = true;
                    break;
            }

            // The archive type is read back from the radios, not from the stored integer, so
            // unknown stored values are already normalised to the checked button.
            var archiveType = GetCheckedArchiveType();

            // Выполняем инициализацию типовых значений
            ContractTimeInfo contractTime;
            // Stored period day, month and time apply only to a Specified period with a known
            // archive type. Otherwise the defaults fill the editors, so they still show sensible
            // values if the user switches to Specified.
            if (GetCheckedPeriodType() == ReportPeriodTypeEnum.Specified && archiveType != ArchiveTypeEnum.None)
            {
                contractTime = GetContractInfo(ReportTask.PeriodTimeSpan, ReportTask.PeriodDay, ReportTask.PeriodMonth);
            }
            else
            {
                contractTime = ContractTimeInfo.Default;
            }

            spinDay.Value = contractTime.Day;
            // Months are 1-based: month 3 selects the third item. The time span is added to
            // today's date because TimeEdit holds a DateTime, and butOk_Click reads back only its
            // TimeOfDay.
            comboMonth.SelectedIndex = contractTime.Month - 1;
            timeTimeSpan.Time = DateTime.Today.Add(contractTime.TimeSpan);

            // Выполняем инициализацию типовых значений
            ContractTimeInfo runTime = new ContractTimeInfo(ContractTimeInfo.Default.Month, ContractTimeInfo.Default.Day, TimeSpan.FromHours(8));
            DateTime runDataWait = DateTime.Today.Add(TimeSpan.FromHours(8));

            // Any run type other than Time, including None, takes the Data branch. The wait time
            // is stored in the invariant "c" format, so "02:30:00" becomes 2 h 30 min. ParseExact
            // throws on a malformed string.
            switch ((ReportTaskRunTypeEnum)ReportTask.RunType)
            {
                default:
                    checkRunData.Checked = true;
                    if (!String.IsNullOrWhiteSpace(ReportTask.RunDataWaitTimeSpan))
                    {
                        checkRunDataWait.Checked = true;
                        runDataWait = DateTime.Today.Add(TimeSpan.ParseExact(ReportTask.RunDataWaitTimeSpan, "c", CultureInfo.InvariantCulture));
                    }
                    break;

                case ReportTaskRunTypeEnum.Time:
                    checkRunTime.Checked = true;
                    // The stored run moment is used only when at least one part is present.
                    // GetContractInfo fills any missing part from the defaults.
                    if (ReportTask.RunTimeSpan != null || ReportTask.RunDay != null || ReportTask.RunMonth != null)
                    {
                        runTime = GetContractInfo(ReportTask.RunTimeSpan, ReportTask.RunDay, ReportTask.RunMonth);
                    }
                    break;
            }

            // Определяем значения элементов управления
            timeRunDataWait.EditValue = runDataWait;

            // A null RunPeriod becomes the enum's zero value. Any value that is neither Inner nor
            // Outer is forced to Outer, so the combo always gets an item that exists.
            var runPeriod = (ReportTaskRunPeriodEnum)(ReportTask.RunPeriod ?? default);
            if (runPeriod != ReportTaskRunPeriodEnum.Inner && runPeriod != ReportTaskRunPeriodEnum.Outer)
            {
                runPeriod = ReportTaskRunPeriodEnum.Outer;
            }
            comboRunPeriod.SelectedItem = comboRunPeriod.Properties.Items.GetItem(runPeriod);

            spinRunDay.Value = runTime.Day;
            comboRunMonth.SelectedIndex = runTime.Month - 1;
            timeRunTimeSpan.Time = DateTime.Today.Add(runTime.TimeSpan);

            // Seasons is a flags value. Both bits set checks both boxes, and zero leaves both
            // unchecked.
            var equipSeasons = (SeasonTypeEnum)ReportTask.Seasons;
            checkSeasonWinter.Checked = equipSeasons.HasFlag(SeasonTypeEnum.Winter);
            checkSeasonSummer.Checked = equipSeasons.HasFlag(SeasonTypeEnum.Summer);

            // Выполняем инициализацию типовых значений
            comboReportTimeTypes.SelectedItem = comboReportTimeTypes.Properties.Items.GetItem((ReportTimeTypeEnum)ReportTask.TimeType);
            checkAddEmptyRows.Checked = ReportTask.AddEmptyRows;
            checkEnableCalcWhenIdle.Checked = ReportTask.EnableCalcWhenIdle;
            // Database is the only storage option. Its radio is always checked, and butOk_Click
            // always writes Database.
            checkStoreDb.Checked = true;

            // Загружаем параметры приборов
            fileNameTemplatesEquipParametersSheetControl = new VspControlReportFileNameTemplates();
            fileNameTemplatesEquipParametersSheetControl.GettingMode = VspDataControlGettingModeEnum.Single;
            fileNameTemplatesEquipParametersSheetControl.Name = "fileNameTemplatesEquipParametersSheetControl";
            fileNameTemplatesEquipParametersSheetControl.Filter = new ReportTypeFilter(new ReportTypeInfo(ReportObjectTypeEnum.Equip, ReportTypeEnum.ParametersSheet));
            fileNameTemplatesEquipParametersSheetEdit.Properties.PopupControl = (PopupContainerControl)CreateDataControlPopupContainer(fileNameTemplatesEquipParametersSheetControl);
            fileNameTemplatesEquipParametersSheetEdit.Properties.PopupFormSize = new Size(fileNameTemplatesEquipParametersSheetEdit.Width, 240);
            fileNameTemplatesEquipParametersSheetEdit.Properties.CloseOnLostFocus = true;
            fileNameTemplatesEquipParametersSheetEdit.Properties.CloseOnOuterMouseClick = true;
            fileNameTemplatesEquipParametersSheetEdit.Properties.SetButtonVisible(ButtonPredefines.Clear, true);
            fileNameTemplatesEquipParametersSheetEdit.EditValue = fileNameTemplatesEquipParametersSheetEdit.Properties.ToEditValue(ReportTask.NameTemplateIdEqParSheet);

            // Only child rows that reference this task are loaded, each wrapped. The lists are
            // then handed to the control by reference, so its edits land in these same lists.
            rtEquips.AddRange(Session.Query<DbReportTaskEquip>().Where(c => c.ReportTaskId == ReportTask).Select(c => new WrapReportTaskEquip(c)));
            rtEquipLists.AddRange(Session.Query<DbReportTaskEquipList>().Where(c => c.ReportTaskId == ReportTask).Select(c => new WrapReportTaskEquipList(c)));
            reportTaskEquipsControl.Equips = rtEquips;
            reportTaskEquipsControl.EquipLists = rtEquipLists;

            // Unknown source values fall to the "none" radio.
            switch ((ReportTaskSourceEquip)ReportTask.SourceEquip)
            {
                default:
                    checkEquipsNo.Checked = true;
                    break;

                case ReportTaskSourceEquip.All:
                    checkEquipsAll.Checked = true;
                    break;

                case ReportTaskSourceEquip.Selected:
                    checkEquipsSelected.Checked = true;
                    break;
            }

            // Загружаем параметры точек учета
            fileNameTemplatesMeasureSchemeParametersSheetControl = new VspControlReportFileNameTemplates();
            fileNameTemplatesMeasureSchemeParametersSheetControl.GettingMode = VspDataControlGettingModeEnum.Single;
            fileNameTemplatesMeasureSchemeParametersSheetControl.Name = "fileNameTemplatesMeasureSchemeParametersSheetControl";
            fileNameTemplatesMeasureSchemeParametersSheetControl.Filter = new ReportTypeFilter(new ReportTypeInfo(ReportObjectTypeEnum.MeasureScheme, ReportTypeEnum.ParametersSheet));
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties.PopupControl = (PopupContainerControl)CreateDataControlPopupContainer(fileNameTemplatesMeasureSchemeParametersSheetControl);
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties.PopupFormSize = new Size(fileNameTemplatesMeasureSchemeParametersSheetEdit.Width, 240);
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties.CloseOnLostFocus = true;
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties.CloseOnOuterMouseClick = true;
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties.SetButtonVisible(ButtonPredefines.Clear, true);
            fileNameTemplatesMeasureSchemeParametersSheetEdit.EditValue = fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties.ToEditValue(ReportTask.NameTemplateIdMsParSheet);

            rtMeasureSchemes.AddRange(Session.Query<DbReportTaskMeasureScheme>().Where(c => c.ReportTaskId == ReportTask).Select(c => new WrapReportTaskMeasureScheme(c)));
            rtMeasureSchemeLists.AddRange(Session.Query<DbReportTaskMeasureSchemeList>().Where(c => c.ReportTaskId == ReportTask).Select(c => new WrapReportTaskMeasureSchemeList(c)));
            reportTaskMeasureSchemesControl.MeasureSchemes = rtMeasureSchemes;
            reportTaskMeasureSchemesControl.MeasureSchemeLists = rtMeasureSchemeLists;

            switch ((ReportTaskSourceMeasureScheme)ReportTask.SourceMeasureScheme)
            {
                default:
                    checkMeasureSchemesNo.Checked = true;
                    break;

                case ReportTaskSourceMeasureScheme.All:
                    checkMeasureSchemesAll.Checked = true;
                    break;

                case ReportTaskSourceMeasureScheme.Selected:
                    checkMeasureSchemesSelected.Checked = true;
                    break;
            }

            // Загружаем единицы измерения
            var measureUnits = ReportTask.GetMeasureUnits();
            foreach (var pair in MeasureUnitHelper.MeasureUnitGroups)
            {
                if (!measureUnits.ContainsKey(pair.Key))
                {
                    var measureUnitInfo = MeasureUnitHelper.GetDefaultMeasureUnitForView(pair.Value);
                    if (measureUnitInfo != null)
                    {
                        MeasureUnitTypeEnum measureUnitInfoType = configuration.GetSettingValue($"UnitGroup_{pair.Key}", measureUnitInfo.Type);
                        if (MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitInfoType, out measureUnitInfo))
                        {
                            measureUnits[pair.Key] = measureUnitInfo;
                        }
                    }
                }
            }
            // The merged dictionary must be in DefaultMeasureUnits before LoadData builds the
            // grid.
            VspCommonHelper.AddRange(measureUnitGridControl.DefaultMeasureUnits, measureUnits);
            measureUnitGridControl.LoadData();

            // Загружаем параметры рассылки
            textMailingSubject.Text = ReportTask.MailingSubject;
            checkMailingAllowZip.Checked = ReportTask.MailingAllowZip;

            // The stored format is used only if FileFormatInfo.Formats knows it. A null or unknown
            // value preselects Excel2007.
            if (ReportTask.MailingFileFormat != null && FileFormatInfo.Formats.TryGetValue((FileFormatEnum)ReportTask.MailingFileFormat.Value, out var mailingFileFormat))
            {
                comboMailingFileFormat.SelectedItem = comboMailingFileFormat.Properties.Items.GetItem(mailingFileFormat);
            }
            else
            {
                comboMailingFileFormat.SelectedItem = comboMailingFileFormat.Properties.Items.GetItem(FileFormatInfo.Formats[FileFormatEnum.Excel2007]);
            }

            rtMailingItems.AddRange(Session.Query<DbReportTaskMailingItem>().Where(c => c.ReportTaskId == ReportTask).Select(c => new WrapReportTaskMailingItem(c)));
            reportTaskMailingItemsControl.MailingItems = rtMailingItems;
            checkMailing.Checked = ReportTask.IsMailingEnabled;

            // Applies the enabled states once after all checks are set. The check handlers can
            // also call it during load, but only when a check actually changes.
            UpdateEnables();

            UpdateFormText();

            // Focusing the first node runs navTree_AfterFocusNode, which loads its control and
            // shows its page.
            navTree.FocusedNode = navTreeLinks.Keys.FirstOrDefault();

            // Подписка на события
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form, VspDataHelper.XpoClasses.DbReportTask);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form, VspDataHelper.XpoClasses.DbReportTaskEquip);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form, VspDataHelper.XpoClasses.DbReportTaskEquipList);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form, VspDataHelper.XpoClasses.DbReportTaskMeasureScheme);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form, VspDataHelper.XpoClasses.DbReportTaskMeasureSchemeList);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form, VspDataHelper.XpoClasses.DbReportTaskMailingItem);
           
            SubscribeToUserRightsChanged();

            // The licence note stays visible unless the service reports an active subscription. A
            // missing licence or a null result counts as inactive.
            labLicInfo.Visible = !(VspLicense.LoadFromAppService(VspClient.Default)?.IsActiveSubscription ?? false);

            
            // Set last: the handlers guarded by IsDataLoaded, and UpdateMeasureUnits without
            // force, do nothing until this point.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Builds a ContractTimeInfo, replacing each null part with the matching part of
        /// ContractTimeInfo.Default. The time is parsed in invariant "c" format; for example
        /// ("06:00:00", 15, null) gives the default month, day 15 and 6 h. A malformed string
        /// throws FormatException.
        /// </summary>
        private ContractTimeInfo GetContractInfo(string timeSpan, int? day, int? month)
        {
            int resultMonth = month ?? ContractTimeInfo.Default.Month;
            int resultDay = day ?? ContractTimeInfo.Default.Day;
            TimeSpan result = timeSpan != null ? TimeSpan.ParseExact(timeSpan, "c", CultureInfo.InvariantCulture) : ContractTimeInfo.Default.TimeSpan;
            return new ContractTimeInfo(resultMonth, resultDay, result);
        }

        /// <summary>
        /// Returns null when nothing is selected or the item holds no FileFormatInfo. ValidateData
        /// blocks saving in that case only while mailing is on; otherwise butOk_Click stores a null
        /// format.
        /// </summary>
        private FileFormatInfo GetSelectedMailingFileFormat()
        {
            if (comboMailingFileFormat.SelectedItem is ImageComboBoxItem imageComboBoxItem
                && imageComboBoxItem.Value is FileFormatInfo result)
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Runs once the form is visible and IsDataLoaded is already true. It lays out the period
        /// and run editors for the loaded archive type, then puts the caret at the end of the name.
        /// </summary>
        private void VspFormUser_Shown(object sender, EventArgs e)
        {
            UpdatePeriod();
            UpdateRun();
            textName.Focus();
            textName.Select(textName.Text.Length, 0);
        }

        /// <summary>
        /// If the modify right is withdrawn while the dialog is open, it closes without saving.
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ReportTaskModify))
            {
                Close();
            }
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks the input before anything is written. The name must not be blank, and it must
        /// differ from every other task's name as compared by StringHelper.EqualCompareICTrimEnd.
        /// The subject and file format are required only when mailing is enabled. A failing check
        /// shows a warning and returns false.
        /// </summary>
        private bool ValidateData()
        {
            if (String.IsNullOrWhiteSpace(textName.Text))
            {
                XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Проверяем на существование отчета
            if (Session.Query<DbReportTask>().ToArray().Any(it => StringHelper.EqualCompareICTrimEnd(it.Name, textName.Text) && it != ReportTask))
            {
                XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (checkMailing.Checked)
            {
                if (String.IsNullOrWhiteSpace(textMailingSubject.Text))
                {
                    XtraMessageBox.Show(this, "Тема письма рассылки не может быть пустой.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                if (GetSelectedMailingFileFormat() == null)
                {
                    XtraMessageBox.Show(this, "Необходимо выбрать формат для файлов рассылки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes every control back into ReportTask and its child rows, then commits the Session
        /// in one step. Nothing is written if validation fails.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            if (!ValidateData())
            {
                return;
            }

            ReportTask.Name = textName.Text;
            ReportTask.Active = checkActive.Checked;
            // The start is stored at midnight of the chosen day and the end at 23:59:59 of its
            // day, so the end day is included. For example, an end picked as the 10th becomes the
            // 10th at 23:59:59. The start cast relies on timeStart not allowing null input.
            ReportTask.TimeStart = new DateTime(((DateTime)timeStart.EditValue).Year, ((DateTime)timeStart.EditValue).Month, ((DateTime)timeStart.EditValue).Day, 0, 0, 0);
            ReportTask.TimeEnd = timeEnd.EditValue == null ? null : (DateTime?)new DateTime(((DateTime)timeEnd.EditValue).Year, ((DateTime)timeEnd.EditValue).Month, ((DateTime)timeEnd.EditValue).Day, 23, 59, 59);
            ReportTask.DataSource = (int)ReportHelper.GetReportDataSource(GetCheckedArchiveType());
            ReportTask.PeriodType = (int)GetCheckedPeriodType();

            ArchiveTypeEnum currentArchiveType = GetCheckedArchiveType();
            // Only the parts the archive type uses are kept: Hour keeps the time, Day keeps day
            // and time, and Month adds the month. For example, Day with spin 5 and 07:30 stores
            // "07:30:00", day 5 and a null month. Any other period type clears all three.
            if (GetCheckedPeriodType() == ReportPeriodTypeEnum.Specified)
            {
                if (currentArchiveType == ArchiveTypeEnum.Hour || currentArchiveType == ArchiveTypeEnum.Day || currentArchiveType == ArchiveTypeEnum.Month)
                {
                    ReportTask.PeriodTimeSpan = timeTimeSpan.Time.TimeOfDay.ToString("c", CultureInfo.InvariantCulture);
                }
                else
                {
                    ReportTask.PeriodTimeSpan = null;
                }

                if (currentArchiveType == ArchiveTypeEnum.Day || currentArchiveType == ArchiveTypeEnum.Month)
                {
                    ReportTask.PeriodDay = (int)spinDay.Value;
                }
                else
                {
                    ReportTask.PeriodDay = null;
                }

                if (currentArchiveType == ArchiveTypeEnum.Month)
                {
                    ReportTask.PeriodMonth = comboMonth.SelectedIndex + 1;
                }
                else
                {
                    ReportTask.PeriodMonth = null;
                }
            }
            else
            {
                ReportTask.PeriodTimeSpan = null;
                ReportTask.PeriodDay = null;
                ReportTask.PeriodMonth = null;
            }

            // The Data branch, which is also the default, stores the wait limit only when its box
            // is checked. The Time branch stores the run moment and the run parts under the same
            // archive-type rule as the period.
            switch (GetSelectedRunType())
            {
                default:
                    ReportTask.RunType = (int)ReportTaskRunTypeEnum.Data;
                    ReportTask.RunDataWaitTimeSpan = checkRunDataWait.Checked ? timeRunDataWait.Time.TimeOfDay.ToString("c", CultureInfo.InvariantCulture) : null;
                    break;

                case ReportTaskRunTypeEnum.Time:
                    ReportTask.RunType = (int)ReportTaskRunTypeEnum.Time;
                    ReportTask.RunPeriod = (int)GetSelectedRunPeriod();
                    if (currentArchiveType == ArchiveTypeEnum.Hour || currentArchiveType == ArchiveTypeEnum.Day || currentArchiveType == ArchiveTypeEnum.Month)
                    {
                        ReportTask.RunTimeSpan = timeRunTimeSpan.Time.TimeOfDay.ToString("c", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        ReportTask.RunTimeSpan = null;
                    }

                    if (currentArchiveType == ArchiveTypeEnum.Day || currentArchiveType == ArchiveTypeEnum.Month)
                    {
                        ReportTask.RunDay = (int)spinRunDay.Value;
                    }
                    else
                    {
                        ReportTask.RunDay = null;
                    }

                    if (currentArchiveType == ArchiveTypeEnum.Month)
                    {
                        ReportTask.RunMonth = comboRunMonth.SelectedIndex + 1;
                    }
                    else
                    {
                        ReportTask.RunMonth = null;
                    }
                    break;
            }

            ReportTask.Seasons = (int)GetSelectedSeasons();
            ReportTask.TimeType = (int)GetSelectedTimeType();
            ReportTask.AddEmptyRows = checkAddEmptyRows.Checked;
            ReportTask.EnableCalcWhenIdle = checkEnableCalcWhenIdle.Checked;
            ReportTask.StoreType = (int)ReportTaskStoreTypeEnum.Database;

            // Child rows are written only if their control was loaded, that is, if its page was
            // visited. The control's SaveData first pushes its edits into the wrappers, then each
            // wrapper saves itself into Session linked to ReportTask.
            ReportTask.SourceEquip = (int)GetSelectedSourceEquip();
            ReportTask.NameTemplateIdEqParSheet = (DbReportFileNameTemplate)fileNameTemplatesEquipParametersSheetEdit.Properties.FromEditValue(Session, fileNameTemplatesEquipParametersSheetEdit.EditValue);
            if (reportTaskEquipsControl.IsDataLoaded)
            {
                reportTaskEquipsControl.SaveData();
                foreach (var item in rtEquips)
                {
                    item.SaveData(Session, false, ReportTask);
                }
                foreach (var item in rtEquipLists)
                {
                    item.SaveData(Session, false, ReportTask);
                }
            }

            ReportTask.SourceMeasureScheme = (int)GetSelectedSourceMeasureScheme();
            ReportTask.NameTemplateIdMsParSheet = (DbReportFileNameTemplate)fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties.FromEditValue(Session, fileNameTemplatesMeasureSchemeParametersSheetEdit.EditValue);
            if (reportTaskMeasureSchemesControl.IsDataLoaded)
            {
                reportTaskMeasureSchemesControl.SaveData();
                foreach (var item in rtMeasureSchemes)
                {
                    item.SaveData(Session, false, ReportTask);
                }
                foreach (var item in rtMeasureSchemeLists)
                {
                    item.SaveData(Session, false, ReportTask);
                }
            }

            // Recomputes FilterGroups from the current selections before reading the grid, because
            // only groups in that set are written.
            UpdateMeasureUnits(false);
            if (measureUnitGridControl.DefaultMeasureUnits != null && measureUnitGridControl.FilterGroups != null)
            {
                var values = measureUnitGridControl.GetValues();

                values[MeasureUnitGroupTypeEnum.Resistance] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.OmThreePhase];

                // Produces XML such as <MeasureUnits><MeasureUnit Group="2" Type="5"
                // /></MeasureUnits>, with the group and unit enums written as integers. Without a
                // unit list or filter set, null is stored.
                XElement el = new XElement("MeasureUnits");
                foreach (var pair in values)
                {
                    if (measureUnitGridControl.FilterGroups.Contains(pair.Key))
                    {
                        XElement el1 = new XElement("MeasureUnit");
                        el1.Add(new XAttribute("Group", ((int)pair.Key).ToString()));
                        el1.Add(new XAttribute("Type", ((int)pair.Value.Type).ToString()));
                        el.Add(el1);
                    }
                }
                ReportTask.MeasureUnits = el.ToString();
            }
            else
            {
                ReportTask.MeasureUnits = null;
            }

            ReportTask.IsMailingEnabled = checkMailing.Checked;
            // A blank subject is stored as null, not as an empty string.
            ReportTask.MailingSubject = !StringHelper.IsNullOrWhiteSpace(textMailingSubject.Text) ? textMailingSubject.Text : null;
            ReportTask.MailingFileFormat = (int?)GetSelectedMailingFileFormat()?.Format;
            ReportTask.MailingAllowZip = checkMailingAllowZip.Checked;
            if (reportTaskMailingItemsControl.IsDataLoaded)
            {
                reportTaskMailingItemsControl.SaveData();
                foreach (var item in rtMailingItems)
                {
                    item.SaveData(Session, false, ReportTask);
                }
            }

            // One commit saves the task and all child rows together; closing afterwards ends the
            // dialog.
            Session.CommitChanges();

            Close();
        }

        /// <summary>
        /// Orders nodes by their Id, so the tree shows them in the order they were added.
        /// </summary>
        private void navTree_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            e.Result = e.Node1.Id.CompareTo(e.Node2.Id);
        }

        /// <summary>
        /// Before focus leaves a page with a list control, that control's edits are pushed into its
        /// wrapper lists, so they survive the page switch and a later save.
        /// </summary>
        private void navTree_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
        {
            if (e.OldNode == nodeEquips)
            {
                reportTaskEquipsControl.SaveData();
            }
            else if (e.OldNode == nodeMeasureSchemes)
            {
                reportTaskMeasureSchemesControl.SaveData();
            }
            else if (e.OldNode == nodeMailing)
            {
                reportTaskMailingItemsControl.SaveData();
            }
        }

        /// <summary>
        /// Entering a page loads its list control for the current task. The units page instead
        /// refilters its groups from the current archive type and selections. The matching page is
        /// then shown.
        /// </summary>
        private void navTree_AfterFocusNode(object sender, NodeEventArgs e)
        {
            if (e.Node == nodeEquips)
            {
                reportTaskEquipsControl.LoadData(ReportTask);
            }
            else if (e.Node == nodeMeasureSchemes)
            {
                reportTaskMeasureSchemesControl.LoadData(ReportTask);
            }
            else if (e.Node == nodeMailing)
            {
                reportTaskMailingItemsControl.LoadData(ReportTask);
            }
            else if (e.Node == nodeMeasureUnits)
            {
                UpdateMeasureUnits(false);
            }

            SelectNodePage(e.Node);
        }

        /// <summary>
        /// Nodes without a page, and a null node, hide every page.
        /// </summary>
        private void SelectNodePage(TreeListNode node)
        {
            if (node != null && navTreeLinks.TryGetValue(node, out var page))
            {
                SelectPage(page);
            }
            else
            {
                SelectPage(null);
            }
        }

        /// <summary>
        /// Keeps exactly one page visible. The previous page is hidden and deselected before the
        /// new one is shown and selected. Passing null leaves no page shown.
        /// </summary>
        private void SelectPage(XtraTabPage page)
        {
            if (pages.SelectedTabPage != page)
            {
                if (pages.SelectedTabPage != null)
                {
                    pages.SelectedTabPage.PageVisible = false;
                    pages.SelectedTabPage = null;
                }
                if (page != null)
                {
                    page.PageVisible = true;
                    pages.SelectedTabPage = page;
                }
            }
        }

        /// <summary>
        /// Handles server data events. The call is first moved to the UI thread with BeginInvoke. A
        /// change to this task closes the dialog when the task was removed or when its row version
        /// changed. Removals of referenced equipment, schemes, their lists or mailing items drop
        /// the matching wrappers.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke((DataEventToObjectEventHandler)DataEventToObject, new[] { sender, args });
                return;
            }

            if (ReportTask.ClassInfo == args.ClassInfo && ReportTask.Id == args.Id)
            {
                if (args.EventType == DataEventTypeEnum.Remove)
                {
                    Close();
                }
                else
                {
                    // The row version is taken before GetObjectByKey re-reads the task from the
                    // database because of the true argument. A different version means another
                    // save happened, so the dialog closes and local edits are lost.
                    int rowVersion = VspDataHelper.GetRowVersion(ReportTask);
                    ReportTask = Session.GetObjectByKey<DbReportTask>(args.Id, true);

                    if (VspDataHelper.GetRowVersion(ReportTask) != rowVersion)
                    {
                        Close();
                    }
                }
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserEquip && args.EventType == DataEventTypeEnum.Remove)
            {
                // Wrappers are matched by their Object's Id. Entries whose Object is null are
                // kept.
                rtEquips.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserEquipList && args.EventType == DataEventTypeEnum.Remove)
            {
                rtEquipLists.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserMeasureScheme && args.EventType == DataEventTypeEnum.Remove)
            {
                rtMeasureSchemes.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserMeasureSchemeList && args.EventType == DataEventTypeEnum.Remove)
            {
                rtMeasureSchemeLists.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbReportTaskMailingItem && args.EventType == DataEventTypeEnum.Remove)
            {
                rtMailingItems.RemoveAll(c => c.Object != null && c.Object.Id == args.Id);
            }
        }

        private void checkLimitEquips_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnables();
        }

        private void checkLimitMeasureSchemes_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnables();
        }

        private void checkMailing_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnables();
        }

        /// <summary>
        /// Template editors follow any source other than "none". Each list control is enabled only
        /// for "selected". The mailing fields and recipients follow the mailing check.
        /// </summary>
        private void UpdateEnables()
        {
            labelFileNameTemplateEquip.Enabled = fileNameTemplatesEquipParametersSheetEdit.Enabled = !checkEquipsNo.Checked;
            reportTaskEquipsControl.Enabled = checkEquipsSelected.Checked;
            labelFileNameTemplateMeasureScheme.Enabled = fileNameTemplatesMeasureSchemeParametersSheetEdit.Enabled = !checkMeasureSchemesNo.Checked;
            reportTaskMeasureSchemesControl.Enabled = checkMeasureSchemesSelected.Checked;

            textMailingSubject.Enabled = comboMailingFileFormat.Enabled = checkMailingAllowZip.Enabled = checkMailing.Checked;
            reportTaskMailingItemsControl.Enabled = checkMailing.Checked;
        }

        /// <summary>
        /// The clear button sets the end date to null, which butOk_Click stores as a null TimeEnd
        /// meaning no end.
        /// </summary>
        private void timeEnd_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (sender is BaseEdit edit && e.Button != null && e.Button.Kind == ButtonPredefines.Clear)
            {
                edit.EditValue = null;
            }
        }

        /// <summary>
        /// The archive type affects both the period editors and the run editors, so both are
        /// relaid. Period-type changes touch only the period editors and run-type changes only the
        /// run editors.
        /// </summary>
        private void checkArchiveType_CheckedChanged(object sender, EventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }

            UpdatePeriod();
            UpdateRun();
        }

        private void checkPeriodType_CheckedChanged(object sender, EventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }

            UpdatePeriod();
        }

        private void checkRunType_CheckedChanged(object sender, EventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }

            UpdateRun();
        }

        /// <summary>
        /// Sets FilterGroups to the measure-unit groups the report can use. The groups come from
        /// the display schemes of the selected measure schemes and from the archive tables of the
        /// selected equipment types for the current archive type. With no archive type the set is
        /// empty. Passing force allows the call before loading ends.
        /// </summary>
        private void UpdateMeasureUnits(bool force)
        {
            if (!IsDataLoaded && !force)
            {
                return;
            }

            HashSet<MeasureUnitGroupTypeEnum> groups = new HashSet<MeasureUnitGroupTypeEnum>();

            ArchiveTypeEnum archiveType = GetCheckedArchiveType();
            if (archiveType != ArchiveTypeEnum.None)
            {
                // Выполняем обработку схем отображения

                HashSet<DbEquip> dbEquips = new HashSet<DbEquip>();
                HashSet<DbMeasureScheme> dbMeasureSchemes = new HashSet<DbMeasureScheme>();

                // Загружаем точки учета
                switch (GetSelectedSourceMeasureScheme())
                {
                    case ReportTaskSourceMeasureScheme.All:
                        VspCommonHelper.AddRange(dbMeasureSchemes, Session.Query<DbMeasureScheme>().ToArray());
                        break;

                    case ReportTaskSourceMeasureScheme.Selected:
                        // Загружаем списки
                        if (rtMeasureSchemeLists.Count > 0)
                        {
                            foreach (var item2 in rtMeasureSchemeLists)
                            {
                                List<int> msListIds = rtMeasureSchemeLists.Where(c => !c.IsRemoved).Select(c => c.MeasureSchemeListId).ToList();

                                VspCommonHelper.AddRange(dbMeasureSchemes, Session.Query<DbMeasureSchemeListItem>().Where(c => msListIds.Contains(c.MeasureSchemeListId.Id)).Select(c => c.MeasureSchemeId).ToArray());
                            }
                        }

                        // Загружаем точки учета
                        if (rtMeasureSchemes.Count > 0)
                        {
                            List<int> msIds = rtMeasureSchemes.Where(c => !c.IsRemoved).Select(c => c.MeasureSchemeId).ToList();

                            VspCommonHelper.AddRange(dbMeasureSchemes, Session.Query<DbMeasureScheme>().Where(c => msIds.Contains(c.Id)));
                        }
                        break;
                }

                if (dbMeasureSchemes.Count > 0)
                {
                    // Выполняем обработку схем отображения
                    foreach (var scheme in dbMeasureSchemes.Select(it => it.SchemeId).Distinct().ToArray())
                    {
                        SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(scheme));
                        if (schemeInfo != null)
                        {
                            VspCommonHelper.AddRange(groups, schemeInfo.GetUsedMeasureUnitGroups(MeasureTypeEnum.Archive, true).Select(c => c.Type));
                        }
                    }
                }

                // Выполняем обработку приборов
                // Загружаем приборы
                switch (GetSelectedSourceEquip())
                {
                    case ReportTaskSourceEquip.All:
                        VspCommonHelper.AddRange(dbEquips, Session.Query<DbEquip>().ToArray());
                        break;

                    case ReportTaskSourceEquip.Selected:
                        // Загружаем списки
                        if (rtEquipLists.Count > 0)
                        {
                            foreach (var item2 in rtEquipLists)
                            {
                                List<int> eqListIds = rtEquipLists.Where(c => !c.IsRemoved).Select(c => c.EquipListId).ToList();

                                VspCommonHelper.AddRange(dbEquips, Session.Query<DbEquipListItem>().Where(c => eqListIds.Contains(c.EquipListId.Id)).Select(c => c.EquipId).ToArray());
                            }
                        }

                        // Загружаем приборы
                        if (rtEquips.Count > 0)
                        {
                            List<int> eqIds = rtEquips.Where(c => !c.IsRemoved).Select(c => c.EquipId).ToList();

                            VspCommonHelper.AddRange(dbEquips, Session.Query<DbEquip>().Where(c => eqIds.Contains(c.Id)));
                        }
                        break;
                }

                if (dbEquips.Count > 0)
                {
                    // Выполняем обработку параметров приборов
                    foreach (var equipCode in dbEquips.Select(c => (EquipTypeCodeEnum)c.EquipTypeId.Code).Distinct().ToArray())
                    {
                        EquipTypeInfo equipTypeInfo;
                        if ((equipTypeInfo = EquipTypeHelper.FindEquipType(equipCode)) != null)
                        {
                            TableInfo archiveTable;
                            if ((archiveTable = equipTypeInfo.FindArchiveTable(archiveType)) != null)
                            {
                                VspCommonHelper.AddRange(groups, archiveTable.GetUsedMeasureUnitGroups(true).Select(c => c.Type));
                            }
                        }
                    }
                }
            }

            // Специальное условие для отображения единиц измерения в отчетах
            groups.Remove(MeasureUnitGroupTypeEnum.Resistance);

            measureUnitGridControl.FilterGroups = groups;
        }

        /// <summary>
        /// The three radios share one radio group, so at most one is checked. None is returned only
        /// when none is checked.
        /// </summary>
        private ArchiveTypeEnum GetCheckedArchiveType()
        {
            if (checkArchiveTypeHour.Checked)
            {
                return ArchiveTypeEnum.Hour;
            }
            if (checkArchiveTypeDay.Checked)
            {
                return ArchiveTypeEnum.Day;
            }
            if (checkArchiveTypeMonth.Checked)
            {
                return ArchiveTypeEnum.Month;
            }
            return ArchiveTypeEnum.None;
        }

        /// <summary>
        /// Same pattern for the period radios. None is returned only when none of them is checked.
        /// </summary>
        private ReportPeriodTypeEnum GetCheckedPeriodType()
        {
            if (checkPeriodReporting.Checked)
            {
                return ReportPeriodTypeEnum.Reporting;
            }
            if (checkPeriodContract.Checked)
            {
                return ReportPeriodTypeEnum.Contract;
            }
            if (checkPeriodSpecified.Checked)
            {
                return ReportPeriodTypeEnum.Specified;
            }
            return ReportPeriodTypeEnum.None;
        }

        private ReportTaskRunTypeEnum GetSelectedRunType()
        {
            if (checkRunData.Checked)
            {
                return ReportTaskRunTypeEnum.Data;
            }
            if (checkRunTime.Checked)
            {
                return ReportTaskRunTypeEnum.Time;
            }
            return ReportTaskRunTypeEnum.None;
        }

        /// <summary>
        /// Returns None when the combo has no item selected; otherwise casts the item's Value back
        /// to the enum.
        /// </summary>
        private ReportTaskRunPeriodEnum GetSelectedRunPeriod()
        {
            if (!(comboRunPeriod.SelectedItem is ImageComboBoxItem item))
            {
                return ReportTaskRunPeriodEnum.None;
            }

            return (ReportTaskRunPeriodEnum)item.Value;
        }

        /// <summary>
        /// Combines the checked seasons as flags. Both boxes give Winter | Summer, and neither
        /// gives None.
        /// </summary>
        private SeasonTypeEnum GetSelectedSeasons()
        {
            SeasonTypeEnum seasons = SeasonTypeEnum.None;
            if (checkSeasonWinter.Checked)
            {
                seasons |= SeasonTypeEnum.Winter;
            }

            if (checkSeasonSummer.Checked)
            {
                seasons |= SeasonTypeEnum.Summer;
            }

            return seasons;
        }

        /// <summary>
        /// Falls back to ContractEnd when nothing is selected.
        /// </summary>
        private ReportTimeTypeEnum GetSelectedTimeType()
        {
            if (!(comboReportTimeTypes.SelectedItem is ImageComboBoxItem item))
            {
                return ReportTimeTypeEnum.ContractEnd;
            }

            return (ReportTimeTypeEnum)item.Value;
        }

        /// <summary>
        /// "All" is checked first, then "selected"; with neither, the source is None.
        /// </summary>
        private ReportTaskSourceEquip GetSelectedSourceEquip()
        {
            if (!checkEquipsAll.Checked)
            {
                return !checkEquipsSelected.Checked ? ReportTaskSourceEquip.None : ReportTaskSourceEquip.Selected;
            }

            return ReportTaskSourceEquip.All;
        }

        private ReportTaskSourceMeasureScheme GetSelectedSourceMeasureScheme()
        {
            if (!checkMeasureSchemesAll.Checked)
            {
                return !checkMeasureSchemesSelected.Checked ? ReportTaskSourceMeasureScheme.None : ReportTaskSourceMeasureScheme.Selected;
            }

            return ReportTaskSourceMeasureScheme.All;
        }

        /// <summary>
        /// Lays the day, month and time editors out left to right after the label with 6-pixel
        /// gaps. Hour shows time only, Day shows day and time, and Month shows all three. For
        /// example, label Right 44 puts the day at 50; adding width 61 puts the month at 117;
        /// adding 105 puts the time at 228.
        /// </summary>
        private void ReallocateTimeControls(ArchiveTypeEnum archiveType, LabelControl label, SpinEdit editorDay, ComboBoxEdit editorMonth, TimeEdit editorTimeSpan)
        {
            int left = label.Right + 6;

            if (archiveType == ArchiveTypeEnum.Day || archiveType == ArchiveTypeEnum.Month)
            {
                editorDay.Left = left;
                editorDay.Visible = true;
                left += editorDay.Width + 6;
            }
            else
            {
                editorDay.Visible = false;
            }

            if (archiveType == ArchiveTypeEnum.Month)
            {
                editorMonth.Left = left;
                editorMonth.Visible = true;
                left += editorMonth.Width + 6;
            }
            else
            {
                editorMonth.Visible = false;
            }

            if (archiveType == ArchiveTypeEnum.Hour || archiveType == ArchiveTypeEnum.Day || archiveType == ArchiveTypeEnum.Month)
            {
                editorTimeSpan.Left = left;
                editorTimeSpan.Visible = true;
                left += editorTimeSpan.Width + 6;
            }
            else
            {
                editorTimeSpan.Visible = false;
            }
        }

        /// <summary>
        /// Period editors are shown only for a Specified period with a known archive type. In every
        /// other case they are all hidden.
        /// </summary>
        private void UpdatePeriod()
        {
            if (GetCheckedPeriodType() == ReportPeriodTypeEnum.Specified)
            {
                ArchiveTypeEnum currentArchiveType = GetCheckedArchiveType();
                if (currentArchiveType != ArchiveTypeEnum.None)
                {
                    labelPeriodTime.Visible = true;
                    ReallocateTimeControls(currentArchiveType, labelPeriodTime, spinDay, comboMonth, timeTimeSpan);
                    return;
                }
            }

            labelPeriodTime.Visible = false;
            spinDay.Visible = false;
            comboMonth.Visible = false;
            timeTimeSpan.Visible = false;
        }

        /// <summary>
        /// The wait box is usable only for the Data run type, and its time only when the box is
        /// also checked. Run-moment editors are usable only for Time. Which of them are visible
        /// depends only on the archive type.
        /// </summary>
        private void UpdateRun()
        {
            checkRunDataWait.Enabled = checkRunData.Checked;
            timeRunDataWait.Enabled = labelRunDataWait.Enabled = checkRunDataWait.Enabled && checkRunDataWait.Checked;

            labelRunPeriod.Enabled = comboRunPeriod.Enabled = checkRunTime.Checked;

            var labelRunTimeEnabled = comboRunMonth.Enabled = timeRunTimeSpan.Enabled = checkRunTime.Checked;
            labelRunTime.Enabled = spinRunDay.Enabled = labelRunTimeEnabled;

            ArchiveTypeEnum currentArchiveType = GetCheckedArchiveType();
            if (currentArchiveType != ArchiveTypeEnum.None)
            {
                labelRunTime.Visible = true;
                ReallocateTimeControls(currentArchiveType, labelRunTime, spinRunDay, comboRunMonth, timeRunTimeSpan);
            }
            else
            {
                labelRunTime.Visible = false;
                spinRunDay.Visible = false;
                comboRunMonth.Visible = false;
                timeRunTimeSpan.Visible = false;
            }
        }

        /// <summary>
        /// The title shows the current name. The Id is added only for a saved task when
        /// AllowShowIds is on; for example, Id 42 gives " {Id:42}", since doubled braces print
        /// single ones.
        /// </summary>
        private void UpdateFormText()
        {
            string text = $"Задание - {textName.Text}";
            if (VspGlobal.AllowShowIds && !Session.IsNewObject(ReportTask))
            {
                text += $" {{Id:{ReportTask.Id}}}";
            }

            Text = text;
        }

        private void textName_EditValueChanged(object sender, EventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }

            UpdateFormText();
        }

        /// <summary>
        /// Lets the subscription mechanism check whether this form has been disposed.
        /// </summary>
        bool ISubscriber.IsDisposed => IsDisposed;

        /// <summary>
        /// Disposes the components container, which holds imagesNav, before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the handlers: the check-change handlers, the navigation
        /// tree events and Shown. Each radio set shares one group index within its own parent. The
        /// day spinners accept 1 to 31, the time editors use an HH:mm mask, and Enter and Escape
        /// map to the Save and Cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo.Forms.VspFormReportTask));
            imagesNav = new DevExpress.Utils.ImageCollection(components);
            panelControl2 = new DevExpress.XtraEditors.PanelControl();
            labLicInfo = new DevExpress.XtraEditors.LabelControl();
            panelControl1 = new DevExpress.XtraEditors.PanelControl();
            butOk = new DevExpress.XtraEditors.SimpleButton();
            butCancel = new DevExpress.XtraEditors.SimpleButton();
            vspSplitContainerControl1 = new VspSplitContainerControl();
            navTree = new VspNavTreeList();
            pages = new DevExpress.XtraTab.XtraTabControl();
            pageMain = new DevExpress.XtraTab.XtraTabPage();
            groupStore = new DevExpress.XtraEditors.GroupControl();
            checkStoreDb = new DevExpress.XtraEditors.CheckEdit();
            groupRun = new DevExpress.XtraEditors.GroupControl();
            comboRunMonth = new DevExpress.XtraEditors.ComboBoxEdit();
            timeRunTimeSpan = new DevExpress.XtraEditors.TimeEdit();
            spinRunDay = new DevExpress.XtraEditors.SpinEdit();
            labelRunPeriod = new DevExpress.XtraEditors.LabelControl();
            labelRunTime = new DevExpress.XtraEditors.LabelControl();
            checkRunDataWait = new DevExpress.XtraEditors.CheckEdit();
            checkRunTime = new DevExpress.XtraEditors.CheckEdit();
            labelRunDataWait = new DevExpress.XtraEditors.LabelControl();
            checkRunData = new DevExpress.XtraEditors.CheckEdit();
            timeRunDataWait = new DevExpress.XtraEditors.TimeEdit();
            comboRunPeriod = new DevExpress.XtraEditors.ImageComboBoxEdit();
            groupEquipSeasons = new DevExpress.XtraEditors.GroupControl();
            checkSeasonWinter = new DevExpress.XtraEditors.CheckEdit();
            checkSeasonSummer = new DevExpress.XtraEditors.CheckEdit();
            groupView = new DevExpress.XtraEditors.GroupControl();
            checkEnableCalcWhenIdle = new DevExpress.XtraEditors.CheckEdit();
            checkAddEmptyRows = new DevExpress.XtraEditors.CheckEdit();
            labelControl8 = new DevExpress.XtraEditors.LabelControl();
            comboReportTimeTypes = new DevExpress.XtraEditors.ImageComboBoxEdit();
            groupPeriod = new DevExpress.XtraEditors.GroupControl();
            comboMonth = new DevExpress.XtraEditors.ComboBoxEdit();
            timeTimeSpan = new DevExpress.XtraEditors.TimeEdit();
            spinDay = new DevExpress.XtraEditors.SpinEdit();
            checkPeriodContract = new DevExpress.XtraEditors.CheckEdit();
            labelPeriodTime = new DevExpress.XtraEditors.LabelControl();
            checkPeriodSpecified = new DevExpress.XtraEditors.CheckEdit();
            checkPeriodReporting = new DevExpress.XtraEditors.CheckEdit();
            groupArchiveType = new DevExpress.XtraEditors.GroupControl();
            checkArchiveTypeMonth = new DevExpress.XtraEditors.CheckEdit();
            checkArchiveTypeHour = new DevExpress.XtraEditors.CheckEdit();
            checkArchiveTypeDay = new DevExpress.XtraEditors.CheckEdit();
            groupMain = new DevExpress.XtraEditors.GroupControl();
            checkActive = new DevExpress.XtraEditors.CheckEdit();
            timeStart = new VspDateEdit();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            timeEnd = new VspDateEdit();
            label1 = new System.Windows.Forms.Label();
            textName = new DevExpress.XtraEditors.TextEdit();
            pageEquips = new DevExpress.XtraTab.XtraTabPage();
            groupControl1 = new DevExpress.XtraEditors.GroupControl();
            fileNameTemplatesEquipParametersSheetEdit = new VspPopupContainerEdit();
            labelFileNameTemplateEquip = new DevExpress.XtraEditors.LabelControl();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            checkEquipsNo = new DevExpress.XtraEditors.CheckEdit();
            checkEquipsSelected = new DevExpress.XtraEditors.CheckEdit();
            checkEquipsAll = new DevExpress.XtraEditors.CheckEdit();
            reportTaskEquipsControl = new VspReportTaskEquipsControl();
            pageMeasureSchemes = new DevExpress.XtraTab.XtraTabPage();
            groupControl2 = new DevExpress.XtraEditors.GroupControl();
            fileNameTemplatesMeasureSchemeParametersSheetEdit = new VspPopupContainerEdit();
            labelFileNameTemplateMeasureScheme = new DevExpress.XtraEditors.LabelControl();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            checkMeasureSchemesNo = new DevExpress.XtraEditors.CheckEdit();
            checkMeasureSchemesSelected = new DevExpress.XtraEditors.CheckEdit();
            checkMeasureSchemesAll = new DevExpress.XtraEditors.CheckEdit();
            reportTaskMeasureSchemesControl = new VspReportTaskMeasureSchemesControl();
            pageMeasureUnits = new DevExpress.XtraTab.XtraTabPage();
            groupUnits = new DevExpress.XtraEditors.GroupControl();
            measureUnitGridControl = new VspMeasureUnitGridControl();
            pageMailing = new DevExpress.XtraTab.XtraTabPage();
            groupMailing = new DevExpress.XtraEditors.GroupControl();
            checkMailingAllowZip = new DevExpress.XtraEditors.CheckEdit();
            comboMailingFileFormat = new DevExpress.XtraEditors.ImageComboBoxEdit();
            textMailingSubject = new DevExpress.XtraEditors.TextEdit();
            labelControl9 = new DevExpress.XtraEditors.LabelControl();
            labelControl6 = new DevExpress.XtraEditors.LabelControl();
            labelControl5 = new DevExpress.XtraEditors.LabelControl();
            reportTaskMailingItemsControl = new VspReportTaskMailingItemsControl();
            checkMailing = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(imagesNav)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(panelControl2)).BeginInit();
            panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(panelControl1)).BeginInit();
            panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(vspSplitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vspSplitContainerControl1.Panel1)).BeginInit();
            vspSplitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(vspSplitContainerControl1.Panel2)).BeginInit();
            vspSplitContainerControl1.Panel2.SuspendLayout();
            vspSplitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(navTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pages)).BeginInit();
            pages.SuspendLayout();
            pageMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(groupStore)).BeginInit();
            groupStore.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkStoreDb.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(groupRun)).BeginInit();
            groupRun.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(comboRunMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeRunTimeSpan.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(spinRunDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkRunDataWait.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkRunTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkRunData.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeRunDataWait.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(comboRunPeriod.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(groupEquipSeasons)).BeginInit();
            groupEquipSeasons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkSeasonWinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkSeasonSummer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(groupView)).BeginInit();
            groupView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkEnableCalcWhenIdle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkAddEmptyRows.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(comboReportTimeTypes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(groupPeriod)).BeginInit();
            groupPeriod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(comboMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeTimeSpan.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(spinDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkPeriodContract.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkPeriodSpecified.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkPeriodReporting.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(groupArchiveType)).BeginInit();
            groupArchiveType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkArchiveTypeMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkArchiveTypeHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkArchiveTypeDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(groupMain)).BeginInit();
            groupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkActive.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textName.Properties)).BeginInit();
            pageEquips.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(groupControl1)).BeginInit();
            groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkEquipsNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkEquipsSelected.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkEquipsAll.Properties)).BeginInit();
            pageMeasureSchemes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(groupControl2)).BeginInit();
            groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkMeasureSchemesNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkMeasureSchemesSelected.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkMeasureSchemesAll.Properties)).BeginInit();
            pageMeasureUnits.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(groupUnits)).BeginInit();
            groupUnits.SuspendLayout();
            pageMailing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(groupMailing)).BeginInit();
            groupMailing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkMailingAllowZip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(comboMailingFileFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textMailingSubject.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkMailing.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(fileNameTemplatesEquipParametersSheetEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // imagesNav
            // 
            imagesNav.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesNav.ImageStream")));
            imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_Properties, "Equip_Properties", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            imagesNav.Images.SetKeyName(0, "Equip_Properties");
            imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.UserEquip_16x16, "UserEquip_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            imagesNav.Images.SetKeyName(1, "UserEquip_16x16");
            imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.UserMeasureScheme_16x16, "UserMeasureScheme_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            imagesNav.Images.SetKeyName(2, "UserMeasureScheme_16x16");
            imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_MeasureUnits_16x16, "Menu_MeasureUnits_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            imagesNav.Images.SetKeyName(3, "Menu_MeasureUnits_16x16");
            imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_SystemMessage_16x16, "Menu_SystemMessage_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            imagesNav.Images.SetKeyName(4, "Menu_SystemMessage_16x16");
            // 
            // panelControl2
            // 
            panelControl2.Controls.Add(labLicInfo);
            panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            panelControl2.Location = new System.Drawing.Point(0, 0);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new System.Drawing.Size(751, 28);
            panelControl2.TabIndex = 9;
            // 
            // labLicInfo
            // 
            labLicInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            labLicInfo.Location = new System.Drawing.Point(282, 7);
            labLicInfo.Name = "labLicInfo";
            labLicInfo.Size = new System.Drawing.Size(462, 13);
            labLicInfo.TabIndex = 8;
            labLicInfo.Text = "При нарушении лицензионных ограничений часть функционала может быть недоступной.";
            // 
            // panelControl1
            // 
            panelControl1.Controls.Add(butOk);
            panelControl1.Controls.Add(butCancel);
            panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelControl1.Location = new System.Drawing.Point(0, 648);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new System.Drawing.Size(751, 45);
            panelControl1.TabIndex = 10;
            // 
            // butOk
            // 
            butOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            butOk.ImageOptions.Image = (System.Drawing.Image)resources.GetObject("butOk.ImageOptions.Image");
            butOk.Location = new System.Drawing.Point(533, 10);
            butOk.Name = "butOk";
            butOk.Size = new System.Drawing.Size(100, 23);
            butOk.TabIndex = 0;
            butOk.Text = "Сохранить";
            butOk.Click += new System.EventHandler(butOk_Click);
            // 
            // butCancel
            // 
            butCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            butCancel.Location = new System.Drawing.Point(639, 10);
            butCancel.Name = "butCancel";
            butCancel.Size = new System.Drawing.Size(100, 23);
            butCancel.TabIndex = 1;
            butCancel.Text = "Отмена";
            butCancel.Click += new System.EventHandler(butCancel_Click);
            // 
            // vspSplitContainerControl1
            // 
            vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            vspSplitContainerControl1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            vspSplitContainerControl1.Location = new System.Drawing.Point(0, 28);
            vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            // 
            // vspSplitContainerControl1.Panel1
            // 
            vspSplitContainerControl1.Panel1.Controls.Add(navTree);
            vspSplitContainerControl1.Panel1.MinSize = 100;
            vspSplitContainerControl1.Panel1.Text = "Panel1";
            // 
            // vspSplitContainerControl1.Panel2
            // 
            vspSplitContainerControl1.Panel2.Controls.Add(pages);
            vspSplitContainerControl1.Panel2.MinSize = 300;
            vspSplitContainerControl1.Panel2.Text = "Panel2";
            vspSplitContainerControl1.Size = new System.Drawing.Size(751, 620);
            vspSplitContainerControl1.SplitterPosition = 188;
            vspSplitContainerControl1.TabIndex = 11;
            vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // navTree
            // 
            navTree.Dock = System.Windows.Forms.DockStyle.Fill;
            navTree.Location = new System.Drawing.Point(0, 0);
            navTree.Name = "navTree";
            navTree.RowHeight = 23;
            navTree.Size = new System.Drawing.Size(184, 612);
            navTree.StateImageList = imagesNav;
            navTree.TabIndex = 0;
            navTree.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(navTree_CompareNodeValues);
            navTree.BeforeFocusNode += new DevExpress.XtraTreeList.BeforeFocusNodeEventHandler(navTree_BeforeFocusNode);
            navTree.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(navTree_AfterFocusNode);
            // 
            // pages
            // 
            pages.Dock = System.Windows.Forms.DockStyle.Fill;
            pages.Location = new System.Drawing.Point(0, 0);
            pages.Name = "pages";
            pages.SelectedTabPage = pageMain;
            pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            pages.Size = new System.Drawing.Size(549, 612);
            pages.TabIndex = 0;
            pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { pageMain, pageEquips, pageMeasureSchemes, pageMeasureUnits, pageMailing });
            pages.TabStop = false;
            // 
            // pageMain
            // 
            pageMain.AutoScroll = true;
            pageMain.Controls.Add(groupStore);
            pageMain.Controls.Add(groupRun);
            pageMain.Controls.Add(groupEquipSeasons);
            pageMain.Controls.Add(groupView);
            pageMain.Controls.Add(groupPeriod);
            pageMain.Controls.Add(groupArchiveType);
            pageMain.Controls.Add(groupMain);
            pageMain.Name = "pageMain";
            pageMain.Size = new System.Drawing.Size(541, 584);
            pageMain.Text = "pageMain";
            // 
            // groupStore
            // 
            groupStore.Controls.Add(checkStoreDb);
            groupStore.Location = new System.Drawing.Point(3, 501);
            groupStore.Name = "groupStore";
            groupStore.Size = new System.Drawing.Size(489, 60);
            groupStore.TabIndex = 6;
            groupStore.Text = "Хранилище";
            // 
            // checkStoreDb
            // 
            checkStoreDb.Location = new System.Drawing.Point(10, 26);
            checkStoreDb.Name = "checkStoreDb";
            checkStoreDb.Properties.AutoWidth = true;
            checkStoreDb.Properties.Caption = "База данных";
            checkStoreDb.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkStoreDb.Properties.RadioGroupIndex = 0;
            checkStoreDb.Size = new System.Drawing.Size(85, 17);
            checkStoreDb.TabIndex = 0;
            checkStoreDb.TabStop = false;
            // 
            // groupRun
            // 
            groupRun.Controls.Add(comboRunMonth);
            groupRun.Controls.Add(timeRunTimeSpan);
            groupRun.Controls.Add(spinRunDay);
            groupRun.Controls.Add(labelRunPeriod);
            groupRun.Controls.Add(labelRunTime);
            groupRun.Controls.Add(checkRunDataWait);
            groupRun.Controls.Add(checkRunTime);
            groupRun.Controls.Add(labelRunDataWait);
            groupRun.Controls.Add(checkRunData);
            groupRun.Controls.Add(timeRunDataWait);
            groupRun.Controls.Add(comboRunPeriod);
            groupRun.Location = new System.Drawing.Point(3, 197);
            groupRun.Name = "groupRun";
            groupRun.Size = new System.Drawing.Size(489, 129);
            groupRun.TabIndex = 3;
            groupRun.Text = "Запуск";
            // 
            // comboRunMonth
            // 
            comboRunMonth.EditValue = "";
            comboRunMonth.Location = new System.Drawing.Point(311, 101);
            comboRunMonth.Name = "comboRunMonth";
            comboRunMonth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboRunMonth.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboRunMonth.Size = new System.Drawing.Size(105, 20);
            comboRunMonth.TabIndex = 9;
            comboRunMonth.Tag = "month";
            // 
            // timeRunTimeSpan
            // 
            timeRunTimeSpan.EditValue = new DateTime(2014, 1, 1, 0, 0, 0, 0);
            timeRunTimeSpan.Location = new System.Drawing.Point(422, 101);
            timeRunTimeSpan.Name = "timeRunTimeSpan";
            timeRunTimeSpan.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            timeRunTimeSpan.Properties.Mask.EditMask = "HH:mm";
            timeRunTimeSpan.Size = new System.Drawing.Size(61, 20);
            timeRunTimeSpan.TabIndex = 10;
            timeRunTimeSpan.Tag = "time";
            // 
            // spinRunDay
            // 
            spinRunDay.EditValue = (decimal)1;
            spinRunDay.Location = new System.Drawing.Point(244, 101);
            spinRunDay.Name = "spinRunDay";
            spinRunDay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            spinRunDay.Properties.IsFloatValue = false;
            spinRunDay.Properties.Mask.EditMask = "N00";
            spinRunDay.Properties.MaxValue = new decimal(new int[] { 31, 0, 0, 0 });
            spinRunDay.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            spinRunDay.Size = new System.Drawing.Size(61, 20);
            spinRunDay.TabIndex = 8;
            spinRunDay.Tag = "day";
            // 
            // labelRunPeriod
            // 
            labelRunPeriod.Location = new System.Drawing.Point(26, 104);
            labelRunPeriod.Name = "labelRunPeriod";
            labelRunPeriod.Size = new System.Drawing.Size(42, 13);
            labelRunPeriod.TabIndex = 5;
            labelRunPeriod.Tag = "time";
            labelRunPeriod.Text = "Момент:";
            // 
            // labelRunTime
            // 
            labelRunTime.Location = new System.Drawing.Point(204, 104);
            labelRunTime.Name = "labelRunTime";
            labelRunTime.Size = new System.Drawing.Size(34, 13);
            labelRunTime.TabIndex = 7;
            labelRunTime.Tag = "time";
            labelRunTime.Text = "Время:";
            // 
            // checkRunDataWait
            // 
            checkRunDataWait.Location = new System.Drawing.Point(26, 52);
            checkRunDataWait.Name = "checkRunDataWait";
            checkRunDataWait.Properties.AutoWidth = true;
            checkRunDataWait.Properties.Caption = "но не более:";
            checkRunDataWait.Size = new System.Drawing.Size(84, 17);
            checkRunDataWait.TabIndex = 1;
            checkRunDataWait.CheckedChanged += new System.EventHandler(checkRunType_CheckedChanged);
            // 
            // checkRunTime
            // 
            checkRunTime.Location = new System.Drawing.Point(10, 78);
            checkRunTime.Name = "checkRunTime";
            checkRunTime.Properties.AutoWidth = true;
            checkRunTime.Properties.Caption = "Заданное время";
            checkRunTime.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkRunTime.Properties.RadioGroupIndex = 0;
            checkRunTime.Size = new System.Drawing.Size(102, 17);
            checkRunTime.TabIndex = 4;
            checkRunTime.TabStop = false;
            checkRunTime.CheckedChanged += new System.EventHandler(checkRunType_CheckedChanged);
            // 
            // labelRunDataWait
            // 
            labelRunDataWait.Location = new System.Drawing.Point(186, 54);
            labelRunDataWait.Name = "labelRunDataWait";
            labelRunDataWait.Size = new System.Drawing.Size(28, 13);
            labelRunDataWait.TabIndex = 3;
            labelRunDataWait.Tag = "time";
            labelRunDataWait.Text = "чч:мн";
            // 
            // checkRunData
            // 
            checkRunData.Location = new System.Drawing.Point(10, 26);
            checkRunData.Name = "checkRunData";
            checkRunData.Properties.AutoWidth = true;
            checkRunData.Properties.Caption = "Ожидать поступления данных";
            checkRunData.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkRunData.Properties.RadioGroupIndex = 0;
            checkRunData.Size = new System.Drawing.Size(177, 17);
            checkRunData.TabIndex = 0;
            checkRunData.TabStop = false;
            checkRunData.CheckedChanged += new System.EventHandler(checkRunType_CheckedChanged);
            // 
            // timeRunDataWait
            // 
            timeRunDataWait.EditValue = new DateTime(2014, 1, 1, 0, 0, 0, 0);
            timeRunDataWait.Location = new System.Drawing.Point(116, 51);
            timeRunDataWait.Name = "timeRunDataWait";
            timeRunDataWait.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            timeRunDataWait.Properties.Mask.EditMask = "HH:mm";
            timeRunDataWait.Size = new System.Drawing.Size(61, 20);
            timeRunDataWait.TabIndex = 2;
            timeRunDataWait.Tag = "time";
            // 
            // comboRunPeriod
            // 
            comboRunPeriod.EditValue = "";
            comboRunPeriod.Location = new System.Drawing.Point(74, 101);
            comboRunPeriod.Name = "comboRunPeriod";
            comboRunPeriod.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboRunPeriod.Size = new System.Drawing.Size(124, 20);
            comboRunPeriod.TabIndex = 6;
            comboRunPeriod.Tag = "month";
            // 
            // groupEquipSeasons
            // 
            groupEquipSeasons.Controls.Add(checkSeasonWinter);
            groupEquipSeasons.Controls.Add(checkSeasonSummer);
            groupEquipSeasons.Location = new System.Drawing.Point(3, 332);
            groupEquipSeasons.Name = "groupEquipSeasons";
            groupEquipSeasons.Size = new System.Drawing.Size(489, 60);
            groupEquipSeasons.TabIndex = 4;
            groupEquipSeasons.Text = "Режимы работы";
            // 
            // checkSeasonWinter
            // 
            checkSeasonWinter.Location = new System.Drawing.Point(10, 26);
            checkSeasonWinter.Name = "checkSeasonWinter";
            checkSeasonWinter.Properties.AutoWidth = true;
            checkSeasonWinter.Properties.Caption = "Отопительный";
            checkSeasonWinter.Size = new System.Drawing.Size(96, 17);
            checkSeasonWinter.TabIndex = 0;
            // 
            // checkSeasonSummer
            // 
            checkSeasonSummer.Location = new System.Drawing.Point(129, 26);
            checkSeasonSummer.Name = "checkSeasonSummer";
            checkSeasonSummer.Properties.AutoWidth = true;
            checkSeasonSummer.Properties.Caption = "Межотопительный";
            checkSeasonSummer.Size = new System.Drawing.Size(116, 17);
            checkSeasonSummer.TabIndex = 1;
            // 
            // groupView
            // 
            groupView.Controls.Add(checkEnableCalcWhenIdle);
            groupView.Controls.Add(checkAddEmptyRows);
            groupView.Controls.Add(labelControl8);
            groupView.Controls.Add(comboReportTimeTypes);
            groupView.Location = new System.Drawing.Point(3, 398);
            groupView.Name = "groupView";
            groupView.Size = new System.Drawing.Size(489, 97);
            groupView.TabIndex = 5;
            groupView.Text = "Вид";
            // 
            // checkEnableCalcWhenIdle
            // 
            checkEnableCalcWhenIdle.Location = new System.Drawing.Point(10, 71);
            checkEnableCalcWhenIdle.Name = "checkEnableCalcWhenIdle";
            checkEnableCalcWhenIdle.Properties.AutoWidth = true;
            checkEnableCalcWhenIdle.Properties.Caption = "Выполнить расчет при наличии нештатных ситуаций";
            checkEnableCalcWhenIdle.Size = new System.Drawing.Size(291, 17);
            checkEnableCalcWhenIdle.TabIndex = 3;
            // 
            // checkAddEmptyRows
            // 
            checkAddEmptyRows.Location = new System.Drawing.Point(10, 48);
            checkAddEmptyRows.Name = "checkAddEmptyRows";
            checkAddEmptyRows.Properties.AutoWidth = true;
            checkAddEmptyRows.Properties.Caption = "Заполнить отчет недостающими записями";
            checkAddEmptyRows.Size = new System.Drawing.Size(237, 17);
            checkAddEmptyRows.TabIndex = 2;
            // 
            // labelControl8
            // 
            labelControl8.Location = new System.Drawing.Point(10, 26);
            labelControl8.Name = "labelControl8";
            labelControl8.Size = new System.Drawing.Size(81, 13);
            labelControl8.TabIndex = 0;
            labelControl8.Text = "Метки времени:";
            // 
            // comboReportTimeTypes
            // 
            comboReportTimeTypes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            comboReportTimeTypes.Location = new System.Drawing.Point(115, 23);
            comboReportTimeTypes.Name = "comboReportTimeTypes";
            comboReportTimeTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboReportTimeTypes.Size = new System.Drawing.Size(367, 20);
            comboReportTimeTypes.TabIndex = 1;
            comboReportTimeTypes.Tag = "8";
            // 
            // groupPeriod
            // 
            groupPeriod.Controls.Add(comboMonth);
            groupPeriod.Controls.Add(timeTimeSpan);
            groupPeriod.Controls.Add(spinDay);
            groupPeriod.Controls.Add(checkPeriodContract);
            groupPeriod.Controls.Add(labelPeriodTime);
            groupPeriod.Controls.Add(checkPeriodSpecified);
            groupPeriod.Controls.Add(checkPeriodReporting);
            groupPeriod.Location = new System.Drawing.Point(121, 97);
            groupPeriod.Name = "groupPeriod";
            groupPeriod.Size = new System.Drawing.Size(371, 94);
            groupPeriod.TabIndex = 2;
            groupPeriod.Text = "Период";
            // 
            // comboMonth
            // 
            comboMonth.EditValue = "";
            comboMonth.Location = new System.Drawing.Point(117, 56);
            comboMonth.Name = "comboMonth";
            comboMonth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboMonth.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboMonth.Size = new System.Drawing.Size(105, 20);
            comboMonth.TabIndex = 5;
            comboMonth.Tag = "month";
            // 
            // timeTimeSpan
            // 
            timeTimeSpan.EditValue = new DateTime(2014, 1, 1, 0, 0, 0, 0);
            timeTimeSpan.Location = new System.Drawing.Point(228, 56);
            timeTimeSpan.Name = "timeTimeSpan";
            timeTimeSpan.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            timeTimeSpan.Properties.Mask.EditMask = "HH:mm";
            timeTimeSpan.Size = new System.Drawing.Size(61, 20);
            timeTimeSpan.TabIndex = 6;
            timeTimeSpan.Tag = "time";
            // 
            // spinDay
            // 
            spinDay.EditValue = (decimal)1;
            spinDay.Location = new System.Drawing.Point(50, 56);
            spinDay.Name = "spinDay";
            spinDay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            spinDay.Properties.IsFloatValue = false;
            spinDay.Properties.Mask.EditMask = "N00";
            spinDay.Properties.MaxValue = new decimal(new int[] { 31, 0, 0, 0 });
            spinDay.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            spinDay.Size = new System.Drawing.Size(61, 20);
            spinDay.TabIndex = 4;
            spinDay.Tag = "day";
            // 
            // checkPeriodContract
            // 
            checkPeriodContract.Location = new System.Drawing.Point(110, 26);
            checkPeriodContract.Name = "checkPeriodContract";
            checkPeriodContract.Properties.AutoWidth = true;
            checkPeriodContract.Properties.Caption = "Расчетный";
            checkPeriodContract.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkPeriodContract.Properties.RadioGroupIndex = 0;
            checkPeriodContract.Size = new System.Drawing.Size(75, 17);
            checkPeriodContract.TabIndex = 1;
            checkPeriodContract.TabStop = false;
            checkPeriodContract.CheckedChanged += new System.EventHandler(checkPeriodType_CheckedChanged);
            // 
            // labelPeriodTime
            // 
            labelPeriodTime.Location = new System.Drawing.Point(10, 59);
            labelPeriodTime.Name = "labelPeriodTime";
            labelPeriodTime.Size = new System.Drawing.Size(34, 13);
            labelPeriodTime.TabIndex = 3;
            labelPeriodTime.Tag = "time";
            labelPeriodTime.Text = "Время:";
            // 
            // checkPeriodSpecified
            // 
            checkPeriodSpecified.Location = new System.Drawing.Point(210, 26);
            checkPeriodSpecified.Name = "checkPeriodSpecified";
            checkPeriodSpecified.Properties.AutoWidth = true;
            checkPeriodSpecified.Properties.Caption = "Заданный";
            checkPeriodSpecified.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkPeriodSpecified.Properties.RadioGroupIndex = 0;
            checkPeriodSpecified.Size = new System.Drawing.Size(71, 17);
            checkPeriodSpecified.TabIndex = 2;
            checkPeriodSpecified.TabStop = false;
            checkPeriodSpecified.CheckedChanged += new System.EventHandler(checkPeriodType_CheckedChanged);
            // 
            // checkPeriodReporting
            // 
            checkPeriodReporting.Location = new System.Drawing.Point(10, 26);
            checkPeriodReporting.Name = "checkPeriodReporting";
            checkPeriodReporting.Properties.AutoWidth = true;
            checkPeriodReporting.Properties.Caption = "Отчетный";
            checkPeriodReporting.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkPeriodReporting.Properties.RadioGroupIndex = 0;
            checkPeriodReporting.Size = new System.Drawing.Size(72, 17);
            checkPeriodReporting.TabIndex = 0;
            checkPeriodReporting.TabStop = false;
            checkPeriodReporting.CheckedChanged += new System.EventHandler(checkPeriodType_CheckedChanged);
            // 
            // groupArchiveType
            // 
            groupArchiveType.Controls.Add(checkArchiveTypeMonth);
            groupArchiveType.Controls.Add(checkArchiveTypeHour);
            groupArchiveType.Controls.Add(checkArchiveTypeDay);
            groupArchiveType.Location = new System.Drawing.Point(3, 97);
            groupArchiveType.Name = "groupArchiveType";
            groupArchiveType.Size = new System.Drawing.Size(112, 94);
            groupArchiveType.TabIndex = 1;
            groupArchiveType.Text = "Тип архива";
            // 
            // checkArchiveTypeMonth
            // 
            checkArchiveTypeMonth.Location = new System.Drawing.Point(10, 70);
            checkArchiveTypeMonth.Name = "checkArchiveTypeMonth";
            checkArchiveTypeMonth.Properties.AutoWidth = true;
            checkArchiveTypeMonth.Properties.Caption = "Месячный";
            checkArchiveTypeMonth.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkArchiveTypeMonth.Properties.RadioGroupIndex = 0;
            checkArchiveTypeMonth.Size = new System.Drawing.Size(71, 17);
            checkArchiveTypeMonth.TabIndex = 2;
            checkArchiveTypeMonth.TabStop = false;
            checkArchiveTypeMonth.CheckedChanged += new System.EventHandler(checkArchiveType_CheckedChanged);
            // 
            // checkArchiveTypeHour
            // 
            checkArchiveTypeHour.Location = new System.Drawing.Point(10, 26);
            checkArchiveTypeHour.Name = "checkArchiveTypeHour";
            checkArchiveTypeHour.Properties.AutoWidth = true;
            checkArchiveTypeHour.Properties.Caption = "Часовой";
            checkArchiveTypeHour.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkArchiveTypeHour.Properties.RadioGroupIndex = 0;
            checkArchiveTypeHour.Size = new System.Drawing.Size(62, 17);
            checkArchiveTypeHour.TabIndex = 0;
            checkArchiveTypeHour.TabStop = false;
            checkArchiveTypeHour.CheckedChanged += new System.EventHandler(checkArchiveType_CheckedChanged);
            // 
            // checkArchiveTypeDay
            // 
            checkArchiveTypeDay.Location = new System.Drawing.Point(10, 48);
            checkArchiveTypeDay.Name = "checkArchiveTypeDay";
            checkArchiveTypeDay.Properties.AutoWidth = true;
            checkArchiveTypeDay.Properties.Caption = "Суточный";
            checkArchiveTypeDay.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkArchiveTypeDay.Properties.RadioGroupIndex = 0;
            checkArchiveTypeDay.Size = new System.Drawing.Size(71, 17);
            checkArchiveTypeDay.TabIndex = 1;
            checkArchiveTypeDay.TabStop = false;
            checkArchiveTypeDay.CheckedChanged += new System.EventHandler(checkArchiveType_CheckedChanged);
            // 
            // groupMain
            // 
            groupMain.Appearance.BackColor = System.Drawing.Color.Transparent;
            groupMain.Appearance.Options.UseBackColor = true;
            groupMain.Controls.Add(checkActive);
            groupMain.Controls.Add(timeStart);
            groupMain.Controls.Add(labelControl2);
            groupMain.Controls.Add(labelControl3);
            groupMain.Controls.Add(timeEnd);
            groupMain.Controls.Add(label1);
            groupMain.Controls.Add(textName);
            groupMain.Location = new System.Drawing.Point(3, 3);
            groupMain.Name = "groupMain";
            groupMain.Size = new System.Drawing.Size(489, 88);
            groupMain.TabIndex = 0;
            groupMain.Text = "Основные параметры";
            // 
            // checkActive
            // 
            checkActive.Location = new System.Drawing.Point(13, 58);
            checkActive.Name = "checkActive";
            checkActive.Properties.AutoWidth = true;
            checkActive.Properties.Caption = "Включено";
            checkActive.Size = new System.Drawing.Size(71, 17);
            checkActive.TabIndex = 2;
            // 
            // timeStart
            // 
            timeStart.EditValue = null;
            timeStart.Location = new System.Drawing.Point(147, 57);
            timeStart.Name = "timeStart";
            timeStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            timeStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            timeStart.Properties.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.False;
            timeStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            timeStart.Properties.CalendarTimeProperties.Mask.EditMask = "Y";
            timeStart.Size = new System.Drawing.Size(120, 20);
            timeStart.TabIndex = 4;
            timeStart.Tag = "2";
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(100, 60);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(41, 13);
            labelControl2.TabIndex = 3;
            labelControl2.Text = "Начало:";
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(283, 60);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(60, 13);
            labelControl3.TabIndex = 5;
            labelControl3.Text = "Окончание:";
            // 
            // timeEnd
            // 
            timeEnd.EditValue = null;
            timeEnd.Location = new System.Drawing.Point(349, 57);
            timeEnd.Name = "timeEnd";
            timeEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Clear) });
            timeEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            timeEnd.Properties.CalendarTimeProperties.Mask.EditMask = "Y";
            timeEnd.Size = new System.Drawing.Size(120, 20);
            timeEnd.TabIndex = 6;
            timeEnd.Tag = "3";
            timeEnd.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(timeEnd_ButtonClick);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(10, 32);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(84, 13);
            label1.TabIndex = 0;
            label1.Text = "Наименование:";
            // 
            // textName
            // 
            textName.Location = new System.Drawing.Point(100, 29);
            textName.Name = "textName";
            textName.Size = new System.Drawing.Size(369, 20);
            textName.TabIndex = 1;
            textName.EditValueChanged += new System.EventHandler(textName_EditValueChanged);
            // 
            // pageEquips
            // 
            pageEquips.Controls.Add(groupControl1);
            pageEquips.Name = "pageEquips";
            pageEquips.Size = new System.Drawing.Size(541, 584);
            pageEquips.Text = "pageEquips";
            // 
            // groupControl1
            // 
            groupControl1.Controls.Add(fileNameTemplatesEquipParametersSheetEdit);
            groupControl1.Controls.Add(labelFileNameTemplateEquip);
            groupControl1.Controls.Add(labelControl1);
            groupControl1.Controls.Add(checkEquipsNo);
            groupControl1.Controls.Add(checkEquipsSelected);
            groupControl1.Controls.Add(checkEquipsAll);
            groupControl1.Controls.Add(reportTaskEquipsControl);
            groupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupControl1.Location = new System.Drawing.Point(0, 0);
            groupControl1.Name = "groupControl1";
            groupControl1.Size = new System.Drawing.Size(541, 584);
            groupControl1.TabIndex = 1;
            groupControl1.Text = "Приборы";
            // 
            // fileNameTemplatesEquipParametersSheetEdit
            // 
            fileNameTemplatesEquipParametersSheetEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            fileNameTemplatesEquipParametersSheetEdit.Location = new System.Drawing.Point(89, 47);
            fileNameTemplatesEquipParametersSheetEdit.Name = "fileNameTemplatesEquipParametersSheetEdit";
            fileNameTemplatesEquipParametersSheetEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            fileNameTemplatesEquipParametersSheetEdit.Size = new System.Drawing.Size(445, 20);
            fileNameTemplatesEquipParametersSheetEdit.TabIndex = 8;
            // 
            // labelFileNameTemplateEquip
            // 
            labelFileNameTemplateEquip.Location = new System.Drawing.Point(7, 50);
            labelFileNameTemplateEquip.Name = "labelFileNameTemplateEquip";
            labelFileNameTemplateEquip.Size = new System.Drawing.Size(76, 13);
            labelFileNameTemplateEquip.TabIndex = 4;
            labelFileNameTemplateEquip.Text = "Имена файлов:";
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(7, 24);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(146, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Приборы и списки приборов:";
            // 
            // checkEquipsNo
            // 
            checkEquipsNo.Location = new System.Drawing.Point(159, 22);
            checkEquipsNo.Name = "checkEquipsNo";
            checkEquipsNo.Properties.AutoWidth = true;
            checkEquipsNo.Properties.Caption = "нет";
            checkEquipsNo.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkEquipsNo.Properties.RadioGroupIndex = 0;
            checkEquipsNo.Size = new System.Drawing.Size(38, 17);
            checkEquipsNo.TabIndex = 1;
            checkEquipsNo.TabStop = false;
            checkEquipsNo.CheckedChanged += new System.EventHandler(checkLimitEquips_CheckedChanged);
            // 
            // checkEquipsSelected
            // 
            checkEquipsSelected.Location = new System.Drawing.Point(246, 22);
            checkEquipsSelected.Name = "checkEquipsSelected";
            checkEquipsSelected.Properties.AutoWidth = true;
            checkEquipsSelected.Properties.Caption = "только выделенные";
            checkEquipsSelected.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkEquipsSelected.Properties.RadioGroupIndex = 0;
            checkEquipsSelected.Size = new System.Drawing.Size(124, 17);
            checkEquipsSelected.TabIndex = 3;
            checkEquipsSelected.TabStop = false;
            checkEquipsSelected.CheckedChanged += new System.EventHandler(checkLimitEquips_CheckedChanged);
            // 
            // checkEquipsAll
            // 
            checkEquipsAll.Location = new System.Drawing.Point(203, 22);
            checkEquipsAll.Name = "checkEquipsAll";
            checkEquipsAll.Properties.AutoWidth = true;
            checkEquipsAll.Properties.Caption = "все";
            checkEquipsAll.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkEquipsAll.Properties.RadioGroupIndex = 0;
            checkEquipsAll.Size = new System.Drawing.Size(37, 17);
            checkEquipsAll.TabIndex = 2;
            checkEquipsAll.TabStop = false;
            checkEquipsAll.CheckedChanged += new System.EventHandler(checkLimitEquips_CheckedChanged);
            // 
            // reportTaskEquipsControl
            // 
            reportTaskEquipsControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            reportTaskEquipsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            reportTaskEquipsControl.Location = new System.Drawing.Point(4, 74);
            reportTaskEquipsControl.Name = "reportTaskEquipsControl";
            reportTaskEquipsControl.SecondImagesTree = null;
            reportTaskEquipsControl.Size = new System.Drawing.Size(533, 505);
            reportTaskEquipsControl.TabIndex = 7;
            // 
            // pageMeasureSchemes
            // 
            pageMeasureSchemes.Controls.Add(groupControl2);
            pageMeasureSchemes.Name = "pageMeasureSchemes";
            pageMeasureSchemes.Size = new System.Drawing.Size(541, 584);
            pageMeasureSchemes.Text = "pageMeasureSchemes";
            // 
            // groupControl2
            // 
            groupControl2.Controls.Add(fileNameTemplatesMeasureSchemeParametersSheetEdit);
            groupControl2.Controls.Add(labelFileNameTemplateMeasureScheme);
            groupControl2.Controls.Add(labelControl4);
            groupControl2.Controls.Add(checkMeasureSchemesNo);
            groupControl2.Controls.Add(checkMeasureSchemesSelected);
            groupControl2.Controls.Add(checkMeasureSchemesAll);
            groupControl2.Controls.Add(reportTaskMeasureSchemesControl);
            groupControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            groupControl2.Location = new System.Drawing.Point(0, 0);
            groupControl2.Name = "groupControl2";
            groupControl2.Size = new System.Drawing.Size(541, 584);
            groupControl2.TabIndex = 0;
            groupControl2.Text = "Точки учета";
            // 
            // fileNameTemplatesMeasureSchemeParametersSheetEdit
            // 
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Location = new System.Drawing.Point(89, 47);
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Name = "fileNameTemplatesMeasureSchemeParametersSheetEdit";
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            fileNameTemplatesMeasureSchemeParametersSheetEdit.Size = new System.Drawing.Size(445, 20);
            fileNameTemplatesMeasureSchemeParametersSheetEdit.TabIndex = 8;
            // 
            // labelFileNameTemplateMeasureScheme
            // 
            labelFileNameTemplateMeasureScheme.Location = new System.Drawing.Point(7, 50);
            labelFileNameTemplateMeasureScheme.Name = "labelFileNameTemplateMeasureScheme";
            labelFileNameTemplateMeasureScheme.Size = new System.Drawing.Size(76, 13);
            labelFileNameTemplateMeasureScheme.TabIndex = 4;
            labelFileNameTemplateMeasureScheme.Text = "Имена файлов:";
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(7, 24);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(179, 13);
            labelControl4.TabIndex = 0;
            labelControl4.Text = "Точки учета и списки точек учета:";
            // 
            // checkMeasureSchemesNo
            // 
            checkMeasureSchemesNo.Location = new System.Drawing.Point(192, 22);
            checkMeasureSchemesNo.Name = "checkMeasureSchemesNo";
            checkMeasureSchemesNo.Properties.AutoWidth = true;
            checkMeasureSchemesNo.Properties.Caption = "нет";
            checkMeasureSchemesNo.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkMeasureSchemesNo.Properties.RadioGroupIndex = 0;
            checkMeasureSchemesNo.Size = new System.Drawing.Size(38, 17);
            checkMeasureSchemesNo.TabIndex = 1;
            checkMeasureSchemesNo.TabStop = false;
            checkMeasureSchemesNo.CheckedChanged += new System.EventHandler(checkLimitMeasureSchemes_CheckedChanged);
            // 
            // checkMeasureSchemesSelected
            // 
            checkMeasureSchemesSelected.Location = new System.Drawing.Point(279, 22);
            checkMeasureSchemesSelected.Name = "checkMeasureSchemesSelected";
            checkMeasureSchemesSelected.Properties.AutoWidth = true;
            checkMeasureSchemesSelected.Properties.Caption = "только выделенные";
            checkMeasureSchemesSelected.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkMeasureSchemesSelected.Properties.RadioGroupIndex = 0;
            checkMeasureSchemesSelected.Size = new System.Drawing.Size(124, 17);
            checkMeasureSchemesSelected.TabIndex = 3;
            checkMeasureSchemesSelected.TabStop = false;
            checkMeasureSchemesSelected.CheckedChanged += new System.EventHandler(checkLimitMeasureSchemes_CheckedChanged);
            // 
            // checkMeasureSchemesAll
            // 
            checkMeasureSchemesAll.Location = new System.Drawing.Point(236, 22);
            checkMeasureSchemesAll.Name = "checkMeasureSchemesAll";
            checkMeasureSchemesAll.Properties.AutoWidth = true;
            checkMeasureSchemesAll.Properties.Caption = "все";
            checkMeasureSchemesAll.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkMeasureSchemesAll.Properties.RadioGroupIndex = 0;
            checkMeasureSchemesAll.Size = new System.Drawing.Size(37, 17);
            checkMeasureSchemesAll.TabIndex = 2;
            checkMeasureSchemesAll.TabStop = false;
            checkMeasureSchemesAll.CheckedChanged += new System.EventHandler(checkLimitMeasureSchemes_CheckedChanged);
            // 
            // reportTaskMeasureSchemesControl
            // 
            reportTaskMeasureSchemesControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            reportTaskMeasureSchemesControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            reportTaskMeasureSchemesControl.Location = new System.Drawing.Point(4, 74);
            reportTaskMeasureSchemesControl.Name = "reportTaskMeasureSchemesControl";
            reportTaskMeasureSchemesControl.SecondImagesTree = null;
            reportTaskMeasureSchemesControl.Size = new System.Drawing.Size(533, 505);
            reportTaskMeasureSchemesControl.TabIndex = 7;
            // 
            // pageMeasureUnits
            // 
            pageMeasureUnits.Controls.Add(groupUnits);
            pageMeasureUnits.Name = "pageMeasureUnits";
            pageMeasureUnits.Size = new System.Drawing.Size(541, 584);
            pageMeasureUnits.Text = "pageMeasureUnits";
            // 
            // groupUnits
            // 
            groupUnits.Controls.Add(measureUnitGridControl);
            groupUnits.Dock = System.Windows.Forms.DockStyle.Fill;
            groupUnits.Location = new System.Drawing.Point(0, 0);
            groupUnits.Name = "groupUnits";
            groupUnits.Size = new System.Drawing.Size(541, 584);
            groupUnits.TabIndex = 4;
            groupUnits.Text = "Единицы измерения";
            // 
            // measureUnitGridControl
            // 
            measureUnitGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            measureUnitGridControl.Location = new System.Drawing.Point(7, 22);
            measureUnitGridControl.Name = "measureUnitGridControl";
            measureUnitGridControl.Size = new System.Drawing.Size(527, 554);
            measureUnitGridControl.TabIndex = 0;
            // 
            // pageMailing
            // 
            pageMailing.Controls.Add(groupMailing);
            pageMailing.Name = "pageMailing";
            pageMailing.Size = new System.Drawing.Size(541, 584);
            pageMailing.Text = "pageMailing";
            // 
            // groupMailing
            // 
            groupMailing.Controls.Add(checkMailingAllowZip);
            groupMailing.Controls.Add(comboMailingFileFormat);
            groupMailing.Controls.Add(textMailingSubject);
            groupMailing.Controls.Add(labelControl9);
            groupMailing.Controls.Add(labelControl6);
            groupMailing.Controls.Add(labelControl5);
            groupMailing.Controls.Add(reportTaskMailingItemsControl);
            groupMailing.Controls.Add(checkMailing);
            groupMailing.Dock = System.Windows.Forms.DockStyle.Fill;
            groupMailing.Location = new System.Drawing.Point(0, 0);
            groupMailing.Name = "groupMailing";
            groupMailing.Size = new System.Drawing.Size(541, 584);
            groupMailing.TabIndex = 0;
            groupMailing.Text = "Рассылка отчетов";
            // 
            // checkMailingAllowZip
            // 
            checkMailingAllowZip.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            checkMailingAllowZip.Location = new System.Drawing.Point(322, 77);
            checkMailingAllowZip.Name = "checkMailingAllowZip";
            checkMailingAllowZip.Properties.AutoWidth = true;
            checkMailingAllowZip.Properties.Caption = "Архивировать вложения в формат ZIP";
            checkMailingAllowZip.Size = new System.Drawing.Size(215, 17);
            checkMailingAllowZip.TabIndex = 5;
            // 
            // comboMailingFileFormat
            // 
            comboMailingFileFormat.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            comboMailingFileFormat.Location = new System.Drawing.Point(96, 76);
            comboMailingFileFormat.Name = "comboMailingFileFormat";
            comboMailingFileFormat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboMailingFileFormat.Size = new System.Drawing.Size(213, 20);
            comboMailingFileFormat.TabIndex = 4;
            // 
            // textMailingSubject
            // 
            textMailingSubject.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            textMailingSubject.Location = new System.Drawing.Point(96, 50);
            textMailingSubject.Name = "textMailingSubject";
            textMailingSubject.Size = new System.Drawing.Size(438, 20);
            textMailingSubject.TabIndex = 2;
            // 
            // labelControl9
            // 
            labelControl9.Location = new System.Drawing.Point(7, 79);
            labelControl9.Name = "labelControl9";
            labelControl9.Size = new System.Drawing.Size(83, 13);
            labelControl9.TabIndex = 3;
            labelControl9.Text = "Формат файлов:";
            // 
            // labelControl6
            // 
            labelControl6.Location = new System.Drawing.Point(7, 53);
            labelControl6.Name = "labelControl6";
            labelControl6.Size = new System.Drawing.Size(66, 13);
            labelControl6.TabIndex = 1;
            labelControl6.Text = "Тема письма:";
            // 
            // labelControl5
            // 
            labelControl5.Location = new System.Drawing.Point(7, 105);
            labelControl5.Name = "labelControl5";
            labelControl5.Size = new System.Drawing.Size(65, 13);
            labelControl5.TabIndex = 6;
            labelControl5.Text = "Получатели:";
            // 
            // reportTaskMailingItemsControl
            // 
            reportTaskMailingItemsControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            reportTaskMailingItemsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            reportTaskMailingItemsControl.Location = new System.Drawing.Point(4, 132);
            reportTaskMailingItemsControl.Name = "reportTaskMailingItemsControl";
            reportTaskMailingItemsControl.SecondImagesTree = null;
            reportTaskMailingItemsControl.Size = new System.Drawing.Size(533, 447);
            reportTaskMailingItemsControl.TabIndex = 7;
            // 
            // checkMailing
            // 
            checkMailing.Location = new System.Drawing.Point(7, 24);
            checkMailing.Name = "checkMailing";
            checkMailing.Properties.AutoWidth = true;
            checkMailing.Properties.Caption = "Разрешить отправку отчетов по Email";
            checkMailing.Size = new System.Drawing.Size(213, 17);
            checkMailing.TabIndex = 0;
            checkMailing.CheckedChanged += new System.EventHandler(checkMailing_CheckedChanged);
            // 
            // VspFormReportTask
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new System.Drawing.Size(751, 693);
            Controls.Add(vspSplitContainerControl1);
            Controls.Add(panelControl1);
            Controls.Add(panelControl2);
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("VspFormReportTask.IconOptions.Icon");
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MinimumSize = new System.Drawing.Size(540, 420);
            Name = "VspFormReportTask";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Задание на автоматическое формирование отчетов";
            Shown += new System.EventHandler(VspFormUser_Shown);
            ((System.ComponentModel.ISupportInitialize)(imagesNav)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(panelControl2)).EndInit();
            panelControl2.ResumeLayout(false);
            panelControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(panelControl1)).EndInit();
            panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(vspSplitContainerControl1.Panel1)).EndInit();
            vspSplitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(vspSplitContainerControl1.Panel2)).EndInit();
            vspSplitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(vspSplitContainerControl1)).EndInit();
            vspSplitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(navTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pages)).EndInit();
            pages.ResumeLayout(false);
            pageMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(groupStore)).EndInit();
            groupStore.ResumeLayout(false);
            groupStore.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkStoreDb.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(groupRun)).EndInit();
            groupRun.ResumeLayout(false);
            groupRun.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(comboRunMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeRunTimeSpan.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(spinRunDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkRunDataWait.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkRunTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkRunData.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeRunDataWait.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(comboRunPeriod.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(groupEquipSeasons)).EndInit();
            groupEquipSeasons.ResumeLayout(false);
            groupEquipSeasons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkSeasonWinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkSeasonSummer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(groupView)).EndInit();
            groupView.ResumeLayout(false);
            groupView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkEnableCalcWhenIdle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkAddEmptyRows.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(comboReportTimeTypes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(groupPeriod)).EndInit();
            groupPeriod.ResumeLayout(false);
            groupPeriod.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(comboMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeTimeSpan.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(spinDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkPeriodContract.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkPeriodSpecified.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkPeriodReporting.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(groupArchiveType)).EndInit();
            groupArchiveType.ResumeLayout(false);
            groupArchiveType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkArchiveTypeMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkArchiveTypeHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkArchiveTypeDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(groupMain)).EndInit();
            groupMain.ResumeLayout(false);
            groupMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkActive.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textName.Properties)).EndInit();
            pageEquips.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(groupControl1)).EndInit();
            groupControl1.ResumeLayout(false);
            groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkEquipsNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkEquipsSelected.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkEquipsAll.Properties)).EndInit();
            pageMeasureSchemes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(groupControl2)).EndInit();
            groupControl2.ResumeLayout(false);
            groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkMeasureSchemesNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkMeasureSchemesSelected.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkMeasureSchemesAll.Properties)).EndInit();
            pageMeasureUnits.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(groupUnits)).EndInit();
            groupUnits.ResumeLayout(false);
            pageMailing.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(groupMailing)).EndInit();
            groupMailing.ResumeLayout(false);
            groupMailing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkMailingAllowZip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(comboMailingFileFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textMailingSubject.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkMailing.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(fileNameTemplatesMeasureSchemeParametersSheetEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(fileNameTemplatesEquipParametersSheetEdit.Properties)).EndInit();
            ResumeLayout(false);
        }
    }
}
