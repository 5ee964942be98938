/*
 * Declares the TELEOFIS_WRX connection type, a released type served by the TeleofisWrx adapter
 * group and allowing group, search and read use.
 */
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
  // TELEOFIS_WRX (Опрос шлюзов ТЕЛЕОФИС-ВРХ)
  //---------------------------------------------
  public class ConnectionTypeInfo_TeleofisWRX : ConnectionTypeInfo
  {
    internal ConnectionTypeInfo_TeleofisWRX()
      : base(ConnectionTypeEnum.TELEOFIS_WRX)
    {
      AdapterGroup = ConnectionAdapterGroupEnum.TeleofisWrx;
      State = UsageStateEnum.Release;
      // Bound is a flag set, so OR-ing Out and In marks this type as working in both directions.
      Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
      Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
    }
  }
}
