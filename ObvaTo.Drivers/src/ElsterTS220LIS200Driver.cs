using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер корректора Elster TS220 по протоколу LIS200
    /// </summary>
    public class ElsterTS220LIS200Driver : ElsterLIS200Driver
    {
        public ElsterTS220LIS200Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
