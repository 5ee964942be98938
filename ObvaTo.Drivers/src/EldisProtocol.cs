namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол приборов Эльдис (ModBus RTU)
    /// </summary>
    public class EldisProtocol : ModBusRTUProtocol
    {
    }
}
