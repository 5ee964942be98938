/*
 * Shows and edits one set of user access rights as a tree, with each right listed under its group
 * node, Allow and Deny checkboxes, and a result text. On first load, OnLoadData builds a node for
 * every group. OnUpdateObjectNode puts each right under its group, and OnFillObjectNodeSettings
 * fills the node's columns from the Rights, ParentRights and ObjectRights dictionaries. Hidden
 * columns keep each right's own, parent and object access as nullable booleans, and every visible
 * value is derived from them. Checkbox edits go through SetAccess, which spreads the change to
 * parent and child rights. SaveData writes the hidden own-access values back into Rights, which
 * must already be assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspTreeUserRights : VspDataControlTree
    {
        /// <summary>
        /// Holds the right's own tri-state access: true is allowed, false is denied, null is not
        /// set. SaveData reads only this column, and the Allow and Deny checkboxes are derived from
        /// it.
        /// </summary>
        private global::DevExpress.XtraTreeList.Columns.TreeListColumn colAccess;
        /// <summary>
        /// Holds the access taken from ParentRights, or null when no parent rights are assigned. It
        /// only feeds the result text.
        /// </summary>
        private global::DevExpress.XtraTreeList.Columns.TreeListColumn colParentAccess;
        /// <summary>
        /// Holds the access taken from ObjectRights, or null when no object rights are assigned. It
        /// only feeds the result text.
        /// </summary>
        private global::DevExpress.XtraTreeList.Columns.TreeListColumn colObjectAccess;
        private global::DevExpress.XtraTreeList.Columns.TreeListColumn colAllow;
        private global::DevExpress.XtraTreeList.Columns.TreeListColumn colDeny;
        private global::DevExpress.XtraTreeList.Columns.TreeListColumn colResult;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private VspPrintHelper vspPrintHelper1;
        

        #region [ Properties ]

        /// <summary>
        /// Decides in OnVisibleNode which rights are hidden, through UserRightHelper.GetVisible.
        /// </summary>
        internal UserGroupEnum UserGroup { get; set; }
        /// <summary>
        /// Maps a right to allowed or denied. SaveData stores only rights that have a value, so a
        /// missing key means the right is not set.
        /// </summary>
        internal Dictionary<UserRightEnum, bool> Rights { get; set; }
        /// <summary>
        /// The result column is shown only when this and ObjectRights are both assigned.
        /// </summary>
        internal Dictionary<UserRightEnum, bool> ParentRights { get; set; }
        internal Dictionary<UserRightEnum, bool> ObjectRights { get; set; }

        #endregion


        #region [ Ctor ]

        public VspTreeUserRights()
        {
            InitializeComponent();
            // In the designer the constructor stops here, so no columns, menus or handlers are set
            // up.
            if (DesignMode) return;

            TreeListControl.OptionsBehavior.ReadOnly = false;
            TreeListControl.OptionsBehavior.Editable = true;
            TreeListControl.OptionsView.AutoWidth = false;
            TreeListControl.OptionsView.ShowVertLines = true;
            TreeListControl.OptionsView.ShowHorzLines = true;
            TreeListControl.OptionsView.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            TreeListControl.OptionsView.ShowIndentAsRowStyle = true;
            TreeListControl.StateImageList = null;
            TreeListControl.SelectImageList = null;

            ColumnName = TreeListControl.Columns.Add();
            ColumnName.Name = "ColumnName";
            ColumnName.Caption = "Наименование";
            ColumnName.Visible = true;
            // The sort mode is custom, so the order of names comes from custom comparison logic
            // rather than plain text order.
            ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            ColumnName.OptionsColumn.AllowSort = true;
            ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            ColumnName.OptionsColumn.AllowEdit = false;

            // The three hidden columns that follow are never visible and only carry state for each
            // node.
            colAccess = TreeListControl.Columns.Add();
            colAccess.Visible = false;

            colParentAccess = TreeListControl.Columns.Add();
            colParentAccess.Visible = false;

            colObjectAccess = TreeListControl.Columns.Add();
            colObjectAccess.Visible = false;

            colAllow = TreeListControl.Columns.Add();
            colAllow.Caption = "Разрешить";
            colAllow.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
            colAllow.Visible = true;
            colAllow.OptionsColumn.AllowEdit = true;

            colDeny = TreeListControl.Columns.Add();
            colDeny.Caption = "Запретить";
            colDeny.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
            colDeny.Visible = true;
            colDeny.OptionsColumn.AllowEdit = true;

            colResult = TreeListControl.Columns.Add();
            colResult.Caption = "Итог";
            colResult.Visible = true;
            colResult.OptionsColumn.AllowEdit = false;

            // The bar manager is forced to initialize before its item links are cleared, so the
            // menu bar and the popup menu end up holding only the filter item.
            BarManager.ForceInitialize();
            MenuBar.ItemLinks.Clear();
            MenuBar.ItemLinks.AddRange(new BarItem[]
            {
                BarItemFilter
            });
            MenuPopup.ItemLinks.Clear();
            MenuPopup.ItemLinks.AddRange(new BarItem[]
            {
                BarItemFilter
            });

            RegBarGroupItemLink(BarItemFilter);

            // The value-changing event is used so that a checkbox toggle is turned into an access
            // change at once, instead of being committed as a plain cell value.
            TreeListControl.CellValueChanging += TreeListControl_CellValueChanging;
            TreeListControl.CustomDrawNodeCell += TreeListControl_CustomDrawNodeCell;
            TreeListControl.ShowingEditor += TreeListControl_ShowingEditor;
        }

        /// <summary>
        /// Cancels editing on group rows so their cells cannot be toggled.
        /// </summary>
        private void TreeListControl_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (TreeListControl.FocusedNode?.Tag is UserRightGroupEnum)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Marks every cell of a group row except the name as handled, so those cells are not drawn
        /// and group rows show no checkboxes or result.
        /// </summary>
        private void TreeListControl_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Node.Tag is UserRightGroupEnum && e.Column != ColumnName)
            {
                e.Handled = true;
            }
        }

        #endregion


        #region [ Methods ]

        /// <summary>
        /// Hides a right when GetVisible returns false for the current UserGroup. Group nodes and
        /// visible rights get Unknown, so this override never hides them.
        /// </summary>
        protected override VspTreeListNodeVisibleEnum OnVisibleNode(TreeListNode node, bool isFitFilter)
        {
            if (node.Tag is UserRightInfo userRight)
            {
                if (UserRightHelper.GetVisible(UserGroup, userRight.Code) == false)
                {
                    return VspTreeListNodeVisibleEnum.Hide;
                }
            }

            return VspTreeListNodeVisibleEnum.Unknown;
        }

        /// <summary>
        /// Turns a user's checkbox toggle into tri-state access. Ticking Allow gives true, ticking
        /// Deny gives false, and unticking either gives null. The column check makes the same value
        /// mean opposite things in the two columns.
        /// </summary>
        private void TreeListControl_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.ChangedByUser)
            {
                if (e.Node?.Tag is UserRightInfo userRight)
                {
                    if (e.Value is bool value)
                    {
                        if (e.Column == colAllow || e.Column == colDeny)
                        {
                            // SetAccess may recurse across many nodes, so the updates are batched
                            // between BeginUpdate and EndUpdate.
                            BeginUpdate();
                            bool? access = (value) ? e.Column == colAllow : (bool?)null;
                            SetAccess(userRight, access);
                            EndUpdate();
                            TreeListControl.CloseEditor();
                        }
                    }
                }
            }
        }

        protected override void OnLoadData()
        {
            BeginUpdate();

            // The result column is shown only when both ParentRights and ObjectRights are
            // non-null.
            colResult.Visible = ParentRights is object && ObjectRights is object;

            // The first load creates every node from UserRightHelper.UserRights. Each group is
            // passed to UpdateObjectNode, and rights are then placed under it.
            if (IsDataLoaded == false)
            {
                foreach (var group in UserRightHelper.UserRights.Values)
                {
                    UpdateObjectNode(group);
                }
                TreeListControl.ExpandAll();
            }
            else
            {
                // Later loads only refresh parent and object access and recompute the derived
                // columns. The own access in colAccess is not reloaded from Rights, so edits that
                // have not been saved are kept.
                if (TreeListControl.ObjectNodes.GetObjectsByType<UserRightInfo>() is object)
                {
                    foreach (var item in TreeListControl.ObjectNodes.GetObjectsByType<UserRightInfo>())
                    {
                        var userRight = item.Key;
                        var node = item.Value;

                        node.SetValue(colParentAccess, ParentRights == null ? null : UserRightHelper.GetAccess(ParentRights, userRight.Code));
                        node.SetValue(colObjectAccess, ObjectRights == null ? null : UserRightHelper.GetAccess(ObjectRights, userRight.Code));
                        SetValues(item.Value);
                    }
                }
            }
            TreeListControl.BestFitColumns();
            EndUpdate();
        }

        /// <summary>
        /// For a right, it reads all three accesses from their dictionaries (null when a dictionary
        /// is unset) and fills the hidden and visible columns. For example, Rights holding false
        /// gives allow false, deny true and the result "Запрещено". A group node only receives its
        /// description as its name.
        /// </summary>
        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
        {
            if (obj is UserRightInfo userRight)
            {
                var access = Rights == null ? null : UserRightHelper.GetAccess(Rights, userRight.Code);
                var parentAccess = ParentRights == null ? null : UserRightHelper.GetAccess(ParentRights, userRight.Code);
                var objectAccess = ObjectRights == null ? null : UserRightHelper.GetAccess(ObjectRights, userRight.Code);

                bool allow = access == true;
                bool deny = access == false;
                string result = GetResultAccessText(userRight.Code, access, parentAccess, objectAccess);

                settings.Name = userRight.Description;
                settings.ColumnValues[colAccess.AbsoluteIndex] = access;
                settings.ColumnValues[colParentAccess.AbsoluteIndex] = parentAccess;
                settings.ColumnValues[colObjectAccess.AbsoluteIndex] = objectAccess;
                settings.ColumnValues[colAllow.AbsoluteIndex] = allow;
                settings.ColumnValues[colDeny.AbsoluteIndex] = deny;
                settings.ColumnValues[colResult.AbsoluteIndex] = result;
            }
            else if (obj is UserRightGroupEnum group)
            {
                settings.Name = group.GetDescription();
            }
        }

        /// <summary>
        /// Redirects a right's parent to the node of its group, creating the group node if it does
        /// not exist yet. Objects without a group keep the parent passed in.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode)
        {
            object group = null;

            if (obj is UserRightInfo userRight)
            {
                group = userRight.Group;
            }

            if (group is object)
            {
                parentNode = TreeListControl.ObjectNodes[group] ?? UpdateObjectNode(group);
            }
        }

        /// <summary>
        /// Sets a right's own access and spreads it so that every allowed right has allowed
        /// ancestors and every denied right has denied descendants. True allows the parent chain
        /// upward. False denies every child that is not denied, recursively downward. Null clears a
        /// denied parent and any allowed children. Example: allowing a right whose parent is unset
        /// allows the parent, then that parent's parent, and so on up the chain.
        /// </summary>
        private void SetAccess(UserRightInfo userRight, bool? access)
        {
            var item = TreeListControl.ObjectNodes[userRight];
            // A right with no node is skipped here, but its relatives are still processed.
            if (item is object)
            {
                item.SetValue(colAccess, access);
                SetValues(item);
            }

            if (access == true)
            {
                //Установка доступа в родительском праве
                if (userRight.Parent is object)
                {
                    var parentAccess = GetAccess(userRight.Parent);
                    if (parentAccess != true)
                    {
                        SetAccess(userRight.Parent, true);
                    }
                }
            }
            else
            {
                //Установка доступа в дочерних правах
                if (access == null)
                {
                    if (userRight.Parent is object)
                    {
                        if (GetAccess(userRight.Parent) == false)
                        {
                            // Clearing the parent re-enters the null branch for the parent. It
                            // does not loop back to this right, because this right is already null
                            // and so does not pass the allowed-child check.
                            SetAccess(userRight.Parent, null);
                        }
                    }
                    foreach (var child in userRight.Childs)
                    {
                        if (GetAccess(child) == true)
                        {
                            SetAccess(child, null);
                        }
                    }
                }
                else
                {
                    if (access == false)
                    {
                        foreach (var child in userRight.Childs)
                        {
                            if (GetAccess(child) != false)
                            {
                                SetAccess(child, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads own access from the hidden column, and returns null for a right that has no node.
        /// </summary>
        private bool? GetAccess(UserRightInfo userRight)
        {
            var node = TreeListControl.ObjectNodes[userRight];
            if (node is object)
            {
                return (bool?)node.GetValue(colAccess);
            }
            return null;
        }

        /// <summary>
        /// Recomputes the checkboxes and the result text from the hidden columns. The node's Tag
        /// must be a UserRightInfo, or the cast throws.
        /// </summary>
        private void SetValues(TreeListNode node)
        {
            var userRight = ((UserRightInfo)node.Tag).Code;
            var access = (bool?)node.GetValue(colAccess);
            var parentAccess = (bool?)node.GetValue(colParentAccess);
            var objectAccess = (bool?)node.GetValue(colObjectAccess);

            node.SetValue(colAllow, (bool?)node.GetValue(colAccess) == true);
            node.SetValue(colDeny, (bool?)node.GetValue(colAccess) == false);
            node.SetValue(colResult, GetResultAccessText(userRight, access, parentAccess, objectAccess));
        }

        /// <summary>
        /// Applies the rules in priority order: own deny, group deny, object-access deny, own
        /// allow, then group allow. If none applies it returns null, which leaves the cell blank.
        /// Example: own null, group true and object false gives "Запрещено доступом к объектам".
        /// Own true with object false gives the same result, because a deny ranks above an allow.
        /// </summary>
        private string GetResultAccessText(UserRightEnum userRight, bool? access, bool? parentAccess, bool? objectAccess)
        {
            if (access == false)
            {
                return "Запрещено";
            }
            else
            {
                if (parentAccess == false)
                {
                    return "Запрещено группой";
                }
                else
                {
                    if (objectAccess == false)
                    {
                        return "Запрещено доступом к объектам";
                    }
                    else
                    {
                        if (access == true)
                        {
                            return "Разрешено";
                        }
                        else
                        {
                            if (parentAccess == true)
                            {
                                return "Разрешено группой";
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A deny on either side wins, then an allow on either side. When both are unset the result
        /// is false.
        /// </summary>
        private bool GetResultAccess(bool? access, bool? inheritedAccess)
        {
            if (access == false || inheritedAccess == false)
            {
                return false;
            }
            if (access == true || inheritedAccess == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the same Rights dictionary in place from the own-access column. Rights with no
        /// value are dropped, so clearing both checkboxes removes the entry.
        /// </summary>
        public void SaveData()
        {
            Rights.Clear();
            if (TreeListControl.ObjectNodes.GetObjectsByType<UserRightInfo>() is object)
            {
                foreach (KeyValuePair<UserRightInfo, TreeListNode> item in TreeListControl.ObjectNodes.GetObjectsByType<UserRightInfo>())
                {
                    var access = (bool?)item.Value.GetValue(colAccess);
                    if (access.HasValue)
                    {
                        Rights[item.Key.Code] = access.Value;
                    }
                }
            }
        }

        #endregion


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the print helper, and only when called
            // with disposing set.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.vspPrintHelper1 = new ObvaTo.Forms.VspPrintHelper(this.components);
            this.SuspendLayout();
            // 
            // vspPrintHelper1
            // 
            this.vspPrintHelper1.AutoFitToPagesWidth = 1;
            this.vspPrintHelper1.Bottom = 9.91D;
            this.vspPrintHelper1.Enabled = true;
            this.vspPrintHelper1.ExportFileName = "Document";
            this.vspPrintHelper1.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.vspPrintHelper1.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.vspPrintHelper1.Landscape = true;
            this.vspPrintHelper1.Left = 20.07D;
            this.vspPrintHelper1.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.vspPrintHelper1.ReportFooter = null;
            this.vspPrintHelper1.ReportHeader = null;
            this.vspPrintHelper1.Right = 9.91D;
            this.vspPrintHelper1.ScaleFactor = 100F;
            this.vspPrintHelper1.Top = 9.91D;
            // 
            // VspTreeUserRights
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspTreeUserRights";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
