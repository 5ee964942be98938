/*
 * Shows the equipment search groups from EquipTypeHelper as a read-only grid of names. The
 * constructor builds a hidden column holding each group object and a name column sorted by
 * SmartComparer. OnLoadData runs once: it opens a unit of work and reads CommonProperties before
 * filling the table, because the row filter depends on those properties to decide whether
 * debug-state groups appear.
 */
using System.Data;
using System.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspControlEquipSearchGroups : VspDataControlGrid
    {
        /// <summary>
        /// Null until OnLoadData; Need reads it, so the table must not be filled before it is set.
        /// </summary>
        private CommonProperties commonProperties;
        public VspControlEquipSearchGroups()
        {
            InitializeComponent();
            // Each row keeps the whole EquipSearchGroupInfo, so the object can be read back from
            // the row while only its name is shown.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(EquipSearchGroupInfo), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);

            InternalGridControl.DataSource = Table;
            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            GridColumn column = GridView.Columns[ColumnName.ColumnName];
            column.MinWidth = 150;
            // Custom sort mode makes the grid raise CustomColumnSort for this column instead of
            // comparing strings itself.
            column.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            GridView.CustomColumnSort += GridView_CustomColumnSort;

            BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }

        private void GridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            e.Result = SmartComparer.StaticCompare(e.Value1, e.Value2);
            // Setting Handled makes the grid use e.Result rather than its default comparison.
            e.Handled = true;
        }

        protected override void OnLoadData()
        {
            // Guards against opening a second unit of work on repeated loads.
            if (IsDataLoaded)
                return;

            Session = VspClient.Default.CreateUnitOfWork(true);
            commonProperties = CommonProperties.FromDb(Session);
            UpdateDataTable();
        }


        private void UpdateDataTable()
        {
            try
            {
                // The finally block always calls EndUpdate, even if filling a row throws, so
                // updates are never left suspended.
                BeginUpdate();
                Table.Rows.Clear();
                foreach (EquipSearchGroupInfo equipSearchGroupInfo in EquipTypeHelper.EquipSearchGroups.Values)
                {
                    if (Need(equipSearchGroupInfo))
                    {
                        DataRow row = Table.NewRow();
                        FillRow(row, equipSearchGroupInfo);
                        Table.Rows.Add(row);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        private bool Need(EquipSearchGroupInfo equipSearchGroupInfo)
        {
            // A group shows if any of its types is Working. For example, a group whose only type
            // is Debug shows only when IsDebug or AllowDebugEquips is true, and a group with no
            // types never shows.
            return equipSearchGroupInfo.EquipTypes.Values.Any(c => c.State == UsageStateEnum.Working || (c.State == UsageStateEnum.Debug && (VspGlobal.IsDebug || commonProperties.AllowDebugEquips)));
        }

        public override void OnFormLoad()
        {
            // Sizes columns to their content after load; the name column still keeps its 150
            // minimum width.
            GridView.BestFitColumns();
        }

        private void FillRow(DataRow row, EquipSearchGroupInfo equipSearchGroupInfo)
        {
            VspDataHelper.SetValue(row, ColumnObject, equipSearchGroupInfo);
            VspDataHelper.SetValue(row, ColumnName, equipSearchGroupInfo.Name);
        }
    }
}
