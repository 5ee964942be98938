using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU приборов Прамер
    /// </summary>
    public class PRAMER_ModbusDriver : GallezaModBusRTUDriver
    {
        public PRAMER_ModbusDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
