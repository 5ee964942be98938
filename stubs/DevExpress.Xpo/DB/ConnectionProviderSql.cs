// Stand-in for DevExpress XPO (not the vendor's code): the ADO.NET data store base, provider registration and provider factories.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.DB.Helpers;

namespace DevExpress.Xpo.DB
{
    /// <summary>Keeps the registry of providers by XpoProvider name and by connection type.</summary>
    public abstract class DataStoreBase : IDataStore
    {
        public const string XpoProviderTypeParameterName = "XpoProvider";
        static readonly Dictionary<string, DataStoreCreationFromStringDelegate> byName = new Dictionary<string, DataStoreCreationFromStringDelegate>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, DataStoreCreationFromConnectionDelegate> byConnection = new Dictionary<string, DataStoreCreationFromConnectionDelegate>();
        static readonly List<ProviderFactory> factories = new List<ProviderFactory>();

        /// <summary>The built-in providers are known before the application registers its own over them.</summary>
        static DataStoreBase()
        {
            // Only these four providers are known before the application registers its own, while
            // XPO comes with more built-in providers, such as MySQL, Oracle and SQLite.
            PostgreSqlConnectionProvider.Register();
            MSSqlConnectionProvider.Register();
            FirebirdConnectionProvider.Register();
            AccessConnectionProvider.Register();
        }

        public static void RegisterDataStoreProvider(string providerType, DataStoreCreationFromStringDelegate createFromStringDelegate)
        {
            lock (byName) byName[providerType] = createFromStringDelegate;
        }
        public static void RegisterDataStoreProvider(string connectionTypeShortName, DataStoreCreationFromConnectionDelegate createFromConnectionDelegate)
        {
            lock (byName) byConnection[connectionTypeShortName] = createFromConnectionDelegate;
        }
        public static void RegisterFactory(ProviderFactory providerFactory)
        {
            lock (byName)
            {
                factories.RemoveAll(f => f.ProviderKey == providerFactory.ProviderKey);
                factories.Add(providerFactory);
            }
        }

        internal static IDataStore Create(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            var parser = new Helpers.ConnectionStringParser(connectionString);
            var provider = parser.GetPartByName(XpoProviderTypeParameterName);
            parser.RemovePartByName(XpoProviderTypeParameterName);
            DataStoreCreationFromStringDelegate create;
            lock (byName) byName.TryGetValue(provider ?? string.Empty, out create);
            if (create == null) throw new CannotFindAppropriateConnectionProviderException(provider);
            return create(parser.GetConnectionString(), autoCreateOption, out objectsToDisposeOnDisconnect);
        }

        internal static IDataStore Create(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            DataStoreCreationFromConnectionDelegate create = null;
            lock (byName)
                for (var t = connection.GetType(); t != null && create == null; t = t.BaseType)
                    if (!byConnection.TryGetValue(t.FullName, out create)) byConnection.TryGetValue(t.Name, out create);
            if (create == null) throw new CannotFindAppropriateConnectionProviderException(connection.GetType().FullName);
            return create(connection, autoCreateOption);
        }

        protected DataStoreBase(AutoCreateOption autoCreateOption) { AutoCreateOption = autoCreateOption; }

        public AutoCreateOption AutoCreateOption { get; protected set; }
        public virtual void Dispose() { }
        public abstract ModificationResult ModifyData(params ModificationStatement[] dmlStatements);
        public abstract SelectedData SelectData(params SelectStatement[] selects);
        public abstract UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables);
    }

    /// <summary>
    /// Runs statements on an ADO.NET connection: SQL comes from the generators and the formatter
    /// members below, values travel as parameters, all statements of one ModifyData call share one
    /// transaction (or the explicit one that is open).
    /// </summary>
    public abstract class ConnectionProviderSql : DataStoreBase, ISqlGeneratorFormatter, IDataStoreSchemaExplorer, ICommandChannel
    {
        protected readonly object SyncRoot = new object();

        public IDbConnection Connection { get; private set; }
        public IDbTransaction Transaction { get; protected set; }
        public int CommandTimeout { get; set; } = 300;
        /// <summary>Schema that unqualified table names belong to; empty uses the connection's default.</summary>
        public string SchemaName { get; set; }

        protected ConnectionProviderSql(IDbConnection connection, AutoCreateOption autoCreateOption) : base(autoCreateOption)
        {
            Connection = connection;
        }

        protected virtual void OpenConnection()
        {
            if (Connection.State != ConnectionState.Open)
            {
                if (Connection.State != ConnectionState.Closed) Connection.Close();
                try { Connection.Open(); }
                catch (Exception ex) { throw new UnableToOpenDatabaseException(Connection.ConnectionString, ex); }
            }
        }

        public override void Dispose()
        {
            if (Connection != null && Connection.State != ConnectionState.Closed) Connection.Close();
        }

        #region running SQL

        protected virtual IDbCommand CreateCommand(Query query)
        {
            OpenConnection();
            var command = Connection.CreateCommand();
            command.CommandText = query.Sql;
            command.Transaction = Transaction;
            command.CommandTimeout = CommandTimeout;
            for (int i = 0; i < query.Parameters.Count; i++)
            {
                var p = command.CreateParameter();
                p.ParameterName = query.ParametersNames[i];
                p.Value = ConvertToDbParameter(query.Parameters[i].Value) ?? DBNull.Value;
                command.Parameters.Add(p);
            }
            return command;
        }

        /// <summary>Turns a CLR value into one the ADO.NET driver accepts.</summary>
        protected virtual object ConvertToDbParameter(object value)
        {
            switch (value)
            {
                case null: return null;
                case Enum e: return Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()));
                case char c: return c.ToString();
                case TimeSpan ts: return ts.TotalSeconds;
                case PersistentBase pb: return ConvertToDbParameter(pb.ClassInfo.GetId(pb));
                default: return value;
            }
        }

        protected virtual Exception WrapException(Exception ex, Query query) => ex is SqlExecutionErrorException || ex is LockingException ? ex : new SqlExecutionErrorException(query.Sql, string.Join(", ", query.Parameters.Select(p => p.Value)), ex);

        protected int ExecSql(Query query)
        {
            lock (SyncRoot)
                using (var command = CreateCommand(query))
                {
                    try { return command.ExecuteNonQuery(); }
                    catch (Exception ex) { throw WrapException(ex, query); }
                }
        }

        protected object GetScalar(Query query)
        {
            lock (SyncRoot)
                using (var command = CreateCommand(query))
                {
                    try { var v = command.ExecuteScalar(); return v is DBNull ? null : v; }
                    catch (Exception ex) { throw WrapException(ex, query); }
                }
        }

        protected virtual SelectStatementResult ExecuteSelect(Query query)
        {
            lock (SyncRoot)
                using (var command = CreateCommand(query))
                {
                    try
                    {
                        var rows = new List<SelectStatementResultRow>();
                        using (var reader = command.ExecuteReader())
                            while (reader.Read())
                            {
                                var values = new object[reader.FieldCount];
                                reader.GetValues(values);
                                for (int i = 0; i < values.Length; i++) values[i] = values[i] is DBNull ? null : ReformatReadValue(values[i]);
                                rows.Add(new SelectStatementResultRow(values));
                            }
                        return new SelectStatementResult(rows.ToArray());
                    }
                    catch (Exception ex) { throw WrapException(ex, query); }
                }
        }

        protected virtual object ReformatReadValue(object value) => value;

        /// <summary>Runs one schema change; the SQL is given by the caller.</summary>
        protected void ExecuteSqlSchemaUpdate(string sql) => ExecSql(new Query(sql));

        #endregion

        #region commands and explicit transactions

        /// <summary>Starts a transaction that the following statements share until it is committed or rolled back.</summary>
        public virtual void ExplicitBeginTransaction()
        {
            lock (SyncRoot)
            {
                OpenConnection();
                Transaction = Connection.BeginTransaction();
            }
        }
        public virtual void ExplicitCommitTransaction()
        {
            lock (SyncRoot) { Transaction?.Commit(); Transaction = null; }
        }
        public virtual void ExplicitRollbackTransaction()
        {
            lock (SyncRoot) { Transaction?.Rollback(); Transaction = null; }
        }

        static Query AsQuery(object args) => args as Query ?? new Query((string)args);

        public virtual object Do(string command, object args)
        {
            switch (command)
            {
                case CommandChannelHelper.Command_ExecuteNonQuerySQL: return ExecSql(AsQuery(args));
                case CommandChannelHelper.Command_ExecuteScalarSQL: return GetScalar(AsQuery(args));
                case CommandChannelHelper.Command_ExecuteQuerySQL: return new SelectedData(ExecuteSelect(AsQuery(args)));
                case CommandChannelHelper.Command_ExplicitBeginTransaction: ExplicitBeginTransaction(); return null;
                case CommandChannelHelper.Command_ExplicitCommitTransaction: ExplicitCommitTransaction(); return null;
                case CommandChannelHelper.Command_ExplicitRollbackTransaction: ExplicitRollbackTransaction(); return null;
            }
            // Only the six commands above are handled here. The stored procedure commands and the
            // other commands of XPO's command channel end in this NotSupportedException.
            throw new NotSupportedException("Command " + command);
        }

        #endregion

        #region IDataStore

        public override SelectedData SelectData(params SelectStatement[] selects)
        {
            lock (SyncRoot) return new SelectedData(selects.Select(ProcessSelectData).ToArray());
        }

        protected virtual SelectStatementResult ProcessSelectData(SelectStatement select) => ExecuteSelect(new SelectSqlGenerator(this).GenerateSql(select));

        public override ModificationResult ModifyData(params ModificationStatement[] dmlStatements)
        {
            lock (SyncRoot)
            {
                OpenConnection();
                bool own = Transaction == null;
                if (own) Transaction = Connection.BeginTransaction();
                try
                {
                    var identities = new List<ParameterValue>();
                    // Statements that came as XML (remote data layer) hold copies of the identity parameters of
                    // earlier inserts: a copy takes the identity's value by its tag.
                    var identityValues = new Dictionary<int, object>();
                    foreach (var statement in dmlStatements)
                    {
                        if (identityValues.Count > 0)
                            foreach (var parameter in statement.Parameters.OfType<ParameterValue>().Concat(ParameterValuesIn(statement.Condition)))
                                if (identityValues.TryGetValue(parameter.Tag, out var value)) parameter.Value = value;
                        var identity = ProcessModifyStatement(statement);
                        if (identity != null) { identities.Add(identity); identityValues[identity.Tag] = identity.Value; }
                    }
                    if (own) { Transaction.Commit(); Transaction = null; }
                    return new ModificationResult(identities);
                }
                catch
                {
                    if (own && Transaction != null)
                    {
                        try { Transaction.Rollback(); } catch { }
                        Transaction = null;
                    }
                    throw;
                }
            }
        }

        protected virtual ParameterValue ProcessModifyStatement(ModificationStatement statement)
        {
            switch (statement)
            {
                case InsertStatement insert:
                    var query = new InsertSqlGenerator(this).GenerateSql(insert);
                    if (insert.IdentityParameter == null)
                    {
                        ExecSql(query);
                        return null;
                    }
                    var id = ExecuteInsertWithIdentity(query, insert);
                    insert.IdentityParameter.Value = ConvertIdentity(id, insert.IdentityColumnType);
                    return insert.IdentityParameter;
                case UpdateStatement update:
                    CheckAffected(update, ExecSql(new UpdateSqlGenerator(this).GenerateSql(update)));
                    return null;
                case DeleteStatement delete:
                    CheckAffected(delete, ExecSql(new DeleteSqlGenerator(this).GenerateSql(delete)));
                    return null;
            }
            throw new NotSupportedException(statement.GetType().Name);
        }

        static IEnumerable<ParameterValue> ParameterValuesIn(CriteriaOperator criteria)
        {
            IEnumerable<CriteriaOperator> children;
            switch (criteria)
            {
                case ParameterValue parameter: return new[] { parameter };
                case BinaryOperator binary: children = new[] { binary.LeftOperand, binary.RightOperand }; break;
                case UnaryOperator unary: children = new[] { unary.Operand }; break;
                case GroupOperator group: children = group.Operands; break;
                case InOperator inOperator: children = new[] { inOperator.LeftOperand }.Concat(inOperator.Operands); break;
                case BetweenOperator between: children = new[] { between.TestExpression, between.BeginExpression, between.EndExpression }; break;
                case FunctionOperator function: children = function.Operands; break;
                default: return Enumerable.Empty<ParameterValue>();
            }
            return children.SelectMany(ParameterValuesIn).ToList();
        }

        static object ConvertIdentity(object id, DBColumnType type) => type == DBColumnType.Int64 ? Convert.ToInt64(id) : type == DBColumnType.Int32 || type == DBColumnType.Unknown ? (object)Convert.ToInt32(id) : id;

        static void CheckAffected(ModificationStatement statement, int affected)
        {
            if (statement.RecordsAffected != 0 && statement.RecordsAffected != affected)
                throw new LockingException();
        }

        /// <summary>Inserts one row and gives back the generated key (INSERT ... RETURNING).</summary>
        protected virtual object ExecuteInsertWithIdentity(Query query, InsertStatement insert) =>
            GetScalar(new Query(query.Sql + " returning " + FormatColumn(ComposeSafeColumnName(insert.IdentityColumn)), query.Parameters, query.ParametersNames));

        /// <summary>
        /// Foreign keys are never created by this schema update, and indexes only come with new
        /// tables. XPO's UpdateSchema also adds the missing foreign keys and indexes of tables that
        /// already exist.
        /// </summary>
        public override UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables)
        {
            lock (SyncRoot)
            {
                if (tables == null || tables.Length == 0) return UpdateSchemaResult.SchemaExists;
                var existing = new HashSet<string>(GetStorageTablesList(true).Select(n => n.ToLowerInvariant()));
                bool Exists(DBTable t) => existing.Contains(ComposeSafeTableName(t.Name).ToLowerInvariant());
                if (dontCreateIfFirstTableNotExist && !Exists(tables[0])) return UpdateSchemaResult.FirstTableNotExists;
                // SchemaAlreadyExists: the schema is taken as it is, nothing is checked or created.
                if (AutoCreateOption == AutoCreateOption.SchemaAlreadyExists) return UpdateSchemaResult.SchemaExists;
                var work = new List<Action>();
                var missing = new List<string>();
                foreach (var table in tables)
                {
                    if (table.IsView) continue;
                    if (!Exists(table))
                    {
                        missing.Add(table.Name);
                        work.Add(() => CreateTable(table));
                        if (table.PrimaryKey != null && table.PrimaryKey.Columns.Count > 0) work.Add(() => CreatePrimaryKey(table));
                        foreach (var index in table.Indexes) work.Add(() => CreateIndex(table, index));
                        continue;
                    }
                    var stored = new DBTable(table.Name);
                    GetTableSchema(stored, true, false);
                    foreach (var column in table.Columns)
                        if (stored.GetColumn(column.Name) == null)
                        {
                            missing.Add(table.Name + "." + column.Name);
                            work.Add(() => CreateColumn(table, column));
                        }
                    // Indexes of a table that already exists are not added here: the database update (SyncBase of ObvaTo.Update)
                    // drops and creates them itself after loading its data.
                }
                if (work.Count == 0) return UpdateSchemaResult.SchemaExists;
                if (AutoCreateOption == AutoCreateOption.None)
                {
                    if (missing.Count == 0) return UpdateSchemaResult.SchemaExists;
                    throw new SchemaCorrectionNeededException("Missing in the database: " + string.Join(", ", missing));
                }
                bool own = Transaction == null;
                OpenConnection();
                if (own) Transaction = Connection.BeginTransaction();
                try
                {
                    foreach (var action in work) action();
                    if (own) { Transaction.Commit(); Transaction = null; }
                }
                catch
                {
                    if (own && Transaction != null) { try { Transaction.Rollback(); } catch { } Transaction = null; }
                    throw;
                }
                return UpdateSchemaResult.SchemaExists;
            }
        }

        #endregion

        #region schema

        public abstract string[] GetStorageTablesList(bool includeViews);

        /// <summary>The tables of the list that the store does not hold yet.</summary>
        public virtual System.Collections.ICollection CollectTablesToCreate(System.Collections.ICollection tables)
        {
            var existing = new HashSet<string>(GetStorageTablesList(true), StringComparer.OrdinalIgnoreCase);
            return tables.Cast<DBTable>().Where(t => !existing.Contains(ComposeSafeTableName(t.Name))).ToList();
        }

        public virtual DBTable[] GetStorageTables(params string[] tables)
        {
            var list = new List<DBTable>();
            var existing = new HashSet<string>(GetStorageTablesList(true), StringComparer.OrdinalIgnoreCase);
            foreach (var name in tables)
            {
                if (!existing.Contains(ComposeSafeTableName(name))) continue;
                var table = new DBTable(name);
                GetTableSchema(table, true, true);
                list.Add(table);
            }
            return list.ToArray();
        }

        /// <summary>Fills the table's columns, primary key, and optionally its indexes and foreign keys from the database.</summary>
        public abstract void GetTableSchema(DBTable table, bool checkIndexes, bool checkForeignKeys);

        public abstract string GetSqlCreateColumnType(DBTable table, DBColumn column);

        public virtual string GetSqlCreateColumnFullAttributes(DBTable table, DBColumn column)
        {
            var sb = new StringBuilder(GetSqlCreateColumnType(table, column));
            if (column.DefaultValue != null && !column.IsIdentity) sb.Append(" default ").Append(FormatDefaultValue(column.DefaultValue));
            if (column.IsKey || !column.IsNullable) sb.Append(" not null");
            else sb.Append(" null");
            return sb.ToString();
        }

        /// <summary>A literal for a column default (DDL text, from the class's attributes).</summary>
        protected virtual string FormatDefaultValue(object value)
        {
            if (value is string s) return "'" + s.Replace("'", "''") + "'";
            if (value is DateTime d) return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "'";
            if (value is Enum e) value = Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()));
            return FormatConstant(value);
        }

        protected string FormatTableSafe(DBTable table) => FormatTable(ComposeSafeSchemaName(table.Name), ComposeSafeTableName(table.Name));
        protected string FormatColumns(System.Collections.IEnumerable columns) => string.Join(", ", columns.Cast<string>().Select(c => FormatColumn(ComposeSafeColumnName(c))));

        public virtual void CreateTable(DBTable table)
        {
            var columns = table.Columns.Select(c => FormatColumn(ComposeSafeColumnName(c.Name)) + " " + GetSqlCreateColumnFullAttributes(table, c));
            ExecuteSqlSchemaUpdate("create table " + FormatTableSafe(table) + " (" + string.Join(", ", columns) + ")");
        }

        public virtual void CreateColumn(DBTable table, DBColumn column) =>
            ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " add " + FormatColumn(ComposeSafeColumnName(column.Name)) + " " + GetSqlCreateColumnFullAttributes(table, column));

        public virtual void CreatePrimaryKey(DBTable table) =>
            ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " add constraint " + FormatConstraint(ComposeSafeConstraintName(table.PrimaryKey.Name ?? "PK_" + ComposeSafeTableName(table.Name)))
                + " primary key (" + FormatColumns(table.PrimaryKey.Columns) + ")");

        public virtual void CreateIndex(DBTable table, DBIndex index) =>
            ExecuteSqlSchemaUpdate("create " + (index.IsUnique ? "unique " : "") + "index " + FormatConstraint(ComposeSafeConstraintName(GetIndexName(index, table)))
                + " on " + FormatTableSafe(table) + " (" + FormatColumns(index.Columns) + ")");

        public virtual void CreateForeignKey(DBTable table, DBForeignKey foreignKey) =>
            ExecuteSqlSchemaUpdate("alter table " + FormatTableSafe(table) + " add constraint " + FormatConstraint(ComposeSafeConstraintName(foreignKey.Name ?? "FK_" + ComposeSafeTableName(table.Name) + "_" + string.Join("_", foreignKey.Columns.Cast<string>())))
                + " foreign key (" + FormatColumns(foreignKey.Columns) + ") references " + FormatTable(ComposeSafeSchemaName(foreignKey.PrimaryKeyTable), ComposeSafeTableName(foreignKey.PrimaryKeyTable))
                + " (" + FormatColumns(foreignKey.PrimaryKeyTableKeyColumns) + ")");

        protected virtual string GetIndexName(DBIndex index, DBTable table) => index.Name ?? "i" + string.Join("", index.Columns.Cast<string>()) + "_" + ComposeSafeTableName(table.Name);

        #endregion

        #region formatter

        /// <summary>
        /// Double-quoted names, limit and offset, insert ... returning and the function syntax in
        /// this class are PostgreSQL's. Every provider that does not override them uses this SQL,
        /// while each XPO provider gives its own dialect.
        /// </summary>
        protected virtual string QuoteName(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
        public virtual string FormatConstraint(string constraintName) => QuoteName(constraintName);

        public virtual string ComposeSafeTableName(string tableName)
        {
            int dot = tableName.LastIndexOf('.');
            return dot >= 0 ? tableName.Substring(dot + 1) : tableName;
        }
        public virtual string ComposeSafeSchemaName(string tableName)
        {
            int dot = tableName.LastIndexOf('.');
            return dot >= 0 ? tableName.Substring(0, dot) : SchemaName ?? string.Empty;
        }
        public virtual string ComposeSafeColumnName(string columnName) => columnName;
        public virtual string ComposeSafeConstraintName(string constraintName) => constraintName;

        public virtual string FormatTable(string schema, string tableName) => string.IsNullOrEmpty(schema) ? QuoteName(tableName) : QuoteName(schema) + "." + QuoteName(tableName);
        public virtual string FormatTable(string schema, string tableName, string tableAlias) => FormatTable(schema, tableName) + " " + tableAlias;
        public virtual string FormatColumn(string columnName) => QuoteName(columnName);
        public virtual string FormatColumn(string columnName, string tableAlias) => tableAlias + "." + QuoteName(columnName);

        public virtual string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql, int skipSelectedRecords, int topSelectedRecords)
        {
            var sb = new StringBuilder("select ").Append(selectedPropertiesSql);
            if (fromSql != null) sb.Append(" from ").Append(fromSql);
            if (whereSql != null) sb.Append(" where ").Append(whereSql);
            if (groupBySql != null) sb.Append(" group by ").Append(groupBySql);
            if (havingSql != null) sb.Append(" having ").Append(havingSql);
            if (orderBySql != null) sb.Append(" order by ").Append(orderBySql);
            if (topSelectedRecords > 0) sb.Append(" limit ").Append(topSelectedRecords);
            if (skipSelectedRecords > 0) sb.Append(" offset ").Append(skipSelectedRecords);
            return sb.ToString();
        }

        public virtual string FormatInsert(string tableName, string fields, string values) => "insert into " + tableName + " (" + fields + ") values (" + values + ")";
        public virtual string FormatInsertDefaultValues(string tableName) => "insert into " + tableName + " default values";
        public virtual string FormatUpdate(string tableName, string sets, string whereClause) => "update " + tableName + " set " + sets + (whereClause == null ? "" : " where " + whereClause);
        public virtual string FormatDelete(string tableName, string whereClause) => "delete from " + tableName + (whereClause == null ? "" : " where " + whereClause);
        public virtual string FormatOrder(string sortProperty, SortingDirection direction) => sortProperty + (direction == SortingDirection.Descending ? " desc" : " asc");
        public virtual string GetParameterName(OperandValue parameter, int index, ref bool createParameter)
        {
            createParameter = true;
            return "@p" + index;
        }

        public virtual string FormatConstant(object value) =>
            value is bool b ? (b ? "true" : "false") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

        public virtual string FormatBinary(BinaryOperatorType operatorType, string leftOperand, string rightOperand)
        {
            string op;
            switch (operatorType)
            {
                case BinaryOperatorType.Equal: op = "="; break;
                case BinaryOperatorType.NotEqual: op = "<>"; break;
                case BinaryOperatorType.Greater: op = ">"; break;
                case BinaryOperatorType.Less: op = "<"; break;
                case BinaryOperatorType.LessOrEqual: op = "<="; break;
                case BinaryOperatorType.GreaterOrEqual: op = ">="; break;
                case BinaryOperatorType.Like: op = "like"; break;
                case BinaryOperatorType.BitwiseAnd: op = "&"; break;
                case BinaryOperatorType.BitwiseOr: op = "|"; break;
                case BinaryOperatorType.BitwiseXor: op = "#"; break;
                case BinaryOperatorType.Divide: op = "/"; break;
                case BinaryOperatorType.Modulo: op = "%"; break;
                case BinaryOperatorType.Multiply: op = "*"; break;
                case BinaryOperatorType.Plus: op = "+"; break;
                default: op = "-"; break;
            }
            return "(" + leftOperand + " " + op + " " + rightOperand + ")";
        }

        public virtual string FormatUnary(UnaryOperatorType operatorType, string operand)
        {
            switch (operatorType)
            {
                case UnaryOperatorType.IsNull: return "(" + operand + " is null)";
                case UnaryOperatorType.Not: return "not (" + operand + ")";
                case UnaryOperatorType.Minus: return "-(" + operand + ")";
                case UnaryOperatorType.BitwiseNot: return "~(" + operand + ")";
                default: return operand;
            }
        }

        /// <summary>Functions in PostgreSQL syntax; other dialects override what differs.</summary>
        public virtual string FormatFunction(FunctionOperatorType operatorType, params string[] o)
        {
            string DateDiff(string unitSeconds) => "cast(floor((extract(epoch from " + o[1] + ") - extract(epoch from " + o[0] + ")) / " + unitSeconds + ") as integer)";
            string Trunc(string unit, int i) => "date_trunc('" + unit + "', " + o[i] + ")";
            switch (operatorType)
            {
                case FunctionOperatorType.Iif:
                    {
                        var sb = new StringBuilder("case");
                        int i = 0;
                        for (; i + 1 < o.Length; i += 2) sb.Append(" when ").Append(o[i]).Append(" then ").Append(o[i + 1]);
                        if (i < o.Length) sb.Append(" else ").Append(o[i]);
                        return sb.Append(" end").ToString();
                    }
                case FunctionOperatorType.IsNull: return "coalesce(" + string.Join(", ", o) + ")";
                case FunctionOperatorType.IsNullOrEmpty: return "(" + o[0] + " is null or " + o[0] + " = '')";
                case FunctionOperatorType.Trim: return "trim(" + o[0] + ")";
                case FunctionOperatorType.Len: return "length(" + o[0] + ")";
                case FunctionOperatorType.Upper: return "upper(" + o[0] + ")";
                case FunctionOperatorType.Lower: return "lower(" + o[0] + ")";
                case FunctionOperatorType.Concat: return "(" + string.Join(" || ", o) + ")";
                case FunctionOperatorType.Substring: return "substr(" + o[0] + ", (" + o[1] + ") + 1" + (o.Length > 2 ? ", " + o[2] : "") + ")";
                case FunctionOperatorType.Replace: return "replace(" + string.Join(", ", o) + ")";
                case FunctionOperatorType.ToStr: return "cast(" + o[0] + " as varchar)";
                case FunctionOperatorType.StartsWith: return "(left(" + o[0] + ", length(" + o[1] + ")) = " + o[1] + ")";
                case FunctionOperatorType.EndsWith: return "(right(" + o[0] + ", length(" + o[1] + ")) = " + o[1] + ")";
                case FunctionOperatorType.Contains: return "(strpos(" + o[0] + ", " + o[1] + ") > 0)";
                case FunctionOperatorType.CharIndex: return "(strpos(" + o[1] + ", " + o[0] + ") - 1)";
                case FunctionOperatorType.Abs: return "abs(" + o[0] + ")";
                case FunctionOperatorType.Round: return "round(" + string.Join(", ", o) + ")";
                case FunctionOperatorType.Floor: return "floor(" + o[0] + ")";
                case FunctionOperatorType.Ceiling: return "ceiling(" + o[0] + ")";
                case FunctionOperatorType.Sqr: return "sqrt(" + o[0] + ")";
                case FunctionOperatorType.Power: return "power(" + o[0] + ", " + o[1] + ")";
                case FunctionOperatorType.Max: return "greatest(" + o[0] + ", " + o[1] + ")";
                case FunctionOperatorType.Min: return "least(" + o[0] + ", " + o[1] + ")";
                case FunctionOperatorType.ToInt: return "cast(" + o[0] + " as integer)";
                case FunctionOperatorType.ToLong: return "cast(" + o[0] + " as bigint)";
                case FunctionOperatorType.ToFloat: return "cast(" + o[0] + " as real)";
                case FunctionOperatorType.ToDouble: return "cast(" + o[0] + " as double precision)";
                case FunctionOperatorType.ToDecimal: return "cast(" + o[0] + " as numeric)";
                case FunctionOperatorType.Now: return "localtimestamp";
                case FunctionOperatorType.UtcNow: return "cast(now() at time zone 'utc' as timestamp)";
                case FunctionOperatorType.Today: return "current_date";
                case FunctionOperatorType.GetDate: return "date_trunc('day', " + o[0] + ")";
                case FunctionOperatorType.GetYear: return "cast(extract(year from " + o[0] + ") as integer)";
                case FunctionOperatorType.GetMonth: return "cast(extract(month from " + o[0] + ") as integer)";
                case FunctionOperatorType.GetDay: return "cast(extract(day from " + o[0] + ") as integer)";
                case FunctionOperatorType.GetHour: return "cast(extract(hour from " + o[0] + ") as integer)";
                case FunctionOperatorType.GetMinute: return "cast(extract(minute from " + o[0] + ") as integer)";
                case FunctionOperatorType.GetSecond: return "cast(floor(extract(second from " + o[0] + ")) as integer)";
                case FunctionOperatorType.GetDayOfWeek: return "cast(extract(dow from " + o[0] + ") as integer)";
                case FunctionOperatorType.GetDayOfYear: return "cast(extract(doy from " + o[0] + ") as integer)";
                case FunctionOperatorType.AddTimeSpan: // a TimeSpan goes to the database as seconds
                case FunctionOperatorType.AddSeconds: return "(" + o[0] + " + (" + o[1] + ") * interval '1 second')";
                case FunctionOperatorType.AddMinutes: return "(" + o[0] + " + (" + o[1] + ") * interval '1 minute')";
                case FunctionOperatorType.AddHours: return "(" + o[0] + " + (" + o[1] + ") * interval '1 hour')";
                case FunctionOperatorType.AddDays: return "(" + o[0] + " + (" + o[1] + ") * interval '1 day')";
                case FunctionOperatorType.AddMonths: return "(" + o[0] + " + (" + o[1] + ") * interval '1 month')";
                case FunctionOperatorType.AddYears: return "(" + o[0] + " + (" + o[1] + ") * interval '1 year')";
                case FunctionOperatorType.DateDiffSecond: return "cast(extract(epoch from " + Trunc("second", 1) + ") - extract(epoch from " + Trunc("second", 0) + ") as integer)";
                case FunctionOperatorType.DateDiffMinute: return "cast((extract(epoch from " + Trunc("minute", 1) + ") - extract(epoch from " + Trunc("minute", 0) + ")) / 60 as integer)";
                case FunctionOperatorType.DateDiffHour: return "cast((extract(epoch from " + Trunc("hour", 1) + ") - extract(epoch from " + Trunc("hour", 0) + ")) / 3600 as integer)";
                case FunctionOperatorType.DateDiffDay: return "(cast(" + o[1] + " as date) - cast(" + o[0] + " as date))";
                case FunctionOperatorType.DateDiffMilliSecond: return DateDiff("0.001");
            }
            throw new NotSupportedException("Function " + operatorType + " is not supported by " + GetType().Name);
        }

        #endregion
    }

    /// <summary>Names of the commands a data store takes through ICommandChannel.Do.</summary>
    public static class CommandChannelHelper
    {
        public const string Command_ExecuteNonQuerySQL = "ExecuteNonQuerySQL";
        public const string Command_ExecuteScalarSQL = "ExecuteScalarSQL";
        public const string Command_ExecuteQuerySQL = "ExecuteQuerySQL";
        public const string Command_ExplicitBeginTransaction = "ExplicitBeginTransaction";
        public const string Command_ExplicitCommitTransaction = "ExplicitCommitTransaction";
        public const string Command_ExplicitRollbackTransaction = "ExplicitRollbackTransaction";
    }

    /// <summary>Creates providers of one kind and lists databases on a server.</summary>
    public abstract class ProviderFactory
    {
        public abstract string ProviderKey { get; }
        public abstract IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption);
        public abstract IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect);
        /// <summary>
        /// This gives null for every factory that does not override it, while XPO's provider
        /// factories build a connection string from the parameters given.
        /// </summary>
        public virtual string GetConnectionString(Dictionary<string, string> parameters) => null;
        public virtual string[] GetDatabases(string server, string userId, string password) => GetDatabases(server, 0, userId, password);
        /// <summary>
        /// This gives an empty array for every factory that does not override it, while XPO's
        /// provider factories ask the server for its databases.
        /// </summary>
        public virtual string[] GetDatabases(string server, int port, string userId, string password) => new string[0];
    }
}
