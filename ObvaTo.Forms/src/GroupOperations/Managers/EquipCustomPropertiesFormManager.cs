/*
 * Runs the group operation that shows and edits custom property values for equipment.
 * CustomPropertiesGridHelper manages one column per custom property that applies to equipment.
 * UpdateDataDict loads the saved values for all listed equipment in a single query. Opening the
 * form and processing its result are handed to the shared CustomPropertiesFormManagerHelper. That
 * helper calls back into this class through the ICustomPropertiesFormManager members to create,
 * link and look up DbEquipCustomProperty rows.
 */
using DevExpress.Xpo;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class EquipCustomPropertiesFormManager : EquipGroupOperationFormManager<IEnumerable<CustomPropertiesFormManagerData>>,
        ICustomPropertiesFormManager<DbEquip, DbEquipCustomProperty>
    {
        protected CustomPropertiesGridHelper gridHelper = new CustomPropertiesGridHelper(CustomPropertyObjectTypeEnum.Equip);
        protected CustomPropertiesFormManagerHelper<DbEquip, VspFormEquip, DbEquipCustomProperty> managerHelper = new CustomPropertiesFormManagerHelper<DbEquip, VspFormEquip, DbEquipCustomProperty>();
        protected RepositoryItemCheckEdit editorCheckBox;

        public override Image GetFormIcon()
        {
            return Properties.Resources.Menu_CustomProperty_16x16;
        }

        public override void InitTable()
        {
            base.InitTable();
            // The helper's columns are added after the base columns, so they appear to their
            // right.
            gridHelper.InitTable(Table ,Form.Session);
        }

        public override void OnRefresh()
        {
            // Columns are brought in line with the current property definitions before the base
            // refresh runs.
            gridHelper.RefreshTableColumns(GridView, Table, Form.Session);
            base.OnRefresh();
        }

        protected override void UpdateDataDict()
        {
            var items = DataSet
                .Where(item => item.EquipTypeId != null)
                .ToHashSet();

            // An empty set leaves DataDict as it is and skips the query.
            if (!items.Any()) return;

            // One query loads the saved values for all listed equipment. They are then split per
            // item in memory, not queried once per item.
            var savedProperties = Form.Session.Query<DbEquipCustomProperty>()
                .Where(cp => items.Contains(cp.EquipId))
                .ToArray();

            foreach (var item in items)
            {
                var propertiesList = savedProperties
                    .Where(cp => cp.EquipId == item);

                // Equipment with no saved values gets an empty array, not null. The row fill then
                // runs but sets no property column.
                DataDict[item] = propertiesList.Select(cp => new CustomPropertiesFormManagerData
                {
                    Property = cp.CustomPropertyId,
                    Value = cp.Value
                }).ToArray();
            }
        }

        protected override void FillDataRow(DataRow row, DbEquip equip, IEnumerable<CustomPropertiesFormManagerData> data)
        {
            base.FillDataRow(row, equip, data);

            if (data != null)
            {
                gridHelper.FillCustomPropertyColumns(row, data);
            }
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            return managerHelper.OnOpen(this, Form.ParentForm, gridHelper);
        }

        public DbEquipCustomProperty NewDbItem(UnitOfWork session)
        {
            return new DbEquipCustomProperty(session);
        }

        /// <summary>
        /// Links a new value row to its equipment. The caller sets the property and the value.
        /// </summary>
        public void Assign(DbEquipCustomProperty dbItem, DbEquip item)
        {
            dbItem.EquipId = item;
        }

        public DbEquipCustomProperty FindSavedProperty(IEnumerable<DbEquipCustomProperty> items, DbEquip item, int id)
        {
            // Matches on both equipment and property Id, and returns null when no saved value
            // exists.
            return items.FirstOrDefault(i => i.EquipId == item && i.CustomPropertyId.Id == id);
        }

        public DbEquipCustomProperty[] GetSavedPropertiesForSelectedItems()
        {
            var selectedItems = GetSelectedItems();
            // This query uses Form.Session, so the returned rows belong to the form's unit of
            // work.
            return Form.Session.Query<DbEquipCustomProperty>()
                .Where(cp => selectedItems.Contains(cp.EquipId))
                .ToArray();
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            return managerHelper.OnProcessResult(this, gridHelper, result, worker);
        }
    }
}
