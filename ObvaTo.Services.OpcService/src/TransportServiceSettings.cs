namespace ObvaTo.Services.OpcService
{
    internal class TransportServiceSettings
    {
        /// <summary>
        /// Количество повторов запросов по времени таймаута
        /// </summary>
        public int Retry { get; set; }
        /// <summary>
        /// С какой задержкой выводить подтверждения записи настроек ПУ
        /// </summary>
        public int TimeOutSettingsResponse { get; set; }
        /// <summary>
        /// С какой задержкой выводить ответы на запросы параметров ПУ
        /// </summary>
        public int TimeOutParamResponse { get; set; }
        /// <summary>
        /// С какой задержкой выводить события об установке сеанса с ПУ
        /// </summary>
        public int TimeOutCreateRequest { get; set; }
        /// <summary>
        /// Defaults used when no other values are assigned: three retries, and delays of 120, 60
        /// and 30 for settings confirmation, parameter responses and session creation.
        /// </summary>
        internal TransportServiceSettings()
        {
            // Retry counts repeats after a timeout, so 3 means up to three more attempts after the
            // first.
            Retry = 3;
            TimeOutSettingsResponse = 120;
            TimeOutParamResponse = 60;
            TimeOutCreateRequest = 30;
        }
    }
}
