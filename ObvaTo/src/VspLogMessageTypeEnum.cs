namespace ObvaTo
{
    /// <summary>
    /// Уровень сообщений журнала, как он хранится в настройках (RegistrySettings пишет его числом).
    /// </summary>
    public enum VspLogMessageTypeEnum
    {
        None,
        Error,
        Warning,
        Information,
        Debug,
        Trace
    }
}
