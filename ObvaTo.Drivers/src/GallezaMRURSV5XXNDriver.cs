using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU расходомера УРСВ-5xxN
    /// </summary>
    public class GallezaMRURSV5XXNDriver : GallezaModBusRTUDriver
    {
        public GallezaMRURSV5XXNDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
