// Stand-in for DevExpress XPO (not the vendor's code): the PostgreSQL provider over Npgsql and the other providers' bases.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo.DB.Helpers;
using Npgsql;

namespace DevExpress.Xpo.DB.Helpers
{
    /// <summary>Reads and edits "key=value;key=value" connection strings, keeping the order of the parts.</summary>
    public class ConnectionStringParser
    {
        readonly List<KeyValuePair<string, string>> parts = new List<KeyValuePair<string, string>>();

        public ConnectionStringParser(string connectionString)
        {
            foreach (var part in (connectionString ?? string.Empty).Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0) continue;
                parts.Add(new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
            }
        }

        int Find(string name) => parts.FindIndex(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
        public string GetPartByName(string partName) { int i = Find(partName); return i < 0 ? string.Empty : parts[i].Value; }
        public void RemovePartByName(string partName) { int i; while ((i = Find(partName)) >= 0) parts.RemoveAt(i); }
        public void UpdatePartByName(string partName, string partValue)
        {
            int i = Find(partName);
            if (i >= 0) parts[i] = new KeyValuePair<string, string>(parts[i].Key, partValue);
        }
        public string GetConnectionString() => string.Join(";", parts.Select(p => p.Key + "=" + p.Value));
    }
}

namespace DevExpress.Xpo.DB
{
    public class PostgreSqlConnectionProvider : ConnectionProviderSql
    {
        public const string XpoProviderTypeString = "Postgres";

        public PostgreSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { connectionString = connection.ConnectionString; }

        // Taken before the first open: afterwards Npgsql's ConnectionString leaves out the password.
        readonly string connectionString;

        public static IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            var connection = CreateConnection(connectionString);
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return CreateProviderFromConnection(connection, autoCreateOption);
        }
        public static IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) => new PostgreSqlConnectionProvider(connection, autoCreateOption);
        public static IDbConnection CreateConnection(string connectionString) => new NpgsqlConnection(connectionString);

        public static void Register()
        {
            DataStoreBase.RegisterDataStoreProvider(XpoProviderTypeString, CreateProviderFromString);
            DataStoreBase.RegisterDataStoreProvider(typeof(NpgsqlConnection).FullName, CreateProviderFromConnection);
            DataStoreBase.RegisterFactory(new PostgreSqlProviderFactory());
        }

        public static string GetConnectionString(string server, string userId, string password, string database) =>
            GetConnectionString(server, 5432, userId, password, database);
        public static string GetConnectionString(string server, int port, string userId, string password, string database) =>
            $"{DataStoreBase.XpoProviderTypeParameterName}={XpoProviderTypeString};Server={server};Port={port};User ID={userId};Password={password};Database={database}";

        public override string ComposeSafeConstraintName(string constraintName) => constraintName.Length > 63 ? constraintName.Substring(0, 63) : constraintName;

        /// <summary>With DatabaseAndSchema a database that does not exist yet (3D000) is created first, over the server's "postgres" database.</summary>
        protected override void OpenConnection()
        {
            try { base.OpenConnection(); }
            catch (Exceptions.UnableToOpenDatabaseException ex) when (AutoCreateOption == AutoCreateOption.DatabaseAndSchema && ex.InnerException is PostgresException { SqlState: "3D000" })
            {
                var builder = new NpgsqlConnectionStringBuilder(connectionString);
                // An identifier cannot be a parameter: the name goes quoted.
                var sql = "CREATE DATABASE \"" + builder.Database.Replace("\"", "\"\"") + "\"";
                builder.Database = "postgres";
                using (var server = new NpgsqlConnection(builder.ConnectionString))
                using (var command = server.CreateCommand())
                {
                    server.Open();
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
                base.OpenConnection();
            }
        }

        /// <summary>DateTime values go as "timestamp without time zone" whatever their Kind; unsigned numbers widen to the next signed type.</summary>
        protected override object ConvertToDbParameter(object value)
        {
            switch (value)
            {
                case DateTime d: return d.Kind == DateTimeKind.Unspecified ? d : DateTime.SpecifyKind(d, DateTimeKind.Unspecified);
                case byte b: return (short)b;
                case sbyte sb: return (short)sb;
                case ushort us: return (int)us;
                case uint ui: return (long)ui;
                case ulong ul: return (decimal)ul;
                default: return base.ConvertToDbParameter(value);
            }
        }

        protected override object ReformatReadValue(object value) => value is DateTime d && d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : value;

        public override string GetSqlCreateColumnType(DBTable table, DBColumn column)
        {
            if (!string.IsNullOrEmpty(column.DBTypeName)) return column.DBTypeName;
            switch (column.ColumnType)
            {
                case DBColumnType.Boolean: return "boolean";
                case DBColumnType.Byte: case DBColumnType.SByte: case DBColumnType.Int16: return "smallint";
                case DBColumnType.Char: return "char(1)";
                case DBColumnType.Decimal: return "numeric(28,8)";
                case DBColumnType.Double: case DBColumnType.TimeSpan: return "double precision";
                case DBColumnType.Single: return "real";
                case DBColumnType.Int32: case DBColumnType.UInt16: return column.IsIdentity ? "serial" : "integer";
                case DBColumnType.Int64: case DBColumnType.UInt32: return column.IsIdentity ? "bigserial" : "bigint";
                case DBColumnType.UInt64: return "numeric(20,0)";
                case DBColumnType.DateTime: return "timestamp";
                case DBColumnType.Guid: return "uuid";
                case DBColumnType.ByteArray: return "bytea";
                default: return column.Size > 0 && column.Size <= 10485760 ? "varchar(" + column.Size + ")" : "text";
            }
        }

        string SchemaFilter => string.IsNullOrEmpty(SchemaName) ? "current_schema()" : "@schema";
        Query SchemaQuery(string sql, params object[] values)
        {
            var parameters = new QueryParameterCollection();
            var names = new List<string>();
            if (!string.IsNullOrEmpty(SchemaName)) { parameters.Add(new Data.Filtering.OperandValue(SchemaName)); names.Add("@schema"); }
            for (int i = 0; i < values.Length; i++) { parameters.Add(new Data.Filtering.OperandValue(values[i])); names.Add("@v" + i); }
            return new Query(sql, parameters, names);
        }

        public override string[] GetStorageTablesList(bool includeViews)
        {
            var result = ExecuteSelect(SchemaQuery("select table_name from information_schema.tables where table_schema = " + SchemaFilter
                + (includeViews ? " and table_type in ('BASE TABLE', 'VIEW')" : " and table_type = 'BASE TABLE'")));
            return result.Rows.Select(r => (string)r.Values[0]).ToArray();
        }

        static DBColumnType ColumnTypeOf(string dataType)
        {
            switch (dataType)
            {
                case "boolean": return DBColumnType.Boolean;
                case "smallint": return DBColumnType.Int16;
                case "integer": return DBColumnType.Int32;
                case "bigint": return DBColumnType.Int64;
                case "numeric": return DBColumnType.Decimal;
                case "real": return DBColumnType.Single;
                case "double precision": return DBColumnType.Double;
                case "character": return DBColumnType.Char;
                case "uuid": return DBColumnType.Guid;
                case "bytea": return DBColumnType.ByteArray;
                default: return dataType.StartsWith("timestamp") || dataType == "date" ? DBColumnType.DateTime : DBColumnType.String;
            }
        }

        public override void GetTableSchema(DBTable table, bool checkIndexes, bool checkForeignKeys)
        {
            var name = ComposeSafeTableName(table.Name);
            var columns = ExecuteSelect(SchemaQuery("select column_name, data_type, coalesce(character_maximum_length, 0), is_nullable, column_default from information_schema.columns where table_schema = "
                + SchemaFilter + " and table_name = @v0 order by ordinal_position", name));
            table.Columns.Clear();
            foreach (var row in columns.Rows)
            {
                var v = row.Values;
                table.Columns.Add(new DBColumn((string)v[0], false, (string)v[1], Convert.ToInt32(v[2]), ColumnTypeOf((string)v[1]), (string)v[3] == "YES", null)
                {
                    IsIdentity = v[4] is string def && def.StartsWith("nextval(")
                });
            }
            var indexes = ExecuteSelect(SchemaQuery("select i.relname, ix.indisunique, ix.indisprimary, a.attname, array_position(ix.indkey, a.attnum) from pg_index ix"
                + " join pg_class t on t.oid = ix.indrelid join pg_class i on i.oid = ix.indexrelid join pg_namespace n on n.oid = t.relnamespace"
                + " join pg_attribute a on a.attrelid = t.oid and a.attnum = any(ix.indkey)"
                + " where n.nspname = " + SchemaFilter + " and t.relname = @v0 order by i.relname, 5", name));
            table.Indexes.Clear();
            table.PrimaryKey = null;
            foreach (var group in indexes.Rows.GroupBy(r => (string)r.Values[0]))
            {
                var cols = group.Select(r => (string)r.Values[3]).ToArray();
                var first = group.First().Values;
                if ((bool)first[2])
                {
                    table.PrimaryKey = new DBPrimaryKey(group.Key, cols);
                    foreach (var c in cols) { var col = table.GetColumn(c); if (col != null) col.IsKey = true; }
                }
                else if (checkIndexes) table.Indexes.Add(new DBIndex(group.Key, cols, (bool)first[1]));
            }
            if (!checkForeignKeys) return;
            table.ForeignKeys.Clear();
            var fks = ExecuteSelect(SchemaQuery("select tc.constraint_name, kcu.column_name, ccu.table_name, ccu.column_name from information_schema.table_constraints tc"
                + " join information_schema.key_column_usage kcu on kcu.constraint_name = tc.constraint_name and kcu.table_schema = tc.table_schema"
                + " join information_schema.constraint_column_usage ccu on ccu.constraint_name = tc.constraint_name and ccu.table_schema = tc.table_schema"
                + " where tc.constraint_type = 'FOREIGN KEY' and tc.table_schema = " + SchemaFilter + " and tc.table_name = @v0", name));
            foreach (var group in fks.Rows.GroupBy(r => (string)r.Values[0]))
                table.ForeignKeys.Add(new DBForeignKey(group.Select(r => (string)r.Values[1]).ToArray(), (string)group.First().Values[2], group.Select(r => (string)r.Values[3]).ToArray()) { Name = group.Key });
        }
    }

    public class PostgreSqlProviderFactory : ProviderFactory
    {
        public override string ProviderKey => PostgreSqlConnectionProvider.XpoProviderTypeString;
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) => PostgreSqlConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) =>
            PostgreSqlConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);

        public override string[] GetDatabases(string server, int port, string userId, string password)
        {
            var builder = new NpgsqlConnectionStringBuilder { Host = server, Username = userId, Password = password, Database = "postgres" };
            if (port > 0) builder.Port = port;
            using (var connection = new NpgsqlConnection(builder.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand("select datname from pg_database where not datistemplate order by datname", connection))
                using (var reader = command.ExecuteReader())
                {
                    var list = new List<string>();
                    while (reader.Read()) list.Add(reader.GetString(0));
                    return list.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// Base of providers whose ADO.NET driver this assembly does not reference: the connection
    /// class is looked up by name in the driver assemblies the application loads.
    /// </summary>
    public abstract class ReflectedConnectionProvider : ConnectionProviderSql
    {
        protected ReflectedConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        protected static IDbConnection CreateConnectionOf(string connectionString, params string[] typeNames)
        {
            foreach (var name in typeNames)
            {
                var type = Type.GetType(name, false);
                if (type != null) return (IDbConnection)Activator.CreateInstance(type, connectionString);
            }
            throw new InvalidOperationException("The database driver " + typeNames[0] + " is not loaded");
        }

        public override string[] GetStorageTablesList(bool includeViews)
        {
            var result = ExecuteSelect(new Query("select table_name from information_schema.tables where table_type = 'BASE TABLE'" + (includeViews ? " or table_type = 'VIEW'" : "")));
            return result.Rows.Select(r => (string)r.Values[0]).ToArray();
        }

        /// <summary>
        /// Only the Columns list is refreshed here; Indexes, PrimaryKey and ForeignKeys keep
        /// whatever the table already held. In this stub every column comes back as
        /// DBColumnType.Unknown and the checkIndexes and checkForeignKeys arguments are ignored.
        /// XPO's own providers map database types to column types and read indexes and foreign keys
        /// when those flags ask for them.
        /// </summary>
        public override void GetTableSchema(DBTable table, bool checkIndexes, bool checkForeignKeys)
        {
            var q = new Query("select column_name, data_type, coalesce(character_maximum_length, 0), is_nullable from information_schema.columns where table_name = @p0",
                new QueryParameterCollection(new Data.Filtering.OperandValue(ComposeSafeTableName(table.Name))), new List<string> { "@p0" });
            table.Columns.Clear();
            foreach (var row in ExecuteSelect(q).Rows)
                table.Columns.Add(new DBColumn((string)row.Values[0], false, (string)row.Values[1], Convert.ToInt32(row.Values[2]), DBColumnType.Unknown, (string)row.Values[3] == "YES", null));
        }
    }

    public class MSSqlConnectionProvider : ReflectedConnectionProvider
    {
        public const string XpoProviderTypeString = "MSSqlServer";

        public MSSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        public static IDbConnection CreateConnection(string connectionString) =>
            CreateConnectionOf(connectionString, "Microsoft.Data.SqlClient.SqlConnection, Microsoft.Data.SqlClient", "System.Data.SqlClient.SqlConnection, System.Data");
        public static IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            var connection = CreateConnection(connectionString);
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return CreateProviderFromConnection(connection, autoCreateOption);
        }
        public static IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) => new MSSqlConnectionProvider(connection, autoCreateOption);
        public static void Register()
        {
            DataStoreBase.RegisterDataStoreProvider(XpoProviderTypeString, CreateProviderFromString);
            DataStoreBase.RegisterDataStoreProvider("Microsoft.Data.SqlClient.SqlConnection", CreateProviderFromConnection);
            DataStoreBase.RegisterDataStoreProvider("System.Data.SqlClient.SqlConnection", CreateProviderFromConnection);
            DataStoreBase.RegisterFactory(new MSSqlProviderFactory());
        }
        public static string GetConnectionString(string server, string userId, string password, string database) =>
            $"{DataStoreBase.XpoProviderTypeParameterName}={XpoProviderTypeString};data source={server};user id={userId};password={password};initial catalog={database};Persist Security Info=true";
        public static string GetConnectionString(string server, string database) =>
            $"{DataStoreBase.XpoProviderTypeParameterName}={XpoProviderTypeString};data source={server};integrated security=SSPI;initial catalog={database}";

        protected override string QuoteName(string name) => "[" + name.Replace("]", "]]") + "]";
        public override string FormatConstant(object value) => value is bool b ? (b ? "1" : "0") : base.FormatConstant(value);
        public override string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql, int skipSelectedRecords, int topSelectedRecords)
        {
            if (skipSelectedRecords > 0)
                return base.FormatSelect(selectedPropertiesSql, fromSql, whereSql, orderBySql ?? "(select 1)", groupBySql, havingSql, 0, 0)
                    + " offset " + skipSelectedRecords + " rows" + (topSelectedRecords > 0 ? " fetch next " + topSelectedRecords + " rows only" : "");
            return base.FormatSelect((topSelectedRecords > 0 ? "top " + topSelectedRecords + " " : "") + selectedPropertiesSql, fromSql, whereSql, orderBySql, groupBySql, havingSql, 0, 0);
        }
        protected override object ExecuteInsertWithIdentity(Query query, InsertStatement insert) =>
            GetScalar(new Query(query.Sql + "; select cast(scope_identity() as bigint)", query.Parameters, query.ParametersNames));
        public override string GetSqlCreateColumnType(DBTable table, DBColumn column)
        {
            if (!string.IsNullOrEmpty(column.DBTypeName)) return column.DBTypeName;
            switch (column.ColumnType)
            {
                case DBColumnType.Boolean: return "bit";
                case DBColumnType.Byte: return "tinyint";
                case DBColumnType.SByte: case DBColumnType.Int16: return "smallint";
                case DBColumnType.Char: return "nchar(1)";
                case DBColumnType.Decimal: return "money";
                case DBColumnType.Double: case DBColumnType.TimeSpan: return "float";
                case DBColumnType.Single: return "real";
                case DBColumnType.Int32: case DBColumnType.UInt16: return column.IsIdentity ? "int identity" : "int";
                case DBColumnType.Int64: case DBColumnType.UInt32: return column.IsIdentity ? "bigint identity" : "bigint";
                case DBColumnType.UInt64: return "numeric(20,0)";
                case DBColumnType.DateTime: return "datetime";
                case DBColumnType.Guid: return "uniqueidentifier";
                case DBColumnType.ByteArray: return "varbinary(max)";
                default: return column.Size > 0 && column.Size <= 4000 ? "nvarchar(" + column.Size + ")" : "nvarchar(max)";
            }
        }
        public override string FormatFunction(Data.Filtering.FunctionOperatorType operatorType, params string[] o)
        {
            switch (operatorType)
            {
                case Data.Filtering.FunctionOperatorType.Now: return "getdate()";
                case Data.Filtering.FunctionOperatorType.UtcNow: return "getutcdate()";
                case Data.Filtering.FunctionOperatorType.Len: return "len(" + o[0] + ")";
                case Data.Filtering.FunctionOperatorType.Contains: return "(charindex(" + o[1] + ", " + o[0] + ") > 0)";
                case Data.Filtering.FunctionOperatorType.Concat: return "(" + string.Join(" + ", o) + ")";
                case Data.Filtering.FunctionOperatorType.DateDiffMinute: return "datediff(minute, " + o[0] + ", " + o[1] + ")";
                case Data.Filtering.FunctionOperatorType.DateDiffSecond: return "datediff(second, " + o[0] + ", " + o[1] + ")";
                case Data.Filtering.FunctionOperatorType.DateDiffDay: return "datediff(day, " + o[0] + ", " + o[1] + ")";
                case Data.Filtering.FunctionOperatorType.AddDays: return "dateadd(day, " + o[1] + ", " + o[0] + ")";
                case Data.Filtering.FunctionOperatorType.AddMinutes: return "dateadd(minute, " + o[1] + ", " + o[0] + ")";
                case Data.Filtering.FunctionOperatorType.AddSeconds: return "dateadd(second, " + o[1] + ", " + o[0] + ")";
                default: return base.FormatFunction(operatorType, o);
            }
        }
    }

    public class MSSqlProviderFactory : ProviderFactory
    {
        public override string ProviderKey => MSSqlConnectionProvider.XpoProviderTypeString;
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) => MSSqlConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) =>
            MSSqlConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        public override string[] GetDatabases(string server, int port, string userId, string password)
        {
            var source = port > 0 ? server + "," + port : server;
            var cs = string.IsNullOrEmpty(userId) ? $"data source={source};integrated security=SSPI;initial catalog=master" : $"data source={source};user id={userId};password={password};initial catalog=master";
            using (var connection = MSSqlConnectionProvider.CreateConnection(cs))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "select name from sys.databases";
                    using (var reader = command.ExecuteReader())
                    {
                        var list = new List<string>();
                        while (reader.Read()) list.Add(reader.GetString(0));
                        return list.ToArray();
                    }
                }
            }
        }
    }

    public class FirebirdConnectionProvider : ReflectedConnectionProvider
    {
        public const string XpoProviderTypeString = "Firebird";

        public FirebirdConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        public static IDbConnection CreateConnection(string connectionString) =>
            CreateConnectionOf(connectionString, "FirebirdSql.Data.FirebirdClient.FbConnection, FirebirdSql.Data.FirebirdClient");
        public static IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            var connection = CreateConnection(connectionString);
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return CreateProviderFromConnection(connection, autoCreateOption);
        }
        public static IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) => new FirebirdConnectionProvider(connection, autoCreateOption);
        public static void Register()
        {
            DataStoreBase.RegisterDataStoreProvider(XpoProviderTypeString, CreateProviderFromString);
            DataStoreBase.RegisterDataStoreProvider("FirebirdSql.Data.FirebirdClient.FbConnection", CreateProviderFromConnection);
            DataStoreBase.RegisterFactory(new FirebirdProviderFactory());
        }
        public static string GetConnectionString(string server, string userId, string password, string database) =>
            $"{DataStoreBase.XpoProviderTypeParameterName}={XpoProviderTypeString};DataSource={server};User={userId};Password={password};Database={database};ServerType=0;Charset=NONE";

        public override string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql, int skipSelectedRecords, int topSelectedRecords) =>
            base.FormatSelect((topSelectedRecords > 0 ? "first " + topSelectedRecords + " " : "") + (skipSelectedRecords > 0 ? "skip " + skipSelectedRecords + " " : "") + selectedPropertiesSql,
                fromSql ?? "rdb$database", whereSql, orderBySql, groupBySql, havingSql, 0, 0);
        public override string GetSqlCreateColumnType(DBTable table, DBColumn column)
        {
            if (!string.IsNullOrEmpty(column.DBTypeName)) return column.DBTypeName;
            switch (column.ColumnType)
            {
                case DBColumnType.Boolean: return "char(1)";
                case DBColumnType.Byte: case DBColumnType.SByte: case DBColumnType.Int16: return "smallint";
                case DBColumnType.Int32: case DBColumnType.UInt16: return column.IsIdentity ? "integer generated by default as identity" : "integer";
                case DBColumnType.Int64: case DBColumnType.UInt32: return column.IsIdentity ? "bigint generated by default as identity" : "bigint";
                case DBColumnType.Double: case DBColumnType.TimeSpan: return "double precision";
                case DBColumnType.Single: return "float";
                case DBColumnType.Decimal: case DBColumnType.UInt64: return "decimal(18,4)";
                case DBColumnType.DateTime: return "timestamp";
                case DBColumnType.Guid: return "char(36)";
                case DBColumnType.ByteArray: return "blob";
                default: return column.Size > 0 && column.Size <= 8000 ? "varchar(" + column.Size + ")" : "blob sub_type text";
            }
        }
    }

    public class FirebirdProviderFactory : ProviderFactory
    {
        public override string ProviderKey => FirebirdConnectionProvider.XpoProviderTypeString;
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) => FirebirdConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) =>
            FirebirdConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
    }

    public class AccessConnectionProvider : ReflectedConnectionProvider
    {
        public const string XpoProviderTypeString = "MSAccess";
        public static readonly string XpoProvider = XpoProviderTypeString;

        public AccessConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        public static IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            var connection = CreateConnectionOf(connectionString, "System.Data.OleDb.OleDbConnection, System.Data.OleDb", "System.Data.OleDb.OleDbConnection, System.Data");
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return CreateProviderFromConnection(connection, autoCreateOption);
        }
        public static IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) => new AccessConnectionProvider(connection, autoCreateOption);
        public static void Register()
        {
            DataStoreBase.RegisterDataStoreProvider(XpoProviderTypeString, CreateProviderFromString);
            DataStoreBase.RegisterDataStoreProvider("System.Data.OleDb.OleDbConnection", CreateProviderFromConnection);
            DataStoreBase.RegisterFactory(new Access97ProviderFactory());
            DataStoreBase.RegisterFactory(new Access2007ProviderFactory());
        }
        public static string GetConnectionString(string database) => GetConnectionString(database, "Admin", string.Empty);
        public static string GetConnectionString(string database, string userId, string password) =>
            $"{DataStoreBase.XpoProviderTypeParameterName}={XpoProviderTypeString};Provider=Microsoft.Jet.OLEDB.4.0;Mode=Share Deny None;data source={database};user id={userId};password={password};";

        protected override string QuoteName(string name) => "[" + name + "]";
        public override string GetParameterName(Data.Filtering.OperandValue parameter, int index, ref bool createParameter) { createParameter = true; return "?"; }
        public override string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql, int skipSelectedRecords, int topSelectedRecords) =>
            base.FormatSelect((topSelectedRecords > 0 ? "top " + topSelectedRecords + " " : "") + selectedPropertiesSql, fromSql, whereSql, orderBySql, groupBySql, havingSql, 0, 0);
        protected override object ExecuteInsertWithIdentity(Query query, InsertStatement insert)
        {
            ExecSql(query);
            return GetScalar(new Query("select @@identity"));
        }
        public override string GetSqlCreateColumnType(DBTable table, DBColumn column)
        {
            if (!string.IsNullOrEmpty(column.DBTypeName)) return column.DBTypeName;
            switch (column.ColumnType)
            {
                case DBColumnType.Boolean: return "bit";
                case DBColumnType.Int32: case DBColumnType.Int64: return column.IsIdentity ? "counter" : "int";
                case DBColumnType.Byte: return "byte";
                case DBColumnType.Int16: case DBColumnType.SByte: return "smallint";
                case DBColumnType.Double: case DBColumnType.TimeSpan: return "double";
                case DBColumnType.Single: return "single";
                case DBColumnType.Decimal: return "currency";
                case DBColumnType.DateTime: return "datetime";
                case DBColumnType.Guid: return "guid";
                case DBColumnType.ByteArray: return "longbinary";
                default: return column.Size > 0 && column.Size <= 255 ? "varchar(" + column.Size + ")" : "longtext";
            }
        }
    }

    public class Access97ProviderFactory : ProviderFactory
    {
        public override string ProviderKey => "MSAccess97";
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) => AccessConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) =>
            AccessConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
    }

    public class Access2007ProviderFactory : Access97ProviderFactory
    {
        public override string ProviderKey => "MSAccess2007";
    }
}
