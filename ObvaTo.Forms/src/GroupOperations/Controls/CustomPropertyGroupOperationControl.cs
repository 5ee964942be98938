/*
 * Lists the custom properties that apply to the control's object type in a grid with an extra
 * "EnableEdit" tick column, so that chosen properties can be set on a group of objects at once.
 * LoadData adds one row per matching property and prefills values from CommonCustomProperties,
 * which must be assigned before the first load. Save then turns each ticked row into a
 * GroupOperationCustomPropertyObject in ObjectCustomProperties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Controls;

public partial class CustomPropertyGroupOperationControl : VspObjectCustomPropertyControl
{
    protected DevExpress.XtraGrid.Columns.GridColumn gridColEnableEdit;
    protected DataColumn enableEditColumn;

    /// <summary>
    /// Values shared by the selected objects. LoadData matches them to rows by CustomPropertyId and
    /// reads them only for properties whose UseValues is false.
    /// </summary>
    public List<WrapObjectCustomProperty> CommonCustomProperties { get; set; }

    public CustomPropertyGroupOperationControl()
    {
        InitializeComponent();

        gridColEnableEdit = new DevExpress.XtraGrid.Columns.GridColumn();
        gridView.Columns.Add(gridColEnableEdit);
        gridColEnableEdit.Caption = "Изменить?";
        gridColEnableEdit.FieldName = "EnableEdit";
        gridColEnableEdit.Name = "gridColEnableEdit";
        gridColEnableEdit.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
        gridColEnableEdit.OptionsColumn.AllowMove = false;
        gridColEnableEdit.OptionsColumn.AllowShowHide = false;
        gridColEnableEdit.OptionsColumn.ShowInCustomizationForm = false;
        gridColEnableEdit.Visible = true;
        gridColEnableEdit.VisibleIndex = 2;
        gridColEnableEdit.ColumnEdit = editorCheckEdit;
        ResetCustomProperties();

        gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Default;
    }

    protected void ResetCustomProperties()
    {
        // The lists are replaced rather than cleared, so a list read earlier from either property
        // keeps its old items.
        ObjectCustomProperties = new List<WrapObjectCustomProperty>();
        CommonCustomProperties = new List<WrapObjectCustomProperty>();
    }

    protected override void InitTable()
    {
        base.InitTable();
        enableEditColumn = table.Columns.Add("EnableEdit", typeof(bool));
    }

    public override void LoadData()
    {
        // Without this guard, a second call would append every row again.
        if (IsDataLoaded)
        {
            return;
        }
        Session = VspClient.Default.CreateUnitOfWork(true);
        var customProperties = Session.Query<DbCustomProperty>().ToArray();
        foreach (var customProperty in customProperties)
        {
            // HasFlag is true only when every bit of the control's CustomPropertyObjectType is set
            // in the property's ObjectTypes mask. For example, a mask that combines two types
            // shows the property in a control for either type.
            if (((CustomPropertyObjectTypeEnum)customProperty.ObjectTypes).HasFlag(CustomPropertyObjectType))
            {
                var row = table.NewRow();
                row.SetValue(grid.ColumnObject, customProperty);
                row.SetValue(grid.ColumnName, customProperty.Name);
                row.SetValue(enableEditColumn, false);
                if (!customProperty.UseValues)
                {
                    var commonCustomProperty = CommonCustomProperties.FirstOrDefault(p => p.CustomPropertyId == customProperty.Id);
                    // The value is null when there is no common entry or its Value is null.
                    // Otherwise it is the string form, which ConvertToValue parses back into the
                    // property's DataType.
                    var value = commonCustomProperty is not null && commonCustomProperty.Value is not null ? commonCustomProperty.Value.ToString() : null;
                    try
                    {
                        row.SetValue(colValue, CustomPropertyHelper.ConvertToValue(value, customProperty.DataType, false));
                    }
                    catch (Exception exc)
                    {
                        // A value that fails conversion is kept with the exception message instead
                        // of stopping the load.
                        var errorValue = new ErrorValue
                        {
                            Value = value,
                            Error = exc.Message,
                        };
                        row.SetValue(colValue, errorValue);
                    }
                }
                table.Rows.Add(row);
            }
        }
        grid.OnAfterLoadData();
        IsDataLoaded = true;
    }

    public override bool Save()
    {
        // Starting from empty lists keeps repeated saves from piling up entries. It also empties
        // CommonCustomProperties.
        ResetCustomProperties();
        var result = false;
        foreach (var row in table.Rows.Cast<DataRow>())
        {
            var customProperty = row.Field<DbCustomProperty>(grid.ColumnObject);
            var value = !row.IsNull(colValue) ? row.Field<object>(colValue) : null;
            if (row.Field<bool>(enableEditColumn))
            {
                string? stringValue = null;
                // A null value, an ErrorValue left over from loading, and an empty string all give
                // a null Value. A ticked row whose text was cleared to "" is still saved, with
                // Value null.
                if (value is not null and not VspObjectCustomPropertyControl.ErrorValue && !object.Equals(value, string.Empty))
                {
                    stringValue = CustomPropertyHelper.ConvertToString(value, customProperty.DataType);
                }
                var objectCustomProperty = new WrapObjectCustomProperty(new GroupOperationCustomPropertyObject
                {
                    CustomPropertyId = customProperty,
                    CustomPropertyValueId = null,
                    Value = stringValue,
                });
                ObjectCustomProperties.Add(objectCustomProperty);
                // The result is true once any row is ticked, even if its Value ends up null, and
                // false when nothing was chosen.
                result = true;
            }
        }
        return result;
    }
}
