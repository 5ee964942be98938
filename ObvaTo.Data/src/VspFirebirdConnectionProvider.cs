/*
 * Plugs a Firebird back end into DevExpress XPO and adds the service operations the program needs
 * from it. Register maps the XPO provider type string and the Firebird connection type name to
 * this provider's creation delegates and registers the factory. After that, both creation paths
 * produce this class. The factory tests connectivity by opening a provider and listing its tables.
 * It backs up and restores a database by running the gbak command-line tool with the
 * configuration's server, port, database and credentials.
 */
namespace ObvaTo.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    using DevExpress.Xpo.DB;

    /// <summary>Представляет провайдер базы данных Firebird.</summary>
    public class VspFirebirdConnectionProvider : FirebirdConnectionProvider, IVspProviderSimple {

        public VspFirebirdConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption)
            : base(connection, autoCreateOption) { }

        /// <summary>
        /// Hides the base static Register; calling the base version would register the stock
        /// provider instead of this one.
        /// </summary>
        public static new void Register() {
            DataStoreBase.RegisterDataStoreProvider(XpoProviderTypeString, new DataStoreCreationFromStringDelegate(CreateProviderFromString));
            DataStoreBase.RegisterDataStoreProvider("FirebirdSql.Data.FirebirdClient.FbConnection", new DataStoreCreationFromConnectionDelegate(CreateProviderFromConnection));
            DataStoreBase.RegisterFactory(new VspFirebirdProviderFactory());
        }

        public static new IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            IDbConnection connection = CreateConnection(connectionString);
            // The connection is handed back for disposal on disconnect, so the caller of this
            // method owns its lifetime, not the provider.
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return CreateProviderFromConnection(connection, autoCreateOption);
        }

        public static new IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) {
            return new VspFirebirdConnectionProvider(connection, autoCreateOption);
        }

        public static string VspGetConnectionString(DataSourceConfiguration configuration, bool? pooling) {
            // Built by hand with XPO's provider-type parameter first, so DataStoreBase routes the
            // string to this provider. Example: port 3050 and pooling false append
            // ";Port=3050;Pooling=False", because bool prints as False.
            var result = $"{DataStoreBase.XpoProviderTypeParameterName}={XpoProviderTypeString};DataSource={configuration.Server};User={configuration.User};Password={configuration.Password};Database={configuration.Database};Charset=UTF8";
            if (configuration.Port.HasValue)
                result += ";Port=" + configuration.Port.Value;
            if (pooling.HasValue)
                result += ";Pooling=" + pooling.Value;
            return result;
        }

        public DBTable GetDBTableFromBase(string tableName) {
            var tables = GetStorageTables(tableName);
            // Returns null when the table is absent, so callers can use it as an existence test.
            return tables == null || tables.Length == 0 ? null : tables[0];
        }

    }

    /// <summary>Фабрика провайдера Firebird: проверка подключения, резервное копирование (gbak).</summary>
    public class VspFirebirdProviderFactory : FirebirdProviderFactory, IVspProviderFactory {
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) {
            return VspFirebirdConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        }

        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            return VspFirebirdConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }

        public CheckDatabaseConnectResult CheckDatabaseConnect(DataSourceConfiguration configuration) {
            try {
                // Pooling is passed as null so the driver's own setting applies;
                // SchemaAlreadyExists keeps XPO from creating schema objects during the probe.
                using (var provider = (VspFirebirdConnectionProvider)VspDataHelper.GetConnectionProvider(VspFirebirdConnectionProvider.VspGetConnectionString(configuration, null), AutoCreateOption.SchemaAlreadyExists, true)) {
                    // Listing tables forces a real round trip to the server. Any exception,
                    // including a failed open, turns into ServerNotConnect.
                    provider.GetStorageTablesList(false);
                }
            }
            catch {
                return new CheckDatabaseConnectResult { CheckDatabaseConnect = CheckDatabaseConnectEnum.ServerNotConnect, ErrorText = "Не удалось подключиться к серверу базы данных." };
            }
            return new CheckDatabaseConnectResult { CheckDatabaseConnect = CheckDatabaseConnectEnum.IsOK };
        }

        private static string GetDatabasePath(DataSourceConfiguration configuration) {
            // Builds gbak's server/port:database form. Server db1, port 3050 and database
            // C:\data\a.fdb give db1/3050:C:\data\a.fdb; without a port the result is
            // db1:C:\data\a.fdb.
            string port = configuration.Port.HasValue ? "/" + configuration.Port.Value : string.Empty;
            return $"{configuration.Server}{port}:{configuration.Database}";
        }

        private static void RunGbak(DataSourceConfiguration configuration, string arguments, string errorText) {
            // UseShellExecute false starts gbak directly from the search path; the credentials are
            // appended after the operation arguments.
            var startInfo = new ProcessStartInfo("gbak", $"{arguments} -user \"{configuration.User}\" -password \"{configuration.Password}\"") { UseShellExecute = false };
            // A process that fails to start and any non-zero exit code both raise the same
            // exception, carrying the caller's message.
            if (!(VspProcessHelper.Execute(startInfo, out int? exitCode) && exitCode == 0))
                throw new VspProviderException(errorText);
        }

        public void Backup(DataSourceConfiguration configuration, string fileName) {
            RunGbak(configuration, $"-b \"{GetDatabasePath(configuration)}\" \"{fileName}\"", "Не удалось создать резервную копию базы данных");
        }

        public string GetDefaultBackupFileName(string database) {
            // Appends a local-time stamp ordered year, month, day, hour, minute, second, so
            // backups of one database sort by time; the .fbk extension replaces the original one.
            return Path.GetFileNameWithoutExtension(database) + DateTime.Now.ToString("_yy_MM_dd_HH_mm_ss") + ".fbk";
        }

        public void Restore(DataSourceConfiguration configuration, string fileName) {
            // -rep makes gbak replace the existing database with the restored one.
            RunGbak(configuration, $"-rep \"{fileName}\" \"{GetDatabasePath(configuration)}\"", "Не удалось восстановить базу данных из резервной копии");
        }
    }
}
