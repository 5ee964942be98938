/*
 * Provides the shared toolkit for versioned database upgrade steps: derived classes override
 * WorkStep and call these helpers to change the schema and clean up data. Schema helpers work on
 * two things together. They change the XPO DBTable metadata held in SyncInfo.ExistDbTables, and
 * they send matching DDL through SyncInfo.Provider, so later calls see the current shape without
 * re-reading the database. Name-based helpers look tables up in ExistDbTables, so a table must be
 * registered there (CreateTable does this) before they can touch it. Column and index names are
 * compared through the provider's safe-name functions, not by raw text. Data cleanup methods open
 * their own UnitOfWork or Session over a caller-supplied data layer. Transaction helpers do
 * nothing on the Firebird provider.
 */
using System;
using System.Linq;
using System.Text;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Базовый класс для обновления БД 
    /// </summary>
    public abstract class DbUpdateHelper
    {
        /// <summary>
        /// Синхронизация
        /// </summary>
        public SyncBase Sync { get; private set; }

        /// <summary>
        /// Информация для синхронизации
        /// </summary>
        public SyncWorkInfo SyncInfo { get; private set; }

        /// <summary>
        /// Версия
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="syncBase">Объект синхронимзации</param>
        /// <param name="syncInfo">Информация для синхронизации</param>
        /// <param name="version">Версия</param>
        protected DbUpdateHelper(SyncBase syncBase, SyncWorkInfo syncInfo, Version version)
        {
            // Stores the three arguments as given. Only SyncInfo and Version are read by the
            // helpers in this class; SyncInfo must carry the provider and the table map before any
            // helper runs.
            this.Sync = syncBase;
            this.SyncInfo = syncInfo;
            this.Version = version;
        }

        /// <summary>
        /// Добавление первичного ключа для таблицы
        /// </summary>
        /// <param name="table">Описание таблицы</param>
        /// <param name="fieldName">Наименование поля в таблице</param>
        protected void AddPrimaryKey(DBTable table, string fieldName)
        {
            // Changes metadata only. Any primary key already on this DBTable object is replaced,
            // and nothing is sent to the database until CreateTable calls CreatePrimaryKey.
            table.PrimaryKey = new DBPrimaryKey();
            table.PrimaryKey.Columns.Add(fieldName);
            table.PrimaryKey.IsUnique = true;

            // Marks the column as a key if it is already in the table. A column added later
            // through AddColumn gets IsKey from its own primary-key check, so this call and
            // AddColumn can come in either order.
            var pkField = FindColumn(table, fieldName);
            if (pkField != null)
                pkField.IsKey = true;
        }

        /// <summary>
        /// Добавление первичного ключа для таблицы
        /// </summary>
        /// <param name="table">Описание таблицы</param>
        /// <param name="fieldNames">Наименования полей в таблице</param>
        protected void AddPrimaryKey(DBTable table, params string[] fieldNames)
        {
            // The params overload for composite keys. A call with a single string resolves to the
            // single-name overload above under C# overload rules, and both give the same result.
            table.PrimaryKey = new DBPrimaryKey();
            table.PrimaryKey.Columns.AddRange(fieldNames);
            table.PrimaryKey.IsUnique = true;

            // Each named column that already exists is flagged as a key. Names with no column yet
            // are left for AddColumn to flag when that column is added.
            foreach (var name in fieldNames)
            {
                var pkField = FindColumn(table, name);
                if (pkField != null)
                    pkField.IsKey = true;
            }
        }

        /// <summary>
        /// Удаление первичного ключа
        /// </summary>
        /// <param name="tableName">Наименование таблицы в БД</param>
        protected void DropPrimaryKey(string tableName)
        {
            // The table is fetched from the map through its indexer, so the table must already be
            // registered under this name.
            var dbTable = this.SyncInfo.ExistDbTables[tableName];
            if (dbTable.PrimaryKey != null)
            {
                // The physical key is dropped first, then the metadata is cleared. A table whose
                // metadata has no key is left untouched, so calling this twice does nothing the
                // second time.
                this.SyncInfo.Provider.DropPrimaryKey(dbTable);
                dbTable.PrimaryKey = null;
            }
        }

        /// <summary>
        /// Добавление поля в таблицу
        /// </summary>
        /// <param name="table">Таблица</param>
        /// <param name="name">Наименование поля</param>
        /// <param name="type">Тип</param>
        /// <param name="allowNull">Разрешить быть пустым</param>
        /// <param name="size">Размер</param>
        /// <param name="isIdentity">Идентификатор</param>
        protected DBColumn AddColumn(DBTable table, string name, DBColumnType type, bool allowNull = true, int size = 0, bool isIdentity = false)
        {
            // Adds a column to the in-memory definition only; CreateColumn is the version that
            // also issues DDL. A name that matches an existing column after provider normalization
            // throws instead of adding a duplicate.
            var column = FindColumn(table, name);
            if (column == null)
            {
                column = new DBColumn();
                column.Name = name;
                column.ColumnType = type;
                column.IsNullable = allowNull;
                column.Size = size;
                column.IsIdentity = isIdentity;

                // The new column is flagged as a key when its normalized name matches a primary
                // key column. For example, with a key on "Id" and a new column "ID", the two match
                // only if the provider's ComposeSafeColumnName maps both to the same text.
                if (table.PrimaryKey != null && table.PrimaryKey.Columns.Cast<string>().Any(it => this.SyncInfo.Provider.ComposeSafeColumnName(it) == this.SyncInfo.Provider.ComposeSafeColumnName(name)))
                {
                    column.IsKey = true;
                }
                table.Columns.Add(column);
                return column;
            }
            else
                throw new Exception($"Поле '{name}' уже принадлежит таблице '{table.Name}'");
        }

        /// <summary>
        /// Добавление индекса в таблицу
        /// </summary>
        /// <param name="table">Таблицы</param>
        /// <param name="name">Наименование индекса</param>
        /// <param name="columns">Поля входящие в индекс</param>
        /// <param name="isUnique">Является ли индекс уникальным</param>
        protected DBIndex AddIndex(DBTable table, string name, string[] columns, bool isUnique)
        {
            // Metadata-only counterpart of CreateIndex. The existing-index check goes through
            // FindIndex, so names are compared as provider constraint names.
            var index = FindIndex(table, name);
            if (index == null)
            {
                // DBIndex takes a StringCollection, so the column array is copied into one in the
                // given order. The order matters because UpdateIndex later compares columns
                // position by position.
                var indexColumns = new System.Collections.Specialized.StringCollection();
                indexColumns.AddRange(columns);
                index = new DBIndex(name, indexColumns, isUnique);
                table.Indexes.Add(index);
                return index;
            }
            else
                throw new Exception($"Индекс '{name}' уже принадлежит таблице '{table.Name}'");
        }

        /// <summary>
        /// Проверяет на существование таблицы 
        /// </summary>
        /// <param name="name">Наименование таблицы</param>
        protected bool ExistTable(string name)
        {
            // Checks registration in the in-memory map only. A table that exists in the database
            // but was never put in ExistDbTables reports false.
            return this.SyncInfo.ExistDbTables.ContainsKey(name);
        }

        /// <summary>
        /// Создает таблицу
        /// </summary>
        /// <param name="table">Таблица</param>
        protected void CreateTable(DBTable table)
        {
            // Creates the table and then its primary key, in that order, since the key needs the
            // table to exist. The table is then registered in the map, replacing any entry with
            // the same name, so the name-based helpers can find it.
            this.SyncInfo.Provider.CreateTable(table);
            this.SyncInfo.Provider.CreatePrimaryKey(table);
            this.SyncInfo.ExistDbTables[table.Name] = table;
        }

        /// <summary>
        /// Удаление таблицы
        /// </summary>
        /// <param name="name">Наименоване таблицы в БД</param>
        protected void DropTable(string name)
        {
            // Resolves the name through the map and calls the DBTable overload, which drops the
            // table and unregisters it.
            this.DropTable(this.SyncInfo.ExistDbTables[name]);
        }

        /// <summary>
        /// Удаление таблицы
        /// </summary>
        /// <param name="table">Таблица в БД</param>
        protected void DropTable(DBTable table)
        {
            // The map entry is removed only after the provider call returns. If the drop throws,
            // the table stays registered.
            this.SyncInfo.Provider.DropTable(table);
            this.SyncInfo.ExistDbTables.Remove(table.Name);
        }

        /// <summary>
        /// Создать колонку RowVersion
        /// </summary>
        /// <param name="tableName">Наименоание таблицы вБд</param>
        /// <param name="layer">DataLayer</param>
        protected void CreateRowVersionIfNeed(string tableName, IDataLayer layer)
        {
            // Adds or fixes a non-null Int32 RowVersion column and fills existing rows with 0.
            // Through UpdateColumnWithDefValue, a new column is first created nullable, then its
            // null rows are set to 0, then it is altered to NOT NULL.
            UpdateColumnWithDefValue(tableName, "RowVersion", DBColumnType.Int32, false, 0, layer, 0);
        }

        /// <summary>
        /// удаление колонки
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="columnName">Имя колонки</param>
        protected void DropColumn(string tableName, string columnName)
        {
            // A missing column is skipped silently. A missing table fails at this map lookup.
            var tableInfo = this.SyncInfo.ExistDbTables[tableName];
            var columnInfo = FindColumn(tableInfo, columnName);
            if (columnInfo != null)
            {
                // The column is removed from metadata before the provider drops it from the
                // database.
                tableInfo.Columns.Remove(columnInfo);
                this.SyncInfo.Provider.DropColumn(tableInfo, columnInfo);
            }
        }

        /// <summary>
        /// Поиск колонки
        /// </summary>
        /// <param name="table">Таблица</param>
        /// <param name="name">Наименование колонки поиска</param>
        protected DBColumn FindColumn(DBTable table, string name)
        {
            // Matches column names by their provider-normalized form, so a difference that
            // ComposeSafeColumnName removes, such as letter case, does not stop a match. Returns
            // null when no column matches.
            return table.Columns.FirstOrDefault(it => this.SyncInfo.Provider.ComposeSafeColumnName(it.Name) == this.SyncInfo.Provider.ComposeSafeColumnName(name));
        }

        /// <summary>
        /// Поиск колонки
        /// </summary>
        /// <param name="name">Наименование колонки поиска</param>
        protected DBColumn FindColumn(string tableName, string name)
        {
            // Looks the table up in the map first and fails there if the table is not registered.
            return this.FindColumn(this.SyncInfo.ExistDbTables[tableName], name);
        }

        /// <summary>
        /// Существует ли таблица с полем name
        /// </summary>
        protected bool ExistColumn(string tableName, string name)
        {
            // Reports only what the in-memory metadata says; the database is not queried.
            return this.FindColumn(tableName, name) != null;
        }

        /// <summary>
        /// Поиск индекса
        /// </summary>
        /// <param name="table">Таблица</param>
        /// <param name="name">Наименование индекса поиска</param>
        protected DBIndex FindIndex(DBTable table, string name)
        {
            // Indexes without a name are skipped. The rest are compared through
            // ComposeSafeConstraintName, the rule the provider uses for constraint names.
            return table.Indexes.FirstOrDefault(it => it.Name != null && this.SyncInfo.Provider.ComposeSafeConstraintName(it.Name) == this.SyncInfo.Provider.ComposeSafeConstraintName(name));
        }

        /// <summary>
        /// Поиск индекса
        /// </summary>
        /// <param name="name">Наименование индекса поиска</param>
        protected DBIndex FindIndex(string tableName, string name)
        {
            return this.FindIndex(this.SyncInfo.ExistDbTables[tableName], name);
        }

        /// <summary>
        /// Создает поле в таблице если оно не найдено.
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="name">Имя поля</param>
        /// <param name="type">Тип поля</param>
        /// <param name="size">Размер поля</param>
        /// <param name="allowNull">Разрешить быть пустым</param>
        /// <param name="layer">Дата слой, если нужно обновить записи после добавления</param>
        /// <param name="defaultValue">Значение по умолчанию, если нужно обновить записи после добавления</param>
        [Obsolete("Использовать UpdateColumnWithDefValue")]
        protected void CreateColumnIfNeed(string tableName, string name, DBColumnType type, bool allowNull, int size = 0, IDataLayer layer = null, object defaultValue = null)
        {
            // Does nothing when the column already exists, even if its type, size or nullability
            // differ. UpdateColumnWithDefValue handles those cases.
            if (!this.ExistColumn(tableName, name))
            {
                // Always created nullable, so that existing rows can be accepted before a default
                // is written.
                this.CreateColumn(tableName, name, type, true, size);
                if (layer != null && defaultValue != null)
                {
                    var ti = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables[tableName]);
                    using (var session = new Session(layer))
                    {
                        // A null criteria updates every row in the table. This is safe here only
                        // because the column was just created and holds nothing yet.
                        session.Update(ti, name, defaultValue, null);
                    }
                }
                // Tightening to NOT NULL comes last, after the fill. Without a default value, this
                // alter can fail on a non-empty table.
                if (!allowNull)
                {
                    this.UpdateColumn(tableName, name, type, allowNull, size);
                }
            }
        }

        /// <summary>
        /// Создает поле в таблице если оно не найдено.
        /// или
        /// Обновляет описание поля если нужно
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="name">Имя поля</param>
        /// <param name="type">Тип поля</param>
        /// <param name="size">Размер поля</param>
        /// <param name="layer">Дата слой, если нужно обновить записи после добавления</param>
        /// <param name="defaultValue">Значение по умолчанию, если нужно обновить записи после добавления</param>
        protected void UpdateColumnWithDefValue(string tableName, string name, DBColumnType type, bool allowNull, int size, IDataLayer layer, object defaultValue)
        {
            // The method ends with the requested type, size and nullability in all three branches:
            // the column is missing, the column differs, or the column already matches.
            DBColumn column = this.FindColumn(tableName, name);
            if (column == null)
            {
                // A new column starts nullable whatever allowNull says. The NOT NULL change, if
                // any, is applied only after the fill below.
                column = this.CreateColumn(tableName, name, type, true, size);
            }
            else if (column.ColumnType != type || column.IsNullable != allowNull || column.Size != size)
            {
                // An existing column that differs in any attribute is altered to the target type
                // and size but kept nullable for now. This lets the fill run before the final
                // nullability is set.
                column = this.UpdateColumn(tableName, name, type, true, size);
            }
            // Only null cells are filled, through the NullOperator criteria, so values already in
            // the rows are kept. The fill is skipped when no layer or default is given, or when an
            // unchanged column is already non-null.
            if (column.IsNullable && layer != null && defaultValue != null)
            {
                // An XPO class description is built from the current table metadata, so
                // Session.Update can address the table and column by name.
                var ti = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables[tableName]);
                using (var session = new Session(layer))
                {
                    session.Update(ti, name, defaultValue, new NullOperator(name));
                }
            }
            // Applies the requested nullability as the last step. For example, with allowNull
            // false the column is altered from nullable to NOT NULL after the nulls have been
            // replaced.
            if (column.IsNullable != allowNull)
            {
                this.UpdateColumn(tableName, name, type, allowNull, size);
            }
        }

        /// <summary>
        /// Создает поле в таблице
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="name">Имя поля</param>
        /// <param name="type">Тип поля</param>
        /// <param name="size">Размер поля</param>
        /// <param name="allowNull">Разрешить быть пустым</param>
        /// <param name="isIdentity">Поле является идентификатором</param>
        protected DBColumn CreateColumn(string tableName, string name, DBColumnType type, bool allowNull, int size = 0, bool isIdentity = false)
        {
            // The table must be registered. AddColumn throws if the column already exists, and
            // that throw happens before any DDL is sent.
            var dbTable = this.SyncInfo.ExistDbTables[tableName];
            var column = this.AddColumn(dbTable, name, type, allowNull, size, isIdentity);
            // The metadata is extended first and then the provider creates the physical column
            // from that same DBColumn object.
            this.SyncInfo.Provider.CreateColumn(dbTable, column);
            return column;
        }

        /// <summary>
        /// Обновление колонки
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="name">Имя колонки</param>
        /// <param name="type">Тип</param>
        /// <param name="size">Размер</param>
        /// <param name="allowNull">Допускается быть null</param>
        protected DBColumn UpdateColumn(string tableName, string name, DBColumnType type, bool allowNull = true, int size = 0)
        {
            // Alters an existing column only where its attributes differ, and creates it when it
            // is missing.
            var dbTable = this.SyncInfo.ExistDbTables[tableName];
            var column = this.FindColumn(dbTable, name);
            if (column != null)
            {
                // The flags gather every attribute that changed, so a single AlterColumn call
                // covers them all. For example, a string column whose size goes from 50 to 100,
                // with type and nullability the same, yields just Size.
                AlterColumnTypeEnum alterType = AlterColumnTypeEnum.None;
                if (column.ColumnType != type)
                {
                    column.ColumnType = type;
                    alterType |= AlterColumnTypeEnum.ColumnType;
                }
                // Size is compared only for types the provider reports as sized. For other types,
                // a size argument of 0 or any other value is ignored.
                if (this.SyncInfo.Provider.HasSize(type) && column.Size != size)
                {
                    column.Size = size;
                    alterType |= AlterColumnTypeEnum.Size;
                }
                if (column.IsNullable != allowNull)
                {
                    column.IsNullable = allowNull;
                    alterType |= AlterColumnTypeEnum.Nullable;
                }
                if (alterType != AlterColumnTypeEnum.None)
                {
                    // The stored type name is cleared whenever something changes, so the altered
                    // definition comes from ColumnType and Size rather than from a type name read
                    // earlier.
                    column.DBTypeName = null;
                    this.SyncInfo.Provider.AlterColumn(dbTable, column, alterType);
                }
                return column;
            }
            else
            {
                // When no column is found, this call creates it instead, with the requested
                // nullability, and no default-fill step runs.
                return this.CreateColumn(tableName, name, type, allowNull, size);
            }
        }

        /// <summary>
        /// Переименование колонки
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="oldName">Старое имя колонки</param>
        /// <param name="newName">Новое имя колонки</param>
        protected void RenameColumn(string tableName, string oldName, string newName)
        {
            // A missing old column is skipped silently, which lets a repeated upgrade step run
            // without failing.
            var dbTable = this.SyncInfo.ExistDbTables[tableName];
            var column = this.FindColumn(dbTable, oldName);
            if (column != null)
            {
                // The database rename happens before the metadata name changes. Lookups by the old
                // name fail after this point.
                this.SyncInfo.Provider.RenameColumn(dbTable, oldName, newName);
                column.Name = newName;
            }
        }

        /// <summary>
        /// Переименование таблицы
        /// </summary>
        /// <param name="oldName">Старое имя таблицы</param>
        /// <param name="newName">Новое имя таблицы</param>
        protected void RenameTable(string oldName, string newName)
        {
            // The entry is re-keyed by removing the old name and adding the new one. The same
            // DBTable object is kept, now carrying the new name.
            var dbTable = this.SyncInfo.ExistDbTables[oldName];
            this.SyncInfo.Provider.RenameTable(oldName, newName);
            dbTable.Name = newName;
            this.SyncInfo.ExistDbTables.Remove(oldName);
            this.SyncInfo.ExistDbTables.Add(newName, dbTable);
        }

        /// <summary>
        /// Удаление текущей статистики для всех оборудований
        /// Данная статистика хранится в таблице свойств оборудований
        /// А теперь храниться в соответствующих таблицах
        /// </summary>
        /// <param name="layer">Объект для доступа к данным в БД</param>
        protected void DeleteCurrentStatisticForAllEquips(IDataLayer layer)
        {
            // The UnitOfWork gathers all the deletions and sends them together when CommitChanges
            // runs.
            using (var unitOfWork = new UnitOfWork(layer))
            {
                // Works through class info built from the recorded EquipProperty table, not
                // through a compiled persistent class.
                var p = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["EquipProperty"]);

                // Matches the exact name and any dotted sub-name under it. For example,
                // "PollDataCurrentStatistic.X" matches, while "PollDataCurrentStatisticX" does
                // not, because the dot is required after the prefix.
                var criteria = CriteriaOperator.Parse(@"[Name] = 'PollDataCurrentStatistic' OR StartsWith([Name], 'PollDataCurrentStatistic.')");
                // The results are copied into an array before Delete is called, so the collection
                // is not changed while it is being enumerated.
                unitOfWork.GetObjects(p, criteria, null, 0, false, true).Cast<XPBaseObject>().ToArray().ForEach(c => c.Delete());

                unitOfWork.CommitChanges();
            }
        }

        /// <summary>
        /// Удаление всей текущей статистики для всех оборудований
        /// Данная статистика хранится в таблице свойств оборудований
        /// А теперь храниться в соответствующих таблицах
        /// </summary>
        /// <param name="layer">Объект для доступа к данным в БД</param>
        protected void DeletePresentStatisticForAllEquips(IDataLayer layer)
        {
            // Same pattern as DeleteCurrentStatisticForAllEquips, for a different pair of property
            // name prefixes.
            using (var unitOfWork = new UnitOfWork(layer))
            {
                var p = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["EquipProperty"]);

                // Both prefixes end with a dot, so only dotted sub-names are selected.
                var criteria = CriteriaOperator.Parse(@"StartsWith([Name], 'PollDataTableStatistic.Present.') OR StartsWith([Name], 'LastPollDataPresentInfo.')");
                foreach (var c in unitOfWork.GetObjects(p, criteria, null, 0, false, true).Cast<XPBaseObject>().ToArray())
                {
                    c.Delete();
                }
                unitOfWork.CommitChanges();
            }
        }

        /// <summary>
        /// Deletes the present-statistic EquipProperty rows, but only for equipment whose type
        /// matches one of the given codes. A null or empty code list returns at once without
        /// opening a unit of work.
        /// </summary>
        protected void DeletePresentStatistic(IDataLayer layer, params EquipTypeCodeEnum[] equipTypeCodes)
        {
            if ((equipTypeCodes == null) || (equipTypeCodes.Length <= 0))
                return;

            using (var unitOfWork = new UnitOfWork(layer))
            {
                List<string> equipTypeIds = null;
                // For versions below 1.21 (VspCompareTo returns -1), the enum's integer values are
                // used directly as EquipType ids. From 1.21 on, the ids are read from EquipType
                // rows whose Code matches those values.
                if (VspCommonHelper.VspCompareTo(this.Version, new Version(1, 21)) == -1)
                {
                    equipTypeIds = equipTypeCodes.Select(it => ((int)it).ToString()).ToList();
                }
                else
                {
                    var EquipTypeObj = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["EquipType"]);
                    var equipTypeCodesStr = equipTypeCodes.Select(it => ((int)it).ToString()).ToList();

                    // The codes are written into the criteria text as an IN list. If no EquipType
                    // row matches, equipTypeIds stays null and nothing is deleted.
                    var list = unitOfWork.GetObjects(EquipTypeObj, CriteriaOperator.Parse($"[Code] IN ({StringHelper.Concat(equipTypeCodesStr, ", ", false)})"), null, 0, false, true).Cast<XPBaseObject>().ToArray();
                    if (list.Length > 0)
                        equipTypeIds = list.Select(c => c.GetMemberValue("Id").ToString()).ToList();
                }

                // Skips the delete and the commit entirely when no type id was resolved.
                if ((equipTypeIds != null) && (equipTypeIds.Count > 0))
                {
                    var EquipObj = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["Equip"]);
                    var criteria = new StringBuilder();
                    criteria.Append(@"(StartsWith([Name], 'PollDataTableStatistic.Present.') OR StartsWith([Name], 'LastPollDataPresentInfo.'))");
                    // The criteria uses an XPO free join: for each property row it finds the Equip
                    // row whose Id equals the property's EquipId, takes that row's EquipTypeId,
                    // and tests it against the id list.
                    criteria.AppendFormat(" AND [<{0}>][^.EquipId = Id].Single(EquipTypeId) IN ({1})", EquipObj.FullName, StringHelper.Concat(equipTypeIds, ", ", false));

                    var EquipPropertyObj = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["EquipProperty"]);
                    foreach (var c in unitOfWork.GetObjects(EquipPropertyObj, CriteriaOperator.Parse(criteria.ToString()), null, 0, false, true).Cast<XPBaseObject>().ToArray())
                    {
                        c.Delete();
                    }
                    // Runs only inside the non-empty branch, so every deletion above is saved in
                    // one commit.
                    unitOfWork.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Deletes rows from the present-archive tables of each listed equipment type, limited to
        /// equipment of that type. The data layer is built on SyncInfo.Provider, and the provider
        /// argument is used only to look up and check the archive tables.
        /// </summary>
        protected void DeletePresentData(IVspProvider provider, params EquipTypeCodeEnum[] equipTypeCodes)
        {
            if ((equipTypeCodes == null) || (equipTypeCodes.Length <= 0))
                return;

            // Opens a simple data layer over an already-existing schema with a fresh
            // ReflectionDictionary, so the class infos built below do not reach into other
            // dictionaries.
            using (var simpleDataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            {
                // This is a plain Session, despite the name, and is used only for reads. The
                // deletes run in a second Session over the same layer.
                using (var unitOfWork = new Session(simpleDataLayer))
                {
                    var EquipTypeObj = simpleDataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["EquipType"]);
                    var EquipObj = simpleDataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["Equip"]);

                    var equipTypeCodesStr = equipTypeCodes.Select(it => ((int)it).ToString()).ToList();

                    var list = unitOfWork.GetObjects(EquipTypeObj, CriteriaOperator.Parse($"[Code] IN ({StringHelper.Concat(equipTypeCodesStr, ", ", false)})"), null, 0, false, true).Cast<XPBaseObject>().ToArray();
                    if (list.Length > 0)
                    {
                        using (var unitOfWorkDyn = new Session(simpleDataLayer))
                        {
                            foreach (var c in list)
                            {
                                // Each EquipType row's Code is mapped back to the enum to find the
                                // type's table descriptions. Codes with no known type are skipped.
                                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Convert.ToInt32(c.GetMemberValue("Code")));
                                if (equipType != null)
                                {
                                    // Collects the ids of all Equip rows of this type. An empty
                                    // result skips every archive table for the type.
                                    var equipIdsList = unitOfWork.GetObjects(EquipObj, CriteriaOperator.Parse($"[EquipTypeId] == ({(Convert.ToInt32(c.GetMemberValue("Id")))})"), null, 0, false, true).Cast<XPBaseObject>().Select(c => Convert.ToInt32(c.GetMemberValue("Id"))).ToArray();
                                    if (equipIdsList.Length > 0)
                                    {
                                        // Splits the ids into pages of at most
                                        // XpoDefault.MaxInSize. For example, with 600 ids and a
                                        // limit of 256 the pages hold 256, 256 and 88, and the
                                        // capacity hint is 600/256 + 1 = 3.
                                        var equipIdsPageList = new List<int[]>((equipIdsList.Length / XpoDefault.MaxInSize) + 1);
                                        for (int i = 0; i < equipIdsList.Length;)
                                        {
                                            var r = equipIdsList.Skip(i).Take(XpoDefault.MaxInSize).ToArray();
                                            equipIdsPageList.Add(r);
                                            // Advances by the actual page length, so the last,
                                            // shorter page ends the loop exactly at the array's
                                            // length.
                                            i += r.Length;
                                        }
                                        foreach (var tableInfo in equipType.Tables.Values)
                                        {
                                            // Only archive tables that have fields are processed;
                                            // every other table description is skipped.
                                            if (tableInfo.IsArchive && (tableInfo.Fields.Count > 0))
                                            {
                                                var tableNameFirst = EquipTypeInfo.GetArchiveTableName(tableInfo, ArchiveTableTypeEnum.Present);
                                                var dbTable = provider.GetStorageTables(tableNameFirst).FirstOrDefault();
                                                // A table is processed only if the storage lookup
                                                // returns a table with exactly this name and
                                                // UpdateSchema(true, ...) reports that the schema
                                                // already exists. This keeps deletes away from
                                                // tables that are missing or mismatched.
                                                if ((dbTable != null) && (dbTable.Name == tableNameFirst) && (provider.UpdateSchema(true, dbTable) == UpdateSchemaResult.SchemaExists))
                                                {
                                                    var collPres = simpleDataLayer.Dictionary.CreateXPClassInfoByTable<ObvaTo.Data.SpData.DbBaseArchivePresent>(dbTable, true, "Dynamic");
                                                    foreach (var equipIdsLine in equipIdsPageList)
                                                    {
                                                        // Session.Delete with a class info and criteria
                                                        // deletes rows directly, with no commit needed, one
                                                        // IN clause per page of equipment ids.
                                                        unitOfWorkDyn.Delete(collPres, new InOperator("Key.EquipId", equipIdsLine));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes statistic and processing properties of the measure schemes that belong to
        /// schemes whose SystemType contains any of the given flags. A null or empty flag list
        /// returns at once.
        /// </summary>
        protected void DeletePresentStatistic(IDataLayer layer, params SchemeSystemTypeEnum[] schemeSystemType)
        {
            if ((schemeSystemType == null) || (schemeSystemType.Length <= 0))
                return;

            using (var unitOfWork = new UnitOfWork(layer))
            {
                var schemeObj = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["Scheme"]);

                var criteriaProperties = new CriteriaOperatorCollection { new OperandProperty("Id") };
                // Each flag gives a bitwise test, and the tests are joined with OR. For example,
                // SystemType 6 with flag 2 matches because 6 & 2 = 2, which is greater than 0.
                // With flag 1 it does not match, because 6 & 1 = 0.
                var criteria = CriteriaOperator.Or(schemeSystemType.Select(it => CriteriaOperator.Parse("([SystemType] & ?) > 0 ", (int)it)));
                // SelectData returns only the Id column, and each row's first value is cast to
                // int.
                var schemeIds = (from it in unitOfWork.SelectData(schemeObj, criteriaProperties, criteria, false, 0, 0, null) select (int)it[0]).ToArray();

                var MeasureSchemeObj = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["MeasureScheme"]);
                criteriaProperties = new CriteriaOperatorCollection { new OperandProperty("Id") };
                criteria = new InOperator("SchemeId", schemeIds);
                // Second step of the chain: the measure schemes whose SchemeId is in the scheme
                // ids just found.
                var measureSchemeIds = (from it in unitOfWork.SelectData(MeasureSchemeObj, criteriaProperties, criteria, false, 0, 0, null) select (int)it[0]).ToArray();

                var MeasureSchemePropertyObj = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["MeasureSchemeProperty"]);
                // Third step: properties of those measure schemes whose names start with either
                // prefix. The parsed OR sits inside the And, so both prefixes stay limited to the
                // selected measure schemes.
                criteria = CriteriaOperator.And(new InOperator("MeasureSchemeId", measureSchemeIds), CriteriaOperator.Parse(@"StartsWith([Name], 'PollDataTableStatistic.') OR StartsWith([Name], 'Processing.Data.')"));

                foreach (var c in unitOfWork.GetObjects(MeasureSchemePropertyObj, criteria, null, 0, false, true).Cast<XPBaseObject>().ToArray())
                {
                    c.Delete();
                }
                unitOfWork.CommitChanges();
            }
        }

        /// <summary>
        /// Removes the same property prefixes as the overload above, but for every measure scheme,
        /// with no filter on the scheme.
        /// </summary>
        protected void DeletePresentStatisticForAllMeasureSchemes(IDataLayer layer)
        {
            using (var unitOfWork = new UnitOfWork(layer))
            {
                var p = layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(this.SyncInfo.ExistDbTables["MeasureSchemeProperty"]);

                var criteria = CriteriaOperator.Parse(@"StartsWith([Name], 'PollDataTableStatistic.') OR StartsWith([Name], 'Processing.Data.')");
                foreach (var c in unitOfWork.GetObjects(p, criteria, null, 0, false, true).Cast<XPBaseObject>().ToArray())
                {
                    c.Delete();
                }
                unitOfWork.CommitChanges();
            }
        }

        /// <summary>
        /// Создание индекса
        /// </summary>
        /// <param name="tableName">Наименоваине таблицы</param>
        /// <param name="name">Наименоваине индекса</param>
        /// <param name="columns">Колонки входящие в индекс</param>
        /// <param name="isUnique">Является ли индекс уникальным</param>
        protected DBIndex CreateIndex(string tableName, string name, string[] columns, bool isUnique)
        {
            // Updates the metadata through AddIndex and then issues the DDL. A duplicate index
            // name throws before anything reaches the database.
            var dbTable = this.SyncInfo.ExistDbTables[tableName];
            var index = AddIndex(dbTable, name, columns, isUnique);
            this.SyncInfo.Provider.CreateIndex(dbTable, index);
            return index;
        }

        /// <summary>
        /// Удаление индекса
        /// </summary>
        /// <param name="tableName">Наименоваине таблицы</param>
        /// <param name="indexName">Наименоваине индекса</param>
        protected void DropIndex(string tableName, string indexName)
        {
            // A missing index is skipped silently. The index is removed from metadata before the
            // provider drops it.
            var dbTable = this.SyncInfo.ExistDbTables[tableName];
            var index = FindIndex(dbTable, indexName);
            if (index != null)
            {
                dbTable.Indexes.Remove(index);
                this.SyncInfo.Provider.DropIndex(dbTable, index);
            }
        }

        /// <summary>
        /// Создание или обновление индекса
        /// </summary>
        /// <param name="tableName">Наименоваине таблицы</param>
        /// <param name="name">Наименоваине индекса</param>
        /// <param name="columns">Колонки входящие в индекс</param>
        /// <param name="isUnique">Является ли индекс уникальным</param>
        protected DBIndex UpdateIndex(string tableName, string name, string[] columns, bool isUnique)
        {
            // Leaves a matching index as it is. An index with the same name but a different
            // definition is dropped and recreated under the requested name.
            DBTable dbTable = this.SyncInfo.ExistDbTables[tableName];
            DBIndex index = FindIndex(dbTable, name);
            if (index == null)
            {
                index = CreateIndex(tableName, name, columns, isUnique);
            }
            else
            {
                // The index is kept only if its uniqueness is the same and its columns match in
                // count and in order after name normalization.
                bool bisok = true;
                if (index.IsUnique != isUnique)
                    bisok = false;
                else
                {
                    string[] fieldsOld = index.Columns.Cast<string>().ToArray();
                    string[] fieldsNew = columns.ToArray();
                    if (fieldsOld.Length != fieldsNew.Length)
                        bisok = false;
                    else
                    {
                        for (int i = 0; i < fieldsOld.Length; i++)
                        {
                            // The comparison is by position. For example, an existing (A, B)
                            // against a requested (B, A) differs at position 0, so the index is
                            // rebuilt.
                            if (this.SyncInfo.Provider.ComposeSafeColumnName(fieldsOld[i]) != this.SyncInfo.Provider.ComposeSafeColumnName(fieldsNew[i]))
                            {
                                bisok = false;
                                break;
                            }
                        }
                    }
                }
                if (!bisok)
                {
                    // The drop happens first so the recreate can reuse the same name without
                    // AddIndex throwing on a duplicate.
                    DropIndex(tableName, index.Name);
                    index = CreateIndex(tableName, name, columns, isUnique);
                }
            }
            return index;
        }

        /// <summary>
        /// Создание или обновление индекса по именам полей
        /// </summary>
        /// <param name="tableName">Наименоваине таблицы</param>
        /// <param name="name">Наименоваине индекса</param>
        /// <param name="columns">Колонки входящие в индекс</param>
        /// <param name="isUnique">Является ли индекс уникальным</param>
        protected DBIndex UpdateIndexByFields(string tableName, string name, string[] columns, bool isUnique)
        {
            // Looks for an index by definition, not by name. The first index with the same
            // uniqueness and column order is returned, whatever it is called.
            DBTable dbTable = this.SyncInfo.ExistDbTables[tableName];
            DBIndex workIndex = null;
            foreach (var index in dbTable.Indexes)
            {
                bool bisok = true;
                if (index.IsUnique != isUnique)
                    bisok = false;
                else
                {
                    string[] fieldsOld = index.Columns.Cast<string>().ToArray();
                    string[] fieldsNew = columns.ToArray();
                    if (fieldsOld.Length != fieldsNew.Length)
                        bisok = false;
                    else
                    {
                        // Uses the same position-by-position normalized comparison as UpdateIndex.
                        for (int i = 0; i < fieldsOld.Length; i++)
                        {
                            if (this.SyncInfo.Provider.ComposeSafeColumnName(fieldsOld[i]) != this.SyncInfo.Provider.ComposeSafeColumnName(fieldsNew[i]))
                            {
                                bisok = false;
                                break;
                            }
                        }
                    }
                }
                if (bisok)
                {
                    workIndex = index;
                    break;
                }
            }

            // A new index is created only when no definition matches. If an index with this name
            // already exists but has different columns, AddIndex throws.
            if (workIndex == null)
            {
                workIndex = CreateIndex(tableName, name, columns, isUnique);
            }
            return workIndex;
        }

        /// <summary>
        /// Флаг для определения возможности выполнять транзакцию в БД
        /// </summary>
        protected bool AllowTransaction
        {
            get
            {
                // False when the provider is VspFirebirdConnectionProvider or any type derived
                // from it. In that case the three transaction helpers below do nothing.
                return (!(this.SyncInfo.Provider is ObvaTo.Data.VspFirebirdConnectionProvider));
            }
        }

        /// <summary>
        /// Начало транзакции
        /// </summary>
        protected void BeginTransaction()
        {
            // On providers where transactions are disabled, steps run with no explicit
            // transaction, so there is nothing to roll back.
            if (this.AllowTransaction)
            {
                this.SyncInfo.Provider.ExplicitBeginTransaction();
            }
        }

        /// <summary>
        /// Подтверждение транзакции
        /// </summary>
        protected void CommitTransaction()
        {
            if (this.AllowTransaction)
            {
                // Does nothing when AllowTransaction is false, matching BeginTransaction.
                this.SyncInfo.Provider.ExplicitCommitTransaction();
            }
        }

        /// <summary>
        /// Откат транзакции
        /// </summary>
        protected void RollbackTransaction()
        {
            if (this.AllowTransaction)
            {
                // Rollback is subject to the same provider check, so on Firebird the changes made
                // so far stay in place.
                this.SyncInfo.Provider.ExplicitRollbackTransaction();
            }
        }

        /// <summary>
        /// Выполнение шага обновления
        /// </summary>
        public virtual void WorkStep(SyncOperationStepEnum step) { }
    }
}
