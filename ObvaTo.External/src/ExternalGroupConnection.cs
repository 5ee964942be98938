/*
 * Holds one group connection's settings and links the connection to its system node, modem, modem
 * pool, LoRa server and SIP account. It is filled from XML by OnFromXml or from a database record
 * by OnFromObject, and it is written back by OnToXml or turned into a GroupConnectionDef by
 * ToGroupConnectionDef. Related objects are kept as references. On output they are written as ids,
 * and on input they are resolved by id through the shared Data set. Data must therefore be
 * assigned, as the base factories do, before either load hook runs. Equips is created empty and
 * nothing in this class fills it.
 */
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("GroupConnection")]
    public class ExternalGroupConnection : ExternalDataObject
    {
        /// <summary>
        /// Id and Type can be set only from inside the assembly; here the load hooks set them.
        /// </summary>
        public int Id { get; internal set; }
        public ConnectionTypeEnum Type { get; internal set; }

        /// <summary>
        /// OnToXml and ToGroupConnectionDef read SystemNode.Id without a null check, so SystemNode
        /// must be set before either is called.
        /// </summary>
        public ExternalSystemNode SystemNode { get; set; }

        public bool IsAlone { get; set; }

        public string Name { get; set; }

        public DbGroupConnectionPropertyEnum Properties { get; internal set; }
        public int RxDelay { get; internal set; }
        public int TimeOut { get; internal set; }
        public string NetworkAddress { get; internal set; }
        /// <summary>
        /// The nullable settings are written to XML only when they have a value, so a missing
        /// attribute reads back as null.
        /// </summary>
        public int? NetworkPort { get; internal set; }
        public int? NetworkProtocol { get; internal set; }
        public string AdapterId { get; internal set; }
        public string AdapterPassword { get; internal set; }
        public string PhoneNumber { get; internal set; }
        public string PhoneIMEI { get; internal set; }
        public string PhoneNumber2 { get; internal set; }
        public string PhoneIMEI2 { get; internal set; }
        public string ComPortName { get; internal set; }
        public int? ComSpeed { get; internal set; }
        public int? InternalComPort { get; internal set; }
        public int? InternalComSpeed { get; internal set; }
        public int? InternalParity { get; internal set; }
        public int? InternalStopBits { get; internal set; }
        public bool? InternalRtsEnable { get; internal set; }
        public string UsbDevice { get; internal set; }


        /// <summary>
        /// Each optional reference is saved as its id only when it is non-null.
        /// </summary>
        public ExternalModem Modem { get; internal set; }
        public ExternalModemPool ModemPool { get; internal set; }
        public ExternalLoRaServer LoRaServer { get; internal set; }
        public ExternalSipAccount SipAccount { get; internal set; }

        /// <summary>
        /// The private setter keeps the same list instance for the object's lifetime; callers
        /// change its contents, not the list.
        /// </summary>
        public List<ExternalEquip> Equips { get; private set; } = new List<ExternalEquip>();

        public ExternalGroupConnection() : base()
        {
        }

        /// <summary>
        /// Id, SystemNodeId, IsAlone, Type, Properties, RxDelay and TimeOut are always written.
        /// Every other attribute is written only when its value is non-null or has a value, and
        /// OnFromXml leaves a missing attribute at its default.
        /// </summary>
        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", this.Id.ToString()));
            xObject.Add(new XAttribute("SystemNodeId", this.SystemNode.Id.ToString()));
            // bool.ToString gives "True" or "False", which bool.Parse in OnFromXml accepts back.
            xObject.Add(new XAttribute("IsAlone", this.IsAlone.ToString()));

            // Type is written as its numeric value, for example "3". Enum.TryParse on load accepts
            // numeric strings, so the value round-trips.
            xObject.Add(new XAttribute("Type", ((int)this.Type).ToString()));
            xObject.Add(new XAttribute("Properties", ((int)this.Properties).ToString()));
            xObject.Add(new XAttribute("RxDelay", this.RxDelay.ToString()));
            xObject.Add(new XAttribute("TimeOut", this.TimeOut.ToString()));

            if (this.Name != null)
                xObject.Add(new XAttribute("Name", this.Name));

            // The numeric ComPort goes next to the name so that OnFromXml can rebuild ComPortName
            // from it when only ComPort is present.
            if (this.ComPortName != null)
            {
                xObject.Add(new XAttribute("ComPortName", this.ComPortName));
                // comPort.Value is read only when the helper reports success, so an unparsable
                // port name writes ComPortName alone.
                if (SerialPortHelper.TryGetSerialPortNumber(this.ComPortName, out int? comPort))
                    xObject.Add(new XAttribute("ComPort", comPort.Value));
            }
            if (this.ComSpeed.HasValue)
                xObject.Add(new XAttribute("ComSpeed", this.ComSpeed.Value.ToString()));

            if (this.NetworkAddress != null)
                xObject.Add(new XAttribute("NetworkAddress", this.NetworkAddress));
            if (this.NetworkPort.HasValue)
                xObject.Add(new XAttribute("NetworkPort", this.NetworkPort.Value.ToString()));
            if (this.NetworkProtocol.HasValue)
                xObject.Add(new XAttribute("NetworkProtocol", this.NetworkProtocol.Value.ToString()));
            if (this.AdapterId != null)
                xObject.Add(new XAttribute("AdapterId", this.AdapterId));
            if (this.AdapterPassword != null)
                xObject.Add(new XAttribute("AdapterPassword", this.AdapterPassword));

            if (this.PhoneNumber != null)
                xObject.Add(new XAttribute("PhoneNumber", this.PhoneNumber));
            if (this.PhoneIMEI != null)
                xObject.Add(new XAttribute("PhoneIMEI", this.PhoneIMEI));
            if (this.PhoneNumber2 != null)
                xObject.Add(new XAttribute("PhoneNumber2", this.PhoneNumber2));
            if (this.PhoneIMEI2 != null)
                xObject.Add(new XAttribute("PhoneIMEI2", this.PhoneIMEI2));

            if (this.InternalComPort.HasValue)
                xObject.Add(new XAttribute("InternalComPort", this.InternalComPort.Value.ToString()));
            if (this.InternalComSpeed.HasValue)
                xObject.Add(new XAttribute("InternalComSpeed", this.InternalComSpeed.Value.ToString()));
            if (this.InternalParity.HasValue)
                xObject.Add(new XAttribute("InternalParity", this.InternalParity.Value.ToString()));
            if (this.InternalStopBits.HasValue)
                xObject.Add(new XAttribute("InternalStopBits", this.InternalStopBits.Value.ToString()));
            if (this.InternalRtsEnable.HasValue)
                xObject.Add(new XAttribute("InternalRtsEnable", this.InternalRtsEnable.Value.ToString()));

            if (this.UsbDevice != null)
                xObject.Add(new XAttribute("UsbDevice", this.UsbDevice));

            if (this.Modem != null)
                xObject.Add(new XAttribute("ModemId", this.Modem.Id.ToString()));
            if (this.ModemPool != null)
                xObject.Add(new XAttribute("ModemPoolId", this.ModemPool.Id.ToString()));
            // The attribute is spelled "LoraServerId", and OnFromXml reads the same spelling, so
            // the two must change together.
            if (this.LoRaServer != null)
                xObject.Add(new XAttribute("LoraServerId", this.LoRaServer.Id.ToString()));
            if (this.SipAccount != null)
                xObject.Add(new XAttribute("SipAccountId", this.SipAccount.Id.ToString()));
        }


        /// <summary>
        /// Every attribute is optional, and a missing one leaves its property untouched. int.Parse
        /// and bool.Parse throw on malformed text, which aborts the load partway through.
        /// </summary>
        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;

            if ((xAttr = xObject.Attribute("Id")) != null) this.Id = int.Parse(xAttr.Value);
            // The id is looked up in Data.SystemNodes, so that collection must already hold the
            // node when group connections are read.
            if ((xAttr = xObject.Attribute("SystemNodeId")) != null) this.SystemNode = this.Data.SystemNodes[int.Parse(xAttr.Value)];
            if ((xAttr = xObject.Attribute("IsAlone")) != null) this.IsAlone = bool.Parse(xAttr.Value);

            if ((xAttr = xObject.Attribute("Type")) != null)
            {
                // Enum.TryParse accepts both names and numbers. A value such as "3" parses even if
                // no member has that value, while text like "abc" fails and falls back to
                // PSTN_FTP.
                if (!Enum.TryParse<ConnectionTypeEnum>(xAttr.Value, out ConnectionTypeEnum type)) type = ConnectionTypeEnum.PSTN_FTP;
                this.Type = type;
            }
            // Properties is cast from the integer without checking that it matches a defined
            // member.
            if ((xAttr = xObject.Attribute("Properties")) != null) this.Properties = (DbGroupConnectionPropertyEnum)int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("RxDelay")) != null) this.RxDelay = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("TimeOut")) != null) this.TimeOut = int.Parse(xAttr.Value);

            if ((xAttr = xObject.Attribute("Name")) != null) this.Name = xAttr.Value;

            if ((xAttr = xObject.Attribute("NetworkAddress")) != null) this.NetworkAddress = xAttr.Value;
            if ((xAttr = xObject.Attribute("NetworkPort")) != null) this.NetworkPort = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("NetworkProtocol")) != null) this.NetworkProtocol = int.Parse(xAttr.Value);

            // ComPortName wins when present. Otherwise a numeric ComPort is converted to a name by
            // SerialPortHelper, and with neither attribute ComPortName stays null.
            if (xObject.TryGetAttributeValue("ComPortName", out string strComPortName)) this.ComPortName = strComPortName;
            else if (xObject.TryGetAttributeValue("ComPort", out string strComPort)) this.ComPortName = SerialPortHelper.GetSerialPortName(int.Parse(strComPort));
            if ((xAttr = xObject.Attribute("ComSpeed")) != null) this.ComSpeed = int.Parse(xAttr.Value);

            if ((xAttr = xObject.Attribute("AdapterId")) != null) this.AdapterId = xAttr.Value;
            if ((xAttr = xObject.Attribute("AdapterPassword")) != null) this.AdapterPassword = xAttr.Value;

            if ((xAttr = xObject.Attribute("PhoneNumber")) != null) this.PhoneNumber = xAttr.Value;
            if ((xAttr = xObject.Attribute("PhoneIMEI")) != null) this.PhoneIMEI = xAttr.Value;
            if ((xAttr = xObject.Attribute("PhoneNumber2")) != null) this.PhoneNumber2 = xAttr.Value;
            if ((xAttr = xObject.Attribute("PhoneIMEI2")) != null) this.PhoneIMEI2 = xAttr.Value;

            if ((xAttr = xObject.Attribute("InternalComPort")) != null) this.InternalComPort = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("InternalComSpeed")) != null) this.InternalComSpeed = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("InternalParity")) != null) this.InternalParity = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("InternalStopBits")) != null) this.InternalStopBits = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("InternalRtsEnable")) != null) this.InternalRtsEnable = bool.Parse(xAttr.Value);

            if ((xAttr = xObject.Attribute("UsbDevice")) != null) this.UsbDevice = xAttr.Value;

            // Like the system node, these references are looked up by id in Data's collections, so
            // the modems, pools, LoRa servers and SIP accounts must be loaded first.
            if ((xAttr = xObject.Attribute("ModemId")) != null) this.Modem = this.Data.Modems[int.Parse(xAttr.Value)];
            if ((xAttr = xObject.Attribute("ModemPoolId")) != null) this.ModemPool = this.Data.ModemPools[int.Parse(xAttr.Value)];
            if ((xAttr = xObject.Attribute("LoraServerId")) != null) this.LoRaServer = this.Data.LoRaServers[int.Parse(xAttr.Value)];
            if ((xAttr = xObject.Attribute("SipAccountId")) != null) this.SipAccount = this.Data.SipAccounts[int.Parse(xAttr.Value)];
        }


        /// <summary>
        /// obj must be a DbGroupConnection, or the cast throws InvalidCastException. Each related
        /// object is fetched through Data.UpdateObject by id and cast to its expected type, and
        /// caches is not used here.
        /// </summary>
        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbGroupConnection DbGroupConnection = (DbGroupConnection)obj;
            this.Id = DbGroupConnection.Id;
            // SystemNodeId is passed to UpdateObject without the null check that the optional
            // references get.
            this.SystemNode = (ExternalSystemNode)this.Data.UpdateObject(DbGroupConnection.SystemNodeId);
            this.IsAlone = DbGroupConnection.IsAlone;
            // Type and Properties are cast straight from the record with no fallback, unlike the
            // PSTN_FTP default in OnFromXml.
            this.Type = (ConnectionTypeEnum)DbGroupConnection.Type;
            this.Name = DbGroupConnection.Name;
            this.Properties = (DbGroupConnectionPropertyEnum)DbGroupConnection.Properties;
            this.RxDelay = DbGroupConnection.RxDelay;
            this.TimeOut = DbGroupConnection.TimeOut;
            this.ComPortName = DbGroupConnection.ComPortName;
            this.ComSpeed = DbGroupConnection.ComSpeed;
            this.NetworkAddress = DbGroupConnection.NetworkAddress;
            this.NetworkPort = DbGroupConnection.NetworkPort;
            this.NetworkProtocol = DbGroupConnection.NetworkProtocol;
            this.AdapterId = DbGroupConnection.AdapterId;
            this.AdapterPassword = DbGroupConnection.AdapterPassword;
            this.PhoneNumber = DbGroupConnection.PhoneNumber;
            this.PhoneIMEI = DbGroupConnection.PhoneIMEI;
            this.PhoneNumber2 = DbGroupConnection.PhoneNumber2;
            this.PhoneIMEI2 = DbGroupConnection.PhoneIMEI2;
            this.InternalComPort = DbGroupConnection.InternalComPort;
            this.InternalComSpeed = DbGroupConnection.InternalComSpeed;
            this.InternalParity = DbGroupConnection.InternalParity;
            this.InternalStopBits = DbGroupConnection.InternalStopBits;
            this.InternalRtsEnable = DbGroupConnection.InternalRtsEnable;
            this.UsbDevice = DbGroupConnection.UsbDevice;
            // A reference is assigned only when its id is non-null; otherwise the property keeps
            // its current value, which is null on a new object.
            if (DbGroupConnection.ModemId != null) this.Modem = (ExternalModem)this.Data.UpdateObject(DbGroupConnection.ModemId);
            if (DbGroupConnection.ModemPoolId != null) this.ModemPool = (ExternalModemPool)this.Data.UpdateObject(DbGroupConnection.ModemPoolId);
            if (DbGroupConnection.LoRaServerId != null) this.LoRaServer = (ExternalLoRaServer)this.Data.UpdateObject(DbGroupConnection.LoRaServerId);
            if (DbGroupConnection.SipAccountId != null) this.SipAccount = (ExternalSipAccount)this.Data.UpdateObject(DbGroupConnection.SipAccountId);
            // The source record is kept in InternalObject alongside the copied values.
            this.InternalObject = DbGroupConnection;
        }


        /// <summary>
        /// Copies every setting into a new GroupConnectionDef, turning references into ids.
        /// UsbDevice is JSON text here and becomes a parsed VspUsbDeviceInfo in the def.
        /// </summary>
        internal GroupConnectionDef ToGroupConnectionDef()
        {
            GroupConnectionDef pd = new GroupConnectionDef();
            pd.Id = this.Id;
            pd.SystemNodeId = this.SystemNode.Id;
            pd.IsAlone = this.IsAlone;
            pd.Type = this.Type;
            pd.Name = this.Name;
            pd.Properties = this.Properties;
            pd.RxDelay = this.RxDelay;
            pd.TimeOut = this.TimeOut;
            pd.ComPortName = this.ComPortName;
            pd.ComSpeed = this.ComSpeed;
            pd.NetworkAddress = this.NetworkAddress;
            pd.NetworkPort = this.NetworkPort;
            pd.NetworkProtocol = this.NetworkProtocol;
            pd.AdapterId = this.AdapterId;
            pd.AdapterPassword = this.AdapterPassword;
            pd.PhoneNumber = this.PhoneNumber;
            pd.PhoneIMEI = this.PhoneIMEI;
            pd.PhoneNumber2 = this.PhoneNumber2;
            pd.PhoneIMEI2 = this.PhoneIMEI2;
            pd.InternalComPort = this.InternalComPort;
            pd.InternalComSpeed = this.InternalComSpeed;
            pd.InternalParity = this.InternalParity;
            pd.InternalStopBits = this.InternalStopBits;
            pd.InternalRtsEnable = this.InternalRtsEnable;
            // Null, empty or whitespace UsbDevice leaves VspUsbDevice unset instead of handing
            // blank text to FromJson.
            if (!StringHelper.IsNullOrWhiteSpace(this.UsbDevice))
                pd.VspUsbDevice = VspUsbDeviceInfo.FromJson(this.UsbDevice);

            // Missing references leave the def's id fields at their defaults.
            if (this.Modem != null) pd.ModemId = this.Modem.Id;
            if (this.ModemPool != null) pd.ModemPoolId = this.ModemPool.Id;
            if (this.LoRaServer != null) pd.LoRaServerId = this.LoRaServer.Id;
            if (this.SipAccount != null) pd.SipAccountId = this.SipAccount.Id;
            return pd;
        }
    }
}
