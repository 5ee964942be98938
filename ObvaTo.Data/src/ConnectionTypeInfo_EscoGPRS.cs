/*
 * Declares the Esco_GPRS connection type: an inbound, released type served by the EscoGPRS adapter
 * group.
 */
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
  public class ConnectionTypeInfo_EscoGPRS : ConnectionTypeInfo
  {
    internal ConnectionTypeInfo_EscoGPRS()
      : base(ConnectionTypeEnum.Esco_GPRS)
    {
      AdapterGroup = ConnectionAdapterGroupEnum.EscoGPRS;
      State = UsageStateEnum.Release;
      Bound = ConnectionTypeBoundEnum.In;
      // The capability flags are OR-ed together, allowing group, search and read use.
      Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
    }
  }
}
