/*
 * Builds, registers and removes the items of a symbol scheme, and turns mouse input on those items
 * into selection changes and undo records. Each Add method creates an item of one kind, or reuses
 * a target of the same kind. It fills the item from a parameter, from an older item being copied,
 * or with a default caption, then places it on the surface or inside a target item. Most paths end
 * in AddItemFinish, which wires handlers, stamps equipment ids, registers the item in ItemsSchema,
 * assigns a free id and records an undo step. Remove reverses that wiring, and the mouse handlers
 * share FSkipClick, FItemMove and FItemMoveResize to decide whether a press-and-release produced
 * an undo snapshot worth keeping.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System;
using ObvaTo.Data.SymbolSchema;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using System.Text.RegularExpressions;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspSymbolScheme : DevExpress.XtraEditors.XtraScrollableControl
    {
        public SchemaItem AddParamSimpleGrphObj(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemGrphObjValue oldItem = null)
        {
            // Holds either a new primitive or the target itself when the target is already a
            // primitive of this exact type; subclasses of it do not count as a match.
            SchemaItemGrphObjValue item;

            // When the target is already a graphic primitive with a parameter, that item is
            // refilled in place instead of creating a new one. Target is cleared so the item is
            // not added as a child of itself; an item that is already registered is not
            // registered again.
            if((targetItem != null) && targetItem.GetType() == typeof(SchemaItemGrphObjValue))
            {
                item = (SchemaItemGrphObjValue)targetItem;
                targetItem = null;
            }
            else
            {
                item = new SchemaItemGrphObjValue();
            }

            // With a parameter, AddParam fills the item from it. Without one, the item gets a
            // parameter id of -1 and takes either the default caption texts or, when oldItem is
            // given, its base, style, label, graphic and value properties, copied in that order.
            if(vzlparam != null)
            {
                AddParam(vzlparam, item);
            }
            else
            {
                item.IDParam = -1;

                if(oldItem == null)
                {
                    item.ToolTip = "Пустой графический примитив с параметром";
                    item.DefaultText = "Пустой графический примитив с параметром";
                }
                else
                {
                    CopyPropertiesForItem(item, oldItem);
                    CopyPropertiesForItem_Style(item, oldItem);
                    CopyPropertiesForItemLabel(item, oldItem);
                    CopyPropertiesForItemGrphObj(item, oldItem);
                    CopyPropertiesForItemGrphObjValue(item, oldItem);
                }
            }

            // A top-level item, or a reused target whose target reference was cleared above, goes
            // through AddItemOnce, so a reused item already in ItemsSchema keeps its single
            // registration.
            if(targetItem == null)
            {
                item.DoAutoSizeChilds();
                AddItemOnce(item, location);
            }
            else
            {
                item.DoAutoSizeChilds();

                // Outside training mode the item always takes the scheme's equipment ids. In
                // training mode its own ids are kept and only negative ones are filled from the
                // scheme, so the ids are set before the item enters the target.
                if(SymbolSchemePurpose != SetTypeEnum.Training)
                {
                    item.EquipID = EquipId;
                    item.EquipTypeID = EquipIdType;
                    item.EquipIdAsoi = EquipIdAsoi;
                }

                if(item.EquipID < 0)
                {
                    item.EquipID = EquipId;
                }

                if(item.EquipTypeID < 0)
                {
                    item.EquipTypeID = EquipIdType;
                }

                if(item.EquipIdAsoi < 0)
                {
                    item.EquipIdAsoi = EquipIdAsoi;
                }

                // The item joins the target's controls before AddItemFinish runs, so it already
                // has its container when AddItemFinish decides its visibility.
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }

            item.GetText();

            return item;
        }

        /// <summary>
        /// Either places an item of the requested kind inside an existing group, or creates a new
        /// parameter group box on the surface or in the target.
        /// </summary>
        public SchemaItem AddGroupBox(Point location, PAMelvizaParamItem vzlparam, SchemaItemType itemType, SchemaItem targetItem, SchemaItemGroup oldItem = null)
        {
            SchemaItem item = null;
            if((targetItem != null) && (itemType != SchemaItemType.Group))
            {
                if(targetItem.GetType() == typeof(SchemaItemGroup))
                {
                    // Each case hands the work to the matching Add method and passes the group as
                    // the target, so placement and setup follow that method's own rules.
                    switch(itemType)
                    {
                        case SchemaItemType.Label:
                            item = AddSimpleLabel(location, "Пустая строка", targetItem);
                            break;
                        case SchemaItemType.TimeLabel:
                            item = AddSimpleTimeLabel(location, "Cтрока c текущим временем", targetItem);
                            break;
                        case SchemaItemType.Pict:
                            item = AddSimplePict(location, "Изображение", targetItem);
                            break;
                        case SchemaItemType.SimpleGrphObj:
                            item = AddSimpleGrphObj(location, "Графический примитив", targetItem);
                            break;
                        case SchemaItemType.ParamLabel:
                            item = AddParamLabel(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.TemperatureParamLabel:
                            item = AddTemperatureParamLabel(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.ParamPict:
                            item = AddParamPict(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.ParamBut:
                            item = AddParamBut(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.ParamSimpleGrphObj:
                            item = AddParamSimpleGrphObj(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.ParamGrph:
                            item = AddParamGrph(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.ParamTbl:
                            item = AddParamTbl(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.ParamDispatcherGraphTbl:
                            item = AddParamDispatcherGraphTbl(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.ParamSpreadsheet:
                            item = AddParamSpreadsheet(location, vzlparam, targetItem);
                            break;
                        case SchemaItemType.TempGraphParamLabel:
                            item = AddTempGraphParamLabel(location, vzlparam, targetItem);
                            break;
                    }

                    // Labels placed in a group are aligned to the middle left, and
                    // DoAutoSizeChilds is rerun after that alignment change.
                    if (item is SchemaItemLabel) {
                        ((SchemaItemLabel)item).TextAlign = ContentAlignment.MiddleLeft;
                        ((SchemaItemLabel)item).DoAutoSizeChilds();
                    }

                    // The delegated method may already have registered the item. This check stops
                    // a second AddItemFinish, which would subscribe the handlers twice and add a
                    // second undo record.
                    if(!ItemsSchema.Contains(item))
                    {
                        ((SchemaItemGroup)targetItem).Controls.Add(item);
                        AddItemFinish(item, location);
                    }
                    return item;
                }
            }
            else
            {
                // The new group is typed ParamGroupBox whatever itemType was passed. It gets a
                // back reference to this scheme before any properties are copied into it.
                item = new SchemaItemGroup();
                item.ItemType = SchemaItemType.ParamGroupBox;
                ((SchemaItemGroup)item).FVspSymbolScheme = this;
                if(oldItem == null)
                {
                    item.ToolTip = "Группа параметров";
                    ((SchemaItemGroup)item).DefaultText = item.ToolTip;
                }
                else
                {
                    // Copying from oldItem brings over its base, style, label and label-value
                    // properties; child items are not copied here.
                    CopyPropertiesForItem(item, oldItem);
                    CopyPropertiesForItem_Style((SchemaItemGroup)item, oldItem);
                    CopyPropertiesForItemLabel((SchemaItemGroup)item, oldItem);
                    CopyPropertiesForItemLabelValue((SchemaItemGroup)item, oldItem);
                }

                // Both branches register the group, but a top-level group is added to the
                // surface's controls first, while a nested one is added to the target's controls.
                if(targetItem == null)
                {
                    Controls.Add(item);
                    AddItemFinish(item, location);
                }
                else
                {
                    targetItem.Controls.Add(item);
                    AddItemFinish(item, location);
                }
            }

            return item;
        }

        /// <summary>
        /// Creates a graph item with either a default caption or the properties of oldItem, and
        /// places it on the surface or inside targetItem.
        /// </summary>
        public SchemaItem AddParamGrph(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemGrph oldItem = null)
        {
            SchemaItemGrph item = new SchemaItemGrph();
            item.FUzelSchema = this;
            if(oldItem == null)
            {
                item.ToolTip = "График";
                item.DefaultText = item.ToolTip;
            }
            else
            {
                CopyPropertiesForItem(item, oldItem);
                CopyPropertiesForItem_Style(item, oldItem);
                CopyPropertiesForItemLabel(item, oldItem);
                CopyPropertiesForItemGrph(item, oldItem);
            }
            item.DoAutoSizeChilds();
            // For a top-level graph, AddItemFinish runs before the item joins the surface's
            // controls; inside a target, the item is added to the container first.
            if(targetItem == null)
            {
                AddItemFinish(item, location);
                Controls.Add(item);
            }
            else
            {
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }

            return item;
        }

        /// <summary>
        /// Table counterpart of AddParamGrph: the same default-or-copy setup, with table-specific
        /// properties copied from oldItem.
        /// </summary>
        public SchemaItem AddParamTbl(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemTbl oldItem = null)
        {
            SchemaItemTbl item = new SchemaItemTbl();
            item.FUzelSchema = this;
            if(oldItem == null)
            {
                item.ToolTip = "Таблица";
                item.DefaultText = item.ToolTip;
            }
            else
            {
                CopyPropertiesForItem(item, oldItem);
                CopyPropertiesForItem_Style(item, oldItem);
                CopyPropertiesForItemLabel(item, oldItem);
                CopyPropertiesForItemTbl(item, oldItem);
            }
            item.DoAutoSizeChilds();
            if(targetItem == null)
            {
                AddItemFinish(item, location);
                Controls.Add(item);
            }
            else
            {
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }

            return item;
        }

        public SchemaItem AddParamDispatcherGraphTbl(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemDispatcherGraphTbl oldItem = null)
        {
            SchemaItemDispatcherGraphTbl item;

            // As with the graphic primitive, a dispatcher table used as the target is reused in
            // place and is not registered again.
            if((targetItem != null) && targetItem.GetType() == typeof(SchemaItemDispatcherGraphTbl))
            {
                item = (SchemaItemDispatcherGraphTbl)targetItem;
                targetItem = null;
            }
            else
            {
                item = new SchemaItemDispatcherGraphTbl();
            }

            // The back reference is set here as well as in AddItemFinish, so AddParam and the copy
            // helpers below already see the owning scheme.
            item.FUzelSchema = this;

            // Without a parameter, all three links (parameter, dispatcher graph and temperature
            // graph) are set to -1 before the defaults or oldItem properties are applied.
            if(vzlparam != null)
            {
                AddParam(vzlparam, item);
            }
            else
            {
                item.IDParam = -1;
                item.IDDispatcherGraph = -1;
                item.IDTemperatureGraph = -1;
                if(oldItem == null)
                {
                    item.ToolTip = "Таблица подсказок диспетчеру";
                    item.DefaultText = item.ToolTip;
                }
                else
                {
                    CopyPropertiesForItem(item, oldItem);
                    CopyPropertiesForItem_Style(item, oldItem);
                    CopyPropertiesForItemLabel(item, oldItem);
                    CopyPropertiesForItemDispatcherGraphTbl(item, oldItem);
                }
            }
            item.DoAutoSizeChilds();
            // A reused dispatcher table that is already in ItemsSchema is not registered again; a
            // new one is registered and added to the surface.
            if(targetItem == null)
            {
                AddItemOnce(item, location);
            }
            else
            {
                // Same equipment-id rule as for the graphic primitive: scheme ids overwrite the
                // item's ids outside training mode, and fill only negative ids inside it.
                if(SymbolSchemePurpose != SetTypeEnum.Training)
                {
                    item.EquipID = EquipId;
                    item.EquipTypeID = EquipIdType;
                    item.EquipIdAsoi = EquipIdAsoi;
                }

                if(item.EquipID < 0)
                {
                    item.EquipID = EquipId;
                }

                if(item.EquipTypeID < 0)
                {
                    item.EquipTypeID = EquipIdType;
                }

                if(item.EquipIdAsoi < 0)
                {
                    item.EquipIdAsoi = EquipIdAsoi;
                }
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }
            return item;
        }

        /// <summary>
        /// Spreadsheet counterpart of AddParamGrph: the same default-or-copy setup, with
        /// spreadsheet properties copied from oldItem.
        /// </summary>
        public SchemaItem AddParamSpreadsheet(Point location, PAMelvizaParamItem vzlparam, SchemaItem targetItem, SchemaItemSpreadsheet oldItem = null)
        {
            SchemaItemSpreadsheet item = new SchemaItemSpreadsheet();
            item.FUzelSchema = this;
            if(oldItem == null)
            {
                item.ToolTip = "Расчетная таблица";
                item.DefaultText = item.ToolTip;
            }
            else
            {
                CopyPropertiesForItem(item, oldItem);
                CopyPropertiesForItem_Style(item, oldItem);
                CopyPropertiesForItemLabel(item, oldItem);
                CopyPropertiesForItemSpreadsheet(item, oldItem);
            }
            item.DoAutoSizeChilds();
            if(targetItem == null)
            {
                AddItemFinish(item, location);
                Controls.Add(item);
            }
            else
            {
                targetItem.Controls.Add(item);
                AddItemFinish(item, location);
            }

            return item;
        }

        /// <summary>
        /// Получить значение кода следующего элемента для перечисления
        /// </summary>
        /// <param name="list">Список элементов перечисления</param>
        /// <returns>Записывается в атрибут код элемента входящего в множество</returns>
        public int GetMaxBinaryValueInc(List<PAMelvizaItemValue> list)
        {
            // Starting at -1 makes an empty list return 0. For codes {0, 3, 1}, the maximum is 3
            // and 4 is returned; gaps such as 2 are not reused.
            int result = -1;
            for(int i = 0; i < list.Count; i++)
            {
                if(list[i].Code > result)
                {
                    result = list[i].Code;
                }
            }
            return (result + 1);
        }

        /// <summary>
        /// Действия по добавлению элементов в список, установка событий для добавленных графических элементов и прочие функции
        /// </summary>
        /// <param name="item">Графический объект, добавляемый на схему</param>
        /// <param name="location">Местоположение на схеме добавляемого элемента</param>
        /// <param name="allowId">Разрешение на сборку идентификатора элемента, если его не имеет добавляемый элемент</param>
        /// <param name="allowAddUndoRedo">Разрешение на добавления в список действий для одновременного редактирования (отмены действий и возвращения отмененных действий)</param>
        /// <summary>
        /// Registers an item on the surface and adds it to its controls; an item already on the
        /// scheme (a reused target) is not registered again.
        /// </summary>
        private void AddItemOnce(SchemaItem item, Point? location)
        {
            // An item already in ItemsSchema is neither rewired nor given a second undo record,
            // and it is not re-added to the surface's controls.
            if (ItemsSchema.Contains(item)) return;
            AddItemFinish(item, location);
            Controls.Add(item);
        }

        /// <summary>
        /// Remove unsubscribes the same eleven handlers that are subscribed below, so the two lists
        /// must be changed together.
        /// </summary>
        public void AddItemFinish(SchemaItem item, Point? location, bool allowId = true, bool allowAddUndoRedo = true)
        {
            // A null location keeps the item's current position. Negative coordinates are clamped
            // to zero, so (-5, 20) becomes (0, 20).
            if(location != null)
            {
                item.Left = (location.Value.X < 0) ? (0) : (location.Value.X);
                item.Top = (location.Value.Y < 0) ? (0) : (location.Value.Y);
            }
           
            // Later handlers and the copy helpers reach the scheme through FUzelSchema, and the
            // item adopts the scheme's current edit mode on entry.
            item.FUzelSchema = this;
            item.EditMode = EditMode;
            item.Click += Item_Click;
            item.Move += Item_MoveResize;
            item.Resize += Item_MoveResize;
            item.MouseUp += Item_MouseUp;
            item.MouseDown += Item_MouseDown;
            item.MouseClick += Item_MouseClick;
            item.DoubleClick += Item_DoubleClick;
            item.MouseMove += Item_MouseMove;
            item.MouseLeave += Item_MouseLeave;
            item.LocationChanged += Item_LocationChanged;
            item.SizeChanged += Item_SizeChanged;
            // Items cannot be shrunk below one grid cell in either direction.
            item.MinimumSize = new Size(FGridSize, FGridSize);
            // Outside training mode the scheme's equipment ids always win. In training mode they
            // only replace ids below zero, so an item that already has its own equipment keeps it.
            if(SymbolSchemePurpose != SetTypeEnum.Training)
            {
                item.EquipID = EquipId;
                item.EquipTypeID = EquipIdType;
                item.EquipIdAsoi = EquipIdAsoi;
            }
            if(item.EquipID < 0)
            {
                item.EquipID = EquipId;
            }
            if(item.EquipTypeID < 0)
            {
                item.EquipTypeID = EquipIdType;
            }
            if(item.EquipIdAsoi < 0)
            {
                item.EquipIdAsoi = EquipIdAsoi;
            }
            // The item is registered and ItemAdded is raised before an id is assigned, so handlers
            // of that event may see an IDItem below zero.
            ItemsSchema.Add(item);

            if(ItemAdded != null)
            {
                ItemAdded(this, new ItemChangedEventArgs(item));
            }

            SchemaItem[] index;
            // With allowId false, the item keeps whatever id it carries, including a negative one.
            // Otherwise the search starts at 0 and takes the first value no live item uses: with
            // ids 0, 1 and 3 present, it picks 2.
            if(allowId && item.IDItem < 0)
            {
                int Id = 0;
                index = ItemsSchema.Where(it => it.IDItem == Id).ToArray();
                while(index.Length != 0)
                {
                    Id++;
                    index = ItemsSchema.Where(it => it.IDItem == Id).ToArray();
                }
                // The id is then bumped past ids found in undo/redo records, so an item that was
                // removed but can still be restored by undo never shares an id with a new item.
                // After each bump the live items and all records are checked again.
                for(int i = 0; i < UndoRedoUzelSchemaEditorList.Count; i++)
                {
                    // Continuing that example, if a record holds 2, the id moves to 3, skips the
                    // live 3 to become 4, and setting i to -1 restarts the scan from the first
                    // record.
                    for(int j = 0; j < GetCountItemFromXmlString(UndoRedoUzelSchemaEditorList[i].strItem); j++)
                    {
                        if(Id == GetIdItemFromXmlString(UndoRedoUzelSchemaEditorList[i].strItem, j))
                        {
                            Id++;
                            while(ItemsSchema.Any(it => it.IDItem == Id))
                            {
                                Id++;
                            }
                            i = -1;
                            break;
                        }
                    }
                }
                item.IDItem = Id;
            }

            // The undo record covers just this item and is passed +1. Remove passes -1 for
            // removals, and the mouse handling passes 0 for selection snapshots.
            index = ItemsSchema.Where(it => it == item).ToArray();
            if(allowAddUndoRedo)
            {
                AddUndoRedoUzelSchemaEditorList(+1, index);
            }

            // Items inside a dispatcher table, table, spreadsheet or graph keep their current
            // visibility; any other item is made visible.
            if(!(item.Parent is SchemaItemDispatcherGraphTbl) && !(item.Parent is SchemaItemTbl) &&
                !(item.Parent is SchemaItemSpreadsheet) && !(item.Parent is SchemaItemGrph))
            {
                item.Visible = true;
            }

            // Bringing the item to the front puts it above its siblings in whichever container now
            // holds it.
            item.BringToFront();
        }

        /// <summary>
        /// Удалить графический объект
        /// </summary>
        /// <param name="item">Графический объект для удаления</param>
        /// <param name="undoEn">Добавить ли действие в список операций одновременного редактирования (операции отмены действий и возвращения отмены действия)</param>
        public void Remove(SchemaItem item, bool undoEn = false)
        {
            // The undo record is taken before anything is detached, while the item is still in
            // ItemsSchema. The child items removed below are removed without undo records of their
            // own.
            SchemaItem[] index;
            if(undoEn)
            {
                index = ItemsSchema.Where(it => it == item).ToArray();
                AddUndoRedoUzelSchemaEditorList(-1, index);
            }

            // Only tables, graphs and groups are treated as containers. Every item whose
            // IDParentItem equals this item's id is removed first, recursively. For a table, grid
            // updates and summary updates are suspended during that removal.
            if(item.GetType() == typeof(SchemaItemTbl) || item.GetType() == typeof(SchemaItemGrph)
                || item.GetType() == typeof(SchemaItemGroup))
            {
                if(item.GetType() == typeof(SchemaItemTbl))
                {
                    ((SchemaItemTbl)item).gridViewTbl.BeginUpdate();
                    ((SchemaItemTbl)item).gridViewTbl.BeginSummaryUpdate();
                    ((SchemaItemTbl)item).EnUpdate = false;
                }

                // The children are copied into an array before the loop because each Remove call
                // changes ItemsSchema.
                index = ItemsSchema.Where(it => it != null && it.IDParentItem == item.IDItem).ToArray();
                for(int i = 0; i < index.Length; i++)
                {
                    Remove(index[i]);
                }

                if(item.GetType() == typeof(SchemaItemTbl))
                {
                    ((SchemaItemTbl)item).gridViewTbl.EndSummaryUpdate();
                    ((SchemaItemTbl)item).gridViewTbl.EndUpdate();
                }
            }

            // The item is deselected and its eleven subscriptions from AddItemFinish are dropped,
            // so a detached item no longer reaches this scheme's handlers.
            item.Selected = false;
            item.Click -= Item_Click;
            item.Move -= Item_MoveResize;
            item.Resize -= Item_MoveResize;
            item.MouseUp -= Item_MouseUp;
            item.MouseDown -= Item_MouseDown;
            item.MouseClick -= Item_MouseClick;
            item.DoubleClick -= Item_DoubleClick;
            item.MouseMove -= Item_MouseMove;
            item.MouseLeave -= Item_MouseLeave;
            item.LocationChanged -= Item_LocationChanged;
            item.SizeChanged -= Item_SizeChanged;

            // An IDParentItem of -1 marks a top-level item on the surface. Any other item is taken
            // out of its parent's controls, but only when that parent is a SchemaItem.
            if(item.IDParentItem == -1)
            {
                Controls.Remove(item);
            }
            else if(item.Parent is SchemaItem)
            {
                item.Parent.Controls.Remove(item);
            }

            // ItemRemoved fires after the item has left ItemsSchema and its container, so handlers
            // of that event already see the reduced list.
            ItemsSchema.Remove(item);

            if(ItemRemoved != null)
            {
                ItemRemoved(this, new ItemChangedEventArgs(item));
            }
        }

        /// <summary>
        /// Удалить все элементы конкретного графического объекта
        /// </summary>
        /// <param name="undoEn">Добавить ли действие в список операций одновременного редактирования (операции отмены действий и возвращения отмены действия)</param>
        public void RemoveAll(bool undoEn = false)
        {
            // Each call removes ItemsSchema[0], so the loop ends. Removing a container also
            // removes its children, so one pass can shrink the list by more than one.
            while(ItemsSchema.Count > 0)
            {
                Remove(ItemsSchema[0], undoEn);
            }
        }

        /// <summary>
        /// Обработчик события нажатия на элемент графического объекта
        /// </summary>
        /// <param name="sender">Графический объект</param>
        /// <param name="e">Аргумент события</param>
        internal void VspSymbolScheme_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Обработчик события выбора конкретного элемента
        /// </summary>
        /// <param name="sender">Выбранный объект</param>
        /// <param name="e">Аргумент события</param>
        internal void Item_Click(object sender, EventArgs e)
        {
            // A plain click only reports the item as the new selection; the Selected flags
            // themselves are changed by the mouse down and mouse up handlers.
            SchemaItem item = (SchemaItem)sender;
            if(SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new ItemChangedEventArgs(item));
            }
        }

        /// <summary>
        /// Обработчик события нажатия на конкретный элемент
        /// </summary>
        /// <param name="sender">Объект, на который нажали</param>
        /// <param name="e">Аргумент события</param>
        internal void Item_MouseClick(Object sender, MouseEventArgs e)
        {
            // Left and right clicks are reported with the item as sender. The selection change is
            // then reported with the scheme as sender, for any button.
            SchemaItem item = (SchemaItem)sender;
            if(e.Button == MouseButtons.Left)
            {
                if(LeftClickItem != null)
                {
                    LeftClickItem(sender, new ItemChangedEventArgs(item));
                }
            }

            if(e.Button == MouseButtons.Right)
            {
                if(RightClickItem != null)
                {
                    RightClickItem(sender, new ItemChangedEventArgs(item));
                }
            }

            if(SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new ItemChangedEventArgs(item));
            }
        }

        /// <summary>
        /// Обработчик события быстрого нескольких нажатий (более одного в быстрой последовательности) на конкретный элемент
        /// </summary>
        /// <param name="sender">Объект, по которому щелкнули быстро дважды</param>
        /// <param name="e">Аргумент события</param>
        internal void Item_DoubleClick(object sender, EventArgs e)
        {
            // Double clicks made with the right button are ignored entirely.
            if(e is MouseEventArgs)
            {
                if(((MouseEventArgs)e).Button == MouseButtons.Right)
                {
                    return;
                }
            }

            SchemaItem item = (SchemaItem)sender;
            // The item is marked selected before DoubleClickItem is raised, so that event's
            // handlers see it selected.
            if(DoubleClickItem != null && item != null)
            {
                item.Selected = true;
                DoubleClickItem(sender, new ItemChangedEventArgs(item));
                // While FSkipClick is set, Item_MouseDown returns at once without touching the
                // selection or taking an undo snapshot. The next mouse down or mouse up clears the
                // flag.
                FSkipClick = true;

            }
            // Clearing FItemMoveResize makes the following ItemMouseUp drop its last undo record
            // instead of adding a new one.
            FItemMoveResize = false;
        }

        /// <summary>
        /// Обработчик события начала нажатия на объект
        /// </summary>
        /// <param name="sender">Объект, на который нажали</param>
        /// <param name="e">Аргумент события</param>
        internal void Item_MouseDown(object sender, MouseEventArgs e)
        {
            // The scheme's tooltip is hidden on every press, including presses swallowed by
            // FSkipClick.
            ToolTip.Hide(this);
            if(FSkipClick)
            {
                FSkipClick = false;
                return;
            }
            SchemaItem scitem = (SchemaItem)sender;

            if(scitem == null)
            {
                return;
            }

            Point p = scitem.PointToScreen(e.Location);
            p = scitem.PointToClient(p);
            // A right press only records the start point and takes a selection snapshot; it leaves
            // the current selection unchanged.
            if(e.Button == MouseButtons.Right)
            {
                MouseStartPoint = e.Location;
                ItemMouseDown(scitem);
                return;
            }
            // ItemStartPoint is set only for presses that are not made with the right button;
            // Item_MouseUp clears it again.
            ItemStartPoint = p;

            // Ctrl toggles only this item. Without Ctrl, pressing an unselected item makes it the
            // only selected item, while pressing an already selected item keeps the whole
            // selection.
            if(KeyDownControl)
            {
                scitem.Selected = !scitem.Selected;
            }
            else
            {
                if(!FItemMove)
                {
                    if(!scitem.Selected)
                    {
                        scitem.Selected = true;
                        SchemaItem[] item = 
                            ItemsSchema.Where(it => it != scitem).ToArray();
                        for(int i = 0; i < item.Length; i++)
                        {
                            item[i].Selected = false;
                        }
                    }
                }
            }

            FItemMove = false;
            // ItemMouseDown takes its undo snapshot after the selection change above, so the
            // snapshot covers the items as they are now selected.
            ItemMouseDown(scitem);
        }

        /// <summary>
        /// Обработчик события окончания нажатия на объект
        /// </summary>
        /// <param name="sender">Объект, на который нажали</param>
        /// <param name="e">Аргумент события</param>
        internal void Item_MouseUp(Object sender, MouseEventArgs e)
        {
            ToolTip.Hide(this);
            SchemaItem item = (SchemaItem)sender;
            if(item == null)
            {
                return;
            }

            if(FSkipClick)
            {
                FSkipClick = false;
            }
            // When nothing moved and Ctrl is not held, the release narrows the selection to this
            // item. A right release on an already selected item keeps the selection, and items
            // inside a spreadsheet do not change the selection here.
            if(!FItemMove)
            {
                if(!(item.Parent is SchemaItemSpreadsheet))
                {
                    if(!(KeyDownControl))
                    {
                        if(e.Button != MouseButtons.Right || !item.Selected)
                        {
                            SchemaItem[] index = ItemsSchema.Where(it => it != item && it.Selected).ToArray();
                            item.Selected = true;
                            for(int i = 0; i < index.Length; i++)
                            {
                                index[i].Selected = false;
                            }
                        }
                    }
                }
            }
            // The drag state begun in Item_MouseDown ends here: MouseStartPoint is set to the
            // item's location, ItemStartPoint is cleared and the cursor is reset.
            FItemMove = false;
            MouseStartPoint = item.Location;
            ItemStartPoint = null;
            Cursor = Cursors.Default;
            ItemMouseUp(item);
        }

        /// <summary>
        /// Действия при нажатии на графический объект
        /// </summary>
        /// <param name="item">Графический объект</param>
        internal void ItemMouseDown(SchemaItem item)
        {
            // A 0 record with every selected item is stored before any move. FItemMoveResize is
            // then cleared, and ItemMouseUp reads it to decide the fate of that record.
            SchemaItem[] index = ItemsSchema.Where(it => it.Selected).ToArray();
            AddUndoRedoUzelSchemaEditorList(0, index);
            FItemMoveResize = false;
        }

        /// <summary>
        /// Действия при окончании действия при нажатии на графический объект
        /// </summary>
        /// <param name="item">Графический объект</param>
        internal void ItemMouseUp(SchemaItem item)
        {
            // If the flag is still false, the last undo record is removed, the counter is
            // decremented and listeners receive the new counter and the last list index. Otherwise
            // a second snapshot of the selection is recorded after the change.
            if(!FItemMoveResize)
            {
                if(UndoRedoUzelSchemaEditorList.Count > 0)
                {
                    UndoRedoUzelSchemaEditorList.RemoveAt(UndoRedoUzelSchemaEditorList.Count - 1);
                    FUndoRedoCount--;
                    if (UndoRedoCountChanged != null)
                    {
                        UndoRedoCountChanged(this, new UndoRedoCountChangedEventArgs(FUndoRedoCount, UndoRedoUzelSchemaEditorList.Count - 1));
                    }
                }
            }
            else
            {
                SchemaItem[] index = ItemsSchema.Where(it => it.Selected).ToArray();
                AddUndoRedoUzelSchemaEditorList(0, index);
            }
            FItemMoveResize = false;
        }
    }
}
