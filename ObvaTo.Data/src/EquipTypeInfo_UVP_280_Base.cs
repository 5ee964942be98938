/*
 * Base for Modbus device types: grants params and archives capability for all scheme system types,
 * and accepts bus addresses only in 1–247.
 */
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  public abstract class EquipTypeInfo_UVP_280_Base : EquipTypeInfoModbus
  {
    protected EquipTypeInfo_UVP_280_Base(EquipTypeInfoSettings settings)
      : base(settings)
    {
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
      SchemeSystemType = SchemeSystemTypeEnum.All;
    }

    public override bool ValidateBusAddress(int busAddress)
    {
      return 1 <= busAddress && busAddress <= 247;
    }

    public override bool ValidateBusAddress(string busAddress)
    {
      int iBusAddress;
      // Text that does not parse as an integer is rejected before the range check, so "abc" and
      // "0" both give false.
      return int.TryParse(busAddress, out iBusAddress) && ValidateBusAddress(iBusAddress);
    }
  }
}
