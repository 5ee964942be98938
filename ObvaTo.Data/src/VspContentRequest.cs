namespace ObvaTo.Data
{
  /// <summary>
  /// Базовый класс для определения классов запросов, не является самостоятельным запросом
  /// </summary>
  [VspContentIdent(VspContent.Request)]
  public abstract class VspContentRequest : VspContent
  {
  }
}
