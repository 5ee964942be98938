/*
 * Loads the device list form: it checks the view right, picks a data session, builds the grid's
 * backing DataTable, resolves which devices to show from the form parameters, loads their
 * statistics and fills one row per device. Row filling is split into helpers for archive times,
 * poll time span, custom properties and status, all reading the StatisticBag caches filled just
 * before. After the grid is bound, the form subscribes to data and rights changes and starts its
 * poll timer. Helpers at the end map grid rows back to DbEquip objects through the session and
 * keep the selection counter in the status bar up to date.
 */
using DevExpress.Xpo;
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormEquipList : VspForm, ISubscriberToCollection
    {
        protected override void OnLoadData()
        {
            // Runs before any session or table is created, so a user without the view right gets
            // an exception and nothing is built.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ViewIndex);

            // A UnitOfWork passed in the parameters is reused so the form works inside the
            // caller's transaction; SessionDontDispose marks it as owned by the caller.
            var session = Params.Objects.FirstOrDefault(c => c is UnitOfWork) as UnitOfWork;
            if (session != null)
            {
                Session = session;
                SessionDontDispose = true;
            }
            else
                Session = VspClient.Default.CreateUnitOfWork(true);

            // The column fields kept here are the handles used later by FillDataRow and the other
            // helpers, so a new grid field needs both a column here and a SetValue there.
            table = new System.Data.DataTable();
            cKey = table.AddColumn("Key", typeof(int), false, true);
            // The Object column holds the WrapEquipListItem itself; GetEquipsForRows reads it back
            // to find the device behind a grid row.
            gridControl.ColumnObject = table.AddColumn("Object", typeof(WrapEquipListItem), false, false);
            cErrorIcon = table.AddColumn("ErrorIcon", typeof(int), true, false);
            cStatusIcon = table.AddColumn("StatusIcon", typeof(int), true, false);
            cVisible = table.AddColumn("Visible", typeof(bool), false, false);
            cIcon = table.AddColumn("Icon", typeof(int), true, false);
            gridControl.ColumnName = table.AddColumn("Name", typeof(string), false, false);
            cNode = table.AddColumn("Node", typeof(string), true, false);
            cMeasureSchemes = table.AddColumn("MeasureSchemes", typeof(string), true, false);
            cState = table.AddColumn("State", "Состояние задачи", typeof(string), true, false);
            cError = table.AddColumn("Error", typeof(string), true, false);
            cLastHourArchiveRow = table.AddColumn("LastHourArchiveRow", typeof(System.DateTime), true, false);
            cLastDayArchiveRow = table.AddColumn("LastDayArchiveRow", typeof(System.DateTime), true, false);
            cLastMonthArchiveRow = table.AddColumn("LastMonthArchiveRow", typeof(System.DateTime), true, false);
            cLastCurrentRowTime = table.AddColumn("LastCurrentRowTime", typeof(System.DateTime), true, false);
            cEquipTimeSpan = table.AddColumn("EquipTimeSpan", typeof(double), true, false);
            cEquipLastPollDataSource = table.AddColumn("EquipLastPollDataSource", typeof(string), true, false);
            cEndpoint = table.AddColumn("EndPoint", typeof(string), false, false);
            cNote = table.AddColumn("Note", typeof(string), true, false);
            cTimeCreate = table.AddColumn("TimeCreate", typeof(System.DateTime), true, false);
            cTimeLastEdit = table.AddColumn("TimeLastEdit", typeof(System.DateTime), true, false);
            cSchemeSystemTypes = table.AddColumn("SchemeSystemTypes", typeof(string), true, false);
            cMeasureSchemeTimeCreate = table.AddColumn("MeasureSchemeTimeCreate", typeof(System.DateTime), true, false);
            cMeasureSchemeTimeLastEdit = table.AddColumn("MeasureSchemeTimeLastEdit", typeof(System.DateTime), true, false);
            cUserNameLastEdit = table.AddColumn("UserNameLastEdit", typeof(string), true, false);
            cSystemNode = table.AddColumn("SystemNode", typeof(string), false, false);
            cNotConfirm = table.AddColumn("NotConfirm", typeof(bool), false, false);
            // Maps each archive-time column name to its archive type; FillPollDataView iterates
            // this map, so it must be filled before any row is built.
            LastArchiveRowTimeFields[cLastHourArchiveRow.ColumnName] = ArchiveTypeEnum.Hour;
            LastArchiveRowTimeFields[cLastDayArchiveRow.ColumnName] = ArchiveTypeEnum.Day;
            LastArchiveRowTimeFields[cLastMonthArchiveRow.ColumnName] = ArchiveTypeEnum.Month;

            // Создание свойств объекта
            foreach (var cp in Session.Query<DbCustomProperty>())
            {
                // ObjectTypes and DisplayIn are stored as integers and cast to flag enums; a
                // property gets its own column only if both the Equip and ByThemself bits are set.
                if (((CustomPropertyObjectTypeEnum)cp.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Equip) && ((CustomPropertyDisplayInEnum)cp.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.ByThemself))
                {
                    UpdateCustomPropertyColumn(cp);
                }
            }

            // == Параметры окна ==
            DbEquipList equipListParam = null;
            List<DbEquip> equipsParam = null;
            // Null parameters are skipped. If several parameters supply devices, the one later in
            // the list replaces equipsParam from earlier ones.
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                // DbEquipList
                if (obj is DbEquipList os)
                {
                    // The stored list is cloned into this form's session so later edits and
                    // lookups use the same session as everything else here.
                    equipListParam = VspDataHelper.CloneObject(Session, os);
                    continue;
                }
                // IEnumerable<DbEquip>
                if (obj is IEnumerable<DbEquip> oie)
                {
                    equipsParam = new List<DbEquip>();
                    foreach (var p in oie)
                    {
                        // Each passed device is looked up again by Id in this form's session
                        // rather than used as given, keeping all objects in one session.
                        equipsParam.Add(Session.GetObjectByKey<DbEquip>(p.Id));
                    }
                    continue;
                }
                // VspSelectedData
                if (obj is VspSelectedData sd)
                {
                    equipsParam = sd.TotalEquips(Session).ToList();
                }
            }

            // equipListParam may be null here; in that case the wrapper describes a new, unsaved
            // list.
            wrapEquipList = new WrapEquipList(equipListParam);

            wrapEquipList.LoadData(Session);

            // Passed devices are only used when no stored list was loaded. With a stored list,
            // equipsParam is ignored and the list keeps its own items.
            if (wrapEquipList.Object == null)
            {
                // A list that has no stored object yet gets this literal as its default name; it
                // is also shown in barName below.
                wrapEquipList.Name = "Безымянный";

                if (equipsParam != null)
                {
                    // Добавление в список переданных объектов
                    foreach (DbEquip equip in equipsParam)
                    {
                        wrapEquipList.WrapEquipListItems.Add(new WrapEquipListItem(wrapEquipList, equip));
                    }
                }
            }

            // загрузка статистических данных
            var equipIds = wrapEquipList.WrapEquipListItems.Select(it => it.EquipId).ToArray();
            UpdateCustomPropertiesData(equipIds);
            // These caches must be filled before the row loop, because FillDataRow and its helpers
            // only read StatisticBag and do not load anything.
            StatisticBag.UpdateEquipStatistics(Session, equipIds);
            StatisticBag.UpdateStatisticViewRange(Session, VspClient.Default.UserId);
            StatisticBag.UpdateSystemTimeUtcSpan(Session);
            StatisticBag.UpdateEquipTimeSpans(Session, equipIds);
            StatisticBag.UpdateLastEquipPollDataSources(Session, equipIds);

            // Rows are added between BeginUpdate and EndUpdate, and the table is bound only
            // afterwards, so the grid receives the fully filled table.
            BeginUpdate();
            // добавление данных в грид
            foreach (var item in wrapEquipList.WrapEquipListItems)
            {
                var row = table.NewRow();
                FillDataRow(row, item);
                table.Rows.Add(row);
            }
            EndUpdate();

            gridControl.DataSource = table;

            gridControl.OnAfterLoadData();

            barName.EditValue = wrapEquipList.Name;

            UpdateStatusCounts();
            UpdateEnabledBarItems();
            UpdateProgressBar();

            SetFormText();

            // Подписка на события
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collection,
                VspDataHelper.XpoClasses.DbAddress,
                VspDataHelper.XpoClasses.DbCustomProperty,
                VspDataHelper.XpoClasses.DbEquip,
                VspDataHelper.XpoClasses.DbEquipCustomProperty,
                VspDataHelper.XpoClasses.DbEquipList,
                VspDataHelper.XpoClasses.DbEquipListItem,
                VspDataHelper.XpoClasses.DbEquipProperty,
                VspDataHelper.XpoClasses.DbGroupConnection,
                VspDataHelper.XpoClasses.DbMeasureScheme,
                VspDataHelper.XpoClasses.DbNode,
                VspDataHelper.XpoClasses.DbSystemNode,
                VspDataHelper.XpoClasses.DbSystemProperty,
                VspDataHelper.XpoClasses.DbUser,
                VspDataHelper.XpoClasses.DbUserProperty);

            SubscribeToUserObjectsChanged();

            // Current rights are applied once right away, which can close the form, and only then
            // is the change subscription set up.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();

            timerPollDataView.Enabled = true;

            // IsDataLoaded is set last, after binding, subscriptions and the timer are in place.
            IsDataLoaded = true;
        }

        protected override void OnUserRightsChanged()
        {
            // Losing the view right closes the form; this is also reached from the initial call in
            // OnLoadData.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ViewIndex))
                Close();

            // The list name field is made read-only depending on the ExecGroup right.
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.ExecGroup, barName);

            UpdateEnabledBarItems();
        }

        private void FillDataRow(System.Data.DataRow row, WrapEquipListItem wrapEquipListItem)
        {
            // The key column holds the device id, and the same id is used for every StatisticBag
            // and custom property lookup in this method.
            row.SetValue(cKey, wrapEquipListItem.EquipId);
            row.SetValue(gridControl.ColumnObject, wrapEquipListItem);
            // Every row gets the same fixed icon index.
            row.SetValue(cIcon, 4);
            row.SetValue(cNode, wrapEquipListItem.Node);
            row.SetValue(gridControl.ColumnName, wrapEquipListItem.Name);
            FillPollDataView(row, wrapEquipListItem);

            var currentRange = StatisticBag.GetCurrentRange(wrapEquipListItem.EquipId);
            // With no current range for the device the cell is set to null; otherwise the range
            // end is shown in local time.
            row.SetValue(cLastCurrentRowTime, currentRange?.End.ToLocalTime());

            FillEquipTimeSpan(row, wrapEquipListItem);

            // The Current flag wins over Archive: a source with both bits set is shown with the
            // first literal. A source with neither bit, or a device missing from the dictionary,
            // gives an empty cell.
            if (StatisticBag.EquipPollDataSources.TryGetValue(wrapEquipListItem.EquipId, out PollDataSourceEnum pds))
            {
                if (pds.HasFlag(PollDataSourceEnum.Current))
                {
                    row.SetValue(cEquipLastPollDataSource, "да");
                }
                else if (pds.HasFlag(PollDataSourceEnum.Archive))
                {
                    row.SetValue(cEquipLastPollDataSource, "нет");
                }
                else
                {
                    row.SetValue(cEquipLastPollDataSource, null);
                }
            }
            else
            {
                row.SetValue(cEquipLastPollDataSource, null);
            }

            row.SetValue(cEndpoint, wrapEquipListItem.EndPoint);
            row.SetValue(cNote, wrapEquipListItem.Note);
            row.SetValue(cMeasureSchemes, wrapEquipListItem.MeasureSchemes);
            row.SetValue(cTimeCreate, wrapEquipListItem.TimeCreate);
            row.SetValue(cTimeLastEdit, wrapEquipListItem.TimeLastEdit);
            row.SetValue(cSchemeSystemTypes, wrapEquipListItem.SchemeSystemTypes);
            row.SetValue(cMeasureSchemeTimeCreate, wrapEquipListItem.MeasureSchemeTimeCreate);
            row.SetValue(cMeasureSchemeTimeLastEdit, wrapEquipListItem.MeasureSchemeTimeLastEdit);
            row.SetValue(cUserNameLastEdit, wrapEquipListItem.UserNameLastEdit);
            row.SetValue(cSystemNode, wrapEquipListItem.SystemNodeName);

            // cCustomProperties maps each custom property key to its column; a device without a
            // value for that property gets a null cell.
            foreach (var cp in cCustomProperties)
            {
                var dbCp = GetEquipCustomProperty(wrapEquipListItem.EquipId, cp.Key);
                object value = null;
                if (dbCp != null)
                    value = CustomPropertyHelper.GetValue(dbCp);
                row.SetValue(cp.Value, value);
            }

            FillStatus(row, wrapEquipListItem.EquipId);
        }

        private void FillStatus(System.Data.DataRow row, int equipId)
        {
            // The grid icon reflects only the highest of the device's common statuses, looked up
            // in ImageIndexes.
            var commonStatus = StatusInfo.Default.GetEquipCommonStatus(equipId);

            int imageIndex = -1;
            ImageIndexes.TryGetValue(SystemMessageHelper.GetMaxCommonStatus(commonStatus), out imageIndex);
            row.SetValue(cStatusIcon, imageIndex);
            row.SetValue(cNotConfirm, SystemMessageHelper.GetNotConfirm(commonStatus));
            // The Visible column comes from StatusInfo's allowed-equipment check, not from the
            // grid's own row visibility.
            row.SetValue(cVisible, StatusInfo.Default.IsAllowedEquip(equipId));
        }

        private void FillPollDataView(System.Data.DataRow row, WrapEquipListItem wrapEquipListItem)
        {
            foreach (var keyValue in LastArchiveRowTimeFields)
            {
                VspPollDataInfoData data = StatisticBag.GetArchiveIntervals(wrapEquipListItem.EquipId, keyValue.Value);
                // A null statistic or a missing last row time both leave the column empty, so a
                // stale time from a previous fill is cleared.
                if (data?.TableStatistic.GetLastRowTime() is DateTime lt)
                {
                    row.SetValue(keyValue.Key, lt);
                }
                else
                {
                    row.SetValue(keyValue.Key, null);
                }
            }
        }

        private void FillEquipTimeSpan(System.Data.DataRow row, WrapEquipListItem wrapEquipListItem)
        {
            var ts = StatisticBag.GetEquipTimeSpan(wrapEquipListItem.EquipId);
            if (ts.HasValue)
            {
                var value = ts.GetValueOrDefault();
                // The span is shown in hours passed through Round(2); for example 80 minutes gives
                // a TotalHours value of 1.333... before rounding.
                row.SetValue(cEquipTimeSpan, value.TotalHours.Round(2));
            }
            else
            {
                row.SetValue(cEquipTimeSpan, null);
            }
        }

        private HashSet<DbEquip> GetSelectedEquips()
        {
            // GetSelectedRows returns view row handles, which GetEquipsForRows turns into data
            // rows.
            return GetEquipsForRows(gridView.GetSelectedRows());
        }

        private HashSet<DbEquip> GetAllEquips()
        {
            // Takes view rows 0 to RowCount-1, meaning the rows the view currently holds rather
            // than every table row.
            return GetEquipsForRows(Enumerable.Range(0, gridView.RowCount));
        }

        private HashSet<DbEquip> GetEquipsForRows(IEnumerable<int> selectedRows)
        {
            var hashSet = new HashSet<DbEquip>();
            // Rows with no data row behind them or already detached from the table are dropped
            // before lookup.
            var selected = selectedRows.Select(c => gridView.GetDataRow(c)).Where(c => c != null && c.RowState != System.Data.DataRowState.Detached).ToList();
            if (selected.Count > 0)
            {
                foreach (var row in selected)
                {
                    // Each device is resolved by EquipId from the wrapper in the Object column;
                    // ids with no DbEquip in the session are skipped, and the HashSet removes
                    // duplicates.
                    if (Session.GetObjectByKey<DbEquip>(row.Field<WrapEquipListItem>(gridControl.ColumnObject).EquipId) is DbEquip dbEquip)
                    {
                        hashSet.Add(dbEquip);
                    }
                }
            }
            return hashSet;
        }

        private void UpdateStatusCounts()
        {
            // The text is built from selected rows, view rows and total table rows; before the
            // table exists it is null, which hides the item.
            var text = table != null ? VspFormCommonHelper.GetStatusCountText(gridView.SelectedRowsCount, gridView.RowCount, table.Rows.Count) : null;
            if (!StringHelper.IsNullOrWhiteSpace(text))
            {
                // Caption and visibility are assigned only when they differ, so repeated calls
                // leave the bar item untouched.
                if (barStatusSelection.Caption != text)
                {
                    barStatusSelection.Caption = text;
                }
                if (barStatusSelection.Visibility != BarItemVisibility.Always)
                {
                    barStatusSelection.Visibility = BarItemVisibility.Always;
                }
            }
            else if (barStatusSelection.Visibility != BarItemVisibility.Never)
            {
                barStatusSelection.Visibility = BarItemVisibility.Never;
            }
        }
    }
}
