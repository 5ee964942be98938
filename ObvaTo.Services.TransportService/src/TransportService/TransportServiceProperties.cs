namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Limits are public static fields rather than constants, so any code can change them at
    /// runtime and every reader shares the new value. TimeoutServerBuzy evaluates to 600000, which
    /// is ten minutes if read as milliseconds. SpgdataListPeriod 20 logs one batch request in
    /// twenty.
    /// </summary>
    public class TransportServiceProperties
    {
        /// <summary>
        /// Максимальное количество входящих подключений в очереди
        /// </summary>
        public static int MaxIncomingConnectionsInQueue = 2000;
        /// <summary>
        /// Максимальное количество задач обработки клиентов, помещаемых в очередь на обработку (изначальная конфигурация)
        /// </summary>
        public static int MaxClientTasks = 2000;
        /// <summary>
        /// Максимальное количество задач обработки клиентов, помещаемых в очередь на обработку (для конкретного EQUIP)
        /// </summary>
        public static int MaxTasksInEquip = 200;
        /// <summary>
        /// Максимальное количество записей, возвращаемых 1 пачкой при запросе выборки spgdata
        /// </summary>
        public static int MaxRowsInRequest = 1000;
        //регулирует детальность вывода в лог запросов на выборку spgdata (каждый n-ый запрос будет выводиться)
        public static int SpgdataListPeriod = 20;
        //определеяет таймаут, после которого ожидающий запрос сообщит о нехватке времени для выполнения
        public static int TimeoutServerBuzy = 600*1000;
    }
}
