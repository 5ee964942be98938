/*
 * Mouse and key handling for the symbol scheme control and the schema items placed on it. When no
 * drag is set up (ItemStartPoint null or FEditMode false), moving over an item shows a tooltip
 * built from its label fields. Once ItemStartPoint is set in edit mode, moving drags all selected
 * items, or with Alt starts a drag-and-drop of them. Item location and size changes are re-raised
 * as SelectedItemMoved in edit mode. ProcessCmdKey routes key messages to OnKeyDown/OnKeyUp, which
 * the F5 handling relies on. The handlers read shared state (ItemStartPoint, FEditMode, the
 * KeyDown flags) and keep FMousePos, FItemMove and FSkipMove between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    partial class VspSymbolScheme
    {
        /// <summary>
        /// Handles MouseMove of a schema item, so e.Location is in the coordinates of the item
        /// under the cursor, not of this control.
        /// </summary>
        internal void Item_MouseMove(object sender, MouseEventArgs e)
        {
            // A null sender passes the cast and is handled below; a sender that is not a
            // SchemaItem throws InvalidCastException here.
            var schemaItem = (SchemaItem)sender;

            if (schemaItem == null)
            {
                ToolTip.Hide(this);
                return;
            }

            // Tooltip path: taken whenever no drag can be in progress, and it also clears
            // FItemMove.
            if (this.ItemStartPoint == null || this.FEditMode == false)
            {
                FItemMove = false;
                // The cursor position is converted to this control's client coordinates, so the
                // tooltip offset below does not depend on which item raised the event.
                Point pt = new Point(this.PointToClient(System.Windows.Forms.Cursor.Position).X,
                                     this.PointToClient(System.Windows.Forms.Cursor.Position).Y);

                if (this.ItemStartPoint == null || this.FEditMode == false)
                {
                    // The tooltip is shown again only when the cursor really moved, so repeated
                    // MouseMove events at the same spot do not re-show it.
                    if (FMousePos != pt)
                    {
                        // The item sits inside another schema item, so the parent's Left/Top is
                        // subtracted: with pt (100,80) and the parent at (60,50) the tooltip shows
                        // at (45,35) inside the parent.
                        if (schemaItem.Parent is SchemaItem)
                        {
                            // Text priority: AsoiText (with FullEquipName in front when present)
                            // if the system-schema tooltip is enabled, then FullEquipName plus the
                            // item's ToolTip, then the bare ToolTip only on the editor form.
                            if (this.UseToolTipSystemSchema &&
                                !StringHelper.IsNullOrWhiteSpace(((SchemaItemLabel)schemaItem).AsoiText))
                            {
                                if (!StringHelper.IsNullOrWhiteSpace(((SchemaItemLabel)schemaItem).FullEquipName))
                                {
                                    this.ToolTip.Show(((SchemaItemLabel)schemaItem).FullEquipName + ". " + ((SchemaItemLabel)schemaItem).AsoiText,
                                        schemaItem.Parent,
                                        new Point(pt.X - schemaItem.Parent.Left + 5, pt.Y - schemaItem.Parent.Top + 5));
                                }
                                else
                                {
                                    this.ToolTip.Show(((SchemaItemLabel)schemaItem).AsoiText,
                                        schemaItem.Parent,
                                        new Point(pt.X - schemaItem.Parent.Left + 5, pt.Y - schemaItem.Parent.Top + 5));
                                }
                            }
                            else if (!StringHelper.IsNullOrWhiteSpace(((SchemaItemLabel)schemaItem).FullEquipName))
                            {
                                this.ToolTip.Show(((SchemaItemLabel)schemaItem).FullEquipName + ". " + schemaItem.ToolTip,
                                    schemaItem.Parent,
                                    new Point(pt.X - schemaItem.Parent.Left + 5, pt.Y - schemaItem.Parent.Top + 5));

                            }
                            else if (((SchemaItemLabel)schemaItem).ParentForm is VspFormSymbolSchemeEditor)
                            {
                                this.ToolTip.Show(schemaItem.ToolTip,
                                    schemaItem.Parent,
                                    new Point(pt.X - schemaItem.Parent.Left + 5, pt.Y - schemaItem.Parent.Top + 5));
                            }
                        }
                        else if (schemaItem.Parent != null)
                        {
                            // Here the parent is not a schema item, and pt is passed to Show
                            // unchanged apart from the 5-pixel shift.
                            if (this.UseToolTipSystemSchema &&
                                !StringHelper.IsNullOrWhiteSpace(((SchemaItemLabel)schemaItem).AsoiText))
                            {
                                if (!StringHelper.IsNullOrWhiteSpace(((SchemaItemLabel)schemaItem).FullEquipName))
                                {
                                    this.ToolTip.Show(((SchemaItemLabel)schemaItem).FullEquipName + ". " + ((SchemaItemLabel)schemaItem).AsoiText,
                                        schemaItem.Parent,
                                        new Point(pt.X + 5, pt.Y + 5));
                                }
                                else if (((SchemaItemLabel)schemaItem).ParentForm is VspFormSymbolSchemeEditor)
                                {
                                    // Unlike the nested case above, AsoiText alone is shown only
                                    // when the label belongs to the editor form.
                                    this.ToolTip.Show(((SchemaItemLabel)schemaItem).AsoiText,
                                        schemaItem.Parent,
                                        new Point(pt.X + 5, pt.Y + 5));
                                }
                            }
                            else if (!StringHelper.IsNullOrWhiteSpace(((SchemaItemLabel)schemaItem).FullEquipName))
                            {
                                this.ToolTip.Show(((SchemaItemLabel)schemaItem).FullEquipName + ". " + schemaItem.ToolTip,
                                    schemaItem.Parent,
                                    new Point(pt.X + 5, pt.Y + 5));

                            }
                            else if (((SchemaItemLabel)schemaItem).ParentForm is VspFormSymbolSchemeEditor)
                            {
                                this.ToolTip.Show(schemaItem.ToolTip,
                                    schemaItem.Parent,
                                    new Point(pt.X + 5, pt.Y + 5));

                            }
                        }

                        // The position is stored even when no branch showed a tooltip, so the same
                        // spot is not evaluated again.
                        FMousePos = pt;
                    }

                    // Returning here skips the final Hide, leaving a tooltip visible while the
                    // cursor moves over the item.
                    return;
                }
            }
            else
            {
                // The drag starts only after the cursor leaves the point where the button was
                // pressed.
                if (this.ItemStartPoint != null && e.Location != this.ItemStartPoint.Value)
                {
                    // Events alternate: after one handled move, FSkipMove makes the next event
                    // only reset the flag, so at most every other MouseMove moves the items.
                    if (this.FSkipMove == false)
                    {
                        FItemMove = true;

                        Point pointOffset = new Point(e.X, e.Y);

                        // Every selected item must be a SchemaItemLabel, or the ordering cast
                        // throws.
                        SchemaItem[] schemaItems = this.ItemsSchema.Where(it => it.Selected == true).OrderByDescending(it => ((SchemaItemLabel)it).DefaultText).ToArray();

                        // A plain drag with no modifier moves the items; Shift or Control alone
                        // does nothing, but the event still counts for FSkipMove.
                        if (!this.KeyDownAlt && !this.KeyDownShift && !this.KeyDownControl)
                        {
                            this.SuspendLayout();
                            // The offset is the cursor's shift from the press point inside the
                            // item: start (10,10) and e (15,7) give (5,-3), so an item at (2,40)
                            // goes to (7,37).
                            pointOffset.Offset(-ItemStartPoint.Value.X, -ItemStartPoint.Value.Y);

                            for (var i = 0; i < schemaItems.Length; i++)
                            {
                                int x = schemaItems[i].Left + pointOffset.X;
                                int y = schemaItems[i].Top + pointOffset.Y;

                                // Coordinates are clamped to 0..32767: an item at (2,1) with
                                // offset (5,-3) lands at (7,0).
                                if (x <= 0) x = 0;
                                if (y <= 0) y = 0;
                                if (x > 32767) x = 32767;
                                if (y > 32767) y = 32767;

                                schemaItems[i].Location = new Point(x, y);

                                // The check is on the exact type, so only items whose parent is
                                // exactly SchemaItemGroup are kept inside it, e.g. a 30-wide item
                                // in a 100-wide group gets Left at most 70.
                                if (schemaItems[i].Parent.GetType() == typeof(SchemaItemGroup))
                                {
                                    if (schemaItems[i].Left + schemaItems[i].Width > schemaItems[i].Parent.Width)
                                        schemaItems[i].Left = schemaItems[i].Parent.Width - schemaItems[i].Width;
                                    if (schemaItems[i].Left < 0)
                                        schemaItems[i].Left = 0;

                                    if (schemaItems[i].Top + schemaItems[i].Height > schemaItems[i].Parent.Height)
                                        schemaItems[i].Top = schemaItems[i].Parent.Height - schemaItems[i].Height;
                                    if (schemaItems[i].Top < 0)
                                        schemaItems[i].Top = 0;
                                }
                            }
                            // Layout is suspended during the loop so moving many items lays out
                            // once here, not after each move.
                            this.ResumeLayout(false);
                            this.PerformLayout();
                        }
                        else if (this.KeyDownAlt)
                        {
                            // With Alt held, the selected items are wrapped in
                            // UzelSchemaItemStruct; Tag becomes null there when it is not a
                            // PAMelvizaParamItem.
                            var selectedItems = new List<UzelSchemaItemStruct>();

                            for (var i = 0; i < schemaItems.Length; i++)
                            {
                                selectedItems.Add(new UzelSchemaItemStruct(schemaItems[i].ItemType, schemaItems[i].Tag as PAMelvizaParamItem, schemaItems[i], null));
                            }

                            // DoDragDrop returns only when the drag ends;
                            // VspSymbolScheme_QueryContinueDrag cancels it as soon as Alt is
                            // released.
                            this.DoDragDrop(selectedItems, DragDropEffects.Copy | DragDropEffects.Move);
                        }

                        FSkipMove = true;
                    }
                    else
                    {
                        FSkipMove = false;
                    }
                }
            }

            // Reached only from the drag branch, so no tooltip stays visible while items are
            // moving.
            ToolTip.Hide(this);
        }

        /// <summary>
        /// The tooltip is hidden on the same control it was shown on, the item's parent, or this
        /// control when there is none.
        /// </summary>
        private void Item_MouseLeave(object sender, EventArgs e)
        {
            var schemaItem = (SchemaItem)sender;
            if (schemaItem != null)
                ToolTip.Hide(schemaItem.Parent ?? (Control)this);
        }

        /// <summary>
        /// A drag is started only with Alt held, so it is cancelled as soon as Alt is no longer
        /// down.
        /// </summary>
        private void VspSymbolScheme_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (this.KeyDownAlt == false)
            {
                e.Action = DragAction.Cancel;
                return;
            }
        }

        /// <summary>
        /// Forwards a border drag to every selected label, each applying the same border index and
        /// offset itself; all items in ItemsSchema must be SchemaItemLabel or Cast throws.
        /// </summary>
        public void ItemBorderMove(int border, Point offset)
        {
            SchemaItemLabel[] schemaItems = ItemsSchema.Cast<SchemaItemLabel>().Where(it => it.Selected == true).ToArray();

            this.SuspendLayout();

            for (var i = 0; i < schemaItems.Length; i++)
            {
                schemaItems[i].Border_Moved(border, offset);
            }

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Only sets FItemMoveResize for a non-null sender and raises nothing itself.
        /// </summary>
        private void Item_MoveResize(object sender, EventArgs e)
        {
            var schemaItem = (SchemaItem)sender;
            if (schemaItem != null)
            {
                FItemMoveResize = true;
            }
        }

        /// <summary>
        /// Обработчик события перемещения графического примитива
        /// </summary>
        private void Item_LocationChanged(object sender, EventArgs e)
        {
            // Outside edit mode, moves of items are not reported.
            if (this.EditMode == false)
                return;

            var schemaItem = (SchemaItem)sender;
            if (schemaItem != null && SelectedItemMoved != null)
            {
                // Size changes below raise this same SelectedItemMoved event, so subscribers get
                // both kinds of change through one event.
                SelectedItemMoved(this, new ItemChangedEventArgs(schemaItem));
            }
        }

        /// <summary>
        /// Обработчик события изменения размера графического примитива
        /// </summary>
        private void Item_SizeChanged(object sender, EventArgs e)
        {
            if (this.EditMode == false)
                return;

            var schemaItem = (SchemaItem)sender;
            if (schemaItem != null && SelectedItemMoved != null)
            {
                SelectedItemMoved(this, new ItemChangedEventArgs(schemaItem));
            }
        }

        /// <summary>
        /// F5 asks the hosting viewer form to read everything again; the base handler still runs
        /// afterwards.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs msg)
        {
            if (msg.KeyCode == Keys.F5)
            {
                if (ParentFormWnd is VspFormSymbolSchemeViewer)
                {
                    ((VspFormSymbolSchemeViewer)ParentFormWnd).startReadAll();
                }
            }
            base.OnKeyUp(msg);
        }

        /// <summary>
        /// Key messages are sent straight to OnKeyDown/OnKeyUp here, so F5 in OnKeyUp works even
        /// when a child control has focus.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys keys = keyData;
            // Alt and Control are removed from keys but Shift stays, so Control+Left matches
            // Keys.Left below while Shift+Left does not.
            if ((keyData & Keys.Alt) == Keys.Alt)
                keys -= Keys.Alt;
            if ((keyData & Keys.Control) == Keys.Control)
                keys -= Keys.Control;

            // Keys meant for the two date pickers pass through unhandled so the pickers can edit
            // their values.
            if (this.dateTimePickerHome.Handle == msg.HWnd || this.dateTimePickerEnd.Handle == msg.HWnd)
                return false;
            // 0x100 and 0x104 are WM_KEYDOWN and WM_SYSKEYDOWN (the Alt form); 0x101 and 0x105
            // below are the matching key-up messages.
            if (msg.Msg == 0x100 || msg.Msg == 0x104)
            {
                FSkipKey = false;

                if (!this.FEditMode)
                {
                    // Outside edit mode, Alt+C, Alt+Insert, the arrows and PageUp/PageDown go to
                    // normal processing, so keyboard navigation still works there.
                    if ((keyData & Keys.Alt) == Keys.Alt && (keys == Keys.C || keys == Keys.Insert))
                        return false;
                    switch (keys)
                    {
                        case Keys.Left:
                        case Keys.Right:
                        case Keys.Down:
                        case Keys.Up:
                        case Keys.PageDown:
                        case Keys.PageUp:
                            {
                                return false;
                            }
                    }
                }
                // The original keyData, with modifiers, is passed on so OnKeyDown still sees Alt
                // and Control.
                this.OnKeyDown(new KeyEventArgs(keyData));
            }
            else if (msg.Msg == 0x101 || msg.Msg == 0x105)
            {
                FSkipKey = false;

                if (!this.FEditMode)
                {
                    if ((keyData & Keys.Alt) == Keys.Alt && (keys == Keys.C || keys == Keys.Insert))
                        return false;
                    switch (keys)
                    {
                        case Keys.Left:
                        case Keys.Right:
                        case Keys.Down:
                        case Keys.Up:
                        case Keys.PageDown:
                        case Keys.PageUp:
                            {
                                return false;
                            }
                    }
                }
                this.OnKeyUp(new KeyEventArgs(keyData));
            }
            // Returning true marks the key as handled, so it is not delivered again as a normal
            // key event.
            return true;
        }
    }
}
