using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер счётчиков СЭТ по кадрам ModBus RTU (адрес, функция, данные, CRC16)
    /// </summary>
    public class SET_ModbusRTUDriver : GallezaModBusRTUDriver
    {
        public SET_ModbusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
