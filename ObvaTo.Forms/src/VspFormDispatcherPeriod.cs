/*
 * Dialog that edits one day of a temperature schedule. The launch objects supply the day and a
 * dictionary of periods keyed by each day's last second. The day's periods fill a three-column
 * table bound to an editable grid. OnOk validates the rows and returns a copy of the dictionary
 * with that day's list replaced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Температуры диспетчерского графика за сутки по периодам (с часа - по час, °C).
	/// Получает день и все значения графика; результат - те же значения с измененными сутками.
	/// </summary>
	public class VspFormDispatcherPeriod : VspFormDialog
	{
		private DateTime day;
		private Dictionary<DateTime, List<Tuple<DateTime, DateTime, double>>> values;
		private readonly DataTable table = new DataTable();
		private readonly GridControl grid;

		public VspFormDispatcherPeriod()
		{
			Text = "Температуры за сутки";
			table.Columns.Add("Start", typeof(int)).Caption = "С (час)";
			table.Columns.Add("End", typeof(int)).Caption = "По (час)";
			table.Columns.Add("Temperature", typeof(double)).Caption = "Температура, °C";
			var view = new GridView();
			grid = new GridControl { Dock = DockStyle.Bottom, Height = 220, MainView = view, DataSource = table };
			view.GridControl = grid;
			view.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
			view.OptionsView.ShowGroupPanel = false;
			Controls.Add(grid);
			Controls.SetChildIndex(grid, 1);
			ClientSize = new Size(400, 280);
		}

		protected override void OnLoadData()
		{
			// A launch without a DateTime throws here, and the time part of the day is dropped. A
			// missing dictionary starts out empty.
			day = Params.Objects.OfType<DateTime>().First().Date;
			values = Params.Objects.OfType<Dictionary<DateTime, List<Tuple<DateTime, DateTime, double>>>>().FirstOrDefault()
				?? new Dictionary<DateTime, List<Tuple<DateTime, DateTime, double>>>();
			Text += " " + day.ToString("d", VspGlobal.CultureRu);
			if (values.TryGetValue(DayKey, out var list))
			{
				foreach (var period in list)
					table.Rows.Add(period.Item1.Hour, period.Item2.Hour + 1, period.Item3);
			}
		}

		/// <summary>
		/// The key is the day's last second: for a day starting at 00:00 it is 23:59:59 of that
		/// day.
		/// </summary>
		private DateTime DayKey => day.AddDays(1).AddSeconds(-1);

		protected override bool OnOk()
		{
			((GridView)grid.MainView).PostEditor();
			var list = new List<Tuple<DateTime, DateTime, double>>();
			foreach (DataRow row in table.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				if (row.IsNull(0) || row.IsNull(1) || row.IsNull(2))
					return Warn(grid, "Заполните все поля периода.");
				int start = (int)row[0], end = (int)row[1];
				// The hours must satisfy 0 <= start < end <= 24. For example, start 8 with end 8,
				// or any end of 25, is rejected.
				if (start < 0 || end > 24 || start >= end)
					return Warn(grid, "Период задается часами от 0 до 24, начало раньше окончания.");
				// The end is stored as one second before the end hour, the inverse of the +1 in
				// OnLoadData. For example, start 8 and end 18 give 08:00:00 to 17:59:59.
				list.Add(new Tuple<DateTime, DateTime, double>(day.AddHours(start), day.AddHours(end).AddSeconds(-1), (double)row[2]));
			}
			// The caller's dictionary is copied, not changed. Other days keep their lists, and
			// this day's list is sorted by start.
			var result = new Dictionary<DateTime, List<Tuple<DateTime, DateTime, double>>>(values);
			result[DayKey] = list.OrderBy(it => it.Item1).ToList();
			Params.Result = result;
			return true;
		}
	}
}
