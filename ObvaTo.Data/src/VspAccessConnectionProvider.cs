namespace ObvaTo.Data {
    using System;
    using System.Data;
    using System.Data.OleDb;

    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using DevExpress.Xpo.DB.Helpers;

    /// <summary>Представляет провайдер базы данных MS Access.</summary>
    public class VspAccessConnectionProvider : AccessConnectionProvider, IVspProviderSimple {

        /// <summary>
        /// Registration runs once, the first time the type is touched; Register is empty and exists
        /// only to trigger this static constructor.
        /// </summary>
        static VspAccessConnectionProvider() {
#pragma warning disable CA1416 // Устаревшая функция Access может быть удалена в будущем
            // Makes connection strings naming this provider, and plain OleDb connections, resolve
            // to this class instead of the stock Access provider.
            DataStoreBase.RegisterDataStoreProvider(XpoProvider, new DataStoreCreationFromStringDelegate(CreateProviderFromString));
            DataStoreBase.RegisterDataStoreProvider(typeof(OleDbConnection).FullName, new DataStoreCreationFromConnectionDelegate(CreateProviderFromConnection));
            // Both factories are replaced, so a provider created through either Access factory is
            // also built as this class.
            DataStoreBase.RegisterFactory(new VspAccess97ProviderFactory());
            DataStoreBase.RegisterFactory(new VspAccess2007ProviderFactory());
#pragma warning restore CA1416 // Устаревшая функция Access может быть удалена в будущем
        }

        public VspAccessConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption)
            : base(connection, autoCreateOption) { }

        /// <summary>
        /// Calling this is enough to run the static constructor and register the provider.
        /// </summary>
        public static void Register() { }

        /// <summary>Создает провайдер данных MS Access используя указанную строку подключения к базе данных и указанный способ автоматического создания структуры базы данных.</summary>
        /// <param name="connectionString">Строка подключения к базе данных.</param>
        /// <param name="autoCreateOption">Способ автоматического создания структуры базы данных.</param>
        /// <param name="objectsToDisposeOnDisconnect">Возвращает массив объектов определенных в строке подключения и которые должны быть уничтожены после закрытия соединения.</param>
        /// <returns>Провайдер данных MS Access.</returns>
        public static new IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
#pragma warning disable CA1416 // Устаревшая функция Access может быть удалена в будущем
            // OleDb works only on Windows; other platforms get PlatformNotSupportedException
            // before any connection is created.
            if (OperatingSystem.IsWindows()) {
                IDbConnection conn = new OleDbConnection(connectionString);
                // The connection is created here, so it is handed back for disposal after
                // disconnect; the provider itself does not close it.
                objectsToDisposeOnDisconnect = new IDisposable[] { conn };
                return CreateProviderFromConnection(conn, autoCreateOption);
            }
            else
                throw new PlatformNotSupportedException();
#pragma warning restore CA1416 // Устаревшая функция Access может быть удалена в будущем
        }

        /// <summary>Создает провайдер данных MS Access используя указанное соединение с базой данных и указанный способ автоматического создания структуры базы данных.</summary>
        /// <param name="connection">Соединение с базой данных.</param>
        /// <param name="autoCreateOption">Способ автоматического создания структуры базы данных.</param>
        /// <returns>Провайдер данных MS Access.</returns>
        public static new IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) {
            return new VspAccessConnectionProvider(connection, autoCreateOption);
        }

        /// <summary>Создает строку подключения к базе данных из указанной конфигурации.</summary>
        /// <param name="configuration">Конфигурация подключения к базе данных.</param>
        /// <returns>Строка подключения к базе данных.</returns>
        public static string VspGetConnectionString(DataSourceConfiguration configuration) {
            return VspGetConnectionString(configuration.Server, configuration.Port, configuration.User, configuration.Password, configuration.Database);
        }

        /// <summary>Создает строку подключения к базе данных с указанными параметрами.</summary>
        /// <param name="server">Имя сервера или IP-адрес.</param>
        /// <param name="port">Порт для подключения.</param>
        /// <param name="user">Имя пользователя.</param>
        /// <param name="password">Пароль пользователя.</param>
        /// <param name="database">Имя базы данных или путь к файлу.</param>
        /// <returns>Строка подключения к базе данных.</returns>
        public static string VspGetConnectionString(string server, int? port, string user, string password, string database) {
#pragma warning disable CA1416 // Устаревшая функция Access может быть удалена в будущем
            // A blank user selects the form without credentials; server and port are never used,
            // because Access addresses the database by file path only.
            return StringHelper.IsNullOrWhiteSpace(user)
                ? AccessConnectionProvider.GetConnectionString(database)
                : AccessConnectionProvider.GetConnectionString(database, user, password);
#pragma warning restore CA1416 // Устаревшая функция Access может быть удалена в будущем
        }

        /// <summary>
        /// Returns the first table the storage reports for this name, or null if none is found.
        /// </summary>
        public DBTable GetDBTableFromBase(string tableName) {

            var tables = GetStorageTables(tableName);

            return tables == null || tables.Length == 0 ? null : tables[0];
        }
    }

    public class VspAccess97ProviderFactory : Access97ProviderFactory {
#pragma warning disable CA1416 // Устаревшая функция Access может быть удалена в будущем
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) {
            return VspAccessConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        }

        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            return VspAccessConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }
#pragma warning restore CA1416 // Устаревшая функция Access может быть удалена в будущем
    }
}
