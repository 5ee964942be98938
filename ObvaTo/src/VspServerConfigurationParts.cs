using System.Collections.Generic;

namespace ObvaTo
{
    /// <summary>
    /// Узел системы, которым является этот сервер (0 - не настроен).
    /// </summary>
    public class SystemNodeConfiguration
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// Параметры подключения к базе данных. Provider - "Postgres", "MSSqlServer", "Firebird"
    /// или "MSAccess".
    /// </summary>
    public class DataSourceConfiguration
    {
        public string Provider { get; set; }

        public string Server { get; set; }

        public int? Port { get; set; }

        public bool UseSSL { get; set; }

        public string Database { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public string Schema { get; set; }
    }

    /// <summary>
    /// Порты служб сервера.
    /// </summary>
    public class NetworkConfiguration
    {
        public int ApplicationServicePort { get; set; } = 5511;

        public int DataServicePort { get; set; } = 5512;

        public int TransportServicePort { get; set; } = 5513;

        public int OpcServicePort { get; set; } = 5514;

        public int OpcServiceClientPort { get; set; } = 5515;

        public int TransportServiceAssvPort { get; set; } = 5516;

        public int LoRaUplinkPort { get; set; } = 5517;
    }

    /// <summary>
    /// Настройки прокси OPC-службы.
    /// </summary>
    public class OpcServiceProxyConfiguration
    {
        public OpcServiceProxyConfigurationService OpcService { get; private set; } = new OpcServiceProxyConfigurationService();
    }

    public class OpcServiceProxyConfigurationService
    {
        public int SystemNodeId { get; set; }
    }

    /// <summary>
    /// Значение настройки со значением по умолчанию; в файл пишутся только измененные.
    /// </summary>
    public class VspConfigurationProperty<T>
    {
        public T DefaultValue { get; private set; }

        public T Value { get; set; }

        public bool HasDifferent => !EqualityComparer<T>.Default.Equals(Value, DefaultValue);

        public VspConfigurationProperty(T defaultValue)
        {
            DefaultValue = defaultValue;
            Value = defaultValue;
        }
    }

    /// <summary>
    /// Дополнительные настройки служб (раздел Settings файла настроек сервера).
    /// </summary>
    public class VspServerConfigurationProperties
    {
        public VspServerConfigurationTransport Transport { get; private set; } = new VspServerConfigurationTransport();
    }

    public class VspServerConfigurationTransport
    {
        public VspServerConfigurationModem Modem { get; private set; } = new VspServerConfigurationModem();

        public bool HasDifferent => Modem.HasDifferent;
    }

    public class VspServerConfigurationModem
    {
        /// <summary>
        /// Пауза после закрытия последовательного порта модема, мс.
        /// </summary>
        public VspConfigurationProperty<int> AfterCloseSerialDelay { get; private set; } = new VspConfigurationProperty<int>(5000);

        public bool HasDifferent => AfterCloseSerialDelay.HasDifferent;
    }
}
