using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// List of the set data sources of one purpose (DbSetDataSource.Purpose), used as the popup of
    /// a source editor (e.g. the cold water data of VspEquipSetDataColdWaterControl).
    /// </summary>
    public class VspControlSetDataSources : VspDataControlGrid
    {
        /// <summary>Purpose of the listed sources.</summary>
        public SetDataPurposeEnum Purpose { get; set; }

        public VspControlSetDataSources()
        {
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbSetDataSource), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            InternalGridControl.DataSource = Table;
            GridView.Columns.Find(ColumnObject).Visible = false;
        }

        protected override void OnCreateSession()
        {
            if (Session == null)
                Session = VspClient.Default.CreateUnitOfWork(true);
        }

        protected override void OnLoadData()
        {
            OnCreateSession();
            BeginUpdate();
            Table.Rows.Clear();
            foreach (var source in Session.Query<DbSetDataSource>().Where(it => it.Purpose == (int)Purpose).ToList())
            {
                var row = Table.NewRow();
                row[ColumnObject] = source;
                row[ColumnName] = source.Name;
                Table.Rows.Add(row);
            }
            EndUpdate();
        }
    }
}
