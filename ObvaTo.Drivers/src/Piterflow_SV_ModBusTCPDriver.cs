using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus TCP расходомеров Питерфлоу СВ
    /// </summary>
    public class Piterflow_SV_ModBusTCPDriver : Piterflow_ModBusTCPDriver
    {
        public Piterflow_SV_ModBusTCPDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
