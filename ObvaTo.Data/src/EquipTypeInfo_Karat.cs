/*
 * Describes the Karat heat meter as a Modbus device type. The Modbus base takes its codes and
 * search group; this constructor adds capability, debug state and a name.
 */
namespace ObvaTo.Data
{
    using System.Runtime.CompilerServices;

    public sealed class EquipTypeInfo_Karat : EquipTypeInfoModbus
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EquipTypeInfo_Karat() : base(EquipTypeCodeEnum.Karat, ReprealCodeEnum.Karat, EquipSearchGroupEnum.Modbus)
        {
            base.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            base.State = UsageStateEnum.Debug;
            base.Name = StringTable.Get(0x8a36);
            base.Purpose = EquipTypePurposeEnum.HeatMeter;
        }
    }
}
