using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU приборов Магика
    /// </summary>
    public class Magika_ModbusDriver : GallezaModBusRTUDriver
    {
        public Magika_ModbusDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
