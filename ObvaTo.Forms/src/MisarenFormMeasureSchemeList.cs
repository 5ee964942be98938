/*
 * Builds and refreshes the measure scheme list grid: it keeps per-form caches (each equipment's
 * last poll data source, custom property values per scheme, archive table statistics per scheme)
 * that are filled from Session queries over a set of ids, and it adds or removes grid columns for
 * custom properties. The statistic view time range and system time offset are recomputed on
 * demand, and each update reports whether anything changed. BeginUpdate and EndUpdate bracket bulk
 * changes with a nesting counter, so grid and table updates are suspended once and resumed once.
 * Toolbar handlers act on the current selection: some need exactly one scheme, some at least one,
 * and some first check a user right.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

// ReSharper disable LocalizableElement

namespace ObvaTo.Forms {
    public partial class VspFormMeasureSchemeList : VspForm, ISubscriberToCollection {
        /// <summary>
        /// Loads every equipment property whose name starts with the LastEquipPollDataSource prefix
        /// for the given equipment ids in one query, then caches each one. If one equipment has
        /// several matching properties, the one processed last wins.
        /// </summary>
        private void UpdateLastEquipPollDataSources(IEnumerable<int> equipIds) {
            foreach (var dbEquipProperty in Session.Query<DbEquipProperty>().Where(c => equipIds.Contains(c.EquipId.Id) && c.Name.StartsWith("LastEquipPollDataSource")).ToList()) {
                UpdateLastEquipPollDataSource(dbEquipProperty);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void UpdateLastEquipPollDataSource(DbEquipProperty dbEquipProperty) {
            if (int.TryParse(dbEquipProperty.Value, out var newSource)) {
                EquipPollDataSources[dbEquipProperty.EquipId.Id] = (PollDataSourceEnum) newSource;
            } else {
                EquipPollDataSources[dbEquipProperty.EquipId.Id] = PollDataSourceEnum.Default;
            }
        }

        /// <summary>
        /// Does nothing for an id that has no cached column. Otherwise it removes the grid column
        /// bound to the data column's name first, then drops the cache entry and the table column,
        /// leaving no grid column pointing at a missing field.
        /// </summary>
        private void RemoveCustomPropertyColumn(int customPropertyId) {
            DataColumn dataColumn = null;
            if (cCustomProperties.TryGetValue(customPropertyId, out dataColumn)) {
                var gridColumn = gridView.Columns.FirstOrDefault(it => it.FieldName == dataColumn.ColumnName);
                if (gridColumn != null) {
                    gridView.Columns.Remove(gridColumn);
                }
                cCustomProperties.Remove(customPropertyId);
                table.Columns.Remove(dataColumn);
            }
        }

        /// <summary>
        /// Creates or refreshes the table column and grid column for one custom property, named
        /// CustomProperty{Id}; for example, id 7 gives "CustomProperty7". Returns true only when a
        /// new DataColumn was added to the table, which happens on first sight of the property or
        /// after its data type changed.
        /// </summary>
        private bool UpdateCustomPropertyColumn(DbCustomProperty customProperty) {
            var isCreated = false;
            var columnName = $"CustomProperty{customProperty.Id}";
            var dataType = CustomPropertyHelper.GetType(customProperty);
            var formatType = FormatType.None;
            var formatString = string.Empty;
            // Only DateTime properties get a display format; every other type keeps
            // FormatType.None with an empty format string.
            switch ((CustomPropertyTypeEnum)customProperty.DataType) {
                case CustomPropertyTypeEnum.DateTime: {
                    formatType = FormatType.DateTime;
                    formatString = "dd.MM.yyyy HH:mm:ss";
                    break;
                }
            }
            DataColumn dataColumn = null;
            GridColumn gridColumn = null;
            // An existing grid column is kept and reconfigured even when the data column must be
            // rebuilt. A type change removes the old DataColumn so that a column of the new type
            // can be added under the same name.
            if (cCustomProperties.TryGetValue(customProperty.Id, out dataColumn)) {
                gridColumn = gridView.Columns.FirstOrDefault(it => it.FieldName == dataColumn.ColumnName);
                if (dataColumn.DataType != dataType) {
                    table.Columns.Remove(dataColumn);
                    dataColumn = null;
                }
            }
            if (dataColumn == null) {
                isCreated = true;
                dataColumn = table.AddColumn(columnName, dataType);
                // Overwrites any stale mapping to a removed column, so the cache always points at
                // the column currently in the table.
                cCustomProperties[customProperty.Id] = dataColumn;
            }
            if (gridColumn == null) {
                gridColumn = new GridColumn();
            }
            gridColumn.FieldName = columnName;
            gridColumn.Caption = customProperty.Name;
            gridColumn.Visible = true;
            gridColumn.DisplayFormat.FormatType = formatType;
            gridColumn.DisplayFormat.FormatString = formatString;
            gridColumn.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            // A GridColumn with no View is one just created here, or one not yet attached, so it
            // is added to the grid exactly once.
            if (gridColumn.View == null) {
                gridView.Columns.Add(gridColumn);
            }
            return isCreated;
        }

        /// <summary>
        /// Queries all scheme–custom property links for the given schemes in one round trip and
        /// merges them into the two-level cache.
        /// </summary>
        private void UpdateCustomPropertiesData(IEnumerable<int> measureSchemeIds) {
            foreach (var dbMeasureSchemeCustomProperty in Session.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemeIds.Contains(it.MeasureSchemeId.Id)).ToList()) {
                SetMeasureSchemeCustomProperty(dbMeasureSchemeCustomProperty);
            }
        }

        /// <summary>
        /// MeasureSchemeCustomPropertiesData is a map from scheme id to a map from custom property
        /// id to the stored record. The inner dictionary is created on first use, and a later
        /// record for the same pair replaces the earlier one.
        /// </summary>
        private void SetMeasureSchemeCustomProperty(DbMeasureSchemeCustomProperty measureSchemeCustomProperty) {
            Dictionary<int, DbMeasureSchemeCustomProperty> dictionary = null;
            if (!(MeasureSchemeCustomPropertiesData.TryGetValue(measureSchemeCustomProperty.MeasureSchemeId.Id, out dictionary))) {
                dictionary = MeasureSchemeCustomPropertiesData[measureSchemeCustomProperty.MeasureSchemeId.Id] = new Dictionary<int, DbMeasureSchemeCustomProperty>();
            }
            dictionary[measureSchemeCustomProperty.CustomPropertyId.Id] = measureSchemeCustomProperty;
        }

        /// <summary>
        /// Returns null when either the scheme or the custom property has no cached entry, so
        /// callers must handle a missing value.
        /// </summary>
        private DbMeasureSchemeCustomProperty GetMeasureSchemeCustomProperty(int measureSchemeId, int customPropertyId) {
            DbMeasureSchemeCustomProperty result = null;
            Dictionary<int, DbMeasureSchemeCustomProperty> dictionary = null;
            if (MeasureSchemeCustomPropertiesData.TryGetValue(measureSchemeId, out dictionary)) {
                dictionary.TryGetValue(customPropertyId, out result);
            }
            return result;
        }

        /// <summary>
        /// Recomputes the statistic time window and returns true only when it differs from the
        /// stored one. The user's settings are used when they define a PollDataInfoView; otherwise
        /// the system settings apply.
        /// </summary>
        private bool UpdateStatisticViewRange() {
            propertiesViewSystem = SystemPropertiesViewPollDataInfo.FromDb(Session);
            propertiesViewUser = UserPropertiesViewPollDataInfo.FromDb(Session, Session.GetObjectByKey<DbUser>(VspClient.Default.UserId, true, true)!);
            IPollDataInfoViewProperties dataInfoViewProperties = propertiesViewUser?.PollDataInfoView != null ? (IPollDataInfoViewProperties) propertiesViewUser : propertiesViewSystem;
            DateTime? newStatisticTimeStart;
            DateTime? newStatisticTimeEnd;

            // A time depth gives a sliding window ending at the server's current time; for
            // example, a depth of one day at 12:00 gives 12:00 the previous day to 12:00. An
            // interval with no end is also closed at the current server time. Any other depth
            // leaves both bounds null.
            if (dataInfoViewProperties.PollDataInfoView.Depth is PollDataTimeDepth timeDepth) {
                newStatisticTimeEnd = Session.GetSystemTimeOffset().DateTime;
                newStatisticTimeStart = newStatisticTimeEnd - timeDepth.Depth;
            } else if (dataInfoViewProperties.PollDataInfoView.Depth is PollDataTimeInterval timeInterval) {
                newStatisticTimeStart = timeInterval.TimeStart;
                newStatisticTimeEnd = timeInterval.TimeEnd ?? Session.GetSystemTimeOffset().DateTime;
            } else {
                newStatisticTimeStart = null;
                newStatisticTimeEnd = null;
            }
            // Starts and ends are compared as strings formatted with the second-accuracy view
            // format, so changes finer than that format shows do not count. A bound switching
            // between null and a value always counts as a change.
            if (!statisticViewTimeStart.HasValue && newStatisticTimeStart.HasValue || statisticViewTimeStart.HasValue && !newStatisticTimeStart.HasValue
                                                                                 || statisticViewTimeStart.HasValue && newStatisticTimeStart.HasValue && statisticViewTimeStart.Value.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat)
                                                                                    != newStatisticTimeStart.Value.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat)
                                                                                 || !statisticViewTimeEnd.HasValue && newStatisticTimeEnd.HasValue || statisticViewTimeEnd.HasValue && !newStatisticTimeEnd.HasValue
                                                                                 || statisticViewTimeEnd.HasValue && newStatisticTimeEnd.HasValue && statisticViewTimeEnd.Value.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat)
                                                                                    != newStatisticTimeEnd.Value.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat)) {
                statisticViewTimeStart = newStatisticTimeStart;
                statisticViewTimeEnd = newStatisticTimeEnd;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true on the first call, while the field is still null, and whenever the server's
        /// UTC offset has changed since the last call.
        /// </summary>
        private bool UpdateSystemTimeUtcSpan() {
            var newSystemTimeUtcSpan = Session.GetSystemTimeUtcSpanOffset();
            if (!systemTimeUtcSpan.HasValue || systemTimeUtcSpan.Value != newSystemTimeUtcSpan) {
                systemTimeUtcSpan = newSystemTimeUtcSpan;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts only properties with the PollDataTableStatistic. prefix that
        /// FromMeasureSchemeProperty can turn into a statistic. It copies the database id onto the
        /// result and returns null otherwise.
        /// </summary>
        private IVspObjectKeySupport ParseStatistic(DbMeasureSchemeProperty dbMeasureSchemeProperty) {
            if (dbMeasureSchemeProperty.Name.StartsWith("PollDataTableStatistic.") && MeasureSchemeTableStatistic.FromMeasureSchemeProperty(dbMeasureSchemeProperty) is { } measureSchemeTableStatistic) {
                measureSchemeTableStatistic.Id = dbMeasureSchemeProperty.Id;
                return measureSchemeTableStatistic;
            }
            return null;
        }

        /// <summary>
        /// The query already filters on the prefix, and ParseStatistic checks it again. Properties
        /// that fail to parse are skipped without error.
        /// </summary>
        private void UpdateStatistics(IEnumerable<int> measureSchemeIds) {
            IVspObjectKeySupport statisticNew;
            foreach (var dbMeasureSchemeProperty in Session.Query<DbMeasureSchemeProperty>().Where(c => measureSchemeIds.Contains(c.MeasureSchemeId.Id) && c.Name.StartsWith("PollDataTableStatistic.")).ToList()) {
                if ((statisticNew = ParseStatistic(dbMeasureSchemeProperty)) != null) {
                    UpdateStatistic(dbMeasureSchemeProperty.MeasureSchemeId.Id, statisticNew);
                }
            }
        }

        /// <summary>
        /// Statistics maps a scheme id to a dictionary keyed by each statistic's ObjectKey. A
        /// statistic with the same key replaces the previous one.
        /// </summary>
        private void UpdateStatistic(int measureSchemeId, IVspObjectKeySupport statisticNew) {
            Dictionary<VspObjectKey, IVspObjectKeySupport> dictionary = null;
            if (!Statistics.TryGetValue(measureSchemeId, out dictionary)) {
                dictionary = new Dictionary<VspObjectKey, IVspObjectKeySupport>();
                Statistics[measureSchemeId] = dictionary;
            }
            dictionary[statisticNew.ObjectKey] = statisticNew;
        }

        /// <summary>
        /// Looks up the archive table statistic for a scheme and archive type, and wraps it with
        /// the current statistic view range. Returns null when the scheme has no statistics, the
        /// key is absent, or the entry is not an IArchiveTableStatistic. UpdateStatisticViewRange
        /// should therefore run first for the window to be current.
        /// </summary>
        private VspPollDataInfoData GetArchiveIntervals(int measureSchemeId, ArchiveTypeEnum archiveType) {
            Dictionary<VspObjectKey, IVspObjectKeySupport> dictionary = null;
            if (Statistics.TryGetValue(measureSchemeId, out dictionary)) {
                var archiveTableStatisticKey = new MeasureSchemeTableStatistic.Key(measureSchemeId, archiveType);
                if (dictionary.TryGetValue(archiveTableStatisticKey, out var archiveTableStatistic) && archiveTableStatistic.IsAssignableTo(typeof(IArchiveTableStatistic))) {
                    return new VspPollDataInfoData((IArchiveTableStatistic)archiveTableStatistic, statisticViewTimeStart, statisticViewTimeEnd);
                }
            }
            return null;
        }

        /// <summary>
        /// Groups item links under their header link. The list is created on first registration,
        /// and the same item can be added more than once.
        /// </summary>
        protected void RegBarGroupItemLink(BarItemLink groupHeader, BarItemLink item) {
            List<BarItemLink> list = null;
            if (!(BarItemLinkGroups.TryGetValue(groupHeader, out list))) {
                list = new List<BarItemLink>();
                BarItemLinkGroups.Add(groupHeader, list);
            }
            list.Add(item);
        }

        /// <summary>
        /// Calls nest: only the outer call (counter going from 0 to 1) saves the editor state and
        /// suspends grid and table updates. needShowEditor ends up true whenever any editor is
        /// active. The TextEdit branch only decides whether a selection is saved or reset to zero.
        /// </summary>
        private void BeginUpdate() {
            if (lockUpdate++ == 0) {
                if (gridView.ActiveEditor is TextEdit activeEditor) {
                    needShowEditor = true;
                    editorSelectionStart = activeEditor.SelectionStart;
                    editorSelectionLength = activeEditor.SelectionLength;
                } else {
                    needShowEditor = false;
                    editorSelectionStart = 0;
                    editorSelectionLength = 0;
                }
                needShowEditor = gridView.ActiveEditor != null;
                gridView.BeginDataUpdate();
                table.BeginLoadData();
            }
        }

        /// <summary>
        /// Extra calls while the counter is zero are ignored. Only the call that brings it back to
        /// 0 accepts the table changes, ends loading, resumes the grid, raises SelectionChanged and
        /// reopens the editor.
        /// </summary>
        private void EndUpdate() {
            if (lockUpdate != 0) {
                if (--lockUpdate == 0) {
                    table.AcceptChanges();
                    table.EndLoadData();
                    gridView.EndDataUpdate();
                    RaiseSelectionChanged();
                    if (needShowEditor) {
                        gridView.ShowEditor();
                        if (gridView.ActiveEditor is TextEdit activeEditor) {
                            // The saved selection is reapplied only if it still fits in the new
                            // text. For example, start 4 and length 3 need at least 7 characters;
                            // otherwise the editor keeps its default selection.
                            if (activeEditor.Text != null && (editorSelectionStart + editorSelectionLength) <= activeEditor.Text.Length) {
                                activeEditor.SelectionLength = editorSelectionLength;
                                activeEditor.SelectionStart = editorSelectionStart;
                            }
                        }
                    }
                }
            }
        }

        #region Bars

        /// <summary>
        /// The rights check throws before the selection is read. The scheme form opens only when
        /// exactly one scheme is selected.
        /// </summary>
        private void barOpenMeasureScheme_ItemClick(object sender, ItemClickEventArgs e) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureSchemeEdit);
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count == 1) {
                VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, dataSourceSelected.First());
            }
        }

        /// <summary>
        /// Maps equipment ids to scheme ids through the wrapper's equipment index. Unknown
        /// equipment ids are skipped, and a scheme listed under several of the given equipment
        /// appears once for each, because duplicates are not removed.
        /// </summary>
        private List<int> GetMeasureSchemeIds(IEnumerable<int> equipIds) {
            List<int> list = new List<int>();
            WrapMeasureSchemeListItem[] measureSchemeListItems = null;
            var itemsMap = wrapMeasureSchemeList.GetItemsEquipIds;
            foreach (var equipId in equipIds) {
                if (itemsMap.TryGetValue(equipId, out measureSchemeListItems)) {
                    list.AddRange(measureSchemeListItems.Select(it => it.MeasureSchemeId));
                }
            }
            return list;
        }

        private void barItbTest_ItemClick(object sender, ItemClickEventArgs e) {
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count > 0) {
                VspFormManager.OpenForm<VspFormItbTest>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dataSourceSelected);
            }
        }

        /// <summary>
        /// Opens a new list form over the selected schemes, sharing this form's Session and
        /// parented to Params.PreviousForm. It does nothing with an empty selection.
        /// </summary>
        private void barNewMeasureSchemeList_ItemClick(object sender, ItemClickEventArgs e) {
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count > 0) {
                VspSelectedData selectedData = new VspSelectedData(dataSourceSelected);
                VspFormManager.OpenForm<VspFormMeasureSchemeList>(Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, Session, selectedData);
            }
        }

        private void barNewEquipList_ItemClick(object sender, ItemClickEventArgs e) {
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count > 0) {
                VspSelectedData selectedData = new VspSelectedData(dataSourceSelected);
                VspFormManager.OpenForm<VspFormEquipList>(Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, Session, selectedData);
            }
        }

        /// <summary>
        /// Acts as a toggle. If a filter is active or the auto-filter row is shown, it clears all
        /// column filters and hides the row. Otherwise it shows the row and focuses it so the user
        /// can type a filter at once.
        /// </summary>
        private void barFilter_ItemClick(object sender, ItemClickEventArgs e) {
            if (!gridView.ActiveFilterString.IsNullOrWhiteSpace() || gridView.OptionsView.ShowAutoFilterRow) {
                gridView.ClearColumnsFilter();
                gridView.OptionsView.ShowAutoFilterRow = false;
            } else {
                gridView.OptionsView.ShowAutoFilterRow = true;
                gridView.FocusedRowHandle = GridControl.AutoFilterRowHandle;
            }
        }

        /// <summary>
        /// Needs exactly one selected scheme; with none or several, nothing opens.
        /// </summary>
        private void barShowPollData_ItemClick(object sender, ItemClickEventArgs e) {
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count == 1) {
                VspFormManager.OpenForm<VspFormPollDataView>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dataSourceSelected.First());
            }
        }

        /// <summary>
        /// Each selected scheme is converted with SystemMessageShowObject.FormDb into the array the
        /// message form receives.
        /// </summary>
        private void barSystemMessageStatus_ItemClick(object sender, ItemClickEventArgs e) {
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count > 0) {
                VspFormManager.OpenForm<VspFormSystemMessageStatus>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dataSourceSelected.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }
        }

        private void barSystemMessageUser_ItemClick(object sender, ItemClickEventArgs e) {
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count > 0) {
                VspFormManager.OpenForm<VspFormSystemMessageUser>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dataSourceSelected.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }
        }

        private void barSystemMessage_ItemClick(object sender, ItemClickEventArgs e) {
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count > 0) {
                VspFormManager.OpenForm<VspFormSystemMessage>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dataSourceSelected.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }
        }

        /// <summary>
        /// The Analysis right is checked first and an exception is thrown if it is denied. The form
        /// opens only for a single selected scheme.
        /// </summary>
        private void barAnalysisOutOfSetPoint_ItemClick(object sender, ItemClickEventArgs e) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis);
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count == 1) {
                VspFormManager.OpenForm<VspFormAnalysis>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dataSourceSelected.First());
            }
        }

        private void barAnalysisTemperatureGraph_ItemClick(object sender, ItemClickEventArgs e) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis);
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count == 1) {
                VspFormManager.OpenForm<VspFormAnalysisTemperatureGraph>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dataSourceSelected.First());
            }
        }

        /// <summary>
        /// Opens the form only if at least one selected scheme allows temperature graphs. Otherwise
        /// the click does nothing after the rights check.
        /// </summary>
        private void barAnalysisTemperatureGraphs_ItemClick(object sender, ItemClickEventArgs e) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis);
            var selectedData = new VspSelectedData(GetSelectedMeasureSchemes());
            if (selectedData.HasAnyMeasureSchemeWithAllowTemperatureGraph) {
                VspFormManager.OpenForm<VspFormAnalysisTemperatureGraphs>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selectedData);
            }
        }

        private void barAnalysisDailyTemperatureGraphs_ItemClick(object sender, ItemClickEventArgs e) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis);
            var selectedData = new VspSelectedData(GetSelectedMeasureSchemes());
            if (selectedData.HasAnyMeasureSchemeWithAllowTemperatureGraph) {
                VspFormManager.OpenForm<VspFormAnalysisDailyTemperatureGraphs>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selectedData);
            }
        }

        private void barAnalysisRegimeConsumption_ItemClick(object sender, ItemClickEventArgs e) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis);
            var dataSourceSelected = GetSelectedMeasureSchemes();
            if (dataSourceSelected.Count == 1) {
                VspFormManager.OpenForm<VspFormAnalysisRegimeConsumption>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dataSourceSelected.First());
            }
        }

        /// <summary>
        /// Opens the form only when the selection contains at least one scheme suitable for regime
        /// consumption analysis, as reported by VspSelectedData.
        /// </summary>
        private void barAnalysisRegimeConsumptions_ItemClick(object sender, ItemClickEventArgs e) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis);
            var selectedData = new VspSelectedData(GetSelectedMeasureSchemes());
            if (selectedData.HasAnyMeasureSchemeForAnalysisRegimeComsumption) {
                VspFormManager.OpenForm<VspFormAnalysisRegimeConsumptions>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selectedData);
            }
        }

        #endregion Bars
    }
}
