/*
 * Shows a time-series analysis of one metering scheme as a grid and a chart built from the same
 * table, with toolbar editors for the period, the archive type and the analysis criterion.
 * OnLoadData resolves the scheme, device and device type from the form parameters, fills the
 * archive-type list, restores unit choices, builds the criteria list through UpdateSchemeEvents
 * and then calls UpdateData. UpdateData stores a MeasureSchemeAnalysisData in DataSource, which
 * UpdateGrid, UpdateDiagram and the row-style handler all read. The archive type decides which
 * criteria, time span and editor formats apply. The selected criterion decides how data is loaded
 * and which settings buttons are visible, and data-change events refresh the title or criteria or
 * close the window.
 */
using DevExpress.Charts.Native;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFormAnalysis : VspDataForm
    {
        /// <summary>
        /// Display unit per unit group, passed into every analysis call. It is replaced as a whole
        /// when the view-settings dialog returns new settings, and its entries are persisted by
        /// OnSaveConfiguration.
        /// </summary>
        private AnalysisViewSettings viewSettings = new AnalysisViewSettings();
        /// <summary>
        /// Device of the metering point, set once in OnLoadData, which throws if it is missing;
        /// GetSelectedArchiveTimeSpan dereferences it without a null check.
        /// </summary>
        private DbEquip Equip;
        /// <summary>
        /// Loaded through this form's DataSession, so change and removal notifications can be
        /// matched to it by reference.
        /// </summary>
        private DbMeasureScheme MeasureScheme;
        private SchemeInfo SchemeInfo;
        /// <summary>
        /// Result of the last successful load. It is null after a clear or a failed load, and grid
        /// columns, chart series and row colours are all built from it.
        /// </summary>
        private MeasureSchemeAnalysisData DataSource;
        /// <summary>
        /// Shared by every DateTime grid column and created in the constructor, so its export
        /// setting applies to all of them.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryDateTime;
        /// <summary>
        /// Shared by every Single and Double grid column; it carries the xlsx number format used on
        /// export.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryDouble;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barItemRefrech;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraBars.BarEditItem barItemTimeStart;
        private DevExpress.XtraBars.BarEditItem barItemTimeEnd;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        private DevExpress.XtraBars.BarStaticItem barItemStatus;
        private VspGridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private ChartControl chartControl;
        /// <summary>
        /// Prints and exports gridControl; SetText keeps its ExportFileName equal to the window
        /// title.
        /// </summary>
        private VspPrintHelper vspPrintHelper;
        private VspDateEditRepositoryItem repTimeStart;
        private VspDateEditRepositoryItem repTimeEnd;
        /// <summary>
        /// Its edit value is a PollDataTypeEnum flag, not an ArchiveTypeEnum;
        /// GetSelectedPollDataType reads it back.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barItemArchiveType;
        private VspSplitContainerControl vspSplitContainerControl1;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repArchiveType;
        private DevExpress.XtraBars.BarButtonItem barItemSettings;
        /// <summary>
        /// Its edit value is the selected AnalysisSettingTuple, and the lookup matches items on the
        /// SchemeEvent key.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barAnalysisSettingTuple;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryAnalysisSettingTuples;
        /// <summary>
        /// Submenu shown instead of barItemAnalysisSetting when the selected tuple has a summer
        /// variant; both lead to the same click handler.
        /// </summary>
        private DevExpress.XtraBars.BarSubItem barSubItemAnalysisSetting;
        private DevExpress.XtraBars.BarButtonItem barItemAnalysisSettingMain;
        private DevExpress.XtraBars.BarButtonItem barItemAnalysisSettingSummer;
        private DevExpress.XtraBars.BarButtonItem barItemAnalysisSetting;

        /// <summary>
        /// Only sets up editors and defaults; nothing is read from the database until OnLoadData.
        /// </summary>
        public VspFormAnalysis()
        {
            InitializeComponent();

            // Creates the bar item links now, so items can be populated and shown or hidden before
            // the form is first displayed.
            barManager1.ForceLinkCreate();
            // The default period is from one month before today up to 23:59:59 today, i.e. the
            // last second of the current day.
            barItemTimeStart.EditValue = DateTime.Today.AddMonths(-1);
            barItemTimeEnd.EditValue = DateTime.Today.AddDays(1).AddSeconds(-1);

            repositoryDateTime = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            // Exports the raw DateTime value instead of the displayed text, so spreadsheets
            // receive real dates.
            repositoryDateTime.ExportMode = DevExpress.XtraEditors.Repository.ExportMode.Value;

            // With "0.0##" an exported value keeps at least one and at most three decimals: 2
            // becomes 2.0 and 2.12345 becomes 2.123.
            repositoryDouble = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            repositoryDouble.XlsxFormatString = "0.0##";

            VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeStart);
            VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeEnd);

            vspPrintHelper.CreateMenu(bar1);
        }

        /// <summary>
        /// Throws before any data is shown when rights are missing, no scheme is passed, the scheme
        /// file cannot be loaded, the point has no device, or the device type is unknown. Only the
        /// first DbMeasureScheme in the parameters is used.
        /// </summary>
        protected override void OnLoadData()
        {
            // Rights are checked before any session is opened, so a user without analysis rights
            // gets nothing loaded.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AnalyseTimeSeries);
            // Assigned before the lookups below, because the scheme is re-read through this
            // session.
            DataSession = VspClient.Default.CreateSessionBag(true);

            // The scheme is re-read through this form's own session, so that later change
            // notifications compare against the same object instance (see OnUpdateObject).
            MeasureScheme = Params.Objects.OfType<DbMeasureScheme>().Select(it => DataSession.SessionSpDef.GetObjectByKey<DbMeasureScheme>(it.Id)).FirstOrDefault();
            if (MeasureScheme == null)
                throw new ArgumentNullException("MeasureScheme");

            // The scheme description is read from the file store entry that the scheme's SchemeId
            // points to.
            SchemeInfo = SchemeInfo.Load(FileStore.FromDatabase(MeasureScheme.SchemeId));
            if (SchemeInfo == null)
                throw new Exception("Не удалось определить схему потребления.");

            // The null-conditional operator turns a missing node equipment into a null Equip,
            // which the next line reports as a user error.
            Equip = MeasureScheme.NodeEquipId?.EquipId;
            if (Equip == null) throw new UserException("У точки учета не задан прибор. Анализ невозможен.");

            // The device type is looked up from the code of the device's type; the same lookup is
            // repeated in GetSelectedArchiveTimeSpan.
            EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
            if (equipType == null)
                throw new ArgumentException("Не удалось определить EquipTypeInfo");

            // The first DateTime parameter replaces the period start and the second replaces the
            // end; any further ones are ignored.
            List<DateTime> dates = Params.Objects.OfType<DateTime>().ToList();
            if (dates.Count > 0)
                barItemTimeStart.EditValue = dates[0];
            if (dates.Count > 1)
                barItemTimeEnd.EditValue = dates[1];

            // Optional criterion passed by the caller. It narrows the initial archive type here
            // and is the preferred selection for UpdateSchemeEvents.
            var schemeEvent = Params.Objects.OfType<SchemeEventMeaning>().FirstOrDefault();


            // Yields the enum's default value when no archive type is passed. Example with the
            // branch below: an incoming Month with an event that allows Hour and Day becomes
            // Hour|Day, and the loop then selects Hour.
            PollDataTypeEnum pollData = Params.Objects.OfType<PollDataTypeEnum>().FirstOrDefault();
            if (schemeEvent != null)
            {
                // An incoming archive type is kept only if the event also supports it; otherwise
                // the event's own set of archive types replaces it, so the initial choice below
                // always comes from what the event allows.
                if (pollData != PollDataTypeEnum.None && schemeEvent.CommonEvent.PollDataForAnalyse.HasFlag(pollData))
                    pollData &= schemeEvent.CommonEvent.PollDataForAnalyse;
                else
                    pollData = schemeEvent.CommonEvent.PollDataForAnalyse;
            }

            // Set at most once inside the loop, because the check requires it to still be None.
            PollDataTypeEnum pollDataSelected = PollDataTypeEnum.None;
            List<ImageComboBoxItem> imageComboBoxItems = new List<ImageComboBoxItem>();
            // This fixed Hour, Day, Month order sets the preference when several archive types
            // match pollData.
            foreach (ArchiveTypeEnum archiveType in new[] { ArchiveTypeEnum.Hour, ArchiveTypeEnum.Day, ArchiveTypeEnum.Month })
            {
                // An archive type is offered only when the device type defines a table for it with
                // at least one field.
                if (equipType.FindArchiveTable(archiveType) is TableInfo tableInfo && tableInfo.Fields.Count > 0)
                {
                    // Each combo item stores the poll-data flag for the archive type, so the
                    // combo's value is a PollDataTypeEnum.
                    PollDataTypeEnum eachPollData = PollDataCommonHelper.GetPollDataType(archiveType);
                    imageComboBoxItems.Add(new ImageComboBoxItem(archiveType.GetDescription(), eachPollData, -1));
                    // The first archive type, in Hour, Day, Month order, that is both present on
                    // the device and allowed by pollData becomes the initial selection.
                    if (pollDataSelected == PollDataTypeEnum.None && pollData.HasFlag(eachPollData))
                        pollDataSelected = eachPollData;
                }
            }

            // If nothing matched, fall back to the first available archive, which is Hour when the
            // device has an hourly table. If the device has no archive tables at all, the
            // selection stays None and no analysis criteria will be offered.
            if (pollDataSelected == PollDataTypeEnum.None && imageComboBoxItems.Count > 0)
                pollDataSelected = (PollDataTypeEnum)imageComboBoxItems[0].Value;

            // Items are added sorted by flag value. Setting EditValue on the next line raises
            // barItemArchiveType_EditValueChanged, which returns early at this stage.
            repArchiveType.Items.AddRange(imageComboBoxItems.OrderBy(it => it.Value).ToArray());
            barItemArchiveType.EditValue = pollDataSelected;

            // No criterion is selected yet, so the span used for the editor formats comes from the
            // archive type alone.
            UpdateDateTimeEditors();

            // Restores the saved display unit for each known unit group.
            foreach (KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitGroupInfo> it in MeasureUnitHelper.MeasureUnitGroups)
            {
                // Groups without a default view unit are skipped and get no entry from here.
                MeasureUnitInfo mu = MeasureUnitHelper.GetDefaultMeasureUnitForView(it.Value);
                if (mu != null)
                {
                    // The stored unit is used only if it is still a known unit; otherwise the
                    // group keeps whatever viewSettings already holds. The key format
                    // "UnitGroup_<group>" must match OnSaveConfiguration.
                    MeasureUnitTypeEnum value = FormConfiguration.GetSettingValue<MeasureUnitTypeEnum>(String.Format("UnitGroup_{0}", it.Key.ToString()), mu.Type);
                    if (MeasureUnitHelper.MeasureUnits.TryGetValue(value, out mu))
                        viewSettings.MeasureUnits[it.Key] = mu;
                }
            }

            // Must run after the archive type is selected, because the list of criteria is
            // filtered by the selected archive type.
            UpdateSchemeEvents(schemeEvent);

            // Loads data for the criterion chosen above; when none was found, the grid and chart
            // stay empty.
            UpdateData();

            // This call is needed because the criterion was set before data was loaded. It syncs
            // the visibility of the settings buttons with the criterion chosen by
            // UpdateSchemeEvents.
            barAnalysisSettingTuple_EditValueChanged(this, EventArgs.Empty);

            // The title is set before subscribing, and the two classes added below are the ones
            // whose changes OnUpdateObject and OnRemoveObjectEx react to.
            SetText();
            VspClient.Default.SubscribeToDataEvents(DataSession.SessionSpDef, this, SubscriberTarget.Collections);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbMeasureScheme);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbMeasureSchemeAnalysisSetting);
            // Applies the current rights once directly, in addition to reacting to later changes.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged()
        {
            // Rights can be revoked while the form is open, in which case the window closes
            // itself.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.AnalyseTimeSeries))
                Close();
        }

        /// <summary>
        /// Two analysis windows are treated as the same window when they target the same metering
        /// point, whatever their dates or criterion.
        /// </summary>
        protected override bool OnIsSuch(VspFormParams otherFormParams)
        {
            // Only the scheme ids are compared; when either parameter set lacks a scheme, the base
            // comparison decides.
            DbMeasureScheme mScheme = Params.Objects.OfType<DbMeasureScheme>().FirstOrDefault();
            DbMeasureScheme otherMScheme = otherFormParams.Objects.OfType<DbMeasureScheme>().FirstOrDefault();
            if (mScheme != null && otherMScheme != null)
                return mScheme.Id == otherMScheme.Id;

            return base.OnIsSuch(otherFormParams);
        }

        /// <summary>
        /// A change to the scheme only refreshes the title. A change to an analysis setting of this
        /// scheme rebuilds the criteria list but does not reload the grid or chart.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            // Reference comparison works because MeasureScheme was loaded from this form's
            // session.
            if (objectInfo.Object == MeasureScheme)
            {
                SetText();
            }
            if (objectInfo.Object is DbMeasureSchemeAnalysisSetting dbMeasureSchemeAnalysisSetting)
            {
                // Settings of other schemes are ignored; the comparison is by reference to the
                // object loaded in this session.
                if (dbMeasureSchemeAnalysisSetting.MeasureSchemeId == MeasureScheme)
                {
                    UpdateSchemeEvents();
                }
            }
        }

        /// <summary>
        /// Only removal of this form's scheme matters, and it closes the window; other removals are
        /// ignored.
        /// </summary>
        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object == MeasureScheme)
            {
                Close();
            }
        }

        /// <summary>
        /// The previous results are cleared first, so a missing criterion or a failed load leaves
        /// an empty grid and chart instead of stale data.
        /// </summary>
        private void UpdateData()
        {
            DataSource = null;
            // Clear chart
            chartControl.Series.Clear();
            // Clear grid
            gridControl.DataSource = null;
            gridView.Columns.Clear();

            var settingTuple = GetSelectedSettingTuple();
            if (settingTuple == null)
                return;

            try
            {
                barItemStatus.Caption = "Загрузка данных...";

                // The casts rely on both date editors holding DateTime values; their repositories
                // do not allow null input.
                DateTime dateStart = (DateTime)barItemTimeStart.EditValue;
                DateTime dateEnd = (DateTime)barItemTimeEnd.EditValue;
                // The archive type is derived from the selected poll-data flag.
                ArchiveTypeEnum archiveType = GetSelectedPollDataType().GetArchiveType();

                // Heating-season analysis does not use the tuple's settings. It builds the context
                // with 0 in place of the tuple and runs the seasonal analysis, which uses the
                // scheme's own season settings or, if the scheme has none, the system-wide ones.
                if (settingTuple.SchemeEvent.CommonEvent != CommonEventHelper.Season)
                {
                    // The selected tuple and the current display units go into the analysis, and
                    // the returned data becomes DataSource.
                    DataSource = MeasureSchemeAnalysisContext.GetMeasureSchemeAnalysisData(DataSession, MeasureScheme, SchemeInfo, dateStart, dateEnd, archiveType, viewSettings.MeasureUnits, settingTuple);
                }
                else
                {
                    // The system-wide season setting is used only when the scheme's own value is
                    // null.
                    SeasonAutoSet sSet = MeasureSchemePropertiesSeasonAutoSet.FromDb(DataSession.SessionSpDef, MeasureScheme).Value ?? SystemPropertiesSeasonAutoSet.FromDb(DataSession.SessionSpDef).Value;
                    MeasureSchemeAnalysisContext context = MeasureSchemeAnalysisContext.GetMeasureSchemeAnalysisContext(DataSession, MeasureScheme, SchemeInfo, dateStart, dateEnd, archiveType, viewSettings.MeasureUnits, 0);
                    MeasureSchemeAnalysisData analysisData = new MeasureSchemeAnalysisData();
                    context.AnalyseSeasons(sSet, analysisData);
                    // An empty season result is reported as a user-facing error, so the status bar
                    // shows the message instead of rendering nothing.
                    if (analysisData.Fields.Count == 0 || analysisData.Table.Rows.Count == 0)
                        throw new UserException("Не удалось выполнить анализ данных");
                    DataSource = analysisData;
                }

                // Both steps read DataSource, so they run only after it has been assigned on
                // either path.
                UpdateGrid();
                UpdateDiagram();
                barItemStatus.Caption = "Готово";
            }
            catch (UserException exc)
            {
                barItemStatus.Caption = exc.Message;
            }
        }


        /// <summary>
        /// Adds one column per field, in field order, each 70 pixels wide and excluded from hiding.
        /// Single and Double fields display as "0.###", so 12.34567 shows as 12.346 and 5.0 as 5;
        /// DateTime fields use the span's view format. Other types keep the default formatting.
        /// </summary>
        private void UpdateGrid()
        {
            ArchiveTimeSpan ats = GetSelectedArchiveTimeSpan();

            GridColumn column = null;
            foreach (AnalysisFieldInfo each in DataSource.Fields)
            {
                column = AddColumn(each, 70);
                switch (each.TypeCode)
                {
                    case TypeCode.Single:
                    case TypeCode.Double:
                        column.DisplayFormat.FormatType = FormatType.Numeric;
                        column.DisplayFormat.FormatString = "0.###";
                        column.ColumnEdit = repositoryDouble;
                        break;

                    case TypeCode.DateTime:
                        column.DisplayFormat.FormatType = FormatType.DateTime;
                        column.DisplayFormat.FormatString = ats.GetDateTimeFormatView(DateTimeAccuracyLevelEnum.None);
                        column.ColumnEdit = repositoryDateTime;
                        break;
                }
                column.OptionsColumn.AllowShowHide = false;
                column.OptionsColumn.ShowInCustomizationForm = false;
            }
            // BestFitColumns runs after binding, so the initial 70-pixel width is replaced by a
            // width fitted to the loaded values.
            gridControl.DataSource = DataSource.Table;
            gridView.BestFitColumns();
        }

        /// <summary>
        /// Builds one line series per non-time, non-string field and then lays out the XY diagram
        /// so that each display unit gets its own pane and Y axis.
        /// </summary>
        private void UpdateDiagram()
        {
            ArchiveTimeSpan ats = GetSelectedArchiveTimeSpan();

            // Every result is expected to contain a field named "Time"; First throws otherwise. It
            // is the X argument for all series.
            AnalysisFieldInfo timeField = DataSource.Fields.First(it => it.Name == "Time");

            foreach (AnalysisFieldInfo each in DataSource.Fields.Where(it => it != timeField))
            {
                if (each == timeField) continue;
                // String fields cannot be plotted on a numeric axis, so they appear only in the
                // grid.
                if (each.TypeCode == TypeCode.String) continue;
                AddLineSeries(timeField, each);
            }
            // Zeros in the time format are replaced with "A" in the crosshair header pattern.
            chartControl.CrosshairOptions.GroupHeaderPattern = timeField.Caption + " : " + ats.GetDateTimeFormatXRBinding(DateTimeAccuracyLevelEnum.None).Replace("0", "A");
            // Shows the time value in the crosshair in addition to the header pattern set above.
            chartControl.CrosshairOptions.ShowArgumentLabels = true;

            // Pane and axis layout is applied only when the chart's diagram is an XYDiagram;
            // otherwise the series keep their default placement.
            if (chartControl.Diagram is XYDiagram diagram)
            {
                // The primary Y axis is hidden because each unit gets its own pane and secondary
                // axis below.
                diagram.AxisY.Visibility = DefaultBoolean.False;
                diagram.AxisY.GridLines.Visible = false;
                diagram.DefaultPane.Visibility = ChartElementVisibility.Visible;
                // Lets the user zoom and scroll each Y axis with the mouse wheel, mouse drag and
                // scroll bars.
                diagram.EnableAxisYZooming = true;
                diagram.EnableAxisYScrolling = true;
                diagram.ZoomingOptions.UseMouseWheel = true;
                diagram.ScrollingOptions.UseMouse = true;
                diagram.ScrollingOptions.UseScrollBars = true;
                // Panes, axes and strips are cleared first because the diagram persists between
                // updates, while series are rebuilt on every update.
                diagram.Panes.Clear();
                diagram.SecondaryAxesY.Clear();
                diagram.AxisX.Strips.Clear();

                // Series are grouped by the unit stored in Series.Tag in AddSeries. Each unit gets
                // one pane and one Y axis, so values in different units never share a scale.
                foreach (IGrouping<MeasureUnitInfo, ISeries> eachGroupSeries in chartControl.Series.GroupBy(it => (MeasureUnitInfo)it.Tag))
                {
                    XYDiagramPane xyDiagramPane = new XYDiagramPane() { Tag = eachGroupSeries.Key };
                    diagram.Panes.Add(xyDiagramPane);
                    // Each unit's axis is aligned to the near side of its own pane and tagged with
                    // the unit, like the pane.
                    SecondaryAxisY secondaryAxisY = new SecondaryAxisY() { Tag = eachGroupSeries.Key, Alignment = AxisAlignment.Near };
                    secondaryAxisY.GridLines.Visible = true;
                    // Each axis fits its own data and does not force zero into view, so values
                    // between 60 and 70 fill the pane instead of sitting in a thin band at its
                    // top.
                    secondaryAxisY.WholeRange.Auto = true;
                    secondaryAxisY.WholeRange.AlwaysShowZeroLevel = false;
                    diagram.SecondaryAxesY.Add(secondaryAxisY);
                    foreach (ISeries itemSeries in eachGroupSeries)
                    {
                        // Only XY-type series views can be bound to a pane and a secondary axis.
                        if (((Series)itemSeries).View is XYDiagramSeriesViewBase xyDiagramSeriesViewBase)
                        {
                            xyDiagramSeriesViewBase.Pane = xyDiagramPane;
                            xyDiagramSeriesViewBase.AxisY = secondaryAxisY;
                        }
                    }
                }
                // The X axis and the event strips are set up after the panes, once the strips from
                // the previous update have been cleared.
                UpdateAxisX(diagram, ats);
                UpdateStripRanges(diagram);
            }
        }

        /// <summary>
        /// Reads index 0 and index 1 of each range, so every range must hold at least two values.
        /// </summary>
        private void UpdateStripRanges(XYDiagram diagram)
        {
            // Each event range is a two-element array of start and end times, drawn as an orange
            // band, matching the colour used for grid rows that have events.
            foreach (DateTime[] eachRange in DataSource.EventRanges)
            {
                DevExpress.XtraCharts.Strip strip = new DevExpress.XtraCharts.Strip("Выход за уставку", eachRange[0], eachRange[1]);
                strip.ShowInLegend = false;
                strip.Color = Color.Orange;
                strip.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Gradient;
                diagram.AxisX.Strips.Add(strip);
            }
        }

        /// <summary>
        /// The X axis unit follows the smallest non-zero component of a period span. For example, a
        /// span of 1 day sets the unit to Day, and a span of 0 sets it to Year.
        /// </summary>
        private void UpdateAxisX(XYDiagram diagram, ArchiveTimeSpan timeSpan)
        {
            // The axis label pattern follows the same span that the grid's time column uses.
            diagram.AxisX.Label.TextPattern = timeSpan.GetDateTimeFormatXRBinding(DateTimeAccuracyLevelEnum.None);
            // Span types other than the three handled here leave the axis unit unchanged.
            switch (timeSpan.Type)
            {
                case ArchiveTimeSpanTypeEnum.Empty: diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Second; break;
                case ArchiveTimeSpanTypeEnum.Month: diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Day; break;
                // Example: a 30-minute span has Minutes 30 and Seconds 0, so the unit becomes
                // Minute.
                case ArchiveTimeSpanTypeEnum.Period:
                    if (timeSpan.Seconds > 0) diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Second;
                    else if (timeSpan.Minutes > 0) diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Minute;
                    else if (timeSpan.Hours > 0) diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Hour;
                    else if (timeSpan.Days > 0) diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Day;
                    else if (timeSpan.Months > 0) diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Month;
                    else diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Year;
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the criteria list first, keeping the current criterion if it is still offered,
        /// then reloads data for the current period and archive type.
        /// </summary>
        private void barItemRefrech_ItemClick(object sender, ItemClickEventArgs e)
        {
            UpdateSchemeEvents();
            UpdateData();
        }

        /// <summary>
        /// Does nothing without a selected criterion. The dialog receives the current viewSettings,
        /// and only a returned AnalysisViewSettings replaces them.
        /// </summary>
        private void barItemSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            AnalysisSettingTuple settingTuple = GetSelectedSettingTuple();
            if (settingTuple == null) return;

            // Only unit groups that are both used by the scheme's quantities and relevant to the
            // criterion are offered for editing.
            viewSettings.VisibleMeasureUnitGroups = SchemeInfo.GetUsedMeasureUnitGroups(MeasureTypeEnum.Quantity).Select(it => it.Type).Intersect(settingTuple.SchemeEvent.CommonEvent.MeasureUnitGroupsForAnalyse).ToHashSet();

            // VisibleMeasureUnitGroups is written into the current settings object before it is
            // passed to the dialog.
            if (VspFormManager.OpenForm<VspFormAnalysisViewSettings>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, viewSettings) is AnalysisViewSettings settings)
            {
                viewSettings = settings;
                // A new unit choice is saved but not applied until the next data update.
                SaveConfiguraton();
            }
        }

        private void gridView_RowStyle(object sender, RowStyleEventArgs e)
        {
            // The row handle is mapped back to the DataTable index; group or filter rows and rows
            // outside the range are skipped before the event column is read.
            int dataSourceRowIndex = gridView.GetDataSourceRowIndex(e.RowHandle);
            if (dataSourceRowIndex >= 0 && dataSourceRowIndex < DataSource.Table.Rows.Count && DataSource.Table.Rows[dataSourceRowIndex].Field<bool>(DataSource.ColumnHasEvent))
            {
                // UseBackColor must be set for the view to apply the BackColor.
                e.Appearance.BackColor = Color.Orange;
                e.Appearance.Options.UseBackColor = true;
            }
        }

        /// <summary>
        /// Called on load and whenever the scheme changes, so the title and the export file name
        /// both follow the scheme's FullName.
        /// </summary>
        private void SetText()
        {
            this.Text = String.Format("Анализ - {0}", MeasureScheme.FullName);
            vspPrintHelper.ExportFileName = this.Text;
        }

        /// <summary>
        /// A null width keeps the column's default width. The caption comes from CaptionMU, while
        /// the field name binds the column to the DataTable column.
        /// </summary>
        private GridColumn AddColumn(AnalysisFieldInfo fieldInfo, int? width = null)
        {
            GridColumn column = new GridColumn();
            column.FieldName = fieldInfo.Name;
            column.Caption = fieldInfo.CaptionMU;
            column.Visible = true;
            if (width.HasValue)
                column.Width = width.Value;
            gridView.Columns.Add(column);
            return column;
        }

        /// <summary>
        /// Binds a series to DataSource.Table, with fieldX as the argument and fieldY as its single
        /// value. Tag holds fieldY's unit, which UpdateDiagram uses to group series into panes.
        /// </summary>
        private Series AddSeries(ViewType viewType, AnalysisFieldInfo fieldX, AnalysisFieldInfo fieldY)
        {
            Series series = new Series(fieldY.CaptionMU, viewType);
            series.DataSource = DataSource.Table;
            // A DateTime argument uses a time scale; any other type is treated as numeric.
            series.ArgumentScaleType = fieldX.Type == typeof(DateTime) ? ScaleType.DateTime : ScaleType.Numerical;
            series.ArgumentDataMember = fieldX.Name;
            series.ValueScaleType = ScaleType.Numerical;
            series.ValueDataMembers.AddRange(new string[] { fieldY.Name });
            series.Tag = fieldY.MeasureUnit;
            chartControl.Series.Add(series);

            switch (fieldY.TypeCode)
            {
                case TypeCode.Single:
                case TypeCode.Double:
                    // {S} is the series name and {V:0.###} is the value with up to three decimals,
                    // so a value of 61.25 shows as 61.25 after the series name.
                    series.CrosshairLabelPattern = "{S} : {V:0.###}";
                    break;
            }

            return series;
        }

        /// <summary>
        /// The line colour is taken from the field. Setpoint fields are drawn dashed, so they can
        /// be told apart from measured values of the same unit.
        /// </summary>
        private Series AddLineSeries(AnalysisFieldInfo fieldX, AnalysisFieldInfo fieldY)
        {
            Series series = AddSeries(ViewType.Line, fieldX, fieldY);
            if (series.View is LineSeriesView lineSeriesView)
            {
                lineSeriesView.Color = fieldY.Color;
                if (fieldY.IsSetPoint)
                {
                    // Пунктирной линией будет идти параметр с типом SetPoint
                    lineSeriesView.LineStyle.DashStyle = DashStyle.Dash;
                }
                else
                {
                    // Сплошной линией будет идти параметр иного типа
                    lineSeriesView.LineStyle.DashStyle = DashStyle.Solid;
                }
            }
            return series;
        }

        private PollDataTypeEnum GetSelectedPollDataType()
        {
            // Returns None for a missing value or a value of another type, such as while the combo
            // box is empty.
            if (barItemArchiveType.EditValue == null) return PollDataTypeEnum.None;
            else if (barItemArchiveType.EditValue.GetType() != typeof(PollDataTypeEnum)) return PollDataTypeEnum.None;
            else return (PollDataTypeEnum)barItemArchiveType.EditValue;
        }

        /// <summary>
        /// Checks in this order: an event-type criterion gives a one-day span; no archive type
        /// gives Empty; otherwise the device table's span is used, or one derived from settings.
        /// Any remaining case gives Empty.
        /// </summary>
        private ArchiveTimeSpan GetSelectedArchiveTimeSpan()
        {
            AnalysisSettingTuple settingTuple = GetSelectedSettingTuple();
            if (settingTuple != null)
            {
                // Event-type criteria always use a span of one day, whatever the archive type.
                if (settingTuple.SchemeEvent.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Event)
                {
                    return ArchiveTimeSpan.FromDays(0, 0, 1);
                }
            }

            PollDataTypeEnum pollData = GetSelectedPollDataType();
            if (pollData == PollDataTypeEnum.None) return ArchiveTimeSpan.Empty;

            // Looked up again on every call from the device's type code, as in OnLoadData.
            EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
            if (equipType != null)
            {
                // The table lookup is made only when the selected poll data includes an archive.
                if (PollDataCommonHelper.HasAnyArchive(pollData))
                {
                    if (equipType.FindArchiveTable(pollData.GetArchiveType()) is TableInfo tableInfo)
                    {
                        // If the table has no fixed span, the span is derived from the device's
                        // latest settings.
                        return tableInfo.Span != ArchiveTimeSpan.Empty ? tableInfo.Span : equipType.GetTableSpan(EquipSettingsInfo.LoadEquipSettingsLast(Equip), tableInfo);
                    }
                }
            }

            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Both date editors get the same edit and display format from the current span, and each
        /// update is wrapped in BeginUpdate and EndUpdate.
        /// </summary>
        private void UpdateDateTimeEditors()
        {
            DateTimeAccuracyLevelEnum accuracy = DateTimeAccuracyLevelEnum.None;
            string format = GetSelectedArchiveTimeSpan().GetDateTimeFormatEdit(accuracy);

            repTimeStart.BeginUpdate();
            VspFormCommonHelper.SetDateTimeFormat(repTimeStart, format, format);
            repTimeStart.EndUpdate();
            repTimeEnd.BeginUpdate();
            VspFormCommonHelper.SetDateTimeFormat(repTimeEnd, format, format);
            repTimeEnd.EndUpdate();
        }

        private void barItemArchiveType_EditValueChanged(object sender, EventArgs e)
        {
            // Ignored during OnLoadData, which itself sets the archive type and then builds the
            // criteria list in an explicit order.
            if (!IsDataLoaded) return;
            // Only formats and criteria are updated here. The grid and chart keep the old data
            // until Refresh or a settings change calls UpdateData.
            UpdateDateTimeEditors();
            UpdateSchemeEvents();
        }

        /// <summary>
        /// Returns null when the lookup holds nothing or holds a value of another type.
        /// </summary>
        private AnalysisSettingTuple GetSelectedSettingTuple()
        {
            return barAnalysisSettingTuple.EditValue is AnalysisSettingTuple settingTuple ? settingTuple : null;
        }

        /// <summary>
        /// Rebuilds the criteria list for the current archive type and tries to keep the requested
        /// criterion, or otherwise the current one, selected.
        /// </summary>
        private void UpdateSchemeEvents(SchemeEventMeaning schemeEventToSelect = null)
        {
            List<AnalysisSettingTuple> analysisSettingTuples = new List<AnalysisSettingTuple>();
            AnalysisSettingTuple analysisSettingTupleToSelect = null;
            // With no archive type selected, the criteria list and the selection are both cleared
            // below.
            PollDataTypeEnum pollData = GetSelectedPollDataType();

            if (pollData != PollDataTypeEnum.None)
            {
                // Without an explicit request, the criterion currently selected is the one to
                // keep.
                if (schemeEventToSelect == null) schemeEventToSelect = GetSelectedSettingTuple()?.SchemeEvent;

                // If the wanted criterion does not support this archive type, it is replaced by
                // the first consumption, warning or debug event with the same source and parameter
                // that does; if none exists, nothing specific is selected.
                if (schemeEventToSelect != null && !schemeEventToSelect.CommonEvent.PollDataForAnalyse.HasFlag(pollData))
                {
                    CommonEvent replacementEvent = null;
                    switch (schemeEventToSelect.CommonEvent.EventGroupType)
                    {
                        case CommonEventGroupTypeEnum.Consumption:
                        case CommonEventGroupTypeEnum.ConsumptionReverse:
                        case CommonEventGroupTypeEnum.Debug:
                        case CommonEventGroupTypeEnum.Warning:
                            {
                                // Candidates are taken in the enumeration order of
                                // CommonEventHelper.Events.Values, and the first match wins. Event
                                // groups outside the four cases get no replacement and end with no
                                // specific selection.
                                replacementEvent = (from it in CommonEventHelper.Events.Values
                                          where it.EventGroupType == CommonEventGroupTypeEnum.Consumption ||
                                                it.EventGroupType == CommonEventGroupTypeEnum.ConsumptionReverse ||
                                                it.EventGroupType == CommonEventGroupTypeEnum.Debug ||
                                                it.EventGroupType == CommonEventGroupTypeEnum.Warning
                                          where it.SourceType == schemeEventToSelect.CommonEvent.SourceType &&
                                                it.MeasureParamType == schemeEventToSelect.CommonEvent.MeasureParamType
                                          where it.PollDataForAnalyse.HasFlag(pollData)
                                          select it).FirstOrDefault();
                                break;
                            }
                    }
                    if (replacementEvent != null)
                        schemeEventToSelect = new SchemeEventMeaning(replacementEvent, schemeEventToSelect.Scope);
                    else
                        schemeEventToSelect = null;
                }

                // The settings are read again from the scheme on every rebuild, so edits made
                // elsewhere appear after the next call.
                var settingsTuple = AnalysisSettingsTuple.FromDb(MeasureScheme, SchemeInfo);
                // Only settings that apply to the selected archive type are returned.
                List<AnalysisSettingTuple> settingTuples = settingsTuple.GetSettings(pollData);
                // Systems with heating seasons also get a synthetic "season" criterion, always
                // enabled and with no summer variant.
                if (SchemeHelper.IsHaveSeasons(SchemeInfo.SystemType))
                    settingTuples.Add(new AnalysisSettingTuple(new AnalysisSetting(new SchemeEventMeaning(CommonEventHelper.Season, new SchemeEventScope())) { Enable = true }, null));
                foreach (AnalysisSettingTuple each in settingTuples)
                {
                    // Criteria that this form does not handle are skipped before the enable check.
                    if (!AnalysisFormHelper.IsSchemeEventForVspFormAnalysis(each.SchemeEvent)) continue;

                    // Disabled criteria are hidden unless they are the one to be selected, so a
                    // criterion passed in from outside is still shown.
                    if (each.Enable || each.SchemeEvent.Equals(schemeEventToSelect))
                    {
                        analysisSettingTuples.Add(each);
                        if (each.SchemeEvent.Equals(schemeEventToSelect))
                            analysisSettingTupleToSelect = each;
                    }
                }

                // If no match is found, the first criterion in name order is selected; with an
                // empty list the selection becomes null.
                if (analysisSettingTupleToSelect == null)
                    analysisSettingTupleToSelect = analysisSettingTuples.OrderBy(it => it.SchemeEvent.ToString()).FirstOrDefault();
            }

            // Assigning EditValue raises barAnalysisSettingTuple_EditValueChanged, which updates
            // the settings buttons for the new selection.
            repositoryAnalysisSettingTuples.DataSource = analysisSettingTuples;
            barAnalysisSettingTuple.EditValue = analysisSettingTupleToSelect;

        }

        /// <summary>
        /// Writes the unit type of every group held in viewSettings, using the key format that
        /// OnLoadData reads.
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            foreach (KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitInfo> it in viewSettings.MeasureUnits)
            {
                FormConfiguration.SetSettingValue(String.Format("UnitGroup_{0}", it.Key.ToString()), it.Value.Type);
            }
        }

        /// <summary>
        /// Throws when the user lacks the AnalysisSetting right; the buttons are also hidden
        /// without it.
        /// </summary>
        private void barItemAnalysisSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AnalysisSetting);
            // One handler serves all three buttons; only the summer item opens the between-seasons
            // setting.
            bool summer = e.Item == barItemAnalysisSettingSummer;

            AnalysisSettingTuple settingTuple = GetSelectedSettingTuple();
            // The season criterion has no editable setting.
            if (settingTuple != null && (settingTuple.SchemeEvent.CommonEvent != CommonEventHelper.Season))
            {
                // When the tuple has no setting for the requested mode, nothing is opened.
                AnalysisSetting setting = settingTuple.GetSetting(summer);
                if (setting != null)
                {
                    // The dialog receives the criterion, the summer flag and a one-entry map from
                    // this scheme to its setting.
                    var result = VspFormManager.OpenForm<VspFromMeasureSchemesAnalysisSetting>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, settingTuple.SchemeEvent, summer, new Dictionary<DbMeasureScheme, AnalysisSetting>() { { this.MeasureScheme, setting } });
                    // Only an OK result rebuilds the criteria and reloads the data.
                    if (result is DialogResult && (DialogResult)result == DialogResult.OK)
                    {
                        UpdateSchemeEvents();
                        UpdateData();
                    }
                }
            }
        }

        /// <summary>
        /// The view-settings button shows for any non-season criterion. Edit buttons also require
        /// the AnalysisSetting right: the submenu appears when a summer variant exists, otherwise
        /// the single button. For example, the season criterion hides all three.
        /// </summary>
        private void barAnalysisSettingTuple_EditValueChanged(object sender, EventArgs e)
        {
            bool visibleSetting = false;
            bool visibleSettingGroup = false;
            bool visibleSettingOne = false;

            AnalysisSettingTuple settingTuple = GetSelectedSettingTuple();
            if (settingTuple != null)
            {
                if (settingTuple.SchemeEvent.CommonEvent != CommonEventHelper.Season)
                {
                    visibleSetting = true;
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.AnalysisSetting))
                    {
                        // A tuple with a summer variant gets a submenu for heating and
                        // between-seasons modes; otherwise a single button is shown.
                        if (settingTuple.Summer != null)
                            visibleSettingGroup = true;
                        else
                            visibleSettingOne = true;
                    }
                }
            }
            // SetVisibility returns an object whose nullable Visibility is read with Value.
            barItemSettings.Visibility = BarSetting.SetVisibility(visibleSetting).Visibility.Value;
            barSubItemAnalysisSetting.Visibility = BarSetting.SetVisibility(visibleSettingGroup).Visibility.Value;
            barItemAnalysisSetting.Visibility = BarSetting.SetVisibility(visibleSettingOne).Visibility.Value;
        }

        /// <summary>
        /// Disposing the components container disposes the items created with it, such as the bar
        /// manager, image collection and print helper.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their handlers: the service toolbar on top, the status bar
        /// at the bottom, and the grid and chart in the left and right panels of the split
        /// container.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAnalysis));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barItemRefrech = new DevExpress.XtraBars.BarButtonItem();
            this.barItemSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItemAnalysisSetting = new DevExpress.XtraBars.BarSubItem();
            this.barItemAnalysisSettingMain = new DevExpress.XtraBars.BarButtonItem();
            this.barItemAnalysisSettingSummer = new DevExpress.XtraBars.BarButtonItem();
            this.barItemAnalysisSetting = new DevExpress.XtraBars.BarButtonItem();
            this.barItemTimeStart = new DevExpress.XtraBars.BarEditItem();
            this.repTimeStart = new ObvaTo.Forms.VspDateEditRepositoryItem();
            this.barItemTimeEnd = new DevExpress.XtraBars.BarEditItem();
            this.repTimeEnd = new ObvaTo.Forms.VspDateEditRepositoryItem();
            this.barItemArchiveType = new DevExpress.XtraBars.BarEditItem();
            this.repArchiveType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barAnalysisSettingTuple = new DevExpress.XtraBars.BarEditItem();
            this.repositoryAnalysisSettingTuples = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barItemStatus = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.gridControl = new ObvaTo.Forms.VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.chartControl = new DevExpress.XtraCharts.ChartControl();
            this.vspPrintHelper = new ObvaTo.Forms.VspPrintHelper(this.components);
            this.vspSplitContainerControl1 = new ObvaTo.Forms.VspSplitContainerControl();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repArchiveType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryAnalysisSettingTuples)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel1)).BeginInit();
            this.vspSplitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel2)).BeginInit();
            this.vspSplitContainerControl1.Panel2.SuspendLayout();
            this.vspSplitContainerControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar3});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItemRefrech,
            this.barItemSettings,
            this.barItemTimeStart,
            this.barItemTimeEnd,
            this.barItemStatus,
            this.barItemArchiveType,
            this.barAnalysisSettingTuple,
            this.barSubItemAnalysisSetting,
            this.barItemAnalysisSettingMain,
            this.barItemAnalysisSettingSummer,
            this.barItemAnalysisSetting});
            this.barManager1.MaxItemId = 17;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repTimeStart,
            this.repTimeEnd,
            this.repArchiveType,
            this.repositoryAnalysisSettingTuples});
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRefrech),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemSettings, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemAnalysisSetting),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemAnalysisSetting),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeStart, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeEnd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemArchiveType),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisSettingTuple)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // barItemRefrech
            // 
            this.barItemRefrech.Caption = "Обновить";
            this.barItemRefrech.Id = 1;
            this.barItemRefrech.ImageOptions.ImageIndex = 0;
            this.barItemRefrech.Name = "barItemRefrech";
            this.barItemRefrech.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemRefrech_ItemClick);
            // 
            // barItemSettings
            // 
            this.barItemSettings.Caption = "Настройки";
            this.barItemSettings.Id = 7;
            this.barItemSettings.ImageOptions.ImageIndex = 1;
            this.barItemSettings.Name = "barItemSettings";
            this.barItemSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemSettings_ItemClick);
            // 
            // barSubItemAnalysisSetting
            // 
            this.barSubItemAnalysisSetting.Caption = "Параметры анализа";
            this.barSubItemAnalysisSetting.Id = 12;
            this.barSubItemAnalysisSetting.ImageOptions.ImageIndex = 2;
            this.barSubItemAnalysisSetting.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemAnalysisSettingMain),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemAnalysisSettingSummer)});
            this.barSubItemAnalysisSetting.Name = "barSubItemAnalysisSetting";
            this.barSubItemAnalysisSetting.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barItemAnalysisSettingMain
            // 
            this.barItemAnalysisSettingMain.Caption = "Отопительный режим работы";
            this.barItemAnalysisSettingMain.Id = 13;
            this.barItemAnalysisSettingMain.Name = "barItemAnalysisSettingMain";
            this.barItemAnalysisSettingMain.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemAnalysisSettings_ItemClick);
            // 
            // barItemAnalysisSettingSummer
            // 
            this.barItemAnalysisSettingSummer.Caption = "Межотопительный режим работы";
            this.barItemAnalysisSettingSummer.Id = 14;
            this.barItemAnalysisSettingSummer.Name = "barItemAnalysisSettingSummer";
            this.barItemAnalysisSettingSummer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemAnalysisSettings_ItemClick);
            // 
            // barItemAnalysisSetting
            // 
            this.barItemAnalysisSetting.Caption = "Параметры анализа";
            this.barItemAnalysisSetting.Id = 15;
            this.barItemAnalysisSetting.ImageOptions.ImageIndex = 2;
            this.barItemAnalysisSetting.Name = "barItemAnalysisSetting";
            this.barItemAnalysisSetting.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemAnalysisSettings_ItemClick);
            // 
            // barItemTimeStart
            // 
            this.barItemTimeStart.Caption = "C:";
            this.barItemTimeStart.Edit = this.repTimeStart;
            this.barItemTimeStart.EditWidth = 140;
            this.barItemTimeStart.Id = 2;
            this.barItemTimeStart.Name = "barItemTimeStart";
            this.barItemTimeStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repTimeStart
            // 
            this.repTimeStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTimeStart.AutoHeight = false;
            this.repTimeStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeStart.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeStart.Name = "repTimeStart";
            // 
            // barItemTimeEnd
            // 
            this.barItemTimeEnd.Caption = "по:";
            this.barItemTimeEnd.Edit = this.repTimeEnd;
            this.barItemTimeEnd.EditWidth = 140;
            this.barItemTimeEnd.Id = 3;
            this.barItemTimeEnd.Name = "barItemTimeEnd";
            this.barItemTimeEnd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repTimeEnd
            // 
            this.repTimeEnd.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTimeEnd.AutoHeight = false;
            this.repTimeEnd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeEnd.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeEnd.Name = "repTimeEnd";
            // 
            // barItemArchiveType
            // 
            this.barItemArchiveType.Caption = "Данные:";
            this.barItemArchiveType.Edit = this.repArchiveType;
            this.barItemArchiveType.EditWidth = 140;
            this.barItemArchiveType.Id = 6;
            this.barItemArchiveType.Name = "barItemArchiveType";
            this.barItemArchiveType.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barItemArchiveType.EditValueChanged += new System.EventHandler(this.barItemArchiveType_EditValueChanged);
            // 
            // repArchiveType
            // 
            this.repArchiveType.AutoHeight = false;
            this.repArchiveType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repArchiveType.Name = "repArchiveType";
            // 
            // barAnalysisSettingTuple
            // 
            this.barAnalysisSettingTuple.AutoFillWidth = true;
            this.barAnalysisSettingTuple.Caption = "Критерий анализа:";
            this.barAnalysisSettingTuple.Edit = this.repositoryAnalysisSettingTuples;
            this.barAnalysisSettingTuple.EditWidth = 400;
            this.barAnalysisSettingTuple.Id = 9;
            this.barAnalysisSettingTuple.Name = "barAnalysisSettingTuple";
            this.barAnalysisSettingTuple.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barAnalysisSettingTuple.EditValueChanged += new System.EventHandler(this.barAnalysisSettingTuple_EditValueChanged);
            // 
            // repositoryAnalysisSettingTuples
            // 
            this.repositoryAnalysisSettingTuples.AutoHeight = false;
            this.repositoryAnalysisSettingTuples.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryAnalysisSettingTuples.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("SchemeEventName", "Наименование", 20, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.Ascending, DevExpress.Utils.DefaultBoolean.Default)});
            this.repositoryAnalysisSettingTuples.DisplayMember = "SchemeEventName";
            this.repositoryAnalysisSettingTuples.ImmediatePopup = true;
            this.repositoryAnalysisSettingTuples.KeyMember = "SchemeEvent";
            this.repositoryAnalysisSettingTuples.Name = "repositoryAnalysisSettingTuples";
            this.repositoryAnalysisSettingTuples.NullText = "";
            this.repositoryAnalysisSettingTuples.PopupFilterMode = DevExpress.XtraEditors.PopupFilterMode.Contains;
            // 
            // bar3
            // 
            this.bar3.BarName = "Строка состояния";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemStatus)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Строка состояния";
            // 
            // barItemStatus
            // 
            this.barItemStatus.Caption = "Готово";
            this.barItemStatus.Id = 5;
            this.barItemStatus.Name = "barItemStatus";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1037, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 481);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1037, 22);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 457);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1037, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 457);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "Action_Refresh.png");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_Settings, "Equip_Settings", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "Equip_Settings");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_AnalysisSettings, "Menu_AnalysisSettings", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection1.Images.SetKeyName(2, "Menu_AnalysisSettings");
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.MenuManager = this.barManager1;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(239, 449);
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.gridView_RowStyle);
            // 
            // chartControl
            // 
            this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControl.Legend.Name = "Default Legend";
            this.chartControl.Location = new System.Drawing.Point(0, 0);
            this.chartControl.Name = "chartControl";
            this.chartControl.SeriesSerializable = new DevExpress.XtraCharts.Series[0];
            this.chartControl.Size = new System.Drawing.Size(780, 449);
            this.chartControl.TabIndex = 0;
            // 
            // vspPrintHelper
            // 
            this.vspPrintHelper.AutoFitToPagesWidth = 1;
            this.vspPrintHelper.Bottom = 9.91D;
            this.vspPrintHelper.Component = this.gridControl;
            this.vspPrintHelper.Enabled = true;
            this.vspPrintHelper.ExportFileName = "Document";
            this.vspPrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.vspPrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.vspPrintHelper.Landscape = true;
            this.vspPrintHelper.Left = 20.07D;
            this.vspPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.vspPrintHelper.ReportFooter = null;
            this.vspPrintHelper.ReportHeader = null;
            this.vspPrintHelper.Right = 9.91D;
            this.vspPrintHelper.ScaleFactor = 100F;
            this.vspPrintHelper.Top = 9.91D;
            // 
            // vspSplitContainerControl1
            // 
            this.vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspSplitContainerControl1.Location = new System.Drawing.Point(0, 24);
            this.vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            // 
            // vspSplitContainerControl1.Panel1
            // 
            this.vspSplitContainerControl1.Panel1.Controls.Add(this.gridControl);
            this.vspSplitContainerControl1.Panel1.Text = "Panel1";
            // 
            // vspSplitContainerControl1.Panel2
            // 
            this.vspSplitContainerControl1.Panel2.Controls.Add(this.chartControl);
            this.vspSplitContainerControl1.Panel2.Text = "Panel2";
            this.vspSplitContainerControl1.Size = new System.Drawing.Size(1037, 457);
            this.vspSplitContainerControl1.SplitterPosition = 243;
            this.vspSplitContainerControl1.TabIndex = 9;
            // 
            // VspFormAnalysis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1037, 503);
            this.Controls.Add(this.vspSplitContainerControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormAnalysis.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Menu_Analysis_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "VspFormAnalysis";
            this.Text = "Анализ";
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repArchiveType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryAnalysisSettingTuples)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel1)).EndInit();
            this.vspSplitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel2)).EndInit();
            this.vspSplitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).EndInit();
            this.vspSplitContainerControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
