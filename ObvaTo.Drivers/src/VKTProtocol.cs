namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол ВКТ-2М: кадры ModBus ASCII
    /// </summary>
    public class VKTProtocol : ModBusAsciiProtocol
    {
    }
}
