/*
 * Describes one system node, copying its data between a database row and XML attributes: its name,
 * internal and external address, five service ports, and an optional set of setup components. It
 * also carries the lists of modems, modem pools, LoRa servers, SIP accounts and group connections
 * attached to it. These lists start empty and are neither written nor read by this class's
 * serialization.
 */
namespace ObvaTo.External
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    [ObvaTo.Services.VspContentIdent("SystemNode")]
    public class ExternalSystemNode : ExternalDataObject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string InternalAddress { get; set; }
        public string ExternalAddress { get; set; }
        public int ApplicationServicePort { get; set; }
        public int DataServicePort { get; set; }
        public int TransportServicePort { get; set; }
        public int OpcServicePort { get; set; }
        public int OpcServiceClientPort { get; set; }
        /// <summary>
        /// Null means no component set is recorded, and serialization then skips the attribute.
        /// </summary>
        public SetupComponent? Components { get; set; }

        public List<ExternalModem> Modems { get; private set; } = new List<ExternalModem>();
        internal List<ExternalModemPool> ModemPools { get; private set; } = new List<ExternalModemPool>();

        internal List<ExternalLoRaServer> LoRaServers { get; private set; } = new List<ExternalLoRaServer>();
        public List<ExternalSipAccount> SipAccounts { get; private set; } = new List<ExternalSipAccount>();
        internal List<ExternalGroupConnection> GroupConnections { get; private set; } = new List<ExternalGroupConnection>();

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            // Name and InternalAddress are written unconditionally, and XAttribute rejects a null
            // value, so both must be set before writing.
            xObject.Add(new XAttribute("Name", Name));
            xObject.Add(new XAttribute("InternalAddress", InternalAddress));
            // A null or blank external address is left out, and reading then keeps ExternalAddress
            // unchanged.
            if (!StringHelper.IsNullOrWhiteSpace(ExternalAddress)) { xObject.Add(new XAttribute("ExternalAddress", ExternalAddress)); }
            xObject.Add(new XAttribute("ApplicationServicePort", ApplicationServicePort.ToString()));
            xObject.Add(new XAttribute("DataServicePort", DataServicePort.ToString()));
            xObject.Add(new XAttribute("TransportServicePort", TransportServicePort.ToString()));
            xObject.Add(new XAttribute("OpcServicePort", OpcServicePort.ToString()));
            xObject.Add(new XAttribute("OpcServiceClientPort", OpcServiceClientPort.ToString()));
            // The component set is stored as the enum's integer value and cast back to the enum on
            // read.
            if (Components.HasValue) { xObject.Add(new XAttribute("Components", ((int)Components).ToString())); }
        }

        protected override void OnFromXml(XElement xObject)
        {
            // Id, Name, InternalAddress and all five ports are required here; only ExternalAddress
            // and Components may be missing.
            Id = int.Parse(xObject.Attribute("Id").Value);
            Name = xObject.Attribute("Name").Value;
            InternalAddress = xObject.Attribute("InternalAddress").Value;
            {
                XAttribute xAttr;
                if ((xAttr = xObject.Attribute("ExternalAddress")) != null) { ExternalAddress = xAttr.Value; }
            }
            ApplicationServicePort = int.Parse(xObject.Attribute("ApplicationServicePort").Value);
            DataServicePort = int.Parse(xObject.Attribute("DataServicePort").Value);
            TransportServicePort = int.Parse(xObject.Attribute("TransportServicePort").Value);
            OpcServicePort = int.Parse(xObject.Attribute("OpcServicePort").Value);
            OpcServiceClientPort = int.Parse(xObject.Attribute("OpcServiceClientPort").Value);
            {
                XAttribute xAttr;
                if ((xAttr = xObject.Attribute("Components")) != null) { Components = (SetupComponent)int.Parse(xAttr.Value); }
            }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            var dbSystemNode = (Data.SpDef.DbSystemNode)obj;

            Id = dbSystemNode.Id;
            Name = dbSystemNode.Name;
            InternalAddress = dbSystemNode.InternalAddress;
            ExternalAddress = dbSystemNode.ExternalAddress;
            ApplicationServicePort = dbSystemNode.ApplicationServicePort;
            DataServicePort = dbSystemNode.DataServicePort;
            TransportServicePort = dbSystemNode.TransportServicePort;
            OpcServicePort = dbSystemNode.OpcServicePort;
            OpcServiceClientPort = dbSystemNode.OpcServiceClientPort;
            // Converted to the nullable enum so that OnToXml can decide, through HasValue, whether
            // to write the attribute.
            Components = (SetupComponent?)dbSystemNode.Components;
        }
    }
}
