using System;

namespace ObvaTo.DataReader
{
  /// <summary>
  /// Сборка мусора из фонового цикла (синхронизация событий данных в FormMain).
  /// </summary>
  internal class GCHelper
  {
    public void Collect()
    {
      GC.Collect();
    }
  }
}
