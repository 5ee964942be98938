/*
 * Km9 equipment driver that reuses KM5Driver and its Km5 protocol unchanged.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Km9Driver : KM5Driver
    {
        public Km9Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.Km5)
        {
        }
    }
}
