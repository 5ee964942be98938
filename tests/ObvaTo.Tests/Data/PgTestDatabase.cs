/*
 * Gives each database test its own PostgreSQL database, created on construction under a random
 * name and force-dropped on dispose. The server connection string comes from the OBVATO_TEST_PG
 * variable or a local default, and the test-facing string adds the new database name in the
 * program's XPO form. A test builds a provider with CreateProvider, lays down tables and triggers
 * with CreateSchemaWithTriggers, and asks RequiredColumns which columns an insert must fill.
 */
using System;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Npgsql;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Tests.Data
{
    /// <summary>
    /// A fresh PostgreSQL database for one test (127.0.0.1:5432 or OBVATO_TEST_PG), dropped on dispose.
    /// </summary>
    internal sealed class PgTestDatabase : IDisposable
    {
        /// <summary>
        /// Read once per process; the environment variable lets a run point at another server
        /// without code changes.
        /// </summary>
        private static readonly string ServerConnectionString =
            Environment.GetEnvironmentVariable("OBVATO_TEST_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres";

        /// <summary>
        /// A GUID without hyphens keeps the name unique per instance and valid inside a quoted
        /// identifier.
        /// </summary>
        public string Name { get; } = "obvato_test_" + Guid.NewGuid().ToString("N");

        /// <summary>Connection string in the program's form (XpoProvider=Postgres;...).</summary>
        public string XpoConnectionString { get; }

        public PgTestDatabase()
        {
            // The data layer's static setup runs before any provider or schema call.
            InitHelperOfData.Init();
            // This runs against the server's default database, since the new one does not exist
            // yet.
            ExecuteOnServer($"create database \"{Name}\"");
            // Pooling is off so that no idle pooled connection keeps the database busy when
            // Dispose drops it.
            var builder = new NpgsqlConnectionStringBuilder(ServerConnectionString) { Database = Name, Pooling = false };
            XpoConnectionString = "XpoProvider=Postgres;" + builder.ConnectionString;
        }

        public IVspProvider CreateProvider() =>
            (IVspProvider)VspDataHelper.GetConnectionProvider(XpoConnectionString, AutoCreateOption.DatabaseAndSchema, true);

        /// <summary>Tables and data-event triggers of the definition classes, as the setup creates them.</summary>
        public void CreateSchemaWithTriggers(IVspProvider provider)
        {
            VspDataHelper.CreateSchema(provider);
            // Only persistent classes in the namespace of DbUser count as definition tables;
            // PrepareSchema turns each into its table description.
            var tables = VspDataHelper.XpoDictionary.Classes.Cast<XPClassInfo>()
                .Where(c => c.IsPersistent && c.FullName.StartsWith(typeof(DbUser).Namespace))
                .Select(VspDataHelper.PrepareSchema).ToList();
            // Each table that needs triggers gets one for insert, update and delete, and the full
            // table list is passed with every trigger definition.
            foreach (var table in tables.Where(TriggerHelper.TableHasTrigger))
            {
                provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDefineTable(table, TypeTriggerEnum.INSERT, tables));
                provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDefineTable(table, TypeTriggerEnum.UPDATE, tables));
                provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDefineTable(table, TypeTriggerEnum.DELETE, tables));
            }
        }

        /// <summary>Columns of a stored table that take no null and have no default, each with a plain value of its type.</summary>
        public (string Name, object Value)[] RequiredColumns(string table)
        {
            var builder = new NpgsqlConnectionStringBuilder(ServerConnectionString) { Database = Name, Pooling = false };
            using var connection = new NpgsqlConnection(builder.ConnectionString);
            connection.Open();
            // Columns that are NOT NULL and have no default are the ones an insert must supply.
            using var command = new NpgsqlCommand("select column_name, data_type from information_schema.columns " +
                "where table_name = @t and is_nullable = 'NO' and column_default is null", connection);
            command.Parameters.AddWithValue("t", table);
            var result = new System.Collections.Generic.List<(string, object)>();
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var type = reader.GetString(1);
                // Numeric and boolean types get a zero or false of the matching CLR type, every
                // timestamp variant gets one fixed value, and any other type, such as text, falls
                // back to an empty string.
                object value = type switch
                {
                    "boolean" => false,
                    "smallint" => (short)0,
                    "integer" => 0,
                    "bigint" => 0L,
                    "real" => 0f,
                    "double precision" => 0d,
                    "numeric" => 0m,
                    "uuid" => Guid.Empty,
                    _ when type.StartsWith("timestamp") => new DateTime(2024, 1, 1),
                    _ => "",
                };
                result.Add((reader.GetString(0), value));
            }
            return result.ToArray();
        }

        private static void ExecuteOnServer(string sql)
        {
            using var connection = new NpgsqlConnection(ServerConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            // Pooled connections are cleared first, and WITH (FORCE) ends any session still open,
            // so the drop does not fail on a busy database.
            NpgsqlConnection.ClearAllPools();
            ExecuteOnServer($"drop database if exists \"{Name}\" with (force)");
        }
    }
}
