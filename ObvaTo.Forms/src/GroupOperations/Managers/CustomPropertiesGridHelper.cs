/*
 * Keeps a grid's columns in step with the custom properties defined for one object type, so each
 * property gets its own text column. InitTable adds the first set of columns, RefreshTableColumns
 * later adds, renames or drops columns as definitions change, and FillCustomPropertyColumns writes
 * saved values into a row. All three build column names the same way, "#" followed by the property
 * Id (Id 7 gives "#7"), and share the PropertyColumns map from that name to the table column it
 * created.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Managers;
using DevExpress.Xpo;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class CustomPropertiesGridHelper
    {
        /// <summary>
        /// The object type is fixed for the helper's lifetime, and the column map starts empty.
        /// </summary>
        public CustomPropertiesGridHelper(CustomPropertyObjectTypeEnum objectType)
        {
            ObjectType = objectType;
            PropertyColumns = new Dictionary<string, DataColumn>();
        }

        public IEnumerable<DbCustomProperty> GetCustomProperties(UnitOfWork session)
        {
            // Every property definition is loaded into an array, then filtered in memory. HasFlag
            // is true only when all bits of ObjectType are set in the property's ObjectTypes. The
            // lazy Where runs again over the same array on each enumeration, with no second query.
            return session.Query<DbCustomProperty>().ToArray()
               .Where(customProperty => ((CustomPropertyObjectTypeEnum)customProperty.ObjectTypes).HasFlag(ObjectType));
        }

        public void RefreshTableColumns(GridView gridView, DataTable table, UnitOfWork session) 
        {
            var properties = GetCustomProperties(session);

            // Every known column starts as false, meaning no matching property has been seen yet.
            var existingColumns = PropertyColumns.ToDictionary(c => c.Key, c => false);
            foreach (var customProperty in properties)
            {
                var column = String.Format("#{0}", customProperty.Id);

                if (existingColumns.ContainsKey(column))
                {
                    existingColumns[column] = true;

                    var gridColumn = gridView.Columns.ColumnByFieldName(column);
                    // The caption is updated when a property has been renamed. The data column's
                    // own caption is left as it was.
                    if (gridColumn != null && gridColumn.Caption != customProperty.Name)
                    {
                        gridColumn.Caption = customProperty.Name;
                    }
                }
                else 
                {
                    // This property has no column yet, so the data column and a visible grid
                    // column are both created.
                    var dataColumn = table.AddColumn(column, customProperty.Name, typeof(String), true);
                    PropertyColumns.Add(column, dataColumn);
                    // Пометим как существующие новые столбцы, чтобы они не оказались 
                    // в списке PropertyColumns, для которых не существует свойств
                    existingColumns[column] = true;
                    gridView.Columns.AddVisible(column, customProperty.Name);
                }
            }

            // Все PropertyColumns оказались не помеченными, т.к. их свойства не были найдены выше
            foreach (var item in PropertyColumns.Where(c => existingColumns.ContainsKey(c.Key) && existingColumns[c.Key] == false).ToArray())
            {
                // Columns still marked false lost their property definition, so they are removed
                // from the map, the table and the grid. The ToArray snapshot lets the loop remove
                // entries from PropertyColumns while it runs.
                if (PropertyColumns.Remove(item.Key))
                {
                    table.Columns.Remove(item.Value);

                    var gridColumn = gridView.Columns.ColumnByFieldName(item.Key);
                    if (gridColumn != null)
                    {
                        gridView.Columns.Remove(gridColumn);
                    }
                }
            }
        }

        public void InitTable(DataTable table, UnitOfWork session)
        {
            var properties = GetCustomProperties(session);
            // When nothing applies, no columns are added.
            if (!properties.Any()) return;

            foreach (var customProperty in properties)
            {
                var column = String.Format("#{0}", customProperty.Id);
                // Dictionary.Add throws on a duplicate key, so this must run only while
                // PropertyColumns does not yet hold these names.
                var dataColumn = table.AddColumn(column, customProperty.Name, typeof(String), true);
                PropertyColumns.Add(column, dataColumn);
            }
        }

        /// <summary>
        /// Заполняет столбцы таблицы пользовательскими свойствами
        /// </summary>
        public void FillCustomPropertyColumns(DataRow row, IEnumerable<CustomPropertiesFormManagerData> data)
        {
            foreach (var item in data)
            {
                var column = String.Format("#{0}", item.Property.Id);
                // Values whose property has no column in the map are skipped.
                if (PropertyColumns.TryGetValue(column, out var dataColumn))
                {
                    row.SetValue(dataColumn, item.Value);
                }
            }
        }

        public CustomPropertyObjectTypeEnum ObjectType { get; private set; }
        /// <summary>
        /// Maps a "#Id" column name to the DataColumn created for it, and is filled only by
        /// InitTable and RefreshTableColumns.
        /// </summary>
        protected Dictionary<string, DataColumn> PropertyColumns { get; private set; }
    }
}
