using Microsoft.Extensions.Logging;
using Opc.Ua;
using Opc.Ua.Server;
using System.Collections.Concurrent;
using System.Threading;
using ObvaTo.Data;

namespace ObvaTo.Services.OpcService
{
  /// <summary>
  /// Задача обработки
  /// </summary>
  internal class OpcServiceTask
  {
    internal OpcServiceSettings Settings { get; private set; }

    internal OpcServiceTask()
    {
      Settings = new OpcServiceSettings();
    }

    /// <summary>
    /// Остановка обработки
    /// </summary>
    public void Stop()
    {
    }

    /// <summary>
    /// Обработка, вызывается в отдельном потоке.
    /// </summary>
    internal void Process(VspThreadWorkEventArgs args)
    {
      // Sleeps one second per cycle and wakes early on cancellation; nothing is processed.
      if (args.Cancel == false)
        VspThread.Sleep(1000, args.CancellationToken);
    }
  }
}
