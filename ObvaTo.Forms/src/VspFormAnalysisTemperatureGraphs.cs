/*
 * Lists a set of metering points in a grid and, on refresh, reads each point's hourly archive for
 * the chosen period, averages the supply and return temperatures, and scores them against the
 * assigned temperature schedule. When a global flag is set, it also averages masses, checks
 * contract powers, repeats the work for an earlier period of the same length, and ranks the
 * points. OnLoadData takes the point ids from the form parameters. RunWorker copies those ids and
 * the toolbar dates into WorkerSettings for worker_Work, which runs on a VspThread with its own
 * session bag. worker_Work fills a WorkerResult keyed by point id, marking each point done or
 * failed, and reports its Percent as progress. worker_Complete then binds the rows as a new
 * BindingList, and until that happens the selection, filter, colouring and custom property
 * handlers all see a null DataSource and do nothing.
 */
using DevExpress.Data.Filtering;
using DevExpress.Utils.Menu;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Form that lists the chosen metering points and, on refresh, averages their hourly archive
	/// temperatures over a period and compares them with the assigned temperature schedule. Rows
	/// are built on a background worker and only bound to the grid when the worker completes.
	/// </summary>
	public class VspFormAnalysisTemperatureGraphs : VspDataForm
	{
		/// <summary>
		/// Result handed from the worker thread to worker_Complete. It holds one row per metering
		/// point id, plus a message when the whole run failed.
		/// </summary>
		public class WorkerResult
		{
			/// <summary>
			/// Set only by the two catch blocks in worker_Work. While it is null or whitespace,
			/// worker_Complete shows its default status text instead.
			/// </summary>
			public string Error { get; set; }

			/// <summary>
			/// Filled by indexer assignment in worker_Work, so a repeated id keeps only the last
			/// row built for it. worker_Complete binds Rows.Values as the grid list.
			/// </summary>
			public Dictionary<int, TemperatureGraphAnalysisRowByMeasureScheme> Rows { get; private set; } = new Dictionary<int, TemperatureGraphAnalysisRowByMeasureScheme>();

			/// <summary>
			/// Share of rows that have a final status, by integer division. For example, 3 done out
			/// of 8 gives 37, and an empty set gives 0 instead of dividing by zero.
			/// </summary>
			public int Percent => ((Rows.Count == 0) ? 0 : (100 * Rows.Values.Count((TemperatureGraphAnalysisRowByMeasureScheme it) => it.IsDone) / Rows.Count));

			/// <summary>
			/// Marking a row as failed also counts it as done, so Percent can reach 100 even when
			/// points are skipped.
			/// </summary>
			private void SetError(TemperatureGraphAnalysisRowByMeasureScheme row, string error)
			{
				// The message goes into the Status column, so it is visible in the grid next to
				// the point's name.
				row.Status = error;
				row.IsDone = true;
			}

			/// <summary>
			/// The row must already exist in Rows. Rows are created for every loaded point before
			/// any analysis step calls this.
			/// </summary>
			public void SetError(DbMeasureScheme measureSchemes, string error)
			{
				// Indexing Rows throws KeyNotFoundException for a point that was never added, so
				// callers must pass only points loaded at the start of the run.
				SetError(Rows[measureSchemes.Id], error);
			}

			public void SetError(IEnumerable<DbMeasureScheme> measureSchemes, string error)
			{
				// Used for a whole scheme group or for the remaining points of a group, so each of
				// them gets the same message and counts as done.
				foreach (DbMeasureScheme measureScheme in measureSchemes)
				{
					SetError(measureScheme, error);
				}
			}
		}

		/// <summary>
		/// Settings for one worker run. With SkipAnalysis set, only the descriptive rows are built
		/// and no archive data is read.
		/// </summary>
		public class WorkerSettings : AnalysisTemperatureGraphSettingsBase
		{
			public bool SkipAnalysis { get; set; }

			/// <summary>
			/// Not picked by the user. RunWorker derives it from the other three times, so the
			/// earlier period has the same length as the current one.
			/// </summary>
			public DateTime TimeEndPrev { get; set; }
		}

		/// <summary>
		/// Upper bound on the number of metering point ids put into one archive query's IN list.
		/// </summary>
		private const int MaxCountMeasureSchemeForRequest = 50;

		/// <summary>
		/// Created in the constructor by AddFilterBarItem rather than in InitializeComponent. It
		/// toggles the row filter on the T1Event property.
		/// </summary>
		private DevExpress.XtraBars.BarCheckItem barItemT1Event;

		/// <summary>
		/// Same as barItemT1Event, but for the T2Event property. The constructor makes its link
		/// follow the T1 toggle in one group.
		/// </summary>
		private DevExpress.XtraBars.BarCheckItem barItemT2Event;

		/// <summary>
		/// A single check editor, created once in the constructor. It is shared by every nullable
		/// bool column and by every bool custom property column.
		/// </summary>
		private RepositoryItem boolEdit;

		/// <summary>
		/// Built in code by CreateDailyButtonItem. UpdateEnabledBarItems sets its visibility, like
		/// the designer items.
		/// </summary>
		private DevExpress.XtraBars.BarButtonItem barItemDaily;

		/// <summary>
		/// The working set of point ids. OnLoadData sets it, a drop onto the grid adds to it, and
		/// Remove takes ids out of it. Each run and the Daily button read it.
		/// </summary>
		private HashSet<int> MeasureSchemeIds;

		/// <summary>
		/// Null before the first run completes and again from the start of each run until it
		/// completes. Every grid handler checks it before indexing into it.
		/// </summary>
		public BindingList<TemperatureGraphAnalysisRowByMeasureScheme> DataSource;

		private IContainer components;

		private BarDockControl barDockControlTop;

		private BarManager barManager;

		private Bar bar1;

		private DevExpress.XtraBars.BarButtonItem barItemRefrech;

		private BarEditItem barItemTimeStart;

		private BarEditItem barItemTimeEnd;

		private BarEditItem barItemTypeVisualization;

		private RepositoryItemImageComboBox repTypeVisualization;

		private Bar bar3;

		private BarStaticItem barItemStatus;

		private BarAndDockingController barAndDockingController1;

		private BarDockControl barDockControl1;

		private BarDockControl barDockControlBottom;

		private BarDockControl barDockControlLeft;

		private BarDockControl barDockControlRight;

		private DevExpress.Utils.ImageCollection imageCollection1;

		private VspGridControl gridControl;

		private GridView gridView;

		/// <summary>
		/// worker_Work, worker_ProgressChanged and worker_Complete are wired to it in
		/// InitializeComponent. Its IsWork flag gates RunWorker and drives UpdateWorkerStatus.
		/// </summary>
		private VspThread worker;

		private BarEditItem barItemProgress;

		private RepositoryItemProgressBar repositoryItemProgressBar1;

		private DevExpress.XtraBars.BarButtonItem barItemCancel;

		private RepositoryItemTextEdit repositoryItemTextEdit1;

		private BarEditItem barItemMarqueeProgress;

		/// <summary>
		/// This is the marquee progress editor shown by barItemMarqueeProgress while no percent is
		/// known.
		/// </summary>
		private RepositoryItemMarqueeProgressBar repTimeStartPrev;

		private DevExpress.XtraBars.BarButtonItem barItemNewMeasureSchemeList;

		private DevExpress.XtraBars.BarButtonItem barItemNewEquipList;

		private PopupMenu popupMenu1;

		private DevExpress.XtraBars.BarButtonItem barItemOpen;

		private DevExpress.XtraBars.BarButtonItem barItemRemove;

		private DevExpress.XtraBars.BarButtonItem barItemFilter;

		private BarStaticItem barItemStatusSelection;

		private VspPrintHelper vspPrintHelper;

		private RepositoryItemImageComboBox repositoryItemImageComboBox1;

		private VspDateEditRepositoryItem repTimeStart;

		private VspDateEditRepositoryItem repTimeEnd;

		/// <summary>
		/// Start date of the earlier period. The constructor hides it unless the global flag is
		/// set, but RunWorker, the Daily button and Open still read its value.
		/// </summary>
		private BarEditItem barDatePrev;

		private RepositoryItemDateEdit repositoryItemDateEdit1;

		/// <summary>
		/// Maps each custom property column's field name to its property.
		/// CreateCustomPropertyColumns rebuilds it on load and on every refresh.
		/// </summary>
		private Dictionary<string, DbCustomProperty> customPropertyColumns = new Dictionary<string, DbCustomProperty>();

		/// <summary>
		/// Holds the event toggles made by AddFilterBarItem. gridView_CustomRowFilter reads their
		/// Checked state and the property stored in each Tag.
		/// </summary>
		private List<DevExpress.XtraBars.BarCheckItem> filterBarItems = new List<DevExpress.XtraBars.BarCheckItem>();

		/// <summary>
		/// Column order here sets the default grid layout. Saved column settings are applied
		/// afterwards by RestoreSettingColumn.
		/// </summary>
		public VspFormAnalysisTemperatureGraphs()
		{
			// Must run first, because every bar, grid and worker field used below is created
			// there.
			InitializeComponent();
			// Created before any column is added, because the bool loop below and AddUnboundColumn
			// both assign it.
			boolEdit = CreateBoolEditorInstance();
			barItemFilter.Caption = "Показать/скрыть строку авто-фильтра";
			// The default period is the last month. For example, opening the form on 15 March
			// gives a start of 15 February 00:00 and an end of 15 March, which RunWorker later
			// extends to 23:59:59.
			barItemTimeStart.EditValue = DateTime.Now.AddMonths(-1).Date;
			barItemTimeEnd.EditValue = DateTime.Now.Date;
			// The earlier period starts two months back by default, so with the default dates it
			// runs up to the current start day.
			barDatePrev.EditValue = DateTime.Now.AddMonths(-2).Date;
			// Each of the three date editors gets the archive limits and a day-level display
			// format.
			VspFormCommonHelper.SetArchiveTimeStampLimits(repositoryItemDateEdit1);
			VspFormCommonHelper.SetDateTimeFormat(repositoryItemDateEdit1, DateTimeAccuracyLevelEnum.Day);
			VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeStart);
			VspFormCommonHelper.SetDateTimeFormat(repTimeStart, DateTimeAccuracyLevelEnum.Day);
			VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeEnd);
			VspFormCommonHelper.SetDateTimeFormat(repTimeEnd, DateTimeAccuracyLevelEnum.Day);
			// The point name column is pinned to the left, so it stays visible while the many
			// numeric columns scroll.
			AddColumn(TemperatureGraphAnalysisRowByMeasureScheme.MeasureSchemeProperty, 370).Fixed = FixedStyle.Left;
			AddColumn(TemperatureGraphAnalysisRowByMeasureScheme.BalanceGroupsProperty, 300);
			AddColumn(TemperatureGraphAnalysisRowByMeasureScheme.NodeProperty, 300);
			AddColumn(TemperatureGraphAnalysisRowByMeasureScheme.SchemeProperty, 300);
			AddColumn(TemperatureGraphAnalysisRowByMeasureScheme.OnOffRecordsProperty, 100);
			AddColumn(TemperatureGraphAnalysisRowByMeasureScheme.TemperatureGraphProperty, 130);
			AddColumn(TemperatureGraphAnalysisRowByMeasureScheme.TemperatureOusideProperty, 130);
			AddColumn(TemperatureGraphAnalysisRowByMeasureScheme.StatusProperty, 130);
			// Field names are the property names, so these columns bind to the same-named members
			// of the bound rows.
			AddColumn(TemperatureGraphAnalysisRow.TnvProperty, 70);
			AddColumn(TemperatureGraphAnalysisRow.T1Property, 70);
			AddColumn(TemperatureGraphAnalysisRow.T1grProperty, 70);
			AddColumn(TemperatureGraphAnalysisRow.Dt1Property, 70);
			AddColumn(TemperatureGraphAnalysisRow.Dt1PerProperty, 70);
			AddColumn(TemperatureGraphAnalysisRow.T1EventProperty, 90);
			AddColumn(TemperatureGraphAnalysisRow.T2Property, 70);
			AddColumn(TemperatureGraphAnalysisRow.T2grProperty, 70);
			AddColumn(TemperatureGraphAnalysisRow.Dt2Property, 70);
			AddColumn(TemperatureGraphAnalysisRow.Dt2PerProperty, 70);
			AddColumn(TemperatureGraphAnalysisRow.T2EventProperty, 90);
			// Mass, contract, rating and earlier-period columns exist only when this global flag
			// is set. Without it the earlier-period date picker is hidden too.
			if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
			{
				AddColumn(TemperatureGraphAnalysisRow.M1Property, 70);
				AddColumn(TemperatureGraphAnalysisRow.M2Property, 70);
				AddColumn(TemperatureGraphAnalysisRow.M1contractProperty, 70);
				AddColumn(TemperatureGraphAnalysisRow.M2contractProperty, 70);
				AddColumn(TemperatureGraphAnalysisRow.ratingT1Property, 70);
				AddColumn(TemperatureGraphAnalysisRow.ratingT2Property, 70);
				AddColumn(TemperatureGraphAnalysisRow.TnvPropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.T1PropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.T2PropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.T1grPropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.T2grPropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.M1PropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.M2PropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.Dt1PerPropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.Dt2PerPropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.ratingT1PropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.ratingT2PropertyPrev, 70);
				AddColumn(TemperatureGraphAnalysisRow.deltaRatingT1Property, 70);
				AddColumn(TemperatureGraphAnalysisRow.deltaRatingT2Property, 70);
				AddColumn(TemperatureGraphAnalysisRow.ConsumerProperty, 70);
			}
			else
			{
				barDatePrev.Visibility = BarItemVisibility.Never;
			}
			// This runs after all fixed columns exist, so saved visibility and order can find
			// them. Custom property columns are added later in OnLoadData, and this call does not
			// restore them.
			RestoreSettingColumn();
			// Every nullable bool column gets the shared check editor. This runs after the columns
			// are added, because it reads each column's Tag.
			foreach (GridColumn column in gridView.Columns)
			{
				if (column.Tag is PropertyInfo prop && prop.PropertyType == typeof(bool?))
				{
					column.ColumnEdit = boolEdit;
				}
			}
			// The bar manager must be initialised before links are looked up in bar1 and
			// popupMenu1 below, because First throws if a link is absent.
			barManager.ForceInitialize();
			// Each toggle is appended to bar1 after the links that InitializeComponent placed
			// there.
			barItemT1Event = AddFilterBarItem(TemperatureGraphAnalysisRow.T1EventProperty);
			barItemT2Event = AddFilterBarItem(TemperatureGraphAnalysisRow.T2EventProperty);
			// Must come after ForceInitialize, because it inserts into popupMenu1 by position.
			CreateDailyButtonItem();
			// Each registered group pairs a head link with its followers, so UpdateEnabledBarItems
			// can move the separator when the head is hidden.
			BarItemLink linkGroup = popupMenu1.ItemLinks.First((BarItemLink c) => c.Item == barItemNewMeasureSchemeList);
			RegBarGroupItemLink(linkGroup, popupMenu1.ItemLinks.First((BarItemLink c) => c.Item == barItemNewEquipList));
			linkGroup = bar1.ItemLinks.First((BarItemLink c) => c.Item == barItemOpen);
			RegBarGroupItemLink(linkGroup, bar1.ItemLinks.First((BarItemLink c) => c.Item == barItemRemove));
			linkGroup = popupMenu1.ItemLinks.First((BarItemLink c) => c.Item == barItemOpen);
			RegBarGroupItemLink(linkGroup, popupMenu1.ItemLinks.First((BarItemLink c) => c.Item == barItemRemove));
			linkGroup = bar1.ItemLinks.First((BarItemLink c) => c.Item == barItemT1Event);
			linkGroup.BeginGroup = true;
			RegBarGroupItemLink(linkGroup, bar1.ItemLinks.First((BarItemLink c) => c.Item == barItemT2Event));
			// Hands bar1 and the T1 toggle to the print helper, which builds its print and export
			// menu from them.
			vspPrintHelper.CreateMenu(bar1, barItemT1Event);
		}

		/// <summary>
		/// Builds the Daily button in code and links it into both bar1 and the row popup menu. In
		/// both places its link starts a new group.
		/// </summary>
		private void CreateDailyButtonItem()
		{
			barItemDaily = new DevExpress.XtraBars.BarButtonItem(barManager, "Посуточно");
			barItemDaily.ItemClick += BarItemDaily_ItemClick;
			// Added at the end of bar1, after the two filter toggles.
			BarItemLink barLink = bar1.ItemLinks.Add(barItemDaily);
			// Inserts at position 3 of the popup menu. The menu built in InitializeComponent must
			// have at least three links already.
			BarItemLink popupLink = popupMenu1.ItemLinks.Insert(3, barItemDaily);
			barLink.BeginGroup = true;
			popupLink.BeginGroup = true;
		}

		/// <summary>
		/// Opens the daily view for the points selected in the grid when more than one is selected,
		/// and otherwise for every point in the form. It does nothing when none of them allows
		/// temperature schedules.
		/// </summary>
		private void BarItemDaily_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Throws when the user lacks the view right, so nothing below runs.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphView);
			List<DbMeasureScheme> selectedMeasureSchemes = GetSelectedMeasureSchemes();
			List<DbMeasureScheme> measureSchemes = null;
			// A single selected row does not narrow the set; only a multiple selection does.
			measureSchemes = ((selectedMeasureSchemes != null && selectedMeasureSchemes.Count > 1) ? selectedMeasureSchemes : Session.GetObjectsByKeys<DbMeasureScheme>((ICollection)MeasureSchemeIds.ToArray()).ToList());
			if (measureSchemes == null || !measureSchemes.Any())
			{
				return;
			}
			// VspSelectedData supplies both the expanded id list and the check for whether any
			// point allows schedules.
			VspSelectedData selData = new VspSelectedData(measureSchemes);
			if (!selData.HasAnyMeasureSchemeWithAllowTemperatureGraph)
			{
				return;
			}
			// The dates are passed as picked, without the end-of-day extension that RunWorker
			// applies.
			AnalysisTemperatureGraphSettingsBase analysisTemperatureGraphSettingsBase = new AnalysisTemperatureGraphSettingsBase
			{
				MeasureSchemeIds = selData.TotalMeasureSchemeIds.ToList(),
				TimeStart = (DateTime)barItemTimeStart.EditValue,
				TimeEnd = (DateTime)barItemTimeEnd.EditValue,
				TimeStartPrev = (DateTime)barDatePrev.EditValue
			};
			// Opened as an MDI child of this form's parent, with the settings object as its only
			// parameter.
			VspFormManager.OpenForm<VspFormAnalysisDailyTemperatureGraphs>(base.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, analysisTemperatureGraphSettingsBase);
		}

		/// <summary>
		/// Creates a check item for a nullable bool row property. The property is kept in Tag, so
		/// the row filter can read it from each row by reflection.
		/// </summary>
		private DevExpress.XtraBars.BarCheckItem AddFilterBarItem(PropertyInfo property)
		{
			DevExpress.XtraBars.BarCheckItem barCheckItem = new DevExpress.XtraBars.BarCheckItem(barManager);
			barCheckItem.Tag = property;
			// The caption comes from the property's description, the same source AddColumn uses
			// for column captions.
			barCheckItem.Caption = property.GetDescription();
			barCheckItem.CheckedChanged += new ItemClickEventHandler(CheckItim_CheckedChanged);
			bar1.ItemLinks.Add(barCheckItem);
			filterBarItems.Add(barCheckItem);
			return barCheckItem;
		}

		/// <summary>
		/// The custom row filter reads the toggle states, so the grid data source must be refreshed
		/// for a change to take effect.
		/// </summary>
		private void CheckItim_CheckedChanged(object sender, ItemClickEventArgs e)
		{
			// RefreshDataSource makes the grid run gridView_CustomRowFilter again for every row.
			gridControl.RefreshDataSource();
			// Visible row counts change with the filter, so the status text is recomputed.
			UpdateStatusCounts();
		}

		/// <summary>
		/// Removes both the grid columns and their registry entries. This lets
		/// CreateCustomPropertyColumns rebuild them without duplicates.
		/// </summary>
		protected void RemoveCustomPropertyColumns()
		{
			// The keys are copied to an array first, because the dictionary is modified inside the
			// loop.
			string[] columnNames = customPropertyColumns.Keys.ToArray();
			foreach (string columnName in columnNames)
			{
				// A column the user or layout code already removed is simply skipped, and its
				// registry entry is still dropped.
				GridColumn gridColumn = (from c in gridView.Columns
					where c.FieldName == columnName
					select c).FirstOrDefault();
				if (gridColumn != null)
				{
					gridView.Columns.Remove(gridColumn);
				}
				customPropertyColumns.Remove(columnName);
			}
		}

		/// <summary>
		/// Field names of custom property columns are "cp_" plus the property code.
		/// LoadCustomPropertyValues uses the same names as dictionary keys, so the two must stay in
		/// step.
		/// </summary>
		protected string GetCustomPropertyFieldName(DbCustomProperty dbCustomProperty)
		{
			// For example, a property with code "Area" gives the field name "cp_Area".
			return "cp_" + dbCustomProperty.Code;
		}

		/// <summary>
		/// Reads every custom property from the form's Session and adds one unbound column for each
		/// one that qualifies. Because it first removes the old columns, OnLoadData and Refresh
		/// always show the current definitions.
		/// </summary>
		protected void CreateCustomPropertyColumns()
		{
			RemoveCustomPropertyColumns();
			DbCustomProperty[] customProperties = Session.Query<DbCustomProperty>().ToArray();
			foreach (DbCustomProperty customProperty in customProperties)
			{
				// ObjectTypes and DisplayIn are stored as integers and tested here as flag sets.
				CustomPropertyObjectTypeEnum customPropertyObjectTypeEnum = (CustomPropertyObjectTypeEnum)customProperty.ObjectTypes;
				CustomPropertyDisplayInEnum customPropertyDisplayInEnum = (CustomPropertyDisplayInEnum)customProperty.DisplayIn;
				// Only properties flagged both for resources and for temperature schedule analysis
				// get a column.
				if ((customPropertyObjectTypeEnum & CustomPropertyObjectTypeEnum.Resource) == CustomPropertyObjectTypeEnum.Resource && (customPropertyDisplayInEnum & CustomPropertyDisplayInEnum.TemperatureGraphAnanlysis) == CustomPropertyDisplayInEnum.TemperatureGraphAnanlysis)
				{
					string name = GetCustomPropertyFieldName(customProperty);
					// When the helper returns bool, AddUnboundColumn gives the column the shared
					// check editor.
					Type type = CustomPropertyHelper.GetType(customProperty);
					// The Tag is null, so gridView_RowCellStyle skips these columns. Their cell
					// values come from gridView_CustomUnboundColumnData.
					AddUnboundColumn(name, customProperty.Name, null, type, 70);
					// Two properties with the same code would produce the same key, and Add throws
					// on a duplicate.
					customPropertyColumns.Add(name, customProperty);
				}
			}
		}

		/// <summary>
		/// The last VspSelectedData among the form parameters supplies the point ids. Opening the
		/// form without one throws.
		/// </summary>
		protected override void OnLoadData()
		{
			// Throws at load time when the user lacks the view right, before any session is
			// created.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphView);
			// This session serves the UI thread, for column definitions and selected-point
			// lookups. worker_Work opens its own session bag instead.
			Session = VspClient.Default.CreateUnitOfWork(true);
			// Custom property columns are built before any data arrives, so the first run can fill
			// them.
			CreateCustomPropertyColumns();
			foreach (object obj in Params.Objects)
			{
				if (obj is VspSelectedData selData)
				{
					MeasureSchemeIds = selData.TotalMeasureSchemeIds;
				}
			}
			if (MeasureSchemeIds == null)
			{
				throw new ArgumentNullException("MeasureSchemes");
			}
			// Applies the current rights once, then subscribes, so a later loss of the view right
			// closes the form.
			OnUserRightsChanged();
			SubscribeToUserRightsChanged();
		}

		protected override void OnUserRightsChanged()
		{
			if (VspClient.Default.UserRights.Deny(UserRightEnum.TemperatureGraphView))
			{
				// Closing raises FormClosed, which aborts any running worker.
				Close();
			}
		}

		/// <summary>
		/// Ignored while a run is in progress. Otherwise the grid is cleared first, so stale rows
		/// are not shown during the run.
		/// </summary>
		private void RunWorker(bool skipAnalysis = false)
		{
			// A second click while a run is in progress does nothing. It neither queues another
			// run nor changes the current one.
			if (!worker.IsWork)
			{
				// DataSource becomes null together with the grid, so handlers that index rows stop
				// until worker_Complete binds new ones.
				gridControl.DataSource = null;
				DataSource = null;
				UpdateStatusCounts();
				WorkerSettings workerSettings = new WorkerSettings
				{
					MeasureSchemeIds = MeasureSchemeIds.ToList(),
					SkipAnalysis = skipAnalysis,
					TimeStart = ((DateTime)barItemTimeStart.EditValue).Date,
					TimeEnd = ((DateTime)barItemTimeEnd.EditValue).Date.AddDays(1.0).AddSeconds(-1.0),
					TimeStartPrev = ((DateTime)barDatePrev.EditValue).Date
				};
				// The earlier period has the same length as the current one and starts at the
				// chosen earlier date. For example, a current period of Jan 1 00:00 to Jan 31
				// 23:59:59 with an earlier start of Dec 1 gives Dec 1 00:00 to Dec 31 23:59:59.
				workerSettings.TimeEndPrev = workerSettings.TimeStartPrev.Add(workerSettings.TimeEnd - workerSettings.TimeStart);
				// The settings object becomes e.Argument in worker_Work.
				worker.Run(workerSettings);
			}
		}

		/// <summary>
		/// Returns an entry, possibly empty, for every requested id. Values that point to an
		/// unknown custom property are dropped.
		/// </summary>
		private Dictionary<int, Dictionary<string, object>> LoadCustomPropertyValues(Session session, int[] measureSchemeIds)
		{
			// Uses the session passed in, so the worker can call it with its own session bag.
			Dictionary<int, Dictionary<string, object>> result = new Dictionary<int, Dictionary<string, object>>();
			// All custom properties are loaded and keyed by id, so values can be mapped to field
			// names without another query.
			Dictionary<int, DbCustomProperty> customProperties = session.Query<DbCustomProperty>().ToDictionary((DbCustomProperty e) => e.Id, (DbCustomProperty e) => e);
			// The id filter runs in the database query. The grouping below runs in memory after
			// ToArray.
			IQueryable<DbMeasureSchemeCustomProperty> queryable = from e in session.Query<DbMeasureSchemeCustomProperty>()
				where measureSchemeIds.Contains(e.MeasureSchemeId.Id)
				select e;
			// Only the point id, property id and raw value are projected, to keep the loaded rows
			// small.
			var valuesByMeasureScheme = (from e in queryable
					select new
					{
						MeasureSchemeId = e.MeasureSchemeId.Id,
						CustomPropertyId = e.CustomPropertyId.Id,
						e.Value
					}).ToArray()
				.GroupBy(e => e.MeasureSchemeId)
				.ToDictionary(g => g.Key, g => g.ToArray());
			// A repeated id in the input simply rebuilds the same entry.
			foreach (int measureSchemeId in measureSchemeIds)
			{
				// The entry is created before the lookup, so points with no stored values still
				// get an empty dictionary.
				Dictionary<string, object> values = (result[measureSchemeId] = new Dictionary<string, object>());
				if (!valuesByMeasureScheme.TryGetValue(measureSchemeId, out var propertyValues))
				{
					continue;
				}
				foreach (var cp in propertyValues)
				{
					if (customProperties.TryGetValue(cp.CustomPropertyId, out DbCustomProperty value))
					{
						string customPropertyFieldName = GetCustomPropertyFieldName(value);
						// Values are converted by the property's data type. If a point has two
						// stored values for one property, the later one wins.
						values[customPropertyFieldName] = CustomPropertyHelper.ConvertToValue(cp.Value, value.DataType);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Runs on the worker thread with its own session bag, which is disposed in finally. The
		/// result is assigned in finally as well, so rows built before a failure or cancel still
		/// reach the grid.
		/// </summary>
		private void worker_Work(object sender, VspThreadWorkEventArgs e)
		{
			// The run starts with no percent. The first numeric report comes after the device
			// checks below.
			worker.SetProgress(null);
			VspDataSessionBase sessionBag = null;
			WorkerResult workerResult = new WorkerResult();
			try
			{
				sessionBag = VspClient.Default.CreateSessionBag(false);
				WorkerSettings args = (WorkerSettings)e.Argument;
				// Ids that no longer match a stored point are absent from this list, so no row is
				// built for them.
				List<DbMeasureScheme> measureSchemes = sessionBag.SessionSpDef.GetObjectsByKeys<DbMeasureScheme>(args.MeasureSchemeIds).ToList();
				// Loaded before the rows are built, so each row can take its dictionary directly.
				Dictionary<int, Dictionary<string, object>> customPropertyValues = LoadCustomPropertyValues(sessionBag.SessionSpDef, args.MeasureSchemeIds.ToArray());
				// Every balance group is read, because the inverted map below needs each group's
				// full membership.
				DbBalanceGroup[] balanceGroups = sessionBag.SessionSpDef.Query<DbBalanceGroup>().ToArray();
				Dictionary<int, HashSet<DbBalanceGroup>> balanceGroupsByMeasureScheme = new Dictionary<int, HashSet<DbBalanceGroup>>();
				// Inverts the group-to-points map into a point-to-groups map, so each row can list
				// every balance group that contains it.
				foreach (DbBalanceGroup balanceGroup in balanceGroups)
				{
					foreach (int measureSchemeId in StatusInfo.Default.GetMeasureSchemesByBalanceGroup(balanceGroup.Id, true, BalanceSubGroupEnum.All))
					{
						if (!balanceGroupsByMeasureScheme.TryGetValue(measureSchemeId, out HashSet<DbBalanceGroup> groups))
						{
							balanceGroupsByMeasureScheme[measureSchemeId] = (groups = new HashSet<DbBalanceGroup>());
						}
						groups.Add(balanceGroup);
					}
				}
				foreach (DbMeasureScheme item in measureSchemes)
				{
					// One row is built for every loaded point, even ones that will later fail, so
					// the grid always lists the whole set.
					TemperatureGraphAnalysisRowByMeasureScheme row = new TemperatureGraphAnalysisRowByMeasureScheme
					{
						MeasureSchemeId = item.Id,
						MeasureScheme = item.FullName
					};
					if (balanceGroupsByMeasureScheme.TryGetValue(item.Id, out HashSet<DbBalanceGroup> groups))
					{
						// For example, a point in two groups shows "North, Boiler 3", in the set's
						// enumeration order.
						row.BalanceGroups = string.Join(", ", groups.Select((DbBalanceGroup it) => it.Name));
					}
					else
					{
						row.BalanceGroups = string.Empty;
					}
					// NodeId and SchemeId are read without a null check. If either is null, the
					// exception reaches the generic catch, and the whole run ends with the general
					// error text.
					row.Node = item.NodeId.FullName;
					row.Scheme = item.SchemeId.Name;
					// A point with no schedule or outdoor reference gets an empty cell instead of
					// an exception.
					row.TemperatureGraph = item.TemperatureGraphId?.Name;
					row.TemperatureOuside = item.TemperatureOutsideId?.Name;
					if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
					{
						row.Consumer = item.NodeId.ConsumerId?.Name;
					}
					// Gets an empty collection first. When the period is reversed, the on/off
					// records are not queried and this empty value stays.
					row.OnOffRecords = new MeasureSchemeOnOffRecordCollection(null);
					if (args.TimeStart <= args.TimeEnd)
					{
						// All on/off records of the point are loaded, then filtered in memory with
						// OverlapsWith against the current period.
						DbMeasureSchemeOnOffRecord[] onOffRecords = (from it in (from r in sessionBag.SessionSpDef.Query<DbMeasureSchemeOnOffRecord>()
								where r.MeasureSchemeId == item
								select r).ToArray()
							where it.OverlapsWith(args.TimeStart, args.TimeEnd)
							select it).ToArray();
						row.OnOffRecords = new MeasureSchemeOnOffRecordCollection(onOffRecords, true);
					}
					// LoadCustomPropertyValues creates an entry for every requested id, so this
					// lookup finds one for each loaded point.
					if (customPropertyValues.TryGetValue(item.Id, out Dictionary<string, object> values))
					{
						row.CustomPropertyValues = values;
					}
					// From this point on, every loaded point has a row that SetError can find.
					workerResult.Rows[item.Id] = row;
				}
				// The first load after the form is shown stops here. Rows then carry only names,
				// groups and on/off records, with no status.
				if (args.SkipAnalysis)
				{
					return;
				}
				// The reversed-period check comes after the descriptive rows are built, so those
				// rows are still returned together with the error text.
				if (args.TimeStart > args.TimeEnd)
				{
					throw new UserException("Время начала периода позже окончания периода");
				}
				// All four bounds are turned into hourly archive stamps. Their ToInt values bound
				// the TimeStamp filter in both archive queries.
				ArchiveTimeStamp ts1 = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], args.TimeStart);
				ArchiveTimeStamp te1 = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], args.TimeEnd);
				ArchiveTimeStamp ts2 = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], args.TimeStartPrev);
				ArchiveTimeStamp te2 = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], args.TimeEndPrev);
				// Analysis settings are read once per run and shared by every point.
				TemperatureGraphAnalysisProperties tgap = TemperatureGraphAnalysisProperties.FromDb(sessionBag.SessionSpDef);
				// Latest device settings are loaded in one call, for the distinct devices of all
				// points.
				Dictionary<int, EquipSettingsInfo> equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(sessionBag.SessionSpDef, measureSchemes.Select((DbMeasureScheme it) => it.NodeEquipId?.EquipId).Where((DbEquip it) => it != null).Distinct());
				// Schedules are loaded once and keyed by id. The per-point checks and the batch
				// loop both look them up.
				Dictionary<int, TemperatureGraph> temperatureGraphs = TemperatureGraph.FromDb(measureSchemes.Select((DbMeasureScheme it) => it.TemperatureGraphId).Where((DbTemperatureGraph it) => it != null).Distinct());
				// Outdoor temperatures are limited to the current period. A reference with no
				// values in it fails the type 1 check below.
				Dictionary<int, TemperatureOutside> temperatureOutsides = TemperatureOutside.FromDb(measureSchemes.Select((DbMeasureScheme it) => it.TemperatureOutsideId).Where((DbTemperatureOutside it) => it != null).Distinct(), args.TimeStart, args.TimeEnd);
				// The same references are loaded again for the earlier period, which feeds only
				// the earlier-period averages.
				Dictionary<int, TemperatureOutside> temperatureOutsidesPrev = TemperatureOutside.FromDb(measureSchemes.Select((DbMeasureScheme it) => it.TemperatureOutsideId).Where((DbTemperatureOutside it) => it != null).Distinct(), args.TimeStartPrev, args.TimeEndPrev);
				List<DbMeasureScheme> checkedMeasureSchemes = new List<DbMeasureScheme>();
				// Points without a device, with an unknown device model, or with device settings
				// that fail the analysis check get an error status. They are excluded from all
				// further work.
				foreach (DbMeasureScheme measureScheme in measureSchemes)
				{
					if (measureScheme.NodeEquipId?.EquipId == null)
					{
						workerResult.SetError(measureScheme, "Пропущено");
						continue;
					}
					// The device type's code is cast to the equipment type enum to find its model
					// information.
					EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
					if (equipType == null)
					{
						// A point with an unknown model is marked failed without checking its
						// settings.
						workerResult.SetError(measureScheme, "Не удалось определить модель прибора");
					}
					else if (!equipSettings.TryGetValue(measureScheme.NodeEquipId.EquipId.Id, out EquipSettingsInfo settings) || equipType.CheckEquipSettings(settings, EquipSettingsCheckReasonEnum.Analysis) != EquipSettingsCheckResultEnum.Ok)
					{
						workerResult.SetError(measureScheme, "Не заданы настройки прибора");
					}
					else
					{
						checkedMeasureSchemes.Add(measureScheme);
					}
				}
				// From here on, only points that passed the device checks are grouped and queried.
				measureSchemes = checkedMeasureSchemes;
				// For example, with 10 points of which 2 have no device, this reports 20.
				worker.SetProgress(workerResult.Percent);
				// Points are grouped by consumption scheme, because the archive table and its
				// channel fields depend on the scheme.
				foreach (IGrouping<DbScheme, DbMeasureScheme> schemeGroup in from it in measureSchemes
					group it by it.SchemeId)
				{
					// Cancel is checked once per scheme group. Returning goes through finally, so
					// the rows built so far still reach the grid.
					if (e.Cancel)
					{
						return;
					}
					// The scheme's system type decides whether temperature schedules apply at all.
					// If not, the whole group is skipped.
					if (!SchemeHelper.AllowTemperatureGraph((SchemeSystemTypeEnum)schemeGroup.Key.SystemType))
					{
						workerResult.SetError(schemeGroup, "Пропущено");
						worker.SetProgress(workerResult.Percent);
						continue;
					}
					// The scheme definition is stored as a file in the database and parsed here
					// once per group.
					SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(schemeGroup.Key));
					if (schemeInfo == null)
					{
						workerResult.SetError(schemeGroup, "Не удалось определить схему потребления");
						worker.SetProgress(workerResult.Percent);
						continue;
					}
					// Both the Q channel 1 and the Qm channel 1 must exist in the scheme. Their
					// value and time fields form the query columns.
					SchemeChannelInfo schemeChannelInfo = schemeInfo.Channels.FirstOrDefault((SchemeChannelInfo it) => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.Q, 1)));
					SchemeChannelInfo schemeChannelInfo2 = schemeInfo.Channels.FirstOrDefault((SchemeChannelInfo it) => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.Qm, 1)));
					if (schemeChannelInfo == null || schemeChannelInfo2 == null)
					{
						workerResult.SetError(schemeGroup, "Пропущено");
						worker.SetProgress(workerResult.Percent);
						continue;
					}
					List<DbMeasureScheme> requestMeasureSchemes = new List<DbMeasureScheme>();
					foreach (DbMeasureScheme candidate in schemeGroup)
					{
						// Per-point checks: the point needs a schedule with values, and for
						// analysis type 1 also an outdoor temperature reference with values in the
						// period. Points that fail are not queried.
						if (candidate.TemperatureGraphId == null || !temperatureGraphs.TryGetValue(candidate.TemperatureGraphId.Id, out TemperatureGraph graph))
						{
							workerResult.SetError(candidate, "Не удалось определить температурный график");
							continue;
						}
						// A schedule with no points cannot be compared against, so the point is
						// not queried.
						if (graph.Values.Count == 0)
						{
							workerResult.SetError(candidate, "Температурный график не содержит значения");
							continue;
						}
						// Only analysis type 1 needs the outdoor reference. Other types are
						// queried with no outdoor check.
						if (candidate.TemperatureGraphAnalysisType == 1)
						{
							if (candidate.TemperatureOutsideId == null || !temperatureOutsides.TryGetValue(candidate.TemperatureOutsideId.Id, out TemperatureOutside outside))
							{
								workerResult.SetError(candidate, "Не удалось определить справочник Тнв");
								continue;
							}
							if (outside.Values.Count == 0)
							{
								workerResult.SetError(candidate, "В справочнике Tнв нет данных за указанный период");
								continue;
							}
						}
						requestMeasureSchemes.Add(candidate);
					}
					// Progress is only reported when some points in this group were marked failed
					// above.
					if (requestMeasureSchemes.Count() != schemeGroup.Count())
					{
						worker.SetProgress(workerResult.Percent);
					}
					// If every point in the group failed, no archive table is touched.
					if (requestMeasureSchemes.Count == 0)
					{
						continue;
					}
					// Resolves the hourly archive table for this scheme. Different schemes can map
					// to different tables.
					XPClassInfo classInfo = schemeInfo.GetXPClassInfo(sessionBag, ArchiveTypeEnum.Hour);
					// When the hourly archive table for this scheme is missing, every remaining
					// point of the group fails with one message.
					if (!VspDataHelper.StorageTableExists(sessionBag.SessionSpData, classInfo))
					{
						workerResult.SetError(requestMeasureSchemes, "В базе данных отсутствует таблица архива");
						worker.SetProgress(workerResult.Percent);
						continue;
					}
					// The scheme parameter indexers supply the storage field names for the
					// projection below.
					SchemeParamInfo channel1ValueParam = schemeChannelInfo.SchemeParams[CommonParamEnum.Value];
					SchemeParamInfo channel2ValueParam = schemeChannelInfo2.SchemeParams[CommonParamEnum.Value];
					SchemeParamInfo channel1TimeParam = schemeChannelInfo.SchemeParams[CommonParamEnum.Time];
					SchemeParamInfo channel2TimeParam = schemeChannelInfo2.SchemeParams[CommonParamEnum.Time];
					// The same column list serves both the current-period query and the
					// earlier-period query.
					CriteriaOperatorCollection criteriaOperatorCollection = new CriteriaOperatorCollection();
					criteriaOperatorCollection.Add(DbArchiveMeasureScheme.Fields.MeasureSchemeId);
					criteriaOperatorCollection.Add(DbArchiveMeasureScheme.Fields.Time);
					criteriaOperatorCollection.Add(new OperandProperty(channel1ValueParam.GetFieldName()));
					criteriaOperatorCollection.Add(new OperandProperty(channel2ValueParam.GetFieldName()));
					criteriaOperatorCollection.Add(new OperandProperty(channel1TimeParam.GetFieldName()));
					criteriaOperatorCollection.Add(new OperandProperty(channel2TimeParam.GetFieldName()));
					// The offset into requestMeasureSchemes, advanced by one batch size on each
					// pass.
					int skip = 0;
					IEnumerable<DbMeasureScheme> batch;
					while (true)
					{
						// Archive requests go out for at most MaxCountMeasureSchemeForRequest
						// points at a time. With 120 points the batches are 50, 50 and 20, and the
						// fourth pass finds an empty batch and stops.
						batch = requestMeasureSchemes.Skip(skip).Take(MaxCountMeasureSchemeForRequest);
						// Count enumerates the deferred Skip and Take, so the batch is evaluated
						// again each time it is used below.
						if (batch.Count() <= 0)
						{
							break;
						}
						if (e.Cancel)
						{
							return;
						}
						// The offset moves before the query, so the next pass starts after this
						// batch.
						skip += MaxCountMeasureSchemeForRequest;
						// Selects records whose id is in the batch and whose TimeStamp lies
						// between ts1 and te1, with both ends included.
						CriteriaOperator filterCriteria = CriteriaOperator.And(new InOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, batch.Select((DbMeasureScheme it) => new ConstantValue(it.Id))), new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(ts1.ToInt()), BinaryOperatorType.GreaterOrEqual), new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(te1.ToInt()), BinaryOperatorType.LessOrEqual));
						// Columns of each record follow the order of criteriaOperatorCollection: 0
						// metering point id, 1 time, then the four channel fields in the order
						// they were added. Records are grouped by the id in column 0.
						Dictionary<int, object[][]> archiveData = (from it in sessionBag.SessionSpData.SelectData(classInfo, criteriaOperatorCollection, filterCriteria, null, null, false, 0, 0, null)
							group it by (int)it[0]).ToDictionary((IGrouping<int, object[]> it) => it.Key, (IGrouping<int, object[]> it) => it.ToArray());
						CriteriaOperator filterCriteriaPrev = null;
						Dictionary<int, object[][]> archiveDataPrev = null;
						// The earlier period is only queried under the global flag. Otherwise
						// archiveDataPrev stays null and the earlier-period block below never
						// runs.
						if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
						{
							// The same filter, but bounded by the earlier period's stamps ts2 and
							// te2.
							filterCriteriaPrev = CriteriaOperator.And(new InOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, batch.Select((DbMeasureScheme it) => new ConstantValue(it.Id))), new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(ts2.ToInt()), BinaryOperatorType.GreaterOrEqual), new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(te2.ToInt()), BinaryOperatorType.LessOrEqual));
							archiveDataPrev = (from it in sessionBag.SessionSpData.SelectData(classInfo, criteriaOperatorCollection, filterCriteriaPrev, null, null, false, 0, 0, null)
								group it by (int)it[0]).ToDictionary((IGrouping<int, object[]> it) => it.Key, (IGrouping<int, object[]> it) => it.ToArray());
						}
						// Each point in the batch is processed in turn, using the records grouped
						// under its id.
						foreach (DbMeasureScheme measureScheme in batch)
						{
							// The lookup cannot miss here, because every point in the batch passed
							// the schedule check above.
							TemperatureGraph temperatureGraph = temperatureGraphs[measureScheme.TemperatureGraphId.Id];
							TemperatureOutside temperatureOutside = null;
							if (measureScheme.TemperatureGraphAnalysisType == 1)
							{
								// Only type 1 points passed the outdoor check, so only they read
								// the reference. For other types it stays null and Tnv stays
								// empty.
								temperatureOutside = temperatureOutsides[measureScheme.TemperatureOutsideId.Id];
							}
							List<TemperatureGraphAnalysisRow> analysisRows = new List<TemperatureGraphAnalysisRow>();
							if (archiveData.TryGetValue(measureScheme.Id, out object[][] records))
							{
								foreach (object[] record in records)
								{
									// Any record whose time or numeric fields are not of the
									// expected type is skipped. With an outdoor reference, a
									// record with no outdoor value at its time is also skipped.
									if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
									{
										if (!(record[1] is DateTime))
										{
											continue;
										}
										DateTime time = (DateTime)record[1];
										if (!(record[2] is double))
										{
											continue;
										}
										double t1 = (double)record[2];
										if (!(record[3] is double))
										{
											continue;
										}
										double t2 = (double)record[3];
										if (!(record[4] is double))
										{
											continue;
										}
										double m1 = (double)record[4];
										if (!(record[5] is double))
										{
											continue;
										}
										double m2 = (double)record[5];
										double? tnv = null;
										if (temperatureOutside != null)
										{
											// The outdoor value is looked up at the record's own
											// time. A missing value drops the record.
											tnv = temperatureOutside.GetValueByTime(time)?.Tnv;
											if (!tnv.HasValue)
											{
												continue;
											}
										}
										// Under the flag, a record also needs both mass values and
										// carries five values into the row.
										analysisRows.Add(new TemperatureGraphAnalysisRow(tnv, t1, t2, m1, m2));
									}
									else
									{
										if (!(record[1] is DateTime))
										{
											continue;
										}
										DateTime time = (DateTime)record[1];
										if (!(record[2] is double))
										{
											continue;
										}
										double t1 = (double)record[2];
										if (!(record[3] is double))
										{
											continue;
										}
										double t2 = (double)record[3];
										double? tnv = null;
										if (temperatureOutside != null)
										{
											tnv = temperatureOutside.GetValueByTime(time)?.Tnv;
											if (!tnv.HasValue)
											{
												continue;
											}
										}
										// Without the flag, only the two temperatures and the
										// optional outdoor value are kept.
										analysisRows.Add(new TemperatureGraphAnalysisRow(tnv, t1, t2));
									}
								}
							}
							// A point with no usable records gets an error status, and none of the
							// averages below are set for it.
							if (analysisRows.Count == 0)
							{
								workerResult.SetError(measureScheme, "Нет данных за указанный период");
								continue;
							}
							// Rows were created for every point at the start, so this lookup finds
							// one.
							TemperatureGraphAnalysisRowByMeasureScheme row = workerResult.Rows[measureScheme.Id];
							// Averages are rounded to 2 digits for temperatures and 3 for masses.
							// Tnv is left empty when the point has no outdoor reference.
							row.Tnv = ((temperatureOutside == null) ? ((double?)null) : VspCommonHelper.Round(analysisRows.Average((TemperatureGraphAnalysisRow it) => it.Tnv), 2));
							// For example, hourly T1 values of 70.123 and 69.9 average to 70.0115,
							// which rounds to 70.01.
							row.T1 = VspCommonHelper.Round(analysisRows.Average((TemperatureGraphAnalysisRow it) => it.T1), 2);
							row.T2 = VspCommonHelper.Round(analysisRows.Average((TemperatureGraphAnalysisRow it) => it.T2), 2);
							// Runs after T1, T2 and Tnv are set. It is given the analysis
							// settings, the point's analysis type and its schedule.
							row.Аnalyze(tgap, (TemperatureGraphAnalysisTypeEnum)measureScheme.TemperatureGraphAnalysisType, temperatureGraph);
							if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
							{
								double? thermalPowerSO = null;
								double? thermalPowerGVS = null;
								row.M1 = VspCommonHelper.Round(analysisRows.Average((TemperatureGraphAnalysisRow it) => it.M1), 3);
								row.M2 = VspCommonHelper.Round(analysisRows.Average((TemperatureGraphAnalysisRow it) => it.M2), 3);
								// The contract is read once per point, inside the batch loop.
								MeasureSchemePropertiesContract measureSchemePropertiesContract = MeasureSchemePropertiesContract.FromDb(sessionBag.SessionSpDef, measureScheme);
								// The contract power check runs only when both heating and
								// hot-water powers are set to non-default values.
								if (!VspCommonHelper.IsNullOrDefaultValue(measureSchemePropertiesContract.ThermalPowerSO))
								{
									thermalPowerSO = measureSchemePropertiesContract.ThermalPowerSO;
								}
								if (!VspCommonHelper.IsNullOrDefaultValue(measureSchemePropertiesContract.ThermalPowerGVS))
								{
									thermalPowerGVS = measureSchemePropertiesContract.ThermalPowerGVS;
								}
								if (thermalPowerSO.HasValue && thermalPowerGVS.HasValue)
								{
									// The scheme's IsOpen value is passed with both powers.
									row.Аnalyze(thermalPowerSO.Value, thermalPowerGVS.Value, schemeInfo.IsOpen);
								}
								TemperatureOutside temperatureOutsidePrev = null;
								if (measureScheme.TemperatureGraphAnalysisType == 1)
								{
									temperatureOutsidePrev = temperatureOutsidesPrev[measureScheme.TemperatureOutsideId.Id];
								}
								// Built exactly like analysisRows, but from the earlier-period
								// records. If that query was not run, it stays empty.
								List<TemperatureGraphAnalysisRow> analysisRowsPrev = new List<TemperatureGraphAnalysisRow>();
								// archiveDataPrev is null whenever the flag was off at query time.
								if (archiveDataPrev != null && archiveDataPrev.TryGetValue(measureScheme.Id, out object[][] recordsPrev))
								{
									foreach (object[] recordPrev in recordsPrev)
									{
										if (!(recordPrev[1] is DateTime))
										{
											continue;
										}
										DateTime time = (DateTime)recordPrev[1];
										if (!(recordPrev[2] is double))
										{
											continue;
										}
										double t1 = (double)recordPrev[2];
										if (!(recordPrev[3] is double))
										{
											continue;
										}
										double t2 = (double)recordPrev[3];
										if (!(recordPrev[4] is double))
										{
											continue;
										}
										double m1 = (double)recordPrev[4];
										if (!(recordPrev[5] is double))
										{
											continue;
										}
										double m2 = (double)recordPrev[5];
										double? tnv = null;
										if (temperatureOutsidePrev != null)
										{
											tnv = temperatureOutsidePrev.GetValueByTime(time)?.Tnv;
											if (!tnv.HasValue)
											{
												continue;
											}
										}
										analysisRowsPrev.Add(new TemperatureGraphAnalysisRow(tnv, t1, t2, m1, m2));
									}
								}
								row.TnvPrev = ((temperatureOutside == null) ? ((double?)null) : VspCommonHelper.Round(analysisRowsPrev.Average((TemperatureGraphAnalysisRow it) => it.Tnv), 2));
								row.T1Prev = VspCommonHelper.Round(analysisRowsPrev.Average((TemperatureGraphAnalysisRow it) => it.T1), 2);
								row.T2Prev = VspCommonHelper.Round(analysisRowsPrev.Average((TemperatureGraphAnalysisRow it) => it.T2), 2);
								row.M1Prev = VspCommonHelper.Round(analysisRowsPrev.Average((TemperatureGraphAnalysisRow it) => it.M1), 3);
								row.M2Prev = VspCommonHelper.Round(analysisRowsPrev.Average((TemperatureGraphAnalysisRow it) => it.M2), 3);
								// The earlier-period counterpart of the analysis call above, with
								// the same settings, type and schedule.
								row.АnalyzePrev(tgap, (TemperatureGraphAnalysisTypeEnum)measureScheme.TemperatureGraphAnalysisType, temperatureGraph);
								if (thermalPowerSO.HasValue && thermalPowerGVS.HasValue)
								{
									row.АnalyzePrev(thermalPowerSO.Value, thermalPowerGVS.Value, schemeInfo.IsOpen);
								}
							}
							// Only points that reach this line get the "done" status with results.
							// Every other path sets an error through SetError.
							row.Status = "Выполнено";
							row.IsDone = true;
						}
						// Progress is reported once per batch, after all of its points have a
						// final status.
						worker.SetProgress(workerResult.Percent);
					}
				}
				// Ranks are 1-based and follow descending order of the temporary score. Points
				// without a score get no rank. Each of the four rankings is numbered
				// independently.
				if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
				{
					var byRatingT1 = from o in workerResult.Rows
						where o.Value.ratingT1_temp.HasValue
						orderby o.Value.ratingT1_temp.Value descending
						select o;
					// For example, scores of 0.9, 0.5 and 0.7 give ranks 1, 3 and 2.
					int rating = 1;
					foreach (var entry in byRatingT1)
					{
						// Entries come from Rows, whose values are always set in worker_Work, so
						// every scored entry gets a rank.
						if (entry.Value != null)
						{
							entry.Value.ratingT1 = rating++;
						}
					}
					var byRatingT2 = from o in workerResult.Rows
						where o.Value.ratingT2_temp.HasValue
						orderby o.Value.ratingT2_temp.Value descending
						select o;
					rating = 1;
					foreach (var entry in byRatingT2)
					{
						if (entry.Value != null)
						{
							entry.Value.ratingT2 = rating++;
						}
					}
					var byRatingT1Prev = from o in workerResult.Rows
						where o.Value.ratingT1Prev_temp.HasValue
						orderby o.Value.ratingT1Prev_temp.Value descending
						select o;
					rating = 1;
					foreach (var entry in byRatingT1Prev)
					{
						if (entry.Value != null)
						{
							entry.Value.ratingT1Prev = rating++;
						}
					}
					var byRatingT2Prev = from o in workerResult.Rows
						where o.Value.ratingT2Prev_temp.HasValue
						orderby o.Value.ratingT2Prev_temp.Value descending
						select o;
					rating = 1;
					foreach (var entry in byRatingT2Prev)
					{
						if (entry.Value != null)
						{
							entry.Value.ratingT2Prev = rating++;
						}
					}
					// Deltas are set only for points ranked in all four lists. The delta is the
					// earlier rank minus the current rank, so a move from 5 to 2 gives 3.
					foreach (var entry in from o in workerResult.Rows
						where o.Value.ratingT1_temp.HasValue && o.Value.ratingT2_temp.HasValue && o.Value.ratingT1Prev_temp.HasValue && o.Value.ratingT2Prev_temp.HasValue
						orderby o.Value.ratingT1_temp.Value descending
						select o)
					{
						entry.Value.deltaRatingT1 = entry.Value.ratingT1Prev - entry.Value.ratingT1;
						entry.Value.deltaRatingT2 = entry.Value.ratingT2Prev - entry.Value.ratingT2;
					}
				}
			}
			catch (UserException ex)
			{
				// A UserException message, such as the reversed-period error, is shown as the
				// final status.
				workerResult.Error = ex.Message;
			}
			catch
			{
				// Any other exception gives one fixed message, and its details are not kept.
				workerResult.Error = "При запросе данных произошла ошибка";
			}
			finally
			{
				// The session bag is disposed before the result is handed back, so no session
				// outlives the run.
				sessionBag?.Dispose();
				// Assigned on every path, including an early return, so worker_Complete always
				// receives a WorkerResult.
				e.Result = workerResult;
			}
		}

		/// <summary>
		/// Progress can arrive after the form is closed, so the disposed check prevents touching
		/// disposed bar items.
		/// </summary>
		private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
		{
			// Status updates go through UpdateWorkerStatus, which also toggles the controls that
			// are enabled while a run is in progress.
			if (!base.IsDisposed)
			{
				UpdateWorkerStatus("Запрос данных...", e.Percent);
			}
		}

		/// <summary>
		/// Binds a new list built from the result rows. When the result carries an error, the
		/// status bar shows that text instead of "Ready".
		/// </summary>
		private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
		{
			// A run can complete after the form has closed. In that case no control is touched.
			if (base.IsDisposed)
			{
				return;
			}
			string text = "Готово";
			if (e.Result is WorkerResult workerResult)
			{
				// A new BindingList is made on each completion, so row indices in the grid
				// handlers refer to this run's rows.
				DataSource = new BindingList<TemperatureGraphAnalysisRowByMeasureScheme>(workerResult.Rows.Values.ToList());
				gridControl.DataSource = DataSource;
				// Called after DataSource is set, so it sees the new rows.
				gridControl.OnAfterLoadData();
				if (!workerResult.Error.IsNullOrWhiteSpace())
				{
					text = workerResult.Error;
				}
			}
			// This replaces any earlier status, including the cancel message.
			UpdateWorkerStatus(text);
			// The counts are taken from the newly bound list.
			UpdateStatusCounts();
		}

		private void barItemRefrech_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Custom property columns are rebuilt first, so property definitions added since the
			// last run appear. Then the full analysis starts.
			CreateCustomPropertyColumns();
			RunWorker();
		}

		private void barItemCancel_ItemClick(object sender, ItemClickEventArgs e)
		{
			// worker_Work checks e.Cancel only between scheme groups and between batches, so a
			// query already in progress finishes first.
			worker.Cancel();
			// When the run completes, worker_Complete overwrites this text with "Ready" or the
			// error.
			UpdateWorkerStatus("Запрос данных отменен");
		}

		/// <summary>
		/// The column keeps its PropertyInfo in Tag. The bool editor loop, gridView_RowCellStyle
		/// and the saved-layout lookup all depend on that Tag or on the field name.
		/// </summary>
		private GridColumn AddColumn(PropertyInfo property, int? width = null)
		{
			GridColumn gridColumn = new GridColumn();
			gridColumn.Tag = property;
			gridColumn.FieldName = property.Name;
			gridColumn.Caption = property.GetDescription();
			gridColumn.Visible = true;
			if (width.HasValue)
			{
				gridColumn.Width = width.Value;
			}
			gridView.Columns.Add(gridColumn);
			return gridColumn;
		}

		/// <summary>
		/// Used for custom property columns. A column typed exactly bool gets the shared check
		/// editor, while a nullable bool does not.
		/// </summary>
		private GridColumn AddUnboundColumn(string name, string caption, object tag, Type type, int? width = null)
		{
			GridColumn gridColumn = new GridColumn();
			gridColumn.Tag = tag;
			gridColumn.FieldName = name;
			gridColumn.Caption = caption;
			gridColumn.Visible = true;
			if (width.HasValue)
			{
				gridColumn.Width = width.Value;
			}
			gridColumn.UnboundDataType = type;
			if (type == typeof(bool))
			{
				gridColumn.ColumnEdit = boolEdit;
			}
			gridView.Columns.Add(gridColumn);
			return gridColumn;
		}

		/// <summary>
		/// Dt1 columns are painted in the danger colour when T1Event is set, and Dt2 columns when
		/// T2Event is set. Any other nullable bool column is painted in that colour when its value
		/// is true.
		/// </summary>
		private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			// Styling is skipped while no rows are bound, for example during a run.
			if (DataSource == null)
			{
				return;
			}
			// The row handle is mapped to the list index and range-checked, because group and
			// filter rows have no data row.
			int dataSourceRowIndex = gridView.GetDataSourceRowIndex(e.RowHandle);
			if (dataSourceRowIndex < 0 || dataSourceRowIndex >= DataSource.Count)
			{
				return;
			}
			TemperatureGraphAnalysisRowByMeasureScheme temperatureGraphAnalysisRowByMeasureScheme = DataSource[dataSourceRowIndex];
			if (!(e.Column.Tag is PropertyInfo propertyInfo))
			{
				return;
			}
			// Dt1 and Dt1Per are coloured by the row's T1Event flag, not by their own value.
			if (propertyInfo == TemperatureGraphAnalysisRow.Dt1Property || propertyInfo == TemperatureGraphAnalysisRow.Dt1PerProperty)
			{
				if (temperatureGraphAnalysisRowByMeasureScheme.T1Event.GetValueOrDefault())
				{
					e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
					e.Appearance.Options.UseForeColor = true;
				}
			}
			else if ((propertyInfo == TemperatureGraphAnalysisRow.Dt2Property || propertyInfo == TemperatureGraphAnalysisRow.Dt2PerProperty) ? temperatureGraphAnalysisRowByMeasureScheme.T2Event.GetValueOrDefault() : (propertyInfo.PropertyType == typeof(bool?) && object.Equals(e.CellValue, true)))
			{
				e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
				e.Appearance.Options.UseForeColor = true;
			}
		}

		/// <summary>
		/// While no event toggle is checked, all rows stay visible. Once any is checked, a row
		/// stays visible only if at least one checked property is true on it.
		/// </summary>
		private void gridView_CustomRowFilter(object sender, RowFilterEventArgs e)
		{
			// The index is range-checked, so a filter call that arrives while the list changes
			// cannot index outside DataSource.
			if (DataSource != null && e.ListSourceRow >= 0 && e.ListSourceRow < DataSource.Count)
			{
				TemperatureGraphAnalysisRowByMeasureScheme row = DataSource[e.ListSourceRow];
				// For example, with only the T1 toggle checked, a row whose T1Event is true stays
				// visible, and a row whose T1Event is false or null is hidden.
				if (filterBarItems.Any((DevExpress.XtraBars.BarCheckItem it) => it.Checked) && !filterBarItems.Any((DevExpress.XtraBars.BarCheckItem it) => it.Checked && (bool?)((PropertyInfo)it.Tag).GetValue(row, null) == true))
				{
					e.Visible = false;
					e.Handled = true;
				}
			}
		}

		private void barNewMeasureSchemeList_ItemClick(object sender, ItemClickEventArgs e)
		{
			// GetSelectedMeasureSchemes never returns null, so only the count is checked.
			List<DbMeasureScheme> selectedMeasureSchemes = GetSelectedMeasureSchemes();
			if (selectedMeasureSchemes.Count > 0)
			{
				// The new list is opened relative to Params.PreviousForm, not this form's parent.
				VspFormManager.OpenForm<VspFormMeasureSchemeList>(Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new VspSelectedData(selectedMeasureSchemes));
			}
		}

		private void barNewEquipList_ItemClick(object sender, ItemClickEventArgs e)
		{
			List<DbMeasureScheme> selectedMeasureSchemes = GetSelectedMeasureSchemes();
			if (selectedMeasureSchemes.Count > 0)
			{
				VspFormManager.OpenForm<VspFormEquipList>(Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new VspSelectedData(selectedMeasureSchemes));
			}
		}

		private List<TemperatureGraphAnalysisRowByMeasureScheme> GetSelectedRows()
		{
			if (DataSource != null)
			{
				// Maps the selected row handles to list indices and drops handles that have no
				// data row.
				return (from it in (from it in gridView.GetSelectedRows()
						select gridView.GetDataSourceRowIndex(it))
					where it >= 0 && it < DataSource.Count
					select DataSource[it]).ToList();
			}
			return new List<TemperatureGraphAnalysisRowByMeasureScheme>();
		}

		private List<DbMeasureScheme> GetSelectedMeasureSchemes()
		{
			List<int> measureSchemeIds = GetSelectedRows().Select((TemperatureGraphAnalysisRowByMeasureScheme it) => it.MeasureSchemeId).ToList();
			if (measureSchemeIds.Count > 0)
			{
				// Points are loaded through the form's UI session. Ids that no longer exist are
				// left out, so the count can be lower than the number of selected rows.
				return Session.GetObjectsByKeys<DbMeasureScheme>(measureSchemeIds).ToList();
			}
			return new List<DbMeasureScheme>();
		}

		private void gridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
		{
			if (e.MenuType == GridMenuType.Row)
			{
				// Only row clicks open the popup, at the click point converted to screen
				// coordinates.
				popupMenu1.ShowPopup(gridControl.PointToScreen(e.Point));
			}
		}

		private void barItemOpen_ItemClick(object sender, ItemClickEventArgs e)
		{
			List<DbMeasureScheme> selectedMeasureSchemes = GetSelectedMeasureSchemes();
			// Opens nothing unless exactly one point resolves from the selection.
			if (selectedMeasureSchemes.Count == 1)
			{
				// The single-point form receives the point and the three dates as picked.
				VspFormManager.OpenForm<VspFormAnalysisTemperatureGraph>(base.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selectedMeasureSchemes[0], (DateTime)barItemTimeStart.EditValue, (DateTime)barItemTimeEnd.EditValue, (DateTime)barDatePrev.EditValue);
			}
		}

		/// <summary>
		/// Removed points are also taken out of MeasureSchemeIds, so the next run does not bring
		/// them back.
		/// </summary>
		private void barItemRemove_ItemClick(object sender, ItemClickEventArgs e)
		{
			List<TemperatureGraphAnalysisRowByMeasureScheme> selectedRows = GetSelectedRows();
			// DataSource is checked after the dialog, because a run may have cleared it while the
			// dialog was open.
			if (selectedRows.Count > 0 && XtraMessageBox.Show(base.ParentForm, "Удалить выбранные точки учета?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK && DataSource != null)
			{
				// The removals are batched between BeginUpdate and EndUpdate, so the grid updates
				// once rather than once per row.
				BeginUpdate();
				foreach (TemperatureGraphAnalysisRowByMeasureScheme item in selectedRows)
				{
					DataSource.Remove(item);
					// The WorkerResult is not touched. Only the bound list and the id set change.
					MeasureSchemeIds.Remove(item.MeasureSchemeId);
				}
				EndUpdate();
			}
		}

		/// <summary>
		/// Acts as a toggle. With an active filter or a visible filter row, both are cleared;
		/// otherwise the filter row is shown and focused.
		/// </summary>
		private void barItemFilter_ItemClick(object sender, ItemClickEventArgs e)
		{
			// The filter counts as active if it has any text, even when that text is currently
			// disabled.
			if (!gridView.ActiveFilterString.IsNullOrWhiteSpace() || gridView.OptionsView.ShowAutoFilterRow)
			{
				gridView.ClearColumnsFilter();
				gridView.OptionsView.ShowAutoFilterRow = false;
			}
			else
			{
				gridView.OptionsView.ShowAutoFilterRow = true;
				// Focuses the filter row, so the user can type into it straight away.
				gridView.FocusedRowHandle = DevExpress.XtraGrid.GridControl.AutoFilterRowHandle;
			}
		}

		private void gridView_ColumnFilterChanged(object sender, EventArgs e)
		{
			UpdateStatusCounts();
			// Image index 7 marks an active filter and 6 an inactive one, matching the images set
			// in InitializeComponent.
			barItemFilter.ImageIndex = ((!gridView.ActiveFilterString.IsNullOrWhiteSpace() && gridView.ActiveFilterEnabled) ? 7 : 6);
		}

		private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			RaiseSelectionChanged();
		}

		private void gridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			RaiseSelectionChanged();
		}

		private void gridView_RowCellClick(object sender, RowCellClickEventArgs e)
		{
			// Only a double click on a cell, not on a row without a column, opens the point.
			if (e.Clicks == 2 && e.Column != null)
			{
				barItemOpen_ItemClick(sender, new ItemClickEventArgs(barItemOpen, null));
			}
		}

		private void gridView_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
			// Enter is swallowed and opens the point, the same as a double click.
			case Keys.Return:
				e.Handled = true;
				e.SuppressKeyPress = true;
				barItemOpen_ItemClick(sender, new ItemClickEventArgs(barItemOpen, null));
				break;
			// Delete is swallowed and goes through the same confirmation as the Remove button.
			case Keys.Delete:
				e.Handled = true;
				e.SuppressKeyPress = true;
				barItemRemove_ItemClick(sender, new ItemClickEventArgs(barItemRemove, null));
				break;
			}
		}

		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
		{
			// Counts and button visibility both depend on the selection, so both are refreshed.
			UpdateStatusCounts();
			UpdateEnabledBarItems();
		}

		private void UpdateEnabledBarItems()
		{
			List<TemperatureGraphAnalysisRowByMeasureScheme> selectedRows = GetSelectedRows();
			List<DbMeasureScheme> selectedMeasureSchemes = GetSelectedMeasureSchemes();
			VspSelectedData vspSelectedData = new VspSelectedData(selectedMeasureSchemes);
			// Open needs exactly one selected row that resolves to exactly one point.
			barItemOpen.Visibility = BarSetting.SetVisibility(selectedRows.Count == 1 && selectedMeasureSchemes.Count == 1).Visibility.Value;
			barItemRemove.Visibility = BarSetting.SetVisibility(selectedRows.Count > 0).Visibility.Value;
			barItemNewEquipList.Visibility = BarSetting.SetVisibility(vspSelectedData.HasAnyEquip).Visibility.Value;
			barItemNewMeasureSchemeList.Visibility = BarSetting.SetVisibility(vspSelectedData.HasAnyMeasureScheme).Visibility.Value;
			// Daily also stays visible with one row or none selected, because in that case it acts
			// on every point of the form.
			barItemDaily.Visibility = BarSetting.SetVisibility(vspSelectedData.HasAnyMeasureSchemeWithAllowTemperatureGraph || selectedMeasureSchemes.Count <= 1).Visibility.Value;
			// In the designer, the separator rearrangement below is skipped.
			if (DesignMode)
			{
				return;
			}
			// When a group's head link has a separator but is hidden, the separator moves to the
			// first visible follower. All other followers lose theirs.
			bool? flag = null;
			// Each group pairs a head link with its followers, as registered in the constructor.
			foreach (KeyValuePair<BarItemLink, List<BarItemLink>> barItemLinkGroup in base.BarItemLinkGroups)
			{
				if (barItemLinkGroup.Key.Item == null)
				{
					continue;
				}
				// For example, if Open is hidden and its link starts a group, flag is true, and a
				// visible Remove then takes the separator.
				flag = barItemLinkGroup.Key.BeginGroup && barItemLinkGroup.Key.Item.Visibility == BarItemVisibility.Never;
				for (int i = 0; i < barItemLinkGroup.Value.Count; i++)
				{
					if (barItemLinkGroup.Value[i].Item.Visibility != BarItemVisibility.Never && flag.HasValue)
					{
						barItemLinkGroup.Value[i].BeginGroup = flag.Value;
						flag = null;
					}
					else
					{
						barItemLinkGroup.Value[i].BeginGroup = false;
					}
				}
			}
		}

		/// <summary>
		/// Editing controls are disabled during a run. The marquee is shown when no percent is
		/// known, the progress bar when a percent is given.
		/// </summary>
		private void UpdateWorkerStatus(string status, int? percent = null)
		{
			// IsWork is read once, so every control below is switched against the same state.
			bool isWork = worker.IsWork;
			barItemRefrech.Enabled = !isWork;
			barItemTimeStart.Enabled = !isWork;
			barItemTimeEnd.Enabled = !isWork;
			// Exactly one of the marquee and the progress bar shows during a run, and neither
			// shows when idle.
			barItemMarqueeProgress.SetVisibility(isWork && percent == null);
			barItemProgress.SetVisibility(isWork && percent != null);
			barItemCancel.SetVisibility(isWork);
			barItemStatus.Caption = status;
			if (percent.HasValue)
			{
				// Without a percent, the bar keeps its last value.
				barItemProgress.EditValue = percent;
			}
		}

		private void UpdateStatusCounts()
		{
			string statusCountText = null;
			if (DataSource != null)
			{
				// The helper builds the text from the selected, visible and total row counts.
				statusCountText = VspFormCommonHelper.GetStatusCountText(gridView.SelectedRowsCount, gridView.RowCount, DataSource.Count);
			}
			if (!statusCountText.IsNullOrWhiteSpace())
			{
				barItemStatusSelection.Caption = statusCountText;
				// Visibility is changed only when it differs, to avoid needless bar relayouts.
				if (barItemStatusSelection.Visibility != BarItemVisibility.Always)
				{
					barItemStatusSelection.Visibility = BarItemVisibility.Always;
				}
			}
			else if (barItemStatusSelection.Visibility != BarItemVisibility.Never)
			{
				barItemStatusSelection.Visibility = BarItemVisibility.Never;
			}
		}

		protected override void OnBeginUpdate()
		{
			// Grid updates are deferred until OnEndUpdate.
			gridView.BeginDataUpdate();
		}

		protected override void OnEndUpdate()
		{
			// Raising a selection change refreshes the counts and button visibility after rows are
			// removed.
			gridView.EndDataUpdate();
			RaiseSelectionChanged();
		}

		private void VspFormAnalysisTemperatureGraphs_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The worker is aborted when the form closes. Its handlers check IsDisposed in case
			// they still run.
			worker.Abort();
		}

		/// <summary>
		/// The first run skips analysis, so the list of points shows up quickly. Refresh runs the
		/// full analysis.
		/// </summary>
		private void VspFormAnalysisTemperatureGraphs_Shown(object sender, EventArgs e)
		{
			// The descriptive rows are built without reading any archive data.
			RunWorker(skipAnalysis: true);
		}

		private void gridControl_DragOver(object sender, DragEventArgs e)
		{
			// The data is read through VspDragObject, which carries both the source control and
			// the dragged object.
			VspDragObject data = VspDragObject.GetData(e.Data);
			// Accepts drops from other controls only, and only with at least one point that allows
			// temperature schedules.
			if (data != null && data.SourceControl != this && data.DragObject is VspSelectedData vspSelectedData && vspSelectedData.HasAnyMeasureSchemeWithAllowTemperatureGraph && vspSelectedData.TotalMeasureSchemeIds.Count > 0)
			{
				e.Effect = DragDropEffects.Link;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void gridControl_DragDrop(object sender, DragEventArgs e)
		{
			VspDragObject data = VspDragObject.GetData(e.Data);
			if (data != null && data.SourceControl != this && data.DragObject is VspSelectedData vspSelectedData)
			{
				// Dropped ids are merged into the current set, and a list-only run follows.
				MeasureSchemeIds.AddRange(vspSelectedData.TotalMeasureSchemeIds);
				// A drop only lists the new points. The user must press Refresh for the analysis.
				RunWorker(skipAnalysis: true);
			}
		}

		/// <summary>
		/// Saved column names carry a "col" prefix. The text after the first "col" is used as the
		/// field name, so "colT1" restores column "T1". Names that match no column are ignored.
		/// </summary>
		private void RestoreSettingColumn()
		{
			GridColumn gridColumn = new GridColumn();
			foreach (ConfigurationElement item in FormConfiguration.Elements)
			{
				if (!(item is VspFormConfigurationGridControl))
				{
					continue;
				}
				foreach (ConfigurationElementColumn column in (item as VspFormConfigurationGridControl).Columns)
				{
					// For example, "colT1Prev" restores the column "T1Prev", and "xcolY" would
					// look up "Y".
					if (column.Name.Contains("col"))
					{
						gridColumn = gridView.Columns[column.Name.Split(new string[1]
						{
							"col"
						}, StringSplitOptions.None)[1]];
						// The column collection's name lookup returns null for an unknown field,
						// so such names are ignored.
						if (gridColumn != null)
						{
							gridColumn.Visible = column.Visible;
							if (column.VisibleIndex.HasValue)
							{
								gridColumn.VisibleIndex = column.VisibleIndex.Value;
							}
							// Restored columns can always be shown, hidden and moved by the user,
							// whatever the designer settings.
							gridColumn.OptionsColumn.AllowShowHide = true;
							gridColumn.OptionsColumn.ShowInCustomizationForm = true;
							gridColumn.OptionsColumn.AllowMove = true;
						}
					}
				}
			}
		}

		private void gridView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
		{
			// Only grid view calls are served. Other senders leave the cell unset.
			if (!(sender is GridView))
			{
				return;
			}
			// Values for custom property columns come from the row's dictionary, keyed by field
			// name. Missing keys leave the cell empty.
			TemperatureGraphAnalysisRowByMeasureScheme row = e.Row as TemperatureGraphAnalysisRowByMeasureScheme;
			// Only reads are handled, because the grid is not editable and these columns have no
			// storage to write back to.
			if (row != null && !(row.CustomPropertyValues == null) && e.IsGetData && row.CustomPropertyValues.TryGetValue(e.Column.FieldName, out object value))
			{
				e.Value = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The worker, bar manager, popup menu and print helper were created with this
			// container, so they are disposed with it.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates every control and wires the grid, bar and worker handlers. The constructor
		/// depends on the links placed in bar1 and popupMenu1, and on image indices 6 and 7 for the
		/// filter button.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormAnalysisTemperatureGraphs));
			barDockControlTop = new BarDockControl();
			barManager = new BarManager(components);
			bar1 = new Bar();
			barItemRefrech = new DevExpress.XtraBars.BarButtonItem();
			barItemTimeStart = new BarEditItem();
			repTimeStart = new VspDateEditRepositoryItem();
			barItemTimeEnd = new BarEditItem();
			repTimeEnd = new VspDateEditRepositoryItem();
			barItemTypeVisualization = new BarEditItem();
			repTypeVisualization = new RepositoryItemImageComboBox();
			barItemOpen = new DevExpress.XtraBars.BarButtonItem();
			barItemRemove = new DevExpress.XtraBars.BarButtonItem();
			barItemFilter = new DevExpress.XtraBars.BarButtonItem();
			barDatePrev = new BarEditItem();
			repositoryItemDateEdit1 = new RepositoryItemDateEdit();
			bar3 = new Bar();
			barItemStatus = new BarStaticItem();
			barItemMarqueeProgress = new BarEditItem();
			repTimeStartPrev = new RepositoryItemMarqueeProgressBar();
			barItemProgress = new BarEditItem();
			repositoryItemProgressBar1 = new RepositoryItemProgressBar();
			barItemCancel = new DevExpress.XtraBars.BarButtonItem();
			barItemStatusSelection = new BarStaticItem();
			barAndDockingController1 = new BarAndDockingController(components);
			barDockControl1 = new BarDockControl();
			barDockControlBottom = new BarDockControl();
			barDockControlLeft = new BarDockControl();
			barDockControlRight = new BarDockControl();
			imageCollection1 = new DevExpress.Utils.ImageCollection(components);
			barItemNewMeasureSchemeList = new DevExpress.XtraBars.BarButtonItem();
			barItemNewEquipList = new DevExpress.XtraBars.BarButtonItem();
			repositoryItemTextEdit1 = new RepositoryItemTextEdit();
			gridControl = new VspGridControl();
			gridView = new GridView();
			repositoryItemImageComboBox1 = new RepositoryItemImageComboBox();
			worker = new VspThread(components);
			popupMenu1 = new PopupMenu(components);
			vspPrintHelper = new VspPrintHelper(components);
			((ISupportInitialize)barManager).BeginInit();
			((ISupportInitialize)repTimeStart).BeginInit();
			((ISupportInitialize)repTimeStart.CalendarTimeProperties).BeginInit();
			((ISupportInitialize)repTimeEnd).BeginInit();
			((ISupportInitialize)repTimeEnd.CalendarTimeProperties).BeginInit();
			((ISupportInitialize)repTypeVisualization).BeginInit();
			((ISupportInitialize)repositoryItemDateEdit1).BeginInit();
			((ISupportInitialize)repositoryItemDateEdit1.CalendarTimeProperties).BeginInit();
			((ISupportInitialize)repTimeStartPrev).BeginInit();
			((ISupportInitialize)repositoryItemProgressBar1).BeginInit();
			((ISupportInitialize)barAndDockingController1).BeginInit();
			((ISupportInitialize)imageCollection1).BeginInit();
			((ISupportInitialize)repositoryItemTextEdit1).BeginInit();
			((ISupportInitialize)gridControl).BeginInit();
			((ISupportInitialize)gridView).BeginInit();
			((ISupportInitialize)repositoryItemImageComboBox1).BeginInit();
			((ISupportInitialize)popupMenu1).BeginInit();
			SuspendLayout();
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = DockStyle.Top;
			barDockControlTop.Location = new Point(0, 24);
			barDockControlTop.Manager = null;
			barDockControlTop.Size = new Size(1066, 0);
			barManager.AllowCustomization = false;
			barManager.AllowItemAnimatedHighlighting = false;
			barManager.AllowMoveBarOnToolbar = false;
			barManager.AllowQuickCustomization = false;
			barManager.AllowShowToolbarsPopup = false;
			barManager.Bars.AddRange(new Bar[] { bar1, bar3 });
			barManager.Controller = barAndDockingController1;
			barManager.DockControls.Add(barDockControl1);
			barManager.DockControls.Add(barDockControlBottom);
			barManager.DockControls.Add(barDockControlLeft);
			barManager.DockControls.Add(barDockControlRight);
			barManager.Form = this;
			barManager.Images = imageCollection1;
			barManager.Items.AddRange(new BarItem[] { barItemRefrech, barItemTimeStart, barItemTimeEnd, barItemTypeVisualization, barItemStatus, barItemProgress, barItemCancel, barItemMarqueeProgress, barItemNewMeasureSchemeList, barItemNewEquipList, barItemOpen, barItemRemove, barItemFilter, barItemStatusSelection, barDatePrev });
			barManager.MaxItemId = 22;
			barManager.RepositoryItems.AddRange(new RepositoryItem[] { repTimeStart, repTimeEnd, repTypeVisualization, repositoryItemProgressBar1, repositoryItemTextEdit1, repTimeStartPrev, repositoryItemDateEdit1 });
			barManager.StatusBar = bar3;
			bar1.BarName = "Сервис";
			bar1.DockCol = 0;
			bar1.DockRow = 0;
			bar1.DockStyle = BarDockStyle.Top;
			bar1.LinksPersistInfo.AddRange(new LinkPersistInfo[]
			{
				new LinkPersistInfo(barItemRefrech),
				new LinkPersistInfo(barItemTimeStart, true),
				new LinkPersistInfo(barItemTimeEnd),
				new LinkPersistInfo(barItemTypeVisualization),
				new LinkPersistInfo(barItemOpen, true),
				new LinkPersistInfo(barItemRemove),
				new LinkPersistInfo(barItemFilter, true),
				new LinkPersistInfo(barDatePrev, true)
			});
			bar1.OptionsBar.DrawBorder = false;
			bar1.OptionsBar.DrawDragBorder = false;
			bar1.Text = "Сервис";
			barItemRefrech.Caption = "Обновить";
			barItemRefrech.Id = 1;
			barItemRefrech.ImageOptions.ImageIndex = 0;
			barItemRefrech.Name = "barItemRefrech";
			barItemRefrech.ItemClick += barItemRefrech_ItemClick;
			barItemTimeStart.Caption = "C:";
			barItemTimeStart.Edit = repTimeStart;
			barItemTimeStart.EditWidth = 140;
			barItemTimeStart.Id = 2;
			barItemTimeStart.Name = "barItemTimeStart";
			barItemTimeStart.PaintStyle = BarItemPaintStyle.Caption;
			repTimeStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			repTimeStart.AutoHeight = false;
			repTimeStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			repTimeStart.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			repTimeStart.Name = "repTimeStart";
			barItemTimeEnd.Caption = "по:";
			barItemTimeEnd.Edit = repTimeEnd;
			barItemTimeEnd.EditWidth = 140;
			barItemTimeEnd.Id = 3;
			barItemTimeEnd.Name = "barItemTimeEnd";
			barItemTimeEnd.PaintStyle = BarItemPaintStyle.Caption;
			repTimeEnd.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			repTimeEnd.AutoHeight = false;
			repTimeEnd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			repTimeEnd.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			repTimeEnd.Name = "repTimeEnd";
			barItemTypeVisualization.Caption = "Представление:";
			barItemTypeVisualization.Edit = repTypeVisualization;
			barItemTypeVisualization.EditWidth = 150;
			barItemTypeVisualization.Id = 4;
			barItemTypeVisualization.Name = "barItemTypeVisualization";
			barItemTypeVisualization.PaintStyle = BarItemPaintStyle.Caption;
			barItemTypeVisualization.Visibility = BarItemVisibility.Never;
			repTypeVisualization.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			repTypeVisualization.AutoHeight = false;
			repTypeVisualization.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			repTypeVisualization.Name = "repTypeVisualization";
			barItemOpen.Caption = "Открыть";
			barItemOpen.Id = 16;
			barItemOpen.ImageOptions.ImageIndex = 5;
			barItemOpen.Name = "barItemOpen";
			barItemOpen.ItemClick += barItemOpen_ItemClick;
			barItemRemove.Caption = "Удалить";
			barItemRemove.Id = 17;
			barItemRemove.ImageOptions.ImageIndex = 4;
			barItemRemove.Name = "barItemRemove";
			barItemRemove.ItemClick += barItemRemove_ItemClick;
			barItemFilter.Caption = "Фильтр";
			barItemFilter.Id = 18;
			barItemFilter.ImageOptions.ImageIndex = 6;
			barItemFilter.Name = "barItemFilter";
			barItemFilter.ItemClick += barItemFilter_ItemClick;
			barDatePrev.Caption = "Пред.п.";
			barDatePrev.Edit = repositoryItemDateEdit1;
			barDatePrev.EditWidth = 140;
			barDatePrev.Id = 21;
			barDatePrev.Name = "barDatePrev";
			barDatePrev.PaintStyle = BarItemPaintStyle.Caption;
			repositoryItemDateEdit1.AutoHeight = false;
			repositoryItemDateEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			repositoryItemDateEdit1.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			repositoryItemDateEdit1.Name = "repositoryItemDateEdit1";
			bar3.BarName = "Строка состояния";
			bar3.CanDockStyle = BarCanDockStyle.Bottom;
			bar3.DockCol = 0;
			bar3.DockRow = 0;
			bar3.DockStyle = BarDockStyle.Bottom;
			bar3.LinksPersistInfo.AddRange(new LinkPersistInfo[]
			{
				new LinkPersistInfo(barItemStatus),
				new LinkPersistInfo(barItemMarqueeProgress),
				new LinkPersistInfo(barItemProgress),
				new LinkPersistInfo(barItemCancel),
				new LinkPersistInfo(barItemStatusSelection)
			});
			bar3.OptionsBar.AllowQuickCustomization = false;
			bar3.OptionsBar.DrawDragBorder = false;
			bar3.OptionsBar.UseWholeRow = true;
			bar3.Text = "Строка состояния";
			barItemStatus.Caption = "Готово";
			barItemStatus.Id = 5;
			barItemStatus.Name = "barItemStatus";
			barItemMarqueeProgress.Edit = repTimeStartPrev;
			barItemMarqueeProgress.EditWidth = 280;
			barItemMarqueeProgress.Id = 9;
			barItemMarqueeProgress.Name = "barItemMarqueeProgress";
			repTimeStartPrev.Name = "repTimeStartPrev";
			barItemProgress.Edit = repositoryItemProgressBar1;
			barItemProgress.EditWidth = 280;
			barItemProgress.Id = 6;
			barItemProgress.Name = "barItemProgress";
			repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
			repositoryItemProgressBar1.ShowTitle = true;
			barItemCancel.Caption = "Отмена";
			barItemCancel.Id = 7;
			barItemCancel.ImageOptions.ImageIndex = 1;
			barItemCancel.Name = "barItemCancel";
			barItemCancel.ItemClick += barItemCancel_ItemClick;
			barItemStatusSelection.Alignment = BarItemLinkAlignment.Right;
			barItemStatusSelection.Caption = "Выделено";
			barItemStatusSelection.Id = 19;
			barItemStatusSelection.Name = "barItemStatusSelection";
			barDockControl1.CausesValidation = false;
			barDockControl1.Dock = DockStyle.Top;
			barDockControl1.Location = new Point(0, 0);
			barDockControl1.Manager = barManager;
			barDockControl1.Size = new Size(1066, 24);
			barDockControlBottom.CausesValidation = false;
			barDockControlBottom.Dock = DockStyle.Bottom;
			barDockControlBottom.Location = new Point(0, 424);
			barDockControlBottom.Manager = barManager;
			barDockControlBottom.Size = new Size(1066, 26);
			barDockControlLeft.CausesValidation = false;
			barDockControlLeft.Dock = DockStyle.Left;
			barDockControlLeft.Location = new Point(0, 24);
			barDockControlLeft.Manager = barManager;
			barDockControlLeft.Size = new Size(0, 400);
			barDockControlRight.CausesValidation = false;
			barDockControlRight.Dock = DockStyle.Right;
			barDockControlRight.Location = new Point(1066, 24);
			barDockControlRight.Manager = barManager;
			barDockControlRight.Size = new Size(0, 400);
			imageCollection1.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imageCollection1.ImageStream");
			imageCollection1.Images.SetKeyName(0, "Action_Refresh.png");
			imageCollection1.InsertImage(Properties.Resources.Action_Cancel, "Action_Cancel", typeof(Properties.Resources), 1);
			imageCollection1.Images.SetKeyName(1, "Action_Cancel");
			imageCollection1.InsertImage(Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(Properties.Resources), 2);
			imageCollection1.Images.SetKeyName(2, "EquipType_ListOfEquips_16x16");
			imageCollection1.InsertImage(Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Properties.Resources), 3);
			imageCollection1.Images.SetKeyName(3, "EquipType_ListOfMeasureSchemes_16x16");
			imageCollection1.InsertImage(Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(Properties.Resources), 4);
			imageCollection1.Images.SetKeyName(4, "Item_Delete_16x16");
			imageCollection1.InsertImage(Properties.Resources.Item_Edit_16x16, "Item_Edit_16x16", typeof(Properties.Resources), 5);
			imageCollection1.Images.SetKeyName(5, "Item_Edit_16x16");
			imageCollection1.InsertImage(Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(Properties.Resources), 6);
			imageCollection1.Images.SetKeyName(6, "Action_Filter_16x16");
			imageCollection1.InsertImage(Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(Properties.Resources), 7);
			imageCollection1.Images.SetKeyName(7, "Action_FilterClear_16x16");
			barItemNewMeasureSchemeList.Caption = "Создать список точек учета";
			barItemNewMeasureSchemeList.Id = 14;
			barItemNewMeasureSchemeList.ImageOptions.ImageIndex = 3;
			barItemNewMeasureSchemeList.Name = "barItemNewMeasureSchemeList";
			barItemNewMeasureSchemeList.ItemClick += barNewMeasureSchemeList_ItemClick;
			barItemNewEquipList.Caption = "Создать список приборов";
			barItemNewEquipList.Id = 15;
			barItemNewEquipList.ImageOptions.ImageIndex = 2;
			barItemNewEquipList.Name = "barItemNewEquipList";
			barItemNewEquipList.ItemClick += barNewEquipList_ItemClick;
			repositoryItemTextEdit1.AutoHeight = false;
			repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
			gridControl.AllowDrop = true;
			gridControl.Dock = DockStyle.Fill;
			gridControl.Location = new Point(0, 24);
			gridControl.MainView = gridView;
			gridControl.MenuManager = barManager;
			gridControl.Name = "gridControl";
			gridControl.RepositoryItems.AddRange(new RepositoryItem[] { repositoryItemImageComboBox1 });
			gridControl.Size = new Size(1066, 400);
			gridControl.TabIndex = 5;
			gridControl.ViewCollection.AddRange(new BaseView[] { gridView });
			gridControl.DragDrop += gridControl_DragDrop;
			gridControl.DragOver += gridControl_DragOver;
			gridView.FocusRectStyle = DrawFocusRectStyle.None;
			gridView.GridControl = gridControl;
			gridView.Name = "gridView";
			gridView.OptionsBehavior.Editable = false;
			gridView.OptionsCustomization.AllowGroup = false;
			gridView.OptionsMenu.EnableFooterMenu = false;
			gridView.OptionsMenu.EnableGroupPanelMenu = false;
			gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
			gridView.OptionsPrint.AutoWidth = false;
			gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			gridView.OptionsSelection.MultiSelect = true;
			gridView.OptionsView.ColumnAutoWidth = false;
			gridView.OptionsView.ShowGroupPanel = false;
			gridView.OptionsView.ShowIndicator = false;
			gridView.RowCellClick += gridView_RowCellClick;
			gridView.RowCellStyle += gridView_RowCellStyle;
			gridView.PopupMenuShowing += gridView_PopupMenuShowing;
			gridView.SelectionChanged += gridView_SelectionChanged;
			gridView.FocusedRowChanged += gridView_FocusedRowChanged;
			gridView.ColumnFilterChanged += gridView_ColumnFilterChanged;
			gridView.CustomUnboundColumnData += gridView_CustomUnboundColumnData;
			gridView.CustomRowFilter += gridView_CustomRowFilter;
			gridView.KeyDown += gridView_KeyDown;
			repositoryItemImageComboBox1.AutoHeight = false;
			repositoryItemImageComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
			worker.Priority = System.Threading.ThreadPriority.Normal;
			worker.ThreadName = null;
			worker.Work += worker_Work;
			worker.Complete += worker_Complete;
			worker.ProgressChanged += worker_ProgressChanged;
			popupMenu1.LinksPersistInfo.AddRange(new LinkPersistInfo[]
			{
				new LinkPersistInfo(barItemRefrech),
				new LinkPersistInfo(barItemNewMeasureSchemeList, true),
				new LinkPersistInfo(barItemNewEquipList),
				new LinkPersistInfo(barItemOpen, true),
				new LinkPersistInfo(barItemRemove),
				new LinkPersistInfo(barItemFilter, true)
			});
			popupMenu1.Manager = barManager;
			popupMenu1.Name = "popupMenu1";
			vspPrintHelper.AutoFitToPagesWidth = 1;
			vspPrintHelper.Bottom = 9.91;
			vspPrintHelper.Component = gridControl;
			vspPrintHelper.Enabled = true;
			vspPrintHelper.ExportFileName = "Анализ температурных графиков";
			vspPrintHelper.FontFooter = new Font("Microsoft Sans Serif", 10f, FontStyle.Regular, GraphicsUnit.Point);
			vspPrintHelper.FontHeader = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold, GraphicsUnit.Point);
			vspPrintHelper.Landscape = true;
			vspPrintHelper.Left = 20.07;
			vspPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
			vspPrintHelper.ReportFooter = null;
			vspPrintHelper.ReportHeader = null;
			vspPrintHelper.Right = 9.91;
			vspPrintHelper.ScaleFactor = 100f;
			vspPrintHelper.Top = 9.91;
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new Size(1066, 450);
			Controls.Add(gridControl);
			Controls.Add(barDockControlTop);
			Controls.Add(barDockControlLeft);
			Controls.Add(barDockControlRight);
			Controls.Add(barDockControlBottom);
			Controls.Add(barDockControl1);
			IconOptions.Icon = (Icon)resources.GetObject("VspFormAnalysisTemperatureGraphs.IconOptions.Icon");
			IconOptions.Image = Properties.Resources.Analysis_TemperatureGraph_16x16;
			LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.UseWindowsXPTheme = true;
			Margin = new Padding(5);
			Name = "VspFormAnalysisTemperatureGraphs";
			Text = "Анализ температурных графиков";
			FormClosed += VspFormAnalysisTemperatureGraphs_FormClosed;
			Shown += VspFormAnalysisTemperatureGraphs_Shown;
			((ISupportInitialize)barManager).EndInit();
			((ISupportInitialize)repTimeStart.CalendarTimeProperties).EndInit();
			((ISupportInitialize)repTimeStart).EndInit();
			((ISupportInitialize)repTimeEnd.CalendarTimeProperties).EndInit();
			((ISupportInitialize)repTimeEnd).EndInit();
			((ISupportInitialize)repTypeVisualization).EndInit();
			((ISupportInitialize)repositoryItemDateEdit1.CalendarTimeProperties).EndInit();
			((ISupportInitialize)repositoryItemDateEdit1).EndInit();
			((ISupportInitialize)repTimeStartPrev).EndInit();
			((ISupportInitialize)repositoryItemProgressBar1).EndInit();
			((ISupportInitialize)barAndDockingController1).EndInit();
			((ISupportInitialize)imageCollection1).EndInit();
			((ISupportInitialize)repositoryItemTextEdit1).EndInit();
			((ISupportInitialize)gridControl).EndInit();
			((ISupportInitialize)gridView).EndInit();
			((ISupportInitialize)repositoryItemImageComboBox1).EndInit();
			((ISupportInitialize)popupMenu1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
