/*
 * Stores a list of per-column settings and converts it to and from XML, finding columns by name or
 * creating them on demand. The list is filled either by callers through GetGridColumnByName or by
 * OnFromXml from a Columns element. OnToXml writes it back in the same attribute layout, so each
 * saved attribute has a matching reader. Both overrides call the base class first, so the base
 * element's own data is handled before the columns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Настройки их сохранения используемая в классах
    /// VspGridViewCofiguration &amp; VspComboCofiguration
    /// </summary>
    public abstract class ConfigurationElementWithColumns : ConfigurationElement
    {
        /// <summary>
        /// Список колонок (настроек)
        /// </summary>
        public System.Collections.Generic.List<ConfigurationElementColumn> Columns { get; private set; } = new System.Collections.Generic.List<ConfigurationElementColumn>();

        /// <summary>
        /// получить позиции столбцов из формы с созданием новых колонок при необходимости
        /// </summary>
        /// <param name="columnName">Наименование столбца</param>
        /// <param name="createIfDontExist">создать столбец, если такого столбца не существует</param>
        /// <returns></returns>
        public ConfigurationElementColumn GetGridColumnByName(string columnName, bool createIfDontExist)
        {
            // Lookup is by exact, case-sensitive name, and the first match wins if the list holds
            // duplicates. When nothing matches and createIfDontExist is false, null is returned,
            // so callers must check it.
            ConfigurationElementColumn column = Columns.FirstOrDefault(c => c.Name == columnName);
            if ((column == null) & createIfDontExist)
                Columns.Add(column = new ConfigurationElementColumn(columnName));
            return column;
        }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            // An empty list writes no Columns element at all, and loading such XML leaves the list
            // untouched.
            if (Columns.Count > 0)
            {
                XElement xColumns = new XElement("Columns");
                foreach (ConfigurationElementColumn columnConfig in Columns)
                {
                    XElement xColumn = new XElement("Column");
                    xColumn.Add(new XAttribute("Name", columnConfig.Name));
                    if (columnConfig.Width.HasValue)
                        xColumn.Add(new XAttribute("Width", columnConfig.Width.Value.ToString()));
                    // Visible is always written, as True or False, while Width, VisibleIndex and
                    // Fixed are written only when set; for example a column with width 120,
                    // visible index 2 and sorted first ascending gives Name, Width="120",
                    // Visible="True", VisibleIndex="2", SortIndex="0", SortOrder="Ascending".
                    xColumn.Add(new XAttribute("Visible", columnConfig.Visible.ToString()));
                    if (columnConfig.VisibleIndex.HasValue)
                    {
                        if (columnConfig.VisibleIndex.Value >= 0)
                            xColumn.Add(new XAttribute("VisibleIndex", columnConfig.VisibleIndex.Value.ToString()));
                    }
                    // The enum's zero value is treated as the default and left out, so loading a
                    // column without Fixed keeps that default.
                    if (columnConfig.Fixed != 0)
                        xColumn.Add(new XAttribute("Fixed", columnConfig.Fixed.ToString()));
                    if (columnConfig.SortIndex.HasValue)
                    {
                        // A non-negative index paired with SortOrder.None could not restore a
                        // sort, so neither attribute is written in that case.
                        if (columnConfig.SortIndex.Value >= 0 && columnConfig.SortOrder != SortOrder.None)
                        {
                            xColumn.Add(new XAttribute("SortIndex", columnConfig.SortIndex.Value.ToString()));
                            xColumn.Add(new XAttribute("SortOrder", columnConfig.SortOrder.ToString()));
                        }
                    }
                    xColumns.Add(xColumn);
                }
                xObject.Add(xColumns);
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XElement xColumns = xObject.Element("Columns");
            if (xColumns != null && xColumns.HasElements)
            {
                // Every child element is read whatever its tag, and elements without a Name
                // attribute are skipped. Parsed columns are appended to whatever the list already
                // holds.
                foreach (XElement xColumn in xColumns.Elements())
                {
                    XAttribute xAttrName = xColumn.Attribute("Name");
                    if (xAttrName != null)
                    {
                        ConfigurationElementColumn column = new ConfigurationElementColumn(xAttrName.Value);
                        XAttribute xAttr;
                        if ((xAttr = xColumn.Attribute("Width")) != null)
                            column.Width = int.Parse(xAttr.Value);
                        if ((xAttr = xColumn.Attribute("Visible")) != null)
                            column.Visible = bool.Parse(xAttr.Value);
                        if ((xAttr = xColumn.Attribute("VisibleIndex")) != null)
                        {
                            int visibleIndex = int.Parse(xAttr.Value);
                            if (visibleIndex >= 0)
                                column.VisibleIndex = visibleIndex;
                        }
                        if ((xAttr = xColumn.Attribute("Fixed")) != null)
                        {
                            // The helper's result is assigned only when it is a FixedStyleEnum
                            // value; any other result leaves Fixed at its default.
                            var tmp = ObvaTo.VspCommonHelper.TryParse<FixedStyleEnum>(xAttr.Value, false);
                            if (tmp is FixedStyleEnum fixedStyle)
                                column.Fixed = fixedStyle;
                        }
                        XAttribute xAttrSortIndex;
                        if ((xAttrSortIndex = xColumn.Attribute("SortIndex")) != null)
                        {
                            int sortIndex = int.Parse(xAttrSortIndex.Value);
                            if (sortIndex >= 0)
                            {
                                if ((xAttr = xColumn.Attribute("SortOrder")) != null)
                                {
                                    var tmp = ObvaTo.VspCommonHelper.TryParse<SortOrder>(xAttr.Value, false);
                                    if (tmp is SortOrder sortOrder)
                                    {
                                        column.SortOrder = sortOrder;
                                        // Both sort values are assigned only after the index is
                                        // non-negative and SortOrder parses, so a column never
                                        // gets one of them without the other.
                                        column.SortIndex = sortIndex;
                                    }
                                }
                            }
                        }
                        Columns.Add(column);
                    }
                }
            }
        }
    }
}
