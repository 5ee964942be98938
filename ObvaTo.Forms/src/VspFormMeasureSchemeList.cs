/*
 * Shows a list of measure schemes in a DevExpress grid, with a toolbar, a popup menu and a status
 * bar for reports, polling and analysis. The constructor builds the menus in code: it adds one
 * report button per report type, pairs toolbar and popup links into groups, limits the name editor
 * to the stored field size, fills the icon lookup tables and sets date formats for the grid
 * columns. Each report button carries a VspDataControlAction tag that holds MakeReportSettings.
 * MakeReports_ItemClick reads that tag back and passes it, with the rows returned by
 * GetSelectedMeasureSchemes, to VspFormCommonHelper.MakeReports. OnIsSuch tells whether this open
 * form already shows the list that another form request asks for, by comparing list ids.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
	public partial class VspFormMeasureSchemeList : VspForm, ISubscriberToCollection
	{
		/// <summary>
		/// Maps each report type to the button the constructor adds under barViewReport. Four types
		/// are added, and each button's settings are built with the flag true. The setter is
		/// private, so only this class can replace the dictionary.
		/// </summary>
		protected Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem> BarItemsViewReport {
			get;
			private set;
		} = new Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem>();
		/// <summary>
		/// Maps each report type to the button the constructor adds under barMakeReports. Only two
		/// types are added here, and their settings are built with the flag false.
		/// </summary>
		protected Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem> BarItemsMakeReports {
			get;
			private set;
		} = new Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem>();

		/// <summary>
		/// Holds a parent bar link and the links registered under it through RegBarGroupItemLink.
		/// The attributes keep the property out of the designer's property grid and out of designer
		/// serialization.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Dictionary<DevExpress.XtraBars.BarItemLink, List<DevExpress.XtraBars.BarItemLink>> BarItemLinkGroups { get; set; }

		private Dictionary<int, DataColumn> cCustomProperties = new Dictionary<int, DataColumn>();
		private Dictionary<int, Dictionary<int, DbMeasureSchemeCustomProperty>> MeasureSchemeCustomPropertiesData = new Dictionary<int, Dictionary<int, DbMeasureSchemeCustomProperty>>();
		private Dictionary<string, ArchiveTypeEnum> LastArchiveRowTimeFields = new Dictionary<string, ArchiveTypeEnum>();
		/// <summary>
		/// Maps a scheme status to an index in imageCollection. The constructor fills it, including
		/// an entry for -1 that is not a named status.
		/// </summary>
		private Dictionary<CommonStatusEnum, int> StatusIconIndexes = new Dictionary<CommonStatusEnum, int>();
		/// <summary>
		/// Maps a system type, either a single flag or a combination of flags, to an index in
		/// imageCollection. A combination only finds an icon if that exact value was added as a
		/// key.
		/// </summary>
		private Dictionary<SchemeSystemTypeEnum, int> IconIndexes = new Dictionary<SchemeSystemTypeEnum, int>();

		private CommonProperties commonProperties;
		private DsPollDataRequestTask pollDataRequestTask;
		private WrapMeasureSchemeList wrapMeasureSchemeList;

		private DataTable table;
		private DataColumn cId;
		private DataColumn cObject;
		private DataColumn cErrorIcon;
		private DataColumn cStatusIcon;
		private DataColumn cVisible;
		private DataColumn cIcon;
		private DataColumn cMeasureScheme;
		private DataColumn cNode;
		private DataColumn cState;
		private DataColumn cError;
		private DataColumn cLastHourArchiveRow;
		private DataColumn cLastDayArchiveRow;
		private DataColumn cLastMonthArchiveRow;
		private DataColumn cEquipTimeSpan;
		private DataColumn cEquipLastPollDataSource;
		private DataColumn cNote;
		private DataColumn cSchemeSystemType;
		private DataColumn cConsumer;
		private DataColumn cTimeCreate;
		private DataColumn cTimeLastEdit;
		private DataColumn cUserNameLastEdit;
		private DataColumn cCoordinates;
		private DataColumn cNotConfirm;

		private SystemPropertiesViewPollDataInfo propertiesViewSystem;
		private UserPropertiesViewPollDataInfo propertiesViewUser;

		private Dictionary<int, Dictionary<VspObjectKey, IVspObjectKeySupport>> Statistics { get; set; } = new Dictionary<int, Dictionary<VspObjectKey, IVspObjectKeySupport>>();
		private Dictionary<int, TimeSpan?> EquipTimeSpans { get; set; } = new Dictionary<int, TimeSpan?>();
		private Dictionary<int, PollDataSourceEnum> EquipPollDataSources { get; set; } = new Dictionary<int, PollDataSourceEnum>();

		private DateTime? statisticViewTimeStart, statisticViewTimeEnd;
		private bool isChanged, isFormCloseForce, isFormClosing;
		private TimeSpan? systemTimeUtcSpan;
		private bool hasAnyError;
		private bool userCancelTask;
		private EquipListTaskEnum lastTask;
		private Dictionary<int, int> percents = new Dictionary<int, int>();

		/// <summary>
		/// Any non-zero lockUpdate counts as locked, whether the value is positive or negative.
		/// </summary>
		protected bool IsLockUpdate => lockUpdate != 0;
		/// <summary>
		/// Reads the running state from dsHelper instead of keeping a separate flag.
		/// </summary>
		private bool isRunning => dsHelper.IsRunning;

		private const int OkIcon = 10;
		private const int ErrorIcon = 11;
		private int lockUpdate;
		private bool needShowEditor;
		private int editorSelectionLength;
		private int editorSelectionStart;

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
		private GridColumn colMeasureScheme;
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
		private BarButtonItem barOpenMeasureScheme;
		private BarSubItem barViewReport;
		private BarSubItem barMakeReports;
		private GridColumn colNote;
		private BarStaticItem barStatusSelection;
		private RepositoryItemImageComboBox ErrorIconComboBox;
		private RepositoryItemImageComboBox IconComboBox;
		private GridColumn colNode;
		private BarButtonItem barItbTest;
		private VspPrintHelper vspPrintHelper;
		private BarButtonItem barNewEquipList;
		private BarButtonItem barNewMeasureSchemeList;
		private BarButtonItem barFilter;
		private GridColumn colSchemeSystemType;
		private GridColumn colTimeCreate;
		private GridColumn colTimeLastEdit;
		private GridColumn colUserNameLastEdit;
		private GridColumn colCoordinates;
		private BarButtonItem barShowPollData;
		private GridColumn colLastCurrentRowTime;
		private BarButtonItem barSystemMessageStatus;
		private BarButtonItem barSystemMessage;
		private GridColumn colId;
		private BarButtonItem barAnalysisTemperatureGraph;
		private BarSubItem barService;
		private BarButtonItem barServiceDeletePresentData;
		private BarButtonItem barAnalysisTemperatureGraphs;
		private BarButtonItem barAnalysisDailyTemperatureGraphs;
		private BarButtonItem barAnalysisRegimeConsumption;
		private BarButtonItem barAnalysisRegimeConsumptions;
		private BarButtonItem barAnalysisQualityHws;
		private BarButtonItem barAnalysisQualitysHws;
		private BarSubItem barAnalysisMenu;
		private BarButtonItem barPointToMap;
		private BarButtonItem barReportFiles;
		private BarButtonItem barSystemMessageUser;
		private VspPollDataInfoEditRepositoryItem PollDataInfoEditRepositoryItem;
		private GridColumn colLastHourArchiveRow;
		private GridColumn colLastDayArchiveRow;
		private GridColumn colLastMonthArchiveRow;
		private System.Windows.Forms.Timer timerPollDataView;
		private GridColumn colEquipTimeSpan;
		private BarButtonItem barMeasureSchemeCountersItem;
		private BarButtonItem barAnalysis;
		private BarButtonItem barAnalysisSettings;
		private GridColumn colEquipLastPollDataSource;
		private GridColumn colConsumer;
		private BarSubItem barGroupOperationsSubItem;
		private BarButtonItem barMeasureSchemeSeasonsItem;
		private BarButtonItem barCustomPropertiesItem;
		private BarButtonItem barReportCalcPropertiesItem;
		private BarButtonItem barReportCollectionItem;
		private BarButtonItem barTemperatureGraphItem;
		private BarButtonItem barReportTimeItem;
		private BarButtonItem barNodeSettingsItem;
		private BarButtonItem barContractParametersItem;
		private BarButtonItem barMeasureSchemeOnOffJournalItem;
		private BarButtonItem barMeasureSchemeCAAJournalItem;

		public VspFormMeasureSchemeList()
		{
			// Must run first, because every control used below is created inside
			// InitializeComponent.
			InitializeComponent();

			// This assignment replaces whatever caption the designer gave the filter button.
			barFilter.Caption = "Показать/скрыть строку авто-фильтра";

			// The dictionary is created here because the RegBarGroupItemLink calls below need it
			// to exist first.
			BarItemLinkGroups = new Dictionary<BarItemLink, List<BarItemLink>>();

			// Creates the links of the bar items now. The First lookups below search those links,
			// and First throws InvalidOperationException when it finds no match.
			barManager.ForceLinkCreate();

			// Finds the link of barViewReport that belongs to popupMenu1 and makes it show both
			// its caption and its glyph.
			barViewReport.Links.First(it => it.LinkedObject == popupMenu1).UserPaintStyle = BarItemPaintStyle.CaptionGlyph;

			// Each button takes its caption from the report type's description and uses image 17.
			// The true flag in MakeReportSettings is the only setting that differs from the
			// make-reports buttons below.
			foreach (var i in new[] { ReportTypeEnum.ProtocolTest, ReportTypeEnum.ProtocolOther, ReportTypeEnum.LivingRepProtocol, ReportTypeEnum.Express }) {
				var barItem = new BarButtonItem(barManager, i.GetDescription(), imageIndex: 17) {
					Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(i, true)),
				};
				barItem.ItemClick += MakeReports_ItemClick;
				barViewReport.ItemLinks.Add(barItem);
				// The indexer overwrites an existing key, so a repeated report type would keep
				// only its last button.
				BarItemsViewReport[i] = barItem;
			}

			// Same caption-and-glyph setup as above, applied to the barMakeReports link inside the
			// popup menu.
			barMakeReports.Links.First(it => it.LinkedObject == popupMenu1).UserPaintStyle = BarItemPaintStyle.CaptionGlyph;

			// Only two report types are added here, each with image 18 and the flag false. Both
			// loops attach the same click handler, so the tag alone decides which report is
			// produced.
			foreach (var i in new[] { ReportTypeEnum.ProtocolTest, ReportTypeEnum.ProtocolOther }) {
				var barItem = new BarButtonItem(barManager, i.GetDescription(), imageIndex: 18) {
					Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(i, false)),
				};
				barItem.ItemClick += MakeReports_ItemClick;
				barMakeReports.ItemLinks.Add(barItem);
				BarItemsMakeReports[i] = barItem;
			}

			// Registers the make-reports link under the view-reports link on bar1. The same
			// pairing is repeated for the popup menu, and again for open and remove, always parent
			// first and then the dependent link.
			var barLinkParent = bar1.ItemLinks.First(c => c.Item == barViewReport);
			var barLink = bar1.ItemLinks.First(c => c.Item == barMakeReports);
			RegBarGroupItemLink(barLinkParent, barLink);

			barLinkParent = popupMenu1.ItemLinks.First(c => c.Item == barViewReport);
			barLink = popupMenu1.ItemLinks.First(c => c.Item == barMakeReports);
			RegBarGroupItemLink(barLinkParent, barLink);

			barLinkParent = bar1.ItemLinks.First(c => c.Item == barOpenMeasureScheme);
			barLink = bar1.ItemLinks.First(c => c.Item == barRemove);
			RegBarGroupItemLink(barLinkParent, barLink);

			barLinkParent = popupMenu1.ItemLinks.First(c => c.Item == barOpenMeasureScheme);
			barLink = popupMenu1.ItemLinks.First(c => c.Item == barRemove);
			RegBarGroupItemLink(barLinkParent, barLink);


			// The editor's MaxLength comes from the mapped size of the Name field. This stops the
			// user from typing a name longer than the stored column allows.
			this.repositoryItemName.MaxLength = VspDataHelper.XpoClasses.DbMeasureSchemeList.FindMember(nameof(DbMeasureSchemeList.Name)).MappingFieldSize;

			// Registers barManager so that it follows the form's look-and-feel settings.
			LookAndFeelComponents.Add(barManager);

			// The cast gives a status value outside the named members an entry that maps to -1.
			StatusIconIndexes[(CommonStatusEnum)(-1)] = -1;
			StatusIconIndexes[CommonStatusEnum.Confirmed] = 5;
			StatusIconIndexes[CommonStatusEnum.Processed] = 6;
			StatusIconIndexes[CommonStatusEnum.NeedProccess] = 7;
			StatusIconIndexes[CommonStatusEnum.Changed] = 8;
			StatusIconIndexes[CommonStatusEnum.Ready] = 9;

			// Later lines assign some of these keys again, and the last assignment wins. For
			// example, ColdWater | InputCircuit is set to 20 here and then to 56 further down, so
			// the lookup returns 56. The same happens to the OpenWater and HotWater combinations,
			// which end at 55 and 58.
			IconIndexes[SchemeSystemTypeEnum.OpenWater] = 19;
			IconIndexes[SchemeSystemTypeEnum.ColdWater] = 20;
			IconIndexes[SchemeSystemTypeEnum.HotWater] = 21;
			IconIndexes[SchemeSystemTypeEnum.OpenWater | SchemeSystemTypeEnum.InputCircuit] = 19;
			IconIndexes[SchemeSystemTypeEnum.ColdWater | SchemeSystemTypeEnum.InputCircuit] = 20;
			IconIndexes[SchemeSystemTypeEnum.HotWater | SchemeSystemTypeEnum.InputCircuit] = 21;

			IconIndexes[SchemeSystemTypeEnum.ColdHotWater] = 22;
			IconIndexes[SchemeSystemTypeEnum.WaterDisposal] = 23;
			IconIndexes[SchemeSystemTypeEnum.WaterIntake] = 24;
			IconIndexes[SchemeSystemTypeEnum.WaterEmergency] = 25;
			IconIndexes[SchemeSystemTypeEnum.ColdWater | SchemeSystemTypeEnum.WaterEmergency] = 26;

			IconIndexes[SchemeSystemTypeEnum.WaterElevatorClosed] = 49;
			IconIndexes[SchemeSystemTypeEnum.InputCircuit] = 50;
			IconIndexes[SchemeSystemTypeEnum.WaterFountainMixed] = 51;
			IconIndexes[SchemeSystemTypeEnum.WaterRecirculationMixed] = 52;
			IconIndexes[SchemeSystemTypeEnum.WaterSprayMixed] = 53;
			IconIndexes[SchemeSystemTypeEnum.ColdHotWater | SchemeSystemTypeEnum.OpenWater | SchemeSystemTypeEnum.InputCircuit] = 54;
			IconIndexes[SchemeSystemTypeEnum.OpenWater | SchemeSystemTypeEnum.InputCircuit] = 55;
			IconIndexes[SchemeSystemTypeEnum.ColdWater | SchemeSystemTypeEnum.InputCircuit] = 56;
			IconIndexes[SchemeSystemTypeEnum.WaterFountainMixed | SchemeSystemTypeEnum.InputCircuit] = 57;
			IconIndexes[SchemeSystemTypeEnum.HotWater | SchemeSystemTypeEnum.InputCircuit] = 58;
			IconIndexes[SchemeSystemTypeEnum.ColdHotWater | SchemeSystemTypeEnum.ColdWater | SchemeSystemTypeEnum.InputCircuit] = 59;
			IconIndexes[SchemeSystemTypeEnum.ColdHotWater | SchemeSystemTypeEnum.HotWater | SchemeSystemTypeEnum.InputCircuit] = 60;
			IconIndexes[SchemeSystemTypeEnum.ColdHotWater | SchemeSystemTypeEnum.HotWater] = 61;

			// Each last-archive-row column takes its format string from its own archive span,
			// asked for at day accuracy.
			colLastHourArchiveRow.DisplayFormat.FormatType = FormatType.DateTime;
			colLastHourArchiveRow.DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Day);

			colLastDayArchiveRow.DisplayFormat.FormatType = FormatType.DateTime;
			colLastDayArchiveRow.DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Day);

			colLastMonthArchiveRow.DisplayFormat.FormatType = FormatType.DateTime;
			colLastMonthArchiveRow.DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Day);

			// Creation and last-edit times use a fixed format of day.month.year with 24-hour
			// hours, minutes and seconds.
			foreach (var i in new[] { colTimeCreate, colTimeLastEdit }) {
				i.DisplayFormat.FormatType = FormatType.DateTime;
				i.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
			}


			// Called after bar1 and barName have been set up, and passes both to the print helper.
			vspPrintHelper.CreateMenu(bar1, barName);
		}

		private void MakeReports_ItemClick(object sender, ItemClickEventArgs e) {
			// A click whose tag is not a VspDataControlAction holding MakeReportSettings does
			// nothing.
			if (e.Item.Tag is VspDataControlAction vspCommand && vspCommand.UserObject is MakeReportSettings reportSettings) {
				VspFormCommonHelper.MakeReports(new VspSelectedData(GetSelectedMeasureSchemes()), reportSettings);
			}
		}




		/// <summary>
		/// Returns true only when the request is not New, this form already has a loaded list
		/// object, and the first DbMeasureSchemeList among the requested objects has the same Id.
		/// For example, if this form shows list 7, a request carrying list 7 returns true, but a
		/// New request returns false even for the same list.
		/// </summary>
		protected override bool OnIsSuch(VspFormParams otherFormParams) {
			if (otherFormParams.ReasonType == VspFormReasonTypeEnum.New) {
				return false;
			}

			if (wrapMeasureSchemeList.Object == null) {
				return false;
			}

			try {
				// If the request holds no DbMeasureSchemeList, FirstOrDefault returns null. The
				// comparison is then null against an Id, which gives false.
				return otherFormParams.Objects.OfType<DbMeasureSchemeList>().FirstOrDefault()?.Id == wrapMeasureSchemeList.Object.Id;
			} catch {
				return false;
			}
		}
	}
}
