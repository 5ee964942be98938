/*
 * Registers the BitCordSprutNet modem connection type as an outbound, released type in the
 * BitCordSprutNet adapter group.
 */
namespace ObvaTo.Data
{
    public class ConnectionTypeInfo_BitCordSprutNet_Modem : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_BitCordSprutNet_Modem()
            : base(ConnectionTypeEnum.BitCordSprutNet_Modem)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.BitCordSprutNet;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out;
            // Allows this type in connection groups, searches and reads.
            Capability = ConnectionTypeCapabilityEnum.UseInGroup |
                                ConnectionTypeCapabilityEnum.UseInSearch |
                                ConnectionTypeCapabilityEnum.UseInRead;
        }
    }
}
