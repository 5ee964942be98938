namespace ObvaTo.Services.OpcService
{
    internal enum TransportTaskTypeEnum
    {
        ReadParam = 0,
        WriteParam = 1,
    }
    /// <summary>
    /// Состояние задания для опрашиваемого прибора
    /// </summary>
    public enum TsOpcEquipTaskStageEnum
    {
        /// <summary>
        /// Начальное состояние - ожидание запуска задания
        /// </summary>
        Init = 0,
        /// <summary>
        /// Режим проверки необходимости запроса настроек ПУ в ответном пакете
        /// </summary>
        SettingsRequest = 1,
        /// <summary>
        /// Режим сбора ответов от ПУ с настройками ПУ (сейчас реализуется только в OPC)
        /// </summary>
        SettingsResponse = 2,

        /// <summary>
        /// Режим ожидания ответа от ПУ на запрос параметров
        /// </summary>
        ParamRequest = 11,
        /// <summary>
        /// Режим сбора ответов от ПУ на различные запросы <see cref="TsOpcEquipTask.ResponseCountNeed"/> /
        /// <see cref="TsOpcEquipTask.ResponseCountReceived"/>
        /// </summary>
        ParamResponse = 12,
    }
}
