/*
 * Serializes the symbol scheme control and the schema items it hosts into one XML string, built in
 * memory with XmlDocument and returned as OuterXml. SaveToXmlString writes the scheme-wide
 * settings first, each as a child element of a VspSymbolScheme root with a single Value attribute.
 * It then writes one Item element per SchemaItem child control, filled by the GetPropertiesFrom...
 * writers, which are chosen by runtime type checks. The typeXml argument decides whether the
 * Vzbase-only elements are written: equipment type and ids, parameter code and name, tooltip and
 * selection. FUndoRedoAddList decides whether Selected is written and which path hex-encodes
 * picture bytes. Indentation is built by hand from whitespace nodes appended before each element,
 * so every writer assumes the tab depth of the node it appends to.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ObvaTo.Api;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public partial class VspSymbolScheme : DevExpress.XtraEditors.XtraScrollableControl
    {
        #region Сохранение символьной схемы

        /// <summary>
        /// Builds the document in a fixed order: the root Version attribute, the scheme settings,
        /// the Item elements, then the equipment block when the variant is Vzbase and SumValue is
        /// set. The root comes from LoadXml of a bare element, so the returned string has no XML
        /// declaration. One setting looks like &lt;GridSize Value="10" /&gt;, preceded by a newline
        /// and one tab.
        /// </summary>
        public string SaveToXmlString(TypeXml typeXml)
        {
            // Создаем документ с учетом пространства имен.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<VspSymbolScheme/>");

            XmlAttribute attr;

            // Создаем атрибут для типа схемы.
            attr = doc.CreateAttribute("Version");
            // Version is the only attribute on the root. Every other scheme setting below becomes
            // a child element that carries a single Value attribute.
            attr.Value = FSchemaVersion;
            doc.DocumentElement.Attributes.Append(attr);

            // NameSchema
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            // Declared here but used only when the Item elements are created in the loop further
            // down.
            XmlElement element;
            // Each setting is preceded by a newline-plus-tab whitespace node. OuterXml emits these
            // nodes verbatim, which puts one indented setting on each line.
            XmlNode parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("NameSchema"));
            attr = doc.CreateAttribute("Value");
            attr.Value = SymbolSchema.NameSchema;
            parent_node.Attributes.Append(attr);

            // WidthSchema
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("WidthSchema"));
            attr = doc.CreateAttribute("Value");
            // Width and Height are the current size of this control itself, read at save time, not
            // values stored in SymbolSchema.
            attr.Value = Width.ToString();
            parent_node.Attributes.Append(attr);

            // HeightSchema
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("HeightSchema"));
            attr = doc.CreateAttribute("Value");
            attr.Value = Height.ToString();
            parent_node.Attributes.Append(attr);

            // UseGrid
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("UseGrid"));
            attr = doc.CreateAttribute("Value");
            // bool.ToString gives "True" or "False", so boolean settings are written capitalized.
            attr.Value = UseGrid.ToString();
            parent_node.Attributes.Append(attr);

            // GridSize
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("GridSize"));
            attr = doc.CreateAttribute("Value");
            attr.Value = GridSize.ToString();
            parent_node.Attributes.Append(attr);

            // EquipType is written only for the Vzbase variant. Any other TypeXml value produces a
            // document without this element.
            if (typeXml == TypeXml.Vzbase)
            {
                // EquipType
                doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
                parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("EquipType"));
                attr = doc.CreateAttribute("Value");
                attr.Value = EquipIdType.ToString();
                parent_node.Attributes.Append(attr);
            }

            //CountRetry
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("CountRetry"));
            attr = doc.CreateAttribute("Value");
            // From here on, most settings come from the SymbolSchema model rather than from the
            // control's own properties. BackColor is the exception.
            attr.Value = SymbolSchema.CountRetry.ToString();
            parent_node.Attributes.Append(attr);

            //ServerPause
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("ServerPause"));
            attr = doc.CreateAttribute("Value");
            attr.Value = SymbolSchema.ServerPause.ToString();
            parent_node.Attributes.Append(attr);

            //UseSystemUnit
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("UseSystemUnit"));
            attr = doc.CreateAttribute("Value");
            attr.Value = SymbolSchema.UseSystemUnit.ToString();
            parent_node.Attributes.Append(attr);

            //SoundPause
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("SoundPause"));
            attr = doc.CreateAttribute("Value");
            attr.Value = SymbolSchema.SoundPause.ToString();
            parent_node.Attributes.Append(attr);

            //AutoLoadWhile
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("AutoLoadWhile"));
            attr = doc.CreateAttribute("Value");
            attr.Value = SymbolSchema.AutoLoadWhile.ToString();
            parent_node.Attributes.Append(attr);

            //AutoUpdateArch
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("AutoUpdateArch"));
            attr = doc.CreateAttribute("Value");
            attr.Value = SymbolSchema.AutoUpdateArch.ToString();
            parent_node.Attributes.Append(attr);

            //CountDay
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("CountDay"));
            attr = doc.CreateAttribute("Value");
            attr.Value = SymbolSchema.CountDay.ToString();
            parent_node.Attributes.Append(attr);

            //TypeArch
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("TypeArch"));
            attr = doc.CreateAttribute("Value");
            // TypeArch is cast to int, so the numeric enum value is stored instead of its name. A
            // member whose value is 2 is written as "2".
            attr.Value = ((int)SymbolSchema.TypeArch).ToString();
            parent_node.Attributes.Append(attr);

            //BackColor
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("BackColor"));
            attr = doc.CreateAttribute("Value");
            // ToArgb packs alpha, red, green and blue into one int, and X8 prints it as eight hex
            // digits in two's complement. Opaque white (-1) becomes "FFFFFFFF" and opaque red
            // becomes "FFFF0000".
            attr.Value = string.Format("{0:X8}", BackColor.ToArgb());
            parent_node.Attributes.Append(attr);

            //SumValue
            doc.DocumentElement.AppendChild(doc.CreateWhitespace("\r\n\t"));
            parent_node = doc.DocumentElement.AppendChild(doc.CreateElement("SumValue"));
            attr = doc.CreateAttribute("Value");
            // SumValue is written here and is also checked after the item loop, where it decides
            // whether the equipment block is added.
            attr.Value = SymbolSchema.SumValue.ToString();
            parent_node.Attributes.Append(attr);

            //Items
            Control[] ctrls = (from Control it in Controls where it is SchemaItem select it).ToArray();
            XmlWhitespace spaces;
            // Walks Controls from the last index down to 0. In WinForms index 0 is the front of
            // the z-order, so the back-most items are written first and the front-most last.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                // Child controls that are not SchemaItem are skipped and leave nothing in the XML.
                if (Controls[i] is SchemaItem)
                {
                    var item = (SchemaItem)Controls[i];

                    //Создаем новый блок для схемы.
                    spaces = doc.CreateWhitespace("\r\n\t");
                    doc.DocumentElement.AppendChild(spaces);
                    element = doc.CreateElement("Item");
                    // AppendChild returns the appended node, so node_Item is the same Item
                    // element. The writers add its children with two-tab indentation.
                    XmlNode node_Item = doc.DocumentElement.AppendChild(element);

                    // Создаем атрибут для типа элемента.
                    attr = doc.CreateAttribute("Type");
                    // The item type goes into an attribute on Item, so it can be read before any
                    // child element.
                    attr.Value = item.ItemType.ToString();
                    element.Attributes.Append(attr);

                    //Свойства больше общих 
                    GetPropertiesFromItem(doc, node_Item, element, item, typeXml);

                    // The common properties have already been written at this point. The type
                    // checks below are independent ifs, not else-ifs: an item that passes more
                    // than one test gets every matching block appended, in the order listed.
                    if (item is SchemaItemLabel)
                    {
                        GetPropertiesFromItemLabel(doc, node_Item, element, (SchemaItemLabel)item);
                    }

                    // SchemaItemLabelTime is passed to the same label writer, so it is stored with
                    // the label element set: AllowBorder through the StyleNormal block.
                    if (item is SchemaItemLabelTime)
                    {
                        GetPropertiesFromItemLabel(doc, node_Item, element, (SchemaItemLabelTime)item);
                    }

                    if (item is SchemaItemPict)
                    {
                        GetPropertiesFromItemPict(doc, node_Item, element, (SchemaItemPict)item);
                    }

                    if (item is SchemaItemGrphObj)
                    {
                        GetPropertiesFromItemGrphObj(doc, node_Item, element, (SchemaItemGrphObj)item);
                    }

                    if (item is SchemaItemLabelValue)
                    {
                        GetPropertiesFromItemLabelValue(doc, node_Item, element, (SchemaItemLabelValue)item);
                    }

                    if (item is SchemaItemTemperatureLabelValue)
                    {
                        GetPropertiesFromItemLabelTemperatureValue(doc, node_Item, element, (SchemaItemTemperatureLabelValue)item);
                    }

                    if (item is SchemaItemTempGraphLabelValue)
                    {
                        GetPropertiesFromItemTempGraphLabelValue(doc, node_Item, element, (SchemaItemTempGraphLabelValue)item);
                    }

                    if (item is SchemaItemPictValue)
                    {
                        GetPropertiesFromItemPictValue(doc, node_Item, element, (SchemaItemPictValue)item);
                    }

                    if (item is SchemaItemButValue)
                    {
                        GetPropertiesFromItemButValue(doc, node_Item, element, (SchemaItemButValue)item);
                    }

                    if (item is SchemaItemGrphObjValue)
                    {
                        GetPropertiesFromItemGrphObjValue(doc, node_Item, element, (SchemaItemGrphObjValue)item);
                    }

                    if (item is SchemaItemGroup)
                    {
                        // The group, graph, table, dispatcher table and spreadsheet writers are
                        // the only ones here that also receive typeXml.
                        GetPropertiesFromGroupBox(doc, node_Item, element, (SchemaItemGroup)item, typeXml);
                    }

                    if (item is SchemaItemGrph)
                    {
                        GetPropertiesFromGrph(doc, node_Item, element, (SchemaItemGrph)item, typeXml);
                    }

                    if (item is SchemaItemTbl)
                    {
                        GetPropertiesFromTbl(doc, node_Item, element, (SchemaItemTbl)item, typeXml);
                    }

                    if (item is SchemaItemDispatcherGraphTbl)
                    {
                        GetPropertiesFromDispatcherGraphTbl(doc, node_Item, element, (SchemaItemDispatcherGraphTbl)item, typeXml);
                    }

                    if (item is SchemaItemSpreadsheet)
                    {
                        GetPropertiesFromSpreadsheet(doc, node_Item, element, (SchemaItemSpreadsheet)item, typeXml);
                    }

                    // Закончили создавать блок для рисунка - устанавливаем пробелы и энтер
                    spaces = doc.CreateWhitespace("\r\n\t");
                    // This trailing whitespace inside Item puts its end tag on its own line at one
                    // tab, matching the start tag.
                    node_Item.AppendChild(spaces);
                }
            }

            // The equipment block goes into the same document after all items. It is written only
            // when both the Vzbase variant and SumValue hold.
            if (typeXml == TypeXml.Vzbase && SymbolSchema.SumValue)
            {
                SaveEquipsToXmlString(doc);
            }

            spaces = doc.CreateWhitespace("\r\n");
            // A final newline without tabs places the closing tag of the root at column zero.
            doc.DocumentElement.AppendChild(spaces);
            // OuterXml serializes the whole tree, including every whitespace node, exactly as
            // built.
            return doc.OuterXml;
        }

        /// <summary>
        /// Получить параметры для стиля элемента
        /// </summary>
        /// <param name="doc">документ</param>
        /// <param name="parent_node">родительский узел</param>
        /// <param name="item">Пришедший элемент</param>
        /// <param name="itemStyle">стиль</param>
        private void GetPropertiesFromItem_Style(XmlDocument doc, XmlNode parent_node, SchemaItem item, SchemaItemStyle itemStyle)
        {
            XmlText text;

            //Сформировали папку
            parent_node.AppendChild(doc.CreateWhitespace("\r\n\t\t"));
            // The element name comes from itemStyle.Name, so it must be a valid XML name. This
            // method has no try block of its own, so any exception raised here is caught and
            // logged by the calling writer.
            XmlNode node_Style = parent_node.AppendChild(doc.CreateElement(itemStyle.Name));

            node_Style.AppendChild(doc.CreateWhitespace("\r\n\t\t\t"));
            XmlElement el = doc.CreateElement("BackColor");
            XmlNode node_BackColor = node_Style.AppendChild(el);
            // Style colors are stored as element text rather than as Value attributes, in the same
            // X8 ARGB hex form as the scheme BackColor.
            text = doc.CreateTextNode(string.Format("{0:X8}", itemStyle.BackColor.ToArgb()));
            node_BackColor.AppendChild(text);

            node_Style.AppendChild(doc.CreateWhitespace("\r\n\t\t\t"));
            el = doc.CreateElement("ForeColor");
            XmlNode node_ForeColor = node_Style.AppendChild(el);
            text = doc.CreateTextNode(string.Format("{0:X8}", itemStyle.ForeColor.ToArgb()));
            node_ForeColor.AppendChild(text);

            // Font is optional. With a null font the style element holds only the two color
            // elements, and the Font subtree is absent rather than empty.
            if (itemStyle.Font != null)
            {
                node_Style.AppendChild(doc.CreateWhitespace("\r\n\t\t\t"));
                XmlNode node_Font = node_Style.AppendChild(doc.CreateElement("Font"));

                // Children of Font are indented four tabs, one deeper than the style's own
                // children.
                node_Font.AppendChild(doc.CreateWhitespace("\r\n\t\t\t\t"));
                XmlNode node_Font_Name = node_Font.AppendChild(doc.CreateElement("Name"));
                text = doc.CreateTextNode(itemStyle.Font.Name);
                node_Font_Name.AppendChild(text);

                node_Font.AppendChild(doc.CreateWhitespace("\r\n\t\t\t\t"));
                XmlNode node_Font_Size = node_Font.AppendChild(doc.CreateElement("Size"));
                // F2 formats with the current culture: 8.25 becomes "8.25" and 9 becomes "9.00".
                // The decimal separator follows the thread culture, so it is a comma under
                // cultures that use one.
                text = doc.CreateTextNode(string.Format("{0:F2}", itemStyle.Font.Size));
                node_Font_Size.AppendChild(text);

                node_Font.AppendChild(doc.CreateWhitespace("\r\n\t\t\t\t"));
                XmlNode node_Font_Bold = node_Font.AppendChild(doc.CreateElement("Bold"));
                // Each font flag is written as "True" or "False" through bool.ToString.
                text = doc.CreateTextNode(itemStyle.Font.Bold.ToString());
                node_Font_Bold.AppendChild(text);

                node_Font.AppendChild(doc.CreateWhitespace("\r\n\t\t\t\t"));
                XmlNode node_Font_Italic = node_Font.AppendChild(doc.CreateElement("Italic"));
                text = doc.CreateTextNode(itemStyle.Font.Italic.ToString());
                node_Font_Italic.AppendChild(text);

                node_Font.AppendChild(doc.CreateWhitespace("\r\n\t\t\t\t"));
                XmlNode node_Font_Underline = node_Font.AppendChild(doc.CreateElement("Underline"));
                text = doc.CreateTextNode(itemStyle.Font.Underline.ToString());
                node_Font_Underline.AppendChild(text);

                node_Font.AppendChild(doc.CreateWhitespace("\r\n\t\t\t\t"));
                XmlNode node_Font_Strikeout = node_Font.AppendChild(doc.CreateElement("Strikeout"));
                text = doc.CreateTextNode(itemStyle.Font.Strikeout.ToString());
                node_Font_Strikeout.AppendChild(text);

                // This whitespace puts the Font end tag on its own line at three tabs, aligned
                // with its start tag.
                node_Font.AppendChild(doc.CreateWhitespace("\r\n\t\t\t"));
            }

            // Closes the style element at two tabs so its end tag lines up with the other children
            // of Item.
            node_Style.AppendChild(doc.CreateWhitespace("\r\n\t\t"));
        }

        /// <summary>
        /// Получить параметры элемента
        /// </summary>
        /// <param name="doc">документ</param>
        /// <param name="node_Item">родительский узел</param>
        /// <param name="el">Элемент</param>
        /// <param name="item">Основной элемент</param>
        private void GetPropertiesFromItem(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItem item, TypeXml typeXml)
        {
            // Everything runs inside one try. If a getter throws, the elements appended so far
            // stay in the Item, the message goes to InsertLogMessage, and the rest of this block
            // is skipped while the caller goes on to the type-specific writers.
            try
            {
                XmlText text;

                //IDItem
                XmlWhitespace spaces = doc.CreateWhitespace("\r\n\t\t");
                // IDItem and IDParentItem are written for every item in every variant, and they
                // come before all other child elements.
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("IDItem");
                text = doc.CreateTextNode(item.IDItem.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //IDParentItem
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("IDParentItem");
                text = doc.CreateTextNode(item.IDParentItem.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //ParamCode
                if (item.IDParam >= 0 && typeXml == TypeXml.Vzbase)
                {
                    spaces = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(spaces);
                    el = doc.CreateElement("ParamCode");
                    text = doc.CreateTextNode(item.IDParam.ToString());
                    node_Item.AppendChild(el).AppendChild(text);

                    spaces = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(spaces);
                    el = doc.CreateElement("ChanelNumber");
                    text = doc.CreateTextNode(item.ChanelNumberParam.ToString());
                    node_Item.AppendChild(el).AppendChild(text);
                }

                //NameParam
                if (typeXml == TypeXml.Vzbase)
                {
                    // ParamName is written for every Vzbase item, including items whose IDParam is
                    // negative and so have no ParamCode.
                    spaces = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(spaces);
                    el = doc.CreateElement("ParamName");
                    text = doc.CreateTextNode(item.NameParam);
                    node_Item.AppendChild(el).AppendChild(text);
                }

                //ItemLeft
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                // Left and Top are the item's location relative to the client area of its parent
                // control, as WinForms reports them.
                el = doc.CreateElement("Left");
                text = doc.CreateTextNode(item.Left.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //ItemTop
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("Top");
                text = doc.CreateTextNode(item.Top.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //ItemWidth
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("Width");
                text = doc.CreateTextNode(item.Width.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //ItemHeight
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("Height");
                text = doc.CreateTextNode(item.Height.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //ColumnTbl
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                // ColumnTbl and RowTbl are written for every item, whatever its type and variant.
                el = doc.CreateElement("ColumnTbl");
                text = doc.CreateTextNode(item.ColumnTbl.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //RowdTbl
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("RowTbl");
                text = doc.CreateTextNode(item.RowTbl.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //TypeParam
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("TypeParam");
                // The value is taken from TypeParamMelviza but stored under the element name
                // TypeParam.
                text = doc.CreateTextNode(item.TypeParamMelviza.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                // EquipID, EquipIdAsoi, EquipTypeID, ToolTip and possibly Selected form the
                // Vzbase-only tail of the common block.
                if (typeXml == TypeXml.Vzbase)
                {
                    //EquipID
                    spaces = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(spaces);
                    el = doc.CreateElement("EquipID");
                    text = doc.CreateTextNode(item.EquipID.ToString());
                    node_Item.AppendChild(el).AppendChild(text);

                    //EquipIdAsoi
                    spaces = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(spaces);
                    el = doc.CreateElement("EquipIdAsoi");
                    text = doc.CreateTextNode(item.EquipIdAsoi.ToString());
                    node_Item.AppendChild(el).AppendChild(text);

                    //EquipTypeID
                    spaces = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(spaces);
                    el = doc.CreateElement("EquipTypeID");
                    text = doc.CreateTextNode(item.EquipTypeID.ToString());
                    node_Item.AppendChild(el).AppendChild(text);

                    //ToolTip
                    spaces = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(spaces);
                    el = doc.CreateElement("ToolTip");
                    text = doc.CreateTextNode(item.ToolTip);
                    node_Item.AppendChild(el).AppendChild(text);

                    //Selected
                    if (FUndoRedoAddList)
                    {
                        // Selected is written only when FUndoRedoAddList is true. The same item
                        // saved with the flag off has no Selected element.
                        spaces = doc.CreateWhitespace("\r\n\t\t");
                        node_Item.AppendChild(spaces);
                        el = doc.CreateElement("Selected");
                        text = doc.CreateTextNode(item.Selected.ToString());
                        node_Item.AppendChild(el).AppendChild(text);
                    }
                }
            }
            catch (Exception ex) { InsertLogMessage(ex.Message); }
        }

        /// <summary>
        /// Получить параметры элемента label
        /// </summary>
        /// <param name="doc">документ</param>
        /// <param name="node_Item">родительский узел</param>
        /// <param name="el">Элемент</param>
        /// <param name="item">основной элемент</param>
        private void GetPropertiesFromItemLabel(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemLabel item)
        {
            // Same pattern as the common writer: a failure logs the message and leaves the label
            // elements written up to that point in place.
            try
            {
                XmlText text;

                //AllowBorder
                XmlWhitespace spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("AllowBorder");
                text = doc.CreateTextNode(item.AllowBorder.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //LinkSchemaType
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("LinkSchemaType");
                text = doc.CreateTextNode(item.LinkSchemaType.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //LinkSchema
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("LinkSchema");
                text = doc.CreateTextNode(item.LinkSchema.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //LinkEquip
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("LinkEquip");
                text = doc.CreateTextNode(item.LinkEquip.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //PositionText
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("TextAlign");
                // The "D" format writes the decimal numeric value for an enum, and plain decimal
                // for an integer, rather than a member name.
                text = doc.CreateTextNode(item.TextAlign.ToString("D"));
                node_Item.AppendChild(el).AppendChild(text);

                //DefaultText
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("DefaultText");
                // The style block is appended last, after DefaultText. StyleNormal is the only
                // style this writer passes on.
                text = doc.CreateTextNode(item.DefaultText);
                node_Item.AppendChild(el).AppendChild(text);

                //StyleNormal
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleNormal);
            }
            catch (Exception ex) { InsertLogMessage(ex.Message); }
        }

        /// <summary>
        /// Получить параметры элемента picture
        /// </summary>
        /// <param name="doc">документ</param>
        /// <param name="node_Item">родительский узел</param>
        /// <param name="el">Элемент</param>
        /// <param name="item">основной элемент</param>
        private void GetPropertiesFromItemPict(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemPict item)
        {
            // A failure is logged and caught here, so a bad image does not stop the remaining
            // items from being saved.
            try
            {
                XmlNode child_Node;
                XmlText text;

                //RotatePict
                XmlWhitespace spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("RotatePict");
                text = doc.CreateTextNode(item.RotatePict.ToString());
                // child_Node is the appended element, and the text is added to it in a separate
                // step.
                child_Node = node_Item.AppendChild(el);
                child_Node.AppendChild(text);

                //ImagePict
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("ImagePict");
                // The ImagePict element is always appended. The branches below only decide what
                // its CDATA section contains.
                child_Node = node_Item.AppendChild(el);

                if (item.ImagePict != null)
                {
                    MemoryStream ms = new MemoryStream(item.ImagePict);
                    // Each byte is written as two hex digits inside CDATA, so 3 bytes become 6
                    // characters, for a normal save and for an undo/redo snapshot alike, so any
                    // bytes read back unchanged.
                    if (!FUndoRedoAddList)
                    {
                        // A MemoryStream built over an array starts at position 0, so this reset
                        // only makes the starting point explicit before the read loop.
                        ms.Position = 0;
                        StringBuilder sb = new StringBuilder();
                        while (ms.Position < ms.Length)
                        {
                            // ReadByte returns each byte as an int from 0 to 255, so X2 gives
                            // exactly two uppercase hex digits. The loop ends once Position
                            // reaches Length.
                            sb.Append(string.Format("{0:X2}", ms.ReadByte()));
                        }

                        var cdata = doc.CreateCDataSection(sb.ToString());
                        child_Node.AppendChild(cdata);
                    }
                    else
                    {
                        // BitConverter.ToString separates bytes with dashes, as in 0A-FF-01.
                        // Removing the dashes gives 0AFF01, the same text the loop above would
                        // produce.
                        child_Node.AppendChild(doc.CreateCDataSection(BitConverter.ToString(ms.ToArray()).Replace("-", "")));
                    }
                    // Close runs only on the normal path. If an exception is thrown earlier, the
                    // catch below handles it instead.
                    ms.Close();
                }
                else
                {
                    // A null image becomes an empty CDATA section, so readers always find an
                    // ImagePict element, containing <![CDATA[]]>.
                    var cdata = doc.CreateCDataSection("");
                    child_Node.AppendChild(cdata);
                }

                //UseDefaultText
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("UseDefaultText");
                // UseDefaultText is the last element this writer appends for a picture item.
                text = doc.CreateTextNode(item.UseDefaultText.ToString());
                child_Node = node_Item.AppendChild(el);
                child_Node.AppendChild(text);
            }
            catch (Exception ex) { InsertLogMessage(ex.Message); }
        }

        /// <summary>
        /// Получить параметры элемента grphobj
        /// </summary>
        /// <param name="doc">документ</param>
        /// <param name="node_Item">родительский узел</param>
        /// <param name="el">Элемент</param>
        /// <param name="item">основной элемент</param>
        private void GetPropertiesFromItemGrphObj(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemGrphObj item)
        {
            // Each graphic-object element is written in turn. An exception logs its message, skips
            // the remaining elements, and keeps the ones already written.
            try
            {
                XmlWhitespace spaces;
                XmlText text;

                //TypeObj
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("TypeObj");
                text = doc.CreateTextNode(item.TypeObj.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //RotateObj
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("RotateObj");
                text = doc.CreateTextNode(item.RotateObj.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //ObjGradientDepth
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                // The element names written here, DepthGradient, ParityLengths and ObjBackColor,
                // are what appears in the XML, whatever the comments above them say.
                el = doc.CreateElement("DepthGradient");
                text = doc.CreateTextNode(item.DepthGradient.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //ObjParityLengths
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("ParityLengths");
                text = doc.CreateTextNode(item.ParityLengths.ToString());
                node_Item.AppendChild(el).AppendChild(text);

                //BackColor 
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("ObjBackColor");
                // The object color uses the same X8 ARGB hex text as the other colors, so opaque
                // black is written as "FF000000".
                text = doc.CreateTextNode(string.Format("{0:X8}", item.ObjBackColor.ToArgb()));
                node_Item.AppendChild(el).AppendChild(text);

                //UseDefaultText
                spaces = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(spaces);
                el = doc.CreateElement("UseDefaultText");
                text = doc.CreateTextNode(item.UseDefaultText.ToString());
                node_Item.AppendChild(el).AppendChild(text);
            }
            catch (Exception ex) { InsertLogMessage(ex.Message); }
        }
        #endregion
    }
}
