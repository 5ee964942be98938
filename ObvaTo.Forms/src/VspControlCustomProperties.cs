/*
 * Shows every custom property entity in a grid and keeps the grid in step with data events.
 * OnLoadData opens a unit of work, builds one row per entity through FillRow, binds the table and
 * then subscribes to object events. OnUpdateObject and OnRemoveObject reuse FillRow to patch, add
 * or drop single rows later. OnAction opens the editor form or deletes the selection, and
 * OnSelectionChanged shows those toolbar items according to the selection count and the user's
 * rights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms 
{
	public class VspControlCustomProperties : VspDataControlGrid
	{
		private DataColumn colCode;
		private DataColumn colDataType;
		private DataColumn colObjectType;
		private DataColumn colDisplayIn;

		private IContainer components;

		public VspControlCustomProperties()
		{
			this.InitializeComponent();

			// The Object column holds the entity itself and is hidden after binding; every other
			// column holds only text derived from it.
			this.ColumnObject	= VspDataHelper.AddColumn(this.Table, "Object",		typeof(DbCustomProperty), false, true);
			this.ColumnName		= VspDataHelper.AddColumn(this.Table, "Name",		"Наименование",		typeof(String), false, false);
			this.colCode		= VspDataHelper.AddColumn(this.Table, "Code",		"Код",				typeof(String), false, false);
			this.colDataType	= VspDataHelper.AddColumn(this.Table, "DataType",	"Тип данных",		typeof(String), false, false);
			this.colObjectType	= VspDataHelper.AddColumn(this.Table, "ObjectType",	"Тип объекта",		typeof(String), false, false);
			this.colDisplayIn	= VspDataHelper.AddColumn(this.Table, "DisplayIn",	"Отображение",		typeof(String), false, false);
		}

		protected override void OnLoadData()
		{
			this.Session = VspClient.Default.CreateUnitOfWork(true);

			this.BeginUpdate();

			foreach (DbCustomProperty customProperty in this.Session.Query<DbCustomProperty>())
			{
				DataRow row = this.Table.NewRow();

				this.FillRow(row, customProperty);

				this.Table.Rows.Add(row);
			}

			this.EndUpdate();

			// The table is bound only after it is filled, and grid columns are then looked up by
			// the data column names.
			this.InternalGridControl.DataSource = this.Table;

			this.GridView.Columns[this.ColumnObject.ColumnName].Visible = false;
			GridColumn colName = this.GridView.Columns[this.ColumnName.ColumnName];
			colName.MinWidth = 150;
			colName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
			
			// Event subscription starts only after the initial fill; the class info added to
			// SubscriptionClasses names the entity type this control follows.
			VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.Objects);

			this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbCustomProperty)));
		}

		public override void OnFormLoad()
		{
			this.GridView.BestFitColumns();
		}

		/// <summary>
		/// Writes one entity into a row as text, used both for new rows and to refresh existing
		/// ones. The stored numeric DataType, ObjectTypes and DisplayIn values are cast to their
		/// enums and shown by description.
		/// </summary>
		private void FillRow(DataRow row, DbCustomProperty customProperty)
		{
			row.SetValue(this.ColumnObject, customProperty);
			row.SetValue(this.ColumnName, customProperty.Name);
			row.SetValue(this.colCode, customProperty.Code);
			row.SetValue(this.colDataType, ((CustomPropertyTypeEnum)customProperty.DataType).GetDescription());
			row.SetValue(this.colObjectType, ((CustomPropertyObjectTypeEnum)customProperty.ObjectTypes).GetDescription());
			// DisplayIn is a flag set: each flag returned by GetEnumUsedFlagValues contributes its
			// description, joined with "; ", so two set flags give "A; B".
			row.SetValue(this.colDisplayIn, String.Join("; ", ((CustomPropertyDisplayInEnum)customProperty.DisplayIn).GetEnumUsedFlagValues().Select(it => it.GetDescription())));
		}

		protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
		{
			// The exact-type check skips other classes, subclasses included. Rows.Find searches
			// the table's key with the entity itself; an update for an entity not yet shown adds a
			// row, so new properties appear without reloading.
			if (objectInfo.Object.GetType() == typeof(DbCustomProperty))
			{
				DataRow row = this.Table.Rows.Find(objectInfo.Object);
				if (row != null)
				{
					this.FillRow(row, (DbCustomProperty)objectInfo.Object);
				}
				else
				{
					row = this.Table.NewRow();

					this.FillRow(row, (DbCustomProperty)objectInfo.Object);

					this.Table.Rows.Add(row);
				}
			}
		}

		protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
		{
			// Removal events for entities with no matching row are ignored, since Find then
			// returns null.
			if (objectInfo.Object.GetType() == typeof(DbCustomProperty))
			{
				DataRow row = this.Table.Rows.Find(objectInfo.Object);
				if (row != null)
					this.Table.Rows.Remove(row);
			}
		}

		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			switch (e.Action.ActionType)
			{
				case VspDataControlActionEnum.ItemNew:
					VspFormManager.OpenForm<VspFormCustomProperty>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New);
					break;

				// Opening needs exactly one selected property; with zero or several the action
				// does nothing.
				case VspDataControlActionEnum.ItemOpen:
					{
						DbCustomProperty[] customProperties = this.GetSelectedObjects().Cast<DbCustomProperty>().ToArray();
						if (customProperties.Length == 1)
							VspFormManager.OpenForm<VspFormCustomProperty>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, customProperties[0]);
						break;
					}

				case VspDataControlActionEnum.ItemDelete:
					{
						DbCustomProperty[] customProperties = this.GetSelectedObjects().Cast<DbCustomProperty>().ToArray();
						if (customProperties.Length != 0)
							VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(this.ParentForm, customProperties, "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
						break;
					}
			}
		}

		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			bool isNew = false;
			bool isOpen = false;
			bool isDelete = false;

			// In getting mode all three items stay hidden. Open needs exactly one selected object,
			// while New needs the manage right and Delete needs that right plus at least one
			// selection.
			if (!e.IsGettingMode)
			{
				isOpen = e.SelectedObjects.Length == 1;

				if (VspClient.Default.UserRights.Allow(UserRightEnum.CustomPropertyManage))
				{
					isNew = true;
					isDelete = e.SelectedObjects.Length != 0;
                }
			}

			e.BarSettings[this.BarItemNew] = BarSetting.SetVisibility(isNew);
			e.BarSettings[this.BarItemOpen] = BarSetting.SetVisibility(isOpen);
			e.BarSettings[this.BarItemDelete] = BarSetting.SetVisibility(isDelete);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
		}
	}
}
