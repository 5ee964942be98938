using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.Forms.EquipSets
{
    /// <summary>
    /// Sets of one device (VspFormEquipSets): the sets made for its device type and those
    /// available to all; "Открыть" opens the set for this device (VspFormSet with the set and the
    /// device).
    /// </summary>
    public class VspControlEquipSets : VspDataControlGrid
    {
        private DbEquip equip;

        public VspControlEquipSets()
        {
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbSet), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            InternalGridControl.DataSource = Table;
            GridView.Columns.Find(ColumnObject).Visible = false;
            BarItemNew.Visibility = BarItemNewSub.Visibility = BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }

        /// <summary>Takes the device from the form's parameters and lists its sets.</summary>
        public void LoadData(object[] objects)
        {
            if (Session == null)
                Session = VspClient.Default.CreateUnitOfWork(true);
            equip = objects.OfType<DbEquip>().Select(it => Session.GetObjectByKey<DbEquip>(it.Id)).FirstOrDefault();
            BeginUpdate();
            Table.Rows.Clear();
            if (equip != null)
            {
                var sets = StatusInfo.Default.GetDbSets(Session)
                    .Where(it => it.EquipTypeId == equip.EquipTypeId || it.AvailableForAll).ToList();
                foreach (var set in sets)
                {
                    var row = Table.NewRow();
                    row[ColumnObject] = set;
                    row[ColumnName] = set.Name;
                    Table.Rows.Add(row);
                }
            }
            EndUpdate();
            IsDataLoaded = true;
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            if (e.Action.ActionType == VspDataControlActionEnum.ItemOpen && GetFocusedObject() is DbSet set)
            {
                VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, set, equip);
                e.Handled = true;
            }
        }
    }
}
