/*
 * Extension helpers that show, hide and lock groups of DevExpress and WinForms components in one
 * call. The params overloads dispatch on each component's runtime type, and the UserRightsInfo
 * overloads get the flag from Allow or Deny and forward to them. AddDeleteButton attaches a
 * clear-value button to a button editor's repository item.
 */
namespace ObvaTo.Forms
{
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraTreeList;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using ObvaTo.Data;

    public static class VspControlExtension
    {
        /// <summary> Установить видимость BarItem</summary>
        public static void SetVisibility(this BarItem barItem, bool value)
        {
            barItem.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary> Найти столбец по DataColumn </summary>
        public static GridColumn Find(this GridColumnCollection gridColumns, DataColumn dataColumn)
        {
            return gridColumns[dataColumn.ColumnName];
        }

        /// <summary>
        /// Applies one visibility flag to every component in order. A component that is neither a
        /// BarItem nor a Control throws InvalidOperationException after the components before it
        /// have already been changed.
        /// </summary>
        public static void SetVisibility(bool visible, params Component[] components)
        {
            foreach (var component in components)
            {
                switch (component)
                {
                    case BarItem c:
                        SetVisibility(c, visible);
                        break;
                    case Control c:
                        c.Visible = visible;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        public static void SetVisibility(this UserRightsInfo userRights, UserRightEnum userRight, params Component[] components)
        {
            SetVisibility(userRights.Allow(userRight), components);
        }

        /// <summary>
        /// Cases are tried top to bottom, so the specific editor types must stay above the general
        /// BarItem and Control cases. For example, a BarEditItem matched by BarItem would only be
        /// disabled instead of having its editor made read-only.
        /// </summary>
        public static void SetReadOnly(bool readOnly, params Component[] components)
        {
            foreach (var component in components)
            {
                switch (component)
                {
                    case GridColumn c:
                        c.OptionsColumn.ReadOnly = readOnly;
                        break;
                    case BaseEdit c:
                        c.ReadOnly = readOnly;
                        break;
                    case BarEditItem c:
                        c.Edit.ReadOnly = readOnly;
                        break;
                    case VspDataControl c:
                        c.ReadOnly = readOnly;
                        break;
                    case DevExpress.XtraGrid.Views.Grid.GridView c:
                        c.OptionsBehavior.ReadOnly = readOnly;
                        break;
                    case DevExpress.XtraGrid.GridControl c:
                        // Each view of the grid is passed back through this method, so a view type
                        // without a case of its own reaches the default branch and throws.
                        c.Views.Cast<DevExpress.XtraGrid.Views.Base.BaseView>().ForEach(it => SetReadOnly(readOnly, it));
                        break;
                    case TreeList c:
                        c.OptionsBehavior.ReadOnly = readOnly;
                        break;
                    case BarItem c:
                        c.Enabled = !readOnly;
                        break;
                    case SimpleButton c:
                        c.Enabled = !readOnly;
                        break;
                    case Control c:
                        // Any other control is treated as a container: its child controls are
                        // processed recursively, so a panel locks everything inside it, and a
                        // control without children is left unchanged.
                        c.Controls.Cast<Control>().ForEach(it => SetReadOnly(readOnly, it));
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        public static void SetReadOnly(this UserRightsInfo userRights, UserRightEnum userRight, params Component[] components)
        {
            SetReadOnly(userRights.Deny(userRight), components);
        }

        public static EditorButton AddDeleteButton(this RepositoryItemButtonEdit edit)
        {
            var but = new EditorButton(ButtonPredefines.Delete);

            edit.Buttons.Add(but);
            // The handler is attached to the repository item, so it serves every editor created
            // from it and reacts to any Delete-kind button. Each call adds one more button and one
            // more handler, and clearing is skipped while the editor is read-only.
            edit.ButtonClick += (s, e) =>
            {
                if (e.Button.Kind == ButtonPredefines.Delete && s is BaseEdit baseEdit && !baseEdit.ReadOnly)
                    baseEdit.EditValue = null;
            };

            return but;
        }
    }
}
