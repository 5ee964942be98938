/*
 * Writes the properties of schema items into an XmlDocument as child elements of "Item" nodes, and
 * moves the finished XML text to and from disk. Each writer gets the shared document plus the node
 * of the item being written. It adds a whitespace node and then an element for every property, so
 * each value sits on its own indented line. Container items (group, graph, table, dispatcher
 * table, spreadsheet) first write their own fields. They then append a new "Item" to the document
 * root for every SchemaItem child and dispatch it to the matching writers, so nested items come
 * out as a flat list under the root. Writers log and swallow their exceptions, while
 * GetEquipTypeFromXmlString lets its exceptions reach the caller.
 */
using System;
using System.Text;
using System.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid;
using System.Xml;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Data;
using System.IO.Ports;
using ObvaTo;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Класс Графический элемент представления
    /// 
    /// </summary>
    public partial class VspSymbolScheme : XtraScrollableControl
    {
        /* Методы */

        /// <summary>
        /// Свойства элемента
        /// </summary>
        private void GetPropertiesFromItemPictValue(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemPictValue item)
        {
            // Appends AllowSave, AllowBlink and BitNumber, then four style blocks, into node_Item.
            // Each value's text is whatever its ToString gives, for a bool True or False. The el
            // argument is only scratch: reassigning it does not change the caller's variable. An
            // exception is logged and swallowed, so the elements appended before the failure stay
            // in the document and the caller goes on saving.
            try
            {
                XmlText t_Type;
                //1. СОХРАНЕНИЕ СВОЙСТВ:
                XmlWhitespace ws;
                // The "\r\n\t\t" text puts each property element on its own line, two tabs deep,
                // under an Item element that sits one tab deep under the root.
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                //1.0 AllowSave - Разрешить сохранять свойства/значения элемента в БД;
                el = doc.CreateElement("AllowSave");
                t_Type = doc.CreateTextNode(item.AllowSave.ToString());
                // AppendChild returns the node it appended, so the chained call puts the text
                // inside the new element: a true AllowSave becomes <AllowSave>True</AllowSave>.
                node_Item.AppendChild(el).AppendChild(t_Type);
                //1.0 AllowBlink - фон.действие = Мигать;
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AllowBlink");
                t_Type = doc.CreateTextNode(item.AllowBlink.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                //2.9 BitNumber -Номер отображаемого бита (0 - любой бит вкл.)
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("BitNumber");
                t_Type = doc.CreateTextNode(item.BitNumber.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                //3. Стили
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleDisabled);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleCriticalError);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleNotCriticalError);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleBadFormat);
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
                
            }
        }
        /// <summary>
        /// Свойства элемента
        /// </summary>
        private void GetPropertiesFromItemButValue(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemButValue item)
        {
            // Same layout as the PictValue writer, but AllowAck takes the place of AllowBlink and
            // six style blocks are written instead of four.
            try
            {
                XmlText t_Type;
                //1. СОХРАНЕНИЕ СВОЙСТВ:
                XmlWhitespace ws;
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                //1.0 AllowSave - Разрешить сохранять свойства/значения элемента в БД;
                el = doc.CreateElement("AllowSave");
                t_Type = doc.CreateTextNode(item.AllowSave.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                //1.0 AllowAck - действие = Подтверждение;
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AllowAck");
                t_Type = doc.CreateTextNode(item.AllowAck.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                //2.9 BitNumber -Номер отображаемого бита (0 - любой бит вкл.)
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("BitNumber");
                t_Type = doc.CreateTextNode(item.BitNumber.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                //3. Стили
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleDisabled);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleCriticalError);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleNotCriticalError);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleBadFormat);
                // The On and Off format styles follow the four styles shared with the PictValue
                // writer, making six style blocks for a button item.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleOnFormat);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleOffFormat);
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
            }
        }


        /// <summary>
        /// Свойства элемента
        /// </summary>
        private void GetPropertiesFromItemGrphObjValue(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemGrphObjValue item)
        {
            // Writes only AllowSave and BitNumber as plain elements, with no AllowBlink or
            // AllowAck, then the same six style blocks as the button writer in the same order.
            try
            {
                XmlText t_Type;
                //1. СОХРАНЕНИЕ СВОЙСТВ:
                XmlWhitespace ws;
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                //1.0 AllowSave - Разрешить сохранять свойства/значения элемента в БД;
                el = doc.CreateElement("AllowSave");
                t_Type = doc.CreateTextNode(item.AllowSave.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                //2.9 BitNumber -Номер отображаемого бита (0 - любой бит вкл.)
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("BitNumber");
                t_Type = doc.CreateTextNode(item.BitNumber.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                //3. Стили
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleDisabled);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleCriticalError);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleNotCriticalError);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleBadFormat);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleOnFormat);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleOffFormat);
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
            }
        }

        /// <summary>
        /// Свойства элемента
        /// </summary>
        private void GetPropertiesFromGroupBox(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemGroup item, ObvaTo.Data.SymbolSchema.TypeXml typeXml)
        {
            // Writes a group item and everything inside it. The group's own text properties go
            // into its node first. Then each SchemaItem child becomes a separate Item under the
            // document root, carrying the common properties followed by its type-specific
            // properties. A nested group recurses through this same method.
            try
            {
                //1. Текст элемента
                GetPropertiesFromItemLabelValue(doc, node_Item, el, item);

                XmlElement el_Item;
                //2. Сохранение параметров дочерних элементов панели
                for (int i = item.Controls.Count - 1; i >= 0; i--)
                {
                    // Controls that are not SchemaItem are skipped and leave nothing in the file.
                    if (item.Controls[i] is SchemaItem)
                    {
                        SchemaItem item_Item = (SchemaItem)item.Controls[i];
                        XmlWhitespace ws;
                        ws = doc.CreateWhitespace("\r\n\t");
                        // The child is appended to the document root, not to the group's node. The
                        // file therefore does not show parent and child by nesting, and each child
                        // Item appears after its container's Item.
                        doc.DocumentElement.AppendChild(ws);
                        el_Item = doc.CreateElement("Item");
                        // From here node_Item points at the child's new element. The group's node
                        // is no longer reachable, which is harmless because the group's own
                        // properties were already written at the top.
                        node_Item = doc.DocumentElement.AppendChild(el_Item);
                        // The Type attribute holds ItemType as text, giving a reader the item kind
                        // before it reads the child elements.
                        XmlAttribute att = doc.CreateAttribute("Type");
                        att.Value = item_Item.ItemType.ToString();
                        el_Item.Attributes.Append(att);
                        // Common properties are written for every child before any type-specific
                        // ones, so they always come first in the child's element.
                        GetPropertiesFromItem(doc, node_Item, el_Item, item_Item, typeXml);
                        // These are independent if statements, not else-if. An item that passes
                        // several "is" tests gets every matching writer in turn, in the order
                        // listed here.
                        if (item_Item is SchemaItemLabel)
                        {//SchemaItemLabel - статический текст
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabel)item_Item);
                        }
                        if (item_Item is SchemaItemLabelTime)
                        {//SchemaItemLabelTime - отображение времени
                            // A time label is written with the same label writer as a static text
                            // label.
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabelTime)item_Item);
                        }
                        if (item_Item is SchemaItemPict)
                        {//SchemaItemPict - отображение битовой маски
                            GetPropertiesFromItemPict(doc, node_Item, el_Item, (SchemaItemPict)item_Item);
                        }
                        if (item_Item is SchemaItemGrphObj)
                        {//SchemaItemGrphObj - отображение графического объекта
                            GetPropertiesFromItemGrphObj(doc, node_Item, el_Item, (SchemaItemGrphObj)item_Item);
                        }
                        if (item_Item is SchemaItemLabelValue)
                        {//SchemaItemLabelValue - отображение значения
                            GetPropertiesFromItemLabelValue(doc, node_Item, el_Item, (SchemaItemLabelValue)item_Item);
                        }
                        if (item_Item is SchemaItemTemperatureLabelValue)
                        {//SchemaItemLabelValue - отображение значения температуры
                            GetPropertiesFromItemLabelTemperatureValue(doc, node_Item, el_Item, (SchemaItemTemperatureLabelValue)item_Item);
                        }
                        if (item_Item is SchemaItemTempGraphLabelValue)
                        {//SchemaItemLabelValue - отображение значения температуры
                            GetPropertiesFromItemTempGraphLabelValue(doc, node_Item, el_Item, (SchemaItemTempGraphLabelValue)item_Item);
                        }
                        if (item_Item is SchemaItemPictValue)
                        {//SchemaItemLabelValue - отображение битовой маски по значению
                            GetPropertiesFromItemPictValue(doc, node_Item, el_Item, (SchemaItemPictValue)item_Item);
                        }
                        if (item_Item is SchemaItemButValue)
                        {//SchemaItemButton - кнопка с заданными свойствами
                            GetPropertiesFromItemButValue(doc, node_Item, el_Item, (SchemaItemButValue)item_Item);
                        }
                        if (item_Item is SchemaItemGrphObjValue)
                        {//SchemaItemLabelGrphObjValue - графический объект, у которого поля доступны по номеру бита
                            GetPropertiesFromItemGrphObjValue(doc, node_Item, el_Item, (SchemaItemGrphObjValue)item_Item);
                        }
                        if (item_Item is SchemaItemGroup)
                        {//SchemaItemPanel - группировка элементов
                            // The recursive call appends the nested group's own children to the
                            // root as well, so any depth of nesting still yields Items one tab
                            // deep.
                            GetPropertiesFromGroupBox(doc, node_Item, el_Item, (SchemaItemGroup)item_Item, typeXml);
                        }
                        if (item_Item is SchemaItemGrph)
                        {//SchemaItemGrph - график
                            GetPropertiesFromGrph(doc, node_Item, el_Item, (SchemaItemGrph)item_Item, typeXml);
                        }
                        if (item_Item is SchemaItemTbl)
                        {//SchemaItemTbl - таблица
                            GetPropertiesFromTbl(doc, node_Item, el_Item, (SchemaItemTbl)item_Item, typeXml);
                        }
                        if (item_Item is SchemaItemDispatcherGraphTbl)
                        {//SchemaItemDispatcherGraphTbl - таблица графиков диспетчера
                            GetPropertiesFromDispatcherGraphTbl(doc, node_Item, el_Item, (SchemaItemDispatcherGraphTbl)item_Item, typeXml);
                        }
                        if (item_Item is SchemaItemSpreadsheet)
                        {
                            GetPropertiesFromSpreadsheet(doc, node_Item, el_Item, (SchemaItemSpreadsheet)item_Item, typeXml);
                        }
                        // This final whitespace sits inside the child's element, so its end tag
                        // starts on a new line indented one tab.
                        ws = doc.CreateWhitespace("\r\n\t");
                        node_Item.AppendChild(ws);
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
            }
        }

        /// <summary>
        /// Свойства элемента График
        /// </summary>
        private void GetPropertiesFromGrph(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemGrph item, ObvaTo.Data.SymbolSchema.TypeXml typeXml)
        {
            // Writes the graph's scalar settings and two grid colours into its node, then emits
            // each SchemaItem child as a root-level Item. Only the three label kinds get
            // type-specific properties. Any other SchemaItem child still gets an Item with the
            // common properties only. Exceptions are logged and swallowed like the other writers.
            try
            {
                //1. Свойства
                XmlText t_Type;
                //1. СОХРАНЕНИЕ СВОЙСТВ:
                XmlWhitespace ws;
                //1.1 TypeGrph - Тип графика
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("TypeGrph");
                t_Type = doc.CreateTextNode(item.TypeGrph.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("CountMinorGridHeight");
                t_Type = doc.CreateTextNode(item.CountMinorGridHeight.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("CountMinorGridWidth");
                t_Type = doc.CreateTextNode(item.CountMinorGridWidth.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("DpzTime");
                t_Type = doc.CreateTextNode(item.DpzTime.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("BufVal");
                t_Type = doc.CreateTextNode(item.BufVal.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AutoSizeCheck");
                t_Type = doc.CreateTextNode(item.AutoSizeCheck.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AutoSortCheck");
                t_Type = doc.CreateTextNode(item.AutoSortCheck.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("MajorGridColor");
                // ToArgb gives a signed int. The mask and the uint cast make it print as eight
                // unsigned hex digits AARRGGBB: opaque red, ToArgb -65536, is written as
                // "FFFF0000".
                t_Type = doc.CreateTextNode(String.Format("{0:X8}", (uint)(item.MajorGridColor.ToArgb() & 0xff_ff_ff_ff)));
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("MinorGridColor");
                t_Type = doc.CreateTextNode(String.Format("{0:X8}", (uint)(item.MinorGridColor.ToArgb() & 0xff_ff_ff_ff)));
                node_Item.AppendChild(el).AppendChild(t_Type);
                XmlElement el_Item;
                //2.1 Параметры осей
                for (int i = item.Controls.Count - 1; i >= 0; i--)
                {
                    if (item.Controls[i] is SchemaItem)
                    {
                        SchemaItem item_Item = (SchemaItem)item.Controls[i];
                        XmlWhitespace ws_Item;
                        ws_Item = doc.CreateWhitespace("\r\n\t");
                        doc.DocumentElement.AppendChild(ws_Item);
                        el_Item = doc.CreateElement("Item");
                        node_Item = doc.DocumentElement.AppendChild(el_Item);
                        XmlAttribute att = doc.CreateAttribute("Type");
                        att.Value = item_Item.ItemType.ToString();
                        el_Item.Attributes.Append(att);
                        // Common properties are written for every SchemaItem child, even one that
                        // matches none of the three label checks below.
                        GetPropertiesFromItem(doc, node_Item, el_Item, item_Item, typeXml);
                        if (item_Item is SchemaItemLabel)
                        {//SchemaItemLabel - статический текст
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabel)item_Item);
                        }
                        if (item_Item is SchemaItemLabelTime)
                        {//SchemaItemLabelTime - отображение времени
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabelTime)item_Item);
                        }
                        // The checks are independent ifs, so a child matching more than one of
                        // them gets each writer in this order.
                        if (item_Item is SchemaItemLabelValue)
                        {//SchemaItemLabelValue - отображение значения
                            GetPropertiesFromItemLabelValue(doc, node_Item, el_Item, (SchemaItemLabelValue)item_Item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
            }
        }


        /// <summary>
        /// Свойства элемента Tbl
        /// </summary>
        private void GetPropertiesFromTbl(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemTbl item, ObvaTo.Data.SymbolSchema.TypeXml typeXml)
        {
            // Writes the table's DpzTime, BufVal, sizing flags and header heights, then its
            // SchemaItem children as root-level Items. Only the label kinds get type-specific
            // data. This child loop has the same shape as the dispatcher-table and spreadsheet
            // loops.
            try
            {
                //1. Свойства
                XmlText t_Type;
                //1. СОХРАНЕНИЕ СВОЙСТВ:
                XmlWhitespace ws;
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                //2. Используемое время ДПЗ (true - время реле, false - время системное)
                el = doc.CreateElement("DpzTime");
                t_Type = doc.CreateTextNode(item.DpzTime.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("BufVal");
                t_Type = doc.CreateTextNode(item.BufVal.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AutoSizeCheck");
                t_Type = doc.CreateTextNode(item.AutoSizeCheck.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AutoWidthColumnCheck");
                t_Type = doc.CreateTextNode(item.AutoWidthColumnCheck.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("ColumnHeadersHeight");
                t_Type = doc.CreateTextNode(item.ColumnHeadersHeight.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("RowHeadersHeight");
                t_Type = doc.CreateTextNode(item.RowHeadersHeight.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);

                // Children are emitted from the last index down to 0, each as a new Item under the
                // root.
                XmlElement el_Item;
                //2.1 Дочерние элементы
                for (int i = item.Controls.Count - 1; i >= 0; i--)
                {
                    if (item.Controls[i] is SchemaItem)
                    {
                        SchemaItem item_Item = (SchemaItem)item.Controls[i];
                        XmlWhitespace ws_Item;
                        ws_Item = doc.CreateWhitespace("\r\n\t");
                        doc.DocumentElement.AppendChild(ws_Item);
                        el_Item = doc.CreateElement("Item");
                        node_Item = doc.DocumentElement.AppendChild(el_Item);
                        XmlAttribute att = doc.CreateAttribute("Type");
                        att.Value = item_Item.ItemType.ToString();
                        el_Item.Attributes.Append(att);
                        // Every SchemaItem child gets the common properties. Only static, time and
                        // value labels get more.
                        GetPropertiesFromItem(doc, node_Item, el_Item, item_Item, typeXml);
                        if (item_Item is SchemaItemLabel)
                        {//SchemaItemLabel - статический текст
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabel)item_Item);
                        }
                        if (item_Item is SchemaItemLabelTime)
                        {//SchemaItemLabelTime - отображение времени
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabelTime)item_Item);
                        }
                        if (item_Item is SchemaItemLabelValue)
                        {//SchemaItemLabelValue - отображение значения
                            GetPropertiesFromItemLabelValue(doc, node_Item, el_Item, (SchemaItemLabelValue)item_Item);
                        }
                        // Closing whitespace inside the child's element puts its end tag on its
                        // own indented line.
                        ws_Item = doc.CreateWhitespace("\r\n\t");
                        node_Item.AppendChild(ws_Item);
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
            }
        }


        /// <summary>
        /// Свойства элемента DispatcherGraphTbl
        /// </summary>
        private void GetPropertiesFromDispatcherGraphTbl(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemDispatcherGraphTbl item, ObvaTo.Data.SymbolSchema.TypeXml typeXml)
        {
            // Writes the dispatcher table's sizing flags, header heights and two graph
            // identifiers, then its SchemaItem children as root-level Items in reverse collection
            // order.
            try
            {
                //1. Свойства
                XmlText t_Type;
                //1. СОХРАНЕНИЕ СВОЙСТВ:
                XmlWhitespace ws;
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AutoSizeCheck");
                t_Type = doc.CreateTextNode(item.AutoSizeCheck.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AutoWidthColumnCheck");
                t_Type = doc.CreateTextNode(item.AutoWidthColumnCheck.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("ColumnHeadersHeight");
                t_Type = doc.CreateTextNode(item.ColumnHeadersHeight.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("RowHeadersHeight");
                t_Type = doc.CreateTextNode(item.RowHeadersHeight.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                // The two identifiers are stored as their ToString text, with no check against any
                // other data at save time.
                el = doc.CreateElement("IDDispatcherGraph");
                t_Type = doc.CreateTextNode(item.IDDispatcherGraph.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("IDTemperatureGraph");
                t_Type = doc.CreateTextNode(item.IDTemperatureGraph.ToString());
                node_Item.AppendChild(el).AppendChild(t_Type);
                XmlElement el_Item;
                //2.1 Дочерние элементы
                for (int i = item.Controls.Count - 1; i >= 0; i--)
                {
                    if (item.Controls[i] is SchemaItem)
                    {
                        SchemaItem item_Item = (SchemaItem)item.Controls[i];
                        XmlWhitespace ws_Item;
                        ws_Item = doc.CreateWhitespace("\r\n\t");
                        doc.DocumentElement.AppendChild(ws_Item);
                        el_Item = doc.CreateElement("Item");
                        node_Item = doc.DocumentElement.AppendChild(el_Item);
                        XmlAttribute att = doc.CreateAttribute("Type");
                        att.Value = item_Item.ItemType.ToString();
                        el_Item.Attributes.Append(att);
                        GetPropertiesFromItem(doc, node_Item, el_Item, item_Item, typeXml);
                        if (item_Item is SchemaItemLabel)
                        {//SchemaItemLabel - статический текст
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabel)item_Item);
                        }
                        if (item_Item is SchemaItemLabelTime)
                        {//SchemaItemLabelTime - отображение времени
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabelTime)item_Item);
                        }
                        if (item_Item is SchemaItemLabelValue)
                        {//SchemaItemLabelValue - отображение значения
                            GetPropertiesFromItemLabelValue(doc, node_Item, el_Item, (SchemaItemLabelValue)item_Item);
                        }
                        ws_Item = doc.CreateWhitespace("\r\n\t");
                        node_Item.AppendChild(ws_Item);
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
            }
        }

        /// <summary>
        /// Свойства элемента Spreadsheet
        /// </summary>
        private void GetPropertiesFromSpreadsheet(XmlDocument doc, XmlNode node_Item, XmlElement el, SchemaItemSpreadsheet item, ObvaTo.Data.SymbolSchema.TypeXml typeXml)
        {
            // Writes AutoSizeCheck and then the spreadsheet's current workbook as Xlsx bytes
            // turned into hex in a CDATA section. It then emits SchemaItem children as root-level
            // Items. Saving also overwrites item.DataLayot with the freshly saved bytes, which
            // changes the item's state as a side effect.
            try
            {
                //1. Свойства
                XmlText t_Type;
                //1. СОХРАНЕНИЕ СВОЙСТВ:
                XmlWhitespace ws;
                //AutoSizeCheck
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("AutoSizeCheck");
                t_Type = doc.CreateTextNode(item.AutoSizeCheck.ToString());
                // node_Value keeps a handle on the appended element because its content is added
                // in a separate step below.
                XmlNode node_Value = node_Item.AppendChild(el);
                node_Value.AppendChild(t_Type);
                ws = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(ws);
                el = doc.CreateElement("DataLayot");
                // The DataLayot element is appended before its content is known, so it is present
                // even when no bytes come back.
                node_Value = node_Item.AppendChild(el);
                // The bytes come from the live control each time, not from the previous DataLayot
                // value, so edits made since the last save are included.
                item.DataLayot = item.spreadsheetControl.SaveDocument(DevExpress.Spreadsheet.DocumentFormat.Xlsx);
                if (item.DataLayot != null)
                {
                    // The stream wraps the byte array only to read it back. Both branches give the
                    // same text: two hex digits per byte, so 1000 bytes become 2000 characters.
                    MemoryStream ms = new MemoryStream(item.DataLayot);
                    // A normal save and an undo/redo snapshot alike write hex in CDATA, so any
                    // bytes read back unchanged.
                    if (!FUndoRedoAddList)
                    {
                        // Reading starts at position 0 and takes one byte per pass until Length,
                        // so every byte of the array is formatted.
                        ms.Position = 0;
                        StringBuilder str = new StringBuilder();
                        while (ms.Position < ms.Length)
                        {
                            // {0:X2} gives two uppercase digits per byte: bytes 0x50 and 0x4B
                            // become "504B".
                            str.Append(String.Format("{0:X2}", (uint)ms.ReadByte()));
                        }
                        node_Value.AppendChild(doc.CreateCDataSection(str.ToString()));
                    }
                    else
                    {
                        // BitConverter.ToString gives "50-4B" for the same two bytes. Removing the
                        // dashes leaves "504B", which matches the byte-by-byte branch.
                        node_Value.AppendChild(doc.CreateCDataSection(BitConverter.ToString(ms.ToArray()).Replace("-", "")));
                    }
                    ms.Close();
                }
                else
                {
                    // With no bytes, an empty CDATA still leaves DataLayot present in the item,
                    // just with nothing in it.
                    node_Value.AppendChild(doc.CreateCDataSection(""));
                }
                XmlElement el_Item;
                //2.1 Дочерние элементы
                for (int i = item.Controls.Count - 1; i >= 0; i--)
                {
                    if (item.Controls[i] is SchemaItem)
                    {
                        SchemaItem item_Item = (SchemaItem)item.Controls[i];
                        XmlWhitespace ws_Item;
                        ws_Item = doc.CreateWhitespace("\r\n\t");
                        doc.DocumentElement.AppendChild(ws_Item);
                        el_Item = doc.CreateElement("Item");
                        node_Item = doc.DocumentElement.AppendChild(el_Item);
                        XmlAttribute att = doc.CreateAttribute("Type");
                        att.Value = item_Item.ItemType.ToString();
                        el_Item.Attributes.Append(att);
                        GetPropertiesFromItem(doc, node_Item, el_Item, item_Item, typeXml);
                        if (item_Item is SchemaItemLabel)
                        {//SchemaItemLabel - статический текст
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabel)item_Item);
                        }
                        if (item_Item is SchemaItemLabelTime)
                        {//SchemaItemLabelTime - отображение времени
                            GetPropertiesFromItemLabel(doc, node_Item, el_Item, (SchemaItemLabelTime)item_Item);
                        }
                   
                        if (item_Item is SchemaItemLabelValue)
                        {//SchemaItemLabelValue - отображение значения
                            GetPropertiesFromItemLabelValue(doc, node_Item, el_Item, (SchemaItemLabelValue)item_Item);
                        }
                       
                        ws_Item = doc.CreateWhitespace("\r\n\t");
                        node_Item.AppendChild(ws_Item);
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
            }
        }

        /// <summary>
        /// Запись в файл
        /// </summary>
        /// <param name="fileName">путь к файлу</param>
        /// <param name="typeXml">тип XML</param>
        public bool SaveToFile(string fileName, ObvaTo.Data.SymbolSchema.TypeXml typeXml)
        {
            // Builds the whole XML text with SaveToXmlString, encodes it with Encoding.Default and
            // writes it over the target file. Returns true on success. On any exception it logs
            // the message and returns false, so callers must check the result.
            try
            {
                string outstr = SaveToXmlString(typeXml);
                // Encoding.Default is also used by LoadXmlStringFromFile, so text saved here is
                // decoded with the same encoding when read back there.
                byte[] bytes = System.Text.Encoding.Default.GetBytes(outstr.ToCharArray(), 0, outstr.Length);
                // FileMode.Create makes a new file or cuts an existing one to zero length, and
                // FileShare.None keeps other opens out while it is being written.
                System.IO.FileStream writer = new System.IO.FileStream(fileName,System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                writer.Write(bytes, 0, bytes.Length);
                writer.Close();
                return true;
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads the whole file as text in 1024-byte chunks, decoded with Encoding.Default. On any
        /// exception it logs the message and returns null instead of throwing, and LoadFromFile
        /// relies on that null.
        /// </summary>
        public string LoadXmlStringFromFile(string fileName)
        {
            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                // The chunk size limits only how much is read per call. Files of any length are
                // read by looping until Read returns 0.
                byte[] bytes = new byte[1024];
                int count;
                StringBuilder str = new StringBuilder();
                // A single Decoder is kept across chunks. A multi-byte character split at a
                // 1024-byte boundary is held until the next chunk supplies the rest, instead of
                // being decoded in two broken halves.
                Decoder decoder = System.Text.Encoding.Default.GetDecoder();
                while ((count = fs.Read(bytes, 0, bytes.Length)) > 0)
                {
                    // The char buffer is sized from this chunk's bytes and the decoder state, so
                    // it holds just the characters this call produces.
                    char[] chars = new char[decoder.GetCharCount(bytes, 0, count)];
                    decoder.GetChars(bytes, 0, count, chars, 0);
                    str.Append(chars);
                }
                fs.Close();
                return str.ToString();
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Загрузка из файла
        /// </summary>
        /// <param name="fileName">путь к файлу</param>
        /// <param name="typeXml">тип XML</param>
        public bool LoadFromFile(string fileName, ObvaTo.Data.SymbolSchema.TypeXml typeXml)
        {
            // Reads the file through LoadXmlStringFromFile and hands the text to
            // LoadFromXmlString, returning that method's result. A null read, from any failure to
            // open or read the file, returns false without parsing.
            try
            {
                string strXml = LoadXmlStringFromFile(fileName);
                if (strXml != null)
                    return LoadFromXmlString(strXml, TypeXml.DataBase);
                return false;
            }
            catch (Exception ex)
            {
                InsertLogMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the integer in the Value attribute of an EquipType element directly under the
        /// root, or -1 when the root is missing, has another name, or has no such element. For
        /// &lt;VspSymbolScheme&gt;&lt;EquipType Value="3"/&gt;&lt;/VspSymbolScheme&gt; the result
        /// is 3. Unlike the writers above, it has no try block: malformed XML or a non-numeric
        /// Value throws to the caller.
        /// </summary>
        public int GetEquipTypeFromXmlString(string xmlString)
        {
            // -1 is the result whenever no EquipType value is found.
            int result = -1;
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on text that is not well-formed XML, including an empty string, and
            // the exception is not caught here.
            doc.LoadXml(xmlString);
            // Only these two root element names are accepted. Any other root returns -1 at once,
            // without looking at its children.
            if (doc.DocumentElement == null || (doc.DocumentElement.Name != "VspSymbolScheme" && doc.DocumentElement.Name != "PAUzelSchema"))
                return result;
            // Only direct children of the root are checked. An EquipType nested deeper is ignored.
            for (int i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
            {
                XmlNode childNode = doc.DocumentElement.ChildNodes[i];
                // Text, whitespace and comment nodes have names such as "#text", so they fail this
                // test and their Attributes, which are null, are never read.
                if (childNode.Name == "EquipType")
                {
                    for (int j = 0; j < childNode.Attributes.Count; j++)
                    {
                        if (childNode.Attributes[j].Name == "Value")
                        {
                            // Every matching child overwrites result, so with several EquipType
                            // elements the last one in the document wins. int.Parse throws if the
                            // value is not a whole number.
                            result = int.Parse(childNode.Attributes[j].Value);
                        }
                    }
                }
            }

            return result;
        }
    }
}
