/*
 * Handles keyboard input and keeps the undo/redo history for a scrollable scheme control whose
 * items live in ItemsSchema. The KeyDown handler stores the modifier keys in fields, then
 * dispatches on the key code. In edit mode it nudges, deletes, cuts, copies or pastes the selected
 * items; other keys call into the hosting editor or viewer form. Before each nudge the selected
 * items are serialized into UndoRedoUzelSchemaEditorList, and FUndoRedoCount marks a position in
 * that list. Undo and Redo move that position, remove the items whose IDs appear in the stored XML
 * and may rebuild them from it. FUndoRun and FRedoRun stop new records from being made during a
 * replay, and UndoRedoCountChanged reports each position change.
 */
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using ObvaTo.Data.SpDef;


namespace ObvaTo.Forms
{
    public partial class VspSymbolScheme: XtraScrollableControl
    {
        #region Методы
        /// <summary>
        /// e.Handled is set to true before anything else. It is put back to false only in view
        /// mode, for the arrow keys and for Ctrl+C and Ctrl+Insert, so only those keys are left for
        /// other handlers. Ctrl takes priority over Shift in every branch that reads both.
        /// </summary>
        public void VspSymbolScheme_KeyDown(object sender, KeyEventArgs e)
        {
            // This same (-1,-1) point is passed to both paste calls below, each made after
            // MouseStartPoint is cleared. Undo and Redo pass the same point to
            // GetItemsFromXmlString.
            Point point = new Point(-1, -1);
            SchemaItem[] itemsSchema;

            e.Handled = true;
            // A key from a schema item or from this control is dropped while FSkipKey is set. The
            // handler sets the flag itself just before dispatching, and this file never clears it.
            if (sender is SchemaItem || sender is VspSymbolScheme)
            {
                if (FSkipKey)
                {
                    return;
                }
            }
            if (e == null)
            {
                return;
            }

            // The modifier state is copied into fields rather than read from e later, because
            // KeyUp refreshes the same fields and CutToClipboard clears Shift and Control.
            KeyDownShift = e.Shift;
            KeyDownControl = e.Control;
            KeyDownAlt = e.Alt;
            FSkipKey = true;

            switch (e.KeyCode)
            {
                //Alt+BackSpace Undo
                case Keys.Back:
                    // Alt+Backspace is a second undo shortcut. Like Ctrl+Z, it only works when the
                    // host is the editor and its undo button is enabled, so the button's state
                    // decides whether keyboard undo is possible.
                    if (KeyDownAlt)
                    {
                        if ((ParentFormWnd is VspFormSymbolSchemeEditor)  && ((VspFormSymbolSchemeEditor)ParentFormWnd).ButUndo1.Enabled)
                        {
                            Undo();
                        }
                    }
                    break;

                //Delete
                case Keys.Delete:
                    // Delete works in two passes and records no undo entry here. First it removes
                    // selected spreadsheets, tables, dispatcher graph tables, graphs and groups,
                    // matched by exact type. Then it queries the selection again and removes
                    // whatever is still selected.
                    if (FEditMode)
                    {
                        // The removals are wrapped in SuspendLayout/ResumeLayout(false), followed
                        // by a single PerformLayout, so the control is laid out once and not after
                        // each removal.
                        this.SuspendLayout();
                        {
                            //SchemaItemGrph
                            itemsSchema = ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemSpreadsheet) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemDispatcherGraphTbl) || it.GetType() == typeof(SchemaItemGrph) || it.GetType() == typeof(SchemaItemGroup)) && it.Selected ).ToArray();
                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                Remove(itemsSchema[i], true);
                            }

                            //Selected
                            itemsSchema = ItemsSchema.Where(it => it.Selected).ToArray();
                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                Remove(itemsSchema[i], true);
                            }
                        }
                        this.ResumeLayout(false);
                        this.PerformLayout();
                    }
                    break;


                // The Left step is 10 with Ctrl, 5 with Shift and 1 otherwise, multiplied by
                // FGridSize when FUseGrid is on. For example, with the grid on and FGridSize 8,
                // Shift+Left lowers Left by 40. With the grid off, Ctrl+Left lowers it by 10.
                case Keys.Left:
                    if (FEditMode)
                    {
                        this.SuspendLayout();
                        {
                            // ItemStartPoint holds the pre-move position of the item being
                            // shifted, only for as long as the loop runs, and it is reset to null
                            // afterwards. With nothing selected it stays at (0,0) until it is
                            // cleared.
                            ItemStartPoint = new Point(0, 0);
                            itemsSchema = ItemsSchema.Where(it => it.Selected).ToArray();

                            // The snapshot is taken before any coordinate changes, so the record
                            // holds the old positions. The code 0 satisfies both Undo's test (<=
                            // 0) and Redo's test (>= 0), so both of them rebuild the items from
                            // this snapshot.
                            AddUndoRedoUzelSchemaEditorList(0, itemsSchema);

                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                // The start point is overwritten for every item, so at any moment
                                // it describes only the item currently being moved.
                                ItemStartPoint = new Point(itemsSchema[i].Left, itemsSchema[i].Top);
                                if (KeyDownControl)
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Left -= 10 * FGridSize;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Left -= 10;
                                    }
                                }
                                else if (KeyDownShift)
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Left -= 5 * FGridSize;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Left -= 5;
                                    }
                                }
                                else
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Left -= FGridSize; 
                                    }
                                    else
                                    {
                                        itemsSchema[i].Left -= 1; 
                                    }
                                }
                            }
                            ItemStartPoint = null;


                            // After the move, selected items whose direct parent is exactly a
                            // table or a dispatcher graph table are shifted up in that parent:
                            // Left calls MoveUp and Right calls MoveDown. The Up and Down keys do
                            // the same only for items inside a graph.
                            itemsSchema = ItemsSchema.Where(it => it.Selected && it.Parent != null && (it.Parent.GetType() == typeof(SchemaItemTbl) || it.Parent.GetType() == typeof(SchemaItemDispatcherGraphTbl))).ToArray();
                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                itemsSchema[i].MoveUp();
                            }

                        }
                        this.ResumeLayout(false);
                        this.PerformLayout();
                    }
                    else
                    {
                        // In view mode the arrow key is not consumed, so it remains available to
                        // other handlers.
                        e.Handled = false;
                    }
                    break;
                // Right mirrors Left, with positive steps and MoveDown for items inside tables.
                case Keys.Right:
                    if (FEditMode)
                    {
                        this.SuspendLayout();
                        {
                            ItemStartPoint = new Point(0, 0);
                            itemsSchema = ItemsSchema.Where(it => it.Selected).ToArray();

                            AddUndoRedoUzelSchemaEditorList(0, itemsSchema);

                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                ItemStartPoint = new Point(itemsSchema[i].Left, itemsSchema[i].Top);
                                if (KeyDownControl)
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Left += 10 * FGridSize;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Left += 10;
                                    }
                                }
                                else if (KeyDownShift)
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Left += 5 * FGridSize;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Left += 5;
                                    }
                                }
                                else
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Left += FGridSize;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Left += 1;
                                    }
                                }
                            }
                            ItemStartPoint = null;

                            itemsSchema = ItemsSchema.Where(it => it.Selected && it.Parent != null && (it.Parent.GetType() == typeof(SchemaItemTbl) || it.Parent.GetType() == typeof(SchemaItemDispatcherGraphTbl))).ToArray();
                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                itemsSchema[i].MoveDown();
                            }

                        }
                        this.ResumeLayout(false);
                        this.PerformLayout();
                    }
                    else
                    {
                        e.Handled = false;
                    }
                    break;
                // Up lowers Top by the same steps. For example, with the grid off, Ctrl+Up moves
                // an item from Top 100 to Top 90. With the grid on and FGridSize 5, plain Up moves
                // it from 100 to 95.
                case Keys.Up:
                    if (FEditMode)
                    {
                        this.SuspendLayout();
                        {
                            ItemStartPoint = new Point(0, 0);
                            itemsSchema = ItemsSchema.Where(it => it.Selected).ToArray();

                            AddUndoRedoUzelSchemaEditorList(0, itemsSchema);

                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                ItemStartPoint = new Point(itemsSchema[i].Left, itemsSchema[i].Top);
                                if (KeyDownControl)
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Top -= FGridSize * 10;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Top -= 10;
                                    }
                                }
                                else if (KeyDownShift)
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Top -= FGridSize * 5;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Top -= 5;
                                    }
                                }
                                else
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Top -= FGridSize;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Top -= 1;
                                    }
                                }
                            }
                            ItemStartPoint = null;

                            // Vertical keys reorder only items whose parent is exactly a graph.
                            // Table children are reordered only by Left and Right.
                            itemsSchema = ItemsSchema.Where(it => it.Selected && it.Parent != null && it.Parent.GetType() == typeof(SchemaItemGrph)).ToArray();
                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                itemsSchema[i].MoveUp();
                            }

                        }
                        this.ResumeLayout(false);
                        this.PerformLayout();
                    }
                    else
                    {
                        e.Handled = false;
                    }
                    break;
                // Down mirrors Up, with positive steps and MoveDown for items inside graphs.
                case Keys.Down:
                    if (FEditMode)
                    {
                        this.SuspendLayout();
                        {
                            ItemStartPoint = new Point(0, 0);
                            itemsSchema = ItemsSchema.Where(it => it.Selected).ToArray();

                            AddUndoRedoUzelSchemaEditorList(0, itemsSchema);

                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                ItemStartPoint = new Point(itemsSchema[i].Left, itemsSchema[i].Top);
                                if (KeyDownControl)
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Top += FGridSize * 10;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Top += 10;
                                    }
                                }
                                else if (KeyDownShift)
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Top += FGridSize * 5;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Top += 5;
                                    }
                                }
                                else
                                {
                                    if (FUseGrid)
                                    {
                                        itemsSchema[i].Top += FGridSize;
                                    }
                                    else
                                    {
                                        itemsSchema[i].Top += 1;
                                    }
                                }
                            }
                            ItemStartPoint = null;

                            itemsSchema = ItemsSchema.Where(it => it.Selected && it.Parent != null && it.Parent.GetType() == typeof(SchemaItemGrph)).ToArray();
                            for (int i = 0; i < itemsSchema.Length; i++)
                            {
                                itemsSchema[i].MoveDown();
                            }

                        }
                        this.ResumeLayout(false);
                        this.PerformLayout();
                    }
                    else
                    {
                        e.Handled = false;
                    }
                    break;


                //Escape
                case Keys.Escape:
                    // Escape closes the graph and table item viewers directly. A scheme viewer is
                    // closed only when it is not an MDI child, so a viewer docked in the main
                    // window stays open.
                    if (ParentFormWnd is ItemViewerGrph)
                    {
                        (ParentFormWnd as ItemViewerGrph).Close();
                    }
                    else if (ParentFormWnd is ItemViewerTbl)
                    {
                        (ParentFormWnd as ItemViewerTbl).Close();
                    }
                    else if (ParentFormWnd is VspFormSymbolSchemeViewer)
                    {
                        if (!((VspFormSymbolSchemeViewer)ParentFormWnd).IsMdiChild)
                        {
                            (ParentFormWnd as VspFormSymbolSchemeViewer).Close();
                        }
                    }

                    break;
                //==============================================
                //Ctrl+A select all
                case Keys.A:
                    // The editor's DisableUpdateItems flag is raised before selecting. The
                    // editor's structure tree, property panel and menus are then refreshed once,
                    // after every item has been selected.
                    if (KeyDownControl)
                    {
                        if (ParentFormWnd is VspFormSymbolSchemeEditor)
                        {
                            ((VspFormSymbolSchemeEditor)ParentFormWnd).DisableUpdateItems = true;
                        }

                        if (ParentFormWnd is VspFormSymbolSchemeEditor)
                        {
                            // In the editor every item can be selected. Any other host selects
                            // only the listed value, table, group and graph types, and since the
                            // type match is exact, subclasses of these types are not selected.
                            itemsSchema = ItemsSchema.ToArray();
                        }
                        else
                        {
                            itemsSchema = ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemLabelValue) || it.GetType() == typeof(SchemaItemTemperatureLabelValue) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemButValue) || it.GetType() == typeof(SchemaItemPictValue) || it.GetType() == typeof(SchemaItemGroup) || it.GetType() == typeof(SchemaItemGrph) || it.GetType() == typeof(SchemaItemGrphObjValue)) ).ToArray();
                        }

                        for (int i = 0; i < itemsSchema.Length; i++)
                        {
                            itemsSchema[i].Selected = true;
                        }
                        ItemStartPoint = null;

                        if (ParentFormWnd is VspFormSymbolSchemeEditor)
                        {
                            ((VspFormSymbolSchemeEditor)ParentFormWnd).UpdateItemsStructNode();
                            ((VspFormSymbolSchemeEditor)ParentFormWnd).ShowPropertisByItem(false);
                            ((VspFormSymbolSchemeEditor)ParentFormWnd).MenuEnableDisable();
                        }
                    }
                    break;

                //Ctrl+C copy
                case Keys.C:
                    // In edit mode Ctrl+C copies. In view mode Ctrl+C is left unhandled, so other
                    // handlers can process it.
                    if (FEditMode)
                    {
                        if (KeyDownControl)
                        {
                            CopyToClipboard(null);
                        }
                    }
                    else
                    {
                        if (KeyDownControl)
                        {
                            e.Handled = false;
                        }
                    }
                    break;

                //Ctrl+X cut
                case Keys.X:
                    // Cut needs both edit mode and Ctrl. Outside edit mode, X stays marked as
                    // handled and does nothing.
                    if (FEditMode && KeyDownControl)
                    {
                        CutToClipboard(null);
                    }
                    break;

                //Ctrl+Y redo
                case Keys.Y:
                    if (KeyDownControl)
                    {
                        // Redo is gated on the editor's redo button, the same way undo is gated on
                        // the undo button.
                        if (ParentFormWnd is VspFormSymbolSchemeEditor && ((VspFormSymbolSchemeEditor)ParentFormWnd).ButRedo1.Enabled)
                        {
                            Redo();
                        }
                    }
                    break;

                //Ctrl+Z undo
                case Keys.Z:
                    if (KeyDownControl)
                    {
                        if (ParentFormWnd is VspFormSymbolSchemeEditor && ((VspFormSymbolSchemeEditor)ParentFormWnd).ButUndo1.Enabled)
                        {
                            Undo();
                        }
                    }
                    break;


                //Insert 
                case Keys.Insert:
                    // Ctrl and Shift are checked independently, so Ctrl+Shift+Insert first copies
                    // and then pastes.
                    if (FEditMode)
                    {
                        if (KeyDownControl)
                        {
                            CopyToClipboard(null);
                        }
                        if (KeyDownShift)
                        {
                            MouseStartPoint = null;
                            PasteFromClipboard(null, point);
                        }
                    }
                    else
                    {
                        if (KeyDownControl)
                        {
                            e.Handled = false;
                        }
                    }
                    break;

                //Ctrl+V paste
                case Keys.V:
                    // Ctrl+V depends only on the host being the editor, not on FEditMode, whereas
                    // Shift+Insert pastes only in edit mode.
                    if (KeyDownControl)
                    {
                        if (ParentFormWnd is VspFormSymbolSchemeEditor)
                        {
                            MouseStartPoint = null;
                            PasteFromClipboard(null, point);
                        }
                    }
                    break;

                //Ctrl+S Save
                case Keys.S:
                    // Ctrl+S, Ctrl+N and Ctrl+O only forward to editor methods. With any other
                    // host these keys are consumed without effect.
                    if (ParentFormWnd is VspFormSymbolSchemeEditor)
                    {
                        if (KeyDownControl)
                        {
                            ((VspFormSymbolSchemeEditor)ParentFormWnd).SaveSymbolScheme(false);
                        }
                    }
                    break;


                //Ctrl+N New    
                case Keys.N:
                    if (ParentFormWnd is VspFormSymbolSchemeEditor)
                    {
                        if (KeyDownControl)
                        {
                            ((VspFormSymbolSchemeEditor)ParentFormWnd).NewSymbolScheme();
                        }
                    }
                    break;

                //Ctrl+O Open
                case Keys.O:
                    if (ParentFormWnd is VspFormSymbolSchemeEditor)
                    {
                        if (KeyDownControl)
                        {
                            ((VspFormSymbolSchemeEditor)ParentFormWnd).OpenShablon();
                        }
                    }
                    break;

                //F5 Start
                case Keys.F5:
                    // F5 and F4 ignore the modifier keys and act only when the host is the editor.
                    if (ParentFormWnd is VspFormSymbolSchemeEditor)
                    {
                        ((VspFormSymbolSchemeEditor)ParentFormWnd).RunScheme();
                    }
                    break;

                //F4 Settring Canal
                case Keys.F4:
                    if (ParentFormWnd is VspFormSymbolSchemeEditor)
                    {
                        ((VspFormSymbolSchemeEditor)ParentFormWnd).SelectSettingTab();
                    }
                    break;

                // F11 swaps viewers. An MDI child calls openNewSymbolScheme(true). A standalone
                // viewer opens a new viewer for the scheme and equipment selected in its combo box
                // and passes itself as oldForm. In both cases the current viewer is then closed,
                // even when no scheme was found to open.
                case Keys.F11:
                    if (ParentFormWnd is VspFormSymbolSchemeViewer)
                    {
                        if (((VspFormSymbolSchemeViewer)ParentFormWnd).IsMdiChild)
                        {
                            ((VspFormSymbolSchemeViewer)ParentFormWnd).openNewSymbolScheme(true);
                        }
                        else
                        {
                            var oldForm = (VspFormSymbolSchemeViewer)ParentFormWnd;
                            var param = new DataForOpenVspSymbolSchemeViewer();
                            var object1 = (ObjectEquipSymbolScheme)oldForm.ComboBoxSchemes1.EditValue;
                            var itm = object1.SymbolScheme;

                            // If the selected entry has no SymbolScheme, param.item stays unset,
                            // no new viewer is opened, and only the Close below runs.
                            if (itm != null)
                            {
                                param.item = itm;
                            }
                            if (param.item != null)
                            {
                                param.itemsEquip = new ObvaTo.Data.SpDef.DbEquip[] { object1.Equip };
                                param.oldForm = oldForm;
                                SymbolSchemeHelper.OpenVspSymbolSchemeViewer(oldForm.Session, param, VspFormManager.MainForm);
                            }
                        }

                        ((VspFormSymbolSchemeViewer)ParentFormWnd).Close();
                    }
                    break;
            }

        }
        /// <summary>
        /// KeyUp reloads the modifier fields from the event, so after a key is released they
        /// reflect the modifiers that are still held down.
        /// </summary>
        public void VspSymbolScheme_KeyUp(object sender, KeyEventArgs e)
        {
            KeyDownShift = e.Shift;
            KeyDownControl = e.Control;
            KeyDownAlt = e.Alt;
            e.Handled = true;
        }

        /// <summary>
        /// A key pressed on a child is raised again as this control's own KeyDown event, with the
        /// same arguments, so Handled set by the receiving handlers is visible to the child's
        /// caller.
        /// </summary>
        public void OnKeyDownChild(object sender, KeyEventArgs e)
        {
#pragma warning disable CA2224
            this.OnKeyDown(e);
#pragma warning restore CA2224
        }

        /// <summary>
        /// Key releases on a child are raised again as this control's KeyUp event.
        /// </summary>
        public void OnKeyUpChild(object sender, KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }

        /// <summary>
        /// A child's Move is raised again as this control's Move event, using the child's
        /// EventArgs.
        /// </summary>
        public void OnMoveChild(object? sender, EventArgs e)
        {
#pragma warning disable CA2224
            this.OnMove(e);
#pragma warning restore CA2224
        }

        /// <summary>
        /// FUndoRedoCount points one past the last applied record, so Undo decrements first and
        /// then replays the record at the new index. For example, with 3 records and a count of 3,
        /// Undo moves to 2 and replays record 2. If the count falls below 0 it is set back to 0,
        /// and nothing else happens.
        /// </summary>
        public void Undo()
        {
            int id = 0;
            try
            {
                // While FUndoRun is set, AddUndoRedoUzelSchemaEditorList records nothing, so
                // removing and rebuilding items during the replay does not add to the history.
                FUndoRun = true;
                FUndoRedoCount--;

                if (FUndoRedoCount < 0)
                {
                    FUndoRedoCount = 0;
                    return;
                }
                // If the index is past the last record, it is clamped to the last record and the
                // method returns without replaying. The finally block still reports the new
                // position.
                if (FUndoRedoCount > UndoRedoUzelSchemaEditorList.Count-1)
                {
                    FUndoRedoCount = UndoRedoUzelSchemaEditorList.Count - 1;
                    return;
                }


                this.SuspendLayout();
                {
                    SchemaItem[] itemsSchema;
                    // The replay first removes the items named by the record. For each item ID in
                    // the stored XML, it removes the selected tables, dispatcher graph tables,
                    // graphs and groups, then every item carrying that ID, using false as the
                    // second argument.
                    int count = GetCountItemFromXmlString(UndoRedoUzelSchemaEditorList[FUndoRedoCount].strItem);

                    for (int j = 0; j < count; j++)
                    {
                        id = GetIdItemFromXmlString(UndoRedoUzelSchemaEditorList[FUndoRedoCount].strItem, j);


                        //SchemaItemGrph
                        itemsSchema = ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemDispatcherGraphTbl) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph) || it.GetType() == typeof(SchemaItemGroup)) && it.Selected).ToArray();
                        for (int i = 0; i < itemsSchema.Length; i++)
                        {
                            Remove(itemsSchema[i], true);
                        }

                        //Selected
                        itemsSchema = ItemsSchema.Where(it => it.IDItem == id).ToArray();
                        for (int i = 0; i < itemsSchema.Length; i++)
                        {
                            Remove(itemsSchema[i], false);
                        }
                    }
                }

                // Only records with code 0 or below are rebuilt on undo. A positive record is
                // therefore only removed by Undo. A record with code 0 is replaced by its stored
                // snapshot, so its stored positions come back.
                if (UndoRedoUzelSchemaEditorList[FUndoRedoCount].addEditRemove <= 0)
                {
                    GetItemsFromXmlString(UndoRedoUzelSchemaEditorList[FUndoRedoCount].strItem, null, new Point(-1, -1));
                }

                this.ResumeLayout(false);
                this.PerformLayout();
            }
            finally
            {
                // The finally block runs on every path, including the early returns. It reports
                // the position and the last valid index, then lowers FUndoRun.
                if (UndoRedoCountChanged != null)
                {
                    UndoRedoCountChanged(this, new UndoRedoCountChangedEventArgs(FUndoRedoCount, UndoRedoUzelSchemaEditorList.Count - 1));
                }
                FUndoRun = false;
            }
        }
        /// <summary>
        /// Redo replays the record at the current index and only then increments it. Right after a
        /// new record, the index equals Count, so Redo just clamps it to Count-1 and returns. A
        /// second Redo then replays that last record.
        /// </summary>
        public void Redo()
        {
            int id = 0;

            try
            {
                FRedoRun = true;

                if (FUndoRedoCount < 0)
                {
                    FUndoRedoCount = 0;
                    return;
                }
                if (FUndoRedoCount > UndoRedoUzelSchemaEditorList.Count - 1)
                {
                    FUndoRedoCount = UndoRedoUzelSchemaEditorList.Count - 1;
                    return;
                }

                this.SuspendLayout();
                {
                    SchemaItem[] itemsSchema;
                    int count = GetCountItemFromXmlString(UndoRedoUzelSchemaEditorList[FUndoRedoCount].strItem);

                    for (int j = 0; j < count; j++)
                    {
                        id = GetIdItemFromXmlString(UndoRedoUzelSchemaEditorList[FUndoRedoCount].strItem, j);


                        //SchemaItemGrph
                        itemsSchema = ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemDispatcherGraphTbl) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph) || it.GetType() == typeof(SchemaItemGroup)) && it.Selected).ToArray();
                        for (int i = 0; i < itemsSchema.Length; i++)
                        {
                            Remove(itemsSchema[i], true);
                        }

                        //Selected
                        itemsSchema = ItemsSchema.Where(it => it.IDItem == id).ToArray();
                        for (int i = 0; i < itemsSchema.Length; i++)
                        {
                            Remove(itemsSchema[i], false);
                        }
                    }
                }

                // Records with code 0 or above are rebuilt from their XML. A negative record is
                // therefore only removed by Redo, which mirrors how Undo treats positive records.
                if (UndoRedoUzelSchemaEditorList[FUndoRedoCount].addEditRemove >= 0)
                {
                    GetItemsFromXmlString(UndoRedoUzelSchemaEditorList[FUndoRedoCount].strItem, null, new Point(-1, -1));
                }

                this.ResumeLayout(false);
                this.PerformLayout();

                // The increment is reached only after a successful replay. After an early return,
                // the position is left at its clamped value.
                FUndoRedoCount++;
            }
            finally
            {
                if (UndoRedoCountChanged != null)
                {
                    UndoRedoCountChanged(this, new UndoRedoCountChangedEventArgs(FUndoRedoCount, UndoRedoUzelSchemaEditorList.Count - 1));
                }
                FRedoRun = false;
            }
        }

        /// <summary>
        /// Appends a snapshot of the given items together with an add/edit/remove code: positive,
        /// zero or negative, as Undo and Redo read it. Nothing is recorded while Loading, before
        /// UndoRedoStart, or during an Undo or Redo replay.
        /// </summary>
        public void AddUndoRedoUzelSchemaEditorList(int addEditRemove, SchemaItem[] items)
        {
            FUndoRedoUzelSchemaEditor ie = default;
            try
            {
                if (Loading)
                {
                    return;
                }

                FUndoRedoAddList = true;

                if (UndoRedoStart && !FUndoRun && !FRedoRun)
                {
                    // Records after the current position are dropped before a new one is added.
                    // For example, with 5 records and the position at 3 after two undos, records 4
                    // and 3 are removed, leaving 3. When the position is 0, or equals Count-1,
                    // nothing is truncated.
                    if (UndoRedoUzelSchemaEditorList.Count - 1 > FUndoRedoCount && FUndoRedoCount > 0)
                    {
                        for (int i = UndoRedoUzelSchemaEditorList.Count - 1; i >= FUndoRedoCount; i--)
                        {
                            UndoRedoUzelSchemaEditorList.RemoveAt(i);
                        }
                    }

                    ie.strItem = SaveItemsToXmlString(items);
                    // If serialization returns null, nothing is recorded and UndoRedoCountChanged
                    // is not raised.
                    if (ie.strItem == null)
                    {
                        return;
                    }
                    ie.addEditRemove = addEditRemove;

                    // A duplicate is skipped only when the position is inside the list and above
                    // 0, and the new XML matches the record at that position. For example, with 3
                    // records and the position at 2, a snapshot equal to record 2 is not added,
                    // and the position becomes 3.
                    if (UndoRedoUzelSchemaEditorList.Count > 0 && FUndoRedoCount > 0 && FUndoRedoCount < UndoRedoUzelSchemaEditorList.Count)
                    {
                        if (ie.strItem != UndoRedoUzelSchemaEditorList[FUndoRedoCount].strItem)
                        {
                            UndoRedoUzelSchemaEditorList.Add(ie);
                        }
                    }
                    else
                    {
                        UndoRedoUzelSchemaEditorList.Add(ie);
                    }

                    // The position is set to Count, one past the last record, which is what Undo's
                    // pre-decrement expects. This happens even when the duplicate check added
                    // nothing.
                    FUndoRedoCount = UndoRedoUzelSchemaEditorList.Count;

                    if (UndoRedoCountChanged != null)
                    {
                        UndoRedoCountChanged(this, new UndoRedoCountChangedEventArgs(FUndoRedoCount, UndoRedoUzelSchemaEditorList.Count - 1));
                    }
                }

                FUndoRedoAddList = false;
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
                FUndoRedoAddList = false;
            }
        }

        /// <summary>
        /// The cut source is the current selection, or the given item when nothing is selected. The
        /// item argument is ignored whenever anything is selected. The serialized XML is kept in
        /// FClipboardXmlString and placed on the system clipboard, and no undo record is made here.
        /// </summary>
        public void CutToClipboard(SchemaItem? item)
        {
            SchemaItem[] itemsSchema;
            // Shift and Control are marked released, whichever way the cut was triggered, until
            // the next key event refreshes them.
            KeyDownShift = false;
            KeyDownControl = false;
            this.SuspendLayout();
            {
                itemsSchema = ItemsSchema.Where(it => it.Selected).ToArray();
                // The clipboard is cleared before checking for a source, so a cut with nothing
                // selected and a null item still leaves the clipboard empty.
                System.Windows.Forms.Clipboard.Clear();
                if (itemsSchema.Length != 0)
                {
                    // All the selected items are serialized before any of them is removed, so the
                    // XML holds the full selection. The same two-pass removal as Delete follows.
                    FClipboardXmlString = SaveItemsToXmlString(itemsSchema);

                    //SchemaItemGrph
                    itemsSchema = ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemDispatcherGraphTbl) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph) || it.GetType() == typeof(SchemaItemGroup)) && it.Selected).ToArray();
                    for (int i = 0; i < itemsSchema.Length; i++)
                    {
                        Remove(itemsSchema[i], true);
                    }

                    //Selected
                    itemsSchema = ItemsSchema.Where(it => it.Selected).ToArray();
                    for (int i = 0; i < itemsSchema.Length; i++)
                    {
                        Remove(itemsSchema[i], true);
                    }
                }
                else if (item != null)
                {
                    FClipboardXmlString = SaveItemToXmlString(null, item);

                    Remove(item, true);
                }
                else
                {
                    // With nothing to cut, layout resumes without PerformLayout and the method
                    // returns early, so FClipboardXmlString is left unchanged.
                    this.ResumeLayout(false);
                    return;
                }
            }

            // The string from this cut, whether from the selection or from the single item,
            // replaces the cleared clipboard contents.
            System.Windows.Forms.Clipboard.SetDataObject(FClipboardXmlString);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Методы
    }
}
