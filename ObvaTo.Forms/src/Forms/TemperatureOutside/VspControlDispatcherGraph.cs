/*
 * Shows and edits the hourly outside temperature values of one TemperatureOutside record as a
 * month grid, with one row per year and month and one text column per day 1–31. OnLoadData reads
 * the stored DbDispatcherGraphValue objects and groups them by month. FillRow then writes each
 * day's intervals as lines of text and also fills TemperaturesVal, the per-day lists that SaveData
 * later writes back. Day cells are not edited in place; a double-click opens a period dialog whose
 * returned dictionary replaces TemperaturesVal and rebuilds the cell text. ValidateData rejects a
 * month present in two rows.
 */
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.Forms.TemperatureOutside
{
	/// <summary>
	/// Edit rights, grid read-only state and button visibility all follow
	/// UserRightEnum.TemperatureOutsideEdit, and they are refreshed when rights change and when
	/// focus moves.
	/// </summary>
	public class VspControlDispatcherGraph : VspDataControl
	{
		private IContainer components;
		private VspGridControl gridControl1;
		private GridView gridView1;
		private RepositoryItemImageComboBox comboMonth;
		private RepositoryItemSpinEdit spinYear;
		private RepositoryItemSpinEdit spinTemperature;
		private RepositoryItemMemoEdit memoEdit;
		private RepositoryItemTextEdit repositoryItemTextEdit1;
		private BarManager barManager1;
		private Bar bar1;
		private BarButtonItem barAdd;
		private BarButtonItem barDelete;
		private RepositoryItemTextEdit repositoryName;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private BarAndDockingController barAndDockingController1;

		/// <summary>
		/// Owner record; both loading and saving filter values by this object, so it has to be set
		/// before data loads.
		/// </summary>
		public DbTemperatureOutside TemperatureOutside { get; set; }

		/// <summary>
		/// Table bound to the grid, holding one row per month.
		/// </summary>
		private DataTable table = new DataTable();
		private DataColumn colYear, colMonth;
		/// <summary>
		/// Maps day number 1..31 to its text column.
		/// </summary>
		private Dictionary<int, DataColumn> colTemperatures = new Dictionary<int, DataColumn>();
		/// <summary>
		/// Per-day intervals as (start, end, temperature), keyed by that day at 23:59:59; every
		/// lookup builds the key the same way or it misses.
		/// </summary>
		private Dictionary<DateTime, List<Tuple<DateTime, DateTime, double>>> TemperaturesVal = new Dictionary<DateTime, List<Tuple<DateTime, DateTime, double>>>();

		/// <summary>
		/// Builds 33 columns: Year, Month and one string column for each day 1–31, even for shorter
		/// months; the double-click handler ignores days past the month's length.
		/// </summary>
		public VspControlDispatcherGraph()
		{
			InitializeComponent();

			colYear = table.AddColumn("Year", "Год", typeof(int), allowEdit: false, allowNull: false);
			colMonth = table.AddColumn("Month", "Месяц", typeof(int), allowEdit: false, allowNull: false);

			for (int i = 1; i <= 31; i++)
			{
				colTemperatures[i] = table.AddColumn($"Temperature{i}", i.ToString(), typeof(string), allowEdit: true, allowNull: false);
			}

			gridControl1.DataSource = table;

			// Item value i shows month name i-1, so Month stores 1-based numbers.
			for (int i = 1; i <= 12; i++)
			{
				comboMonth.Items.Add(VspGlobal.CultureRu.DateTimeFormat.MonthNames[i - 1], i, -1);
			}

			spinYear.MinValue = ArchiveTimeStamp.MinTimeValue.Year;
			spinYear.MaxValue = ArchiveTimeStamp.MaxTimeValue.Year;
			// Year and then Month are fixed on the left and sorted ascending, so rows appear in
			// date order whatever order they were added in.
			foreach (GridColumn col in gridView1.Columns)
			{
				if (col.FieldName == "Year")
				{
					col.Width = 50;
					col.ColumnEdit = spinYear;
					col.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
					col.SortIndex = 0;
					col.Fixed = FixedStyle.Left;
					col.VisibleIndex = 0;
				}
				else if (col.FieldName == "Month")
				{
					col.Width = 80;
					col.ColumnEdit = comboMonth;
					col.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
					col.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
					col.SortIndex = 1;
					col.Fixed = FixedStyle.Left;
					col.VisibleIndex = 1;
				}
				else if (col.FieldName.StartsWith("Temperature"))
				{
					col.Width = 100;
					col.ColumnEdit = memoEdit;
				}

				col.OptionsColumn.AllowShowHide = col.OptionsColumn.ShowInCustomizationForm = false;
				col.OptionsColumn.AllowMove = false;
			}

			gridControl1.OnAfterLoadData();
		}

		/// <summary>
		/// Runs once; ToArray before GroupBy groups in memory, with each key being the first day of
		/// the value's start month.
		/// </summary>
		protected override void OnLoadData()
		{
			if (IsDataLoaded) return;

			var Groups = Session.Query<DbDispatcherGraphValue>()
				.Where(it => it.Key.TemperatureOutsideId == TemperatureOutside).ToArray()
				.GroupBy(it => GetTime(it.Key.TimeStart.Year, it.Key.TimeStart.Month)).ToArray();

			BeginUpdate();
			foreach (var item in Groups)
			{
				DataRow row = table.NewRow();
				FillRow(row, item);
				table.Rows.Add(row);
			}
			EndUpdate();

			// Rights are applied after rows exist, because Delete visibility depends on a focused
			// row.
			OnUserRightsChanged();
			SubscribeToUserRightsChanged();

			IsDataLoaded = true;
		}

		protected override void OnUserRightsChanged()
		{
			VspClient.Default.UserRights.SetReadOnly(UserRightEnum.TemperatureOutsideEdit, gridView1);
			UpdateBarItems();
		}

		private void UpdateBarItems()
		{
			bool allowAdd = false, allowDelete = false;
			if (VspClient.Default.UserRights.Allow(UserRightEnum.TemperatureOutsideEdit))
			{
				allowAdd = true;
				allowDelete = gridView1.GetFocusedRow() != null;
			}
			barAdd.SetVisibility(allowAdd);
			barDelete.SetVisibility(allowDelete);
		}

		/// <summary>
		/// Example: on day 4, 08:00–11:59 at -5 and 12:00–17:59 at -3 give the text "8-12: -5 °C"
		/// then a new line "12-18: -3 °C", and both tuples go into the day's list. The first value
		/// met for a day (cell still null) starts a new list.
		/// </summary>
		private void FillRow(DataRow row, IGrouping<DateTime, DbDispatcherGraphValue> group)
		{
			row[colYear] = group.Key.Year;
			row[colMonth] = group.Key.Month;

			int rYear = row.Field<int>(colYear);
			int rMonth = row.Field<int>(colMonth);

			foreach (var value in group)
			{
				if (!row.IsNull(colTemperatures[value.Key.TimeStart.Day]))
				{
					DataColumn c = colTemperatures[value.Key.TimeStart.Day];
					row[c] = row[c] + $"\n{value.Key.TimeStart.Hour}-{value.Key.TimeEnd.Hour + 1}: {value.Value} °C";
				}
				else
				{
					TemperaturesVal[new DateTime(rYear, rMonth, value.Key.TimeStart.Day, 23, 59, 59)] = new List<Tuple<DateTime, DateTime, double>>();
					row[colTemperatures[value.Key.TimeStart.Day]] = $"{value.Key.TimeStart.Hour}-{value.Key.TimeEnd.Hour + 1}: {value.Value} °C";
				}

				TemperaturesVal[new DateTime(rYear, rMonth, value.Key.TimeStart.Day, 23, 59, 59)].Add(new Tuple<DateTime, DateTime, double>(value.Key.TimeStart, value.Key.TimeEnd, value.Value));
			}
		}

		/// <summary>
		/// Groups rows by their first-of-month date; the first group with more than one row yields
		/// a warning naming that month, otherwise the result is success.
		/// </summary>
		public ValidateDataResult ValidateData()
		{
			var Groups = table.Rows.Cast<DataRow>().GroupBy(it => GetTime(it));
			var Group = Groups.FirstOrDefault(it => it.Count() > 1);
			if (Group != null)
			{
				return new ValidateDataResult($"Запись за '{Group.Key.ToString("MMMM yyyy")}' добавлена несколько раз.", MessageBoxIcon.Warning);
			}
			return new ValidateDataResult(true);
		}

		/// <summary>
		/// Matches each tuple in TemperaturesVal to stored values by exact start and end: a match
		/// has its value updated, and no match creates a new object. For a new TemperatureOutside
		/// nothing is queried, so every tuple is created. This method does not commit the session.
		/// </summary>
		public void SaveData()
		{
			List<Tuple<DateTime, DateTime, DbDispatcherGraphValue>> DbValues;
			if (Session.IsNewObject(TemperatureOutside))
			{
				DbValues = new List<Tuple<DateTime, DateTime, DbDispatcherGraphValue>>();
			}
			else
			{
				DbValues = Session.Query<DbDispatcherGraphValue>().Where(it => it.Key.TemperatureOutsideId == TemperatureOutside).Select(it => new Tuple<DateTime, DateTime, DbDispatcherGraphValue>(it.Key.TimeStart, it.Key.TimeEnd, it)).ToList();
			}

			foreach (var days in TemperaturesVal)
			{
				foreach (var value in days.Value)
				{
					var item = DbValues.Where(it => it.Item1 == value.Item1 && it.Item2 == value.Item2).FirstOrDefault();
					if (item == null)
					{
						// Constructing the object with Session attaches it to the session, so no
						// variable is needed.
						DbDispatcherGraphValue dbValue = new DbDispatcherGraphValue(Session)
						{
							Key =
							{
								TemperatureOutsideId = TemperatureOutside,
								TimeStart = value.Item1,
								TimeEnd = value.Item2
							},
							Value = value.Item3
						};
					}
					else
					{
						item.Item3.Value = value.Item3;
					}
				}
			}

			// Runs after the update loop, so tuples compare with the new values. A stored value is
			// deleted if its day has no key or its (start, end, value) tuple is not in that day's
			// list; Tuple equality compares all three items.
			foreach (var item in DbValues)
			{
				if (TemperaturesVal.ContainsKey(new DateTime(item.Item1.Year, item.Item1.Month, item.Item1.Day, 23, 59, 59)))
				{
					if (!TemperaturesVal[new DateTime(item.Item1.Year, item.Item1.Month, item.Item1.Day, 23, 59, 59)].Contains(new Tuple<DateTime, DateTime, double>(item.Item1, item.Item2, item.Item3.Value)))
					{
						item.Item3.Delete();
					}
				}
				else
				{
					item.Item3.Delete();
				}
			}
		}

		/// <summary>
		/// Starts at the first of the current month and steps back one month while a row already
		/// has that year and month. If rows exist for this month and last month, the new row gets
		/// the month before last. Going below ArchiveTimeStamp.MinTimeValue adds nothing.
		/// </summary>
		private void barAdd_ItemClick(object sender, ItemClickEventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureOutsideEdit);

			DateTime Time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
			while (table.Rows.Cast<DataRow>().Any(it => it.Field<int>(colYear) == Time.Year && it.Field<int>(colMonth) == Time.Month))
			{
				Time = Time.AddMonths(-1);
				if (Time < ArchiveTimeStamp.MinTimeValue)
				{
					return;
				}
			}

			DataRow row = table.NewRow();
			row[colYear] = Time.Year;
			row[colMonth] = Time.Month;
			table.Rows.Add(row);
			gridView1.FocusedRowHandle = GetRowHandle(row);
		}

		/// <summary>
		/// Linear scan of the view's data rows; returns int.MinValue when none wraps the given
		/// DataRow.
		/// </summary>
		protected int GetRowHandle(DataRow row)
		{
			for (int i = 0; i < gridView1.DataRowCount; i++)
			{
				if (((DataRowView)gridView1.GetRow(i)).Row == row)
				{
					return i;
				}
			}

			return int.MinValue;
		}

		/// <summary>
		/// After confirmation, it drops the TemperaturesVal entries of each non-empty day in the
		/// month and removes the row, so SaveData then deletes those stored values.
		/// </summary>
		private void barDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureOutsideEdit);

			DataRow row = gridView1.GetFocusedDataRow();
			if (row != null)
			{
				DateTime rowTime = GetTime(row);
				if (XtraMessageBox.Show(ParentForm, $"Удалить запись за '{rowTime.ToString("MMMM yyyy")}'?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					int days = DateTime.DaysInMonth(rowTime.Year, rowTime.Month);
					for (int i = 1; i <= days; i++)
					{
						if (!row.IsNull(colTemperatures[i]))
						{
							TemperaturesVal.Remove(new DateTime(rowTime.Year, rowTime.Month, i, 23, 59, 59));
						}
					}
					table.Rows.Remove(row);
				}
			}
		}

		/// <summary>
		/// Month key used for grouping, validation and messages: the first day of the month at
		/// midnight.
		/// </summary>
		private DateTime GetTime(DataRow row)
		{
			return GetTime(row.Field<int>(colYear), row.Field<int>(colMonth));
		}

		private DateTime GetTime(int Year, int Month)
		{
			return new DateTime(Year, Month, 1);
		}

		/// <summary>
		/// Cancels the inline editor on every column except Year and Month, so day cells change
		/// only through the double-click dialog.
		/// </summary>
		private void gridView1_ShowingEditor(object sender, CancelEventArgs e)
		{
			var focColumn = gridView1.FocusedColumn;
			if (!focColumn.FieldName.StartsWith("Year") && !focColumn.FieldName.StartsWith("Month"))
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The day comes from the column name, so Temperature30 gives 30; for February that exceeds
		/// DaysInMonth and the click is ignored. The dialog gets the day and the whole
		/// TemperaturesVal. A non-null result replaces the dictionary and rebuilds the cell: lines
		/// as in FillRow, DBNull for an empty list, or an empty string when the day has no key.
		/// </summary>
		private void gridView1_DoubleClick(object sender, EventArgs e)
		{
			var row = gridView1.GetFocusedDataRow();
			var col = gridView1.FocusedColumn;
			if (row != null && col != null)
			{
				if (col.FieldName.StartsWith("Temperature"))
				{
					int rowYear = row.Field<int>(colYear);
					int rowMonth = row.Field<int>(colMonth);
					int day = int.Parse(col.FieldName.Replace("Temperature", ""));
					if (day > DateTime.DaysInMonth(rowYear, rowMonth))
					{
						return;
					}

					DateTime time = new DateTime(rowYear, rowMonth, day);

					var temperaturesVal = (Dictionary<DateTime, List<Tuple<DateTime, DateTime, double>>>)VspFormManager.OpenForm<VspFormDispatcherPeriod>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, time, TemperaturesVal);
					if (temperaturesVal != null)
					{
						TemperaturesVal = temperaturesVal;
						row[colTemperatures[day]] = string.Empty;
						if (TemperaturesVal.ContainsKey(new DateTime(rowYear, rowMonth, day, 23, 59, 59)))
						{
							// The update bracket also accepts the table changes; see OnEndUpdate.
							BeginUpdate();
							var vals = TemperaturesVal[new DateTime(rowYear, rowMonth, day, 23, 59, 59)];
							if (vals.Count > 0)
							{
								row[colTemperatures[day]] = string.Join("\n", vals.Select(tuple => $"{tuple.Item1.Hour}-{tuple.Item2.Hour + 1}: {tuple.Item3} °C"));
							}
							else
							{
								row[colTemperatures[day]] = DBNull.Value;
							}
							EndUpdate();
						}
					}
				}
			}
		}

		/// <summary>
		/// Delete visibility depends on whether a row is focused.
		/// </summary>
		private void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			UpdateBarItems();
		}

		/// <summary>
		/// Pairs with OnEndUpdate to suspend grid refresh and table load notifications during bulk
		/// changes.
		/// </summary>
		protected override void OnBeginUpdate()
		{
			gridView1.BeginDataUpdate();
			if (table != null)
			{
				table.BeginLoadData();
			}
		}

		protected override void OnEndUpdate()
		{
			if (table != null)
			{
				// AcceptChanges leaves no added or modified row states in the table after an
				// update.
				table.AcceptChanges();
				table.EndLoadData();
			}
			gridView1.EndDataUpdate();
		}

		/// <summary>
		/// Disposing the container also disposes barManager1, imageCollection1 and
		/// barAndDockingController1, which were created with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the grid under a top bar with Add and Delete buttons, wires the grid and button
		/// events, and creates the editors that the constructor assigns to columns.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(VspControlDispatcherGraph));
			repositoryItemTextEdit1 = new RepositoryItemTextEdit();
			gridControl1 = new VspGridControl();
			gridView1 = new GridView();
			comboMonth = new RepositoryItemImageComboBox();
			spinYear = new RepositoryItemSpinEdit();
			spinTemperature = new RepositoryItemSpinEdit();
			memoEdit = new RepositoryItemMemoEdit();
			barManager1 = new BarManager(components);
			bar1 = new Bar();
			barAdd = new BarButtonItem();
			barDelete = new BarButtonItem();
			barDockControlTop = new BarDockControl();
			barDockControlBottom = new BarDockControl();
			barDockControlLeft = new BarDockControl();
			barDockControlRight = new BarDockControl();
			imageCollection1 = new DevExpress.Utils.ImageCollection(components);
			repositoryName = new RepositoryItemTextEdit();
			barAndDockingController1 = new BarAndDockingController(components);
			((ISupportInitialize)repositoryItemTextEdit1).BeginInit();
			((ISupportInitialize)gridControl1).BeginInit();
			((ISupportInitialize)gridView1).BeginInit();
			((ISupportInitialize)comboMonth).BeginInit();
			((ISupportInitialize)spinYear).BeginInit();
			((ISupportInitialize)spinTemperature).BeginInit();
			((ISupportInitialize)memoEdit).BeginInit();
			((ISupportInitialize)barManager1).BeginInit();
			((ISupportInitialize)imageCollection1).BeginInit();
			((ISupportInitialize)repositoryName).BeginInit();
			((ISupportInitialize)barAndDockingController1).BeginInit();
			SuspendLayout();
			// 
			// repositoryItemTextEdit1
			// 
			repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
			// 
			// gridControl1
			// 
			gridControl1.Dock = DockStyle.Fill;
			gridControl1.EmbeddedNavigator.Margin = new Padding(5);
			gridControl1.Location = new System.Drawing.Point(0, 24);
			gridControl1.MainView = gridView1;
			gridControl1.Margin = new Padding(5);
			gridControl1.Name = "gridControl1";
			gridControl1.RepositoryItems.AddRange(new RepositoryItem[] { comboMonth, spinYear, spinTemperature, memoEdit });
			gridControl1.Size = new System.Drawing.Size(907, 451);
			gridControl1.TabIndex = 12;
			gridControl1.ViewCollection.AddRange(new BaseView[] { gridView1 });
			// 
			// gridView1
			// 
			gridView1.DetailHeight = 619;
			gridView1.FixedLineWidth = 4;
			gridView1.GridControl = gridControl1;
			gridView1.Name = "gridView1";
			gridView1.OptionsCustomization.AllowColumnMoving = false;
			gridView1.OptionsCustomization.AllowColumnResizing = false;
			gridView1.OptionsCustomization.AllowFilter = false;
			gridView1.OptionsCustomization.AllowGroup = false;
			gridView1.OptionsCustomization.AllowQuickHideColumns = false;
			gridView1.OptionsCustomization.AllowSort = false;
			gridView1.OptionsEditForm.ShowOnDoubleClick = DevExpress.Utils.DefaultBoolean.True;
			gridView1.OptionsMenu.EnableColumnMenu = false;
			gridView1.OptionsMenu.EnableFooterMenu = false;
			gridView1.OptionsMenu.EnableGroupPanelMenu = false;
			gridView1.OptionsMenu.ShowAutoFilterRowItem = false;
			gridView1.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
			gridView1.OptionsMenu.ShowGroupSortSummaryItems = false;
			gridView1.OptionsMenu.ShowSplitItem = false;
			gridView1.OptionsView.ColumnAutoWidth = false;
			gridView1.OptionsView.RowAutoHeight = true;
			gridView1.OptionsView.ShowGroupPanel = false;
			gridView1.OptionsView.ShowIndicator = false;
			gridView1.ShowingEditor += new CancelEventHandler(gridView1_ShowingEditor);
			gridView1.FocusedRowChanged += new FocusedRowChangedEventHandler(gridView1_FocusedRowChanged);
			gridView1.DoubleClick += new EventHandler(gridView1_DoubleClick);
			// 
			// comboMonth
			// 
			comboMonth.AutoHeight = false;
			comboMonth.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			comboMonth.Name = "comboMonth";
			// 
			// spinYear
			// 
			spinYear.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			spinYear.AutoHeight = false;
			spinYear.DisplayFormat.FormatString = "d";
			spinYear.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			spinYear.EditFormat.FormatString = "d";
			spinYear.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			spinYear.IsFloatValue = false;
			spinYear.Mask.EditMask = "d";
			spinYear.Name = "spinYear";
			// 
			// spinTemperature
			// 
			spinTemperature.AutoHeight = false;
			spinTemperature.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
			spinTemperature.MinValue = new decimal(new int[] { 100, 0, 0, int.MinValue });
			spinTemperature.Name = "spinTemperature";
			// 
			// memoEdit
			// 
			memoEdit.Name = "memoEdit";
			// 
			// barManager1
			// 
			barManager1.AllowCustomization = false;
			barManager1.AllowItemAnimatedHighlighting = false;
			barManager1.AllowMoveBarOnToolbar = false;
			barManager1.AllowQuickCustomization = false;
			barManager1.AllowShowToolbarsPopup = false;
			barManager1.Bars.AddRange(new Bar[] { bar1 });
			barManager1.DockControls.Add(barDockControlTop);
			barManager1.DockControls.Add(barDockControlBottom);
			barManager1.DockControls.Add(barDockControlLeft);
			barManager1.DockControls.Add(barDockControlRight);
			barManager1.Form = this;
			barManager1.Images = imageCollection1;
			barManager1.Items.AddRange(new BarItem[] { barAdd, barDelete });
			barManager1.MaxItemId = 5;
			barManager1.RepositoryItems.AddRange(new RepositoryItem[] { repositoryName });
			// 
			// bar1
			// 
			bar1.BarName = "Сервис";
			bar1.DockCol = 0;
			bar1.DockRow = 0;
			bar1.DockStyle = BarDockStyle.Top;
			bar1.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(barAdd), new LinkPersistInfo(barDelete) });
			bar1.OptionsBar.DrawBorder = false;
			bar1.OptionsBar.DrawDragBorder = false;
			bar1.Text = "Сервис";
			// 
			// barAdd
			// 
			barAdd.Caption = BarItemCaptionNew;
			barAdd.Id = 0;
			barAdd.ImageOptions.ImageIndex = 0;
			barAdd.Name = "barAdd";
			barAdd.ItemClick += new ItemClickEventHandler(barAdd_ItemClick);
			// 
			// barDelete
			// 
			barDelete.Caption = BarItemCaptionDelete;
			barDelete.Id = 1;
			barDelete.ImageOptions.ImageIndex = 1;
			barDelete.Name = "barDelete";
			barDelete.ItemClick += new ItemClickEventHandler(barDelete_ItemClick);
			// 
			// barDockControlTop
			// 
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = DockStyle.Top;
			barDockControlTop.Location = new System.Drawing.Point(0, 0);
			barDockControlTop.Manager = barManager1;
			barDockControlTop.Margin = new Padding(5);
			barDockControlTop.Size = new System.Drawing.Size(907, 24);
			// 
			// barDockControlBottom
			// 
			barDockControlBottom.CausesValidation = false;
			barDockControlBottom.Dock = DockStyle.Bottom;
			barDockControlBottom.Location = new System.Drawing.Point(0, 475);
			barDockControlBottom.Manager = barManager1;
			barDockControlBottom.Margin = new Padding(5);
			barDockControlBottom.Size = new System.Drawing.Size(907, 0);
			// 
			// barDockControlLeft
			// 
			barDockControlLeft.CausesValidation = false;
			barDockControlLeft.Dock = DockStyle.Left;
			barDockControlLeft.Location = new System.Drawing.Point(0, 24);
			barDockControlLeft.Manager = barManager1;
			barDockControlLeft.Margin = new Padding(5);
			barDockControlLeft.Size = new System.Drawing.Size(0, 451);
			// 
			// barDockControlRight
			// 
			barDockControlRight.CausesValidation = false;
			barDockControlRight.Dock = DockStyle.Right;
			barDockControlRight.Location = new System.Drawing.Point(907, 24);
			barDockControlRight.Manager = barManager1;
			barDockControlRight.Margin = new Padding(5);
			barDockControlRight.Size = new System.Drawing.Size(0, 451);
			// 
			// imageCollection1
			// 
			imageCollection1.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imageCollection1.ImageStream");
			imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Item_Add_16x16, "Item_Add_16x16", typeof(ObvaTo.Forms.Properties.Resources), 0);
			imageCollection1.Images.SetKeyName(0, "Item_Add_16x16");
			imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(ObvaTo.Forms.Properties.Resources), 1);
			imageCollection1.Images.SetKeyName(1, "Item_Delete_16x16");
			// 
			// repositoryName
			// 
			repositoryName.Name = "repositoryName";
			// 
			// barAndDockingController1
			// 
			barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
			// 
			// VspControlDispatcherGraph
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(gridControl1);
			Controls.Add(barDockControlLeft);
			Controls.Add(barDockControlRight);
			Controls.Add(barDockControlBottom);
			Controls.Add(barDockControlTop);
			Name = "VspControlDispatcherGraph";
			Size = new System.Drawing.Size(907, 475);
			((ISupportInitialize)repositoryItemTextEdit1).EndInit();
			((ISupportInitialize)gridControl1).EndInit();
			((ISupportInitialize)gridView1).EndInit();
			((ISupportInitialize)comboMonth).EndInit();
			((ISupportInitialize)spinYear).EndInit();
			((ISupportInitialize)spinTemperature).EndInit();
			((ISupportInitialize)memoEdit).EndInit();
			((ISupportInitialize)barManager1).EndInit();
			((ISupportInitialize)imageCollection1).EndInit();
			((ISupportInitialize)repositoryName).EndInit();
			((ISupportInitialize)barAndDockingController1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
