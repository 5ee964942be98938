using System.Collections.Generic;
using System.Data;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Grid of VspListCollectionItem (id + name) filled through an IVspListCollectionManager:
    /// the table holds the object id (key) and the name; VspListCollectionControl adds the
    /// commands.
    /// </summary>
    public class VspListCollectionControlBase : VspDataControlGrid
    {
        /// <summary>The manager of the loaded objects (set by BeforeLoadObjects).</summary>
        protected IVspListCollectionManager _manager;

        protected DataColumn ColumnObjectId { get; private set; }

        /// <summary>Sets the visibility of the grid's commands; the base shows none.</summary>
        protected virtual void SetUpBarManager()
        {
            foreach (var item in new DevExpress.XtraBars.BarItem[] { BarItemGet, BarItemNew, BarItemNewSub, BarItemOpen, BarItemDelete })
                if (item != null)
                    item.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }

        /// <summary>Builds the table: the object id (the key) and the name.</summary>
        protected void SetUpGrid()
        {
            ColumnObjectId = ColumnObject = VspDataHelper.AddColumn(Table, nameof(VspListCollectionItem.ObjectId), typeof(int), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, nameof(VspListCollectionItem.Name), typeof(string));
            InternalGridControl.DataSource = Table;
            var columnId = GridView.Columns[ColumnObjectId.ColumnName];
            if (columnId != null)
                columnId.Visible = false;
            var columnName = GridView.Columns[ColumnName.ColumnName];
            if (columnName != null)
            {
                columnName.Caption = "Наименование";
                columnName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            }
        }

        /// <summary>
        /// Takes the manager for the following loads (initialised with this control's session);
        /// false when there is none.
        /// </summary>
        protected bool BeforeLoadObjects(IVspListCollectionManager manager, List<int> ids)
        {
            if (manager == null)
                return false;
            if (Session == null)
                Session = Services.Clients.VspClient.Default.CreateUnitOfWork(true);
            _manager = manager;
            _manager.Init(Session, this);
            return true;
        }

        /// <summary>Replaces the rows by the given items.</summary>
        protected void SetTableItems(IEnumerable<VspListCollectionItem> items)
        {
            BeginUpdate();
            Table.Rows.Clear();
            foreach (var item in items)
                UpdateObject(item);
            EndUpdate();
        }

        /// <summary>Adds the item's row, or renames it when its id is already there.</summary>
        protected void UpdateObject(VspListCollectionItem item)
        {
            var row = Table.Rows.Find(item.ObjectId);
            if (row == null)
            {
                row = Table.NewRow();
                row[ColumnObjectId] = item.ObjectId;
                row[ColumnName] = item.Name;
                Table.Rows.Add(row);
            }
            else
                row[ColumnName] = item.Name;
        }

        /// <summary>Removes the row of an object id.</summary>
        protected void RemoveObject(object objectId)
        {
            var row = Table.Rows.Find(objectId);
            if (row != null)
                Table.Rows.Remove(row);
        }
    }
}
