/*
 * Adds no behaviour: passes equipment type and protocol to RusFlow_ModbusRTUDriver and reuses its
 * handling.
 */
using ObvaTo;
using ObvaTo.Data;
using static ObvaTo.StringHelper;
using static ObvaTo.VspCommonHelper;

namespace ObvaTo.Drivers
{
    public  class STREAMLUX_ModbusRTUDriver : RusFlow_ModbusRTUDriver
    {
        public STREAMLUX_ModbusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
    }
}
