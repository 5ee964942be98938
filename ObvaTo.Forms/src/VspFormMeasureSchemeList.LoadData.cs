/*
 * Loads and shows a list of measure schemes in a grid and keeps its rows filled. OnLoadData checks
 * the read right and picks a unit of work: the caller's, or a new one. It then builds the
 * DataTable columns, adds custom property columns and works out which schemes to show from the
 * caller's parameters. Next it refreshes the archive, equipment and status data, fills one row per
 * list item and binds the table to the grid. FillDataRow builds each row through helpers that read
 * the form's shared dictionaries and StatusInfo.Default. GetSelectedMeasureSchemes and
 * UpdateStatusCounts read the table and Session that OnLoadData sets up.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSplashScreen;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormMeasureSchemeList : VspForm, ISubscriberToCollection
    {
        #region OnLoad

        /// <exception cref="ObvaTo.Servives.NoRightsException">Не удалось подтвердить наличие необходимых прав.</exception>
        protected override void OnLoadData()
        {
            // The read right is checked before the IsDataLoaded test, so a repeat call on a loaded
            // form still throws when the right has been withdrawn.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ProgramMeasureSchemeListRead);
            if (IsDataLoaded)
                return;

            // A UnitOfWork passed in Params is reused so the form works on the caller's objects,
            // and SessionDontDispose marks it as borrowed; otherwise the form opens its own unit
            // of work.
            if (Params.Objects.FirstOrDefault(c => c is UnitOfWork) is UnitOfWork callerSession)
            {
                Session = callerSession;
                SessionDontDispose = true;
            }
            else
                Session = VspClient.Default.CreateUnitOfWork(true);

            // The common properties are read here because UpdateVisibleColumns later uses ShowIds
            // from them.
            commonProperties = CommonProperties.FromDb(Session);

            #region DataTable
            table = new DataTable();
            cId = table.AddColumn("Id", typeof(int), false, true);
            cObject = table.AddColumn("Object", typeof(WrapMeasureSchemeListItem), false, false);
            cErrorIcon = table.AddColumn("ErrorIcon", typeof(int), true, false);
            cStatusIcon = table.AddColumn("StatusIcon", typeof(int), true, false);
            cVisible = table.AddColumn("Visible", typeof(bool), false, false);
            cIcon = table.AddColumn("Icon", typeof(int), true, false);
            cMeasureScheme = table.AddColumn("MeasureScheme", typeof(string), false, false);
            cNode = table.AddColumn("Node", typeof(string), false, false);
            cState = table.AddColumn("State", typeof(string), true, false);
            cError = table.AddColumn("Error", typeof(string), true, false);
            cLastHourArchiveRow = table.AddColumn("LastHourArchiveRow", typeof(DateTime), true, false);
            cLastDayArchiveRow = table.AddColumn("LastDayArchiveRow", typeof(DateTime), true, false);
            cLastMonthArchiveRow = table.AddColumn("LastMonthArchiveRow", typeof(DateTime), true, false);
            cEquipTimeSpan = table.AddColumn("EquipTimeSpan", typeof(double), true, false);
            cEquipLastPollDataSource = table.AddColumn("EquipLastPollDataSource", typeof(string), true, false);
            cNote = table.AddColumn("Note", typeof(string), true, false);
            cSchemeSystemType = table.AddColumn("SchemeSystemType", typeof(string), false, false);
            cConsumer = table.AddColumn("Consumer", typeof(string), true, false);
            cTimeCreate = table.AddColumn("TimeCreate", typeof(DateTime), true, false);
            cTimeLastEdit = table.AddColumn("TimeLastEdit", typeof(DateTime), true, false);
            cUserNameLastEdit = table.AddColumn("UserNameLastEdit", typeof(string), true, false);
            cCoordinates = table.AddColumn("Coordinates", typeof(bool), false, false);
            cNotConfirm = table.AddColumn("NotConfirm", typeof(bool), false, false);

            // Время последней записи в архиве
            LastArchiveRowTimeFields[cLastHourArchiveRow.ColumnName] = ArchiveTypeEnum.Hour;
            LastArchiveRowTimeFields[cLastDayArchiveRow.ColumnName] = ArchiveTypeEnum.Day;
            LastArchiveRowTimeFields[cLastMonthArchiveRow.ColumnName] = ArchiveTypeEnum.Month;
            #endregion

            #region Настраиваемые свойства
            foreach (var item in Session.Query<DbCustomProperty>())
            {
                // A custom property gets a column only when both flags are set: it applies to
                // measure schemes and it is marked for display in this list.
                if (((CustomPropertyObjectTypeEnum)item.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.MeasureScheme) && ((CustomPropertyDisplayInEnum)item.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.ListOfMeasureScheme))
                {
                    UpdateCustomPropertyColumn(item);
                }
            }
            #endregion

            // Runs after the custom property columns are added, so the new columns are numbered
            // along with the fixed ones.
            UpdateVisibleColumns();

            foreach (GridColumn item in gridView.Columns)
            {
                item.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            }

            DbMeasureSchemeList dbMeasureSchemeList = null;
            List<DbMeasureScheme> measureSchemes = null;
            // Null parameters are skipped. If several parameters supply schemes, the last one
            // wins, because each branch replaces measureSchemes.
            foreach (var item in Params.Objects.Where(obj => obj != null))
            {
                if (item is DbMeasureSchemeList edit)
                {
                    // The edited list is cloned into this form's Session rather than used in the
                    // caller's session.
                    dbMeasureSchemeList = VspDataHelper.CloneObject(Session, edit);
                }
                else if (item is IEnumerable<DbMeasureScheme> collection)
                {
                    measureSchemes = new List<DbMeasureScheme>();
                    foreach (var measureScheme in collection)
                    {
                        // Each scheme is fetched again by Id so that every object in the list
                        // belongs to this form's Session.
                        measureSchemes.Add(Session.GetObjectByKey<DbMeasureScheme>(measureScheme.Id));
                    }
                }
                else if (item is VspSelectedData selectedData)
                {
                    if (selectedData.HasAnyMeasureScheme)
                    {
                        measureSchemes = selectedData.TotalMeasureSchemes(Session).ToList();
                    }
                    else if (selectedData.HasAnyEquip)
                    {
                        // The HashSet removes schemes shared by several equipment items; for
                        // example equip 1 giving {5, 7} and equip 2 giving {7} yields {5, 7}.
                        var totalMeasureSchemeIds = new HashSet<int>();
                        foreach (var equipId in selectedData.TotalEquipIds)
                        {
                            totalMeasureSchemeIds.AddRange(StatusInfo.Default.GetMeasureSchemesByEquip(equipId));
                        }
                        // When the equipment maps to no schemes, measureSchemes keeps its earlier
                        // value, which may be null.
                        if (totalMeasureSchemeIds.Any())
                        {
                            measureSchemes = Session.GetObjectsByKeys<DbMeasureScheme>(totalMeasureSchemeIds.ToArray(), false, true).ToList();
                        }
                    }
                }
            }
            wrapMeasureSchemeList = new WrapMeasureSchemeList(dbMeasureSchemeList);
            wrapMeasureSchemeList.LoadData(Session);
            // предварительное заполнение, если новый документ
            if (wrapMeasureSchemeList.Object is null)
            {
                wrapMeasureSchemeList.Name = "Безымянный";
                if (measureSchemes != null)
                {
                    foreach (var item in measureSchemes)
                    {
                        wrapMeasureSchemeList.WrapMeasureSchemeListItems.Add(new WrapMeasureSchemeListItem(wrapMeasureSchemeList, item));
                    }
                }
            }

            #region Статистика
            // These calls run before any row is built, because FillDataRow and its helpers read
            // the archive intervals, the equipment time spans, the poll data sources and the
            // system time offset.
            UpdateStatisticViewRange();

            UpdateStatistics(wrapMeasureSchemeList.GetItems().Select(c => c.MeasureSchemeId));
            UpdateCustomPropertiesData(wrapMeasureSchemeList.WrapMeasureSchemeListItems.Select(it => it.MeasureSchemeId));
            UpdateSystemTimeUtcSpan();
            int[] equipIds = wrapMeasureSchemeList.WrapMeasureSchemeListItems
                .Where(c => c.EquipId.HasValue).Select(c => c.EquipId.Value).Distinct().ToArray();
            UpdateEquipTimeSpans(equipIds);
            UpdateLastEquipPollDataSources(equipIds);
            #endregion

            // Rows are added between BeginUpdate and EndUpdate and the table is bound only
            // afterwards, so the grid receives the filled table in one step.
            BeginUpdate();
            foreach (var item in wrapMeasureSchemeList.WrapMeasureSchemeListItems)
            {
                DataRow row = table.NewRow();
                FillDataRow(row, item);
                table.Rows.Add(row);
            }
            EndUpdate();
            gridControl.DataSource = table;
            gridControl.OnAfterLoadData();
            barName.EditValue = wrapMeasureSchemeList.Name;
            UpdateStatusCounts();

            UpdateEnabledBarItems();
            UpdateProgressBar();

            SetFormText();

            // The form subscribes to change events for these classes only after the first fill, so
            // events are handled against a table that already exists.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Archive,
                VspDataHelper.XpoClasses.DbAddress,
                VspDataHelper.XpoClasses.DbCustomProperty,
                VspDataHelper.XpoClasses.DbEquip,
                VspDataHelper.XpoClasses.DbEquipProperty,
                VspDataHelper.XpoClasses.DbMeasureScheme,
                VspDataHelper.XpoClasses.DbMeasureSchemeCustomProperty,
                VspDataHelper.XpoClasses.DbMeasureSchemeList,
                VspDataHelper.XpoClasses.DbMeasureSchemeListItem,
                VspDataHelper.XpoClasses.DbMeasureSchemeProperty,
                VspDataHelper.XpoClasses.DbNode,
                VspDataHelper.XpoClasses.DbSystemProperty,
                VspDataHelper.XpoClasses.DbUser,
                VspDataHelper.XpoClasses.DbUserProperty,
                VspDataHelper.XpoClasses.DbConsumer);

            // Applies the current rights right away, so barName becomes read-only without the
            // Modify right and the form closes without the Read right.
            OnUserRightsChanged();
            SubscribeToUserObjectsChanged();

            // The poll data timer starts only once the rows and caches exist.
            timerPollDataView.Enabled = true;

            // The flag is set last, so if any step above throws it stays false and a later call
            // loads again.
            IsDataLoaded = true;
        }
        #endregion

        #region UserRights
        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ProgramMeasureSchemeListRead))
                Close();

            // barName is made read-only for users without the Modify right; the bar items are then
            // re-enabled or disabled to match.
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.ProgramMeasureSchemeListModify, barName);
            UpdateEnabledBarItems();
        }
        #endregion

        #region OnData
        private void UpdateVisibleColumns()
        {
            // Порядковые номера
            int index = 0;
            // Visible columns other than Id get consecutive indexes in collection order; for
            // example visible A and B with a hidden C give A=0 and B=1, and Id, if shown, gets 2.
            foreach (GridColumn item in gridView.Columns)
            {
                if (item != colId && item.Visible == true)
                {
                    item.VisibleIndex = index++;
                }
            }
            // Id - в конец
            if (VspClient.Default.UserRights.IsModerator() && commonProperties.ShowIds)
            {
                colId.Visible = true;
                colId.VisibleIndex = index++;
            }
            else
            {
                colId.Visible = false;
            }
        }

        private void FillDataRow(DataRow row, WrapMeasureSchemeListItem wrapMeasureSchemeListItem)
        {
            row.SetValue(cId, wrapMeasureSchemeListItem.MeasureSchemeId);
            row.SetValue(cObject, wrapMeasureSchemeListItem);
            row.SetValue(cIcon, GetIconIndex(wrapMeasureSchemeListItem.SystemType));
            row.SetValue(cMeasureScheme, wrapMeasureSchemeListItem.MeasureSchemeFullName);
            row.SetValue(cNode, wrapMeasureSchemeListItem.NodeFullName);
            FillPollDataView(row, wrapMeasureSchemeListItem);
            FillEquipTimeSpan(row, wrapMeasureSchemeListItem);
            // The Manual flag is tested before Automatic, so a value carrying both shows the
            // manual text. Equipment with no entry, or with neither flag, gets null.
            if (wrapMeasureSchemeListItem.EquipId.HasValue && EquipPollDataSources.TryGetValue(wrapMeasureSchemeListItem.EquipId.Value, out var value))
            {
                if (value.HasFlag(PollDataSourceEnum.Manual))
                    row.SetValue(cEquipLastPollDataSource, "да");
                else if (value.HasFlag(PollDataSourceEnum.Automatic))
                    row.SetValue(cEquipLastPollDataSource, "нет");
                else
                    row.SetValue(cEquipLastPollDataSource, null);
            }
            else
                row.SetValue(cEquipLastPollDataSource, null);
            row.SetValue(cNote, wrapMeasureSchemeListItem.Note);
            row.SetValue(cSchemeSystemType, SchemeHelper.GetSystemTypeName(wrapMeasureSchemeListItem.SystemType));
            row.SetValue(cConsumer, wrapMeasureSchemeListItem.Consumer);
            row.SetValue(cTimeCreate, wrapMeasureSchemeListItem.TimeCreate);
            row.SetValue(cTimeLastEdit, wrapMeasureSchemeListItem.TimeLastEdit);
            row.SetValue(cUserNameLastEdit, wrapMeasureSchemeListItem.UserNameLastEdit);
            bool coordinates = false;
            // The row counts as having coordinates only when both longitude and latitude are set;
            // one of them alone gives false.
            if (wrapMeasureSchemeListItem.Longitude.HasValue && wrapMeasureSchemeListItem.Latitude.HasValue)
            {
                coordinates = true;
            }
            row.SetValue(cCoordinates, coordinates);

            #region Записываем значения настраиваемых свойств
            // Every custom property column is written, with null when the scheme has no value, so
            // a refill clears stale values.
            foreach (var item in cCustomProperties)
            {
                var mscp = GetMeasureSchemeCustomProperty(wrapMeasureSchemeListItem.MeasureSchemeId, item.Key);
                object customPropertyValue = null;
                if (mscp != null)
                {
                    customPropertyValue = CustomPropertyHelper.GetValue(mscp);
                }

                row.SetValue(item.Value, customPropertyValue);
            }
            #endregion

            // The status is filled last; it reads StatusInfo.Default rather than the list item.
            FillStatus(row, wrapMeasureSchemeListItem.MeasureSchemeId);
        }

        private void FillPollDataView(DataRow row, WrapMeasureSchemeListItem wrapMeasureSchemeListItem)
        {
            foreach (var item in LastArchiveRowTimeFields)
            {
                // There is no time when the scheme has no intervals for that archive type or the
                // statistic has no last row; the cell is then set to null.
                var ai = GetArchiveIntervals(wrapMeasureSchemeListItem.MeasureSchemeId, item.Value);
                if (ai?.TableStatistic.GetLastRowTime() is DateTime dt)
                    row.SetValue(item.Key, dt);
                else
                    row.SetValue(item.Key, null);
            }
        }

        private TimeSpan? GetEquipTimeSpan(int equipId)
        {
            // The result is the equipment's polled time span minus the system's UTC offset, for
            // example 5h minus 3h gives 2h. It is null when either value is missing.
            if (systemTimeUtcSpan.HasValue)
            {
                if (EquipTimeSpans.TryGetValue(equipId, out TimeSpan? pollTimeSpan) && pollTimeSpan.HasValue)
                {
                    try
                    {
                        // TimeSpan subtraction throws OverflowException when the result is out of
                        // range; the catch turns that into null.
                        return pollTimeSpan.Value - systemTimeUtcSpan.Value;
                    }
                    catch { return null; }
                }
            }
            return null;
        }

        private void FillEquipTimeSpan(DataRow row, WrapMeasureSchemeListItem wrapMeasureSchemeListItem)
        {
            if (wrapMeasureSchemeListItem.EquipId.HasValue)
            {
                var equipTimeSpan = GetEquipTimeSpan(wrapMeasureSchemeListItem.EquipId.Value);
                if (equipTimeSpan.HasValue)
                {
                    // The offset is stored as fractional hours, for example 1h30m has TotalHours
                    // 1.5.
                    row.SetValue(cEquipTimeSpan, equipTimeSpan.Value.TotalHours.Round(2));
                    return;
                }
            }
            // Rows with no equipment, or with no computable offset, get null here.
            row.SetValue(cEquipTimeSpan, null);
        }

        private void FillStatus(DataRow row, int measureSchemeId)
        {
            CommonStatusEnum measureSchemeStatus = StatusInfo.Default.GetMeasureSchemeCommonStatus(measureSchemeId);
            int index = -1;
            // The icon is looked up by the status that GetMaxCommonStatus reduces the scheme's
            // combined status to.
            StatusIconIndexes.TryGetValue(measureSchemeStatus.GetMaxCommonStatus(), out index);
            row.SetValue(cStatusIcon, index);
            row.SetValue(cNotConfirm, SystemMessageHelper.GetNotConfirm(measureSchemeStatus));
            // The Visible column holds whether StatusInfo allows the scheme, apart from grid
            // filtering.
            row.SetValue(cVisible, StatusInfo.Default.IsAllowedMeasureScheme(measureSchemeId));
        }

        private int GetIconIndex(SchemeSystemTypeEnum systemType)
        {
            // System types with no entry in IconIndexes fall back to the fixed index 27.
            if (!IconIndexes.TryGetValue(systemType, out int result))
            {
                result = 27;
            }

            return result;
        }

        private void gridView_ColumnFilterChanged(object sender, EventArgs e)
        {
            // A filter change alters the grid's row count, so the status counts are recomputed.
            UpdateStatusCounts();

            // The filter button shows image 30 only when the filter string is not blank and the
            // filter is enabled; otherwise it shows 29.
            barFilter.ImageIndex = !String.IsNullOrWhiteSpace(gridView.ActiveFilterString) && gridView.ActiveFilterEnabled ? 30 : 29;
        }
        #endregion

        #region Report
        private HashSet<DbMeasureScheme> GetSelectedMeasureSchemes()
        {
            var measureSchemes = new HashSet<DbMeasureScheme>();

            // Selected handles that map to no DataRow, and rows already detached from the table,
            // are dropped before the lookup.
            var rows = gridView.GetSelectedRows()
                .Select(c => gridView.GetDataRow(c))
                .Where(c => c != null && c.RowState != DataRowState.Detached).ToList();

            if (rows.Count > 0)
            {
                DbMeasureScheme measureScheme;
                foreach (var item in rows)
                {
                    // Each scheme is fetched by the item's Id in this form's Session; Ids that
                    // resolve to nothing are skipped, and the HashSet keeps duplicates out.
                    if ((measureScheme = Session.GetObjectByKey<DbMeasureScheme>(item.Field<WrapMeasureSchemeListItem>(cObject).MeasureSchemeId)) != null)
                    {
                        measureSchemes.Add(measureScheme);
                    }
                }
            }
            // With no usable selection the result is an empty set, never null.
            return measureSchemes;
        }
        #endregion

        private void UpdateStatusCounts()
        {
            // Before OnLoadData creates the table, selection is null and the status item is
            // hidden.
            var selection = table == null ? null : VspFormCommonHelper.GetStatusCountText(gridView.SelectedRowsCount, gridView.RowCount, table.Rows.Count);
            if (!selection.IsNullOrWhiteSpace())
            {
                barStatusSelection.Caption = selection;
                // Visibility is assigned only when it differs from the current value, both when
                // showing and when hiding.
                if (barStatusSelection.Visibility != BarItemVisibility.Always)
                    barStatusSelection.Visibility = BarItemVisibility.Always;
            }
            else
            {
                if (barStatusSelection.Visibility != BarItemVisibility.Never)
                    barStatusSelection.Visibility = BarItemVisibility.Never;
            }
        }
    }
}
