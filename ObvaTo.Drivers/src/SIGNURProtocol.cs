namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол приборов СИГНУР: ModBus RTU
    /// </summary>
    public class SIGNURProtocol : ModBusRTUProtocol
    {
    }
}
