/*
 * Fills the properties of video-scheme items either from XML child nodes or from another item of
 * the same type. Each SetPropertiesFor… reader walks a node list, switches on each element name,
 * parses its text into the matching property and ignores names it does not know. Each Copy… method
 * assigns fields one by one from a source item to a target item. CopyPropertiesForItem also picks
 * the first unused IDItem in ItemsSchema. Every method catches its own exceptions and passes only
 * the message to InsertLogMessage; the bool-returning ones then return false.
 */
using System;
using ObvaTo.Data;
using Newtonsoft.Json;
using DevExpress.Xpo;
using ObvaTo.Services;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Spreadsheet;
using System.Linq;
using System.Xml;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public partial class VspSymbolScheme : XtraScrollableControl
    {
        //класс видеосхем

        #region вспомогательные функции

        private bool SetPropertiesForItemTempGraphLabelValue(SchemaItemTempGraphLabelValue item, XmlNodeList nodes)
        {
            //установка свойств элемента из XmlNodeList
            try
            {
                // Walks the element's children in document order, so a repeated element overwrites
                // the value set by an earlier one, and missing elements leave their properties
                // unchanged. A parse failure jumps to the catch below: properties set by earlier
                // nodes stay set, and later nodes are not read.
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "DotDigitCount":
                            // int.Parse uses the current culture. Text such as "2.0" or "abc"
                            // throws FormatException, and a value outside the int range throws
                            // OverflowException; either ends the whole read with false.
                            item.DotDigitCount = int.Parse(nodes[i].InnerText);
                            break;
                        case "StartValue":
                            // StartValue is stored as raw text with no parsing, so any string is
                            // accepted here.
                            item.StartValue = nodes[i].InnerText;
                            break;
                        case "StartText":
                            item.StartText = nodes[i].InnerText;
                            break;
                        case "Separator":
                            // The separator is read from the element's attribute named Value, not
                            // from its inner text, and other attributes are ignored. For example,
                            // <Separator Value=" / "/> gives " / ". With no Value attribute the
                            // Separator keeps its previous value.
                            for (int j = 0; j < nodes[i].Attributes.Count; j++)
                            {
                                if (nodes[i].Attributes[j].Name == "Value")
                                {
                                    item.Separator = nodes[i].Attributes[j].Value;
                                }
                            }
                            break;
                        case "EndText":
                            item.EndText = nodes[i].InnerText;
                            break;
                        case "UseSpServerUnit":
                            // bool.Parse accepts "True" or "False" in any letter case, with
                            // surrounding whitespace trimmed. "1", "0" or "yes" throw
                            // FormatException.
                            item.UseSpServerUnit = bool.Parse(nodes[i].InnerText);
                            break;
                        case "ConvertMeasureUnit":
                            item.ConvertMeasureUnit = bool.Parse(nodes[i].InnerText);
                            break;
                        case "MeasureUnit":
                            // The integer is cast to the enum without a range check, so C# accepts
                            // any int. "999" yields an unnamed enum value, which goes to
                            // FindMeasureUnit as it is. The property is set only from what that
                            // helper returns.
                            MeasureUnitTypeEnum typeMUE = (MeasureUnitTypeEnum)int.Parse(nodes[i].InnerText);
                            item.measureUnitForView = MeasureUnitHelper.FindMeasureUnit(typeMUE, false);
                            break;
                        case "ReversBits":
                            item.ReversBits = bool.Parse(nodes[i].InnerText);
                            break;
                        case "BitNumber":
                            item.BitNumber = int.Parse(nodes[i].InnerText);
                            break;
                        case "StyleDisabled":
                            // Passes the style element's children and the item's current style
                            // object to SetPropertiesForItem_Style. Its result is not used, so the
                            // loop goes on with the next element unless that call throws.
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
                            item.IDTemperatureGraph = int.Parse(nodes[i].InnerText);
                            break;
                        case "IDDispatcherGraph":
                            item.IDDispatcherGraph = int.Parse(nodes[i].InnerText);
                            break;
                        case "TemperatureGraphParam":
                            //тут идёт значение TemperatureGraphParamEnum
                            TemperatureGraphParamEnum tempGraphParam = (TemperatureGraphParamEnum)int.Parse(nodes[i].InnerText);
                            item.TemperatureGraphParam = tempGraphParam;
                            break;
                    }
                }

                // True means only that no node threw. An empty node list also returns true and
                // leaves the item untouched.
                return true;
            }
            catch (Exception e)
            {
                // The exception is not rethrown. Callers learn of the failure only through the
                // false result and the logged message.
                InsertLogMessage(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Same reading pattern for picture value items: two flags, a bit number and six style
        /// blocks handed to SetPropertiesForItem_Style. A bad value stops the loop and returns
        /// false, keeping whatever was already set.
        /// </summary>
        private bool SetPropertiesForItemPictValue(SchemaItemPictValue item, XmlNodeList nodes)
        {
            //установка свойств элемента из XmlNodeList
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "AllowSave":
                            item.AllowSave = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AllowBlink":
                            item.AllowBlink = bool.Parse(nodes[i].InnerText);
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
                        case "StyleBadFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleBadFormat);
                            break;
                        case "FStyleOnFormat":
                            // The XML names carry an extra F prefix: FStyleOnFormat and
                            // FStyleOffFormat fill StyleOnFormat and StyleOffFormat. An element
                            // written as StyleOnFormat would fall through the switch and be
                            // ignored.
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleOnFormat);
                            break;
                        case "FStyleOffFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleOffFormat);
                            break;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Button value reader. It matches the picture value reader except that AllowAck takes the
        /// place of AllowBlink; the same F-prefixed style names apply.
        /// </summary>
        private bool SetPropertiesForItemButValue(SchemaItemButValue item, XmlNodeList nodes)
        {
            //установка свойств элемента из XmlNodeList
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "AllowSave":
                            item.AllowSave = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AllowAck":
                            item.AllowAck = bool.Parse(nodes[i].InnerText);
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
                        case "StyleBadFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleBadFormat);
                            break;
                        case "FStyleOnFormat":
                            // The F prefix on the element name maps to the unprefixed property, as
                            // in the picture value reader.
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleOnFormat);
                            break;
                        case "FStyleOffFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleOffFormat);
                            break;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Graphic-object value reader. It has only AllowSave, BitNumber and the six style blocks,
        /// with no AllowBlink or AllowAck.
        /// </summary>
        private bool SetPropertiesForItemGrphObjValue(SchemaItemGrphObjValue item, XmlNodeList nodes)
        {
            //установка свойств элемента из XmlNodeList
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "AllowSave":
                            item.AllowSave = bool.Parse(nodes[i].InnerText);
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
                        case "StyleBadFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleBadFormat);
                            break;
                        case "FStyleOnFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleOnFormat);
                            break;
                        case "FStyleOffFormat":
                            SetPropertiesForItem_Style(item, nodes[i].ChildNodes, item.StyleOffFormat);
                            break;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Reads chart settings: a type string, minor grid counts, DpzTime, BufVal, two check flags
        /// and two grid colours. Stops with false at the first value that fails to parse.
        /// </summary>
        private bool SetPropertiesForGrph(SchemaItemGrph item, XmlNodeList nodes)
        {
            //установка свойств элемента из данного XmlNode
            try
            {
                for(int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "TypeGrph":
                            // TypeGrph is taken as raw text, so no value here can fail.
                            item.TypeGrph = (nodes[i].InnerText);
                            break;
                        case "CountMinorGridHeight":
                            item.CountMinorGridHeight = int.Parse(nodes[i].InnerText);
                            break;
                        case "CountMinorGridWidth":
                            item.CountMinorGridWidth = int.Parse(nodes[i].InnerText);
                            break;
                        case "DpzTime":
                            // DpzTime is parsed as a 64-bit long here; only text beyond the long
                            // range or not numeric throws.
                            item.DpzTime = long.Parse(nodes[i].InnerText);
                            break;
                        case "BufVal":
                            item.BufVal = int.Parse(nodes[i].InnerText);
                            break;
                        case "AutoSizeCheck":
                            item.AutoSizeCheck = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AutoSortCheck":
                            item.AutoSortCheck = bool.Parse(nodes[i].InnerText);
                            break;
                        case "MajorGridColor":
                            // The colour is read as plain hex digits with no "0x" or "#" prefix,
                            // in AARRGGBB order. For example, "FF0000FF" parses to the int
                            // -16776961, which Color.FromArgb reads as alpha 255, red 0, green 0,
                            // blue 255, an opaque blue. Six digits such as "0000FF" give alpha 0,
                            // a fully transparent colour.
                            item.MajorGridColor = Color.FromArgb(int.Parse(nodes[i].InnerText, System.Globalization.NumberStyles.AllowHexSpecifier));
                            break;
                        case "MinorGridColor":
                            item.MinorGridColor = Color.FromArgb(int.Parse(nodes[i].InnerText, System.Globalization.NumberStyles.AllowHexSpecifier));
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Reads table settings: DpzTime, BufVal, two check flags and the header heights of columns
        /// and rows.
        /// </summary>
        private bool SetPropertiesForTbl(SchemaItemTbl item, XmlNodeList nodes)
        {
            //установка свойств элемента из данного XmlNode
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "DpzTime":
                            // Here DpzTime is parsed as a 32-bit int, so text above 2147483647
                            // throws OverflowException and the read returns false, even though the
                            // chart reader accepts such a value as a long.
                            item.DpzTime = int.Parse(nodes[i].InnerText);
                            break;
                        case "BufVal":
                            item.BufVal = int.Parse(nodes[i].InnerText);
                            break;
                        case "AutoSizeCheck":
                            item.AutoSizeCheck = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AutoWidthColumnCheck":
                            item.AutoWidthColumnCheck = bool.Parse(nodes[i].InnerText);
                            break;
                        case "ColumnHeadersHeight":
                            item.ColumnHeadersHeight = int.Parse(nodes[i].InnerText);
                            break;
                        case "RowHeadersHeight":
                            item.RowHeadersHeight = int.Parse(nodes[i].InnerText);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Dispatcher-graph table reader. It shares the table layout fields except DpzTime and
        /// BufVal, and adds the two integer graph IDs.
        /// </summary>
        private bool SetPropertiesForDispatcherGraphTbl(SchemaItemDispatcherGraphTbl item, XmlNodeList nodes)
        {
            //установка свойств элемента из данного XmlNode
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "AutoSizeCheck":
                            item.AutoSizeCheck = bool.Parse(nodes[i].InnerText);
                            break;
                        case "AutoWidthColumnCheck":
                            item.AutoWidthColumnCheck = bool.Parse(nodes[i].InnerText);
                            break;
                        case "ColumnHeadersHeight":
                            item.ColumnHeadersHeight = int.Parse(nodes[i].InnerText);
                            break;
                        case "RowHeadersHeight":
                            item.RowHeadersHeight = int.Parse(nodes[i].InnerText);
                            break;
                        case "IDTemperatureGraph":
                            item.IDTemperatureGraph = int.Parse(nodes[i].InnerText);
                            break;
                        case "IDDispatcherGraph":
                            item.IDDispatcherGraph = int.Parse(nodes[i].InnerText);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Reads only AutoSizeCheck and DataLayot. DataLayot has its own try block, whose catch
        /// also returns false and skips every later node.
        /// </summary>
        private bool SetPropertiesForSpreadsheet(SchemaItemSpreadsheet item, XmlNodeList nodes)
        {
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].Name)
                    {
                        case "AutoSizeCheck":
                            item.AutoSizeCheck = bool.Parse(nodes[i].InnerText);
                            break;
                        case "DataLayot":
                            {
                                try
                                {
                                    // Collects the decoded bytes of the layout before they become
                                    // DataLayot.
                                    System.IO.MemoryStream Mem = new System.IO.MemoryStream();
                                    // Picks the decoding by the type of the element's last child.
                                    // A CDATA section is read as hex text; anything else is turned
                                    // into bytes directly. An empty element has no LastChild, so
                                    // this line throws NullReferenceException, which the inner
                                    // catch logs before returning false.
                                    if (nodes[i].LastChild.NodeType == XmlNodeType.CDATA)
                                    {
                                        string data = nodes[i].InnerText;
                                        // Blank text is treated as no layout and gives null below
                                        // rather than an empty array.
                                        if (!StringHelper.IsNullOrWhiteSpace(data))
                                        {
                                            // Each pair of hex characters becomes one byte:
                                            // "504B0304" writes 0x50, 0x4B, 0x03, 0x04. InnerText
                                            // is the whole text of the element. A string of odd
                                            // length makes the last Substring(count, 2) run past
                                            // the end and throw ArgumentOutOfRangeException, and a
                                            // non-hex character throws FormatException; both end
                                            // in the inner catch with false.
                                            int count = 0;
                                            byte byt = 0;
                                            Mem.Position = 0;
                                            //повторим пока не конец
                                            while (count < data.Length)
                                            {
                                                //получаем код очередного байта
                                                byt = (byte)int.Parse(data.Substring(count, 2), System.Globalization.NumberStyles.HexNumber);
                                                //записываем данный байт
                                                Mem.WriteByte(byt);
                                                //прибавляем счётчик на 2
                                                count += 2;
                                            }
                                            // ToArray returns all the written bytes whatever the
                                            // stream position is.
                                            item.DataLayot = Mem.ToArray();
                                        }
                                        else
                                        {
                                            // A null layout skips LoadDocument below, so the
                                            // spreadsheet control keeps whatever document it
                                            // already shows.
                                            item.DataLayot = null;
                                        }
                                    }
                                    else
                                    {
                                        // Without CDATA, the text is encoded with
                                        // Encoding.Default, the process's default encoding, which
                                        // differs between .NET Framework and later runtimes. These
                                        // bytes are then handed to the Xlsx loader below, just
                                        // like decoded hex.
                                        Mem = new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(nodes[i].InnerText));
                                        item.DataLayot = Mem.ToArray();
                                    }

                                    //если данные не пустые, устанавливаем данные в таблицу
                                    if (item.DataLayot != null)
                                    {
                                        // The bytes are always loaded as Xlsx, whatever branch
                                        // produced them. Any exception from LoadDocument, such as
                                        // on bytes that are not a workbook, goes to the inner
                                        // catch and the method returns false.
                                        item.spreadsheetControl.LoadDocument(item.DataLayot, DevExpress.Spreadsheet.DocumentFormat.Xlsx);
                                    }

                                    // Reached only when no exception occurred before it.
                                    Mem.Close();
                                }
                                catch (Exception e)
                                {
                                    InsertLogMessage(e.Message);
                                    // Returns from the whole method, so nodes after DataLayot are
                                    // not read and the outer catch is not involved.
                                    return false;
                                }
                            }
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies only ForeColor, BackColor and Font from the source label. Returns false, after
        /// logging, if any of these assignments throws.
        /// </summary>
        public bool CopyPropertiesForItem_Style(SchemaItemLabel item, SchemaItemLabel itemSource)
        {
            //установим свойства одного элемента в другом
            try
            {
                item.ForeColor = itemSource.ForeColor;
                item.BackColor = itemSource.BackColor;
                item.Font = itemSource.Font;
                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Copies the fields of the base SchemaItem from a label source and gives the target the
        /// lowest IDItem not yet used in ItemsSchema. The type-specific fields are left to the
        /// other Copy… methods.
        /// </summary>
        public bool CopyPropertiesForItem(SchemaItem item, SchemaItemLabel itemSource)
        {
            try
            {
                //автонумерация индекса!
                int newIDItem = 0;
                // Probes IDs upward from 0 until no item in ItemsSchema has that IDItem, so gaps
                // are filled first. With items having IDs 0, 1 and 3, the probes hit 0 and 1, then
                // find 2 free; with IDs 1 and 2 the result is 0.
                SchemaItem[] its = ItemsSchema.Where(it => it.IDItem == newIDItem).ToArray();
                // The loop ends after at most ItemsSchema.Count + 1 probes. Each probe scans every
                // item, so the cost grows with the square of the item count.
                while (its.Length > 0)
                {
                    //если есть id с таким же значением, иды надо изменить
                    newIDItem++;
                    its = ItemsSchema.Where(it => it.IDItem == newIDItem).ToArray();
                }

                //свойства из lblSource вставляем в lbl

                item.EquipID = itemSource.EquipID;
                item.EquipIdAsoi = itemSource.EquipIdAsoi;
                item.EquipTypeID = itemSource.EquipTypeID;
                // Nothing in this method adds item to ItemsSchema. The chosen ID counts as taken
                // in a later search only once the caller has added the item.
                item.IDItem = newIDItem;
                // The parent ID is copied unchanged, so the copy sits under the same parent as its
                // source.
                item.IDParentItem = itemSource.IDParentItem;
                item.IDParam = itemSource.IDParam;
                item.NameParam = itemSource.NameParam;

                //свойства элемента:
                item.Left = itemSource.Left;
                // Position and size come straight from the source, so the copy takes the same
                // rectangle as the source until it is moved.
                item.Top = itemSource.Top;
                item.Width = itemSource.Width;
                item.Height = itemSource.Height;
                item.ToolTip = itemSource.ToolTip;
                item.ColumnTbl = itemSource.ColumnTbl;
                item.RowTbl = itemSource.RowTbl;
                item.TypeParamMelviza = itemSource.TypeParamMelviza;

                // When this is reached, IDItem has been set and every listed field copied; an
                // exception part-way leaves the earlier fields already assigned.
                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Copies the border, link, alignment and default-text settings, then colours and font
        /// through CopyPropertiesForItem_Style.
        /// </summary>
        public bool CopyPropertiesForItemLabel(SchemaItemLabel item, SchemaItemLabel itemSource)
        {
            //установим свойства одного элемента в другом
            try
            {
                item.AllowBorder = itemSource.AllowBorder;
                item.LinkSchemaType = itemSource.LinkSchemaType;
                item.LinkSchema = itemSource.LinkSchema;
                item.LinkEquip = itemSource.LinkEquip;
                item.TextAlign = itemSource.TextAlign;
                item.DefaultText = itemSource.DefaultText;

                // The helper's bool result is discarded. A failure there is only logged by the
                // helper, and this method still returns true.
                CopyPropertiesForItem_Style(item, itemSource);

                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Same field set as CopyPropertiesForItemLabel. Passing a SchemaItemLabelTime to
        /// CopyPropertiesForItem_Style compiles, so this type converts to SchemaItemLabel.
        /// </summary>
        public bool CopyPropertiesForItemLabelTime(SchemaItemLabelTime item, SchemaItemLabelTime itemSource)
        {
            //установим свойства одного элемента в другом
            try
            {
                item.AllowBorder = itemSource.AllowBorder;
                item.LinkSchemaType = itemSource.LinkSchemaType;
                item.LinkSchema = itemSource.LinkSchema;
                item.LinkEquip = itemSource.LinkEquip;
                item.TextAlign = itemSource.TextAlign;
                item.DefaultText = itemSource.DefaultText;

                CopyPropertiesForItem_Style(item, itemSource);

                return true;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Copies the picture, its rotation and UseDefaultText. Returns nothing, so a failure is
        /// visible only in the log, and the fields assigned before the exception stay changed.
        /// </summary>
        public void CopyPropertiesForItemPict(SchemaItemPict item, SchemaItemPict itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.ImagePict = itemSource.ImagePict;
                item.RotatePict = itemSource.RotatePict;
                item.UseDefaultText = itemSource.UseDefaultText;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Copies the same fields that SetPropertiesForItemButValue reads from XML. Here the style
        /// properties are assigned directly from the source rather than filled through
        /// SetPropertiesForItem_Style.
        /// </summary>
        public void CopyPropertiesForItemButValue(SchemaItemButValue item, SchemaItemButValue itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.AllowSave = itemSource.AllowSave;
                item.AllowAck = itemSource.AllowAck;
                item.BitNumber = itemSource.BitNumber;

                item.StyleDisabled = itemSource.StyleDisabled;
                item.StyleCriticalError = itemSource.StyleCriticalError;
                item.StyleNotCriticalError = itemSource.StyleNotCriticalError;
                item.StyleBadFormat = itemSource.StyleBadFormat;
                item.StyleOnFormat = itemSource.StyleOnFormat;
                item.StyleOffFormat = itemSource.StyleOffFormat;

            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Counterpart of SetPropertiesForItemPictValue for item-to-item copying: AllowSave,
        /// AllowBlink, BitNumber and the six style properties.
        /// </summary>
        public void CopyPropertiesForItemPictValue(SchemaItemPictValue item, SchemaItemPictValue itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.AllowSave = itemSource.AllowSave;
                item.AllowBlink = itemSource.AllowBlink;
                item.BitNumber = itemSource.BitNumber;

                //установка текущих(активных) значений стиля
                item.StyleDisabled = itemSource.StyleDisabled;
                item.StyleCriticalError = itemSource.StyleCriticalError;
                item.StyleNotCriticalError = itemSource.StyleNotCriticalError;
                item.StyleBadFormat = itemSource.StyleBadFormat;
                item.StyleOnFormat = itemSource.StyleOnFormat;
                item.StyleOffFormat = itemSource.StyleOffFormat;

            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Copies the shape settings of a graphic object: type, rotation, fill colour, gradient
        /// depth, ParityLengths and UseDefaultText.
        /// </summary>
        public void CopyPropertiesForItemGrphObj(SchemaItemGrphObj item, SchemaItemGrphObj itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.TypeObj = itemSource.TypeObj;
                item.RotateObj = itemSource.RotateObj;
                item.ObjBackColor = itemSource.ObjBackColor;
                item.DepthGradient = itemSource.DepthGradient;
                item.ParityLengths = itemSource.ParityLengths;
                item.UseDefaultText = itemSource.UseDefaultText;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Copies AllowSave, BitNumber and the six style properties of a graphic-object value, the
        /// same set its XML reader fills.
        /// </summary>
        public void CopyPropertiesForItemGrphObjValue(SchemaItemGrphObjValue item, SchemaItemGrphObjValue itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.AllowSave = itemSource.AllowSave;
                item.BitNumber = itemSource.BitNumber;

                //установка текущих(активных) значений стиля
                item.StyleDisabled = itemSource.StyleDisabled;
                item.StyleCriticalError = itemSource.StyleCriticalError;
                item.StyleNotCriticalError = itemSource.StyleNotCriticalError;
                item.StyleBadFormat = itemSource.StyleBadFormat;
                item.StyleOnFormat = itemSource.StyleOnFormat;
                item.StyleOffFormat = itemSource.StyleOffFormat;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// The widest value copy. Beyond the settings it shares with the temperature variant, it
        /// also copies NRG/VRG, RGOnOff and StyleHLRGFormat, plus AllowWrite and SummariValue. A
        /// failure logs and leaves a partial copy, with no result returned.
        /// </summary>
        public void CopyPropertiesForItemLabelValue(SchemaItemLabelValue item, SchemaItemLabelValue itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.DotDigitCount = itemSource.DotDigitCount;
                item.AllowWrite = itemSource.AllowWrite;
                item.AllowSave = itemSource.AllowSave;
                item.SummariValue = itemSource.SummariValue;

                // The lower and upper values of each pair are copied together with their on/off
                // flags below.
                item.NGD = itemSource.NGD;
                item.VGD = itemSource.VGD;

                item.NAG = itemSource.NAG;
                item.VAG = itemSource.VAG;

                item.NRG = itemSource.NRG;
                item.VRG = itemSource.VRG;

                item.GDOnOff = itemSource.GDOnOff;
                item.AGOnOff = itemSource.AGOnOff;
                item.RGOnOff = itemSource.RGOnOff;

                item.StartValue = itemSource.StartValue;
                item.StartText = itemSource.StartText;
                item.Separator = itemSource.Separator;
                item.EndText = itemSource.EndText;

                item.UseSpServerUnit = itemSource.UseSpServerUnit;
                item.ConvertMeasureUnit = itemSource.ConvertMeasureUnit;
                item.measureUnitForView = itemSource.measureUnitForView;

                item.ReversBits = itemSource.ReversBits;
                item.BitNumber = itemSource.BitNumber;
                item.Format = itemSource.Format;

                //установка текущих(активных) значений стиля
                item.StyleDisabled = itemSource.StyleDisabled;
                item.StyleCriticalError = itemSource.StyleCriticalError;
                item.StyleNotCriticalError = itemSource.StyleNotCriticalError;
                item.StyleShowValue = itemSource.StyleShowValue;
                item.StyleBadFormat = itemSource.StyleBadFormat;
                item.StyleHLDFormat = itemSource.StyleHLDFormat;
                item.StyleHLAGFormat = itemSource.StyleHLAGFormat;
                item.StyleHLRGFormat = itemSource.StyleHLRGFormat;
                item.ViewOnlyResult = itemSource.ViewOnlyResult;

            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }

        /// <summary>
        /// Like CopyPropertiesForItemLabelValue but without NRG, VRG, RGOnOff and StyleHLRGFormat.
        /// It adds the two graph IDs and TemperatureParam.
        /// </summary>
        public void CopyPropertiesForItemLabelTemperatureValue(SchemaItemTemperatureLabelValue item, SchemaItemTemperatureLabelValue itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.DotDigitCount = itemSource.DotDigitCount;
                item.AllowWrite = itemSource.AllowWrite;
                item.AllowSave = itemSource.AllowSave;
                item.SummariValue = itemSource.SummariValue;

                item.NGD = itemSource.NGD;
                item.VGD = itemSource.VGD;

                item.NAG = itemSource.NAG;
                item.VAG = itemSource.VAG;

                item.GDOnOff = itemSource.GDOnOff;
                item.AGOnOff = itemSource.AGOnOff;

                item.StartValue = itemSource.StartValue;
                item.StartText = itemSource.StartText;
                item.Separator = itemSource.Separator;
                item.EndText = itemSource.EndText;

                item.UseSpServerUnit = itemSource.UseSpServerUnit;
                item.ConvertMeasureUnit = itemSource.ConvertMeasureUnit;
                item.measureUnitForView = itemSource.measureUnitForView;

                item.ReversBits = itemSource.ReversBits;
                item.BitNumber = itemSource.BitNumber;
                item.Format = itemSource.Format;

                //установка текущих(активных) значений стиля
                item.StyleDisabled = itemSource.StyleDisabled;
                item.StyleCriticalError = itemSource.StyleCriticalError;
                item.StyleNotCriticalError = itemSource.StyleNotCriticalError;
                item.StyleShowValue = itemSource.StyleShowValue;
                item.StyleBadFormat = itemSource.StyleBadFormat;
                item.StyleHLDFormat = itemSource.StyleHLDFormat;
                item.StyleHLAGFormat = itemSource.StyleHLAGFormat;

                item.IDDispatcherGraph = itemSource.IDDispatcherGraph;
                item.IDTemperatureGraph = itemSource.IDTemperatureGraph;
                item.TemperatureParam = itemSource.TemperatureParam;
                item.ViewOnlyResult = itemSource.ViewOnlyResult;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Copies the fields that SetPropertiesForItemTempGraphLabelValue reads from XML, plus
        /// Format, which that reader does not set. Unlike the other label value copies, it has no
        /// AllowWrite, AllowSave, SummariValue or limit values.
        /// </summary>
        public void CopyPropertiesForItemTempGraphLabelValue(SchemaItemTempGraphLabelValue item, SchemaItemTempGraphLabelValue itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.DotDigitCount = itemSource.DotDigitCount;
                item.StartValue = itemSource.StartValue;
                item.StartText = itemSource.StartText;
                item.Separator = itemSource.Separator;
                item.EndText = itemSource.EndText;

                item.UseSpServerUnit = itemSource.UseSpServerUnit;
                item.ConvertMeasureUnit = itemSource.ConvertMeasureUnit;
                item.measureUnitForView = itemSource.measureUnitForView;

                item.ReversBits = itemSource.ReversBits;
                item.BitNumber = itemSource.BitNumber;
                item.Format = itemSource.Format;

                //установка текущих(активных) значений стиля
                item.StyleDisabled = itemSource.StyleDisabled;
                item.StyleCriticalError = itemSource.StyleCriticalError;
                item.StyleNotCriticalError = itemSource.StyleNotCriticalError;
                item.StyleShowValue = itemSource.StyleShowValue;
                item.StyleBadFormat = itemSource.StyleBadFormat;
                item.StyleHLDFormat = itemSource.StyleHLDFormat;
                item.StyleHLAGFormat = itemSource.StyleHLAGFormat;

                item.IDDispatcherGraph = itemSource.IDDispatcherGraph;
                item.IDTemperatureGraph = itemSource.IDTemperatureGraph;
                item.TemperatureGraphParam = itemSource.TemperatureGraphParam;
                item.ViewOnlyResult = itemSource.ViewOnlyResult;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Copies the same nine chart fields that SetPropertiesForGrph reads, including both grid
        /// colours.
        /// </summary>
        public void CopyPropertiesForItemGrph(SchemaItemGrph item, SchemaItemGrph itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.TypeGrph = itemSource.TypeGrph;
                item.CountMinorGridHeight = itemSource.CountMinorGridHeight;
                item.CountMinorGridWidth = itemSource.CountMinorGridWidth;
                item.DpzTime = itemSource.DpzTime;
                item.BufVal = itemSource.BufVal;
                item.AutoSizeCheck = itemSource.AutoSizeCheck;
                item.AutoSortCheck = itemSource.AutoSortCheck;
                item.MajorGridColor = itemSource.MajorGridColor;
                item.MinorGridColor = itemSource.MinorGridColor;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Copies the dispatcher-graph table layout flags, header heights and both graph IDs, the
        /// same set its XML reader handles.
        /// </summary>
        public void CopyPropertiesForItemDispatcherGraphTbl(SchemaItemDispatcherGraphTbl item, SchemaItemDispatcherGraphTbl itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.AutoSizeCheck = itemSource.AutoSizeCheck;
                item.AutoWidthColumnCheck = itemSource.AutoWidthColumnCheck;
                item.ColumnHeadersHeight = itemSource.ColumnHeadersHeight;
                item.RowHeadersHeight = itemSource.RowHeadersHeight;
                item.IDDispatcherGraph = itemSource.IDDispatcherGraph;
                item.IDTemperatureGraph = itemSource.IDTemperatureGraph;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Copies the six table fields that SetPropertiesForTbl reads.
        /// </summary>
        public void CopyPropertiesForItemTbl(SchemaItemTbl item, SchemaItemTbl itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.BufVal = itemSource.BufVal;
                item.DpzTime = itemSource.DpzTime;
                item.AutoSizeCheck = itemSource.AutoSizeCheck;
                item.AutoWidthColumnCheck = itemSource.AutoWidthColumnCheck;
                item.ColumnHeadersHeight = itemSource.ColumnHeadersHeight;
                item.RowHeadersHeight = itemSource.RowHeadersHeight;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }
        /// <summary>
        /// Copies AutoSizeCheck and the layout bytes.
        /// </summary>
        public void CopyPropertiesForItemSpreadsheet(SchemaItemSpreadsheet item, SchemaItemSpreadsheet itemSource)
        {
            //метод копирует свойства всех элементов

            try
            {
                item.AutoSizeCheck = itemSource.AutoSizeCheck;
                // Only the DataLayot property is assigned. This method makes no LoadDocument call,
                // unlike SetPropertiesForSpreadsheet, so it does not itself load the bytes into
                // item.spreadsheetControl.
                item.DataLayot = itemSource.DataLayot;
            }
            catch (Exception e)
            {
                InsertLogMessage(e.Message);
            }
        }

        #endregion
    }
}
