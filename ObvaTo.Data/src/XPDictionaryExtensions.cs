using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data
{

    public static class XPDictionaryExtensions
    {
        public static XPClassInfo CreateXPClassInfoByTableAlwaysCreateNew(this XPDictionary dictionary, DBTable table)
        {
            return dictionary.CreateXPClassInfoByTable<XPDataTableObject>(table, true, "Dynamic");
        }
        /// <typeparam name="T">тип опред существующий класс в соотвествии с этим будут созданы свойства в нз классе</typeparam>
        public static XPClassInfo CreateXPClassInfoByTable<T>(this XPDictionary dictionary, DBTable table) where T : PersistentBase
        {
            return dictionary.CreateXPClassInfoByTableInternal<T>(table, false, null);
        }
        public static XPClassInfo CreateXPClassInfoByTable<T>(this XPDictionary dictionary, DBTable table, bool alwaysCreateNewClass, string prefix) where T : PersistentBase
        {
            return dictionary.CreateXPClassInfoByTableInternal<T>(table, alwaysCreateNewClass, prefix);
        }
        static private XPClassInfo CreateXPClassInfoByTableInternal<T>(this XPDictionary dictionary, DBTable table, bool alwaysCreateNewClass, string prefix) where T : PersistentBase
        {
            XPClassInfo classInfo = null;
            string name = $"{prefix}{table.Name}";
            if (!alwaysCreateNewClass)
            {
                // Without alwaysCreateNewClass an existing class with this name is returned as is,
                // and its members are not rebuilt from the table.
                classInfo = dictionary.QueryClassInfo("", name);
                if (classInfo != null)
                {
                    return classInfo;
                }
            }
            else
            {
                var names = GetClassNames(dictionary);
                int i = 0;
                // A number is appended until the name is free; e.g. prefix Dynamic and table
                // Orders try DynamicOrders, then DynamicOrders1, then DynamicOrders2.
                while (names.Contains(name))
                {
                    name = $"{prefix}{table.Name}{++i}";
                }
            }
            XPClassInfo baseType = dictionary.QueryClassInfo(typeof(T));
            XPClassInfo result = dictionary.CreateClass(baseType, name, new PersistentAttribute(table.Name));

            foreach (var column in table.Columns)
            {
                var attributes = new List<Attribute>();
                if (table.PrimaryKey != null && table.PrimaryKey.Columns.Contains(column.Name))
                {
                    attributes.Add(new KeyAttribute(column.IsIdentity));
                }
                if (column.Size > 0)
                    attributes.Add(new SizeAttribute(column.Size));
                result.CreateMember(column.Name,
                    DBColumn.GetType(column.ColumnType),
                    attributes.ToArray());
            }
            return result;
        }
        public static HashSet<string> GetClassNames(XPDictionary dictionary)
        {
            HashSet<string> names = new HashSet<string>();
            foreach (XPClassInfo item in dictionary.Classes)
            {
                // Full names are collected so the suffix loop can test each candidate name against
                // all known classes.
                names.Add(item.FullName);
            }
            return names;
        }
    }
}
