/*
 * Creates XPO data stores for Microsoft SQL Server through VspMSSqlConnectionProvider and adds
 * three maintenance operations: a staged connection check, a full backup and a restore. All three
 * reach the server through GetConnectionString, which targets the master database.
 * CheckDatabaseConnect stops at the first stage that fails (server login, server version, database
 * presence, opening a provider on the database) and reports that stage in a
 * CheckDatabaseConnectResult instead of throwing. Backup and Restore each wrap the master
 * connection in a provider and call KillAllClientSQLProcess for the configured database. Each then
 * runs a single T-SQL command with no timeout.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using DevExpress.Xpo.DB;
using Microsoft.Data.SqlClient;

namespace ObvaTo.Data
{
    public class VspMSSqlProviderFactory : MSSqlProviderFactory, IVspProviderFactory
    {
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            return VspMSSqlConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        }

        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            return VspMSSqlConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }

        /// <summary>
        /// Builds a server-level connection string. The database argument is fixed to "master"
        /// rather than configuration.Database, so the connection does not depend on the target
        /// database existing. The result is then passed through
        /// VspDataHelper.ConnectionStringRemoveExtraParts.
        /// </summary>
        private string GetConnectionString(DataSourceConfiguration configuration)
        {
            return VspDataHelper.ConnectionStringRemoveExtraParts(
                VspMSSqlConnectionProvider.VspGetConnectionString(configuration.Server, configuration.Port, configuration.User, configuration.Password, "master", false));
        }

        /// <summary>
        /// Runs the stages in order and returns at the first failure. Only a SqlException from
        /// opening the server connection is turned into a result here; other exception types, and
        /// anything thrown by GetDatabases or the provider stage, reach the caller.
        /// </summary>
        public CheckDatabaseConnectResult CheckDatabaseConnect(DataSourceConfiguration configuration)
        {
            var result = new CheckDatabaseConnectResult();
            
            using (SqlConnection connection = new SqlConnection(GetConnectionString(configuration)))
            {
                try
                {
                    connection.Open();
                } 
                catch (SqlException ex)
                {
                    // Every SqlException at this point gives ServerNotConnect. The error number
                    // only decides which extra line follows the general message: 2 and 53 add the
                    // server-not-found line, 18452 and 18456 append the server's own message, and
                    // any other number adds nothing.
                    result.CheckDatabaseConnect = CheckDatabaseConnectEnum.ServerNotConnect;
                    result.ErrorText = "Не удалось подключиться к серверу базы данных.";
                    switch (ex.Number)
                    {
                        case 2:
                        case 53:
                            result.ErrorText += "\r\nСервер не найден или недоступен.";
                            break;
                        case 18452:
                        case 18456:
                            result.ErrorText += "\r\n" + ex.Message;
                            break;
                    }
                    return result;
                }

                // The version query runs on the master connection while it is still open, before
                // the using block closes it.
                var version = GetServerVersion(connection);

                // GetServerVersion returns null on any failure, including a version string that
                // Version cannot parse. This branch therefore covers both a failed query and an
                // unexpected format.
                if (version == null)
                {
                    result.ErrorText = "Не удалось получить версию Microsoft SQL Server.\r\n";
                    result.ErrorText += "Необходим Microsoft SQL Server 2008 или выше.";
                    result.CheckDatabaseConnect = CheckDatabaseConnectEnum.BadVersion;
                    return result;
                }

                //Microsoft SQL Server 2008 - 10.0.x
                if (version < new Version(10, 0))
                {
                    // Versions are compared component by component. A ProductVersion of
                    // "9.00.5000.00" parses to 9.0.5000.0, which is below 10.0 and lands here,
                    // while "10.50.1600.1" passes. The full @@VERSION text is appended only when
                    // that second query succeeds.
                    result.ErrorText = "Версия Microsoft SQL Server ниже необходимой.\r\n";
                    result.ErrorText += "Необходим Microsoft SQL Server 2008 или выше.";
                    string versionFullName = GetServerVersionFullName(connection);
                    if (versionFullName != null)
                    {
                        result.ErrorText += "\r\nУ вас установлен:\r\n" + versionFullName;
                    }
                    result.CheckDatabaseConnect = CheckDatabaseConnectEnum.BadVersion;
                    return result;
                }
            }

            // Checks that the configured database name appears in the list from GetDatabases,
            // lowering both sides so the match ignores case. A missing Port is passed as 0.
            if (!GetDatabases(configuration.Server, configuration.Port ?? 0, configuration.User, configuration.Password).Any(it => it.ToLower() == configuration.Database.ToLower()))
            {
                result.CheckDatabaseConnect = CheckDatabaseConnectEnum.BaseNotExist;
                result.ErrorText = "Не удалось подключится к базе данных.\r\nНа сервере не существует база данных с таким именем.";
                return result;
            }

            // Builds a full connection string for the configured database. When it is null or
            // whitespace this stage is skipped and the method goes on to report IsOK.
            string connectionString = VspDataHelper.GetConnectionString(configuration, null);
            if (!StringHelper.IsNullOrWhiteSpace(connectionString))
            {
                // The provider is opened only as a probe and is disposed at once by the using
                // block. Casting a null provider to IVspProvider yields null, which is reported as
                // ExistBaseNotConnect.
                using (var iVspProvider = (IVspProvider)VspDataHelper.GetConnectionProvider(connectionString, AutoCreateOption.None, false))
                {
                    if (iVspProvider == null)
                    {
                        result.CheckDatabaseConnect = CheckDatabaseConnectEnum.ExistBaseNotConnect;
                        result.ErrorText = "Не удалось подключиться к существующей базе данных.";
                        return result;
                    }
                }
            }

            result.CheckDatabaseConnect = CheckDatabaseConnectEnum.IsOK;
            return result;
        }

        /// <summary>
        /// Reads SERVERPROPERTY('ProductVersion') as a string and parses it with Version. Any
        /// exception from the query, the cast or the parse is swallowed and returned as null.
        /// </summary>
        private Version GetServerVersion(SqlConnection conn)
        {
            try
            {
                using (var command = new SqlCommand("select SERVERPROPERTY ('ProductVersion')", conn))
                {
                    return new Version((string)command.ExecuteScalar());
                }
            }
            catch
            {
                return null;
            }
        }

        private string GetServerVersionFullName(SqlConnection conn)
        {
            try
            {
                using (var command = new SqlCommand("select @@VERSION", conn))
                {
                    return (string)command.ExecuteScalar();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The same SqlConnection is handed to CreateProviderFromConnection and then reused for the
        /// BACKUP command. KillAllClientSQLProcess is called for the database before the command
        /// runs.
        /// </summary>
        public void Backup(DataSourceConfiguration configuration, string fileName)
        {
            var connection = new SqlConnection(GetConnectionString(configuration));
            using (var iVspProvider = (IVspProvider)CreateProviderFromConnection(connection, AutoCreateOption.None))
            {
                iVspProvider.KillAllClientSQLProcess(configuration.Database);
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    // Database and file name are sent as parameters, with null sent as DBNull.
                    // COPY_ONLY keeps this backup outside the regular backup sequence, and FORMAT
                    // writes a new media header, overwriting any backup sets already in the file.
                    command.CommandText = "BACKUP DATABASE @database TO  DISK = @fileName WITH COPY_ONLY, FORMAT";
                    command.Parameters.AddWithValue("@database", (object)configuration.Database ?? DBNull.Value);
                    command.Parameters.AddWithValue("@fileName", (object)fileName ?? DBNull.Value);
                    // A timeout of 0 lets the command run without a time limit.
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Appends the local time in the form _yy_MM_dd_HH_mm_ss and the .bak extension to the
        /// database name. Names are therefore distinct only down to the second.
        /// </summary>
        public string GetDefaultBackupFileName(string database)
        {
            return database + DateTime.Now.ToString("_yy_MM_dd_HH_mm_ss") + ".bak";
        }

        /// <summary>
        /// Follows the same sequence as Backup. It first calls SqlConnection.ClearAllPools, so
        /// pooled connections held by this process are released before the restore starts.
        /// </summary>
        public void Restore(DataSourceConfiguration configuration, string fileName)
        {
            try
            { 
                SqlConnection.ClearAllPools();
                var connection = new SqlConnection(GetConnectionString(configuration));
                using (var iVspProvider = (IVspProvider)CreateProviderFromConnection(connection, AutoCreateOption.None))
                {
                    iVspProvider.KillAllClientSQLProcess(configuration.Database);
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = connection;
                        // REPLACE lets the restore overwrite an existing database of the same
                        // name.
                        command.CommandText = "RESTORE DATABASE @database FROM DISK = @fileName WITH  REPLACE";
                        command.Parameters.AddWithValue("@database", (object)configuration.Database ?? DBNull.Value);
                        command.Parameters.AddWithValue("@fileName", (object)fileName ?? DBNull.Value);
                        command.CommandTimeout = 0;
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlException ex)
            {
                // Only a SqlException is translated. Error 3101 becomes a "database busy"
                // VspProviderException with AllowRetry set, 3201 becomes one saying the backup
                // file cannot be opened, and any other number keeps the server's message. The
                // original exception is kept as the inner exception in every case.
                switch (ex.Number)
                {
                    case 3101:
                        throw new VspProviderException("База данных занята.", ex) { AllowRetry = true };
                    case 3201:
                        throw new VspProviderException("Не удалось открыть файл резервной копии.", ex);
                    default:
                        throw new VspProviderException(ex.Message, ex);
                }
            }
        }
    }
}
