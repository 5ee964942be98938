using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU приборов Эльдис
    /// </summary>
    public class Eldis_ModbusDriver : GallezaModBusRTUDriver
    {
        public Eldis_ModbusDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
