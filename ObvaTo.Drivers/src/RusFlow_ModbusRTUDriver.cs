using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU расходомеров РусФлоу
    /// </summary>
    public class RusFlow_ModbusRTUDriver : GallezaModBusRTUDriver
    {
        public RusFlow_ModbusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
