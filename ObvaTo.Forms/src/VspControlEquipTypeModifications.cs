/*
 * Shows and edits an in-memory list of measuring-transducer modifications in a grid, where each
 * row wraps one WrapEquipTypeModification held in Modifications. OnLoadData rebuilds the table
 * from every modification not flagged IsRemoved, and UpdateObject and RemoveObject keep single
 * rows in step after a dialog, delete or copy. SensorInfo decides which range columns are shown,
 * so it must be set before data loads because OnUpdatedSensorInfo reads its flags directly.
 * OnAction and OnSelectionChanged apply the same rules: system entries can be opened or deleted
 * only in debug, and a read-only or selection-mode control offers no editing.
 */
using System;
using System.Collections.Generic;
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
using ColumnView = DevExpress.XtraGrid.Views.Base.ColumnView;

namespace ObvaTo.Forms
{
	/// <summary>
	///     Контроллер просмотра и редактирования списка модификаций измерительного преобразователя
	/// </summary>
	public class VspControlEquipTypeModifications : VspDataControlGrid
	{
		/// <summary>
		/// Sensor kind of the parent equipment type; each change is pushed to the grid through
		/// OnUpdatedSensorInfo.
		/// </summary>
		private EquipTypeSensorInfo sensorInfo;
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

		internal EquipTypeSensorInfo SensorInfo
		{
			get { return sensorInfo; }
			// The equality check skips the column relayout when the same value is assigned again.
			set
			{
				if (sensorInfo != value)
				{
					sensorInfo = value;
					OnUpdatedSensorInfo();
				}
			}
		}

		/// <summary>
		/// Shared with the edit dialog and owned by the caller; deleted entries stay in it with
		/// IsRemoved set instead of being taken out.
		/// </summary>
		internal List<WrapEquipTypeModification> Modifications { get; set; }

		#endregion

		protected DevExpress.XtraBars.BarButtonItem BarItemCopy { get; private set; }

		/// <summary>
		///     контроллер просмотра и редактирования списка модификаций измерительного преобразователя
		/// </summary>
		public VspControlEquipTypeModifications()
		{
			InitializeComponent();

			// The Object column holds the wrapper itself, and the Rows.Find calls below pass that
			// wrapper as the key value.
			ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(WrapEquipTypeModification), false, true);
			ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
			colNominalDiameter = VspDataHelper.AddColumn(Table, "NominalDiameter", "DN", typeof(double), true, false);
			colAccuracyClass = VspDataHelper.AddColumn(Table, "AccuracyClass", "Класс точности", typeof(string), true, false);
			colRelativeAccuracy = VspDataHelper.AddColumn(Table, "RelativeAccuracy", "Погрешность, %", typeof(double), true, false);
			colIsSystem = VspDataHelper.AddColumn(Table, "IsSystem", "Системное", typeof(string), false, false);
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
			// Hiding columns from the customization form stops the user from showing a range
			// column that OnUpdatedSensorInfo has hidden for the current sensor kind.
			GridView.Columns.ForEach(c =>
			{
				c.OptionsColumn.AllowShowHide = c.OptionsColumn.ShowInCustomizationForm = false;
			});

			var barItemsLinks = new List<BarItemLink>();
			BarManager.ForceLinkCreate();
			// The copy icon is appended at the end of the image list, so Count - 1 on the next
			// line is its index.
			ImagesMenu.InsertImage(Properties.Resources.Action_Copy_16x16, "Action_Copy_16x16", typeof(Properties.Resources),
				ImagesMenu.Images.Count);
			BarItemCopy = new DevExpress.XtraBars.BarButtonItem(BarManager, "Создать копию",
				ImagesMenu.Images.Count - 1);
			// An Unknown action carrying the string "Copy" is what OnAction matches to run
			// MakeCopy.
			BarItemCopy.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Copy");
			BarItemCopy.ItemClick += BarMenuItemClick;

			MenuBar.ItemLinks.Add(BarItemCopy);
			MenuPopup.ItemLinks.Add(BarItemCopy);
			barItemsLinks.AddRange(BarItemCopy.Links.Cast<BarItemLink>());

			// BeginGroup sets the copy links apart from the standard items with a separator.
			foreach (var item in barItemsLinks)
			{
				item.BeginGroup = true;
			}
		}

		/// <inheritdoc />
		protected override void OnLoadData()
		{
			Table.Rows.Clear();
			BeginUpdate();
			Table.Rows.Clear();

			if (Modifications != null)
			{
				foreach (var it in Modifications)
				{
					// Soft-deleted modifications stay in the list but get no row.
					if (!it.IsRemoved)
					{
						UpdateObject(it);
					}
				}
			}

			// Column visibility is refreshed on each load, which requires SensorInfo to be
			// non-null here.
			OnUpdatedSensorInfo();
			EndUpdate();
		}

		/// <inheritdoc />
		public override void OnFormLoad()
		{
			GridView.BestFitColumns();
		}

		#region для EquipType

		/// <summary>
		/// Shows only the columns that fit the sensor kind, then numbers the visible columns in
		/// collection order. For a temperature-only sensor the Object, DN, pressure and flow
		/// columns are hidden, which gives Name 0, AccuracyClass 1, RelativeAccuracy 2, IsSystem 3,
		/// Tmin 4 and Tmax 5.
		/// </summary>
		private void OnUpdatedSensorInfo()
		{
			GridView.Columns[colNominalDiameter.ColumnName].Visible =
				SensorInfo.IsExpenseVolumeSensor || SensorInfo.IsExpenseWeightSensor;
			GridView.Columns[colTmin.ColumnName].Visible = SensorInfo.IsTemperatureSensor;
			GridView.Columns[colTmax.ColumnName].Visible = SensorInfo.IsTemperatureSensor;
			GridView.Columns[colPmin.ColumnName].Visible = SensorInfo.IsPressureSensor;
			GridView.Columns[colPmax.ColumnName].Visible = SensorInfo.IsPressureSensor;
			GridView.Columns[colGvmin.ColumnName].Visible = SensorInfo.IsExpenseVolumeSensor;
			GridView.Columns[colGvmax.ColumnName].Visible = SensorInfo.IsExpenseVolumeSensor;
			GridView.Columns[colGmmin.ColumnName].Visible = SensorInfo.IsExpenseWeightSensor;
			GridView.Columns[colGmmax.ColumnName].Visible = SensorInfo.IsExpenseWeightSensor;

			var vi = 0;
			foreach (GridColumn column in GridView.Columns)
			{
				if (column.Visible)
				{
					column.VisibleIndex = vi++;
				}
			}
		}

		/// <summary>
		///     добавляет и обновляет отображение информации об одном объекте
		/// </summary>
		/// <param name="equipTypeModification">модификация преобразователя</param>
		public void UpdateObject(WrapEquipTypeModification equipTypeModification)
		{
			BeginUpdate();
			// The lookup uses the table's primary key with the wrapper object as the key value, so
			// an existing row is refilled and a new one is added only once.
			var row = Table.Rows.Find(equipTypeModification);
			if (row != null)
			{
				FillRow(row, equipTypeModification);
			}
			else
			{
				row = Table.NewRow();
				FillRow(row, equipTypeModification);
				Table.Rows.Add(row);
			}

			EndUpdate();
		}

		/// <summary>
		///     удаляет отображение информации об одном объекте
		/// </summary>
		/// <param name="equipTypeModification">модификация преобразователя</param>
		public void RemoveObject(WrapEquipTypeModification equipTypeModification)
		{
			BeginUpdate();
			// Removing an object that has no row does nothing.
			var row = Table.Rows.Find(equipTypeModification);

			if (row != null)
			{
				Table.Rows.Remove(row);
			}

			EndUpdate();
		}

		private void FillRow(DataRow row, WrapEquipTypeModification equipTypeModification)
		{
			VspDataHelper.SetValue(row, ColumnObject, equipTypeModification);
			VspDataHelper.SetValue(row, ColumnName, equipTypeModification.Name);
			VspDataHelper.SetValue(row, colNominalDiameter, equipTypeModification.NominalDiameter);
			VspDataHelper.SetValue(row, colAccuracyClass, equipTypeModification.AccuracyClass);
			VspDataHelper.SetValue(row, colRelativeAccuracy, equipTypeModification.RelativeAccuracy);
			// The flag is stored as "да"/"нет" text because the column is a string column.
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

		/// <inheritdoc />
		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			// Selected rows are read before the mode check, because both branches decide on how
			// many are selected.
			var items = GetSelectedObjects().Cast<WrapEquipTypeModification>().ToArray();

			if (GettingMode != VspDataControlGettingModeEnum.Off)
			{
				// В режиме выбора
				if (e.Action.ActionType == VspDataControlActionEnum.ItemGet)
				{
					// Выбор объекта - передается WrapObject в объекте события, а если он не выбран - всего лишь признак что событие обработано
					if (items.Length == 0)
					{
						// With nothing selected, the pick is still marked handled so the caller
						// gets the event without an object.
						e.Handled = true;
					}
				}
			}
			else
			{
				// Рабочий режим
				if (ReadOnly)
				{
					return;
				}

				switch (e.Action.ActionType)
				{
					case VspDataControlActionEnum.ItemNew:
						{
							// A null result means the dialog returned no modification, and nothing
							// changes. Otherwise the new entry gets a row, joins the shared list
							// and becomes the selection.
							var result = VspFormManager.OpenForm<VspFormEquipTypeModification>(ParentForm, VspFormShowTypeEnum.Dialog,
								VspFormReasonTypeEnum.New, Modifications, SensorInfo) as WrapEquipTypeModification;
							if (result != null)
							{
								UpdateObject(result);
								Modifications.Add(result);

								SetSelectedObjects(result);
							}
						}

						break;
					case VspDataControlActionEnum.ItemOpen:
						{
							// Exactly one selected item, and it must not be a system entry unless
							// the build runs in debug.
							if (items.Length == 1 && (VspGlobal.IsDebug || !items[0].IsSystem))
							{
								var result = VspFormManager.OpenForm<VspFormEquipTypeModification>(ParentForm,
									VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, Modifications, SensorInfo, items[0]) as WrapEquipTypeModification;
								if (result != null)
								{
									UpdateObject(result);
								}
							}
						}

						break;
					case VspDataControlActionEnum.ItemDelete:
						// Every selected item must be non-system (except in debug), and the user
						// must confirm, before anything is removed.
						if (items.Length != 0 && (VspGlobal.IsDebug || items.All(it => !it.IsSystem)) &&
							XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName,
								MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
						{
							// Удалить объект
							{
								BeginUpdate();
								foreach (var item in items)
								{
									// The entry is only marked removed and kept in Modifications;
									// its row is dropped from the grid.
									item.IsRemoved = true;
									RemoveObject(item);
								}
								EndUpdate();
							}
						}

						break;
					case VspDataControlActionEnum.Unknown:
						if (e.Action.UserObject is string act)
						{
							switch (act)
							{
								case "Copy":
									{
										MakeCopy();
									}
									break;
							}
						}

						break;
				}
			}
		}

		/// <inheritdoc />
		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			var bNew = false;
			var bOpen = false;
			var bDelete = false;
			var bCopy = false;

			// The visibility flags repeat the checks in OnAction, so a button is shown only when
			// its action would act. Copy is allowed for system entries as well.
			var readWriteMode = !ReadOnly && !e.IsGettingMode;
			if (readWriteMode)
			{
				var items = GetSelectedObjects().Cast<WrapEquipTypeModification>().ToArray();
				bNew = true;
				bOpen = items.Length == 1 && (VspGlobal.IsDebug || !items[0].IsSystem);
				bDelete = items.Length != 0 && (VspGlobal.IsDebug || items.All(it => !it.IsSystem));
				bCopy = items.Length != 0;
			}

			e.BarSettings[BarItemNew] = BarSetting.SetVisibility(bNew);
			e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(bOpen);
			e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(bDelete);
			e.BarSettings[BarItemCopy] = BarSetting.SetVisibility(bCopy);
		}

		/// <summary>
		/// Adds a copy of each selected modification under a free name. Example: "A (копия 2)" is
		/// split at " (копия " (8 characters), the digits "2" are read, and the search starts from
		/// "A (копия 3)". A plain "A" starts at "A (копия 1)".
		/// </summary>
		private void MakeCopy()
		{
			var items = GetSelectedObjects().Cast<WrapEquipTypeModification>().ToArray();
			if (items.Length != 0)
			{
				BeginUpdate();
				foreach (var item in items)
				{
					// Формирование нового имени 
					var name = item.Name;
					var index = 1;
					int p;
					string tempStr;
					if ((p = name.IndexOf(" (копия ")) != -1)
					{
						tempStr = name.Substring(p + 8);
						tempStr = new string(tempStr.TakeWhile(c => char.IsDigit(c)).ToArray());
						// A missing or zero number leaves the whole name as the base and starts
						// numbering at 1.
						if (int.TryParse(tempStr, out var newIndex) && newIndex >= 1)
						{
							name = name.Substring(0, p);
							index = newIndex + 1;
						}
					}

					// Numbers are tried upward, skipping names held by non-removed entries; if
					// none below 1000000 is free, the name stays as it was.
					for (var i = index; i < 1000000; i++)
					{
						tempStr = $"{name} (копия {i})";
						if (!Modifications.Any(c => !c.IsRemoved && c.Name == tempStr))
						{
							name = tempStr;
							break;
						}
					}

					var equipTypeModification = new WrapEquipTypeModification(null);
					// Outside debug a copy is always a user entry, even when its source is a
					// system one.
					equipTypeModification.IsSystem = VspGlobal.IsDebug && item.IsSystem;
					equipTypeModification.Name = name;
					equipTypeModification.AccuracyClass = item.AccuracyClass;
					equipTypeModification.RelativeAccuracy = item.RelativeAccuracy;
					equipTypeModification.NominalDiameter = item.NominalDiameter;
					equipTypeModification.Tmin = item.Tmin;
					equipTypeModification.Tmax = item.Tmax;
					equipTypeModification.Pmin = item.Pmin;
					equipTypeModification.Pmax = item.Pmax;
					equipTypeModification.Gvmin = item.Gvmin;
					equipTypeModification.Gvmax = item.Gvmax;
					equipTypeModification.Gmmin = item.Gmmin;
					equipTypeModification.Gmmax = item.Gmmax;

					// The copy joins the shared list before its row is added, so copies later in
					// the same loop see its name as taken.
					Modifications.Add(equipTypeModification);
					UpdateObject(equipTypeModification);
				}

				EndUpdate();
			}
		}
		#endregion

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
