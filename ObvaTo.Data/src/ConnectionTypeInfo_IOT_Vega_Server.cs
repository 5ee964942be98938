/*
 * Declares the IOT_Vega_Server connection type: an outbound type in Debug state that assigns no
 * adapter group.
 */
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
  public class ConnectionTypeInfo_IOT_Vega_Server : ConnectionTypeInfo
  {
    internal ConnectionTypeInfo_IOT_Vega_Server()
      : base(ConnectionTypeEnum.IOT_Vega_Server)
    {
      State = UsageStateEnum.Debug;
      Bound = ConnectionTypeBoundEnum.Out;
      // Search use is not among its flags.
      Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInRead;
    }
  }
}
