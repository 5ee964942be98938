/*
 * This part of the control reads and writes schema XML strings whose root element is
 * VspSymbolScheme or PAUzelSchema, finds the innermost schema item under the cursor, runs
 * rubber-band selection, and keeps the archive start and end dates in order. Drawing goes through
 * the off-screen bitmap backBuffer: Resize creates it, the grid routine paints dots and the
 * edit-mode border into it, mouse moves draw the selection frame into it, and Paint only copies it
 * to the screen. A selection starts in MouseDown, which stores the start point and clears the
 * current selection. MouseMove redraws the frame, and MouseUp selects the items inside it and
 * wipes the frame by redrawing the grid.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using ObvaTo;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public partial class VspSymbolScheme : DevExpress.XtraEditors.XtraScrollableControl
    {
        #region Подклассы

        /// <summary>
        /// Event data that carries the single schema item the event refers to.
        /// </summary>
        public class ItemChangedEventArgs : EventArgs
        {
            public SchemaItem Item;

            public ItemChangedEventArgs(SchemaItem item)
            { 
                Item = item;
            }
        }

        /// <summary>
        /// Event data that carries the current undo/redo count together with its limit.
        /// </summary>
        public class UndoRedoCountChangedEventArgs : EventArgs
        {
            public int UndoRedoCount;
            public int MaxUndoRedoCount;

            public UndoRedoCountChangedEventArgs(int undoRedoCount, int maxUndoRedoCount)
            {
                UndoRedoCount = undoRedoCount;
                MaxUndoRedoCount = maxUndoRedoCount;
            }
        }


        #endregion

        #region Методы загрузки из XML-строк


        /// <summary>
        /// Rebuilds IdItemEquipAssignSchemes from the ID attribute of each EquipAssignScheme child
        /// of the root, which is the layout SaveEquipsToXmlString writes. A null or empty string
        /// counts as success and leaves the list untouched. A root with another name returns false,
        /// also without touching the list.
        /// </summary>
        public Boolean GetEquipAssignSchemesFromXmlString(String xmlString)
        {
            if (xmlString == null || xmlString.Length == 0)
                return true;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlString);

                if (
                    doc.DocumentElement == null ||
                    (doc.DocumentElement.Name != "VspSymbolScheme" && doc.DocumentElement.Name != "PAUzelSchema")  
                    )
                    return false;

                // Clearing happens only after the root check passes. A parse error or a
                // non-numeric ID further down is caught below and leaves the list holding the
                // entries added before the error.
                IdItemEquipAssignSchemes.Clear();

                for (Int32 i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
                {
                    XmlNode node = doc.DocumentElement.ChildNodes[i];

                    if (node.Name == "EquipAssignScheme")
                    {
                        for (Int32 j = 0; j < node.Attributes.Count; j++)
                        {
                            if (node.Attributes[j].Name == "ID")
                                IdItemEquipAssignSchemes.Add(Int32.Parse(node.Attributes[j].Value));
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {     
                InsertLogMessage(ex.Message);
                InsertLogMessage("Ошибка загрузки прибора");
                return false;
            }    
        }

        /// <summary>
        /// Counts only direct Item children of the root, so items nested deeper are not counted. It
        /// returns -1 for null input, a wrong root or unparsable XML (an empty string makes LoadXml
        /// throw), which keeps -1 apart from a valid count of 0.
        /// </summary>
        public Int32 GetCountItemFromXmlString(String xmlString)
        {
            Int32 count = 0;

            if (xmlString == null)
                return -1;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlString);

                if (
                    doc.DocumentElement == null 
                    || (doc.DocumentElement.Name != "VspSymbolScheme" && doc.DocumentElement.Name != "PAUzelSchema")  
                    )
                    return -1;

                for (Int32 i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
                {
                    if (doc.DocumentElement.ChildNodes[i].Name == "Item")
                        count++;
                }

                return count;
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
                return -1;
            }    
        }

        /// <summary>
        /// Returns the value of the numberItem-th IDItem element, counted from zero in document
        /// order across all direct Item children. The counter advances per IDItem element, not per
        /// Item. Example: Items holding IDItem 7, 9 and 4 with numberItem 1 give 9. An index out of
        /// range gives -1, which cannot be told apart from an ID that is itself -1.
        /// </summary>
        public Int32 GetIdItemFromXmlString(String xmlString, Int32 numberItem)
        {
            Int32 counter = 0;

            if (xmlString == null)
                return -1;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlString);

                if (
                    doc.DocumentElement == null ||
                    (doc.DocumentElement.Name != "VspSymbolScheme" && doc.DocumentElement.Name != "PAUzelSchema")  
                    )
                    return -1;

                for (Int32 i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
                {
                    XmlNode node = doc.DocumentElement.ChildNodes[i];

                    if (node.Name == "Item")
                    {
                        for (Int32 j = 0; j < node.ChildNodes.Count; j++)
                        {
                            if (node.ChildNodes[j].Name == "IDItem")
                            {
                                if (counter == numberItem)
                                    return Int32.Parse(node.ChildNodes[j].InnerText);

                                counter++;
                            }
                        }
                    }
                }

                return -1;
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
                return -1;
            }    

        }

        #endregion

        #region Методы записи в XML-строки

        /// <summary>
        /// Appends one Item element for the item to doc and returns the whole document's OuterXml,
        /// so repeated calls on one doc build up a list. A null doc is replaced by a fresh
        /// VspSymbolScheme document, but that document is visible to the caller only through the
        /// returned string.
        /// </summary>
        public String SaveItemToXmlString(XmlDocument doc, SchemaItem item)
        {
            if (doc == null)
            {
                doc = new XmlDocument();
                doc.LoadXml("<VspSymbolScheme/>");
            }

            XmlAttribute xmlAttribute;
            XmlElement xmlRoot;
            // The whitespace puts the new element on its own indented line. A new whitespace node
            // is created again before the closing tag, because appending this same node a second
            // time would move it rather than copy it.
            XmlWhitespace whitespace = doc.CreateWhitespace("\r\n\t");

            doc.DocumentElement.AppendChild(whitespace);

            xmlRoot = doc.CreateElement("Item");
            var xmlNode = doc.DocumentElement.AppendChild(xmlRoot);

            xmlAttribute = doc.CreateAttribute("Type");
            xmlAttribute.Value = item.ItemType.ToString();
            xmlRoot.Attributes.Append(xmlAttribute);

            // xmlNode and xmlRoot are the same element, since AppendChild returns the node it
            // appended. Base properties are written first, then the type-specific ones.
            GetPropertiesFromItem(doc, xmlNode, xmlRoot, item, TypeXml.Vzbase);

            // These are independent if statements, not else-if. Every check that matches runs, so
            // an item whose type passes several checks is written by each matching helper in this
            // order.
            if (item is SchemaItemLabel)
                GetPropertiesFromItemLabel(doc, xmlNode, xmlRoot, (SchemaItemLabel)item);
            if (item is SchemaItemLabelTime)
                GetPropertiesFromItemLabel(doc, xmlNode, xmlRoot, (SchemaItemLabelTime)item);
            if (item is SchemaItemPict)
                GetPropertiesFromItemPict(doc, xmlNode, xmlRoot, (SchemaItemPict)item);
            if (item is SchemaItemGrphObj)
                GetPropertiesFromItemGrphObj(doc, xmlNode, xmlRoot, (SchemaItemGrphObj)item);

            if (item is SchemaItemLabelValue)
                GetPropertiesFromItemLabelValue(doc, xmlNode, xmlRoot, (SchemaItemLabelValue)item);
            if (item is SchemaItemTemperatureLabelValue)
                GetPropertiesFromItemLabelTemperatureValue(doc, xmlNode, xmlRoot, (SchemaItemTemperatureLabelValue)item);
            if (item is SchemaItemTempGraphLabelValue)
                GetPropertiesFromItemTempGraphLabelValue(doc, xmlNode, xmlRoot, (SchemaItemTempGraphLabelValue)item);
            if (item is SchemaItemPictValue)
                GetPropertiesFromItemPictValue(doc, xmlNode, xmlRoot, (SchemaItemPictValue)item);
            if (item is SchemaItemButValue)
                GetPropertiesFromItemButValue(doc, xmlNode, xmlRoot, (SchemaItemButValue)item);
            if (item is SchemaItemGrphObjValue)
                GetPropertiesFromItemGrphObjValue(doc, xmlNode, xmlRoot, (SchemaItemGrphObjValue)item);

            if (item is SchemaItemGroup)
                GetPropertiesFromGroupBox(doc, xmlNode, xmlRoot, (SchemaItemGroup)item, TypeXml.Vzbase);
            if (item is SchemaItemGrph)
                GetPropertiesFromGrph(doc, xmlNode, xmlRoot, (SchemaItemGrph)item, TypeXml.Vzbase);
            if (item is SchemaItemTbl)
                GetPropertiesFromTbl(doc, xmlNode, xmlRoot, (SchemaItemTbl)item, TypeXml.Vzbase);
            if (item is SchemaItemDispatcherGraphTbl)
                GetPropertiesFromDispatcherGraphTbl(doc, xmlNode, xmlRoot, (SchemaItemDispatcherGraphTbl)item, TypeXml.Vzbase);
            if (item is SchemaItemSpreadsheet)
                GetPropertiesFromSpreadsheet(doc, xmlNode, xmlRoot, (SchemaItemSpreadsheet)item, TypeXml.Vzbase);

            whitespace = doc.CreateWhitespace("\r\n\t");
            xmlNode.AppendChild(whitespace);

            return doc.OuterXml;
        }

        /// <summary>
        /// Serializes the items into one new VspSymbolScheme document. An item is skipped when its
        /// Parent is a SchemaItem whose IDItem matches one of the container items in the array;
        /// containers are items whose exact type is DispatcherGraphTbl, Tbl, Grph or Group.
        /// Example: group G (IDItem 5), label L whose Parent is G, and label M placed directly on
        /// the scheme produce G and M, not L.
        /// </summary>
        public String SaveItemsToXmlString(SchemaItem[] items)
        {
            Boolean saveControl = true;
            // The exact GetType comparison means a subclass of these four types is not treated as
            // a container. A null array fails here, before the length check.
            SchemaItem[] saveItems = items.Where(
                    it => it.GetType()==typeof(SchemaItemDispatcherGraphTbl) ||
                        it.GetType() == typeof(SchemaItemTbl) ||
                        it.GetType() == typeof(SchemaItemGrph) ||
                        it.GetType() == typeof(SchemaItemGroup)).ToArray();

            // An empty array returns null, not an empty document.
            if (items.Length == 0)
                return null;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<VspSymbolScheme/>");
            XmlWhitespace whitespace;
     
            for (Int32 j = 0; j < items.Length; j++)
            {  
                saveControl = true;

                for (Int32 h = 0; h < saveItems.Length; h++)
                {
                    if (items[j].Parent is SchemaItem && ((SchemaItem)items[j].Parent).IDItem == saveItems[h].IDItem)
                        saveControl = false;
                }
                
                if (saveControl)
                    SaveItemToXmlString(doc, items[j]);
            }

            
            whitespace = doc.CreateWhitespace("\r\n");
            doc.DocumentElement.AppendChild(whitespace);

            return doc.OuterXml;
        }

        /// <summary>
        /// Appends one EquipAssignScheme element with an ID attribute for each entry in
        /// IdItemEquipAssignSchemes, in list order, and returns the document's OuterXml. Unlike
        /// SaveItemToXmlString, there is no fallback for a null doc: the caller must pass a
        /// document that already has a root element.
        /// </summary>
        public String SaveEquipsToXmlString(XmlDocument doc)
        {
            XmlWhitespace whitespace = doc.CreateWhitespace("\r\n\t");
            doc.DocumentElement.AppendChild(whitespace);

            for (Int32 i = 0; i < IdItemEquipAssignSchemes.Count; i++)
            {
                XmlAttribute xmlAttribute;
                XmlElement xmlRoot = doc.CreateElement("EquipAssignScheme");

                doc.DocumentElement.AppendChild(xmlRoot);
                whitespace = doc.CreateWhitespace("\r\n\t");
                doc.DocumentElement.AppendChild(whitespace);

                xmlAttribute = doc.CreateAttribute("ID");
                xmlAttribute.Value = IdItemEquipAssignSchemes[i].ToString();
                xmlRoot.Attributes.Append(xmlAttribute);

                whitespace = doc.CreateWhitespace("\r\n\t");
                doc.DocumentElement.AppendChild(whitespace);
            }

            whitespace = doc.CreateWhitespace("\r\n");
            doc.DocumentElement.AppendChild(whitespace);

            return doc.OuterXml;
        }

        #endregion

        #region Метод получения элемента по координатам

        /// <summary>
        /// Walks down nested schema items to the deepest one at the point and returns null when no
        /// SchemaItem is there. Only the first lookup uses X and Y, taken in this control's client
        /// coordinates. Each deeper step converts the current MousePosition into that item's client
        /// coordinates, so the result matches X and Y only when they describe the cursor's
        /// position.
        /// </summary>
        public SchemaItem GetItemAtPoint(Int32 X, Int32 Y)
        {
            base.GetChildAtPoint(new Point(X, Y), GetChildAtPointSkip.Invisible);
            SchemaItem item = base.GetChildAtPoint(new Point(X, Y), GetChildAtPointSkip.Invisible) as SchemaItem;
            SchemaItem resultItem = null;
            
            // The loop stops when the child found is not a SchemaItem, and resultItem keeps the
            // last one that was.
            while (item != null)
            {
                resultItem = item;
                item = item.GetChildAtPoint(item.PointToClient(new Point(MousePosition.X, MousePosition.Y)), GetChildAtPointSkip.Invisible) as SchemaItem; 
            }

            return resultItem;
        }

        #endregion

        #region

        /// <summary>
        /// Copies EditMode to every item in ItemsSchema. Leaving edit mode turns AutoScroll on;
        /// entering edit mode leaves AutoScroll as it was.
        /// </summary>
        private void OnEditModeChanged()
        {
            for (Int32 i = 0; i < ItemsSchema.Count; i++)
                ItemsSchema[i].EditMode = this.EditMode;

            if (!EditMode)
            {
                AutoScroll = true;
            }
        }

        #endregion

        #region События мыши

        /// <summary>
        /// The tooltip is hidden whenever the cursor is not over a direct SchemaItem child. While a
        /// selection is active, the grid is repainted without clearing and the previous frame is
        /// overdrawn in BackColor. The new frame is then normalized from the start point and the
        /// cursor. Example: start (50,40) and cursor (20,70) give x=20, y=40, width=30, height=30.
        /// </summary>
        private void VspSymbolScheme_MouseMove(object sender, MouseEventArgs e)
        {
            if (!(base.GetChildAtPoint(new Point(e.X, e.Y)) is SchemaItem))
                ToolTip.Hide(this);

            if (backBuffer == null)
                return;

            if (MouseStartSelect != null)
            {
                VspSymbolScheme_Grid(false);

                using (Graphics g = Graphics.FromImage(backBuffer))
                {
                    if (x != null && y != null && width != null && width != null)
                        g.DrawRectangle(new Pen(BackColor, 1), new Rectangle(x.Value, y.Value, width.Value, height.Value));

                    x = MouseStartSelect.Value.X < e.Location.X ? MouseStartSelect.Value.X : e.Location.X;
                    y = MouseStartSelect.Value.Y < e.Location.Y ? MouseStartSelect.Value.Y : e.Location.Y;

                    width = Math.Abs(x.Value - 
                        (MouseStartSelect.Value.X > e.Location.X ? MouseStartSelect.Value.X : e.Location.X));

                    height = Math.Abs(y.Value - 
                        (MouseStartSelect.Value.Y > e.Location.Y ? MouseStartSelect.Value.Y : e.Location.Y));

                    g.DrawRectangle(new Pen(Color.Black, 1), new Rectangle(x.Value, y.Value, width.Value, height.Value));
                }

                // Drawing only changes the bitmap; Invalidate makes Paint copy it to the screen.
                Invalidate();
            }
        }

        /// <summary>
        /// Forgets the item drag start point and hides the tooltip once the cursor leaves the
        /// control.
        /// </summary>
        private void VspSymbolScheme_MouseLeave(object sender, EventArgs e)
        {
            ItemStartPoint = null;
            ToolTip.Hide(this);
        }

        /// <summary>
        /// Probes points on a lattice spaced FGridSize apart, starting at (left, top), with right
        /// and bottom excluded, and selects each SchemaItem hit. Example: left 0, right 25, grid 10
        /// probes x = 0, 10 and 20. An item lying wholly between probes stays unselected.
        /// </summary>
        private void SelectAllItem(Int32 left, Int32 top, Int32 right, Int32 bottom)
        {
            // Ищем элементы для выделения
            SchemaItem selectedItem = null;
            
            for (Int32 i = left; i < right; i += FGridSize)
            {
                for (Int32 j = top; j < bottom; j += FGridSize)
                {
                    selectedItem = GetChildAtPoint(new Point(i, j)) as SchemaItem;

                    if (selectedItem != null && !selectedItem.Selected)
                        selectedItem.Selected = true;
                }
            }
        }

        /// <summary>
        /// Selection runs whenever a press was recorded. A plain click gives left equal to right,
        /// so no points are probed. Redrawing the grid with clearing removes the frame from the
        /// bitmap before the frame state is reset.
        /// </summary>
        private void VspSymbolScheme_MouseUp(object sender, MouseEventArgs e)
        {
            FItemMove = false;
            ItemStartPoint = null;

            if (MouseStartPoint != null)
                SelectAllItem(
                    MouseStartPoint.Value.X < e.Location.X ? MouseStartPoint.Value.X : e.Location.X, //left
                    MouseStartPoint.Value.Y < e.Location.Y ? MouseStartPoint.Value.Y : e.Location.Y, //top
                    MouseStartPoint.Value.X > e.Location.X ? MouseStartPoint.Value.X : e.Location.X, //right
                    MouseStartPoint.Value.Y > e.Location.Y ? MouseStartPoint.Value.Y : e.Location.Y  //bottom
                    );

            if (MouseStartSelect != null)
            {
                VspSymbolScheme_Grid(true);
                x = y = height = width = null;
                MouseStartSelect = null;
            }
        }

        /// <summary>
        /// Both start fields get the press location. The selection start makes MouseMove draw a
        /// frame, and the point start makes MouseUp select within it. Every existing selection is
        /// cleared, so each press starts a fresh one.
        /// </summary>
        private void VspSymbolScheme_MouseDown(object sender, MouseEventArgs e)
        {
            ToolTip.Hide(this);
            FItemMove = false;
            MouseStartPoint = e.Location;
            MouseStartSelect = e.Location;
            
            // The selected items are copied into an array first, so clearing Selected does not
            // change the sequence being iterated.
            SchemaItem[] selectedItems = ItemsSchema.Where(it => it.Selected).ToArray();

            for (Int32 i = 0; i < selectedItems.Length; i++)
                selectedItems[i].Selected = false;
        }

        #endregion

        #region Методы класса

        /// <summary>
        /// Brings the selected items forward one by one in ItemsSchema order, so the last selected
        /// item in that list ends up on top.
        /// </summary>
        public void BringToFrontSchema()
        {
            SchemaItem[] items = ItemsSchema.Where(it => it.Selected).ToArray();

            for (Int32 i = 0; i < items.Length; i++)
                items[i].BringToFront();
        }

        /// <summary>
        /// Sends the selected items back one by one in ItemsSchema order, so the last one processed
        /// ends up at the bottom.
        /// </summary>
        public void SendToBackSchema()
        {
            SchemaItem[] items = ItemsSchema.Where(it => it.Selected).ToArray();

            for (Int32 i = 0; i < items.Length; i++)
                items[i].SendToBack();
        }

        /// <summary>
        /// Removes the selected container items (the exact four types) first, then the rest of the
        /// selected items.
        /// </summary>
        public void RemoveSchema()
        {
            SchemaItem[] items = ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemDispatcherGraphTbl) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph) || it.GetType() == typeof(SchemaItemGroup)) && it.Selected).ToArray();  
        
            for (Int32 i = 0; i < items.Length; i++)
                Remove(items[i], true);

            // This query reads ItemsSchema after the first round of Remove calls, so it sees only
            // what those calls left.
            items = ItemsSchema.Where(it => it.Selected).ToArray();

            for (Int32 i = 0; i < items.Length; i++)
                Remove(items[i], true);
        }
        #endregion

        #region Внешние интерфейсы
        
        /// <summary>
        /// Stores the start date without its time part. When SavingChanges is set and the start is
        /// not before the end, the picker is moved to the end date; if that changes its value, this
        /// handler runs again and stores the end date as the start.
        /// </summary>
        private void dateTimePickerHome_ValueChanged(object sender, EventArgs e)
        {
            DateHomeArch = dateTimePickerHome.Value.Date;
            if (SavingChanges && DateHomeArch >= DateEndArch)
            {
                dateTimePickerHome.Value = DateEndArch.Date;
            }
        }

        /// <summary>
        /// Mirrors the start-date handler: an end date on or before the start is pulled up to the
        /// start date while SavingChanges is set.
        /// </summary>
        private void dateTimePickerEnd_ValueChanged(object sender, EventArgs e)
        {
            DateEndArch = dateTimePickerEnd.Value.Date;
            if (SavingChanges && DateEndArch <= DateHomeArch)
            {
                dateTimePickerEnd.Value = DateHomeArch.Date;
            }
        }
        #endregion

        /// <summary>
        /// In the designer nothing is drawn. Otherwise the screen is cleared and the bitmap is
        /// copied at the control's origin, so scroll offset plays no part here.
        /// </summary>
        private void VspSymbolScheme_Paint(object sender, PaintEventArgs e)
        {
            if (DesignMode)
                return;

            e.Graphics.Clear(BackColor);
            if (backBuffer != null)
                e.Graphics.DrawImage(backBuffer, Point.Empty);
        }

        /// <summary>
        /// With redraw true, the bitmap is cleared and the control invalidated. With false, the
        /// grid is drawn over the existing content and nothing is invalidated; MouseMove uses this
        /// and invalidates on its own. Grid dots are tiny rectangles at each FGridSize step, and
        /// edit mode adds a one-pixel border around the whole control.
        /// </summary>
        private void VspSymbolScheme_Grid(Boolean redraw = true)
        {
            if (backBuffer == null)
                return;

            Pen pen = new Pen(Color.Black);

            using (Graphics g = Graphics.FromImage(backBuffer))
            {
                if (redraw)
                    g.Clear(BackColor);

                if (FUseGrid)
                {
                    for (Int32 i = 0; i < Width; i += FGridSize)
                    {
                        for (Int32 j = 0; j < Height; j += FGridSize)
                        {
                            g.DrawRectangle(pen, i - 0.1f, j - 0.1f, 0.1f, 0.1f);
                        }
                    }
                }

                if (EditMode)
                    g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
            }

            if (redraw)
                Invalidate();
        }

        /// <summary>
        /// A zero or negative size is skipped, because a Bitmap cannot have a zero dimension. The
        /// old bitmap is disposed once it is replaced, and the grid is redrawn with clearing at the
        /// new size.
        /// </summary>
        private void VspSymbolScheme_Resize(object sender, EventArgs e)
        {
            if (Width <= 0 || Height <= 0)
                return;

            Bitmap newBackBuffer = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            if (backBuffer != null)
            {
                using (Graphics g = Graphics.FromImage(newBackBuffer))
                    g.DrawImage(backBuffer, Point.Empty);

                backBuffer.Dispose();
            }

            backBuffer = newBackBuffer;
            VspSymbolScheme_Grid(true);
        }

        /// <summary>
        /// Repaints the bitmap in the new color, so the BackColor frame erasing in MouseMove
        /// matches the background.
        /// </summary>
        private void VspSymbolScheme_BackColorChanged(object sender, EventArgs e)
        {
            VspSymbolScheme_Grid(true);
        }

        private void VspSymbolScheme_MouseEnter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the components container, which owns the tooltip, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tooltip, the two archive date pickers with their labels and a read-only date
        /// text box, sets the control's look and size, and wires the paint, key, mouse, resize and
        /// back-color handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.dateTimePickerHome = new System.Windows.Forms.DateTimePicker();
            this.textBoxDateHome = new System.Windows.Forms.TextBox();
            this.textBoxDateEnd = new System.Windows.Forms.TextBox();
            this.dateTimePickerEnd = new System.Windows.Forms.DateTimePicker();
            this.dateTimeText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ToolTip
            // 
            this.ToolTip.AutoPopDelay = 5000;
            this.ToolTip.InitialDelay = 500;
            this.ToolTip.ReshowDelay = 1000;
            this.ToolTip.ShowAlways = true;
            // 
            // dateTimePickerHome
            // 
            this.dateTimePickerHome.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerHome.Location = new System.Drawing.Point(17, 0);
            this.dateTimePickerHome.Name = "dateTimePickerHome";
            this.dateTimePickerHome.Size = new System.Drawing.Size(148, 20);
            this.dateTimePickerHome.TabIndex = 12;
            this.dateTimePickerHome.ValueChanged += new System.EventHandler(this.dateTimePickerHome_ValueChanged);
            // 
            // textBoxDateHome
            // 
            this.textBoxDateHome.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxDateHome.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxDateHome.Enabled = false;
            this.textBoxDateHome.Location = new System.Drawing.Point(0, 5);
            this.textBoxDateHome.Name = "textBoxDateHome";
            this.textBoxDateHome.Size = new System.Drawing.Size(15, 13);
            this.textBoxDateHome.TabIndex = 14;
            this.textBoxDateHome.Text = "с:";
            // 
            // textBoxDateEnd
            // 
            this.textBoxDateEnd.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxDateEnd.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxDateEnd.Enabled = false;
            this.textBoxDateEnd.Location = new System.Drawing.Point(170, 5);
            this.textBoxDateEnd.Name = "textBoxDateEnd";
            this.textBoxDateEnd.Size = new System.Drawing.Size(21, 13);
            this.textBoxDateEnd.TabIndex = 15;
            this.textBoxDateEnd.Text = "по:";
            // 
            // dateTimePickerEnd
            // 
            this.dateTimePickerEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerEnd.Location = new System.Drawing.Point(187, 0);
            this.dateTimePickerEnd.Name = "dateTimePickerEnd";
            this.dateTimePickerEnd.Size = new System.Drawing.Size(148, 20);
            this.dateTimePickerEnd.TabIndex = 16;
            this.dateTimePickerEnd.ValueChanged += new System.EventHandler(this.dateTimePickerEnd_ValueChanged);
            // 
            // dateTimeText
            // 
            this.dateTimeText.Location = new System.Drawing.Point(341, 0);
            this.dateTimeText.MaxLength = 50;
            this.dateTimeText.Name = "dateTimeText";
            this.dateTimeText.ReadOnly = true;
            this.dateTimeText.Size = new System.Drawing.Size(148, 20);
            this.dateTimeText.TabIndex = 43;
            // 
            // VspSymbolScheme
            // 
            this.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.AutoScrollMinSize = new System.Drawing.Size(5, 5);
            this.Controls.Add(this.dateTimeText);
            this.Controls.Add(this.dateTimePickerEnd);
            this.Controls.Add(this.textBoxDateEnd);
            this.Controls.Add(this.textBoxDateHome);
            this.Controls.Add(this.dateTimePickerHome);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Size = new System.Drawing.Size(540, 230);
            this.BackColorChanged += new System.EventHandler(this.VspSymbolScheme_BackColorChanged);
            this.Click += new System.EventHandler(this.VspSymbolScheme_Click);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.VspSymbolScheme_Paint);
            this.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.VspSymbolScheme_QueryContinueDrag);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.VspSymbolScheme_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.VspSymbolScheme_KeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.VspSymbolScheme_MouseDown);
            this.MouseEnter += new System.EventHandler(this.VspSymbolScheme_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.VspSymbolScheme_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.VspSymbolScheme_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VspSymbolScheme_MouseUp);
            this.Resize += new System.EventHandler(this.VspSymbolScheme_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
