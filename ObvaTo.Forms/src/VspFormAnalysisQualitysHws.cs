/*
 * Lists a set of measure schemes and, for a chosen day range, sums each scheme's hourly archive
 * volumes from its first hot-water-supply channel into buckets picked by per-row flags, then shows
 * the totals, a norm flag and a status for each scheme in a grid. OnLoadData takes the scheme ids.
 * Shown and drag-drop start the VspThread worker with SkipAnalysis so it only lists names, while
 * Refresh runs the full analysis. worker_Work builds a result keyed by scheme id, marks the
 * schemes it cannot analyse, groups the rest by consumption scheme and queries the archive in
 * batches of up to 50 ids, and worker_Complete binds the rows to the grid. DataSource stays null
 * during a run, and the styling, filtering and selection code read it through data-source row
 * indices; MeasureSchemeIds changes on removal and drops and is copied at the start of each run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SpData;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
    public partial class VspFormAnalysisQualitysHws : VspDataForm
    {       
        /// <summary>
        /// Caps how many measure-scheme ids go into one archive query's IN list. worker_Work pages
        /// the available schemes of each consumption scheme through it, so 120 schemes become
        /// queries of 50, 50 and 20.
        /// </summary>
        private const int MaxCountMeasureSchemeForRequest = 50;

        /// <summary>
        /// Ids the form analyses. OnLoadData sets it, removal shrinks it and drops grow it;
        /// RunWorker copies it into a list each time, so the running worker never reads this set.
        /// </summary>
        private HashSet<int> MeasureSchemeIds;

        /// <summary>
        /// Rows shown in the grid. It is null from the start of a run until worker_Complete binds
        /// the new list, so every handler that indexes it first checks for null and range-checks
        /// the data-source row index.
        /// </summary>
        public BindingList<QualityHwsAnalisysByMeasureScheme> DataSource;

        /// <summary>
        /// Snapshot of inputs handed to the worker thread as its argument; TimeEnd is already
        /// widened to the last second of the chosen end day.
        /// </summary>
        public class WorkerSettings
        {
            public List<int> MeasureSchemeIds { get; set; }

            /// <summary>
            /// When true the worker only builds one row per scheme with its names and returns
            /// before any checks or archive reads.
            /// </summary>
            public bool SkipAnalysis { get; set; }

            public DateTime TimeStart { get; set; }

            public DateTime TimeEnd { get; set; }
        }

        /// <summary>
        /// Output of one run. It is returned even after an error, a cancellation or an early
        /// return, so the grid shows whatever rows were built.
        /// </summary>
        public class WorkerQualityHwsAnalisysResult
        {
            /// <summary>
            /// Keyed by measure-scheme id. Every loaded scheme gets an entry before any analysis,
            /// which lets SetError and the fill loop look rows up by id directly.
            /// </summary>
            public Dictionary<int, QualityHwsAnalisysByMeasureScheme> Rows { get; private set; } = new Dictionary<int, QualityHwsAnalisysByMeasureScheme>();

            public string Error { get; set; }

            /// <summary>
            /// Share of rows marked done, in whole percent by integer division: 7 done out of 20
            /// gives 700 / 20 = 35. An empty dictionary gives 0 instead of dividing by zero.
            /// </summary>
            public int Percent => Rows.Count == 0 ? 0 : 100 * Rows.Values.Count(it => it.IsDone) / Rows.Count;

            /// <summary>
            /// Marks a row finished with a status text instead of results, so it still counts
            /// toward Percent.
            /// </summary>
            private void SetError(QualityHwsAnalisysByMeasureScheme row, string error)
            {
                row.Status = error;
                row.IsDone = true;
            }

            /// <summary>
            /// Looks the row up by id; the scheme must already be in Rows, or the indexer throws.
            /// </summary>
            public void SetError(DbMeasureScheme measureSchemes, string error)
            {
                SetError(Rows[measureSchemes.Id], error);
            }

            /// <summary>
            /// Gives the same status to every scheme in a group, as when a whole consumption scheme
            /// or its archive table fails.
            /// </summary>
            public void SetError(IEnumerable<DbMeasureScheme> measureSchemes, string error)
            {
                foreach (var item in measureSchemes)
                {
                    SetError(item, error);
                }
            }
        }

        public VspFormAnalysisQualitysHws()
        {
            InitializeComponent();

            barItemFilter.Caption = "Показать/скрыть строку авто-фильтра";
            // The default period runs from one month ago to today, both truncated to midnight;
            // RunWorker later extends the end to 23:59:59 of that day.
            barItemTimeStart.EditValue = DateTime.Now.AddMonths(-1).Date;
            barItemTimeEnd.EditValue = DateTime.Now.Date;

            VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeStart);
            VspFormCommonHelper.SetDateTimeFormat(repTimeStart, DateTimeAccuracyLevelEnum.Minute);

            VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeEnd);
            VspFormCommonHelper.SetDateTimeFormat(repTimeEnd, DateTimeAccuracyLevelEnum.Minute);

            // One check editor instance, shared by the norm column and by every nullable bool
            // column found below.
            var repBool = CreateBoolEditorInstance();

            // Each column keeps its PropertyInfo in Tag, which the cell styler and the bool-editor
            // pass compare against. The first column is pinned left so the scheme name stays
            // visible while scrolling.
            var col = AddColumn(QualityHwsAnalisysByMeasureScheme.MeasureSchemeProperty, 370);
            col.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            AddColumn(QualityHwsAnalisysByMeasureScheme.NodeProperty, 300);
            AddColumn(QualityHwsAnalisysByMeasureScheme.SchemeProperty, 200);
            AddColumn(QualityHwsAnalisysByMeasureScheme.SourceProperty, 130);
            AddColumn(QualityHwsAnalisysByMeasureScheme.StatusProperty, 130);            
            AddColumn(QualityHwsAnalisysByMeasureScheme.VMore75Property, 80);            
            AddColumn(QualityHwsAnalisysByMeasureScheme.VMore60less75Property, 80);            
            AddColumn(QualityHwsAnalisysByMeasureScheme.VMore57less60Property, 80);
            AddColumn(QualityHwsAnalisysByMeasureScheme.VMore54less57Property, 80);
            AddColumn(QualityHwsAnalisysByMeasureScheme.VMore51less54Property, 80);
            AddColumn(QualityHwsAnalisysByMeasureScheme.Vless51Property, 80);
            AddColumn(QualityHwsAnalisysByMeasureScheme.tNormaEventProperty, 80).ColumnEdit = repBool;

            // The columns must exist before the saved layout is applied, because
            // RestoreSettingColumn looks columns up by name.
            gridControl.OnAfterLoadData();
            RestoreSettingColumn();
            // bool
            foreach (DevExpress.XtraGrid.Columns.GridColumn column in gridView.Columns)
            {
                // Every column bound to a bool? property also gets the shared check editor;
                // columns without a PropertyInfo tag are left as they are.
                var prop = column.Tag as PropertyInfo;
                if (prop != null && prop.PropertyType == typeof(bool?))
                {
                    column.ColumnEdit = repBool;
                }
            }

            // Makes the bar manager build its item links now so the First lookups below can find
            // them; First throws if a link is absent.
            barManager.ForceInitialize();
            // Registers each header link with the link that follows it, so UpdateEnabledBarItems
            // can move the group separator to that link when the header is hidden.
            RegBarGroupItemLink(popupMenu1.ItemLinks.First(c => c.Item == barItemNewMeasureSchemeList), popupMenu1.ItemLinks.First(c => c.Item == barItemNewEquipList));
            RegBarGroupItemLink(bar1.ItemLinks.First(c => c.Item == barItemOpen), bar1.ItemLinks.First(c => c.Item == barItemRemove));
            RegBarGroupItemLink(popupMenu1.ItemLinks.First(c => c.Item == barItemOpen), popupMenu1.ItemLinks.First(c => c.Item == barItemRemove));

            // Adds the print helper's menu to the service toolbar; the helper prints the grid
            // control set in the designer.
            vspPrintHelper.CreateMenu(bar1);
        }

        /// <summary>
        /// Check items whose Tag is a PropertyInfo of a bool? row property;
        /// gridView_CustomRowFilter reads their Checked state.
        /// </summary>
        private List<DevExpress.XtraBars.BarCheckItem> filterBarItems = new List<DevExpress.XtraBars.BarCheckItem>();

        /// <summary>
        /// Sets the fixed window title and reuses it as the export file name.
        /// </summary>
        private void SetText()
        {
            Text = string.Format("Анализ качества поставки ГВС");
            vspPrintHelper.ExportFileName = Text;
        }

        /// <summary>
        /// Runs before the first worker run. It checks the analysis right and throws if it is
        /// denied, opens the form's own unit of work (used later by GetSelectedMeasureSchemes), and
        /// takes the scheme ids from the parameters.
        /// </summary>
        protected override void OnLoadData()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AnalysisQualityHws);

            Session = VspClient.Default.CreateUnitOfWork();

            // If several selected-data objects are passed, the last one wins, because each
            // assignment replaces the previous one.
            foreach (var item in Params.Objects)
            {
                var data = item as VspSelectedData;
                if (data != null)
                {
                    MeasureSchemeIds = data.TotalMeasureSchemeIds;
                }
            }

            // The form cannot work without a selected-data parameter, so loading fails here.
            if (MeasureSchemeIds == null)
            {
                throw new ArgumentNullException("MeasureSchemes");
            }

            SetText();
            // The right is checked once now and again on every later rights change; losing it
            // closes the form.
            OnUserRightsChanged();

            SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.AnalysisQualityHws))
            {
                Close();
            }
        }

        /// <summary>
        /// Starts a background run with a fresh snapshot of inputs and ignores the call while a run
        /// is active. skipAnalysis true only fills the names; Shown and drag-drop use it.
        /// </summary>
        private void RunWorker(bool skipAnalysis = false)
        {
            if (worker.IsWork)
            {
                return;
            }

            // The grid and DataSource are cleared first, so the styling, filtering and selection
            // code see no rows while the worker rebuilds them, and the selection counter hides.
            gridControl.DataSource = null;
            DataSource = null;
            UpdateStatusCounts();

            // The date editors do not allow null input, so the casts get a value. The end becomes
            // the last second of its day: the end day's midnight plus one day minus one second
            // gives 23:59:59.
            var settings = new WorkerSettings()
            {
                MeasureSchemeIds = MeasureSchemeIds.ToList(),
                TimeStart = ((DateTime)barItemTimeStart.EditValue).Date,
                TimeEnd = ((DateTime)barItemTimeEnd.EditValue).Date.AddDays(1).AddSeconds(-1),
                SkipAnalysis = skipAnalysis
            };

            worker.Run(settings);
        }

        /// <summary>
        /// Runs on the worker thread. It builds a row per scheme, marks schemes that lack
        /// equipment, a known equipment type or valid settings, then reads each consumption
        /// scheme's hourly archive in batches and sums the volumes into buckets. The finally block
        /// disposes the session bag and publishes the result.
        /// </summary>
        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Progress without a percent, so UpdateWorkerStatus shows the marquee bar until the
            // first percent arrives.
            worker.SetProgress();

            VspDataSessionBase sessionBag = null;
            var result = new WorkerQualityHwsAnalisysResult();

            try
            {
                // A separate session bag, distinct from the form's Session, because this code runs
                // off the UI thread.
                sessionBag = VspClient.Default.CreateSessionBag();
                var settings = (WorkerSettings)e.Argument;

                // Loaded from the id snapshot; every loaded scheme gets a row in the loop below,
                // even if it fails later.
                var measureSchemes = sessionBag.SessionSpDef.GetObjectsByKeys<DbMeasureScheme>(settings.MeasureSchemeIds, true).ToList();

                foreach (var measureScheme in measureSchemes)
                {
                    var graph = new QualityHwsAnalisysByMeasureScheme();
                    graph.MeasureSchemeId = measureScheme.Id;
                    graph.MeasureScheme = measureScheme.FullName;
                    graph.Node = measureScheme.NodeId.FullName;
                    graph.Source = measureScheme.TemperatureGraphId?.Name;
                    graph.Scheme = measureScheme.SchemeId?.Name;
                    result.Rows[measureScheme.Id] = graph;
                }

                // The return still passes through finally, so the rows holding only names reach
                // worker_Complete.
                if (settings.SkipAnalysis)
                {
                    return;
                }

                // This check runs after the rows are built, so an inverted period shows the list
                // with the message as the status text.
                if (settings.TimeStart > settings.TimeEnd)
                {
                    throw new UserException("Время начала периода позже окончания периода");
                }

                List<DbMeasureScheme> measureSchemeAvailable = null;
                // Both ends become hourly archive timestamps; the query compares their integer
                // forms, with both ends included.
                var timeStampStart = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], settings.TimeStart);
                var timeStampEnd = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], settings.TimeEnd);

                TemperatureGraphAnalysisProperties.FromDb(sessionBag.SessionSpDef, null);

                // Settings are loaded once for all distinct equipment of the schemes; schemes
                // without equipment are left out of this load.
                var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(sessionBag.SessionSpDef, measureSchemes
                    .Select(it => it.NodeEquipId?.EquipId)
                    .Where(it => it != null).Distinct());

                measureSchemeAvailable = new List<DbMeasureScheme>();
                foreach (var measureScheme in measureSchemes)
                {
                    // Schemes without node equipment get the skipped status and are kept out of
                    // the queries.
                    if (measureScheme.NodeEquipId?.EquipId == null)
                    {
                        result.SetError(measureScheme, "Пропущено");
                        continue;
                    }

                    var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                    if (equipType == null)
                    {
                        result.SetError(measureScheme, "Не удалось определить модель прибора");
                        continue;
                    }

                    // Missing settings and settings that fail the archive-read check get the same
                    // status.
                    if (!equipSettings.TryGetValue(measureScheme.NodeEquipId.EquipId.Id, out EquipSettingsInfo equipSetting) ||
                        equipType.CheckEquipSettings(equipSetting, EquipSettingsCheckReasonEnum.ReadArchives, true) != EquipSettingsCheckResultEnum.Ok)
                    {
                        result.SetError(measureScheme, "Не заданы настройки прибора");
                        continue;
                    }

                    measureSchemeAvailable.Add(measureScheme);
                }

                measureSchemes = measureSchemeAvailable;

                // First real percent; rows that already failed above count as done.
                worker.SetProgress(result.Percent);

                // Schemes in one group share a consumption scheme, so each group needs one scheme
                // load, one channel lookup and one archive class. Cancellation is checked at the
                // start of each group.
                foreach (var schemeGroup in measureSchemes.GroupBy(it => it.SchemeId))
                {
                    if (e.Cancel)
                    {
                        return;
                    }

                    var scheme = SchemeInfo.Load(FileStore.FromDatabase(schemeGroup.Key));
                    // A scheme that cannot be loaded fails every member of the group.
                    if (scheme == null)
                    {
                        result.SetError(schemeGroup, "Не удалось определить схему потребления");
                        worker.SetProgress(result.Percent);
                        continue;
                    }
                    // Only the hot-water-supply channel with number 1 is analysed; a scheme
                    // without it marks the whole group as skipped.
                    var schemChannelHwsIn = scheme.Channels.FirstOrDefault(it => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.HotWaterSupply, 1)));

                    if (schemChannelHwsIn == null)
                    {
                        result.SetError(schemeGroup, "Пропущено");
                        worker.SetProgress(result.Percent);
                        continue;
                    }

                    measureSchemeAvailable = schemeGroup.ToList();
                    if (measureSchemeAvailable.ToList().Count != schemeGroup.Count())
                    {
                        worker.SetProgress(result.Percent);
                    }

                    if (measureSchemeAvailable.Count == 0)
                    {
                        continue;
                    }

                    // The hourly archive class for this scheme. When its table does not exist, the
                    // group is marked failed rather than queried.
                    var archiveClassInfo = scheme.GetXPClassInfo(sessionBag, ArchiveTypeEnum.Hour);

                    if (!VspDataHelper.StorageTableExists(sessionBag.SessionSpData, archiveClassInfo))
                    {
                        result.SetError(measureSchemeAvailable, "В базе данных отсутствует таблица архива");
                        worker.SetProgress(result.Percent);
                        continue;
                    }

                    // The two channel parameters whose field names become the third and fourth
                    // selected columns.
                    var baseIn     = schemChannelHwsIn.SchemeParams[CommonParamEnum.BaseIn];
                    var flowTypeIn = schemChannelHwsIn.SchemeParams[CommonParamEnum.FlowTypeIn];

                    // The column order fixes the indices read below: 0 is the scheme id, 1 the
                    // time, 2 the base field and 3 the flow-type field.
                    var criteria = new CriteriaOperatorCollection();
                    criteria.Add(DbArchiveMeasureScheme.Fields.MeasureSchemeId);
                    criteria.Add(DbArchiveMeasureScheme.Fields.Time);
                    criteria.Add(new OperandProperty(baseIn.GetFieldName()));                    
                    criteria.Add(new OperandProperty(flowTypeIn.GetFieldName()));
            
                    // Batch loop. Skip receives the current offset when it is called, so
                    // incrementing skip before the batch is used does not shift it. With 120
                    // schemes the batches hold 50, 50 and 20, then the fourth Take is empty and
                    // the loop ends.
                    var skip = 0;
                    IEnumerable<DbMeasureScheme> measureSchemeCurrent;
                    while ((measureSchemeCurrent = measureSchemeAvailable.Skip(skip).Take(MaxCountMeasureSchemeForRequest)).Count() > 0)
                    {
                        if (e.Cancel)
                        {
                            return;
                        }
                        skip += MaxCountMeasureSchemeForRequest;

                        // Archive rows for this batch's ids whose hourly timestamp lies in the
                        // range, both ends included.
                        var filter = CriteriaOperator.And(
                            new InOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, measureSchemeCurrent.Select(it => new ConstantValue(it.Id))),
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampEnd.ToInt()), BinaryOperatorType.LessOrEqual)
                            );

                        // Groups the result rows by the scheme id in column 0, so each scheme
                        // finds its rows with one lookup.
                        var dataByMeasureScheme = sessionBag.SessionSpData.SelectData(archiveClassInfo, criteria, filter, null, null, false, 0, 0, null)
                                                            .Cast<object[]>().GroupBy(it => (int)it[0]).ToDictionary(it => it.Key, it => it.ToArray());

                        foreach (var measureScheme in measureSchemeCurrent)
                        {
                            var rows = new List<QualityHwsAnalisysRow>();
                            if (dataByMeasureScheme.TryGetValue(measureScheme.Id, out var dataRows))
                            {
                                foreach (var dataRow in dataRows)
                                {
                                    double? VHwsIn  = null;
                                    double? Thws = null;

                                    // Column 2 becomes VHwsIn, rounded to 2 places, and column 3
                                    // becomes Thws, rounded to 3; null columns stay null.
                                    if (dataRow[2] != null) VHwsIn  = Convert.ToDouble(dataRow[2]).Round(2);

                                    if (dataRow[3] != null) Thws = Convert.ToDouble(dataRow[3]).Round(3);

                                    rows.Add(new QualityHwsAnalisysRow(Thws, VHwsIn));
                                }
                            }

                            // A scheme with no archive rows in the range gets a status instead of
                            // bucket values.
                            if (rows.Count == 0)
                            {
                                result.SetError(measureScheme, "Нет данных за указанный период");
                                continue;
                            }

                            var row = result.Rows[measureScheme.Id];

                            // Each bucket sums VHwsIn over the rows whose matching flag is true.
                            // The nullable Sum skips null volumes and yields 0 when no row
                            // matches.
                            row.VMore75 = rows.Where(c => c.TMore75Event.Value).Sum(c => c.VHwsIn).Round(3);
                            row.VMore60less75 = rows.Where(c => c.TMore60less75Event.Value).Sum(c => c.VHwsIn).Round(3);
                            row.VMore57less60 = rows.Where(c => c.TMore57less60Event.Value).Sum(c => c.VHwsIn).Round(3);
                            row.VMore54less57 = rows.Where(c => c.TMore54less57Event.Value).Sum(c => c.VHwsIn).Round(3);
                            row.VMore51less54 = rows.Where(c => c.TMore51less54Event.Value).Sum(c => c.VHwsIn).Round(3);
                            row.Vless51 = rows.Where(c => c.Tless51Event.Value).Sum(c => c.VHwsIn).Round(3);

                            // True only when the 60–75 bucket has volume and every other bucket is
                            // zero. Buckets 0, 12.5, 0, 0, 0, 0 give true; adding 0.2 to Vless51
                            // gives false.
                            row.tNormaEvent = row.VMore75 == 0 &&
                            row.VMore57less60 == 0 &&
                            row.VMore54less57 == 0 &&
                            row.VMore51less54 == 0 &&
                            row.Vless51 == 0 && row.VMore60less75 > 0;

                            row.Status = "Выполнено";
                            row.IsDone = true;
                        }

                        // Reports progress after each batch, counting all rows done so far.
                        worker.SetProgress(result.Percent);
                    }
                }
            }
            catch (UserException exc)
            {
                // A UserException's text is shown as is; any other exception is replaced by a
                // generic message.
                result.Error = exc.Message;
            }
            catch
            {
                result.Error = "При запросе данных произошла ошибка";
            }
            finally
            {
                // e.Result is set here, so cancellation, an early return and errors all deliver
                // the partial result.
                sessionBag?.Dispose();
                e.Result = result;
            }
        }

        /// <summary>
        /// Ignored once the form is disposed. A missing percent makes UpdateWorkerStatus show the
        /// marquee, and a value shows the percent bar.
        /// </summary>
        private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            UpdateWorkerStatus("Запрос данных...", e.Percent);
        }

        /// <summary>
        /// Binds the result rows in the dictionary's enumeration order, shows the run's error in
        /// place of the ready status if there is one, and refreshes the selection counter.
        /// </summary>
        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            var status = "Готово";

            if (e.Result is WorkerQualityHwsAnalisysResult qualityHwsAnalisysResult)
            {
                DataSource = new BindingList<QualityHwsAnalisysByMeasureScheme>(qualityHwsAnalisysResult.Rows.Values.ToList());
                gridControl.DataSource = DataSource;
                gridControl.OnAfterLoadData();

                if (!qualityHwsAnalisysResult.Error.IsNullOrWhiteSpace())
                {
                    status = qualityHwsAnalisysResult.Error;
                }
            }

            UpdateWorkerStatus(status);
            UpdateStatusCounts();
        }

        private void barItemRefrech_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            RunWorker();
        }

        private void barItemCancel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Requests cancellation; the worker stops at its next group or batch check and still
            // returns the rows it built.
            worker.Cancel();
            UpdateWorkerStatus("Запрос данных отменен");
        }

        /// <summary>
        /// Creates a visible column bound by property name, with its caption taken from the
        /// property's description; Tag keeps the PropertyInfo for later lookups.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn AddColumn(PropertyInfo property, int? width = null)
        {
            var column = new DevExpress.XtraGrid.Columns.GridColumn();
            column.Tag = property;
            column.FieldName = property.Name;
            column.Caption = VspCommonHelper.GetDescription(property);
            column.Visible = true;
            if (width.HasValue)
            {
                column.Width = width.Value;
            }
            gridView.Columns.Add(column);

            return column;
        }

        /// <summary>
        /// Paints a cell in the danger colour when it breaks the norm: positive volume in any
        /// bucket except 60–75, zero volume in 60–75, or a false norm flag. The bounds check skips
        /// handles that do not map to a DataSource row.
        /// </summary>
        private void gridView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            if (DataSource != null)
            {
                var index = gridView.GetDataSourceRowIndex(e.RowHandle);
                if (index >= 0 && index < DataSource.Count)
                {
                    var row = DataSource[index];
                    var column = e.Column.Tag as PropertyInfo;
                    if (column != null)
                    {
                        if (column == QualityHwsAnalisysByMeasureScheme.Vless51Property)
                        {
                            if (row.Vless51 > 0)
                            {
                                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                                e.Appearance.Options.UseForeColor = true;
                            }
                        }
                        else if (column == QualityHwsAnalisysByMeasureScheme.VMore51less54Property)
                        {
                            if (row.VMore51less54 > 0)
                            {
                                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                                e.Appearance.Options.UseForeColor = true;
                            }
                        }
                        else if (column == QualityHwsAnalisysByMeasureScheme.VMore54less57Property)
                        {
                            if (row.VMore54less57 > 0)
                            {
                                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                                e.Appearance.Options.UseForeColor = true;
                            }
                        }
                        else if (column == QualityHwsAnalisysByMeasureScheme.VMore57less60Property)
                        {
                            if (row.VMore57less60 > 0)
                            {
                                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                                e.Appearance.Options.UseForeColor = true;
                            }
                        }
                        else if (column == QualityHwsAnalisysByMeasureScheme.VMore60less75Property)
                        {
                            // This bucket is inverted: an empty 60–75 bucket is the warning case.
                            if (row.VMore60less75 == 0)
                            {
                                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                                e.Appearance.Options.UseForeColor = true;
                            }
                        }

                        else if (column == QualityHwsAnalisysByMeasureScheme.VMore75Property)
                        {
                            if (row.VMore75 > 0)
                            {
                                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                                e.Appearance.Options.UseForeColor = true;
                            }
                        }
                        else if (column == QualityHwsAnalisysByMeasureScheme.tNormaEventProperty)
                        {
                            if (row.tNormaEvent == false)
                            {
                                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                                e.Appearance.Options.UseForeColor = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides a row only when at least one filter item is checked and none of the checked
        /// properties is true for the row, so checked items combine with OR; a null value counts as
        /// false.
        /// </summary>
        private void gridView_CustomRowFilter(object sender, DevExpress.XtraGrid.Views.Base.RowFilterEventArgs e)
        {
            if (DataSource != null && e.ListSourceRow >= 0 && e.ListSourceRow < DataSource.Count)
            {
                var row = DataSource[e.ListSourceRow];

                if (filterBarItems.Any(it => it.Checked) && !filterBarItems.Any(it => it.Checked && ((bool?)((PropertyInfo)it.Tag).GetValue(row)).GetValueOrDefault()))
                {
                    e.Visible = false;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Opens a new measure-scheme list, under the previous form, holding the selected schemes;
        /// an empty selection does nothing.
        /// </summary>
        private void barNewMeasureSchemeList_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var measureSchemes = GetSelectedMeasureSchemes();
            if (measureSchemes.Count > 0)
            {
                VspFormManager.OpenForm<VspFormMeasureSchemeList>(Params.PreviousForm,
                    VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new VspSelectedData(measureSchemes));
            }
        }

        /// <summary>
        /// Same as above, but opens an equipment list for the selected schemes.
        /// </summary>
        private void barNewEquipList_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var measureSchemes = GetSelectedMeasureSchemes();
            if (measureSchemes.Count > 0)
            {
                VspFormManager.OpenForm<VspFormEquipList>(Params.PreviousForm,
                    VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new VspSelectedData(measureSchemes));
            }
        }

        /// <summary>
        /// Maps the selected row handles to DataSource entries and drops handles outside the list;
        /// returns an empty list when no data is bound.
        /// </summary>
        private List<QualityHwsAnalisysByMeasureScheme> GetSelectedRows()
        {
            if (DataSource != null)
            {
                return gridView.GetSelectedRows()
                    .Select(it => gridView.GetDataSourceRowIndex(it))
                    .Where(it => it >= 0 && it < DataSource.Count)
                    .Select(it => DataSource[it]).ToList();
            }
            return new List<QualityHwsAnalisysByMeasureScheme>();
        }

        /// <summary>
        /// Reloads the selected schemes by id through the form's Session, the unit of work opened
        /// in OnLoadData.
        /// </summary>
        private List<DbMeasureScheme> GetSelectedMeasureSchemes()
        {
            var ids = GetSelectedRows().Select(it => it.MeasureSchemeId).ToList();
            if (ids.Count > 0)
            {
                return Session.GetObjectsByKeys<DbMeasureScheme>(ids, true).ToList();
            }
            return new List<DbMeasureScheme>();
        }

        /// <summary>
        /// Only row clicks show the form's popup menu at the click point; menus for other grid
        /// areas are left unchanged.
        /// </summary>
        private void gridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == DevExpress.XtraGrid.Views.Grid.GridMenuType.Row)
            {
                popupMenu1.ShowPopup(gridControl.PointToScreen(e.Point));
            }
        }

        /// <summary>
        /// Acts only when exactly one scheme is selected, and passes the same day-rounded period
        /// that RunWorker uses.
        /// </summary>
        private void barItemOpen_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var measureSchemes = GetSelectedMeasureSchemes();
            if (measureSchemes.Count == 1)
            {
                VspFormManager.OpenForm<VspFormAnalysisQualityHws>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Edit,
                    measureSchemes[0], ((DateTime)barItemTimeStart.EditValue).Date, ((DateTime)barItemTimeEnd.EditValue).Date.AddDays(1).AddSeconds(-1)); // Доконца 
            }
        }

        /// <summary>
        /// After confirmation, removes the rows from the grid and their ids from MeasureSchemeIds,
        /// so the next run leaves them out. BeginUpdate and EndUpdate bracket the edits, and the
        /// OnBeginUpdate and OnEndUpdate overrides below batch the grid refresh.
        /// </summary>
        private void barItemRemove_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var rows = GetSelectedRows();
            if (rows.Count > 0 && XtraMessageBox.Show(ParentForm, "Удалить выбранные точки учета?",
                VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                if (DataSource != null)
                {
                    BeginUpdate();
                    foreach (var row in rows)
                    {
                        DataSource.Remove(row);
                        MeasureSchemeIds.Remove(row.MeasureSchemeId);
                    }
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Toggle: any active filter or a visible auto-filter row clears all filters and hides the
        /// row; otherwise the row is shown and focused for typing.
        /// </summary>
        private void barItemFilter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!gridView.ActiveFilterString.IsNullOrWhiteSpace() || gridView.OptionsView.ShowAutoFilterRow)
            {
                gridView.ClearColumnsFilter();
                gridView.OptionsView.ShowAutoFilterRow = false;
            }
            else
            {
                gridView.OptionsView.ShowAutoFilterRow = true;
                gridView.FocusedRowHandle = DevExpress.XtraGrid.GridControl.AutoFilterRowHandle;
            }
        }

        private void gridView_ColumnFilterChanged(object sender, EventArgs e)
        {
            UpdateStatusCounts();
            // Image 7, the clear-filter icon, while an enabled filter is active; image 6
            // otherwise.
            barItemFilter.ImageIndex = !gridView.ActiveFilterString.IsNullOrWhiteSpace() && gridView.ActiveFilterEnabled ? 7 : 6;
        }

        private void gridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            RaiseSelectionChanged();
        }

        private void gridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            RaiseSelectionChanged();
        }

        private void gridView_RowCellClick(object sender, DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs e)
        {
            // A double-click on a data cell acts like the Open button.
            if (e.Clicks == 2 && e.Column != null)
            {
                barItemOpen_ItemClick(sender, new DevExpress.XtraBars.ItemClickEventArgs(barItemOpen, null));
            }
        }

        private void gridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens and Delete removes; the key is suppressed so the grid does not handle it
            // as well.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    barItemOpen_ItemClick(sender, new DevExpress.XtraBars.ItemClickEventArgs(barItemOpen, null));
                    break;
                case Keys.Delete:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    barItemRemove_ItemClick(sender, new DevExpress.XtraBars.ItemClickEventArgs(barItemRemove, null));
                    break;
            }
        }

        /// <summary>
        /// Selection changes refresh the counter and which bar items are visible.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
        {
            UpdateStatusCounts();
            UpdateEnabledBarItems();
        }

        /// <summary>
        /// Shows each item only when it can act: Open needs exactly one row resolving to one
        /// scheme, Remove needs any row, and the list commands need equipment or schemes in the
        /// selection. It then recomputes the group separators.
        /// </summary>
        private void UpdateEnabledBarItems()
        {
            var rows = GetSelectedRows();
            var measureSchemes = GetSelectedMeasureSchemes();
            var data = new VspSelectedData(measureSchemes);

            barItemOpen.Visibility = BarSetting.SetVisibility(rows.Count == 1 && measureSchemes.Count == 1).Visibility.Value;
            barItemRemove.Visibility = BarSetting.SetVisibility(rows.Count > 0).Visibility.Value;
            barItemNewEquipList.Visibility = BarSetting.SetVisibility(data.HasAnyEquip).Visibility.Value;
            barItemNewMeasureSchemeList.Visibility = BarSetting.SetVisibility(data.HasAnyMeasureScheme).Visibility.Value;

            // показываем разделители групп пунктов, если в группе есть хотя бы один видимый пункт
            if (!DesignMode)
            {
                // For each registered group, beginGroup starts as the header's separator flag only
                // when the header is hidden; the first visible member takes it and the others get
                // none. With Open hidden, Remove inherits Open's separator; with Open visible,
                // Remove gets none.
                bool? beginGroup = null;
                foreach (var group in BarItemLinkGroups)
                {
                    if (group.Key.Item != null)
                    {
                        beginGroup = group.Key.BeginGroup && group.Key.Item.Visibility == DevExpress.XtraBars.BarItemVisibility.Never;

                        for (int i = 0; i < group.Value.Count; i++)
                        {
                            if (group.Value[i].Item.Visibility != DevExpress.XtraBars.BarItemVisibility.Never && beginGroup != null)
                            {
                                group.Value[i].BeginGroup = beginGroup.Value;
                                beginGroup = null;
                            }
                            else
                            {
                                group.Value[i].BeginGroup = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads IsWork at call time. While the worker runs it locks Refresh and the period
        /// editors, shows Cancel, and shows the marquee when no percent is given or the percent bar
        /// when one is.
        /// </summary>
        private void UpdateWorkerStatus(string status, int? percent = null)
        {
            var isWork = worker.IsWork;
            barItemRefrech.Enabled = !isWork;
            barItemTimeStart.Enabled = !isWork;
            barItemTimeEnd.Enabled = !isWork;
            barItemMarqueeProgress.SetVisibility(isWork && !percent.HasValue);
            barItemProgress.SetVisibility(isWork && percent.HasValue);
            barItemCancel.SetVisibility(isWork);
            barItemStatus.Caption = status;
            if (percent.HasValue)
            {
                barItemProgress.EditValue = percent;
            }
        }

        /// <summary>
        /// The counter shows selected, visible and total row counts while data is bound and hides
        /// otherwise; Visibility is written only when it changes.
        /// </summary>
        private void UpdateStatusCounts()
        {
            string statusCounts = null;
            if (DataSource != null)
            {
                statusCounts = VspFormCommonHelper.GetStatusCountText(gridView.SelectedRowsCount, gridView.RowCount, DataSource.Count);
            }

            if (!statusCounts.IsNullOrWhiteSpace())
            {
                barItemStatusSelection.Caption = statusCounts;
                if (barItemStatusSelection.Visibility != DevExpress.XtraBars.BarItemVisibility.Always)
                {
                    barItemStatusSelection.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
            }
            else
            {
                if (barItemStatusSelection.Visibility != DevExpress.XtraBars.BarItemVisibility.Never)
                {
                    barItemStatusSelection.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
            }
        }

        /// <summary>
        /// Maps a header link to the links that follow it; RegBarGroupItemLink fills it in the
        /// constructor and UpdateEnabledBarItems reads it.
        /// </summary>
        private Dictionary<DevExpress.XtraBars.BarItemLink, List<DevExpress.XtraBars.BarItemLink>> BarItemLinkGroups { get; set; } = new Dictionary<DevExpress.XtraBars.BarItemLink, List<DevExpress.XtraBars.BarItemLink>>();
        /// <summary>
        /// Appends the item to the header's group, creating the group on first use; registering the
        /// same pair twice adds a duplicate entry.
        /// </summary>
        protected void RegBarGroupItemLink(DevExpress.XtraBars.BarItemLink groupHeader, DevExpress.XtraBars.BarItemLink item)
        {
            if (!BarItemLinkGroups.TryGetValue(groupHeader, out var groupItems))
            {
                groupItems = new List<DevExpress.XtraBars.BarItemLink>();
                BarItemLinkGroups.Add(groupHeader, groupItems);
            }

            groupItems.Add(item);
        }

        protected override void OnBeginUpdate()
        {
            // Suspends grid data updates while DataSource is edited in bulk, as in removal.
            gridView.BeginDataUpdate();
        }

        protected override void OnEndUpdate()
        {
            // Resumes updates and raises selection change, so the counts and buttons reflect the
            // removed rows.
            gridView.EndDataUpdate();
            RaiseSelectionChanged();
        }

        private void VspFormAnalysisTemperatureGraphs_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Aborts a running worker when the form closes.
            worker.Abort(true);
        }

        private void VspFormAnalysisTemperatureGraphs_Shown(object sender, EventArgs e)
        {
            // The first run only fills the names; Refresh runs the analysis.
            RunWorker(true);
        }

        /// <summary>
        /// Accepts a drag only from another control that carries selected data whose schemes are
        /// eligible for this analysis.
        /// </summary>
        private void gridControl_DragOver(object sender, DragEventArgs e)
        {
            var data = VspDragObject.GetData(e.Data);
            if (data != null && data.SourceControl != this && data.DragObject is VspSelectedData)
            {
                var selectedData = (VspSelectedData)data.DragObject;
                if (selectedData.HasAnyMeasureSchemeForAnalysisQualityHws && selectedData.TotalMeasureSchemeIds.Count > 0)
                {
                    e.Effect = DragDropEffects.Move;
                    return;
                }
            }

            e.Effect = DragDropEffects.None;
        }

        private void gridControl_DragDrop(object sender, DragEventArgs e)
        {
            var data = VspDragObject.GetData(e.Data);
            if (data != null && data.SourceControl != this && data.DragObject is VspSelectedData)
            {
                // проверка отключена так как в форме врозможность добавить оборудование с любой страницы  
                // и в существующиие точки учета
                var selectedData = (VspSelectedData)data.DragObject;
                // Adds the dropped ids and reloads names only. If a run is already active,
                // RunWorker ignores this call, but the ids stay for the next refresh.
                MeasureSchemeIds.AddRange(selectedData.TotalMeasureSchemeIds);
                RunWorker(true);
            }
        }

        /// <summary>
        /// Applies saved column visibility and order from the form configuration. Names containing
        /// "col" are matched by the text after it, so "colStatus" finds the column named Status;
        /// names with no matching column are skipped.
        /// </summary>
        private void RestoreSettingColumn()
        {
            var gridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            foreach (ConfigurationElement item in FormConfiguration.Elements)
            {
                if (item is VspFormConfigurationGridControl configGrid)
                {
                    foreach (ConfigurationElementColumn configCol in configGrid.Columns)
                    {
                        if (configCol.Name.Contains("col"))
                        {
                            gridColumn = gridView.Columns[configCol.Name.Split(new string[] { "col" }, StringSplitOptions.None)[1]];
                            if (gridColumn != null)
                            {
                                gridColumn.Visible = configCol.Visible;
                                if (configCol.VisibleIndex.HasValue) gridColumn.VisibleIndex = configCol.VisibleIndex.Value;
                                gridColumn.OptionsColumn.AllowShowHide = true;
                                gridColumn.OptionsColumn.ShowInCustomizationForm = true;
                                gridColumn.OptionsColumn.AllowMove = true;

                            }
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which holds the worker, the print helper and the
            // bar manager created with it, before the base form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
