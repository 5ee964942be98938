using DevExpress.Xpo;
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Update.Setup
{
    /// <summary>
    /// Обертка для резервной базы
    /// </summary>
    public class WrapBackup : WrapObject
    {
        /// <summary>
        /// Время резервной копии
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Версия базы
        /// </summary>
        public string DbVersion { get; set; }

        /// <summary>
        /// Имя файла резервной копии
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Версия базы данных
        /// </summary>
        public Version Version
        {
            get
            {
                // Returns null when DbVersion is empty or cannot be parsed as a version.
                Version result = null;
                if (!DbVersion.IsNullOrWhiteSpace())
                    Version.TryParse(DbVersion, out result);
                return result;
            }
        }

        /// <summary>
        /// Объект резервной копии
        /// </summary>
        public DbBackup Object { get; protected set; }

        public WrapBackup(DbBackup Object) : base(Object)
        {
            this.Object = Object;
            // A null backup leaves all fields at their defaults.
            if (Object != null)
            {
                Time = Object.Time;
                DbVersion = Object.DbVersion;
                FileName = Object.FileName;
            }
        }

        public override string ToString()
        {
            return $"Версия - '{DbVersion}', от {Time}, файл - '{FileName}'";
        }
    }
}
