/*
 * Holds the list of table definitions for a database project and round-trips it through an XML
 * file. Load clears the list, reads each Table element into a DefTable and adds the tables sorted
 * by name; it builds DefTableRow children only for the two selected copy modes. Save writes the
 * same shape back, so the element and attribute names in both methods must stay in step. FileName
 * is shared state: Save(string) and Load both set it before doing any work, and the parameterless
 * Save and Name read it. Each of the two methods reports a failure as false instead of throwing.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Update
{
    public class DatabaseProject
    {
        /// <summary>
        /// Root element name that Save writes and Load checks; Load rejects a file with any other
        /// root by returning false.
        /// </summary>
        private const string XmlRootElementName = "ObvaTo.Database.Project";

        /// <summary>
        /// Имя файла проекта database.dbd создаёт независимый от имени проекта: Define.dbd *(*dbd - расширение проекта базы)
        /// </summary>
        public const string DefineFileName = "Define";
        /// <summary>
        /// Имя файла проекта database.dbd создаёт независимый от имени проекта: Define.dbd *(*dbd - расширение проекта базы) 
        /// </summary>
        public const string DefineFileNameExtension = "dbd";
        /// <summary>
        /// Расширение выходных файлов включающих в себя набор строк таблиц базы данных.
        /// </summary>
        public const string TableDataExtension = "dbtd";

        /// <summary>
        /// Name of the boolean column that ScriptManager.CreateData checks when a table is marked
        /// OnlyIsSystem.
        /// </summary>
        public const string FieldIsSystem = "IsSystem";

        /// <summary>
        /// Полный путь к файлу.
        /// </summary>
        public string FileName { get; private set; }
        public BindingList<DefTable> Tables { get; private set; }

        public DatabaseProject()
        {
            // The list is created only here and is afterwards only cleared and refilled, so
            // anything holding this list sees the reloaded tables.
            Tables = new BindingList<DefTable>();
        }
        /// <summary>
        /// Имя проекта - имя файла.
        /// </summary>
        public string Name
        {
            // Derived from FileName: a path ending in Define.dbd gives Define. Before any Save or
            // Load, FileName is null, and so is the name.
            get { return System.IO.Path.GetFileNameWithoutExtension(FileName); }
        }

        private void Clear()
        {
            Tables.Clear();
        }
        /// <summary>
        /// Значения по умолчанию
        /// </summary>
        private void Default()
        {
        }

        public bool Save()
        {
            // Writes back to the path remembered from the last Save or Load.
            return Save(FileName);
        }

        public bool Save(string fileName)
        {
            try
            {
                // The path is remembered even if writing fails later.
                FileName = fileName;
                var xml = new XElement(XmlRootElementName);

                var xTables = new XElement("Tables");
                xml.Add(xTables);
                foreach (var it in Tables)
                {
                    var xTable = new XElement("Table");
                    xTable.Add(new XAttribute("Name", it.Name));
                    // Enums and booleans are written as their text names, which Load turns back
                    // with Enum.Parse and bool.Parse.
                    xTable.Add(new XAttribute("CopyMode", it.CopyMode));
                    xTable.Add(new XAttribute("DynamicKey", it.DynamicKey));
                    xTable.Add(new XAttribute("OnlyIsSystem", it.OnlyIsSystem));
                    // The attribute is written only when the name has visible text; Load then
                    // leaves CustomFieldName at null.
                    if (!StringHelper.IsNullOrWhiteSpace(it.CustomFieldName))
                        xTable.Add(new XAttribute("CustomFieldName", it.CustomFieldName));
                    // Row lists are stored only for the two selected modes; rows held by tables in
                    // other modes are not written to the file.
                    if (it.CopyMode == DataCopyModeEnum.Selected || it.CopyMode == DataCopyModeEnum.SelectedByCustomField)
                    {
                        foreach (var jt in it.Rows)
                        {
                            var xRow = new XElement("Row");
                            xRow.Add(new XAttribute("UID", jt.UID));
                            xRow.Add(new XAttribute("ID", jt.ID));
                            if (!StringHelper.IsNullOrWhiteSpace(jt.CustomFieldValue))
                                xRow.Add(new XAttribute(it.CustomFieldName, jt.CustomFieldValue));
                            xTable.Add(xRow);
                        }
                    }
                    xTables.Add(xTable);
                }
                xml.Save(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Load(string fileName)
        {
            try
            {
                // Because the list is cleared first, a failed load leaves only the tables parsed
                // before the failure.
                Clear();
                FileName = fileName;

                var element = System.Xml.Linq.XElement.Load(fileName);
                // A wrong root returns false with Tables already emptied.
                if (element.Name != XmlRootElementName)
                    return false;

                {
                    XElement xTables = element.Element("Tables");
                    if (xTables != null)
                    {
                        // Tables are added in order of their Name attribute, not in file order.
                        foreach (var xTable in xTables.Elements("Table").OrderBy(c => c.Attribute("Name").Value).ToList())
                        {
                            var table = new DefTable();
                            table.Name = xTable.Attribute("Name").Value;
                            // Name, CopyMode and DynamicKey are required; a missing attribute
                            // throws, and the load ends with false.
                            table.CopyMode = (DataCopyModeEnum)System.Enum.Parse(typeof(DataCopyModeEnum), xTable.Attribute("CopyMode").Value);
                            table.DynamicKey = bool.Parse(xTable.Attribute("DynamicKey").Value);

                            {
                                XAttribute xAttribut;
                                // OnlyIsSystem is optional; when it is absent, the DefTable
                                // default of false stays.
                                if ((xAttribut = xTable.Attribute("OnlyIsSystem")) != null)
                                    table.OnlyIsSystem = bool.Parse(xAttribut.Value);
                            }
                            if (xTable.Attribute("CustomFieldName") != null)
                                table.CustomFieldName = xTable.Attribute("CustomFieldName").Value;
                            // Rows are read only for the selected modes, matching what Save
                            // writes.
                            if (table.CopyMode == DataCopyModeEnum.Selected || table.CopyMode == DataCopyModeEnum.SelectedByCustomField)
                            {
                                foreach (var xRow in xTable.Elements("Row").ToList())
                                {
                                    var row = new DefTableRow();
                                    row.UID = int.Parse(xRow.Attribute("UID").Value);
                                    row.ID = int.Parse(xRow.Attribute("ID").Value);
                                    if (xRow.Attribute(table.CustomFieldName) != null)
                                        row.CustomFieldValue = xRow.Attribute(table.CustomFieldName).Value;
                                    table.Rows.Add(row);
                                }
                            }
                            Tables.Add(table);
                        }
                    }
                }
                return true;
            }
            catch
            {
                Default();
                return false;
            }
        }
    }
}
