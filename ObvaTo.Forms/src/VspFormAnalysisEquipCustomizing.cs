/*
 * Shows, for one piece of equipment, how its collected configuration parameters compared with a
 * "standard" set and a "project" set over a chosen date range. It shows the results in a master
 * grid of poll times with an embedded detail grid of parameters. OnLoadData resolves the
 * equipment, reads the saved column-visibility settings and an optional date range, then calls
 * InitGrid and UpdateData. InitGrid must run first because it creates the DataSet, the two tables
 * and the "Params" relation that UpdateData fills. UpdateData reloads everything inside
 * BeginUpdate/EndUpdate. The RowCellStyle handlers paint mismatches, and the settings dialog
 * toggles which detail columns are visible and persists the choice.
 */
namespace ObvaTo.Forms
{
    using System.Linq;
    using System;
    using System.Data;
    using ObvaTo.Data;
    using ObvaTo.Data.SpDef;
    using ObvaTo.Services.Clients;
    public partial class VspFormAnalysisEquipCustomizing : VspDataForm
    {
        /// <summary>
        /// Equipment loaded in DataSession; the data-event handlers compare incoming objects with
        /// it by reference, and UpdateData only uses its Id to re-fetch it in a separate session.
        /// </summary>
        private DbEquip Equip;

        /// <summary>
        /// Created by InitGrid, so these stay null until OnLoadData runs; the RowCellStyle handlers
        /// check the tables for null for that reason.
        /// </summary>
        private global::System.Data.DataSet dataSet;
        private global::System.Data.DataTable tableMaster;
        private global::System.Data.DataColumn cMasterTime;
        private global::System.Data.DataColumn cMasterStandart;
        private global::System.Data.DataColumn cMasterProject;
        private global::System.Data.DataTable tableDetail;
        private global::System.Data.DataColumn cDetailTime;
        private global::System.Data.DataColumn cDetailName;
        private global::System.Data.DataColumn cDetailCurrent;
        private global::System.Data.DataColumn cDetailStandart;
        private global::System.Data.DataColumn cDetailStandartIsEqual;
        private global::System.Data.DataColumn cDetailProject;
        private global::System.Data.DataColumn cDetailProjectIsEqual;
        private global::System.Data.DataColumn cDetailCurrentDisplayText;
        private global::System.Data.DataColumn cDetailStandartDisplayText;
        private global::System.Data.DataColumn cDetailProjectDisplayText;

        /// <summary>
        /// The default range runs from one month ago to today, both at midnight; OnLoadData may
        /// overwrite it with two DateTime parameters.
        /// </summary>
        public VspFormAnalysisEquipCustomizing()
        {
            this.InitializeComponent();
            // For example, on 15 March this gives 15 February 00:00 as start and 15 March 00:00 as
            // end; UpdateData later widens the end to 15 March 23:59:59.
            this.barItemTimeStart.EditValue = DateTime.Now.AddMonths(-1).Date;
            this.barItemTimeEnd.EditValue = DateTime.Now.Date;

            VspFormCommonHelper.SetArchiveTimeStampLimits(this.repTimeStart);
            VspFormCommonHelper.SetDateTimeFormat(this.repTimeStart, DateTimeAccuracyLevelEnum.Second);
            VspFormCommonHelper.SetArchiveTimeStampLimits(this.repTimeEnd);
            VspFormCommonHelper.SetDateTimeFormat(this.repTimeEnd, DateTimeAccuracyLevelEnum.Second);

            this.vspPrintHelper.Component = this.gridControl;
            this.vspPrintHelper.CreateMenu(this.bar1, null);
        }

        /// <summary>
        /// Checks the data-request right, then resolves the equipment, applies settings and range,
        /// builds and fills the grid, and only then subscribes to data events and rights changes.
        /// </summary>
        protected override void OnLoadData()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.REQDATA);

            this.DataSession = VspClient.Default.CreateSessionBag(true);

            // Takes the first DbEquip among the form parameters and re-reads it by Id in this
            // form's session, the same session later passed to SubscribeToDataEvents; when there
            // is none the form fails to load.
            if ((this.Equip = this.Params.Objects.OfType<DbEquip>().Select(c => DataSession.SessionSpDef.GetObjectByKey<DbEquip>(c.Id)).FirstOrDefault()) == null)
            {
                throw new ArgumentNullException("Equip");
            }

            // Defaults apply when nothing is saved: raw value columns hidden, display-text columns
            // shown.
            this.Settings.HideValueColumns = this.FormConfiguration.GetSettingValue(nameof(Settings.HideValueColumns), true);
            this.Settings.HideDisplayTextColumns = this.FormConfiguration.GetSettingValue(nameof(Settings.HideDisplayTextColumns), false);

            // Only exactly two DateTime parameters override the range, the first as start and the
            // second as end; any other count keeps the constructor defaults.
            var t = this.Params.Objects.OfType<DateTime>().ToList();
            if (t.Count == 2)
            {
                this.barItemTimeStart.EditValue = t[0];
                this.barItemTimeEnd.EditValue = t[1];
            }

            this.InitGrid();
            this.UpdateData();
            this.SetText();

            VspClient.Default.SubscribeToDataEvents(this.DataSession.SessionSpDef, this, SubscriberTarget.DbEquip);

            this.SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquip);

            this.OnUserRightsChanged();
            this.SubscribeToUserRightsChanged();
        }

        /// <summary>
        /// Called after a rights change and once at load; losing the data-request right closes the
        /// form.
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.REQDATA))
            {
                this.Close();
            }
        }

        /// <summary>
        /// Only a change to this form's equipment matters here, and only its caption is refreshed,
        /// not the loaded data.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object == this.Equip)
            {
                this.SetText();
            }
        }

        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object == this.Equip)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Paired with OnEndUpdate; suspends grid refresh and table constraints while UpdateData
        /// clears and refills the tables.
        /// </summary>
        protected override void OnBeginUpdate()
        {
            this.gridView.BeginDataUpdate();
            this.dataSet.Tables.Cast<global::System.Data.DataTable>().ForEach(c => c.BeginLoadData());
        }

        protected override void OnEndUpdate()
        {
            // AcceptChanges runs before EndLoadData, so the refilled rows end up unchanged rather
            // than added, and constraints are re-enabled on the final data.
            this.dataSet.Tables.Cast<global::System.Data.DataTable>().ForEach(c => c.AcceptChanges());
            this.dataSet.Tables.Cast<global::System.Data.DataTable>().ForEach(c => c.EndLoadData());
            this.gridView.EndDataUpdate();
            this.RaiseSelectionChanged();
        }

        private void barItemRefrech_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.UpdateData();
        }

        private void SetText()
        {
            this.Text = $"Анализ настроечных параметров прибора - {this.Equip.FullName}";
            this.vspPrintHelper.ExportFileName = this.Text;
        }

        /// <summary>
        /// Column names here must match the FieldName values set on the designer's grid columns,
        /// and the relation name "Params" must match the level node's RelationName, or the detail
        /// view will not attach to master rows.
        /// </summary>
        private void InitGrid()
        {
            this.dataSet = new global::System.Data.DataSet("data");

            this.tableMaster = new global::System.Data.DataTable("Master");
            this.cMasterTime = this.tableMaster.AddColumn("Time", typeof(DateTime), false, true);
            this.cMasterStandart = this.tableMaster.AddColumn("Standart", typeof(string), true);
            this.cMasterProject = this.tableMaster.AddColumn("Project", typeof(string), true);
            this.dataSet.Tables.Add(this.tableMaster);

            this.tableDetail = new global::System.Data.DataTable("Detail");
            this.cDetailTime = this.tableDetail.AddColumn("Time", typeof(DateTime), false);
            this.cDetailName = this.tableDetail.AddColumn("Name", typeof(string), true);
            this.cDetailCurrent = this.tableDetail.AddColumn("Current", typeof(string), true);
            this.cDetailStandart = this.tableDetail.AddColumn("Standart", typeof(string), true);
            this.cDetailStandartIsEqual = this.tableDetail.AddColumn("StandartIsEqual", typeof(bool), true);
            this.cDetailProject = this.tableDetail.AddColumn("Project", typeof(string), true);
            this.cDetailProjectIsEqual = this.tableDetail.AddColumn("ProjectIsEqual", typeof(bool), true);
            this.cDetailCurrentDisplayText = this.tableDetail.AddColumn("CurrentDisplayText", typeof(string), true);
            this.cDetailStandartDisplayText = this.tableDetail.AddColumn("StandartDisplayText", typeof(string), true);
            this.cDetailProjectDisplayText = this.tableDetail.AddColumn("ProjectDisplayText", typeof(string), true);
            this.dataSet.Tables.Add(this.tableDetail);

            // The relation creates constraints, so master Time values must be unique and every
            // detail row's Time must already exist in the master table; UpdateData therefore adds
            // each master row before its details.
            this.dataSet.Relations.Add("Params", this.cMasterTime, this.cDetailTime, true);

            // 
            // gridControl
            // 
            this.gridControl.DataSource = this.dataSet;
            this.gridControl.DataMember = "Master";

            // 
            // gridView
            // 
            var c = this.gridView.Columns[this.cMasterTime.ColumnName];
            c.DisplayFormat.FormatType = global::DevExpress.Utils.FormatType.DateTime;
            c.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
            // Master rows are sorted by time ascending and detail rows by parameter name,
            // regardless of the order in which UpdateData adds them.
            c.SortOrder = global::DevExpress.Data.ColumnSortOrder.Ascending;

            // 
            // gridViewDetail
            // 
            this.gridViewDetail.Columns[this.cDetailName.ColumnName].SortOrder = global::DevExpress.Data.ColumnSortOrder.Ascending;

            // Applies the visibility flags read in OnLoadData before the first data load.
            this.UpdateHideColumns();

            this.gridControl.OnAfterLoadData();
        }

        /// <summary>
        /// Returns true after a full reload, or false when a UserException stops it, with the
        /// message shown in the status bar; other exceptions propagate, but the finally block still
        /// disposes the session and ends the update.
        /// </summary>
        private bool UpdateData()
        {
            ObvaTo.Data.VspDataSessionBase sessionData = null;

            bool ResetBarItemStatus()
            {
                this.barItemStatus.Caption = "Готово";
                return true;
            }

            try
            {
                this.barItemStatus.Caption = "Загрузка данных...";
                this.BeginUpdate();
                // Clears before validation, so a failed reload leaves the grid empty instead of
                // showing the previous period.
                this.dataSet.Clear();

                var timeStart = ((DateTime)this.barItemTimeStart.EditValue).Date;
                // The end date is widened to the last second of its day, so a range with start and
                // end on the same date still covers that whole day and passes the check below.
                var timeEnd = ((DateTime)this.barItemTimeEnd.EditValue).Date.AddDays(1).AddSeconds(-1);
                if (timeStart > timeEnd)
                {
                    throw new UserException("Время начала периода позже окончания периода.");
                }

                // A separate short-lived session, disposed in finally, is used for loading so the
                // form's own DataSession is not filled with poll data.
                sessionData = VspClient.Default.CreateSessionBag(false);

                var dbEquip = sessionData.SessionSpDef.GetObjectByKey<DbEquip>(this.Equip.Id);
                if (dbEquip == null)
                {
                    throw new UserException("Не удалось получить описание прибора.");
                }

                var xpClassInfoSpData = VspDataHelper.CreateSpDataCurrentClass(sessionData.SessionSpData.Dictionary);
                if (!sessionData.SessionSpData.StorageTableExists(xpClassInfoSpData))
                {
                    throw new UserException("Нет собранных данных");
                }

                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
                if (equipType == null)
                {
                    throw new UserException("Не удалось определить модель прибора.");
                }
                if (!equipType.GetAllowPollData().HasFlag(PollDataTypeEnum.EquipCustomizing))
                {
                    throw new UserException("Модель прибора не поддерживает сбор настроечных параметров.");
                }

                var properties = EquipPropertiesAnalysisCustomizing.FromDb(sessionData.SessionSpDef, dbEquip);
                if (properties == null)
                {
                    throw new UserException("Не заданы настройки анализа настроечных параметров.");
                }

                // Holds at most two entries, standard first and project second; analysis needs at
                // least one of them.
                var sets = new System.Collections.Generic.List<Tuple<EquipCustomizingSetEnum, int>>();
                if (properties.SetIdStandart != null)
                {
                    sets.Add(new System.Tuple<EquipCustomizingSetEnum, int>(EquipCustomizingSetEnum.Standart, properties.SetIdStandart.Value));
                }
                if (properties.SetIdProject != null)
                {
                    sets.Add(new System.Tuple<EquipCustomizingSetEnum, int>(EquipCustomizingSetEnum.Project, properties.SetIdProject.Value));
                }
                if (sets.Count == 0)
                {
                    throw new UserException("Не заданы настройки анализа настроечных параметров.");
                }

                var settings = EquipSettingsInfo.LoadEquipSettingsLast(dbEquip);
                if (equipType.CheckEquipSettings(settings, EquipSettingsCheckReasonEnum.Workplace, false) != EquipSettingsCheckResultEnum.Ok)
                {
                    throw new UserException("Не заданы настройки прибора.");
                }

                // Both set ids may be equal, so Distinct avoids a duplicate fetch; the result is
                // keyed by set Id for the lookups below.
                var dbSets = sessionData.SessionSpDef.GetObjectsByKeys<DbSet>(sets.Select(c => c.Item2).Distinct().ToArray(), true)
                        .ToDictionary(c => c.Id, c => c);
                // Maps each selected set to its explicit equipment links, used when a set is not
                // generally available for this equipment type.
                var setEquips = sessionData.SessionSpDef.Query<DbSetEquip>().Where(c => dbSets.Keys.Contains(c.SetId.Id))
                        .ToArray().GroupBy(c => c.SetId.Id).ToDictionary(c => c.Key, c => c.ToArray());
                var workerSets = new System.Collections.Generic.List<FormAnalysisEquipCustomizing.WorkerSet>();
                foreach (var itemSet in sets)
                {
                    if (!dbSets.TryGetValue(itemSet.Item2, out var dbSet)) throw new ObvaTo.UserException("Ошибка настроек анализа: Не удалось найти выбранный набор.");

                    if (!dbSet.IsCustomizing) throw new ObvaTo.UserException("Ошибка настроек анализа:Выбранный набор не отмечен для приборных настроек.");

                    // A set applies without an explicit link only when it is available for all,
                    // has an equipment type, and that type matches this equipment; otherwise the
                    // equipment must be linked to the set.
                    if (!dbSet.AvailableForAll || dbSet.EquipTypeId == null || dbSet.EquipTypeId.Code != dbEquip.EquipTypeId.Code)
                    {
                        if (!setEquips.TryGetValue(dbSet.Id, out var ses) || !ses.Any(se => se.EquipId.Id == dbEquip.Id))
                        {
                            throw new ObvaTo.UserException("Ошибка настроек анализа:Выбранный набор не предназначен для текущего прибора.");
                        }
                    }

                    workerSets.Add(new FormAnalysisEquipCustomizing.WorkerSet()
                    {
                        Type = itemSet.Item1,
                        Set = dbSet,
                        Params = SetHelper.GetEquipSetParams(dbSet, dbEquip)
                    });
                }

                // A period with no rows is reported as a UserException, so the status bar shows
                // the message instead of an empty grid being treated as success.
                var rows = ObvaTo.Data.PollDataCurrentStatistic.LoadCurrentRows(
                        sessionData.SessionSpData, dbEquip, PollDataTypeEnum.EquipCustomizing, null, timeStart, timeEnd, true);
                if (rows.Length == 0) throw new UserException("Нет данных за указанный период");
                // Rows are grouped by their limited UTC poll time; each group becomes one master
                // row and is analysed together.
                var dictRows = rows.GroupBy(c => VspCommonHelper.LimitAsCurrentTS(c.Key.PollTimeUtc)).ToDictionary(c => c.Key, c => c.ToArray());

                // Keyed by set type; since each type is added at most once, the keys are unique.
                var dictSets = workerSets.ToDictionary(c => c.Type, c => c.Params.AsEnumerable());
                foreach (var item in dictRows)
                {
                    var row = this.tableMaster.NewRow();
                    row[this.cMasterTime] = item.Key.ToLocalTime();

                    // A null StandartIsEqual or ProjectIsEqual means that set was not compared,
                    // and the master cell stays empty.
                    var result = ObvaTo.Data.EquipCustomizingHelper.Analysis(properties, item.Value, dictSets, true);

                    if (result.StandartIsEqual != null)
                    {
                        row[this.cMasterStandart] = result.StandartIsEqual.Value ? "Соответствие" : "Несоответствие";
                    }
                    if (result.ProjectIsEqual != null)
                    {
                        row[this.cMasterProject] = result.ProjectIsEqual.Value ? "Соответствие" : "Несоответствие";
                    }

                    this.tableMaster.Rows.Add(row);

                    if (result.Items.Count > 0)
                    {
                        foreach (var r in result.Items)
                        {
                            var rowDetail = tableDetail.NewRow();
                            // The Time value is copied from the master row, which satisfies the
                            // relation and keeps the detail row attached to this master row.
                            rowDetail[this.cDetailTime] = row.Field<DateTime>(this.cMasterTime);
                            rowDetail[this.cDetailName] = r.Name;
                            if (r.Current != null) rowDetail[this.cDetailCurrent] = r.Current.GetDisplayText();
                            if (r.Standart != null) rowDetail[this.cDetailStandart] = r.Standart.GetDisplayText();
                            if (r.StandartIsEqual != null) rowDetail[this.cDetailStandartIsEqual] = r.StandartIsEqual.Value;
                            if (r.Project != null) rowDetail[this.cDetailProject] = r.Project.GetDisplayText();
                            if (r.ProjectIsEqual != null) rowDetail[this.cDetailProjectIsEqual] = r.ProjectIsEqual.Value;


                            // Each display text starts as the value's own text and is converted
                            // through the equipment type, using the latest equipment settings,
                            // only when its measure unit type is marked for display text;
                            // otherwise it equals the raw value column.
                            string val;
                            if (r.Current != null)
                            {
                                val = r.Current.GetDisplayText();
                                if (MeasureUnitHelper.IsForDisplayText(r.Current.MeasureUnit.Type))
                                {
                                    val = equipType.ConvertEquipTypeParamValue(r.EquipTypeParamId, settings, val);
                                }
                                rowDetail[this.cDetailCurrentDisplayText] = val;
                            }
                            if (r.Standart != null)
                            {
                                val = r.Standart.GetDisplayText();
                                if (MeasureUnitHelper.IsForDisplayText(r.Standart.MeasureUnit.Type))
                                {
                                    val = equipType.ConvertEquipTypeParamValue(r.EquipTypeParamId, settings, val);
                                }
                                rowDetail[this.cDetailStandartDisplayText] = val;
                            }
                            if (r.Project != null)
                            {
                                val = r.Project.GetDisplayText();
                                if (MeasureUnitHelper.IsForDisplayText(r.Project.MeasureUnit.Type))
                                {
                                    val = equipType.ConvertEquipTypeParamValue(r.EquipTypeParamId, settings, val);
                                }
                                rowDetail[this.cDetailProjectDisplayText] = val;
                            }

                            this.tableDetail.Rows.Add(rowDetail);
                        }
                    }
                }

                // The local function resets the status caption and returns true, so success and
                // status reset happen in one step.
                return ResetBarItemStatus();
            }
            catch (ObvaTo.UserException ex)
            {
                this.barItemStatus.Caption = ex.Message;
                return false;
            }
            finally
            {
                sessionData?.Dispose();
                this.EndUpdate();
            }
        }

        /// <summary>
        /// A master row is painted in the danger colour when either comparison text reads as a
        /// mismatch; empty cells read as null and never match.
        /// </summary>
        private void gridView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            if (this.tableMaster != null)
            {
                var row = this.gridView.GetDataRow(e.RowHandle);
                if (row != null)
                {
                    if (row.Field<string>(this.cMasterStandart) == "Несоответствие" || row.Field<string>(this.cMasterProject) == "Несоответствие")
                    {
                        e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                        e.Appearance.Options.UseForeColor = true;
                    }
                }
            }
        }

        /// <summary>
        /// Detail rows appear in views cloned from the gridViewDetail template, so the row is
        /// looked up through the view that raised the event rather than through gridViewDetail
        /// itself.
        /// </summary>
        private void gridViewDetail_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            if (this.tableDetail != null)
            {
                var row = e.Column?.View?.GetDataRow(e.RowHandle);
                if (row != null)
                {
                    // Only an explicit false colours the row; an empty (null) comparison leaves
                    // the default colour.
                    if (row.Field<bool?>(this.cDetailStandartIsEqual) == false || row.Field<bool?>(this.cDetailProjectIsEqual) == false)
                    {
                        e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                        e.Appearance.Options.UseForeColor = true;
                    }
                }
            }
        }

        /// <summary>
        /// Writes both visibility flags under the same names that OnLoadData reads them from.
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            this.FormConfiguration.SetSettingValue(nameof(this.Settings.HideValueColumns), this.Settings.HideValueColumns);
            this.FormConfiguration.SetSettingValue(nameof(this.Settings.HideDisplayTextColumns), this.Settings.HideDisplayTextColumns);
        }

        /// <summary>
        /// Replaced as a whole by the object returned from the settings dialog, never edited in
        /// place.
        /// </summary>
        private AnalysisEquipCustomizingSettings Settings = new AnalysisEquipCustomizingSettings();

        private void barItemSettings_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Any result other than an AnalysisEquipCustomizingSettings, such as a cancelled
            // dialog, leaves the current settings, saved configuration and columns unchanged.
            if (VspFormManager.OpenForm<VspFormAnalysisEquipCustomizingSettings>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, this.Settings) is AnalysisEquipCustomizingSettings newSettings)
            {
                this.Settings = newSettings;
                this.SaveConfiguraton();
                this.UpdateHideColumns();
            }
        }

        /// <summary>
        /// Each visibility flag hides or shows three columns together. Visible indexes are then
        /// renumbered in collection order without gaps. For example, with value columns hidden,
        /// Name gets 0 and the three display-text columns get 1, 2 and 3.
        /// </summary>
        private void UpdateHideColumns()
        {
            this.colDetailCurrent.Visible = this.colDetailStandart.Visible = this.colDetailProject.Visible = !this.Settings.HideValueColumns;
            this.colDetailCurrentDisplayText.Visible = this.colDetailStandartDisplayText.Visible = this.colDetailProjectDisplayText.Visible = !this.Settings.HideDisplayTextColumns;

            var i = 0;
            foreach (DevExpress.XtraGrid.Columns.GridColumn column in this.gridViewDetail.Columns)
            {
                if (column.Visible) column.VisibleIndex = i++;
            }
        }
    }
}
