/*
 * Edits one outside-temperature record: its name plus daily values, shown as one grid row per year
 * and month with columns for days 1 to 31. The constructor builds the in-memory DataTable and
 * formats the grid. LoadData must run next: it opens a unit of work, resolves or creates the
 * record and fills one row per month from the stored values. Add and Delete change only the table.
 * On OK the table is validated, turned into a per-day map, merged into the stored values and
 * committed in one step.
 */
namespace ObvaTo.Forms
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Linq;
	using System.Windows.Forms;
	using DevExpress.Utils;
	using DevExpress.XtraBars;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.Xpo;
	using Data;
	using Data.SpDef;
	using Services.Clients;

	public class VspFormTemperatureOutside : VspDataForm
	{
		/// <summary>
		/// The record being edited, set by LoadData and compared by reference in the name check and
		/// in OnRemoveObjectEx.
		/// </summary>
		private DbTemperatureOutside _obj = null;

		/// <summary>
		/// Grid data source with one row per month; edits stay here until OK writes them to the
		/// session.
		/// </summary>
		private DataTable _drTemperatureOutside = new DataTable();
		private DataColumn _fYear;
		private DataColumn _fMonth;
		/// <summary>
		/// Maps day number 1..31 to its column, so a value's Time.Day selects its cell directly.
		/// </summary>
		private Dictionary<int, DataColumn> _fDays = new Dictionary<int, DataColumn>();

		private IContainer components = null;
		private PanelControl _pcButtons;
		private SimpleButton _sbOk;
		private SimpleButton _sbCancel;
		private BarManager _bmMain;
		private Bar _barTools;
		private BarButtonItem _biAdd;
		private BarButtonItem _biDelete;
		private RepositoryItemTextEdit _mmeValue;
		private BarDockControl _bdcTop;
		private BarDockControl _bdcBottom;
		private BarDockControl _bdcLeft;
		private BarDockControl _bdcRight;
		private BarAndDockingController _bacController;
		private BarEditItem _meName;
		private GridControl _gcTemperatureOutside;
		private GridView _gvTemperatureOutside;
		private ImageCollection _icImages;
		private RepositoryItemImageComboBox _iceMonth;
		private RepositoryItemSpinEdit _sieiYear;
		private RepositoryItemSpinEdit _sieiDay;


		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="VspFormTemperatureOutside"/>.
		/// </summary>
		public VspFormTemperatureOutside()
		{
			InitializeComponent();
			// Limits the name editor to the mapped size of the Name field.
			_mmeValue.MaxLength = VspDataHelper.XpoClasses.DbTemperatureOutside.FindMember(
				"Name").MappingFieldSize;

			_fYear = VspDataHelper.AddColumn(_drTemperatureOutside, "Year", 
				"Год", typeof(int), false, false);
			_fMonth = VspDataHelper.AddColumn(_drTemperatureOutside, "Month", 
				"Месяц", typeof(int), false, false);
			// Every row has all 31 day columns; days a month lacks are blocked in ShowingEditor
			// and skipped when saving.
			for (int day = 1; day <= 31; day++)
			{
				_fDays[day] = VspDataHelper.AddColumn(_drTemperatureOutside, string.Format("Day{0}", day), day.ToString(),
					typeof(double), true, false);
			}

			_gcTemperatureOutside.DataSource = _drTemperatureOutside;
			for (int month = 1; month <= 12; month++)
			{
				// Each item shows a month name but stores the month number 1..12, which is what
				// the Month column holds.
				_iceMonth.Items.Add(VspGlobal.CultureRu.DateTimeFormat.MonthNames[month - 1], month, -1);
			}
			_sieiYear.MinValue = ArchiveTimeStamp.MinTimeValue.Year;
			_sieiYear.MaxValue = ArchiveTimeStamp.MaxTimeValue.Year;
			//
			// Форматируем вид таблицы
			//
			foreach (GridColumn column in _gvTemperatureOutside.Columns)
			{
				if (column.FieldName == "Year")
				{
					column.Width = 50;
					column.ColumnEdit = _sieiYear;
					column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
					column.SortIndex = 0;
					continue;
				}
				if (column.FieldName == "Month")
				{
					column.Width = 80;
					column.ColumnEdit = _iceMonth;
					// Sorting by value orders months by number rather than alphabetically by
					// displayed name.
					column.SortMode = ColumnSortMode.Value;
					column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
					column.SortIndex = 1;
					continue;
				}
				if (column.FieldName.StartsWith("Day"))
				{
					column.Width = 40;
					column.ColumnEdit = _sieiDay;
					continue;
				}
			}
		}

		/// <summary>
		/// Загружает данные объекта в форму 
		/// </summary>
		/// <exception cref="ArgumentNullException">В <see cref="VspDataForm.Params"/> не указан идентификатор объекта</exception>
		public override void LoadData()
		{
			#region Проверка прав
			// Rights are checked before any session exists, so a denied user gets a UserException
			// and nothing loads.
			if (VspClient.Default.UserRights.Deny(UserRightEnum.TemperatureOutsideCRUD))
				throw new UserException(VspStrings.XFormTemperatureOutside_Error_Rights);
			#endregion

			Session = VspClient.Default.CreateUnitOfWork(true);
			// The first DbTemperatureOutside in Params is reloaded by Id into this form's session,
			// so its edits commit through it.
			_obj = Params.Objects.OfType<DbTemperatureOutside>().
				Select(it => Session.GetObjectByKey<DbTemperatureOutside>(it.Id, true)).
				FirstOrDefault();
			// For a new record any passed object is ignored; otherwise a missing object throws.
			if (Params.ReasonType == VspFormReasonTypeEnum.New)
			{
				_obj = new DbTemperatureOutside(Session);
			}
			else if (_obj == null)
			{
				throw new ArgumentNullException("Params.Object");
			}
			_meName.EditValue = _obj.Name;

			// Получить текущие данные
			XPQuery<DbTemperatureOutsideValue> xpqData = Session.Query<DbTemperatureOutsideValue>();
			// Values are grouped by the first day of their month; values at 2023-03-05 and
			// 2023-03-17 both fall under 2023-03-01 and form one row.
			IGrouping<DateTime, DbTemperatureOutsideValue>[] currs = (from it in xpqData where it.Key.TemperatureOutsideId == _obj select it).
				ToArray().GroupBy(it => GetDateTime(it.Key.Time.Year, it.Key.Time.Month)).ToArray();

			// Подгрузить, их в таблицу
			foreach (IGrouping<DateTime, DbTemperatureOutsideValue> entry in currs)
			{
				DataRow row = _drTemperatureOutside.NewRow();
				FillRow(row, entry);
				_drTemperatureOutside.Rows.Add(row);
			}

			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);
			SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbTemperatureOutside);

			SubscribeToUserRightsChanged();

			IsDataLoaded = true;
		}

		/// <summary>
		/// Изменились права.
		/// </summary>
		protected override void OnUserRightsChanged()
		{
			if (VspClient.Default.UserRights.Deny(UserRightEnum.TemperatureOutsideCRUD)) Close();
		}

		/// <summary>
		/// Заполняет строку таблицы значениями за месяц
		/// </summary>
		private void FillRow(DataRow row, IGrouping<DateTime, DbTemperatureOutsideValue> values)
		{
			row[_fYear] = values.Key.Year;
			row[_fMonth] = values.Key.Month;
			foreach (DbTemperatureOutsideValue value in values)
			{
				// Each value lands in its day-of-month column; days without a value stay null.
				row[_fDays[value.Key.Time.Day]] = value.Value;
			}
		}

		private void _sbOk_Click(object sender, EventArgs e)
		{
			try
			{
				// After a failed save this return blocks any repeat attempt.
				if (IsSaveFailed) return; // Если была ошибка записи, Close не работает
				//
				// получаем и проверяем данные 
				//
				string name = _meName.EditValue as string;
				if (name.IsNullOrWhiteSpace())
				{
					XtraMessageBox.Show(this, VspStrings.XFormTemperatureOutside_Error_NameNeed,
						VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				// Names are compared in memory with EqualCompareICTrimEnd; a match conflicts only
				// when it is a different record, so keeping the current name passes.
				DbTemperatureOutside checker = Session.Query<DbTemperatureOutside>().ToArray().FirstOrDefault(it => it.Name.EqualCompareICTrimEnd(name));
				if ((checker != null) && (checker != _obj))
				{
					XtraMessageBox.Show(this, VspStrings.XFormTemperatureOutside_Error_OtherInstanceUnderThisName,
						VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				// Rows are grouped by year and month; a group with more than one row means a
				// repeated month, and saving stops at the first one.
				IGrouping<DateTime, DataRow> duplicate = _drTemperatureOutside.Rows.Cast<DataRow>().
					GroupBy(it => GetDateTime(it)).FirstOrDefault(it => it.Count() > 1);
				if (duplicate != null)
				{
					XtraMessageBox.Show(this, VspStrings.XFormTemperatureOutside_Error_AlreadyDateHaveBeenen +
						duplicate.Key.ToString("yyyy/MM") + " уже есть в таблице.", 
						VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				_obj.Name = name;

				// Получить текущие данные
				Dictionary<DateTime, DbTemperatureOutsideValue> currs = null;
				// A record that was never committed has no stored values, so the existing set
				// starts empty.
				if (Session.IsNewObject(_obj))
				{
					currs = new Dictionary<DateTime, DbTemperatureOutsideValue>();
				}
				else
				{
					XPQuery<DbTemperatureOutsideValue> xpqData = Session.Query<DbTemperatureOutsideValue>();
					// Stored values are keyed by exact Time, which must equal the 23:59:59 times
					// built below for updates to match.
					currs = (from it in xpqData where it.Key.TemperatureOutsideId == _obj select it).
						ToDictionary(it => it.Key.Time);
				}

				// Получить новые данные
				Dictionary<DateTime, double> news = new Dictionary<DateTime, double>();
				foreach (DataRow row in _drTemperatureOutside.Rows)
				{
					int year = row.Field<int>(_fYear);
					int month = row.Field<int>(_fMonth);
					// Only real days are read; for February 2023 DaysInMonth gives 28, so
					// Day29..Day31 are skipped.
					int daysInMonth = DateTime.DaysInMonth(year, month);
					for (int day = 1; day <= daysInMonth; day++)
					{
						if (row.IsNull(_fDays[day])) continue;
						// Each value is stamped at 23:59:59 of its day; duplicate months were
						// rejected above, so no key is written twice.
						news[new DateTime(year, month, day, 23, 59, 59)] = row.Field<double>(_fDays[day]);
					}
				}

				// Переносим новые значения
				foreach (KeyValuePair<DateTime, double> entry in news)
				{
					DbTemperatureOutsideValue currValue;
					// Times already stored are updated in place; new times get a new value object
					// tied to this record.
					if (!currs.TryGetValue(entry.Key, out currValue))
					{
						currValue = new DbTemperatureOutsideValue(Session);
						currValue.Key.TemperatureOutsideId = _obj;
						currValue.Key.Time = entry.Key;
					}
					currValue.Value = entry.Value;
				}

				// Удаляем отсуствующие
				foreach (DbTemperatureOutsideValue curr in currs.Values)
				{
					// Stored values missing from the table, from a deleted row or cleared cell,
					// are deleted so storage matches the grid.
					if (news.ContainsKey(curr.Key.Time)) continue;
					curr.Delete();
				}

				// Сохраняем
				Session.CommitChanges();

				// The caller receives the saved record's Id through Params.Result.
				Params.Result = _obj.Id;
				Close();
			}
			catch
			{
				// Any failure disables OK and sets IsSaveFailed before rethrowing, leaving closing
				// as the only way out.
				_sbOk.Enabled = false; // Отключаем, сохранение, только повторно закрыть можно
				IsSaveFailed = true; // Также, ставим признак, чтоб нормально в Close попасть
				throw;
			}
		}

		private void _sbCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void _biAdd_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Starts at the current month and steps back until a month without a row is found; if
			// now is 2024-05 and rows exist for 2024-05 and 2024-04, the new row gets 2024-03.
			DateTime time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
			while (_drTemperatureOutside.Rows.Cast<DataRow>().
				Any(it => 
					(it.Field<int>(_fYear) == time.Year) && 
					(it.Field<int>(_fMonth) == time.Month)))
			{
				time = time.AddMonths(-1);
				// Once stepping passes ArchiveTimeStamp.MinTimeValue, no row is added.
				if (time < ArchiveTimeStamp.MinTimeValue) return;
			}

			DataRow newRow = _drTemperatureOutside.NewRow();
			newRow[_fYear] = time.Year;
			newRow[_fMonth] = time.Month;
			_drTemperatureOutside.Rows.Add(newRow);
			_gvTemperatureOutside.FocusedRowHandle = GetRowHandle(newRow);
		}

		/// <summary>
		/// Scans grid row handles for the one showing the given DataRow; returns int.MinValue when
		/// none does.
		/// </summary>
		protected int GetRowHandle(DataRow row)
		{
			for (int row_handle = 0; row_handle < _gvTemperatureOutside.DataRowCount; row_handle++)
				if (((DataRowView)_gvTemperatureOutside.GetRow(row_handle)).Row == row)
					return row_handle;
			return int.MinValue;
		}

		private void _biDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			DataRow dataRow = _gvTemperatureOutside.GetFocusedDataRow();
			if (dataRow == null) return;
			DateTime time = GetDateTime(dataRow);
			// The row is removed only after confirmation with OK; its stored values are deleted
			// only when OK saves.
			if (XtraMessageBox.Show(ParentForm, VspStrings.XFormTemperatureOutside_ConfirmationDelete1 +
				time.ToString("yyyy/MM") + VspStrings.XFormTemperatureOutside_ConfirmationDelete2, 
				VspFormManager.AppCaptionName,
				MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
			 _drTemperatureOutside.Rows.Remove(dataRow);
		}
		/// <summary>
		/// First day of the row's month, used as the key for duplicate checks and messages.
		/// </summary>
		private DateTime GetDateTime(DataRow row)
		{
			return GetDateTime(row.Field<int>(_fYear), row.Field<int>(_fMonth));
		}

		private DateTime GetDateTime(int yyyy, int MM)
		{
			return new DateTime(yyyy, MM, 1);
		}

		/// <summary>
		/// Пытается начать редактирование
		/// </summary>
		private void _gvTemperatureOutside_ShowingEditor(object sender, CancelEventArgs e)
		{
			DataRow dataRow = _gvTemperatureOutside.GetFocusedDataRow();
			GridColumn column = _gvTemperatureOutside.FocusedColumn;
			// Only day columns are checked; the day number comes from the field name, so Day30
			// gives 30.
			if ((dataRow != null) && (column != null) && column.FieldName.StartsWith("Day"))
			{
				int yyyy = dataRow.Field<int>(_fYear);
				int MM = dataRow.Field<int>(_fMonth);
				int day = Int32.Parse(column.FieldName.Replace("Day", ""));
				// Cancelling keeps cells past the month's end uneditable; Day31 in April 2024 is
				// refused because April has 30 days.
				if (DateTime.DaysInMonth(yyyy, MM) < day)
				{
					e.Cancel = true;
				}
			}
		}

		protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo,
			DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
		{
			var db1 = objectInfo.Object as DbTemperatureOutside;
			// Closes only when the removed object is the record being edited.
			if ((db1 != null) && (db1 == _obj))
			{
				Close();
			}
		}

		private void _meValue_EditValueChanged(object sender, EventArgs e)
		{
			// The title is rebuilt from the base each time, so the name suffix is replaced, not
			// stacked; a blank name leaves the base title alone.
			Text = VspStrings.XFormTemperatureOutside_Title;
			string value = _meName.EditValue as string; 
			if ((value != null) && !value.IsNullOrWhiteSpace()) // Если строка не состоит из пробелов
				Text += " - " + value;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and wires the bar manager, grid repositories and the handlers for
		/// OK, Cancel, Add, Delete, the name editor and ShowingEditor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormTemperatureOutside));
			this._pcButtons = new DevExpress.XtraEditors.PanelControl();
			this._sbOk = new DevExpress.XtraEditors.SimpleButton();
			this._sbCancel = new DevExpress.XtraEditors.SimpleButton();
			this._bmMain = new DevExpress.XtraBars.BarManager(this.components);
			this._barTools = new DevExpress.XtraBars.Bar();
			this._biAdd = new DevExpress.XtraBars.BarButtonItem();
			this._biDelete = new DevExpress.XtraBars.BarButtonItem();
			this._meName = new DevExpress.XtraBars.BarEditItem();
			this._mmeValue = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this._bacController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this._bdcTop = new DevExpress.XtraBars.BarDockControl();
			this._bdcBottom = new DevExpress.XtraBars.BarDockControl();
			this._bdcLeft = new DevExpress.XtraBars.BarDockControl();
			this._bdcRight = new DevExpress.XtraBars.BarDockControl();
			this._icImages = new DevExpress.Utils.ImageCollection(this.components);
			this._gcTemperatureOutside = new DevExpress.XtraGrid.GridControl();
			this._gvTemperatureOutside = new DevExpress.XtraGrid.Views.Grid.GridView();
			this._iceMonth = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this._sieiYear = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this._sieiDay = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			((System.ComponentModel.ISupportInitialize)(this._pcButtons)).BeginInit();
			this._pcButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._bmMain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._mmeValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bacController)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._icImages)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._gcTemperatureOutside)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._gvTemperatureOutside)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._iceMonth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._sieiYear)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._sieiDay)).BeginInit();
			this.SuspendLayout();
			// 
			// _pcButtons
			// 
			this._pcButtons.Controls.Add(this._sbOk);
			this._pcButtons.Controls.Add(this._sbCancel);
			this._pcButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._pcButtons.Location = new System.Drawing.Point(0, 340);
			this._pcButtons.Name = "_pcButtons";
			this._pcButtons.Size = new System.Drawing.Size(754, 45);
			this._pcButtons.TabIndex = 6;
			// 
			// _sbOk
			// 
			this._sbOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._sbOk.Image = Properties.Resources.Action_Save;
			this._sbOk.Location = new System.Drawing.Point(536, 10);
			this._sbOk.Name = "_sbOk";
			this._sbOk.Size = new System.Drawing.Size(100, 23);
			this._sbOk.TabIndex = 0;
			this._sbOk.Text = "OK";
			this._sbOk.Click += new System.EventHandler(this._sbOk_Click);
			// 
			// _sbCancel
			// 
			this._sbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._sbCancel.Image = Properties.Resources.Action_Cancel;
			this._sbCancel.Location = new System.Drawing.Point(642, 10);
			this._sbCancel.Name = "_sbCancel";
			this._sbCancel.Size = new System.Drawing.Size(100, 23);
			this._sbCancel.TabIndex = 1;
			this._sbCancel.Text = "Отмена";
			this._sbCancel.Click += new System.EventHandler(this._sbCancel_Click);
			// 
			// _bmMain
			// 
			this._bmMain.AllowCustomization = false;
			this._bmMain.AllowItemAnimatedHighlighting = false;
			this._bmMain.AllowMoveBarOnToolbar = false;
			this._bmMain.AllowQuickCustomization = false;
			this._bmMain.AllowShowToolbarsPopup = false;
			this._bmMain.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				this._barTools});
			this._bmMain.Controller = this._bacController;
			this._bmMain.DockControls.Add(this._bdcTop);
			this._bmMain.DockControls.Add(this._bdcBottom);
			this._bmMain.DockControls.Add(this._bdcLeft);
			this._bmMain.DockControls.Add(this._bdcRight);
			this._bmMain.Form = this;
			this._bmMain.Images = this._icImages;
			this._bmMain.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this._biAdd,
				this._biDelete,
				this._meName});
			this._bmMain.MaxItemId = 5;
			this._bmMain.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
				this._mmeValue});
			// 
			// _barTools
			// 
			this._barTools.BarName = "Tools";
			this._barTools.DockCol = 0;
			this._barTools.DockRow = 0;
			this._barTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this._barTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this._biAdd),
				new DevExpress.XtraBars.LinkPersistInfo(this._biDelete),
				new DevExpress.XtraBars.LinkPersistInfo(this._meName, true)});
			this._barTools.OptionsBar.DrawBorder = false;
			this._barTools.OptionsBar.DrawDragBorder = false;
			this._barTools.Text = "Tools";
			// 
			// _biAdd
			// 
			this._biAdd.Caption = "Добавить";
			this._biAdd.Id = 0;
			this._biAdd.ImageIndex = 0;
			this._biAdd.Name = "_biAdd";
			this._biAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._biAdd_ItemClick);
			// 
			// _biDelete
			// 
			this._biDelete.Caption = "Удалить";
			this._biDelete.Id = 1;
			this._biDelete.ImageIndex = 1;
			this._biDelete.Name = "_biDelete";
			this._biDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._biDelete_ItemClick);
			// 
			// _meName
			// 
			this._meName.AutoFillWidth = true;
			this._meName.Caption = "Название:";
			this._meName.Edit = this._mmeValue;
			this._meName.EditWidth = 340;
			this._meName.Id = 32;
			this._meName.Name = "_meName";
			this._meName.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
			this._meName.EditValueChanged += new System.EventHandler(this._meValue_EditValueChanged);
			// 
			// _mmeValue
			// 
			this._mmeValue.Name = "_mmeValue";
			// 
			// _bacController
			// 
			this._bacController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
			this._bacController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
			// 
			// _bdcTop
			// 
			this._bdcTop.CausesValidation = false;
			this._bdcTop.Dock = System.Windows.Forms.DockStyle.Top;
			this._bdcTop.Location = new System.Drawing.Point(0, 0);
			this._bdcTop.Size = new System.Drawing.Size(754, 31);
			// 
			// _bdcBottom
			// 
			this._bdcBottom.CausesValidation = false;
			this._bdcBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._bdcBottom.Location = new System.Drawing.Point(0, 385);
			this._bdcBottom.Size = new System.Drawing.Size(754, 0);
			// 
			// _bdcLeft
			// 
			this._bdcLeft.CausesValidation = false;
			this._bdcLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this._bdcLeft.Location = new System.Drawing.Point(0, 31);
			this._bdcLeft.Size = new System.Drawing.Size(0, 354);
			// 
			// _bdcRight
			// 
			this._bdcRight.CausesValidation = false;
			this._bdcRight.Dock = System.Windows.Forms.DockStyle.Right;
			this._bdcRight.Location = new System.Drawing.Point(754, 31);
			this._bdcRight.Size = new System.Drawing.Size(0, 354);
			// 
			// _icImages
			// 
			this._icImages.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("_icImages.ImageStream")));
			this._icImages.InsertImage(Properties.Resources.Item_Add_16x16, "Item_Add_16x16", typeof(Properties.Resources), 0);
			this._icImages.Images.SetKeyName(0, "Item_Add_16x16");
			this._icImages.InsertImage(Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(Properties.Resources), 1);
			this._icImages.Images.SetKeyName(1, "Item_Delete_16x16");
			// 
			// _gcTemperatureOutside
			// 
			this._gcTemperatureOutside.Dock = System.Windows.Forms.DockStyle.Fill;
			this._gcTemperatureOutside.Location = new System.Drawing.Point(0, 31);
			this._gcTemperatureOutside.MainView = this._gvTemperatureOutside;
			this._gcTemperatureOutside.MenuManager = this._bmMain;
			this._gcTemperatureOutside.Name = "_gcTemperatureOutside";
			this._gcTemperatureOutside.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
				this._iceMonth,
				this._sieiYear,
				this._sieiDay});
			this._gcTemperatureOutside.Size = new System.Drawing.Size(754, 309);
			this._gcTemperatureOutside.TabIndex = 11;
			this._gcTemperatureOutside.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
				this._gvTemperatureOutside});
			// 
			// _gvTemperatureOutside
			// 
			this._gvTemperatureOutside.GridControl = this._gcTemperatureOutside;
			this._gvTemperatureOutside.Name = "_gvTemperatureOutside";
			this._gvTemperatureOutside.OptionsCustomization.AllowColumnMoving = false;
			this._gvTemperatureOutside.OptionsCustomization.AllowColumnResizing = false;
			this._gvTemperatureOutside.OptionsCustomization.AllowFilter = false;
			this._gvTemperatureOutside.OptionsCustomization.AllowGroup = false;
			this._gvTemperatureOutside.OptionsCustomization.AllowQuickHideColumns = false;
			this._gvTemperatureOutside.OptionsCustomization.AllowSort = false;
			this._gvTemperatureOutside.OptionsView.ColumnAutoWidth = false;
			this._gvTemperatureOutside.OptionsView.ShowGroupPanel = false;
			this._gvTemperatureOutside.OptionsView.ShowIndicator = false;
			this._gvTemperatureOutside.ShowingEditor += new System.ComponentModel.CancelEventHandler(this._gvTemperatureOutside_ShowingEditor);
			// 
			// _iceMonth
			// 
			this._iceMonth.AutoHeight = false;
			this._iceMonth.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this._iceMonth.Name = "_iceMonth";
			// 
			// _sieiYear
			// 
			this._sieiYear.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			this._sieiYear.AutoHeight = false;
			this._sieiYear.DisplayFormat.FormatString = "d";
			this._sieiYear.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this._sieiYear.EditFormat.FormatString = "d";
			this._sieiYear.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this._sieiYear.IsFloatValue = false;
			this._sieiYear.Mask.EditMask = "d";
			this._sieiYear.Name = "_sieiYear";
			// 
			// _sieiDay
			// 
			this._sieiDay.AutoHeight = false;
			this._sieiDay.MaxValue = new decimal(new int[] {
				100,
				0,
				0,
				0});
			this._sieiDay.MinValue = new decimal(new int[] {
				100,
				0,
				0,
				-2147483648});
			this._sieiDay.Name = "_sieiDay";
			// 
			// VspFormTemperatureOutside
			// 
			this.AcceptButton = this._sbOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._sbCancel;
			this.ClientSize = new System.Drawing.Size(754, 385);
			this.Controls.Add(this._gcTemperatureOutside);
			this.Controls.Add(this._pcButtons);
			this.Controls.Add(this._bdcLeft);
			this.Controls.Add(this._bdcRight);
			this.Controls.Add(this._bdcBottom);
			this.Controls.Add(this._bdcTop);
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspFormTemperatureOutside";
			this.Text = VspStrings.XFormTemperatureOutside_Title;
			((System.ComponentModel.ISupportInitialize)(this._pcButtons)).EndInit();
			this._pcButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._bmMain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._mmeValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bacController)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._icImages)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._gcTemperatureOutside)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._gvTemperatureOutside)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._iceMonth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._sieiYear)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._sieiDay)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
