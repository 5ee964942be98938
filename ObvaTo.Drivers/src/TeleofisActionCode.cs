namespace ObvaTo.Drivers
{
    /// <summary>
    /// Action codes in the Teleofis exchange. Responses are the request code plus one, and 255
    /// marks an error.
    /// </summary>
    public class TeleofisActionCode
    {
        /// <summary> Команда чтения </summary>
        public const byte READ = 0;

        /// <summary> Команда записи </summary>
        public const byte WRITE = 1;

        /// <summary> Ответ чтения </summary>
        public const byte READ_RESPONSE = 2;

        /// <summary> Ответ записи </summary>
        public const byte WRITE_RESPONSE = 3;

        /// <summary> Команда чтения с авторизацией </summary>
        public const byte AUTH = 4;

        /// <summary> Ответ чтения с авторизацией </summary>
        public const byte AUTH_RESPONSE = 5;

        /// <summary> Запрос авторизации для доступа к сервисному инструменту </summary>
        public const byte SERVICE_AUTH_REQUEST = 6;

        /// <summary> Ответ авторизации для доступа к сервисному инструменту </summary>
        public const byte SERVICE_AUTH_RESPONSE = 7;

        /// <summary> Ошибочный запрос </summary>
        public const byte ERROR = 255;
    }
}
