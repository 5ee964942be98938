/*
 * Describes each supported connection type as a fixed set of traits on a ConnectionTypeInfo
 * subclass: the enum value passed to the base constructor, the adapter group, the usage state, the
 * direction bound, how the adapter is identified and what the type may be used for. Each class can
 * be built only through its internal constructor, so instances can come only from code in this
 * assembly. All of them share the Release state and the same three capability flags. They differ
 * only in group, bound and whether an identificator type is assigned.
 */
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    /// <summary>
    /// GSM type in the Lers_Plus group whose Bound holds only the In flag, while its SMS, SIP and
    /// plain siblings combine Out and In.
    /// </summary>
    public class ConnectionTypeInfo_Lers_GSM_Plus_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Lers_GSM_Plus_WithoutCall() : base(ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Lers_Plus;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            // The three capability flags are OR-ed into one value, so a test for any one of them
            // succeeds on this type; every class in this file assigns the same combination.
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }
    /// <summary>
    /// SMS variant of the Lers_Plus group, identical in group, bound, text identification and
    /// capabilities to the SIP and plain variants; only the enum value given to the base
    /// constructor sets it apart.
    /// </summary>
    public class ConnectionTypeInfo_Lers_GSM_Plus_SMS :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Lers_GSM_Plus_SMS() : base(ConnectionTypeEnum.LERS_GSM_Plus_SMS)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Lers_Plus;
            State = UsageStateEnum.Release;
            // Out combined with In marks this type for both directions, whereas every WithoutCall
            // type in this file carries In alone.
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// SIP variant of the Lers_Plus group, sharing every assigned trait with the SMS and plain
    /// variants.
    /// </summary>
    public class ConnectionTypeInfo_Lers_GSM_Plus_SIP :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Lers_GSM_Plus_SIP() : base(ConnectionTypeEnum.LERS_GSM_Plus_SIP)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Lers_Plus;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Plain Lers_Plus type; since its traits match the SMS and SIP entries, only its enum value
    /// tells it apart from them.
    /// </summary>
    public class ConnectionTypeInfo_Lers_GSM_Plus :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Lers_GSM_Plus() : base(ConnectionTypeEnum.LERS_GSM_Plus)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Lers_Plus;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Lers_Lite counterpart of the Lers_Plus SMS type: same bound, text identification and
    /// capabilities, but assigned to the Lers_Lite adapter group.
    /// </summary>
    public class ConnectionTypeInfo_Lers_GSM_Lite_SMS :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Lers_GSM_Lite_SMS() : base(ConnectionTypeEnum.LERS_GSM_Lite_SMS)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Lers_Lite;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// In-only Lers_Lite type, mirroring the Lers_Plus WithoutCall entry apart from its group.
    /// </summary>
    public class ConnectionTypeInfo_Lers_GSM_Lite_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Lers_GSM_Lite_WithoutCall() : base(ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Lers_Lite;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// SIP variant in the Lers_Lite group, open in both directions and identified by text.
    /// </summary>
    public class ConnectionTypeInfo_Lers_GSM_Lite_SIP :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Lers_GSM_Lite_SIP() : base(ConnectionTypeEnum.LERS_GSM_Lite_SIP)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Lers_Lite;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Plain Lers_Lite type, with the same traits as the Lers_Lite SMS and SIP entries.
    /// </summary>
    public class ConnectionTypeInfo_Lers_GSM_Lite :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Lers_GSM_Lite() : base(ConnectionTypeEnum.LERS_GSM_Lite)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Lers_Lite;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Ebyte type with an In-only bound; it never assigns AdapterIdentificatorType, so that
    /// property keeps whatever value ConnectionTypeInfo gives it.
    /// </summary>
    public class ConnectionTypeInfo_Ebyte_GPRS_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Ebyte_GPRS_WithoutCall() : base(ConnectionTypeEnum.Ebyte_GPRS_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Ebyte;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// PulsarGPRS type, In-only like the Ebyte entry but, unlike it, marked with a text
    /// identificator.
    /// </summary>
    public class ConnectionTypeInfo_PulsarGPRS :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_PulsarGPRS() : base(ConnectionTypeEnum.PulsarGPRS)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.PulsarGPRS;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// BitCordSprutNet type limited to In, leaving AdapterIdentificatorType at the value set by the
    /// base class.
    /// </summary>
    public class ConnectionTypeInfo_BitCordSprutNet_GPRS_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_BitCordSprutNet_GPRS_WithoutCall() : base(ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.BitCordSprutNet;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// The class name differs from both its enum value Usr_Gprs232_730 and its group UsrGprs730; a
    /// search by any one of these names will not find the other two. It is In-only with text
    /// identification.
    /// </summary>
    public class ConnectionTypeInfo_GPRS232_730 :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_GPRS232_730() : base(ConnectionTypeEnum.Usr_Gprs232_730)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.UsrGprs730;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// SIP type of the Bars02MultiportGPRS group, open in both directions and identified by text.
    /// </summary>
    public class ConnectionTypeInfo_Bars02MultiportGPRS_SIP :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Bars02MultiportGPRS_SIP() : base(ConnectionTypeEnum.Bars02Multiport_GPRS_SIP)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Bars02MultiportGPRS;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;

        }
    }

    /// <summary>
    /// Plain Bars02MultiportGPRS type, matching the SIP entry of the same group in every assigned
    /// trait.
    /// </summary>
    public class ConnectionTypeInfo_Bars02MultiportGPRS :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Bars02MultiportGPRS() : base(ConnectionTypeEnum.Bars02Multiport_GPRS)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Bars02MultiportGPRS;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Eldis210x type in the EldisGPRS group, In-only and with no identificator type assigned.
    /// </summary>
    public class ConnectionTypeInfo_Eldis210x_GPRS :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Eldis210x_GPRS() : base(ConnectionTypeEnum.Eldis210x_GPRS)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.EldisGPRS;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;

        }
    }

    /// <summary>
    /// In-only member of the Bars02MultiportGPRS group; it keeps text identification, unlike most
    /// other In-only types here.
    /// </summary>
    public class ConnectionTypeInfo_Bars02MultiportGPRS_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Bars02MultiportGPRS_WithoutCall() : base(ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Bars02MultiportGPRS;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            AdapterIdentificatorType = AdapterIdentificatorTypeEnum.Text;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Maps to the GPRS_WithoutIdentifications_WithoutCall enum value in the Gprs group, the same
    /// group GPRSSysInfo uses for its adapter key. No identificator type is assigned.
    /// </summary>
    public class ConnectionTypeInfo_GPRS_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_GPRS_WithoutCall() : base(ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Gprs;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// In-only iRZ type; none of the three iRZ entries assigns AdapterIdentificatorType.
    /// </summary>
    public class ConnectionTypeInfo_iRZ_ATM_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_iRZ_ATM_WithoutCall() : base(ConnectionTypeEnum.IRZ_ATM_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.iRZ;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// SIP variant of the iRZ group, bound to both directions.
    /// </summary>
    public class ConnectionTypeInfo_iRZ_ATM_SIP :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_iRZ_ATM_SIP() : base(ConnectionTypeEnum.IRZ_ATM_SIP)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.iRZ;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Plain iRZ type with the same traits as the iRZ SIP entry.
    /// </summary>
    public class ConnectionTypeInfo_iRZ_ATM :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_iRZ_ATM() : base(ConnectionTypeEnum.IRZ_ATM)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.iRZ;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// Robustel type limited to the In bound, with the base class value for the identificator type.
    /// </summary>
    public class ConnectionTypeInfo_Robustel_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Robustel_WithoutCall() : base(ConnectionTypeEnum.Robustel_GPRS_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Robustel;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }
    /// <summary>
    /// Robustel SIP type, open to Out and In.
    /// </summary>
    public class ConnectionTypeInfo_Robustel_SIP :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Robustel_SIP() : base(ConnectionTypeEnum.Robustel_GPRS_SIP)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Robustel;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }
    /// <summary>
    /// Plain Robustel type; it differs from the SIP entry only in its enum value.
    /// </summary>
    public class ConnectionTypeInfo_Robustel :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_Robustel() : base(ConnectionTypeEnum.Robustel_GPRS)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.Robustel;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// In-only type of the TeleofisWrx group, with no identificator type assigned.
    /// </summary>
    public class ConnectionTypeInfo_TeleofisWRX_WithoutCall :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_TeleofisWRX_WithoutCall() : base(ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.TeleofisWrx;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

    /// <summary>
    /// TeleofisWrx SIP type, the last entry here, bound to both directions like the other SIP
    /// types.
    /// </summary>
    public class ConnectionTypeInfo_TeleofisWRX_SIP :ConnectionTypeInfo
    {
        internal ConnectionTypeInfo_TeleofisWRX_SIP() : base(ConnectionTypeEnum.TELEOFIS_WRX_SIP)
        {
            AdapterGroup = ConnectionAdapterGroupEnum.TeleofisWrx;
            State = UsageStateEnum.Release;
            Bound = ConnectionTypeBoundEnum.Out | ConnectionTypeBoundEnum.In;
            Capability = ConnectionTypeCapabilityEnum.UseInGroup | ConnectionTypeCapabilityEnum.UseInSearch | ConnectionTypeCapabilityEnum.UseInRead;
        }
    }

}
