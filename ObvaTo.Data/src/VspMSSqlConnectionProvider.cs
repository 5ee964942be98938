/*
 * Registers a SQL Server back end for DevExpress XPO built on Microsoft.Data.SqlClient and builds
 * its connection strings. Register binds the XPO provider type and the SqlConnection type name to
 * this class's creation delegates and registers the factory. On the string path this class creates
 * the SqlConnection and returns it for disposal. On the connection path it wraps a connection
 * supplied by the caller.
 */
namespace ObvaTo.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using DevExpress.Xpo.DB;
    using Microsoft.Data.SqlClient;

    /// <summary>Представляет провайдер базы данных Microsoft SQL Server.</summary>
    public class VspMSSqlConnectionProvider : MSSqlConnectionProvider, IVspProviderSimple {

        public VspMSSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption)
            : base(connection, autoCreateOption) { }

        public static new void Register() {
            DataStoreBase.RegisterDataStoreProvider(XpoProviderTypeString, new DataStoreCreationFromStringDelegate(CreateProviderFromString));
            DataStoreBase.RegisterDataStoreProvider(typeof(SqlConnection).FullName, new DataStoreCreationFromConnectionDelegate(CreateProviderFromConnection));
            DataStoreBase.RegisterFactory(new VspMSSqlProviderFactory());
        }

        public static new IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            IDbConnection connection = new SqlConnection(connectionString);
            // The new connection is returned for disposal on disconnect; the provider itself does
            // not take ownership of it.
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return CreateProviderFromConnection(connection, autoCreateOption);
        }

        public static new IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) {
            return new VspMSSqlConnectionProvider(connection, autoCreateOption);
        }

        public static string VspGetConnectionString(DataSourceConfiguration configuration, bool? pooling) {
            return VspGetConnectionString(configuration.Server, configuration.Port, configuration.User, configuration.Password, configuration.Database, pooling);
        }

        /// <summary>Создает строку подключения; без пользователя - встроенная проверка подлинности Windows.</summary>
        public static string VspGetConnectionString(string server, int? port, string user, string password, string database, bool? pooling) {
            // SQL Server expects the port after a comma, so server db1 with port 1433 gives
            // DataSource db1,1433. TrustServerCertificate accepts the server certificate without
            // validating its chain.
            var builder = new SqlConnectionStringBuilder {
                DataSource = port.HasValue ? server + "," + port.Value : server,
                InitialCatalog = database,
                TrustServerCertificate = true,
            };
            // A null, empty or whitespace user switches to Windows authentication, and the
            // password is then ignored.
            if (StringHelper.IsNullOrWhiteSpace(user))
                builder.IntegratedSecurity = true;
            else {
                builder.UserID = user;
                builder.Password = password;
            }
            if (pooling.HasValue)
                builder.Pooling = pooling.Value;
            // The XPO provider-type prefix goes first so DataStoreBase picks this provider; the
            // remainder is the builder's escaped output.
            return $"{DataStoreBase.XpoProviderTypeParameterName}={XpoProviderTypeString};{builder.ConnectionString}";
        }

        public DBTable GetDBTableFromBase(string tableName) {
            var tables = GetStorageTables(tableName);
            return tables == null || tables.Length == 0 ? null : tables[0];
        }

    }
}
