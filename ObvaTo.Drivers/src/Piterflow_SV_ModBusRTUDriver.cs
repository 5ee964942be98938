using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU расходомеров Питерфлоу СВ
    /// </summary>
    public class Piterflow_SV_ModBusRTUDriver : Piterflow_ModBusRTUDriver
    {
        public Piterflow_SV_ModBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
