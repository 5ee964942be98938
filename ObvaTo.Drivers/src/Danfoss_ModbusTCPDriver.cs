using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus TCP датчиков давления Danfoss
    /// </summary>
    public class Danfoss_ModbusTCPDriver : GallezaModBusTCPDriver
    {
        public Danfoss_ModbusTCPDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
