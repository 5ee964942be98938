/*
 * Turns scheme XML into live item controls on this scheme. A first pass over the root's Item
 * elements finds the smallest Left and Top. A second pass creates one item per Item from its Type
 * attribute and fills it through the layered SetPropertiesFor readers. Unless undo or redo is
 * running, that pass also gives container items new IDs and moves items to the drop point, and it
 * binds each item to the current equipment. A final stage nests the loaded children into their
 * parents, matching on old or current parent IDs while container views are suspended, and then
 * finishes the top-level items through AddItemFinish.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspSymbolScheme : XtraScrollableControl
    {
        /// <summary>
        /// Builds schema items from an XML document whose root is VspSymbolScheme or PAUzelSchema
        /// and places them on this scheme or inside target_item. It returns true on success or when
        /// there is nothing to load, and false when the root is not recognised or any exception is
        /// thrown. Top-level items become children of this control; an item whose IDParentItem is
        /// set is nested into its parent afterwards. A location of (-1, -1) or less on either axis
        /// means no explicit drop point.
        /// </summary>
        public bool GetItemsFromXmlString(string xmlString, SchemaItem target_item, Point location)
        {
            // An empty or null string counts as success, so callers can pass clipboard text
            // without checking it first.
            if (xmlString == null || xmlString.Length == 0)
                return true;
            // Everything from parsing to the final AddItemFinish pass runs under this one try, so
            // an exception in any property reader ends the whole call with false.
            try
            {
                var xml_doc = new XmlDocument();
                // LoadXml throws on text that is not well-formed XML, and the catch turns that
                // into false. Whitespace-only text also fails here, because only null and empty
                // strings return early.
                xml_doc.LoadXml(xmlString);
                // Both root names are accepted, so either kind of saved file is read by the same
                // item format.
                if ((xml_doc.DocumentElement == null) || (xml_doc.DocumentElement.Name != "VspSymbolScheme" && xml_doc.DocumentElement.Name != "PAUzelSchema"))
                    return false;
                // These start at 99999 and end up as the smallest Left and Top over all Item
                // nodes, which is the top-left corner of the loaded set. For example, items at
                // Left 120 and 80 give 80. They stay 99999 when no Item carries Left or Top.
                int mouse_point_left = 99999;
                int mouse_point_top = 99999;
                // item, type_item and items are reused as scratch variables across all passes.
                // items in particular holds different arrays at different stages, so each use
                // assigns it first.
                SchemaItem item;
                string type_item;
                // This list collects every item that passes creation. The nesting and finishing
                // passes read only this list, not Controls.
                List<SchemaItem> items_temp_title = new List<SchemaItem>();
                SchemaItem[] items;
                // Only direct children of the root are scanned, so an Item element nested anywhere
                // deeper is ignored by both passes.
                for (int i = 0; i < xml_doc.DocumentElement.ChildNodes.Count; ++i)
                {
                    item = null;
                    XmlNode xml_node_parent = xml_doc.DocumentElement.ChildNodes[i];
                    // Element names are compared case-sensitively, so an element named item or
                    // ITEM is skipped here and in the creation pass.
                    if (xml_node_parent.Name == "Item")
                    {
                        for(int j=0; j< xml_node_parent.ChildNodes.Count; ++j)
                        {
                            // Only child elements named Left and Top count in this pass. The other
                            // child elements are left for the property readers.
                            switch (xml_node_parent.ChildNodes[j].Name)
                            {
                                // A value equal to the current minimum leaves it unchanged.
                                // Negative values are accepted, so an item at Left -5 makes the
                                // corner -5.
                                case "Left":
                                    // Int32.Parse throws on non-numeric text. The catch below then
                                    // aborts the whole load with false.
                                    if (mouse_point_left > Int32.Parse(xml_node_parent.ChildNodes[j].InnerText))
                                        mouse_point_left = Int32.Parse(xml_node_parent.ChildNodes[j].InnerText);
                                    break;
                                // Top is tracked separately from Left, so the corner can combine
                                // the Left of one item with the Top of another. Items at (80, 200)
                                // and (150, 40) give (80, 40).
                                case "Top":
                                    if (mouse_point_top > Int32.Parse(xml_node_parent.ChildNodes[j].InnerText))
                                        mouse_point_top = Int32.Parse(xml_node_parent.ChildNodes[j].InnerText);
                                    break;
                            }
                        }
                    }
                }
                // This second pass creates the items. It must run after the first pass, because
                // pasted items are positioned relative to the bounding corner found there.
                for (int i = 0; i < xml_doc.DocumentElement.ChildNodes.Count; ++i)
                {
                    // item is reset for every node. A node that is not an Item, or an Item whose
                    // Type is missing or unknown, leaves it null, and nothing is added for that
                    // node below.
                    item = null;
                    XmlNode xml_node_parent = xml_doc.DocumentElement.ChildNodes[i];
                    if (xml_node_parent.Name == "Item")
                    {
                        // Only the Type attribute decides the item class. Other attributes are
                        // ignored, and an Item without Type produces no item.
                        for (int j = 0; j < xml_node_parent.Attributes.Count; ++j)
                        {
                            // XML forbids two attributes with the same name on one element, so
                            // Type is found at most once per node and at most one item is created.
                            if (xml_node_parent.Attributes[j].Name == "Type")
                            {
                                type_item = xml_node_parent.Attributes[j].Value;
                                // Every case follows one pattern: create the class, set Parent to
                                // this, run the readers from general to specific, then log. All
                                // readers get the same ChildNodes list, so each one sees the
                                // node's whole set of child elements.
                                switch (type_item)
                                {
                                    case "SimplePict":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemPict();
                                        // Setting Parent adds the item to this control's Controls
                                        // at once, before any property is read. That is why each
                                        // failure path below removes it again.
                                        item.Parent = this;
                                        // Properties are applied from the base level down: common
                                        // item properties, then label, then the type-specific
                                        // ones. If any step fails, the item is detached from
                                        // Controls and dropped, and loading goes on with the rest.
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            // This continue belongs to the attribute loop around
                                            // the switch, not to the node loop. Because item is
                                            // already null, the node then fails the item != null
                                            // check and is skipped.
                                            continue;
                                        }
                                        // The same object is cast to each level's class in turn. A
                                        // class that is not a SchemaItemLabel would throw
                                        // InvalidCastException here, and the catch would end the
                                        // whole load with false.
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemPict(((SchemaItemPict)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        // The ID logged here is still the one read from XML,
                                        // because the move to IDItemDop happens only after the
                                        // switch.
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "ParamLabel":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemLabelValue();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabelValue(((SchemaItemLabelValue)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    // These three Type names create the same class and run the
                                    // same readers. This method does not pass the Type text itself
                                    // to the item.
                                    case "ParamGrph":
                                    case "ParamGrphReal":
                                    case "ParamGrphArch":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        // Chart, table and spreadsheet items get the scheme name
                                        // and a back reference to this control before their
                                        // properties are read. The property setters may rely on
                                        // these.
                                        item = new SchemaItemGrph();
                                        item.Parent = this;
                                        ((SchemaItemGrph)item).SetText(SymbolSchema.NameSchema);
                                        ((SchemaItemGrph)item).FUzelSchema = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForGrph(((SchemaItemGrph)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    // ParamPict runs four readers. It reuses the SimplePict
                                    // picture reader before its own, so the object is cast both to
                                    // SchemaItemPict and to SchemaItemPictValue.
                                    case "ParamPict":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemPictValue();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemPict(((SchemaItemPict)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemPictValue(((SchemaItemPictValue)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    // ParamBut goes straight from the label step to its own button
                                    // reader.
                                    case "ParamBut":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemButValue();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemButValue(((SchemaItemButValue)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "SimpleGrphObj":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemGrphObj();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemGrphObj(((SchemaItemGrphObj)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    // Both names create SchemaItemGrphObjValue. It runs the
                                    // SimpleGrphObj reader first and then its own value reader.
                                    case "ParamSimpleGrphObj":
                                    case "ParamGrphObj":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemGrphObjValue();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemGrphObj(((SchemaItemGrphObj)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemGrphObjValue(((SchemaItemGrphObjValue)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "ParamTbl":
                                    case "ParamTblReal":
                                    case "ParamTblArch":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemTbl();
                                        item.Parent = this;
                                        ((SchemaItemTbl)item).SetText(SymbolSchema.NameSchema);
                                        ((SchemaItemTbl)item).FUzelSchema = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForTbl(((SchemaItemTbl)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "ParamDispatcherGraphTbl":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemDispatcherGraphTbl();
                                        item.Parent = this;
                                        ((SchemaItemDispatcherGraphTbl)item).SetText(SymbolSchema.NameSchema);
                                        ((SchemaItemDispatcherGraphTbl)item).FUzelSchema = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForDispatcherGraphTbl(((SchemaItemDispatcherGraphTbl)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "ParamSpreadsheet":
                                    case "ParamSpreadsheetReal":
                                    case "ParamSpreadsheetArch":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        // Unlike charts and tables, a spreadsheet gets only
                                        // FUzelSchema and no SetText. Its class is also absent
                                        // from the container lists below that grant new IDs and
                                        // drop items loaded into a target, but the nesting pass
                                        // still treats it as a parent.
                                        item = new SchemaItemSpreadsheet();
                                        item.Parent = this;
                                        ((SchemaItemSpreadsheet)item).FUzelSchema = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForSpreadsheet(((SchemaItemSpreadsheet)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "ParamGroupBox":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        // A group reuses the label-value property reader after the
                                        // label step.
                                        item = new SchemaItemGroup();
                                        item.Parent = this;
                                        ((SchemaItemGroup)item).FVspSymbolScheme = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabelValue(((SchemaItemLabelValue)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "TemperatureGraphParamLabel":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        // This class and SchemaItemTemperatureLabelValue matter
                                        // again in the nesting pass: when they are among a table's
                                        // children, the table's columns shift.
                                        item = new SchemaItemTempGraphLabelValue();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemTempGraphLabelValue(((SchemaItemTempGraphLabelValue)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "TemperatureParamLabel":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemTemperatureLabelValue();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabeltemperatureValue(((SchemaItemTemperatureLabelValue)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    // SimpleLabel is the plainest type, and only the shared item
                                    // and label readers run for it.
                                    case "SimpleLabel":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemLabel();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabel)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    case "SimpleTimeLabel":
                                        InsertLogMessage("Загрузка " + xml_node_parent.Attributes[j].Value + ": " + xml_node_parent.Attributes[j].Value);
                                        item = new SchemaItemLabelTime();
                                        item.Parent = this;
                                        if (!SetPropertiesForItem(item, xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        if (!SetPropertiesForItemLabel(((SchemaItemLabelTime)item), xml_node_parent.ChildNodes))
                                        {
                                            Controls.Remove(item);
                                            item = null;
                                            continue;
                                        }
                                        InsertLogMessage("Загружен " + xml_node_parent.Attributes[j].Value + ": " + item.ToolTip + ", ID:" + item.IDItem);
                                        break;
                                    // An unknown type is only logged. item stays null, so nothing
                                    // is added for this node.
                                    default:
                                        InsertLogMessage("Неизвестный тип элемента Item: " + xml_node_parent.Attributes[j].Value);
                                        break;
                                }
                            }
                        }
                        // The steps below run only for an item that passed all of its readers.
                        if (item != null)
                        {
                            // During undo or redo the stored IDs and positions are kept as they
                            // are. Only a fresh paste or load gets remapped IDs and shifted
                            // positions.
                            if (!FUndoRun && !FRedoRun)
                            {
                                // The saved ID moves to IDItemDop and IDItem becomes -1. Children
                                // in the same XML still point to the old ID through
                                // IDParentItemDop, and the nesting pass below matches them through
                                // IDItemDop.
                                item.IDItemDop = item.IDItem;
                                item.IDItem = -1;

                                // Only charts, dispatcher tables, tables and groups can own
                                // children, so only they get a new ID here. The count is raised
                                // until no existing schema item has IDItem equal to
                                // GetIndex(count), and that count becomes the new ID.
                                if (item.GetType() == typeof(SchemaItemGrph) || item.GetType() == typeof(SchemaItemDispatcherGraphTbl) ||
                                    item.GetType() == typeof(SchemaItemTbl) || item.GetType() == typeof(SchemaItemGroup))
                                {
                                    // Example: if existing items have IDItem equal to GetIndex(0)
                                    // and GetIndex(1), and none equals GetIndex(2), count stops at
                                    // 2 and the item's IDItem becomes 2.
                                    int count = 0;
                                    if (item.IDItem < 0)
                                    {
                                        // Each candidate count reruns the query over ItemsSchema,
                                        // so the search costs one pass over the schema per count
                                        // tried.
                                        items = ItemsSchema.Where(x => x.IDItem == item.GetIndex(count)).ToArray();
                                        while (items.Length != 0)
                                        {
                                            count++;
                                            items = ItemsSchema.Where(x => x.IDItem == item.GetIndex(count)).ToArray();
                                        }
                                        while (items.Length != 0)
                                        {
                                            count++;
                                            items = items_temp_title.Where(x => x.IDItem == item.GetIndex(count)).ToArray();
                                        }
                                        // Because counting starts at 0, the new ID is the lowest
                                        // free count, and gaps left by earlier items are reused.
                                        item.IDItem = count;
                                    }
                                }

                                // With a start point, the item keeps its layout relative to the
                                // other loaded items and is only shifted by a common offset.
                                if (MouseStartPoint != null)
                                {
                                    // Only a SchemaItemGroup target gets converted coordinates.
                                    // Any other target falls through to the drop-location or
                                    // corner rules below.
                                    if ((target_item != null) && (target_item.GetType() == typeof(SchemaItemGroup)))
                                    {
                                        // Coordinates are converted into the target group's client
                                        // space, so the item appears inside the group.
                                        item.Location = target_item.PointToClient(PointToScreen(item.Location));
                                    }
                                    else if (location.X > -1 && location.Y > -1)
                                    {
                                        // This moves the item by the distance from the start point
                                        // to the drop location. For example, a start point of
                                        // (100, 50) and a location of (300, 200) give Left -= -200
                                        // and Top -= -150, so the item moves 200 right and 150
                                        // down.
                                        item.Left -= MouseStartPoint.Value.X - location.X;
                                        item.Top -= MouseStartPoint.Value.Y - location.Y;
                                    }
                                    else
                                    {
                                        // This moves the loaded set so its top-left corner lands
                                        // on the start point. For example, a smallest Left of 80
                                        // and a start X of 100 give Left -= -20, so an item at 80
                                        // ends at 100.
                                        item.Left -= mouse_point_left - MouseStartPoint.Value.X;
                                        item.Top -= mouse_point_top - MouseStartPoint.Value.Y;
                                    }
                                }
                                else if (location.X > -1 && location.Y > -1)
                                {
                                    // Without a start point but with a drop location, Left and Top
                                    // are replaced outright, so every loaded item lands on the
                                    // same point. Items at (10, 10) and (60, 40) dropped at (200,
                                    // 100) both end at (200, 100).
                                    item.Left = location.X;
                                    item.Top = location.Y;
                                }
                                else
                                {
                                    // With no drop point, a copy is offset by 10 pixels so it does
                                    // not sit exactly on the original. The offset is applied only
                                    // if the item still fits inside the schema width and height.
                                    if (item.Left + item.Width + 10 < SymbolSchema.WidthSchema &&
                                        item.Top + item.Height + 10 < SymbolSchema.HeightSchema)
                                    {
                                        // Example: with WidthSchema 800, an item at Left 700 with
                                        // Width 95 gives 805, which is not below 800, so the item
                                        // moves on neither axis.
                                        item.Left += 10;
                                        item.Top += 10;
                                    }
                                    // The shifted copy is selected, so the user can move it
                                    // straight away.
                                    item.Selected = true;
                                }
                            }
                            // When loading into a target, container types are never kept. Only
                            // plain items continue.
                            if (target_item != null)
                            {
                                // These four classes are the same ones that got a new ID above.
                                // When a target is given, they are removed from Controls and skip
                                // binding and collection, so they are never nested or finished.
                                if (item.GetType() == typeof(SchemaItemGrph) || item.GetType() == typeof(SchemaItemDispatcherGraphTbl) ||
                                    item.GetType() == typeof(SchemaItemTbl) || item.GetType() == typeof(SchemaItemGroup))
                                {
                                    Controls.Remove(item);
                                    item = null;
                                    continue;
                                }
                            }
                            else
                            {
                                // Only top-level items go onto this control here. Children are
                                // added to their parent's Controls in the nesting pass.
                                if (item.IDParentItem < 0)
                                    Controls.Add(item);
                            }
                            // The scheme's current EditMode is copied to every kept item, whether
                            // child or top-level.
                            item.EditMode = EditMode;

                            // The item is bound to the current equipment unless this is a mnemo
                            // schema loaded without LoadEquipSchema. In that case the saved
                            // equipment IDs are kept, and only negative ones are filled in below.
                            if (SymbolSchemePurpose != SetTypeEnum.MnemoSchema||LoadEquipSchema)
                            {
                                // Example: on a scheme that is not a mnemo schema, an item saved
                                // with EquipID 12 is rebound to the current EquipId, whatever it
                                // held.
                                item.EquipID = EquipId;
                                item.EquipTypeID = EquipIdType;
                                item.EquipIdAsoi = EquipIdAsoi;
                            }

                            // A negative equipment field means it is unset. It falls back to the
                            // current equipment so that the item is never left unbound.
                            if (item.EquipID < 0)
                                item.EquipID = EquipId;
                            if (item.EquipTypeID < 0)
                                item.EquipTypeID = EquipIdType;
                            if (item.EquipIdAsoi < 0)
                                item.EquipIdAsoi = EquipIdAsoi;

                            // This collects every created item, top-level or child, for the
                            // nesting pass and the final AddItemFinish pass.
                            items_temp_title.Add(item);
                        }
                    }
                }

                // Existing schema items whose IDItem is still -1 are treated as possible parents
                // along with the new top-level items.
                items = ItemsSchema.Where(x => x.IDItem == -1).ToArray();

                // Parents are the top-level loaded items, those with IDParentItem -1, plus the
                // items collected above.
                SchemaItem[] items_parent = items_temp_title.Where(x => x.IDParentItem == -1).Concat(items).ToArray();

                // Each parent takes its children only from items_temp_title, so an existing parent
                // receives only children that came in this load. A parent of any other type, such
                // as a group, takes its matches unsorted.
                for (int i = 0; i < items_parent.Length; i++)
                {
                    // A negative IDItemDop means the parent was not remapped, so children are
                    // matched by their current IDParentItem. Otherwise they are matched by
                    // IDParentItemDop against the old ID.
                    if (items_parent[i].IDItemDop < 0)
                    {
                        // Each container type suspends its own view before children are attached.
                        // The matching End calls come only at the bottom of this loop body, after
                        // every child has been finished.
                        if (items_parent[i].GetType() == typeof(SchemaItemTbl))
                        {
                            ((SchemaItemTbl)items_parent[i]).gridViewTbl.BeginUpdate();
                            ((SchemaItemTbl)items_parent[i]).gridViewTbl.BeginSummaryUpdate();
                            // Table children are added in descending Pointer order.
                            items = items_temp_title.Where(x => x.IDParentItem == items_parent[i].GetIndex(1)).OrderByDescending(x => x.Pointer).ToArray();
                        }
                        else if (items_parent[i].GetType() == typeof(SchemaItemDispatcherGraphTbl))
                        {
                            ((SchemaItemDispatcherGraphTbl)items_parent[i]).gridViewTbl.BeginUpdate();
                            ((SchemaItemDispatcherGraphTbl)items_parent[i]).gridViewTbl.BeginSummaryUpdate();
                            // Dispatcher tables and spreadsheets sort their children by descending
                            // Pointer, the same as plain tables.
                            items = items_temp_title.Where(x => x.IDParentItem == items_parent[i].GetIndex(1)).OrderByDescending(x => x.Pointer).ToArray();
                        }
                        else if (items_parent[i].GetType() == typeof(SchemaItemSpreadsheet))
                        {
                            ((SchemaItemSpreadsheet)items_parent[i]).spreadsheetControl.BeginUpdate();
                            items = items_temp_title.Where(x => x.IDParentItem == items_parent[i].GetIndex(1)).OrderByDescending(x => x.Pointer).ToArray();
                        }
                        else if (items_parent[i].GetType() == typeof(SchemaItemGrph))
                        {
                            ((SchemaItemGrph)items_parent[i]).chartControl.BeginInit();
                            // Chart children are added in ascending Pointer order.
                            items = items_temp_title.Where(x => x.IDParentItem == items_parent[i].GetIndex(1)).OrderBy(x => x.Pointer).ToArray();
                        }
                        else
                            items = items_temp_title.Where(x => x.IDParentItem == items_parent[i].GetIndex(1)).ToArray();
                    }
                    else
                    {
                        // This branch repeats the cases above but matches on IDParentItemDop
                        // instead of IDParentItem. Both kinds of match compare against the
                        // parent's GetIndex(1).
                        if (items_parent[i].GetType() == typeof(SchemaItemTbl))
                        {
                            ((SchemaItemTbl)items_parent[i]).gridViewTbl.BeginUpdate();
                            ((SchemaItemTbl)items_parent[i]).gridViewTbl.BeginSummaryUpdate();
                            items = items_temp_title.Where(x => x.IDParentItemDop == items_parent[i].GetIndex(1)).OrderByDescending(x => x.Pointer).ToArray();

                        }
                        else if (items_parent[i].GetType() == typeof(SchemaItemDispatcherGraphTbl))
                        {
                            ((SchemaItemDispatcherGraphTbl)items_parent[i]).gridViewTbl.BeginUpdate();
                            ((SchemaItemDispatcherGraphTbl)items_parent[i]).gridViewTbl.BeginSummaryUpdate();
                            items = items_temp_title.Where(x => x.IDParentItemDop == items_parent[i].GetIndex(1)).OrderByDescending(x => x.Pointer).ToArray();
                        }
                        else if (items_parent[i].GetType() == typeof(SchemaItemSpreadsheet))
                        {
                            ((SchemaItemSpreadsheet)items_parent[i]).spreadsheetControl.BeginUpdate();
                            items = items_temp_title.Where(x => x.IDParentItemDop == items_parent[i].GetIndex(1)).OrderByDescending(x => x.Pointer).ToArray();
                        }
                        else if (items_parent[i].GetType() == typeof(SchemaItemGrph))
                        {
                            ((SchemaItemGrph)items_parent[i]).chartControl.BeginInit();
                            items = items_temp_title.Where(x => x.IDParentItemDop == items_parent[i].GetIndex(1)).OrderBy(x => x.Pointer).ToArray();
                        }
                        else
                            items = items_temp_title.Where(x => x.IDParentItemDop == items_parent[i].GetIndex(1)).ToArray();

                        // Clearing IDItemDop after nesting stops this parent from matching old-ID
                        // children again on a later load.
                        items_parent[i].IDItemDop = -1;
                    }

                    // Each kind of temperature item present among a table's children shifts every
                    // child column by one. When both kinds are present, the shift is two.
                    if (items_parent[i].GetType() == typeof(SchemaItemTbl))
                    {
                        // The shift applies to every child in items, including the temperature
                        // items themselves. Example: a table whose children include one item of
                        // each temperature class moves a child at ColumnTbl 3 to 5.
                        if (items.Cast<SchemaItem>().Where(x => x.GetType() == typeof(SchemaItemTempGraphLabelValue)).ToArray().Length != 0)
                        {
                            for (int j = 0; j < items.Length; j++)
                                ++items[j].ColumnTbl;
                        }
                        if (items.Cast<SchemaItem>().Where(x => x.GetType() == typeof(SchemaItemTemperatureLabelValue)).ToArray().Length != 0)
                        {
                            for (int j = 0; j < items.Length; j++)
                                ++items[j].ColumnTbl;
                        }
                    }

                    // Children are attached to the parent control before AddItemFinish, so it sees
                    // them inside the parent.
                    items_parent[i].Controls.AddRange(items);
                    // Children are finished one by one after all of them are attached. Only after
                    // that are a table's columns rebuilt, so ReloadColumns runs after the
                    // ColumnTbl shift above.
                    for (int j = 0; j < items.Length; j++)
                    {
                        // Each BringToFront call puts this child in front of the children brought
                        // forward before it. With a table's children ordered by Pointer 3, 2, 1,
                        // the child with Pointer 1 ends frontmost, while a chart's ascending order
                        // leaves the highest Pointer frontmost.
                        items[j].BringToFront();
                        // PasteStart is passed through as the last argument, so pasted children
                        // are finished differently from loaded ones.
                        if (PasteStart)
                            AddItemFinish(items[j], items[j].Location, true, true);
                        else
                            AddItemFinish(items[j], items[j].Location, true, false);
                    }
                    // After all children are in place, the columns are rebuilt and then the
                    // suspended updates are ended in reverse order of the Begin calls.
                    if (items_parent[i].GetType() == typeof(SchemaItemTbl))
                    {
                        ((SchemaItemTbl)items_parent[i]).ReloadColumns();
                        ((SchemaItemTbl)items_parent[i]).gridViewTbl.EndSummaryUpdate();
                        ((SchemaItemTbl)items_parent[i]).gridViewTbl.EndUpdate();
                    }
                    else if (items_parent[i].GetType() == typeof(SchemaItemDispatcherGraphTbl))
                    {
                        ((SchemaItemDispatcherGraphTbl)items_parent[i]).ReloadColumns();
                        ((SchemaItemDispatcherGraphTbl)items_parent[i]).gridViewTbl.EndSummaryUpdate();
                        ((SchemaItemDispatcherGraphTbl)items_parent[i]).gridViewTbl.EndUpdate();
                    }
                    else if (items_parent[i].GetType() == typeof(SchemaItemSpreadsheet))
                    {
                        ((SchemaItemSpreadsheet)items_parent[i]).spreadsheetControl.EndUpdate();
                    }
                    else if (items_parent[i].GetType() == typeof(SchemaItemGrph))
                        ((SchemaItemGrph)items_parent[i]).chartControl.EndInit();
                }

                // Top-level items are finished last, after their children were nested.
                items = items_temp_title.Where(x => x.IDParentItem < 0).ToArray();
                // items now holds the loaded items with IDParentItem below zero, so children
                // nested above are not finished a second time here.
                for (int i = 0; i < items.Length; i++)
                {
                    // Top-level items always get false as the last argument, even during a paste,
                    // while children got PasteStart.
                    AddItemFinish(items[i], items[i].Location, true, false);//Выводит элементы в схему
                }
            }
            catch (Exception ex)
            {
                // Any failure, including bad numbers or malformed XML, is logged and reported as
                // false. Items already added before the failure stay on the scheme.
                InsertLogMessage(ex.Message);
                InsertLogMessage("Ошибка загрузки элемента");
                return false;
            }
            // true means that no exception occurred, not that every Item was created. Dropped
            // items, unknown types and removed containers all still end here.
            return true;
        }
    }
}
