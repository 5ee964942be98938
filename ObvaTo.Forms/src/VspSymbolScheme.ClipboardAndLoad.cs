/*
 * Copies scheme elements to the system clipboard as XML text, pastes them back, and rebuilds the
 * whole scheme control from an XML document. Copy writes either every selected element or one
 * given element. Paste clears the selection, reads the clipboard text through
 * GetItemsFromXmlString and records the newly added elements as one undo entry. Loading checks the
 * root element, builds SymbolSchema, applies its size, colour, grid and archive range to the
 * control, and then creates the elements from the same string. The private SetPropertiesFor…
 * readers walk an element's child nodes by name and set the matching properties; a parse error
 * stops that reader, logs the message and returns false, and properties already set are kept.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.External;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Мнемосхема (объединенная)
    /// </summary>
    public partial class VspSymbolScheme : DevExpress.XtraEditors.XtraScrollableControl
    {
        /// <summary>
        /// Копирование в буфер обмена
        /// </summary>
        /// <param name="item"></param>
        public void CopyToClipboard(SchemaItem item)
        {
            // Both modifier-key flags are cleared before anything is copied. PasteFromClipboard
            // clears them the same way and then calls this method itself.
            KeyDownShift = false;
            KeyDownControl = false;

            // The selection wins over the argument: when at least one element is selected, every
            // selected element is copied and item is ignored.
            SchemaItem[] sellItems = ItemsSchema.Where(it => it.Selected).ToArray();

            // The clipboard is cleared before the checks. A call with no selection and a null item
            // therefore leaves the clipboard empty and FClipboardXmlString unchanged.
            Clipboard.Clear();
            if (sellItems.Length > 0)
            {
                 // All selected elements go into one XML string, so one paste can recreate several
                 // elements together.
                 FClipboardXmlString = SaveItemsToXmlString(sellItems);
            }
            else if (item != null)
            {
                
                // Only the single given element is written when nothing is selected.
                FClipboardXmlString = SaveItemToXmlString(null, item);
            }
            else
            {
                return;
            }
            
            // After a successful copy, the cached FClipboardXmlString and the system clipboard
            // hold the same text.
            Clipboard.SetText(FClipboardXmlString);
        }

        /// <summary>
        /// Вставка из буфера обмена
        /// </summary>
        public void PasteFromClipboard(SchemaItem target_item, Point location)
        {
            // The modifier flags are reset here as well, before the selection is changed below.
            KeyDownShift = false;
            KeyDownControl = false;

            // PasteStart stays true for the whole paste and is set back to false below. The catch
            // block swallows errors, so that reset is reached even when the paste fails.
            PasteStart = true;
            // Snapshot of the elements that exist before the paste. It is compared with the list
            // afterwards to find the elements this paste added.
            SchemaItem[] itemsBefore = ItemsSchema.ToArray();
            
            // Layout stays suspended while elements are created. It is resumed below even after an
            // error, because the empty catch lets control reach the resume.
            base.SuspendLayout();
            
            foreach(SchemaItem it in ItemsSchema.Where(it => it.Selected).ToArray())//Снимаем выделение после вставки, выделаем только то что вставили
            {
                it.Selected = false;
            }

            // Errors from reading the clipboard, parsing the XML or creating elements are dropped
            // without a log entry. Elements created before the error stay on the scheme and still
            // get an undo entry.
            try
            {

                // When the clipboard holds no text (for example only an image), nothing is pasted
                // and no undo entry is added.
                if (Clipboard.ContainsText())
                {
                    // The text is taken from the system clipboard, not from the cached string, so
                    // text copied in another program is parsed too. If that text is not scheme
                    // XML, the parse throws and the empty catch absorbs it.
                    FClipboardXmlString = Clipboard.GetText();
                    GetItemsFromXmlString(FClipboardXmlString, target_item, location);
                    // Last() throws on an empty list, and that case also ends in the empty catch.
                    // The copy takes the selected elements if any are selected, and otherwise only
                    // this last element.
                    CopyToClipboard(ItemsSchema.Last());//Для создания идентификаторов уже существующим элементам и последующих вставок
                }
            }
            catch
            {
            }

            base.ResumeLayout(false);
            base.PerformLayout();

            PasteStart = false;
            // The result is the elements not present in the snapshot. For example, 10 elements
            // before and 13 after gives 3 pasted elements.
            SchemaItem[] pastedItems = ItemsSchema.Except(itemsBefore).ToArray();
            if (pastedItems.Length > 0)
            {
                // The undo entry records every element added by this paste, so an undo covers
                // all of them.
                AddUndoRedoUzelSchemaEditorList(1, pastedItems);
            }
        }

        /// <summary>
        /// Считывание данных из строки xml
        /// </summary>
        /// <param name="xmlString"></param>
        /// <param name="typeXml"></param>
        /// <returns></returns>
        public bool LoadFromXmlString(string xmlString, TypeXml typeXml)
        {
            // A null string is not an error. The control gets a default size of 850×950 and true
            // is returned; the existing elements and SymbolSchema are left as they are.
            if (xmlString == null)
            {
                Width = 850;
                Height = 950;
                return true;
            }
            // Holds the result of the try/catch below. Each path inside it assigns res or returns
            // directly.
            bool res;
            try
            {
                // The control stays hidden while it is rebuilt. Every exit path shows it again,
                // including when an exception is thrown.
                Visible = false;
                XmlDocument xmlDom = new XmlDocument();
                // Malformed XML makes LoadXml throw. The catch block then logs the message, shows
                // the control again and returns false.
                xmlDom.LoadXml(xmlString);
                // && binds tighter than ||, so the check fails for a missing root or for a root
                // whose name is neither of the two accepted names. In that case false is returned
                // without a log message.
                if (xmlDom.DocumentElement == null || xmlDom.DocumentElement.Name != "VspSymbolScheme" && xmlDom.DocumentElement.Name != "PAUzelSchema")
                {
                    Visible = true;
                    return false;
                }
                // Build reads the document-level settings. The lines below copy them onto the
                // control, so it must run before they do.
                SymbolSchema.Build(xmlDom);
                // With OnlyProperties, the elements already on the control are removed before the
                // document's own elements are created below.
                if (typeXml == TypeXml.OnlyProperties)
                {
                    // The type test compares exact runtime types, so subclasses of the four listed
                    // types are not matched. ToArray builds the full list before the first Remove
                    // call runs.
                    foreach (SchemaItem it in ItemsSchema.Where(it => it.GetType() == typeof(SchemaItemDispatcherGraphTbl) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph) || it.GetType() == typeof(SchemaItemGroup)).ToArray())
                    {
                        Remove(it, true);
                    }
                    // After the four types have been removed one by one, RemoveAll clears whatever
                    // elements remain.
                    RemoveAll(true);
                }
                // The control's size comes from the stored scheme size and replaces any size set
                // earlier.
                Width = SymbolSchema.WidthSchema;
                Height = SymbolSchema.HeightSchema;
                // The archive start is today's date shifted by CountDay days. For example,
                // CountDay = -7 gives the date seven days before today, and the end date below is
                // today at midnight.
                DateHomeArch = DateTime.Now.Date.AddDays(SymbolSchema.CountDay);
                DateEndArch = DateTime.Now.Date;
                this.BackColor = SymbolSchema.BackColor;
                UseGrid = SymbolSchema.UseGrid;
                GridSize = SymbolSchema.GridSize;

                // For the TablGrph purpose, the equipment type is forced to -1 whatever the
                // document stores.
                EquipIdType = SymbolSchemePurpose == SetTypeEnum.TablGrph ? -1 : SymbolSchema.EquipType;
                // TypeParemeter is reset to 0 only when the stored archive type equals -1.
                // Otherwise it keeps its current value.
                if ((int)SymbolSchema.TypeArch == -1) TypeParemeter = 0;

                // Both flags stay true while the elements are created and are set back to false on
                // the success path and in the catch block.
                FUndoRun = true;
                FRedoRun = true;
                // Фрагменты подсистем 
                GetItemsFromXmlString(xmlString, null, new Point(-1, -1));
                // Equipment-to-scheme assignments are read from the same string after the elements
                // exist.
                GetEquipAssignSchemesFromXmlString(xmlString);

                FUndoRun = false;
                FRedoRun = false;
                // Loaded is raised only on success, and before Visible is set back to true, so
                // handlers run while the control is still hidden.
                this.Loaded?.Invoke(this, new EventArgs());
                Visible = true;
                res = true;
            }
            catch (Exception error)
            {
                // Two entries are logged: the exception's own message first, then a fixed
                // load-failure text.
                InsertLogMessage(error.Message);
                InsertLogMessage("Ошибка загрузки элемента");
                FUndoRun = false;
                FRedoRun = false;
                Visible = true;
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Установка свойств элемента произвольной схемы (Стиль) из XML-представления
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private bool SetPropertiesForItem_Style(SchemaItemLabel item, XmlNodeList nodes, SchemaItemStyle itemStyle)
        {
            // Defaults used when the Font node lacks Size or style children: 8 points, regular.
            // The name has no default, so a Name child is required.
            string fontName = "";
            float fontSize = 8;
            FontStyle fontStyle = FontStyle.Regular;

            try
            {
                // Child nodes are matched by name. Unknown names are skipped, so elements may come
                // in any order.
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "ForeColor":
                            // The text is read as hexadecimal ARGB. For example, FF0000FF parses
                            // to the int -16776961, which gives alpha 255, red 0, green 0 and blue
                            // 255.
                            itemStyle.ForeColor = Color.FromArgb(int.Parse(nodes[i].InnerText, NumberStyles.AllowHexSpecifier));
                            break;
                        case "BackColor":
                            itemStyle.BackColor = Color.FromArgb(int.Parse(nodes[i].InnerText, NumberStyles.AllowHexSpecifier));
                            break;
                        case "Font":
                            // The Font element's children supply the name, size and style flags.
                            // Each flag whose text parses as true is OR-ed into fontStyle.
                            for (int j = 0; j < nodes[i].ChildNodes.Count; j++)
                            {
                                switch (nodes[i].ChildNodes[j].Name)
                                {
                                    case "Name":
                                        fontName = nodes[i].ChildNodes[j].InnerText;
                                        break;
                                    case "Size":
                                        // When StringToFloat yields null, the break keeps the
                                        // 8-point default instead of failing.
                                        if (nodes[i].ChildNodes[j].InnerText.StringToFloat() == null)
                                            break;
                                        fontSize = nodes[i].ChildNodes[j].InnerText.StringToFloat().Value;
                                        break;
                                    case "Bold":
                                        // bool.Parse accepts only true or false
                                        // (case-insensitive). Any other text throws, which ends
                                        // the whole method in the catch block.
                                        if (!bool.Parse(nodes[i].ChildNodes[j].InnerText))
                                            break;
                                        fontStyle |= FontStyle.Bold;
                                        break;
                                    case "Italic":
                                        if (!bool.Parse(nodes[i].ChildNodes[j].InnerText))
                                            break;
                                        fontStyle |= FontStyle.Italic;
                                        break;
                                    case "Underline":
                                        if (!bool.Parse(nodes[i].ChildNodes[j].InnerText))
                                            break;
                                        fontStyle |= FontStyle.Underline;
                                        break;
                                    case "Strikeout":
                                        if (bool.Parse(nodes[i].ChildNodes[j].InnerText))
                                            fontStyle |= FontStyle.Strikeout;
                                        break;
                                }
                            }
                            // Without a Name child the method returns false at once. Colours set
                            // before this point stay on the style, and nodes after Font are not
                            // read.
                            if (string.IsNullOrEmpty(fontName))
                                return false;
                            // The name, size and style variables live outside the node loop. A
                            // second Font node therefore starts from the first one's values, and
                            // its flags add to the first one's.
                            itemStyle.Font = new Font(fontName, fontSize, fontStyle);

                            break;
                    }
                }
                return true;
            }
            catch(Exception error)
            {
                // The error is logged and false is returned. The callers in this file do not check
                // the result, so loading continues with the next node.
                InsertLogMessage(error.Message);
                return false;
            }
        }

        /// <summary>
        /// Установка свойств элемента произвольной схемы SchemaItemParamLabel (формат значения) из XML-представления
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private bool SetPropertiesForItemParamLabel_Format(SchemaItemLabelValue item, XmlNode node)
        {
            // None is kept when the node has no Type attribute at all.
            var format = ParamFormat.None;
            try
            {
                // Only the attribute named Type is used. The node's text and child elements are
                // ignored.
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    if (node.Attributes[i].Name == "Type")
                    {
                        switch (node.Attributes[i].Value)
                        {
                            case "Decimal":
                                format = ParamFormat.Decimal;
                                break;
                            case "BinaryInt":
                                format = ParamFormat.BinaryInt;
                                break;
                            case "BinaryText01":
                                format = ParamFormat.BinaryText01;
                                break;
                            case "BinaryText_X":
                                format = ParamFormat.BinaryText_X;
                                break;
                            case "ListValue":
                                format = ParamFormat.ListValue;
                                break;
                            case "BinaryText_Code":
                                format = ParamFormat.BinaryText_Code;
                                break;
                            case "DecText_Code09":
                                format = ParamFormat.DecText_Code09;
                                break;
                            case "BinaryText_Hex":
                                // Two stored names differ from the enum member they produce:
                                // BinaryText_Hex gives LengthHexByte, and BinaryText_Hex2 gives
                                // LengthHexWord.
                                format = ParamFormat.LengthHexByte;
                                break;
                            case "BinaryText_Hex2":
                                format = ParamFormat.LengthHexWord;
                                break;
                            case "BitOnOff":
                                format = ParamFormat.BitOnOff;
                                break;
                            case "BitOnOffRu":
                                format = ParamFormat.BitOnOffRu;
                                break;
                            case "BitOnOffEn":
                                format = ParamFormat.BitOnOffEn;
                                break;
                            // An unmatched name falls to Enum.TryParse, which is case-sensitive
                            // and also accepts numeric text. On failure TryParse sets format to
                            // the enum's zero value rather than keeping None.
                            default:
                                // The writer stores the format's name (Format.ToString()), which
                                // may be any name of the format.
                                Enum.TryParse(node.Attributes[i].Value, out format);
                                break;
                        }
                    }
                }
                // The format is assigned even when no Type attribute was found, so an existing
                // value is replaced by None.
                item.Format = format;

                // Each Format node empties BinaryValueVariants, so any variants present before
                // this call are discarded.
                item.BinaryValueVariants.Clear();
                
                return true;
            }
            catch(Exception error)
            {
                // The error is logged and false is returned. The caller ignores the result, so the
                // label goes on loading.
                InsertLogMessage(error.Message);
                return false;
            }
        }

        /// <summary>
        /// Установка свойств буфера обмена элемента произвольной схемы из XML-представления
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodes"></param>

        private bool SetPropertiesForItem(SchemaItem item, XmlNodeList nodes)
        {
            try
            {
                // Properties shared by every element kind are read here. Unknown node names are
                // skipped, and the first parse error stops the loop, keeping the earlier values.
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "IDItem":
                            // The identifiers are taken from the XML as stored. This method does
                            // not renumber them.
                            item.IDItem = int.Parse(nodes[i].InnerText);
                            break;
                        case "IDParentItem":
                            item.IDParentItem = int.Parse(nodes[i].InnerText);
                            break;
                        case "ParamCode":
                            // The stored parameter code goes through two ExternalHelper lookups
                            // before it reaches IDParam.
                            int p_id = int.Parse(nodes[i].InnerText);
                            // A code found in SkipedEquipTypParamIds is not kept. IDParam is set
                            // to -1 instead.
                            if (ExternalHelper.SkipedEquipTypParamIds.Contains(p_id))
                                item.IDParam = -1;
                            else
                            {
                                // Any other code is passed by ref, so the helper may replace it
                                // before it is assigned.
                                ExternalHelper.СhangeEquipTypeParamId(ref p_id);
                                item.IDParam = p_id;
                            }
                            break;
                        case "ChanelNumber":
                            item.ChanelNumberParam = int.Parse(nodes[i].InnerText);
                            break;
                        case "ParamName":
                            item.NameParam = nodes[i].InnerText;
                            break;
                        case "EquipID":
                            item.EquipID = int.Parse(nodes[i].InnerText);
                            break;
                        case "EquipIdAsoi":
                            item.EquipIdAsoi = int.Parse(nodes[i].InnerText);
                            break;
                        case "EquipTypeID":
                            item.EquipTypeID = int.Parse(nodes[i].InnerText);
                            break;
                        // The selection state is restored from the XML too, so loaded or pasted
                        // elements can come in already selected.
                        case "Selected":
                            item.Selected = bool.Parse(nodes[i].InnerText);
                            break;
                        case "Left":
                            // Position and size are taken as stored; any change for a paste
                            // location is not made in this method.
                            item.Left = int.Parse(nodes[i].InnerText);
                            break;
                        case "Top":
                            item.Top = int.Parse(nodes[i].InnerText);
                            break;
                        case "Width":
                            item.Width = int.Parse(nodes[i].InnerText);
                            break;
                        case "Height":
                            item.Height = int.Parse(nodes[i].InnerText);
                            break;
                        case "ToolTip":
                            item.ToolTip = nodes[i].InnerText;
                            break;
                        case "ColumnTbl":
                            item.ColumnTbl = int.Parse(nodes[i].InnerText);
                            break;
                        case "RowTbl":
                            item.RowTbl = int.Parse(nodes[i].InnerText);
                            break;
                        case "TypeParam":
                            // The name must match a ParamMelvizaTypeEnum member. Anything else throws
                            // and the item stops loading.
                            item.TypeParamMelviza = (ParamMelvizaTypeEnum)Enum.Parse(typeof(ParamMelvizaTypeEnum), nodes[i].InnerText);
                            break;
                    }
                }
                return true;
            }
            catch(Exception error)
            {
                InsertLogMessage(error.Message);
                return false;
            }
        }        

        /// <summary>
        /// Установка свойств элемента произвольной схемы из XML-представления
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodes"></param>
        private bool SetPropertiesForItemLabel(SchemaItemLabel item, XmlNodeList nodes)
        {
            // Reads the label-specific properties. Unknown node names are ignored, and a parse
            // error stops the loop and returns false.
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "AllowBorder":
                            item.AllowBorder = bool.Parse(nodes[i].InnerText);
                            break;
                        case "StyleNormal":
                            // StyleNormal is filled from its child nodes. A failure inside the
                            // style reader is logged there and does not stop this loop.
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleNormal);
                            break;
                        case "LinkSchemaType":
                            item.LinkSchemaType = int.Parse(nodes[i].InnerText);
                            break;
                        case "LinkSchema":
                            item.LinkSchema = int.Parse(nodes[i].InnerText);
                            break;
                        case "LinkEquip":
                            item.LinkEquip = int.Parse(nodes[i].InnerText);
                            break;
                        case "TextAlign":
                            // The stored text is the integer value of ContentAlignment. For
                            // example, 32 gives MiddleCenter.
                            item.TextAlign = (ContentAlignment)(int.Parse(nodes[i].InnerText));
                            break;
                        case "DefaultText":
                            item.DefaultText = nodes[i].InnerText;
                            break;
                    }
                }
                return true;
            }
            catch(Exception error)
            {
                InsertLogMessage(error.Message);
                return false;
            }
        }
        /// <summary>
        /// Установка свойств картинки произвольной схемы из XML-представления
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodes"></param>
        private bool SetPropertiesForItemPict(SchemaItemPict item, XmlNodeList nodes)
        {
            // Reads the image and its options. A failure while decoding the image returns false
            // and leaves the nodes after it unread.
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "RotatePict":
                            // The rotation is stored as a whole number.
                            item.RotatePict = int.Parse(nodes[i].InnerText);
                            break;
                        case "ImagePict":
                            MemoryStream ms1;
                            // The decoding depends on the element's last child. An empty ImagePict
                            // element has no children, so LastChild is null and the outer catch
                            // returns false.
                            if (nodes[i].LastChild.NodeType == XmlNodeType.CDATA)
                            {
                                ms1 = new MemoryStream();
                                try
                                {
                                    string str = nodes[i].InnerText;

                                    if (!StringHelper.IsNullOrWhiteSpace(str))
                                    {
                                        int counter = 0;
                                        byte value = 0;
                                        ms1.Position = 0L;
                                        // Each pair of hex digits becomes one byte. For example,
                                        // 0A1B gives 0x0A and 0x1B. An odd number of characters
                                        // makes Substring throw on the last pair.
                                        for (; counter < str.Length; counter = counter + 2)
                                        {
                                            value = (byte)int.Parse(str.Substring(counter, 2), System.Globalization.NumberStyles.HexNumber);
                                            ms1.WriteByte(value);
                                        }
                                        item.ImagePict = ms1.ToArray();
                                    }
                                    else
                                    {
                                        // Blank or whitespace-only CDATA clears the image instead
                                        // of leaving the earlier bytes in place.
                                        item.ImagePict = null;
                                    }
                                }
                                catch (Exception error)
                                {
                                    // A bad hex pair closes the stream, logs the message and
                                    // returns false for the whole element.
                                    ms1.Close();
                                    InsertLogMessage(error.Message);
                                    return false;
                                }
                            }
                            else
                            {
                                // Text that is not CDATA is stored as the raw bytes of the string
                                // in Encoding.Default, with no hex decoding.
                                ms1 = new MemoryStream(Encoding.Default.GetBytes(nodes[i].InnerText));
                                try
                                {
                                    item.ImagePict = ms1.ToArray();
                                }
                                catch(Exception error)
                                {
                                    ms1 = new MemoryStream();
                                    try
                                    {
                                        string str = nodes[i].InnerText;

                                        if (!StringHelper.IsNullOrWhiteSpace(str))
                                        {
                                            int counter = 0;
                                            byte value = 0;
                                            ms1.Position = 0L;
                                            for (; counter < str.Length; counter = counter + 2)
                                            {
                                                value = (byte)int.Parse(str.Substring(counter, 2), System.Globalization.NumberStyles.HexNumber);
                                                ms1.WriteByte(value);
                                            }
                                            item.ImagePict = ms1.ToArray();
                                        }
                                        else
                                        {
                                            item.ImagePict = null;
                                        }
                                        ms1.Close();
                                        InsertLogMessage(error.Message);
                                        return false;
                                    }
                                    catch
                                    {
                                    }
                                }
                                
                            }

                            // Both branches reach this point with ms1 holding a stream, and it is
                            // closed before the next node.
                            ms1.Close();
                            break;
                        case "UseDefaultText":
                            item.UseDefaultText = bool.Parse(nodes[i].InnerText);
                            break;
                    }
                }
                return true;
            }
            catch(Exception error)
            {
                InsertLogMessage(error.Message);
                return false;
            }
        }


        /// <summary>
        /// Установка свойств объекта-графики произвольной схемы из XML-представления
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodes"></param>
        private bool SetPropertiesForItemGrphObj(SchemaItemGrphObj item, XmlNodeList nodes)
        {
            // Reads the graphic-object properties. Unknown node names are ignored, and a parse
            // error stops the loop and returns false.
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        // Both spellings of the element name fill the same property.
                        case "TipeObj":
                        case "TypeObj":
                            item.TypeObj = int.Parse(nodes[i].InnerText);
                            break;
                        case "RotateObj":
                            item.RotateObj = int.Parse(nodes[i].InnerText);
                            break;
                        case "DepthGradient":
                            // Text that StringToDouble cannot convert gives 100 instead of an
                            // error. ParityLengths below uses the same default.
                            double? dg = nodes[i].InnerText.StringToDouble();
                            if (dg == null)
                                dg = 100;
                            item.DepthGradient = dg.Value;
                            break;
                        case "ParityLengths":
                            double? pL = nodes[i].InnerText.StringToDouble();
                            if (pL == null)
                                pL = 100;
                            item.ParityLengths = pL.Value;
                            break;
                        case "ObjBackColor":
                            // The colour is parsed as hexadecimal ARGB, the same way as the style
                            // colours.
                            item.ObjBackColor = Color.FromArgb(int.Parse(nodes[i].InnerText, NumberStyles.AllowHexSpecifier));
                            break;
                        case "UseDefaultText":
                            item.UseDefaultText = bool.Parse(nodes[i].InnerText);
                            break;
                    }
                }
                return true;
            }
            catch(Exception error)
            {
                InsertLogMessage(error.Message);
                return false;
            }
        }

        /// <summary>
        /// Получение массива байт из XML-представления
        /// </summary>
        /// <returns></returns>
        private byte[] ByteArrayFromXML(XmlNodeType type, string str)
        {
            // Turns an element's text into bytes. CDATA text is decoded as hex pairs; other text
            // is encoded as it is. Failures give null instead of an exception.
            byte[] res;
            MemoryStream ms1;
            if (type == XmlNodeType.CDATA)
            {
                // In the CDATA branch, each pair of hex digits becomes one byte. For example, FF10
                // gives 0xFF and 0x10.
                ms1 = new MemoryStream();
                try
                {
                    if (!StringHelper.IsNullOrWhiteSpace(str))
                    {
                        int counter = 0;
                        byte value = 0;
                        ms1.Position = 0L;
                        for (; counter < str.Length; counter = counter + 2)
                        {
                            value = (byte)int.Parse(str.Substring(counter, 2), System.Globalization.NumberStyles.HexNumber);
                            ms1.WriteByte(value);
                        }
                        res = ms1.ToArray();
                    }
                    else
                    {
                        // Blank text gives null, so the caller's property is cleared.
                        res = null;
                    }
                }
                catch (Exception error)
                {
                    // A bad hex pair or an odd character count is logged, and null is returned in
                    // place of a partial array.
                    InsertLogMessage(error.Message);
                    res = null;
                }
            }
            else
            {
                // Non-CDATA text is returned as the bytes of the string in Encoding.Default.
                ms1 = new MemoryStream(Encoding.Default.GetBytes(str));
                try
                {
                    res = ms1.ToArray();
                }
                catch(Exception error)
                {
                    ms1 = new MemoryStream();
                    try
                    {
                        if (!StringHelper.IsNullOrWhiteSpace(str))
                        {
                            int counter = 0;
                            byte value = 0;
                            ms1.Position = 0L;
                            for (; counter < str.Length; counter = counter + 2)
                            {
                                value = (byte)int.Parse(str.Substring(counter, 2), System.Globalization.NumberStyles.HexNumber);
                                ms1.WriteByte(value);
                            }
                            res = ms1.ToArray();
                        }
                        else
                        {
                            res = null;
                        }
                        ms1.Close();
                        InsertLogMessage(error.Message);
                        return res;
                    }
                    catch
                    {
                        res = null;
                    }
                }
            }
            ms1.Close();
            return res;
        }

        /// <summary>
        /// Установка свойств параметра произвольной схемы из XML-представления
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodes"></param>
        private bool SetPropertiesForItemLabelValue(SchemaItemLabelValue item, XmlNodeList nodes)
        {
            // Reads the value label's display, threshold, sound, unit and style settings. Unknown
            // names are ignored, and a parse error stops the loop and returns false.
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "DotDigitCount":
                            item.DotDigitCount = int.Parse(nodes[i].InnerText);
                            break;
                        case "AllowWrite":
                            item.AllowWrite = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AllowSave":
                            item.AllowSave = bool.Parse(nodes[i].InnerText);
                            break;
                        
                        case "SummariValue":
                            // The stored integer is cast to TypeSummaryValue without a range
                            // check, so an undefined number is kept as it is.
                            item.SummariValue = (TypeSummaryValue)int.Parse(nodes[i].InnerText);
                            break;
                        
                        case "NGD":
                            // Threshold text that StringToDouble cannot convert gets a fixed
                            // default: NGD 0, VGD 100, NAG 1, VAG 99, NRG 2, VRG 98. These
                            // nullable properties therefore never receive null here.
                            double? nGD = nodes[i].InnerText.StringToDouble();
                            if (nGD == null)
                                nGD = 0;
                            item.NGD = nGD;
                            break;
                        case "VGD":
                            double? vGD = nodes[i].InnerText.StringToDouble();
                            if (vGD == null)
                                vGD = 100;
                            item.VGD = vGD;
                            break;
                        case "ImageSoundGD":
                            // The sound data goes through ByteArrayFromXML. An element with no
                            // children has a null LastChild, which throws and ends the method with
                            // false.
                            item.ImageSoundGD = ByteArrayFromXML(nodes[i].LastChild.NodeType, nodes[i].InnerText);
                            break;
                        case "NAG":
                            double? nAG = nodes[i].InnerText.StringToDouble();
                            if (nAG == null)
                                nAG = 1;
                            item.NAG = nAG;
                            break;
                        case "VAG":
                            double? vAG = nodes[i].InnerText.StringToDouble();
                            if (vAG == null)
                                vAG = 99;
                            item.VAG = vAG;
                            break;
                        case "ImageSoundAG":
                            item.ImageSoundAG = ByteArrayFromXML(nodes[i].LastChild.NodeType, nodes[i].InnerText);
                            break;
                        case "NRG":
                            double? nRG = nodes[i].InnerText.StringToDouble();
                            if (nRG == null)
                                nRG = 2;
                            item.NRG = nRG;
                            break;
                        case "VRG":
                            double? vRG = nodes[i].InnerText.StringToDouble();
                            if (vRG == null)
                                vRG = 98;
                            item.VRG = vRG;
                            break;
                        case "ImageSoundRG":
                            item.ImageSoundRG = ByteArrayFromXML(nodes[i].LastChild.NodeType, nodes[i].InnerText);
                            break;
                        case "GDOnOff":
                            item.GDOnOff = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AGOnOff":
                            item.AGOnOff = bool.Parse(nodes[i].InnerText);
                            break;
                        case "RGOnOff":
                            item.RGOnOff = bool.Parse(nodes[i].InnerText);
                            break;
                        case "StartValue":
                            item.StartValue = nodes[i].InnerText;
                            break;
                        case "StartText":
                            item.StartText = nodes[i].InnerText;
                            break;
                        case "Separator":
                            // The separator is taken from the Value attribute, not from the text.
                            // An attribute keeps a single space, which an XmlDocument that does
                            // not preserve whitespace drops as element text.
                            for ( var j = 0; j < nodes[i].Attributes.Count;j++ )
                            {
                                if(nodes[i].Attributes[j].Name == "Value")
                                    item.Separator = nodes[i].Attributes[j].Value;
                            }
                            break;
                        case "EndText":
                            item.EndText = nodes[i].InnerText;
                            break;

                        case "UseSpServerUnit":
                            item.UseSpServerUnit = bool.Parse(nodes[i].InnerText);
                            break;
                        case "ConvertMeasureUnit":
                            item.ConvertMeasureUnit = bool.Parse(nodes[i].InnerText);
                            break;
                        case "MeasureUnit":
                            // The stored integer is cast to MeasureUnitTypeEnum and resolved
                            // through MeasureUnitHelper. The result goes into measureUnitForView.
                            var mu = (MeasureUnitTypeEnum)(int.Parse(nodes[i].InnerText));
                            item.measureUnitForView = MeasureUnitHelper.FindMeasureUnit(mu, false);
                            break;
                        case "ReversBits":
                            item.ReversBits = bool.Parse(nodes[i].InnerText);
                            break;
                        case "BitNumber":
                            item.BitNumber = int.Parse(nodes[i].InnerText);
                            break;
                        case "Format":
                            // The Format node is handled by its own reader. Its false result is
                            // ignored here, and that reader also empties BinaryValueVariants.
                            SetPropertiesForItemParamLabel_Format(item, nodes[i]);
                            break;
                        case "StyleDisabled":
                            // Each state has its own style object, filled from the matching
                            // element's children. A failing style is logged and skipped, and the
                            // rest of the element still loads.
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleDisabled);
                            break;
                        case "StyleCriticalError":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleCriticalError);
                            break;
                        case "StyleNotCriticalError":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleNotCriticalError);
                            break;
                        case "StyleShowValue":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleShowValue);
                            break;
                        case "StyleBadFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleBadFormat);
                            break;
                        case "StyleHLDFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleHLDFormat);
                            break;
                        case "StyleHLAGFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleHLAGFormat);
                            break;
                        case "StyleHLRGFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleHLRGFormat);
                            break;
                        case "ViewOnlyResult":
                            item.ViewOnlyResult = bool.Parse(nodes[i].InnerText);
                            break;
                    }
                }

                return true;
            }
            catch(Exception error)
            {
                InsertLogMessage(error.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Установка свойств элемента отображения температуры схемы из XML-представления
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodes"></param>
        private bool SetPropertiesForItemLabeltemperatureValue(SchemaItemTemperatureLabelValue item, XmlNodeList nodes)
        {
            // Same readers as the value label, plus graph links and a temperature kind. Nodes for
            // NRG, VRG, ImageSoundRG, RGOnOff, Format and StyleHLRGFormat are not read and fall
            // through unmatched.
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "DotDigitCount":
                            item.DotDigitCount = int.Parse(nodes[i].InnerText);
                            break;
                        case "AllowWrite":
                            item.AllowWrite = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AllowSave":
                            item.AllowSave = bool.Parse(nodes[i].InnerText);
                            break;

                        case "SummariValue":
                            item.SummariValue = (TypeSummaryValue)int.Parse(nodes[i].InnerText);
                            break;

                        case "NGD":
                            // Unconvertible threshold text gets the same defaults as in the value
                            // label: NGD 0, VGD 100, NAG 1, VAG 99.
                            double? nGD = nodes[i].InnerText.StringToDouble();
                            if (nGD == null)
                                nGD = 0;
                            item.NGD = nGD;
                            break;
                        case "VGD":
                            double? vGD = nodes[i].InnerText.StringToDouble();
                            if (vGD == null)
                                vGD = 100;
                            item.VGD = vGD;
                            break;
                        case "ImageSoundGD":
                            // An empty element has a null LastChild, which throws and ends the
                            // method with false.
                            item.ImageSoundGD = ByteArrayFromXML(nodes[i].LastChild.NodeType, nodes[i].InnerText);
                            break;
                        case "NAG":
                            double? nAG = nodes[i].InnerText.StringToDouble();
                            if (nAG == null)
                                nAG = 1;
                            item.NAG = nAG;
                            break;
                        case "VAG":
                            double? vAG = nodes[i].InnerText.StringToDouble();
                            if (vAG == null)
                                vAG = 99;
                            item.VAG = vAG;
                            break;
                        case "ImageSoundAG":
                            item.ImageSoundAG = ByteArrayFromXML(nodes[i].LastChild.NodeType, nodes[i].InnerText);
                            break;                    
                        case "GDOnOff":
                            item.GDOnOff = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AGOnOff":
                            item.AGOnOff = bool.Parse(nodes[i].InnerText);
                            break;
                        case "StartValue":
                            item.StartValue = nodes[i].InnerText;
                            break;
                        case "StartText":
                            item.StartText = nodes[i].InnerText;
                            break;
                        case "Separator":
                            // The separator comes from the Value attribute, as in the value-label
                            // reader.
                            for (var j = 0; j < nodes[i].Attributes.Count; j++)
                            {
                                if (nodes[i].Attributes[j].Name == "Value")
                                    item.Separator = nodes[i].Attributes[j].Value;
                            }
                            break;
                        case "EndText":
                            item.EndText = nodes[i].InnerText;
                            break;

                        case "UseSpServerUnit":
                            item.UseSpServerUnit = bool.Parse(nodes[i].InnerText);
                            break;
                        case "ConvertMeasureUnit":
                            item.ConvertMeasureUnit = bool.Parse(nodes[i].InnerText);
                            break;
                        case "MeasureUnit":
                            // The integer is cast to MeasureUnitTypeEnum and resolved through
                            // MeasureUnitHelper before it is stored.
                            var mu = (MeasureUnitTypeEnum)(int.Parse(nodes[i].InnerText));
                            item.measureUnitForView = MeasureUnitHelper.FindMeasureUnit(mu, false);
                            break;
                        case "ReversBits":
                            item.ReversBits = bool.Parse(nodes[i].InnerText);
                            break;
                        case "BitNumber":
                            item.BitNumber = int.Parse(nodes[i].InnerText);
                            break;
                            
                        case "StyleDisabled":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleDisabled);
                            break;
                        case "StyleCriticalError":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleCriticalError);
                            break;
                        case "StyleNotCriticalError":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleNotCriticalError);
                            break;
                        case "StyleShowValue":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleShowValue);
                            break;
                        case "StyleBadFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleBadFormat);
                            break;
                        case "StyleHLDFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleHLDFormat);
                            break;
                        case "StyleHLAGFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleHLAGFormat);
                            break;
                        case "ViewOnlyResult":
                            item.ViewOnlyResult = bool.Parse(nodes[i].InnerText);
                            break;
                        case "IDTemperatureGraph":
                            // The two graph links are stored as plain integers. This reader does
                            // not check that they exist.
                            item.IDTemperatureGraph = int.Parse(nodes[i].InnerText);
                            break;
                        case "IDDispatcherGraph":
                            item.IDDispatcherGraph = int.Parse(nodes[i].InnerText);
                            break;
                       
                        case "TemperatureParam":
                            // The stored integer is cast to TemperatureParamEnum without a range
                            // check.
                            var t = (TemperatureParamEnum)(int.Parse(nodes[i].InnerText));
                            item.TemperatureParam = t;
                            break;
                    }
                }
                return true;
            }
            catch (Exception error)
            {
                InsertLogMessage(error.Message);
                return false;
            }
        }
    }
}
