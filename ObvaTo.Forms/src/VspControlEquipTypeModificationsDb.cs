/*
 * Shows the modifications of one equipment type, chosen by EquipTypeId, as read from a database
 * session, and keeps the grid in step with data change events. OnLoadData opens the session once,
 * fills the table from a query on the type, and sets column visibility from that type's sensor
 * info. OnUpdateObject and OnRemoveObject then add, refill or drop single rows as the subscribed
 * classes change, using Need as the membership rule. Actions are handled only in selection mode,
 * so this control does no editing itself.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraBars;
using BarItem = DevExpress.XtraBars.BarItem;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ColumnView = DevExpress.XtraGrid.Views.Base.ColumnView;

namespace ObvaTo.Forms
{
	/// <summary>
	///     Контроллер просмотра и редактирования списка модификаций измерительного преобразователя
	/// </summary>
	public class VspControlEquipTypeModificationsDb : VspDataControlGrid
	{
		/// <summary>
		/// Key of the equipment type whose modifications are listed; zero means no type and an
		/// empty grid.
		/// </summary>
		private int equipTypeId;

		private DataColumn colNominalDiameter;
		private DataColumn colAccuracyClass;
		private DataColumn colRelativeAccuracy;
		private DataColumn colIsSystem;
		private DataColumn colTmin;
		private DataColumn colTmax;
		private DataColumn colPmin;
		private DataColumn colPmax;
		private DataColumn colGvmin;
		private DataColumn colGvmax;
		private DataColumn colGmmin;
		private DataColumn colGmmax;
		private IContainer components;

		#region свойства

		public int EquipTypeId
		{
			get => equipTypeId;
			set
			{
				if (equipTypeId != value)
				{
					equipTypeId = value;
					// Before the first load only the key is stored, and OnLoadData reads it later.
					// After loading, the rows, edit value and columns are rebuilt in that order.
					if (IsDataLoaded)
					{
						UpdateDataTable();
						RaiseUpdateEditValue();
						OnUpdatedSensorInfo();
					}
				}
			}
		}

		#endregion

		/// <summary>
		///     контроллер просмотра и редактирования списка модификаций измерительного преобразователя
		/// </summary>
		public VspControlEquipTypeModificationsDb()
		{
			InitializeComponent();

			// The New, NewSub, Open and Delete buttons are forced visible here.
			BarItemNew.Visibility = BarItemVisibility.Always;
			BarItemNewSub.Visibility = BarItemVisibility.Always;
			BarItemOpen.Visibility = BarItemVisibility.Always;
			BarItemDelete.Visibility = BarItemVisibility.Always;

			// The Object column holds the database object, which Rows.Find in the event handlers
			// uses as the key value.
			ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbEquipTypeModification), false, true);
			ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
			colNominalDiameter = VspDataHelper.AddColumn(Table, "NominalDiameter", "DN", typeof(double), true, false);
			colAccuracyClass = VspDataHelper.AddColumn(Table, "AccuracyClass", "Класс точности", typeof(string), true, false);
			colRelativeAccuracy = VspDataHelper.AddColumn(Table, "RelativeAccuracy", "Погрешность, %", typeof(double), true, false);
			colIsSystem = VspDataHelper.AddColumn(Table, "IsSystem", "Системная", typeof(string), false, false);
			colTmin = VspDataHelper.AddColumn(Table, "Tmin", "Tmin, °С", typeof(double), true, false);
			colTmax = VspDataHelper.AddColumn(Table, "Tmax", "Tmax, °С", typeof(double), true, false);
			colPmin = VspDataHelper.AddColumn(Table, "Pmin", "Pmin, МПа", typeof(double), true, false);
			colPmax = VspDataHelper.AddColumn(Table, "Pmax", "Pmax, МПа", typeof(double), true, false);
			colGvmin = VspDataHelper.AddColumn(Table, "Gvmin", "Gvmin, м3/ч", typeof(double), true, false);
			colGvmax = VspDataHelper.AddColumn(Table, "Gvmax", "Gvmax, м3/ч", typeof(double), true, false);
			colGmmin = VspDataHelper.AddColumn(Table, "Gmmin", "Gmmin, т/ч", typeof(double), true, false);
			colGmmax = VspDataHelper.AddColumn(Table, "Gmmax", "Gmmax, т/ч", typeof(double), true, false);
			InternalGridControl.DataSource = Table;

			GridView.Columns[ColumnObject.ColumnName].Visible = false;
			var colName = GridView.Columns[ColumnName.ColumnName];
			colName.MinWidth = 150;
			colName.SortOrder = ColumnSortOrder.Ascending;
		}

		/// <inheritdoc />
		protected override void OnCreateSession()
		{
			// The session is created only once. Its subscription plus the two registered classes
			// are what feed OnUpdateObject and OnRemoveObject with changes to equipment types and
			// their modifications.
			if (Session == null)
			{
				Session = VspClient.Default.CreateUnitOfWork(true);
				VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);
				SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipType)));
				SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipTypeModification)));
			}
		}

		/// <inheritdoc />
		protected override void OnLoadData()
		{
			// OnUpdatedSensorInfo reads through Session, so the session must exist before it runs.
			OnCreateSession();

			UpdateDataTable();

			OnUpdatedSensorInfo();
		}

		private void UpdateDataTable()
		{
			// The try/finally pairs BeginUpdate with EndUpdate even if the query throws.
			try
			{
				BeginUpdate();
				Table.Rows.Clear();

				if (EquipTypeId != 0)
				{
					foreach (var item in Session.Query<DbEquipTypeModification>().Where(it => it.EquipTypeId.Id == EquipTypeId))
					{
						// The query already filters by type; Need is the same rule the event
						// handlers use.
						if (Need(item))
						{
							var row = Table.NewRow();
							FillRow(row, item);
							Table.Rows.Add(row);
						}
					}
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		private void FillRow(DataRow row, DbEquipTypeModification equipTypeModification)
		{
			VspDataHelper.SetValue(row, ColumnObject, equipTypeModification);
			VspDataHelper.SetValue(row, ColumnName, equipTypeModification.Name);
			VspDataHelper.SetValue(row, colNominalDiameter, equipTypeModification.NominalDiameter);
			VspDataHelper.SetValue(row, colAccuracyClass, equipTypeModification.AccuracyClass);
			VspDataHelper.SetValue(row, colRelativeAccuracy, equipTypeModification.RelativeAccuracy);
			VspDataHelper.SetValue(row, colIsSystem, equipTypeModification.IsSystem ? "да" : "нет");
			VspDataHelper.SetValue(row, colTmin, equipTypeModification.Tmin);
			VspDataHelper.SetValue(row, colTmax, equipTypeModification.Tmax);
			VspDataHelper.SetValue(row, colPmin, equipTypeModification.Pmin);
			VspDataHelper.SetValue(row, colPmax, equipTypeModification.Pmax);
			VspDataHelper.SetValue(row, colGvmin, equipTypeModification.Gvmin);
			VspDataHelper.SetValue(row, colGvmax, equipTypeModification.Gvmax);
			VspDataHelper.SetValue(row, colGmmin, equipTypeModification.Gmmin);
			VspDataHelper.SetValue(row, colGmmax, equipTypeModification.Gmmax);
		}

		/// <summary>
		/// A modification belongs in the grid only while it points at the current EquipTypeId.
		/// </summary>
		private bool Need(DbEquipTypeModification dbEquipTypeModification)
		{
			return dbEquipTypeModification.EquipTypeId.Id == EquipTypeId;
		}

		/// <inheritdoc />
		public override void OnFormLoad()
		{
			GridView.BestFitColumns();
		}

		#region для EquipType

		private void OnUpdatedSensorInfo()
		{
			// The equipment type is loaded from the session by EquipTypeId, and its sensor info
			// sets the columns the same way as in the in-memory list: range columns by sensor
			// kind, then the visible columns renumbered from 0.
			var st = Session.GetObjectByKey<DbEquipType>(EquipTypeId);
			var equipTypeSensorInfo = EquipTypeSensorInfo.FromEquipType(st);
			GridView.Columns[colNominalDiameter.ColumnName].Visible =
				equipTypeSensorInfo.IsExpenseVolumeSensor || equipTypeSensorInfo.IsExpenseWeightSensor;
			GridView.Columns[colTmin.ColumnName].Visible = equipTypeSensorInfo.IsTemperatureSensor;
			GridView.Columns[colTmax.ColumnName].Visible = equipTypeSensorInfo.IsTemperatureSensor;
			GridView.Columns[colPmin.ColumnName].Visible = equipTypeSensorInfo.IsPressureSensor;
			GridView.Columns[colPmax.ColumnName].Visible = equipTypeSensorInfo.IsPressureSensor;
			GridView.Columns[colGvmin.ColumnName].Visible = equipTypeSensorInfo.IsExpenseVolumeSensor;
			GridView.Columns[colGvmax.ColumnName].Visible = equipTypeSensorInfo.IsExpenseVolumeSensor;
			GridView.Columns[colGmmin.ColumnName].Visible = equipTypeSensorInfo.IsExpenseWeightSensor;
			GridView.Columns[colGmmax.ColumnName].Visible = equipTypeSensorInfo.IsExpenseWeightSensor;

			var vi = 0;
			foreach (GridColumn column in GridView.Columns)
			{
				if (column.Visible)
				{
					column.VisibleIndex = vi++;
				}
			}
		}

		/// <inheritdoc />
		protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
		{
			// Exact runtime type comparison, so derived types are not matched here.
			if (objectInfo.Object.GetType() == typeof(DbEquipType))
			{
				// A change to the current equipment type may change its sensor kind, so only the
				// columns are refreshed.
				if (((DbEquipType)objectInfo.Object).Id == EquipTypeId)
				{
					OnUpdatedSensorInfo();
				}
			}
			else if (objectInfo.Object.GetType() == typeof(DbEquipTypeModification))
			{
				var row = Table.Rows.Find(objectInfo.Object);
				// A changed modification is added or refilled while it belongs to the current
				// type. If it was moved to another type, its row is removed.
				if (Need((DbEquipTypeModification)objectInfo.Object))
				{
					if (row != null)
					{
						FillRow(row, (DbEquipTypeModification)objectInfo.Object);
					}
					else
					{
						row = Table.NewRow();
						FillRow(row, (DbEquipTypeModification)objectInfo.Object);
						Table.Rows.Add(row);
					}
				}
				else
				{
					if (row != null)
					{
						Table.Rows.Remove(row);
					}
				}
			}
		}

		/// <inheritdoc />
		protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
		{
			// Only deleted modifications are handled; deleting the equipment type itself leaves
			// the rows in place.
			if (objectInfo.Object.GetType() == typeof(DbEquipTypeModification))
			{
				var row = Table.Rows.Find(objectInfo.Object);
				if (row != null)
				{
					Table.Rows.Remove(row);
				}
			}
		}

		/// <inheritdoc />
		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			var items = GetSelectedObjects().Cast<DbEquipTypeModification>().ToArray();

			if (GettingMode != VspDataControlGettingModeEnum.Off)
			{
				// В режиме выбора
				if (e.Action.ActionType == VspDataControlActionEnum.ItemGet)
				{
					// With nothing selected, the pick is marked handled so the caller still gets a
					// result.
					if (items.Length == 0)
					{
						e.Handled = true;
					}
				}
			}
		}
		#endregion

		/// <inheritdoc />
		protected override string GetEditValueItemDisplayText(object obj)
		{
			// The display text of a picked modification is its name; any other value falls back to
			// the base text.
			if (obj != null && obj is DbEquipTypeModification equipTypeModification)
			{
				return equipTypeModification.Name;
			}

			return base.GetEditValueItemDisplayText(obj);
		}

		/// <inheritdoc />
		internal override bool IsExistObject(object obj)
		{
			// An object counts as existing only if it has a row, that is, it belongs to the
			// current type and has been loaded.
			return Table.Rows.Find(obj) != null;
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the container that Dispose releases and sets DPI-based scaling.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
		}
	}
}
