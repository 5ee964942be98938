using System;

namespace ObvaTo.Services.OpcService
{
  internal class OpcServiceSettings
  {
    /// <summary>
    /// Количество одновременных клиентов OPC-сервера
    /// </summary>
    internal int MaxClientContents { get; set; }

    /// <summary>
    /// Максимальное количество задач на оброботку запроса на считывание каналов EQUIP (Ошибка 0x80DB0000)
    /// </summary>
    internal int MaxPollDataEquipTasks { get; set; }

    /// <summary>
    /// Таймайт восстановления задачи опроса после ошибки 0x80DB0000 (Сервер занят)
    /// </summary>
    internal TimeSpan TimeoutServerBuzy { get; set; }


    /// <summary>
    /// Defaults are 1000 clients, 200 equipment poll tasks and 10 minutes before a busy-server poll
    /// is retried.
    /// </summary>
    internal OpcServiceSettings()
    {
      MaxClientContents = 1000;
      MaxPollDataEquipTasks = 200;
      TimeoutServerBuzy = new TimeSpan(0, 10, 0);
    }
  }
}
