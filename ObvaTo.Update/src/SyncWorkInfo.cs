using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Update
{
    public class SyncWorkInfo
    {
        public SyncTask Args { get; private set; }
        /// <summary>
        /// The keys are sorted with the default string comparer.
        /// </summary>
        public SortedList<string, DataBaseTable> Tables { get; private set; } //таблицы с данными (модель изменения структуры)
        public int TabsMakedCount {get;set;} = 0;

        #region таблицы по описанию в классах
        public System.Collections.Generic.SortedList<string, DBTable> DbTables { get; set; }
        public System.Collections.Generic.SortedList<string, XPClassInfo> XPTables { get; set; }
        #endregion

        #region Существующие в БД и в тригеры в БД
        //поиск таблицы или таблицы по старым именам должен быть без учета регистра, поэтому тут специальный компаратор для словаря

        public Dictionary<string,DBTable> ExistDbTables { get; private set; }
        public Dictionary<string, DbTrigger> ExistDbTrigger { get; private set; }
        #endregion

        /// <summary>
        /// Провайдер БД
        /// </summary>
        public IVspProvider Provider { get; set; }

        public IDataLayer LayerSpDef { get; set; }

        public Session SessionSpDef { get; set; }

        public SyncWorkInfo(SyncTask args)
        {
            Args = args;
            Tables = new SortedList<string, DataBaseTable>();

            //заполняем таблицы из описания в классах
            string namespaceSpDef = typeof(DbUser).Namespace;
            XPTables = new SortedList<string, XPClassInfo>();
            DbTables = new System.Collections.Generic.SortedList<string, DBTable>();
            // The XPObjectType table is added first because it lies outside the namespace filter
            // below.
            XPClassInfo ci1 = VspDataHelper.XpoDictionary.GetClassInfo(typeof(XPObjectType));
            XPTables.Add(ci1.TableName, ci1);
            DbTables.Add(ci1.TableName, VspDataHelper.PrepareSchema(ci1));
            // Only persistent classes whose full name starts with the DbUser namespace are taken;
            // two classes with the same table name make Add throw.
            foreach (XPClassInfo ci in VspDataHelper.XpoDictionary.Classes.OfType<XPClassInfo>().Where(c => c.IsPersistent && c.FullName.StartsWith(namespaceSpDef)))
            {
                XPTables.Add(ci.TableName, ci);
                DbTables.Add(ci.TableName, VspDataHelper.PrepareSchema(ci));
            }
        }

        /// <summary>
        /// Состояние БД базы. Реально существующие таблицы и тригеры
        /// </summary>
        public void FillExistDbObjects()
        {
            //заполняем существующие таблицы и существующие тригеры
            TableSafeNameEqualityComparer eq = new TableSafeNameEqualityComparer(Provider); //компаратор с учетом системного преобразования имен
            // Both dictionaries use the provider-aware comparer, so lookups follow the provider's
            // name conversion. Duplicate names under that comparer make ToDictionary throw.
            ExistDbTables = Provider.GetStorageTablesList(false).Select(it => Provider.GetDBTableFromBase(it)).ToDictionary<DBTable, string>(it => it.Name, eq);
            ExistDbTrigger = Provider.GetAllTriggers().ToDictionary<DbTrigger, string>(it => it.Name, eq);
        }

        /// <summary>
        /// Поиск существующей таблицы БД по ее имени
        /// </summary>
        /// <param name="tableName">Имя таблицы (как должно быть согласно данным из XPO)</param>
        /// <returns></returns>
        public DBTable FindExistTableIncludeOldNames(string tableName)
        {
            DBTable t;
            // The current name is checked first, so a table that already has its new name is
            // preferred over any table still under an old name.
            if (this.ExistDbTables.TryGetValue(tableName, out t))
            {
                return t;
            }
            string[] OldNames;
            // Old names are tried in array order, and the first one that exists wins; null or
            // empty lists are skipped.
            if (VspDataHelper.OldTableNames.TryGetValue(tableName, out OldNames) && OldNames != null && OldNames.Length > 0)
            {
                foreach (string oldname in OldNames) //пробегаемся по старым именам таблиц
                {
                    if (this.ExistDbTables.TryGetValue(oldname, out t))
                    {
                        return t;
                    }
                }
            }
            // Null means the table exists under neither its current name nor any old name.
            return null;
        }
    }




}
