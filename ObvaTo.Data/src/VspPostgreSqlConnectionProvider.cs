/*
 * Extends the XPO PostgreSQL provider with what the program needs beyond plain reads and writes.
 * When a read has an IN list that is too long, the values are staged in a session temporary table
 * that the query reads by subquery. Writes are handed to VspModifyDataHelper together with this
 * provider, whose IVspModifyDataProvider members offer a base path, batched inserts with or
 * without keys, and per-statement updates. Schema-update methods issue DDL directly. CreateTrigger
 * builds a PL/pgSQL function per table that checks references, performs cascades and upserts a
 * SystemDataEvent row for every change. The schema set by SetSchema is shared by generated SQL and
 * trigger lookups.
 */
namespace ObvaTo.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using DevExpress.Xpo.DB.Helpers;
    using Npgsql;

    /// <summary>Представляет провайдер базы данных PostgreSQL: схема данных, триггеры событий данных
    /// (таблица SystemDataEvent), выборки с большими списками IN через временную таблицу, пакетная запись.</summary>
    public class VspPostgreSqlConnectionProvider : PostgreSqlConnectionProvider, IVspProvider, IVspSqlGeneratorFormatter, IVspModifyDataProvider {

        public VspPostgreSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption)
            : base(connection, autoCreateOption) { }

        /// <summary>Регистрирует провайдер вместо провайдера PostgreSQL по умолчанию.</summary>
        public static new void Register() {
            // Uses the stock XPO type string and the NpgsqlConnection type name, so both
            // string-based and connection-based creation produce this class.
            DataStoreBase.RegisterDataStoreProvider(XpoProviderTypeString, new DataStoreCreationFromStringDelegate(CreateProviderFromString));
            DataStoreBase.RegisterDataStoreProvider(typeof(NpgsqlConnection).FullName, new DataStoreCreationFromConnectionDelegate(CreateProviderFromConnection));
            DataStoreBase.RegisterFactory(new VspPostgreSqlProviderFactory());
        }

        public static new IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            IDbConnection connection = CreateConnection(connectionString);
            // The connection is returned for disposal on disconnect; the provider is then created
            // over it.
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return CreateProviderFromConnection(connection, autoCreateOption);
        }

        public static new IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) {
            return new VspPostgreSqlConnectionProvider(connection, autoCreateOption);
        }

        /// <summary>Создает строку подключения к базе данных из указанной конфигурации
        /// (с частью VspSchema, если задана схема).</summary>
        public static string VspGetConnectionString(DataSourceConfiguration configuration, bool? pooling) {
            // Npgsql's builder escapes each value. SSL is forced only when UseSSL is set;
            // otherwise the driver's default applies.
            var builder = new NpgsqlConnectionStringBuilder {
                Host = configuration.Server,
                Database = configuration.Database,
                Username = configuration.User,
                Password = configuration.Password,
            };
            if (configuration.Port.HasValue)
                builder.Port = configuration.Port.Value;
            if (configuration.UseSSL)
                builder.SslMode = SslMode.Require;
            if (pooling.HasValue)
                builder.Pooling = pooling.Value;
            var result = $"{DataStoreBase.XpoProviderTypeParameterName}={XpoProviderTypeString};{builder.ConnectionString}";
            // Added outside the builder as an extra key at the end. For example, schema obva adds
            // ";" plus ConnectionStringSchema plus "=obva"; a blank schema adds nothing.
            if (!StringHelper.IsNullOrWhiteSpace(configuration.Schema))
                result += $";{VspDataHelper.ConnectionStringSchema}={configuration.Schema}";
            return result;
        }

        /// <summary>Схема базы данных, в которой лежат таблицы.</summary>
        public void SetSchema(string schema) {
            // SchemaName feeds the base provider's name composition and the pg_namespace filter in
            // TriggerQuery, so set it before any schema or trigger work.
            SchemaName = schema;
        }

        /// <summary>
        /// When true, Dispose skips the base dispose entirely.
        /// </summary>
        public bool DontCloseInnerConnectionOnDispose { get; set; }

        public int CommandTimeOut {
            get { return CommandTimeout; }
            set { CommandTimeout = value; }
        }

        public override void Dispose() {
            // Skipping base.Dispose skips all of the base cleanup, not only closing the
            // connection, so the connection stays open for whoever still shares it.
            if (!DontCloseInnerConnectionOnDispose)
                base.Dispose();
        }

        #region Выборка (большие списки IN)

        /// <summary>Временная таблица сеанса (схема pg_temp).</summary>
        public string ComposeTempTableName(string tableName) {
            // pg_temp resolves to the current session's temporary schema, so another session's
            // table of the same name is never touched.
            return "pg_temp." + tableName;
        }

        /// <summary>Списки IN длиннее XpoDefault.MaxInSize записываются во временную таблицу InTable,
        /// запрос читает их подзапросом; после выборки таблица очищается.</summary>
        protected override SelectStatementResult ProcessSelectData(SelectStatement select) {
            // A fresh generator is made for each select; it sets InTable only when it moved an IN
            // list out of the query text.
            var generator = new VspSelectSqlGenerator(this);
            var query = generator.GenerateSql(select);
            if (generator.InTable == null)
                return ExecuteSelect(query);

            var inTable = generator.InTable;
            // "if not exists" lets one session reuse the table across selects; the column types
            // come from the same mapping used for ordinary tables.
            ExecSql(new Query("create temporary table if not exists " + FormatTableSafe(inTable.DbTable) + " ("
                + string.Join(", ", inTable.DbTable.Columns.Select(c => FormatColumn(c.Name) + " " + GetSqlCreateColumnType(inTable.DbTable, c)))
                + ")"));
            try {
                // The values are inserted without returning keys, and the select runs only after
                // they are in place, on this provider's connection, where the temporary table is
                // visible.
                InsertRows(inTable.InsertStatements.Cast<InsertStatement>().ToList(), false);
                return ExecuteSelect(query);
            }
            finally {
                // The finally block empties the table even when the insert or the select throws,
                // so a later select in this session never sees old values. The table itself is
                // kept.
                ExecSql(new DeleteSqlGenerator(this).GenerateSql(inTable.GetDeleteStatement()));
            }
        }

        #endregion

        #region Запись данных

        public override ModificationResult ModifyData(params ModificationStatement[] dmlStatements) {
            // Holding SyncRoot serializes writes with any other work on this provider that locks
            // it.
            lock (SyncRoot)
                return new VspModifyDataHelper(this).ModifyData(dmlStatements);
        }

        ModificationResult IVspModifyDataProvider.BaseProcessModifyData(ModificationStatement[] statements) {
            // Exposes the stock XPO write path to the helper, which cannot reach base.ModifyData
            // directly.
            return base.ModifyData(statements);
        }

        /// <summary>Вставка строк пачками: одна команда insert со многими строками values.</summary>
        ModificationResult IVspModifyDataProvider.BulkCopyInsert(ModificationStatement[] statements) {
            // Cast throws InvalidCastException if any statement is not an InsertStatement;
            // InsertRows then takes the table and columns from the first one.
            InsertRows(statements.Cast<InsertStatement>().ToList(), false);
            return new ModificationResult();
        }

        /// <summary>Пакетная вставка с получением ключей (insert ... values ... returning).</summary>
        ModificationResult IVspModifyDataProvider.BulkCopyInsertIdentity(ModificationStatement[] statements) {
            var inserts = statements.Cast<InsertStatement>().ToList();
            InsertRows(inserts, true);
            // InsertRows writes each key into its statement's IdentityParameter, so the result
            // lists the keys in input order.
            return new ModificationResult(inserts.Select(it => it.IdentityParameter).ToList());
        }

        ModificationResult IVspModifyDataProvider.BulkCopyUpdate(ModificationStatement[] statements) {
            // Updates are not batched; each statement runs on its own through the base
            // ProcessModifyStatement.
            foreach (var statement in statements)
                ProcessModifyStatement(statement);
            return new ModificationResult();
        }

        /// <summary>Параметров в одной команде PostgreSQL не больше 65535.</summary>
        private const int MaxParametersPerCommand = 30000;

        private void InsertRows(IList<InsertStatement> inserts, bool returnIdentity) {
            // An empty list does nothing, which also keeps inserts[0] below from throwing.
            if (inserts.Count == 0)
                return;
            var first = inserts[0];
            // The column list and the target table come from the first statement only, so every
            // statement must have the same columns in the same order as its parameters.
            var columns = first.Operands.Cast<QueryOperand>().Select(c => FormatColumn(ComposeSafeColumnName(c.ColumnName))).ToArray();
            // Example: 7 columns give 30000 / 7 = 4285 rows per command, or 29995 parameters. Zero
            // columns count as one to avoid dividing by zero, and each command always carries at
            // least one row.
            int rowsPerCommand = Math.Max(1, MaxParametersPerCommand / Math.Max(1, columns.Length));
            for (int start = 0; start < inserts.Count; start += rowsPerCommand) {
                var batch = inserts.Skip(start).Take(rowsPerCommand).ToList();
                var parameters = new QueryParameterCollection();
                var names = new List<string>();
                var rows = new List<string>();
                foreach (var insert in batch) {
                    var values = new List<string>();
                    foreach (OperandValue value in insert.Parameters) {
                        // Names run @p0, @p1, … across the whole batch rather than per row, so
                        // each name is unique within one command.
                        var name = "@p" + names.Count.ToString(CultureInfo.InvariantCulture);
                        parameters.Add(value);
                        names.Add(name);
                        values.Add(name);
                    }
                    rows.Add("(" + string.Join(", ", values) + ")");
                }
                // Two rows of two columns give: insert into T (a, b) values (@p0, @p1), (@p2,
                // @p3).
                var sql = "insert into " + FormatTableSafe(first.Table) + " (" + string.Join(", ", columns) + ") values " + string.Join(", ", rows);
                if (returnIdentity) {
                    // "returning" yields one key per inserted row, and the loop maps result row i
                    // to batch[i], relying on the rows coming back in values order.
                    var result = ExecuteSelect(new Query(sql + " returning " + FormatColumn(ComposeSafeColumnName(first.IdentityColumn)), parameters, names));
                    // Each key is converted to Int64 or Int32 by the first statement's identity
                    // column type.
                    for (int i = 0; i < batch.Count; i++)
                        batch[i].IdentityParameter.Value = first.IdentityColumnType == DBColumnType.Int64
                            ? Convert.ToInt64(result.Rows[i].Values[0]) : (object)Convert.ToInt32(result.Rows[i].Values[0]);
                }
                else
                    ExecSql(new Query(sql, parameters, names));
            }
        }

        #endregion

        #region Схема данных

        /// <summary>
        /// Used where only a table name, not a DBTable, is at hand; the schema part and the table
        /// part are composed and quoted separately.
        /// </summary>
        private string FormatTableName(string tableName) {
            return FormatTable(ComposeSafeSchemaName(tableName), ComposeSafeTableName(tableName));
        }

        /// <summary>
        /// Only String columns have a length to compare, so only they report a size.
        /// </summary>
        public bool HasSize(DBColumnType columnType) {
            return columnType == DBColumnType.String;
        }

        public void AlterColumn(DBTable table, DBColumn column, AlterColumnTypeEnum alterColumnType) {
            var name = FormatColumn(ComposeSafeColumnName(column.Name));
            // A type change and a size change share one statement. "using name::type" casts the
            // existing values in place, and the update fails if any value cannot be cast.
            if (alterColumnType.HasFlag(AlterColumnTypeEnum.ColumnType) || alterColumnType.HasFlag(AlterColumnTypeEnum.Size)) {
                var type = GetSqlCreateColumnType(table, column);
                ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " alter column " + name + " type " + type + " using " + name + "::" + type);
            }
            // Nullability is a separate alter that runs after any type change, so one call can
            // change both.
            if (alterColumnType.HasFlag(AlterColumnTypeEnum.Nullable))
                ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " alter column " + name + (column.IsNullable ? " drop not null" : " set not null"));
        }

        public void DropColumn(DBTable table, DBColumn column) {
            ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " drop column " + FormatColumn(ComposeSafeColumnName(column.Name)));
        }

        public void RenameColumn(DBTable table, string oldName, string newName) {
            ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " rename column " + FormatColumn(ComposeSafeColumnName(oldName)) + " to " + FormatColumn(ComposeSafeColumnName(newName)));
        }

        private static string FormatFkRule(FkRule rule) {
            switch (rule) {
                case FkRule.Cascade: return "cascade";
                case FkRule.SetNULL: return "set null";
                case FkRule.SetDefault: return "set default";
                default: return "no action";
            }
        }

        public void CreateForeignKey(DBTable table, DBForeignKey fk, FkRule delete, FkRule update) {
            // Without a name, the constraint is called FK_, then the table, then the columns
            // joined by underscores. Columns CustomerId on table Orders give FK_Orders_CustomerId.
            ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " add constraint " + FormatConstraint(ComposeSafeConstraintName(fk.Name ?? "FK_" + ComposeSafeTableName(table.Name) + "_" + string.Join("_", fk.Columns.Cast<string>())))
                + " foreign key (" + FormatColumns(fk.Columns) + ") references " + FormatTableName(fk.PrimaryKeyTable)
                + " (" + FormatColumns(fk.PrimaryKeyTableKeyColumns) + ") on delete " + FormatFkRule(delete) + " on update " + FormatFkRule(update));
        }

        public void DropForeignKey(DBTable table, DBForeignKey fk) {
            // Unlike CreateForeignKey, no default name is composed here, so a key created under
            // its default name is found only if fk.Name carries that name. "if exists" makes
            // dropping an absent key a no-op.
            ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " drop constraint if exists " + FormatConstraint(ComposeSafeConstraintName(fk.Name)));
        }

        public void DropIndex(DBTable table, DBIndex index) {
            var schema = ComposeSafeSchemaName(table.Name);
            // An index name is looked up through the search path unless it is qualified, so the
            // table's schema is prefixed when there is one.
            var name = FormatConstraint(ComposeSafeConstraintName(GetIndexName(index, table)));
            ExecuteSqlSchemaUpdate("drop index if exists " + (string.IsNullOrEmpty(schema) ? name : QuoteName(schema) + "." + name));
        }

        public void DropPrimaryKey(DBTable table) {
            // The key name is read from the live table, not from the model, because the stored
            // constraint may have any name. A table with no primary key is left untouched.
            var stored = new DBTable(table.Name);
            GetTableSchema(stored, false, false);
            if (stored.PrimaryKey != null)
                ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " drop constraint " + FormatConstraint(stored.PrimaryKey.Name));
        }

        public void DropTable(DBTable table) {
            ExecuteSqlSchemaUpdate("drop table if exists " + FormatTableSafe(table));
        }

        public void RenameTable(string oldName, string newName) {
            // Only the old name is qualified; "rename to" takes a bare name, and the table stays
            // in its schema.
            ExecuteSqlSchemaUpdate("alter table " + FormatTableName(oldName) + " rename to " + QuoteName(ComposeSafeTableName(newName)));
        }

        public DBTable GetDBTableFromBase(string tableName) {
            var tables = GetStorageTables(tableName);
            return tables == null || tables.Length == 0 ? null : tables[0];
        }


        /// <summary>Для PostgreSQL параметры базы данных на шагах обновления не меняются.</summary>
        public void SetDataBaseParams(DataBaseParamsLevel step) {
        }

        public void KillAllClientSQLProcess(string database) {
            // Ends every other backend connected to the given database and skips this one through
            // pg_backend_pid. count() only makes the function run for each row, and the scalar is
            // discarded.
            GetScalar(new Query("select count(pg_terminate_backend(pid)) from pg_stat_activity where datname = @p0 and pid <> pg_backend_pid()",
                new QueryParameterCollection(new OperandValue(database)), new List<string> { "@p0" }));
        }

        public bool AllowShrinkDatabase() {
            return true;
        }

        /// <summary>Освобождает место, занятое удаленными строками (vacuum; вне транзакции).</summary>
        public bool ShrinkDatabase() {
            // Always reports true; any failure surfaces as an exception from ExecSql.
            ExecSql(new Query("vacuum"));
            return true;
        }

        #endregion

        #region Триггеры

        private string GetTriggerName(DbTrigger trigger) {
            // The default name is tr_ plus the table plus the lowercase type, so an UPDATE trigger
            // on Device becomes tr_Device_update. GetAllTriggers matches that suffix to recover
            // the type.
            return trigger.Name ?? ComposeSafeConstraintName("tr_" + ComposeSafeTableName(trigger.TableName) + "_" + trigger.Type.ToString().ToLowerInvariant());
        }

        private string GetTriggerFunctionName(string triggerName) {
            // The schema is taken with an empty table name, and the function name stays
            // unqualified when that is empty. Trigger tr_Device_update gets function
            // ftr_Device_update.
            var schema = ComposeSafeSchemaName(string.Empty);
            var name = QuoteName(ComposeSafeConstraintName("f" + triggerName));
            return string.IsNullOrEmpty(schema) ? name : QuoteName(schema) + "." + name;
        }

        private static string FormatRowValue(string rowName, string column) {
            // Quotes the column and doubles any inner quote, so row new and column Id give
            // new."Id".
            return rowName + ".\"" + column.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Триггер после вставки, изменения или удаления строки: проверяет ссылки (Restrictions),
        /// выполняет каскадные действия (OnDeletes) и отмечает изменение в таблице SystemDataEvent
        /// (ключ - имя таблицы, до 50 символов поля TableId, и ключ строки, время UTC, свойства - поля TriggerFields таблицы).
        /// </summary>
        public void CreateTrigger(DbTrigger trigger) {
            var triggerName = GetTriggerName(trigger);
            // The chosen name is written back, so the caller's object carries the name actually
            // created.
            trigger.Name = triggerName;
            // A DELETE trigger has only the old row; insert and update use the new one.
            string row = trigger.Type == TypeTriggerEnum.DELETE ? "old" : "new";
            var body = new StringBuilder();

            foreach (var restriction in trigger.Restrictions) {
                // Acts as a foreign key check. A non-null reference with no matching Id in the
                // target table raises foreign_key_violation with a table.field -> target message,
                // which aborts the statement.
                body.Append("if ").Append(FormatRowValue(row, restriction.Field)).Append(" is not null and not exists (select 1 from ")
                    .Append(FormatTableName(restriction.Table)).Append(" where \"Id\" = ").Append(FormatRowValue(row, restriction.Field))
                    .Append(") then raise foreign_key_violation using message = ")
                    .Append(FormatStringLiteral(ComposeSafeTableName(trigger.TableName) + "." + restriction.Field + " -> " + restriction.Table)).Append("; end if;\n");
            }

            // Each action compares with old."Id"; any FkRule other than the three handled adds no
            // statement.
            foreach (var onDelete in trigger.OnDeletes) {
                var target = FormatTableName(onDelete.Table);
                var field = FormatColumn(ComposeSafeColumnName(onDelete.Field));
                switch (onDelete.Rule) {
                    case FkRule.Cascade:
                        body.Append("delete from ").Append(target).Append(" where ").Append(field).Append(" = old.\"Id\";\n");
                        break;
                    case FkRule.SetNULL:
                        body.Append("update ").Append(target).Append(" set ").Append(field).Append(" = null where ").Append(field).Append(" = old.\"Id\";\n");
                        break;
                    case FkRule.SetDefault:
                        body.Append("update ").Append(target).Append(" set ").Append(field).Append(" = default where ").Append(field).Append(" = old.\"Id\";\n");
                        break;
                }
            }

            // Reads the live table to find its primary key. When the table has none, no event row
            // is written at all.
            var table = new DBTable(trigger.TableName);
            GetTableSchema(table, false, false);
            var keyColumn = table.PrimaryKey?.Columns.Cast<string>().FirstOrDefault();
            if (keyColumn != null) {
                string properties;
                // Properties is text of name="value" pairs separated by chr(12). It is either a
                // fixed PollData/ObjectType pair, or one pair per trigger field with an unquoted
                // NULL for null values, as in Name="A", then chr(12), then Port=NULL.
                if (trigger.PollData != PollDataTypeEnum.None)
                    properties = FormatStringLiteral("PollData=\"" + ((int)trigger.PollData).ToString(CultureInfo.InvariantCulture) + "\"\x0CObjectType=\""
                        + ((int)trigger.PollDataObjectType).ToString(CultureInfo.InvariantCulture) + "\"");
                else if (trigger.Fields.Count > 0)
                    properties = string.Join(" || chr(12) || ", trigger.Fields.Select(f =>
                        FormatStringLiteral(f + "=") + " || coalesce('\"' || " + FormatRowValue(row, f) + "::text || '\"', 'NULL')"));
                else
                    properties = "null";
                var dataEvent = FormatTableName(VspDataHelper.XpoClasses.DbSystemDataEvent.TableName);
                // Both insert and update record Update; only DELETE records Remove.
                var operation = (int)(trigger.Type == TypeTriggerEnum.DELETE ? DataEventTypeEnum.Remove : DataEventTypeEnum.Update);
                // Upserts on (TableId, ObjectId), so only the latest change per object is kept.
                // SessionId is the writer's backend pid. Time is clock_timestamp in UTC, meaning
                // the moment of the row change, not the start of the transaction. The table name
                // is cut to 50 characters.
                body.Append("insert into ").Append(dataEvent).Append(" (\"TableId\", \"ObjectId\", \"Operation\", \"SessionId\", \"Time\", \"Properties\") values (")
                    .Append("left(").Append(FormatStringLiteral(ComposeSafeTableName(trigger.TableName))).Append(", 50), ").Append(FormatRowValue(row, keyColumn)).Append(", ")
                    .Append(operation.ToString(CultureInfo.InvariantCulture)).Append(", pg_backend_pid(), (clock_timestamp() at time zone 'utc'), ").Append(properties)
                    .Append(") on conflict (\"TableId\", \"ObjectId\") do update set \"Operation\" = excluded.\"Operation\", \"SessionId\" = excluded.\"SessionId\", \"Time\" = excluded.\"Time\", \"Properties\" = excluded.\"Properties\";\n");
            }

            var functionName = GetTriggerFunctionName(triggerName);
            // The function returns null, which an AFTER row trigger ignores. "or replace" lets a
            // rerun update the body.
            ExecuteSqlSchemaUpdate("create or replace function " + functionName + "() returns trigger language plpgsql as $$\nbegin\n" + body + "return null;\nend\n$$");
            // create trigger has no "or replace" here, so creating a trigger that already exists
            // fails; ExistTrigger can be used to check first.
            ExecuteSqlSchemaUpdate("create trigger " + QuoteName(triggerName) + " after " + trigger.Type.ToString().ToLowerInvariant()
                + " on " + FormatTableName(trigger.TableName) + " for each row execute function " + functionName + "()");
        }

        private static string FormatStringLiteral(string value) {
            // Doubles single quotes, so it's becomes 'it''s'.
            return "'" + value.Replace("'", "''") + "'";
        }

        public void DropTrigger(DbTrigger trigger) {
            var triggerName = GetTriggerName(trigger);
            // The trigger is dropped before its function because PostgreSQL refuses to drop a
            // function that a trigger still uses.
            ExecuteSqlSchemaUpdate("drop trigger if exists " + QuoteName(triggerName) + " on " + FormatTableName(trigger.TableName));
            ExecuteSqlSchemaUpdate("drop function if exists " + GetTriggerFunctionName(triggerName) + "()");
        }

        private Query TriggerQuery(string condition, params object[] values) {
            var parameters = new QueryParameterCollection();
            var names = new List<string>();
            for (int i = 0; i < values.Length; i++) {
                parameters.Add(new OperandValue(values[i]));
                names.Add("@p" + i.ToString(CultureInfo.InvariantCulture));
            }
            // Without SchemaName the lookup uses the session's current_schema(). Otherwise the
            // schema becomes the parameter after the caller's values, so two values give @p2.
            var schema = string.IsNullOrEmpty(SchemaName) ? "current_schema()" : "@p" + values.Length.ToString(CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(SchemaName)) {
                parameters.Add(new OperandValue(SchemaName));
                names.Add(schema);
            }
            // tgisinternal excludes system triggers, such as those backing declared foreign keys.
            return new Query("select t.tgname, c.relname from pg_trigger t join pg_class c on c.oid = t.tgrelid join pg_namespace n on n.oid = c.relnamespace"
                + " where not t.tgisinternal and n.nspname = " + schema + condition, parameters, names);
        }

        public bool ExistTrigger(DbTrigger trigger) {
            // Matches the trigger name and the table within the schema; the table name is composed
            // the same way as in CreateTrigger.
            return ExecuteSelect(TriggerQuery(" and t.tgname = @p0 and c.relname = @p1", GetTriggerName(trigger), ComposeSafeTableName(trigger.TableName))).Rows.Length > 0;
        }

        public DbTrigger[] GetAllTriggers() {
            return ExecuteSelect(TriggerQuery(string.Empty)).Rows.Select(r => {
                var name = (string)r.Values[0];
                var trigger = new DbTrigger { Name = name, TableName = (string)r.Values[1] };
                // The type is recovered only from a name suffix such as _insert, _update or
                // _delete. A trigger without such a suffix keeps the Type of a new DbTrigger, and
                // Unknown is never assigned.
                foreach (TypeTriggerEnum type in Enum.GetValues(typeof(TypeTriggerEnum)))
                    if (type != TypeTriggerEnum.Unknown && name.EndsWith("_" + type.ToString().ToLowerInvariant(), StringComparison.Ordinal))
                        trigger.Type = type;
                return trigger;
            }).ToArray();
        }

        #endregion
    }
}
