/*
 * PostgreSQL provider factory that hands provider creation to VspPostgreSqlConnectionProvider and
 * adds backup, restore, connection checks and database listing. Backup and restore run pg_dump and
 * pg_restore as child processes; on Windows the executable is located through PostgreSqlHelper,
 * and elsewhere the bare command name is resolved through PATH. The password reaches these tools
 * through the PGPASSWORD environment variable rather than the command line. Backup files live
 * under the user's Documents folder on Windows and under /var/ObvaTo/Backup elsewhere.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DevExpress.Xpo.DB;
using Npgsql;

namespace ObvaTo.Data
{
    public class VspPostgreSqlProviderFactory : PostgreSqlProviderFactory, IVspProviderFactory
    {
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            return VspPostgreSqlConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        }

        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            return VspPostgreSqlConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }

        /// <summary>
        /// The user is URI-escaped so that characters such as '@' or ':' cannot break the
        /// connection URI that pg_dump and pg_restore receive. The password is not part of the URI.
        /// </summary>
        private string GetUri(DataSourceConfiguration configuration)
        {
            string strPort = configuration.Port.HasValue ? $":{configuration.Port}" : string.Empty;
            string user = Uri.EscapeDataString(configuration.User ?? string.Empty);
            return $"postgresql://{user}@{configuration.Server}{strPort}/{configuration.Database}";
        }

        /// <summary>
        /// Both Backup and Restore resolve the file name through this method, so a backup is
        /// restored from the same folder it was written to.
        /// </summary>
        private string GetFullFilePath(string fileName)
        {
            if (OperatingSystem.IsWindows())
                return VspUtils.CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
            else
                return VspUtils.CombinePath("/var/ObvaTo/Backup", fileName);
        }

        public void Backup(DataSourceConfiguration configuration, string fileName)
        {
            string cmd;
            if (OperatingSystem.IsWindows())
            {
                // Fails early when the tool cannot be located or the returned path does not exist.
                cmd = PostgreSqlHelper.FindApplication("pg_dump.exe");
                if (cmd == null)
                {
                    throw new VspProviderException("Не удалось найти pg_dump.exe");
                }

                if (!File.Exists(cmd))
                {
                    throw new VspProviderException($"Не найден файл '{cmd}'");
                }
            }
            else
            {
                cmd = "pg_dump";
            }

            // An empty or whitespace schema falls back to public.
            string strSchema = StringHelper.IsNullOrWhiteSpace(configuration.Schema) ? "public" : configuration.Schema;
            // The directory of the full path is created when missing, which covers the base folder
            // and any subfolder in the file name.
            string filePath = Path.GetDirectoryName(GetFullFilePath(fileName));
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);
            
            // The custom-format archive (--format=c) is the format pg_restore reads. --blobs also
            // dumps large objects, and only the chosen schema is included.
            string arg = $"--dbname={GetUri(configuration)} --format=c --verbose --blobs --schema \"{strSchema}\" --file \"{GetFullFilePath(fileName)}\"";
            // Success requires both that the process ran and that it exited with code 0; anything
            // else becomes a VspProviderException.
            if (!(VspProcessHelper.Execute(new ProcessStartInfo(cmd, arg) { UseShellExecute = false, Environment = { ["PGPASSWORD"] = configuration.Password ?? string.Empty } }, out int? exitCode) && exitCode == 0))
                throw new VspProviderException("Не удалось создать резервную копию базы данных");
        }

        /// <summary>
        /// The trimmed connection string is the one CheckDatabaseConnect opens directly with
        /// Npgsql.
        /// </summary>
        public static string GetConnectionString(DataSourceConfiguration configuration)
        {
            return VspDataHelper.ConnectionStringRemoveExtraParts(VspPostgreSqlConnectionProvider.VspGetConnectionString(configuration, null));
        }

        /// <summary>
        /// Checks in two stages. First it opens a plain Npgsql connection: SQLSTATE 28P01 (invalid
        /// password) maps to wrong credentials, 3D000 (invalid catalog name) to a missing database,
        /// and any other failure to an unreachable server. Then it builds a provider for the
        /// existing schema, and a null provider is reported as an existing base that cannot be
        /// connected.
        /// </summary>
        public CheckDatabaseConnectResult CheckDatabaseConnect(DataSourceConfiguration configuration)
        {
            using (var connection = (NpgsqlConnection)PostgreSqlConnectionProvider.CreateConnection(GetConnectionString(configuration)))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    PostgresException ne = ex as PostgresException;
                    if (ne != null)
                    {
                        switch (ne.SqlState)
                        {
                            case "28P01":
                                return new CheckDatabaseConnectResult {CheckDatabaseConnect = CheckDatabaseConnectEnum.ServerNotConnect, ErrorText = "Неверно имя пользователя или пароль."};
                            case "3D000":
                                return new CheckDatabaseConnectResult { CheckDatabaseConnect = CheckDatabaseConnectEnum.BaseNotExist, ErrorText = "На сервере не существует база данных с таким именем." };
                        }
                    }
                    return new CheckDatabaseConnectResult { CheckDatabaseConnect = CheckDatabaseConnectEnum.ServerNotConnect, ErrorText = "Не удалось подключиться к серверу базы данных." };
                }
            }

            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspPostgreSqlConnectionProvider.VspGetConnectionString(configuration, null), AutoCreateOption.SchemaAlreadyExists, false))
            {
                if (provider == null)
                    return new CheckDatabaseConnectResult { CheckDatabaseConnect = CheckDatabaseConnectEnum.ExistBaseNotConnect, ErrorText = "Не удалось подключиться к существующей базе данных." };
            }

            return new CheckDatabaseConnectResult { CheckDatabaseConnect = CheckDatabaseConnectEnum.IsOK };
        }

        public string GetDefaultBackupFileName(string database)
        {
            // The name is the database name followed by the local time as two-digit year, month,
            // day, hour, minute and second joined by underscores, then ".backup".
            return database + DateTime.Now.ToString("_yy_MM_dd_HH_mm_ss") + ".backup";
        }

        public void Restore(DataSourceConfiguration configuration, string fileName)
        {
            string cmd;
            if (OperatingSystem.IsWindows())
            {
                cmd = PostgreSqlHelper.FindApplication("pg_restore.exe");
                if (cmd == null) { throw new VspProviderException("Не удалось найти pg_restore.exe"); }
                if (!File.Exists(cmd)) { throw new VspProviderException($"Не найден файл '{cmd}'"); }
            }
            else
            {
                cmd = "pg_restore";
            }
            
            string strSchema = StringHelper.IsNullOrWhiteSpace(configuration.Schema) ? "public" : configuration.Schema;
            // --clean with --if-exists drops existing objects before recreating them and skips
            // ones that are absent. --single-transaction rolls back the whole restore if any step
            // fails.
            string arg = $"--dbname={GetUri(configuration)} --clean --if-exists --single-transaction --verbose  --schema \"{strSchema}\" \"{GetFullFilePath(fileName)}\"";
            if (!(VspProcessHelper.Execute(new ProcessStartInfo(cmd, arg) { UseShellExecute = false, Environment = { ["PGPASSWORD"] = configuration.Password ?? string.Empty } }, out int? exitCode) && exitCode == 0))
                throw new VspProviderException("Не удалось восстановить базу данных из резервной копии");
        }

        public override string[] GetDatabases(string server, int port, string userId, string password)
        {
            // The PostgreSQL maintenance and template databases are removed from the server's
            // list.
            string[] skipDatabases = { "postgres", "template0", "template1" };
            return base.GetDatabases(server, port, userId, password).Where(it => !skipDatabases.Contains(it)).ToArray();
        }
    }
}
