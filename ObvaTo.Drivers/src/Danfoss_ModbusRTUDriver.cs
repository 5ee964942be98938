using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU датчиков давления Danfoss
    /// </summary>
    public class Danfoss_ModbusRTUDriver : GallezaModBusRTUDriver
    {
        public Danfoss_ModbusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
