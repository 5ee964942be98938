namespace ObvaTo.Data
{
    /// <summary>
    /// Откуда выполнено действие с учетной записью: пользователь, узлы клиента и сервера, программа.
    /// </summary>
    public class UserAccountEventContext
    {
        public string User { get; set; }
        public string ClientHost { get; set; }
        public string ServerHost { get; set; }
        public string Logger { get; set; }
    }

    /// <summary>
    /// Подробности события учетной записи (хранятся в DbUserAccountEvent.Details как JSON).
    /// </summary>
    public class UserAccountEventDetails<T>
    {
        public UserAccountEventContext Context { get; set; }
        public T EventData { get; set; }

        public UserAccountEventDetails() { }

        public UserAccountEventDetails(UserAccountEventContext context, T eventData)
        {
            Context = context;
            EventData = eventData;
        }
    }
}
