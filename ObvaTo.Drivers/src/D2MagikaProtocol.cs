namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол приборов Магика (ModBus RTU)
    /// </summary>
    public class D2MagikaProtocol : ModBusRTUProtocol
    {
    }
}
