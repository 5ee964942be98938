using System.Collections.Generic;

namespace ObvaTo
{
    /// <summary>
    /// Сохраненное подключение клиента к серверу.
    /// </summary>
    public class VspClientConfigurationConnection
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public int Port { get; set; } = 5511;

        /// <summary>
        /// Таймаут подключения, с.
        /// </summary>
        public int ConnectTimeOut { get; set; } = 5;

        public string LastUserName { get; set; }

        public List<VspClientConfigurationConnectionUser> Users { get; private set; } = new List<VspClientConfigurationConnectionUser>();

        public override string ToString()
        {
            return Name;
        }
    }

    public class VspClientConfigurationConnectionUser
    {
        public string Name { get; set; }

        /// <summary>
        /// Пароль (null - не сохранен).
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// Дополнительные настройки клиента (раздел Settings файла настроек клиента).
    /// </summary>
    public class VspClientConfigurationProperties
    {
        /// <summary>
        /// Размер части файла при загрузке обновления, байт.
        /// </summary>
        public VspConfigurationProperty<long> DownloadFilePartSize { get; private set; } = new VspConfigurationProperty<long>(1024 * 1024);
    }
}
