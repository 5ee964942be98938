/*
 * Serializes three kinds of schematic label items into XML by appending child nodes to an item
 * node that the caller has already placed in the document. Each method writes a fixed sequence of
 * elements, mostly one element with one text child per property, separated by indentation
 * whitespace nodes, and then appends the item's display styles through
 * GetPropertiesFromItem_Style. The value label writes the fullest set, including three sound
 * groups. The temperature value label drops the third group and adds graph ids and a temperature
 * parameter. The temperature graph label keeps only the display, unit, bit and format fields plus
 * the graph ids. Sound bytes become uppercase hex in CDATA, and the shared FUndoRedoAddList flag
 * chooses which of two encoders builds that text.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    public partial class VspSymbolScheme : XtraScrollableControl
    {
        #region Методы
        /// <summary>
        /// Writes one value label's settings as child elements of node_Item, in a fixed order:
        /// display fields, three sound groups, unit and bit settings, then the styles. Elements are
        /// appended, so node_Item must already be in doc and should be empty of these names, or
        /// they will be duplicated.
        /// </summary>
        private void GetPropertiesFromItemLabelValue(System.Xml.XmlDocument doc, System.Xml.XmlNode node_Item, System.Xml.XmlElement el, SchemaItemLabelValue item)
        {
            // Any exception is logged by message only and the method returns normally. Elements
            // appended before the failure stay in node_Item, so the caller gets a partly written
            // item with no sign of the error.
            try
            {
                // These three locals are reused by every field below, and each region assigns them
                // before use. The el parameter is likewise overwritten before it is ever read, so
                // the element the caller passes in is ignored, and reassigning it here does not
                // change the caller's variable.
                System.Xml.XmlWhitespace xmlWhitespace;
                System.Xml.XmlText xmlText_0;
                System.Xml.XmlNode xmlNode_0;

                #region Параметры для значения в метке
                // These whitespace nodes exist only to indent the saved file: a line break and two
                // tabs before each child. They are real nodes in doc, so a reader that walks
                // ChildNodes by index must skip them.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                // This first whitespace node puts DotDigitCount on its own indented line. Every
                // later child gets the same break-and-two-tabs prefix, so each element in the
                // saved file starts on a new line.
                node_Item.AppendChild(xmlWhitespace);

                #region DotDigitCount
                el = doc.CreateElement("DotDigitCount");
                // Numbers and bools are written with ToString(), so bools come out as "True" or
                // "False".
                xmlText_0 = doc.CreateTextNode(item.DotDigitCount.ToString());
                // AppendChild returns the node it added, so xmlNode_0 is the new element itself.
                // The text child is attached after the element is already in node_Item.
                xmlNode_0 = node_Item.AppendChild(el);
                // Each simple field produces one element with a single text child. For example, a
                // count of 2 is saved as <DotDigitCount>2</DotDigitCount>.
                xmlNode_0.AppendChild(xmlText_0);
                #endregion

                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);

                #region AllowWrite
                el = doc.CreateElement("AllowWrite");
                // The write and save flags come right after DotDigitCount. Both general label
                // writers have them, but the graph label writer skips them.
                xmlText_0 = doc.CreateTextNode(item.AllowWrite.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion

                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);

                #region AllowSave
                el = doc.CreateElement("AllowSave");
                xmlText_0 = doc.CreateTextNode(item.AllowSave.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion

                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);

                #region SummariValue
                el = doc.CreateElement("SummariValue");
                // The enum is stored as its numeric value, not its name. Renumbering or reordering
                // its members changes what saved schematics mean.
                xmlText_0 = doc.CreateTextNode(((int)item.SummariValue).ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                // From SummariValue on, each region appends its own trailing whitespace instead of
                // relying on a leading one. Either way there is exactly one break between
                // neighbouring elements.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region NGD
                el = doc.CreateElement("NGD");
                // The N, V and ImageSound elements repeat once per group suffix, GD then AG then
                // RG. The three OnOff flags are gathered after all groups rather than placed
                // inside them.
                xmlText_0 = doc.CreateTextNode(item.NGD.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region VGD
                el = doc.CreateElement("VGD");
                xmlText_0 = doc.CreateTextNode(item.VGD.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ImageSoundGD
                // The element is always written, even without sound data, so a reader can expect
                // ImageSoundGD to be present.
                el = doc.CreateElement("ImageSoundGD");
                // The element is attached before its content is built. If encoding throws, an
                // ImageSoundGD element with no CDATA child is left in node_Item.
                xmlNode_0 = node_Item.AppendChild(el);
                if (item.ImageSoundGD != null)
                {
                    // The stream only wraps the item's existing array for reading. This method
                    // does not change the item's bytes.
                    MemoryStream br = new MemoryStream(item.ImageSoundGD);
                    // The sound bytes are written as hex in a CDATA section, for a normal save and
                    // for an undo/redo snapshot (FUndoRedoAddList) alike, so any bytes read back
                    // unchanged.
                    if (!FUndoRedoAddList)
                    {
                        // A newly built MemoryStream already starts at position 0. Setting it here
                        // makes the loop's starting point explicit.
                        br.Position = 0;
                        StringBuilder sb = new StringBuilder();
                        // ReadByte is called only while Position < Length, so it always returns
                        // 0..255 and never the end-of-stream -1.
                        while (br.Position < br.Length)
                        {
                            // Each byte becomes exactly two uppercase hex digits, so the text is
                            // twice the byte count. For example, bytes 0x0A, 0xFF, 0x03 give
                            // "0AFF03", and a 1000-byte sound gives 2000 characters.
                            sb.Append(String.Format("{0:X2}", br.ReadByte()));
                        }
                        // Hex text uses only 0-9 and A-F, so it can never contain the ]]> sequence
                        // that would end a CDATA section early.
                        xmlNode_0.AppendChild(doc.CreateCDataSection(sb.ToString()));
                    }
                    else
                    {
                        // BitConverter.ToString gives dash-separated pairs such as 0A-FF-03, and
                        // removing the dashes yields 0AFF03. That is the same text the loop branch
                        // builds, so the two branches differ only in how the string is made.
                        xmlNode_0.AppendChild(doc.CreateCDataSection(BitConverter.ToString(br.ToArray()).Replace("-", "")));
                    }
                    // Closing the stream releases only the wrapper. The item still holds its
                    // array.
                    br.Close();
                }
                else
                {
                    // A null sound is written as an empty CDATA section. An empty array goes
                    // through the branch above and also yields empty text, so on reading, null and
                    // zero-length data look the same.
                    xmlNode_0.AppendChild(doc.CreateCDataSection(""));
                }
                #endregion

                // The GD sound region ends without whitespace, so this node is what separates
                // ImageSoundGD from NAG.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);

                #region NAG
                el = doc.CreateElement("NAG");
                // NAG and VAG follow the same pattern as NGD and VGD, for the second group.
                xmlText_0 = doc.CreateTextNode(item.NAG.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region VAG
                el = doc.CreateElement("VAG");
                xmlText_0 = doc.CreateTextNode(item.VAG.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ImageSoundAG
                // Same encoding rules as ImageSoundGD: hex in CDATA, empty CDATA when null.
                el = doc.CreateElement("ImageSoundAG");
                xmlNode_0 = node_Item.AppendChild(el);
                // The null check and encoding here are copies of the GD block. A change to the
                // sound format has to be made in all three blocks of this method and in both
                // blocks of the temperature value writer.
                if (item.ImageSoundAG != null)
                {
                    MemoryStream gr = new MemoryStream(item.ImageSoundAG);
                    if (!FUndoRedoAddList)
                    {
                        gr.Position = 0;
                        StringBuilder sb = new StringBuilder();
                        while (gr.Position < gr.Length)
                        {
                            // Two hex digits per byte, as in the GD group, so a 3-byte sound gives
                            // 6 characters.
                            sb.Append(String.Format("{0:X2}", gr.ReadByte()));
                        }
                        xmlNode_0.AppendChild(doc.CreateCDataSection(sb.ToString()));
                    }
                    else
                    {
                        // This yields the same dash-free text as the loop above.
                        xmlNode_0.AppendChild(doc.CreateCDataSection(BitConverter.ToString(gr.ToArray()).Replace("-", "")));
                    }
                    gr.Close();
                }
                else
                {
                    xmlNode_0.AppendChild(doc.CreateCDataSection(""));
                }
                // Unlike the GD group, the AG and RG sound regions end with their own whitespace
                // node, so no separate one follows them.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region NRG
                el = doc.CreateElement("NRG");
                // NRG, VRG and ImageSoundRG form the third group, which only this writer saves.
                xmlText_0 = doc.CreateTextNode(item.NRG.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region VRG
                el = doc.CreateElement("VRG");
                xmlText_0 = doc.CreateTextNode(item.VRG.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ImageSoundRG
                // Same encoding rules as ImageSoundGD, for the third sound group.
                el = doc.CreateElement("ImageSoundRG");
                xmlNode_0 = node_Item.AppendChild(el);
                if (item.ImageSoundRG != null)
                {
                    // Same stream handling as the GD and AG groups: wrap, encode to hex, close.
                    MemoryStream hr = new MemoryStream(item.ImageSoundRG);
                    if (!FUndoRedoAddList)
                    {
                        hr.Position = 0;
                        StringBuilder sb = new StringBuilder();
                        while (hr.Position < hr.Length)
                        {
                            sb.Append(String.Format("{0:X2}", hr.ReadByte()));
                        }
                        xmlNode_0.AppendChild(doc.CreateCDataSection(sb.ToString()));
                    }
                    else
                    {
                        xmlNode_0.AppendChild(doc.CreateCDataSection(BitConverter.ToString(hr.ToArray()).Replace("-", "")));
                    }
                    hr.Close();
                }
                else
                {
                    xmlNode_0.AppendChild(doc.CreateCDataSection(""));
                }
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region GDOnOff
                // The on/off flags are written together after all sound data, in GD, AG, RG order.
                // A reader that relies on position must follow this layout.
                el = doc.CreateElement("GDOnOff");
                xmlText_0 = doc.CreateTextNode(item.GDOnOff.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region AGOnOff
                el = doc.CreateElement("AGOnOff");
                xmlText_0 = doc.CreateTextNode(item.AGOnOff.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region RGOnOff
                // RGOnOff exists only in this writer. Both temperature writers stop at AGOnOff.
                el = doc.CreateElement("RGOnOff");
                xmlText_0 = doc.CreateTextNode(item.RGOnOff.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region StartValue
                el = doc.CreateElement("StartValue");
                // StartValue is written as raw string text, not through ToString. Characters such
                // as < or & are escaped when the document is saved, so they do not break the
                // markup.
                xmlText_0 = doc.CreateTextNode(item.StartValue);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region StartText
                el = doc.CreateElement("StartText");
                // StartText, Separator and EndText are written in that order, between StartValue
                // and the unit settings.
                xmlText_0 = doc.CreateTextNode(item.StartText);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region Separator
                // Separator is stored in a Value attribute rather than as element text, unlike the
                // neighbouring text fields.
                xmlNode_0 = node_Item.AppendChild(doc.CreateElement("Separator"));
                System.Xml.XmlAttribute xmlAttribute_0 = doc.CreateAttribute("Value");
                // Attribute values are escaped on save as well, so quotes or angle brackets in the
                // separator are kept as text.
                xmlAttribute_0.Value = item.Separator;
                // Attributes is never null here, because the node was created as an element.
                xmlNode_0.Attributes.Append(xmlAttribute_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region EndText
                el = doc.CreateElement("EndText");
                // EndText closes the text group and is followed by the unit settings.
                xmlText_0 = doc.CreateTextNode(item.EndText);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region UseSpServerUnit
                el = doc.CreateElement("UseSpServerUnit");
                // UseSpServerUnit comes before ConvertMeasureUnit in every writer of this class.
                xmlText_0 = doc.CreateTextNode(item.UseSpServerUnit.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ConvertMeasureUnit
                el = doc.CreateElement("ConvertMeasureUnit");
                // ConvertMeasureUnit is always written, even when no view unit is set.
                xmlText_0 = doc.CreateTextNode(item.ConvertMeasureUnit.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                // MeasureUnit is written only when measureUnitForView is set, so a reader must
                // treat it as optional. It always follows ConvertMeasureUnit directly.
                if (item.measureUnitForView != null)
                {
                    // The leading whitespace sits inside the if, and the trailing one below runs
                    // in both cases. With a unit the sequence is ConvertMeasureUnit, break,
                    // MeasureUnit, break, ReversBits. Without one it is ConvertMeasureUnit, break,
                    // ReversBits.
                    xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(xmlWhitespace);

                    el = doc.CreateElement("MeasureUnit");
                    // The unit type is stored as its numeric enum value, so renumbering that enum
                    // changes saved data.
                    xmlText_0 = doc.CreateTextNode(((int)item.measureUnitForView.Type).ToString());
                    xmlNode_0 = node_Item.AppendChild(el);
                    xmlNode_0.AppendChild(xmlText_0);
                }
                // This break is shared by both paths, so there is never a doubled or missing break
                // before ReversBits.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ReversBits
                el = doc.CreateElement("ReversBits");
                // ReversBits and BitNumber are written as ToString text, one after the other, in
                // all three writers.
                xmlText_0 = doc.CreateTextNode(item.ReversBits.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region BitNumber
                el = doc.CreateElement("BitNumber");
                xmlText_0 = doc.CreateTextNode(item.BitNumber.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region Format
                // Format is created and appended in one step. It has no text content, only the
                // Type attribute set below.
                xmlNode_0 = node_Item.AppendChild(doc.CreateElement("Format"));
                xmlAttribute_0 = doc.CreateAttribute("Type");
                // Format goes into a Type attribute as ToString() text, not as a numeric cast like
                // SummariValue.
                xmlAttribute_0.Value = item.Format.ToString();
                // The attribute is added after the element is already in node_Item. That works
                // because attribute changes apply to the live node.
                xmlNode_0.Attributes.Append(xmlAttribute_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ViewOnlyResult
                // No whitespace follows this element. The style writer appends next, directly
                // after it.
                el = doc.CreateElement("ViewOnlyResult");
                xmlText_0 = doc.CreateTextNode(item.ViewOnlyResult.ToString());
                // ViewOnlyResult is the last plain field of this label. Everything after it comes
                // from the style writer.
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion

                #endregion

                #region Style
                //Common
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleDisabled);
                //General
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleCriticalError);
                // Styles are appended after all value fields in this fixed order. The temperature
                // writers use the same order but leave out the RG style.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleNotCriticalError);
                // Each style call appends after everything written so far, so reordering these
                // calls reorders the saved styles.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleShowValue);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleBadFormat);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleHLDFormat);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleHLAGFormat);
                // StyleHLRGFormat is the last node this method appends. It has no counterpart in
                // the temperature writers.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleHLRGFormat);
                #endregion
            }
            catch (Exception Ex)
            {
                // Only the message is logged. The stack trace and exception type are dropped.
                InsertLogMessage(Ex.Message);
            }
        }

        /// <summary>
        /// Writes a temperature value label. It uses the same element names and order as the value
        /// label, except that there are no NRG, VRG, ImageSoundRG or RGOnOff elements. It then adds
        /// IDDispatcherGraph, IDTemperatureGraph and TemperatureParam, and writes one fewer style.
        /// </summary>
        private void GetPropertiesFromItemLabelTemperatureValue(System.Xml.XmlDocument doc, System.Xml.XmlNode node_Item, System.Xml.XmlElement el, SchemaItemTemperatureLabelValue item)
        {
            // As in the value label writer, a failure is logged and leaves node_Item partly
            // filled.
            try
            {
                // The same three reusable locals as in the value label writer. The el argument is
                // again overwritten before it is read.
                System.Xml.XmlWhitespace xmlWhitespace;
                System.Xml.XmlText xmlText_0;
                System.Xml.XmlNode xmlNode_0;

                #region Параметры для значения в метке (температура)
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                // Leading break for DotDigitCount, matching the value label layout.
                node_Item.AppendChild(xmlWhitespace);
                #region DotDigitCount
                el = doc.CreateElement("DotDigitCount");
                // DotDigitCount, AllowWrite and AllowSave are written exactly as in the value
                // label.
                xmlText_0 = doc.CreateTextNode(item.DotDigitCount.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion

                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #region AllowWrite
                el = doc.CreateElement("AllowWrite");
                xmlText_0 = doc.CreateTextNode(item.AllowWrite.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion

                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #region AllowSave
                el = doc.CreateElement("AllowSave");
                xmlText_0 = doc.CreateTextNode(item.AllowSave.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion

                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #region SummariValue
                el = doc.CreateElement("SummariValue");
                // Stored as the numeric enum value.
                xmlText_0 = doc.CreateTextNode(((int)item.SummariValue).ToString());
                // The element is attached after its text node has been built.
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region NGD
                el = doc.CreateElement("NGD");
                // The first sound group's numeric fields, identical in form to the value label.
                xmlText_0 = doc.CreateTextNode(item.NGD.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region VGD
                el = doc.CreateElement("VGD");
                xmlText_0 = doc.CreateTextNode(item.VGD.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ImageSoundGD
                // Sound data follows the same rule as the value label: hex CDATA, and empty CDATA
                // when null.
                el = doc.CreateElement("ImageSoundGD");
                // As in the value label, the element is attached before its CDATA content is
                // created.
                xmlNode_0 = node_Item.AppendChild(el);
                if (item.ImageSoundGD != null)
                {
                    // The stream only reads the item's array. It is closed once the hex text has
                    // been appended.
                    MemoryStream br = new MemoryStream(item.ImageSoundGD);
                    if (!FUndoRedoAddList)
                    {
                        br.Position = 0;
                        StringBuilder sb = new StringBuilder();
                        while (br.Position < br.Length)
                        {
                            // Two uppercase hex digits per byte. For example, 0x0A, 0xFF becomes
                            // "0AFF".
                            sb.Append(String.Format("{0:X2}", br.ReadByte()));
                        }
                        // The loop's hex text goes into a single CDATA child of ImageSoundGD.
                        xmlNode_0.AppendChild(doc.CreateCDataSection(sb.ToString()));
                    }
                    else
                    {
                        // Dashes removed, giving the same text as the loop branch.
                        xmlNode_0.AppendChild(doc.CreateCDataSection(BitConverter.ToString(br.ToArray()).Replace("-", "")));
                    }
                    br.Close();
                }
                else
                {
                    // The element is still written when there is no sound, so the layout stays
                    // fixed.
                    xmlNode_0.AppendChild(doc.CreateCDataSection(""));
                }
                #endregion

                // This break separates ImageSoundGD from NAG, because the GD sound region adds
                // none itself.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #region NAG
                el = doc.CreateElement("NAG");
                // NAG and VAG belong to the second and, for this label, last group.
                xmlText_0 = doc.CreateTextNode(item.NAG.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region VAG
                el = doc.CreateElement("VAG");
                xmlText_0 = doc.CreateTextNode(item.VAG.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ImageSoundAG
                // Same sound encoding as ImageSoundGD. This item has no third sound group.
                el = doc.CreateElement("ImageSoundAG");
                // The AG sound element is written whether or not data exists. An empty CDATA
                // stands in for null.
                xmlNode_0 = node_Item.AppendChild(el);
                if (item.ImageSoundAG != null)
                {
                    MemoryStream gr = new MemoryStream(item.ImageSoundAG);
                    // FUndoRedoAddList only chooses which encoder builds the hex text. The output
                    // is the same either way.
                    if (!FUndoRedoAddList)
                    {
                        gr.Position = 0;
                        StringBuilder sb = new StringBuilder();
                        while (gr.Position < gr.Length)
                        {
                            sb.Append(String.Format("{0:X2}", gr.ReadByte()));
                        }
                        // Hex-only text cannot close the CDATA section early.
                        xmlNode_0.AppendChild(doc.CreateCDataSection(sb.ToString()));
                    }
                    else
                    {
                        // BitConverter pairs joined without dashes.
                        xmlNode_0.AppendChild(doc.CreateCDataSection(BitConverter.ToString(gr.ToArray()).Replace("-", "")));
                    }
                    gr.Close();
                }
                else
                {
                    xmlNode_0.AppendChild(doc.CreateCDataSection(""));
                }
                // The AG sound region supplies its own trailing break before GDOnOff.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region GDOnOff
                el = doc.CreateElement("GDOnOff");
                // Only two on/off flags are written, GD and AG.
                xmlText_0 = doc.CreateTextNode(item.GDOnOff.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region AGOnOff
                el = doc.CreateElement("AGOnOff");
                // AGOnOff is the last on/off flag here, because this label has no RG group.
                xmlText_0 = doc.CreateTextNode(item.AGOnOff.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region StartValue
                el = doc.CreateElement("StartValue");
                // StartValue and StartText are saved as raw strings and escaped on save.
                xmlText_0 = doc.CreateTextNode(item.StartValue);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region StartText
                el = doc.CreateElement("StartText");
                xmlText_0 = doc.CreateTextNode(item.StartText);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region Separator
                // Separator is kept as an attribute here too, so one reader can handle all label
                // kinds.
                xmlNode_0 = node_Item.AppendChild(doc.CreateElement("Separator"));
                // The Value attribute holds the separator text exactly as set on the item.
                System.Xml.XmlAttribute xmlAttribute_0 = doc.CreateAttribute("Value");
                xmlAttribute_0.Value = item.Separator;
                xmlNode_0.Attributes.Append(xmlAttribute_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region EndText
                el = doc.CreateElement("EndText");
                // EndText follows the separator, as in the value label.
                xmlText_0 = doc.CreateTextNode(item.EndText);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region UseSpServerUnit
                el = doc.CreateElement("UseSpServerUnit");
                // The unit flags have the same layout as the value label.
                xmlText_0 = doc.CreateTextNode(item.UseSpServerUnit.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ConvertMeasureUnit
                el = doc.CreateElement("ConvertMeasureUnit");
                // ConvertMeasureUnit is always present, and MeasureUnit may follow it.
                xmlText_0 = doc.CreateTextNode(item.ConvertMeasureUnit.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                // MeasureUnit is optional and is written only when measureUnitForView is not null.
                if (item.measureUnitForView != null)
                {
                    // A break goes before MeasureUnit only when the unit is written. The break
                    // below then ends either path.
                    xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(xmlWhitespace);

                    el = doc.CreateElement("MeasureUnit");
                    xmlText_0 = doc.CreateTextNode(((int)item.measureUnitForView.Type).ToString());
                    xmlNode_0 = node_Item.AppendChild(el);
                    xmlNode_0.AppendChild(xmlText_0);
                }
                // A shared break keeps one newline before ReversBits in both cases.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ReversBits
                el = doc.CreateElement("ReversBits");
                // Bit settings are written as ToString text.
                xmlText_0 = doc.CreateTextNode(item.ReversBits.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region BitNumber
                el = doc.CreateElement("BitNumber");
                // BitNumber comes after ReversBits and before Format.
                xmlText_0 = doc.CreateTextNode(item.BitNumber.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region Format
                // Format has only an attribute and no text child.
                xmlNode_0 = node_Item.AppendChild(doc.CreateElement("Format"));
                xmlAttribute_0 = doc.CreateAttribute("Type");
                // The attribute holds the Format property's ToString output.
                xmlAttribute_0.Value = item.Format.ToString();
                xmlNode_0.Attributes.Append(xmlAttribute_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ViewOnlyResult
                el = doc.CreateElement("ViewOnlyResult");
                // Unlike the value label, whitespace follows this element because three more
                // fields come after it.
                xmlText_0 = doc.CreateTextNode(item.ViewOnlyResult.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region IDDispatcherGraph
                el = doc.CreateElement("IDDispatcherGraph");
                // IDDispatcherGraph and IDTemperatureGraph are written with ToString. Both
                // temperature writers save them in this order.
                xmlText_0 = doc.CreateTextNode(item.IDDispatcherGraph.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region IDTemperatureGraph
                el = doc.CreateElement("IDTemperatureGraph");
                // IDTemperatureGraph is followed by TemperatureParam, the last plain field of this
                // label.
                xmlText_0 = doc.CreateTextNode(item.IDTemperatureGraph.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region TemperatureParam
                el = doc.CreateElement("TemperatureParam");
                // Stored as the numeric enum value, so renumbering that enum changes saved data.
                xmlText_0 = doc.CreateTextNode(((int)item.TemperatureParam).ToString());
                // No break follows TemperatureParam, so the first style output comes right after
                // it.
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion
                #endregion

                #region Style
                //Common
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleDisabled);
                //General
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleCriticalError);
                // The same style order as the value label, without StyleHLRGFormat.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleNotCriticalError);
                // Styles are appended in call order after all fields.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleShowValue);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleBadFormat);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleHLDFormat);
                // StyleHLAGFormat is the last node this method appends.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleHLAGFormat);
                #endregion
            }
            catch (Exception Ex)
            {
                // Only the message is logged, and the partial output is kept.
                InsertLogMessage(Ex.Message);
            }
        }

        /// <summary>
        /// Writes a temperature graph label. It has no write or save flags, no sum mode, no sound
        /// groups and no on/off flags. It keeps the display, unit, bit and format fields plus the
        /// graph ids, and ends with TemperatureGraphParam.
        /// </summary>
        private void GetPropertiesFromItemTempGraphLabelValue(System.Xml.XmlDocument doc, System.Xml.XmlNode node_Item, System.Xml.XmlElement el, SchemaItemTempGraphLabelValue item)
        {
            // Failures are logged and leave node_Item with whatever was appended before the error.
            try
            {
                // The same reusable locals. The el argument is overwritten before it is read.
                System.Xml.XmlWhitespace xmlWhitespace;
                System.Xml.XmlText xmlText_0;
                System.Xml.XmlNode xmlNode_0;

                #region Параметры для метки температуры
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                // This label starts with DotDigitCount like the others, but then goes straight to
                // StartValue. It skips the write and save flags, SummariValue, all sound groups
                // and the on/off flags.
                node_Item.AppendChild(xmlWhitespace);

                #region DotDigitCount
                el = doc.CreateElement("DotDigitCount");
                // DotDigitCount is written exactly as in the other two writers.
                xmlText_0 = doc.CreateTextNode(item.DotDigitCount.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion

                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                // The break after DotDigitCount. From here on, each region ends with its own
                // break.
                node_Item.AppendChild(xmlWhitespace);

                #region StartValue
                el = doc.CreateElement("StartValue");
                // StartValue is raw text, escaped on save.
                xmlText_0 = doc.CreateTextNode(item.StartValue);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region StartText
                el = doc.CreateElement("StartText");
                xmlText_0 = doc.CreateTextNode(item.StartText);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region Separator
                // Separator again uses a Value attribute instead of element text.
                xmlNode_0 = node_Item.AppendChild(doc.CreateElement("Separator"));
                System.Xml.XmlAttribute xmlAttribute_0 = doc.CreateAttribute("Value");
                xmlAttribute_0.Value = item.Separator;
                xmlNode_0.Attributes.Append(xmlAttribute_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region EndText
                el = doc.CreateElement("EndText");
                // EndText closes the text group.
                xmlText_0 = doc.CreateTextNode(item.EndText);
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region UseSpServerUnit
                el = doc.CreateElement("UseSpServerUnit");
                // The unit settings keep the same order as the other writers.
                xmlText_0 = doc.CreateTextNode(item.UseSpServerUnit.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ConvertMeasureUnit
                el = doc.CreateElement("ConvertMeasureUnit");
                // ConvertMeasureUnit is always written, and MeasureUnit may follow it.
                xmlText_0 = doc.CreateTextNode(item.ConvertMeasureUnit.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                // MeasureUnit is optional and is written only when measureUnitForView is set.
                if (item.measureUnitForView != null)
                {
                    // Because this break sits inside the if, MeasureUnit gets a line of its own
                    // only when it is written.
                    xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                    node_Item.AppendChild(xmlWhitespace);

                    el = doc.CreateElement("MeasureUnit");
                    xmlText_0 = doc.CreateTextNode(((int)item.measureUnitForView.Type).ToString());
                    xmlNode_0 = node_Item.AppendChild(el);
                    xmlNode_0.AppendChild(xmlText_0);
                }
                // This shared break ends both paths before ReversBits.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ReversBits
                el = doc.CreateElement("ReversBits");
                // ReversBits and BitNumber keep the same form and position relative to the unit
                // fields as in the other writers.
                xmlText_0 = doc.CreateTextNode(item.ReversBits.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region BitNumber
                el = doc.CreateElement("BitNumber");
                // BitNumber is followed by Format.
                xmlText_0 = doc.CreateTextNode(item.BitNumber.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region Format
                // Format is an element with only a Type attribute.
                xmlNode_0 = node_Item.AppendChild(doc.CreateElement("Format"));
                xmlAttribute_0 = doc.CreateAttribute("Type");
                // Format is stored in a Type attribute as ToString() text.
                xmlAttribute_0.Value = item.Format.ToString();
                xmlNode_0.Attributes.Append(xmlAttribute_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region ViewOnlyResult
                el = doc.CreateElement("ViewOnlyResult");
                // ViewOnlyResult is written as ToString text.
                xmlText_0 = doc.CreateTextNode(item.ViewOnlyResult.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                // Whitespace follows ViewOnlyResult here because the graph ids come after it.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region IDDispatcherGraph
                el = doc.CreateElement("IDDispatcherGraph");
                // The graph ids appear in the same order as in the temperature value label.
                xmlText_0 = doc.CreateTextNode(item.IDDispatcherGraph.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region IDTemperatureGraph
                el = doc.CreateElement("IDTemperatureGraph");
                // IDTemperatureGraph is followed by the graph parameter.
                xmlText_0 = doc.CreateTextNode(item.IDTemperatureGraph.ToString());
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                // The break before TemperatureGraphParam, which is the last plain field.
                xmlWhitespace = doc.CreateWhitespace("\r\n\t\t");
                node_Item.AppendChild(xmlWhitespace);
                #endregion

                #region TemperatureGraphParam
                el = doc.CreateElement("TemperatureGraphParam");
                // Stored as the numeric enum value, with no whitespace after it, because the
                // styles follow directly.
                xmlText_0 = doc.CreateTextNode(((int)item.TemperatureGraphParam).ToString());
                // The element gets its numeric text, and then the style output follows it
                // directly.
                xmlNode_0 = node_Item.AppendChild(el);
                xmlNode_0.AppendChild(xmlText_0);
                #endregion
                #endregion
                #region Style
                //Common
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleDisabled);
                //General
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleCriticalError);
                // The same style order as the temperature value label.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleNotCriticalError);
                // The styles are appended in call order after TemperatureGraphParam.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleShowValue);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleBadFormat);
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleHLDFormat);
                // StyleHLAGFormat is the last node this method appends.
                GetPropertiesFromItem_Style(doc, node_Item, item, item.StyleHLAGFormat);
                #endregion
            }
            catch (Exception Ex)
            {
                // Only the message is logged.
                InsertLogMessage(Ex.Message);
            }
        }
        #endregion
    }
}
