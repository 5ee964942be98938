/*
 * Builds the window that lists the equipment of one equipment list in a grid and acts on it. The
 * constructor runs once, in order: it adds report buttons to two submenus, groups toolbar and
 * popup-menu links, limits the name editor, maps statuses to image indexes and sets the grid's
 * date formats. Several fields share state across the form: the backing DataTable and its columns,
 * the worker thread and poll task, and flags for changes, closing, errors and cancellation. Report
 * buttons carry their settings in Tag, and MakeReports_ItemClick reads them back and applies them
 * to the selected equipment.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public partial class VspFormEquipList : VspForm, ISubscriberToCollection, ISubscriber, IDisposable
    {
        private VspFormStatisticBag StatisticBag = new VspFormStatisticBag();

        public VspFormEquipList()
        {
            InitializeComponent();

            barFilter.Caption = "Показать/скрыть строку авто-фильтра";

            // The dictionary is created before the RegBarGroupItemLink calls further down, which
            // pass links that belong to it.
            this.BarItemLinkGroups = new Dictionary<BarItemLink, List<BarItemLink>>();
            // Makes the bar manager create its item links now, so the Links and ItemLinks lookups
            // below can find them; First throws InvalidOperationException if a lookup finds no
            // match.
            this.barManager.ForceLinkCreate();

            // Only the link that sits in popupMenu1 gets caption-and-glyph painting; the toolbar
            // link keeps its designer style.
            barViewReport.Links.First(it => it.LinkedObject == popupMenu1).UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
            // Each report type in this array becomes one button in the view-report submenu; at
            // present there is only PresentData.
            var viewReportItems = new ReportTypeEnum[]
            {
                ReportTypeEnum.PresentData,
            };
            foreach (var reportType in viewReportItems)
            {
                // The caption comes from the enum's description, and the last argument is an image
                // index into the manager's images.
                var item = new BarButtonItem(barManager, reportType.GetDescription(), 17);
                // The Tag is the only channel to the click handler. Its settings flag is true
                // here, while the make-report buttons below use false for the same report type.
                item.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(reportType, true));
                item.ItemClick += MakeReports_ItemClick;
                barViewReport.ItemLinks.Add(item);
                // The indexer overwrites an existing entry, so a report type listed twice keeps
                // only its last button in the dictionary, while both buttons stay in the submenu.
                this.BarItemsViewReport[ reportType ] = item;
            }

            // The same steps as above apply to the make-report submenu, with its own image index
            // and the settings flag set to false.
            barMakeReports.Links.First(it => it.LinkedObject == popupMenu1).UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
            var makeReportItems = new ReportTypeEnum[]
            {
                ReportTypeEnum.PresentData
            };
            foreach (var reportType in makeReportItems)
            {
                var item = new BarButtonItem(barManager, reportType.GetDescription(), 18);
                item.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(reportType, false));
                item.ItemClick += MakeReports_ItemClick;
                barMakeReports.ItemLinks.Add(item);
                this.BarItemsMakeReports[ reportType ] = item;
            }

            {
                // The toolbar and the popup menu hold separate link objects for the same item, so
                // each group is registered twice: once per container, each time with the first
                // link as the leader.
                var barLinkLeft = bar1.ItemLinks.First(c => c.Item == barViewReport);
                this.RegBarGroupItemLink(barLinkLeft, bar1.ItemLinks.First(c => c.Item == barMakeReports));
                var barLinkRight = popupMenu1.ItemLinks.First(c => c.Item == barViewReport);
                this.RegBarGroupItemLink(barLinkRight, popupMenu1.ItemLinks.First(c => c.Item == barMakeReports));
            }
            {
                // The open-equipment link leads a group whose only member is the remove link.
                var barLinkLeft = bar1.ItemLinks.First(c => c.Item == barOpenEquip);
                this.RegBarGroupItemLink(barLinkLeft, bar1.ItemLinks.First(c => c.Item == barRemove));
                var barLinkRight = popupMenu1.ItemLinks.First(c => c.Item == barOpenEquip);
                this.RegBarGroupItemLink(barLinkRight, popupMenu1.ItemLinks.First(c => c.Item == barRemove));
            }
            {
                // Here one leader link gets three members: the new-set-group, symbol-scheme and
                // new-symbol-scheme-group links.
                var barLinkLeft = bar1.ItemLinks.First(c => c.Item == barSet);
                this.RegBarGroupItemLink(barLinkLeft, bar1.ItemLinks.First(c => c.Item == barNewSetGroup));
                this.RegBarGroupItemLink(barLinkLeft, bar1.ItemLinks.First(c => c.Item == barSymbolScheme));
                this.RegBarGroupItemLink(barLinkLeft, bar1.ItemLinks.First(c => c.Item == barNewSymbolSchemeGroup));
                var barLinkRight = popupMenu1.ItemLinks.First(c => c.Item == barSet);
                this.RegBarGroupItemLink(barLinkRight, popupMenu1.ItemLinks.First(c => c.Item == barNewSetGroup));
                this.RegBarGroupItemLink(barLinkRight, popupMenu1.ItemLinks.First(c => c.Item == barSymbolScheme));
                this.RegBarGroupItemLink(barLinkRight, popupMenu1.ItemLinks.First(c => c.Item == barNewSymbolSchemeGroup));
            }

            // Limits typed input to the mapped database field size of DbEquipList.Name, so a name
            // longer than the column cannot be entered.
            repositoryItemName.MaxLength = VspDataHelper.XpoClasses.DbEquipList
                .FindMember(nameof(DbEquipList.Name)).MappingFieldSize;

            LookAndFeelComponents.Add(barManager);

            // Each status has an image index for the status icon column; Unknown maps to -1, which
            // shows no image.
            ImageIndexes[CommonStatusEnum.Unknown] = -1;
            ImageIndexes[CommonStatusEnum.Connection] = 5;
            ImageIndexes[CommonStatusEnum.Connected] = 6;
            ImageIndexes[CommonStatusEnum.ConnectFail_RetryTimeout] = 7;
            ImageIndexes[CommonStatusEnum.Operate] = 8;
            ImageIndexes[CommonStatusEnum.Disable] = 9;

            // Each archive column takes its pattern from its own archive span type, but all three
            // ask for it at hour accuracy.
            colLastHourArchiveRow.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            colLastHourArchiveRow.DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Hour);
            colLastDayArchiveRow.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            colLastDayArchiveRow.DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Hour);
            colLastMonthArchiveRow.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            colLastMonthArchiveRow.DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Hour);

            // The creation and last-edit columns for lists and measure schemes share one fixed
            // pattern: day.month.year, then hours:minutes:seconds.
            foreach (var col in new GridColumn[] { colTimeCreate, colTimeLastEdit, colMeasureSchemeTimeCreate, colMeasureSchemeTimeLastEdit })
            {
                col.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                col.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
            }
            // Makes every column's auto-filter row match a substring anywhere in the value rather
            // than only at the start.
            foreach (GridColumn col in gridView.Columns)
            {
                col.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            }
            // Adds the print helper's menu to bar1, passing the name edit item.
            vspPrintHelper1.CreateMenu(bar1, barName);
        }
        /// <summary>
        /// Custom-property columns that sit next to the fixed columns of table, together with the
        /// property values behind them, keyed by integer ids.
        /// </summary>
        private Dictionary<int, DataColumn> cCustomProperties = new Dictionary<int, DataColumn>();
        private Dictionary<int, Dictionary<int, DbEquipCustomProperty>> EquipCustomPropertiesData = new Dictionary<int, Dictionary<int, DbEquipCustomProperty>>();

        #region Column Name

        /// <summary>
        /// The poll request task and its worker thread; threadWorker.IsWork is one of the three
        /// signals that IsRunning checks.
        /// </summary>
        private DsPollDataRequestTask pollDataRequestTask;
        private VspThread threadWorker;

        private WrapEquipList wrapEquipList;

        /// <summary>
        /// The data source table for the grid. Each DataColumn field below is one of its columns
        /// and is used to read and write cells by column rather than by name.
        /// </summary>
        private DataTable table;
        private DataColumn cKey;
        private DataColumn cErrorIcon;
        private DataColumn cStatusIcon;
        private DataColumn cVisible;
        private DataColumn cIcon;
        private DataColumn cNode;
        private DataColumn cMeasureSchemes;
        private DataColumn cState;
        private DataColumn cError;
        private DataColumn cLastHourArchiveRow;
        private DataColumn cLastDayArchiveRow;
        private DataColumn cLastMonthArchiveRow;
        private DataColumn cLastCurrentRowTime;
        private DataColumn cEquipTimeSpan;
        private DataColumn cEquipLastPollDataSource;
        private DataColumn cEndpoint;
        private DataColumn cNote;
        private DataColumn cTimeCreate;
        private DataColumn cTimeLastEdit;
        private DataColumn cSchemeSystemTypes;
        private DataColumn cMeasureSchemeTimeCreate;
        private DataColumn cMeasureSchemeTimeLastEdit;
        private DataColumn cUserNameLastEdit;
        private DataColumn cSystemNode;
        private DataColumn cNotConfirm;
        /// <summary>
        /// Form state flags: unsaved changes, forced or ongoing closing, whether any error
        /// occurred, and whether the user cancelled the current task, which lastTask identifies.
        /// </summary>
        private bool isChanged;
        private bool isFormCloseForce;
        private bool isFormClosing;
        private bool hasAnyError;
        private bool userCancelTask;
        private EquipListTaskEnum lastTask;

        /// <summary>
        /// Maps a field name of a last-archive-row time to the archive type it belongs to.
        /// </summary>
        private Dictionary<string, ArchiveTypeEnum> LastArchiveRowTimeFields = new Dictionary<string, ArchiveTypeEnum>();

        /// <summary>
        /// Image indexes for the success and error icons. They are separate from the status indexes
        /// set in the constructor.
        /// </summary>
        private const int OkIcon = 10;
        private const int ErrorIcon = 11;

        private Dictionary<CommonStatusEnum, int> ImageIndexes = new Dictionary<CommonStatusEnum, int>();
        #endregion

        private Dictionary<int, int> percents = new Dictionary<int, int>();

        /// <summary>
        /// The designer neither shows nor serializes this property; the constructor creates it in
        /// code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Dictionary<BarItemLink, List<BarItemLink>> BarItemLinkGroups { get; set; }

        /// <summary>
        /// Report type to button, filled by the constructor. There is one map for the view-report
        /// submenu and one for the make-report submenu.
        /// </summary>
        protected Dictionary<ReportTypeEnum, BarButtonItem> BarItemsViewReport { get; private set; } = new Dictionary<ReportTypeEnum, BarButtonItem>();

        protected Dictionary<ReportTypeEnum, BarButtonItem> BarItemsMakeReports { get; private set; } = new Dictionary<ReportTypeEnum, BarButtonItem>();

        #region Init and Show Form

        /// <summary>
        /// Returns true only when the request opens an existing list whose first DbEquipList has
        /// the same Id as this form's list. A New request, or a form with no list object yet,
        /// always gets false. If no DbEquipList is in Objects, FirstOrDefault returns null, the Id
        /// access throws, and the empty catch turns that into false.
        /// </summary>
        protected override bool OnIsSuch(VspFormParams otherFormParams)
        {
            if (otherFormParams.ReasonType == VspFormReasonTypeEnum.New)
            {
                return false;
            }
            if (this.wrapEquipList.Object == null)
            {
                return false;
            }
            try
            {
                return otherFormParams.Objects.OfType<DbEquipList>().FirstOrDefault().Id == this.wrapEquipList.Object.Id;
            }
            catch
            {
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Update locking is a counter, not a flag, so nested locks stay in force until each one is
        /// released back to zero.
        /// </summary>
        protected bool IsLockUpdate => lockUpdate != 0;

        private int lockUpdate;

        /// <summary>
        /// The form counts as busy while any of the two helpers or the worker thread is working.
        /// </summary>
        private bool IsRunning => this.dsHelper.IsRunning || this.tsHelper.IsRunning || this.threadWorker.IsWork;

        #region Show editor and choose choused row

        /// <summary>
        /// Editor state: whether to show the grid editor, and where its text selection starts and
        /// how long it is.
        /// </summary>
        private bool needShowEditor;

        private int editorSelectionLength;

        private int editorSelectionStart;

        /// <summary>
        /// Holds the grid hit information saved on mouse down.
        /// </summary>
        private GridHitInfo downHitInfo;

        #endregion

        #region Make Reports

        /// <summary>
        /// Recovers the report settings that the constructor put in the clicked item's Tag. Items
        /// without a VspDataControlAction or without MakeReportSettings are ignored. Otherwise the
        /// reports are built for the equipment selected at click time.
        /// </summary>
        private void MakeReports_ItemClick(object sender, ItemClickEventArgs e)
        {
            var action = e.Item.Tag as VspDataControlAction;
            if (action == null)
                return;
            var settings = action.UserObject as MakeReportSettings;
            if (settings == null)
                return;
            VspFormCommonHelper.MakeReports(new VspSelectedData(GetSelectedEquips()), settings);
        }

        #endregion

        #region Designer fields

        /// <summary>
        /// Components created by InitializeComponent. The constructor works with several of them,
        /// such as bar1, popupMenu1, the report submenus, gridView and the date columns.
        /// </summary>
        private IContainer components;
        private BarManager barManager;
        private Bar bar1;
        private RepositoryItemImageComboBox comboBoxEquips;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private ImageCollection imageCollection;
        private VspGridControl gridControl;
        private GridView gridView;
        private RepositoryItemImageComboBox StatusIconComboBox;
        private GridColumn colName;
        private BarAndDockingController barAndDockingController;
        private RepositoryItemProgressBar repositoryItemProgressBar1;
        private ToolTipController toolTipController1;
        private BarButtonItem barRemove;
        private PopupMenu popupMenu1;
        private BarButtonItem barSave;
        private BarButtonItem barSaveAs;
        private GridColumn colIcon;
        private BarStaticItem barStaticItem1;
        private BarEditItem barName;
        private RepositoryItemTextEdit repositoryItemName;
        private GridColumn colStatusIcon;
        private GridColumn colErrorIcon;
        private GridColumn colState;
        private BarButtonItem barReadAll;
        private BarButtonItem barReadSelected;
        private BarButtonItem barStop;
        private BarButtonItem barSettings;
        private BarButtonItem barCleanData;
        private Bar bar2;
        private BarStaticItem barStatusLabel;
        private BarEditItem barStatusProgress;
        private DsHelper dsHelper;
        private BarButtonItem barOpenEquip;
        private BarSubItem barViewReport;
        private BarSubItem barMakeReports;
        private GridColumn colNote;
        private BarStaticItem barStatusSelection;
        private BarButtonItem barButtonItem1;
        private BarButtonItem barShowPollData;
        private RepositoryItemImageComboBox ErrorIconComboBox;
        private RepositoryItemImageComboBox IconComboBox;
        private BarButtonItem barSet;
        private BarButtonItem barSetArchive;
        private BarButtonItem barSystemMessageStatus;
        private BarButtonItem barSystemMessage;
        private BarSubItem barServiceMenu;
        private BarSubItem barServiceSetAssvControl;
        private BarButtonItem barServiceSetAssvControlOn;
        private BarButtonItem barServiceSetAssvControlOff;
        private BarButtonItem barServiceChangeAssvSettings;
        private BarButtonItem barServiceDeletePresentData;
        private GridColumn colEndPoint;
        private TsHelper tsHelper;
        private BarSubItem barServiceSetAutoRequest;
        private BarButtonItem barServiceSetAutoRequestOn;
        private BarButtonItem barServiceSetAutoRequestOff;
        private BarButtonItem barNewEquipList;
        private GridColumn colSystemNode;
        private VspPrintHelper vspPrintHelper1;
        private GridColumn colSchemeSystemTypes;
        private GridColumn colTimeCreate;
        private GridColumn colTimeLastEdit;
        private GridColumn colMeasureSchemeTimeCreate;
        private GridColumn colMeasureSchemeTimeLastEdit;
        private GridColumn colUserNameLastEdit;
        private GridColumn colNode;
        private BarButtonItem barFilter;
        private GridColumn colLastCurrentRowTime;
        private BarButtonItem barReportFiles;
        private BarButtonItem barNewSymbolSchemeGroup;
        private BarButtonItem barAddSymbolScheme;
        private BarButtonItem barSymbolScheme;
        private BarButtonItem barNewSetGroup;
        private BarButtonItem barServiceDeletePollData;
        private BarButtonItem barSystemMessageUser;
        private GridColumn colLastHourArchiveRow;
        private VspPollDataInfoEditRepositoryItem PollDataInfoEditRepositoryItem;
        private GridColumn colLastDayArchiveRow;
        private GridColumn colLastMonthArchiveRow;
        private System.Windows.Forms.Timer timerPollDataView;
        private GridColumn colEquipTimeSpan;
        private BarButtonItem barChangeAdressAssv;
        private BarSubItem barAnalysisMenu;
        private BarButtonItem barAnalysisEquipCustomizings;
        private BarButtonItem barAnalysisEquipCustomizing;
        private GridColumn colEquipLastPollDataSource;
        private GridColumn colMeasureScheme;
        private BarSubItem barGroupOperationsSubItem;
        private BarButtonItem barSetColdWaterItem;
        private BarButtonItem barCustomPropertiesItem;
        private BarButtonItem barReportCollectionItem;
        private BarButtonItem barReportTimeItem;
        private BarButtonItem barReportParametersItem;
        private BarButtonItem barPollDataModeSwitcherItem;
        private BarButtonItem barPollDataParametersItem;
        private BarButtonItem barGroupConnectTimeoutItem;
        private BarButtonItem barGroupConnectionDisconnectFlagItem;
        private BarSubItem barGroupConnectionGroupOpSubItem;
        private BarButtonItem barGroupConnectTimeoutForLoRaItem;
        private BarButtonItem barGroupConnectionCallModeModemItem;
        private BarButtonItem barGroupConnectionCallModeVoIPItem;
        private BarButtonItem barGroupConnectionCallModeSMSItem;
        private BarButtonItem barGroupConnectionCallModeNoCallItem;

        #endregion
    }
}
