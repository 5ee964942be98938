namespace ObvaTo.Services.TransportService
{
  /// <summary>
  ///   Состояния проксирующего запроса.
  /// </summary>
  public enum StateProxyRequestEnum
  {
    /// <summary>
    /// Stages of a proxied request.
    /// </summary>
    Identification,
    ReadJournal,
    FreeRequest
  }
}
