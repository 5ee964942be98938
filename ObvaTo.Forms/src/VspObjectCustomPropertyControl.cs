/*
 * Shows the custom properties that apply to one object type in a two-column grid and writes edited
 * values back into a caller-supplied list of wrapped entries. The constructor builds a DataTable
 * whose Object column holds each DbCustomProperty and sets up the editors. LoadData then adds a
 * row for each matching property, taking values from ObjectCustomProperties, so that list must be
 * assigned first. Values that fail conversion become ErrorValue cells, which get a red corner and
 * a hover tooltip and make ValidateData fail. Save turns cells back into strings on the list, and
 * a delete event for a property drops its row and entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Data;

using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraReports;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Пользовательский контрол для отображения и редактирования в табличном виде призязанных к объекту свойств.
	/// </summary>
	public class VspObjectCustomPropertyControl : VspUserControl, ISubscriberToObject
	{
		/// <summary>
		/// Тип объекта параметры которого можно редактировать в данном контроле.
		/// </summary>
		public CustomPropertyObjectTypeEnum CustomPropertyObjectType { get; set; }

		/// <summary>
		/// Entries for the edited object, matched to rows by CustomPropertyId; Save adds, updates
		/// and removes items in this same list, so the caller sees the changes through its own
		/// reference.
		/// </summary>
		internal List<WrapObjectCustomProperty> ObjectCustomProperties { get; set; }

		/// <summary>
		/// True если параметры объекта были изменены.
		/// </summary>
		public bool IsChanged { get; private set; } = false;

		/// <summary>
		/// Grid rows: Object holds the DbCustomProperty, Name its name, and Value the converted
		/// value or an ErrorValue.
		/// </summary>
		protected DataTable table = null;
		protected DataColumn colValue = null;

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public VspObjectCustomPropertyControl()
		{
			this.InitializeComponent();
			this.InitControls();
		}

		protected virtual void InitControls()
		{
			// The table must exist before the grid is bound to it, so InitTable runs first.
			this.InitTable();
			grid.DataSource = table;
			this.InitEditors();
		}

		protected virtual void InitTable()
		{
			table = new DataTable();
			// DataEventToObject later looks rows up by this value with Rows.Find.
			grid.ColumnObject = table.AddColumn("Object", typeof(DbCustomProperty), false, true);
			grid.ColumnName = table.Columns.Add("Name", typeof(string));
			colValue = table.Columns.Add("Value", typeof(object));
		}

		protected virtual void InitEditors()
		{
			// Widens the spin editor to the full int range so any stored integer can be shown and
			// entered.
			editorInt.MinValue = int.MinValue;
			editorInt.MaxValue = int.MaxValue;

			// The date editor is limited to the archive time stamp range and uses one format
			// string for both display and the edit mask.
			editorDateTime.MinValue = ArchiveTimeStamp.MinTimeValue;
			editorDateTime.MaxValue = ArchiveTimeStamp.MaxTimeValue;
			editorDateTime.DisplayFormat.FormatString = ArchiveTimeSpan.Empty.GetDateTimeFormatEdit(DateTimeAccuracyLevelEnum.None);
			editorDateTime.EditMask = ArchiveTimeSpan.Empty.GetDateTimeFormatEdit(DateTimeAccuracyLevelEnum.None);
		}

		/// <summary>
		/// Загрузка данных.
		/// </summary>
		public virtual void LoadData()
		{
			// Data is read only once; later calls return without rereading or adding duplicate
			// rows.
			if (IsDataLoaded)
				return;

			// Rows hold objects from this unit of work, and DataEventToObject looks deleted
			// objects up in the same session.
			Session = VspClient.Default.CreateUnitOfWork(true);
			DataRow row;

			foreach (DbCustomProperty customProperty in Session.Query<DbCustomProperty>().ToArray())
			{
				// ObjectTypes is read as flags: a property with bits 1 and 4 set matches when
				// CustomPropertyObjectType is 4, but not when it is 2.
				if (((CustomPropertyObjectTypeEnum)customProperty.ObjectTypes).HasFlag(CustomPropertyObjectType))
				{
					row = table.NewRow();

					row.SetValue(grid.ColumnObject, customProperty);
					row.SetValue(grid.ColumnName, customProperty.Name);

					var objCustomProperty = ObjectCustomProperties.FirstOrDefault(it => it.CustomPropertyId == customProperty.Id);

					// For UseValues properties, and for properties with no stored entry, the Value
					// cell stays empty.
					if (objCustomProperty != null && !customProperty.UseValues)
					{
						// On a conversion failure the raw string and the message are kept in an
						// ErrorValue, so the row still appears and ValidateData reports it.
						try
						{
							row.SetValue(colValue, CustomPropertyHelper.ConvertToValue(objCustomProperty.Value, customProperty.DataType, true));
						}
						catch (Exception ex)
						{
							row.SetValue(colValue, new ErrorValue()
							{
								Value = objCustomProperty.Value,
								Error = ex.Message,
							});
						}
					}

					table.Rows.Add(row);
				}
			}

			grid.OnAfterLoadData();

			// Subscribing after the rows are built means delete events for DbCustomProperty reach
			// DataEventToObject.
			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.CustomProperties, VspDataHelper.XpoClasses.DbCustomProperty);

			IsDataLoaded = true;
		}

		/// <summary>
		/// Проверка правильности заполнения полей.
		/// </summary>
		/// <returns>Результат проверки</returns>
		internal ValidateDataResult ValidateData()
		{
			// Scans in table order and focuses the first bad row, mapping the table index to a
			// handle because the view sorts rows by name.
			for (int i = 0; i < table.Rows.Count; i++)
			{
				if (table.Rows[i][colValue] is ErrorValue)
				{
					gridView.FocusedRowHandle = gridView.GetRowHandle(i);
					return new ValidateDataResult("Необходимо ввести корректное значение.", MessageBoxIcon.Warning);
				}
			}

			return new ValidateDataResult(true);
		}

		/// <summary>
		/// Сохранение изменений в базе данных.
		/// </summary>
		/// <returns>True если изменения успешно сохранены.</returns>
		public virtual bool Save()
		{
			DbCustomProperty customProperty = null;
			WrapObjectCustomProperty objCustomProperty = null;

			object cellValue = null;
			int? customPropertyValueId = null;
			string value = null;

			foreach (var row in table.Rows.Cast<DataRow>())
			{
				customProperty = row.Field<DbCustomProperty>(grid.ColumnObject);
				// DBNull is turned into null, so both null and an empty string count as no value
				// below.
				cellValue = row.IsNull(colValue) ? null : row.Field<object>(colValue);
				objCustomProperty = ObjectCustomProperties.FirstOrDefault(it => it.CustomPropertyId == customProperty.Id);

				if (cellValue != null && !cellValue.Equals(string.Empty))
				{
					if (objCustomProperty == null)
					{
						// Добавляем новое свойство объекта
						objCustomProperty = new WrapObjectCustomProperty(null);
						objCustomProperty.CustomPropertyId = customProperty.Id;
						ObjectCustomProperties.Add(objCustomProperty);
					}

					// For UseValues properties value and customPropertyValueId are taken from the
					// entry itself, so its current values are kept.
					if (!customProperty.UseValues)
					{
						customPropertyValueId = null;
						value = CustomPropertyHelper.ConvertToString(cellValue, customProperty.DataType);
					}
					else
					{
						customPropertyValueId = objCustomProperty.CustomPropertyValueId;
						value = objCustomProperty.Value;
					}

					// Fields are assigned only when the id or the string actually differs.
					if (objCustomProperty.CustomPropertyValueId != customPropertyValueId ||
						objCustomProperty.Value != value)
					{
						objCustomProperty.CustomPropertyValueId = customPropertyValueId;
						objCustomProperty.Value = value;
					}
				}
				else if (objCustomProperty != null)
				{
					// Only entries that have a backing object get Delete; entries added in this
					// session are just dropped from the list.
					if (objCustomProperty.Object is not null)
					{
						// Удаляем существующее свойство объекта
						objCustomProperty.Delete();
					}

					ObjectCustomProperties.Remove(objCustomProperty);
				}
			}

			// Save clears IsChanged and returns true whatever the rows contained.
			IsChanged = false;

			return true;
		}

		/// <summary>
		/// Picks the cell editor per row: UseValues properties get none, so the column default
		/// applies; a cell holding a string gets the text editor whatever the data type, so an
		/// Integer property whose cell holds "12" as text is edited as text; other cells follow
		/// DataType, with unknown types falling back to text.
		/// </summary>
		protected virtual void view_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
		{
			DataRowView row = grid.GetDataRowView(e.RowHandle);

			if (row != null &&
				e.Column.FieldName == colValue.ColumnName)
			{
				DbCustomProperty customProperty = row.Row.Field<DbCustomProperty>(grid.ColumnObject);
				RepositoryItem editor = null;

				if (!customProperty.UseValues)
				{
					if (e.CellValue != null && e.CellValue.GetType() == typeof(string))
						editor = editorText;
					else
					{
						switch ((CustomPropertyTypeEnum)customProperty.DataType)
						{
							case CustomPropertyTypeEnum.Integer:
								editor = editorInt;
								break;
							case CustomPropertyTypeEnum.Double:
								editor = editorDouble;
								break;
							case CustomPropertyTypeEnum.DateTime:
								editor = editorDateTime;
								break;
							case CustomPropertyTypeEnum.Boolean:
								editor = editorBoolean;
								break;
							default:
								editor = editorText;
								break;
						}
					}
				}

				e.RepositoryItem = editor;
			}
		}

		protected void view_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			// Marks cells holding an ErrorValue with a 5-pixel red corner at the top left.
			if (e.CellValue is ErrorValue)
				CellCornerHelper.DrawCorner(CellCornerPositionEnum.TopLeft,
										   e.Cache,
										   e.Bounds,
										   CellCornerHelper.ColorRed,
										   5);
		}

		protected void grid_MouseMove(object sender, MouseEventArgs e)
		{
			GridHitInfo hitInfo = gridView.CalcHitInfo(e.Location);

			// The tooltip shows only over a Value cell of a data row that holds an ErrorValue;
			// anywhere else it is hidden.
			if (hitInfo.InRow && hitInfo.RowHandle >= 0 && hitInfo.Column == gridColValue)
			{
				DataRow row = gridView.GetDataRow(hitInfo.RowHandle);

				if (row != null &&
					row[colValue] is ErrorValue errValue)
				{
					toolTipController1.ShowHint(errValue.Error, "Ошибка", Control.MousePosition);
				}
				else
					toolTipController1.HideHint();
			}
			else
				toolTipController1.HideHint();
		}

		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			// Handles only deletions of DbCustomProperty; other events are ignored.
			if (args.ClassInfo == VspDataHelper.XpoClasses.DbCustomProperty &&
				args.EventType == DataEventTypeEnum.DeleteObject)
			{
				// Only an object already loaded in this session is found; for any other id nothing
				// is removed.
				DbCustomProperty customProperty = Session.GetLoadedObjectByKey<DbCustomProperty>(args.Id);

				if (customProperty != null)
				{
					DataRow row = table.Rows.Find(customProperty);
					if (row != null)
						table.Rows.Remove(row);

					// The entry is dropped as well, so a later Save neither updates nor deletes
					// it.
					var objCustomProperty = ObjectCustomProperties.FirstOrDefault(it => it.CustomPropertyId == customProperty.Id);
					if (objCustomProperty != null)
						ObjectCustomProperties.Remove(objCustomProperty);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.grid = new ObvaTo.Forms.VspGridControl();
			this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColValue = new DevExpress.XtraGrid.Columns.GridColumn();
			this.viewEditorCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.editorText = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.editorDateTime = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
			this.editorInt = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.editorDouble = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.editorBoolean = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.editorCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.viewEditorCombo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDateTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDateTime.CalendarTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorInt)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDouble)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorBoolean)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorCheckEdit)).BeginInit();
			this.SuspendLayout();
			// 
			// grid
			// 
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.Location = new System.Drawing.Point(0, 0);
			this.grid.MainView = this.gridView;
			this.grid.Name = "grid";
			this.grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.viewEditorCombo,
            this.editorText,
            this.editorDateTime,
            this.editorInt,
            this.editorDouble,
            this.editorBoolean,
            this.editorCheckEdit});
			this.grid.ShowOnlyPredefinedDetails = true;
			this.grid.Size = new System.Drawing.Size(602, 236);
			this.grid.TabIndex = 3;
			this.grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
			this.grid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.grid_MouseMove);
			// 
			// gridView
			// 
			this.gridView.Appearance.HeaderPanel.Options.UseTextOptions = true;
			this.gridView.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.gridView.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.gridView.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColName,
            this.gridColValue});
			this.gridView.GridControl = this.grid;
			this.gridView.Name = "gridView";
			this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
			this.gridView.OptionsCustomization.AllowFilter = false;
			this.gridView.OptionsCustomization.AllowGroup = false;
			this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
			this.gridView.OptionsCustomization.AllowSort = false;
			this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
			this.gridView.OptionsFilter.AllowFilterEditor = false;
			this.gridView.OptionsFilter.AllowMRUFilterList = false;
			this.gridView.OptionsMenu.EnableColumnMenu = false;
			this.gridView.OptionsMenu.EnableFooterMenu = false;
			this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridView.OptionsView.ColumnAutoWidth = false;
			this.gridView.OptionsView.ShowGroupPanel = false;
			this.gridView.OptionsView.ShowIndicator = false;
			this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gridColName, DevExpress.Data.ColumnSortOrder.Ascending)});
			this.gridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.view_CustomDrawCell);
			this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.view_CustomRowCellEdit);
			// 
			// gridColName
			// 
			this.gridColName.Caption = "Наименование";
			this.gridColName.FieldName = "Name";
			this.gridColName.Name = "gridColName";
			this.gridColName.OptionsColumn.AllowEdit = false;
			this.gridColName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
			this.gridColName.OptionsColumn.AllowMove = false;
			this.gridColName.OptionsColumn.AllowShowHide = false;
			this.gridColName.OptionsColumn.ShowInCustomizationForm = false;
			this.gridColName.Visible = true;
			this.gridColName.VisibleIndex = 0;
			this.gridColName.Width = 376;
			// 
			// gridColValue
			// 
			this.gridColValue.Caption = "Значение";
			this.gridColValue.FieldName = "Value";
			this.gridColValue.Name = "gridColValue";
			this.gridColValue.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
			this.gridColValue.OptionsColumn.AllowMove = false;
			this.gridColValue.OptionsColumn.AllowShowHide = false;
			this.gridColValue.OptionsColumn.ShowInCustomizationForm = false;
			this.gridColValue.Visible = true;
			this.gridColValue.VisibleIndex = 1;
			this.gridColValue.Width = 196;
			// 
			// viewEditorCombo
			// 
			this.viewEditorCombo.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			this.viewEditorCombo.AutoHeight = false;
			this.viewEditorCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.viewEditorCombo.Name = "viewEditorCombo";
			this.viewEditorCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// editorText
			// 
			this.editorText.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			this.editorText.AutoHeight = false;
			this.editorText.Name = "editorText";
			// 
			// editorDateTime
			// 
			this.editorDateTime.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			this.editorDateTime.AutoHeight = false;
			this.editorDateTime.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorDateTime.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorDateTime.Name = "editorDateTime";
			// 
			// editorInt
			// 
			this.editorInt.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			this.editorInt.AutoHeight = false;
			this.editorInt.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorInt.IsFloatValue = false;
			this.editorInt.MaskSettings.Set("mask", "N00");
			this.editorInt.Name = "editorInt";
			// 
			// editorDouble
			// 
			this.editorDouble.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			this.editorDouble.AutoHeight = false;
			this.editorDouble.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorDouble.Name = "editorDouble";
			// 
			// editorBoolean
			// 
			this.editorBoolean.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			this.editorBoolean.AutoHeight = false;
			this.editorBoolean.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorBoolean.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", null, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Да", true, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Нет", false, -1)});
			this.editorBoolean.Name = "editorBoolean";
			// 
			// editorCheckEdit
			// 
			this.editorCheckEdit.AutoHeight = false;
			this.editorCheckEdit.Name = "editorCheckEdit";
			// 
			// VspObjectCustomPropertyControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.grid);
			this.Name = "VspObjectCustomPropertyControl";
			this.Size = new System.Drawing.Size(602, 236);
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.viewEditorCombo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDateTime.CalendarTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDateTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorInt)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDouble)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorBoolean)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorCheckEdit)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected DevExpress.XtraEditors.Repository.RepositoryItemComboBox viewEditorCombo;
		protected ToolTipController toolTipController1;
		protected GridView gridView;
		protected GridColumn gridColValue;
		protected GridColumn gridColName;
		protected VspGridControl grid;
		protected RepositoryItemTextEdit editorText;
		protected RepositoryItemSpinEdit editorInt;
		protected RepositoryItemSpinEdit editorDouble;
		protected RepositoryItemDateEdit editorDateTime;
		protected RepositoryItemImageComboBox editorBoolean;
		protected RepositoryItemCheckEdit editorCheckEdit;

		bool ISubscriber.IsDisposed
		{
			get { return IsDisposed; }
		}

		/// <summary>
		/// Holds the unconverted text and the conversion message; ToString returns the raw text, so
		/// the grid shows what was stored.
		/// </summary>
		protected class ErrorValue
		{
			/// <summary>
			/// Текст ошибки.
			/// </summary>
			public string Error { get; set; }

			/// <summary>
			/// Значение в виде строки.
			/// </summary>
			public string Value { get; set; }

			public override string ToString()
			{
				return Value;
			}
		}
	}
}
