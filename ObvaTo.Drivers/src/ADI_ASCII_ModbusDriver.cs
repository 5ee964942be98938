using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus ASCII расходомеров ИРВИС-РК
    /// </summary>
    public class ADI_ASCII_ModbusDriver : GallezaModBusASCIIDriver
    {
        public ADI_ASCII_ModbusDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
