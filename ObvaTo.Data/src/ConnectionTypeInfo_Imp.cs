/*
 * Declares one ConnectionTypeInfo subclass per connection kind, each a fixed descriptor. Each
 * constructor hands its ConnectionTypeEnum value to the base class and then sets adapter group,
 * usage state, direction flags and capability flags. No subclass holds further state or behaviour,
 * so the constructor is the whole definition. The constructors are internal, so only code inside
 * this assembly can create these descriptors.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// USB is the one descriptor here that sets no AdapterGroup, so that property keeps whatever
    /// the base class gives it. Its Bound is Out only, and it lacks UseInGroup.
    /// </summary>
    public class ConnectionTypeInfo_Usb : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Usb()
            : base(ConnectionTypeEnum.Usb)
        {
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out;
            Capability = ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// The two Eldis GPRS descriptors are both In-only with the same capabilities and differ only
    /// in adapter group: Eldis1203GPRS here, EldisGPRS for the 310x variant.
    /// </summary>
    public class ConnectionTypeInfo_Eldis1203_GPRS : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Eldis1203_GPRS()
            : base(ConnectionTypeEnum.Eldis1203_GPRS)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Eldis1203GPRS;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_Eldis310x_GPRS : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Eldis310x_GPRS()
            : base(ConnectionTypeEnum.Eldis310x_GPRS)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.EldisGPRS;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Plain GPRS and the SIP variant below share the Gprs adapter group and identical flags,
    /// differing only in the enum value passed to the base constructor.
    /// </summary>
    public class ConnectionTypeInfo_GPRS : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_GPRS()
            : base(ConnectionTypeEnum.GPRS_WithoutIdentifications)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Gprs;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_GPRS_SIP : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_GPRS_SIP()
            : base(ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Gprs;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_Karat902 : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Karat902()
            : base(ConnectionTypeEnum.Karat902)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Karat902;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_Karat902_SIP : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Karat902_SIP()
            : base(ConnectionTypeEnum.Karat902_SIP)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Karat902;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Karat902 and Karat902_SIP allow Out | In, but the WithoutCall variant keeps only In while
    /// sharing the same adapter group and capabilities.
    /// </summary>
    public class ConnectionTypeInfo_Karat902_WithoutCall : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Karat902_WithoutCall()
            : base(ConnectionTypeEnum.Karat902_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Karat902;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// LoRa is the only descriptor marked Debug rather than Release, with Bound None and UseInGroup
    /// as its sole capability. It is also the only one that sets AdapterIdentificatorType, here
    /// Hex.
    /// </summary>
    public class ConnectionTypeInfo_LoRa : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_LoRa()
            : base(ConnectionTypeEnum.LoRa)
        {
            State = UsageStateEnum.Debug;
            Bound = ConnectionTypeBoundEnum.None;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup;
            AdapterGroup = ConnectionAdapterGroupEnum.LoRa;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Hex;
        }
    }
}
