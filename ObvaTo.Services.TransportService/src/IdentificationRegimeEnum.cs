namespace ObvaTo.Services
{
  /// <summary>
  /// Values are fixed numbers, so a stored or sent value keeps its meaning if members are
  /// reordered.
  /// </summary>
  public enum IdentificationRegimeEnum
  {
    /// <summary>
    /// No active identification. The service waits for incoming connections
    /// and try to identification them.
    /// In this case the service works as server.
    /// </summary>
    ASSV = 0,

    /// <summary>
    /// Client identification mode by client LOGIN and PASSWORD
    /// </summary>
    TELEOFIS = 1,

    /// <summary>
    /// Mode named after the LoRa server it works with; this code does not show how it behaves.
    /// </summary>
    LORA_VEGA_SERVER = 2
  }
}
