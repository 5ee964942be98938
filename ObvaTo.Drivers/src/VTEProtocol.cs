namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол приборов ВТЭ: ModBus RTU
    /// </summary>
    public class VTEProtocol : ModBusRTUProtocol
    {
    }
}
