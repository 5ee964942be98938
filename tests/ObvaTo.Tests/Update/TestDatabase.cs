using System;
using Npgsql;
using ObvaTo;

namespace ObvaTo.Tests.Update
{
    /// <summary>
    /// An empty PostgreSQL database of its own for one test (server from OBVATO_TEST_PG, else
    /// 127.0.0.1:5432 postgres/postgres), or a copy of the database named template; dropped on Dispose.
    /// </summary>
    internal sealed class TestDatabase : IDisposable
    {
        private readonly string serverConnectionString;

        public DataSourceConfiguration DataSource { get; }

        public string ConnectionString { get; }

        public TestDatabase(string template = null)
        {
            var builder = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("OBVATO_TEST_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres");
            var name = "obvato_update_" + Guid.NewGuid().ToString("N");
            DataSource = new DataSourceConfiguration { Provider = "Postgres", Server = builder.Host, Port = builder.Port, Database = name, User = builder.Username, Password = builder.Password };
            builder.Pooling = false;
            builder.Database = name;
            ConnectionString = builder.ConnectionString;
            builder.Database = "postgres";
            serverConnectionString = builder.ConnectionString;
            Run(serverConnectionString, $"CREATE DATABASE \"{name}\"" + (template == null ? "" : $" TEMPLATE \"{template}\""));
        }

        /// <summary>Runs SQL in the test database.</summary>
        public void Execute(string sql) => Run(ConnectionString, sql);

        /// <summary>A value from the test database; values are passed as the positional parameters $1, $2...</summary>
        public object Scalar(string sql, params object[] values)
        {
            using var connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            foreach (var value in values)
                command.Parameters.Add(new NpgsqlParameter { Value = value });
            return command.ExecuteScalar();
        }

        private static void Run(string connectionString, string sql)
        {
            using var connection = new NpgsqlConnection(connectionString);
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            NpgsqlConnection.ClearAllPools();
            Run(serverConnectionString, $"DROP DATABASE IF EXISTS \"{DataSource.Database}\" WITH (FORCE)");
        }
    }
}
