/*
 * Holds the settings of one group connection: serial port, modem, network, adapter, SIP, LoRa and
 * USB device values. It moves them between three forms: a database record read by FromDb, an XML
 * element written by ToXml and read back by FromXml, and an in-memory copy made by Clone. The Type
 * and Properties setters both recompute the cached always-online flag, so the flag follows the
 * final values of both once both have been assigned. Equals treats two definitions as the same
 * when their Id matches, while EqualsByParams compares only the fields that matter for the shared
 * connection type. In the XML, attribute names match property names, null optional values are left
 * out, and missing attributes leave defaults on reading.
 */
using System;
using ObvaTo.Data.SpDef;
using System.Xml.Linq;

namespace ObvaTo.Data.Transport
{
    /// <summary>
    /// Mutable settings holder. Equality comes in two forms: Equals for identity by Id, and
    /// EqualsByParams for "same physical link" by type-specific fields.
    /// </summary>
    public class GroupConnectionDef : IEquatable<GroupConnectionDef>, ICloneable
    {
        /// <summary>
        /// Public field rather than property. It is the only value Equals looks at, and FromXml,
        /// ToXml and FromDb always carry it.
        /// </summary>
        public int Id;
        /// <summary>
        /// Backing field for Type. Assigning it directly, as MemberwiseClone does, does not refresh
        /// IsAlwaysOnlineConnectionType; only the property setter does.
        /// </summary>
        ConnectionTypeEnum type;
        /// <summary>
        /// Backing field for Properties, with the same rule as type: only the Properties setter
        /// keeps the always-online flag in step.
        /// </summary>
        DbGroupConnectionPropertyEnum properties;


        public ConnectionTypeEnum Type
        {
            get => type;
            // The new value is stored before the helper is called, because the helper receives
            // this object and so reads the updated Type together with the current Properties.
            set
            {
                type = value;
                // Recomputed on every assignment, even when the value is unchanged. Whichever of
                // Type or Properties is set last decides the flag, using the other's value at that
                // moment.
                IsAlwaysOnlineConnectionType = ConnectionTypeHelper.IsAlwaysOnlineConnection(this);
            }
        }
        public DbGroupConnectionPropertyEnum Properties
        {
            get => properties;
            // Same pattern as the Type setter: the field is stored first, so the helper sees the
            // new Properties alongside the current Type.
            set
            {
                properties = value;
                // Properties takes part in the flag, so changing only the properties of an
                // existing connection can switch it between always-online and not.
                IsAlwaysOnlineConnectionType = ConnectionTypeHelper.IsAlwaysOnlineConnection(this);
            }
        }
        /// <summary>
        /// Derived cache with a private setter; it changes only through the Type and Properties
        /// setters. A fresh object keeps false until one of those setters runs, and ToXml does not
        /// write it, so readers rebuild it from Type and Properties.
        /// </summary>
        public bool IsAlwaysOnlineConnectionType { get; private set; }

        /// <summary>
        /// Plain integer id of the owning system node. FromDb takes it from the record's
        /// SystemNodeId object.
        /// </summary>
        public int SystemNodeId { get; set; }
        public bool IsAlone { get; set; }
        public string Name { get; set; }
        public string NetworkAddress { get; set; }
        /// <summary>
        /// Null means no port is set. ToXml then omits the attribute, and FromXml leaves it null
        /// again.
        /// </summary>
        public int? NetworkPort { get; set; }
        public int? NetworkProtocol { get; set; }
        public string AdapterId { get; set; }
        public string AdapterPassword { get; set; }
        public string PhoneNumber { get; set; }
        public string PhoneIMEI { get; set; }
        public string PhoneNumber2 { get; set; }
        public string PhoneIMEI2 { get; set; }
        /// <summary>
        /// Nullable ids of related modem pool and modem. FromDb fills them only when the record's
        /// reference objects are present.
        /// </summary>
        public int? ModemPoolId { get; set; }
        public int? ModemId { get; set; }
        /// <summary>
        /// Non-nullable bus address values. ToXml always writes them, so a 0 here still appears in
        /// the XML as "0".
        /// </summary>
        public int BusAddressGatewayEquip { get; set; }
        public int BusAddressMax { get; set; }
        public string ComPortName { get; set; }
        public int? ComSpeed { get; set; }
        public bool? RtsEnable { get; set; }
        public int? InternalComPort { get; set; }
        public int? InternalComSpeed { get; set; }
        public int? InternalParity { get; set; }
        public int? InternalStopBits { get; set; }
        public bool? InternalRtsEnable { get; set; }
        /// <summary>
        /// RxDelay is compared in EqualsByParams only for the Radio and Radio_ASEV types; TimeOut
        /// is never compared there.
        /// </summary>
        public int RxDelay { get; set; }
        public int TimeOut { get; set; }
        public int? SipAccountId { get; set; }
        public int? LoRaServerId { get; set; }
        /// <summary>
        /// Optional USB device description. It is serialized as a JSON string inside one XML
        /// attribute, not as child elements.
        /// </summary>
        public VspUsbDeviceInfo VspUsbDevice { get; set; }
        /// <summary>
        /// Private setter: in this class only FromXml and FromDb assign it. An object built with
        /// the constructor keeps 0, and ToXml always writes whatever value it holds.
        /// </summary>
        public int RowVersion { get; private set; }
        //************************************************************************
        public GroupConnectionDef()
        {
        }

        //************************************************************************
        public object Clone()
        {
            // MemberwiseClone is a shallow field-by-field copy and runs no setters. The private
            // type and properties fields, the cached always-online flag and RowVersion all carry
            // over exactly as they were, with no recomputation.
            GroupConnectionDef gcd = (GroupConnectionDef)this.MemberwiseClone();
            // Clone does not build a new VspUsbDevice here; the copy is given the original's
            // VspUsbDevice value.
            gcd.VspUsbDevice = VspUsbDevice;
            return gcd;
        }
        //************************************************************************
        public bool Equals(GroupConnectionDef other)
        {
            // Identity by Id only: two definitions with the same Id but different ports, phones or
            // types still count as equal. Use EqualsByParams to compare the actual link settings.
            return this.Id == other.Id;
        }
        //************************************************************************
        public bool EqualsByParams(GroupConnectionDef other)
        {
            // Different types never match, even if every other field is the same. For example,
            // ComPort_RS232 and ComPort_RS485 with the same port and speed return false here.
            if (Type != other.Type)
                return false;
            // Each case compares only the fields that identify the link for that type; every other
            // field is ignored. Strings use ordinal, case-sensitive equality, so "COM3" differs
            // from "com3", and null differs from "". Nullable ints match when both are null, but
            // null differs from 0.
            switch (Type)
            {
                // Serial bus types match on port name and speed. Two RS485 definitions on "COM3"
                // at 9600 with different Name, Id or BusAddressMax give true.
                case ConnectionTypeEnum.ComPort_RS232:
                case ConnectionTypeEnum.ComPort_RS485:
                    {
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        break;
                    }
                // Only the USB device description is compared here; port name and speed play no
                // part.
                case ConnectionTypeEnum.Usb:
                    {
                        // This two-argument Equals is object.Equals: it returns true when both
                        // values are null or are the same reference, and otherwise calls
                        // VspUsbDevice's own Equals.
                        if (!Equals(VspUsbDevice, other.VspUsbDevice))
                            return false;
                        break;
                    }
                // The optical port matches on port name alone, so a speed difference does not make
                // two definitions differ.
                case ConnectionTypeEnum.OptoPort_IEC1107:
                    {
                        if (ComPortName != other.ComPortName)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.ComPort_RSEthernet:
                    {
                        if (NetworkAddress != other.NetworkAddress)
                            return false;
                        if (NetworkPort != other.NetworkPort)
                            return false;
                        break;
                    }
                // Compares the same two network fields as the ComPort_RSEthernet case.
                case ConnectionTypeEnum.Ethernet_TFTP:
                    {
                        if (NetworkAddress != other.NetworkAddress)
                            return false;
                        if (NetworkPort != other.NetworkPort)
                            return false;
                        break;
                    }
                // Dial-up modem types need the local port and speed, the dialed number, and the
                // modem pool and modem ids to all agree. PhoneNumber2 is not compared.
                case ConnectionTypeEnum.Modem:
                case ConnectionTypeEnum.Modem_ASEV:
                    {
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                // Radio differs from Modem here: RxDelay takes the place of the modem pool and
                // modem ids.
                case ConnectionTypeEnum.Radio:
                case ConnectionTypeEnum.Radio_ASEV:
                    {
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        // RxDelay is an int, so 0 and 0 match. This is the only case that looks at
                        // it.
                        if (RxDelay != other.RxDelay)
                            return false;
                        break;
                    }
                // ASSV CSD and GPRS compare adapter credentials (id and password), both phone
                // numbers, and the modem path (port, speed, pool, modem).
                case ConnectionTypeEnum.ASSV_CSD:
                case ConnectionTypeEnum.ASSV_GPRS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (AdapterPassword != other.AdapterPassword)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                // The SIP variant swaps the local modem path for SipAccountId but keeps the
                // password check that the ASSV types have.
                case ConnectionTypeEnum.ASSV_GPRS_SIP:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (AdapterPassword != other.AdapterPassword)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                // Unlike most *_WithoutCall cases, which compare AdapterId alone, this one also
                // compares the password and both phone numbers.
                case ConnectionTypeEnum.ASSV_GPRS_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (AdapterPassword != other.AdapterPassword)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        break;
                    }
                // Single-key match: only AdapterId must agree.
                case ConnectionTypeEnum.SPD:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                // The password-less pattern used by most vendor GPRS types: adapter id, both
                // phones and the full modem path. AdapterPassword is not checked.
                case ConnectionTypeEnum.TELEOFIS_WRX:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.IRZ_ATM:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                // The SIP pattern for vendor types: adapter id, both phones and SipAccountId, with
                // no port or modem fields.
                case ConnectionTypeEnum.TELEOFIS_WRX_SIP:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.IRZ_ATM_SIP:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.IRZ_ATM_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Esco_GPRS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Eldis210x_GPRS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                // ASEV is the only case that combines adapter credentials with a network address
                // and port.
                case ConnectionTypeEnum.ASEV:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (AdapterPassword != other.AdapterPassword)
                            return false;
                        if (NetworkAddress != other.NetworkAddress)
                            return false;
                        if (NetworkPort != other.NetworkPort)
                            return false;
                        break;
                    }
                // Compared like the serial bus types, by port name and speed.
                case ConnectionTypeEnum.ASDV:
                    {
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        break;
                    }
                // Matches only on the LoRa server id; two definitions with null LoRaServerId count
                // as equal.
                case ConnectionTypeEnum.IOT_Vega_Server:
                    {
                        if (LoRaServerId != other.LoRaServerId)
                            return false;
                        break;
                    }
                // A LoRa connection matches on AdapterId, not on LoRaServerId.
                case ConnectionTypeEnum.LoRa:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Bars02Multiport_GPRS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Bars02Multiport_GPRS_SIP:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Usr_Gprs232_730:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                // Both BitCord SprutNet types share one case and match on AdapterId alone, even
                // though one of them is a modem type.
                case ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall:
                case ConnectionTypeEnum.BitCordSprutNet_Modem:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.PulsarGPRS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Robustel_GPRS_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Robustel_GPRS_SIP:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Robustel_GPRS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Ebyte_GPRS_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                // The plain and SMS variants of LERS GSM Lite share a case and use the full
                // adapter, phone and modem-path comparison.
                case ConnectionTypeEnum.LERS_GSM_Lite:
                case ConnectionTypeEnum.LERS_GSM_Lite_SMS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.LERS_GSM_Lite_SIP:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.LERS_GSM_Plus:
                case ConnectionTypeEnum.LERS_GSM_Plus_SMS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.LERS_GSM_Plus_SIP:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Karat902_WithoutCall:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Karat902_SIP:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Karat902:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                // Types without identification use NetworkPort where the other GPRS types use
                // AdapterId. Here the port is the only field compared.
                case ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall:
                    {
                        if (NetworkPort != other.NetworkPort)
                            return false;
                        break;
                    }
                // NetworkPort replaces AdapterId in the usual SIP field set.
                case ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP:
                    {
                        if (NetworkPort != other.NetworkPort)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (SipAccountId != other.SipAccountId)
                            return false;
                        break;
                    }
                // NetworkPort replaces AdapterId in the usual full modem-path field set.
                case ConnectionTypeEnum.GPRS_WithoutIdentifications:
                    {
                        if (NetworkPort != other.NetworkPort)
                            return false;
                        if (PhoneNumber != other.PhoneNumber)
                            return false;
                        if (PhoneNumber2 != other.PhoneNumber2)
                            return false;
                        if (ComPortName != other.ComPortName)
                            return false;
                        if (ComSpeed != other.ComSpeed)
                            return false;
                        if (ModemPoolId != other.ModemPoolId)
                            return false;
                        if (ModemId != other.ModemId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Eldis1203_GPRS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                case ConnectionTypeEnum.Eldis310x_GPRS:
                    {
                        if (AdapterId != other.AdapterId)
                            return false;
                        break;
                    }
                // Any type not listed above returns false, even when both objects are identical.
                // Adding a new ConnectionTypeEnum value therefore needs a case here, or such
                // connections never compare equal.
                default:
                    {
                        return false;
                    }
            }
            // Reached only through a break, after every field compared for the type has matched.
            return true;
        }
        //************************************************************************
        public XElement ToXml()
        {
            XElement xGroupConnection = null;
            xGroupConnection = new XElement("GroupConnection");
            // Id, SystemNodeId, IsAlone, both bus addresses, Properties, RxDelay, TimeOut, Type
            // and RowVersion are always written. Every other attribute appears only when its value
            // is non-null.
            xGroupConnection.Add(new XAttribute("Id", Id.ToString()));
            xGroupConnection.Add(new XAttribute("SystemNodeId", SystemNodeId.ToString()));
            xGroupConnection.Add(new XAttribute("IsAlone", IsAlone.ToString()));
            // An unset port leaves no attribute, so FromXml restores null rather than 0.
            if (NetworkPort.HasValue)
                xGroupConnection.Add(new XAttribute("NetworkPort", NetworkPort.Value.ToString()));
            xGroupConnection.Add(new XAttribute("BusAddressGatewayEquip", BusAddressGatewayEquip.ToString()));
            xGroupConnection.Add(new XAttribute("BusAddressMax", BusAddressMax.ToString()));
            // A null port name is left out, but an empty string is written as an empty attribute
            // and reads back as "".
            if (ComPortName != null)
                xGroupConnection.Add(new XAttribute("ComPortName", ComPortName));
            if (ComSpeed != null)
                xGroupConnection.Add(new XAttribute("ComSpeed", ComSpeed.Value.ToString()));
            if (RtsEnable != null)
                xGroupConnection.Add(new XAttribute("RtsEnable", RtsEnable.Value.ToString()));
            if (InternalComPort != null)
                xGroupConnection.Add(new XAttribute("InternalComPort", InternalComPort.Value.ToString()));
            if (InternalComSpeed != null)
                xGroupConnection.Add(new XAttribute("InternalComSpeed", InternalComSpeed.Value.ToString()));
            if (InternalParity != null)
                xGroupConnection.Add(new XAttribute("InternalParity", InternalParity.Value.ToString()));
            if (InternalStopBits != null)
                xGroupConnection.Add(new XAttribute("InternalStopBits", InternalStopBits.Value.ToString()));
            if (InternalRtsEnable != null)
                xGroupConnection.Add(new XAttribute("InternalRtsEnable", InternalRtsEnable.Value.ToString()));
            // Properties is written as its integer value, so any combination of bits round-trips
            // without depending on enum member names. For example, a value of 5 is written as "5".
            xGroupConnection.Add(new XAttribute("Properties", ((int)Properties).ToString()));
            xGroupConnection.Add(new XAttribute("RxDelay", RxDelay.ToString()));
            xGroupConnection.Add(new XAttribute("TimeOut", TimeOut.ToString()));
            // Type is written as the enum member name, which FromXml parses back by name. Renaming
            // an enum member breaks reading XML written before the rename.
            xGroupConnection.Add(new XAttribute("Type", Type.ToString()));
            if (SipAccountId != null)
                xGroupConnection.Add(new XAttribute("SipAccountId", SipAccountId.Value.ToString()));
            if (LoRaServerId != null)
                xGroupConnection.Add(new XAttribute("LoRaServerId", LoRaServerId.Value.ToString()));
            // RowVersion is written even when it is 0, as it is for an object built with the
            // constructor and never loaded.
            xGroupConnection.Add(new XAttribute("RowVersion", RowVersion.ToString()));
            if (Name != null)
                xGroupConnection.Add(new XAttribute("Name", Name));
            if (NetworkAddress != null)
                xGroupConnection.Add(new XAttribute("NetworkAddress", NetworkAddress));
            if (NetworkProtocol != null)
                xGroupConnection.Add(new XAttribute("NetworkProtocol", NetworkProtocol.Value.ToString()));
            if (AdapterId != null)
                xGroupConnection.Add(new XAttribute("AdapterId", AdapterId));
            // Written as given, like the other string fields, so the password appears in the
            // element text.
            if (AdapterPassword != null)
                xGroupConnection.Add(new XAttribute("AdapterPassword", AdapterPassword));
            if (PhoneNumber != null)
                xGroupConnection.Add(new XAttribute("PhoneNumber", PhoneNumber));
            if (PhoneIMEI != null)
                xGroupConnection.Add(new XAttribute("PhoneIMEI", PhoneIMEI));
            if (PhoneNumber2 != null)
                xGroupConnection.Add(new XAttribute("PhoneNumber2", PhoneNumber2));
            if (PhoneIMEI2 != null)
                xGroupConnection.Add(new XAttribute("PhoneIMEI2", PhoneIMEI2));
            if (ModemPoolId != null)
                xGroupConnection.Add(new XAttribute("ModemPoolId", ModemPoolId.Value.ToString()));
            if (ModemId != null)
                xGroupConnection.Add(new XAttribute("ModemId", ModemId.Value.ToString()));
            // The device is stored as a JSON string inside the attribute value; the XML writer
            // escapes the quotes and brackets.
            if (VspUsbDevice != null)
                xGroupConnection.Add(new XAttribute("VspUsbDevice", VspUsbDevice.ToJson()));
            return xGroupConnection;
        }
        //************************************************************************
        public static GroupConnectionDef FromXml(XElement xObject)
        {
            // The comparison uses XName, so the namespace counts: an element with local name
            // GroupConnection in any namespace still throws. The exception message is the local
            // name that was found.
            if (xObject.Name != "GroupConnection")
                throw new ArgumentException(xObject.Name.LocalName);
            // Starts from defaults: ints are 0, nullables and strings are null, and the
            // always-online flag is false until the Type or Properties setter runs.
            GroupConnectionDef groupConnection = new GroupConnectionDef();
            XAttribute xAttribute;
            // Each attribute is optional; a missing one leaves the default. A present but
            // malformed number throws FormatException from int.Parse, and a value too large for
            // int throws OverflowException.
            if ((xAttribute = xObject.Attribute("Id")) != null)
                groupConnection.Id = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("SystemNodeId")) != null)
                groupConnection.SystemNodeId = int.Parse(xAttribute.Value);
            // bool.Parse ignores case, so the "True" or "False" that ToXml writes, or lower-case
            // text, are all accepted; anything else throws.
            if ((xAttribute = xObject.Attribute("IsAlone")) != null)
                groupConnection.IsAlone = bool.Parse(xAttribute.Value);
            // The name is parsed case-sensitively; a name not in ConnectionTypeEnum throws
            // ArgumentException. Enum.Parse also accepts a numeric string and casts it, even if no
            // member has that value. Type is set before Properties.
            if ((xAttribute = xObject.Attribute("Type")) != null)
                groupConnection.Type = (ConnectionTypeEnum)Enum.Parse(typeof(ConnectionTypeEnum), xAttribute.Value);
            if ((xAttribute = xObject.Attribute("Name")) != null)
                groupConnection.Name = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("NetworkAddress")) != null)
                groupConnection.NetworkAddress = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("NetworkPort")) != null)
                groupConnection.NetworkPort = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("NetworkProtocol")) != null)
                groupConnection.NetworkProtocol = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("BusAddressGatewayEquip")) != null)
                groupConnection.BusAddressGatewayEquip = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("BusAddressMax")) != null)
                groupConnection.BusAddressMax = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("ComPortName")) != null)
                groupConnection.ComPortName = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("ComSpeed")) != null)
                groupConnection.ComSpeed = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("RtsEnable")) != null)
                groupConnection.RtsEnable = bool.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("InternalComPort")) != null)
                groupConnection.InternalComPort = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("InternalComSpeed")) != null)
                groupConnection.InternalComSpeed = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("InternalParity")) != null)
                groupConnection.InternalParity = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("InternalStopBits")) != null)
                groupConnection.InternalStopBits = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("InternalRtsEnable")) != null)
                groupConnection.InternalRtsEnable = bool.Parse(xAttribute.Value);
            // Set after Type, so this setter's recompute sees the final Type and Properties
            // together. If neither attribute is present, neither setter runs and the flag stays
            // false.
            if ((xAttribute = xObject.Attribute("Properties")) != null)
                groupConnection.Properties = (DbGroupConnectionPropertyEnum)int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("RxDelay")) != null)
                groupConnection.RxDelay = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("TimeOut")) != null)
                groupConnection.TimeOut = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("AdapterId")) != null)
                groupConnection.AdapterId = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("AdapterPassword")) != null)
                groupConnection.AdapterPassword = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("PhoneNumber")) != null)
                groupConnection.PhoneNumber = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("PhoneIMEI")) != null)
                groupConnection.PhoneIMEI = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("PhoneNumber2")) != null)
                groupConnection.PhoneNumber2 = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("PhoneIMEI2")) != null)
                groupConnection.PhoneIMEI2 = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("ModemPoolId")) != null)
                groupConnection.ModemPoolId = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("ModemId")) != null)
                groupConnection.ModemId = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("SipAccountId")) != null)
                groupConnection.SipAccountId = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("LoRaServerId")) != null)
                groupConnection.LoRaServerId = int.Parse(xAttribute.Value);
            // When the attribute is found, its text goes to VspUsbDeviceInfo.FromJson; otherwise
            // VspUsbDevice stays null.
            if (xObject.TryGetAttributeValue("VspUsbDevice", out string vspUsbDevice))
                groupConnection.VspUsbDevice = VspUsbDeviceInfo.FromJson(vspUsbDevice);
            // RowVersion has a private setter, so XML is the only way besides FromDb to give an
            // object a non-zero RowVersion.
            if ((xAttribute = xObject.Attribute("RowVersion")) != null)
                groupConnection.RowVersion = int.Parse(xAttribute.Value);
            // Fields that ToXml does not write, such as the always-online flag, come only from the
            // setters above and are not read from the XML.
            return groupConnection;
        }
        //************************************************************************
        public static GroupConnectionDef FromDb(DbGroupConnection dbGroupConnection)
        {
            // Copies a database record into a new definition field by field. Reference columns are
            // turned into plain ids, and the two enum columns are cast.
            GroupConnectionDef def = new GroupConnectionDef();
            def.Id = dbGroupConnection.Id;
            // SystemNodeId is a reference object on the record and is dereferenced without a null
            // check, so the record must have a system node set.
            def.SystemNodeId = dbGroupConnection.SystemNodeId.Id;
            def.IsAlone = dbGroupConnection.IsAlone;
            // The cast runs the Type setter and computes the flag once with Properties still at
            // its default; the later Properties assignment recomputes it with both final values.
            def.Type = (ConnectionTypeEnum)dbGroupConnection.Type;
            def.Name = dbGroupConnection.Name;
            def.NetworkAddress = dbGroupConnection.NetworkAddress;
            def.NetworkPort = dbGroupConnection.NetworkPort;
            def.NetworkProtocol = dbGroupConnection.NetworkProtocol;
            def.AdapterId = dbGroupConnection.AdapterId;
            def.AdapterPassword = dbGroupConnection.AdapterPassword;
            def.PhoneNumber = dbGroupConnection.PhoneNumber;
            def.PhoneIMEI = dbGroupConnection.PhoneIMEI;
            def.PhoneNumber2 = dbGroupConnection.PhoneNumber2;
            def.PhoneIMEI2 = dbGroupConnection.PhoneIMEI2;
            // Optional references (modem pool, modem, SIP account, LoRa server) become nullable
            // ints: null when the reference is missing, otherwise its Id.
            if (dbGroupConnection.ModemPoolId != null)
                def.ModemPoolId = dbGroupConnection.ModemPoolId.Id;
            if (dbGroupConnection.ModemId != null)
                def.ModemId = dbGroupConnection.ModemId.Id;
            def.ComPortName = dbGroupConnection.ComPortName;
            def.ComSpeed = dbGroupConnection.ComSpeed;
            def.RtsEnable = dbGroupConnection.RtsEnable;
            def.InternalComPort = dbGroupConnection.InternalComPort;
            def.InternalComSpeed = dbGroupConnection.InternalComSpeed;
            def.InternalParity = dbGroupConnection.InternalParity;
            def.InternalStopBits = dbGroupConnection.InternalStopBits;
            def.InternalRtsEnable = dbGroupConnection.InternalRtsEnable;
            // Properties is cast from the record's value without checking it, and this setter runs
            // after Type, so the final always-online flag reflects both record values.
            def.Properties = (DbGroupConnectionPropertyEnum)dbGroupConnection.Properties;
            def.RxDelay = dbGroupConnection.RxDelay;
            def.TimeOut = dbGroupConnection.TimeOut;
            // Taken from the record through GetRowVersion; one of the two places besides XML
            // reading where the private setter is used.
            def.RowVersion = dbGroupConnection.GetRowVersion();
            if (dbGroupConnection.SipAccountId != null)
                def.SipAccountId = dbGroupConnection.SipAccountId.Id;
            if (dbGroupConnection.LoRaServerId != null)
                def.LoRaServerId = dbGroupConnection.LoRaServerId.Id;
            // The USB device description is built by the record's own GetVspUsbDeviceInfo rather
            // than copied from a column here.
            def.VspUsbDevice = dbGroupConnection.GetVspUsbDeviceInfo();
            // Nothing on the record is changed; the returned definition is independent of the
            // record's later field updates, apart from any objects the record's methods hand back.
            return def;
        }
    }
}
