/*
 * Probes a configured data source and records whether the application can work with it, along with
 * the database and product versions and any error text. The static TryConnected builds an instance
 * and always hands it back through the out parameter, so callers can read ErrorText and the check
 * results even when it returns false. The probe first asks the provider factory whether the
 * database can be reached. Only when the result says the database exists does it open a provider
 * and run the version check. That check's status decides whether the connection counts as usable
 * and whether saved backup records call for a restore.
 */
using Microsoft.Data.SqlClient;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbConnectedInfo
    {
        /// <summary>
        /// Для отладки.
        /// </summary>
        public static System.Version ForceDbVersion;
        /// <summary>
        /// Для отладки.
        /// </summary>
        public static int? ForceDbState = null;

        public DataSourceConfiguration DataSource { get; private set; }
        public System.Version DataBaseVersion { get; private set; }
        public System.Version DataBaseProductVersion { get; private set; }
        /// <summary>
        /// True only after a Connected result or a version status of Updated, DowngradeAllow or
        /// Backup; this is the value TryConnected returns.
        /// </summary>
        public bool SqlConnected { get; private set; }
        /// <summary>
        /// Set only under BackupConflict, when the Backup table holds at least one DbBackup record.
        /// </summary>
        public bool SqlNeedRestore { get; private set; }
        public bool SqlIsSourse { get; private set; }
        public CheckDatabaseConnectResult DbConnectResult { get; private set; }
        public CheckDatabaseVersionResult DbVersionResult { get; private set; }
        public string ErrorText { get; private set; }

        public DbConnectedInfo(DataSourceConfiguration dataSource)
        {
            DataSource = dataSource;
        }

        public static bool TryConnected(DataSourceConfiguration dataSource, out DbConnectedInfo result)
        {
            result = new DbConnectedInfo(dataSource);
            return result.TryConnected();
        }

        private bool TryConnected()
        {
            try
            {
                // A null factory means the configured provider is not supported; this is reported
                // as an error text without throwing.
                var vspProviderFactory = VspDataHelper.GetVspProviderFactory(DataSource.Provider);
                if (vspProviderFactory != null)
                {
                    DbConnectResult = vspProviderFactory.CheckDatabaseConnect(DataSource);
                    // On Connected the version check is skipped, so DataBaseVersion and
                    // DataBaseProductVersion stay null.
                    if (DbConnectResult.CheckDatabaseConnect == CheckDatabaseConnectEnum.Connected)
                        SqlConnected = true;
                    else if (DbConnectResult.CheckDatabaseConnect == CheckDatabaseConnectEnum.BaseExists)
                    {
                        // If no connection string with visible text comes back, nothing is
                        // recorded and the method returns false with ErrorText still null.
                        string connectionString = VspDataHelper.GetConnectionString(DataSource, null);
                        if (!StringHelper.IsNullOrWhiteSpace(connectionString))
                        {
                            // The provider is opened expecting the schema to exist already, and it
                            // is disposed when the check ends.
                            using (var sqlProvider = (IVspProvider)VspDataHelper.GetConnectionProvider(connectionString, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, false))
                            {
                                if (sqlProvider == null)
                                    throw new System.Exception("Не удалось подключиться к существующей базе данных.");
                                DbVersionResult = CheckDatabaseVersion.Check(sqlProvider, ForceDbVersion, ForceDbState);
                                SqlIsSourse = DbVersionResult.IsSource;
                                // Three statuses count as usable and record both versions; every
                                // other status leaves SqlConnected false and copies the check's
                                // error text.
                                switch (DbVersionResult.CheckBaseStatus)
                                {
                                    case CheckBaseVersionEnum.Updated:
                                    case CheckBaseVersionEnum.DowngradeAllow:
                                    case CheckBaseVersionEnum.Backup:
                                        SqlConnected = true;
                                        DataBaseVersion = DbVersionResult.DatabaseVersion;
                                        DataBaseProductVersion = DbVersionResult.ProductVersion;
                                        break;
                                    case CheckBaseVersionEnum.BackupConflict:
                                        // The method checks that the Backup table exists before it
                                        // counts DbBackup objects through a short-lived XPO
                                        // session.
                                        if (sqlProvider.GetDBTableFromBase("Backup") != null)
                                        {
                                            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, sqlProvider))
                                            using (var session = new DevExpress.Xpo.Session(dataLayer))
                                                if (session.GetObjectCount<ObvaTo.Data.SpDef.DbBackup>(null) > 0)
                                                    SqlNeedRestore = true;
                                        }
                                        ErrorText = DbVersionResult.ErrorText;
                                        break;
                                    default:
                                        ErrorText = DbVersionResult.ErrorText;
                                        break;
                                }
                            }

                        }
                    }
                    else
                        ErrorText = DbConnectResult.ErrorText;
                }
                else
                {
                    DbConnectResult = new CheckDatabaseConnectResult() { ErrorText = "Выбранный провайдер не поддерживается." };
                    ErrorText = DbConnectResult.ErrorText;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception replaces DbConnectResult with a fresh result that holds only the
                // exception message.
                DbConnectResult = new CheckDatabaseConnectResult() { ErrorText = ex.Message };
                ErrorText = DbConnectResult.ErrorText;
            }
            return SqlConnected;
        }
    }
}
