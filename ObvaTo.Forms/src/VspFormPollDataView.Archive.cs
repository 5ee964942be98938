/*
 * Fills the archive view of the poll-data form. It resolves the device type and its archive table,
 * turns the chosen dates into an archive interval and reads rows from one of two sources: a
 * measure point's prepared data, or the device's natural or present table. It copies those rows
 * into a flat DataTable with a time column plus one column per field. Each column is paired with
 * its field descriptor, so AddArchiveRow can pull the values and ShowArchiveColumns can keep the
 * descriptor in Tag on the grid, vertical grid or chart it builds. Every early return leaves only
 * a status message and no table view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraCharts;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraVerticalGrid.Rows;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public partial class VspFormPollDataView
    {
        /// <summary>
        /// Заполняет архивные данные: строки таблицы архива прибора за период (Natural - как считаны,
        /// Present - оперативные, View - оперативные, подготовленные для просмотра) или архив точки учета
        /// (MeasureScheme). Колонки - поля таблицы (Tag - TableFieldInfo / SchemeFieldInfo, их читает
        /// подсказка), пустые и интегральные поля скрываются по настройкам просмотра.
        /// </summary>
        private void FillDataArchive(PollDataTypeEnum viewTypeTo, PollDataViewTypeEnum viewTypeFrom, PollDataViewTypeEnum viewTypeResult)
        {
            BarItemStatus.Caption = "Загрузка данных...";
            // The status text is set before the long load starts.
            SetText();

            // The equipment is read again through the definition session, so its type and settings
            // come from that session.
            var equip = DataSession.SessionSpDef.GetObjectByKey<SpDef.DbEquip>(Equip.Id);
            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            var archiveType = viewTypeTo.GetArchiveType();
            // An unknown device type code gives a null type, and that also ends in the "table not
            // defined" message below.
            var tableInfo = equipType?.FindArchiveTable(archiveType);
            if (tableInfo is null)
            {
                BarItemStatus.Caption = "Не удалось определить таблицу архива прибора";
                return;
            }

            var equipSettings = EquipSettingsInfo.LoadEquipSettings(equip);
            // Only the latest settings record is used. An empty span means those settings define
            // no period for this table.
            var span = equipType.GetTableSpan(equipSettings.LastOrDefault(), tableInfo);
            if (span == ArchiveTimeSpan.Empty)
            {
                BarItemStatus.Caption = "Не заданы настройки прибора.";
                return;
            }
            var tableBag = new TableInfoBag(tableInfo, span);
            var contractTime = equipType.GetTableContractTime(equipSettings.LastOrDefault(), tableBag);
            // The start and end dates are mapped onto archive time stamps. A null interval means
            // the period holds no archive time stamps.
            var interval = ReportViewHelper.GetArchiveTimeStampInterval(contractTime, (DateTime)barItemDateStart.EditValue, (DateTime)barItemDateEnd.EditValue);
            if (interval is null)
            {
                BarItemStatus.Caption = "Нет данных за указанный период";
                return;
            }

            table = new DataTable();
            // BeginLoadData suspends notifications while the rows are added; EndLoadData below
            // restores them.
            table.BeginLoadData();
            // The time column is added to the table but not to the column list, because every view
            // adds its own time column.
            var timeColumn = table.AddColumn(ReportHelper.TimeFieldName, typeof(DateTime), false, true);
            var columns = new List<Tuple<DataColumn, object>>();

            // This branch runs only when a measure point is set; without one, even a MeasureScheme
            // request reads the device tables.
            if (viewTypeFrom == PollDataViewTypeEnum.MeasureScheme && MeasureScheme != null)
            {
                var measureScheme = DataSession.SessionSpDef.GetObjectByKey<SpDef.DbMeasureScheme>(MeasureScheme.Id);
                var scheme = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
                var rows = PresentHelper.LoadMsPresent(DataSession.SessionSpData, measureScheme, scheme, archiveType, interval).Rows;
                if (rows.Count > 0)
                {
                    // The first row's class info decides the field set for every row. Fields
                    // without a member are dropped, and total fields are dropped too when
                    // HideTotalFields is on.
                    var fields = scheme.GetFields(null, rows[0].ClassInfo)
                        .Where(f => f.Member != null && (!archiveViewSettings.HideTotalFields || !f.IsTotal)).ToList();
                    foreach (var field in fields)
                    {
                        // The caption is built from the channel, the parameter and the unit:
                        // channel "T1", parameter "Flow" and base unit "t" give "T1 Flow, t".
                        var caption = field.SchemeParam.CommonParam.Name;
                        if (field.SchemeParam.ChannelKey != null)
                            caption = field.SchemeParam.ChannelKey.Name + " " + caption;
                        if (field.SchemeParam.CommonParam.UnitGroup?.BaseMeasureUnit != null)
                            caption += ", " + field.SchemeParam.CommonParam.UnitGroup.BaseMeasureUnit.Name;
                        columns.Add(Tuple.Create(AddArchiveColumn(field.Name, caption, field.Member.MemberType), (object)field));
                    }
                    foreach (var row in rows)
                        AddArchiveRow(row.Time, columns, it => ((SchemeFieldInfo)it).GetValue(row));
                }
            }
            else
            {
                // View results also read the present table, because the view rows are derived from
                // present rows below.
                var tableType = viewTypeFrom == PollDataViewTypeEnum.Natural ? ArchiveTableTypeEnum.Natural : ArchiveTableTypeEnum.Present;
                var classInfo = tableInfo.GetXPClassInfo(DataSession.SessionSpData, tableType);
                // Selects rows of this device whose integer time stamps lie in [start, end], both
                // ends included.
                var criteria = CriteriaOperator.And(
                    new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equip.Id), BinaryOperatorType.Equal),
                    new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(interval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                    new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(interval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual));
                var sorting = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                // A device not polled yet has no archive table: no rows.
                var rows = VspDataHelper.StorageTableExists(DataSession.SessionSpData, classInfo)
                    ? ((System.Collections.IEnumerable)DataSession.SessionSpData.GetObjects(classInfo, criteria, sorting, 0, false, true)).Cast<DbBaseArchive>().ToList()
                    : new List<DbBaseArchive>();

                // View: the present rows as the screens show them (totals rebuilt, units converted for view).
                if (viewTypeFrom != PollDataViewTypeEnum.Natural && viewTypeResult == PollDataViewTypeEnum.View && rows.Count > 0)
                {
                    // The present rows are replaced by their view form. Natural rows never pass
                    // through here, and an empty set is left as it is.
                    rows = PresentHelper.MakeView(DataSession, equip, tableBag, interval, rows.Cast<DbBaseArchivePresent>().ToList(), equipSettings, archiveViewSettings.MeasureUnits)
                        .Rows.Cast<DbBaseArchive>().ToList();
                }

                foreach (var field in tableInfo.Fields)
                {
                    // A field gets a column only if it is stored in the table being read and the
                    // class has a member of that name. The time field is skipped because it
                    // already has its own column, and fields ending in the total postfix are
                    // skipped when HideTotalFields is set.
                    var store = tableType == ArchiveTableTypeEnum.Natural ? field.StoreNatural : field.StorePresent;
                    var member = store != null && store.IsStored ? classInfo.FindMember(field.Name) : null;
                    if (member == null || field.Name == ReportHelper.TimeFieldName || (archiveViewSettings.HideTotalFields && field.Name.EndsWith(EquipTypeInfo.TotalFieldPostfix)))
                        continue;
                    var caption = field.MeasureParam?.Description ?? field.Name;
                    var unit = field.Settings?.MeasureUnit;
                    // For View results, a unit chosen in the view settings for the field's unit
                    // group replaces the field's own unit in the caption; that same unit map is
                    // passed to MakeView.
                    if (viewTypeResult == PollDataViewTypeEnum.View && field.Settings?.MeasureUnitGroup != null
                        && archiveViewSettings.MeasureUnits.TryGetValue(field.Settings.MeasureUnitGroup.Type, out var unitForView))
                        unit = unitForView;
                    // A unit's name is added to the caption only when the unit belongs to a group.
                    if (unit != null && unit.Group != null)
                        caption += ", " + unit.Name;
                    columns.Add(Tuple.Create(AddArchiveColumn(field.Name, caption, member.MemberType), (object)field));
                }
                foreach (var row in rows)
                    AddArchiveRow(new ArchiveTimeStamp(span, row.Key.TimeStamp).Time, columns, it => classInfo.FindMember(((TableFieldInfo)it).Name)?.GetValue(row));
            }

            // AcceptChanges marks every added row as unchanged before loading ends.
            table.AcceptChanges();
            table.EndLoadData();
            if (table.Rows.Count == 0)
            {
                BarItemStatus.Caption = "Нет данных за указанный период";
                return;
            }

            // Empty fields (no value in any row) are hidden when the settings say so.
            if (archiveViewSettings.HideEmptyFields)
                columns = columns.Where(c => table.Rows.Cast<DataRow>().Any(r => r[c.Item1] != DBNull.Value)).ToList();

            ShowArchiveColumns(columns);
            BarItemStatus.Caption = "Готово";
        }

        private DataColumn AddArchiveColumn(string name, string caption, Type memberType)
        {
            // Nullable types are unwrapped first. Numeric primitives and decimal become double,
            // bool and DateTime stay as they are, and any other type becomes string: int? 5
            // becomes 5.0, an enum becomes its text.
            var type = Nullable.GetUnderlyingType(memberType) ?? memberType;
            if (type != typeof(DateTime) && type != typeof(string) && !type.IsPrimitive && type != typeof(decimal))
                type = typeof(string);
            else if (type != typeof(DateTime) && type != typeof(string) && type != typeof(bool))
                type = typeof(double);
            return table.AddColumn(name, caption, type, true, false);
        }

        private void AddArchiveRow(DateTime time, List<Tuple<DataColumn, object>> columns, Func<object, object> getValue)
        {
            var row = table.NewRow();
            row[ReportHelper.TimeFieldName] = time;
            foreach (var column in columns)
            {
                var value = getValue(column.Item2);
                // A null value is skipped, so that cell stays DBNull and counts as empty for
                // HideEmptyFields.
                if (value == null)
                    continue;
                // String columns take ToString; the rest are converted, so an int 7 in a double
                // column is stored as 7.0.
                row[column.Item1] = column.Item1.DataType == typeof(string) ? value.ToString() : Convert.ChangeType(value, column.Item1.DataType);
            }
            table.Rows.Add(row);
        }

        private void ShowArchiveColumns(List<Tuple<DataColumn, object>> columns)
        {
            var dateFormat = "dd.MM.yyyy HH:mm";
            // One of three views is built: the banded grid, the vertical grid, or a chart for
            // anything else.
            var visualization = GetSelectedTypeVisualization();
            if (visualization == PollDataTypeVisualization.Table)
            {
                var timeGridColumn = new BandedGridColumn { FieldName = ReportHelper.TimeFieldName, Caption = "Дата и время" };
                timeGridColumn.DisplayFormat.FormatType = FormatType.DateTime;
                timeGridColumn.DisplayFormat.FormatString = dateFormat;
                // Sorting the time column descending puts the newest rows at the top.
                timeGridColumn.SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                gridView.Columns.Add(timeGridColumn);
                var bandFirst = gridView.Bands.AddBand("");
                // The time column sits alone in a band fixed to the left, so it stays in view
                // while the data columns scroll; the band headers themselves are hidden.
                bandFirst.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
                bandFirst.Columns.Add(timeGridColumn);
                var bandSecond = gridView.Bands.AddBand("");
                foreach (var column in columns)
                {
                    var gridColumn = new BandedGridColumn { FieldName = column.Item1.ColumnName, Caption = column.Item1.Caption, Tag = column.Item2, Visible = true };
                    if (column.Item1.DataType == typeof(double))
                    {
                        gridColumn.DisplayFormat.FormatType = FormatType.Numeric;
                        gridColumn.DisplayFormat.FormatString = "0.###";
                        // Double columns show up to three decimals and use the shared double
                        // editor.
                        gridColumn.ColumnEdit = repositoryDouble;
                    }
                    gridView.Columns.Add(gridColumn);
                    bandSecond.Columns.Add(gridColumn);
                }
                gridView.OptionsView.ShowBands = false;
                timeGridColumn.Visible = true;
                grid.DataSource = table;
            }
            else if (visualization == PollDataTypeVisualization.VTable)
            {
                var timeRow = new EditorRow(ReportHelper.TimeFieldName);
                timeRow.Properties.Caption = "Дата и время";
                timeRow.Properties.DisplayFormat.FormatType = FormatType.DateTime;
                timeRow.Properties.DisplayFormat.FormatString = dateFormat;
                vGridControl.Rows.Add(timeRow);
                foreach (var column in columns)
                {
                    var row = new EditorRow(column.Item1.ColumnName);
                    row.Properties.Caption = column.Item1.Caption;
                    row.Tag = column.Item2;
                    vGridControl.Rows.Add(row);
                }
                vGridControl.DataSource = table;
            }
            else
            {
                // Only double columns become line series, so bool, string and date fields never
                // appear on the chart.
                foreach (var column in columns.Where(c => c.Item1.DataType == typeof(double)))
                {
                    var series = new Series(column.Item1.Caption, ViewType.Line);
                    series.DataSource = table;
                    series.ArgumentScaleType = ScaleType.DateTime;
                    series.ArgumentDataMember = ReportHelper.TimeFieldName;
                    series.ValueScaleType = ScaleType.Numerical;
                    series.ValueDataMembers.AddRange(new string[] { column.Item1.ColumnName });
                    chart.Series.Add(series);
                }
                // An empty series tagged "All" is added after the data series, before FillLegend
                // runs.
                var seriesAll = new Series("Показать/скрыть все", ViewType.Line);
                seriesAll.Tag = "All";
                chart.Series.Add(seriesAll);
                FillLegend();
            }
        }
    }
}
