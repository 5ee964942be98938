/*
 * Builds a fixed, per-connection-type profile: each subclass passes its enum value to the base
 * constructor and then sets a usage state, a direction (Bound), a capability set and, for some
 * types, an adapter group. The constructors are internal, so only this assembly can create them. A
 * group link is attached afterwards through the internal Group setter. None of the profiles change
 * after construction, because every setter is private, protected or internal.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Base for all connection profiles. Derived constructors must assign State, Bound and
    /// Capability themselves, because the base constructor sets only Type and
    /// AdapterIdentificatorType.
    /// </summary>
    public abstract class ConnectionTypeInfo
    {
        /// <summary>
        /// No constructor here assigns it, so it stays null until code in this assembly links the
        /// profile to a group.
        /// </summary>
        public ConnectionGroupTypeInfo Group { get; internal set; }
        public ConnectionTypeEnum Type { get; private set; }
        public UsageStateEnum State { get; protected set; }
        /// <summary>
        /// Treated as flags: several profiles combine Out and In with a bitwise OR, so test it with
        /// a flag check rather than with equality.
        /// </summary>
        public ConnectionTypeBoundEnum Bound { get; protected set; }
        /// <summary>
        /// Also a flag set. Which of UseInGroup, UseInSearch and UseInRead are present differs
        /// between subclasses, so check the flag you need instead of comparing the whole value.
        /// </summary>
        public ConnectionTypeCapabilityEnum Capability { get; protected set; }
        /// <summary>
        /// Only the ASSV and ASEV profiles and SPD set this. Every other profile keeps the enum's
        /// default zero value.
        /// </summary>
        public ConnectionAdapterGroupEnum AdapterGroup { get; protected set; }
        public AdapterIdentificatorTypeEnum AdapterIdentificatorType { get; protected set; }

        /// <summary>
        /// Every profile starts with Number as its identificator type, and no subclass shown here
        /// overrides it.
        /// </summary>
        protected ConnectionTypeInfo(ConnectionTypeEnum type)
        {
            this.Type = type;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Number;
        }

        /// <summary>
        /// Prints only the enum name, so two profiles of the same type print the same text.
        /// </summary>
        public override string ToString()
        {
            return this.Type.ToString();
        }
    }

    /// <summary>
    /// The placeholder profile has no direction but still allows use in a group. It has no search
    /// or read capability.
    /// </summary>
    public class ConnectionTypeInfo_None : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_None()
            : base(ConnectionTypeEnum.None)
        {
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.None;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup;
        }
    }

    /// <summary>
    /// This is the common profile also used by RS485, RSEthernet, Modem and Modem_ASEV: Release
    /// state, outbound, and usable in group, search and read.
    /// </summary>
    public class ConnectionTypeInfo_ComPort_RS232 : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ComPort_RS232()
            : base(ConnectionTypeEnum.ComPort_RS232)
        {
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_ComPort_RS485 : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ComPort_RS485()
            : base(ConnectionTypeEnum.ComPort_RS485)
        {
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_ComPort_RSEthernet : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ComPort_RSEthernet()
            : base(ConnectionTypeEnum.ComPort_RSEthernet)
        {
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Same direction and capabilities as the serial ports, but its state is Debug rather than
    /// Release. Radio and Radio_ASEV share this pattern.
    /// </summary>
    public class ConnectionTypeInfo_OptoPort_IEC1107 : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_OptoPort_IEC1107()
            : base(ConnectionTypeEnum.OptoPort_IEC1107)
        {
            this.State = UsageStateEnum.Debug;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Unlike the serial and modem profiles, this one leaves out UseInGroup, so only search and
    /// read are flagged.
    /// </summary>
    public class ConnectionTypeInfo_Ethernet_TFTP : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Ethernet_TFTP()
            : base(ConnectionTypeEnum.Ethernet_TFTP)
        {
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_Modem : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Modem()
            : base(ConnectionTypeEnum.Modem)
        {
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Despite its name, no AdapterGroup is set here. That leaves it at the default, unlike the
    /// ASSV/ASEV profiles, which use AssvAsev.
    /// </summary>
    public class ConnectionTypeInfo_Modem_ASEV : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Modem_ASEV()
            : base(ConnectionTypeEnum.Modem_ASEV)
        {
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_Radio : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Radio()
            : base(ConnectionTypeEnum.Radio)
        {
            this.State = UsageStateEnum.Debug;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_Radio_ASEV : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Radio_ASEV()
            : base(ConnectionTypeEnum.Radio_ASEV)
        {
            this.State = UsageStateEnum.Debug;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Both Bound and Capability are None, so any check for a direction or capability flag fails
    /// for this type.
    /// </summary>
    public class ConnectionTypeInfo_ASDV : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ASDV()
            : base(ConnectionTypeEnum.ASDV)
        {
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.None;
            this.Capability = ConnectionTypeCapabilityEnum.None;
        }
    }

    /// <summary>
    /// This is the first of the profiles tagged with the AssvAsev adapter group. The CSD variant is
    /// outbound only.
    /// </summary>
    public class ConnectionTypeInfo_ASSV_CSD : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ASSV_CSD()
            : base(ConnectionTypeEnum.ASSV_CSD)
        {
            this.AdapterGroup = ConnectionAdapterGroupEnum.AssvAsev;
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_ASSV_GPRS : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ASSV_GPRS()
            : base(ConnectionTypeEnum.ASSV_GPRS)
        {
            this.AdapterGroup = ConnectionAdapterGroupEnum.AssvAsev;
            this.State = UsageStateEnum.Release;
            // Both directions are set here, as they are for GPRS_SIP and ASEV.
            this.Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_ASSV_GPRS_SIP : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ASSV_GPRS_SIP()
            : base(ConnectionTypeEnum.ASSV_GPRS_SIP)
        {
            this.AdapterGroup = ConnectionAdapterGroupEnum.AssvAsev;
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Only the In direction is set, which differs from the other GPRS variants that also carry
    /// Out.
    /// </summary>
    public class ConnectionTypeInfo_ASSV_GPRS_WithoutCall : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ASSV_GPRS_WithoutCall()
            : base(ConnectionTypeEnum.ASSV_GPRS_WithoutCall)
        {
            this.AdapterGroup = ConnectionAdapterGroupEnum.AssvAsev;
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.In;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    public class ConnectionTypeInfo_ASEV : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_ASEV()
            : base(ConnectionTypeEnum.ASEV)
        {
            this.AdapterGroup = ConnectionAdapterGroupEnum.AssvAsev;
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// This is the only profile in the Spd adapter group. It is inbound only and has group and read
    /// capability but not UseInSearch.
    /// </summary>
    public class ConnectionTypeInfo_SPD : ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_SPD()
            : base(ConnectionTypeEnum.SPD)
        {
            this.AdapterGroup = ConnectionAdapterGroupEnum.Spd;
            this.State = UsageStateEnum.Release;
            this.Bound = ConnectionTypeBoundEnum.In;
            this.Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }
}
