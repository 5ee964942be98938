using System;
using System.Collections.Generic;


using ObvaTo;

using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Guardant;
using ObvaTo.Data;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ObvaTo.Update.Setup
{
    /// <summary>
    /// ИНформация об установке или обновлении
    /// </summary>
    public class ObvaToSetupInfo
    {
        /// <summary>
        /// Shortcut creation is on by default; the database and licence check results start as
        /// empty objects, so callers can read them without null checks.
        /// </summary>
        public ObvaToSetupInfo()
        {
            this.Installed = false;
            this.WorkType = SetupWorkType.Unknown;
            // по умолчанию поставим галочку создавать ярлыки
            this.CreateStartPathLinks = true;
            this.CreateDesktopLinks = true;

            // Starts empty; string flags can be added without a null check.
            this.InternalFlags = new HashSet<string>();

            this.DbConnectResult = new CheckDatabaseConnectResult();
            this.DbVersionResult = new CheckDatabaseVersionResult();

            this.CheckLicense = new CheckLicenseInfo();
            this.SqlConnected = false;
            this.SqlIsSourse = false;
        }

        public bool Installed { get; set; }

        // Регистрационный ключ с информацией о том, что вот эту версию (вот такого-то номера)
        // установили вот в этот каталог. По этой информации мы будем проверять вот такие случаи:
        // 1) Версия установлена в другой каталог - выдать ошибку, сказать, что нужно удалить каталог
        // 2) Версии сервер и клиент несовместимы - нельзя поставить клиент на сервер и наоборот.
        public string RegKeyNameUninstallKey { get; set; }

        // Каталог под клиент или сервер в зависимости от того, что установлено. Обычно заполнется 
        // из реестра. Этот каталог может переопрделить пользователь, при это установка 
        // перестает быть "на месте"
        public string InstallPath { get; set; }

        public SetupWorkType WorkType { get; set; }

        public Version DataBaseVersion { get; set; }

        public Version DataBaseProductVersion { get; set; }

        public Version ProductVersion { get; set; }

        public string StartLinkPath { get; set; }

        public Guid? InstanceId { get; set; }

        /// <summary>
        /// Components hold flag values, so a selection can combine several.
        /// </summary>
        public SetupComponent AvailableComponents { get; set; }

        /// <summary>
        /// Of these fields, only Components, InstallServerDb, InstallPath, StartLinkPath, the link
        /// flags and PrefferedPlatform have counterparts in the reboot file; the rest must be
        /// rebuilt after a restart.
        /// </summary>
        public SetupComponent Components { get; set; } // выбранные компоненты

        public SetupComponent OldComponents { get; set; }

        public SetupComponent ObsoleteComponents { get; set; } // устаревшие компоненты

        public HashSet<string> InternalFlags { get; set; }

        public bool SetupIsDone { get; set; }

        public bool SetupIsCompleted { get; set; }

        public PlatformTypeEnum PrefferedPlatform { get; set; }

        public CheckDatabaseConnectResult DbConnectResult { get; set; }

        public CheckDatabaseVersionResult DbVersionResult { get; set; }
        internal CheckLicenseInfo CheckLicense { get; set; }

        public DataSourceConfiguration OldDataSource { get; set; }

        public DataSourceConfiguration DataSource { get; set; }

        public string InstallServerDb { get; set; }

        /// <summary>
        /// Read-only views of DataSource; they return null until a data source is assigned.
        /// </summary>
        public string Provider
        {
            get { return this.DataSource?.Provider; }
        }

        public string SqlServerName
        {
            get { return DataSource?.Server; }
        }

        public string SqlDatabaseName
        {
            get { return DataSource?.Database; }
        }

        public bool SqlConnected { get; set; }

        /// <summary>
        /// Set from outside; the constructor leaves this false.
        /// </summary>
        public bool SqlNeedRestore { get; set; }

        public bool SqlIsSourse { get; set; }

        public int SystemNodeId { get; set; }

        /// <summary>
        /// Backup and restore settings have no defaults here: false and null until set.
        /// </summary>
        public bool MakeBackup { get; set; }

        public string BackupFileName { get; set; }

        public string RestoreFileName { get; set; }

        public bool CreateStartPathLinks { get; set; }

        public bool CreateDesktopLinks { get; set; }
    }
}
