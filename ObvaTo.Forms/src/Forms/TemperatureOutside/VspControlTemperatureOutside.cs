/*
 * Edits daily outside temperature values in a DataTable grid where each row is a calendar month
 * (Year, Month) and the columns Day1 to Day31 hold one value per day. LoadData groups the stored
 * values of TemperatureOutside by month into rows and accepts the changes. ValidateData checks
 * years, months and duplicate months. SaveData maps the rows back onto session objects by
 * creating, updating or deleting them. TemperatureOutside and Session must be set before LoadData
 * and SaveData, and nothing is committed here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Daily outside temperatures of a territory (page of VspFormTerritory): one row per month,
    /// one column per day, as VspFormTemperatureOutside shows them. SaveData writes the values
    /// into the form's session (the form commits).
    /// </summary>
    public class VspControlTemperatureOutside : VspUserControl
    {
        private readonly GridControl grid = new GridControl();
        private readonly GridView view;
        private readonly DataTable table = new DataTable();
        private readonly DataColumn colYear;
        private readonly DataColumn colMonth;
        /// <summary>
        /// The array is indexed by day number, so slot 0 stays empty and colDays[d] is the column
        /// for day d.
        /// </summary>
        private readonly DataColumn[] colDays = new DataColumn[32];

        /// <summary>The territory whose values are edited.</summary>
        public DbTemperatureOutside TemperatureOutside { get; set; }

        public VspControlTemperatureOutside()
        {
            colYear = table.Columns.Add("Year", typeof(int));
            colYear.Caption = "Год";
            colMonth = table.Columns.Add("Month", typeof(int));
            colMonth.Caption = "Месяц";
            for (int day = 1; day <= 31; day++)
            {
                colDays[day] = table.Columns.Add("Day" + day, typeof(double));
                colDays[day].Caption = day.ToString();
            }
            view = new GridView(grid);
            grid.MainView = view;
            grid.ViewCollection.Add(view);
            grid.Dock = DockStyle.Fill;
            grid.DataSource = table;
            var panel = new PanelControl { Dock = DockStyle.Top, Height = 34 };
            var butAdd = new SimpleButton { Text = "Добавить месяц", Location = new System.Drawing.Point(4, 4), Width = 120 };
            var butRemove = new SimpleButton { Text = "Удалить месяц", Location = new System.Drawing.Point(130, 4), Width = 120 };
            panel.Controls.Add(butAdd);
            panel.Controls.Add(butRemove);
            Controls.Add(grid);
            Controls.Add(panel);
            butAdd.Click += (s, e) =>
            {
                // The new row takes the month after the latest one in the table, or the current
                // month when the table is empty (the first day of last month plus one month); with
                // rows for March and May of one year it adds June of that year.
                var last = table.Rows.Cast<DataRow>().Select(GetMonth).DefaultIfEmpty(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1)).Max().AddMonths(1);
                var row = table.NewRow();
                row[colYear] = last.Year;
                row[colMonth] = last.Month;
                table.Rows.Add(row);
            };
            // A row added since the last AcceptChanges is removed outright; a loaded row is only
            // marked Deleted, and SaveData later turns that into deleted values.
            butRemove.Click += (s, e) => view.GetFocusedDataRow()?.Delete();
        }

        private DateTime GetMonth(DataRow row) => new DateTime(row.Field<int>(colYear), row.Field<int>(colMonth), 1);

        public void LoadData()
        {
            table.Rows.Clear();
            if (TemperatureOutside != null && !Session.IsNewObject(TemperatureOutside))
            {
                var values = Session.Query<DbTemperatureOutsideValue>().Where(it => it.Key.TemperatureOutsideId == TemperatureOutside).ToArray();
                // Each stored value goes into the cell of its day, whatever its time of day.
                foreach (var month in values.GroupBy(it => new DateTime(it.Key.Time.Year, it.Key.Time.Month, 1)).OrderBy(it => it.Key))
                {
                    var row = table.NewRow();
                    row[colYear] = month.Key.Year;
                    row[colMonth] = month.Key.Month;
                    foreach (var value in month)
                        row[colDays[value.Key.Time.Day]] = value.Value;
                    table.Rows.Add(row);
                }
            }
            // AcceptChanges leaves every loaded row Unchanged, so later row states reflect only
            // user edits.
            table.AcceptChanges();
            IsDataLoaded = true;
        }

        public ValidateDataResult ValidateData()
        {
            // Deleted rows are skipped because reading fields of a deleted DataRow throws.
            var rows = table.Rows.Cast<DataRow>().Where(it => it.RowState != DataRowState.Deleted).ToArray();
            // A missing year or month, a year before 1900 or a month outside 1 to 12 rejects the
            // whole table.
            if (rows.Any(it => it.IsNull(colYear) || it.IsNull(colMonth) || it.Field<int>(colMonth) < 1 || it.Field<int>(colMonth) > 12 || it.Field<int>(colYear) < 1900))
                return new ValidateDataResult(grid, "Неверно указан год или месяц.", MessageBoxIcon.Warning);
            // Two rows for the same month would write to the same dates, so the first repeated
            // month is reported.
            var duplicate = rows.GroupBy(GetMonth).FirstOrDefault(it => it.Count() > 1);
            if (duplicate != null)
                return new ValidateDataResult(grid, $"Месяц {duplicate.Key:yyyy/MM} уже есть в таблице.", MessageBoxIcon.Warning);
            return new ValidateDataResult(true);
        }

        /// <summary>Writes the table into the session: new values added, changed ones updated, cleared ones deleted.</summary>
        public void SaveData()
        {
            if (TemperatureOutside == null)
                return;
            // An unsaved territory cannot have stored values yet, so every value is created new.
            var current = Session.IsNewObject(TemperatureOutside)
                ? new Dictionary<DateTime, DbTemperatureOutsideValue>()
                : Session.Query<DbTemperatureOutsideValue>().Where(it => it.Key.TemperatureOutsideId == TemperatureOutside).ToDictionary(it => it.Key.Time);
            var values = new Dictionary<DateTime, double>();
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                var month = GetMonth(row);
                // Only days that exist in the month are read: for February of a leap year the loop
                // stops at 29, so anything typed into Day30 or Day31 is not saved. Each value is
                // keyed at 23:59:59 of its day.
                for (int day = 1; day <= DateTime.DaysInMonth(month.Year, month.Month); day++)
                    if (!row.IsNull(colDays[day]))
                        values[new DateTime(month.Year, month.Month, day, 23, 59, 59)] = row.Field<double>(colDays[day]);
            }
            foreach (var pair in values)
            {
                if (!current.TryGetValue(pair.Key, out var value))
                {
                    value = new DbTemperatureOutsideValue(Session);
                    value.Key.TemperatureOutsideId = TemperatureOutside;
                    value.Key.Time = pair.Key;
                }
                value.Value = pair.Value;
            }
            // Stored values whose time received no value in this pass, from cleared cells, deleted
            // rows or days beyond the month's length, are deleted; ToArray materialises the list
            // before any deletion.
            foreach (var value in current.Values.Where(it => !values.ContainsKey(it.Key.Time)).ToArray())
                value.Delete();
        }
    }
}
