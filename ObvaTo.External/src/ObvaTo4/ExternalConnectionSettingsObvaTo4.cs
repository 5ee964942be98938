using System;
using ObvaTo.Data;

namespace ObvaTo.External.ObvaTo4
{
    /// <summary>
    /// Предоставляет настройки подключения к облегченной БД
    /// </summary>
    [Serializable]
    public class ExternalConnectionSettingsObvaTo4 : ExternalConnectionSettings
    {
    }
}
