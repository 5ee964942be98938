using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU теплосчётчика-регистратора ТСРК
    /// </summary>
    public class GallezaTSRKDriver : GallezaModBusRTUDriver
    {
        public GallezaTSRKDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
